/*
 * Plays a scripted limb-removal sequence on the held target, then kills it. Each of the three
 * coroutine variants waits, plays a scream, hits the head, steps through TearLimbs, hits and hides
 * the head, and finally calls KillTarget. The variants differ only in when the right hand is sent
 * home and whether the ending plays a fanfare effect or a second scream. Every hit goes through
 * _TargetRoot, and its direction is read from the player's transform at the moment it is made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public partial class js5HangTargetMover : MonoBehaviour
{

	public enum MoverStat
	{
		home,			// 何もしていない状態
		moveto,			// 獲物に向かっていく
		beforewait,		// 獲物に押し倒されるまでのWAIT
		action,			// 押し倒した後の行為
		afterwait,		// 行為を終わらせて演出を待つ
		getback,		// 家に戻る
		/// <summary>
		/// Alias of home, so both names share the value 0 and compare equal.
		/// </summary>
		none = home,
	}
	
	public enum HandsType
	{
		none,			// 通常
		pickup,			// Pickup
		lift,			// Liftup
	}
	
	public enum HairType
	{
		Front,			// 前髪
		Back,			// 後ろ髪
	}

	// Full sequence, ends with a fanfare and returns the hand home.
	private IEnumerator DarumaCoroutine()
	{
		yield return new WaitForSeconds(0.2f);

		_TargetRoot._Sound.PlayVoice(ScreamVoice(), 1.5f, 0f, false);
		FirstStrike();
		yield return new WaitForSeconds(0.25f);

		// Forwards each wait that TearLimbs yields to Unity, so the nested pauses run inside this
		// coroutine; the six 0.25 s waits add 1.5 s.
		IEnumerator limbs = TearLimbs();
		while( limbs.MoveNext() )
		{
			yield return limbs.Current;
		}

		StrikeHead();
		yield return new WaitForSeconds(0.2f);

		KillTarget();
		_TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan, 1f, 0f);
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}

	// Sequence with a last scream and no fanfare; returns the hand home at the end.
	private IEnumerator DarumaCoroutineNoFanfare()
	{
		yield return new WaitForSeconds(0.2f);

		_TargetRoot._Sound.PlayVoice(ScreamVoice(), 1.5f, 0f, false);
		FirstStrike();
		yield return new WaitForSeconds(0.25f);

		IEnumerator limbs = TearLimbs();
		while( limbs.MoveNext() )
		{
			yield return limbs.Current;
		}

		StrikeHead();
		_TargetRoot._Sound.PlayVoice(ScreamVoice(), 1.5f, 0f, false);
		yield return new WaitForSeconds(0.2f);

		KillTarget();
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}

	// Sequence that releases the hand right after the first wait.
	private IEnumerator DarumaCoroutineEarlyRelease()
	{
		yield return new WaitForSeconds(0.2f);

		// The hand is sent home before any strike, so the rest of the sequence plays while the
		// hand is already returning.
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
		_TargetRoot._Sound.PlayVoice(ScreamVoice(), 1.5f, 0f, false);
		FirstStrike();
		yield return new WaitForSeconds(0.25f);

		IEnumerator limbs = TearLimbs();
		while( limbs.MoveNext() )
		{
			yield return limbs.Current;
		}

		StrikeHead();
		_TargetRoot._Sound.PlayVoice(ScreamVoice(), 1.5f, 0f, false);
		yield return new WaitForSeconds(0.2f);

		KillTarget();
	}

	private IEnumerator TearLimbs()
	{
		// Sideways pushes alternate sign along the player's right axis, so the body swings back
		// and forth; left-side parts are pushed with a negative factor and right-side parts with a
		// positive one.
		_TargetRoot._Ghost.AttackJS("chest", PlayerTransform().right * 1f, 2f, js5SndMap.VoiceMap.HY08_チャーーーq);
		// Each step also sets one or more of the target's Set fields to 0, so parts of the outfit
		// are cleared as the sequence goes on.
		_TargetRoot._Live.ZukinSet = 0;
		yield return new WaitForSeconds(0.25f);

		_TargetRoot._Ghost.AttackJS("forearm.L", PlayerTransform().right * -2f, 2f, js5SndMap.VoiceMap.HY09_チャァァァァァァq);
		_TargetRoot._Live.FukuSet = 0;
		_TargetRoot._Live.RibbonSet = 0;
		_TargetRoot._Live.BagSet = 0;
		RemoveBones("upper_arm.L", "forearm.L", "hand.L");
		PlaySnap();
		yield return new WaitForSeconds(0.25f);

		_TargetRoot._Ghost.AttackJS("forearm.R", PlayerTransform().right * 2f, 2f, js5SndMap.VoiceMap.HY10_ちゃああああああああ);
		_TargetRoot._Live.KutsuSet = 0;
		RemoveBones("upper_arm.R", "forearm.R", "hand.R");
		PlaySnap();
		yield return new WaitForSeconds(0.25f);

		_TargetRoot._Ghost.AttackJS("shin.L", PlayerTransform().right * -2f, 2f, js5SndMap.VoiceMap.HY14_テーーんq_泣);
		_TargetRoot._Live.PantsSet = 0;
		RemoveBones("thigh.L", "shin.L", "foot.L", "toe.L");
		PlaySnap();
		yield return new WaitForSeconds(0.25f);

		_TargetRoot._Ghost.AttackJS("shin.R", PlayerTransform().right * 2f, 2f, js5SndMap.VoiceMap.HY15_テギャーーーq);
		_TargetRoot._Live.HairFrontSet = 0;
		_TargetRoot._Live.HairBackSet = 0;
		RemoveBones("thigh.R", "shin.R", "foot.R", "toe.R");
		PlaySnap();
		yield return new WaitForSeconds(0.25f);

		_TargetRoot._Ghost.AttackJS("chest", PlayerTransform().right * -1f, 2f, js5SndMap.VoiceMap.HY16_テギャああああああああ);
		yield return new WaitForSeconds(0.25f);
	}

	private Transform PlayerTransform()
	{
		return _World.GetPlayer(null).transform;
	}

	private js5SndMap.VoiceMap ScreamVoice()
	{
		// Sizes L and XL get the HY21 scream; every other size gets HY20.
		if( _TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL )
		{
			return js5SndMap.VoiceMap.HY21_てちゃああああああああ;
		}
		return js5SndMap.VoiceMap.HY20_テチャァァァァァァq;
	}

	private void FirstStrike()
	{
		// Hits forward along the player's facing with force 10, much stronger than the sideways
		// hits of 1 or 2.
		_TargetRoot._Ghost.AttackJS("head", PlayerTransform().forward * 10f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
	}

	private void StrikeHead()
	{
		_TargetRoot._Ghost.AttackJS("head", PlayerTransform().up * 2f, 3f, ScreamVoice());
		RemoveBones("head");
	}

	private void RemoveBones(params string[] boneNames)
	{
		foreach( string boneName in boneNames )
		{
			// A zero local scale collapses this bone and every child transform under it; the bone
			// is not destroyed.
			_TargetRoot._Bone.GetBone(boneName).tr.localScale = Vector3.zero;
		}
	}

	private void PlaySnap()
	{
		_TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0f);
	}

	private void KillTarget()
	{
		// The AI and auto-recover are switched off and hit points and happiness are pushed to -100
		// before Ragdoll(true, false) is called.
		_TargetRoot._Live.Daruma = true;
		_TargetRoot._AIC.WorkingAI(false);
		_TargetRoot._Ghost.AutoRecover = false;
		_TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		_TargetRoot._Live.HitPoints = -100f;
		_TargetRoot._Live.Happy = -100f;
		_TargetRoot._Ghost.Ragdoll(true, false);
	}
	
}
