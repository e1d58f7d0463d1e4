using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J01 (start) and J02 (the creature lives by itself)
public class StartTests
{
	[Fact]
	public void J01_SceneStartsHudAndCreatureComeUpEscapeTogglesEndDialog()
	{
		// Escape during the title is ignored; after it, Escape shows and hides the end dialog
		string output = Game.Run("wait 1\npress Escape\nwait 4\npress Escape\nwait 1\npress Escape\nwait 1");
		Assert.DoesNotContain("EXCEPTION", output);
		Assert.Contains("TEXT NameTag: 미도리", output);
		// Trim removes '\r', so lines compare whole.
		var lines = output.Split('\n').Select(l => l.Trim()).ToList();
		int title = lines.IndexOf("HIDE TitlePanel"), show = lines.IndexOf("SHOW EndDialog"), hide = lines.IndexOf("HIDE EndDialog");
		Assert.True(title >= 0 && title < show && show < hide);
		// A single SHOW proves the Escape during the title did nothing.
		Assert.Equal(1, lines.Count(l => l == "SHOW EndDialog"));

		var js = GameObject.Find("JS");
		// The one JS in the scene has ID 0, and the world maps it back to its own js5Root.
		Assert.Equal(0, js.GetComponent<js5LiveMgr>().JSID);
		Assert.Same(js.GetComponent<js5Root>(), GameObject.Find("GameWorld").GetComponent<js5World>().GetJSRoot(js));
		// it blinks: the body's eye_Close.L shape closes within a few seconds
		var body = js.transform.Find("JS_Model/body").GetComponent<SkinnedMeshRenderer>();
		int eye = body.sharedMesh.GetBlendShapeIndex("eye_Close.L");
		float closed = 0f;
		// 180 frames, six seconds at 30 frames a second, is enough time for a blink.
		for (int f = 0; f < 180; f++)
		{
			Engine.Frame();
			closed = Mathf.Max(closed, body.GetBlendShapeWeight(eye));
		}
		Assert.True(closed > 50f);
	}

	[Fact]
	public void J02_MainLoopWalksPosesChattersStatsDriftBruisesHeal()
	{
		var output = Game.Start();
		Engine.Frame();
		var live = Game.JS<js5LiveMgr>();
		var think = Game.JS<js5Think>();
		// The bruise is a private field, read by reflection. It must fall by more than 10 for the
		// heal to count.
		float hp = live.HitPoints, tired = live.Tired, unko = live.UnkoTankValue, bruise = Game.Field<float>(live, "_EyeDamageL");
		var modes = new HashSet<js5Think.ThinkMode>();
		var voices = System.Enum.GetNames(typeof(js5SndMap.VoiceMap));
		string text = "";
		int chatter = 0;
		// up to a minute, until it has walked, posed, chattered and its bruise has healed
		for (int s = 0; s < 60 && !(modes.Contains(js5Think.ThinkMode.Walking) && modes.Contains(js5Think.ThinkMode.Posing) && chatter >= 3
			&& Game.Field<float>(live, "_EyeDamageL") < bruise - 10f); s++)
		{
			// Each pass is one second of game time, with at most 60 passes. The loop ends as soon
			// as all four conditions hold.
			Engine.Execute("wait 1");
			modes.Add(think.Mode);
			text = output.ToString();
			// A line counts as chatter only if its first word after "SOUND JS: " (10 characters)
			// is a VoiceMap name, so footsteps and other effects are left out.
			chatter = text.Split('\n').Count(l => l.StartsWith("SOUND JS: ") && voices.Contains(l.Substring(10).Split(' ')[0]));
		}
		Assert.DoesNotContain("EXCEPTION", text);
		Assert.Contains(js5Think.ThinkMode.Walking, modes);
		Assert.Contains(js5Think.ThinkMode.Posing, modes);
		Assert.True(chatter >= 3);
		Assert.Contains("SOUND JS: SE33_PokoStep", text);
		Assert.True(live.HitPoints < hp && live.Tired > tired && live.UnkoTankValue > unko);
		Assert.True(Game.Field<float>(live, "_EyeDamageL") < bruise - 10f);
	}
}

// the body's rules under J02: stance changes, the bone controller
public class BodyTests
{
	static js5Root Root { get { return Game.JS<js5Root>(); } }

	/// <summary>
	/// The stance index of each queued clip, in the order they will play.
	/// </summary>
	static int[] Stances() { return Game.Field<List<js5Anim.ClipStack>>(Root._Anim, "_ClipStack").Select(c => c.StanceIdx).ToArray(); }

	[Fact]
	public void StanceChangesStepThroughEveryStanceBetweenAndARepeatedRequestKeepsItsCallback()
	{
		Game.Start();
		Engine.Frame();
		var anim = Root._Anim;
		anim.DirectPlay("idle001");					// STAND (3)
		anim.MakeTransition("KamePP", 0, () => { });	// KAME (1): down through HIZA (2)
		Assert.Equal(new[] { 2, 1 }, Stances());
		anim.MakeTransition("KamePP");				// the same again while under way: the queue and its callback stay
		Assert.NotNull(Game.Field<UnityEngine.Events.UnityAction>(anim, "_Callback"));
		anim.DirectPlay("DownFace");					// DOWN (0) up to HIZA (2): DOWN's skip clip goes past it, so through KAME (1)
		anim.MakeTransition("Hizadachi");
		Assert.Equal(new[] { 1, 2 }, Stances());
	}

	[Fact]
	public void BoneControllerRestartsADequeuedBoneAndEndsAScaleWithItsCallback()
	{
		Game.Start();
		Engine.Frame();
		var bc = Root._BC;
		var arm = Root._Bone.GetBone("upper_arm.L").tr;
		bc.DequeRotate("upper_arm.L");
		bc.RotateBoneLocal("upper_arm.L", new Vector3(0f, 0f, 40f), 0.1f, "chest");
		Engine.Execute("frames 6");
		bc.DequeRotate("upper_arm.L");				// dequeued and asked again in one frame: the new rotation runs
		bc.RotateBoneLocal("upper_arm.L", new Vector3(0f, 0f, -40f), 0.1f, "chest");
		Engine.Execute("frames 6");
		Assert.True(Quaternion.Angle(arm.localRotation, Quaternion.Euler(0f, 0f, -40f)) < 1f);

		int done = 0;
		bc.ScaleBone("upper_arm.L", Vector3.one * 2f, 0.1f, n => done++);
		Engine.Execute("frames 6");
		Assert.Equal(1, done);
		bc.ReturnToScale("upper_arm.L", 0.1f);
		Engine.Execute("frames 6");
		arm.localScale = Vector3.one * 1.5f;			// the return has ended: nothing holds the bone at 1 any more
		Engine.Execute("frames 2");
		Assert.Equal(1.5f, arm.localScale.x);
	}
}
