/*
 * Drives one JS through scripted input and direct state changes, and checks how it reacts to being
 * hurt, dying, the balcony and the toilet, then checks the rules behind those reactions one at a
 * time. Every test begins with Game.Start and then advances time only through Engine.Run,
 * Engine.Execute or Engine.Frame; Until steps single frames, counting 30 per second, while it
 * polls a condition. The static accessors look their objects up on every read, so they follow the
 * JS of the latest Game.Start. Private state is read and written through Game.Field or through
 * reflection with NonPublic flags, and two rule tests set RootPause before calling the JS's
 * methods directly.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J24 danger, J25 death, J26 balcony, J27 toilet; then the rules they rest on
public class DangerTests
{
	/// <summary>
	/// Each of these reads looks its object up again, so after the second Game.Start in
	/// FarewellCountsOnceAndKeepsTheShortestLife, Live and Root already refer to the new JS.
	/// </summary>
	static js5LiveMgr Live { get { return Game.JS<js5LiveMgr>(); } }
	static js5Think Think { get { return Game.JS<js5Think>(); } }
	static js5Root Root { get { return Game.JS<js5Root>(); } }
	static GameObject Player { get { return GameObject.Find("Player"); } }

	/// <summary>
	/// Clones the second entry of the player's private _Foods prefab array at the given point,
	/// unrotated; KonpeitoAtDangerTakesTheNearestFreeOneAndSkipsOwnedOnes relies on these clones
	/// being found by CheckKonpeitoAtDanger.
	/// </summary>
	static GameObject Konpeito(Vector3 at)
	{
		var foods = Game.Field<GameObject[]>(Player.GetComponent<js5Feeding>(), "_Foods");
		return Object.Instantiate(foods[1], at, Quaternion.identity);
	}

	// someone (here the player's hand) holds it
	static void Own(GameObject item)
	{
		// The lock flag is cleared first and the player is then made the owner; the konpeito rule
		// test shows the JS passing over an item claimed this way.
		var s = item.GetComponent<js5ObjectSemaphore>();
		s.LockObject = false;
		s.GetOwner(Player);
	}

	/// <summary>
	/// Every hit aims at the chest with the same (0, 0, -30) vector, and only the danger argument
	/// varies: J24 uses one hit of 60, while J25 repeats hits of 10 until HitPoints is no longer
	/// above 0.
	/// </summary>
	static void Hit(float danger) { Root._Ghost.AttackJS("chest", new Vector3(0f, 0f, -30f), danger, js5SndMap.VoiceMap.HY08_チャーーーq); }

	/// <summary>
	/// The whole newline-separated script goes to Engine.Run at once, unlike the line-by-line
	/// Engine.Execute calls used elsewhere.
	/// </summary>
	static void Do(string script) { Engine.Run(new System.IO.StringReader(script)); }

	/// <summary>
	/// Returned as object, so J27's comparison with (object)Player.transform is a reference check
	/// and Assert.Same receives the exact instance.
	/// </summary>
	static object LookTarget() { return Game.Field<Transform>(Root._HLC, "_TargetTransform"); }

	/// <summary>
	/// Checks the condition before each frame and once more after the last: 4 seconds gives 120
	/// frames and up to 121 checks, and a condition that is already true returns at once without
	/// stepping. A false result, as asserted in HighDanger over 2 s, means the condition failed on
	/// all 61 checks.
	/// </summary>
	static bool Until(System.Func<bool> done, float seconds)
	{
		for (int f = (int)(seconds * 30); f > 0; f--)
		{
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	[Fact]
	public void J24_HurtJSSitsCryingInDangerAndAKonpeitoCalmsIt()
	{
		Game.Start();
		// The player walks forward for six frames before the hit; HighDanger uses the same walk to
		// bring the player close.
		Do("wait 1\naxis Vertical 1\nframes 6\naxis Vertical 0");
		Hit(60f);
		Assert.True(Until(() => Think.Mode == js5Think.ThinkMode.danger, 4f));
		Do("wait 2");
		Assert.Equal(js5Think.JSDangerLegel.high, Think.DLevel);
		string pose = Root._Anim.GetCurrentStateName();
		Assert.Contains(pose, new[] { "rig|KamePP", "rig|AomukeKamePP", "rig|NakiSuwari" });
		// The konpeito is placed 0.3 units ahead of the JS along its facing, and within 8 s its
		// danger must fall exactly to 0.
		var k = Konpeito(Root.SelfTrans.position + Root.SelfTrans.forward * 0.3f);
		Assert.True(Until(() => Live.Danger == 0f, 8f));
		// calmed, it gets up one stance at a time: from the shell pose onto its knees, then to its feet
		Assert.True(Until(() => Root._Anim.GetCurrentStateName() != pose, 4f));
		Assert.Equal("rig|Hizadachi", Root._Anim.GetCurrentStateName());
		Assert.Equal(js5Think.JSDangerLegel.none, Think.DLevel);
		Assert.Same(k.transform, LookTarget());
	}

	[Fact]
	public void J25_HPZeroRunsTheFarewellToItsEndAndRecordsTheDeath()
	{
		var output = Game.Start();
		Do("wait 1");
		var world = Root._World;
		// Hits of 10 repeat once per second until HitPoints is 0 or below, so the number of hits
		// depends on the starting HitPoints.
		while (Live.HitPoints > 0f)
		{
			Hit(10f);
			Do("wait 1");
		}
		Assert.Equal(js5Think.ThinkMode.Dead, Think.Mode);
		// The hiding object must first appear; then, once the display object is hidden, the hiding
		// object is gone as well and the JS is shrunk to zero scale.
		Assert.True(Until(() => Root._HideChara.activeSelf, 2f));
		Assert.True(Until(() => !Root._dispSelf.activeSelf, 5f));
		Assert.False(Root._HideChara.activeSelf);
		Assert.False(Root._UMD.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, Root.SelfTrans.localScale);
		Assert.True(Until(() => world._GameOver, 1f));
		int id = world._GameOverResultBodyNumber;
		int wear = world._BodyNumber[id].GetComponent<js5nUserActionCall>().GetWearId();
		// Single also asserts that the death wrote exactly one UPLOAD line.
		var upload = output.ToString().Split('\n').Single(l => l.StartsWith("UPLOAD "));
		// BID packs the wear id above the low 16 bits and the body number below them: wear 3 and
		// body 5 give (3 << 16) | 5 = 196613.
		Assert.StartsWith("UPLOAD BID=" + ((wear << 16) | id) + " UnkoTank=", upload);
		// TrimEnd drops a trailing carriage return or spaces, which remain because the output is
		// split on '\n' only.
		Assert.EndsWith("WearID=" + wear + " Happy=-100", upload.TrimEnd());
		Assert.True(world._GameOver2);
		// The recorded tank value is the live value floored, so 42.7 gives 42.
		Assert.Equal(Mathf.FloorToInt(Live.UnkoTankValue), world._GameOverResultUnkotank);
		Assert.True(Until(() => output.ToString().Contains("TEXT InfoText: 미도리 쨩이 [파킨]했습니다.\\n사육기간："), 3f));
		Assert.Equal(js5LiveMgr.LiveStat.dead, Live.LiveStatValue);
		Assert.Equal(1, world.GR_PakinJS);
		// The shortest-life record now holds this life: more than three seconds, after a
		// one-second wait and one-second gaps between hits, and no more than LifeTime.
		Assert.True(world.GR_MinLivingJSTime > 3f && world.GR_MinLivingJSTime <= Live.LifeTime);
	}

	[Fact]
	public void J26_JSOnTheBalconyAppealsToThePlayerInsideAndDashesBackWhenThePlayerComesOut()
	{
		Game.Start();
		Do("wait 1");
		// Warping the navigation agent puts the JS at the balcony spot directly, without walking
		// it there.
		Root._Agent.Warp(new Vector3(0.5f, 0f, 4f));
		Assert.True(Until(() => Root._Anim.GetCurrentStateName() == "rig|Kaechitee", 8f));
		Assert.Equal(js5Think.ThinkMode.inBalcony, Think.Mode);
		Assert.Same(GameObject.Find("PlayerEye").transform, LookTarget());
		var points = new[] { "Bal_OML01", "Bal_OML02", "Bal_OML03" }.Select(n => GameObject.Find(n).transform.position);
		Assert.Contains(points, p => (p - Root.SelfTrans.position).magnitude < 0.3f);
		// the player steps out onto the balcony: the JS runs in through the door
		Do("axis Vertical 1\nframes 31\naxis Vertical 0");
		var exit = GameObject.Find("amzDrop_03").transform.position;
		// The JS must come within 0.2 of amzDrop_03 within 6 s; its field is then the room floor
		// and the private _InBalcony flag is off.
		Assert.True(Until(() => (exit - Root.SelfTrans.position).magnitude < 0.2f, 6f));
		Assert.Equal("FLOOR_BASE", Live.GetMyField(true).name);
		Assert.False(Game.Field<bool>(Think, "_InBalcony"));
	}

	// nothing in the game sends the toilet steps (SendBenkiActionMsg has no caller): a step is sent here as the toilet would
	[Fact]
	public void J27_DroppedIntoTheBowlItStaysInTheWaterInBenkiModeASentStepStartsItsReactionLiftedOutItLeaves()
	{
		var output = Game.Start();
		// lifted, carried over the bowl and put down: it falls into the water, gets up there and stays
		Do("wait 2\npress Q\nwait 1.5\naxis Horizontal 1\nframes 38\naxis Horizontal 0\naxis Vertical 1\nframes 24\naxis Vertical 0\nwait 0.5\npress Q");
		Assert.True(Until(() => Think.Mode == js5Think.ThinkMode.inBenki, 10f));
		Assert.Contains("SOUND JS: SE35_mizuHane02", output.ToString());
		Assert.True(Live.InBenki && Root.transform.position.y < 0.3f);
		// The arguments after the step are 1 and 2 both here and in
		// ToiletStepIsIgnoredWhileTheJSIsNotAwake, so the two tests differ only in the JS's state.
		Think.SendBenkiActionMsg(Benki.BenkiStep.eye_watch, 1f, 2f);
		Assert.True(Until(() => LookTarget() == (object)Player.transform, 2f));
		// the waiting reaction is not restarted while it sits in the water
		Assert.Single(output.ToString().Split('\n'), l => l == "LOG JS Cyouka Benki 開始");
		Assert.True(Live.Namida);
		Do("press Q\nwait 1");					// lifted out of the water
		Assert.False(Live.InBenki);
	}

	// ---------------- the rules ----------------

	[Fact]
	public void DangerLevelFollowsTheThresholds()
	{
		Game.Start();
		Engine.Frame();
		// The JS is paused after one frame, and CalcDangerLevel is then called through reflection
		// with no arguments, as a private instance method.
		Root.RootPause = true;
		var calc = typeof(js5Think).GetMethod("CalcDangerLevel", BindingFlags.Instance | BindingFlags.NonPublic);
		// each level from its first value
		var levels = new[] { (4f, js5Think.JSDangerLegel.none), (5f, js5Think.JSDangerLegel.low), (11f, js5Think.JSDangerLegel.middle),
			(51f, js5Think.JSDangerLegel.high), (81f, js5Think.JSDangerLegel.veryHigh) };
		foreach (var (danger, level) in levels)
		{
			// Each value is written straight into Danger and the level is read back at once, with
			// no frame in between.
			Live.Danger = danger;
			Assert.Equal(level, calc.Invoke(Think, null));
		}
		// begging for food drops the danger
		typeof(js5Think).GetField("_AppealForFood", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Think, true);
		// Danger is still 81 from the last loop step, which alone gives veryHigh, so the none here
		// comes only from the food-appeal flag.
		Assert.Equal(js5Think.JSDangerLegel.none, calc.Invoke(Think, null));
	}

	[Fact]
	public void KonpeitoAtDangerTakesTheNearestFreeOneAndSkipsOwnedOnes()
	{
		Game.Start();
		Do("frames 3");
		Root.RootPause = true;
		var at = Root.SelfTrans.position;
		Assert.False(Think.CheckKonpeitoAtDanger());
		var near = Konpeito(at + new Vector3(0.2f, 0f, 0f));
		var far = Konpeito(at + new Vector3(0.5f, 0f, 0f));
		Engine.Frame();
		// near lies 0.2 and far 0.5 along x from the JS; with near owned the check still succeeds
		// and the JS looks at far, and once both are owned it fails.
		Own(near);
		Assert.True(Think.CheckKonpeitoAtDanger());
		Assert.Same(far.transform, LookTarget());
		Own(far);
		Assert.False(Think.CheckKonpeitoAtDanger());
	}

	[Fact]
	public void HighDangerWithThePlayerNearFleesScreamingAndOnlyInTheRoom()
	{
		var output = Game.Start();
		Do("wait 1\naxis Vertical 1\nframes 6\naxis Vertical 0");
		// Danger is set directly to 60 with the player close after the walk; within 2 s the JS
		// must be in danger mode, scream and end up more than 0.5 farther from the player than
		// before.
		Live.Danger = 60f;
		float before = (Root.SelfTrans.position - Player.transform.position).magnitude;
		Do("wait 2");
		Assert.Equal(js5Think.ThinkMode.danger, Think.Mode);
		Assert.Contains("SOUND JS: HY08_チャーーーq", output.ToString());
		Assert.True((Root.SelfTrans.position - Player.transform.position).magnitude > before + 0.5f);
		// out of the room the player is no danger
		Player.transform.position = new Vector3(5f, 0f, 0f);
		Assert.True(Until(() => Think.Mode != js5Think.ThinkMode.danger, 10f));
		Assert.False(Until(() => Think.Mode == js5Think.ThinkMode.danger, 2f));
	}

	[Fact]
	public void AfterMoreThanFourQuickWallHitsItTurnsToThePlayerAndPleads()
	{
		var output = Game.Start();
		Do("wait 1\naxis Vertical 1\nframes 6\naxis Vertical 0");
		Live.Danger = 60f;
		// The private wall-hit counter is set to 5, one past four, instead of making the JS run
		// into walls.
		typeof(js5Think).GetField("_WallHitCnt", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Think, 5);
		Assert.True(Until(() => Root._Anim.GetCurrentStateName() == "rig|Techu001", 3f));
		Assert.True(Until(() => output.ToString().Contains("SOUND JS: TCA04_て茶亜q"), 3f));
		Assert.Same(GameObject.Find("PlayerEye").transform, LookTarget());
		// After pleading, the counter goes back to 0 while the mode is still danger.
		Assert.True(Until(() => Game.Field<int>(Think, "_WallHitCnt") == 0, 4f));
		Assert.Equal(js5Think.ThinkMode.danger, Think.Mode);
	}

	[Fact]
	public void FarewellCountsOnceAndKeepsTheShortestLife()
	{
		Game.Start();
		Do("wait 1");
		var world = Root._World;
		// With the counter at 2 and a record of 0.5 s, the death raises the counter to 3 but
		// leaves the record alone, because this life of at least one second is longer.
		world.GR_PakinJS = 2;
		world.GR_MinLivingJSTime = 0.5f;
		Live.HitPoints = 0f;
		Do("wait 2");
		Assert.Equal(3, world.GR_PakinJS);
		Assert.Equal(0.5f, world.GR_MinLivingJSTime);
		// a fresh record (0) takes this life
		Game.Start();
		Do("wait 1");
		// A record of 0 is replaced by this life: two frames later it lies between LifeTime - 0.1
		// and LifeTime.
		Root._World.GR_MinLivingJSTime = 0f;
		Live.HitPoints = 0f;
		Do("frames 2");
		Assert.InRange(Root._World.GR_MinLivingJSTime, Live.LifeTime - 0.1f, Live.LifeTime);
	}

	[Fact]
	public void ToiletStepIsIgnoredWhileTheJSIsNotAwake()
	{
		Game.Start();
		Do("wait 1");
		// The JS is put to sleep before the step is sent, and ten frames later GetBenkiStep is
		// still none.
		Live.LiveStatValue = js5LiveMgr.LiveStat.sleep;
		Think.SendBenkiActionMsg(Benki.BenkiStep.eye_watch, 1f, 2f);
		Do("frames 10");
		Assert.Equal(Benki.BenkiStep.none, Think.GetBenkiStep);
	}
}
