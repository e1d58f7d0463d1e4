/*
 * Drives a timed hair-pluck sequence as a Unity coroutine. A dummy copy of the character's bones
 * is matched to the live skeleton every frame until the hair is pulled off. After that, the dummy
 * is parented to the right hand. The outer loop runs while either pluck flag is set and advances a
 * step counter whenever Time.time passes nextTime, so each step sets the delay before the next.
 * Steps 0 to 2 grab the hair and run a struggle that speeds up and escalates voices, and step 3
 * performs the pluck. Step 3 then enters an inner loop for reaction steps 4 to 10 before resetting
 * the pose and hand.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour
{
	public IEnumerator HairPluck(js5Root root, js5HangTargetMover.HairType type)
	{
		// Struggle limb angles and head yaw: each struggle pass sends them and then flips their
		// signs so the limbs alternate, e.g. thigh.L goes 150, -150, 150.
		float thighLAngle = 150f;
		float thighRAngle = -150f;
		float armLAngle = 40f;
		float armRAngle = 40f;
		float headSwing = 2.5f;
		// step selects the state-machine branch; cryStep counts voice escalations, becoming 1
		// after the first struggle voice, 2 when Namida(true) is called, and 3 after the voice in
		// step 6.
		int step = 0;
		int cryStep = 0;
		// nextTime gates every step: a branch runs only on a frame where Time.time exceeds it, so
		// starting at 0 lets step 0 run on the first pass.
		float nextTime = 0f;
		float struggleInterval = 0.2f;
		// struggleStart marks when step 2 can first run; waitStart times the later idle and shake
		// phases.
		float struggleStart = 0f;
		float waitStart = 0f;
		// holding keeps the post-pluck inner loop running; that loop ends only through its break
		// at step 10 or the early yield break.
		bool holding = false;
		// Bones of the dummy copy, fetched once on the first loop pass.
		GameObject hairDummy = null;
		Transform hairCenter = null;
		Transform hairSpine = null;
		Transform hairChest = null;
		Transform hairNeck = null;
		Transform hairHead = null;
		Transform hairFront01 = null;
		Transform hairFront02 = null;
		Transform hairBackL01 = null;
		Transform hairBackL02 = null;
		Transform hairBackL03 = null;
		Transform hairBackL04 = null;
		Transform hairBackR01 = null;
		Transform hairBackR02 = null;
		Transform hairBackR03 = null;
		Transform hairBackR04 = null;
		// Live skeleton bones whose world poses are copied onto the dummy each frame before the
		// pluck.
		Transform jsCenter = root._Bone.GetBone("hips").tr;
		Transform jsSpine = root._Bone.GetBone("spine").tr;
		Transform jsChest = root._Bone.GetBone("chest").tr;
		Transform jsNeck = root._Bone.GetBone("neck").tr;
		Transform jsHead = root._Bone.GetBone("head").tr;
		Transform jsHairFront01 = root._Bone.GetBone("front_hair01").tr;
		Transform jsHairFront02 = root._Bone.GetBone("front_hair02").tr;
		Transform jsHairBackL01 = root._Bone.GetBone("back_hair01.L").tr;
		Transform jsHairBackL02 = root._Bone.GetBone("back_hair02.L").tr;
		Transform jsHairBackL03 = root._Bone.GetBone("back_hair03.L").tr;
		Transform jsHairBackL04 = root._Bone.GetBone("back_hair04.L").tr;
		Transform jsHairBackR01 = root._Bone.GetBone("back_hair01.R").tr;
		Transform jsHairBackR02 = root._Bone.GetBone("back_hair02.R").tr;
		Transform jsHairBackR03 = root._Bone.GetBone("back_hair03.R").tr;
		Transform jsHairBackR04 = root._Bone.GetBone("back_hair04.R").tr;
		// Suffixes picked at random by the target's size; dialogSize2 has five entries and the
		// others six, and Random.Range with int bounds excludes the upper bound, so the index
		// always stays within the array.
		string[] dialogSize0 = new string[6] { "레치]", "레치..]", "레칫!!]", "레챠!!]", "레챠아아]", "레챠아악]" };
		string[] dialogSize1 = new string[6] { "테치]", "테치..]", "테칫!!]", "테챠!!]", "테챠아아]", "테챠아악]" };
		string[] dialogSize2 = new string[5] { "테스]", "테스..]", "테슷!!]", "테샤!!]", "테샤아아]" };
		string[] dialogSize3 = new string[6] { "데스]", "데스..]", "데스우]", "데슷!!]", "데샤!!]", "데샤아아]" };
		// If both flags clear before step 3, the coroutine ends here without running the cleanup
		// at the end of step 3.
		while (this._PluckHairFront || this._PluckHairBack)
		{
			if (hairDummy == null)
			{
				// Any type other than Front uses the back-hair dummy.
				hairDummy = ((type != js5HangTargetMover.HairType.Front) ? this._HairBackDummy : this._HairFrontDummy);
				js5Bone bones = hairDummy.GetComponent<js5Bone>();
				hairCenter = bones.GetBone("hips").tr;
				hairSpine = bones.GetBone("spine").tr;
				hairChest = bones.GetBone("chest").tr;
				hairNeck = bones.GetBone("neck").tr;
				hairHead = bones.GetBone("head").tr;
				hairFront01 = bones.GetBone("front_hair01").tr;
				hairFront02 = bones.GetBone("front_hair02").tr;
				hairBackL01 = bones.GetBone("back_hair01.L").tr;
				hairBackL02 = bones.GetBone("back_hair02.L").tr;
				hairBackL03 = bones.GetBone("back_hair03.L").tr;
				hairBackL04 = bones.GetBone("back_hair04.L").tr;
				hairBackR01 = bones.GetBone("back_hair01.R").tr;
				hairBackR02 = bones.GetBone("back_hair02.R").tr;
				hairBackR03 = bones.GetBone("back_hair03.R").tr;
				hairBackR04 = bones.GetBone("back_hair04.R").tr;
			}
			// One frame passes per iteration, so the copying and timing below run once per frame.
			yield return null;
			// The torso and head chain is copied on every pass, but only the hair bones of the
			// chosen type are.
			hairDummy.transform.position = root._transform.position;
			hairCenter.position = jsCenter.position;
			hairSpine.position = jsSpine.position;
			hairChest.position = jsChest.position;
			hairCenter.rotation = jsCenter.rotation;
			hairSpine.rotation = jsSpine.rotation;
			hairChest.rotation = jsChest.rotation;
			hairNeck.position = jsNeck.position;
			hairHead.position = jsHead.position;
			hairNeck.rotation = jsNeck.rotation;
			hairHead.rotation = jsHead.rotation;
			if (type == js5HangTargetMover.HairType.Front)
			{
				hairFront01.position = jsHairFront01.position;
				hairFront02.position = jsHairFront02.position;
				hairFront01.rotation = jsHairFront01.rotation;
				hairFront02.rotation = jsHairFront02.rotation;
			}
			else
			{
				hairBackL01.position = jsHairBackL01.position;
				hairBackL02.position = jsHairBackL02.position;
				hairBackL03.position = jsHairBackL03.position;
				hairBackL04.position = jsHairBackL04.position;
				hairBackL01.rotation = jsHairBackL01.rotation;
				hairBackL02.rotation = jsHairBackL02.rotation;
				hairBackL03.rotation = jsHairBackL03.rotation;
				hairBackL04.rotation = jsHairBackL04.rotation;
				hairBackR01.position = jsHairBackR01.position;
				hairBackR02.position = jsHairBackR02.position;
				hairBackR03.position = jsHairBackR03.position;
				hairBackR04.position = jsHairBackR04.position;
				hairBackR01.rotation = jsHairBackR01.rotation;
				hairBackR02.rotation = jsHairBackR02.rotation;
				hairBackR03.rotation = jsHairBackR03.rotation;
				hairBackR04.rotation = jsHairBackR04.rotation;
			}
			if (nextTime < Time.time)
			{
				// Step 0 calls RotateBoneLocal on the hair bone, sends the right hand to a hair
				// bone and sets its pose; nextTime is left alone, so step 1 runs on the next
				// frame.
				if (step == 0)
				{
					if (type == js5HangTargetMover.HairType.Front)
					{
						root._BC.RotateBoneLocal("front_hair02", new Vector3(-60f, 0f, 0f), 0.15f, "head", null);
						// The hand aims at front_hair03 for front hair and at back_hair04.R for
						// back hair.
						this._Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair03").go);
						this._Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
						this._Hands.SetRightHandPose(HandScript.RHandPose.pick);
					}
					else
					{
						root._BC.RotateBoneLocal("back_hair01.L", new Vector3(-20f, 0f, 0f), 0.15f, "head", null);
						root._BC.RotateBoneLocal("back_hair01.R", new Vector3(-20f, 0f, 0f), 0.15f, "head", null);
						this._Hands.SetRightHandMoveTarget(root._Bone.GetBone("back_hair04.R").go);
						this._Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
						this._Hands.SetRightHandPose(HandScript.RHandPose.nigiri);
					}
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
					step++;
				}
				else if (step == 1)
				{
					// One of two voices is picked with equal weights, and its returned length sets
					// both the head rotation duration and the delay before step 2.
					float voiceLength = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[2]
					{
						js5SndMap.VoiceMap.TE06_てーq,
						js5SndMap.VoiceMap.TCA09_手u茶q
					}, new float[2] { 0.5f, 0.5f });
					if (type == js5HangTargetMover.HairType.Front)
					{
						root._BC.RotateBoneLocal("head", new Vector3(-40f, 0f, 0f), 0.25f + voiceLength, "neck", null);
					}
					else
					{
						root._BC.RotateBoneLocal("head", new Vector3(10f, 0f, 0f), 0.5f + voiceLength, "neck", null);
					}
					root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
					nextTime = Time.time + voiceLength;
					step++;
					// Because struggleStart equals the first moment step 2 can run, the 1.2 s and
					// 3 s thresholds count from the start of the struggle.
					struggleStart = nextTime;
				}
				else if (step == 2)
				{
					// The first struggle pass, with cryStep 0, sets no line; later passes set
					// MyName to a prefix chosen by behaviour type plus a random size-based suffix.
					if (cryStep > 0)
					{
						string dialog = string.Empty;
						// Size checks run in order, and any size matching none of them uses
						// dialogSize0.
						if (this._TargetRoot._Live.Size == 1)
						{
							dialog = dialogSize1[Random.Range(0, dialogSize1.Length)];
						}
						else if (this._TargetRoot._Live.Size == js5LiveMgr.TargetSize.L)
						{
							dialog = dialogSize2[Random.Range(0, dialogSize2.Length)];
						}
						else if (this._TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
						{
							dialog = dialogSize3[Random.Range(0, dialogSize3.Length)];
						}
						else
						{
							dialog = dialogSize0[Random.Range(0, dialogSize0.Length)];
						}
						if (type == js5HangTargetMover.HairType.Front)
						{
							root._BC.RotateBoneLocal("head", new Vector3(-40f, headSwing, 0f), struggleInterval, "neck", null);
							// Only the three listed behaviour types change MyName; for any other
							// type the previous value stays.
							if (this._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
							{
								this._TargetRoot._Live.MyName = "[똥닌겐! 그 손 치우는 " + dialog;
							}
							if (this._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
							{
								this._TargetRoot._Live.MyName = "[앞머리를 뽑으면 안되는 " + dialog;
							}
							if (this._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.Normal)
							{
								this._TargetRoot._Live.MyName = "[앞머리씨에서 손 치우는 " + dialog;
							}
						}
						else
						{
							root._BC.RotateBoneLocal("head", new Vector3(10f, headSwing, 0f), struggleInterval, "neck", null);
							if (this._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
							{
								this._TargetRoot._Live.MyName = "[세레브한 뒷머리는 안되는 " + dialog;
							}
							if (this._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
							{
								this._TargetRoot._Live.MyName = "[뒷머리를 가져가지 마는 " + dialog;
							}
							if (this._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.Normal)
							{
								this._TargetRoot._Live.MyName = "[소중한 뒷머리씨는 다메 " + dialog;
							}
						}
					}
					// Limbs go to the current angles over struggleInterval, and the sign flips
					// below make the next pass swing the other way.
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLAngle), struggleInterval, "chest", null);
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRAngle), struggleInterval, "chest", null);
					root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, 0f), struggleInterval, "hips", null);
					root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, 0f), struggleInterval, "hips", null);
					headSwing *= -1f;
					thighLAngle *= -1f;
					thighRAngle *= -1f;
					armLAngle *= -1f;
					armRAngle *= -1f;
					// The next pass comes struggleInterval minus 0.02 s later: 0.18 s at first,
					// then 0.08 s once the interval drops to 0.1.
					nextTime = Time.time + struggleInterval - 0.02f;
					// Only one escalation fires per pass, checked from cryStep 2 down: cryStep 0
					// fires on the first pass, 1 waits until 1.2 s after struggleStart, and 2
					// moves to the pluck once 3 s have passed.
					if (cryStep == 2 && struggleStart + 3f < Time.time)
					{
						step++;
					}
					else if (cryStep == 1 && struggleStart + 1.2f < Time.time)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛中);
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f);
						root._Emotion.Namida(true);
						// Halving the interval doubles the swing rate for the rest of step 2.
						struggleInterval = 0.1f;
						cryStep++;
					}
					else if (cryStep == 0)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f, 0f);
						cryStep++;
					}
				}
				else if (step == 3)
				{
					// Once parented to the hand, the dummy follows it; the per-frame bone copy
					// above no longer runs, because control stays in the inner loop until the
					// coroutine ends.
					hairDummy.transform.parent = this._RightHandObject.transform;
					if (type == js5HangTargetMover.HairType.Front)
					{
						hairHead.position -= new Vector3(0f, 0.05f, 0f);
						hairFront01.position += new Vector3(0f, 0.03f, 0f);
						hairFront02.position += new Vector3(0f, 0.03f, 0f);
					}
					else
					{
						hairHead.position += new Vector3(0f, 0.1f, 0f);
					}
					root._Live.Danger += 50f;
					root._Live.Happy -= 150f;
					root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f, 0f);
					root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0f);
					if (type == js5HangTargetMover.HairType.Front)
					{
						// The hair-set value is zeroed and the world pluck total counted; MyName
						// goes back to OrigName, replacing the struggle line.
						root._Live.HairFrontSet = 0;
						root._BC.RotateBoneLocal("head", new Vector3(-80f, 0f, 0f), 0.05f, "neck", null);
						this._World.GR_HairFrontPluckCnt++;
						this._TargetRoot._Live.MyName = this._TargetRoot._Live.OrigName;
					}
					else
					{
						root._Live.HairBackSet = 0;
						root._BC.RotateBoneLocal("head", new Vector3(80f, 0f, 0f), 0.05f, "neck", null);
						this._World.GR_HairBackPluckCnt++;
						this._TargetRoot._Live.MyName = this._TargetRoot._Live.OrigName;
					}
					// The flags passed are: whether each hair value equals 1, and whether MyName
					// is non-empty.
					this._World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1, root._Live.MyName != string.Empty);
					this._Hands.SetRightHandMoveTarget(this._HangUpperTarget);
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
					root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
					root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
					root._Face.SetFaceType(js5Face.JsFacePreset.怒り小);
					nextTime = Time.time + 0.05f;
					// HairPluckCnt is read before the increment below: with 0 the full reaction
					// from step 4 runs, and with 1 it jumps straight to step 8.
					if (root._Live.HairPluckCnt == 0)
					{
						step++;
					}
					if (root._Live.HairPluckCnt == 1)
					{
						step = 8;
					}
					holding = true;
					this._SetLiftDangerMode = true;
					root._Live.HairPluckCnt++;
					while (holding)
					{
						yield return null;
						// If the other hair type's flag is set while holding, the dummy parts are
						// reset and the coroutine ends at once, skipping the cleanup below.
						if ((this._PluckHairFront && type == js5HangTargetMover.HairType.Back) || (this._PluckHairBack && type == js5HangTargetMover.HairType.Front))
						{
							this.ResetHairParts();
							yield break;
						}
						if (nextTime < Time.time)
						{
							// Steps 4 and 5 turn the head the opposite way from its pluck angle
							// and back to neutral, 0.05 s each, then wait 2 s.
							if (step == 4)
							{
								if (type == js5HangTargetMover.HairType.Front)
								{
									root._BC.RotateBoneLocal("head", new Vector3(30f, 0f, 0f), 0.05f, "neck", null);
								}
								else
								{
									root._BC.RotateBoneLocal("head", new Vector3(-30f, 0f, 0f), 0.05f, "neck", null);
								}
								nextTime = Time.time + 0.05f;
								step++;
							}
							else if (step == 5)
							{
								root._BC.RotateBoneLocal("head", new Vector3(0f, 0f, 0f), 0.05f, "neck", null);
								nextTime = Time.time + 2f;
								step++;
								// Because waitStart is set here, step 6's 4 s limit includes the 2
								// s delay: step 6 runs at about 2, 3, 4 and 5 s and moves on at
								// the first check past 4 s.
								waitStart = Time.time;
								headSwing = 30f;
							}
							else if (step == 6)
							{
								// The head yaws by ±30 over 1 s per pass; the voice below plays at
								// most once, because cryStep moves from 2 to 3, and only if the
								// struggle reached cryStep 2.
								root._BC.RotateBoneLocal("head", new Vector3(0f, headSwing, 0f), 1f, "neck", null);
								root._Face.SetFaceType(js5Face.JsFacePreset.none);
								if (cryStep == 2)
								{
									root._Sound.PlayVoice(js5SndMap.VoiceMap.TE03_テq, 0.5f, 0f);
									cryStep++;
								}
								headSwing *= -1f;
								nextTime = Time.time + 1f;
								if (waitStart + 4f < Time.time)
								{
									step++;
								}
							}
							else if (step == 7)
							{
								// Step 7 rotates the head toward the player's eye in world space
								// and waits 2 s.
								root._BC.RotateBoneWorld("head", this._World.GetPlayerEye(), 0.2f, "neck");
								root._Sound.PlayVoice(js5SndMap.VoiceMap.TE06_てーq, 0.5f, 0f);
								nextTime = Time.time + 2f;
								step++;
							}
							else if (step == 8)
							{
								root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
								root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f, 0f);
								root._BC.RotateBoneLocal("forearm.L", new Vector3(0f, -30f, -80f), 0.05f, "upper_arm.L", null);
								root._BC.RotateBoneLocal("forearm.R", new Vector3(0f, 30f, 80f), 0.05f, "upper_arm.R", null);
								root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.05f, "hips", null);
								root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.05f, "hips", null);
								// nextTime is not advanced, so step 9 begins on the next frame and
								// shakes the head ±5 every 0.05 s for 2 s from waitStart.
								step++;
								waitStart = Time.time;
								headSwing = 5f;
							}
							else if (step == 9)
							{
								root._BC.RotateBoneLocal("head", new Vector3(-30f, headSwing, 0f), 0.05f, "neck", null);
								headSwing *= -1f;
								nextTime = Time.time + 0.05f;
								if (waitStart + 2f < Time.time)
								{
									step++;
								}
							}
							else if (step == 10)
							{
								// Leaves the holding loop, since holding itself is never cleared.
								break;
							}
						}
					}
					// Cleanup after a finished sequence resets the hair parts and calls
					// ReturnToRotation on the hair bones rotated in step 0. It also calls
					// DequeRotate on the chest and forearms, calls Namida(false), and sends the
					// right hand home over 0.5 s.
					this.ResetHairParts();
					root._BC.ReturnToRotation("front_hair02", 0f, "head");
					root._BC.ReturnToRotation("back_hair01.L", 0f, "head");
					root._BC.ReturnToRotation("back_hair01.R", 0f, "head");
					root._BC.DequeRotate("chest");
					root._BC.DequeRotate("forearm.L");
					root._BC.DequeRotate("forearm.R");
					root._Emotion.Namida(false);
					this._Hands.SetRightHandMoveTarget(this._HangUpperTarget);
					this._Hands.SetRightHandState(HandScript.HandState.home, 0.5f);
					// Ends the coroutine directly, so the outer loop is not resumed.
					yield break;
				}
			}
		}
	}
}
