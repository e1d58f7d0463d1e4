/*
 * Coroutines on the js5Think partial class. When CheckNingen reports the player in a sensor zone,
 * each one walks the character to a point one unit in front of the player and waits for arrival.
 * It then plays an animation, a face preset and a voice, picked by _Live.JSBEhav. Each coroutine
 * holds that pose for 1 + 2 × PersonalityValue seconds, then clears _RunningLoveAppeal, calls
 * _root.EndOfCo and sets _Ghost.AutoRecover to true, in that order. The variants differ in whether
 * the reaction also plays when the player is not sensed, whether the character turns toward the
 * player's eye, which voice call is used and when the voice is stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine.Events;

public partial class js5Think : MonoBehaviour
{
#pragma warning disable

	/// <summary>
	/// Only variant with no SetTurnLookAt call, so the character keeps the facing it has on
	/// arrival. The voice is stopped first, and if CheckNingen returns none, the coroutine goes
	/// straight to the cleanup.
	/// </summary>
	IEnumerator ActLove()
	{
		// Defers the body by one frame after the coroutine starts, so the player position below is
		// read on the next frame.
		yield return null;
		this._root._Sound.StopVoice();

		// Both the walk and the reaction sit inside this block; with no player sensed, nothing
		// plays and only the shared cleanup runs.
		if (CheckNingen() != NingensensorZone.none)
		{
			// The target is the player's position plus transform.forward, a unit vector, so one
			// world unit in front of the player. For example, a player at (2,0,5) facing +z gives
			// (2,0,6). It is read once, so later player movement does not update it.
			Vector3 pos = this._root._World.GetPlayer().transform.position;
			pos = pos + this._root._World.GetPlayer().transform.forward;

			while (true)
			{
				// SetMoveTarget returns false while the target is not accepted. The loop retries
				// every 0.1 s with no retry limit, so the reaction is not reached until a call
				// succeeds.
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			// One frame passes after the target is set before IsArrived is first polled.
			yield return null;
			while (true)
			{
				// Polled once per frame with no timeout, so the reaction waits until the AI
				// controller reports arrival.
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}

			// If JSBEhav matches none of the three branches below, the animation name stays empty
			// and the face stays none, and those values are still passed to SetFaceType and
			// MakeTransition.
			string l_anim = string.Empty;
			js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

			if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.苦痛小;
				// The last array holds 0.5 + PersonalityValue, so 0.3 gives 0.8. The 優良 branch
				// uses the same formula.
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.HY14_テーーんq_泣 }, new float[] { 0.5f },
																				new float[] { (0.5f + this._root._Live.PersonalityValue) });
			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
			{
				l_anim = "rig|NakiStand";
				l_face = js5Face.JsFacePreset.泣き;
				// Only this branch clears the _HLC target; the other two leave it as is.
				this._root._HLC.SetTarget(null);
				// The candidate list holds VoiceMap.none alongside the clip.
				this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.普通暗い;
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TCH04_て_地 }, new float[] { 0.5f },
																				new float[] { (0.5f + this._root._Live.PersonalityValue) });
			}

			this._root._Face.SetFaceType(l_face);
			this._root._Anim.MakeTransition(l_anim, 0, null);

			// Hold time grows with PersonalityValue: 0 gives 1 s and 0.5 gives 2 s.
			yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);
		}

		// Cleared on both the sensed and unsensed paths, and before EndOfCo is called.
		_RunningLoveAppeal = false;
		this._root.EndOfCo();

		// AutoRecover is set only after EndOfCo, as the last step.
		this._root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Same flow and values as ActLove, plus a turn toward the player's transform and eye position
	/// before the face and animation are applied.
	/// </summary>
	IEnumerator ActLoveHalf()
	{
		yield return null;
		this._root._Sound.StopVoice();

		if (CheckNingen() != NingensensorZone.none)
		{
			Vector3 pos = this._root._World.GetPlayer().transform.position;
			pos = pos + this._root._World.GetPlayer().transform.forward;

			while (true)
			{
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			yield return null;
			while (true)
			{
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}

			string l_anim = string.Empty;
			js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

			if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.苦痛小;
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.HY14_テーーんq_泣 }, new float[] { 0.5f },
																				new float[] { (0.5f + this._root._Live.PersonalityValue) });
			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
			{
				l_anim = "rig|NakiStand";
				l_face = js5Face.JsFacePreset.泣き;
				this._root._HLC.SetTarget(null);
				this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.普通暗い;
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TCH04_て_地 }, new float[] { 0.5f },
																				new float[] { (0.5f + this._root._Live.PersonalityValue) });
			}

			// Called after the voice starts and before SetFaceType. Because it sits inside the
			// CheckNingen block, it runs only when the player was sensed.
			this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer().transform, this._root._World.GetPlayerEye());
			this._root._Face.SetFaceType(l_face);
			this._root._Anim.MakeTransition(l_anim, 0, null);

			yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);
		}

		_RunningLoveAppeal = false;
		this._root.EndOfCo();

		this._root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Same as ActLoveHalf with two differences. The looped voice's last array holds
	/// PersonalityValue alone, without the 0.5 offset, so 0.3 stays 0.3 rather than 0.8. The voice
	/// is also stopped again during cleanup.
	/// </summary>
	IEnumerator ActLoveLession()
	{
		yield return null;
		this._root._Sound.StopVoice();

		if (CheckNingen() != NingensensorZone.none)
		{
			Vector3 pos = this._root._World.GetPlayer().transform.position;
			pos = pos + this._root._World.GetPlayer().transform.forward;

			while (true)
			{
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			yield return null;
			while (true)
			{
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}

			string l_anim = string.Empty;
			js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

			if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.苦痛小;
				// Unlike ActLove, no 0.5 is added here or in the 優良 branch.
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.HY14_テーーんq_泣 }, new float[] { 0.5f },
																				new float[] { (this._root._Live.PersonalityValue) });
			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
			{
				l_anim = "rig|NakiStand";
				l_face = js5Face.JsFacePreset.泣き;
				this._root._HLC.SetTarget(null);
				this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.普通暗い;
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TCH04_て_地 }, new float[] { 0.5f },
																				new float[] { (this._root._Live.PersonalityValue) });
			}

			this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer().transform, this._root._World.GetPlayerEye());
			this._root._Face.SetFaceType(l_face);
			this._root._Anim.MakeTransition(l_anim, 0, null);

			yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);
		}
		_RunningLoveAppeal = false;
		// Stops the voice after the hold and before EndOfCo, on both the sensed and unsensed
		// paths.
		this._root._Sound.StopVoice();
		this._root.EndOfCo();

		this._root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Unlike the first three variants, the reaction plays whether or not the player is sensed;
	/// only the walk depends on the sensor check. The voice is not stopped at the start, and the
	/// voices are one-shot or random rather than looped.
	/// </summary>
	IEnumerator ActLoveWhite()
	{
		yield return null;

		// The target is computed before the sensor check, so GetPlayer is read even when no walk
		// follows.
		Vector3 pos = this._root._World.GetPlayer().transform.position;
		pos = pos + this._root._World.GetPlayer().transform.forward;

		if (CheckNingen() != NingensensorZone.none)
		{
			while (true)
			{
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			yield return null;
			while (true)
			{
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}
		}

		// Reached on both paths; when the player was not sensed, the character reacts where it
		// stands.
		string l_anim = string.Empty;
		js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

		if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
		{
			l_anim = "rig|Kaechitee";
			l_face = js5Face.JsFacePreset.苦痛小;
			// One-shot PlayVoice instead of the looped call used in ActLove.
			this._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0, 0);

		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
		{
			l_anim = "rig|NakiStand";
			l_face = js5Face.JsFacePreset.泣き;
			// Namida(true) is called only in the 無し branch, here and in ActLoveMeganeAmae and
			// ActLoveKoshi.
			this._root._Emotion.Namida(true);
			this._root._HLC.SetTarget(null);
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
		{
			l_anim = "rig|Kaechitee";
			l_face = js5Face.JsFacePreset.普通暗い;
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 }, null, 0);
		}
		// Outside the sensor check, so the turn is requested even when the character did not walk.
		this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer().transform, this._root._World.GetPlayerEye());
		this._root._Face.SetFaceType(l_face);
		this._root._Anim.MakeTransition(l_anim, 0, null);

		// Same hold formula as the other variants; for example, PersonalityValue 0.25 gives 1.5 s.
		yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);

		_RunningLoveAppeal = false;
		this._root.EndOfCo();

		this._root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Same as ActLoveWhite except that the 優良 branch plays rig|PlayGetAndHold instead of
	/// rig|Kaechitee.
	/// </summary>
	IEnumerator ActLoveMeganeAmae()
	{
		yield return null;

		Vector3 pos = this._root._World.GetPlayer().transform.position;
		pos = pos + this._root._World.GetPlayer().transform.forward;

		if (CheckNingen() != NingensensorZone.none)
		{
			while (true)
			{
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			yield return null;
			while (true)
			{
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}
		}

		string l_anim = string.Empty;
		js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

		if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
		{
			l_anim = "rig|Kaechitee";
			l_face = js5Face.JsFacePreset.苦痛小;
			this._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0, 0);

		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
		{
			l_anim = "rig|NakiStand";
			l_face = js5Face.JsFacePreset.泣き;
			this._root._Emotion.Namida(true);
			this._root._HLC.SetTarget(null);
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
		{
			// The only animation in this file other than rig|Kaechitee and rig|NakiStand.
			l_anim = "rig|PlayGetAndHold";
			l_face = js5Face.JsFacePreset.普通暗い;
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 }, null, 0);
		}
		this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer().transform, this._root._World.GetPlayerEye());
		this._root._Face.SetFaceType(l_face);
		this._root._Anim.MakeTransition(l_anim, 0, null);

		yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);

		_RunningLoveAppeal = false;
		this._root.EndOfCo();

		this._root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Same as ActLoveWhite except that the 糞蟲 branch picks its voice with PlayVoiceRandom from a
	/// list that includes VoiceMap.none, like the other two branches.
	/// </summary>
	IEnumerator ActLoveKoshi()
	{
		yield return null;

		Vector3 pos = this._root._World.GetPlayer().transform.position;
		pos = pos + this._root._World.GetPlayer().transform.forward;

		if (CheckNingen() != NingensensorZone.none)
		{
			while (true)
			{
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			yield return null;
			while (true)
			{
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}
		}

		string l_anim = string.Empty;
		js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

		if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
		{
			l_anim = "rig|Kaechitee";
			l_face = js5Face.JsFacePreset.苦痛小;
			// The list pairs VoiceMap.none with the clip, the same pattern as the 無し and 優良
			// branches below.
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY14_テーーんq_泣 }, null, 0);

		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
		{
			l_anim = "rig|NakiStand";
			l_face = js5Face.JsFacePreset.泣き;
			this._root._Emotion.Namida(true);
			this._root._HLC.SetTarget(null);
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
		{
			l_anim = "rig|Kaechitee";
			l_face = js5Face.JsFacePreset.普通暗い;
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 }, null, 0);
		}
		this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer().transform, this._root._World.GetPlayerEye());
		this._root._Face.SetFaceType(l_face);
		this._root._Anim.MakeTransition(l_anim, 0, null);

		yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);

		_RunningLoveAppeal = false;
		this._root.EndOfCo();

		this._root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Reacts whether or not the player is sensed, like ActLoveWhite. It uses looped voices without
	/// the 0.5 offset, like ActLoveLession, has no Namida call, and stops the voice during cleanup.
	/// </summary>
	IEnumerator ActLoveKirai()
	{
		yield return null;

		Vector3 pos = this._root._World.GetPlayer().transform.position;
		pos = pos + this._root._World.GetPlayer().transform.forward;

		if (CheckNingen() != NingensensorZone.none)
		{
			while (true)
			{
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			yield return null;
			while (true)
			{
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}
		}

		string l_anim = string.Empty;
		js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

		if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
		{
			l_anim = "rig|Kaechitee";
			l_face = js5Face.JsFacePreset.苦痛小;
			// The last array holds PersonalityValue alone, so 0.3 stays 0.3.
			this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.HY14_テーーんq_泣 }, new float[] { 0.5f },
																			new float[] { (this._root._Live.PersonalityValue) });

		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
		{
			l_anim = "rig|NakiStand";
			l_face = js5Face.JsFacePreset.泣き;
			this._root._HLC.SetTarget(null);
			this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
		}
		else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
		{
			l_anim = "rig|Kaechitee";
			l_face = js5Face.JsFacePreset.普通暗い;
			this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TCH04_て_地 }, new float[] { 0.5f },
																			new float[] { (this._root._Live.PersonalityValue) });
		}

		this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer().transform, this._root._World.GetPlayerEye());
		this._root._Face.SetFaceType(l_face);
		this._root._Anim.MakeTransition(l_anim, 0, null);

		yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);

		_RunningLoveAppeal = false;
		// The only StopVoice call in this coroutine, which does not stop the voice at the start;
		// it runs after the hold and before EndOfCo.
		this._root._Sound.StopVoice();
		this._root.EndOfCo();

		this._root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Same flow and values as ActLoveHalf: the voice is stopped first, the walk and reaction run
	/// only when the player is sensed, and the looped voices use 0.5 + PersonalityValue.
	/// </summary>
	IEnumerator ActLoveMokuzen()
	{
		yield return null;
		this._root._Sound.StopVoice();

		if (CheckNingen() != NingensensorZone.none)
		{
			Vector3 pos = this._root._World.GetPlayer().transform.position;
			pos = pos + this._root._World.GetPlayer().transform.forward;

			while (true)
			{
				if (!this._root._Think.SetMoveTarget(pos, 1f, false, true, 0.1f))
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}
			yield return null;
			while (true)
			{
				if (!this._root._AIC.IsArrived())
					yield return null;
				else
					break;
			}

			string l_anim = string.Empty;
			js5Face.JsFacePreset l_face = js5Face.JsFacePreset.none;

			if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.苦痛小;
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.HY14_テーーんq_泣 }, new float[] { 0.5f },
																				new float[] { (0.5f + this._root._Live.PersonalityValue) });

			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.無し)
			{
				l_anim = "rig|NakiStand";
				l_face = js5Face.JsFacePreset.泣き;
				this._root._HLC.SetTarget(null);
				this._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0);
			}
			else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
			{
				l_anim = "rig|Kaechitee";
				l_face = js5Face.JsFacePreset.普通暗い;
				this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TCH04_て_地 }, new float[] { 0.5f },
																				new float[] { (0.5f + this._root._Live.PersonalityValue) });
			}
			this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer().transform, this._root._World.GetPlayerEye());
			this._root._Face.SetFaceType(l_face);
			this._root._Anim.MakeTransition(l_anim, 0, null);

			// Reached only on the sensed path; with no player sensed, the cleanup runs without any
			// hold.
			yield return new WaitForSeconds(1f + this._root._Live.PersonalityValue * 2);
		}

		_RunningLoveAppeal = false;
		// EndOfCo runs after the flag is cleared and before AutoRecover is set, the same order as
		// every other variant in this file.
		this._root.EndOfCo();

		this._root._Ghost.AutoRecover = true;
	}
}
