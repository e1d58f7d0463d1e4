/*
 * Animates a coroutine in which a hanging target's front or back hair is pulled, plucked, and then
 * used to lift the target. A dummy rig, chosen by hair type, copies the target's live bone poses
 * every frame. After the pluck, the dummy is parented to the right hand so the hand carries the
 * pose. A step counter, gated by a timer, sequences poses, faces and voices. Steps 0 to 3 run
 * while a pluck flag on the mover is set. Steps 4 to 10 run only after a pluck succeeds, and
 * leaving after step 10 restores bones, tears and the right hand's home state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class js5HangTargetMover : MonoBehaviour
{
	/// <summary>
	/// Runs one pluck attempt. The type argument selects the dummy rig, which hair bones are
	/// traced, and the head direction of each pull. Size, behaviour and name are read from
	/// mover._TargetRoot, while bone, face, sound and stat calls go to root.
	/// </summary>
	private IEnumerator HairPluckTask(js5Root root, js5HangTargetMover mover, HairType type)
	{
		// Limb swing angles. Each struggle tick in step 2 poses with the current sign and then
		// negates it, so the left thigh goes to 150, then -150, then 150, which produces a flail.
		float thighLAngle = 150f;
		float thighRAngle = -150f;
		float armLAngle = 40f;
		float armRAngle = 40f;
		float headSwing = 2.5f;
		// step is the state index shared by both loops. voiceStep counts the escalating cries in
		// step 2 and is checked again in step 6.
		int step = 0;
		int voiceStep = 0;
		// timer is the Time.time after which the current step may act. Its starting value of 0
		// lets step 0 act on the first frame.
		float timer = 0f;
		// speed is both the rotation duration and the tick interval in step 2. It drops to 0.1
		// after the second cry, which doubles the flail rate.
		float speed = 0.2f;
		float waitStart = 0f;
		float struggleStart = 0f;
		// plucked is set only in step 3 and decides whether the lift phase runs at all.
		bool plucked = false;
		string howl;

		// The dummy is resolved on the first pass of the pull loop, because which dummy is used
		// depends on type.
		GameObject handleDummy = null;

		Transform hipDummy = null;
		Transform spineDummy = null;
		Transform chestDummy = null;
		Transform neckDummy = null;
		Transform headDummy = null;
		Transform frontHair1Dummy = null;
		Transform frontHair2Dummy = null;
		Transform backHair1RDummy = null;
		Transform backHair2RDummy = null;
		Transform backHair3RDummy = null;
		Transform backHair4RDummy = null;
		Transform backHair1LDummy = null;
		Transform backHair2LDummy = null;
		Transform backHair3LDummy = null;
		Transform backHair4LDummy = null;

		// Live bones of the target, looked up once. The dummy bones below copy these every frame
		// until the pluck breaks out of the pull loop.
		Transform rootHipBone = root._Bone.GetBone("hips").tr;
		Transform rootSpineBone = root._Bone.GetBone("spine").tr;
		Transform rootChestBone = root._Bone.GetBone("chest").tr;
		Transform rootNeckBone = root._Bone.GetBone("neck").tr;
		Transform rootHeadBone = root._Bone.GetBone("head").tr;
		Transform rootFrontHair1Bone = root._Bone.GetBone("front_hair01").tr;
		Transform rootFrontHair2Bone = root._Bone.GetBone("front_hair02").tr;
		Transform rootBackHair1LBone = root._Bone.GetBone("back_hair01.L").tr;
		Transform rootBackHair2LBone = root._Bone.GetBone("back_hair02.L").tr;
		Transform rootBackHair3LBone = root._Bone.GetBone("back_hair03.L").tr;
		Transform rootBackHair4LBone = root._Bone.GetBone("back_hair04.L").tr;
		Transform rootBackHair1RBone = root._Bone.GetBone("back_hair01.R").tr;
		Transform rootBackHair2RBone = root._Bone.GetBone("back_hair02.R").tr;
		Transform rootBackHair3RBone = root._Bone.GetBone("back_hair03.R").tr;
		Transform rootBackHair4RBone = root._Bone.GetBone("back_hair04.R").tr;

		// Cry suffixes grouped by target size. One entry is picked once per call and appended to
		// the plea written into the name during step 2.
		string[] howlsSize0 = new string[]
		{
			"레치]",
			"레치..]",
			"레칫!!]",
			"레챠!!]",
			"레챠아아]",
			"레챠아악]",
		};
		string[] howlsSize1 = new string[]
		{
			"테치]",
			"테치..]",
			"테칫!!]",
			"테챠!!]",
			"테챠아아]",
			"테챠아악]",
		};
		string[] howlsSize2 = new string[]
		{
			"테스]",
			"테스..]",
			"테슷!!]",
			"테샤!!]",
			"테샤아아]",
		};
		string[] howlsSize3 = new string[]
		{
			"데스]",
			"데스..]",
			"데스우]",
			"데슷!!]",
			"데샤!!]",
			"데샤아아]",
		};

		// Size 1 uses the second table, L the third, XL the fourth, and any other size the first.
		// Random.Range with int bounds excludes the upper bound, so the index always lies inside
		// the chosen array.
		if (mover._TargetRoot._Live.Size == 1)
		{
			howl = howlsSize1[UnityEngine.Random.Range(0, howlsSize1.Length)];
		}
		else if (mover._TargetRoot._Live.Size == js5LiveMgr.TargetSize.L)
		{
			howl = howlsSize2[UnityEngine.Random.Range(0, howlsSize2.Length)];
		}
		else if (mover._TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			howl = howlsSize3[UnityEngine.Random.Range(0, howlsSize3.Length)];
		}
		else
		{
			howl = howlsSize0[UnityEngine.Random.Range(0, howlsSize0.Length)];
		}

		// Pull phase. If both pluck flags are cleared before step 3, the loop ends with plucked
		// still false.
		while ((mover._PluckHairFront || mover._PluckHairBack))
		{
			if (handleDummy == null)
			{
				if (type == HairType.Front)
				{
					handleDummy = mover._HairFrontDummy;
				}
				else
				{
					handleDummy = mover._HairBackDummy;
				}

				// Each bone name listed below must exist on the dummy's js5Bone.
				js5Bone bone = handleDummy.GetComponent<js5Bone>();

				hipDummy = bone.GetBone("hips").tr;
				spineDummy = bone.GetBone("spine").tr;
				chestDummy = bone.GetBone("chest").tr;
				neckDummy = bone.GetBone("neck").tr;
				headDummy = bone.GetBone("head").tr;
				frontHair1Dummy = bone.GetBone("front_hair01").tr;
				frontHair2Dummy = bone.GetBone("front_hair02").tr;
				backHair1LDummy = bone.GetBone("back_hair01.L").tr;
				backHair2LDummy = bone.GetBone("back_hair02.L").tr;
				backHair3LDummy = bone.GetBone("back_hair03.L").tr;
				backHair4LDummy = bone.GetBone("back_hair04.L").tr;
				backHair1RDummy = bone.GetBone("back_hair01.R").tr;
				backHair2RDummy = bone.GetBone("back_hair02.R").tr;
				backHair3RDummy = bone.GetBone("back_hair03.R").tr;
				backHair4RDummy = bone.GetBone("back_hair04.R").tr;
			}

			// The first pass resolves the dummy before this yield. Each later pass then waits a
			// frame before copying poses, so the dummy follows the target's current pose every
			// frame.
			yield return null;

			handleDummy.transform.position = root._transform.position;

			//体の姿勢トレース
			hipDummy.position = rootHipBone.position;
			spineDummy.position = rootSpineBone.position;
			chestDummy.position = rootChestBone.position;
			hipDummy.rotation = rootHipBone.rotation;
			spineDummy.rotation = rootSpineBone.rotation;
			chestDummy.rotation = rootChestBone.rotation;
			neckDummy.position = rootNeckBone.position;
			headDummy.position = rootHeadBone.position;
			neckDummy.rotation = rootNeckBone.rotation;
			headDummy.rotation = rootHeadBone.rotation;

			//髪の姿勢トレース
			if (type == HairType.Front)
			{
				// Only the hair bones of the chosen side are traced. The other side's dummy bones
				// are left as they are.
				frontHair1Dummy.position = rootFrontHair1Bone.position;
				frontHair2Dummy.position = rootFrontHair2Bone.position;
				frontHair1Dummy.rotation = rootFrontHair1Bone.rotation;
				frontHair2Dummy.rotation = rootFrontHair2Bone.rotation;
			}
			else
			{
				backHair1LDummy.position = rootBackHair1LBone.position;
				backHair2LDummy.position = rootBackHair2LBone.position;
				backHair3LDummy.position = rootBackHair3LBone.position;
				backHair4LDummy.position = rootBackHair4LBone.position;
				backHair1LDummy.rotation = rootBackHair1LBone.rotation;
				backHair2LDummy.rotation = rootBackHair2LBone.rotation;
				backHair3LDummy.rotation = rootBackHair3LBone.rotation;
				backHair4LDummy.rotation = rootBackHair4LBone.rotation;

				backHair1RDummy.position = rootBackHair1RBone.position;
				backHair2RDummy.position = rootBackHair2RBone.position;
				backHair3RDummy.position = rootBackHair3RBone.position;
				backHair4RDummy.position = rootBackHair4RBone.position;
				backHair1RDummy.rotation = rootBackHair1RBone.rotation;
				backHair2RDummy.rotation = rootBackHair2RBone.rotation;
				backHair3RDummy.rotation = rootBackHair3RBone.rotation;
				backHair4RDummy.rotation = rootBackHair4RBone.rotation;
			}

			//準備->引っ張る->持ち上げる
			if (timer < Time.time)
			{
				// Step 0 runs on the first frame. It tilts the grasped hair, sends the right hand
				// to a hair bone in pick or nigiri pose, and advances to step 1 without setting a
				// delay.
				if (step == 0)
				{
					if (type == HairType.Front)
					{
						root._BC.RotateBoneLocal("front_hair02", new Vector3(-60f, 0f, 0f), 0.15f, "head", null);
						//前髪に手を伸ばす
						mover._Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair03").go);
						mover._Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
						//ピックに
						mover._Hands.SetRightHandPose(HandScript.RHandPose.pick);
					}
					else
					{
						root._BC.RotateBoneLocal("back_hair01.L", new Vector3(-20f, 0f, 0f), 0.15f, "head", null);
						root._BC.RotateBoneLocal("back_hair01.R", new Vector3(-20f, 0f, 0f), 0.15f, "head", null);
						//後ろ髪に手を伸ばす
						mover._Hands.SetRightHandMoveTarget(root._Bone.GetBone("back_hair04.R").go);
						mover._Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
						mover._Hands.SetRightHandPose(HandScript.RHandPose.nigiri);
					}
					//表情を変える
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
					step++;
					continue;
				}

				//引っ張りボイス
				if (step == 1)
				{
					// PlayVoiceRandom returns a duration that holds the next step. For sizes L and
					// XL a second call runs, and its duration replaces the first.
					float dur = root._Sound.PlayVoiceRandom(
					new[]
					{
						js5SndMap.VoiceMap.TE06_てーq,
						js5SndMap.VoiceMap.TCA09_手u茶q,
					},
					new[]
					{
						0.50f,
						0.50f,
					},
					0f,//ディレイ
					false//ループ
					);
					if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL)
					{
						dur = root._Sound.PlayVoiceRandom(
						new[]
						{
							js5SndMap.VoiceMap.TES04_て酢q,
							js5SndMap.VoiceMap.TSN02_テスンq,
						},
						new[]
						{
							0.70f,
							0.70f,
						},
						0f,//ディレイ
						false//ループ
						);
					}

					// The head rotation lasts 0.25 or 0.5 seconds plus the voice length, so the
					// pull spans the whole cry.
					if (type == HairType.Front)
					{
						//頭を引っ張る
						root._BC.RotateBoneLocal("head", new Vector3(-40f, 0f, 0f), 0.25f + dur, "neck", null);
					}
					else
					{
						//頭を引っ張る
						root._BC.RotateBoneLocal("head", new Vector3(10, 0f, 0f), 0.5f + dur, "neck", null);
					}

					//表情を変える
					root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
					// struggleStart marks the start of step 2. The 1.2 and 3 second thresholds
					// there are measured from this time.
					timer = Time.time + dur;
					struggleStart = timer;
					step++;
					continue;
				}

				//引っ張る
				if (step == 2)
				{
					// The plea name is written only from the second tick on, once voiceStep is
					// above 0. Behaviour types other than the three tested leave the name
					// unchanged.
					if (voiceStep > 0)
					{
						if (type == HairType.Front)
						{
							root._BC.RotateBoneLocal("head", new Vector3(-40f, headSwing, 0f), speed, "neck", null);
							if (mover._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
							{
								mover._TargetRoot._Live.MyName = "[똥닌겐! 그 손 치우는 " + howl;
							}
							if (mover._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
							{
								mover._TargetRoot._Live.MyName = "[앞머리를 뽑으면 안되는 " + howl;
							}
							if (mover._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.One)
							{
								mover._TargetRoot._Live.MyName = "[앞머리씨에서 손 치우는 " + howl;
							}
						}
						else
						{
							root._BC.RotateBoneLocal("head", new Vector3(10, headSwing, 0f), speed, "neck", null);
							if (mover._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
							{
								mover._TargetRoot._Live.MyName = "[세레브한 뒷머리는 안되는 " + howl;
							}
							if (mover._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
							{
								mover._TargetRoot._Live.MyName = "[뒷머리를 가져가지 마는 " + howl;
							}
							if (mover._TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.One)
							{
								mover._TargetRoot._Live.MyName = "[소중한 뒷머리씨는 다메 " + howl;
							}
						}
					}

					//腕を広げる
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLAngle), speed, "chest", null);
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRAngle), speed, "chest", null);
					//足を広げる
					root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 00f, 0f), speed, "hips", null);
					root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 00f, 0f), speed, "hips", null);
					// Negating after posing makes the next tick swing the head, arms and legs the
					// opposite way.
					headSwing = headSwing * -1;
					thighLAngle = thighLAngle * -1;
					thighRAngle = thighRAngle * -1;
					armLAngle = armLAngle * -1;
					armRAngle = armRAngle * -1;

					// The next tick fires slightly before the rotation ends. For example, speed
					// 0.2 gives a 0.18 s interval, so the swings blend.
					timer = Time.time + speed - 0.02f;

					// The exit check comes first, so a tick at voiceStep 2 never replays a cry.
					// Trace: the first tick plays the small cry (voiceStep 0 to 1). The first tick
					// after 1.2 s plays the big cry and starts tears (1 to 2). The first tick
					// after 3 s reaches step 3.
					if (voiceStep == 2 && struggleStart + 3f < Time.time)
					{
						step++;
						continue;
					}

					if (voiceStep == 1 && struggleStart + 1.2f < Time.time)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛中);
						//口調
						if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL)
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 0.8f, 0f, false);
						}
						else
						{
							root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f, false);
						}
						root._Emotion.Namida(true);
						speed = 0.1f;
						voiceStep++;
						continue;
					}

					if (voiceStep == 0)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
						//口調
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f, 0f, false);
						voiceStep++;
						continue;
					}

					continue;
				}

				//持ち上げる
				if(step == 3)
				{
					//手に髪をもたせる
					handleDummy.transform.parent = mover._RightHandObject.transform;

					// The dummy now follows the hand and is no longer traced, so these offsets
					// stay in place relative to it.
					if(type == HairType.Front)
					{
						//首の位置を変える
						headDummy.position = headDummy.position - new Vector3(0f, 0.05f, 0f);
						frontHair1Dummy.position = frontHair1Dummy.position + new Vector3(0f, 0.03f, 0f);
						frontHair2Dummy.position = frontHair2Dummy.position + new Vector3(0f, 0.03f, 0f);
					}
					else
					{
						//首の位置を変える
						headDummy.position = headDummy.position + new Vector3(0f, 0.1f, 0f);
					}
					//ダメージ
					root._Live.Danger += 50;
					root._Live.Happy -= 150;

					//かんらくボイス
					root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f, 0f, false);
					root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0f);

					if (type == HairType.Front)
					{
						// Only the plucked side's set flag is zeroed, and the matching world pluck
						// counter grows by one.
						root._Live.HairFrontSet = 0;
						//前髪がなくなる
						root._BC.RotateBoneLocal("head", new Vector3(-80f, 0f, 0f), 0.05f, "neck", null);
						mover._World.GR_HairFrontPluckCnt++;
						//名前が消える
						mover._TargetRoot._Live.MyName = mover._TargetRoot._Live.OrigName;
					}
					else
					{
						root._Live.HairBackSet = 0;
						//後ろ髪がなくなる
						root._BC.RotateBoneLocal("head", new Vector3(80f, 0f, 0f), 0.05f, "neck", null);
						mover._World.GR_HairBackPluckCnt++;
						//名前が消える
						mover._TargetRoot._Live.MyName = mover._TargetRoot._Live.OrigName;
					}

					//文字表示を更新
					mover._World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1, root._Live.MyName != string.Empty);
					//初期ポーズ
					mover._Hands.SetRightHandMoveTarget(mover._HangUpperTarget);
					// The hand heads back to the hang target carrying the dummy, while the limbs
					// take a fixed pose in 0.05 s.
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
					root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
					root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
					//表情を変える
					root._Face.SetFaceType(js5Face.JsFacePreset.怒り小);

					timer = Time.time + 0.05f;

					// A count of 0 goes to step 4, looking at the lifted hair first. A count of 1
					// jumps to step 8, the pained flail. The count is incremented afterwards, so
					// the first pluck reads 0.
					if (root._Live.HairPluckCnt == 0)
					{
						step++;
					}
					else if (root._Live.HairPluckCnt == 1)
					{
						step = 8;
					}

					plucked = true;
					mover._SetLiftDangerMode = true;//持ち上げモードを公開する
					root._Live.HairPluckCnt++;
					// Breaking here ends the pull loop at once, which also stops dummy tracing.
					break;
				}
			}
		}

		// Without a pluck, nothing is restored here.
		if (!plucked)
		{
			yield break;
		}

		while (plucked)
		{
			yield return null;

			//元の場所に戻す
			if ((mover._PluckHairFront && type == HairType.Back) || (mover._PluckHairBack && type == HairType.Front))
			{
				mover.ResetHairParts();
				yield break;
			}

			if (timer < Time.time)
			{

				// Steps 4 and 5 nod the head against the pull and then straighten it. Step 5 then
				// waits 2 s before step 6.
				if (step == 4)
				{
					if (type == HairType.Front)
					{
						root._BC.RotateBoneLocal("head", new Vector3(30f, 0f, 0f), 0.05f, "neck", null);
					}
					else
					{
						root._BC.RotateBoneLocal("head", new Vector3(-30, 0f, 0f), 0.05f, "neck", null);
					}
					timer = Time.time + 0.05f;
					step++;
					continue;
				}

				if (step == 5)
				{
					root._BC.RotateBoneLocal("head", new Vector3(0f, 0f, 0f), 0.05f, "neck", null);
					timer = Time.time + 2f;
					step++;
					waitStart = Time.time;
					headSwing = 30f;
					continue;
				}

				// Step 6 looks left and right with headSwing alternating ±30 each second.
				// voiceStep is 2 after step 2, because step 2 only exits at that value, so the
				// voice plays on the first tick only. About 4 s after step 5, the flow moves on.
				if (step == 6)
				{
					//持ち上げた前髪を見る
					root._BC.RotateBoneLocal("head", new Vector3(0f, headSwing, 0f), 1f, "neck", null);
					root._Face.SetFaceType(js5Face.JsFacePreset.none);

					if (voiceStep == 2)
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TE03_テq, 0.5f, 0f, false);
						voiceStep++;
					}

					headSwing *= -1f;

					timer = Time.time + 1f;

					if (waitStart + 4f < Time.time)
					{
						step++;
					}

					continue;
				}

				if (step == 7)
				{
					// Turns the head toward the player's eye position in world space, then holds
					// for 2 s.
					root._BC.RotateBoneWorld("head", mover._World.GetPlayerEye(), 0.2f, "neck", true, null);

					if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL)
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TES04_て酢q, 0.8f, 0f, false);
					}
					else
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TE06_てーq, 0.5f, 0f, false);
					}

					timer = Time.time + 2f;
					step++;
					continue;
				}

				// Step 8 sets no timer, so step 9 begins on the next frame.
				if (step == 8)
				{
					root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
					//口調
					if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL)
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 0.8f, 0f, false);
					}
					else
					{
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f, 0f, false);
					}
					//一度腕を上げてから
					root._BC.RotateBoneLocal("forearm.L", new Vector3(0f, -30f, -80f), 0.05f, "upper_arm.L", null);
					root._BC.RotateBoneLocal("forearm.R", new Vector3(0f, 30f, 80f), 0.05f, "upper_arm.R", null);
					//足を広げる
					root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 00f, 0f), 0.05f, "hips", null);
					root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 00f, 0f), 0.05f, "hips", null);

					step++;
					waitStart = Time.time;
					headSwing = 5f;
					continue;
				}

				// The head shakes at 0.05 s intervals with ±5 degree yaw until 2 s have passed
				// since step 8.
				if (step == 9)
				{
					root._BC.RotateBoneLocal("head", new Vector3(-30f, headSwing, 0f), 0.05f, "neck", null);
					headSwing = headSwing * -1;

					timer = Time.time + 0.05f;

					if (waitStart + 2f < Time.time)
					{
						step++;
					}

					continue;
				}

				// Step 10 leaves the lift loop and runs the restore block.
				if(step == 10)
				{
					break;
				}
			}
		}

		//物理的に元の位置に戻す
		mover.ResetHairParts();

		// Returns the hair bones tilted in step 0, dequeues queued chest and forearm rotations,
		// stops tears, and sends the right hand home over 0.5 s.
		root._BC.ReturnToRotation("front_hair02", 0f, "head");
		root._BC.ReturnToRotation("back_hair01.L", 0f, "head");
		root._BC.ReturnToRotation("back_hair01.R", 0f, "head");


		root._BC.DequeRotate("chest");
		root._BC.DequeRotate("forearm.L");
		root._BC.DequeRotate("forearm.R");

		root._Emotion.Namida(false);

		//右手はもとの位置に戻る
		mover._Hands.SetRightHandMoveTarget(mover._HangUpperTarget);
		mover._Hands.SetRightHandState(HandScript.HandState.home, 0.5f);

		yield break;
	}
}
