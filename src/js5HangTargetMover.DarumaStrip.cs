/*
 * Three Unity coroutines on js5HangTargetMover play the same timed sequence on the current target.
 * Each step calls AttackJS on one bone with a push vector taken from the player's transform, plays
 * a voice, clears some of the target's clothing or hair set values, and shrinks limb bones to zero
 * scale with a snapping sound. The run ends with the target put into a dead, ragdolled state with
 * Daruma set, and the right hand sent back home. The three methods differ in their push
 * multipliers, and in one voice in AttackPartsChangerHit. All of them read and write state through
 * _TargetRoot, _World and _Hands.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour {

	/// <summary>
	/// Must be run with StartCoroutine, because the WaitForSeconds yields only take effect under a
	/// Unity coroutine. It uses the largest side pushes of the three variants: 4, 8 and -8 along
	/// the player's right axis. The waits add up to 2.15 s of scaled time: 0.2 at the start, seven
	/// steps of 0.25, and 0.2 before the final state change. If the GameObject is turned off part
	/// way through, Unity stops the coroutine and the target is left partly stripped.
	/// </summary>
	private System.Collections.IEnumerator AttackPartsChanger()
	{
		yield return new WaitForSeconds(0.2f);

		// The opening voice depends on the numeric size: 2 or 3 picks HY21, and any other value
		// picks HY20.
		int size = _TargetRoot._Live.Size;
		if (size == 2 || size == 3)
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f, 0, false);
		}
		else
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f, 0, false);
		}
		// The player is looked up again at each step, so every push follows the way the player
		// faces at that moment. For example, forward * 10 is a vector of length 10 along the
		// player's facing.
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.forward * 10, 3.0f, js5SndMap.VoiceMap.HY24_デホッ);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * 4, 2.0f, js5SndMap.VoiceMap.HY08_チャーーーq);
		// Setting a clothing or hair set value to 0 here comes between the attacks. Each later
		// step clears a further set value: FukuSet, KutsuSet, PantsSet, then both hair values.
		_TargetRoot._Live.ZukinSet = 0;

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("forearm.L", _World.GetPlayer(null).transform.right * -8, 2.0f, js5SndMap.VoiceMap.HY09_チャァァァァァァq);
		_TargetRoot._Live.FukuSet = 0;
		// A zero localScale collapses the geometry that is weighted to that bone. Each bone in the
		// chain is zeroed by name, so the result does not depend on how the bones are parented.
		_TargetRoot._Bone.GetBone("upper_arm.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("forearm.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("hand.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("forearm.R", _World.GetPlayer(null).transform.right * 8, 2.0f, js5SndMap.VoiceMap.HY10_ちゃああああああああ);
		_TargetRoot._Live.KutsuSet = 0;
		_TargetRoot._Bone.GetBone("upper_arm.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("forearm.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("hand.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		// A negative multiplier on transform.right pushes toward the player's left. Here that is a
		// push of length 8.
		_TargetRoot._Ghost.AttackJS("shin.L", _World.GetPlayer(null).transform.right * -8, 2.0f, js5SndMap.VoiceMap.HY14_テーーんq_泣);
		_TargetRoot._Live.PantsSet = 0;
		_TargetRoot._Bone.GetBone("thigh.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("shin.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("foot.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("toe.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * 8, 2.0f, js5SndMap.VoiceMap.HY15_テギャーーーq);
		// This step clears both hair values and removes the right leg, but the AttackJS call
		// targets "chest" and not a leg bone.
		_TargetRoot._Live.HairFrontSet = 0;
		_TargetRoot._Live.HairBackSet = 0;
		_TargetRoot._Bone.GetBone("thigh.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("shin.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("foot.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("toe.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * -4, 2.0f, js5SndMap.VoiceMap.HY16_テギャああああああああ);

		yield return new WaitForSeconds(0.25f);
		// The final head voice is chosen by comparing with TargetSize.L and XL, not with the
		// integer test used at the start.
		if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.up * 5, 3.0f, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		}
		else
		{
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.up * 5, 3.0f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		// The head is hidden only after its last AttackJS call, so the push is applied before the
		// bone collapses.
		_TargetRoot._Bone.GetBone("head").tr.localScale = new Vector3(0, 0, 0);
		yield return new WaitForSeconds(0.2f);
		// Daruma is set 0.2 s after the head is hidden, and just before the AI and recovery are
		// switched off.
		_TargetRoot._Live.Daruma = true;

		// Nothing in these coroutines turns the AI or AutoRecover back on, so the target stays
		// inert after the sequence.
		_TargetRoot._AIC.WorkingAI(false);
		_TargetRoot._Ghost.AutoRecover = false;

		// HitPoints and Happy are set directly to -100 alongside the dead status. No damage is
		// applied through any other path here.
		_TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		_TargetRoot._Live.HitPoints = -100.0f;
		_TargetRoot._Live.Happy = -100.0f;
		// The target goes limp only after every part has been removed and its state marked dead.
		_TargetRoot._Ghost.Ragdoll(true, false);
		_TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan, 1.0f, 0);
		// The right hand returns to its home state over 0.2 s, which ends the coroutine.
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}

	/// <summary>
	/// Follows the same step order and timing as AttackPartsChanger. Its side pushes are about a
	/// quarter of those values: 1, -2, 2, -2, 2, -1 instead of 4, -8, 8, -8, 8, -4. The forward
	/// push of 10 and the upward push of 5 on the head are kept.
	/// </summary>
	private System.Collections.IEnumerator AttackPartsChangerStart()
	{
		yield return new WaitForSeconds(0.2f);

		int size = _TargetRoot._Live.Size;
		if (size == 2 || size == 3)
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f, 0, false);
		}
		else
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f, 0, false);
		}
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.forward * 10, 3.0f, js5SndMap.VoiceMap.HY24_デホッ);

		yield return new WaitForSeconds(0.25f);
		// The smaller multiplier gives a push of length 1 along the player's right, against 4 in
		// AttackPartsChanger.
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * 1, 2.0f, js5SndMap.VoiceMap.HY08_チャーーーq);
		_TargetRoot._Live.ZukinSet = 0;

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("forearm.L", _World.GetPlayer(null).transform.right * -2, 2.0f, js5SndMap.VoiceMap.HY09_チャァァァァァァq);
		_TargetRoot._Live.FukuSet = 0;
		_TargetRoot._Bone.GetBone("upper_arm.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("forearm.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("hand.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("forearm.R", _World.GetPlayer(null).transform.right * 2, 2.0f, js5SndMap.VoiceMap.HY10_ちゃああああああああ);
		_TargetRoot._Live.KutsuSet = 0;
		_TargetRoot._Bone.GetBone("upper_arm.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("forearm.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("hand.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("shin.L", _World.GetPlayer(null).transform.right * -2, 2.0f, js5SndMap.VoiceMap.HY14_テーーんq_泣);
		_TargetRoot._Live.PantsSet = 0;
		_TargetRoot._Bone.GetBone("thigh.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("shin.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("foot.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("toe.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * 2, 2.0f, js5SndMap.VoiceMap.HY15_テギャーーーq);
		_TargetRoot._Live.HairFrontSet = 0;
		_TargetRoot._Live.HairBackSet = 0;
		_TargetRoot._Bone.GetBone("thigh.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("shin.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("foot.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("toe.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * -1, 2.0f, js5SndMap.VoiceMap.HY16_テギャああああああああ);

		yield return new WaitForSeconds(0.25f);
		// Same voice choice by TargetSize as in AttackPartsChanger. The head push stays at up * 5.
		if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.up * 5, 3.0f, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		}
		else
		{
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.up * 5, 3.0f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		_TargetRoot._Bone.GetBone("head").tr.localScale = new Vector3(0, 0, 0);
		yield return new WaitForSeconds(0.2f);
		_TargetRoot._Live.Daruma = true;

		_TargetRoot._AIC.WorkingAI(false);
		_TargetRoot._Ghost.AutoRecover = false;

		_TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		_TargetRoot._Live.HitPoints = -100.0f;
		_TargetRoot._Live.Happy = -100.0f;
		_TargetRoot._Ghost.Ragdoll(true, false);
		_TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan, 1.0f, 0);
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}

	/// <summary>
	/// Uses the same reduced side pushes as AttackPartsChangerStart. It also lowers the last upward
	/// head push from 5 to 2, and names a different HY09 voice member at the left forearm step.
	/// </summary>
	private System.Collections.IEnumerator AttackPartsChangerHit()
	{
		yield return new WaitForSeconds(0.2f);

		int size = _TargetRoot._Live.Size;
		if (size == 2 || size == 3)
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f, 0, false);
		}
		else
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f, 0, false);
		}
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.forward * 10, 3.0f, js5SndMap.VoiceMap.HY24_デホッ);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * 1, 2.0f, js5SndMap.VoiceMap.HY08_チャーーーq);
		_TargetRoot._Live.ZukinSet = 0;

		yield return new WaitForSeconds(0.25f);
		// This VoiceMap member differs from the HY09 member used at the same step in the other two
		// coroutines.
		_TargetRoot._Ghost.AttackJS("forearm.L", _World.GetPlayer(null).transform.right * -2, 2.0f, js5SndMap.VoiceMap.HY09_チャァァァァァァァq);
		_TargetRoot._Live.FukuSet = 0;
		_TargetRoot._Bone.GetBone("upper_arm.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("forearm.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("hand.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("forearm.R", _World.GetPlayer(null).transform.right * 2, 2.0f, js5SndMap.VoiceMap.HY10_ちゃああああああああ);
		_TargetRoot._Live.KutsuSet = 0;
		_TargetRoot._Bone.GetBone("upper_arm.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("forearm.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("hand.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("shin.L", _World.GetPlayer(null).transform.right * -2, 2.0f, js5SndMap.VoiceMap.HY14_テーーんq_泣);
		_TargetRoot._Live.PantsSet = 0;
		_TargetRoot._Bone.GetBone("thigh.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("shin.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("foot.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("toe.L").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * 2, 2.0f, js5SndMap.VoiceMap.HY15_テギャーーーq);
		_TargetRoot._Live.HairFrontSet = 0;
		_TargetRoot._Live.HairBackSet = 0;
		_TargetRoot._Bone.GetBone("thigh.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("shin.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("foot.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Bone.GetBone("toe.R").tr.localScale = new Vector3(0, 0, 0);
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1, 0);

		yield return new WaitForSeconds(0.25f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer(null).transform.right * -1, 2.0f, js5SndMap.VoiceMap.HY16_テギャああああああああ);

		yield return new WaitForSeconds(0.25f);
		if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			// The upward push on the head is 2 here, against 5 in the other two variants.
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.up * 2, 3.0f, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		}
		else
		{
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer(null).transform.up * 2, 3.0f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		_TargetRoot._Bone.GetBone("head").tr.localScale = new Vector3(0, 0, 0);
		yield return new WaitForSeconds(0.2f);
		_TargetRoot._Live.Daruma = true;

		_TargetRoot._AIC.WorkingAI(false);
		_TargetRoot._Ghost.AutoRecover = false;

		_TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		_TargetRoot._Live.HitPoints = -100.0f;
		_TargetRoot._Live.Happy = -100.0f;
		// As in the other variants, the ragdoll starts after the dead status, HitPoints and Happy
		// are all set.
		_TargetRoot._Ghost.Ragdoll(true, false);
		_TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan, 1.0f, 0);
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}
}
