/*
 * Two coroutines play the same head-stroking routine on a target, driven by the hand controller,
 * the bone rotator and the target's live stats, and they differ only in the captions shown for
 * Daruma targets. Each runs while _NaderiHead stays true and yields every frame. It works as a
 * small state machine keyed by step, and UpdateTime spaces out its ticks. Steps 0–2 move the right
 * hand onto the front hair bone, start stroking and pose the body; step 3 repeats a press cycle. A
 * 無垢 target reaches step 99, which marks it dead and ends the routine. Otherwise, clearing
 * _NaderiHead exits the loop and restores the pose.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour {
	
	/// <summary>
	/// Nothing runs until the caller starts this as a coroutine. Every hand, face and bone change
	/// it makes is undone after the loop, unless step 99 ends the routine with yield break first.
	/// </summary>
	IEnumerator JSOmoraConvinientPlay2 (js5Root root) {
		// Time before which the state machine does nothing; each step pushes it forward to set the
		// delay before the next tick.
		float UpdateTime = 0.0f;
		float NaderiTime = 0.0f;
		// Yaw in degrees for the chest sway; its sign flips on every sway tick, so the chest
		// alternates +1.5 and -1.5.
		float NaderiSpeed = 1.5f;
		// Time of the last press; a new press happens once more than two seconds have passed since
		// it.
		float PressTime = 0.0f;
		// Counts presses done in step 3 and picks the caption, voice, face and sway for the
		// current stage.
		int PressStep = 0;
		// 0: reach for hair, 1: start stroking, 2: set pose, 3: press cycle, 99: ascension
		// sequence.
		int step = 0;

		// Caption endings by target size; one is appended to each press caption.
		string[] endingsSize0 = {
			"레치?]",
			"레츄??]",
			"레츄웅?]"};
		string[] endingsSize1 = {
			"테치?]",
			"테츄??]",
			"테츄웅?]"};
		string[] endingsSize2 = {
			"테스?]",
			"테슷??]",
			"테스웅?]"};
		string[] endingsSize3 = {
			"데스?]",
			"데슷??]",
			"데뎃?]",
			"데스요?]",
			"데스웅?]"};

		// Chosen once per run, so every caption built in this run ends with the same suffix.
		string ending;

		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Length-1. For the five-entry XL table that is 0 to 4. Any size not matched here uses the
		// size-0 table.
		if(_TargetRoot._Live.Size == 1)
		{
			ending = endingsSize1[UnityEngine.Random.Range(0, endingsSize1.Length)];
		}
		else if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L)
		{
			ending = endingsSize2[UnityEngine.Random.Range(0, endingsSize2.Length)];
		}
		else if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			ending = endingsSize3[UnityEngine.Random.Range(0, endingsSize3.Length)];
		}
		else
		{
			ending = endingsSize0[UnityEngine.Random.Range(0, endingsSize0.Length)];
		}



		// The flag is read only at the top of each pass, so the waits inside step 99 still run to
		// the end after it is cleared.
		while(_NaderiHead) {
			yield return null;
			// Yields first, then acts only once the scheduled time has passed; most frames in
			// between do nothing.
			if(UpdateTime < Time.time)
			{
				// The hand is aimed at the front_hair01 bone before the stroke state is set; step
				// 1 starts stroking 0.25 s later.
				if(step == 0)
				{
					_Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair01").go);
					_Hands.SetRightHandState(HandScript.HandState.movetarget);
					_Hands.SetRightHandPose(HandScript.RHandPose.naderi);
					step++;
					// Gives the hand 0.25 s to travel before stroking begins.
					UpdateTime = Time.time + 0.25f;
				}
				else if(step == 1)
				{
					_Hands.StartNaderi();
					step++;
					UpdateTime = Time.time + 0.1f;
				}
				else if(step == 2)
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.C06_ちゃーあq, 1f, 0f, false);
					root._Face.SetFaceType(js5Face.JsFacePreset.半目寝ぼけ);
					
					root._BC.RotateBoneLocal("upper_arm.L", 
					                         new Vector3(90, 0, 0), 0.1f, "chest",
					                         null);
					
					root._BC.RotateBoneLocal("upper_arm.R", 
					                         new Vector3(90, 0, 0), 0.1f, "chest",
					                         null);
					
					root._BC.RotateBoneLocal("forearm.L", 
					                         new Vector3(0, -30, -50), 0.2f, "upper_arm.L",
					                         null);
					
					root._BC.RotateBoneLocal("forearm.R", 
					                         new Vector3(0, 30, 50), 0.2f, "upper_arm.R",
					                         null);

					root._BC.RotateBoneLocal("thigh.L", 
					                         new Vector3(150, 0, 20), 0.1f, "hips",
					                         null);
					
					root._BC.RotateBoneLocal("thigh.R", 
					                         new Vector3(150, 0, -20), 0.1f, "hips",
					                         null);
				

					step++;
					
					// Both timers start at the same random offset. Because step 3 waits for
					// PressTime + 2, the first press comes 2.5 to 4 seconds after this step; for
					// example, an offset of 1.2 puts it just over 3.2 s later.
					PressTime = UpdateTime = Time.time + Random.Range(0.5f, 2f);
					PressStep = 0;
					
					// The starting caption depends on Daruma first, then on size (L or XL against
					// the rest).
					if(!_TargetRoot._Live.Daruma) 
					{
						if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L ||_TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL )
						{
							_TargetRoot._Live.MyName = "[데뎃?]";
						}
						else
						{
							_TargetRoot._Live.MyName = "[테에?]";
						}
						
					}
					else
					{
						_TargetRoot._Live.MyName = "[데에에...]";
					}

					// Both lift-danger flags are cleared once the pose is set.
					_LiftDangerMode = false;
					_SetLiftDangerMode = false;
				}
				else if(step == 3)
				{
					// Press tick: it fires when more than two seconds have passed since PressTime.
					// It builds its caption from the behaviour type and the ending chosen earlier,
					// then adds 10 Happy and takes 10 Danger.
					if(PressTime + 2f < Time.time)
					{
						if(PressStep == 0) 
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.C04_茶亜qu, 1f, 0f, false);
							if(!_TargetRoot._Live.Daruma) 
							{
								if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[어딜 만지는 " + ending;
								} else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) {
									_TargetRoot._Live.MyName = "[아야아야는 싫은 " + ending;
								} else {
									_TargetRoot._Live.MyName = "[쓰다듬어 주는 " + ending;
								}
								
								
							}
							else
							{
								_TargetRoot._Live.MyName = "[하.. 하무로뾰!!]";
							}
						}
						if(PressStep == 1) 
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH09_手っ地ーq, 1f, 0f, false);
							if(!_TargetRoot._Live.Daruma) 
							{
								if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[똥닌겐이 제법인 " + ending;
								} else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) {
									_TargetRoot._Live.MyName = "[좀 힘든 " + ending;
								} else {
									_TargetRoot._Live.MyName = "[기분 좋은 " + ending;
								}

							} else {
								_TargetRoot._Live.MyName = "[루빠모!?]";
							}
						}
						if(PressStep == 2) 
						{

							root._Sound.PlayVoice(js5SndMap.VoiceMap.TCU05_テチュゥq, 1f, 0f, false);

							if(!_TargetRoot._Live.Daruma) 
							{
								if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[와타시에게 메로메로된 " + ending;
								} else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) {
									_TargetRoot._Live.MyName = "[이제.. 다메 " + ending;
								} else {
									_TargetRoot._Live.MyName = "[좀 더 해주시는 " + ending;
								}

							} else {
								_TargetRoot._Live.MyName = "[메빠소?!]";
							}
						}
						// From the fourth press on (PressStep 3 or more), every press plays this
						// voice.
						if(PressStep >= 3) 
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.TH02_テ火q, 1f, 0f, false);
						}
						// From the fifth press on, the caption goes back to the original name, so
						// later presses show no stroke caption.
						if(PressStep >= 4) 
						{
							root._Sound.PlayVoiceRandom(
								new js5SndMap.VoiceMap[3] {js5SndMap.VoiceMap.TE07_てっr, js5SndMap.VoiceMap.none , js5SndMap.VoiceMap.none}
								, null, 0, false);

							_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
						}
						
						
						// The increment comes before the checks below, so those checks see the new
						// stage within the same tick.
						PressStep++;
						PressTime = Time.time;
						
						// Each press adds 10 Happy and takes 10 Danger, with no cap in this code.
						root._Live.Happy += 10;
						root._Live.Danger -= 10;
						
					}
					

					
					// Head wobble every 0.3 s. The random pitch runs from -15 to 0 and the roll
					// from -5 to 5, and the yaw is 10 times the value from GetNaderiDir.
					if(NaderiTime < Time.time)
					{

						// A 無垢 target stops the head wobble once PressStep reaches 2; other types
						// keep it for the whole cycle.
						if(root._Live.JSBEhav != js5LiveMgr.JSBehavType.無垢 || PressStep < 2)
						{
						root._BC.RotateBoneLocal("head", 
						                         new Vector3(
							Random.Range(-15f, 0f),
							10 * _Hands.GetNaderiDir(),
							Random.Range(-5f, 5f)
							),
						                         0.25f,
						                         "neck",
						                         null);
						}
						NaderiTime = Time.time + 0.3f;
						
					}
					
					if(PressStep == 0) 
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
						
					}
					
					if(PressStep == 1) 
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.笑顔大);
						
						// Chest sway on each 0.05 s tick. After the sign flip the next tick swings
						// the other way, for a small back-and-forth motion.
						root._BC.RotateBoneLocal("chest", 
						                         new Vector3(0, NaderiSpeed, 0),
						                         0.1f,
						                         "hips",
						                         null);	
						
						NaderiSpeed *= -1;
					}
					
					if(PressStep >= 2)
					{
						

						
						root._Face.SetFaceType(js5Face.JsFacePreset.恍惚);
						
						root._BC.RotateBoneLocal("chest", 
						                         new Vector3(0, NaderiSpeed, 0),
						                         0.05f,
						                         "hips",
						                         null);	
						
						NaderiSpeed *= -1;
						// For 糞蟲, UnkoTankValue is set to 200 on every tick from PressStep 2 on.
						if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) 
						{
							root._Live.UnkoTankValue = 200;
						}
					}

					// Tears start for 無垢 once the third press has passed.
					if(PressStep == 3 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) 
					{
						root._Emotion.Namida(true);
					}

					if(PressStep == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) 
					{
						root._Live.UnkoTankValue = 200;
					}

					// For 無垢, reaching PressStep 4 (four presses, about eight seconds after the
					// first) restores the name and moves to step 99. The switch is taken at the
					// next tick, 0.05 s later.
					if(PressStep == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) 
					{
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
						step = 99;
					}

					// Step 3 ticks every 0.05 s. That spacing sets how fast the chest sway flips
					// and how finely the two-second press gap is measured.
					UpdateTime = Time.time + 0.05f;

				}
				else if(step == 99)
				{
					//승천!
					root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE29_Pakin, 0, 0);
					
					
					// The target is marked dead and its auto-recover flag is cleared before the
					// hand goes home; it runs only once, since yield break ends the coroutine.
					root._Ghost.AutoRecover = false;
					root._Emotion.Namida(true);
					root._Anim.SetLayerWeight(1, 0f);
					root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
					
					_Hands.SetRightHandState(HandScript.HandState.home);
					
					// Each WaitForSeconds keeps the coroutine paused without checking _NaderiHead,
					// so the full sequence plays out (six seconds of waits in all).
					yield return new WaitForSeconds(2.0f);
					

					
					// Bones return here with longer times than on the normal exit (0.15 to 0.25 s
					// for the limbs).
					root._BC.ReturnToRotation("head", 0.1f, "neck");

					root._BC.ReturnToRotation("chest", 0.1f, "hips");

					root._BC.ReturnToRotation("upper_arm.L", 0.15f, "chest");

					root._BC.ReturnToRotation("upper_arm.R", 0.15f, "chest");
					
					root._BC.ReturnToRotation("forearm.L", 0.2f, "upper_arm.L");

					root._BC.ReturnToRotation("forearm.R", 0.2f, "upper_arm.R");

					root._BC.ReturnToRotation("thigh.R", 0.25f, "hips");

					root._BC.ReturnToRotation("thigh.L", 0.25f, "hips");

					_World.GetHUD ().PrintLiftText (false, false,false,false);

					yield return new WaitForSeconds(2.0f);

					// UnkoTankValue is set to 200 before each of the two OmoraFire calls, two
					// seconds apart.
					root._Live.UnkoTankValue = 200;
					root._UM.OmoraFire();
					
					yield return new WaitForSeconds(2.0f);
					
					root._Live.UnkoTankValue = 200;
					root._UM.OmoraFire();


					// Keeps the world-wide record at the smallest LifeTime seen.
					if(root._World.GR_MinLivingJSTime > root._Live.LifeTime)
					{
						root._World.GR_MinLivingJSTime = root._Live.LifeTime;
					}

					// Builds the notice from the current name. After step 3 this is the original
					// name, restored just before step 99.
					string output = root._Live.MyName;
					if (output == string.Empty) {
						output = "이름없는 실장";
					} else if (7 < output.Length) {
						output = output.Substring (0, 7);
					}
					output += " 쨩이 [승천]했습니다.\n사육기간：" + root._Live.LifeTimePrint();
					_Hands.StopNaderi();
					root._World.PrintInfo(output, null);
					// Ends the coroutine here, so the restore code after the loop does not run on
					// this path.
					yield break;

				}

			}
		}

		// Normal exit after _NaderiHead is cleared. It restores the name, stops tears, blush and
		// stroking, and returns every bone rotated above over 0.1 s.
		_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;

		root._Emotion.Namida(false);
		_Hands.StopNaderi();
		_Hands.SetRightHandState(HandScript.HandState.home, 0.1f);
		root._Emotion.HohoAka(false);

		root._BC.ReturnToRotation("head", 0.1f, "neck");

		root._BC.ReturnToRotation("chest", 0.1f, "hips");

		root._BC.ReturnToRotation("upper_arm.L", 0.1f, "chest");
		
		root._BC.ReturnToRotation("upper_arm.R", 0.1f, "chest");
		
		root._BC.ReturnToRotation("forearm.L", 0.1f, "upper_arm.L");
		
		root._BC.ReturnToRotation("forearm.R", 0.1f, "upper_arm.R");
		
		root._BC.ReturnToRotation("thigh.R", 0.1f, "hips");
		
		root._BC.ReturnToRotation("thigh.L", 0.1f, "hips");
		
	}

	/// <summary>
	/// Plays the same sequence as JSOmoraConvinientPlay2, with the same timers and stages. The
	/// Daruma captions for step 2 and the first three presses differ, and the lift-danger flags are
	/// cleared before the caption here.
	/// </summary>
	IEnumerator JSOmoraConvinientPlay3 (js5Root root) {
		float UpdateTime = 0.0f;
		float NaderiTime = 0.0f;
		float NaderiSpeed = 1.5f;
		float PressTime = 0.0f;
		int PressStep = 0;
		int step = 0;

		string[] endingsSize0 = {
			"레치?]",
			"레츄??]",
			"레츄웅?]"};
		string[] endingsSize1 = {
			"테치?]",
			"테츄??]",
			"테츄웅?]"};
		string[] endingsSize2 = {
			"테스?]",
			"테슷??]",
			"테스웅?]"};
		string[] endingsSize3 = {
			"데스?]",
			"데슷??]",
			"데뎃?]",
			"데스요?]",
			"데스웅?]"};

		string ending;

		// The ending is picked as in the sibling routine, with the same size tables and the same
		// fallback to the size-0 table.
		if(_TargetRoot._Live.Size == 1)
		{
			ending = endingsSize1[UnityEngine.Random.Range(0, endingsSize1.Length)];
		}
		else if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L)
		{
			ending = endingsSize2[UnityEngine.Random.Range(0, endingsSize2.Length)];
		}
		else if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			ending = endingsSize3[UnityEngine.Random.Range(0, endingsSize3.Length)];
		}
		else
		{
			ending = endingsSize0[UnityEngine.Random.Range(0, endingsSize0.Length)];
		}

		// Read only at the top of each pass, like the loop in JSOmoraConvinientPlay2.
		while(_NaderiHead) {
			yield return null;
			if(UpdateTime < Time.time)
			{
				if(step == 0)
				{
					_Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair01").go);
					_Hands.SetRightHandState(HandScript.HandState.movetarget);
					_Hands.SetRightHandPose(HandScript.RHandPose.naderi);
					step++;
					UpdateTime = Time.time + 0.25f;
				}
				else if(step == 1)
				{
					_Hands.StartNaderi();
					step++;
					UpdateTime = Time.time + 0.1f;
				}
				else if(step == 2)
				{
					root._Sound.PlayVoice(js5SndMap.VoiceMap.C06_ちゃーあq, 1f, 0f, false);
					root._Face.SetFaceType(js5Face.JsFacePreset.半目寝ぼけ);

					root._BC.RotateBoneLocal("upper_arm.L", 
					                         new Vector3(90, 0, 0), 0.1f, "chest",
					                         null);

					root._BC.RotateBoneLocal("upper_arm.R", 
					                         new Vector3(90, 0, 0), 0.1f, "chest",
					                         null);

					root._BC.RotateBoneLocal("forearm.L", 
					                         new Vector3(0, -30, -50), 0.2f, "upper_arm.L",
					                         null);

					root._BC.RotateBoneLocal("forearm.R", 
					                         new Vector3(0, 30, 50), 0.2f, "upper_arm.R",
					                         null);

					root._BC.RotateBoneLocal("thigh.L", 
					                         new Vector3(150, 0, 20), 0.1f, "hips",
					                         null);

					root._BC.RotateBoneLocal("thigh.R", 
					                         new Vector3(150, 0, -20), 0.1f, "hips",
					                         null);

					step++;

					// The first press falls 2.5 to 4 seconds after this step, from the random
					// offset plus the two-second press gap.
					PressTime = UpdateTime = Time.time + Random.Range(0.5f, 2f);
					PressStep = 0;

					_LiftDangerMode = false;
					_SetLiftDangerMode = false;

					if(!_TargetRoot._Live.Daruma) 
					{
						if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L ||_TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL )
						{
							_TargetRoot._Live.MyName = "[데뎃?]";
						}
						else
						{
							_TargetRoot._Live.MyName = "[테에?]";
						}
					}
					else
					{
						// Daruma caption for the start of the press cycle in this routine.
						_TargetRoot._Live.MyName = "[하무로뾰!!]";
					}
				}
				else if(step == 3)
				{
					// The press tick works as in JSOmoraConvinientPlay2: more than two seconds
					// must pass since PressTime, then it sets the caption, Happy +10 and Danger
					// -10, and advances the stage.
					if(PressTime + 2f < Time.time)
					{
						if(PressStep == 0) 
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.C04_茶亜qu, 1f, 0f, false);
							if(!_TargetRoot._Live.Daruma) 
							{
								if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[어딜 만지는 " + ending;
								} else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) {
									_TargetRoot._Live.MyName = "[아야아야는 싫은 " + ending;
								} else {
									_TargetRoot._Live.MyName = "[쓰다듬어 주는 " + ending;
								}
							} else {
								_TargetRoot._Live.MyName = "[루빠모!?]";
							}
						}
						if(PressStep == 1) 
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH09_手っ地ーq, 1f, 0f, false);
							if(!_TargetRoot._Live.Daruma) 
							{
								if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[똥닌겐이 제법인 " + ending;
								} else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) {
									_TargetRoot._Live.MyName = "[좀 힘든 " + ending;
								} else {
									_TargetRoot._Live.MyName = "[기분 좋은 " + ending;
								}
							} else {
								_TargetRoot._Live.MyName = "[메빠소?!]";
							}
						}
						if(PressStep == 2) 
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.TCU05_テチュゥq, 1f, 0f, false);
							if(!_TargetRoot._Live.Daruma) 
							{
								if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[와타시에게 메로메로된 " + ending;
								} else if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) {
									_TargetRoot._Live.MyName = "[이제.. 다메 " + ending;
								} else {
									_TargetRoot._Live.MyName = "[좀 더 해주시는 " + ending;
								}
							} else {
								// Daruma caption for the third press; from the fifth press on, the
								// original name returns.
								_TargetRoot._Live.MyName = "[하무라뾰? 루빠모! 메빠소!?]";
							}
						}
						if(PressStep >= 3) 
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.TH02_テ火q, 1f, 0f, false);
						}
						if(PressStep >= 4) 
						{
							root._Sound.PlayVoiceRandom(
								new js5SndMap.VoiceMap[3] {js5SndMap.VoiceMap.TE07_てっr, js5SndMap.VoiceMap.none , js5SndMap.VoiceMap.none}
								, null, 0, false);

							_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
						}

						// The stage is advanced before the face, sway and exit checks below, so
						// they act on the new value in the same tick.
						PressStep++;
						PressTime = Time.time;

						root._Live.Happy += 10;
						root._Live.Danger -= 10;
					}

					if(NaderiTime < Time.time)
					{
						// 無垢 stops the head wobble from PressStep 2, as in the sibling routine.
						if(root._Live.JSBEhav != js5LiveMgr.JSBehavType.無垢 || PressStep < 2)
						{
						root._BC.RotateBoneLocal("head", 
						                         new Vector3(
							Random.Range(-15f, 0f),
							10 * _Hands.GetNaderiDir(),
							Random.Range(-5f, 5f)
							),
						                         0.25f,
						                         "neck",
						                         null);
						}
						NaderiTime = Time.time + 0.3f;
					}

					if(PressStep == 0) 
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
					}

					if(PressStep == 1) 
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.笑顔大);

						root._BC.RotateBoneLocal("chest", 
						                         new Vector3(0, NaderiSpeed, 0),
						                         0.1f,
						                         "hips",
						                         null);	

						NaderiSpeed *= -1;
					}

					if(PressStep >= 2)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.恍惚);

						root._BC.RotateBoneLocal("chest", 
						                         new Vector3(0, NaderiSpeed, 0),
						                         0.05f,
						                         "hips",
						                         null);	

						NaderiSpeed *= -1;
						if(root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) 
						{
							root._Live.UnkoTankValue = 200;
						}
					}

					if(PressStep == 3 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) 
					{
						root._Emotion.Namida(true);
					}

					if(PressStep == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) 
					{
						root._Live.UnkoTankValue = 200;
					}

					// The only path into step 99: a 無垢 target after four presses. Other behaviour
					// types stay in the press cycle until _NaderiHead is cleared.
					if(PressStep == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.無垢) 
					{
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
						step = 99;
					}

					UpdateTime = Time.time + 0.05f;
				}
				else if(step == 99)
				{
					//승천!
					root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE29_Pakin, 0, 0);

					root._Ghost.AutoRecover = false;
					root._Emotion.Namida(true);
					root._Anim.SetLayerWeight(1, 0f);
					root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;

					_Hands.SetRightHandState(HandScript.HandState.home);

					// The pauses here ignore _NaderiHead, so the dead-state sequence always
					// finishes once it has started.
					yield return new WaitForSeconds(2.0f);

					root._BC.ReturnToRotation("head", 0.1f, "neck");

					root._BC.ReturnToRotation("chest", 0.1f, "hips");

					root._BC.ReturnToRotation("upper_arm.L", 0.15f, "chest");

					root._BC.ReturnToRotation("upper_arm.R", 0.15f, "chest");

					root._BC.ReturnToRotation("forearm.L", 0.2f, "upper_arm.L");

					root._BC.ReturnToRotation("forearm.R", 0.2f, "upper_arm.R");

					root._BC.ReturnToRotation("thigh.R", 0.25f, "hips");

					root._BC.ReturnToRotation("thigh.L", 0.25f, "hips");

					_World.GetHUD ().PrintLiftText (false, false,false,false);

					yield return new WaitForSeconds(2.0f);

					root._Live.UnkoTankValue = 200;
					root._UM.OmoraFire();

					yield return new WaitForSeconds(2.0f);

					root._Live.UnkoTankValue = 200;
					root._UM.OmoraFire();

					if(root._World.GR_MinLivingJSTime > root._Live.LifeTime)
					{
						root._World.GR_MinLivingJSTime = root._Live.LifeTime;
					}

					// Empty names become the fallback label, and names over seven characters are
					// cut to seven before the lifetime text is appended.
					string output = root._Live.MyName;
					if (output == string.Empty) {
						output = "이름없는 실장";
					} else if (7 < output.Length) {
						output = output.Substring (0, 7);
					}
					output += " 쨩이 [승천]했습니다.\n사육기간：" + root._Live.LifeTimePrint();
					_Hands.StopNaderi();
					root._World.PrintInfo(output, null);
					// Skips the restore block below, leaving the target in its final dead state.
					yield break;
				}
			}
		}

		// Reached only when _NaderiHead is cleared before step 99. It restores the name and pose
		// with 0.1 s returns on every rotated bone.
		_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;

		root._Emotion.Namida(false);
		_Hands.StopNaderi();
		_Hands.SetRightHandState(HandScript.HandState.home, 0.1f);
		root._Emotion.HohoAka(false);

		root._BC.ReturnToRotation("head", 0.1f, "neck");

		root._BC.ReturnToRotation("chest", 0.1f, "hips");

		root._BC.ReturnToRotation("upper_arm.L", 0.1f, "chest");

		root._BC.ReturnToRotation("upper_arm.R", 0.1f, "chest");

		root._BC.ReturnToRotation("forearm.L", 0.1f, "upper_arm.L");

		root._BC.ReturnToRotation("forearm.R", 0.1f, "upper_arm.R");

		root._BC.ReturnToRotation("thigh.R", 0.1f, "hips");

		root._BC.ReturnToRotation("thigh.L", 0.1f, "hips");
	}
	
	
}
