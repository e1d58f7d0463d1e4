/*
 * Plays a timed dismemberment sequence on the target held in _TargetRoot, as coroutines that pause
 * between hits with WaitForSeconds. Each step plays an opening voice, then strikes the head and
 * chest through _TargetRoot._Ghost.AttackJS with forces taken from the player's current
 * orientation. It then zeroes the scale of the left arm, left leg, right arm, right leg and
 * finally the head, playing a snapping effect at each limb. Once the head is gone it marks the
 * target dead, switches off its AI and ragdolls it. Step02 also clears the two hair fields and
 * destroys the target at the end, while Step01 leaves the ragdolled body in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public partial class js5HangTargetMover : MonoBehaviour {
    /// <summary>
    /// Adds up to 0.2 s plus twenty-two 0.1 s waits, about 2.4 s of scaled game time, and leaves
    /// the target alive in the scene as a ragdoll. It must run as a coroutine, because each
    /// WaitForSeconds only pauses when the enumerator is driven that way.
    /// </summary>
    IEnumerator Step01()
    {

        // The first 0.2 s pause comes before any sound or hit, so the sequence starts just after
        // the step is launched rather than on the same frame.
        yield return new WaitForSeconds(0.2f);
        // Only sizes L and XL get the HY21 voice; every other size, including any value added to
        // TargetSize later, falls through to HY20. The same check is repeated for the final head
        // strike.
        if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f, 0.0f, false);
        }
        else
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f, 0.0f, false);
        }

        // _World.GetPlayer() is read again on every strike, so if the player turns mid-sequence
        // the later pushes follow the new facing. This opening hit uses forward * 10 with 3.0,
        // while the chest hits below use 2.0.
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10.0f, 3.0f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        // The chest pushes alternate sign along the player's right axis: +4, then -8, +8, -8.
        // Because the first is half size, the body is nudged right before the full swings begin,
        // and each pair of pushes roughly cancels its sideways offset.
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 4.0f, 2.0f, js5SndMap.VoiceMap.HY08_チャーーーq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY09_チャァァァァァァq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);


        // Each bone of the limb is zeroed by name, so the limb disappears whether or not these
        // bones are parented to one another. The order is fixed: left arm, left leg, right arm,
        // right leg, then head.
        _TargetRoot._Bone.GetBone("upper_arm.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("forearm.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("hand.L").tr.localScale = new Vector3(0, 0, 0);
        // Slot 0 is used for every snapping sound in both steps, so each limb plays the same snap
        // effect.
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY10_ちゃああああああああ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY14_テーーんq_泣);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);

        // The leg has one more bone than the arm (toe), and all four are zeroed before the snap
        // sound and the next push.
        _TargetRoot._Bone.GetBone("thigh.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("shin.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("foot.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("toe.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY15_テギャーーーq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY16_テギャああああああああ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);

        // This wait sits on its own after a three-wait block, so the right-arm stage still starts
        // 0.1 s after the last push, as in the other stages.
        yield return new WaitForSeconds(0.1f);


        // The right side mirrors the left: three arm bones, then four leg bones, each stage
        // followed by four alternating pushes.
        _TargetRoot._Bone.GetBone("upper_arm.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("forearm.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("hand.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY18_てちいいいいいいいい);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY22_手ーーん_泣);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);

        _TargetRoot._Bone.GetBone("thigh.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("shin.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("foot.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("toe.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY26_チュワーq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY28_手エエエン);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);


        // The last head hit pushes along the player's up axis (5.0) instead of sideways, and the
        // voice is picked by the same L/XL rule as the opening.
        if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5.0f, 3.0f, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
        }
        else
{
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5.0f, 3.0f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
        }
        // The head is zeroed only after the upward strike has been issued, so the strike is given
        // the head before it collapses.
        _TargetRoot._Bone.GetBone("head").tr.localScale = new Vector3(0, 0, 0);
        yield return new WaitForSeconds(0.1f);

        // Until this point nothing in the step marks the target dead. During all the strikes its
        // live state stays whatever it was when the step began. These lines then set Daruma, stop
        // the AI, enable AutoRecover and fix the stats at dead, -100 hit points and -100 Happy.
        _TargetRoot._Live.Daruma = true;
        _TargetRoot._AIC.WorkingAI(false);
        _TargetRoot._Ghost.AutoRecover = true;
        _TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
        _TargetRoot._Live.HitPoints = -100f;
        _TargetRoot._Live.Happy = -100f;
        // Ragdoll is called only after the AI has been switched off and the state set to dead.
        _TargetRoot._Ghost.Ragdoll(true, false);

        // The closing effect uses slot 1, unlike the slot 0 used by the snapping sounds.
        _TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan, 1.0f, 0.0f);
        // The right hand is sent back to home with 0.2 as its second argument. This is the last
        // statement, so the coroutine ends immediately after.
        _Hands.SetRightHandState(HandScript.HandState.home, 0.2f);

    }

    /// <summary>
    /// Matches Step01 hit for hit, with three additions. HairFrontSet is cleared at the left leg
    /// and HairBackSet at the right leg. After the final state block it waits another 0.2 s and
    /// destroys the target, about 2.6 s after the step starts.
    /// </summary>
    IEnumerator Step02()
    {

        yield return new WaitForSeconds(0.2f);
        if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f, 0.0f, false);
        }
        else
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f, 0.0f, false);
        }
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10.0f, 3.0f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 4.0f, 2.0f, js5SndMap.VoiceMap.HY08_チャーーーq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY09_チャァァァァァァq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);

        _TargetRoot._Bone.GetBone("upper_arm.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("forearm.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("hand.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY10_ちゃああああああああ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY14_テーーんq_泣);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);

        _TargetRoot._Bone.GetBone("thigh.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("shin.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("foot.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("toe.L").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        // Cleared at the same moment as the left leg, between the snap sound and the following
        // push; Step01 never touches this field.
        _TargetRoot._Live.HairFrontSet = 0;
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY15_テギャーーーq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY16_テギャああああああああ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);

        yield return new WaitForSeconds(0.1f);


        _TargetRoot._Bone.GetBone("upper_arm.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("forearm.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("hand.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY18_てちいいいいいいいい);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY22_手ーーん_泣);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);

        _TargetRoot._Bone.GetBone("thigh.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("shin.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("foot.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Bone.GetBone("toe.R").tr.localScale = new Vector3(0, 0, 0);
        _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0.0f);
        // Cleared together with the right leg, so by the head strike both hair fields are 0.
        _TargetRoot._Live.HairBackSet = 0;
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY26_チュワーq);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 8.0f, 2.0f, js5SndMap.VoiceMap.HY28_手エエエン);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -8.0f, 2.0f, js5SndMap.VoiceMap.HY07_チャーe_驚);
        yield return new WaitForSeconds(0.1f);

        if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5.0f, 3.0f, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
        }
        else
        {
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5.0f, 3.0f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
        }
        _TargetRoot._Bone.GetBone("head").tr.localScale = new Vector3(0, 0, 0);
        yield return new WaitForSeconds(0.1f);

        _TargetRoot._Live.Daruma = true;
        _TargetRoot._AIC.WorkingAI(false);
        _TargetRoot._Ghost.AutoRecover = true;
        _TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
        _TargetRoot._Live.HitPoints = -100f;
        _TargetRoot._Live.Happy = -100f;
        _TargetRoot._Ghost.Ragdoll(true, false);
        // Same closing effect and hand return as Step01; from here on only the extra wait and the
        // destroy differ.
        _TargetRoot._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan, 1.0f, 0.0f);
        _Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
        // This wait equals the 0.2 passed to SetRightHandState just above, and it keeps the
        // ragdolled target in the scene briefly before removal.
        yield return new WaitForSeconds(0.2f);
        // The target is destroyed after being ragdolled and marked dead. Nothing in this step
        // touches _TargetRoot afterwards, and further use of it by other code would act on a
        // destroyed target.
        _TargetRoot.DestroyJS();

    }
}
