/*
 * Lifts the JS with Q and checks what the lifted commands do to its LiveMgr values, bones and
 * ghost, to the TEXT and SOUND lines in the output and to the input's primary keys. Each test
 * starts from Lift, which rebuilds the scene, warps the JS in front of the player, runs an
 * optional callback, then presses Q and waits 1.5 s. Since slices the output from a saved length
 * so an assertion sees only lines after a step, and Until steps frames until a condition holds or
 * time runs out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// J10-J15: lifting the JS (the lift loop, pluck, stroke, wring, limbs, the lifted commands), then the rules under them:
// the danger lift and the stroke that calms it, the third pluck, the size cycle, L's heal and revive, Z without front hair
public class LiftTests
{
	/// <summary>
	/// Looked up on each access, so every test reaches the scene its own Lift rebuilt.
	/// </summary>
	static js5HangTargetMover Mover { get { return GameObject.Find("HangTargetMover").GetComponent<js5HangTargetMover>(); } }
	static js5World World { get { return GameObject.Find("GameWorld").GetComponent<js5World>(); } }
	static js5Root Root { get { return Game.JS<js5Root>(); } }
	static js5LiveMgr Live { get { return Game.JS<js5LiveMgr>(); } }

	static void Run(string script)
	{
		foreach (var line in script.Split('\n')) Engine.Execute(line);
	}

	// the JS in front of the player, lifted by Q and hanging from the left hand
	static System.IO.StringWriter Lift(System.Action before = null)
	{
		var output = Game.Start();
		Engine.Execute("wait 0.3");
		var js = GameObject.Find("JS");
		js.transform.position = new Vector3(0.2f, 0f, 0f);
		js.GetComponent<NavMeshAgent>().Warp(js.transform.position);
		// Runs after placing and before Q, so state it sets, such as Danger, is in force when the
		// lift begins.
		before?.Invoke();
		Run("frames 2\npress Q\nwait 1.5");
		return output;
	}

	/// <summary>
	/// from is a length saved earlier from the same writer, so the slice holds only what was
	/// written since.
	/// </summary>
	static string Since(System.IO.StringWriter output, int from) { return output.ToString().Substring(from); }

	/// <summary>
	/// Steps at most seconds times 30 frames, stopping once done is true, and calls done again for
	/// the result; 8 s allows 240 frames.
	/// </summary>
	static bool Until(System.Func<bool> done, float seconds)
	{
		for (int f = (int)(seconds * 30); f > 0 && !done(); f--) Engine.Frame();
		return done();
	}

	/// <summary>
	/// Read fresh from the input's private list on every access, so each assertion sees the current
	/// keys.
	/// </summary>
	static List<KeyCode> PrimaryKeys { get { return Game.Field<List<KeyCode>>(World.GetComponent<js5PlayerInput>(), "_PrimaryKeyCode"); } }

	/// <summary>
	/// x of the bone's local scale: J14 expects 0 for a taken limb and 1 for a whole one.
	/// </summary>
	static float Scale(string bone) { return Root._Bone.GetBone(bone).tr.localScale.x; }

	// ---------------- the jobs ----------------

	[Fact]
	public void J10_LiftHangsTheJsShowsTheMenuAndPutDownLandsItAndFreesTheKeys()
	{
		var output = Lift();
		Assert.Equal(js5HangTargetMover.HandsType.lift, Game.Field<js5HangTargetMover.HandsType>(Mover, "_HandsType"));
		Vector3 hips = Root._Ghostbone.GetBone("hips").tr.position, hand = Mover.transform.position;
		// Hips above 0.8 m, below the hand and within 10 cm of it.
		Assert.True(hips.y > 0.8f && hips.y < hand.y && (hips - hand).magnitude < 0.1f);	// hangs from the hand
		Assert.Contains(KeyCode.Z, PrimaryKeys);
		string text = output.ToString();
		Assert.Contains("TEXT LiftText: ==의상 변경==", text);
		Assert.Contains("[Z]앞머리 뽑기", text);
		Assert.Contains("SOUND JS: TCH06_手ちq", text);	// calm
		// the calm loop goes on: it swings its legs (its voices are drawn at random, some silent)
		Engine.Execute("wait 2");
		// The largest angle of the left thigh from its starting rotation over 15 frames must pass
		// 20 degrees.
		var thigh = Root._Bone.GetBone("thigh.L").tr;
		Quaternion from = thigh.localRotation;
		float swing = 0f;
		for (int f = 0; f < 15; f++)
		{
			Engine.Frame();
			swing = Mathf.Max(swing, Quaternion.Angle(from, thigh.localRotation));
		}
		Assert.True(swing > 20f);

		int before = output.ToString().Length;
		Run("press Q\nwait 1");
		string after = Since(output, before);
		Assert.Equal(js5HangTargetMover.HandsType.none, Game.Field<js5HangTargetMover.HandsType>(Mover, "_HandsType"));
		// Carriage returns are stripped so the empty LiftText line matches with either line
		// ending.
		Assert.Contains("TEXT LiftText: \n", after.Replace("\r", ""));
		Assert.Contains("SOUND JS: HY13_テーq_驚", after);	// dropped from the hand's height
		Assert.Empty(PrimaryKeys);
		Assert.True(Root._Ghostbone.GetBone("hips").tr.position.y < 0.1f);
		Assert.DoesNotContain("EXCEPTION", output.ToString());
	}

	[Fact]
	public void J11_PluckFrontHairHeldUntilItComesOffReleasedEarlyItStops()
	{
		var output = Lift();
		float happy = Live.Happy;
		// Held 5.5 s the pluck completes: HairFront 0, one pluck counted, Danger above 40, Happy
		// down by more than 90.
		Run("hold Z\nwait 5.5\nrelease Z");
		string text = output.ToString();
		Assert.Equal(0, Live.HairFront);
		Assert.Equal(1, Live.HairPluckCnt);
		Assert.Equal(1, World.GR_HairFrontPluckCnt);
		Assert.True(Live.Danger > 40f && Live.Happy < happy - 90f);
		Assert.Contains("TEXT NameTag: [앞머리를 뽑으면 안되는 레", text);	// 優良, size 0
		// The HY07 voice must come before the snap sound.
		int pull = text.IndexOf("SOUND JS: HY07_チャーe_驚"), off = text.IndexOf("SOUND JS: SE36_SNAPPING");
		Assert.True(pull > 0 && off > pull);
		// The regrow entry must be in the text from 400 characters before the snap onward, and the
		// last menu must have no Z entry.
		Assert.Contains("[J]머리 심어주기", text.Substring(off - 400));
		Assert.DoesNotContain("[Z]", text.Substring(text.LastIndexOf("TEXT LiftText")));

		// the back hair, let go before it comes off: nothing plucked, the hand lets go of it
		Run("hold X\nwait 1.5\nrelease X\nframes 2");
		Assert.Equal(1, Live.HairBack);
		Assert.Equal(0, World.GR_HairBackPluckCnt);
		// The hand rig's private _Right is read as object and its nextState field taken by
		// reflection; home there means the hand let go.
		var right = Game.Field<object>(GameObject.Find("HandRig").GetComponent<HandScript>(), "_Right");
		Assert.Equal(HandScript.HandState.home, right.GetType().GetField("nextState").GetValue(right));
		Assert.Equal(-10f, GameObject.Find("HairBackDummy").transform.position.y);
		Assert.DoesNotContain("EXCEPTION", output.ToString());
	}

	[Fact]
	public void J12_StrokingTheHeadMakesItHappyWithTextsByPersonality()
	{
		var output = Lift();
		// From Danger 30, reaching 10 or below takes two texts, and Happy must gain at least 15.
		Live.Danger = 30f;
		float happy = Live.Happy;
		// held until the second text (the first comes 2.5-4 s in, at random)
		Run("hold V");
		Assert.True(Until(() => output.ToString().Contains("TEXT NameTag: [기분 좋은 레"), 8f));
		Run("release V\nframes 2");
		string text = output.ToString();
		Assert.Contains("SOUND JS: C06_ちゃーあq", text);
		Assert.Contains("TEXT NameTag: [쓰다듬어 주는 레", text);	// 優良
		Assert.True(Live.Happy >= happy + 15f && Live.Danger <= 10f);	// +10 and -10 a text
		Assert.Equal("미도리", Live.MyName);	// its own name back when the hand leaves

		// With the behaviour type switched, the stroke must give a different text, awaited for up
		// to 6 s.
		Live.JSBEhav = js5LiveMgr.JSBehavType.糞蟲;
		int before = output.ToString().Length;
		Run("hold V");
		Assert.True(Until(() => Since(output, before).Contains("TEXT NameTag: [어딜 만지는 레"), 6f));
		Run("release V");
	}

	[Fact]
	public void J13_WringingRunsWhileHHeldAndBreaksTheNeckAtItsEnd()
	{
		var output = Lift();
		float hp = Live.HitPoints;
		// Let go after 1.5 s: the HY19 voice plays, yet under 1 hit point is lost and it stays
		// awake.
		Run("hold H\nwait 1.5\nrelease H\nframes 2");
		Assert.Contains("SOUND JS: HY19_テチャァq_驚", output.ToString());
		Assert.True(Live.HitPoints > hp - 1f);	// let go in time
		Assert.Equal(js5LiveMgr.LiveStat.awake, Live.LiveStatValue);

		// Held 5 s, the wring reaches its end: SE37 plays, hit points fall to 0 or below, it dies,
		// auto recovery is off and the menu closes.
		Run("hold H\nwait 5\nrelease H\nwait 0.5");
		string text = output.ToString();
		Assert.Contains("SOUND JS: SE37_首コキャ", text);
		Assert.True(Live.HitPoints <= 0f);
		Assert.Equal(js5LiveMgr.LiveStat.dead, Live.LiveStatValue);
		Assert.False(Root._Ghost.AutoRecover);
		Assert.Equal("TEXT LiftText:", text.Split('\n').Last(l => l.StartsWith("TEXT LiftText")).TrimEnd());	// the menu closed
	}

	[Fact]
	public void J14_YTakesOffTheLimbsInOrderThenTheEarsFlap()
	{
		var output = Lift();
		// Limbs in the order Y takes them, each a pair of bones whose scale drops to 0.
		string[][] limbs = { new[] { "upper_arm.L", "hand.L" }, new[] { "thigh.L", "foot.L" }, new[] { "upper_arm.R", "hand.R" }, new[] { "thigh.R", "foot.R" } };
		for (int i = 0; i < limbs.Length; i++)
		{
			Run("hold Y\nframes 1");
			Assert.True(Root.transform.Find("JS_Model/namida").gameObject.activeSelf);	// tears as the hand takes it
			Run("release Y\nframes 1");
			// After the i-th Y, limbs up to i are 0 and the rest 1; after the second, both left
			// pairs are 0 and both right ones 1.
			for (int j = 0; j < limbs.Length; j++)
				foreach (var b in limbs[j]) Assert.Equal(j <= i ? 0f : 1f, Scale(b));
		}
		string text = output.ToString();
		// Four Ys give four HY15 voices and four snaps, one of each per limb.
		Assert.Equal(4, text.Split('\n').Count(l => l.StartsWith("SOUND JS: HY15_テギャーーーq")));
		Assert.Equal(4, text.Split('\n').Count(l => l.StartsWith("SOUND JS: SE36_SNAPPING")));
		Assert.True(Live.Daruma && Live.Danger > 90f);

		// limbless: the last Y flaps the ears
		var ear = Root._Bone.GetBone("ear.L").tr;
		Quaternion rest = ear.localRotation;
		Run("press Y");
		float flap = 0f;
		// The largest ear angle from rest over 20 frames must pass 45 degrees.
		for (int f = 0; f < 20; f++)
		{
			Engine.Frame();
			flap = Mathf.Max(flap, Quaternion.Angle(rest, ear.localRotation));
		}
		Assert.True(flap > 45f);
		Assert.False(Root._Ghost.AutoRecover);
		Assert.True(Live.UnkoTankValue >= 200f);	// full: it soils itself
	}

	[Fact]
	public void J15_LiftedCommandsRegrowHealCycleDressSkirtAndName()
	{
		var output = Lift();
		Live.HairFront = 0;
		Live.HitPoints = 50f;
		// The asserts pair the keys: J regrows HairFront to 1, L heals 50 to 80, F9 switches the
		// behaviour type, Alpha2 twice steps ZukinSet, Alpha5 sets PantsSet 0 and Alpha7 BagSet 2.
		Run("press J\npress L\npress F9\npress Alpha2\npress Alpha2\npress Alpha5\npress Alpha7\nframes 1");
		Assert.Equal(1, Live.HairFront);
		Assert.Equal(80f, Live.HitPoints, 0);
		Assert.Equal(js5LiveMgr.JSBehavType.糞蟲, Live.JSBEhav);	// 優良 -> 糞蟲
		Assert.Equal(1, Live.ZukinSet);	// 3 -> 0 -> 1
		Assert.Equal(0, Live.PantsSet);	// 1 -> 0
		Assert.Equal(2, Live.BagSet);
		Assert.Contains("SOUND JS: TCA01_テチャq", output.ToString());

		// skirt up: blush (and 糞蟲's face), again: down
		var body = GameObject.Find("JS/JS_Model/body").GetComponent<SkinnedMeshRenderer>();
		Run("press T\nwait 0.5");
		Assert.True(Root._ItemAnim.IsSkirtUP() && Live.HohoAka);
		// While the skirt is up, the brow_Sad blend shape stands at 40.
		Assert.Equal(40f, body.GetBlendShapeWeight(body.sharedMesh.GetBlendShapeIndex("brow_Sad")), 0);	// 媚
		Run("press T\nwait 0.5");
		Assert.False(Root._ItemAnim.IsSkirtUP() || Live.HohoAka);

		// the name dialog: typed and committed with Return; Escape closes it
		Run("press N\nframes 1\ntype NameField 초록\npress Return\nframes 2");
		Assert.Equal("초록", Live.MyName);
		Assert.Contains("TEXT NameTag: 초록", output.ToString());
		// Escape closes the dialog and leaves the name as it was.
		Run("press N\nframes 1\npress Escape\nframes 1");
		Assert.False(World.GetHUD()._OpenNameDialog);
		Assert.Equal("초록", Live.MyName);
		Run("press J\nframes 1");	// the keys work again after the dialog
		Assert.DoesNotContain("EXCEPTION", output.ToString());
	}

	// ---------------- the rules under them ----------------

	[Fact]
	public void LiftedInDangerItScreamsAndAStrokeCalmsTheLoop()
	{
		// Danger 60 set before Q starts the lift in danger mode: HY19 plays and TCH06 does not.
		var output = Lift(() => { Live.Danger = 60f; });
		string text = output.ToString();
		Assert.Contains("SOUND JS: HY19_テチャァq_驚", text);
		Assert.DoesNotContain("SOUND JS: TCH06_手ちq", text);
		Assert.True(Game.Field<bool>(Mover, "_LiftDangerMode"));
		// A one-second stroke clears danger mode; none of the three struggle voices may follow in
		// the next four seconds.
		Run("hold V\nwait 1\nrelease V\nwait 0.5");
		Assert.False(Game.Field<bool>(Mover, "_LiftDangerMode"));
		int before = output.ToString().Length;
		Engine.Execute("wait 4");
		Assert.DoesNotMatch("SOUND JS: (HY14|HY26|HY27)", Since(output, before));	// back in the calm loop
	}

	[Fact]
	public void APluckAfterTwoEndsShortAndTheLoopGoesOn()
	{
		var output = Lift();
		// Two plucks already counted make this the third.
		Live.HairPluckCnt = 2;
		Run("hold Z\nwait 5.5\nrelease Z\nwait 2.5");
		Assert.Equal(0, Live.HairFront);
		Assert.Equal(3, Live.HairPluckCnt);
		int before = output.ToString().Length;
		Run("hold V\nwait 1\nrelease V");
		// The stroke's text appears only if the lift loop moved on past the pluck.
		Assert.Contains("TEXT NameTag: [테에?]", Since(output, before));	// the stroke runs: the loop was not stuck in the pluck
	}

	[Fact]
	public void PCyclesTheSizeAndItsScale()
	{
		Lift();
		var sizes = new List<int>();
		var scales = new List<float>();
		// Each P steps Size by one and wraps after 3: sizes 1, 2, 3, 0 go with scales 1, 1.4, 1.8
		// and 0.7, rounded to one decimal.
		for (int i = 0; i < 4; i++)
		{
			Run("press P\nframes 1");
			sizes.Add(Live.Size);
			scales.Add(Root.transform.localScale.y);
		}
		Assert.Equal(new[] { 1, 2, 3, 0 }, sizes);
		Assert.Equal(new[] { 1f, 1.4f, 1.8f, 0.7f }, scales.Select(s => Mathf.Round(s * 10f) / 10f));
	}

	[Fact]
	public void LHealsTheLivingAndRevivesTheDead()
	{
		Lift();
		// On the living, L adds 30 hit points and 20 Happy: 40 to 70 and 0 to 20.
		Live.HitPoints = 40f;
		Live.Happy = 0f;
		Run("press L\nframes 1");
		Assert.Equal(70f, Live.HitPoints, 0);
		Assert.Equal(20f, Live.Happy, 1);
		// From dead at 0, L sets 30 hit points, wakes it and turns auto recovery on, while Happy
		// stays at 20.
		Live.HitPoints = 0f;
		Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
		Root._Ghost.AutoRecover = false;
		Run("press L\nframes 1");
		Assert.Equal(30f, Live.HitPoints, 1);
		Assert.Equal(20f, Live.Happy, 1);
		Assert.Equal(js5LiveMgr.LiveStat.awake, Live.LiveStatValue);
		Assert.True(Root._Ghost.AutoRecover);
	}

	[Fact]
	public void ZWithoutFrontHairPlucksNothing()
	{
		var output = Lift();
		// With no front hair, holding Z two seconds sets no pluck flag, plays no HY07 and counts
		// no pluck.
		Live.HairFront = 0;
		int before = output.ToString().Length;
		Run("hold Z\nwait 2\nrelease Z");
		Assert.False(Game.Field<bool>(Mover, "_PluckHairFront"));
		Assert.DoesNotContain("SOUND JS: HY07", Since(output, before));
		Assert.Equal(0, Live.HairPluckCnt);
	}
}
