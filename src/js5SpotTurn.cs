/*
 * Turns a character in place until it faces a target point or direction, driving the animator's
 * Forward and Turn values while Update rotates the transform. SetTurnLookAt also turns the head
 * toward the target, or hands it to the head look controller, and restores it when the turn ends.
 * IsTurnEnd reports completion once Update zeroes the stored turn amount.
 */
using UnityEngine;
using System.Collections.Generic;           //List

public class js5SpotTurn : MonoBehaviour {

    private js5Root _root;
    [SerializeField]
    private float _TargetTurnAmount = 0;
    private Vector3 _targetVector;
    private GameObject _TargetGameObject = null;
    private GameObject _OriginalHLC = null;
    private float _PassedTime;
    private float _NextStepTime;
    //------init　関数--------
    void Start()
    {
        _root = GetComponent<js5Root>();
    }

    public void SetTurnLookAt(Transform target , GameObject originalHLC = null)
    {

        _root._Anim.MakeTransition("rig|Moving", 0);

        // The height difference is dropped so the turn stays horizontal.
        _targetVector = (target.position - _root._transform.position);
        _targetVector.y = 0f;

        if (_targetVector.magnitude > 1.0f)
        {
            _targetVector.Normalize();
        }

        Vector3 inputVec = this.transform.InverseTransformDirection(_targetVector);
        inputVec = Vector3.ProjectOnPlane(inputVec, Vector3.up);
        // A signed angle in radians in local space: a target straight to the right gives Atan2(1,
        // 0) = π/2, and one to the left gives -π/2.
        _TargetTurnAmount = Mathf.Atan2(inputVec.x, inputVec.z);

        _TargetGameObject = target.gameObject;

        _OriginalHLC = originalHLC;
        if (_OriginalHLC == null)
        {
            _root._BC.RotateBoneWorld("head", _TargetGameObject, 0.23f, "hips");                  //注視方向に少しずつ首を回転するコルーチン
        }
        else
        {
            _root._HLC.SetTarget(_OriginalHLC, 0f, 0f);
        }

        _NextStepTime = Time.time + 0.25f;
    }

    // 首は動かさずに、fromからtoの方向へその場で向きを変える
    public void SetTurn(Vector3 from, Vector3 to)
    {
        _root._Anim.MakeTransition("rig|Moving", 0);

        _targetVector = to - from;
        _targetVector.y = 0f;

        Vector3 inputVec = this.transform.InverseTransformDirection(_targetVector);
        _TargetTurnAmount = Mathf.Atan2(inputVec.x, inputVec.z);

        _TargetGameObject = null;
        _OriginalHLC = null;
    }

    public bool IsTurnEnd()
    {
        return (_TargetTurnAmount == 0 ? true : false);
    }

    void Update()
    {
        if (_TargetTurnAmount != 0)
        {
            // Within 1 degree the turn is done; zeroing the amount makes IsTurnEnd true and hands
            // the head back.
            if (Vector3.Angle(_root._transform.forward, _targetVector) < 1.0f)
            {
                _TargetTurnAmount = 0f;
                _PassedTime = 0;

                if (_OriginalHLC != null)
                {
                    _root._HLC.SetTarget(_OriginalHLC, 0f, 0.1f);
                }
                else if (_TargetGameObject != null)
                {
                    _root._BC.ReturnToRotation("head", 0.1f, "hips");
                }
            }
            else
            {
                // Nothing turns until the animator has reached the moving state that the Set
                // methods requested.
                if (_root._Anim.GetCurrentStateName() != "rig|Moving")
                    return;

                _root._Animator.SetFloat("Forward", 0.01f, 0.1f, Time.deltaTime);
                _root._Animator.SetFloat("Turn", _TargetTurnAmount, 0.1f, Time.deltaTime);

                float spotturnRotSpeed = 3.0f;
                // RotateTowards takes radians, so the body turns at about 3 radians per second
                // regardless of the frame rate.
                float step = spotturnRotSpeed * Time.deltaTime;
                Vector3 newDir = Vector3.RotateTowards(_root._transform.forward, _targetVector, step, 0.0f);
                _root._transform.localRotation = Quaternion.LookRotation(newDir);
                _PassedTime += Time.deltaTime;

                if (_OriginalHLC == null)
                    _root._BC.RotateBoneWorld("head", _TargetGameObject, 0f, "hips");
            }
        }
    }
}
