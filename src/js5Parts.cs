/*
 * Builds a name-keyed table of the GameObjects under this component at Start, caching each one's
 * SkinnedMeshRenderer and blend-shape names, and answers lookups by name or by GameObject.
 * js5Material and js5Morph read from it, so the table is empty until this Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class js5Parts : MonoBehaviour
{
    public struct ModelObject
    {
        public GameObject go;
        public Transform tr;
        public SkinnedMeshRenderer smr;

        public string[] morphs;
    }
    private Transform _Transform;

    [SerializeField]
    private GameObject[] _ExceptGO;

    [SerializeField]
    private List<string> _ModelObjectKeys;

    private Dictionary<string, ModelObject> _ModelObject = new Dictionary<string, ModelObject>();

	// Use this for initialization
	void Start () 
    {
        _Transform = transform;
        // Passing true includes inactive children, so hidden parts are registered too.
        Component[] components = _Transform.GetComponentsInChildren(typeof(Transform), true);

        foreach (Component obj in components)
        {
            GameObject go = obj.gameObject;
            // Skips the hierarchy's top-level object, which is this object itself only when the
            // component sits on the root.
            if (go == _Transform.root.gameObject) { continue; }
            if (_ExceptGO.Length > 0)
            {
                // Walks up through the object's parents; reaching any excluded object drops it, so
                // an excluded object and everything under it are left out.
                for (Transform tr = go.transform; tr != null; tr = tr.transform.parent)
                {
                    for (int i = 0; i < _ExceptGO.Length; ++i)
                    {
                        if (tr == _ExceptGO[i].transform) { go = null; break; }
                    }
                    if (go == null) { break; }
                }
            }


            if (go != null)
            {
                ModelObject info;
                info.go = go;
                info.tr = go.transform;
                // Objects without a SkinnedMeshRenderer are still stored, with smr null and no
                // morphs.
                info.smr = go.transform.GetComponent<SkinnedMeshRenderer>();      //それなければゴミ
                info.morphs = null;
                if(info.smr != null && info.smr.sharedMesh.blendShapeCount > 0)
                {
                    info.morphs = new string[info.smr.sharedMesh.blendShapeCount];
                    for (int i = 0; i < info.smr.sharedMesh.blendShapeCount; ++i)
                    {
                        info.morphs[i] = info.smr.sharedMesh.GetBlendShapeName(i);
                    }
                }
                // Keyed by name, so a later object with the same name replaces an earlier one.
                _ModelObject[go.name] = info;
            }
        }
        // The key list is taken once here and drives the linear searches below.
        _ModelObjectKeys = new List<string>(_ModelObject.Keys);

        Init();
	}

    private void Init()
    {

    }

    /// <summary>
    /// Unknown names are ignored.
    /// </summary>
    public void SetActive(string name, bool sw)
    {
        if (_ModelObject.ContainsKey(name))
        {
            _ModelObject[name].go.SetActive(sw);
        }
    }

    /// <summary>
    /// Scans the key list and returns the first entry whose GameObject has that name; on a miss, mo
    /// is a default ModelObject with null fields.
    /// </summary>
    public bool GetModelObject(string name, out ModelObject mo)
    {
        for (int i = 0; i < _ModelObjectKeys.Count; ++i)
        {
            if (_ModelObject[_ModelObjectKeys[i]].go.name == name)
            {
                mo = _ModelObject[_ModelObjectKeys[i]];
                return true;
            }
        }
        mo = new ModelObject();
        return false;
    }

    /// <summary>
    /// Returns the table key for go, or an empty string with a default mo when go is null or not
    /// registered.
    /// </summary>
    public string GetModelObject(GameObject go, out ModelObject mo)
    {
        if (go != null)
        {
            for (int i = 0; i < _ModelObjectKeys.Count; ++i)
            {
                if (_ModelObject[_ModelObjectKeys[i]].go == go)
                {
                    mo = _ModelObject[_ModelObjectKeys[i]];
                    return _ModelObjectKeys[i];
                }
            }
        }
        mo = new ModelObject();
        return string.Empty;
    }
}
