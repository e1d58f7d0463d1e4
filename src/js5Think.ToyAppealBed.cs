/*
 * Coroutines on js5Think move the character toward a locked toy, the player or the bed and then
 * play the matching animation, face and voice sequence. The character is reached through _root's
 * subsystems: _AIC for navigation, _HLC for look targets, _SoptTurn for turning, and _Anim, _Face,
 * _Emotion and _Sound for presentation. ToyPlaying and ToyCatching share _LockTargetObject and
 * _LockTargetPositioner, and they re-check the target after yields, because a destroyed Unity
 * object compares equal to null. Lost targets and timeouts end a run through _root.AbotOfCo, while
 * normal completion mostly goes through _root.EndOfCo or the public EndOfCoOf* wrappers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class js5Think : MonoBehaviour 
{
	/// <summary>
	/// Clears the ToyPlaying running flag before handing over to EndOfCo, so a ToyPlaying run ended
	/// from outside does not leave the flag set.
	/// </summary>
	public void EndOfCoOfToyPlaying()
	{
		_RunningToyPlaying = false;
		_root.EndOfCo();
	}

	IEnumerator ToyPlaying()
	{
		// The start delay scales with PersonalityValue, which Mathf.Lerp clamps to 0..1; for
		// example, 0.5 gives 0.033 + 0.297 * 0.5 = 0.1815 s.
		yield return new WaitForSeconds(Mathf.Lerp(0.033f, 0.33f, _root._Live.PersonalityValue));
		if (_LockTargetObject == null )
		{
			_root.AbotOfCo(""); 
			yield break;		
		}
		_root._HLC.SetTarget(_LockTargetObject, 0.0f, 0.1f);

		// The approach radius is compared squared (0.25) against sqrMagnitude to avoid a square
		// root.
		float range = 0.5f;
		bool done = false;
		float moverange = 0.0f;
		while (done == false)
		{
			if (_LockTargetObject == null)
			{
				_root.AbotOfCo("");
				yield break;
			}
			// Only approaches while the positioner reports the player holding the target;
			// otherwise the else branch below backs off and polls again.
			if (_LockTargetPositioner.PlayerKeeping == true)
			{
				moverange = 0.0f;
				Vector3 tv = _LockTargetObject.transform.position;
				// Flattening the target to the character's own height makes every distance check
				// in this loop horizontal.
				tv.y = _root._transform.position.y;
				if (done == true) break;
				if (IsInfront(_root._transform, tv, 10f) == false )
				{
					Vector3 dv = _root._transform.position - tv;
					if (dv.sqrMagnitude > range * range )
					{
						// The turn toward the target is capped at 0.25 s, so a turn that never
						// reports its end cannot stall the approach.
						float turntimeout = Time.time + 0.25f;
						_root._SoptTurn.SetTurnLookAt( _LockTargetObject.transform, null );
						while ( _root._SoptTurn.IsTurnEnd() == false  && turntimeout > Time.time )
						{
							yield return null;
						}
					}
				}
				Vector3 nowv = _root._transform.position - tv;
				if ( nowv.sqrMagnitude > range * range )
				{
					yield return new WaitForSeconds(0.1f);
					if (_LockTargetObject == null)
					{
						_root.AbotOfCo(""); 
						yield break;		
					}
					_root._HLC.SetTarget(_LockTargetObject, 0.0f, 0.1f);
					
					// SetMoveTarget can refuse a destination, so it is retried every 0.1 s until
					// it accepts one.
					while ( SetMoveTarget(_LockTargetObject.transform.position, 1, true, false, range) == false )
					{
						yield return new WaitForSeconds(0.1f);
					}
					
					yield return null;
					// While walking, the destination is re-sent every frame so the character
					// follows a target the player is carrying.
					while ( _root._AIC.IsArrived() == false )
					{
						if ( _LockTargetObject == null )
						{
							_root.AbotOfCo(""); 
							yield break;		
						}
						_root._HLC.SetTarget(_LockTargetObject, 0.0f, 0.1f);
						while ( SetMoveTarget(_LockTargetObject.transform.position, 1, true, false, range) == false )
						{
							yield return new WaitForSeconds(0.1f);
						}
						yield return null;
					}
					
					yield return null;
				}
				else
				{
					// Reached within range of the held target, so the outer loop ends and the
					// hand-over below runs.
					done = true;
				}
				yield return null;
			}
			else
			{
				// Each pass without the player holding adds one frame's deltaTime to the wait,
				// until it reaches at least 1; at 60 fps this is about 0.017 s more per pass.
				if (moverange < 1) moverange += Time.deltaTime;
				if (_LockTargetObject != null)
				{
					yield return new WaitForSeconds(moverange);
				}
				else
				{
					_root.AbotOfCo(""); 
					yield break;		
				}
			}
		}

		if ( _LockTargetObject != null && _LockTargetPositioner != null)
		{
			Vector3 tv = _LockTargetObject.transform.position;
			tv.y = _root._transform.position.y;
			if ( _LockTargetPositioner.PlayerKeeping == true)
			{
				// 2f * 2f compares the horizontal squared distance against 4, which is a 2 m
				// radius.
				if ( (_root._transform.position - tv).sqrMagnitude > 2f * 2f ) // ユーザーが持てる位置を超えてる
				{
					_root.AbotOfCo("");
				}
				else
				{ 
					_root._Anim.MakeTransition("rig|Kaechitee");
					yield return null;
					Quaternion targetRot = Quaternion.LookRotation(tv - _root._transform.position, Vector3.up);
					// RotateTowards moves at most 10 degrees per second here, so a 90-degree gap
					// takes about 9 s of frames.
					while(_root._transform.rotation != targetRot)
					{
						_root._transform.rotation = Quaternion.RotateTowards(_root._transform.rotation,targetRot, 10.0f * Time.deltaTime);
						yield return null;
					}
					yield return null;
					// Integer Random.Range excludes 10: a roll of 0 (10%) picks Kaechitee2, 1 to 4
					// (40%) pick Kaechitee3, and 5 to 9 (50%) pick Kaechitee4.
					int rdn = UnityEngine.Random.Range(0,10);
					if (rdn < 1) _root._Anim.MakeTransition("rig|Kaechitee2");
					else if (rdn < 5) _root._Anim.MakeTransition("rig|Kaechitee3");
					else _root._Anim.MakeTransition("rig|Kaechitee4");
					_root._Anim.MakeTransition("KaechiteKazaru", -1);
					_root._Emotion.SetMouse(0.0f, 0.0f, 0.0f, 1.0f);
					_root._Emotion.EarAngle(90f);
					
					// Keeps waiting while any of the four states reports not done.
					while(	_root._Anim.IsStateDone("rig|Kaechitee") == false ||
					    	_root._Anim.IsStateDone("rig|Kaechitee2") == false ||
					    	_root._Anim.IsStateDone("rig|Kaechitee3") == false ||
					    	_root._Anim.IsStateDone("rig|Kaechitee4") == false)
					{
						yield return null;
					}
					
					_root._Anim.MakeTransition("KaechiteToUku");
					_root._Emotion.SetMouse(0.0f, 0.5f, 0.0f, 1.0f);
					_root._Emotion.EarAngle(0f);
					
					// This branch hands off through the two flags and calls neither EndOfCo nor
					// AbotOfCo.
					_RunningKaechitee = true;
					_RunningToyPlaying = false;
				}
			}
			else
			{
				_root.EndOfCo();
			}
		}
		else
		{
			_root.AbotOfCo(""); 
			yield break;		
		}
		yield break;
	}

	public void EndOfCoOfLoveAppeal()
	{
		_root.EndOfCo();
	}

	IEnumerator LoveAppeal(AppealType type)
	{
		// For the two request-style appeals, the friend check and the personality delay are
		// skipped.
		if (type != AppealType.ゴハンください && type != AppealType.ごあいさつ )
		{
			if (_ColOtomodachi.Count > 0)
			{
				yield return new WaitForSeconds(Mathf.Lerp(0.033f, 0.33f, _root._Live.PersonalityValue));
			}
			// Stops the agent on the first non-null entry of _ColOtomodachi for which IsInfront
			// with 60 returns true.
			for (int i2 = 0; i2 < _ColOtomodachi.Count; i2++)
			{
				if (_ColOtomodachi[i2] == null) continue;
				if (IsInfront(_root._transform, _ColOtomodachi[i2].transform.position, 60f) == false ) continue; 
				_root._AIC.AgentStop();
				break;
			}
		}
		
		NingensensorZone nz = CheckNingen();

		if ( nz == NingensensorZone.none )
		{
			// When CheckNingen finds no zone, the character walks to a point one unit in front of
			// the player, since transform.forward has unit length.
			Vector3 tpos = _root._World.GetPlayer(null).transform.position;
			tpos += _root._World.GetPlayer(null).transform.forward;
			while ( SetMoveTarget(tpos, 1, false, true, 0.1f) == false)
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
		}

		bool isnear = false;
		if ( type != AppealType.ゴハンください && type != AppealType.ごあいさつ )
		{
			yield return new WaitForSeconds(Mathf.Lerp(0.033f, 0.33f, _root._Live.PersonalityValue));
		}

		// An immediate arrival counts as near, which jumps straight to the reaction and skips the
		// bed-point glance and turn wait.
		if ( _root._AIC.IsArrived() == true )
		{
			isnear = true;
		}
		else
		{
			// Waits up to 10 s for arrival and leaves early if a friend comes into view in front,
			// which also counts as near.
			float timeout = Time.time + 10f;
			while ( _root._AIC.IsArrived() == false && timeout > Time.time )
			{
				if ( _ColOtomodachi.Count > 0 )
				{
					for (int i2 = 0; i2 < _ColOtomodachi.Count; i2++)
					{
						if (_ColOtomodachi[i2] == null) continue;
						if (IsInfront(_root._transform, _ColOtomodachi[i2].transform.position, 60f) == false ) continue; 
						_root._AIC.AgentStop();
						isnear = true;
						break;
					}
					if (isnear) break;
				}
				yield return null;
			}
		}
		if ( isnear == false )
		{
			_root._HLC.SetTarget(_root._World.GetJSBedTurnPoint().gameObject,0.0f, 0.1f); 
		}
		else
		{
			goto TAGReaction;
		}

		yield return null;
		_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f, 0.1f); 
		while ( _root._SoptTurn.IsTurnEnd() == false )
		{
			yield return null;
		}

// Every path reaches here, so both the near and far cases face and look at the player eye before
// the reaction.
TAGReaction:
		_root._SoptTurn.SetTurnLookAt( _root._World.GetPlayerEye().transform, null); 
		_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f, 0.1f); 
		
		// Waits PersonalityValue seconds before the reaction.
		yield return new WaitForSeconds(_root._Live.PersonalityValue);

		string astate = string.Empty;
		js5Face.JsFacePreset emopreset = js5Face.JsFacePreset.none;
		if ( type == AppealType.ゴハンください)
		{
			// An even split: half the time the choice between Kaechitee and Kaechitee2 depends on
			// _LoveAppealFlag, and the rest play NakiStand with the look target cleared.
			if ( UnityEngine.Random.Range(0,10) < 5)
			{
				astate = (_root._LoveAppealFlag < 1)? "rig|Kaechitee":"rig|Kaechitee2";
				emopreset = js5Face.JsFacePreset.苦痛小;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.HY14_テーーんq_泣
				});
			}
			else
			{
				astate = "rig|NakiStand";
				emopreset = js5Face.JsFacePreset.泣き;
				_root._HLC.SetTarget(null,0.0f, 0.1f); 
			}
		}
		if ( type == AppealType.ごあいさつ)
		{
			// A roll of 0 (10%) picks Ojigi, 1 to 4 (40%) pick Techu003, and 5 to 9 (50%) pick
			// Hb_TechuParuruHead.
			int ru = UnityEngine.Random.Range(0,10);
			if ( ru < 1 )
			{
				astate = "rig|Ojigi";
				emopreset = js5Face.JsFacePreset.普通;
				_root._HLC.SetTarget(null,0.0f, 0.1f); 
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.TCH06_手ちq
				});
			}
			else if ( ru < 5 )
			{
				astate = "rig|Techu003";
				emopreset = js5Face.JsFacePreset.普通明るい; 
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
				    js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.TCA09_手u茶q
				},null, 0, false);
			}
			else
			{
				astate = "rig|Hb_TechuParuruHead";
				emopreset = js5Face.JsFacePreset.テチチ;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.TII09_でー
				}, null, 0, false);
			}
		}
		if ( type == AppealType.媚び )
		{
			if ( UnityEngine.Random.Range(0,10) < 5)
			{
				astate = "rig|Techu001";
				emopreset = js5Face.JsFacePreset.テチチ;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.TCU02_テチュr_短
				}, null, 0, false);
			}
			else
			{
				astate = "rig|Techu001b";
				emopreset = js5Face.JsFacePreset.テチチ;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.TCU02_テチュr_短
				}, null, 0, false);
			}
		}

		_root._Face.SetFaceType(emopreset);
		_root._Anim.MakeTransition(astate);
		// Holds for 1 + 2 * PersonalityValue seconds; for example, 0.5 gives 2 s.
		yield return new WaitForSeconds(1f + _root._Live.PersonalityValue * 2);

		if ( type == AppealType.ゴハンください)
		{
			// Recomputes the state name with the same _LoveAppealFlag rule as above and waits
			// until that state is done.
			astate = (_root._LoveAppealFlag < 1)? "rig|Kaechitee":"rig|Kaechitee2";
			while( _root._Anim.IsStateDone(astate) == false)
			{
				yield return null;
			}
			if ( CheckNingen() != NingensensorZone.none )
			{
				_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f, 0.1f); 
			}
		}
		// Repeats the voice chosen at the start, keyed by the animation name stored in astate.
		if ( type == AppealType.ごあいさつ)
		{
			if (astate == "rig|Ojigi")
			{
				_root._HLC.SetTarget(null,0.0f, 0.1f); 
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.TCH06_手ちq
				});
			}
			else if (astate == "rig|Techu003")
			{
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.TCA09_手u茶q
				}, null, 0, false);
			}
			else if (astate == "rig|Hb_TechuParuruHead")
			{
				_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{ 
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.TII09_でー 
				});
			}
		}
		if ( type == AppealType.媚び )
		{
			_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
				js5SndMap.VoiceMap.none, 
				js5SndMap.VoiceMap.TCU02_テチュr_短
			}, null, 0, false);
		}
	
		// Random.Range(0,5) < 4 sets a cooldown 80% of the time; otherwise _NextAppealTime keeps
		// its previous value.
		if ( UnityEngine.Random.Range(0,5) <4)
		{
			float appealWait = 2.5f;
			if ( type == AppealType.媚び) appealWait = 5.0f;
			// The cooldown is 2.5 s by default, 5 s for 媚び and 8 s for the two request types.
			if ( type == AppealType.ごあいさつ || type == AppealType.ゴハンください ) appealWait = 8.0f;
			_NextAppealTime = Time.time + appealWait;
		}

		_RunningLoveAppeal = false;
		_root.EndOfCo();
	}
	public void EndOfCoOfAppealAbsorbment()
	{
		_root.EndOfCo();
	}

	// 吸い寄せられる
	IEnumerator AppealAbsorbment()
	{
		js5SndMap.VoiceMap[] walkVoices = new js5SndMap.VoiceMap[]{
			js5SndMap.VoiceMap.C05_ちゃーd
			, js5SndMap.VoiceMap.TE08_手ーd
			, js5SndMap.VoiceMap.C02_茶q
			, js5SndMap.VoiceMap.none
			, js5SndMap.VoiceMap.none
		};		
		float ft = Time.time;
		// The walk to the bed runs only when the current field's name does not start with "TANK_"
		// and JSBEhav is not 糞蟲; otherwise the character sits where it stands.
		if ( _root._World.GetField(_root._transform.position).name.StartsWith("TANK_") == false && _root._Live.JSBEhav != js5LiveMgr.JSBehavType.糞蟲 )
		{
			_root._Face.SetFaceType(js5Face.JsFacePreset.半目寝ぼけ);
			// Tries up to 10000 times, 0.1 s apart, and then continues even if no destination was
			// accepted.
			for (int tries = 0; tries < 10000; tries ++)
			{
				if ( SetMoveTarget(_root._World.GetJSBed(), 1, false, true, 0.1f) == false )	yield return new WaitForSeconds(0.1f);
				else break;
			}
			
			yield return new WaitForSeconds(1.0f); //一呼吸置く
			
			while (_root._AIC.IsArrived() == false)
			{
				_root._Sound.PlayVoiceRandom(walkVoices, new float[]{0.1f, 0.1f, 0.1f, 0.1f, 0.1f});
				
				// ft is taken before the retries and the 1 s pause, so the 4 s counts from the
				// start of the coroutine; only the 通常 behaviour type falls this way.
				if ((ft + 4f) < Time.time && _root._Live.JSBEhav == js5LiveMgr.JSBehavType.通常 )
				{
					_root._Ghost.AttackJS( "chest", _root._Bone.GetBone("chest").tr.forward * 1.5f + Vector3.up, 0f, js5SndMap.VoiceMap.HY17_テスッe_弱);
					// The abort message carries the start time and the current time.
					_root.AbotOfCo("[Think]SleepAction KOKE " + ft + ":" + Time.time);
					yield break;
				}
				
				yield return new WaitForSeconds(0.6f);
			}
			
			yield return new WaitForSeconds(0.1f);
			
			_root._SoptTurn.SetTurnLookAt( _root._World.GetJSBedTurnPoint(), null );
			
			yield return new WaitForSeconds(0.5f);
		}
		
		// The capsule radius is widened while sitting and sleeping and restored to 0.13 near the
		// end.
		_CapColl.radius = 0.2f;

		_root._HLC.SetTarget(null,0.0f, 0.1f);

		yield return null;
		_root._Anim.MakeTransition("rig|Osuwari");

		while ( _root._Anim.IsStateDone("rig|Osuwari",1.0f) == false)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);

		if ( CheckNingen() != NingensensorZone.none )
		{
			_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f, 0.1f); 
		}
		_root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA08_手茶r);	
		
		yield return new WaitForSeconds(0.5f);

		_root._HLC.SetTarget(null,0.0f, 0.1f);
		_root._Emotion.SetEyeType(js5Emotion.EyeType.閉じ, 1.0f);
		yield return new WaitForSeconds(0.5f);
		_root._Emotion.EarAngle(90f);
		_root._Emotion.SetMouse(0.0f, 1.0f,0.0f,1.0f);
		
		string[] statuslist = new string[]{
			"AomukeNeteru", 
			"AomukeNeteru2", 
			"AomukeNeteru2b", 
			"AomukeNeteru2", 
			"AomukeNeteru2b", 
			"YokomukiNeteru",
			"YokomukiNeteru"
		};
		// Parallel to statuslist: the entry at the same index is passed as the second
		// MakeTransition argument.
		int[] sides = new int[]{ 
			0,
			1,
			1,
			-1,
			-1,
			1,
			-1
		};
		_root._Anim.MakeTransition(statuslist[0]);		
		_root._Events._NeikiTes = true;

		// Layer 1 is muted during sleep and restored to weight 1 on waking.
		_root._Anim.SetLayerWeight(1, 0f);
		_root._Live.LiveStatValue = js5LiveMgr.LiveStat.sleep;
		// The float Random.Range returns a sleep length from 30 to 60 s.
		float endtime = Time.time + UnityEngine.Random.Range(30f, 60f);

		float sleepWait = 1.0f;
		while ( endtime > Time.time )
		{
			// Each nap lasts between 1 s and 1 s plus half the remaining time; with 40 s left it
			// is 1 to 21 s, so the last nap can run up to 1 s past endtime.
			sleepWait = UnityEngine.Random.Range(1f, 1f + ((endtime - Time.time) / 2f));
			yield return new WaitForSeconds(sleepWait);
			// The rolls are exclusive values: 3, 5 or 6 (30%) change the posture, 0 (10%) plays a
			// voice, and 9 (10%) calls FireAtOnce unless JSBEhav is 優良.
			int ra =  UnityEngine.Random.Range(0,10);
			if ( ra == 3 || ra == 5 || ra == 6)
			{
				int rra = UnityEngine.Random.Range(0,7);
				_root._Anim.MakeTransition(statuslist[rra], sides[rra]);
			}
			if ( ra == 0 )
			{
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{ js5SndMap.VoiceMap.TES12_て酢ぅr_低, js5SndMap.VoiceMap.C02_茶q}, new float[]{0f, 0f});
			}		
			if ( ra == 9 && _root._Live.JSBEhav != js5LiveMgr.JSBehavType.優良 )
			{
				_root._UM.FireAtOnce();
			}
			
			// Tired drops by 15 per second slept; for example, a 4 s nap removes 60.
			_root._Live.Tired -= 15f * sleepWait;
		}
		
		yield return new WaitForSeconds(1.0f);

		_root._Anim.SetLayerWeight(1, 1f);
		_root._Events._NeikiTes = false;
		_root._Live.LiveStatValue = js5LiveMgr.LiveStat.awake;
		_root._Anim.MakeTransition(statuslist[0]);
		_root._Emotion.SetEyeType(js5Emotion.EyeType.半閉じ, 1.0f);
		_root._Sound.PlayVoice(js5SndMap.VoiceMap.C02_茶q);	
		
		yield return new WaitForSeconds(1.0f);
		
		_root._Anim.MakeTransition("rig|Osuwari");
		
		while ( _root._Anim.IsStateDone("rig|Osuwari",1.0f) == false)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);

		if ( CheckNingen() != NingensensorZone.none )
		{
			_root._HLC.SetTarget(_root._World.GetPlayerEye(),0.0f, 0.1f); 
		}

		// Three ear flicks of 0.2 s each, ending with the ears at 0.
		for (int i = 0 ; i < 3 ; i ++ )
		{
			_root._Emotion.EarAngle(0f);
			yield return new WaitForSeconds(0.1f);
			_root._Emotion.EarAngle(90f);
			yield return new WaitForSeconds(0.1f);
		}
		_root._Emotion.EarAngle(0f);
		yield return new WaitForSeconds(0.5f);

		_root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA06_手っ茶ー);
		_root._Face.SetFaceType(js5Face.JsFacePreset.笑顔小);
		yield return new WaitForSeconds(1.0f);
	
		// Restores the sitting-time radius and returns to the moving state before EndOfCo.
		_CapColl.radius = 0.13f;
		_root._Emotion.SetMouse(0.0f, 0.5f, 0.0f, 1.0f);
		_root._Anim.MakeTransition("rig|Moving");
		_root._HLC.SetTarget(null,0.5f, 0.1f);
		
		_root.EndOfCo();
	}

	IEnumerator ToyCatching()
	{
		yield return new WaitForSeconds(0.5f);
		if (_LockTargetObject == null)
		{
			_root.AbotOfCo("");
			yield break;
		}
		_root._HLC.SetTarget(_LockTargetObject, 0.0f, 0.1f);

		// Only toy targets get a 0.4 catch radius (squared 0.16); any other target type uses 0.
		float range = 0.0f;
		if (_MyTargetType == MyTargetType.toy) range = 0.4f;
		// The first SetMoveTarget must be accepted within 1.2 s, checked once per frame, or the
		// catch aborts.
		float timeout = Time.time + 1.2f;
		while (true)
		{
			yield return null;
			if (_LockTargetObject == null || timeout < Time.time)
			{
				_root.AbotOfCo("");
				yield break;
			}
			if (SetMoveTarget(_LockTargetObject.transform.position, 1, false, false, range) == true) break;
		}

		float retrytime = 0.0f;
		while (true)
		{
			retrytime = 0.0f;
			// Re-sends the destination about once per second while not arrived, so a moving target
			// is followed.
			while (_root._AIC.IsArrived() == false)
			{
				yield return new WaitForSeconds(0.1f);
				retrytime += 0.1f;
				if (retrytime > 1.0f)
				{
					if (_LockTargetObject == null)
					{
						_root.AbotOfCo("");
						yield break;
					}
					_root._HLC.SetTarget(_LockTargetObject, 0.0f, 0.1f);
					SetMoveTarget(_LockTargetObject.transform.position, 1, false, false, range);
					retrytime = 0.0f;
					yield return null;
				}
			}
			if (_LockTargetObject == null)
			{
				_root.AbotOfCo("");
				yield break;
			}
			Vector3 tv = _LockTargetObject.transform.position;
			tv.y = _root._transform.position.y;
			if ((_root._transform.position - tv).sqrMagnitude <= range * range) break;
			SetMoveTarget(_LockTargetObject.transform.position, 1, false, false, range);
			yield return null;
		}

		// The reservation is dropped while ownership is checked and set again only when GetOwner
		// returns 0.
		_ReservedToy = false;
		if (_LockTargetObject == null || _ToyController == null || _LockTargetPositioner == null)
		{
			_root.AbotOfCo("");
			yield break;
		}
		while (true)
		{
			if (_LockTargetPositioner.PlayerKeeping == true)
			{
				_root.AbotOfCo("");
				yield break;
			}
			// A negative owner value aborts, 0 proceeds, and a positive value polls again every
			// 0.1 s.
			int owner = _LockTargetPositioner.GetOwner(_root._go);
			if (owner < 0)
			{
				_root.AbotOfCo("");
				yield break;
			}
			if (owner == 0) break;
			yield return new WaitForSeconds(0.1f);
		}
		_ReservedToy = true;

		float approachtime = 0.0f;
		// A second approach, the same as the first, that also turns to face the target before
		// leaving the loop.
		while (true)
		{
			approachtime = 0.0f;
			while (_root._AIC.IsArrived() == false)
			{
				yield return new WaitForSeconds(0.1f);
				approachtime += 0.1f;
				if (approachtime > 1.0f)
				{
					if (_LockTargetObject == null)
					{
						_root.AbotOfCo("");
						yield break;
					}
					_root._HLC.SetTarget(_LockTargetObject, 0.0f, 0.1f);
					SetMoveTarget(_LockTargetObject.transform.position, 1, false, false, range);
					approachtime = 0.0f;
					yield return null;
				}
			}
			if (_LockTargetObject == null)
			{
				_root.AbotOfCo("");
				yield break;
			}
			_root._HLC.SetTarget(_LockTargetObject, 0.0f, 0.1f);
			Vector3 tv = _LockTargetObject.transform.position;
			tv.y = _root._transform.position.y;
			if ((_root._transform.position - tv).sqrMagnitude <= range * range)
			{
				_root._SoptTurn.SetTurnLookAt(_LockTargetObject.transform, null);
				while (_root._SoptTurn.IsTurnEnd() == false)
				{
					yield return null;
				}
				break;
			}
			SetMoveTarget(_LockTargetObject.transform.position, 1, false, false, range);
			yield return null;
		}

		// Marks the catch, then waits for PlayGetAndHold to be entered and then left.
		_CatchToy = true;
		_root._Anim.MakeTransition("rig|PlayGetAndHold");
		_root._Anim.SetInt("UdeType", 1);
		while (_root._Anim.GetCurrentStateName() != "rig|PlayGetAndHold") yield return null;
		while (_root._Anim.GetCurrentStateName() == "rig|PlayGetAndHold") yield return null;
	}
}
