/*
 * Switches a humanoid character between animator-driven motion and a physics ragdoll carried by a
 * separate ghost skeleton, then blends it back to animation. Start spawns the ghost from
 * _GhostPrefab and measures half the neck-to-hips distance. Ragdoll(true) turns off the animator,
 * agent, AI and root physics and makes the ghost bones physical, and LateUpdate then copies ghost
 * rotations onto the visible bones. AttackJS triggers a ragdoll, stores an impulse that
 * FixedUpdate applies to one ghost bone until _ImpactTime passes, and updates life stats, voice
 * and a temporary name. Update calls Ragdoll(false) once the auto-recovery conditions hold, after
 * which RecoverRagdoll puts the root on the ground and blends the bones out of the stored ragdoll
 * pose.
 */
using UnityEngine;
using System.Collections;
    
public class js5Ghost:MonoBehaviour {
	/// <summary>
	/// Hub component on the same GameObject through which animator, bones, life stats, AI and sound
	/// are reached; it is set in Start, so every other method depends on Start having run.
	/// </summary>
	js5Root			_root;

	[SerializeField]
	bool _AutoRecover=false;
	/// <summary>
	/// When true, Update ends the ragdoll by itself once the character has been grounded long
	/// enough.
	/// </summary>
	public bool AutoRecover{
		set{	_AutoRecover = value;	}
		get{	return _AutoRecover;	}
	}
	
	[SerializeField]
	bool _OnGround=false;
	[SerializeField]
	bool _HipSleeping=false;
	[SerializeField]
	float _OnGroundTimePassed=0f;
	[SerializeField]
	float _RagdollTimeoutThreshold=1.5f;
	[SerializeField]
	float _RagdollTimeout=0f;
	[SerializeField]
	bool _Flying=false;

	public	GameObject	_GhostPrefab;
	/// <summary>
	/// Half the neck-to-hips distance, used in RecoverRagdoll to push the root away from the hips
	/// along the fallen direction; a neck 0.6 above the hips gives 0.3.
	/// </summary>
	float					_FixedTransformPos;
	Rigidbody				_RigidBody;
	CapsuleCollider			_CapCollider;

	/// <summary>
	/// One-shot callback, run and cleared when a ragdoll begins.
	/// </summary>
	UnityEngine.Events.UnityAction	_RollbackAction;
	public void SetRollbackAction( UnityEngine.Events.UnityAction action ){
		_RollbackAction = action;
	}
	
	    enum RagdollState
    {
        animated, // Mecanim is fully in control
        ragdolled, // Mecanim turned off, ragdoll fully in control
        blendToAnim // Mecanim in control, but LateUpdate() is used to partially blend in the last ragdolled pose
    }

	
	/// <summary>
	/// Unlike _ragdoll, this stays at blendToAnim after the switch is turned off until the blend
	/// reaches zero, so IsRagdoll can be true while IsRagdollSwitch is false.
	/// </summary>
	RagdollState		_ragdollState;
	/// <summary>
	/// Makes the root repositioning in RecoverRagdoll happen only in the first LateUpdate after
	/// Ragdoll(false).
	/// </summary>
	bool				_RagdollRecoverProcess=false;
	bool				_ragdoll=false;
	Vector3				newRootPosition;
	/// <summary>
	/// Horizontal facing given to the root on get-up; ragdollDirectionPlus keeps the unflipped copy
	/// that is used for the root offset.
	/// </summary>
	Vector3				ragdolledDirection;
	Vector3				ragdollDirectionPlus;
	Vector3				animatedDirection;
	Vector3				ragdolledHipPosition;
	float				_bodyDir;	///< 上下に倒れているのを更に前後どちらかで切り分ける

	string				_recoverPlayName="DownBack";
	public	float		ragdollToMecanimBlendTime=0.5f;

	/// <summary>
	/// Delay before the blend starts: the blend amount stays at 1 for this long after
	/// ragdollingEndTime.
	/// </summary>
	float				mecanimToGetUpTransitionTime=0.05f;
	float				ragdollingEndTime=-100f;

	/// <summary>
	/// Tag of the ground hit that set the root height during recovery.
	/// </summary>
	string				_ReferenceGroundName=string.Empty;
	
	
	// Use this for initialization
	void Start () {
		_root	= GetComponent<js5Root>();
		_root._Animator = GetComponent<Animator>();
		_RigidBody = GetComponent<Rigidbody>();
		_CapCollider = GetComponent<CapsuleCollider>();
		if( _GhostPrefab != null ){
			// The ghost is created at the root's pose, so its bones start where the visible
			// character stands.
			_root._GhostInstance = GameObject.Instantiate( _GhostPrefab, _root._transform.position, _root._transform.rotation );
			_root._Ghostbone = _root._GhostInstance.GetComponent<js5Bone>();
			_root._GhostInstance.GetComponentInChildren<js5GhostSensor>()._PersonaSensor = _root._Sensor;
		}
		
		// The bones are read here rather than in Ragdoll, so the offset reflects the pose at
		// startup.
		_FixedTransformPos = (_root._Bone.GetBone("neck").tr.position - _root._Bone.GetBone("hips").tr.position).magnitude;
		_FixedTransformPos *= 0.5f;

	}
	
	public	void	SetFlying( bool sw ){
		_Flying = sw;
	}

	public bool OnGround{
		set{	
			_OnGround = value;
		}
		get{
			return !_Flying && _OnGround;
		}
	}
	/// <summary>
	/// Toggles the capsule collider, the rigidbody and the AI together; true makes the root
	/// physical and lets the AI work.
	/// </summary>
	public void SetRootPhysics( bool sw ){
		if( sw ){
			_CapCollider.enabled = true;
			_RigidBody.isKinematic = false;
			_root._AIC.WorkingAI( true );
		}else{
			_CapCollider.enabled = false;
			_RigidBody.isKinematic = true;
			_root._AIC.WorkingAI( false );
		}
	}

	public bool HipSleeping{
		set{	_HipSleeping = value;	}
		get{	return _HipSleeping;	}
	}

	public float OnGroundTimePassed{
		set{	_OnGroundTimePassed = value;	}
		get{	return _OnGroundTimePassed;	}
	}

	public	bool	IsRagdollSwitch(){	return _ragdoll;	}
	public	bool	IsRagdoll(){	return _ragdollState > RagdollState.animated;	}
	
	/// <summary>
	/// Does nothing while frozen or when already in the requested mode, so repeated calls with the
	/// same value have no effect.
	/// </summary>
	public void Ragdoll( bool sw, bool standRecover=false ){
		if( _root._Live.LiveStatValue == js5LiveMgr.LiveStat.freeze )	return;
		if( _ragdoll == sw )	return;
		_ragdoll = sw;
		if( _ragdoll ){
			_root._Anim.SetLayerWeight( 2, 0f );

			// Running coroutines, the pending rollback, queued actions and the agent are all
			// stopped before the animator goes off, so nothing drives the body while physics owns
			// it.
			_root.StopCurrentCo();
			if( _RollbackAction != null ){
				_RollbackAction();
				_RollbackAction = null;
			}
			_root._Think.CancelAllDoing();
			_root._AIC.AgentStop();
			_root._AIC.WorkingAI( false );
			_root._AIC.enabled = false;
			_root._Agent.enabled = false;
			_root._Animator.enabled = false;
			_CapCollider.enabled = false;
			// The root collider is disabled and its rigidbody made kinematic, while the ghost
			// bones become non-kinematic and non-trigger, so only the ghost bones collide.
			_RigidBody.isKinematic = true;
			_root._Ghostbone.IsKinematic(false);
			_root._Ghostbone.IsTrigger(false);
			_ragdollState = RagdollState.ragdolled;
			_RagdollTimeout = Time.time + _RagdollTimeoutThreshold;
			// The on-ground time required for auto-recovery is drawn between 1 and 2 seconds.
			_OnGroundTimePassedThreshold = 1f + UnityEngine.Random.Range(0f,1f);
		}else{
			// Reverses the ragdoll switch-over and enters blendToAnim; RecoverRagdoll finishes the
			// move to animated.
			_root._Animator.enabled = true;
			_CapCollider.enabled = true;
			_root._Ghostbone.IsKinematic(true);
			_root._Ghostbone.IsTrigger(true);
			_RigidBody.isKinematic = false;
			_root._Agent.enabled = true;
			_root._AIC.enabled = true;
			ragdollingEndTime = Time.time;
			_RagdollRecoverProcess = true;
			_ragdollState = RagdollState.blendToAnim;
			
			// Snapshots the ragdolled pose that RecoverRagdoll reads back as storedPosition and
			// storedRotation while blending.
			_root._Bone.StoredTransform();
			
			// Positive when the hips' forward points upward, meaning the body lies on its back;
			// this picks DownBack, otherwise DownFace.
			_bodyDir = _root._Animator.GetBoneTransform(HumanBodyBones.Hips).forward.y;
			if( standRecover == false ){
				ragdolledHipPosition = _root._Animator.GetBoneTransform(HumanBodyBones.Hips).position;
				// Head minus the midpoint of the feet, flattened. It is reversed when lying on the
				// back, so with the head at +x from the feet a face-up body gets -x.
				ragdolledDirection = _root._Animator.GetBoneTransform(HumanBodyBones.Head).position - 0.5f*(_root._Animator.GetBoneTransform(HumanBodyBones.LeftFoot).position+_root._Animator.GetBoneTransform(HumanBodyBones.RightFoot).position);
				ragdolledDirection.y = 0;
				ragdollDirectionPlus = ragdolledDirection;
				ragdolledDirection *= ( _bodyDir <= 0f ? 1f : -1f );
			}else{
				ragdolledHipPosition = _root._Animator.GetBoneTransform(HumanBodyBones.Hips).position;
				ragdolledDirection = _root._Animator.GetBoneTransform(HumanBodyBones.Hips).forward;
				ragdolledDirection.y = 0;
				ragdollDirectionPlus = ragdolledDirection;
			}
			if( _bodyDir > 0f ){
				_recoverPlayName = "DownBack";
			}else{
				_recoverPlayName = "DownFace";
			}
			// A standing recovery overrides the fallen clips and plays Moving.
			if( standRecover )	_recoverPlayName = "Moving";
			
			_root._Anim.DirectPlay( _recoverPlayName, 0 );
		}
	}

	string	_ForcePartName;
	Vector3	_Force;
	float	_ImpactTime;

	// デコピン(頭への一撃)の力がまだかかっている間true
	public bool IsDekopin(){
		return _ForcePartName == "head" && _ImpactTime > Time.time;
	}

	/// <summary>
	/// Frozen characters ignore hits. Any other hit ragdolls the body if needed, adds danger to
	/// Danger and subtracts it from Happy.
	/// </summary>
	public void AttackJS( string name, Vector3 force, float danger, js5SndMap.VoiceMap voiceIdx=js5SndMap.VoiceMap.none ){
		if( _root._Live.LiveStatValue == js5LiveMgr.LiveStat.freeze )	return;
		if( !_ragdoll ){
			Ragdoll( true );
		}
		_root._Live.Danger += danger;
		_root._Live.Happy -= danger;
		_ForcePartName = name;
		_Force = force;
		// The impulse window is 0.25 × ImpactPower, scaled by 1, 1.1 or 1.3 by behaviour type;
		// ImpactPower 2 gives 0.5, 0.55 or 0.65 s. Other types keep the previous _ImpactTime.
		if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 )	_ImpactTime = Time.time + 0.25f*_root._World.ImpactPower;
		if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 )	_ImpactTime = Time.time + 0.25f*1.1f*_root._World.ImpactPower;
		if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.幼生 )	_ImpactTime = Time.time + 0.25f*1.3f*_root._World.ImpactPower;
		SetFlying(true);
		if( _root._Live.LiveStatValue != js5LiveMgr.LiveStat.dead ){
			_root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );
			// For sizes L and XL three voice indices are swapped for other clips played with 1f as
			// the second argument; all other cases pass 0.5f.
			if( _root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL ){
				if( voiceIdx == js5SndMap.VoiceMap.HY20_テチャァァァァァァq )	_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY21_てちゃああああああああ,1f,0f,false );
				else if( voiceIdx == js5SndMap.VoiceMap.HY19_テチャァq_驚 )	_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY16_テギャああああああああ,1f,0f,false );
				else if( voiceIdx == js5SndMap.VoiceMap.HY08_チャーーーq )	_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY11_ちゃぼおおおおおおおお,1f,0f,false );
				else _root._Sound.PlayVoice( voiceIdx,0.5f,0f,false );
			}
			else _root._Sound.PlayVoice( voiceIdx,0.5f,0f,false );
			// Stats drop by the force's length, so a force of (3,4,0) costs 5 hit points and 5
			// happiness.
			_root._Live.HitPoints -= force.magnitude;
			_root._Live.Happy -= force.magnitude;
			_root._Live.Tired += 10f;
			_root._Live.SetDamage(40f);
			_root._Live.Discipline ++;
			// Cry pools by size, grown below by behaviour type with Array.Resize, with the new
			// entries written at the end.
			string[] stupidPlayer = new string[]{ "[테갸아악!!]","[테챠아아!!]","[테에에엥!!]","[테굙!!]","[아픈테챠!!]","[그만하란테챠!!]","[테챠아아아악!!]"};
			string[] normalPlayer = new string[]{ "[레챠아아!!]", "[레에에엥!!]", "[레후에에엥!!]", "[아파레챠!!]", "[그만하란레챠!!]", "[레챠아아아악!!]"};
			string[] preciousPlayer = new string[]{ "[테에에엑!!]","[그만하란테스!!]","[왜 이러는 테스]","[너무한 테스!!]","[오로롱 오로롱]","[행복은 어디있냐는 테스!!]" };
			string[] preciousJSPlayer = new string[]{  "[데에에엑!!]","[그만하란데샤!!]","[왜 이러는 데스우]","[너무한 데스!!]","[오로롱 오로롱]","[이런건 행복이 아닌 데스!!]" };
			if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.幼生 ){
				System.Array.Resize( ref normalPlayer, normalPlayer.Length+2 );
				normalPlayer[normalPlayer.Length-2] = "[아가에게 너무 심한 레챠!!]";
				normalPlayer[normalPlayer.Length-1] = "[마마가 보고 싶은 레치]";
				System.Array.Resize( ref stupidPlayer, stupidPlayer.Length+3 );
				stupidPlayer[stupidPlayer.Length-3] = "[마마! 마마!!]";
				stupidPlayer[stupidPlayer.Length-2] = "[이런건 싫은테챠!!]";
				stupidPlayer[stupidPlayer.Length-1] = "[살려달란테엥!!]";	
				System.Array.Resize( ref preciousJSPlayer, preciousJSPlayer.Length+3 );
				preciousJSPlayer[preciousJSPlayer.Length-3] = "[학대파는 싫은 데스]";
				preciousJSPlayer[preciousJSPlayer.Length-2] = "[데갹! 꼴까닥 데스]";
				preciousJSPlayer[preciousJSPlayer.Length-1] = "[역시 닌겐은 위험한 데스]";
			}else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ){
				System.Array.Resize( ref normalPlayer, normalPlayer.Length+2 );
				normalPlayer[normalPlayer.Length-2] = "[ㅅㅂ레챠!!]";
				normalPlayer[normalPlayer.Length-1] = "[이건 사는게 아닌 레챠!!]";
				System.Array.Resize( ref stupidPlayer, stupidPlayer.Length+3 );
				stupidPlayer[stupidPlayer.Length-3] = "[똥마마는 뭐하는 테챠!!]";
				stupidPlayer[stupidPlayer.Length-2] = "[똥노예 주제에!!]";
				stupidPlayer[stupidPlayer.Length-1] = "[똥닌겐!!]";	
				System.Array.Resize( ref preciousPlayer, preciousPlayer.Length+3 );
				preciousPlayer[preciousPlayer.Length-3] = "[똥닌겐인 테스]";
				preciousPlayer[preciousPlayer.Length-2] = "[ㅅㅂ인 테스!!]";
				preciousPlayer[preciousPlayer.Length-1] = "[용서하지 않는 테스우!!]";
				System.Array.Resize( ref preciousJSPlayer, preciousJSPlayer.Length+4 );
				preciousJSPlayer[preciousJSPlayer.Length-4] = "[이러고도 무사할 줄 아는 데스?]";
				preciousJSPlayer[preciousJSPlayer.Length-3] = "[트.. 특별히 용서하는 데스]";
				preciousJSPlayer[preciousJSPlayer.Length-2] = "[저주하는 데스!!]";
				preciousJSPlayer[preciousJSPlayer.Length-1] = "[ㅅㅂ 똥닌겐!!]";
			}else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 ){
				System.Array.Resize( ref normalPlayer, normalPlayer.Length+2 );
				normalPlayer[normalPlayer.Length-2] = "[살려줘 레치!!]";
				normalPlayer[normalPlayer.Length-1] = "[구해줘 마마!!]";
				System.Array.Resize( ref stupidPlayer, stupidPlayer.Length+2 );
				stupidPlayer[stupidPlayer.Length-2] = "[살려줘요 테치!!]";
				stupidPlayer[stupidPlayer.Length-1] = "[마마!!]";	
				System.Array.Resize( ref preciousPlayer, preciousPlayer.Length+2 );
				preciousPlayer[preciousPlayer.Length-2] = "[아직은 보호가 필요한 테스]";
				preciousPlayer[preciousPlayer.Length-1] = "[독립은 위험한 테스]";
				System.Array.Resize( ref preciousJSPlayer, preciousJSPlayer.Length+3 );
				preciousJSPlayer[preciousJSPlayer.Length-3] = "[학대파였던 데스!?]";
				preciousJSPlayer[preciousJSPlayer.Length-2] = "[닌겐상 너무한 데스]";
				preciousJSPlayer[preciousJSPlayer.Length-1] = "[와타시가 무슨 잘못을 한 데스?]";
			}

			// The real name is saved only when none is stored and the current name is not a
			// bracketed cry, so a hit within 0.5 s of another does not save the cry as the name.
			if( _root._Live.OrigName.Equals("") ){
				if( !_root._Live.MyName.Equals("") ){
					if( _root._Live.MyName.Substring(0,1).Equals("[") && _root._Live.MyName.Substring(_root._Live.MyName.Length-1).Equals("]") ){
					}else{
						_root._Live.OrigName = _root._Live.MyName;
					}
				}
			}
			// The pool is chosen by size. The int overload of Random.Range excludes its upper
			// bound, so any entry can be picked.
			if( !_root._Live.Daruma ){
				if( _root._Live.Size == 1 ){
					_root._Live.MyName = stupidPlayer[Random.Range(0,stupidPlayer.Length)];	
				}
				else if( _root._Live.Size == js5LiveMgr.TargetSize.L ){
					_root._Live.MyName = preciousPlayer[Random.Range(0,preciousPlayer.Length)];
				}
				else if( _root._Live.Size == js5LiveMgr.TargetSize.XL ){
					_root._Live.MyName = preciousJSPlayer[Random.Range(0,preciousJSPlayer.Length)];
				}
				else _root._Live.MyName = normalPlayer[Random.Range(0,normalPlayer.Length)];
			}else{
				// A Daruma character draws from its own fixed pool regardless of size.
				stupidPlayer = new string[]{ "[하무라뾰!!]","[하.. 하무라뾰!!]","[루빠모?]","[루.. 루빠모??]","[메빠소!?]","[메..메빠소!?!?]","[하무라뾰! 루빠모? 메빠소!?]"};
				_root._Live.MyName = stupidPlayer[Random.Range(0,stupidPlayer.Length)];	
			}
			// Each hit starts its own restore, and each one sets MyName back to OrigName.
			StartCoroutine("customNameRecover");
		
			// Every hit counts toward Discipline; at 30 the type becomes 優良 and the count resets.
			if( _root._Live.Discipline >= 30 ){
				_root._Live.JSBEhav = js5LiveMgr.JSBehavType.優良;
				_root._Live.Discipline = 0;
			}
		}
	}
	
    /// <summary>
    /// Sets the displayed name back to OrigName after 0.5 s; if OrigName is still empty, the name
    /// becomes empty.
    /// </summary>
    IEnumerator customNameRecover() {
    	yield return new WaitForSeconds(0.5f);
		_root._Live.MyName = _root._Live.OrigName;	
	}

	[SerializeField]
	float	_OnGroundTimePassedThreshold=0f;
	/// <summary>
	/// Does nothing while the root is paused.
	/// </summary>
	void Update () {
		if( _root.RootPause )	return;
		if( _AutoRecover ){
			// All four conditions must hold. The check y >= 0 keeps recovery from starting while
			// the root is below ground level.
			if( OnGround && Time.time > _RagdollTimeout && _OnGroundTimePassed > _OnGroundTimePassedThreshold && _root._transform.position.y >= 0f ){
				Ragdoll( false );
			}
		}
		// Agent and AI stay off while InBenki or frozen. Otherwise they are switched back on every
		// frame, but only when not ragdolling.
		if( _root._Live.InBenki || _root._Live.LiveStatValue == js5LiveMgr.LiveStat.freeze ){
			_root._Agent.enabled = false;
			_root._AIC.enabled = false;
		}else{
			if( !_ragdoll ){
				_root._Agent.enabled = true;
				_root._AIC.enabled = true;
			}
		}
	}

	/// <summary>
	/// Optional marker objects; each one mirrors a transform only when assigned.
	/// </summary>
	public	GameObject	_ChkCube;
	public	GameObject	_ChkCube2;
	public	GameObject	_ChkCube3;

    void LateUpdate()
   {
   		// Runs first, so the root is placed before the ghost is synced to it below.
   		RecoverRagdoll();
		
		if( !_ragdoll ){
			// While animated, the ghost follows the root and copies the visible bone rotations, so
			// it matches the pose when physics takes over.
			_root._GhostInstance.transform.position = _root._transform.position;
			_root._GhostInstance.transform.rotation = _root._transform.rotation;
			_root._Ghostbone.CopyBoneRotateFrom( _root._Bone );
		}
		if( _ragdoll ){
			_root._Ghostbone.CopyBoneRotateTo( _root._Bone );
			// While ragdolled, the root moves halfway to the hips each frame: a 2 m gap becomes 1
			// m, then 0.5 m.
			_root._transform.position = Vector3.Lerp( _root._transform.position, _root._Bone.GetBone("hips").tr.position, 0.5f );
		}
		
		if( _ChkCube )	_ChkCube.transform.position = _root._transform.position;
		if( _ChkCube )	_ChkCube.transform.rotation = _root._transform.rotation;
		if( _ChkCube2 ){
			_ChkCube2.transform.position = _root._Animator.GetBoneTransform(HumanBodyBones.Hips).position;
			_ChkCube2.transform.rotation = _root._Animator.GetBoneTransform(HumanBodyBones.Hips).rotation;
		}
		if( _ChkCube3 ){
			_ChkCube3.transform.position = _root._transform.position;
			_ChkCube3.transform.forward = _root._transform.forward;
		}
   }

	void FixedUpdate(){

		// During the window the force is added every physics step with VelocityChange, so its
		// total grows with the step count: 0.5 s at a 0.02 s step applies it 25 times. The same
		// vector also serves as torque.
		if( _Force!=Vector3.zero ){
			if( _ImpactTime > Time.time ){
				_root._Ghostbone.GetBone( _ForcePartName ).rigidbody.AddForce( _Force, ForceMode.VelocityChange );
				_root._Ghostbone.GetBone( _ForcePartName ).rigidbody.AddTorque( _Force, ForceMode.VelocityChange );
			}else{
				// After the window, the force is cleared only while flying; clearing it ends the
				// flying state.
				if( _Flying ){
					SetFlying( false );
					_Force = Vector3.zero;
				}
			}
		}
	}
	
    /*!
    * ラグドールから起き上がるとき、RootMotionで多少位置移動する分を補正する
    */
    void RecoverRagdoll()
    {
        // Active only in blendToAnim.
        if( _ragdollState == RagdollState.blendToAnim )
        {
            float timeSinceRagdoll = Time.time - ragdollingEndTime;
        	if( _RagdollRecoverProcess ){
				// Root x/z is the hips pushed along the unflipped fall direction. Its y starts at
				// 0 and takes the highest GROUND-tagged hit of a 1 m ray cast from 0.1 above, so y
				// stays 0 when no ground is hit higher.
				newRootPosition = _root._Bone.GetBone("hips").tr.position + ragdollDirectionPlus.normalized*_FixedTransformPos;
				Vector3 chkPos = newRootPosition;
				chkPos.y += 0.1f;
				newRootPosition.y = 0f;

				RaycastHit[] hits;
				hits = Physics.RaycastAll(new Ray(chkPos, Vector3.down), 1f );
				foreach (RaycastHit rh in hits) {
					if( rh.transform.tag.StartsWith("GROUND") ){
						newRootPosition.y = Mathf.Max(newRootPosition.y, rh.point.y);
						// Equal heights overwrite, so the last matching hit's tag wins.
						if( newRootPosition.y == rh.point.y ){
							_ReferenceGroundName = rh.transform.tag;
						}
					}
				}
				_root._transform.position = newRootPosition;

				{		/// Animatorから読み込む
					Vector3 positionMiddle = 0.5f * (_root._Animator.GetBoneTransform(HumanBodyBones.LeftFoot).position + _root._Animator.GetBoneTransform(HumanBodyBones.RightFoot).position);
					animatedDirection = _root._Animator.GetBoneTransform(HumanBodyBones.Head).position - positionMiddle;
					animatedDirection.y = 0;
					// The root is turned to face ragdolledDirection, which was chosen in
					// Ragdoll(false) by face-up or face-down.
					_root._transform.rotation = Quaternion.LookRotation(ragdolledDirection.normalized);
					_RagdollRecoverProcess = false;
					    
				}
			}
            // With blend time 0.5 and delay 0.05: at 0.05 s the amount is 1, at 0.3 s it is 0.5,
            // and from 0.55 s on it clamps to 0.
            float ragdollBlendAmount = 1.0f - (timeSinceRagdoll-mecanimToGetUpTransitionTime)/ragdollToMecanimBlendTime;

            // clamp the ammount between 0 and 1 (and thus when the value goes negative we will be idle)
            ragdollBlendAmount = Mathf.Clamp01(ragdollBlendAmount);

            string[] bonesName = new string[]{
            	"hips",
            	"spine",
            	"chest",
            	"neck",
            	"head",
            	"shoulder.L",
            	"upper_arm.L",
            	"forearm.L",
            	"hand.L",
            	"shoulder.R",
            	"upper_arm.R",
            	"forearm.R",
            	"hand.R",
            	"thigh.L",
            	"shin.L",
            	"foot.L",
            	"toe.L",
            	"thigh.R",
            	"shin.R",
            	"foot.R",
            	"toe.R",
            };
            // Only the hips get a position blend; every listed bone gets a rotation blend. An
            // amount of 1 means the full stored ragdoll pose.
            for( int s=0; s<bonesName.Length;s++ ){
            	js5Bone.JSBonePart targetBone = _root._Bone.GetBone( bonesName[s] );
				if( targetBone.tr == _root._Animator.GetBoneTransform(HumanBodyBones.Hips) )
					targetBone.tr.position = Vector3.Lerp(targetBone.tr.position, targetBone.storedPosition, ragdollBlendAmount);
				targetBone.tr.rotation = Quaternion.Slerp(targetBone.tr.rotation, targetBone.storedRotation, ragdollBlendAmount);
            }
			// Once fully blended the AI resumes and the state returns to animated.
			if( ragdollBlendAmount == 0f ){
				_root._AIC.WorkingAI( true );
				_ragdollState = RagdollState.animated;
			}
        } //END: if (ragdollState == RagdollState.blendToAnim)
    }
	
    /// <summary>
    /// Runs the sleep sequence through the root's coroutine helper, which customNemuriAction ends
    /// with EndOfCo.
    /// </summary>
    public void Nemuri(){
    	_root.StartCo( customNemuriAction(), null );
    }
    IEnumerator customNemuriAction() {
	    _root._Sound.PlayVoice( js5SndMap.VoiceMap.TCA08_手茶r,0f,0f,false );
		_root._Emotion.SetEyeType( js5Emotion.EyeType.閉じ, 1f );
	    yield return new WaitForSeconds(0.5f);

		_root._Emotion.SetMouse( 0f, 1f, 0f, 1f );


		// Parallel arrays: one index picks a state and its side value, and two states appear with
		// both side 1 and side -1.
		string[] stateName = new string[]{ "AomukeNeteru","AomukeNeteru2","AomukeNeteru2b","AomukeNeteru2","AomukeNeteru2b","YokomukiNeteru","YokomukiNeteru" };
		int[] stateSide = new int[]{ 0,1,1,-1,-1,1,-1 };
		_root._Anim.MakeTransition( stateName[0],0 );
		_root._Events._NeikiTes = true;
		_root._Anim.SetLayerWeight( 1, 0f );
		_root._Live.LiveStatValue = js5LiveMgr.LiveStat.sleep;

		float sleepTime = Time.time + 120f;
		float wait=1f;
		while( sleepTime > Time.time ){
			// Waits between 1 s and 1 + half the remaining time, so 100 s left gives 1–51 s. A
			// wait can overshoot, so the loop may run past 120 s.
			wait = UnityEngine.Random.Range(1f,1f+(sleepTime-Time.time)/2f);
			yield return new WaitForSeconds( wait );
			// A roll of 3, 5 or 6 (30%) changes the sleeping pose, 0 (10%) plays a voice, and 9
			// (10%) fires unless the type is 優良.
			int r= UnityEngine.Random.Range(0,10);
			if( r==3 || r==5 || r==6 ){
				int r2 = UnityEngine.Random.Range(0,7);
				_root._Anim.MakeTransition( stateName[r2],stateSide[r2] );
			}
			
			if( r==0 ){
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[2]{ js5SndMap.VoiceMap.TES12_て酢ぅr_低,js5SndMap.VoiceMap.C02_茶q },new float[2],0f,false );
			}
			if( r==9 ){
				if( _root._Live.JSBEhav != js5LiveMgr.JSBehavType.優良 )	_root._UM.FireAtOnce();
			}
			// Tiredness falls by 15 per waited second; a 4 s wait removes 60.
			_root._Live.Tired -= (15f*wait);
		}		

		yield return new WaitForSeconds( 1f );
		_root._Anim.SetLayerWeight( 1, 1f );
		_root._Events._NeikiTes = false;
		_root._Live.LiveStatValue = js5LiveMgr.LiveStat.awake;
		_root._Anim.MakeTransition( stateName[0],0 );
		_root._Emotion.SetEyeType( js5Emotion.EyeType.半閉じ, 1f );

	    _root._Sound.PlayVoice( js5SndMap.VoiceMap.C02_茶q,0f,0f,false );
		yield return new WaitForSeconds( 1f );
		_root._Anim.MakeTransition( "rig|Osuwari",0 );

		// Polls every 0.1 s until the sitting state reports done.
		while( !_root._Anim.IsStateDone("rig|Osuwari",1f) ){
			yield return new WaitForSeconds( 0.1f );
		}
		// Flicks the ears three times over 0.6 s before the smile and the return to Moving.
		for( int s=0; s<3; s++ ){
			_root._Emotion.EarAngle( 0f );
			yield return new WaitForSeconds( 0.1f );
			_root._Emotion.EarAngle( 90f );
			yield return new WaitForSeconds( 0.1f );
		}
		_root._Emotion.EarAngle( 0 );
		yield return new WaitForSeconds( 0.5f );		
	    _root._Sound.PlayVoice( js5SndMap.VoiceMap.TCA06_手っ茶ー,0f,0f,false );
		_root._Face.SetFaceType( js5Face.JsFacePreset.笑顔小 );
	    yield return new WaitForSeconds(1f);
	    _root._Emotion.SetMouse( 0f, 0.5f, 0f, 1f );
		_root._Anim.MakeTransition( "rig|Moving",0 );
		_root._HLC.SetTarget( null, 0.5f, 0.1f );
		_root.EndOfCo();
	}

}
