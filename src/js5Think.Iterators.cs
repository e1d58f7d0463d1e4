/*
 * Runs a creature's multi-step behaviors as IEnumerator state machines whose Current values are
 * Unity yield instructions (WaitForSeconds, or null for one frame): going to bed and sleeping,
 * eating a locked target, a final farewell sequence, and short walk-and-react appeals. Each
 * MoveNext reads the int state, sets it to -1, does one step on the owner's root components, then
 * either stores the next state and a wait and returns true, or returns false to end. Shared state
 * lives on the owning js5Think: lock targets, _SayonaraStep, _RunningLoveAppeal, the capsule
 * collider and the Live stats. Reset is not supported, so running a sequence again needs a new
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

public partial class js5Think : MonoBehaviour
{
	private sealed partial class BedSleepIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
	{
		/// <summary>
		/// Case to run on the next MoveNext. Each case sets it to -1 before acting, so a step that
		/// ends or throws leaves the iterator finished. -1 or any unknown value falls to default
		/// and returns false.
		/// </summary>
		private int state;

		/// <summary>
		/// Value handed to the coroutine runner: a WaitForSeconds for timed pauses, or null to
		/// resume on the next frame.
		/// </summary>
		private object current;

		/// <summary>
		/// Must be assigned before the first MoveNext, because every state reads think._root
		/// through it.
		/// </summary>
		public js5Think owner;

		/// <summary>
		/// Sleep animation names, picked by index together with poseSides. Both arrays need the
		/// same length (7), because state 10 draws one index for both.
		/// </summary>
		private string[] poses;

		/// <summary>
		/// Side argument passed with the pose at the same index. Index 0 is the pose entered with
		/// side 0 on lying down and again on waking.
		/// </summary>
		private int[] poseSides;

		/// <summary>
		/// Time.time at which sleeping ends, set once to 30–60 seconds after lying down.
		/// </summary>
		private float wakeTime;

		/// <summary>
		/// Length of the sleep interval just waited. State 10 scales the Tired reduction by it, so
		/// it must hold the value Sleep last yielded.
		/// </summary>
		private float sleepWait;

		/// <summary>
		/// Candidate voices for the walk to the bed; the two none entries are part of the random
		/// pick. The array is cleared once the creature is seated.
		/// </summary>
		private js5SndMap.VoiceMap[] walkVoices;

		/// <summary>
		/// Time.time when the walk to the bed started; the 4-second limit is checked against it
		/// while walking.
		/// </summary>
		private float walkStart;

		/// <summary>
		/// Count of completed ear down/up cycles after waking; TwitchEars stops at 3.
		/// </summary>
		private int earTwitches;

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
			// Any later MoveNext hits default and returns false.
			this.state = -1;
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			js5Think think = this.owner;
			// Order of phases: walk to bed (0–5), sit (6–8), sleep loop (9–10), wake and sit
			// (11–13), ear twitches (14–15), finish (16–17).
			switch (this.state)
			{
			case 0:
				this.state = -1;
				// The walk to the bed happens only when the field under the creature isn't named
				// with the "TANK_" prefix and JSBEhav is 優良. Otherwise it sits down where it
				// stands.
				if (think._root._World.GetField(think._root._transform.position).name.StartsWith("TANK_") || think._root._Live.JSBEhav != js5LiveMgr.JSBehavType.優良)
				{
					return this.SitDown(think);
				}
				think._root._Face.SetFaceType(js5Face.JsFacePreset.半目寝ぼけ);
				return this.MoveToBed(think);
			case 1:
				this.state = -1;
				return this.MoveToBed(think);
			case 2:
				this.state = -1;
				// Set up once the move request is accepted; walkStart times the walk from this
				// point.
				this.walkVoices = new js5SndMap.VoiceMap[]
				{
					js5SndMap.VoiceMap.C05_ちゃーd,
					js5SndMap.VoiceMap.TE08_手ーd,
					js5SndMap.VoiceMap.C02_茶q,
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.none
				};
				this.walkStart = UnityEngine.Time.time;
				return this.WaitForBed(think);
			case 3:
				this.state = -1;
				// Called on each 0.6 s poll while the creature hasn't arrived, with the five
				// candidates and a weight of 0.1 for each.
				think._root._Sound.PlayVoiceRandom(this.walkVoices, new float[]
				{
					0.1f,
					0.1f,
					0.1f,
					0.1f,
					0.1f
				}, 0f, false);
				// JSBehav is read again here rather than taken from entry. If the walk has lasted
				// more than 4 s and the type is Okay, the creature is hit at the chest and the
				// sequence ends through AbotOfCo instead of EndOfCo.
				if (this.walkStart + 4f < UnityEngine.Time.time && think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.Okay)
				{
					think._root._Ghost.AttackJS("chest", think._root._Bone.GetBone("chest").tr.forward * 1.5f + UnityEngine.Vector3.up, 0f, js5SndMap.VoiceMap.HY17_テスッe_弱);
					think._root.AbotOfCo("[Think]SleepAction KOKE " + this.walkStart + ":" + UnityEngine.Time.time);
					return false;
				}
				return this.WaitForBed(think);
			case 4:
				this.state = -1;
				// Faces the bed's turn point and gives the turn 0.5 s before sitting.
				think._root._SoptTurn.SetTurnLookAt(think._root._World.GetJSBedTurnPoint(), null);
				return this.Suspend(new UnityEngine.WaitForSeconds(0.5f), 5);
			case 5:
				this.state = -1;
				this.walkVoices = null;
				return this.SitDown(think);
			case 6:
				this.state = -1;
				// Both paths arrive here, each having gone through SitDown first, which widened
				// the collider and cleared the head target.
				think._root._Anim.MakeTransition("rig|Osuwari", 0, null);
				return this.WaitSittingBeforeSleep(think);
			case 7:
				this.state = -1;
				return this.WaitSittingBeforeSleep(think);
			case 8:
				this.state = -1;
				// Clearing the head target drops the player gaze that was set on reaching the
				// seated pose, before the eyes close.
				think._root._HLC.SetTarget(null, 0f, 0.1f);
				think._root._Emotion.SetEyeType(js5Emotion.EyeType.閉じ, 1f);
				return this.Suspend(new UnityEngine.WaitForSeconds(0.5f), 9);
			case 9:
				this.state = -1;
				think._root._Emotion.EarAngle(90f);
				think._root._Emotion.SetMouse(0f, 1f, 0f, 1f);
				this.poses = new string[]
				{
					"AomukeNeteru",
					"AomukeNeteru2",
					"AomukeNeteru2b",
					"AomukeNeteru2",
					"AomukeNeteru2b",
					"YokomukiNeteru",
					"YokomukiNeteru"
				};
				this.poseSides = new int[] { 0, 1, 1, -1, -1, 1, -1 };
				think._root._Anim.MakeTransition(this.poses[0], 0, null);
				// The sleep changes are _NeikiTes set, layer 1 weight zeroed and LiveStat switched
				// to sleep; state 11 reverses all three.
				think._root._Events._NeikiTes = true;
				think._root._Anim.SetLayerWeight(1, 0f);
				think._root._Live.LiveStatValue = js5LiveMgr.LiveStat.sleep;
				// Example: lying down at Time.time 100 with a draw of 45 gives wakeTime 145.
				this.wakeTime = UnityEngine.Time.time + UnityEngine.Random.Range(30f, 60f);
				// Overwritten by Sleep before it is used, since wakeTime is at least 30 s ahead at
				// this point and Sleep draws a new interval.
				this.sleepWait = 1f;
				return this.Sleep(think);
			case 10:
			{
				this.state = -1;
				// Integer Range excludes the max, so roll is 0–9. Rolls 3, 5 or 6 (three of ten)
				// change the pose, 0 plays a voice, and 9 calls FireAtOnce unless JSBEhav is 優良.
				// Every roll drains Tired.
				int roll = UnityEngine.Random.Range(0, 10);
				if (roll == 3 || roll == 5 || roll == 6)
				{
					// 0–6, a valid index into both poses and poseSides.
					int pose = UnityEngine.Random.Range(0, 7);
					think._root._Anim.MakeTransition(this.poses[pose], this.poseSides[pose], null);
				}
				if (roll == 0)
				{
					think._root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]
					{
						js5SndMap.VoiceMap.TES12_て酢ぅr_低,
						js5SndMap.VoiceMap.C02_茶q
					}, new float[2], 0f, false);
				}
				if (roll == 9 && think._root._Live.JSBEhav != js5LiveMgr.JSBehavType.優良)
				{
					think._root._UM.FireAtOnce();
				}
				// Tired drops by 15 per second of the interval just slept; a 4 s interval removes
				// 60.
				think._root._Live.Tired -= 15f * this.sleepWait;
				return this.Sleep(think);
			}
			case 11:
				this.state = -1;
				// Undoes the three sleep changes from state 9 and returns to poses[0] before
				// sitting up.
				think._root._Anim.SetLayerWeight(1, 1f);
				think._root._Events._NeikiTes = false;
				think._root._Live.LiveStatValue = js5LiveMgr.LiveStat.awake;
				think._root._Anim.MakeTransition(this.poses[0], 0, null);
				think._root._Emotion.SetEyeType(js5Emotion.EyeType.半閉じ, 1f);
				think._root._Sound.PlayVoice(js5SndMap.VoiceMap.C02_茶q, 0f, 0f, false);
				return this.Suspend(new UnityEngine.WaitForSeconds(1f), 12);
			case 12:
				this.state = -1;
				think._root._Anim.MakeTransition("rig|Osuwari", 0, null);
				return this.WaitSittingAfterSleep(think);
			case 13:
				this.state = -1;
				return this.WaitSittingAfterSleep(think);
			case 14:
				this.state = -1;
				think._root._Emotion.EarAngle(90f);
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 15);
			case 15:
				this.state = -1;
				// The ear was raised to 90 in state 14; counting here gives three full cycles
				// before the last lowering.
				this.earTwitches++;
				return this.TwitchEars(think);
			case 16:
				this.state = -1;
				think._root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA06_手っ茶ー, 0f, 0f, false);
				think._root._Face.SetFaceType(js5Face.JsFacePreset.笑顔小);
				return this.Suspend(new UnityEngine.WaitForSeconds(1f), 17);
			case 17:
				this.state = -1;
				// Restores the collider radius after SitDown widened it to 0.2, and hands the head
				// back with weight 0.5. EndOfCo marks normal completion, unlike the AbotOfCo exit.
				think._CapColl.radius = 0.13f;
				think._root._Emotion.SetMouse(0f, 0.5f, 0f, 1f);
				think._root._Anim.MakeTransition("rig|Moving", 0, null);
				think._root._HLC.SetTarget(null, 0.5f, 0.1f);
				think._root.EndOfCo();
				return false;
			default:
				return false;
			}
		}

		/// <summary>
		/// Shared yield helper: stores what Current returns and which case the next MoveNext runs,
		/// then returns true so the runner keeps the iterator alive.
		/// </summary>
		private bool Suspend(object value, int nextState)
		{
			this.current = value;
			this.state = nextState;
			return true;
		}

		/// <summary>
		/// SetMoveTarget is retried every 0.1 s via state 1 until it accepts the bed as target.
		/// Once accepted, the sequence moves on after one frame.
		/// </summary>
		private bool MoveToBed(js5Think think)
		{
			if (!think._root._Think.SetMoveTarget(think._root._World.GetJSBed(), 1f, false, true, 0.1f))
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 1);
			}
			return this.Suspend(null, 2);
		}

		/// <summary>
		/// Polls arrival every 0.6 s through state 3, which also plays walk voices and applies the
		/// time limit. On arrival it moves to the turn in state 4 after 0.1 s.
		/// </summary>
		private bool WaitForBed(js5Think think)
		{
			if (!think._root._AIC.IsArrived())
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.6f), 3);
			}
			return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 4);
		}

		/// <summary>
		/// Shared by the direct path from state 0 and the path after the bed turn. The 0.2 radius
		/// stays until state 17 sets it to 0.13.
		/// </summary>
		private bool SitDown(js5Think think)
		{
			think._CapColl.radius = 0.2f;
			think._root._HLC.SetTarget(null, 0f, 0.1f);
			return this.Suspend(null, 6);
		}

		/// <summary>
		/// Sets the head target to the player's eye only when CheckNingen reports a zone other than
		/// none; otherwise the head target is left unchanged.
		/// </summary>
		private static void LookAtPlayer(js5Think think)
		{
			if (think.CheckNingen() != js5Think.NingensensorZone.none)
			{
				think._root._HLC.SetTarget(think._root._World.GetPlayerEye(), 0f, 0.1f);
			}
		}

		/// <summary>
		/// Polls every 0.1 s via state 7 until the Osuwari state reports done at 1. Then it looks
		/// at the player, plays a voice and waits 0.5 s.
		/// </summary>
		private bool WaitSittingBeforeSleep(js5Think think)
		{
			if (!think._root._Anim.IsStateDone("rig|Osuwari", 1f))
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 7);
			}
			BedSleepIterator.LookAtPlayer(think);
			think._root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA08_手茶r, 0f, 0f, false);
			return this.Suspend(new UnityEngine.WaitForSeconds(0.5f), 8);
		}

		/// <summary>
		/// While wakeTime is ahead, waits a random time between 1 and 1 plus half the remaining
		/// time. With 40 s remaining the draw is between 1 and 21 s, so the upper bound shrinks as
		/// waking nears. Once wakeTime has passed, it waits 1 s and wakes in state 11.
		/// </summary>
		private bool Sleep(js5Think think)
		{
			if (this.wakeTime > UnityEngine.Time.time)
			{
				this.sleepWait = UnityEngine.Random.Range(1f, 1f + (this.wakeTime - UnityEngine.Time.time) / 2f);
				return this.Suspend(new UnityEngine.WaitForSeconds(this.sleepWait), 10);
			}
			return this.Suspend(new UnityEngine.WaitForSeconds(1f), 11);
		}

		/// <summary>
		/// Same sitting wait as before sleeping, but it resumes in state 13. It then resets the
		/// twitch counter so the cycles start from zero.
		/// </summary>
		private bool WaitSittingAfterSleep(js5Think think)
		{
			if (!think._root._Anim.IsStateDone("rig|Osuwari", 1f))
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 13);
			}
			BedSleepIterator.LookAtPlayer(think);
			this.earTwitches = 0;
			return this.TwitchEars(think);
		}

		/// <summary>
		/// Each call lowers the ears. Counts 0–2 schedule the raise in state 14; count 3 leaves the
		/// ears lowered and moves to the smile in state 16 after 0.5 s.
		/// </summary>
		private bool TwitchEars(js5Think think)
		{
			think._root._Emotion.EarAngle(0f);
			if (this.earTwitches < 3)
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 14);
			}
			return this.Suspend(new UnityEngine.WaitForSeconds(0.5f), 16);
		}

		object System.Collections.Generic.IEnumerator<System.Object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			// The state machine can't be rewound; create a new instance to run it again.
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	/// <summary>
	/// Eats the locked target. It waits for the current animation to finish, switches to the eating
	/// pose and sound, then takes one bite per interval until EatFood reports the last bite. After
	/// every bite except the last, it shows the stats through PrintInfo.
	/// </summary>
	private sealed class EatLoggingIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
	{
		private int state;

		private object current;

		public js5Think owner;

		private float eatWait;

		/// <summary>
		/// The state passed in picks the case the first MoveNext runs; 0 starts by yielding one
		/// frame.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public EatLoggingIterator(int state)
		{
			this.state = state;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			js5Think think = this.owner;
			switch (this.state)
			{
			// Falls through to the shared tail, which yields null and sets state 1.
			case 0:
				this.state = -1;
				break;
			case 1:
				this.state = -1;
				// Below 1, it breaks to the tail and polls again next frame in state 1.
				if (think._root._Anim.GetCurrentStateTime() >= 1f)
				{
					think._root._Anim.MakeTransition("rig|OsuwariEat", 0, null);
					float seLength = 0f;
					// Only food and konpeito play an eating sound; any other type leaves seLength,
					// and so eatWait, at 0.
					js5Think.MyTargetType targetType = think._MyTargetType;
					if (targetType != js5Think.MyTargetType.food)
					{
						if (targetType == js5Think.MyTargetType.konpeito)
						{
							seLength = think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE02_eat_konpeito, 0f, 0f);
						}
					}
					else
					{
						seLength = think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE01_eat1, 0f, 0f);
					}
					// The bite interval is a tenth of the sound's length; a 2 s sound gives 0.2 s
					// between bites.
					this.eatWait = seLength / 10f;
					return this.Eat(think);
				}
				break;
			case 2:
				this.state = -1;
				return this.Eat(think);
			default:
				return false;
			}
			this.current = null;
			this.state = 1;
			return true;
		}

		private bool Eat(js5Think think)
		{
			// Aborts through AbotOfCo if the target object or its IO is null at a bite.
			if (think._LockTargetObject == null || think._LockTargetIO == null)
			{
				think._root.AbotOfCo(System.String.Empty);
				return false;
			}
			float hp = 0f;
			float happy = 0f;
			float ddnp = 0f;
			// False from EatFood marks the last bite: its gains are applied, eating is wrapped up
			// and the iterator ends. True schedules another bite.
			if (!think._LockTargetIO.EatFood(ref hp, ref happy, ref ddnp))
			{
				think._root._Live.HitPoints += hp;
				// HP gained is also added to UnkoTankValue, in both branches.
				think._root._Live.UnkoTankValue += hp;
				think._root._Live.Happy += happy;
				think._root._Live.DDNPTimer += ddnp;
				// CountdownDDNPTimer is called only when the timer is positive after this final
				// bite.
				if (think._root._Live.DDNPTimer > 0f)
				{
					think._root._Live.CountdownDDNPTimer();
				}
				think._root._Sound.StopEffect(0);
				think._root._Anim.MakeTransition("rig|Moving", 0, null);
				// Plays the burp effect when HitPoints are 150 or more after the last bite.
				if (think._root._Live.HitPoints >= 150f)
				{
					think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE05_gepu, 0f, 1f);
				}
				// ClearLockTarget runs before EndOfCo, releasing the target before the sequence
				// reports completion.
				think.ClearLockTarget();
				think._root.EndOfCo();
				return false;
			}
			think._root._Live.HitPoints += hp;
			think._root._Live.UnkoTankValue += hp;
			think._root._Live.Happy += happy;
			think._root._Live.DDNPTimer += ddnp;
			// This stat line is the only difference from EatIterator.
			string info = "HP" + think._root._Live.HitPoints + "/Happy" + think._root._Live.Happy + "/Tired" + think._root._Live.Tired + "/Unko" + think._root._Live.UnkoTankValue;
			think._root._World.PrintInfo(info, null);
			// The next bite comes after eatWait, resuming in state 2.
			this.current = new UnityEngine.WaitForSeconds(this.eatWait);
			this.state = 2;
			return true;
		}

		object System.Collections.Generic.IEnumerator<System.Object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	/// <summary>
	/// Same eating sequence as EatLoggingIterator, without the PrintInfo line after each bite.
	/// </summary>
	private sealed class EatIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
	{
		private int state;

		private object current;

		public js5Think owner;

		private float eatWait;

		[System.Diagnostics.DebuggerHidden]
		public EatIterator(int state)
		{
			this.state = state;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			js5Think think = this.owner;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				break;
			case 1:
				this.state = -1;
				if (think._root._Anim.GetCurrentStateTime() >= 1f)
				{
					think._root._Anim.MakeTransition("rig|OsuwariEat", 0, null);
					float seLength = 0f;
					js5Think.MyTargetType targetType = think._MyTargetType;
					if (targetType != js5Think.MyTargetType.food)
					{
						if (targetType == js5Think.MyTargetType.konpeito)
						{
							seLength = think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE02_eat_konpeito, 0f, 0f);
						}
					}
					else
					{
						seLength = think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE01_eat1, 0f, 0f);
					}
					this.eatWait = seLength / 10f;
					return this.Eat(think);
				}
				break;
			case 2:
				this.state = -1;
				return this.Eat(think);
			default:
				return false;
			}
			this.current = null;
			this.state = 1;
			return true;
		}

		private bool Eat(js5Think think)
		{
			if (think._LockTargetObject == null || think._LockTargetIO == null)
			{
				think._root.AbotOfCo(System.String.Empty);
				return false;
			}
			float hp = 0f;
			float happy = 0f;
			float ddnp = 0f;
			if (!think._LockTargetIO.EatFood(ref hp, ref happy, ref ddnp))
			{
				think._root._Live.HitPoints += hp;
				think._root._Live.UnkoTankValue += hp;
				think._root._Live.Happy += happy;
				think._root._Live.DDNPTimer += ddnp;
				if (think._root._Live.DDNPTimer > 0f)
				{
					think._root._Live.CountdownDDNPTimer();
				}
				think._root._Sound.StopEffect(0);
				think._root._Anim.MakeTransition("rig|Moving", 0, null);
				if (think._root._Live.HitPoints >= 150f)
				{
					think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE05_gepu, 0f, 1f);
				}
				think.ClearLockTarget();
				think._root.EndOfCo();
				return false;
			}
			think._root._Live.HitPoints += hp;
			think._root._Live.UnkoTankValue += hp;
			think._root._Live.Happy += happy;
			think._root._Live.DDNPTimer += ddnp;
			this.current = new UnityEngine.WaitForSeconds(this.eatWait);
			this.state = 2;
			return true;
		}

		object System.Collections.Generic.IEnumerator<System.Object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	/// <summary>
	/// Final sequence driven by _SayonaraStep. An awake creature walks 0.2 forward, kneels, lowers
	/// its head and then snaps; one that isn't awake snaps straight away. After the snap, an awake
	/// creature is hit at the head; otherwise it is ragdolled and marked terminate.
	/// </summary>
	private sealed class FarewellIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
	{
		private int state;

		private object current;

		public js5Think owner;

		/// <summary>
		/// Point 0.2 ahead of the starting position, captured once in state 1.
		/// </summary>
		private UnityEngine.Vector3 walkTarget;

		[System.Diagnostics.DebuggerHidden]
		public FarewellIterator(int state)
		{
			this.state = state;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			js5Think think = this.owner;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				// One frame is yielded before LiveStatValue is read.
				return this.Suspend(null, 1);
			case 1:
				this.state = -1;
				if (think._root._Live.LiveStatValue != js5LiveMgr.LiveStat.awake)
				{
					// AutoRecover is turned off on both paths before the snap.
					think._SayonaraStep = js5Think.SayonaraStep.pakin;
					think._root._Ghost.AutoRecover = false;
					return this.Snap(think);
				}
				think._SayonaraStep = js5Think.SayonaraStep.lastWalk;
				// Example: at position (0,0,0) facing +Z, walkTarget is (0,0,0.2).
				this.walkTarget = think._root._transform.position + think._root._transform.forward * 0.2f;
				return this.WalkForward(think);
			case 2:
				this.state = -1;
				return this.WalkForward(think);
			case 3:
				this.state = -1;
				// An extra frame separates the accepted move from the first arrival check in
				// Kneel.
				return this.Suspend(null, 4);
			case 4:
			// States 4 and 5 both check arrival; state 5 is the per-frame retry.
			case 5:
				this.state = -1;
				return this.Kneel(think);
			case 6:
				this.state = -1;
				think._root._BC.RotateBoneLocal("head", new Vector3(-60f, 0f, 0f), 1f, "neck", null);
				think._root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
				think._root._Sound.PlayVoice(js5SndMap.VoiceMap.C05_ちゃーd, 0f, 0f, false);
				think._root._Ghost.AutoRecover = false;
				return this.Suspend(new UnityEngine.WaitForSeconds(1f), 7);
			case 7:
				this.state = -1;
				this.walkTarget = default(UnityEngine.Vector3);
				think._SayonaraStep = js5Think.SayonaraStep.pakin;
				return this.Snap(think);
			case 8:
				this.state = -1;
				// LiveStatValue is read again after the snap, so the outcome depends on the state
				// at this point, not at entry.
				if (think._root._Live.LiveStatValue == js5LiveMgr.LiveStat.awake)
				{
					think._root._Ghost.AttackJS("head", think._root._transform.forward * -0.2f, 0f, js5SndMap.VoiceMap.none);
				}
				else
				{
					think._SayonaraStep = js5Think.SayonaraStep.terminate;
					think._root._Ghost.Ragdoll(true, false);
				}
				return false;
			default:
				return false;
			}
		}

		private bool Suspend(object value, int nextState)
		{
			this.current = value;
			this.state = nextState;
			return true;
		}

		private bool WalkForward(js5Think think)
		{
			// Passes 0.1 and true here, where the other walks in these iterators pass 1 and false.
			if (!think._root._Think.SetMoveTarget(this.walkTarget, 0.1f, true, true, 0.1f))
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 2);
			}
			return this.Suspend(null, 3);
		}

		/// <summary>
		/// Polls every frame via state 5. On arrival it sets hizadachi and plays the kneel
		/// animation for 1 s before state 6.
		/// </summary>
		private bool Kneel(js5Think think)
		{
			if (!think._root._AIC.IsArrived())
			{
				return this.Suspend(null, 5);
			}
			think._SayonaraStep = js5Think.SayonaraStep.hizadachi;
			think._root._Anim.MakeTransition("rig|Hizadachi", 0, null);
			return this.Suspend(new UnityEngine.WaitForSeconds(1f), 6);
		}

		/// <summary>
		/// Both callers set pakin just before calling; this moves _SayonaraStep on to theEnd, and
		/// state 8 decides the result one frame later.
		/// </summary>
		private bool Snap(js5Think think)
		{
			think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE29_Pakin, 0f, 0f);
			think._SayonaraStep = js5Think.SayonaraStep.theEnd;
			return this.Suspend(null, 8);
		}

		object System.Collections.Generic.IEnumerator<System.Object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	/// <summary>
	/// Short version of the last walk. If awake, the creature steps 0.2 forward, plays a voice or
	/// effect chosen by JSBEhav, waits 1 s and ends; if not awake, it ends at once. _SayonaraStep
	/// is not changed back from lastWalk.
	/// </summary>
	private sealed class LastWalkVoiceIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
	{
		private int state;

		private object current;

		public js5Think owner;

		private UnityEngine.Vector3 walkTarget;

		[System.Diagnostics.DebuggerHidden]
		public LastWalkVoiceIterator(int state)
		{
			this.state = state;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			js5Think think = this.owner;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				return this.Suspend(null, 1);
			case 1:
				this.state = -1;
				if (think._root._Live.LiveStatValue != js5LiveMgr.LiveStat.awake)
				{
					return false;
				}
				think._SayonaraStep = js5Think.SayonaraStep.lastWalk;
				this.walkTarget = think._root._transform.position + think._root._transform.forward * 0.2f;
				return this.WalkForward(think);
			case 2:
				this.state = -1;
				return this.WalkForward(think);
			case 3:
				this.state = -1;
				return this.Suspend(null, 4);
			case 4:
			case 5:
				this.state = -1;
				return this.React(think);
			case 6:
				this.state = -1;
				this.walkTarget = default(UnityEngine.Vector3);
				return false;
			default:
				return false;
			}
		}

		private bool Suspend(object value, int nextState)
		{
			this.current = value;
			this.state = nextState;
			return true;
		}

		private bool WalkForward(js5Think think)
		{
			if (!think._root._Think.SetMoveTarget(this.walkTarget, 1f, false, true, 0.1f))
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 2);
			}
			return this.Suspend(null, 3);
		}

		private bool React(js5Think think)
		{
			if (!think._root._AIC.IsArrived())
			{
				return this.Suspend(null, 5);
			}
			// Only 糞蟲, Okay and 優良 get a sound, and Okay also clears the head target. Any other
			// type just waits the 1 s.
			if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			{
				think._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0f, 0f, false);
			}
			else
			{
				if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.Okay)
				{
					think._root._HLC.SetTarget(null, 0f, 0.1f);
					think._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0f, 0f, false);
				}
				else
				{
					if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
					{
						think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE06_onara_046, 10f, 0f);
					}
				}
			}
			return this.Suspend(new UnityEngine.WaitForSeconds(1f), 6);
		}

		object System.Collections.Generic.IEnumerator<System.Object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	/// <summary>
	/// Works like LastWalkVoiceIterator, but the reaction also sets an animation and a face, and
	/// the wait depends on PersonalityValue. _RunningLoveAppeal is cleared on the not-awake exit
	/// and after the reaction.
	/// </summary>
	private sealed class LastWalkPoseIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
	{
		private int state;

		private object current;

		public js5Think owner;

		private UnityEngine.Vector3 walkTarget;

		[System.Diagnostics.DebuggerHidden]
		public LastWalkPoseIterator(int state)
		{
			this.state = state;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			js5Think think = this.owner;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				return this.Suspend(null, 1);
			case 1:
				this.state = -1;
				if (think._root._Live.LiveStatValue != js5LiveMgr.LiveStat.awake)
				{
					think._RunningLoveAppeal = false;
					return false;
				}
				think._SayonaraStep = js5Think.SayonaraStep.lastWalk;
				this.walkTarget = think._root._transform.position + think._root._transform.forward * 0.2f;
				return this.WalkForward(think);
			case 2:
				this.state = -1;
				return this.WalkForward(think);
			case 3:
				this.state = -1;
				return this.Suspend(null, 4);
			case 4:
			case 5:
				this.state = -1;
				return this.React(think);
			case 6:
				this.state = -1;
				this.walkTarget = default(UnityEngine.Vector3);
				think._RunningLoveAppeal = false;
				return false;
			default:
				return false;
			}
		}

		private bool Suspend(object value, int nextState)
		{
			this.current = value;
			this.state = nextState;
			return true;
		}

		private bool WalkForward(js5Think think)
		{
			if (!think._root._Think.SetMoveTarget(this.walkTarget, 1f, false, true, 0.1f))
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 2);
			}
			return this.Suspend(null, 3);
		}

		private bool React(js5Think think)
		{
			if (!think._root._AIC.IsArrived())
			{
				return this.Suspend(null, 5);
			}
			// For a JSBEhav other than the three handled, text stays empty and the face stays
			// none, and both are still passed on.
			string text = System.String.Empty;
			js5Face.JsFacePreset presetFaceType = js5Face.JsFacePreset.none;
			if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			{
				text = "rig|Kaechitee";
				presetFaceType = js5Face.JsFacePreset.苦痛小;
				think._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0f, 0f, false);
			}
			else
			{
				if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.Okay)
				{
					text = "rig|NakiStand";
					presetFaceType = js5Face.JsFacePreset.泣き;
					think._root._HLC.SetTarget(null, 0f, 0.1f);
					think._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0f, 0f, false);
				}
				else
				{
					if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
					{
						text = "rig|KyoroKyoro";
						presetFaceType = js5Face.JsFacePreset.半目寝ぼけ;
						think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE06_onara_046, 10f, 0f);
					}
				}
			}
			think._root._Face.SetFaceType(presetFaceType);
			think._root._Anim.MakeTransition(text, 0, null);
			// Example: PersonalityValue 0.5 gives a 2 s wait before state 6.
			return this.Suspend(new UnityEngine.WaitForSeconds(1f + think._root._Live.PersonalityValue * 2f), 6);
		}

		object System.Collections.Generic.IEnumerator<System.Object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	private sealed partial class PlayerAppealIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
	{
		private int state;

		private object current;

		public js5Think owner;

		/// <summary>
		/// Player position plus the player's forward vector, captured once in state 1.
		/// </summary>
		private UnityEngine.Vector3 walkTarget;

		[System.Diagnostics.DebuggerHidden]
		public PlayerAppealIterator(int state)
		{
			this.state = state;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			js5Think think = this.owner;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				return this.Suspend(null, 1);
			case 1:
				this.state = -1;
				// A creature that isn't awake skips the walk and goes straight to Finish.
				if (think._root._Live.LiveStatValue != js5LiveMgr.LiveStat.awake)
				{
					return this.Finish(think);
				}
				// The target is fixed here, so later player movement isn't followed.
				this.walkTarget = think._root._World.GetPlayer(null).transform.position;
				this.walkTarget += think._root._World.GetPlayer(null).transform.forward;
				return this.WalkToPlayer(think);
			case 2:
				this.state = -1;
				return this.WalkToPlayer(think);
			case 3:
				this.state = -1;
				return this.Suspend(null, 4);
			case 4:
			case 5:
				this.state = -1;
				return this.React(think);
			case 6:
				this.state = -1;
				this.walkTarget = default(UnityEngine.Vector3);
				return this.Finish(think);
			default:
				return false;
			}
		}

		private bool Suspend(object value, int nextState)
		{
			this.current = value;
			this.state = nextState;
			return true;
		}

		private bool WalkToPlayer(js5Think think)
		{
			if (!think._root._Think.SetMoveTarget(this.walkTarget, 1f, false, true, 0.1f))
			{
				return this.Suspend(new UnityEngine.WaitForSeconds(0.1f), 2);
			}
			return this.Suspend(null, 3);
		}

		private bool React(js5Think think)
		{
			if (!think._root._AIC.IsArrived())
			{
				return this.Suspend(null, 5);
			}
			string text = System.String.Empty;
			js5Face.JsFacePreset presetFaceType = js5Face.JsFacePreset.none;
			if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			{
				text = "rig|Kaechitee";
				presetFaceType = js5Face.JsFacePreset.苦痛小;
				think._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0f, 0f, false);
			}
			else
			{
				if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.Okay)
				{
					text = "rig|NakiStand";
					presetFaceType = js5Face.JsFacePreset.泣き;
					think._root._HLC.SetTarget(null, 0f, 0.1f);
					// Okay plays a different voice here than in LastWalkPoseIterator, with 0.2 as
					// the third argument.
					think._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY05_テチッ_弱, 0f, 0.2f, false);
				}
				else
				{
					if (think._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
					{
						text = "rig|KyoroKyoro";
						presetFaceType = js5Face.JsFacePreset.半目寝ぼけ;
						think._root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE06_onara_046, 10f, 0f);
					}
				}
			}
			think._root._Face.SetFaceType(presetFaceType);
			think._root._Anim.MakeTransition(text, 0, null);
			// Same timing as LastWalkPoseIterator: PersonalityValue 0.25 gives 1.5 s.
			return this.Suspend(new UnityEngine.WaitForSeconds(1f + think._root._Live.PersonalityValue * 2f), 6);
		}

		/// <summary>
		/// Shared exit for both end paths: clears _RunningLoveAppeal and sets AutoRecover to true.
		/// </summary>
		private bool Finish(js5Think think)
		{
			think._RunningLoveAppeal = false;
			think._root._Ghost.AutoRecover = true;
			return false;
		}

		object System.Collections.Generic.IEnumerator<System.Object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}
}
