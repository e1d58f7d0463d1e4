using UnityEngine;

/// <summary>
/// Start and Update are empty; only a camera field is held.
/// </summary>
public class js5MenuIF : MonoBehaviour
{
    private Camera _JissouCamera;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
