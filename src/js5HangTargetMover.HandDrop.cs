/*
 * Plays a timed sequence on a grabbed target: it is pushed back and forth, its limbs and head are
 * hidden one by one by zeroing bone scales, and it is left in a dead ragdoll state. MoveBody is
 * the entry point. It marks the target as grabbed and, gated by _PointControl, starts HandDrop
 * only while that counter is 0. CheckHandState either kills the target through TargetDead or
 * unfreezes it and resets the counter so MoveBody can start the sequence again. HandDrop and
 * HandDropPants run the same strikes with the same timing, and HandDropPants also zeroes PantsSet.
 * All three death paths end with the same block of state changes.
 */
using UnityEngine;
using System;
using System.Collections;
using Random = UnityEngine.Random;

public partial class js5HangTargetMover : MonoBehaviour {
	/// <summary>
	/// Step counter for MoveBody. At 0 the next call starts HandDrop; any other value makes the
	/// call only set GrabCount.
	/// </summary>
	int _PointControl;
	public js5LiveMgr _LiveTarget;

	/// <summary>
	/// Read by CheckHandState: above 30 the target is killed instead of being released.
	/// </summary>
	float moveTime;
	float _PosDelta = 0.001f;

	Vector3 _OldPos;
	Vector3 _MovingVec;
	Vector3 _MovingPos;
	float _MovingDist;
	Vector3 _RechargePos;

	IEnumerator CheckHandState() {
		// Any vertical speed below 1 clears the grab count, including falling or resting. For
		// example, a velocity.y of -3 clears it and 1.5 leaves it.
		if (_Hands.GetComponent<Rigidbody>().velocity.y < 1f) {
			_TargetRoot._Live.GrabCount = 0;
		}
		// The moveTime decision is made one second after the velocity check, not in the same
		// frame.
		yield return new WaitForSeconds(1f);

		if (moveTime > 30) {
			Kill();
		}
		else {
			_TargetRoot._Live.SetLiveStatFreeze(false);
			// Setting the counter back to 0 lets the next MoveBody call start HandDrop again.
			_PointControl = 0;
		}
	}

	void Kill() {
		// Started by name, so StopCoroutine("TargetDead") can stop it.
		StartCoroutine("TargetDead");
	}

	/// <summary>
	/// Applies the dead state and sends the right hand home. The trailing wait comes after all
	/// effects, so it does not change their timing.
	/// </summary>
	IEnumerator TargetDead() {		
		_TargetRoot._Live.Daruma = true;
		_TargetRoot._AIC.WorkingAI(false);
		_TargetRoot._Ghost.AutoRecover = true;
		_TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		_TargetRoot._Live.HitPoints = -100;
		_TargetRoot._Live.Happy = -100;
		_TargetRoot._Ghost.Ragdoll(true);

		_TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan);
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Can be called repeatedly: GrabCount is set on every call, but only the call that finds
	/// _PointControl at 0 starts HandDrop.
	/// </summary>
	public void MoveBody() {
		_TargetRoot._Live.GrabCount = 1;

		switch (_PointControl) {

		case 0:
			StartCoroutine("HandDrop");
			// The increment stops further calls from starting a second, overlapping HandDrop.
			_PointControl++;
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Timeline: a 0.2 s delay, then a head strike, then chest pushes alternating right and left
	/// every 0.1 s. A limb goes every fourth push. With 22 waits of 0.1 s, the death block runs
	/// about 2.4 s after the start.
	/// </summary>
	IEnumerator HandDrop() {
		yield return new WaitForSeconds(0.2f);

		// Targets of size L or XL get HY21 and all other sizes get HY20. The same choice is made
		// again for the final head strike.
		if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL) {
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ,1.5f,0);
		} else {
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq,1.5f,0);
		}
		// The head is knocked along the player's forward direction with magnitude 10. Later chest
		// pushes use the player's right axis, with sign alternating the side.
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10, 3, js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 4, 2, js5SndMap.VoiceMap.HY08_チャーーーq);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY09_チャァァァァァァq);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		// A zero local scale collapses the bone's transform, and any transforms parented under it,
		// to a point, which hides that part of the mesh.
		_TargetRoot._Bone.GetBone("upper_arm.L").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("forearm.L").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("hand.L").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY10_ちゃああああああああ);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY14_テーーんq_泣);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Bone.GetBone("thigh.L").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("shin.L").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("foot.L").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("toe.L").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING);
		// Front hair is cleared in the same step as the left leg, and back hair later with the
		// right leg.
		_TargetRoot._Live.HairFrontSet = 0;
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY15_テギャーーーq);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY16_テギャああああああああ);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Bone.GetBone("upper_arm.R").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("forearm.R").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("hand.R").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY18_てちいいいいいいいい);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY22_手ーーん_泣);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Bone.GetBone("thigh.R").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("shin.R").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("foot.R").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Bone.GetBone("toe.R").tr.localScale = new Vector3(0,0,0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING);
		_TargetRoot._Live.HairBackSet = 0;
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY26_チュワーq);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8, 2, js5SndMap.VoiceMap.HY28_手エエエン);
		yield return new WaitForSeconds(0.1f);

		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
		yield return new WaitForSeconds(0.1f);

		if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL) {
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5, 3, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		} else {
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5, 3, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		// The head is hidden in the same frame as the final head strike, before the wait.
		_TargetRoot._Bone.GetBone("head").tr.localScale = new Vector3(0,0,0);
		yield return new WaitForSeconds(0.1f);

		// Same death block as TargetDead. Changes here need matching changes there and in
		// HandDropPants.
		_TargetRoot._Live.Daruma = true;
		_TargetRoot._AIC.WorkingAI(false);
		_TargetRoot._Ghost.AutoRecover = true;
		_TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		_TargetRoot._Live.HitPoints = -100;
		_TargetRoot._Live.Happy = -100;
		_TargetRoot._Ghost.Ragdoll(true);

		_TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan);
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}

	/// <summary>
	/// Same order and timing of strikes, sounds and limb removals as HandDrop, written as a loop
	/// over cries and limbs. It also zeroes PantsSet before the head is hidden.
	/// </summary>
	IEnumerator HandDropPants() {
		yield return new WaitForSeconds(0.2f);

		bool large = _TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL;
		_TargetRoot._Sound.PlayVoice(large ? js5SndMap.VoiceMap.HY21_てちゃああああああああ : js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f, 0);
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10, 3, js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);

		// Entry i is the voice for the i-th rightward push. The order must match HandDrop for the
		// two sequences to sound the same.
		js5SndMap.VoiceMap[] cries = {
			js5SndMap.VoiceMap.HY08_チャーーーq,
			js5SndMap.VoiceMap.HY09_チャァァァァァァq,
			js5SndMap.VoiceMap.HY10_ちゃああああああああ,
			js5SndMap.VoiceMap.HY14_テーーんq_泣,
			js5SndMap.VoiceMap.HY15_テギャーーーq,
			js5SndMap.VoiceMap.HY16_テギャああああああああ,
			js5SndMap.VoiceMap.HY18_てちいいいいいいいい,
			js5SndMap.VoiceMap.HY22_手ーーん_泣,
			js5SndMap.VoiceMap.HY26_チュワーq,
			js5SndMap.VoiceMap.HY28_手エエエン,
		};
		// Removal order is left arm, left leg, right arm, right leg. With four entries, cries can
		// hold at most 10 voices; an 11th would compute limb index 4 and go out of range.
		string[][] limbs = {
			new string[] { "upper_arm.L", "forearm.L", "hand.L" },
			new string[] { "thigh.L", "shin.L", "foot.L", "toe.L" },
			new string[] { "upper_arm.R", "forearm.R", "hand.R" },
			new string[] { "thigh.R", "shin.R", "foot.R", "toe.R" },
		};

		for (int i = 0; i < cries.Length; i++) {
			// every second swing after the first takes off the next limb
			if (i > 0 && i % 2 == 0) {
				// Trace: i = 2, 4, 6 and 8 give limb 0, 1, 2 and 3. Even i starts at 2 here, so i
				// = 0 and the odd steps remove nothing.
				int limb = i / 2 - 1;
				foreach (string bone in limbs[limb]) {
					_TargetRoot._Bone.GetBone(bone).tr.localScale = new Vector3(0,0,0);
				}
				_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING);
				// Limb 1 is the left leg and limb 3 is the right leg, which keeps hair removal in
				// the same steps as in HandDrop.
				if (limb == 1) {
					_TargetRoot._Live.HairFrontSet = 0;
				} else if (limb == 3) {
					_TargetRoot._Live.HairBackSet = 0;
				}
			}
			// The first push uses magnitude 4, like HandDrop's first chest push; every later one
			// uses 8.
			_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * (i == 0 ? 4 : 8), 2, cries[i]);
			yield return new WaitForSeconds(0.1f);

			_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8, 2, js5SndMap.VoiceMap.HY07_チャーe_驚);
			yield return new WaitForSeconds(0.1f);
		}

		// Size is read again after about 2 s of waits, so a change during the loop is reflected in
		// the final voice.
		large = _TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL;
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5, 3, large ? js5SndMap.VoiceMap.HY21_てちゃああああああああ : js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		// Zeroing PantsSet is the only state change here that HandDrop does not make.
		_TargetRoot._Live.PantsSet = 0;
		_TargetRoot._Bone.GetBone("head").tr.localScale = new Vector3(0,0,0);
		yield return new WaitForSeconds(0.1f);

		// Same death block as TargetDead and HandDrop.
		_TargetRoot._Live.Daruma = true;
		_TargetRoot._AIC.WorkingAI(false);
		_TargetRoot._Ghost.AutoRecover = true;
		_TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		_TargetRoot._Live.HitPoints = -100;
		_TargetRoot._Live.Happy = -100;
		_TargetRoot._Ghost.Ragdoll(true);

		_TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan);
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}
}
