/*
 * Animates blend-shape weights on named model objects toward a target over a given number of
 * seconds. SetMorphTarget replaces any running animation for the same object and morph, takes the
 * current weight as the start, and queues it. Update advances every queued entry on each unpaused
 * frame, writes the weight through js5Parts, then removes finished entries and reports them
 * through their callbacks.
 */
using UnityEngine;
using System.Collections.Generic;


public class js5Morph : MonoBehaviour
{
    public struct MorphTarget
    {
        public string objectName;
        public string morphName;
        public int morphIdx;
        public float start;
        public float target;
        public float current;
        public float tickValue;
        public float currentTickValue;
        public System.Action<string> callback;
    }
    private js5Root _root;

    private List<MorphTarget> _MorphTarget = new List<MorphTarget>();

    /// <summary>
    /// Searches from the end and stops at the first match, calling its callback before removal so a
    /// replaced animation still reports its morph name.
    /// </summary>
    private void DeleteTarget(string objectName, string morphName)
    {
        for (int i = _MorphTarget.Count - 1; i >= 0; --i)
        {
            MorphTarget mtar = _MorphTarget[i];
            if (mtar.objectName == objectName)
            {
                if (mtar.morphName == morphName)
                {
                    if (mtar.callback != null)
                    {
                        mtar.callback(mtar.morphName);
                    }
                    _MorphTarget.RemoveAt(i);
                    return;
                }
            }
        }
    }

    public void SetMorphTarget(string objectName, string morphName, float targetValue, float targetSec, System.Action<string> callback = null)
    {
        DeleteTarget(objectName, morphName);
        if (objectName == "*bone*")
        {
            _MorphTarget.Add(new MorphTarget());
        }
        else
        {
            js5Parts.ModelObject mdobj;
            if (_root._Parts.GetModelObject(objectName, out mdobj))
            {
                MorphTarget mtar = new MorphTarget();
                mtar.objectName = objectName;
                mtar.morphName = morphName;
                // If no blend-shape name matches, morphIdx keeps its default of 0.
                for (int i = 0; i < mdobj.morphs.Length; ++i)
                {
                    if (mdobj.morphs[i] == morphName)
                    {
                        mtar.morphIdx = i;
                        break;
                    }
                }
                mtar.start = mtar.current = mdobj.smr.GetBlendShapeWeight(mtar.morphIdx);
                // The target is clamped to 0–100, the blend-shape weight range.
                mtar.target = Mathf.Clamp(targetValue, 0f, 100f);
                mtar.currentTickValue = 0f;
                // tickValue is progress per second: 2 seconds gives 0.5. With targetSec 0 it
                // becomes infinity, and Update clamps progress to 1 on the first frame.
                mtar.tickValue = 1f / targetSec;
                mtar.callback = callback;
                _MorphTarget.Add(mtar);
            }

        }
    }

    // Use this for initialization
    void Start()
    {
        _root = GetComponent<js5Root>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_root.RootPause) { return; }
        // Iterating backward lets entries be removed without skipping any; an entry that a
        // callback adds goes to the end and waits until the next frame.
        for (int i = _MorphTarget.Count - 1; i >= 0; --i)
        {
            MorphTarget mtar = _MorphTarget[i];
            js5Parts.ModelObject mdobj;
            if (_root._Parts.GetModelObject(mtar.objectName, out mdobj))
            {
                mtar.currentTickValue = Mathf.Clamp(mtar.currentTickValue + mtar.tickValue * Time.deltaTime, 0f, 1f);
                // Lerping from the current value rather than the start, with a growing factor,
                // gives an ease-out that lands exactly on target once the factor reaches 1.
                mtar.current = Mathf.Lerp(mtar.current, mtar.target, mtar.currentTickValue);
                mdobj.smr.SetBlendShapeWeight(mtar.morphIdx, mtar.current);
                _MorphTarget[i] = mtar;
                if (mtar.currentTickValue == 1f)
                {
                    // The entry is removed before its callback runs, so the callback can start a
                    // new animation for the same morph without it being deleted again.
                    _MorphTarget.RemoveAt(i);
                    if (mtar.callback != null)
                    {
                        mtar.callback(mtar.morphName);
                    }
                }
            }
        }
    }
}
