/*
 * Tracks which GameObject owns this object, with a lock that blocks new claims but does not affect
 * an existing owner.
 */
using UnityEngine;

public class js5ObjectSemaphore : MonoBehaviour
{
    private Transform _transform;

    [SerializeField]
    private bool _LockObject;

    [SerializeField]
    private GameObject _Owner;

    /// <summary>
    /// Claims the object for go when it is free and unlocked; a locked object still reports 0 to
    /// its current owner.
    /// </summary>
    public int GetOwner(GameObject go)
    {
        if (_Owner != null)
        {
            if (_Owner == go) { return 0; }         //誰かが触っているし、それは自分である
            return -1;                              //誰かが触っているが自分ではない
        }

        if (_Owner == null && _LockObject == false)                                             //誰も触っていなくて、他人も触れる
        {
            _Owner = go;
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// True while anyone holds the object.
    /// </summary>
    public bool CheckOwner()
    {
        return _Owner != null;
    }

    public void ReleaseOwner()
    {
        _Owner = null;
    }

    public GameObject CurrentOwner() { return _Owner; }

    public bool LockObject { get { return _LockObject; } set { _LockObject = value; } }

	// Use this for initialization
	void Start () {
        _transform = transform;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
