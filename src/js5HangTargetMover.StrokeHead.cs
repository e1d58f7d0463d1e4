/*
 * Runs the head-stroking sequence as a coroutine. A size-dependent text suffix is picked once.
 * Then, once per frame, the loop checks _NaderiHead and, whenever the timer nextTime has passed,
 * advances a small state machine keyed by callIndex. Steps 0–2 move the right hand to the front
 * hair, start the stroke and pose the body. Step 3 re-runs every 0.05 s and escalates voice, face
 * and displayed name roughly every 2 s while raising Happy and lowering Danger. Clearing
 * _NaderiHead from outside restores the name and bones and ends the loop; for the 嫌い behaviour the
 * fourth escalation jumps to the terminal step 99.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour {

	/// <summary>
	/// The displayed name and the size are read from _TargetRoot._Live, while voice, face, bones
	/// and stats go through root.
	/// </summary>
	IEnumerator NaderiDameMode ( js5Root root, float aSpeed ) {
		// Gate for the callIndex state machine; starting at 0 lets step 0 run on the first check.
		float nextTime = 0f;
		// Separate 0.3 s gate for the head wobble inside step 3, independent of the 0.05 s step
		// timer.
		float nextTime2 = 0f;
		// Its sign flips on every step-3 chest rotation, so the chest alternates between +1.5 and
		// -1.5 degrees about y.
		float chestSwing = 1.5f;
		// Time of the last escalation; the next one fires once Time.time is more than 2 s past
		// this value.
		float timeAtDispStart = 0f;
		// Current step: 0, 1, 2, 3, or 99 for the terminal sequence.
		int callIndex = 0;
		// Counts escalations. Values 0–2 pick the next name text, 3 and above only add voices, and
		// 4 restores the original name.
		int hohiHohoTextIdx = 0;
		
		// The suffix chosen here is appended to every non-Daruma name text in step 3.
		string[] sizedNaderiTextL = new string[] { "레치?]", "레츄??]", "레츄웅?]" };
		string[] sizedNaderiTextM = new string[] { "테치?]", "테츄??]", "테츄웅?]" };
		string[] sizedNaderiTextW = new string[] { "테스?]", "테슷??]", "테스웅?]" };
		string[] sizedNaderiTextX = new string[] { "데스?]", "데슷??]", "데뎃?]", "데스요?]", "데스웅?]" };
		string nadeNadeText = "";
		// Size 1 uses the M list, L uses the W list and XL uses the X list; any other size falls
		// through to the L list.
		if ( _TargetRoot._Live.Size == 1 )	nadeNadeText = ( sizedNaderiTextM[Random.Range(0,sizedNaderiTextM.Length)] );
		else if ( _TargetRoot._Live.Size == js5LiveMgr.TargetSize.L )	nadeNadeText = ( sizedNaderiTextW[Random.Range(0,sizedNaderiTextW.Length)] );
		else if ( _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL )	nadeNadeText = ( sizedNaderiTextX[Random.Range(0,sizedNaderiTextX.Length)] );
		else	nadeNadeText = ( sizedNaderiTextL[Random.Range(0,sizedNaderiTextL.Length)] );
		
		// ナデられる
		while ( true ) {
			// Checked before the yield, so clearing _NaderiHead takes effect on the next frame.
			// Tears, hand and eight bones are reset over 0.1 s before leaving.
			if ( _NaderiHead == false )
			{
				_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
				root._Emotion.Namida( false );
				_Hands.StopNaderi();
				_Hands.SetRightHandState( HandScript.HandState.home, 0.1f );
				root._Emotion.HohoAka( false );
				root._BC.ReturnToRotation( "head", 0.1f, "neck" );
				root._BC.ReturnToRotation( "chest", 0.1f, "hips" );
				root._BC.ReturnToRotation( "upper_arm.L", 0.1f, "chest" );
				root._BC.ReturnToRotation( "upper_arm.R", 0.1f, "chest" );
				root._BC.ReturnToRotation( "forearm.L", 0.1f, "upper_arm.L" );
				root._BC.ReturnToRotation( "forearm.R", 0.1f, "upper_arm.R" );
				root._BC.ReturnToRotation( "thigh.R", 0.1f, "hips" );
				root._BC.ReturnToRotation( "thigh.L", 0.1f, "hips" );
				break;
			}
			// Yielding first means at most one state step runs per frame.
			yield return null;
			if ( nextTime < Time.time ) {
				switch ( callIndex ) {
				// Aims the right hand at front_hair01 in the naderi pose, then waits 0.25 s before
				// starting the stroke.
				case 0:
					{
						_Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair01").go);
						_Hands.SetRightHandState( HandScript.HandState.movetarget, 0f );
						_Hands.SetRightHandPose( HandScript.RHandPose.naderi);
						callIndex++;
						nextTime = Time.time + 0.25f;
					}
					break;
				// Starts the stroking motion and waits 0.1 s before posing the body.
				case 1:
					{
						_Hands.StartNaderi();
						callIndex++;
						nextTime = Time.time + 0.10f;
					}
					break;
				// Raises both upper arms to 90 degrees, bends the forearms and lifts the thighs.
				// It then schedules the first escalation: timeAtDispStart equals nextTime,
				// randomly 0.5–2 s ahead, so a roll of 1.2 s puts the first escalation about 3.2 s
				// from now.
				case 2:
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.C06_ちゃーあq,1f);
						root._Face.SetFaceType( js5Face.JsFacePreset.半目寝ぼけ);
						root._BC.RotateBoneLocal("upper_arm.L",new Vector3(90f,0f,0f),0.1f,"chest");
						root._BC.RotateBoneLocal("upper_arm.R",new Vector3(90f,0f,0f),0.1f,"chest");
						root._BC.RotateBoneLocal("forearm.L",new Vector3(0f,-30f,-50f),0.2f,"upper_arm.L");
						root._BC.RotateBoneLocal("forearm.R",new Vector3(0f,30f,50f),0.2f,"upper_arm.R");
						root._BC.RotateBoneLocal( "thigh.L", new Vector3(150f,0f,20f), 0.1f, "hips" );
						root._BC.RotateBoneLocal( "thigh.R", new Vector3(150f,0f,-20f), 0.1f, "hips" );
						callIndex++;
						timeAtDispStart = nextTime = Time.time + Random.Range (0.5f, 2f);
						hohiHohoTextIdx = 0;
					
						// Both lift-danger flags are cleared on entering the stroke. The name then
						// depends on Daruma and, if not Daruma, on L/XL versus smaller sizes.
						_LiftDangerMode = false;
						_SetLiftDangerMode = false;
						if ( _TargetRoot._Live.Daruma == false ) {
							if ( _TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL ) {
								_TargetRoot._Live.MyName = "[데뎃?]";
							} else {
								_TargetRoot._Live.MyName = "[테에?]";
							}
						} else {
							_TargetRoot._Live.MyName = "[하무라뾰!!]";
						}
					}
					break;
				// Runs every 0.05 s until _NaderiHead is cleared or the 嫌い branch switches to 99.
				case 3:
					{
						// Each escalation plays a voice and, for indexes 0–2, sets a name text
						// chosen by Daruma and JSBEhav.
						if ( timeAtDispStart + 2f < Time.time ) {
							if ( hohiHohoTextIdx == 0 ) {
								root._Sound.PlayVoice( js5SndMap.VoiceMap.C04_茶亜qu, 1f );
								
								if ( _TargetRoot._Live.Daruma == false ) {
									if ( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
										_TargetRoot._Live.MyName = "[어딜 만지는 " + nadeNadeText;
									} else 	if ( root._Live.JSBEhav == js5LiveMgr.JSBehavType.嫌い ) {
										_TargetRoot._Live.MyName = "[아야아야는 싫은 " + nadeNadeText;
									} else {
										_TargetRoot._Live.MyName = "[쓰다듬어 주는 " + nadeNadeText;
									}
								} else {
									_TargetRoot._Live.MyName = "[루빠모!?]";
								}
							}
							
							if ( hohiHohoTextIdx == 1 ) {
								root._Sound.PlayVoice( js5SndMap.VoiceMap.TCH09_手っ地ーq, 1f );
								if ( _TargetRoot._Live.Daruma == false ) {
									if ( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
										_TargetRoot._Live.MyName = "[똥닌겐이 제법인 " + nadeNadeText;
									} else 	if ( root._Live.JSBEhav == js5LiveMgr.JSBehavType.嫌い ) {
										_TargetRoot._Live.MyName = "[좀 힘든 " + nadeNadeText;
									} else {
										_TargetRoot._Live.MyName = "[기분 좋은 " + nadeNadeText;
									}
								} else {
									_TargetRoot._Live.MyName = "[메빠소?!]";
								}
							}
							
							if ( hohiHohoTextIdx == 2 ) {
								root._Sound.PlayVoice( js5SndMap.VoiceMap.TCU05_テチュゥq, 1f );
								if ( _TargetRoot._Live.Daruma == false ) {
									if ( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
										_TargetRoot._Live.MyName = "[와타시에게 메로메로된 " + nadeNadeText;
									} else 	if ( root._Live.JSBEhav == js5LiveMgr.JSBehavType.嫌い ) {
										_TargetRoot._Live.MyName = "[이제.. 다메 " + nadeNadeText;
									} else {
										_TargetRoot._Live.MyName = "[좀 더 해주시는 " + nadeNadeText;
									}
								} else {
									_TargetRoot._Live.MyName = "[하무라뾰? 루빠모! 메빠소!?]";
								}
							}
							
							// From the fourth escalation on, this voice repeats every escalation
							// for as long as stroking continues.
							if ( 3 <= hohiHohoTextIdx ) {
								root._Sound.PlayVoice( js5SndMap.VoiceMap.TH02_テ火q, 1f );
							}
							// Draws one of three entries, two of which are none, so the extra
							// voice plays only part of the time; the name goes back to OrigName.
							if ( 4 <= hohiHohoTextIdx ) {
								root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[3] {js5SndMap.VoiceMap.TE07_てっr,js5SndMap.VoiceMap.none,js5SndMap.VoiceMap.none}, null, 0f );
								_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
							}
							
							hohiHohoTextIdx++;
							timeAtDispStart = Time.time;
							// Applied once per escalation; no bounds are enforced here.
							root._Live.Happy += 10f;
							root._Live.Danger -= 10f;
						} 
						// Nods the head about every 0.3 s, using the hand's stroke direction for
						// the yaw. For 嫌い this stops once two escalations have happened.
						if ( nextTime2 < Time.time ) {
							if ( ( root._Live.JSBEhav != js5LiveMgr.JSBehavType.嫌い ) || ( hohiHohoTextIdx < 2 ) ) {
								root._BC.RotateBoneLocal( "head", 
									new Vector3(Random.Range (-15f,0f),10f * _Hands.GetNaderiDir(),Random.Range (-5f,5f)), 
									0.25f, "neck" );
							}
							nextTime2 = Time.time + 0.30f; 
						}
						
						// Face escalates with the index: 笑顔中, then 笑顔大 with chest swing, then 恍惚
						// with a faster 0.05 s swing.
						if ( hohiHohoTextIdx == 0 )	root._Face.SetFaceType( js5Face.JsFacePreset.笑顔中);
						if ( hohiHohoTextIdx == 1 ) {
							root._Face.SetFaceType( js5Face.JsFacePreset.笑顔大);	
							root._BC.RotateBoneLocal( "chest", new Vector3(0f,chestSwing,0f), 0.1f, "hips" );
							chestSwing *= -1f;					
						}
						if ( 2 <= hohiHohoTextIdx ) {
							root._Face.SetFaceType( js5Face.JsFacePreset.恍惚);
							root._BC.RotateBoneLocal( "chest", new Vector3(0f,chestSwing,0f), 0.05f, "hips" );
							chestSwing *= -1f;					
							// Refilled every 0.05 s while at index 2 or above for 糞蟲.
							if ( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
								root._Live.UnkoTankValue = 200;
							}
						}
						// For 嫌い, tears start at the third escalation.
						if ( hohiHohoTextIdx == 3 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.嫌い ) {
							root._Emotion.Namida( true );
						}
						if ( hohiHohoTextIdx == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) {
							root._Live.UnkoTankValue = 200;
						}
						// Only 嫌い leaves step 3 on its own, after the fourth escalation; other
						// behaviours stay here until _NaderiHead is cleared.
						if ( hohiHohoTextIdx == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.嫌い ) {
							_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
							callIndex = 99;
						}
						nextTime = Time.time + 0.05f;
					}
					break;
				// The WaitForSeconds yields pause the whole coroutine, so _NaderiHead is not
				// checked during these roughly 6 s. yield break ends the loop for good.
				case 99:
					{
						root._Sound.PlayEffect( 0, js5SndMap.EffectMap.SE29_Pakin, 0f, 0f );
						root._Ghost.AutoRecover = false;
						root._Emotion.Namida( true );
						root._Anim.SetLayerWeight(1,0f);
						// Marks the target dead; AutoRecover is turned off beforehand and the hand
						// is sent home right after.
						root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
						_Hands.SetRightHandState( HandScript.HandState.home, 0f );
						yield return new WaitForSeconds(2f);
						root._BC.ReturnToRotation( "head", 0.1f, "neck" );
						root._BC.ReturnToRotation( "chest", 0.1f, "hips" );
						root._BC.ReturnToRotation( "upper_arm.L", 0.15f, "chest" );
						root._BC.ReturnToRotation( "upper_arm.R", 0.15f, "chest" );
						root._BC.ReturnToRotation( "forearm.L", 0.2f, "upper_arm.L" );
						root._BC.ReturnToRotation( "forearm.R", 0.2f, "upper_arm.R" );
						root._BC.ReturnToRotation( "thigh.R", 0.25f, "hips" );
						root._BC.ReturnToRotation( "thigh.L", 0.25f, "hips" );
						_World.GetHUD().PrintLiftText( false, false, false, false );
						yield return new WaitForSeconds(2f);
						root._Live.UnkoTankValue = 200;
							root._UM.OmoraFire();
						yield return new WaitForSeconds(2f);
						root._Live.UnkoTankValue = 200;
							root._UM.OmoraFire();
						// Keeps the world's record of the shortest lifetime.
						if ( root._World.GR_MinLivingJSTime > root._Live.LifeTime )
						{
							root._World.GR_MinLivingJSTime = root._Live.LifeTime;
						}
						
						// Coming from 182, MyName already holds OrigName. An empty name gets a
						// fallback and anything longer than 7 characters is cut, so a 10-character
						// name keeps its first 7.
						string msg = root._Live.MyName;
						if ( msg == string.Empty )
						{
							msg = "이름없는 실장";
						}
						else if ( 7 < msg.Length )
						{
							msg = msg.Substring( 0, 7 );
						}
						
						msg = msg
							+ " 쨩이 [승천]했습니다."
							+ "\n사육기간："+root._Live.LifeTimePrint();
							
						_Hands.StopNaderi();
						root._World.PrintInfo( msg,null );
						yield break;
					}
				}
			}
		}
	}

}
