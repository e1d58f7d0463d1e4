/*
 * Two coroutines play timed sequences of directed hits on the target held by this mover. Each
 * sequence pushes a named body part along one of the player's current axes. It waits briefly,
 * plays a voice through the target's sound component chosen by target size, then issues hits
 * through the target's ghost component every 0.1 seconds. It ends by returning the right hand to
 * its home state. The two sequences differ only in the multipliers on the player axes and in the
 * voice passed with the closing hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class js5HangTargetMover : MonoBehaviour {

    /// <summary>
    /// Lighter sequence whose side and vertical hits alternate between magnitude 2 and 1. It must
    /// be started with StartCoroutine; calling it directly only builds the enumerator and runs
    /// nothing.
    /// </summary>
    IEnumerator AttackA()
    {
        // WaitForSeconds counts scaled time, so a changed Time.timeScale stretches or shrinks this
        // and every later pause.
        yield return new WaitForSeconds(0.2f);    
    
        // Only the L and XL sizes get the first voice; every other size, including any later enum
        // value, falls to the else branch.
        if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f);
        }
        else
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f);
        }
        // The opening hit uses the largest push, forward times 10. The player transform is read
        // again at every call, so if the player turns mid-sequence the later hits follow the new
        // facing instead of the starting one.
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        // Each hit is followed by one 0.1 second wait. Across 26 hits plus the 0.2 second lead-in,
        // the hand reset comes about 2.8 seconds after start.
        yield return new WaitForSeconds(0.1f);
        // First block of six hits: hips up, chest down, head right, chest left, hips left, chest
        // right. All four blocks repeat this order, with only the magnitude changing.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        // Second block repeats the order at half the push, magnitude 1 instead of 2.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);


        // Third block is identical to the first, at magnitude 2.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        // Fourth block is identical to the second, at magnitude 1.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);


        // Closing hit lifts the head along the player's up axis at 3, larger than any block hit in
        // this sequence.
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        // Runs only if the coroutine reaches its end. Deactivating the GameObject or destroying
        // this component stops it earlier, and then this hand state change does not happen.
        _Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
    }

    /// <summary>
    /// Heavier variant of AttackA with the same hit order and timing. Its blocks use magnitudes 4,
    /// 3, 4, 3 instead of 2, 1, 2, 1, and its closing hit carries the size-dependent voice.
    /// </summary>
    IEnumerator AttackB()
    {
        yield return new WaitForSeconds(0.2f);

        // Same size test as the closing hit at the end of this method. The voice chosen here
        // therefore matches the one sent with that last hit, unless the size changes in between.
        if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f);
        }
        else
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f);
        }
        // The opening forward push of 10 is the same as in AttackA; only the later blocks are
        // scaled up.
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        // First block at magnitude 4, twice the matching block in AttackA.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        // Second block drops to magnitude 3 in the same six-hit order.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);


        // Third block returns to magnitude 4.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        // Fourth block at magnitude 3, the last of the repeated blocks.
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        // Size is read again here, not cached from the start. A size change during the roughly 2.5
        // seconds of hits switches which voice goes with this final hit.
        if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5f, 3f, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
        }
        else
        {
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5f, 3f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
        }
        // The final hit still gets its 0.1 second wait before the hand resets, matching the
        // spacing of the earlier hits.
        yield return new WaitForSeconds(0.1f);
        // Same reset as in AttackA, with the same 0.2 argument, so both sequences leave the right
        // hand in the home state when they complete.
        _Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
    }
}
