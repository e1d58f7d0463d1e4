/*
 * Plays and sequences the body clips of the character's Animator on layer 0. At Start it sorts
 * every "rig|" clip of the controller into seven lists by the stance its name starts in.
 * MakeTransition plans a path between stances from those lists, using skip clips that jump several
 * stances and route clips that step one stance at a time, and fills the _ClipStack queue. Update
 * dequeues one step at a time, waiting for the previous clip to become the Animator's current
 * state and for any fixed hold time, and runs the callback once the queue empties. It also eases
 * the layer 2 weight from the forward amount and places marker objects in LateUpdate.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class js5Anim : MonoBehaviour {

    private js5Root _root;
    private Animator _Animator;

    /// <summary>
    /// Baseline Animator speed, kept so that ResetSpeed can undo a temporary SetSpeed.
    /// </summary>
    [SerializeField]
    private float _MyDefaultAnimSpeed;
    /// <summary>
    /// Short name (for example "rig|Moving") of the clip this component last started. Update
    /// compares it with the Animator's real state to know that the last crossfade has landed.
    /// </summary>
    [SerializeField]
    private string _CurrentStateName;
    /// <summary>
    /// Short name of the final clip of the planned transition, or empty when nothing is planned.
    /// MakeTransition uses it to ignore a repeat request for the same target.
    /// </summary>
    [SerializeField]
    private string _TargetStateName;
    /// <summary>
    /// Clip the planner treats as the current one. Its myEndStance and side are the starting point
    /// for MakeTransition.
    /// </summary>
    private ClipListData _CurrentClip;
    /// <summary>
    /// Called once, from Update, when the queue built by MakeTransition has fully drained.
    /// </summary>
    private UnityAction _Callback;

	private string _hash_layer_name;

    /// <summary>
    /// Time.time before which Update will not start the next queued clip. It is set from
    /// GetNextClipWaitfor.
    /// </summary>
    private float _NextFadeTime;

    public float _TargetLayerWait;
    /// <summary>
    /// Weight of layer 2 as eased each frame in Update.
    /// </summary>
    public float _CurrentLayerWait;

    private string _CurrentName = string.Empty;
    private string _RegistName = string.Empty;
    private string _TargetName = string.Empty;

    /// <summary>
    /// One parsed clip. The stances are indexes into _StanceTable, -1 when unresolved. side is -1
    /// for L, 1 for R and 0 otherwise. hash is the full-path hash of the Base Layer state.
    /// stanceIdx and clipIdx are filled only by the lookup methods.
    /// </summary>
    public struct ClipListData {
        public int stanceIdx;
        public int clipIdx;
        public AnimationClip clip;
        public string fullName;
        public string name;
        public bool route;
        public bool skip;
        public int beforeStance;
        public int myStartStance;
        public int myEndStance;
        public int afterStance;
        public int side;
        public int hash;
    }

    // Use this for initialization
    void Start () {
        _root = GetComponent<js5Root>();
        _Animator = GetComponent<Animator>();
        // Mathf.Lerp clamps its factor, so the speed stays within 1.0 to 1.2. For example, a
        // PersonalityValue of 0.5 gives 1.1.
        SetDefaultSpeed(1.1f + Mathf.Lerp(-0.1f,0.1f,_root._Live.PersonalityValue));
        // Starts the per-variant clip on layer 1, so it is independent of the layer 0 clips queued
        // below.
        _Animator.Play("rig|_iki_" + _root._MyVarNo, 1);
        // The clip list must exist before the next two calls, because both look up the current
        // state by hash in it.
        CreateClipList();
        _CurrentStateName = GetCurrentStateName();
        _CurrentClip = GetCurrentClip();
        for (int no = 0; no < _Animator.layerCount; no++) {
        }
    }
    public bool IsInTransition(int layer = 0) {
        return _Animator.IsInTransition(layer);
    }
    
	/// <summary>
	/// Order matters: the planner treats neighbouring indexes as one stance step apart, so a move
	/// from index 1 to index 4 passes through 2 and 3.
	/// </summary>
	private string[] _StanceTable = new string[]{"DOWN","KAME","HIZA","STAND","SIT","UP","YOKO"};
	/// <summary>
	/// Any clip whose name begins with "rig|", one of these entries and "_" is marked as a route
	/// clip. The position of an entry in this array is not used.
	/// </summary>
	private string[] _RouteClip = new string[]{"DownFace","Kame","Hizadachi","idle001","Osuwari","AomukeNeteru","MaemukiNeteru"};
    /// <summary>
    /// One list per entry of _StanceTable, indexed by the clip's start stance.
    /// </summary>
    private List<ClipListData>[] _ClipList = new List<ClipListData>[7];

    private void CreateClipList() {
        float start_time = Time.realtimeSinceStartup;
        // Prefix for the state hashes, so they match AnimatorStateInfo.fullPathHash of layer 0
        // states named after their clips.
        _hash_layer_name = "Base Layer.";

        for (int no = 0; no < _ClipList.Length; no++) {
            _ClipList[no] = new List<ClipListData>();
        }
        List<string> check_list = new List<string>();
        ClipListData clip_data = new ClipListData();
        // A controller can list the same clip more than once, so check_list keeps only its first
        // occurrence.
        foreach (AnimationClip aclip in _Animator.runtimeAnimatorController.animationClips) {
            if (aclip.name.StartsWith("rig|")) {
                if(check_list.IndexOf(aclip.name) >= 0){
                    continue;
                }
                check_list.Add(aclip.name);
                string[] name_parts = aclip.name.Split('_');
                // Only names with exactly three "_" parts are parsed. For example,
                // "rig|OsuwariShitdown_STAND-SIT_C" gives the name "rig|OsuwariShitdown", the
                // stance part "STAND-SIT" and the side "C".
                if(name_parts.Length == 3){
                    clip_data.clip = aclip;
                    clip_data.fullName = aclip.name;
                    clip_data.name = name_parts[0];
                    //移動可能なクリップかどうか?
                    clip_data.route = false;
                    for (int no = 0; no < _RouteClip.Length; no++) {
                        if (aclip.name.StartsWith("rig|" + _RouteClip[no] + "_")) {
                            clip_data.route = true;
                            break;
                        }
                    }
                    // The struct is reused across iterations, so every stance field is reset here
                    // before it is parsed again.
                    clip_data.beforeStance = 
                        clip_data.afterStance = 
                        clip_data.myEndStance = 
                        clip_data.myStartStance = -1;
                    // A stance matches when a table entry starts with the text, so abbreviations
                    // work. The first match wins: "S" resolves to STAND (3) before SIT (4).
                    // "STAND-SIT" gives start 3 and end 4.
                    string[] stance_parts = name_parts[1].Split('-');
                    for (int no = 0; no < _StanceTable.Length; no++) {
                        if (_StanceTable[no].StartsWith(stance_parts[0])) {
                            clip_data.myStartStance = no;
                            break;
                        }
                    }
                    if (stance_parts.Length > 1) {
                        for (int no = 0; no < _StanceTable.Length; no++) {
                            if (_StanceTable[no].StartsWith(stance_parts[1])) {
                                clip_data.myEndStance = no;
                                break;
                            }
                        }
                    } else {
                        clip_data.myEndStance = clip_data.myStartStance;
                    }
                    // A clip that ends in a different stance than it starts in is a skip clip,
                    // which GetSkipClip can use to jump stances.
                    if (clip_data.myStartStance != clip_data.myEndStance){
                        clip_data.skip = true;
                    } else {
                        clip_data.skip = false;
                    }

                    // A clip whose start stance did not resolve is not added to any list.
                    if (clip_data.myStartStance >= 0) {
                        if (clip_data.myStartStance > 0) {
                            clip_data.beforeStance = clip_data.myStartStance - 1;
                        }
                        // before and after are the neighbouring stances, left at -1 at either end
                        // of the table.
                        if (clip_data.myEndStance < _StanceTable.Length - 1) {
                            clip_data.afterStance = clip_data.myEndStance + 1;
                        }
                        clip_data.side = 0;
                        if (name_parts[2] == "L") {
                            clip_data.side = -1;
                        }
                        if (name_parts[2] == "R") {
                            clip_data.side = 1;
                        }
                        // Animator.StringToHash gives the same int as the Animator's fullPathHash
                        // for "Base Layer." plus the state name, which is how the lookup methods
                        // match clips.
                        clip_data.hash = Animator.StringToHash(_hash_layer_name + clip_data.fullName);
                        _ClipList[clip_data.myStartStance].Add(clip_data);
                    }
                }
            }
        }
        
        // Entry for the "rig|Moving" STAND state with no clip, so that the lookups by hash and
        // GetClipData can still recognise and target it.
        clip_data.clip = null;
        clip_data.fullName = "rig|Moving_STAND_C";
        clip_data.name = "rig|Moving";
        clip_data.route = false;
        clip_data.skip = false;
        clip_data.myEndStance =
            clip_data.myStartStance = 3; //STAND
        clip_data.beforeStance = 2;
        clip_data.afterStance = 4;
        clip_data.side = 0;
        clip_data.hash = Animator.StringToHash(_hash_layer_name + clip_data.fullName);
        _ClipList[clip_data.myStartStance].Add(clip_data);

        //スキップ
        for (int stance_idx = 0; stance_idx < _ClipList.Length; stance_idx++) {
            for (int clip_idx = 0; clip_idx < _ClipList[stance_idx].Count; clip_idx++) {
                if(_ClipList[stance_idx][clip_idx].skip){
				}
			}
		}
        start_time = Time.realtimeSinceStartup - start_time;
    }
    /// <summary>
    /// Adds "rig|" when it is missing, then returns the first clip, in stance order, with that name
    /// and side. If none matches, the result is a default struct with a null fullName and zero
    /// indexes.
    /// </summary>
    private ClipListData GetClipData(string shortName,int side=0) {
        string front_name = "rig|";
        if (shortName.StartsWith(front_name)) {
            front_name = string.Empty;
        }
        ClipListData current;
        current = new ClipListData();
        for (int stance_idx = 0; stance_idx < _ClipList.Length; stance_idx++) {
            for (int clip_idx = 0; clip_idx < _ClipList[stance_idx].Count; clip_idx++) {
                ClipListData cd = _ClipList[stance_idx][clip_idx];
                if (cd.name == front_name + shortName) {
                    if (_ClipList[stance_idx][clip_idx].side == side) {
                        current = _ClipList[stance_idx][clip_idx];
                        current.stanceIdx = stance_idx;
                        current.clipIdx = clip_idx;
                        return current;
                    }
                }
            }
        }
        return current;
    }
    /// <summary>
    /// 移動可能なクリップかどうか?
    /// </summary>
    private ClipListData GetRouteClip(int stanceIdx, int side) {
        // Returns the first route clip of the stance with the given side, or a struct with an
        // empty fullName that callers test for.
        ClipListData current = new ClipListData();
        current.fullName = string.Empty;
        for (int clip_idx = 0; clip_idx < _ClipList[stanceIdx].Count; clip_idx++) {
            ClipListData cd = _ClipList[stanceIdx][clip_idx];
            if (cd.route) {
                if (_ClipList[stanceIdx][clip_idx].side == side) {
                    current = _ClipList[stanceIdx][clip_idx];
                    current.stanceIdx = stanceIdx;
                    current.clipIdx = clip_idx;
                    return current;
                }
            }
        }
        return current;
    }
    /// <summary>
    /// Picks the skip clip starting in stanceIdx whose end stance lies between stanceIdx and
    /// targetIdx and is closest to targetIdx. The result has an empty fullName when there is none
    /// or when both indexes are equal.
    /// </summary>
    private ClipListData GetSkipClip(int stanceIdx,int targetIdx) {
        ClipListData current = new ClipListData();
        current.fullName = string.Empty;

        // Only the direction matters here: -1 for a downward target and 1 for an upward one.
        int targetVector = Mathf.Clamp(targetIdx - stanceIdx,-1,1);
        if (targetVector == 0) {
            return current;
        }

        // Larger than any possible distance between two of the seven stances, so the first
        // candidate is always accepted.
        int most = 10;
            for (int clip_idx = 0; clip_idx < _ClipList[stanceIdx].Count; clip_idx++) {
                ClipListData cd = _ClipList[stanceIdx][clip_idx];
                if (cd.skip) {
                    // For an upward target, a candidate must end within [stanceIdx, targetIdx].
                    // The downward case below mirrors this.
                    if (targetVector > 0) {
                        //上向き目標
                    if (_ClipList[stanceIdx][clip_idx].myEndStance > targetIdx)
                        continue;
                    if (_ClipList[stanceIdx][clip_idx].myEndStance < stanceIdx)
                        continue;
                }
                if (targetVector < 0) {
                    //下向き目標
                    if (_ClipList[stanceIdx][clip_idx].myEndStance < targetIdx)
                        continue;
                    if (_ClipList[stanceIdx][clip_idx].myEndStance > stanceIdx)
                        continue;
                }
                // Ties do not skip, so a later clip at equal distance replaces the earlier one.
                // From UP (5) toward STAND (3), a clip UP-STAND (distance 0) beats UP-SIT
                // (distance 1).
                if(Mathf.Abs(targetIdx - _ClipList[stanceIdx][clip_idx].myEndStance) > most){
                            continue;
                        }
                        most = Mathf.Abs(targetIdx - _ClipList[stanceIdx][clip_idx].myEndStance);
                        current = _ClipList[stanceIdx][clip_idx];
                        current.stanceIdx = stanceIdx;
                        current.clipIdx = clip_idx;
                    }
                }
        return current;
    }

    public void SetDefaultSpeed(float speed){
        _MyDefaultAnimSpeed = speed;
        _Animator.speed = _MyDefaultAnimSpeed;
    }
    /// <summary>
    /// Overrides the speed without touching the stored default, which ResetSpeed restores.
    /// </summary>
    public void SetSpeed(float speed){
        _Animator.speed = speed;
    }
    public void ResetSpeed(){
        _Animator.speed = _MyDefaultAnimSpeed;
    }
    /// <summary>
    /// True when the state named by GetCurrentStateName matches and its normalized time has reached
    /// the threshold. For a looping state, normalized time keeps growing past 1, so the default 1
    /// means at least one full pass.
    /// </summary>
    public bool IsStateDone(string name,float normalizedTime = 1f) {
        string front_name = "rig|";
        if (name.StartsWith("rig|")) {
            front_name = string.Empty;
        }
        if (_root._Anim.GetCurrentStateName() == front_name + name) {
            if (_root._Anim.GetCurrentStateTime() >= normalizedTime) {
                return true;
            }
        }
        return false;
    }
    public void SetInt(string name, int value) {
        _Animator.SetInteger(name, value);
    }
    public void SetLayerWeight(int layer, float weight) {
        _Animator.SetLayerWeight(layer, weight);
    }
    /// <summary>
    /// Empties the plan, but the clip that is already playing continues.
    /// </summary>
    public void Stop() {
        _ClipStack.Clear();
        _TargetStateName = string.Empty;
    }
    /// <summary>
    /// Plays the clip at once on layer 0 from time 0, bypassing the queue. It also records the clip
    /// as current, so the next MakeTransition plans from it.
    /// </summary>
    public void DirectPlay(string targetShortName,int side = 0) {
        _ClipStack.Clear();
        ClipListData current = GetClipData(targetShortName,side);
        _Animator.Play(current.fullName, 0, 0);
        _CurrentStateName = current.name;
        _CurrentClip = current;
        _TargetStateName = string.Empty;
    }
    /// <summary>
    /// Queues a single hard-cut step. The clip actually starts in the next Update that passes its
    /// wait checks.
    /// </summary>
    public void Play(string targetShortName,int side = 0) {
        _ClipStack.Clear();
        _TargetStateName = string.Empty;
        ClipListData current = GetClipData(targetShortName,side);
        AddClipStack(current.stanceIdx,current.clipIdx,PlayType.Play);
    }
    public enum PlayType {
        Play,
        CrossFade,
    }
    /// <summary>
    /// One queued step: which list entry to play and whether to cut or crossfade to it.
    /// </summary>
    [System.Serializable]
    public struct ClipStack {
        public PlayType type;
        public int StanceIdx;
        public int ClipIdx;
    }
    [SerializeField]
    List<ClipStack> _ClipStack = new List<ClipStack>();
    /// <summary>
    /// Queues the given clips in order, all as crossfades, without any stance planning. side must
    /// have at least as many entries as targetShortName.
    /// </summary>
    public void MakeTransition(string[] targetShortName, int[] side, UnityAction callback = null) {
        _ClipStack.Clear();
        _TargetStateName = string.Empty;
        for (int no = 0; no < targetShortName.Length; no++) {
            ClipListData cd = GetClipData(targetShortName[no], side[no]);
            AddClipStack(cd.stanceIdx, cd.clipIdx);
        }
        _Callback = callback;
    }
    /// <summary>
    /// Plans a path from _CurrentClip to the named clip and queues it. If the clip is already
    /// current or already the target, with _CurrentClip's side equal to the requested side, it does
    /// nothing and the new callback is not kept.
    /// </summary>
    public void MakeTransition(string targetShortName,int side = 0, UnityAction callback = null) {
        ClipListData cd;
        cd = GetClipData(targetShortName,side);
        string front_name = "rig|";
        if (targetShortName.StartsWith(front_name)) {
            front_name = string.Empty;
        }
        if (_CurrentStateName == front_name + targetShortName && _CurrentClip.side == side) {
            return;
        }
        if (_TargetStateName == front_name + targetShortName && _CurrentClip.side == side) {
            return;
        }
        // A new plan replaces whatever was still queued.
        _ClipStack.Clear();
        _TargetStateName = front_name + targetShortName;
        cd = GetClipData(targetShortName,side);

        // Same stance but a different side: a side-0 route clip of that stance is inserted before
        // the target.
        bool do_turn = false;
        if (_CurrentClip.myEndStance == cd.myStartStance && cd.side != _CurrentClip.side) {
            //同じスタンスだが、向きが違う
            do_turn = true;
        }

        ClipListData ccd = new ClipListData();
        // Upward case. First jump as far as a skip clip allows, then add one route clip per
        // stance. Example: from end stance 1 to a target starting in 4 with no usable skip clip,
        // this queues the route clips of stance 2 and stance 3, then the target.
        if (_CurrentClip.myEndStance < cd.myStartStance) {
            //上方へのスタンスチェンジ
            int least_number = _CurrentClip.myEndStance;
            ccd = GetSkipClip(_CurrentClip.myEndStance,cd.myStartStance);
			if(ccd.fullName != string.Empty){
				AddClipStack(ccd.stanceIdx,ccd.clipIdx);
				least_number = ccd.myEndStance;
			}
            // Each route clip advances least_number to that clip's end stance. The loop stops one
            // stance short, because the target clip itself starts there.
            while (least_number + 1 < cd.myStartStance) {
                ccd = GetRouteClip(least_number + 1,0);
                AddClipStack(ccd.stanceIdx,ccd.clipIdx);
                least_number = ccd.myEndStance;
            }

        }
        // Downward case, the mirror of the upward one, stepping through lower stances toward the
        // target.
        if (_CurrentClip.myEndStance > cd.myStartStance) {
            //下方へのスタンスチェンジ
            int most_number = _CurrentClip.myEndStance;
            ccd = GetSkipClip(_CurrentClip.myEndStance,cd.myStartStance);
			if(ccd.fullName != string.Empty){
				AddClipStack(ccd.stanceIdx,ccd.clipIdx);
				most_number = ccd.myEndStance;
			}
            while (most_number - 1 > cd.myStartStance) {
                ccd = GetRouteClip(most_number - 1,0);
                AddClipStack(ccd.stanceIdx,ccd.clipIdx);
                most_number = ccd.myEndStance;
            }
        }

        if (do_turn) {
            ccd = GetRouteClip(cd.myStartStance,0);
            if (ccd.fullName != string.Empty) {
				AddClipStack(ccd.stanceIdx,ccd.clipIdx);
            }
        }
        // The requested clip is always the last step, so the callback runs right after it starts.
        AddClipStack(cd.stanceIdx,cd.clipIdx);
        _Callback = callback;
    }
    /// <summary>
    /// Steps queued without an explicit type crossfade. Only Play queues a hard cut.
    /// </summary>
    private void AddClipStack(int stanceIdx,int clipIdx, PlayType type = PlayType.CrossFade) {
        ClipStack stack = new ClipStack();
        stack.type = type;
        stack.StanceIdx = stanceIdx;
        stack.ClipIdx = clipIdx;
        _ClipStack.Add(stack);
    }
    /// <summary>
    /// Extra seconds Update waits after starting one of the five listed clips before it dequeues
    /// the next step. All other clips wait 0.
    /// </summary>
    private float GetNextClipWaitfor(string fullName) {
        switch (fullName) {
            case "rig|DownBacktoRecover_UP-STAND_C":
                return 2;
            case "rig|DownFacetoRecover_DOWN-STAND_C":
                return 2;
            case "rig|AomukeOkiru_UP-SIT_C":
                return 1;
            case "rig|OsuwariShitdown_STAND-SIT_C":
                return 1;
            case "rig|OsuwariStandup_SIT-STAND_C":
                return 1;
        }
        return 0;
    }

    /// <summary>
    /// Finds the list entry whose hash equals layer 0's current fullPathHash. If none matches, the
    /// result is a default struct with a null fullName.
    /// </summary>
    public ClipListData GetCurrentClip() {
        ClipListData current = new ClipListData();
        AnimatorStateInfo anim_info = _Animator.GetCurrentAnimatorStateInfo(0);
        for (int stance_idx = 0; stance_idx < _ClipList.Length; stance_idx++) {
			for (int clip_idx = 0; clip_idx < _ClipList[stance_idx].Count; clip_idx++) {
                if (_ClipList[stance_idx][clip_idx].hash == anim_info.fullPathHash) {
                    current = _ClipList[stance_idx][clip_idx];
                    current.stanceIdx = stance_idx;
                    current.clipIdx = clip_idx;
                    return current;
                }
            }
        }
        return current;
    }
    /// <summary>
    /// End stance of the playing clip, or -1 when the Animator state is not one of the listed
    /// clips.
    /// </summary>
    public int GetCurrentStance() {
        ClipListData current = GetCurrentClip();
        if(current.fullName != null && current.fullName != string.Empty)
            return current.myEndStance;
        return -1;
    }
    public float GetCurrentStateTime() {
        return _Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }
    /// <summary>
    /// The name this component last started, which can differ from GetCurrentStateName while a
    /// crossfade has not yet landed.
    /// </summary>
    public string GetCurrentRegistStateName() {
        return _CurrentStateName;
    }
    /// <summary>
    /// Returns "Unknown" when the Animator's current state matches no listed clip.
    /// </summary>
    public string GetCurrentStateName() {
        AnimatorStateInfo anim_info = _Animator.GetCurrentAnimatorStateInfo(0);
        for (int stance_idx = 0; stance_idx < _ClipList.Length; stance_idx++) {
            for (int clip_idx = 0; clip_idx < _ClipList[stance_idx].Count; clip_idx++) {
                ClipListData cd = _ClipList[stance_idx][clip_idx];
                if (cd.hash == anim_info.fullPathHash) {
                    return _ClipList[stance_idx][clip_idx].name;
                }
            }
        }
        return "Unknown";
    }
    /// <summary>
    /// Name of the state layer 0 is crossfading into, or empty when there is none or it is not
    /// listed.
    /// </summary>
    public string GetNextStateName() {
        AnimatorStateInfo anim_info = _Animator.GetNextAnimatorStateInfo(0);
        for (int stance_idx = 0; stance_idx < _ClipList.Length; stance_idx++) {
            for (int clip_idx = 0; clip_idx < _ClipList[stance_idx].Count; clip_idx++) {
                ClipListData cd = _ClipList[stance_idx][clip_idx];
                if (cd.hash == anim_info.fullPathHash) {
                    return _ClipList[stance_idx][clip_idx].name;
                }
            }
        }
        return string.Empty;
    }
    
    [SerializeField]
    private bool MotionCheckUI = false;
    private int printStance;
    private int _GUIFrame;

    private int _ChangeFrame;
    private int _PushFrame;
    private int _FadeRegistFrame;
    private int _SetTargetFrame;

    // Update is called once per frame
    void Update () {
        // While paused, neither the queue nor the layer 2 weight advances.
        if (_root.RootPause) {
            return;
        }
        if (_ClipStack.Count > 0) {
            // Waits until the Animator actually reports the last started clip, by name, as its
            // current state. While that state is not listed (the name is "Unknown"), the queue
            // does not advance.
            if (_CurrentStateName != GetCurrentStateName()) {
                return;
            }
            // Holds for the extra time that GetNextClipWaitfor set when the previous step started.
            if (Time.time < _NextFadeTime) {
                return;
            }
            _root._AIC.AgentStop();
            {
                ClipStack stack = _ClipStack[0];
                ClipListData cd = _ClipList[stack.StanceIdx][stack.ClipIdx];

                if (stack.type == PlayType.CrossFade) {
                    // CrossFade takes a duration normalized to the current state's length, so
                    // dividing gives about 0.3 seconds. For a 1.5 s clip this is 0.2 of its
                    // length.
                    _Animator.CrossFade(cd.fullName, 0.3f / _Animator.GetCurrentAnimatorStateInfo(0).length, 0, 0);
                } else {
                    _Animator.Play(cd.fullName, 0, 0);
                }
                _NextFadeTime = Time.time + GetNextClipWaitfor(cd.fullName);
                _CurrentStateName = cd.name;
                _CurrentClip = cd;
                // The step is removed only after it starts, so the head of the queue is always the
                // next clip to play.
                _ClipStack.RemoveAt(0);

                // The callback is cleared right after it runs, so a callback set during that call
                // is also discarded.
                if (_ClipStack.Count == 0) {
                    _TargetStateName = string.Empty;
                    if (_Callback != null) {
                        _Callback();
                        _Callback = null;
                    }
                }
            }
        }

        // With UdeType at 0, layer 2's weight moves 20% of the gap toward its target each frame: 0
        // below a forward amount of 0.51, otherwise 0.8 times it. At a forward amount of 1 it goes
        // 0, 0.16, 0.288 and so on toward 0.8.
        if (_Animator.GetInteger("UdeType") == 0) {
            if (_root._AIC.ForwardAmount < 0.51f) {
                _CurrentLayerWait = Mathf.Lerp(_CurrentLayerWait,0f,0.2f);
                SetLayerWeight(2, _CurrentLayerWait);
            } else {
                _CurrentLayerWait = Mathf.Lerp(_CurrentLayerWait,_root._AIC.ForwardAmount*0.8f,0.2f);
                SetLayerWeight(2, _CurrentLayerWait);
            }
        }
    }

    /// <summary>
    /// Sets a move target 0.2 units ahead of the character. The other arguments are passed as they
    /// stand.
    /// </summary>
    public void KameWalk() {
        _root._Think.SetMoveTarget(_root._transform.position + (_root._transform.forward*0.2f),0.2f,false, true, 0.1f);
    }

    // マーカー: 頭が見ている所(首の注視先、なければ顔の正面)に置く印。
    // Markerで頼むと、その回のアニメーションの後(LateUpdate)に置かれ、それまでtransformはnull
    public struct AnimMarker {
        public Transform transform;
    }
    /// <summary>
    /// Marker slots by number. A slot is null until LateUpdate has filled a pending request.
    /// </summary>
    private List<Transform> _Markers = new List<Transform>();
    /// <summary>
    /// Marker numbers requested since the last LateUpdate, each listed once.
    /// </summary>
    private List<int> _MarkerRequest = new List<int>();

    /// <summary>
    /// Grows the slot list as needed, destroys any earlier marker object in that slot and queues a
    /// new one. Calling it twice in one frame still creates only one marker.
    /// </summary>
    public void Marker(int no) {
        while (_Markers.Count <= no) {
            _Markers.Add(null);
        }
        if (_Markers[no] != null) {
            Destroy(_Markers[no].gameObject);
        }
        _Markers[no] = null;
        if (_MarkerRequest.IndexOf(no) < 0) {
            _MarkerRequest.Add(no);
        }
    }
    /// <summary>
    /// Numbers past the end of the slot list give a null transform, just as a pending request does.
    /// </summary>
    public AnimMarker GetCurrentMarker(int no) {
        AnimMarker marker = new AnimMarker();
        if (no < _Markers.Count) {
            marker.transform = _Markers[no];
        }
        return marker;
    }
    void LateUpdate() {
        for (int i = 0; i < _MarkerRequest.Count; i++) {
            Transform head = _root._Bone.GetBone("head").tr;
            Transform mark = new GameObject(name + "_Marker" + _MarkerRequest[i]).transform;
            // Uses _root._HLC.Target's position when it is set, otherwise a point one unit in
            // front of the head bone.
            mark.position = (_root._HLC.Target != null) ? _root._HLC.Target.position : head.position + head.forward;
            _Markers[_MarkerRequest[i]] = mark;
        }
        // Requests are cleared only after all of them have been placed.
        _MarkerRequest.Clear();
    }
}
