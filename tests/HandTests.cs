/*
 * Drives the built scene through scripted input and checks the kick, call, lock-on, zoom, pie menu
 * and hand against the world's counters, the JS's components and the SOUND, SHOW, HIDE and TEXT
 * lines written to the output. Each test calls Start, which rebuilds the scene with Random seeded
 * to 1 and runs 0.3 s, then moves objects with Place and issues script lines through Run or
 * Engine.Execute. Private fields of the mover, hand rig and input are read and written by
 * reflection, so renaming them breaks these tests at run time, not at compile time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

// J03-J09, J16: the player's kick, call, lock-on and zoom, the pie menu, and the hand (pick up, punch, flick, objects),
// then the rules under them: the special punches, the flick let go early, the input's key map and primary keys, the mover's
// state machine, the pie choice to a part
public class HandTests
{
	/// <summary>
	/// Looked up on every access with no caching, so each test reaches the objects of the scene its
	/// own Start rebuilt.
	/// </summary>
	static js5HangTargetMover Mover { get { return GameObject.Find("HangTargetMover").GetComponent<js5HangTargetMover>(); } }
	static js5World World { get { return GameObject.Find("GameWorld").GetComponent<js5World>(); } }

	// the scene a little after its start (the JS is up), the JS and an object placed where the test needs them
	static System.IO.StringWriter Start()
	{
		var output = Game.Start();
		Engine.Execute("wait 0.3");
		return output;
	}

	/// <summary>
	/// A NavMeshAgent keeps its own position and drives the transform, so an object with one is
	/// also warped to the new spot; the ball has none and just keeps its transform.
	/// </summary>
	static void Place(string name, float x, float y, float z)
	{
		var g = GameObject.Find(name);
		g.transform.position = new Vector3(x, y, z);
		var agent = g.GetComponent<NavMeshAgent>();
		if (agent != null) agent.Warp(g.transform.position);
	}

	/// <summary>
	/// Runs a multi-line script one line at a time in the scene already running; unlike Game.Run it
	/// neither resets nor reseeds.
	/// </summary>
	static void Run(string script)
	{
		foreach (var line in script.Split('\n')) Engine.Execute(line);
	}

	/// <summary>
	/// GetField returns null for a missing private field, so a wrong name fails here with a
	/// NullReferenceException.
	/// </summary>
	static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}

	/// <summary>
	/// Sets the pie selection directly and invokes the private GetPartIdx, so the mapping from
	/// selection to part can be checked without steering the menu with mouse axes.
	/// </summary>
	static int PartIdx(int selected)
	{
		Set(Mover, "_SelectedIdx", selected);
		return (int)typeof(js5HangTargetMover).GetMethod("GetPartIdx", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Mover, null);
	}

	// ---------------- the jobs ----------------

	[Fact]
	public void J03_KickSwingsTheFootHitsTheJsAndPushesAToy()
	{
		var output = Start();
		Place("JS", 0.15f, 0f, -1.7f);
		Place("ball", 0.15f, 0.05f, -1.75f);
		var live = Game.JS<js5LiveMgr>();
		float hp = live.HitPoints;
		// Two frames after K the foot must be more than 20 degrees off its rest rotation of 180
		// about y, and the ball already moving faster than 1 along z.
		Run("press K\nframes 2");
		Assert.True(Quaternion.Angle(GameObject.Find("FootHinge").transform.localRotation, Quaternion.Euler(0f, 180f, 0f)) > 20f);
		Assert.True(GameObject.Find("ball").GetComponent<Rigidbody>().velocity.z > 1f);
		// Three seconds let the JS fly and land and the foot swing back, so damage, the counter,
		// the landing spot and the rest pose are all checked after it.
		Engine.Execute("wait 3");
		string text = output.ToString();
		Assert.Contains("SOUND JS: HY20_テチャァァァァァァq", text);
		Assert.Contains("SOUND Foot: SE00_step", text);
		// One kick must cost more than 3 hit points and push Danger above 5.
		Assert.True(live.HitPoints < hp - 3f && live.Danger > 5f);
		Assert.Equal(1, World.GR_KickCnt);
		// flown forward, stopped by the room (ceiling, walls) and landed inside it
		Vector3 p = GameObject.Find("JS").transform.position;
		Assert.True(p.z > -1.5f && p.z < 3f && p.y < 0.1f && Mathf.Abs(p.x) < 3f);
		Assert.True(Quaternion.Angle(GameObject.Find("FootHinge").transform.localRotation, Quaternion.Euler(0f, 180f, 0f)) < 1f);
	}

	[Fact]
	public void J04_CallBringsTheJsFromTheNextRoomAndIsIgnoredWhilePending()
	{
		var output = Start();
		Place("JS", 6.5f, 0f, -2f);
		// The second C comes while the first call is pending; the single player step sound counted
		// below shows it did nothing.
		Run("press C\npress C\nwait 2");
		// Two seconds in, CallJS still holds a time ahead of Time.time and the JS's mode is
		// Callme.
		Assert.True(World.CallJS > Time.time);
		Assert.Equal(js5Think.ThinkMode.Callme, Game.JS<js5Think>().Mode);
		Engine.Execute("wait 3");
		Assert.Equal(1, output.ToString().Split('\n').Count(l => l.StartsWith("SOUND Player: SE00_step")));
		Assert.True(GameObject.Find("JS").transform.position.x < 3f);	// in the player's room
	}

	[Fact]
	public void J05_LockOnTurnsToTheJsAndOffZoomStaysInItsLimits()
	{
		Start();
		var fpsc = GameObject.Find("Player").GetComponent<FirstPersonController>();
		Engine.Execute("press Tab");	// nothing in view: nothing to lock on
		Assert.Null(World.LockonTargetJS);
		// Half a metre ahead and a little right, so the second Tab has something in view to lock
		// on to.
		Place("JS", 0.5f, 0f, 0.2f);
		Run("frames 2\npress Tab\nwait 1");
		var js = GameObject.Find("JS");
		Assert.Same(js, World.LockonTargetJS);
		Assert.True(fpsc.MouseLock);
		Vector3 to = js.transform.position - Camera.main.transform.position;
		// After a second of lock-on the camera must face the JS within 10 degrees; the next Tab
		// clears the target and the mouse lock.
		Assert.True(Vector3.Angle(Camera.main.transform.forward, to) < 10f);
		Engine.Execute("press Tab");
		Assert.Null(World.LockonTargetJS);
		Assert.False(fpsc.MouseLock);

		// A 0.5 scroll gives 50 degrees after one frame and 25 after five more; a -1 scroll for
		// five frames ends at the controller's TargetFOV.
		Run("axis Mouse ScrollWheel 0.5\nframes 1");
		Assert.Equal(50f, Camera.main.fieldOfView, 3);
		Engine.Execute("frames 5");
		Assert.Equal(25f, Camera.main.fieldOfView, 3);
		Run("axis Mouse ScrollWheel -1\nframes 5");
		Assert.Equal(fpsc.TargetFOV, Camera.main.fieldOfView, 3);
	}

	[Fact]
	public void J06_PieMenuOpensMovesTheSelectionAndSetsThePartIcon()
	{
		var output = Start();
		// Six frames of Mouse X 1 then six of Mouse Y -1 move the selection twice while E is held,
		// and releasing E closes the pie.
		Run("hold E\naxis Mouse X 1\nframes 6\naxis Mouse X 0\naxis Mouse Y -1\nframes 6\naxis Mouse Y 0\nrelease E\nframes 1");
		string text = output.ToString();
		// The HIDE searched for is the one after the first SHOW, so the pie must open before it
		// closes.
		Assert.True(text.IndexOf("SHOW Pie") < text.IndexOf("HIDE Pie", text.IndexOf("SHOW Pie")));
		Assert.Equal(2, text.Split('\n').Count(l => l.StartsWith("SOUND HUD: SE00_step")));	// a step each move
		Assert.Contains("SOUND HUD: SE01_eat1", text);
		Assert.Equal(4, Game.Field<int>(Mover, "_SelectedIdx"));	// down-right
		// The icon's sprite name follows the selected index, part4 for index 4.
		Assert.Equal("part4", GameObject.Find("SelectedIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.False(GameObject.Find("Player").GetComponent<FirstPersonController>().MenuOn);
	}

	[Fact]
	public void J07_PickUpByTheChosenPartHangsStrugglesAndLandsWhenReleased()
	{
		var output = Start();
		Run("hold E\naxis Mouse X 1\nframes 6\naxis Mouse X 0\nrelease E");	// right: the JS's left arm
		Place("JS", 0.2f, 0f, 0f);
		// The JS is placed after the part was chosen, and this E press with it in view picks it up
		// by that part.
		Run("frames 2\npress E\nwait 2");
		var root = Game.JS<js5Root>();
		var held = Game.Field<Rigidbody>(Mover, "_TargetJSRigidBody");
		// The held rigidbody must be the left forearm bone's, the part chosen to the right, and
		// the mover's hand sits within 5 cm of it.
		Assert.Same(root._Ghostbone.GetBone("forearm.L").rigidbody, held);
		Assert.True((held.transform.position - Mover.transform.position).magnitude < 0.05f);
		float hips = root._Ghostbone.GetBone("hips").tr.position.y;
		Assert.True(hips > 0.6f && hips < held.transform.position.y);	// the body hangs under it
		Assert.Equal(js5HangTargetMover.HandsType.pickup, Game.Field<js5HangTargetMover.HandsType>(Mover, "_HandsType"));
		Assert.True(root._Live.Namida && root._Ghost.IsRagdoll());
		Assert.Equal(1, World.GR_PickupCnt);
		string text = output.ToString();
		Assert.Contains("SOUND JS: HY19_テチャァq_驚", text);
		// Any of the three voices passes, as the voice is drawn among them.
		Assert.True(new[] { "HY14_テーーんq_泣", "HY26_チュワーq", "HY27_テチャーーーq" }.Any(v => text.Contains("SOUND JS: " + v)));
		Run("press R\nframes 2");	// E holds the keys: no punch while holding
		Assert.Equal(0, World.GR_PunchCnt);

		// The output length before the drop, so only sounds after it are searched for the drop
		// voice.
		int before = output.ToString().Length;
		Run("press E\nframes 3");
		Assert.Null(Game.Field<Rigidbody>(Mover, "_TargetJSRigidBody"));
		Assert.Equal(js5HangTargetMover.HandsType.none, Game.Field<js5HangTargetMover.HandsType>(Mover, "_HandsType"));
		string after = output.ToString().Substring(before);
		Assert.True(after.Contains("SOUND JS: HY13_テーq_驚") || after.Contains("SOUND JS: HY23_テフッ"));
		Run("wait 1");
		Assert.True(root._Ghostbone.GetBone("hips").tr.position.y < 0.1f);	// landed
	}

	[Fact]
	public void J08_PunchHitsTheHeadOnlyWithTheJsInView()
	{
		var output = Start();
		// Five frames after R with nothing in view: no punch is counted and the mover plays no
		// sound at all.
		Run("press R\nframes 5");	// nothing in view
		Assert.Equal(0, World.GR_PunchCnt);
		Assert.DoesNotContain("SOUND HangTargetMover", output.ToString());
		Place("JS", 0.2f, 0f, 0f);
		var live = Game.JS<js5LiveMgr>();
		float hp = live.HitPoints;
		// A punch in view must cost more than 2 hit points, push Danger above 3, ragdoll the JS
		// and count one punch.
		Run("frames 2\npress R\nwait 1");
		string text = output.ToString();
		Assert.Contains("SOUND HangTargetMover: SE00_step", text);
		Assert.Contains("SOUND JS: HY24_デホッ", text);
		Assert.True(live.HitPoints < hp - 2f && live.Danger > 3f);
		Assert.True(Game.JS<js5Ghost>().IsRagdoll());
		Assert.Equal(1, World.GR_PunchCnt);
	}

	[Fact]
	public void J09_FlickWindsUpTheJsLooksAtTheHandThenItHitsTheForehead()
	{
		var output = Start();
		Place("JS", 0.2f, 0f, 0f);
		// With G held two seconds the JS's HLC target is the mover, and the hand rig's private
		// pose is dekopin02.
		Run("frames 2\nhold G\nwait 2");
		Assert.Same(Mover.transform, Game.JS<js5HLC>().Target);
		Assert.Equal(HandScript.RHandPose.dekopin02, Game.Field<HandScript.RHandPose>(GameObject.Find("HandRig").GetComponent<HandScript>(), "_Pose"));
		Run("release G\nwait 1");
		string text = output.ToString();
		// IndexOf gives -1 for a missing line, so look >= 0 and hit > look demand both voices, the
		// look one first.
		int look = text.IndexOf("SOUND JS: TCA01_テチャq"), hit = text.IndexOf("SOUND JS: HY17_テスッe_弱");
		Assert.True(look >= 0 && hit > look);
		Assert.Contains("SOUND HangTargetMover: SE01_eat1", text);
		Assert.DoesNotContain("EXCEPTION", text);
		Assert.True(Game.JS<js5Ghost>().IsRagdoll());
		Assert.Equal(1, World.GR_DekopinCnt);
	}

	[Fact]
	public void J16_ObjectsArePickedUpDroppedAndThrownByThePowerCurve()
	{
		var output = Start();
		// The JS is moved to the next room, x 6.5, so the ball is the only thing in front of the
		// hand.
		Place("JS", 6.5f, 0f, 2f);
		Place("ball", 0.2f, 0.05f, -0.8f);
		var ball = GameObject.Find("ball").GetComponent<Rigidbody>();
		Run("frames 2\npress E\nwait 1");
		// A held object goes kinematic within 5 cm of the hand and the power gauge is shown; E
		// again drops it and hides the gauge.
		Assert.True(ball.isKinematic && (ball.transform.position - Mover.transform.position).magnitude < 0.05f);
		Assert.Contains("SHOW PowerGage", output.ToString());
		Run("press E\nframes 2");
		Assert.False(ball.isKinematic);
		Assert.Contains("HIDE PowerGage", output.ToString());

		Run("wait 1.2");	// the hand senses again a second after it let go
		Place("ball", 0.2f, 0.05f, -0.8f);
		// Space held half a second charges the gauge, whose level must land between 0.4 and 0.7.
		Run("frames 2\npress E\nwait 1\nhold Space\nwait 0.5\nrelease Space");
		float level = Game.Field<float>(Mover, "_PowerGageLevel");
		Assert.InRange(level, 0.4f, 0.7f);
		// At most 30 frames are stepped, stopping once the ball is no longer kinematic, that is,
		// once it has been let go.
		for (int f = 0; f < 30 && ball.isKinematic; f++) Engine.Frame();
		// The expected speed is the power curve at the charged level times 30; a curve value of
		// 0.2 gives 6 along z, compared to two decimals.
		float speed = Game.Field<AnimationCurve>(Mover, "_PowerCurve").Evaluate(level) * 30f;
		Assert.Equal(speed, ball.velocity.z, 2);
		// After the throw the mover holds no positioner.
		Assert.Null(Game.Field<js5ObjectPositioner>(Mover, "_HoldObjectPositioner"));
	}

	// ---------------- the rules under them ----------------

	[Theory]
	[InlineData("LeftControl")]
	[InlineData("LeftAlt")]
	public void SpecialPunchesTwistTheHeadAndKnockOutWithoutAScream(string key)
	{
		var output = Start();
		Place("JS", 0.2f, 0f, 0f);
		var live = Game.JS<js5LiveMgr>();
		float hp = live.HitPoints;
		// The modifier stays held across the punch and the one-second wait, then is released.
		Run("frames 2\nhold " + key + "\npress R\nwait 1\nrelease " + key);
		Assert.True(Game.JS<js5Ghost>().IsRagdoll());
		Assert.Equal(1, World.GR_PunchCnt);
		Assert.DoesNotContain("SOUND JS: HY24", output.ToString());
		// Ragdolled and counted, yet less than 1 hit point lost, Danger below 1 and no HY24 voice.
		Assert.True(live.HitPoints > hp - 1f && live.Danger < 1f);
	}

	[Fact]
	public void FlickReleasedBeforeTheWindUpIsCancelled()
	{
		var output = Start();
		Place("JS", 0.2f, 0f, 0f);
		// Ten frames of G are too short for the wind-up, so after 1.5 s no flick is counted, no
		// HY17 plays and the JS still stands.
		Run("frames 2\nhold G\nframes 10\nrelease G\nwait 1.5");
		Assert.Equal(0, World.GR_DekopinCnt);
		Assert.DoesNotContain("HY17", output.ToString());
		Assert.False(Game.JS<js5Ghost>().IsRagdoll());
		// Cancelling also empties the input's primary key list and returns the mover to home.
		Assert.Empty(Game.Field<List<KeyCode>>(GameObject.Find("GameWorld").GetComponent<js5PlayerInput>(), "_PrimaryKeyCode"));
		Assert.Equal(js5HangTargetMover.MoverStat.home, Game.Field<js5HangTargetMover.MoverStat>(Mover, "_MoveStat"));
	}

	[Fact]
	public void InputKeyMapTakesOneActionPerKeyPrimaryKeysBlockTheOthersButFreeKeys()
	{
		var output = Start();
		var input = GameObject.Find("GameWorld").GetComponent<js5PlayerInput>();
		var got = new List<string>();
		// a records key and key type on each call; b only marks that it ran, to show which action
		// holds the key.
		UnityAction<js5PlayerInput.KeyType, KeyCode, js5PlayerInput> a = (t, k, i) => got.Add(k + " " + t), b = (t, k, i) => got.Add("b");
		// Adding the same action to U again returns true and a different one false: a key keeps
		// one action.
		Assert.True(input.AddKeyDownMap(KeyCode.U, a));
		Assert.True(input.AddKeyDownMap(KeyCode.U, a));
		Assert.False(input.AddKeyDownMap(KeyCode.U, b));
		Assert.True(input.AddKeyDownMap(KeyCode.I, a, "[I] test"));
		input.DelKeyDownMap(KeyCode.U, b);	// not its action: stays
		Run("press U\nframes 1");
		// One press calls the action twice, with the down type and then the up type.
		Assert.Equal(new[] { "U down", "U up" }, got);
		Assert.Contains("[I] test", output.ToString());

		input.SetPrimaryKeyCode(KeyCode.O);	// not registered: no primary key
		// With no primary key in force K still kicks, so the count is 1.
		Run("press K\nwait 0.6");
		Assert.Equal(1, World.GR_KickCnt);
		input.SetPrimaryKeyCode(KeyCode.U);
		got.Clear();
		Run("press K\nframes 1\npress I\nframes 1\npress U\nframes 1");
		Assert.Equal(1, World.GR_KickCnt);
		Assert.Equal(new[] { "I down", "I up", "U down", "U up" }, got);
		// With U unset, MouseRightLock alone keeps Mouse1 from kicking; once unlocked, Mouse1 and
		// then K each kick, for 3.
		input.UnsetPrimaryKeyCode(KeyCode.U);
		input.MouseRightLock = true;
		Run("press Mouse1\nframes 1");
		Assert.Equal(1, World.GR_KickCnt);
		input.MouseRightLock = false;
		Run("press Mouse1\nwait 0.6\npress K\nframes 1");
		Assert.Equal(3, World.GR_KickCnt);
		// Deleting with the action U holds removes the mapping, so a later press calls nothing.
		input.DelKeyDownMap(KeyCode.U, a);
		got.Clear();
		Run("press U\nframes 1");
		Assert.Empty(got);
	}

	[Fact]
	public void MoveToTargetGoesWaitsActsUntilDoneWaitsAndComesBackOnce()
	{
		Start();
		var target = new GameObject("Target");
		target.transform.position = new Vector3(0.5f, 1f, -1f);
		Set(Mover, "_InitRotation", Quaternion.identity);
		int acts = 0, ends = 0;
		// act returns true on its third call, which ends the action state; end counts the times a
		// move finishes.
		System.Func<bool> act = () => ++acts >= 3;
		System.Action end = () => ends++;
		// A null target is refused, the first real one accepted, and another while it runs
		// refused.
		Assert.False(Mover.MoveToTarget(null, Quaternion.identity, 0.5f, 0.2f, true, 0.3f, 0.5f, act, end));
		Assert.True(Mover.MoveToTarget(target, Quaternion.identity, 0.5f, 0.2f, true, 0.3f, 0.5f, act, end));
		Assert.False(Mover.MoveToTarget(target, Quaternion.identity, 0.5f, 0.2f, true, 0.3f, 0.5f, act, end));	// busy
		var states = new List<js5HangTargetMover.MoverStat>();
		// The state is sampled each frame for 60 frames; dropping repeats of the previous state
		// gives the order asserted below.
		for (int f = 0; f < 60; f++)
		{
			Engine.Frame();
			states.Add(Game.Field<js5HangTargetMover.MoverStat>(Mover, "_MoveStat"));
		}
		var order = states.Where((s, i) => i == 0 || s != states[i - 1]).ToList();
		Assert.Equal(new[] { js5HangTargetMover.MoverStat.moveto, js5HangTargetMover.MoverStat.beforewait, js5HangTargetMover.MoverStat.action,
			js5HangTargetMover.MoverStat.afterwait, js5HangTargetMover.MoverStat.getback, js5HangTargetMover.MoverStat.home }, order);
		// Frame counts pin the phases: 5-8 before acting, exactly 3 acting, one per act call, and
		// 8-11 after.
		Assert.InRange(states.Count(s => s == js5HangTargetMover.MoverStat.beforewait), 5, 8);
		Assert.Equal(3, states.Count(s => s == js5HangTargetMover.MoverStat.action));
		Assert.InRange(states.Count(s => s == js5HangTargetMover.MoverStat.afterwait), 8, 11);
		Assert.Equal(3, acts);
		Assert.Equal(1, ends);
		Assert.Null(Game.Field<GameObject>(Mover, "_TargetGO"));

		// out of reach within 1.5 s: it comes back without acting
		target.transform.position = new Vector3(0f, 1f, 30f);
		// At speed 0.01 a target 30 m away stays out of reach: it is still in moveto at 1.4 s and
		// home by 3.4 s, with end called again and act not at all.
		Assert.True(Mover.MoveToTarget(target, Quaternion.identity, 0.01f, 0.2f, true, 0.3f, 0.5f, act, end));
		Engine.Execute("wait 1.4");
		Assert.Equal(js5HangTargetMover.MoverStat.moveto, Game.Field<js5HangTargetMover.MoverStat>(Mover, "_MoveStat"));
		Engine.Execute("wait 2");
		Assert.Equal(3, acts);
		Assert.Equal(2, ends);
		Assert.Equal(js5HangTargetMover.MoverStat.home, Game.Field<js5HangTargetMover.MoverStat>(Mover, "_MoveStat"));
	}

	[Fact]
	public void GetPartIdxTakesTheChosenPartAndARandomOneForTheCentre()
	{
		Start();
		Place("JS", 0.2f, 0f, 0f);
		Engine.Execute("frames 2");
		// Pairs of pie index and the part it must give; 0 and 5 are left out and tested as the
		// centre.
		var chosen = new[] { (1, 6), (2, 4), (3, 2), (4, 0), (6, 1), (7, 3), (8, 5) };
		foreach (var (selected, part) in chosen) Assert.Equal(part, PartIdx(selected));
		// Sixty centre draws from the seeded Random must stay in 0..6 and hit all seven values, 6
		// among them.
		var centre = Enumerable.Range(0, 60).Select(i => PartIdx(i % 2 == 0 ? 0 : 5)).ToList();
		Assert.True(centre.All(p => p >= 0 && p <= 6) && centre.Contains(6) && centre.Distinct().Count() == 7);
		// no back hair: nothing to take by the hair, up falls to a random other part
		Game.JS<js5LiveMgr>().HairBack = 0;
		// With HairBack 0, both the centre and 1, which gives 6 above, must stay below 6.
		var bald = Enumerable.Range(0, 40).Select(i => PartIdx(i % 2 == 0 ? 0 : 1)).ToList();
		Assert.True(bald.All(p => p >= 0 && p < 6));
	}
}
