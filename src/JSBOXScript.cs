/*
 * Runs a box that, once it has touched the ground, creates a creature from a prefab at the spawn
 * point and pins it to an attach point on the box. The player can open the box with key 1 and then
 * wake the creature, or the box can be kicked or tip over, which launches the creature out.
 * `_Mode` moves from closed to none while the box opens, then to open, then to helloJS.
 * `_AttachJS` is shared state: `cxBirthJS` sets it, and the kick and greeting paths clear it. The
 * key-1 binding is added when a player enters the trigger, and it is removed on trigger exit, on
 * destroy and before each mode change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JSBOXScript : MonoBehaviour
{
    js5World _World;
    js5PlayerInput _Input;
    Transform _transform;
    Animator _Animator;
    Rigidbody _Rigidbody;
    BoxCollider _BoxCollider;
    bool _BoxOpen = false;

    /// <summary>
    /// Set only by the first collision with a GROUND-tagged object and never cleared here. `Update`
    /// uses it to start the birth coroutine.
    /// </summary>
    [SerializeField]
    bool _OnGround = false;

    [SerializeField]
    GameObject _JSPrefab;
    [SerializeField]
    GameObject _Spawn;

    [SerializeField]
    GameObject _AttachPoint;
    [SerializeField]
    UnityEngine.AI.NavMeshObstacle _NavObstacle;
    /// <summary>
    /// Cached transform of `_AttachPoint`.
    /// </summary>
    Transform _AttachTransform;

    /// <summary>
    /// Stays null until `cxBirthJS` instantiates the prefab. Once it is set, `Update` does not
    /// start another birth, so the creature is created once.
    /// </summary>
    GameObject _NewJS;
    js5Root _NewJSRoot;
    js5Sound _Sound;
    /// <summary>
    /// True from the end of `cxBirthJS` until a kick or greeting starts. While true, `Update` pins
    /// the creature to the attach point every frame, and `HelloNingen` works only while it is true.
    /// </summary>
    bool _AttachJS = false;

    /// <summary>
    /// Starts closed. The value none acts as a busy state while the lid animates, so
    /// `OnTriggerEnter` offers no prompt. helloJS is final.
    /// </summary>
    JSBoxMode _Mode = JSBoxMode.closed;

    enum JSBoxMode
    {
        none,
        closed,
        open,
        helloJS
    }

    void Start()
    {
        // Requires scene objects named GameWorld and SpawnPoint. If `Find` returns null, the
        // `GetComponent` call throws. The serialized `_Spawn` value is replaced here.
        _World = GameObject.Find("GameWorld").GetComponent<js5World>();

        _Input = GameObject.Find("GameWorld").GetComponent<js5PlayerInput>();
        _Spawn = GameObject.Find("SpawnPoint");
        _Sound = GetComponent<js5Sound>();
        _transform = transform;
        _Animator = GetComponent<Animator>();
        _Rigidbody = GetComponent<Rigidbody>();

        _AttachTransform
            = _AttachPoint.transform;
        _BoxCollider = GetComponent<BoxCollider>();

        // Adds one to the world's counter for each box that starts.
        _World.GR_WellcomJS += 1;
    }

    void Update()
    {
        // Boxes that fall below y = -30 are destroyed, and `OnDestroy` then removes their key
        // binding.
        if(_transform.position.y < -30f)
        {
            Destroy(this.gameObject);
        }

        //転がっていて地面に触れており、JSをまだ起こしてない
        if(_OnGround && _NewJS == null)
        {
            //１回起こす
            StartCoroutine(cxBirthJS());
        }

        // Overrides the creature's physics pose each frame so it rides along with the box.
        if(_AttachJS)
        {

            _NewJS.transform.position = _AttachPoint.transform.position;
            _NewJS.transform.rotation = _AttachPoint.transform.rotation;
        }

        // When the box's up axis is 80 degrees or more from world up, the box counts as tipped
        // over. It is treated as a kick along its own up direction, with no torque. `cxKiked`
        // clears `_AttachJS` before its first yield, so this fires only once.
        if(_AttachJS && Vector3.Angle(Vector3.up, _transform.up) >= 80f)
        {
            Kicked(_transform.up, Vector3.zero);
        }
    }

    IEnumerator cxBirthJS()
    {
        // The creature appears at the scene spawn point, not at the box. The warp at the end moves
        // it into place.
        _NewJS = Instantiate(
            _JSPrefab,
            _Spawn.transform.position,
            Quaternion.identity);
        // Waits frames between creating the object and using its components, so the new object's
        // own startup can run before it is frozen.
        yield return null;

        _NewJSRoot = _NewJS.GetComponent<js5Root>();

        yield return null;

        _NewJSRoot._Live.SetLiveStatFreeze(true);
        //生まれて最初のフレームで始めた行動はここで止める
        _NewJSRoot.StopCurrentCo();
        _NewJSRoot._Think.Mode = js5Think.ThinkMode.stop;
        // The creature is frozen and its thinking is stopped, then it is randomized, so it stays
        // passive while it lies in the box.
        _NewJSRoot._Live.CreateRandomJS();

        yield return null;
        _NewJSRoot._Anim.MakeTransition(
            new string[] { "YokomukiNeteru" },
            new int[] { 1 },
            null);

        // Only after the agent is warped does `_AttachJS` turn on. Before that, `Update` does not
        // pin it and `HelloNingen` does nothing.
        yield return new WaitForSeconds(0.5f);
        _NewJSRoot._Agent.Warp(_AttachPoint.transform.position);
        _AttachJS = true;
    }

    IEnumerator cxOpenJSBox()
    {
        yield return null;

        // The sound plays, then four cross-fades of 0.3 s each (about 1.2 s in total) run before
        // the mode becomes open.
        _Sound.PlayEffect(0, js5SndMap.EffectMap.SE01_eat1, 0.0f, 0.2f);

        _Animator.CrossFade("OpenBoxHalf", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);
        _Animator.CrossFade("OpenBox", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);
        _Animator.CrossFade("OpenBox2Half", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);
        _Animator.CrossFade("OpenBox2", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);

        _Mode = JSBoxMode.open;

        // The binding is deleted before it is added, so the key map never holds two entries for
        // this handler.
        _Input.DelKeyDownMap(
            KeyCode.Alpha1,
            PrintBoxMenu);

        _Input.AddKeyDownMap(
            KeyCode.Alpha1,
            PrintBoxMenu,
            "[1] 자실장 깨우기");
    }

    /// <summary>
    /// Plays the opening states in reverse, ending on CloseBox, with the same 0.3 s steps.
    /// </summary>
    IEnumerator cxCloseJSBox()
    {
        yield return null;

        _Animator.CrossFade("OpenBox2Half", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);
        _Animator.CrossFade("OpenBox", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);
        _Animator.CrossFade("OpenBoxHalf", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);
        _Animator.CrossFade("CloseBox", 0.3f, 0, 0.0f);
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Removes the prompt first, so the player cannot open or wake during the launch.
    /// </summary>
    public void Kicked(Vector3 force, Vector3 torque)
    {
        _Input.DelKeyDownMap(
            KeyCode.Alpha1,
            PrintBoxMenu);
        StartCoroutine(cxKiked(force, torque));
    }

    IEnumerator cxKiked(Vector3 force, Vector3 torque)
    {
        // Detaching comes first so that `Update` stops overwriting the creature's pose before
        // forces act on it.
        _AttachJS = false;
        yield return null;
        _World.JSBox(false);
        _NewJSRoot._Live.SetLiveStatFreeze(false);
        // Collisions between the creature and the box are turned off before the hit on the hips,
        // so the launched creature does not bounce off its own box.
        Physics.IgnoreCollision(
            _NewJSRoot._CapCollider,
            _BoxCollider);
        _NewJSRoot._Ghostbone.SetIgnoreCollision(_BoxCollider);
        _NewJSRoot._Ghost.AttackJS(
            "hips",
            force,
            10f,
            js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
        yield return new WaitForSeconds(0.1f);

        _Animator.Play("OpenBox2");

        // `VelocityChange` sets the speed change directly and ignores the box's mass.
        _Rigidbody.AddForce(force, ForceMode.VelocityChange);
        _Rigidbody.AddTorque(torque, ForceMode.VelocityChange);

        yield return new WaitForSeconds(3f);

        // After 3 s the box collider is turned off, so the box no longer collides with anything.
        _BoxCollider.enabled = false;
    }

    /// <summary>
    /// Does nothing unless the creature is still attached. The greeting coroutine and
    /// `HelloNingenRollback` are handed to the creature root's `StartCo`.
    /// </summary>
    public void HelloNingen()
    {
        if(!_AttachJS)
        {
            return;
        }

        _NewJSRoot.StartCo(
            cxHelloNingen(),
            HelloNingenRollback);
    }

    /// <summary>
    /// Brings the box to the same end state the greeting reaches: no obstacle, detached, unfrozen,
    /// normal animation speed, no look target and no box collider.
    /// </summary>
    void HelloNingenRollback()
    {
        _NavObstacle.enabled = false;
        _AttachJS = false;
        _BoxOpen = true;

        _World.JSBox(false);
        _NewJSRoot._Live.SetLiveStatFreeze(false);

        _NewJSRoot._Anim.ResetSpeed();
        _NewJSRoot._HLC.SetTarget(null, 0f, 0.1f);

        _BoxCollider.enabled = false;
    }

    IEnumerator cxHelloNingen()
    {
        // Turning off the obstacle lets the creature's navigation agent move through the box's
        // space.
        _NavObstacle.enabled = false;
        yield return null;

        // Detaching stops the per-frame pinning in `Update`.
        _AttachJS = false;
        _BoxOpen = true;

        yield return new WaitForSeconds(2f);

        _NewJSRoot._Emotion.SetEyeType(
            js5Emotion.EyeType.半閉じ,
            1f);

        _NewJSRoot._Sound.PlayVoice(
            js5SndMap.VoiceMap.C02_茶q,
            0f, 0f, false);

        yield return new WaitForSeconds(1f);
        _World.JSBox(false);
        _NewJSRoot._Live.SetLiveStatFreeze(false);

        Physics.IgnoreCollision(
            _NewJSRoot._CapCollider,
            _BoxCollider);
        _NewJSRoot._Ghostbone.SetIgnoreCollision(_BoxCollider);

        // The lying animation plays at 0.3 speed, and the speed is reset after 1.5 s when the pose
        // changes.
        _NewJSRoot._Anim.SetSpeed(0.3f);
        _NewJSRoot._Anim.MakeTransition(
            "rig|AomukeNeteru",
            0, null);

        yield return new WaitForSeconds(1.5f);
        _NewJSRoot._Anim.ResetSpeed();
        _NewJSRoot._Anim.MakeTransition(
            "rig|Osuwari",
            0, null);

        _NewJSRoot._Sound.PlayVoice(
            js5SndMap.VoiceMap.TE05_テー,
            0f, 0f, false);

        yield return new WaitForSeconds(1f);

        // A head sequence follows. First the head tilts by -30 on x, then turns to +40 on y, then
        // to -40, then back to 0, and finally returns to its own rotation. Each step is driven
        // from the neck and is followed by a wait.
        _NewJSRoot._BC.RotateBoneLocal(
            "head",
            new Vector3(-30f, 0f, 0f),
            0.5f,
            "neck"
        );
        yield return new WaitForSeconds(1f);

        _NewJSRoot._BC.RotateBoneLocal(
            "head",
            new Vector3(-30f, 40f, 0f),
            0.5f,
            "neck"
        );
        yield return new WaitForSeconds(0.5f);

        _NewJSRoot._Sound.PlayVoice(
            js5SndMap.VoiceMap.TE06_てーq,
            0f, 0f, false);

        _NewJSRoot._BC.RotateBoneLocal(
            "head",
            new Vector3(-30f, -40f, 0f),
            1f,
            "neck"
        );
        yield return new WaitForSeconds(1f);

        _NewJSRoot._BC.RotateBoneLocal(
            "head",
            new Vector3(-30f, 0f, 0f),
            0.5f,
            "neck"
        );
        yield return new WaitForSeconds(1f);

        _NewJSRoot._BC.ReturnToRotation("head", 0.5f, "neck");

        _NewJSRoot._Anim.MakeTransition("Moving", 0, null);

        yield return new WaitForSeconds(2f);

        // The creature turns toward the player, looks at the player's eye and plays a greeting
        // only when `CheckNingen` reports a zone other than none. Otherwise it goes straight to
        // idle.
        if (_NewJSRoot._Think.CheckNingen() != js5Think.NingensensorZone.none)
        {
            _NewJSRoot._SoptTurn.SetTurnLookAt(_NewJSRoot._World.GetPlayer().transform);

            yield return new WaitForSeconds(0.5f);

            _NewJSRoot._HLC.SetTarget(_NewJSRoot._World.GetPlayerEye(), 0f, 0.1f);

            yield return new WaitForSeconds(0.8f);

            _NewJSRoot._Emotion.SetEyeType(
                js5Emotion.EyeType.普通,
                1f);

            _NewJSRoot._Emotion.SetMouse(
                0.0f, 0.5f, 0f, 1f);

            _NewJSRoot._Sound.PlayVoice(
                js5SndMap.VoiceMap.TCA01_テチャq,
                0f, 0f, false);

            string[] motions;
            string[] names;

            // The behaviour type chooses two parallel arrays. `motions[i]` pairs with `names[i]`,
            // so both arrays must keep the same length.
            switch (_NewJSRoot._Live.JSBEhav)
            {
                case js5LiveMgr.JSBehavType.糞蟲:
                    motions = new string[] { "Techu001", "Techu001b", "UnkoPose", "ShowerStand", "Kaechitee" };
                    names = new string[] { "[생각보다 허름한 집인 테치]", "[남편상인 테츄??]", "[쓸만한 똥노예를 얻은 테치]", "[세레브한 와타시를 모시라는 테치]", "[텟테레~♥]" };
                    // Only this behaviour type calls `FireAtOnce`.
                    _NewJSRoot._UM.FireAtOnce();
                    break;
                case js5LiveMgr.JSBehavType.無垢:
                    motions = new string[] { "NakiSuwari", "KyoroKyoro", "NakiStand", "Kaechitee" };
                    names = new string[] { "[제발 용서해주시는.. 테에?]", "[여긴 어디인 테치?]", "[이제 슬픈 일은 없는 테치?]", "[렛데레♡]" };
                    break;
                default:
                    motions = new string[] { "Ojigi", "Techu002", "Techu002b", "Kaechitee" };
                    names = new string[] { "[안녕하신테치]", "[주인사마인 테치?]", "[잘 부탁드리는 테치]", "[뎃데레~]" };
                    break;
            } 

            // The integer `Range` excludes its upper bound. With the default four motions, `rand`
            // is 0 to 3, and the same index selects the name.
            int rand = Random.Range(0, motions.Length);

            _NewJSRoot._Anim.MakeTransition(
                motions[rand],
                0, null);

            // The chosen name is shown only while the motion plays, and it is cleared to ""
            // afterwards.
            _NewJSRoot._Live.MyName = names[rand];

            // Polls every 0.1 s until the motion state reports done.
            while (!_NewJSRoot._Anim.IsStateDone(motions[rand], 1f))
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Kaechitee gets an extra 0.3 s after it finishes.
            if (motions[rand] == "Kaechitee")
            {
                yield return new WaitForSeconds(0.3f);
            }

            _NewJSRoot._Live.MyName = "";
            _NewJSRoot._Anim.ResetSpeed();
        }

        _NewJSRoot._HLC.SetTarget(null, 0f, 0.1f);

        // `rand2` is fixed at 4, so the looping voice branch runs and the idle transition targets
        // "idle004".
        int rand2 = 4;
        if (rand2 == 4)
        {
            js5SndMap.VoiceMap[] idleVoiceMap = new js5SndMap.VoiceMap[]
            {
            js5SndMap.VoiceMap.TSN04_テッスンq
            };
            _NewJSRoot._Sound.PlayVoiceLoop(3, idleVoiceMap, new float[] { 0.3f }, new float[1]);
        }
        else
        {
            _NewJSRoot._Sound.PlayVoice(
            js5SndMap.VoiceMap.TCH03_テっちぃqu,
            0f, 0f, false);
        }

        _NewJSRoot._Emotion.SetEyeType(
            js5Emotion.EyeType.ニコ,
            1f);

        _NewJSRoot._Anim.MakeTransition(
    "idle00" + rand2,
    0, null);

        yield return new WaitForSeconds(2f);

        // The box collider is turned off, then the root is told the coroutine has ended.
        _BoxCollider.enabled = false;
        _NewJSRoot.EndOfCo();
    }

    /// <summary>
    /// Returns the creature to a neutral face, a closed mouth and the Moving state. It is guarded
    /// because `_NewJSRoot` is null until `cxBirthJS` sets it.
    /// </summary>
    void FreeJS()
    {
        if (_NewJSRoot != null)
        {
            _NewJSRoot._Emotion.SetEyeType(
                js5Emotion.EyeType.普通,
                1f);
            _NewJSRoot._Anim.MakeTransition(
"Moving",
0, null);

            _NewJSRoot._Emotion.SetMouse(
                0f, 0f, 0f, 1f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "JISSOU")
        {
            // Scaled relative speed, squared. A relative speed of 4 gives 1.2² = 1.44, which hits.
            // A speed of 3 gives 0.81, which does not. The threshold is a relative speed of about
            // 3.33.
            float jacclevel = (collision.relativeVelocity * 0.3f).sqrMagnitude;

            if (jacclevel > 1f)
            {

                // The `js5Ghost` is looked up on the root of the object that was hit.
                js5Ghost gs = collision.gameObject.transform.root.GetComponent<js5Ghost>();
                gs.AttackJS("hips",
                    collision.relativeVelocity * 0.3f,
                    1f,
                    js5SndMap.VoiceMap.HY24_デホッ);
            }
        }

        if(collision.gameObject.tag == "GROUND")
        {
            // The step sound plays only on the first landing, because `_OnGround` is never reset.
            if(!_OnGround)
            {
                _Sound.PlayEffect(
                    0, js5SndMap.EffectMap.SE00_step, 0f, 0f);
            }
            _OnGround = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // Any tag that begins with "Player" counts.
        if (other.tag.StartsWith("Player"))
        {
            // In mode none or helloJS, no prompt is added.
            if(_Mode == JSBoxMode.closed)
            {
                _Input.AddKeyDownMap(
                    KeyCode.Alpha1,
                    PrintBoxMenu,
                    "[1] 상자 열기");
            }

            if(_Mode == JSBoxMode.open)
            {
                _Input.AddKeyDownMap(
                    KeyCode.Alpha1,
                    PrintBoxMenu,
                    "[1] 자실장 깨우기");
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // The binding is removed on exit whatever the mode is.
        if (other.tag.StartsWith("Player"))
        {
            _Input.DelKeyDownMap(
                KeyCode.Alpha1,
                PrintBoxMenu);
        }
    }

    /// <summary>
    /// Handles key 1. Key-up events are ignored. In the closed mode, the handler opens the box. In
    /// the open mode with the creature attached, it starts the greeting. In the open mode before
    /// the creature is attached, nothing happens and the binding stays.
    /// </summary>
    void PrintBoxMenu(
    js5PlayerInput.KeyType type,
    KeyCode key,
        js5PlayerInput input)
    {
        if (type == js5PlayerInput.KeyType.up)
        {
            return;
        }

        if(_Mode == JSBoxMode.closed)
        {
            // Setting the mode to none right away stops a second press from starting the opening
            // again.
            _Mode = JSBoxMode.none;

            _Input.DelKeyDownMap(
                KeyCode.Alpha1,
                PrintBoxMenu);

            StartCoroutine(cxOpenJSBox());
            return;
        }

        if(_Mode == JSBoxMode.open && _AttachJS)
        {
            _Mode = JSBoxMode.helloJS;

            _Input.DelKeyDownMap(
                KeyCode.Alpha1,
                PrintBoxMenu);

            HelloNingen();
        }

    }

    /// <summary>
    /// Relies on `Start` having set `_Input`.
    /// </summary>
    void OnDestroy()
    {
        _Input.DelKeyDownMap(
            KeyCode.Alpha1,
            PrintBoxMenu);
    }
}
