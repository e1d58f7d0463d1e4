/*
 * Drives the first-person player's actions through callbacks that Start registers with the
 * js5PlayerInput on the GameWorld object. These give a kick, a call with a cooldown, a lock-on
 * toggle that steers body and camera each frame, and wheel zoom. The kick is a coroutine that
 * steps a foot hinge through iTween rotations, and each rotation signals FootWait when it
 * finishes. For the kick's whole duration K is the input's primary key, so non-free keys are not
 * dispatched. Lock-on state lives on js5World, which Update reads every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class js5Player : MonoBehaviour
{
    /// <summary>
    /// The hinge is the pivot that iTween rotates during a kick. _Foot is the object shown and
    /// hidden around it, and it must carry the js5ForceTrigger that Start fetches.
    /// </summary>
    [SerializeField] private GameObject _FootHinge;
    [SerializeField] private GameObject _Foot;

    private js5World _World;
    private js5PlayerInput _Input;
    private UnityStandardAssets.Characters.FirstPerson.FirstPersonController _FPSC;
    private js5Sound _Sound;
    private GageScript _PowerGage;
    private Transform _Transform;
    private Transform _CameraTransform;
    private Camera _MainCamera;

    /// <summary>
    /// True from a call key press until its delayed coroutine finishes, so repeat presses in
    /// between are ignored.
    /// </summary>
    private bool _CallJS;

    /// <summary>
    /// True while cxDoKick is running, so KickOn will not start another kick until the Terminate
    /// step clears it.
    /// </summary>
    [SerializeField] private bool _Kick;

    // ------------------
    // 故ジャンプキック用
    [SerializeField] private IFStat _FootStat;
    /// <summary>
    /// Set whenever a hinge tween is launched and cleared by FootWait when that tween completes;
    /// while it is true, the kick loop only yields frame by frame.
    /// </summary>
    [SerializeField] private bool _FootWait;
    private js5ForceTrigger _FootForceTrigger;
    public enum IFStat { Begin, Arrive, Stay, Back, Terminate }
    // ------------------

    #region Functions

    void Start()
    {
        // Start needs a scene object named GameWorld that carries both js5World and
        // js5PlayerInput; if Find returns null, these GetComponent calls throw.
        _World = GameObject.Find("GameWorld").GetComponent<js5World>();

        _Input = GameObject.Find("GameWorld").GetComponent<js5PlayerInput>();

        _FPSC = GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();

        _Sound = GetComponent<js5Sound>();

        _FootForceTrigger = _Foot.GetComponent<js5ForceTrigger>();
        // The foot starts hidden with its trigger off; only the Begin step of a kick turns them
        // on.
        _FootForceTrigger.Enable = false;
        _Foot.SetActive(false);

        _PowerGage = GetComponent<GageScript>();

        _Transform = transform;

        // The child camera holds pitch during lock-on while _Transform holds yaw; the field of
        // view that zooms belongs to Camera.main.
        _CameraTransform = GetComponentInChildren<Camera>().transform;

        _MainCamera = Camera.main;

        // KeyDownイベント登録
        _Input.AddKeyDownMap(KeyCode.K, KickOn);
        _Input.AddKeyDownMap(KeyCode.C, CallJS);

        // マウスボタン登録
        _Input.AddMouseButtonEvent(js5PlayerInput.MouseBtn.right, MouseDown, MouseUp);
        // タブキーでロックオン
        _Input.AddKeyDownMap(KeyCode.Tab, LockOnJS);
        _Input.AddMouseWheelEvent(CameraZoom);
    }

    /// <summary>
    /// Presses count only while the controller reports the cursor locked. Button 1 (right) starts a
    /// kick under KeyCode.K, so the primary key it sets is K.
    /// </summary>
    void MouseDown(int btn)
    {
        if (!_FPSC.GetCursorLock())
        {
            return;
        }

        if(btn == 1)
        {
            KickOn(js5PlayerInput.KeyType.down, KeyCode.K, _Input);
        }
    }

    /// <summary>
    /// The release is forwarded as a K up, which KickOn ignores, so a kick always plays to its end
    /// once it starts.
    /// </summary>
    void MouseUp(int btn)
    {
        if (!_FPSC.GetCursorLock())
        {
            return;
        }

        if (btn == 1)
        {
            KickOn(js5PlayerInput.KeyType.up, KeyCode.K, _Input);
        }
    }

    /// <summary>
    /// Subtracts 20 degrees of field of view per unit of wheel input and clamps the result between
    /// 25 and TargetFOV, so 60 with a wheel value of 0.1 becomes 58. Skipped while MenuOn is set,
    /// which SwitchFPSInput controls.
    /// </summary>
    void CameraZoom(float value)
    {
        if(!_FPSC.MenuOn)
        {
            _MainCamera.fieldOfView = Mathf.Clamp(_MainCamera.fieldOfView - value * 20.0f, 25.0f, _FPSC.TargetFOV);
        }
    }

    /// <summary>
    /// Shows the gauge and makes the key primary on a down event; any other event type hides the
    /// gauge and releases the key.
    /// </summary>
    void DisplayPowerGage(js5PlayerInput.KeyType type, KeyCode key, js5PlayerInput input)
    {
        if (type == js5PlayerInput.KeyType.down)
        {
            _PowerGage.GageEnabled = true;
            input.SetPrimaryKeyCode(key);
        }
        else
        {
            _PowerGage.GageEnabled = false;
            input.UnsetPrimaryKeyCode(key);
        }
    }

    /// <summary>
    /// Acts on key down only. With nothing locked and both a current JS object and root present, it
    /// locks the current object and sets MouseLock; with a target already locked, it clears the
    /// target and resets MouseLock.
    /// </summary>
    void LockOnJS(js5PlayerInput.KeyType type, KeyCode key, js5PlayerInput input)
    {
        if (type == js5PlayerInput.KeyType.down)
        {
            //
            // 何もロックされていない場合
            //
            if (_World.GetCurrentJSGo() != null && 
                _World.GetCurrentJSRoot() != null &&
                _World.LockonTargetJS == null)
            {
                // マウスは制御しない
                _FPSC.MouseLock = true;

                // ロックオン！
                _World.LockonTargetJS = _World.GetCurrentJSGo();
            }
            //
            // 何かロックされている場合
            //
            else if (_World.LockonTargetJS != null)
            {
                // ロックオンを解除
                _World.LockonTargetJS = null;

                // マウス制御を復帰
                _FPSC.MouseLock = false;
            }
        }
    }

    /// <summary>
    /// Only a down event with no kick running starts a kick. K becomes primary before the coroutine
    /// starts, so it holds until Terminate releases it. Each started kick adds one to GR_KickCnt.
    /// </summary>
    void KickOn(js5PlayerInput.KeyType type, KeyCode key, js5PlayerInput input)
    {
        if (type == js5PlayerInput.KeyType.down && !_Kick)
        {
            input.SetPrimaryKeyCode(key);
            StartCoroutine(cxDoKick(key, input));

            // 回数
            _World.GR_KickCnt++;
        }
    }

    /// <summary>
    /// Ignored while a call is pending or while the time stamp _World.CallJS is at or after the
    /// current time.
    /// </summary>
    void CallJS(js5PlayerInput.KeyType type, KeyCode key, js5PlayerInput input)
    {
        if (_CallJS ||
            _World.CallJS >= Time.time)
        {
            return;
        }

        if (type == js5PlayerInput.KeyType.down)
        {
            _CallJS = true;

            StartCoroutine(czCallJS(_Sound.PlayEffect(
                0,
                js5SndMap.EffectMap.SE00_step,
                0.0f, 0.0f)));
        }
    }

    /// <summary>
    /// Waits wt, the value PlayEffect returned, plus a random 0.2 to 0.4 seconds, then sets the
    /// cooldown stamp five seconds ahead. For example, wt 1.0 at time 10 ends near 11.3 and rejects
    /// calls until about 16.3.
    /// </summary>
    IEnumerator czCallJS(float wt)
    {
        yield return new WaitForSeconds(wt + Random.Range(0.2f, 0.4f));

	    _World.CallJS = Time.time + 5.0f;
        _CallJS = false;
    }

    /// <summary>
    /// Unity's object test also treats a destroyed target as absent. Yaw from the camera toward the
    /// target goes to the body and pitch goes to the camera. Each is eased with t = 5 * deltaTime,
    /// about 0.083 at 60 fps, so every frame closes roughly 8% of the remaining angle.
    /// </summary>
    void Update()
    {
        if (_World.LockonTargetJS)
        {
            Vector3 dir = Quaternion.LookRotation(
                _World.LockonTargetJS.transform.position - _CameraTransform.position).eulerAngles;

            _Transform.localRotation = Quaternion.Slerp(_Transform.localRotation, Quaternion.Euler(0.0f, dir.y, 0.0f), 5.0f * Time.deltaTime);
            _CameraTransform.localRotation = Quaternion.Slerp(_CameraTransform.localRotation, Quaternion.Euler(dir.x, 0.0f, 0.0f), 5.0f * Time.deltaTime);
        }
    }

    #endregion

    #region GetFunctions

    public Transform GetPlayerTransform()
    {
        return _Transform;
    }

    public Transform GetCameraTransform()
    {
        return _CameraTransform;
    }

    #endregion

    #region Kick

    /// <summary>
    /// ジャンプキック処理
    /// </summary>
    IEnumerator cxDoKick(KeyCode key, js5PlayerInput input)
    {
        // A start while a kick is already running only releases the key as primary and exits.
        if (_Kick)
        {
            input.UnsetPrimaryKeyCode(key);

            yield break;
        }
        else
        {
            _Kick = true;
        }

        // The loop advances one state per completed tween. Begin swings the hinge out over 0.15 s
        // with the trigger on. Arrive turns the trigger off and swings back over 0.3 s after a
        // 0.05 s delay. Terminate hides the foot and resets the state to Begin for the next kick.
        while (true)
        {
            //
            // 故ジャンプキック処理（末端アニメ）
            //
            if (_FootWait)
            {
                yield return null;
            }
            else
            {
                //
                // 入離時
                //
                switch (_FootStat)
                {
                    case IFStat.Begin:
                        {
                            _Foot.SetActive(true);
                            _FootForceTrigger.ResetForce();
                            _FootForceTrigger.Enable = true;

                            // The oncomplete message is sent by name to this gameObject, so
                            // renaming FootWait would leave _FootWait set and the kick stuck.
                            iTween.RotateTo(_FootHinge, iTween.Hash(
                                "islocal", true,
                                "x", 70, "y", -180, "z", 20,
                                "time", 0.15f,
                                "easetype", iTween.EaseType.easeOutCirc,
                                "oncomplete", "FootWait", "oncompletetarget", gameObject));

                            _FootStat = IFStat.Arrive;
                            _FootWait = true;
                            break;
                        }
                    case IFStat.Arrive:
                        {
                            _FootForceTrigger.Enable = false;

                            iTween.RotateTo(_FootHinge, iTween.Hash(
                                "islocal", true,
                                "x", 0, "y", -180, "z", 0,
                                "time", 0.3f, "delay", 0.05f,
                                "easetype", iTween.EaseType.easeOutBack,
                                "oncomplete", "FootWait", "oncompletetarget", gameObject));

                            _FootStat = IFStat.Terminate;
                            _FootWait = true;
                            break;
                        }
                    case IFStat.Terminate:
                        {
                            _Foot.SetActive(false);
                            _FootStat = IFStat.Begin;
                            _Kick = false;

                            input.UnsetPrimaryKeyCode(key);
                            
                            yield break;
                        }
                }

                yield return null;
            }
        }
    }

    #endregion

    #region iTween

    /// <summary>
    /// Target of iTween's oncomplete messages; clearing the flag lets the kick loop take its next
    /// step on the following frame.
    /// </summary>
    void FootWait()
    {
        _FootWait = false;
    }

    #endregion
}
