/*
 * While PanconLevel exceeds 50, turns the bone named pancon toward the average facing of the two
 * thigh bones. It resamples that target every 0.25 seconds and eases 10% of the way each
 * LateUpdate, so it trails the legs.
 */
using UnityEngine;

public class js5PanconSpring : MonoBehaviour
{
    [SerializeField]
    private js5Root _root;

    private Transform _LeftLeg;
    private Transform _RightLeg;
    private Transform _Hip;

    private Transform _Pancon;

    private float _NextMoveTime;

    private Vector3 _TargetForward;
    private Vector3 _TargetUp;

    // Use this for initialization
    void Start () {
        _LeftLeg = _root._Bone.GetBone("thigh.L").tr;
        _RightLeg = _root._Bone.GetBone("thigh.R").tr;
        _Pancon = _root._Bone.GetBone("pancon").tr;
    }
	
	// Update is called once per frame
	void LateUpdate () {
        if (_root._Live.PanconLevel > 50f)
        {
            if (_NextMoveTime < Time.time)
            {
                // Averaging the two legs' axes gives a direction halfway between them.
                _TargetForward = (_LeftLeg.forward + _RightLeg.forward).normalized;
                _TargetUp = (_LeftLeg.up + _RightLeg.up).normalized;
                _NextMoveTime = Time.time + 0.25f;
            }
            _Pancon.transform.rotation = Quaternion.Slerp(_Pancon.transform.rotation, Quaternion.LookRotation(_TargetForward, _TargetUp), 0.1f);
        }
    }
}
