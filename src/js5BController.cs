/*
 * Overrides bone rotation and scale after animation each frame, from per-bone tween entries.
 * Registering a bone that already has an entry updates that entry in place and restarts from its
 * current value, so a retarget does not jump. A rotation either eases from its start to a fixed
 * target over targetSec or chases a ghost object's local rotation. Finished entries stay applied
 * until their delete flag is set. Callbacks fire once on arrival, and the ReturnTo methods use
 * that to remove their own entry. Entries are removed only in the reverse sweeps that follow each
 * pass.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
public class js5BController : MonoBehaviour {
    private js5Root _root;
    // Use this for initialization
    void Start () {
        _root = GetComponent<js5Root>();
    }
	
     /// <summary>
     /// One tween entry, keyed by its bone GameObject. curTickValue runs from 0 to 1 at tickValue
     /// per second. start, current and target hold rotations, and startVector, currentVector and
     /// targetVector hold scales.
     /// </summary>
     [System.Serializable]
    public struct BCQ {
        public BCAim aim;
        public float targetSec;
        public bool delete;
        public string name;
        public GameObject go;
        public string rootBoneName;
        public GameObject targetGhostGo;
        public GameObject targetGO;
        public float tickValue;
        public float curTickValue;
        public Vector3 targetVector;
        public Vector3 currentVector;
        public Vector3 startVector;
        public Quaternion target;
        public Quaternion current;
        public Quaternion start;
        public System.Action<string> callback;
        public bool autoUpdate;
        public Vector3 aimVector;
    }
    /// <summary>
    /// target eases between fixed rotations; ghost follows targetGhostGo's local rotation each
    /// frame.
    /// </summary>
    public enum BCAim {
        target,
        ghost,
    }
    [SerializeField]
    float _AutoTargetResponce = 0.1f;
    float _NextAutoUpdateRotate;
    [SerializeField]
    private List<BCQ> _BCQRotate = new List<BCQ>();
    [SerializeField]
    private List<BCQ> _BCQScale = new List<BCQ>();
    [SerializeField]
    private List<BCQ> _BCQPosition = new List<BCQ>();

    /// <summary>
    /// Runs in LateUpdate so its writes land on top of the pose the Animator set this frame.
    /// </summary>
    void LateUpdate() {
        if (_root.RootPause) {
            return;
        }
            for(int index = 0;index < _BCQRotate.Count;index++){
                BCQ bb = _BCQRotate[index];
                if(bb.aim == BCAim.ghost){
                    if(bb.targetGhostGo == null){
                        continue;
                    }
                    bb.target = bb.targetGhostGo.transform.localRotation;
                    // Ghost entries close half the remaining angle each frame and snap once within
                    // one degree. Only that snap sets curTickValue to 1, which allows the callback
                    // to fire.
                    bb.current = Quaternion.Lerp(bb.current,bb.target,0.5f );
                        if(Quaternion.Angle(bb.current,bb.target)<1){
                            bb.current = bb.target;
                            bb.curTickValue = 1;
                        }
                } else {
                        // With a targetSec of 0, tickValue is infinite, so the clamp reaches 1 on
                        // the first frame with a nonzero deltaTime.
                        bb.curTickValue += bb.tickValue * Time.deltaTime;
                        bb.curTickValue = Mathf.Clamp(bb.curTickValue, 0, 1);
                        bb.current = Quaternion.Lerp(bb.start, bb.target, bb.curTickValue);
                }
                    // The callback is cleared and stored before it runs, and the entry is re-read
                    // afterwards. This keeps any change the callback makes to the entry, such as
                    // TerminateRotate setting delete.
                    if (bb.curTickValue == 1 && bb.callback != null) {
                        System.Action<string> callback = bb.callback;
                        bb.callback = null;
                        _BCQRotate[index] = bb;
                        callback(bb.name);
                        bb = _BCQRotate[index];
                    }
                // Applied even to entries that finished or are marked for deletion this frame, so
                // the bone holds its final rotation.
                _root._Bone.RotateLocal(bb.name, bb.current);
                _BCQRotate[index] = bb;
            }

            // Iterating backwards keeps RemoveAt from shifting entries that have not been visited
            // yet.
            for(int index = _BCQRotate.Count - 1;index >= 0;index--){
                BCQ bb = _BCQRotate[index];
                if(bb.delete){
                    _BCQRotate.RemoveAt(index);
                }
            }
            // Scale entries ease linearly from startVector to targetVector and write localScale
            // directly.
            for(int index = 0;index < _BCQScale.Count;index++){
                BCQ bb = _BCQScale[index];
                bb.curTickValue += bb.tickValue * Time.deltaTime;
                bb.curTickValue = Mathf.Clamp(bb.curTickValue,0,1);
                bb.currentVector = Vector3.Lerp(bb.startVector,bb.targetVector,bb.curTickValue);
                bb.go.transform.localScale = bb.currentVector;
                _BCQScale[index] = bb;
                if (bb.curTickValue == 1 && bb.callback != null) {
                    System.Action<string> callback = bb.callback;
                    bb.callback = null;
                    _BCQScale[index] = bb;
                    callback(bb.name);
                }
            }
            for(int index = _BCQScale.Count - 1;index >= 0;index--){
                BCQ bb = _BCQScale[index];
                if(bb.delete){
                    _BCQScale.RemoveAt(index);
                }
            }
    }
    /// <summary>
    /// Returns false when the bone name resolves to no GameObject. Otherwise it creates the entry
    /// or updates the existing one for that bone, resets its progress to 0 and sets its timing, aim
    /// and callback.
    /// </summary>
    bool RegisterRotateBCQ(BCAim aim, string name, GameObject targetGO,GameObject targetGhost, 
        string rootBone, Vector3 targetRot, float targetSec , System.Action<string> callback, bool autoUpdate ) {
        js5Bone.JSBonePart bone_part = _root._Bone.GetBone(name);
        if (bone_part.go == null) {
            return false;
        }

        int hit_index = _BCQRotate.FindIndex(x => x.go == bone_part.go );
        BCQ bb;
        if (hit_index >= 0) {
            bb = _BCQRotate[hit_index];
        } else {
            bb = new BCQ();
        }
        bb.aim = aim;
        bb.delete = false;
        bb.targetSec = targetSec;
        bb.name = name;
        bb.go = bone_part.go;
        bb.rootBoneName = rootBone;
        bb.curTickValue = 0;
        // Duration turns into a rate. For example, a targetSec of 0.5 gives 2 per second, so an
        // entry finishes after half a second of deltaTime.
        bb.tickValue = 1/targetSec;
        bb.targetGhostGo = targetGhost;
        bb.targetGO = targetGO;
        if (aim == BCAim.target) {
            if (targetGO == null) {
                bb.target = Quaternion.Euler(targetRot);
            } else {
                // The world direction from the bone to the target is expressed in rootBone's local
                // space, turned into Euler angles and passed through GetBoneConstrain before it
                // becomes the target rotation.
                Vector3 aimVector = (targetGO.transform.position - bone_part.go.transform.position).normalized;
                aimVector = _root._Bone.GetBone(rootBone).tr.InverseTransformDirection(aimVector);
                Vector3 aim_rot = Quaternion.LookRotation(aimVector).eulerAngles;
                aim_rot = _root._Bone.GetBoneConstrain(name, aim_rot);
                bb.target = Quaternion.Euler(aim_rot);
            }
            // A re-registered entry starts from its current interpolated rotation, and a new one
            // from the bone's present localRotation. Ghost entries set neither.
            if (hit_index >= 0) {
                bb.start = bb.current;
            } else {
                bb.start = bb.go.transform.localRotation;
            }
        }
        bb.callback = callback;
        bb.autoUpdate = autoUpdate;
        // Keeps the target's world position at registration time.
        if (targetGO != null) {
            bb.aimVector = bb.targetGO.transform.position;
        }
        if (hit_index >= 0) {
            _BCQRotate[hit_index] = bb;
        } else {
            _BCQRotate.Add(bb);
        }
        return true;
    }
    /// <summary>
    /// Only flags the entry. LateUpdate removes it after applying it once more.
    /// </summary>
    public void DequeRotate(string name) {
        js5Bone.JSBonePart bone_part = _root._Bone.GetBone(name);
        if (bone_part.go == null) {
            return;
        }
        int hit_index = _BCQRotate.FindIndex(x => x.go == bone_part.go );
        if (hit_index >= 0) {
            BCQ bb = _BCQRotate[hit_index];
            bb.delete = true;
            _BCQRotate[hit_index] = bb;
        }
    }
    void TerminateRotate(string name) {
        DequeRotate(name);
    }
    /// <summary>
    /// Eases the bone back to its initial local rotation. The entry then deletes itself on arrival,
    /// so the override ends. With the default targetSec of 0, the bone returns within one frame.
    /// </summary>
    public void ReturnToRotation(string name, float targetSec = 0f, string rootBone = "head" ) {
        js5Bone.JSBonePart bone_part = _root._Bone.GetBone(name);
        if (bone_part.go == null) {
            return;
        }
        RegisterRotateBCQ(BCAim.target, name, null,null, rootBone, bone_part.init_local_rot.eulerAngles, targetSec, TerminateRotate,false);
    }
    /// <summary>
    /// The ghost's localRotation is copied onto the bone, with smoothing. A null ghost is ignored.
    /// </summary>
    public void RotateBoneGhost(string name, GameObject targetGhost, float targetSec, string rootBone, System.Action<string> callback = null) {
        if (targetGhost == null) {
            return;
        }
        RegisterRotateBCQ(BCAim.ghost, name, null,targetGhost, rootBone, Vector3.zero, targetSec, callback,false);
    }
    /// <summary>
    /// Aims the bone at targetGO's position at the moment of registration. A null target is
    /// ignored.
    /// </summary>
    public void RotateBoneWorld(string name, GameObject targetGO, float targetSec, string rootBone,bool autoUpdate = true, System.Action<string> callback = null) {
        if (targetGO == null) {
            return;
        }
        RegisterRotateBCQ(BCAim.target, name, targetGO,null, rootBone, Vector3.zero, targetSec, callback,autoUpdate);
    }
    /// <summary>
    /// targetRot is an Euler angle used directly as the bone's target local rotation.
    /// </summary>
    public void RotateBoneLocal(string name, Vector3 targetRot, float targetSec, string rootBone, System.Action<string> callback = null) {
        RegisterRotateBCQ(BCAim.target, name, null,null, rootBone, targetRot, targetSec, callback,false);
    }
    public void MoveBone(string name) {
    }

    /// <summary>
    /// The same create-or-update rule as for rotations: progress resets to 0 and an existing entry
    /// restarts from its current scale.
    /// </summary>
    bool RegisterScaleBCQ(string name, Vector3 targetScale, float targetSec, System.Action<string> callback) {
        js5Bone.JSBonePart bone_part = _root._Bone.GetBone(name);
        if (bone_part.go == null) {
            return false;
        }

        int hit_index = _BCQScale.FindIndex(x => x.go == bone_part.go);
        BCQ bb;
        if (hit_index >= 0) {
            bb = _BCQScale[hit_index];
        } else {
            bb = new BCQ();
        }
        bb.delete = false;
        bb.targetSec = targetSec;
        bb.name = name;
        bb.go = bone_part.go;
        bb.curTickValue = 0;
        bb.tickValue = 1 / targetSec;
        bb.targetVector = targetScale;
        if (hit_index >= 0) {
            bb.startVector = bb.currentVector;
        } else {
            bb.startVector = bone_part.go.transform.localScale;
        }
        bb.callback = callback;

        if (hit_index >= 0) {
            _BCQScale[hit_index] = bb;
        } else {
            _BCQScale.Add(bb);
        }
        return true;
    }
    public void DequeScale(string name) {
        js5Bone.JSBonePart bone_part = _root._Bone.GetBone(name);
        if (bone_part.go == null) {
            return;
        }
        int hit_index = _BCQScale.FindIndex(x => x.go == bone_part.go);
        if (hit_index >= 0) {
            BCQ bb = _BCQScale[hit_index];
            bb.delete = true;
            _BCQScale[hit_index] = bb;
        }
    }
    void TerminateScale(string name) {
        DequeScale(name);
    }
    /// <summary>
    /// Eases to a scale of one, not to a stored initial scale, then deletes the entry on arrival.
    /// </summary>
    public void ReturnToScale(string name, float targetSec) {
        js5Bone.JSBonePart bone_part = _root._Bone.GetBone(name);
        if (bone_part.go == null) {
            return;
        }
        RegisterScaleBCQ(name,Vector3.one, targetSec, TerminateScale);
    }
    public void ScaleBone(string name, Vector3 targetScale, float targetSec, System.Action<string> callback = null) {
        if (_root._Bone.GetBone(name).go == null) {
            return;
        }
        RegisterScaleBCQ(name,targetScale, targetSec, callback);
    }
}
