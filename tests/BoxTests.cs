using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J28: the JS box (JSBOXScript)
public class BoxTests
{
	/// <summary>
	/// Looked up by name on every call rather than cached.
	/// </summary>
	static JSBOXScript Box() { return GameObject.Find("JSBox").GetComponent<JSBOXScript>(); }
	/// <summary>
	/// The child in the box is read from the box's private field _NewJSRoot.
	/// </summary>
	static js5Root Child() { return Game.Field<js5Root>(Box(), "_NewJSRoot"); }
	static void Place(float x, float z) { GameObject.Find("Player").transform.position = new Vector3(x, 0f, z); }
	/// <summary>
	/// Gives the last name-tag line, or null when no greeting was shown. The away case below relies
	/// on the null.
	/// </summary>
	static string Greeting(string output) { return output.Split('\n').LastOrDefault(l => l.StartsWith("TEXT NameTag: [")); }
	// the key hint the HUD shows now
	static string Hint(StringWriter output) { return output.ToString().Replace("\r", "").Split('\n').LastOrDefault(l => l.StartsWith("TEXT SpecialMenuText: ")); }

	// the player stands right in front of the box, facing it
	static StringWriter AtBox(int seed = 1)
	{
		var output = Game.Start(seed);
		Place(-5f, -0.55f);
		// Lets the box notice the player before the caller presses a key.
		Engine.Execute("wait 0.3");
		return output;
	}

	// a child's greetings by personality
	static readonly Dictionary<js5LiveMgr.JSBehavType, string> Lines = new Dictionary<js5LiveMgr.JSBehavType, string>
	{
		[js5LiveMgr.JSBehavType.糞蟲] = "[생각보다 허름한 집인 테치]|[남편상인 테츄??]|[쓸만한 똥노예를 얻은 테치]|[세레브한 와타시를 모시라는 테치]|[텟테레~♥]",
		[js5LiveMgr.JSBehavType.弱弱] = "[제발 용서해주시는.. 테에?]|[여긴 어디인 테치?]|[이제 슬픈 일은 없는 테치?]|[렛데레♡]",
		[js5LiveMgr.JSBehavType.優良] = "[안녕하신테치]|[주인사마인 테치?]|[잘 부탁드리는 테치]|[뎃데레~]",
	};

	[Fact]
	public void J28_WalkToBoxOpenItWakeTheChildWhoSitsAndGreets()
	{
		var writer = Game.Start();
		// Walks to the box: 3.5 s idle, 0.8 s left, 0.3 s forward. Then key 1 opens the box and 2
		// s pass for the lid.
		Engine.Run(new StringReader("wait 3.5\naxis Horizontal -1\nwait 0.8\naxis Horizontal 0\naxis Vertical 1\nwait 0.3\naxis Vertical 0\nwait 0.5\n"
			+ "press 1\nwait 2"));
		// Set between the two presses so the expected greeting lines are known. Waking the child
		// comes after this.
		Child()._Live.JSBEhav = js5LiveMgr.JSBehavType.糞蟲;	// a bad one (its personality is drawn at random)
		// The second press wakes the child. 13 s covers the yawn, looking around and the greeting.
		Engine.Run(new StringReader("press 1\nwait 13"));
		string output = writer.ToString();
		Assert.DoesNotContain("EXCEPTION", output);
		Assert.Contains("TEXT SpecialMenuText: [1] 상자 열기", output);
		Assert.Contains("TEXT SpecialMenuText: [1] 자실장 깨우기", output);
		Assert.True(Box().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("OpenBox2"));
		var child = Child();
		var world = GameObject.Find("GameWorld").GetComponent<js5World>();
		Assert.Equal(1, world.GR_WellcomJS);
		Assert.Same(child, world.GetJSRoot(child.gameObject));
		Assert.Equal(1, child._Live.JSID);
		Assert.Equal(js5LiveMgr.LiveStat.awake, child._Live.LiveStatValue);
		// sat up with a yawn, looked left and right, then greeted the player by name tag, the bad one pooping
		Assert.Contains("SOUND JS(Clone): TE05_テー", output);
		Assert.Contains("SOUND JS(Clone): TE06_てーq", output);
		// Cutting the "TEXT NameTag: " prefix leaves the bracketed line, which must equal one of
		// the bad one's lines exactly.
		Assert.Contains(Greeting(output).Substring("TEXT NameTag: ".Length), Lines[js5LiveMgr.JSBehavType.糞蟲].Split('|'));
		// Any one of SE25, SE26 or SE27 passes.
		Assert.Matches("SOUND JS\\(Clone\\): SE2[567]_Short_onara", output);
	}

	[Fact]
	public void BoxModes_HintFollowsTheAreaKeyWaitsForTheLidStatesInOrder()
	{
		var output = Game.Start();
		var box = Box();
		var anim = box.GetComponent<Animator>();
		// outside the area the key does nothing
		Engine.Execute("wait 0.3");
		Engine.Execute("press 1");
		Engine.Execute("wait 1");
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("CloseBox"));
		Assert.DoesNotContain("SpecialMenuText", output.ToString());
		// in and out again: the hint comes and goes, and so does the key
		Place(-5f, -0.55f);
		// Two frames let the hint follow the teleport.
		Engine.Execute("frames 2");
		// "\\n" is a literal backslash and n in the printed text, not a line break, since the
		// output is split on real ones.
		Assert.Equal("TEXT SpecialMenuText: [1] 상자 열기\\n", Hint(output));
		Place(0f, -2f);
		Engine.Execute("frames 2");
		Assert.Equal("TEXT SpecialMenuText: ", Hint(output));
		Engine.Execute("press 1");
		Engine.Execute("wait 1");
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("CloseBox"));
		// open: a second press while the lid moves is ignored; the states run in order
		Place(-5f, -0.55f);
		Engine.Execute("frames 2");
		Engine.Execute("press 1");
		// The second press comes while the lid is already moving.
		Engine.Execute("press 1");
		string[] lid = { "CloseBox", "OpenBoxHalf", "OpenBox", "OpenBox2Half", "OpenBox2" };
		var states = new List<string>();
		// A state is recorded only when it changes. The list can equal lid only if each state is
		// seen once, in that order. First throws if the animator is in none of them.
		for (int f = 0; f < 60; f++)
		{
			string now = lid.First(n => anim.GetCurrentAnimatorStateInfo(0).IsName(n));
			if (states.LastOrDefault() != now) states.Add(now);
			Engine.Frame();
		}
		Assert.Equal(lid, states);
		// Opening alone leaves the child frozen until it is woken.
		Assert.Equal(js5LiveMgr.LiveStat.freeze, Child()._Live.LiveStatValue);
		// coming back to the open box offers waking the child
		Place(0f, -2f);
		Engine.Execute("frames 2");
		Place(-5f, -0.55f);
		Engine.Execute("frames 2");
		Assert.Equal("TEXT SpecialMenuText: [1] 자실장 깨우기\\n", Hint(output));
	}

	[Fact]
	public void Greeting_ChosenByPersonality_OnlyWhenThePlayerIsNear()
	{
		// the bad one's greeting is J28's
		foreach (var kv in Lines.Where(l => l.Key != js5LiveMgr.JSBehavType.糞蟲))
		{
			var output = AtBox();
			Engine.Execute("press 1");
			Engine.Execute("wait 1.5");
			Child()._Live.JSBEhav = kv.Key;
			Engine.Execute("press 1");
			Engine.Execute("wait 13");
			string text = output.ToString();
			Assert.Contains(Greeting(text).Substring("TEXT NameTag: ".Length), kv.Value.Split('|'));
			Assert.DoesNotContain("Short_onara", text);
		}
		// the player has gone: no greeting, the child still wakes and idles
		var away = AtBox();
		Engine.Execute("press 1");
		Engine.Execute("wait 1.5");
		Engine.Execute("press 1");
		// The player leaves right after the waking press, before the greeting would come.
		Place(0f, -2f);
		Engine.Execute("wait 12");
		Assert.Null(Greeting(away.ToString()));
		Assert.Contains("SOUND JS(Clone): TSN04_テッスンq", away.ToString());
		Assert.Equal(js5LiveMgr.LiveStat.awake, Child()._Live.LiveStatValue);
	}

	[Fact]
	public void KickOrTip_ThrowsTheSleepingChildOut_SmallTiltDoesNot()
	{
		var output = AtBox();
		var child = Child();
		float hp = child._Live.HitPoints;
		Engine.Execute("press K");
		Engine.Execute("wait 0.5");
		Assert.Equal(js5LiveMgr.LiveStat.awake, child._Live.LiveStatValue);
		Assert.Equal(1, child._Live.JSID);
		Assert.True(child._Ghost.IsRagdoll());
		Assert.True(child._Live.HitPoints < hp);
		// the kicked box flies off with its lid open, the key gone
		Assert.True((Box().transform.position - new Vector3(-5f, 0.15f, 0f)).magnitude > 0.1f);
		Assert.True(Box().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("OpenBox2"));
		Assert.Equal("TEXT SpecialMenuText: ", Hint(output));

		// Second part: tilt instead of a kick. At 60° the child stays frozen. At 90° it is thrown
		// out as a ragdoll.
		AtBox();
		var box = Box().transform;
		box.rotation = Quaternion.Euler(0f, 0f, 60f);
		Engine.Execute("frames 3");
		Assert.Equal(js5LiveMgr.LiveStat.freeze, Child()._Live.LiveStatValue);
		box.rotation = Quaternion.Euler(0f, 0f, 90f);
		Engine.Execute("wait 0.3");
		Assert.Equal(js5LiveMgr.LiveStat.awake, Child()._Live.LiveStatValue);
		Assert.True(Child()._Ghost.IsRagdoll());
	}

	[Fact]
	public void BoxHittingAJS_HardHitHurts_SoftDoesNot()
	{
		// 2 and 5 lie on either side of the speed 4 that the assertions take as the line between a
		// soft and a hard hit.
		foreach (float speed in new[] { 2f, 5f })
		{
			var output = Game.Start();
			Engine.Execute("wait 0.5");
			var js = Game.JS<js5LiveMgr>();
			// Placed in the box's path along +x, just beside it.
			js.transform.position = new Vector3(-4.65f, 0f, 0f);
			float hp = js.HitPoints;
			Box().GetComponent<Rigidbody>().velocity = new Vector3(speed, 1f, 0f);	// kicked off the floor toward the JS
			Engine.Execute("frames 2");
			Assert.Equal(speed > 4f, output.ToString().Contains("SOUND JS: HY24_デホッ"));
			// A hard hit must take more than 1 HP. A soft one takes at most 1.
			Assert.Equal(speed > 4f, js.HitPoints < hp - 1f);
		}
	}
}
