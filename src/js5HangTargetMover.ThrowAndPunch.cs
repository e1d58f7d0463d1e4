/*
 * Coroutines and helpers for a held target: a timed stroking sequence that runs while _NaderiHead
 * stays true, a landing reaction after a throw, a head-return watcher, and two punch reactions
 * that switch the target to ragdoll. They share this mover's _Hands, _TargetRoot, _World and flags
 * such as _NaderiHead and _PluckAnimation. The stroking coroutine is a state machine gated by an
 * end time. It stops either when _NaderiHead goes false, which restores name and pose, or at state
 * 99, which marks the target dead and prints an info line. Nearly all visible work is passed on to
 * root's bone controller _BC and its sound, face, emotion and live-status parts.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour 
{
	//-----------------------------------------------------------------
	void ResetHairParts()
	{
		// Detaches both hair dummies and parks them at y = -10 with identity rotation, so a
		// previous parent no longer carries them along.
		_HairBackDummy.transform.parent = null;
		_HairBackDummy.transform.position = new Vector3(0,-10,0);
		_HairBackDummy.transform.rotation = Quaternion.identity;

		_HairFrontDummy.transform.parent = null;
		_HairFrontDummy.transform.position = new Vector3(0,-10,0);
		_HairFrontDummy.transform.rotation = Quaternion.identity;
	}
	//-----------------------------------------------------------------
	void	StopPluckAnimation(js5Root root)
	{
		// _PluckAnimation is null when nothing runs; the hair springs are re-enabled either way,
		// and clearing the field lets a later call see there is nothing to stop.
		if(_PluckAnimation != null)
		{
			StopCoroutine(_PluckAnimation);
		}
		root._Hair.EnableFrontHairSpring(true);
		root._Hair.EnableBackHairSpring(true);
		_PluckAnimation = null;
	}
	//-----------------------------------------------------------------
	IEnumerator	czLiftingAnimation(js5Root root)
	{
		// root is not used; this only sends the right hand home after half a second.
		yield return new WaitForSeconds(0.5f);
		_Hands.SetRightHandState(HandScript.HandState.home,0);
	}
	//-----------------------------------------------------------------
	IEnumerator czHanginAnimation(js5Root root)
	{
		// etime gates every step: the loop yields each frame but skips work until Time.time passes
		// etime, and each state sets its own delay.
		float etime = 0;
		float shakeTime = 0;
		float chestSwing = 1.5f;
		float voicetime = 0;
		int	state = 0;
		int cnt = 0;
		// The condition is tested only at the top of each pass, so a state already under way
		// finishes its step before a false _NaderiHead ends the loop.
		while(_NaderiHead == true)
		{
			yield return null;

			if(Time.time <= etime)
			{
				continue;
			}

			if(state == 0)
			{
				//手を頭へ
				_Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair01").go);
				// State 0 moves the hand onto the front_hair01 bone, and state 1 starts stroking
				// 0.25 s later.
				_Hands.SetRightHandState(HandScript.HandState.movetarget,0);
				_Hands.SetRightHandPose(HandScript.RHandPose.naderi);
				++state;
				etime = Time.time + 0.25f;
			}else if(state == 1)
			{
				//なでる
				_Hands.StartNaderi();
				++state;
				etime = Time.time + 0.1f;
			}else if(state == 2)
			{
				//持ち上げだれたらてちゃあ！！
				root._Sound.PlayVoice(js5SndMap.VoiceMap.C06_ちゃーあq,1);
				root._Face.SetFaceType(js5Face.JsFacePreset.半目寝ぼけ);

				root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90,0,0),0.1f,"chest");
				root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90,0,0),0.1f,"chest");
				root._BC.RotateBoneLocal("forearm.L", new Vector3(0,-30,-50),0.2f,"upper_arm.L");
				root._BC.RotateBoneLocal("forearm.R", new Vector3(0,30,50),0.2f,"upper_arm.R");

				root._BC.RotateBoneLocal("thigh.L", new Vector3(150,0,20),0.1f,"hips");
				root._BC.RotateBoneLocal("thigh.R", new Vector3(150,0,-20),0.1f,"hips");

				// voicetime and etime share one random start, so the first state-3 voice waits
				// that delay plus 2 s; e.g. entering at t = 10 with 1.0 gives a first voice just
				// after t = 13.
				voicetime = etime = Time.time + Random.Range(0.5f,2.0f);
				cnt = 0;

				// Both lift-danger flags are cleared once the stroking reaction begins.
				_LiftDangerMode = false;
				_SetLiftDangerMode = false;


				_TargetRoot._Live.MyName = "[테에?]";

				++state;

			}else if(state == 3)
			{
				//なでなで
				if(voicetime + 2.0f < Time.time)
				{
					if(cnt == 0)
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.C04_茶亜qu,1);
						if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
						{
							_TargetRoot._Live.MyName = "[테프프~]";
						}else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.never)
						{
							_TargetRoot._Live.MyName = "[아야아야는 싫은 테치]";
						}else
						{
							_TargetRoot._Live.MyName = "[주인사마의 손길인 테치]";
						}
					}
					if(cnt == 1)
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH09_手っ地ーq,1);
						if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
						{
							_TargetRoot._Live.MyName = "[똥닌겐이 제법인 테치!]";
						}else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.never)
						{
							_TargetRoot._Live.MyName = "[좀 힘든 테치..]";
						}else
						{
							_TargetRoot._Live.MyName = "[기분 좋은 테츄!]";
						}
					}
					if(cnt == 2)
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TCU05_テチュゥq,1);
						if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
						{
							_TargetRoot._Live.MyName = "[와타시에게 메로메로된 테치?]";
						}else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.never)
						{
							_TargetRoot._Live.MyName = "[가..가버리는 테치]";
						}else
						{
							_TargetRoot._Live.MyName = "[좀 더 해주시는 테치!!]";
						}
					}

					// From cnt 3 on this voice repeats on each firing; from cnt 4 one of three
					// entries is picked, two of them none, and the name returns to OrigName.
					if(cnt >= 3)
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TH02_テ火q,1);
					}
					if(cnt >= 4)
					{
						root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.TE07_てっr,js5SndMap.VoiceMap.none,js5SndMap.VoiceMap.none});
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
					}
					++cnt;

					voicetime = Time.time;
					root._Live.Happy += 10.0f;
					root._Live.Danger -= 10.0f;
				}

				if(shakeTime < Time.time)
				{
					// The head shakes every 0.3 s, except for the never behaviour once cnt reaches
					// 2.
					if(root._Live.JSBEhav != js5LiveMgr.JSBehavType.never ||
					   cnt < 2)
					{
						root._BC.RotateBoneLocal("head", new Vector3(Random.Range(-15.0f,0.0f),10*_Hands.GetNaderiDir(),Random.Range(-5.0f,5.0f)),0.25f,"neck");
					}
					shakeTime = Time.time + 0.3f;
				}

				if(cnt == 0)
				{
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
				}

				if(cnt == 1)
				{
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔大);
					root._BC.RotateBoneLocal("chest", new Vector3(0,chestSwing,0),0.1f,"hips");
					chestSwing *= -1.0f;
				}
				if(cnt >= 2)
				{
					root._Face.SetFaceType(js5Face.JsFacePreset.恍惚);
					root._BC.RotateBoneLocal("chest", new Vector3(0,chestSwing,0),0.05f,"hips");
					chestSwing *= -1.0f;
				
					if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
					{
						root._Live.UnkoTankValue = 200;
					}
				}

				if(cnt == 3 &&
				   root._Live.JSBEhav == js5LiveMgr.JSBehavType.never)
				{
					root._Emotion.Namida(true);
				}
				// Runs on every 0.05 s tick while cnt is 4. For the never behaviour cnt becomes 4
				// on the firing that also played the cnt >= 3 voice, so the state moves to 99 and
				// the cnt >= 4 voice block never runs for that type.
				if(cnt == 4)
				{
					if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
					{
						root._Live.UnkoTankValue = 200;
					}
					if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.never)
					{
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
						state = 99;
					}
				}

				// State 3 re-evaluates every 0.05 s, so the chest swing flips sign at that rate.
				etime = Time.time + 0.05f;

			}else if(state == 99)
			{
				root._Sound.PlayEffect(0,js5SndMap.EffectMap.SE29_Pakin);
				root._Ghost.AutoRecover = false;
				root._Emotion.Namida(true);
				root._Anim.SetLayerWeight(1,0);
				// The dead status is set first; the rest of this state is a timed sequence of
				// two-second waits inside the same coroutine.
				root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
				_Hands.SetRightHandState(HandScript.HandState.home,0);
				yield return new WaitForSeconds(2.0f);
		
				root._BC.ReturnToRotation("head", 0.1f , "neck");
				root._BC.ReturnToRotation("chest", 0.1f, "hips");

				root._BC.ReturnToRotation("upper_arm.L", 0.15f, "chest");
				root._BC.ReturnToRotation("upper_arm.R", 0.15f, "chest");
				root._BC.ReturnToRotation("forearm.L", 0.2f, "upper_arm.L");
				root._BC.ReturnToRotation("forearm.R", 0.2f, "upper_arm.R");

				root._BC.ReturnToRotation("thigh.R", 0.25f, "hips");
				root._BC.ReturnToRotation("thigh.L", 0.25f, "hips");

				_World.GetHUD().PrintLiftText(false,false,false,false);

				yield return new WaitForSeconds(2.0f);

				root._Live.UnkoTankValue = 200;
				root._UM.OmoraFire();

				//最期のオモラ？

				yield return new WaitForSeconds(2.0f);


				root._Live.UnkoTankValue = 200;
				root._UM.OmoraFire();

				// Keeps the world's shortest recorded lifetime, replacing it only when this
				// target's LifeTime is smaller.
				if(root._World.GR_MinLivingJSTime > root._Live.LifeTime)
				{
					root._World.GR_MinLivingJSTime = root._Live.LifeTime;
				}


				string str = root._Live.MyName;
				// An empty name is replaced with a default label, and names longer than seven
				// characters are cut to their first seven.
				if(str == string.Empty)
				{
					str = "이름없는 실장";
				}else if(str.Length > 7)
				{
					str = str.Substring(0,7);
				}

				str = str + " 쨩이 [승천]했습니다.\n"+
					"사육기간：" + root._Live.LifeTimePrint() ;


				// yield break skips the exit block below, so stroking is stopped here instead.
				_Hands.StopNaderi();
				root._World.PrintInfo(str);


				yield break;
			}
		}

		// Runs only after _NaderiHead goes false. It restores the name, tears, hand and arms;
		// head, chest and thighs are not returned here.
		_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
		root._Emotion.Namida(false);
		_Hands.StopNaderi();
		_Hands.SetRightHandState(HandScript.HandState.home,0.1f);
		root._Emotion.HohoAka(false);
		root._BC.ReturnToRotation("upper_arm.L", 0.1f, "chest");
		root._BC.ReturnToRotation("upper_arm.R", 0.1f, "chest");
		root._BC.ReturnToRotation("forearm.L", 0.1f, "upper_arm.L");
		root._BC.ReturnToRotation("forearm.R", 0.1f, "upper_arm.R");

	}

	//-------------------------------------------------------------
	IEnumerator	cxThrowJS(js5Root root,float jointSpeed,float hight)
	{
		// A dead target gets no reaction at all.
		if(root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
		{
			yield break;
		}
		// Zero-duration returns snap hair, chest and forearms back at once, and the dequeues drop
		// pending rotations on head, thighs and upper arms.
		root._BC.ReturnToRotation("front_hair02", 0f,"head");
		root._BC.ReturnToRotation("back_hair01.L", 0f,"head");
		root._BC.ReturnToRotation("back_hair01.R", 0f,"head");
		
		root._BC.ReturnToRotation("chest", 0f, "hips");

		
		root._BC.ReturnToRotation("forearm.L", 0f, "upper_arm.L");
		root._BC.ReturnToRotation("forearm.R", 0f, "upper_arm.R");
		
		root._BC.DequeRotate("head");
		root._BC.DequeRotate("thigh.R");
		root._BC.DequeRotate("thigh.L");
		root._BC.DequeRotate("upper_arm.L");
		root._BC.DequeRotate("upper_arm.R");

		//高所から落下した？
		if(hight < _World.GetField(_transform.position).height + 0.5f)
		{
			root._Ghost.Ragdoll(false,true);
			root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
			root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.C01_ちゃっr},new float[]{0.5f});
		}else
		{
			yield return null;
			// Thresholds are strict: above 15 costs 5 hit points, above 10 costs 0, and anything
			// else costs nothing; e.g. 12 takes the middle branch. Sizes L and XL use their own
			// clips in each band.
			if(jointSpeed > 15)
			{
				if(root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL)
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ,0.8f);
				}else
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq,0.8f);
				}
				root._Live.HitPoints -= 5;
			}else if(jointSpeed > 10)
			{
				if(root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL)
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ,0.8f);
				}else
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚,0.8f);
				}
				root._Live.HitPoints -= 0;
			}else
			{
				if(root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL)
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY23_テフッ,0.8f);
				}else
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY13_テーq_驚,0.8f);
				}
			}
			
			
		}
	}

	//-------------------------------------------------------------
	IEnumerator czSpinHead(js5Root root)
	{
		float etime = 0;
		// etime stays 0, so the loop polls each frame until _NaderiHead is false, then eases the
		// head back over 0.2 s, returns the hair bones with the call's defaults and leaves.
		while(Time.time > etime ||
		      _NaderiHead == true)
		{
			if(_NaderiHead == false)
			{
				root._BC.ReturnToRotation("head",0.2f,"neck");
				root._BC.ReturnToRotation("back_hair01.R");
				root._BC.ReturnToRotation("back_hair01.L");
				root._BC.ReturnToRotation("front_hair01");
				break;
			}

			yield return null;
		}

		if(_NaderiHead == true)
		{
			root._BC.ReturnToRotation("head",0.2f,"neck");
			root._BC.ReturnToRotation("back_hair01.R");
			root._BC.ReturnToRotation("back_hair01.L");
			root._BC.ReturnToRotation("front_hair01");
		}

	}
	//-------------------------------------------------
	IEnumerator customEarMove()
	{
		// Not an iterator: the method hands back a null enumerator directly.
		return null;
	}
	//-------------------------------------------------
	IEnumerator PunchSpecialJS()
	{

		_TargetRoot._Hair.EnableFrontHairSpring(false);
		// The neck and head tilt forward first. The one-frame yield lets these rotations begin
		// before ragdoll takes over and the queued rotations on the upper body and hair are
		// dropped.
		_TargetRoot._BC.RotateBoneLocal("neck",new Vector3(20,-2,0),0.20f,"chest");
		_TargetRoot._BC.RotateBoneLocal("head",new Vector3(20,0,0),0.15f,"neck");

		yield return null;
		
		_TargetRoot._Ghost.Ragdoll(true);
		_TargetRoot._BC.DequeRotate("head");

		_TargetRoot._BC.DequeRotate("back_hair01.R");
		_TargetRoot._BC.DequeRotate("back_hair01.L");
		_TargetRoot._BC.DequeRotate("front_hair01");

		_TargetRoot._BC.DequeRotate("neck");

		_TargetRoot._BC.DequeRotate("shoulder.R");
		_TargetRoot._BC.DequeRotate("upper_arm.R");
		_TargetRoot._BC.DequeRotate("hand.R");

		_TargetRoot._BC.DequeRotate("shoulder.L");
		_TargetRoot._BC.DequeRotate("upper_arm.L");
		_TargetRoot._BC.DequeRotate("hand.L");

		_TargetRoot._BC.DequeRotate("chest");
		_TargetRoot._Emotion.BeAngry(false);
		
	}
	//-------------------------------------------------
	IEnumerator PunchSpecialJS2()
	{
		
		_TargetRoot._Hair.EnableFrontHairSpring(false);
		_TargetRoot._BC.RotateBoneLocal("neck",new Vector3(20,-2,0),0.20f,"chest");
		// Same as PunchSpecialJS except the head rolls about z instead of pitching about x.
		_TargetRoot._BC.RotateBoneLocal("head",new Vector3(0,0,20),0.15f,"neck");	
		
		yield return null;
		
		_TargetRoot._Ghost.Ragdoll(true);
		_TargetRoot._BC.DequeRotate("head");
		
		_TargetRoot._BC.DequeRotate("back_hair01.R");
		_TargetRoot._BC.DequeRotate("back_hair01.L");
		_TargetRoot._BC.DequeRotate("front_hair01");
		
		_TargetRoot._BC.DequeRotate("neck");
		
		_TargetRoot._BC.DequeRotate("shoulder.R");
		_TargetRoot._BC.DequeRotate("upper_arm.R");
		_TargetRoot._BC.DequeRotate("hand.R");
		
		_TargetRoot._BC.DequeRotate("shoulder.L");
		_TargetRoot._BC.DequeRotate("upper_arm.L");
		_TargetRoot._BC.DequeRotate("hand.L");
		
		_TargetRoot._BC.DequeRotate("chest");
		_TargetRoot._Emotion.BeAngry(false);
		
	}
	

}
