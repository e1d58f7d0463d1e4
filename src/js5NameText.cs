/*
 * Places a name label 0.35 units above a head object each frame, aligned with the player's eye
 * direction and colored by the behavior type from js5LiveMgr. It shows only while its text is
 * non-empty, the world allows name text, and the F1 toggle is on.
 */
using UnityEngine;

public class js5NameText : MonoBehaviour {
    private Transform _ThisTransform;
    private Renderer _ThisRenderer;
    private TextMesh _TextMesh;

    [SerializeField]
    private GameObject _HeadGO;
    private js5World _World;
    [SerializeField]
    private js5Root _root;

    private Vector3 _HeadPos;

    private bool _Visible = true;
	// Use this for initialization
	void Start () {
        _World = GameObject.Find("GameWorld").GetComponent<js5World>();
        _ThisTransform = transform;
        _ThisRenderer = _ThisTransform.GetComponent<Renderer>();
        _TextMesh = GetComponent<TextMesh>();
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1)) { _Visible = !_Visible; }
    }

    void LateUpdate()
    {
        // The assignment both switches the renderer and decides whether to position and color it,
        // so a hidden label is left in place.
        if (_ThisRenderer.enabled = (_TextMesh.text != string.Empty && _World.PrintNameText && _Visible))
        {
            _HeadPos = _HeadGO.transform.position;
            _HeadPos.y += 0.35f;
            _ThisTransform.position = _HeadPos;
            // Copying the eye's forward aligns the label with the view direction rather than
            // pointing it at the eye.
            _ThisTransform.forward = _World.GetPlayerEye().transform.forward;

            // A behavior type not listed here keeps whatever color was last set.
            if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) { _TextMesh.color = Color.green; }
            if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通) { _TextMesh.color = Color.cyan; }
            if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) { _TextMesh.color = Color.magenta; }
        }
    }
}
