/*
 * Manages a physics object that characters can aim at, carry and drop. An aimer count and
 * attachment both make the Rigidbody kinematic and the collider a trigger. While attached,
 * LateUpdate pins the object to one anchor or the midpoint of two, optionally pushed along a
 * root's forward. Landing on a GROUND, WATER or SOLID collider starts a 0.1 second timer, after
 * which the object is unlocked in its js5ObjectSemaphore, its area is refreshed and it counts as
 * on ground.
 */
using UnityEngine;

public class js5ObjectPositioner : MonoBehaviour
{
    private js5World _world;
    private Transform _transform;
    private Rigidbody _Rigidbody;
    private Collider _Collider;
    private js5ObjectSemaphore _Semaph;
    private Transform _RootTransform;
    private float _AddLength;

    [SerializeField]
    private bool _FixRotateAttach;

    [SerializeField]
    private bool _OnGround;
    /// <summary>
    /// Infinity means no landing is pending; OnCollisionEnter sets it 0.1 s ahead.
    /// </summary>
    private float _OnGroundTime = Mathf.Infinity;
    [SerializeField]
    private bool _Halt;

    [SerializeField]
    private js5World.GameField _MyArea;

    [SerializeField]
    private bool _IsAttached;

    [SerializeField]
    private GameObject _PositionGO01;
    [SerializeField]
    private GameObject _PositionGO02;
    [SerializeField]
    private bool _CheckRigidbodySleep = true;
    [SerializeField]
    private bool _ManualKinematic = false;

    /// <summary>
    /// Number of current aimers; the first one makes the object kinematic and the count returning
    /// to 0 clears it.
    /// </summary>
    [SerializeField]
    private int _TargetAim;

    [SerializeField]
    private string _OnGroundName;

    [SerializeField]
    private bool _KeepPlayer;

    [SerializeField]
    private js5World.JSObjectType _MyType;

    [SerializeField]
    private HandScript.RHandPose _RhandPose;

    // JSが取りに来る位置(手でつかむ所、口で食べる所)。なければ物の位置
    public GameObject goCatch;
    public GameObject goMouth;

    // JSが食べたり片付けたりしない物
    [SerializeField]
    private bool _NoClean;

    public js5World.GameField MyArea { get { return _MyArea; } }

    public bool PlayerKeeping { get { return _KeepPlayer; } set { _KeepPlayer = value; } }
    public bool NoClean { get { return _NoClean; } }
    /// <summary>
    /// Refuses when attached, airborne, or in a different field from subjectPos, compared by field
    /// name. Only the step from 0 to 1 sets kinematic; later aimers just add to the count.
    /// </summary>
    public bool AddTargetAim(Vector3 subjectPos)
    {
        if (_IsAttached) { return false; }
        if (_OnGround == false) { return false; }
        js5World.GameField game = _world.GetField(_transform.position);
        if (game.name != _world.GetField(subjectPos).name) { return false; }
        _TargetAim++;
        if (_TargetAim == 1) { IsKinematic = true; }
        return true;
    }

    public void DelTargetAim()
    {
        // The count never drops below 0, so an extra call is harmless, but each call at 0 clears
        // kinematic again.
        _TargetAim = Mathf.Clamp(_TargetAim - 1, 0, 100);
        if(_TargetAim == 0) { IsKinematic = false; }
    }

    /// <summary>
    /// Replaces any aim count with attachment; with _ManualKinematic on, the rigidbody state is
    /// left as the caller set it.
    /// </summary>
    public void AttachObject(GameObject pos01, GameObject pos02 = null, Transform rootTransform = null, float addLen = 0f)
    {
        _PositionGO01 = pos01;
        _PositionGO02 = pos02;
        if (_ManualKinematic == false) { IsKinematic = true; }
        _IsAttached = true;
        _TargetAim = 0;
        _RootTransform = rootTransform;
        _AddLength = addLen;
    }

    public void ReleaseObject()
    {
        _PositionGO01 = null;
        _PositionGO02 = null;
        if (_ManualKinematic == false) { IsKinematic = false; }
        _IsAttached = false;
        _TargetAim = 0;
    }

    public void ReleaseObject(Vector3 releaseForce)
    {
        ReleaseObject();

        // VelocityChange adds the vector straight to velocity, ignoring mass.
        Rigidbody.AddForce(releaseForce, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Making the collider a trigger together with kinematic stops a held or aimed object from
    /// colliding physically with others.
    /// </summary>
    public bool IsKinematic
    {
        get { return _Rigidbody.isKinematic; }
        set
        {
            _Rigidbody.isKinematic = value;
            _Collider.isTrigger = value;
        }
    }

    public bool ObjectOnGround { get { return _OnGround; } set { _OnGround = value; } }

    public bool ObjectOnHalt { get { return _Halt && _OnGround; } }

    public js5World.GameField GetMyArea() { return _MyArea; }

    public Transform Transform { get { return _transform; } }
    public Rigidbody Rigidbody { get { return _Rigidbody; } }

    /// <summary>
    /// Returns 0 when go already owns the object or has just claimed it, 1 when it is free but
    /// locked, and -1 when someone else owns it.
    /// </summary>
    public int GetOwner(GameObject go) { return _Semaph.GetOwner(go); }                 //0 ok, 1 locked, -1 other
    public bool CheckOwner() { return _Semaph.CheckOwner(); }
    /// <summary>
    /// Only the current owner can release; calls from anyone else are ignored.
    /// </summary>
    public void ReleaseOwner(GameObject go)
    {
        if (_Semaph.CurrentOwner() == go)
        {
            _Semaph.ReleaseOwner();
        }
    }
    public void LockObject(bool sw) { _Semaph.LockObject = sw; }

    // 物を消す。hideNowならこのフレームのうちに見えなくする
    public void DeleteObject(bool hideNow)
    {
        if (hideNow) { gameObject.SetActive(false); }
        // Destroy takes effect at the end of the frame, so hideNow deactivates the object at once.
        Destroy(gameObject);
    }

    // いる部屋を今の位置で更新する
    public void UpdateInfo()
    {
        _MyArea = _world.GetField(_transform.position);
    }

    public js5World.JSObjectType ObjectType
    {
        get { return _MyType; }
        set { _MyType = value; }
    }

    public HandScript.RHandPose PickupRHandPose
    {
        get { return _RhandPose; }
        set { _RhandPose = value; }
    }


    // Use this for initialization
    void Start () {
        _transform = transform;
        _Rigidbody = GetComponent<Rigidbody>();
        _world = GameObject.Find("GameWorld").GetComponent<js5World>();
        _Semaph = GetComponent<js5ObjectSemaphore>();
        _Collider = GetComponent<Collider>();
    }

    void LateUpdate()
    {
        if (_IsAttached)
        {
            // A destroyed anchor compares equal to null in Unity, so the object drops free.
            if (_PositionGO01 == null) 
            {
                if (_ManualKinematic == false) { IsKinematic = false; }
                _IsAttached = false;
                _TargetAim = 0;
                return;
            }

            Vector3 attachPosition = _PositionGO01.transform.position;

            if (_PositionGO02 != null)
            {
                // With two anchors, such as two hands, the object sits at their midpoint.
                attachPosition = (attachPosition + _PositionGO02.transform.position) * 0.5f;
            }

            if (_RootTransform != null)
            {
                _transform.position = attachPosition + _RootTransform.forward * _AddLength;
            }
            else
            {
                _transform.position = attachPosition;
            }

            if (_FixRotateAttach && _transform.rotation != Quaternion.identity)
            {
                // Eases 20% of the way to upright each frame and snaps once within 10 degrees.
                _transform.rotation = Quaternion.Slerp(_transform.rotation, Quaternion.identity, 0.2f);
                if (Quaternion.Angle(_transform.rotation, Quaternion.identity) < 10f)
                {
                    _transform.rotation = Quaternion.identity;
                }
            }
        }
        else
        {
            // Unattached objects that fall below y = -10 are destroyed.
            if (_transform.position.y < -10f) { Destroy(this.gameObject); }
        }

        if (_Rigidbody.IsSleeping()) { _Halt = true; }
        else { _Halt = false; }

        // Fires once, 0.1 s after a landing that no collision exit has cancelled.
        if (_OnGroundTime < Time.time)
        {
            _Semaph.LockObject = false;
            _MyArea = _world.GetField(_transform.position);
            _OnGround = true;
            _OnGroundTime = Mathf.Infinity;
        }
    }



    void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "GROUND" || col.gameObject.tag == "WATER" || col.gameObject.tag == "SOLID")
        {
            // Contacts made while attached do not start the landing timer.
            if (!_IsAttached)
            {
                _OnGroundTime = Time.time + 0.1f;
                _OnGroundName = col.gameObject.name;
            }
        }
    }
    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.tag == "GROUND" || col.gameObject.tag == "WATER" || col.gameObject.tag == "SOLID")
        {
            // Leaving the surface also cancels any pending landing.
            _OnGround = false;
            _OnGroundTime = Mathf.Infinity;
        }
    }
}
