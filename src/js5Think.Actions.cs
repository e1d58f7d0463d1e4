/*
 * Coroutine-driven behaviours for one character: balcony appeals, a staged reaction toward the
 * BENKI_FALL_POS object, answering a call, fleeing danger, a fading farewell, fetching food and
 * toys, begging, love appeals and sleeping. Most behaviours have a gate method that starts a
 * coroutine through _root.StartCo with a rollback, sets a flag, and returns true while that flag
 * stays set, so per-frame polling does not launch a second copy. Sensors feed the DataList*
 * methods, and CheckFood, CheckKonpeito and CheckKonpeitoAtDanger scan those lists to lock a
 * target into the _LockTarget* fields, which the rollbacks release. CheckDanger is polled inside
 * most loops so that any behaviour gives way to cxDangerRunning.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public partial class js5Think : MonoBehaviour {
	/// <summary>
	/// Runs while _InBalcony is true, one pass per frame. When the player enters the room during an
	/// appeal, the character walks to _ExitPoint and the coroutine ends. When the player is away
	/// and no appeal is running, it starts a new appeal at step 0. Otherwise it advances the
	/// _AppealStep state machine: walk to a link point, turn to the player, pose, hold, pose again,
	/// hold, then pick the next step at random.
	/// </summary>
	IEnumerator cxBalconyAction(){
		int		LinkStep=0;
		float	speed;
		float	timeout=0.0f;

		// Start time of the whole loop; after 20 seconds the 暴力 branches switch from the
		// standing/苦痛小 variants to NakiSuwari and the 泣き face.
		float	appealTime = Time.time;

		while(_InBalcony){
			js5World.GameField	gf=_root._Live.GetMyField(false);
			bool			PlayerInRoom=_root._World.IsPlayerSameRoom(gf);

			// Tested on every pass, so OmoraFire is called each frame for as long as the tank
			// value stays above 200.
			if(_root._Live.UnkoTankValue>200){
				_root._UM.OmoraFire();
			}

			if(PlayerInRoom && _IntoRoomAppeal){
				// Exit speed defaults to 5; 優良 lowers it to 2 and 暴力 to 0.8. The checks compare
				// against different values, so at most one override applies.
				speed=5.0f;
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.優良){
					speed=2.0f;
				}
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.暴力){
					speed=0.8f;
				}

				// SetMoveTarget is retried each frame until it accepts the exit point; the flags
				// are changed only after that.
				while(!SetMoveTarget(_ExitPoint.transform.position,speed,true,true,0.1f)){
					yield return null;
				}
				_IntoRoomAppeal=false;
				_SassiDash=true;

				_InBalcony=false;

				_root.EndOfCo();
				yield break;
			}

			// Delay before the appeal starts is Lerp(0.1, 0.8, PersonalityValue), e.g. 0.45 s at a
			// personality of 0.5.
			if(!PlayerInRoom && !_IntoRoomAppeal){
				_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
				yield return new WaitForSeconds(Mathf.Lerp(0.1f,0.8f,_root._Live.PersonalityValue));
				_IntoRoomAppeal=true;
				_AppealStep=0;
			}

			switch(_AppealStep){
			  case	0:
				// The int overload of Random.Range excludes its maximum, so the index stays inside
				// _LinkPoints. If the move is refused, the next frame draws a new random point.
				LinkStep=Random.Range(0,_LinkPoints.Length);
				if(SetMoveTarget(_LinkPoints[LinkStep].transform.position,1.0f,true,true,0.1f)){
					_AppealStep++;
					// Gives the walk at most 5 seconds; step 1 moves on when the character arrives
					// or when this time passes, whichever comes first.
					timeout=Time.time+5.0f;
				}
				break;
			  case	1:
				if(_root._AIC.IsArrived() || timeout<Time.time){
					// Starts the turn toward the player and allows 1.5 seconds for it, checked in
					// step 2.
					_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
					_AppealStep++;
					timeout=Time.time+1.5f;
				}
				break;
			    case	2:
				if(_root._SoptTurn.IsTurnEnd() || timeout<Time.time){
					_AppealStep++;
				}
				break;
			    case	3:
				// Step 3 sets a pose that depends on the behaviour type. Each type gets its own
				// look target, face and animation; a type not listed here changes nothing but
				// still gets the timer.
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.優良){
					_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
	       				_root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
     			  		_root._Anim.MakeTransition("Kaechitee");
				}
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.暴力){
					_root._HLC.SetTarget(null,0.0f,0.1f);
					_root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
					_root._Emotion.Namida(true);
					if(appealTime+20.0f> Time.time){
          					_root._Anim.MakeTransition("NakiStand");
					}else{
          					_root._Anim.MakeTransition("NakiSuwari");
					}
				}
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.糞蟲){
					_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
	       				_root._Face.SetFaceType(js5Face.JsFacePreset.媚);
     			  		_root._Anim.MakeTransition("Techu001b");
				}
				// Holds the pose for a random 1–5 seconds before step 5.
				timeout=Time.time+Random.Range(1.0f,5.0f);
				_AppealStep++;
				break;
			    case	4:
				if(timeout<Time.time){
					_AppealStep++;
				}
				break;
			    case	5:
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.優良){
					_root._HLC.SetTarget(null,0.0f,0.1f);
	       				_root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
					// Random.Range(0,10) yields 0..9, so values 0–2 give KyoroKyoro about 30% of
					// the time.
					if(Random.Range(0,10)<3){
     			  			_root._Anim.MakeTransition("KyoroKyoro");
					}else{
     			  			_root._Anim.MakeTransition("idle001");
					}
				}
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.暴力){
					if(appealTime+20.0f> Time.time){
						_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
						_root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
					}else{
						_root._HLC.SetTarget(null,0.0f,0.1f);
						_root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
					}
				}
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.糞蟲){
					_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
	       				_root._Face.SetFaceType(js5Face.JsFacePreset.媚);
     			  		_root._Anim.MakeTransition("Techu001b");
				}
				timeout=Time.time+Random.Range(1.0f,5.0f);
				_AppealStep++;
				break;
			  // After the hold, non-暴力 types go back to the turning step 2 30% of the time and to
			  // a new link point 70% of the time. 暴力 goes to step 1 30%, to step 3 50% and to step
			  // 7 20%. When it goes to step 1, timeout has already passed, so that step triggers
			  // the turn on its next pass.
			  case	6:
				if(timeout<Time.time){
					int v=Random.Range(0,10);
					if(_root._Live.JSBEhav!=js5LiveMgr.JSBehavType.暴力){
						if(v<3){
							_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
							_AppealStep=2;
							timeout=Time.time+1.5f;
						}
						if(v>=3){
							_AppealStep=0;
						}
					}else{
						if(v<3){
							_AppealStep=1;
						}
						if(v>=3 && v<8){
							_AppealStep=3;
						}
						if(v>=8){
							_AppealStep++;
						}
					}
				}
				break;
			  case	7:
				// Step 7 is entered only from the 暴力 branch above. If the type is still 暴力 one
				// frame later, HitPoints is zeroed and the coroutine ends; otherwise the appeal
				// restarts at step 0.
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.暴力){
					_root._Live.HitPoints=0.0f;

					_IntoRoomAppeal=false;
					_InBalcony=false;

					_root.EndOfCo();
					yield break;
				}
				_AppealStep=0;
				break;
			}
			yield return null;
		}
		// Reached when another routine clears _InBalcony; the appeal flag is reset so the next
		// balcony visit starts fresh.
		_IntoRoomAppeal=false;
		_root.EndOfCo();
	}


//----------------------------------------------------------------------------------
// ベンキ
//----------------------------------------------------------------------------------
	public	Benki.BenkiStep	GetBenkiStep{ get{ return _BenkiStep; } }		// 自分(行為主体)のベンキ状態を返す
	/// <summary>
	/// Ignored unless the character is awake. The requested step is published through SetBenkiStep,
	/// and _BenkiActionTime gets a random deadline in [minTime, maxTime). cDoBenkiAction later
	/// overwrites that deadline with its own values.
	/// </summary>
	public	void	SendBenkiActionMsg(Benki.BenkiStep step, float minTime, float maxTime){
		if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.awake)	return;

		StartCoroutine(SetBenkiStep(step));
		_BenkiActionTime=Time.time+Random.Range(minTime,maxTime);

	}
	/// <summary>
	/// When no step is pending, the new one is published only after about 0.2 s of frame time; a
	/// pending step is replaced at once.
	/// </summary>
	IEnumerator	SetBenkiStep(Benki.BenkiStep step){
		if(_BenkiStep==Benki.BenkiStep.none){
			for(float c1=0;c1<0.2;c1+=Time.deltaTime){
				yield return null;
			}
		}
		_BenkiStep=step;
	}
      
	/// <summary>
	/// Returns true while the sequence runs, so callers can treat it as busy. It starts
	/// cDoBenkiAction only when _root._Live.InBenki is set, and returns false otherwise so the
	/// caller can try other behaviours.
	/// </summary>
	private	bool	DoBenkiAction(){
		if(_DoBenkiAction){
			return true;
		}
		if(_root._Live.InBenki){
			// The local state machine is reset to none, so cDoBenkiAction waits for a request in
			// _BenkiStep before acting.
			_MyBenkiStep=Benki.BenkiStep.none;

			_root.StartCo(cDoBenkiAction(),DoBenkiActionRollback);
			_DoBenkiAction=true;

			// Cached for the eye_watch_before turn; the later steps look the same object up by
			// name each time.
			_BenkiFallPos=GameObject.Find("BENKI_FALL_POS").transform.position;

			return true;
		}
		return false;
	}
	/// <summary>
	/// Undo for cDoBenkiAction: stops the voice, clears the busy flag, re-enables AutoRecover on
	/// _Ghost and clears Namida.
	/// </summary>
	private	void	DoBenkiActionRollback(){
		_root._Sound.StopVoice();
		_DoBenkiAction=false;
		_root._Ghost.AutoRecover=true;

		_root._Live.Namida=false;
	}
	/// <summary>
	/// State machine on _MyBenkiStep. In none it waits for a request in _BenkiStep and maps it to
	/// the matching *_before step. Each *_before step turns toward the fall position, and the main
	/// step runs until HeightRatio drops below js5World._PakchiHeightRatio. An *_end step then
	/// clears state and ends the coroutine. The approach chain goes on to approach_dash, whose
	/// inner loop sets collided so the outer loop exits into the shared cleanup after it.
	/// </summary>
	IEnumerator	cDoBenkiAction(){
		js5World.GameField		gf=null;
		Benki.BenkiStep			BStep=Benki.BenkiStep.none;
		float					eyeWaitTime=0.0f;
		bool					collided=false;

		while(true){
			// Checked on every pass; leaving the awake state ends the sequence and reports
			// completion through EndOfCo.
			if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.awake){
				_root.EndOfCo();
				yield break;
			}

			switch(_MyBenkiStep){
			  case	Benki.BenkiStep.none:
				if(_BenkiStep!=Benki.BenkiStep.none){
					Debug.Log(_root._go.name+" Cyouka Benki 開始");
					// Random.Range(2,7) on ints yields 2..6, so the hesitation lasts 0.2–0.6 s.
					yield return new WaitForSeconds(Random.Range(2,7)/10.0f);
					// Set one second in the past so the first eye_watch pass already points the
					// head at the player.
					eyeWaitTime=Time.time-1.0f;
					switch(_BenkiStep){
					  case	Benki.BenkiStep.eye_watch:
					    _MyBenkiStep=Benki.BenkiStep.eye_watch_before;
					    break;
					  case	Benki.BenkiStep.hand_stretch:
					    _MyBenkiStep=Benki.BenkiStep.hand_stretch_before;
					    break;
					  case	Benki.BenkiStep.caress_legs:
					    _MyBenkiStep=Benki.BenkiStep.caress_legs_before;
					    break;
					  case	Benki.BenkiStep.approach:
					    _MyBenkiStep=Benki.BenkiStep.approach_before;
					    break;
					}
					// Consumes the request, so each call to SendBenkiActionMsg is acted on once.
					_BenkiStep=Benki.BenkiStep.none;
					_DoBenkiAction=true;
					_root._Live.Namida=true;
				}
				break;

			  case	Benki.BenkiStep.eye_watch_before:
				if(_root._SoptTurn.IsTurnEnd()==false){
					// SetTurn is reissued every frame until IsTurnEnd reports that the turn toward
					// the cached fall position is complete.
					_root._SoptTurn.SetTurn(_root._transform.position,_BenkiFallPos);
				}else{
					_MyBenkiStep=Benki.BenkiStep.eye_watch;
					// The character watches for 6.5–12.2 s and then escalates to
					// hand_stretch_before unless the height check ends it first.
					_BenkiActionTime=Time.time+Random.Range(6.5f,12.2f);
				}
				break;

			  case	Benki.BenkiStep.eye_watch:
				if(_root._Live.HeightRatio<js5World._PakchiHeightRatio){
					_MyBenkiStep=Benki.BenkiStep.eye_watch_end;
					_BenkiActionTime=0.0f;
				}else{
					gf=_root._World.GetField(GameObject.Find("BENKI_FALL_POS").transform.position);
					// The field under the fall position decides the outcome: LDK_L and JAPAN_RL
					// switch to steps that end at once in the shared case below, and any other
					// field keeps watching.
					switch(gf.name){
					  case	"LDK_L":
						_MyBenkiStep=Benki.BenkiStep.eye_watch_to_hand;	// キッチン行ってからのベンキwatch
						break;
					  case	"JAPAN_RL":
						_MyBenkiStep=Benki.BenkiStep.eye_watch_toys;	// おもちゃをクンクンしに行くJS
						break;
					  default:
						if(eyeWaitTime<Time.time){
							_root._HLC.SetTarget(_root._World.GetPlayer(), 0.0f, 0.2f);
						}
						if(Time.time>_BenkiActionTime){
							_MyBenkiStep=Benki.BenkiStep.hand_stretch_before;
						}
						break;
					}
				}
				break;

			  // These three steps share the same exit: they clear the look target and flags and
			  // end the coroutine directly, skipping the cleanup after the main loop.
			  case	Benki.BenkiStep.eye_watch_to_hand:
			  case	Benki.BenkiStep.eye_watch_toys:
			  case	Benki.BenkiStep.eye_watch_end:
				_root._HLC.SetTarget(null, 0, 0);
				_DoBenkiAction=false;
				_root._Live.Namida=false;
				_MyBenkiStep=Benki.BenkiStep.none;
				yield break;

			  case	Benki.BenkiStep.hand_stretch_before:
				if(_root._SoptTurn.IsTurnEnd()==false){
					_root._SoptTurn.SetTurn(_root._transform.position,GameObject.Find("BENKI_FALL_POS").transform.position);
				}else{
					_MyBenkiStep=Benki.BenkiStep.hand_stretch;
					// Zeroed because hand_stretch ends only on the height check, not on time.
					_BenkiActionTime=0;
				}
				break;

			  case	Benki.BenkiStep.hand_stretch:
				if(_root._Live.HeightRatio<js5World._PakchiHeightRatio){
					_MyBenkiStep=Benki.BenkiStep.hand_stretch_end;
					_BenkiActionTime=0.0f;
				}
				break;

			  case	Benki.BenkiStep.hand_stretch_end:
				_root._HLC.SetTarget(null, 0, 0);
				_DoBenkiAction=false;
				_root._Live.Namida=false;
				_MyBenkiStep=Benki.BenkiStep.none;
				yield break;

			   case	Benki.BenkiStep.caress_legs_before:
				if(_root._SoptTurn.IsTurnEnd()==false){
					_root._SoptTurn.SetTurn(_root._transform.position,GameObject.Find("BENKI_FALL_POS").transform.position);
				}else{
					_BenkiActionTime=Time.time+Random.Range(1.5f,3.2f);
					_MyBenkiStep=Benki.BenkiStep.caress_legs;
				}
				break;

			  case	Benki.BenkiStep.caress_legs:
				if(_root._Live.HeightRatio<js5World._PakchiHeightRatio){
					_MyBenkiStep=Benki.BenkiStep.caress_legs_end;
					_BenkiActionTime=0.0f;
				}
				break;

			  case	Benki.BenkiStep.caress_legs_end:
				_root._HLC.SetTarget(null, 0, 0);
				_DoBenkiAction=false;
				// caress_legs_end and approach_end also raise TaoreEnd on _Live; the other end
				// steps do not.
				_root._Live.TaoreEnd=true;
				_root._Live.Namida=false;
				_MyBenkiStep=Benki.BenkiStep.none;
				yield break;


			 case	Benki.BenkiStep.approach_before:
				if(_root._SoptTurn.IsTurnEnd()==false){
					_root._SoptTurn.SetTurn(_root._transform.position,GameObject.Find("BENKI_FALL_POS").transform.position);
				}else{
					// The deadline here is 1.5–5.2 s; approach itself moves on only when the
					// height check fires or IsArrived reports true.
					_BenkiActionTime=Time.time+Random.Range(1.5f,5.2f);
					_MyBenkiStep=Benki.BenkiStep.approach;
				}
				break;

			  case	Benki.BenkiStep.approach:
				if(_root._Live.HeightRatio<js5World._PakchiHeightRatio){
					_MyBenkiStep=Benki.BenkiStep.approach_end;
					_BenkiActionTime=0.0f;
				}else	if(_root._AIC.IsArrived()){
					// BStep remembers that the dash started, so the scream voice below plays at
					// most once per dash.
					BStep=Benki.BenkiStep.approach_dash;
					_MyBenkiStep=Benki.BenkiStep.approach_dash;
					_BenkiActionTime=Time.time+Random.Range(2.5f,7.2f);
				}
				break;

			  case	Benki.BenkiStep.approach_end:
				_root._HLC.SetTarget(null, 0, 0);
				_DoBenkiAction=false;
				_root._Live.TaoreEnd=true;
				_root._Live.Namida=false;
				_MyBenkiStep=Benki.BenkiStep.none;
				yield break;

			  // Once the turn finishes, the character is sent 1.4 m along its forward axis at
			  // speed 5. Two frames pass before the inner loop first polls sensors and arrival.
			  // The inner loop ends on a wall hit, on arrival, or when the character comes near
			  // the fall position on the x axis.
			  case	Benki.BenkiStep.approach_dash:
				if(_root._Live.HeightRatio<js5World._PakchiHeightRatio){
					_MyBenkiStep=Benki.BenkiStep.approach_end;
					_BenkiActionTime=0.0f;
				}else{
					if(_root._SoptTurn.IsTurnEnd()==false){
						_root._SoptTurn.SetTurn(_root._transform.position,GameObject.Find("BENKI_FALL_POS").transform.position);
					}else{
						SetMoveTarget(_root._transform.forward*1.4f+_root._transform.position,5.0f,true,true,0.01f);
						yield return null;
						yield return null;
						do{
							//近づいてる途中で壁にあったたりしたらアピール
							if(_root._Sensor.Wall){
								_root._HLC.SetTarget(null, 0, 0);
								do{
									yield return null;
								}while(_root._AIC.IsArrived()==false);
								if(_root._World.PlayerArea=="ROOM"){
									yield return new WaitForSeconds(1.7f+RandomPlusMinus(1.5f));
									CollisionMarker	cols=_root._Sensor.Forward.transform.GetComponent<CollisionMarker>();
									if(cols!=null && cols._ObjectType!=null){
										switch(cols._ObjectType.name){
										  case	"CarpetCol":
										  case	"KaitenCol":
											if(BStep==Benki.BenkiStep.approach_dash){
												_root._Sound.PlayVoice(js5SndMap.VoiceMap.HY08_チャーーーq, 0.5f, 0.0f, false);
												BStep=Benki.BenkiStep.none;
											}
											break;
										}
									}
								}
								collided=true;
								break;
							}

							//帰りたいとき止まる
							if(_root._AIC.IsArrived()){
								_root._HLC.SetTarget(null, 0, 0);
								collided=true;
								break;
							}

							//ぱきちとの距離が1m以下になったらアピール
							gf=_root._World.GetField(_root._transform.position);
							// Outside LDK_R only the x distance to the fall position is compared,
							// so a character level with it in x counts as close whatever its z is.
							if(gf.name!="LDK_R"){
								if(Mathf.Abs(_root._transform.position.x-GameObject.Find("BENKI_FALL_POS").transform.position.x)<1.2f){
									_root._HLC.SetTarget(null, 0, 0);
									// The pause adds two random terms: 1.7 + [0,1.3) + [0,1.5),
									// i.e. between 1.7 and 4.5 seconds.
									yield return new WaitForSeconds(1.7f+RandomUpTo(1.3f)+RandomUpTo(1.5f));
									if(BStep==Benki.BenkiStep.approach_dash){
										_root._Sound.PlayVoice(js5SndMap.VoiceMap.HY08_チャーーーq, 0.5f, 0.0f, false);
										BStep=Benki.BenkiStep.none;
									}
									// After the scream, the character walks to BENKI_APPROACH_POS,
									// glances at the player for 0.2 s, looks away and waits a
									// further 1.3–2.8 s before the dash counts as finished.
									SetMoveTarget(GameObject.Find("BENKI_APPROACH_POS").transform.position,5.0f,true,true,0.01f);
									do{
										yield return null;
									}while(_root._AIC.IsArrived()==false);
									_root._HLC.SetTarget(_root._World.GetPlayerEye(), 0, 0.1f);
									yield return new WaitForSeconds(0.2f);
									_root._HLC.SetTarget(null, 0, 0);
									yield return new WaitForSeconds(1.3f+RandomUpTo(1.5f));
									collided=true;
									break;
								}
							}
							yield return null;
						}while(true);
					}
				}
				break;
			}
			// Only approach_dash sets collided, so every other step keeps cycling here once per
			// frame.
			if(collided)	break;

			yield return null;
		}

		// Shared cleanup after a dash. The loop below keeps waiting only while the agent reports
		// arrived and the player is within 135° of the character's forward direction. It breaks
		// once the agent moves or the player is farther behind than that.
		_root._HLC.SetTarget(null, 0, 0);
		_DoBenkiAction=false;
		_root._Live.Namida=false;
		do{
  	      		if(_root._AIC.IsArrived()){
				if(Vector3.Angle(_root._World.GetPlayer().transform.position-_root._transform.position,_root._transform.forward)>135.0f){
					break;
				}
			}else{
				break;
			}
			yield return null;
		}while(true);
		// approach_end is set for a single frame when the height is already low, and the state is
		// then reset to none.
		if(_root._Live.HeightRatio<js5World._PakchiHeightRatio){
			_root._Live.TaoreEnd=true;
			_MyBenkiStep=Benki.BenkiStep.approach_end;
		}
		yield return null;
		_MyBenkiStep=Benki.BenkiStep.none;
		yield break;
	
	}


//----------------------------------------------------------------------------------
// pakchi call JS
//----------------------------------------------------------------------------------

	private bool CheckCallMe(){
		// Returns true while a call is being handled. It returns false when not awake, for 糞蟲 with
		// Happy under 30, or when the time stored in CallJS has already passed.
		if(_Calling){
			return true;
		}
		if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.awake){
			return false;
		}
		if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.糞蟲 && _root._Live.Happy<30){
			return false;
		}
		if(_root._World.CallJS<Time.time){
			return false;
		}
		_root.StartCo(czCallingJS(),CallingJSRollback);
		return true;
	}
	private void CallingJSRollback(){
		_Calling=false;
	}

	/// <summary>
	/// Answers a call in two ways. In the player's room within 3 m, it stops, turns, shows surprise
	/// and returns. From another room, it repeatedly picks a nearby unowned FOOD item, or failing
	/// that a KONPEITO item, and walks to it; otherwise it heads for the object named by
	/// CallJSMenberField. It keeps this up until the CallJS time passes or danger appears.
	/// </summary>
	IEnumerator czCallingJS(){
		GameObject	TargetObject=null;
		js5ItemObject	TargetIO=null;
		UR.LinePrimitive	line=null;
		float	t;
		float	MaxTargetDistance;
		bool	HaveTarget;
		js5World.GameField	CallerField;
		js5World.GameField	MyField;

		// One line primitive is created at the start and reused: AddLine points it from the
		// character to the chosen item, and Clear hides it after each pass.
		line=_root._world._lineMgr.SetLine(null, _root._transform.position, _root._transform.position, 2, 0.2f, 0.2f, Color.blue);

		CallerField=_root._World.GetPlayerField();
		MyField=_root._Live.GetMyField(false);

		HaveTarget=false;
		TargetObject=null;
		MaxTargetDistance=400;

		if(_root._World.IsPlayerSameRoom(MyField)){
			_Calling=true;
			//呼ばれたら
			//	自分の部屋にペキペキがいたら止まる
			if((Vector3.SqrMagnitude(_root._transform.position-_root._World.GetPlayer().transform.position))<(3*3)){
				_AppealForFood=true;
				_root._AIC.AgentStop();

				_root._SoptTurn.SetTurn(_root._transform.position,_root._World.GetPlayer().transform.position);
				_root._HLC.SetTarget(_root._World.GetPlayerEye(), 0.2f, 0.1f);
				_root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);

				while(_root._SoptTurn.IsTurnEnd()==false){
					yield return null;
				}
				// Waits 1 + Lerp(0,2,1 - PersonalityValue) seconds: 3 s at personality 0, 1 s at
				// personality 1.
				yield return new WaitForSeconds(1.0f+Mathf.Lerp(0,2,1.0f-_root._Live.PersonalityValue));
				_root._Face.SetFaceType(js5Face.JsFacePreset.普通);
				yield return new WaitForSeconds(0.25f);

				_Calling=false;
				yield break;
			}
		}else{
			// タイマーで呼ばれルのでペキペキのいる場所へ歩いてイク(4F=のぼれない)
			// そこにペキペキがいたら親のほうに寄ってく
			// 近づいたら
			_Calling=true;

			while(Look(_root._World.GetPlayerEye(), 1.5f));
			_root._AIC.AgentStop();

			do{
				// Each pass starts with a personality-scaled pause of 0.1–0.9 s.
				yield return new WaitForSeconds(Mathf.Lerp(0.1f,0.9f,_root._Live.PersonalityValue));
				if(CheckDanger()){
					break;
				}
				if(_root._World.CallJS<Time.time){
					if(HaveTarget){
						_root._Face.SetFaceType(js5Face.JsFacePreset.普通);
						while(_root._SoptTurn.IsTurnEnd()==false){
							yield return null;
						}
						yield return new WaitForSeconds(0.25f);
					}
					break;
				}

				{
					GameObject[]	obs=GameObject.FindGameObjectsWithTag("FOOD");

					// Every item within range overwrites the choice, so the last qualifying item
					// in the array decides rather than the nearest. An owned item clears
					// HaveTarget even if an earlier item had been picked.
					for(int c1=0;c1<obs.Length;c1++){
						t=Vector3.SqrMagnitude(_root._transform.position-obs[c1].transform.position);
						// 32 is a squared distance, so the search radius is about 5.66 m.
						if(t<32){
							TargetObject=obs[c1];
							TargetIO=obs[c1].GetComponent<js5ItemObject>();
							HaveTarget=true;
							if(TargetIO.GetPositioner().CheckOwner()){
								TargetObject=null;
								HaveTarget=false;
							}
						}
					}
				}

				if(HaveTarget==false){
					// KONPEITO items are scanned only when no FOOD item was chosen, so food takes
					// priority.
					GameObject[]	obs=GameObject.FindGameObjectsWithTag("KONPEITO");

						for(int c1=0;c1<obs.Length;c1++){
						t=Vector3.SqrMagnitude(_root._transform.position-obs[c1].transform.position);
						if(t<32){
							TargetObject=obs[c1];
							TargetIO=obs[c1].GetComponent<js5ItemObject>();
							HaveTarget=true;
							if(TargetIO.GetPositioner().CheckOwner()){
								TargetObject=null;
								HaveTarget=false;
							}
						}
					}
				}

				if(HaveTarget){
					_root.AddLine(line, _root._transform.position, TargetObject.transform.position);
					_AppealForFood=true;
					while(SetMoveTarget(TargetObject.transform.position,1.5f,true,true,0.5f)==false)	yield return null;
					line.Clear();
					TargetObject=null;
					HaveTarget=false;
				}else{
					line.Clear();
					// Looked up by name each pass; when no such object exists the character simply
					// waits out the pass.
					GameObject	go=GameObject.Find(_root._World.CallJSMenberField);
					if(go!=null){
						SetMoveTarget(go.transform.position, 4.0f, true, true, 0.2f);
					}
				}
				yield return new WaitForSeconds(0.5f);
				HaveTarget=false;
				TargetObject=null;
				HaveTarget=false;
			}while(_root._World.CallJS>=Time.time);

			_Calling=false;

			yield return new WaitForSeconds(0.25f);
			yield break;
		}
	}


//----------------------------------------------------------------------------------
// EMERGENCY
//----------------------------------------------------------------------------------
	public	js5Think.JSDangerLegel	DLevel{ get{ return _DLevel; } set{_DLevel=value;} }
	/// <summary>
	/// Maps _root._Live.Danger to a level: below 5 none, 5–10 low, above 10 up to 50 middle, above
	/// 50 up to 80 high, above 80 veryHigh. For example, 50 gives middle and 50.1 gives high. While
	/// a love appeal for food is active, the level is forced to none. The result is also stored in
	/// _DLevel.
	/// </summary>
	private	js5Think.JSDangerLegel	CalcDangerLevel(){
		_DLevel=js5Think.JSDangerLegel.none;
		if(_root._Live.Danger>=5.0f && _root._Live.Danger<=10.0f){
			_DLevel=js5Think.JSDangerLegel.low;
		}
		if(_root._Live.Danger>10.0f && _root._Live.Danger<=50.0f){
			_DLevel=js5Think.JSDangerLegel.middle;
		}
		if(_root._Live.Danger>50.0f && _root._Live.Danger<=80.0f){
			_DLevel=js5Think.JSDangerLegel.high;
		}
		if(_root._Live.Danger>80.0f){
			_DLevel=js5Think.JSDangerLegel.veryHigh;
		}
		if(IsRunningLoveAppeal()){
			_DLevel=js5Think.JSDangerLegel.none;
		}
		return	_DLevel;
	}
	/// <summary>
	/// Finds the nearest KONPEITO not owned by another positioner within 10 m and points the head
	/// at it. The starting value 100.0f is the squared radius, so items farther than 10 m are
	/// ignored.
	/// </summary>
	public	bool	CheckKonpeitoAtDanger(){
		GameObject		target=null;
		js5ItemObject		io=null;
		float			distance=100.0f;
		float			sqrDist;

		for(int c1=0;c1<_Konpeito.Count;c1++){
			if(_Konpeito[c1]==null) continue;

			sqrDist = (_Konpeito[c1].transform.position-_root._transform.position).sqrMagnitude;
			if(distance>sqrDist){
				io=_Konpeito[c1].GetComponent<js5ItemObject>();
				if(io.GetPositioner().CheckOwner()){
					continue;
				}else{
					distance=sqrDist;
					target=_Konpeito[c1];
				}
			}
		}
		if(target!=null){
			_root._HLC.SetTarget(target,0.0f,0.1f);
			return	true;
				
		}
	      return	false;
	}

	/// <summary>
	/// Gate for the flee behaviour. _BeforeRagdoll is captured before the danger check so that
	/// cxDangerRunning can tell whether the character was knocked over when danger began.
	/// </summary>
	bool	DangerBehavior(){
		if(_DangerMode){
			return	true;
		}

		_BeforeRagdoll=false;

		if(Mode==js5Think.ThinkMode.ragdoll){
			_BeforeRagdoll=true;
		}

		if(CheckDanger()==false)		return	false;

		_DangerMode=true;
		// Reset on each new run so the scream in cxDangerRunning plays once per run.
		_DangerScream=false;
		_DengerBehaviorCoroutine=_root.StartCo(cxDangerRunning(),DangerRollback);
		return	true;
	}
	/// <summary>
	/// Undo for cxDangerRunning; clears the mode, the look target and the wall-hit streak.
	/// </summary>
	private void DangerRollback(){
		_DangerMode=false;
		_root._HLC.SetTarget(null,0.0f,0.1f);
		_WallHitCnt=0;
	}


	/// <summary>
	/// The order matters. The level is recomputed first, and only middle or higher counts. A
	/// reachable konpeito then cancels the danger outright by zeroing Danger, a side effect that
	/// every caller triggers. After that the cause must be a person seen by CheckNingen, and the
	/// player must be in ROOM.
	/// </summary>
	bool	CheckDanger(){
		CalcDangerLevel();
		if(DLevel==js5Think.JSDangerLegel.none || DLevel==js5Think.JSDangerLegel.low)	return	false;

		if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.awake)	return false;

		_KonpeitoReset=false;
		if(CheckKonpeitoAtDanger()){
			_root._Live.Danger=0.0f;
			DLevel=js5Think.JSDangerLegel.none;
			_KonpeitoReset=true;
			return false;
		}

		//危険な原因がヒトでなかったら・・やめる
		NingensensorZone	nz=CheckNingen();
		if(nz==NingensensorZone.none)	return false;
		if(_root._World.PlayerArea!="ROOM")	return false;
		return true;
	}
	/// <summary>
	/// Each pass rechecks danger. A character that started knocked over only changes pose and
	/// glances at the player until the danger ends. Otherwise it flees d metres in a direction
	/// based on the player's facing, or pleads when it keeps hitting walls.
	/// </summary>
	IEnumerator	cxDangerRunning(){
		while(_DangerMode){
			//IsRunningLoveAppeal()で　危険レベルが破棄される　ペキペキ危ない報酬はもらえない
			if(CheckDanger()==false){
				_DangerMode=false;
				_root.EndOfCo();
				yield break;
			}

			//start 前が横転だったら・・フェイスだけ
			if(_BeforeRagdoll){
				string	currentState=_root._Anim.GetCurrentStateName();
				string[]	nextState={"rig|NakiSuwari"};
				// The crouch pose follows the fallen state: DownFace leads to KamePP, DownBack to
				// AomukeKamePP, and anything else to NakiSuwari.
				if(currentState=="rig|DownFace"){
					nextState[0]="rig|KamePP";
				}
				if(currentState=="rig|DownBack"){
					nextState[0]="rig|AomukeKamePP";
				}
				_root._Anim.MakeTransition(nextState,new int[1],null);
				do{
					yield return null;
				}while(_root._Anim.GetCurrentStateName()!=nextState[0] || _root._Anim.GetCurrentStateTime()<=1.0f);
				do{
					yield return new WaitForSeconds(3.0f+Random.Range(0.0f,3.0f));
					_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
					yield return new WaitForSeconds(1.0f);
					_root._HLC.SetTarget(null,0.0f,0.1f);
				}while(CheckDanger());
				_DangerMode=false;
				_root.EndOfCo();
				yield break;
			}
			//end

			_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
			_root._AIC.AgentStop();
			float	d=0.0f;
			// Flight distance by level: middle 2 m, high 4 m, veryHigh 6 m. none and low never
			// reach here because CheckDanger rejects them.
			switch(DLevel){
			  case	js5Think.JSDangerLegel.high:
				d=4.0f;
				break;
			  case	js5Think.JSDangerLegel.middle:
				d=2.0f;
				break;
			  case	js5Think.JSDangerLegel.veryHigh:
				d=6.0f;
				break;
			}
			Quaternion	q=Quaternion.AngleAxis(Random.Range(-30.0f,30.0f),Vector3.up);
			// Target = own position + the player's forward direction, rotated by a random ±30°
			// about the vertical, times d. The character runs the way the player is facing. When a
			// wall is already sensed, it backs away d metres instead.
			Vector3		dir=q*_root._World.GetPlayer().transform.forward*d+_root._transform.position;
			if(_root._Sensor.Wall){
				dir=_root._transform.forward*-d+_root._transform.position;
			}
			//逃げてたら壁にぶつかりそう
			if(_WallHitCnt>4){
				_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
				do{
					yield return null;
				}while(_root._SoptTurn.IsTurnEnd()==false);
				string	nextClip="rig|Techu001";
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.暴力){
					nextClip="rig|NakiStand";
				}
				_root._Anim.MakeTransition(nextClip);
				do{
					yield return null;
				}while(_root._Anim.GetCurrentStateName()!=nextClip || _root._Anim.GetCurrentStateTime()<=1.0f);
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.優良){
					_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
					_root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA04_て茶亜q, 0.2f, 0.0f, false);
       					_root._Face.SetFaceType(js5Face.JsFacePreset.テチチ);
				}
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.糞蟲){
					_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
					_root._Sound.PlayVoice(js5SndMap.VoiceMap.TCU08_テ注q, 0.2f, 0.0f, false);
					_root._Face.SetFaceType(js5Face.JsFacePreset.媚);
				}
				yield return new WaitForSeconds(3.0f);
				_root._HLC.SetTarget(null,0.0f,0.1f);
				_root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
				_WallHitCnt=0;
			}else{
				js5World.GameField	gf=_root._World.GetField(_root._transform.position);
				// The flee point is flattened to y = 0 and passed through FixOutOfArea for the
				// current field before moving.
				dir=_root._World.FixOutOfArea(gf.name,new Vector3(dir.x,0.0f,dir.z));
				do{
					yield return null;
				}while(SetMoveTarget(dir,1.0f,true,true,0.1f)==false);
				if(!_DangerScream){
					_root._Sound.PlayVoice(js5SndMap.VoiceMap.HY08_チャーーーq, 0.5f, 0.0f, false);
					_DangerScream=true;
				}
				yield return null;
				yield return null;
				bool	arrived=false;
				// Runs until the wall sensor fires; arriving first restarts the outer loop, which
				// rechecks danger and picks a new flee point.
				while(_root._Sensor.Wall==false){
					//着いたら止まる
					if(_root._AIC.IsArrived()){
						_root._HLC.SetTarget(null,0.0f,0.1f);
						arrived=true;
						break;
					}
					yield return null;
				}
				if(arrived)	continue;
				// A wall hit within 1 s of the previous one extends the streak; a slower one
				// resets it to 0. So the plead branch needs six wall stops each within a second of
				// the last.
				if(_WallHitTime+1.0f>Time.time){
					_WallHitCnt++;
				}else{
					_WallHitCnt=0;
				}
				_WallHitTime=Time.time;
			}
		}
	}

//----------------------------------------------------------------------------------
// SAYONARA
//----------------------------------------------------------------------------------

	private void SayonaraAction(){
		// Runs at most once, since _SayonaraStep leaves none as soon as cSayonaraAction starts.
		if(_SayonaraStep!=js5Think.SayonaraStep.none) return;

		_StartSayonaraAction=true;		//さよならしてたらtrue
		_root.StartCo(cSayonaraAction(),SayonaraActionAfterExec);
		//なんだこれ・・統計用
		_root._World.GR_PakinJS+=1;
		// Keeps the shortest LifeTime seen, with 0 meaning unset: stored 0 then 120 gives 120,
		// then 90 gives 90, then 150 leaves 90.
		if(_root._World.GR_MinLivingJSTime==0.0f)	_root._World.GR_MinLivingJSTime=_root._Live.LifeTime;
		else	if(_root._World.GR_MinLivingJSTime>_root._Live.LifeTime)	_root._World.GR_MinLivingJSTime=_root._Live.LifeTime;
	}
	private void SayonaraActionAfterExec(){
		StartCoroutine(cSayonaraActionAfterExec());
	}
	/// <summary>
	/// Runs after the farewell coroutine finishes. It activates a random body from _BodyNumber,
	/// waits for cxRequestUploadStatus, sets the game-over fields and starts cPakinKo2.
	/// </summary>
	IEnumerator cSayonaraActionAfterExec(){
		int	id=UnityEngine.Random.Range(0, _root._world._BodyNumber.Length);
		GameObject	go=_root._world._BodyNumber[id];
		go.SetActive(true);

		js5nUserActionCall	uact=go.GetComponent<js5nUserActionCall>();
		int	wearID=uact.GetWearId();

		// Packs the wear id above bit 16 and the body index in the low 16 bits: wearID 3 and id 5
		// give 0x30005 (196613).
		ulong	BID=(((ulong)wearID)<<16) | ((ulong)(id&0xffff));

		yield return _root._world.cxRequestUploadStatus(BID,_root._Live.UnkoTankValue,wearID,((int)Happy));

		_root._world._GameOver=true;
		_root._world._GameOver2=true;

		_root._world._GameOverResultBodyNumber=id;
		_root._world._GameOverResultUnkotank=Mathf.FloorToInt(_root._Live.UnkoTankValue);
		StartCoroutine(cPakinKo2());
	}
	/// <summary>
	/// Three stages. start plays the sitting animation and enables the first particle system under
	/// _HideChara. fade shrinks the character's scale from 1 to 0 at one unit per second, about one
	/// second. last_wait hides the display objects once _HideChara becomes inactive.
	/// </summary>
	IEnumerator	cSayonaraAction(){
		ParticleSystem			p=null;
		_SayonaraStep=js5Think.SayonaraStep.start;
		while(true){
			switch(_SayonaraStep){
			  case	SayonaraStep.start:
				//別でさよならアニメしてるからここでさよならアニメを終了する prog_win1
				_root._Anim.MakeTransition("rig|NakiSuwariSigh");
				yield return new WaitForSeconds(0.25f);
				while(_root._Anim.IsInTransition()){
					yield return null;
				}
				yield return new WaitForSeconds(0.25f);
				//アニメ終了
				_SayonaraStep=SayonaraStep.fade;
				_JustAlpha=1.0f;
				_eSkinmesh.enabled=true;
				Scene	prevScene=SceneManager.GetActiveScene();
				// The active scene is switched to _HideChara's scene while the particle system is
				// enabled, then the previous scene is restored.
				UnityEngine.SceneManagement.SceneManager.SetActiveScene(_root._HideChara.scene);
				// includeInactive is true, so a particle system on a disabled child is found as
				// well; the first one returned is used.
				p=_root._HideChara.transform.GetComponentsInChildren<ParticleSystem>(true)[0];
				if(p!=null){
					p.transform.parent.rotation=Quaternion.Euler(0,UnityEngine.Random.Range(0,359),0);
					p.gameObject.SetActive(true);
				}
				SceneManager.SetActiveScene(prevScene);
				break;
			  case	SayonaraStep.fade:
				// _JustAlpha doubles as a uniform scale factor and is clamped at 0 so the scale
				// never turns negative.
				_JustAlpha-=Time.deltaTime;
				if(_JustAlpha<0.0f){
					_JustAlpha=0.0f;
				}
				_root.SelfTrans.localScale=Vector3.one*_JustAlpha;
				if(_JustAlpha<=0.0f){
					_SayonaraStep=SayonaraStep.last_wait;
				}
				break;
			  case	SayonaraStep.last_wait:
				if(_root._HideChara.activeInHierarchy==false){
					_root._dispSelf.SetActive(false);
					_root._UMD.gameObject.SetActive(false);
					yield break;
				}
				break;
			}
			yield return null;
		}
	}

//----------------------------------------------------------------------------------
// CatchKonpeito
//----------------------------------------------------------------------------------

	public	void CatchFood(){
		// With a locked positioner, the item is attached to both hand bones. ContinueOfCo is
		// called and EatCafe is started with TakeFood2Rollback as its undo. Without a target, the
		// character just returns to the Moving animation.
		_CatchObject=false;
		if(_LockTargetPositioner!=null){
			GameObject	goLH=_root._Bone.GetBone("hand.L").go;
			GameObject	goRH=_root._Bone.GetBone("hand.R").go;

			_LockTargetPositioner.AttachObject(goLH,goRH);
			_CatchObject=true;
			_root.ContinueOfCo();
			_root.StartCo(EatCafe(),TakeFood2Rollback);
		}else{
			_root._Anim.MakeTransition("rig|Moving");
		}

	}
	public	void CatchFoodEnd(){
		_root._HLC.SetTarget(null,0.0f,0.1f);
	}

//----------------------------------------------------------------------------------
// ごはんを食べに行く
//----------------------------------------------------------------------------------
	public	bool	TakeFoodAction(bool NoReservedOnly){
		// Konpeito is tried first. Failing that, types other than 糞蟲 skip food while HitPoints
		// exceed Lerp(100,200,PersonalityValue), e.g. above 150 at a personality of 0.5; 糞蟲 always
		// goes on to look for food.
		if(CheckKonpeito(NoReservedOnly)==false){
			if(_root._Live.JSBEhav!=js5LiveMgr.JSBehavType.糞蟲){
				if(_root._Live.HitPoints>Mathf.Lerp(100.0f,200.0f,_root._Live.PersonalityValue)){
					return false;
				}
			}
			if(CheckFood(NoReservedOnly)==false){
  			  return	false;
			}
		}
		_root.StartCo(GetTarget(),TakeFoodRollback);
	  return	true;
	}
	/// <summary>
	/// Removes this character's aim and ownership from the locked positioner, and releases the
	/// object only if it was actually caught.
	/// </summary>
	private void TakeFoodRollback(){
		if(_LockTargetPositioner!=null){
			_LockTargetPositioner.DelTargetAim();
			_LockTargetPositioner.ReleaseOwner(_root._go);
			if(_CatchObject){
				_LockTargetPositioner.ReleaseObject();
			}
		}
		_root._HLC.SetTarget(null,0.0f,0.1f);
	}

	/// <summary>
	/// Lists are refreshed through CheckFood only when both are empty. Each outer pass registers
	/// the aim, walks to the target, then spends up to 2 s closing in. Inside 0.1 m it steps to
	/// goCatch, goMouth or the positioner itself, in that order of preference. The loop ends when
	/// the target vanishes or the aim is refused.
	/// </summary>
	IEnumerator	cTakeFood(bool NoReservedOnly){
		float	dist;
		float	timeout;

		if(_Food.Count==0 && _Konpeito.Count==0){
			CheckFood(NoReservedOnly);
		}
		
		do{
			if(CheckDanger())	yield break;
			if(CheckKonpeitoAtDanger())	yield break;

			if(_LockTargetObject==null){
				break;
			}
			if(_LockTargetPositioner.AddTargetAim(_root._transform.position)==false){
				break;
			}
			while(SetMoveTarget(_LockTargetObject.transform.position,1.8f,true,true,0.05f)==false){
				if(CheckDanger()){
					yield break;
				}
				yield return null;
			}
			timeout=Time.time+2.0f;
			do{
				if(CheckDanger())	yield break;
				
				dist=Vector3.SqrMagnitude(_LockTargetObject.transform.position-_root._transform.position);
				if(dist<(0.1f*0.1f)){
					if(_LockTargetPositioner.goCatch!=null){
						SetMoveTarget(_LockTargetPositioner.goCatch.transform.position,1.8f,true,true,0.05f);
					}else{
						if(_LockTargetPositioner.goMouth!=null){
							SetMoveTarget(_LockTargetPositioner.goMouth.transform.position,1.8f,true,true,0.05f);
						}else{
							SetMoveTarget(_LockTargetPositioner.transform.position,1.8f,true,true,0.05f);
						}
					}
					break;
				}else{
					dist=Vector3.SqrMagnitude(_LockTargetObject.transform.position-_root._transform.position);
					SetMoveTarget(_LockTargetObject.transform.position,1.8f,true,true,0.05f);
				}
				yield return null;
			}while(timeout>Time.time);
			yield return new WaitForSeconds(0.1f);
		}while(true);
		
    		_root._Anim.MakeTransition("rig|Moving");
	}
	/// <summary>
	/// Same as TakeFoodRollback, and also stops sound effect channel 0, which cTakeFood2 starts
	/// looping.
	/// </summary>
	private void TakeFood2Rollback(){
		if(_LockTargetPositioner!=null){
			_LockTargetPositioner.DelTargetAim();
			_LockTargetPositioner.ReleaseOwner(_root._go);
			if(_CatchObject){
				_LockTargetPositioner.ReleaseObject();
			}
		}
		_root._Sound.StopEffect(0);
		_root._HLC.SetTarget(null,0.0f,0.1f);
	}
	/// <summary>
	/// Waits up to 0.2 s to get within 0.25 m, then loops the smell effect and keeps BreadFly
	/// playing until within 0.5 m of POS_5. It then switches to MoguMogu and opens a 3 s window
	/// where pressing M near the item calls CatchFood. If the window passes, the item is released.
	/// </summary>
	IEnumerator	cTakeFood2(){
		float	timeout=Time.time+0.2f;
		float	dist;
		float	foodDist;
		bool	have;

		do{
			dist=Vector3.SqrMagnitude(_LockTargetObject.transform.position-_root._transform.position);
			yield return null;
		}while(timeout>Time.time && dist>(0.25f*0.25f));

		_root._Sound.PlayEffect(js5SndMap.SeMap.匂い１,0.0f,0.0f,true);

		while(Vector3.SqrMagnitude(GameObject.Find("POS_5").transform.position-_root._transform.position)>0.5f*0.5f){
			if(_root._Anim.GetCurrentStateName()!="rig|BreadFly"){
				_root._Anim.MakeTransition("rig|BreadFly");
			}
			yield return null;
		}

		_root._Sound.StopEffect(0);

		_root._Anim.MakeTransition("rig|MoguMogu");

      	  while(_root._Anim.GetCurrentStateName()!="rig|MoguMogu"){
			yield return null;
      	  }
		
		float	endtime=Time.time+3.0f;

		// The catch radius scales with the x scale: 0.2 m at scale 1, 0.4 m at scale 2. It is kept
		// squared, as (0.2²)·sx·sx.
		dist=((0.2f*0.2f)*_root._transform.localScale.x)*_root._transform.localScale.x;

		have=false;
		do{
			foodDist=Vector3.SqrMagnitude(_LockTargetObject.transform.position-_root._transform.position);
			if(Input.GetKeyDown(KeyCode.M) && foodDist<=dist){
				have=true;
				CatchFood();
				yield break;
			}
			yield return null;
		}while(endtime>Time.time);

		_CatchObject=false;
		_LockTargetPositioner.DelTargetAim();
		_LockTargetPositioner.ReleaseOwner(_root._go);
	}
	/// <summary>
	/// Locks the nearest KONPEITO within 10 m (100 is the squared radius), skipping owned items
	/// when NoReservedOnly is set. io is either null or belongs to the chosen item, so the fallback
	/// lookup is needed only when it is null. A player-held item returns false with the lock fields
	/// already set; a refused aim clears them.
	/// </summary>
	public	bool	CheckKonpeito(bool NoReservedOnly){
		GameObject			go=null;
		js5ItemObject	io=null;
		float				distance=100.0f;
		float				sqrDist;

		for(int c1=0;c1<_Konpeito.Count;c1++){
			if(_Konpeito[c1]==null){
				continue;
			}

			sqrDist = (_Konpeito[c1].transform.position-_root._transform.position).sqrMagnitude;
			if(distance>sqrDist){
				if(NoReservedOnly){
					io=_Konpeito[c1].GetComponent<js5ItemObject>();
					if(io.GetPositioner().CheckOwner()){
						io=null;
						continue;
					}
				}
				distance=sqrDist;
				go=_Konpeito[c1];
			}
		}
		if(go!=null){
			_LockTargetObject=go;
			if(io==null){
				_LockTargetIO=_LockTargetObject.GetComponent<js5ItemObject>();
			}else{
				_LockTargetIO=io;
			}
			_LockTargetPositioner=_LockTargetObject.GetComponent<js5ObjectPositioner>();
			if(_LockTargetPositioner.PlayerKeeping){
				return false;
			}
			if(_LockTargetPositioner.AddTargetAim(_root._transform.position)==false){
				ClearLockTarget();
	  		  	return	false;
			}
			_MyTargetType=MyTargetType.konpeito;

			_root._HLC.SetTarget(_LockTargetObject,0.0f,0.1f);
			_root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH03_テっちぃqu, 0.8f, 0.0f, false);

	  		return	true;
		}
	  return	false;
	}
	/// <summary>
	/// Same selection as CheckKonpeito, over the _Food list, with a different voice and
	/// _MyTargetType.food.
	/// </summary>
	public	bool	CheckFood(bool NoReservedOnly){
		GameObject			go=null;
		js5ItemObject	io=null;
		float				distance=100.0f;
		float				sqrDist;

		for(int c1=0;c1<_Food.Count;c1++){
			if(_Food[c1]==null){
				continue;
			}

			sqrDist = (_Food[c1].transform.position-_root._transform.position).sqrMagnitude;
			if(distance>sqrDist){
				if(NoReservedOnly){
					io=_Food[c1].GetComponent<js5ItemObject>();
					if(io.GetPositioner().CheckOwner()){
						io=null;
						continue;
					}
				}
				distance=sqrDist;
				go=_Food[c1];
			}
		}
		if(go!=null){
			_LockTargetObject=go;
			if(io==null){
				_LockTargetIO=_LockTargetObject.GetComponent<js5ItemObject>();
			}else{
				_LockTargetIO=io;
			}
			_LockTargetPositioner=_LockTargetObject.GetComponent<js5ObjectPositioner>();
			if(_LockTargetPositioner.PlayerKeeping){
				return false;
			}
			if(_LockTargetPositioner.AddTargetAim(_root._transform.position)==false){
				ClearLockTarget();
	  		  	return	false;
			}
			_MyTargetType=MyTargetType.food;

			_root._HLC.SetTarget(_LockTargetObject,0.0f,0.1f);
			_root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA04_て茶亜q, 0.0f, 0.0f, false);

	  		return	true;
		}
	  return	false;
	}

//----------------------------------------------------------------------------------
// クレクレ
//----------------------------------------------------------------------------------
	private	void	KurekureAction(){
		_root.StartCo(cKurekureAction(),KurekureActionRollback);
	}
	/// <summary>
	/// Clears any lock, faces the player and plays Kureklee. It waits first for the state to start
	/// and then for it to end before returning to Moving.
	/// </summary>
	IEnumerator	cKurekureAction(){
		ClearLockTarget();
		while(_root.Look(_root._World.GetPlayerEye(),0.6f));
		_root._HLC.SetTarget(_root._World.GetPlayer(),0.0f,0.1f);
		_root._Anim.MakeTransition("rig|Kureklee");
		do{
			yield return null;
		}while(_root._Anim.GetCurrentStateName()!="rig|Kureklee");
		do{
			yield return null;
		}while(_root._Anim.GetCurrentStateName()=="rig|Kureklee");
		_root._Anim.MakeTransition("rig|Moving");
	}
	private	void	KurekureActionRollback(){
		ClearLockTarget();
		_root._AIC.AgentStop();
		_root._HLC.SetTarget(null,0.2f,0.1f);
		_root._Anim.MakeTransition("rig|Moving");
	}

//----------------------------------------------------------------------------------
// 情報提供
//----------------------------------------------------------------------------------

	public	void	DataListNingen(GameObject go,bool addList){
		// On removal, _Ningen is cleared only if the leaving object is not the current lock
		// target.
		if(addList){
			_Ningen=go;
		}else{
			if(_LockTargetObject!=go){
				_Ningen=null;
			}
		}
	}
	public	void	DataListNingenSensor(GameObject go,bool addList){
		if(addList){
			// Stores the player's eye object rather than the reporting object, so the sensor
			// fields always point at the player.
			_NingenSensor=_root._World.GetPlayerEye();
		}else{
			if(_LockTargetObject!=go){
				_NingenSensor=null;
			}
		}
	}
	public	void	DataListNingenSensorWide(GameObject go,bool addList){
		if(addList){
			_NingenSensorWide=_root._World.GetPlayerEye();
		}else{
			if(_LockTargetObject!=go){
				_NingenSensorWide=null;
			}
		}
	}
	public	void	DataListFood(GameObject go,bool addList){
		// The list versions ignore duplicate adds and removals of objects not in the list, so
		// repeated sensor enter or exit events are harmless.
		int	id=_Food.IndexOf(go);
		if(addList){
			if(id>=0)	return;

			_Food.Add(go);
		}else{
			if(id>=0){
				_Food.RemoveAt(id);
			}
		}
	}
	public	void	DataListKonpeito(GameObject go,bool addList){
		int	id=_Konpeito.IndexOf(go);
		if(addList){
			if(id>=0)	return;

			_Konpeito.Add(go);
		}else{
			if(id>=0){
				_Konpeito.RemoveAt(id);
			}
		}
	}
	public	void	DataListUnko(GameObject go,bool addList){
		int	id=_Unko.IndexOf(go);
		if(addList){
			if(id>=0)	return;
			_Unko.Add(go);
		}else{
			if(id>=0){
				_Unko.RemoveAt(id);
			}
		}
	}
	public	void	DataListOtomodachi(GameObject go,bool addList){
		int	id=_Otomodachi.IndexOf(go);
		if(addList){
			if(id>=0)	return;
			_Otomodachi.Add(go);
		}else{
			if(id>=0){
				_Otomodachi.RemoveAt(id);
			}
		}
	}

	public	void	DataListCollsionOtomodachi(GameObject go,bool addList){
		int	id=_ColOtomodachi.IndexOf(go);
		if(addList){
			if(id>=0)	return;
			_ColOtomodachi.Add(go);
		}else{
			if(id>=0){
				_ColOtomodachi.RemoveAt(id);
			}
		}
	}

	  public	void	DataListToy(GameObject go,bool addList){
		int	id=_Toys.IndexOf(go);
		if(addList){
			if(id>=0)	return;

			_Toys.Add(go);
		}else{
			if(id>=0){
				_Toys.RemoveAt(id);
			}
		}
	}

//----------------------------------------------------------------------------------
//	アピール システム
//----------------------------------------------------------------------------------
	public	bool	IsRunningLoveAppeal(){
		return	_AppealForFood;
	}
	/// <summary>
	/// Only in ROOM and after _NextAppealTime; returns true while an appeal runs. Hunger has
	/// priority: HitPoints at or below 40, or below 20 when danger is veryHigh, starts the hungry
	/// branch and sets _AppealForFood, which forces the danger level to none. Otherwise, at none or
	/// low danger, 2 in 5 calls start a greeting whose type depends on the behaviour type.
	/// </summary>
	public	bool	LoveAppeal(){
		if(_root._World.PlayerArea!="ROOM")	return	false;
		if(_NextAppealTime>=Time.time)	return	false;

		if(_RunningLoveAppeal)	return	true;

		_AppealForFood=false;
		if((DLevel!=js5Think.JSDangerLegel.veryHigh &&  _root._Live.HitPoints<=40.0f ) || (DLevel==js5Think.JSDangerLegel.veryHigh && _root._Live.HitPoints<20.0f) ){
			_RunningLoveAppeal=true;
			_AppealForFood=true;
			_root._AIC.AgentStop();
			if(Random.Range(0,1)==-1){
				_root.StartCo(cxLoveAppeal(js5Think.AppealType.ゴハンください),LoveAppealRollback);
			}else{
				_root.StartCo(cHungryAction(),LoveAppealRollback);
			}
			return	true;
		}
		if(DLevel==js5Think.JSDangerLegel.none || DLevel==js5Think.JSDangerLegel.low){
			// Random.Range(0,5) yields 0..4, so values 0 and 1 give the 40% chance.
			if(Random.Range(0,5)<2){
				js5Think.AppealType	t=js5Think.AppealType.ごあいさつ;
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.暴力)	t=js5Think.AppealType.ちょっと見;
				if(_root._Live.JSBEhav==js5LiveMgr.JSBehavType.糞蟲)	t=js5Think.AppealType.媚び;
				_RunningLoveAppeal=true;
				_root._AIC.AgentStop();
				_root.StartCo(cxLoveAppeal(t),LoveAppealRollback);
				return	true;
			}
		}
		return	false;
	}
	private void LoveAppealRollback(){
		_root._HLC.SetTarget(null,0.0f,0.1f);
		_RunningLoveAppeal=false;
	}

	/// <summary>
	/// Follows the player until it has stayed within 1.4 m for 3 seconds; any step outside resets
	/// the timer. It then turns, sets a face for the appeal type and waits for the animation
	/// marker. The type's animation is played through once, and the next appeal is blocked for 3
	/// seconds.
	/// </summary>
	IEnumerator	cxLoveAppeal(js5Think.AppealType type){
		Transform	trans=null;
		float		timer=Time.time+3.0f;

		while(Look(_root._World.GetPlayerEye(),1.5f));

		if(type==js5Think.AppealType.ゴハンください){
			_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
			yield return new WaitForSeconds(1.0f);
		}

		//追尾はる
		do{
			if(CheckDanger())	yield break;
			if(_root._World.GetPlayer()==null)	yield break;

			_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);
			if((Vector3.SqrMagnitude(_root._transform.position-_root._World.GetPlayer().transform.position))<(1.4f*1.4f)){
				if(timer<Time.time){
					break;
				}
				yield return null;
			}else{
				SetMoveTarget(_root._World.GetPlayer().transform.position,1.15f,true,true,0.1f);
				timer=Time.time+3.0f;
			}
			// With the tank above 50 and no Unko in the world, danger is checked again mid-follow.
			if(_root._Live.UnkoTankValue>50.0f && _root._World.Unko==null){
				CalcDangerLevel();
				if(CheckDanger())	yield break;
			}
			yield return null;
		}while(true);

		_root._HLC.SetTarget(null,0.0f,0.1f);

		//ちょっとその場に正面うむく
		while(Look(_root._World.GetPlayerEye(),1.5f));

		do{
			if(CheckDanger())	yield break;
			//ペキペキに近づいた時の顔
			switch(type){
			  case	js5Think.AppealType.ゴハンください:
				_root._Face.SetFaceType(js5Face.JsFacePreset.哀願);
				break;
			  case	js5Think.AppealType.ちょっと見:
				_root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
				break;
			  case	js5Think.AppealType.媚び:
				_root._Face.SetFaceType(js5Face.JsFacePreset.媚);
				break;
			  case	js5Think.AppealType.ごあいさつ:
         			_root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
				break;
			}

			//ペキペキの方向へ回転
			_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
			if(_root._World.GetPlayer()==null)	yield break;
			while(_root._SoptTurn.IsTurnEnd()==false)	yield return null;

			if(type!=js5Think.AppealType.ゴハンください){
				yield return new WaitForSeconds(0.1f);		//間コンマ
			}
			_root._Anim.Marker(0);
			// Polls each frame until the animation marker has a transform; the marker may be used
			// as a look-at target below.
			while((trans=_root._Anim.GetCurrentMarker(0).transform)==null){
				yield return null;
			}

			switch(type){
			  case	js5Think.AppealType.ゴハンください:
				_root._SoptTurn.SetTurn(_root._transform.position,_root._World.GetPlayer().transform.position);
				_root._Anim.MakeTransition("rig|Kureklee");
				break;
			  case	js5Think.AppealType.ちょっと見:
				_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
				_root._Anim.MakeTransition("rig|UshiroArumi");
				break;
			  case	js5Think.AppealType.媚び:
				_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,trans.gameObject);
				_root._Anim.MakeTransition("Techu001b");
				break;
			  case	js5Think.AppealType.ごあいさつ:
				_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,trans.gameObject);
				_root._Anim.MakeTransition("rig|UshiroArumi");
				break;
			}
			while(_root._SoptTurn.IsTurnEnd()==false)	yield return null;

			// Clearing _MoveTarget stops any pending follow move while the animation plays.
			_root._MoveTarget=null;

			switch(type){
			  case	js5Think.AppealType.ゴハンください:
				while(_root._Anim.GetCurrentStateName()!="rig|Kureklee"){
					yield return null;
	      			}
				while(_root._Anim.GetCurrentStateName()=="rig|Kureklee"){
					yield return null;
	      			}
				break;
			  case	js5Think.AppealType.ちょっと見:
				while(_root._Anim.GetCurrentStateName()!="rig|UshiroArumi"){
					yield return null;
	      			}
				while(_root._Anim.GetCurrentStateName()=="rig|UshiroArumi"){
					yield return null;
	      			}
				break;
			  case	js5Think.AppealType.媚び:
				while(_root._Anim.GetCurrentStateName()!="rig|Techu001b"){
					yield return null;
	      			}
				while(_root._Anim.GetCurrentStateName()=="rig|Techu001b"){
					yield return null;
	      			}
				break;
			  case	js5Think.AppealType.ごあいさつ:
				while(_root._Anim.GetCurrentStateName()!="rig|UshiroArumi"){
					yield return null;
	      			}
				while(_root._Anim.GetCurrentStateName()=="rig|UshiroArumi"){
					yield return null;
	      			}
				break;
			}
			// The do-while body runs exactly once; the loop only lets the CheckDanger exit share
			// the same structure.
			break;
		}while(true);
		
		_root._Anim.MakeTransition("rig|Moving");
		_root._HLC.SetTarget(null,0.0f,0.1f);

		_NextAppealTime=Time.time+3;

		_RunningLoveAppeal=false;
	}

	private	bool	CheckOaiso(){
		return	true;
	}	

//----------------------------------------------------------------------------------
//	就寝
//----------------------------------------------------------------------------------
	public	void	SleepAction(){
		_root.StartCo(cSleepAction(),SleepActionRollback);
	}
	/// <summary>
	/// Restores the collider radius and animation speed and clears _NeikiTes. The state is set back
	/// to awake only if the farewell has not begun.
	/// </summary>
	private void SleepActionRollback(){
		_CapColl.radius=0.13f;
		_root._Anim.ResetSpeed();
		_root._Events._NeikiTes=false;
		if(!_StartSayonaraAction){
			_root._Emotion.EarAngle(0);
			_root._Live.LiveStatValue=js5LiveMgr.LiveStat.awake;
		}
	}

	/// <summary>
	/// Stops the agent, waits until off the balcony, shrinks the collider and starts the sleep
	/// animations. Each frame the character wakes on pick-up, a call, food, the player within 2.5
	/// m, a visibility check, or a GO_TO_THE_ROOM mission. While the sleep animation plays it
	/// wanders to a random point in a nearby field and stays until CheckFluffyField fires, then
	/// repeats.
	/// </summary>
	IEnumerator	cSleepAction(){
		List<js5World.GameField>	fields=new List<js5World.GameField>();
		int	FieldCount=0;

		_root._AIC.AgentStop();
		if(_root._AIC.agent!=null){
			if(_root._AIC.agent.enabled==false){
				//ここ呼ばれる機会がない・・・・
				Vector3	pos = _root._transform.position;
				pos.z-=-0.1665f;
				pos.y=0;
				_root._transform.position=pos;
				NavMeshHit	hit;
				_root._AIC.agent.enabled=true;
				int	cnt=0;
				do{
					// SamplePosition looks within 1 m of the current position; a hit warps the
					// agent onto the navmesh. The loop gives up after five tries.
					if(NavMesh.SamplePosition(_root._transform.position, out hit, 1.0f, NavMesh.AllAreas)){
						_root._AIC.agent.Warp(hit.position);
						break;
					}
					cnt++;
					//どこにもいけません・・
					if(cnt>4)	break;
				}while(true);
			}
		}

  		_root._dispSelf.SetActive(true);
		while(IsBalconyArea()){
			yield return null;
		}

		Vector3	pos2=_root._transform.position;
		pos2.z-=-0.1665f;
		_root._transform.position=pos2;
		//ここ・・・起きたところがベランダだと・・・ここからスタートしてくれないと一回ベランダにいってく

		_CapColl.radius=0.003f;
		_root._Anim.MakeTransition("rig|Syagamikomi");
		_root._Anim.SetSpeed(0.09f);

		_root._Anim.MakeTransition("rig|NemuruNormal");
		_root._Emotion.EarAngle(0.1f);

		while(true){
			if(CheckDanger())	yield break;
			_root._Live.Tired-=15.0f*Time.deltaTime;

			if(Mode==js5Think.ThinkMode.pick_up){
				_root._MoveTarget=null;
				// Waits while either the character or the player is off the navmesh, then walks
				// toward the player until IsDiscovery reports true.
				while(Vector3NavmeshCheck(_root._transform.position, _root._World.GetPlayer().transform.position)){
					yield return null;
				}
				while(_root._AIC.IsDiscovery()==false){
					ThinkMoveToPlayer(1.3f);
					yield return null;
				}
				break;
			}

			if(CheckCallMe()){
				while(Look(_root._World.GetPlayerEye(),1.5f));
				while(_Calling){
					ThinkMoveToPlayer(0.8f);
					yield return null;
				}

				do{
					_root._MoveTarget=null;
					while(Vector3NavmeshCheck(_root._transform.position, _root._World.GetPlayer().transform.position)){
						yield return null;
					}
					while(_root._AIC.IsDiscovery()==false){
						ThinkMoveToPlayer(1.3f);
						if(CheckDanger())	yield break;
						yield return null;
					}
					_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
					while(_root._SoptTurn.IsTurnEnd()==false){
						if(CheckDanger())	yield break;
						yield return null;
					}
					_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f,0.1f);

					_root._Anim.MakeTransition("rig|Moving");
					_root._Sound.PlayVoiceMust(js5SndMap.VoiceMap.C02_茶q);
					_root._Face.SetFaceType(js5Face.JsFacePreset.ミャン);
					yield return null;
					break;
				}while(true);
		  	  break;
			}

			if(CheckFood(false) && _Food.Count>0){
				_root._Anim.MakeTransition("rig|Moving");
				_root._Sound.PlayVoiceMust(js5SndMap.VoiceMap.C02_茶q);
				break;
			}

			//ペキペキのペットを同じ部屋にいたら起きる
			if(Vector3.SqrMagnitude(_root._World.GetPlayer().transform.position-_root._transform.position)<=6.25f){
				_root._Anim.MakeTransition("rig|Moving");
				_root._Sound.PlayVoiceMust(js5SndMap.VoiceMap.C02_茶q);
				while(Look(_root._World.GetPlayerEye(),1.5f));
				break;
			}

			//同じ部屋にご馳走を持ってくる奴がいたら起きて見に行く・・MISSIONEND
			bool	woke=false;
			for(int c1=0;c1<fields.Count;c1++){
				if(fields[c1].CheckVisible0Cnt(_root._World.GetPlayer().transform.position,0.2f)<0.0f){
					_root._Anim.MakeTransition("rig|Moving");
					_root._Sound.PlayVoiceMust(js5SndMap.VoiceMap.C02_茶q);
					woke=true;
					break;
				}
			}
			if(woke)	break;

			//おこされた！
			if(TextMgr.MissionName.IndexOf("GO_TO_THE_ROOM")!=-1){
				// The token is removed, so this wake-up happens once per mission name.
				TextMgr.MissionName=TextMgr.MissionName.Replace("GO_TO_THE_ROOM","");
				//おこされました
				_root._Emotion.FukidashiOn(js5Emotion.FukidashiType.怒り);
				while(Look(_root._World.GetPlayerEye(),1.5f));
				_root._Anim.MakeTransition("rig|Moving");
				_root._Sound.PlayVoiceMust(js5SndMap.VoiceMap.C02_茶q);
				break;
			}

			if(_root._Anim.GetCurrentStateName().IndexOf("rig|NemuruNormal")!=-1 || _root._Anim.GetCurrentStateName().IndexOf("rig|Syagamikomi")!=-1){
				float		fieldDist;
				float		sqrDist;
				Vector3	v;
				_root._Live.LiveStatValue=js5LiveMgr.LiveStat.sleep;
				_root._Events._NeikiTes=true;
				do{
					// Candidate fields are those within 6 m (CheckDistance returns 0); if none
					// qualify, every field is used. FieldCount records that a list was built, so a
					// failed pick clears it and rebuilds it on the next pass.
					if(fields.Count==0){
						for(int c1=0;c1<_root._World.FieldEntiry.Length;c1++){
							if(_root._World.FieldEntiry[c1].CheckDistance(_root._transform.position,6.0f)==0.0f){
								fields.Add(_root._World.FieldEntiry[c1]);
							}
						}
						if(fields.Count==0){
							for(int c1=0;c1<_root._World.FieldEntiry.Length;c1++){
								fields.Add(_root._World.FieldEntiry[c1]);
							}
						}
						FieldCount=fields.Count;
					}
					int	fi=Random.Range(0,fields.Count);

					switch(fields[fi].findType){
					  case	js5World.FindType.yBase:
						Vector2	ab=new Vector2(Mathf.Abs(fields[fi].vectors.min.x-fields[fi].vectors.max.x)*0.5f,
						Mathf.Abs(fields[fi].vectors.min.z-fields[fi].vectors.max.z)*0.5f);
						Vector2	cd=new Vector2(Mathf.Abs(ab.x-Mathf.Abs(fields[fi].vectors.min.x)),
						Mathf.Abs(ab.y-Mathf.Abs(fields[fi].vectors.min.z)));
						for(int c8=0;c8<16;c8++){
							// The int Random.Range excludes its maximum, so the offsets are whole
							// metres from 0 to (int)cd minus one.
							v=new Vector3(fields[fi].vectors.min.x+Random.Range(0,(int)cd.x),_root._transform.position.y,fields[fi].vectors.min.z+Random.Range(0,(int)cd.y));
							fieldDist=fields[fi].CheckDistance(v,0.2f);
							if(fieldDist<0.0f && fields[fi].FindID(v)>=0){
								Vector3	ip=fields[fi].GetIndexPoint(fields[fi].FindID(v));
								// A point off the field's floor height is replaced by one on the
								// field's minimum-z edge at a random x.
								if(IsOneWayStair(new Vector3(v.x,_root._transform.position.y,v.z))){
									v=new Vector3((Mathf.Lerp(fields[fi].vectors.min.x,fields[fi].vectors.max.x,Random.Range(0,100)*0.01f)),_root._transform.position.y,fields[fi].vectors.min.z);
								}

								while(SetMoveTarget(v,2.5f,true)==false){
									// The walk is abandoned once the character drops below y =
									// -0.2 or the player comes within 4 m.
									if(_root._transform.position.y<-0.2f || PlayerDistance()<4.0f)
										break;

									if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.sleep)	yield break;
									yield return null;
						        }
								if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.sleep)	yield break;
								break;
							}
						}
						if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.sleep)	yield break;
						break;
					}
					
					// The general pick retries while the point is on a one-way stair, if either
					// the point or the character's own position is on one.
					v=_root._World.GetRandomPoint(fields[fi].name);
					fieldDist=fields[fi].CheckDistance(v,0.2f);
					if(fieldDist<0.0f){
					  int	fidx=fields[fi].FindID(v);
					  if(fidx>=0){
						Vector3	ip=fields[fi].GetIndexPoint(fidx);
						if(IsOneWayStair(v) || IsOneWayStair(_root._transform.position)){
							do{
								v=_root._World.GetRandomPoint(fields[fi].name);
							}while(IsOneWayStair(v));
						}
						break;
					  }
					}
					if(FieldCount>0){
						FieldCount=0;
						fields.Clear();
					}
				}while(true);

				do{
					if(CheckDanger())	yield break;
					sqrDist=Vector3.SqrMagnitude(_root._transform.position-v);
					// Agent speed falls with remaining distance: 1.5 beyond 2.5 m, 1.25 beyond 2
					// m, 1.1 beyond 0.5 m, and within 0.5 m 0.98 for a short final wait.
					if(sqrDist>(2.5f*2.5f))	_root._AIC.AgentSpeed=1.5f;
					else	if(sqrDist>(2f*2f))	_root._AIC.AgentSpeed=1.25f;
					else	if(sqrDist>(0.5f*0.5f))	_root._AIC.AgentSpeed=1.1f;
					else{
						_root._AIC.AgentSpeed=0.98f;
						yield return new WaitForSeconds(0.04f);
						break;
					}
					_root._AIC.SGoalMove(v,0.01f,false,true);
					yield return null;
				}while(true);

				_root._HLC.SetTarget(null,0.0f,0.1f);
				
				//起きてる
				while(CheckFluffyField(0.89f)==false){
					if(_root._Live.LiveStatValue!=js5LiveMgr.LiveStat.sleep)
						break;
					_root._Live.Tired-=15.0f*Time.deltaTime;

					yield return null;
				}
			}
			yield return null;
		}
		//なんだこれ・・・
		CatchFoodAtAwake=true;
		_root._Live.EarEffect=true;
		_root._Live.LiveStatValue=js5LiveMgr.LiveStat.awake;
	}
	
	
//----------------------------------------------------------------------------------
// 2013/02/20 ペキペキのおもちゃメインAI
//----------------------------------------------------------------------------------

	public	bool	TakeToyAction(bool NoReservedOnly){
		// Locks a toy through CheckToy, clears the keep and play-mode flags and starts ToyCatching
		// with TakeToyRollback as its undo.
		if(CheckToy(NoReservedOnly)==false){
	  		return	false;
		}
		_KeepToy=false;
		_PlayToyMode=js5Think.PlayToyMode.none;
		
		_root.StartCo(ToyCatching(),TakeToyRollback);
		return	true;
	}
	/// <summary>
	/// Also clears the toy catch flag and release type before releasing the positioner like the
	/// food rollbacks.
	/// </summary>
	private void TakeToyRollback(){
		_CatchToy=false;
		_ReleaseType=js5Think.ToyReleaseType.none;
		if(_LockTargetPositioner!=null){
			_LockTargetPositioner.DelTargetAim();
			_LockTargetPositioner.ReleaseOwner(_root._go);
			if(_CatchObject){
				_LockTargetPositioner.ReleaseObject();
			}
		}
		_root._HLC.SetTarget(null,0.0f,0.1f);
	}
	/// <summary>
	/// The approach phase matches cTakeFood. The sniff loop then waits 0.2–1.0 s, walks up to the
	/// toy, points the head at it and checks every 0.2 s for up to 4 s after the 2.5 s timeout set.
	/// The toy is either released, deleted or updated, and the coroutine ends.
	/// </summary>
	IEnumerator	cTakeToy(bool NoReservedOnly){
		int		p=0;
		float	timeout;

		do{
			if(CheckDanger())	yield break;

			if(_LockTargetObject==null){
				break;
			}
			if(_LockTargetPositioner.AddTargetAim(_root._transform.position)==false){
				break;
			}
			while(SetMoveTarget(_LockTargetObject.transform.position,1.8f,true,true,0.05f)==false){
				if(CheckDanger()){
					yield break;
				}
				yield return null;
			}
			timeout=Time.time+2.0f;
			do{
				if(CheckDanger())	yield break;
				
				float	dist=Vector3.SqrMagnitude(_LockTargetObject.transform.position-_root._transform.position);
				if(dist<(0.1f*0.1f)){
					if(_LockTargetPositioner.goCatch!=null){
						SetMoveTarget(_LockTargetPositioner.goCatch.transform.position,1.8f,true,true,0.05f);
					}else{
						if(_LockTargetPositioner.goMouth!=null){
							SetMoveTarget(_LockTargetPositioner.goMouth.transform.position,1.8f,true,true,0.05f);
						}else{
							SetMoveTarget(_LockTargetPositioner.transform.position,1.8f,true,true,0.05f);
						}
					}
					break;
				}else{
					dist=Vector3.SqrMagnitude(_LockTargetObject.transform.position-_root._transform.position);
					SetMoveTarget(_LockTargetObject.transform.position,1.8f,true,true,0.05f);
				}
				yield return null;
			}while(timeout>Time.time);
			yield return new WaitForSeconds(0.1f);
		}while(true);
		
		//その目の前でくんくん
		do{
			if(CheckDanger())	yield break;

			yield return new WaitForSeconds(0.2f+Mathf.Lerp(0,0.8f,_root._Live.PersonalityValue));
			// A 15% nudge 0.1 m past the toy is tried only when p is 0, and p flips every pass, so
			// at most every other pass.
			if(Random.Range(0.0f,1.0f)<0.15f && p==0){
				SetMoveTarget(_LockTargetObject.transform.position+_root._transform.rotation*(Vector3.forward*0.1f),0.9f);
			}
			timeout=Time.time+2.5f;
      		  	while(SetMoveTarget(_LockTargetObject.transform.position,0.9f,true,true)==false){
				if(CheckDanger()){
					yield break;
				}
				yield return null;
			}

			_root._HLC.SetTarget(_LockTargetObject,0.4f,0.1f);
			yield return new WaitForSeconds(0);

			do{
			    	yield return new WaitForSeconds(0.2f);

				if(_LockTargetPositioner==null){
					yield break;
				}

				if(_LockTargetObject==null){
					yield break;
				}

				bool	diff=false;
				// diff is true for NoClean positioners and when the head sensor reports a positive
				// forward aim. With a head target and an _AIM child, the character releases the
				// toy after a second and stops.
				if(_LockTargetPositioner.NoClean){
					diff=true;
				}else{
					diff = _root._Sensor.CheckQubiFowardAim(_LockTargetObject)>0.0f;
				}

				if(diff==true){
					if(_root._HLC.Target!=null){
						for(int c1=0;c1<_LockTargetObject.transform.childCount;c1++){
							if(_LockTargetObject.transform.GetChild(c1).name.EndsWith("_AIM")){
								_LockTargetPositioner.DelTargetAim();
								_LockTargetPositioner.ReleaseOwner(_root._go);
								yield return null;
								yield return new WaitForSeconds(1.0f);
								_root._HLC.SetTarget(null,0.0f,0.1f);
								yield break;
							}
						}
					}
					if(_LockTargetPositioner.NoClean){
						diff=false;
					}
				}
				if(diff){
					_root._HLC.SetTarget(_LockTargetObject,0.4f,0.1f);
				}else{
					if(_LockTargetObject.CompareTag("KONPEITO") || _LockTargetObject.CompareTag("UNKO")){
						// Konpeito or unko inside the scaled capsule radius counts as stepped on
						// and is deleted; otherwise its positioner info is updated and the
						// coroutine ends.
						if(TouchObjectCheck()==TouchType.miss){
							_root._HLC.SetTarget(_LockTargetObject,0.4f,0.1f);
							try{
								_LockTargetPositioner.DeleteObject(true);
							}catch{
							}
							yield break;
						}
						_LockTargetPositioner.UpdateInfo();
					}else{
						if(_root._Sensor.CheckQubiForwardYet(_LockTargetObject,0.016f)==false){
							for(int c1=0;c1<_LockTargetObject.transform.childCount;c1++){
								if(_LockTargetObject.transform.GetChild(c1).name.EndsWith("_AIM")){
									_LockTargetObject.transform.GetChild(c1).gameObject.SetActive(false);
								}
							}
							_LockTargetPositioner.DelTargetAim();
							_LockTargetPositioner.ReleaseOwner(_root._go);
							// The int Random.Range yields 2..5, so the pause lasts 2–5 whole
							// seconds.
							timeout=Time.time+Random.Range(2,6);
							while(timeout>Time.time){
								yield return null;
							}
						}
						if(_LockTargetPositioner!=null){		//時間が経つと消えるので入れてみた
							for(int c1=0;c1<_LockTargetObject.transform.childCount;c1++){
								if(_LockTargetObject.transform.GetChild(c1).name.EndsWith("_AIM")){
									_LockTargetObject.transform.GetChild(c1).gameObject.SetActive(false);
		      						  	_LockTargetPositioner.DelTargetAim();
		      						  	_LockTargetPositioner.ReleaseOwner(_root._go);
								}
							}
						}

						//キープしてない
						if(_LockTargetPositioner==null || _KeepToy==false){
							if(_CatchObject && _LockTargetPositioner!=null){
								_LockTargetPositioner.DeleteObject(true);
							}
						}else{
							try{
								_LockTargetPositioner.DelTargetAim();
								_LockTargetPositioner.ReleaseOwner(_root._go);
							}catch{
							}
						}
					}
					yield break;
				}
				yield return null;
			}while((timeout + 1.5f)>Time.time);
			yield return new WaitForSeconds(0.5f+Mathf.Lerp(0,2.0f,_root._Live.PersonalityValue));			_root._HLC.SetTarget(null,0.0f,0.1f);
			p=(p==0)?1:0;
		}while(true);
	}

//----------------------------------------------------------------------------------
// 補助
//----------------------------------------------------------------------------------
	private	bool	Look(GameObject target,float time){
		return	_root.Look(target,time);
	}
	//	0〜wの揺らぎ
	private	float	RandomUpTo(float w){
		return	Random.Range(0.0f,w);
	}
	//	-w〜wの揺らぎ
	private	float	RandomPlusMinus(float w){
		return	Random.Range(-w,w);
	}
	private	bool	IsBalconyArea(){
		return	_root._Live.GetMyField().name=="BAL_BASE";
	}
	//	どちらかがナビメッシュに乗っていない間はtrue
	private	bool	Vector3NavmeshCheck(Vector3 from,Vector3 to){
		NavMeshHit	hit;
		// Each end is sampled within 1 m of navmesh; true if either sample fails.
		return	!NavMesh.SamplePosition(from,out hit,1.0f,NavMesh.AllAreas) || !NavMesh.SamplePosition(to,out hit,1.0f,NavMesh.AllAreas);
	}
	private	void	ThinkMoveToPlayer(float speed){
		SetMoveTarget(_root._World.GetPlayer().transform.position,speed);
	}
	//	その場所の部屋の床から段差以上ずれている(のぼれない階段の途中)ならtrue
	private	bool	IsOneWayStair(Vector3 pos){
		// The tolerance is 0.1 m against the height of the field that contains the point.
		return	Mathf.Abs(pos.y-_root._World.GetField(pos).height)>0.1f;
	}
	//	ふわふわ(眠りが浅くなった)ならtrue：眠りは1秒あたり(1-h)の割合で浅くなる
	private	bool	CheckFluffyField(float h){
		return	Random.value<(1.0f-h)*Time.deltaTime;
	}
	private	float	PlayerDistance(){
		return	Vector3.Distance(_root._transform.position,_root._World.GetPlayer().transform.position);
	}
	private	float	Happy{ get{ return _root._Live.Happy; } }

	public	enum	TouchType{ hit, miss }
	//	ターゲットが足元に入った(踏んでしまった)らmiss
	private	TouchType	TouchObjectCheck(){
		// The y component is dropped, so only horizontal distance is compared: with radius 0.13
		// and scale 1, anything within 0.13 m counts as a miss.
		Vector3	d=_LockTargetObject.transform.position-_root._transform.position;
		float	r=_CapColl.radius*_root._transform.localScale.x;
		d.y=0.0f;
		return	(d.sqrMagnitude<r*r)?TouchType.miss:TouchType.hit;
	}
}
