/*
 * Switches each hair section (left and right back hair, front hair) between SpringBone physics and
 * CCDIK target following. Turning IK on for a section disables all its springs and sets the solver
 * weight to 1; turning it off does the reverse. While IK is on, Update copies the stored target
 * positions into the solvers every frame. Start caches the root bones' stiffness so the root
 * spring setters can zero it and later restore it.
 */
using UnityEngine;

public class js5HairControl : MonoBehaviour
{
    private js5Root _root = null;

    [SerializeField] RootMotion.FinalIK.CCDIK _BackHairIK_L;
    [SerializeField] RootMotion.FinalIK.CCDIK _BackHairIK_R;
    [SerializeField] RootMotion.FinalIK.CCDIK _FrontHairIK;
    /// <summary>
    /// Elements 0 and 4 are used as the left and right root bones, so this array needs at least
    /// five entries.
    /// </summary>
    [SerializeField] SpringBone[] _BackHairSpring = null;
    [SerializeField] SpringBone[] _FrontHairSpring = null;
    [SerializeField] GameObject _TargetGO0 = null;
    [SerializeField] GameObject _TargetGO1 = null;
    [SerializeField] GameObject _TargetGO2 = null;
    bool _IsBackHairIK = false;
    bool _IsFrontHairIK = false;

    /// <summary>
    /// Filled in Start and written back by the root spring setters when they are passed false.
    /// </summary>
    float _BackRootSpringL = 0.0f;
    float _BackRootSpringR = 0.0f;
    float _FrontRootSpring = 0.0f;

    //テスト用
    public GameObject _TestTarget = null;

    //後ろ髪ルートスプリングセット
    public void SetBackHairRootSpring(bool sw)
    {
        // Passing true zeroes root stiffness; passing false restores the values cached in Start.
        _BackHairSpring[0].stiffnessForce = (sw == true) ? 0.0f : _BackRootSpringL;
        _BackHairSpring[4].stiffnessForce = (sw == true) ? 0.0f : _BackRootSpringR;
    }

    //前髪ルートスプリングセット
    public void SetFrontHairRootSpring(bool sw)
    {
        _FrontHairSpring[0].stiffnessForce = (sw == true) ? 0.0f : _FrontRootSpring;
    }

    //後ろ髪スプリングオンオフ
    public void EnableBackHairSpring(bool sw)
    {
        for(int ii = 0; ii < _BackHairSpring.Length; ii++)
        {
            _BackHairSpring[ii]._Enabled = sw;
        }
    }

    //前髪スプリングオンオフ
    public void EnableFrontHairSpring(bool sw)
    {
        for (int ii = 0; ii < _FrontHairSpring.Length; ii++)
        {
            _FrontHairSpring[ii]._Enabled = sw;
        }
    }

    //後ろ髪IKターゲットセット
    public void SetBackHairIKTarget(GameObject targetLeft, GameObject targetRight, bool sw , bool fixTransform)
    {
        // Springs and IK never run together here: sw true turns off every back hair spring, and
        // false turns them back on.
        EnableBackHairSpring(!sw);
        _BackHairIK_L.fixTransforms = fixTransform;
        _BackHairIK_R.fixTransforms = fixTransform;
        _BackHairIK_L.GetIKSolver().IKPositionWeight = (sw == false) ? 0.0f : 1.0f;
        _BackHairIK_R.GetIKSolver().IKPositionWeight = (sw == false) ? 0.0f : 1.0f;
        _TargetGO0 = targetLeft;
        _TargetGO1 = targetRight;
        // While this is true, Update reads both targets each frame, so they must not be null.
        _IsBackHairIK = sw;
    }

    //前髪IKターゲットセット
    public void SetFronthairIKTarget(GameObject target, bool sw, bool fixTransform)
    {
        EnableFrontHairSpring(!sw);
        _FrontHairIK.fixTransforms = fixTransform;
        _FrontHairIK.GetIKSolver().IKPositionWeight = (sw == false) ? 0.0f : 1.0f;
        _TargetGO2 = target;
        _IsFrontHairIK = sw;
    }

    void Start()
    {
        _root = this.GetComponent<js5Root>();

        // Both sections start with IK weight 0, springs enabled and fixTransforms on.
        SetBackHairIKTarget(null, null, false, true);
        SetFronthairIKTarget(null, false, true);

        _BackRootSpringL = _BackHairSpring[0].stiffnessForce;
        _BackRootSpringR = _BackHairSpring[4].stiffnessForce;
        _FrontRootSpring = _FrontHairSpring[0].stiffnessForce;
    }

    void Update()
    {
        if (_IsBackHairIK)
        {
            // Copying every frame lets the hair follow targets that move.
            _BackHairIK_L.GetIKSolver().IKPosition = _TargetGO0.transform.position; 
            _BackHairIK_R.GetIKSolver().IKPosition = _TargetGO1.transform.position; 
        }

        if (_IsFrontHairIK)
        {
            _FrontHairIK.GetIKSolver().IKPosition = _TargetGO2.transform.position; 
        }
    }
}
