/*
 * Coroutines for one creature's scripted behaviours: answering a call by walking up to the player,
 * fleeing danger, going to a target object, eating it, and a two-part farewell sequence. They
 * share state through fields of this partial class, such as _Calling, _DangerMode,
 * _LockTargetObject, _ReservedFood, _WallHitCnt and _SayonaraStep, and through the components
 * reached via _root. Coroutines that finish normally call _root.EndOfCo, while GetTarget and
 * EatCafe call _root.AbotOfCo when their target disappears or becomes unreachable. SayonaraCo
 * advances _SayonaraStep step by step, and SayonaraEndCo reads that step to decide which closing
 * actions are still needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class js5Think : MonoBehaviour
{
	IEnumerator Calling ()
	{
		// A call made while _Calling is already true finishes at once without calling EndOfCo.
		if ( ( _Calling == false ) ) {
			_Calling = true;
			_root._HLC.SetTarget ( _root._World.GetPlayerEye () , 0.0f , 0.1f );
			// The call lasts longer for higher personality values. For example, PersonalityValue
			// 0.5 gives 1.0 s, and the 野生 type adds another 0.8 to 1.2 s on top.
			float callingTime = Mathf.Lerp ( 0.8f , 1.2f , _root._Live.PersonalityValue );
			if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.野生 ) {
				callingTime += UnityEngine.Random.Range ( 0.8f , 1.2f );
			}
			if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
				callingTime += UnityEngine.Random.Range ( 1.6f , 2.5f );
			}
			_root._Sound.PlayVoiceRandom ( new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TCA03_て茶q , js5SndMap.VoiceMap.TCH05_手ちっ , js5SndMap.VoiceMap.TCU01_テチュq_短 , js5SndMap.VoiceMap.TE03_テq } , null , 0.0f , false );
			// Stances up to 3 switch to "Moving", and higher stances switch to "Osuwari".
			if ( _root._Anim.GetCurrentStance () <= 3 ) {
				_root._Anim.MakeTransition ( "Moving" , 0 , null );
			} else {
				_root._Anim.MakeTransition ( "Osuwari" , 0 , null );
			}
			yield return new WaitForSeconds ( callingTime );
			if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 ) {
				if ( _root._Live.Happy < 0.0f ) {
					_root._Face.SetFaceType ( js5Face.JsFacePreset.普通 );
				} else {
					if ( _root._Live.Happy < 50.0f ) {
						_root._Face.SetFaceType ( js5Face.JsFacePreset.普通明るい );
					} else {
						_root._Face.SetFaceType ( js5Face.JsFacePreset.笑顔小 );
					}
				}
			}
			if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.野生 ) {
				_root._Face.SetFaceType ( js5Face.JsFacePreset.普通暗い );
			}
			if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
				_root._Face.SetFaceType ( js5Face.JsFacePreset.テチチ );
			}
			// Personality gives a speed of 1.5 to 2.0. The 野生 and 糞蟲 types replace this with a
			// random, slower speed rather than adding to it.
			float walkSpeed = Mathf.Lerp ( 1.50f , 2.0f , _root._Live.PersonalityValue );
			if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.野生 ) {
				walkSpeed = UnityEngine.Random.Range ( 0.8f , 1.0f );
			}
			if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
				walkSpeed = UnityEngine.Random.Range ( 0.5f , 1.2f );
			}
			var arrived = false;
			// Movement is only planned while CheckNingen reports the player in the front zone. A
			// 10 s give-up leaves arrived false, so this loop waits for the front zone again and
			// re-plans.
			while ( !arrived ) {
				yield return null;
				js5Think.NingensensorZone npz = CheckNingen ();
				if ( npz != js5Think.NingensensorZone.front ) {
					continue;
				}
				Vector3 playerpos = _root._World.GetPlayer ( null ).transform.position;
				// The target is one unit ahead of the player along the player's forward axis.
				playerpos += _root._World.GetPlayer ( null ).transform.forward;
				// A refused move target is retried every 0.1 s.
				while ( !SetMoveTarget ( playerpos , walkSpeed , false , true , 0.1f ) ) {
					yield return new WaitForSeconds ( 0.1f );
				}
				yield return null;
				yield return null;
				// Arrival ends the wait, and so does the 10 s timeout.
				float giveUpTime = Time.time + 10.0f;
				while ( true ) {
					if ( _root._AIC.IsArrived () ) {
						arrived = true;
						break;
					}
					if ( giveUpTime < Time.time ) {
						break;
					}
					// Any non-null entry of _ColOtomodachi within 60 degrees ahead stops the agent
					// early and counts as arrival.
					if ( _ColOtomodachi.Count > 0 ) {
						for ( int i = 0 ; i < _ColOtomodachi.Count ; i++ ) {
							if ( _ColOtomodachi [ i ] == null ) {
								continue;
							}
							if ( !IsInfront ( _root._transform , _ColOtomodachi [ i ].transform.position , 60.0f ) ) {
								continue;
							}
							_root._AIC.AgentStop ();
							arrived = true;
							break;
						}
						if ( arrived ) {
							break;
						}
					}
					yield return null;
				}
			}
			// The creature first turns to face the player's eye and waits until the turn
			// completes.
			_root._SoptTurn.SetTurnLookAt ( _root._World.GetPlayerEye ().transform , null );
			do {
				yield return null;
			} while ( !_root._SoptTurn.IsTurnEnd () );
			_root._HLC.SetTarget ( _root._World.GetPlayerEye () , 0.0f , 0.1f );
			yield return new WaitForSeconds ( _root._Live.PersonalityValue );
			// _Calling stays true while _World.CallJS is at or past the current time, so a renewed
			// call does not restart this sequence.
			while ( ( _root._World.CallJS >= Time.time ) ) {
				yield return null;
			}
			_Calling = false;
			_root.EndOfCo ();
		}
		yield break;
	}

	/// <summary>
	/// Loops while _DangerMode is set and ends once CheckDanger reports no danger.
	/// </summary>
	IEnumerator EscapingDanger ()
	{
		while ( _DangerMode ) {
			if ( CheckDanger () == false ) {
				_DangerMode = false;
				_root.EndOfCo ();
				break;
			}
			// This path picks a recovery animation from the state the creature was in, with
			// "rig|NakiSuwari" as the default. It never returns to the outer loop, and it exits
			// only once the danger clears.
			if ( _BeforeRagdoll ) {
				string beforeState = _root._Anim.GetCurrentStateName ();
				string[] state = new string[] { "rig|NakiSuwari" };
				if ( beforeState == "rig|DownFace" ) {
					state [ 0 ] = "rig|KamePP";
				} else if ( beforeState == "rig|DownBack" ) {
					state [ 0 ] = "rig|AomukeKamePP";
				}
				var timeout = Time.time + 2.0f;
				_root._Anim.MakeTransition ( state , new int[] { 0 } , null );
				do {
					yield return null;
				} while ( ( _root._Anim.GetCurrentStateName () == state [ 0 ] && _root._Anim.GetCurrentStateTime () > 1.0f ) == false );
				// Every 3 to 6 s the creature looks at the player for 1 s, then rechecks the
				// danger.
				while ( true ) {
					yield return new WaitForSeconds ( 3.0f + UnityEngine.Random.Range ( 0.0f , 3.0f ) );
					_root._HLC.SetTarget ( _root._World.GetPlayerEye () , 0.0f , 0.1f );
					yield return new WaitForSeconds ( 1.0f );
					_root._HLC.SetTarget ( null , 0.0f , 0.1f );
					if ( CheckDanger () == false ) {
						_DangerMode = false;
						_root.EndOfCo ();
						yield break;
					}
				}
			} else {
				_root._HLC.SetTarget ( _root._World.GetPlayerEye () , 0.0f , 0.1f );
				_root._AIC.AgentStop ();
				// DLevel middle, high and veryHigh give flee distances of 2, 4 and 6. Any other
				// level leaves 0.
				float keepdist = 0.0f;
				switch ( DLevel ) {
				case js5Think.JSDangerLegel.middle:
					keepdist = 2.0f;
					break;
				case js5Think.JSDangerLegel.high:
					keepdist = 4.0f;
					break;
				case js5Think.JSDangerLegel.veryHigh:
					keepdist = 6.0f;
					break;
				}
				var angl = Quaternion.AngleAxis ( UnityEngine.Random.Range ( -30.0f , 30.0f ) , Vector3.up );
				// The flee point lies in the player's facing direction, turned by up to 30 degrees
				// either way and measured from the creature. For example, keepdist 4, a player
				// facing +z and an angle of 0 give a point 4 units further along +z.
				Vector3 escapePos = angl * _root._World.GetPlayer ( null ).transform.forward * keepdist + _root._transform.position;
				// Against a wall, the creature backs straight away from its own facing instead.
				if ( _root._Sensor.Wall ) {
					escapePos = _root._transform.forward * -keepdist + _root._transform.position;
				}
				var turnSpeed = 4;
				if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 ) {
					turnSpeed = 10;
				}
				// After more than four wall hits, each less than 1 s apart, fleeing pauses. The
				// creature turns to the player, plays an animation, waits 3 s, then resets the
				// counter and starts the loop again.
				if ( _WallHitCnt > 4 ) {
					_root._SoptTurn.SetTurnLookAt ( _root._World.GetPlayer ( null ).transform , _root._World.GetPlayerEye () );
					do {
						yield return null;
					} while ( _root._SoptTurn.IsTurnEnd () == false );
					var anim = "rig|Techu001";
					if ( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.野生 ) {
						anim = "rig|NakiStand";
					}
					_root._Anim.MakeTransition ( anim , 0 , null );
					do {
						yield return null;
					} while ( ( _root._Anim.GetCurrentStateName () == anim && _root._Anim.GetCurrentStateTime () > 1.0f ) == false );
					// The 野生 type skips the voice, look and face change.
					if ( _root._Live.JSBEhav != js5LiveMgr.JSBehavType.野生 ) {
						_root._HLC.SetTarget ( _root._World.GetPlayerEye () , 0.0f , 0.1f );
						_root._Sound.PlayVoice ( js5SndMap.VoiceMap.TCA04_て茶亜q , 0.2f , 0.0f , false );
						_root._Face.SetFaceType ( js5Face.JsFacePreset.テチチ );
					}
					yield return new WaitForSeconds ( 3.0f );
					_root._HLC.SetTarget ( null , 0.0f , 0.1f );
					_root._Face.SetFaceType ( js5Face.JsFacePreset.オドロキ );
					_WallHitCnt = 0;
					continue;
				}
				var field = _root._World.GetField ( _root._transform.position );
				// Height is flattened to 0 before FixOutOfArea keeps the point inside the
				// creature's current field.
				escapePos = _root._World.FixOutOfArea ( field.name , new Vector3 ( escapePos.x , 0.0f , escapePos.z ) );
				do {
					yield return null;
				} while ( SetMoveTarget ( escapePos , 1.0f , true , true , 0.1f ) == false );
				// The scream plays only on the first flight leg, because _DangerScream is never
				// cleared here.
				if ( !_DangerScream ) {
					_root._Sound.PlayVoice ( js5SndMap.VoiceMap.HY08_チャーーーq , 0.5f , 0.0f , false );
					_DangerScream = true;
				}
				yield return null;
				yield return null;
				while ( true ) {
					// A wall hit within 1 s of the previous one increments _WallHitCnt, and
					// otherwise the count resets. For example, a hit at 10.0 (previous at 5.0)
					// gives 0, a hit at 10.5 gives 1, and a hit at 11.2 gives 2.
					if ( _root._Sensor.Wall == true ) {
						if ( _WallHitTime + 1.0f > Time.time ) {
							_WallHitCnt++;
						} else {
							_WallHitCnt = 0;
						}
						_WallHitTime = Time.time;
						break;
					}
					if ( _root._AIC.IsArrived () ) {
						_root._HLC.SetTarget ( null , 0.0f , 0.1f );
						break;
					}
					yield return null;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Waits 0.033 to 0.33 s depending on personality, walks to the locked target and reserves it.
	/// It then plays the catch animation and returns.
	/// </summary>
	IEnumerator GetTarget ()
	{
		yield return null;
		yield return new WaitForSeconds ( UnityEngine.Mathf.Lerp ( 0.033f , 0.33f , _root._Live.PersonalityValue ) );
		if ( _LockTargetObject == null ) {
			_root.AbotOfCo ( string.Empty );
			yield break;
		}
		_root._HLC.SetTarget ( _LockTargetObject , 0.0f , 0.1f );
		float closeLimit = 0.0f;
		// Food and konpeito allow 0.25 and toys 0.4. Other target types leave 0.
		switch ( _MyTargetType ) {
		case js5Think.MyTargetType.food:
			closeLimit = 0.25f;break;
		case js5Think.MyTargetType.konpeito:
			closeLimit = 0.25f;break;
		case js5Think.MyTargetType.toy:
			closeLimit = 0.4f;break;
		}
		SetMoveTarget ( _LockTargetObject.transform.position , 1.0f , false , false , closeLimit );
		yield return null;
		// The loop below runs at least twice. The first pass within range reserves the target, and
		// a later pass within range with the reservation held turns toward it and leaves.
		_ReservedFood = false;
		while ( true ) {
			if ( _LockTargetObject == null ) {
				_root.AbotOfCo ( string.Empty );
				yield break;
			}
			_root._HLC.SetTarget ( _LockTargetObject , 0.0f , 0.1f );
			Vector3 targetPos = _LockTargetObject.transform.position;
			// Height is ignored. The squared comparison against 0.25 compares with 0.0625.
			targetPos.y = _root._transform.position.y;
			var dist = _root._transform.position - targetPos;
			if ( dist.sqrMagnitude > closeLimit * closeLimit ) {
				yield return new WaitForSeconds ( 0.1f );
				while ( true ) {
					if ( _LockTargetObject == null ) {
						_root.AbotOfCo ( string.Empty );
						yield break;
					}
					_root._HLC.SetTarget ( _LockTargetObject , 0.0f , 0.1f );
					if ( SetMoveTarget ( _LockTargetObject.transform.position , 1.0f , false , false , closeLimit ) ) {
						yield return null;
						yield return null;
						if ( _root._AIC.IsArrived () ) {
							break;
						}
						var myField = _root._World.GetField ( _root._transform.position );
						var targetField = _root._World.GetField ( _LockTargetObject.transform.position );
						// Targets in another field abort the approach.
						if ( myField.name != targetField.name ) {
							_root.AbotOfCo ( string.Empty );
							yield break;
						}
					} else {
						yield return new WaitForSeconds ( 0.1f );
					}
				}
				continue;
			}
			if ( _ReservedFood ) {
				_root._SoptTurn.SetTurnLookAt ( _LockTargetObject.transform , null );
				yield return new WaitForSeconds ( 0.2f );
				break;
			}
			if ( _LockTargetObject == null | _LockTargetIO == null | _LockTargetPositioner == null ) {
				_root.AbotOfCo ( string.Empty );
				yield break;
			}
			while ( true ) {
				// GetOwner results: a negative value aborts, 0 proceeds, and any positive value is
				// polled again every 0.1 s.
				int owner = _LockTargetPositioner.GetOwner ( _root._go );
				if ( owner < 0 ) {
					_root.AbotOfCo ( string.Empty );
					yield break;
				}
				if ( ( owner == 0 ) == false ) {
					yield return new WaitForSeconds ( 0.1f );
					continue;
				}
				break;
			}
			_ReservedFood = true;
		}
		// Waits for the catch state to be entered and then left.
		_root._Anim.MakeTransition ( "rig|OsuwariCatch" , 0 , null );
		while ( _root._Anim.GetCurrentStateName () != "rig|OsuwariCatch" ) yield return null;
		while ( _root._Anim.GetCurrentStateName () == "rig|OsuwariCatch" ) yield return null;
		yield break;
	}

	/// <summary>
	/// Starts after the current animation state has run for at least 1.0 of state time. It then
	/// eats in bites until the food reports it is used up.
	/// </summary>
	IEnumerator EatCafe ()
	{
		do {
			yield return null;
		} while ( ( _root._Anim.GetCurrentStateTime () < 1.0f ) );
		_root._Anim.MakeTransition ( "rig|OsuwariEat" , 0 , null );
		float eatSoundTime = 0.0f;
		switch ( _MyTargetType ) {
		case js5Think.MyTargetType.food:
			eatSoundTime = _root._Sound.PlayEffect ( 0 , js5SndMap.EffectMap.SE01_eat1 , 0.0f , 0.0f );
			break;
		case js5Think.MyTargetType.konpeito:
			eatSoundTime = _root._Sound.PlayEffect ( 0 , js5SndMap.EffectMap.SE02_eat_konpeito , 0.0f , 0.0f );
			break;
		}
		// Bites are spaced one tenth of the sound's length apart, so a 2.0 s sound gives 0.2 s. A
		// target type with no sound gets 0 s spacing.
		float wfsTime = eatSoundTime / 10.0f;
		while ( true ) {
			if ( _LockTargetObject == null | _LockTargetIO == null ) {
				_root.AbotOfCo ( string.Empty );
				yield break;
			}
			float hp = 0.0f;
			float hap = 0.0f;
			float ddnp = 0.0f;
			// EatFood fills the gains through ref. A false result marks the last bite, whose gains
			// are still applied before the loop ends. Hit-point gain also feeds UnkoTankValue.
			if ( _LockTargetIO.EatFood ( ref hp , ref hap , ref ddnp ) == false ) {
				_root._Live.HitPoints += hp;
				_root._Live.UnkoTankValue += hp;
				_root._Live.Happy += hap;
				_root._Live.DDNPTimer += ddnp;
				break;
			}
			_root._Live.HitPoints += hp;
			_root._Live.UnkoTankValue += hp;
			_root._Live.Happy += hap;
			_root._Live.DDNPTimer += ddnp;
			yield return new WaitForSeconds ( wfsTime );
		}
		if ( _root._Live.DDNPTimer > 0.0f ) {
			_root._Live.CountdownDDNPTimer ();
		}
		_root._Sound.StopEffect ( 0 );
		_root._Anim.MakeTransition ( "rig|Moving" , 0 , null );
		// Reaching 150 hit points plays an extra effect.
		if ( _root._Live.HitPoints >= 150.0f ) {
			_root._Sound.PlayEffect ( 0 , js5SndMap.EffectMap.SE05_gepu , 0.0f , 1.0f );
		}
		// The lock is cleared before EndOfCo hands control back.
		ClearLockTarget ();
		_root.EndOfCo ();
		yield break;
	}

	/// <summary>
	/// A living creature steps 0.2 forward at speed 0.1, kneels, lowers its head and speaks,
	/// passing through lastWalk, hizadachi and pakin. A creature that is not alive jumps straight
	/// to pakin.
	/// </summary>
	IEnumerator SayonaraCo ()
	{
		yield return null;
		if ( ( _root._Live.LiveStatValue == js5LiveMgr.LiveStat.alive ) ) {
			_SayonaraStep = js5Think.SayonaraStep.lastWalk;
			var targetPos = _root._transform.position + _root._transform.forward * 0.2f;
			while ( true ) {
				if ( _root._Think.SetMoveTarget ( targetPos , 0.1f , true , true , 0.1f ) ) {
					break;
				}
				yield return new WaitForSeconds ( 0.1f );
			}
			yield return null;
			yield return null;
			while ( true ) {
				if ( _root._AIC.IsArrived () ) {
					break;
				}
				yield return null;
			}
			_SayonaraStep = js5Think.SayonaraStep.hizadachi;
			_root._Anim.MakeTransition ( "rig|Hizadachi" , 0 , null );
			yield return new WaitForSeconds ( 1.0f );
			_root._BC.RotateBoneLocal ( "head" , new Vector3 ( -60 , 0 , 0 ) , 1 , "neck" , null );
			_root._Face.SetFaceType ( js5Face.JsFacePreset.普通暗い );
			_root._Sound.PlayVoice ( js5SndMap.VoiceMap.C05_ちゃーd , 0.0f , 0.0f , false );
			_root._Ghost.AutoRecover = false;
			yield return new WaitForSeconds ( 1.0f );
			_SayonaraStep = js5Think.SayonaraStep.pakin;
		} else {
			_SayonaraStep = js5Think.SayonaraStep.pakin;
			_root._Ghost.AutoRecover = false;
		}
		_root._Sound.PlayEffect ( 0 , js5SndMap.EffectMap.SE29_Pakin , 0.0f , 0.0f );
		// From here a living creature receives AttackJS on the head, pushed backward. Otherwise it
		// is marked terminate and ragdolled.
		_SayonaraStep = js5Think.SayonaraStep.theEnd;
		yield return null;
		if ( ( _root._Live.LiveStatValue == js5LiveMgr.LiveStat.alive ) ) {
			_root._Ghost.AttackJS ( "head" , _root._transform.forward * -0.2f , 0.0f , js5SndMap.VoiceMap.none );
		} else {
			_SayonaraStep = js5Think.SayonaraStep.terminate;
			_root._Ghost.Ragdoll ( true , false );
		}
		yield break;
	}

	IEnumerator SayonaraEndCo ()
	{
		// When the farewell was cut short in an earlier step, it is finished here and the step
		// jumps to theEnd.
		if ( ( _SayonaraStep == js5Think.SayonaraStep.lastWalk || _SayonaraStep == js5Think.SayonaraStep.hizadachi || _SayonaraStep == js5Think.SayonaraStep.pakin ) ) {
			_root._Ghost.AutoRecover = false;
			_root._Sound.PlayEffect ( 0 , js5SndMap.EffectMap.SE29_Pakin , 0.0f , 0.0f );
			_SayonaraStep = js5Think.SayonaraStep.theEnd;
		}
		// A terminate step skips this, because SayonaraCo already ragdolled the body.
		if ( ( _SayonaraStep == js5Think.SayonaraStep.theEnd ) ) {
			_root._Ghost.Ragdoll ( true , false );
			_root._Face.SetFaceType ( js5Face.JsFacePreset.デス );
		}
		_root._Emotion.Namida ( true );
		_root._Anim.SetLayerWeight ( 1 , 0.0f );
		_root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		// The follow-up runs 2 s after the death state is set.
		yield return new WaitForSeconds ( 2.0f );
		_root._Live.UnkoTankValue = 200.0f;
		_root._UM.OmoraFire ();
		// Keeps the shortest lifetime seen in GR_MinLivingJSTime.
		if ( _root._World.GR_MinLivingJSTime > _root._Live.LifeTime ) {
			_root._World.GR_MinLivingJSTime = _root._Live.LifeTime;
		}
		var text = _root._Live.MyName;
		// An empty name uses the fallback text. Longer names are cut to their first 7 characters,
		// so a 10-character name keeps only 7.
		if ( text == string.Empty ) {
			text = "名無し";
		} else {
			if ( text.Length > 7 ) {
				text = text.Substring ( 0 , 7 );
			}
		}
		text = text + " ちゃんが【パキン】しました。\n飼育期間：" + _root._Live.LifeTimePrint ();
		_root._World.PrintInfo ( text , null );
		yield break;
	}
}
