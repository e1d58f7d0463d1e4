/*
 * Drives scripted neck-twisting sequences on a target character as Unity coroutines. KubiOsi and
 * KubiOsiStrong share one stage machine. Each frame they check a timer and step a counter from 0
 * to 3, turning the head further while the limbs flail and the face and voice change at each
 * stage. The final stage takes hit points away, and once hit points are at or below zero the
 * character is marked dead and an info message is shown. Both loops run only while _SpinHead stays
 * true. NyoShaki flicks the ears of _TargetRoot on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class js5HangTargetMover : MonoBehaviour
{
	/// <summary>
	/// Runs until _SpinHead turns false or stage 3 finishes. It yields once per frame, but does
	/// stage work only after kubishimeNextTime has passed, so stages can set their own pacing by
	/// pushing that time forward.
	/// </summary>
	private IEnumerator KubiOsi(js5Root root)
	{
		// The limb angles swap sign on every flail step, so each limb swings between two opposite
		// poses. For example, thigh.L gets 150, then -150, then 150.
		float thighLAngle = 150f;
		float thighRAngle = -150f;
		float armRAngle = 40f;
		float armLAngle = 40f;
		float headSwing = 2.5f;
		// Stage counter for the sequence: 0 is the grab, 1 the first struggle, 2 the stronger
		// struggle, 3 the snap.
		int kubishimeCount = 0;
		float kubishimeNextTime = 0f;
		float kubishimeHoldTime = 0.1f;
		float stageStart = 0f;
		// Set on the first frame a stage runs, so its one-time setup (face, head turn, voice,
		// stageStart) happens once. It is cleared whenever the counter moves on.
		bool first = false;
		// Refreshed at the end of each loop pass from the current hit points. The code after the
		// loop reads it to choose the death handling.
		bool notHitPoints = false;
		while (this._SpinHead)
		{
			yield return null;
			if (kubishimeNextTime < Time.time)
			{
				// Grab stage: points the right hand at the head bone, turns the head to 40 degrees
				// over 0.5s and raises the limbs. It then waits 1s before stage 1.
				if (kubishimeCount == 0)
				{
					this._Hands.SetRightHandMoveTarget(root._Bone.GetBone("head").go);
					this._Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
					this._Hands.SetRightHandPose(HandScript.RHandPose.spin);
					this._Hands.ResetSpin();
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
					// The head turn here and the SetAddSpin range on the next line share the same
					// 0 to 40 span and duration. Later stages continue that pattern: 40 to 80,
					// then 80 to 90.
					root._BC.RotateBoneLocal("head", new Vector3(0f, 40f, 0f), 0.5f, "neck", null);
					root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH06_手ちq, 1f, 0f, false);
					this._Hands.SetAddSpin(0f, 40f, 0.5f);
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, 0f), 0.5f, "chest", null);
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, 0f), 0.45f, "chest", null);
					root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.55f, "hips", null);
					root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.6f, "hips", null);
					kubishimeNextTime = Time.time + 1f;
					kubishimeCount++;
					first = false;
				}
				else if (kubishimeCount == 1)
				{
					// Stage 1 lasts 2s from stageStart. It flails every 0.2s for the first second,
					// then every 0.1s.
					if (!first)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
						root._BC.RotateBoneLocal("head", new Vector3(0f, 80f, 0f), 1f, "neck", null);
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 1f, 0f, false);
						this._Hands.SetAddSpin(40f, 80f, 1f);
						stageStart = Time.time;
						first = true;
						kubishimeHoldTime = 0.2f;
					}
					if (stageStart + 1f < Time.time)
					{
						kubishimeHoldTime = 0.1f;
					}
					// When the stage ends, kubishimeNextTime is not pushed forward, so stage 2
					// starts on the very next frame.
					if (stageStart + 2f < Time.time)
					{
						kubishimeCount++;
						first = false;
					}
					else
					{
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						headSwing *= -1f;
						thighLAngle *= -1f;
						thighRAngle *= -1f;
						armLAngle *= -1f;
						armRAngle *= -1f;
						// The next flail waits for the current hold time. With a 0.2s hold, a call
						// made at t=3.0 schedules the next one for after t=3.2.
						kubishimeNextTime = Time.time + kubishimeHoldTime;
					}
				}
				else if (kubishimeCount == 2)
				{
					// Stage 2 flails every 0.05s for 1s, then moves on without delay to stage 3.
					if (!first)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
						root._BC.RotateBoneLocal("head", new Vector3(0f, 90f, 0f), 1f, "neck", null);
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1f, 0f, false);
						this._Hands.SetAddSpin(80f, 90f, 1f);
						stageStart = Time.time;
						first = true;
						kubishimeHoldTime = 0.05f;
					}
					if (stageStart + 1f < Time.time)
					{
						kubishimeCount++;
						first = false;
					}
					else
					{
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						headSwing *= -1f;
						thighLAngle *= -1f;
						thighRAngle *= -1f;
						armLAngle *= -1f;
						armRAngle *= -1f;
						kubishimeNextTime = Time.time + kubishimeHoldTime;
					}
				}
				else if (kubishimeCount == 3)
				{
					// Snap stage: the head jumps to 140 degrees in 0.1s and the stat changes apply
					// once. This stage never sets kubishimeNextTime, so it is checked every frame
					// until 0.5s have passed.
					if (!first)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.デス);
						root._BC.RotateBoneLocal("head", new Vector3(0f, 140f, 0f), 0.1f, "neck", null);
						this._Hands.SetAddSpin(90f, 110f, 0.1f);
						root._Sound.StopVoice();
						root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE37_首コキャ, 1f, 0f);
						stageStart = Time.time;
						first = true;
						root._Emotion.Namida(true);
						root._Anim.SetLayerWeight(1, 0f);
						// A 100-point hit drops hit points to zero or below only if they were 100
						// or less. Otherwise the character survives and notHitPoints stays false.
						root._Live.HitPoints -= 100f;
						root._Live.Tired -= 100f;
						root._Live.Danger += 50f;
						root._Live.UnkoTankValue = 200f;
					}
					if (stageStart + 0.5f < Time.time)
					{
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
						root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
						root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
						// Leaving through break skips the notHitPoints update below. That value
						// was already set on the frame the damage was applied, because the break
						// condition cannot be true on that first frame.
						break;
					}
				}
			}
			// If _SpinHead turns false in an earlier stage, the loop ends with this value from the
			// last frame.
			notHitPoints = (root._Live.HitPoints <= 0f);
		}
		// For a dead character, the head joint on the ghost bone set gets new twist and swing
		// limits: low twist -40, high twist 65, swing1 45.
		if (notHitPoints)
		{
			CharacterJoint headJoint = root._Ghostbone.GetBone("head").go.GetComponent<CharacterJoint>();
			SoftJointLimit lowTwistLimit = headJoint.lowTwistLimit;
			lowTwistLimit.limit = -40f;
			headJoint.lowTwistLimit = lowTwistLimit;
			SoftJointLimit highTwistLimit = headJoint.highTwistLimit;
			highTwistLimit.limit = 65f;
			headJoint.highTwistLimit = highTwistLimit;
			SoftJointLimit swing1Limit = headJoint.swing1Limit;
			swing1Limit.limit = 45f;
			headJoint.swing1Limit = swing1Limit;
		}
		// The head is returned only when hit points are strictly below zero. At exactly zero it
		// keeps its rotation, while the rest of the body is still returned below.
		if (root._Live.HitPoints < 0f)
		{
			root._BC.ReturnToRotation("head", 0.1f, "neck");
		}
		// The return times are staggered from the torso outward (0.1s, 0.15s, 0.2s, 0.25s), and
		// each bone is given its parent bone name.
		root._BC.ReturnToRotation("chest", 0.1f, "hips");
		root._BC.ReturnToRotation("upper_arm.L", 0.15f, "chest");
		root._BC.ReturnToRotation("upper_arm.R", 0.15f, "chest");
		root._BC.ReturnToRotation("forearm.L", 0.2f, "upper_arm.L");
		root._BC.ReturnToRotation("forearm.R", 0.2f, "upper_arm.R");
		root._BC.ReturnToRotation("thigh.R", 0.25f, "hips");
		root._BC.ReturnToRotation("thigh.L", 0.25f, "hips");
		// The right hand goes home whatever the outcome, so survivors are released as well.
		this._Hands.SetRightHandState(HandScript.HandState.home, 0f);
		// Death handling: auto-recover is turned off, the state is set to dead, and after 2s the
		// remaining effects run and the message is printed.
		if (notHitPoints)
		{
			this._World.GetHUD().PrintLiftText(false, false, false, false);
			root._Ghost.AutoRecover = false;
			root._Emotion.MajiNamida(true);
			root._Anim.SetLayerWeight(1, 0f);
			root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
			yield return new WaitForSeconds(2f);
			root._Live.UnkoTankValue = 200f;
			root._UM.OmoraFire();
			// Keeps the world's record of the shortest lifetime up to date. It is replaced only by
			// a strictly smaller LifeTime.
			if (root._World.GR_MinLivingJSTime > root._Live.LifeTime)
			{
				root._World.GR_MinLivingJSTime = root._Live.LifeTime;
			}
			string message = root._Live.MyName;
			// An empty name is replaced by a fixed fallback. A name longer than 7 characters is
			// cut to its first 7, so a 10-character name keeps 7.
			if (message == string.Empty)
			{
				message = "이름없는 실장";
			}
			else if (message.Length > 7)
			{
				message = message.Substring(0, 7);
			}
			message = message + " 쨩을 [목꺾기] 했습니다.\n사육기간：" + root._Live.LifeTimePrint();
			this._Hands.StopNaderi();
			root._World.PrintInfo(message, null);
		}
		yield break;
	}

	/// <summary>
	/// The same stage machine as KubiOsi, step for step. The only difference is the snap stage,
	/// which removes 200 instead of 100 from HitPoints and Tired, so it kills any character with
	/// 200 hit points or fewer.
	/// </summary>
	private IEnumerator KubiOsiStrong(js5Root root)
	{
		float thighLAngle = 150f;
		float thighRAngle = -150f;
		float armRAngle = 40f;
		float armLAngle = 40f;
		float headSwing = 2.5f;
		int kubishimeCount = 0;
		float kubishimeNextTime = 0f;
		float kubishimeHoldTime = 0.1f;
		float stageStart = 0f;
		bool first = false;
		bool notHitPoints = false;
		// The same frame-gated loop as KubiOsi, ending when _SpinHead turns false or stage 3
		// breaks out.
		while (this._SpinHead)
		{
			yield return null;
			if (kubishimeNextTime < Time.time)
			{
				if (kubishimeCount == 0)
				{
					this._Hands.SetRightHandMoveTarget(root._Bone.GetBone("head").go);
					this._Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
					this._Hands.SetRightHandPose(HandScript.RHandPose.spin);
					this._Hands.ResetSpin();
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
					root._BC.RotateBoneLocal("head", new Vector3(0f, 40f, 0f), 0.5f, "neck", null);
					root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH06_手ちq, 1f, 0f, false);
					this._Hands.SetAddSpin(0f, 40f, 0.5f);
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, 0f), 0.5f, "chest", null);
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, 0f), 0.45f, "chest", null);
					root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.55f, "hips", null);
					root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.6f, "hips", null);
					kubishimeNextTime = Time.time + 1f;
					kubishimeCount++;
					first = false;
				}
				else if (kubishimeCount == 1)
				{
					if (!first)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
						root._BC.RotateBoneLocal("head", new Vector3(0f, 80f, 0f), 1f, "neck", null);
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 1f, 0f, false);
						this._Hands.SetAddSpin(40f, 80f, 1f);
						stageStart = Time.time;
						first = true;
						kubishimeHoldTime = 0.2f;
					}
					if (stageStart + 1f < Time.time)
					{
						kubishimeHoldTime = 0.1f;
					}
					if (stageStart + 2f < Time.time)
					{
						kubishimeCount++;
						first = false;
					}
					else
					{
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						headSwing *= -1f;
						thighLAngle *= -1f;
						thighRAngle *= -1f;
						armLAngle *= -1f;
						armRAngle *= -1f;
						// The same timing as the first method: a 0.2s flail interval for one
						// second, then 0.1s, for two seconds in total.
						kubishimeNextTime = Time.time + kubishimeHoldTime;
					}
				}
				else if (kubishimeCount == 2)
				{
					if (!first)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
						root._BC.RotateBoneLocal("head", new Vector3(0f, 90f, 0f), 1f, "neck", null);
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1f, 0f, false);
						this._Hands.SetAddSpin(80f, 90f, 1f);
						stageStart = Time.time;
						first = true;
						kubishimeHoldTime = 0.05f;
					}
					if (stageStart + 1f < Time.time)
					{
						kubishimeCount++;
						first = false;
					}
					else
					{
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRAngle), kubishimeHoldTime, "chest", null);
						root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, 0f), kubishimeHoldTime, "hips", null);
						headSwing *= -1f;
						thighLAngle *= -1f;
						thighRAngle *= -1f;
						armLAngle *= -1f;
						armRAngle *= -1f;
						kubishimeNextTime = Time.time + kubishimeHoldTime;
					}
				}
				else if (kubishimeCount == 3)
				{
					if (!first)
					{
						root._Face.SetFaceType(js5Face.JsFacePreset.デス);
						root._BC.RotateBoneLocal("head", new Vector3(0f, 140f, 0f), 0.1f, "neck", null);
						this._Hands.SetAddSpin(90f, 110f, 0.1f);
						root._Sound.StopVoice();
						root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE37_首コキャ, 1f, 0f);
						stageStart = Time.time;
						first = true;
						root._Emotion.Namida(true);
						root._Anim.SetLayerWeight(1, 0f);
						// This 200-point hit is what sets this method apart. The check on the next
						// loop pass compares the result against zero.
						root._Live.HitPoints -= 200f;
						root._Live.Tired -= 200f;
						root._Live.Danger += 50f;
						root._Live.UnkoTankValue = 200f;
					}
					if (stageStart + 0.5f < Time.time)
					{
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest", null);
						root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
						root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips", null);
						break;
					}
				}
			}
			notHitPoints = (root._Live.HitPoints <= 0f);
		}
		// The death handling from here on matches KubiOsi, including the strict below-zero check
		// for returning the head.
		if (notHitPoints)
		{
			CharacterJoint headJoint = root._Ghostbone.GetBone("head").go.GetComponent<CharacterJoint>();
			SoftJointLimit lowTwistLimit = headJoint.lowTwistLimit;
			lowTwistLimit.limit = -40f;
			headJoint.lowTwistLimit = lowTwistLimit;
			SoftJointLimit highTwistLimit = headJoint.highTwistLimit;
			highTwistLimit.limit = 65f;
			headJoint.highTwistLimit = highTwistLimit;
			SoftJointLimit swing1Limit = headJoint.swing1Limit;
			swing1Limit.limit = 45f;
			headJoint.swing1Limit = swing1Limit;
		}
		if (root._Live.HitPoints < 0f)
		{
			root._BC.ReturnToRotation("head", 0.1f, "neck");
		}
		root._BC.ReturnToRotation("chest", 0.1f, "hips");
		root._BC.ReturnToRotation("upper_arm.L", 0.15f, "chest");
		root._BC.ReturnToRotation("upper_arm.R", 0.15f, "chest");
		root._BC.ReturnToRotation("forearm.L", 0.2f, "upper_arm.L");
		root._BC.ReturnToRotation("forearm.R", 0.2f, "upper_arm.R");
		root._BC.ReturnToRotation("thigh.R", 0.25f, "hips");
		root._BC.ReturnToRotation("thigh.L", 0.25f, "hips");
		this._Hands.SetRightHandState(HandScript.HandState.home, 0f);
		if (notHitPoints)
		{
			this._World.GetHUD().PrintLiftText(false, false, false, false);
			root._Ghost.AutoRecover = false;
			root._Emotion.MajiNamida(true);
			root._Anim.SetLayerWeight(1, 0f);
			root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
			yield return new WaitForSeconds(2f);
			root._Live.UnkoTankValue = 200f;
			root._UM.OmoraFire();
			// The same shortest-lifetime record update as above, run after the 2s delay.
			if (root._World.GR_MinLivingJSTime > root._Live.LifeTime)
			{
				root._World.GR_MinLivingJSTime = root._Live.LifeTime;
			}
			string message = root._Live.MyName;
			if (message == string.Empty)
			{
				message = "이름없는 실장";
			}
			else if (message.Length > 7)
			{
				message = message.Substring(0, 7);
			}
			message = message + " 쨩을 [목꺾기] 했습니다.\n사육기간：" + root._Live.LifeTimePrint();
			this._Hands.StopNaderi();
			root._World.PrintInfo(message, null);
		}
		yield break;
	}

	/// <summary>
	/// Flicks the ears of _TargetRoot three times. Each cycle sets the angle to 0, waits 0.1s, sets
	/// it to 90, and waits 0.1s, for about 0.6s in all.
	/// </summary>
	private IEnumerator NyoShaki()
	{
		int cnt = 0;
		while (cnt < 3)
		{
			this._TargetRoot._Emotion.EarAngle(0f);
			yield return new WaitForSeconds(0.1f);
			this._TargetRoot._Emotion.EarAngle(90f);
			yield return new WaitForSeconds(0.1f);
			cnt++;
		}
		// Leaves the ears at 0 after the last cycle, which had ended at 90.
		this._TargetRoot._Emotion.EarAngle(0f);
		yield break;
	}
}
