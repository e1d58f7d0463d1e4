/*
 * Five coroutines shake the target's ghost in scripted bursts. Each one waits briefly, then issues
 * a timed series of AttackJS calls on "head", "hips" or "chest", each pushed along the player's
 * up, right or forward axis, and ends by sending the right hand back to HandState.home. Action1 to
 * Action4 also play one of two voices, chosen by the target's size, before the burst. All five
 * read the shared fields _TargetRoot, _World and _Hands. Being iterator methods, they do nothing
 * when called directly and must be started as Unity coroutines.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour {
	/// <summary>
	/// This is the slowest burst. It waits 0.5 s, then makes 17 AttackJS calls with third argument
	/// 1f, spaced 0.2 s apart, so the hand is sent home 0.5 + 17 × 0.2 = 3.9 s after start. Unlike
	/// the other actions, it plays no size-dependent voice first.
	/// </summary>
	IEnumerator Action0()
	{
		// This is the lead-in before the first push. GetPlayer() is called again at every push, so
		// each direction follows the player's facing at that moment, not the facing when the
		// coroutine started.
		yield return new WaitForSeconds(0.5f);
		
		// 向かって突き出し
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 3,1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		// Every push in this action is followed by the same 0.2 s gap, including the last one.
		yield return new WaitForSeconds(0.2f);
		
		// From here the pushes follow a fixed eight-call cycle: hips up, chest down, hips down,
		// chest up, head right, chest left, hips left, head right. Within the cycle, hips and
		// chest each get one +2 and one -2 along up.
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		// transform.right is the player's world-space right axis with length 1, so right * 2 is a
		// 2-unit push to the player's right and right * -2 a 2-unit push to the left.
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.2f);
		
		// This is a second pass of the same eight-call cycle with identical values.
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2, 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.2f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2 , 1f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		// This final wait keeps the last push spaced like the others. If the coroutine is stopped
		// or the object is deactivated before the next line runs, the hand is never sent home.
		yield return new WaitForSeconds(0.2f);
		
		// 突き出しから戻す
		_Hands.SetRightHandState(HandScript.HandState.home, 0.4f);
	}
	
	/// <summary>
	/// After a 0.2 s wait and a size-dependent voice, this makes an up * 10 push on the head, two
	/// passes of the Action0 cycle at ±2, and a closing forward * 10 push, all with third argument
	/// 3f and 0.1 s apart. The hand is sent home 0.2 + 18 × 0.1 = 2.0 s after start.
	/// </summary>
	IEnumerator Action1()
	{
		yield return new WaitForSeconds(0.2f);
		
		
		// Only L and XL select the HY21 voice; every other size value falls through to HY20. The
		// voice starts in the same frame as the first push.
		if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		}
		else
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		
		// 向かって突き出し(上)
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 10, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		// Spacing here is 0.1 s, half of Action0's, so the burst runs twice as fast.
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		// This is the second pass of the cycle, identical to the first.
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		// 突き出し(上)
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		// This wait separates the closing forward push from the return of the hand. The hand's
		// second argument here is 0.2, against 0.4 in Action0.
		yield return new WaitForSeconds(0.1f);
		// 突き出しから戻す
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}
	
	/// <summary>
	/// This follows the same structure and timing as Action1, 2.0 s in total, but its inner cycle
	/// uses ±1 offsets. Only the opening up push and the closing forward push stay at 10.
	/// </summary>
	IEnumerator Action2()
	{
		yield return new WaitForSeconds(0.2f);
		
		if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		}
		else
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		
		// 向かって突き出し(上上)
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 10, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		// The inner offsets are multiplied by 1 instead of 2, so each inner push is one unit along
		// the player's axis.
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		// This is the second pass, identical to the first.
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		// 突き出し(上上)
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		// This wait gives the same gap before the hand returns as in Action1.
		yield return new WaitForSeconds(0.1f);
		// 突き出しから戻す
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}
	
	/// <summary>
	/// This is a shorter variant with a stronger opening push: up * 15 instead of 10. Only one pass
	/// of the ±1 cycle follows, and its last call hits chest instead of head. With the forward
	/// push, there are ten 0.1 s waits, so the hand returns 0.2 + 10 × 0.1 = 1.2 s after start.
	/// </summary>
	IEnumerator Action3()
	{
		yield return new WaitForSeconds(0.2f);
		
		// The voice choice is the same as in Action1: HY21 for L or XL, HY20 for any other size.
		if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		}
		else
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		
		// 向かって突き出し(上上上)
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 15, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		// The cycle closes on chest right +1, where Action1 and Action2 close on head right.
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		// 突き出し(上上上)
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		// This is the last 0.1 s wait before the hand is sent home.
		yield return new WaitForSeconds(0.1f);
		// 突き出しから戻す
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}
	
	/// <summary>
	/// This opens with up * 10, then runs one full ±1 cycle that ends on chest like Action3, then a
	/// four-call tail, then the forward * 10 push. There are fourteen 0.1 s waits, so the hand
	/// returns 0.2 + 14 × 0.1 = 1.6 s after start.
	/// </summary>
	IEnumerator Action4()
	{
		yield return new WaitForSeconds(0.2f);
		
		// This is the same size check as the other actions: L or XL selects HY21, anything else
		// HY20.
		if(_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ);
		}
		else
		{
			_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
		}
		
		// 向かって突き出し
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 10, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		// As in Action3, the full cycle ends on chest right +1.
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		
		yield return new WaitForSeconds(0.1f);
		
		// The tail repeats only the first two up pushes and then head right and chest left. Unlike
		// the full cycle, its hips and chest up pushes have no opposite-sign counterpart.
		_TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		yield return new WaitForSeconds(0.1f);
		
		_TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		// This is the wait before the closing forward push, with the same 0.1 s spacing as the
		// tail.
		yield return new WaitForSeconds(0.1f);
		
		// 突き出し
		_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10, 3f,  js5SndMap.VoiceMap.HY24_デホッ);
		
		// This is the final gap before the hand returns. As in the other actions, stopping the
		// coroutine before this point leaves the right hand in its current state.
		yield return new WaitForSeconds(0.1f);
		// 突き出しから戻す
		_Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
	}
}
