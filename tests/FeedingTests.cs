using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J17-J23: feeding and the creature's needs (eat, beg, appeal, sleep, toys, poop), then the rules they rest on
public class FeedingTests
{
	StringWriter _out;
	GameObject _js;
	js5LiveMgr _live;
	js5Think _think;
	js5World _world;

	void Start(int seed = 1)
	{
		_out = Game.Start(seed);
		Engine.Frame();
		_js = GameObject.Find("JS");
		_live = _js.GetComponent<js5LiveMgr>();
		_think = _js.GetComponent<js5Think>();
		_world = GameObject.Find("GameWorld").GetComponent<js5World>();
	}

	static void Do(string script) { foreach (var line in script.Split('\n')) Engine.Execute(line); }

	/// <summary>
	/// Polls at 30 frames a second, checking before each frame and once after the last. A condition
	/// already true returns with no frame run, and 2 s gives at most 60 frames.
	/// </summary>
	static bool Until(Func<bool> done, float seconds)
	{
		for (int f = 0; f < seconds * 30f; f++)
		{
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	/// <summary>
	/// GetField with these flags finds only fields declared on the object's own type. A private
	/// field of a base type gives a null FieldInfo and so a NullReferenceException.
	/// </summary>
	static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);
	}

	// the pie menu: hold F, move the mouse up/right to a slot, release F
	static void Choose(int up, int right)
	{
		// The axes are back at 0 for two frames before F is released, so the release sees no
		// movement. The 12 frames of input carry the cursor to the slot.
		Do($"hold F\naxis Mouse Y {up}\naxis Mouse X {right}\nframes 12\naxis Mouse Y 0\naxis Mouse X 0\nframes 2\nrelease F\nframes 2");
	}

	string State { get { return _js.GetComponent<js5Anim>().GetCurrentStateName(); } }

	// an item of the feeding menu's prefabs (0 food, 1 konpeito, 2 DDNP) dropped just in front of the JS
	GameObject Drop(int no)
	{
		// The index follows the prefab array's order, and an index past its end throws.
		var prefab = Game.Field<GameObject[]>(GameObject.Find("Player").GetComponent<js5Feeding>(), "_Foods")[no];
		// 0.3 m ahead and 0.2 m up, so the item starts above the floor and falls before it lies on
		// the ground.
		return UnityEngine.Object.Instantiate(prefab, _js.transform.position + _js.transform.forward * 0.3f + Vector3.up * 0.2f, Quaternion.identity);
	}

	/// <summary>
	/// One second of walking right takes the player away from the JS.
	/// </summary>
	void ToLDK() { Do("axis Horizontal 1\nwait 1\naxis Horizontal 0"); }

	// the JS in the far corner of the LDK, the player in that of the Japanese room: the fields it may sleep-walk to (within 6 m)
	// are neither the balcony (it wakes there) nor the raised tank, and none of them comes near the player
	void ToFarCorners()
	{
		// Warp, not a transform move, so the NavMeshAgent takes the new place.
		_js.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(new Vector3(6.5f, 0f, -2.5f));
		GameObject.Find("Player").transform.position = new Vector3(-6.5f, 0f, -2.5f);
	}

	[Fact]
	public void J17_MenuPutsFoodInTheHandFDropsItTenComeAtOnceNothingChosenGivesNothing()
	{
		Start();
		Choose(0, 0);						// nothing chosen: the centre
		Assert.Empty(GameObject.FindGameObjectsWithTag("FOOD"));
		Choose(1, 0);						// up: one food in the hand
		var food = GameObject.FindGameObjectsWithTag("FOOD").Single();
		var pos = food.GetComponent<js5ObjectPositioner>();
		Assert.True(pos.PlayerKeeping && food.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(1, _world.GR_GivenFoods);
		Do("press F\nwait 1");
		Assert.False(pos.PlayerKeeping || food.GetComponent<Rigidbody>().isKinematic);
		Assert.True(food.transform.position.y < 0.1f);
		Choose(-1, 1);						// down-right: ten konpeito, dropped by one F
		Do("press F\nwait 1");
		var konpeito = GameObject.FindGameObjectsWithTag("KONPEITO");
		Assert.Equal(10, konpeito.Length);
		Assert.All(konpeito, k => Assert.False(k.GetComponent<js5ObjectPositioner>().PlayerKeeping));
		Assert.Equal(10, _world.GR_GivenKonpeito);
		Assert.Equal(1, _world.GR_GivenFoods);
		Assert.DoesNotContain("EXCEPTION", _out.ToString());
	}

	[Fact]
	public void J18_FoodNearIsReservedEatenBiteByBiteAndItBurpsWhenFull()
	{
		Start();
		// With 0.5 the hunger line is 150, so 145 is just below it, and the check of at least 150
		// below shows it ate back over the line.
		Set(_live, "_PersonalityValue", 0.5f);			// hungry below Lerp(100, 200, personality) = 150
		_live.HitPoints = 145f;
		Choose(1, 0);
		Do("press F");
		var food = GameObject.FindWithTag("FOOD");
		var sem = food.GetComponent<js5ObjectSemaphore>();
		Assert.True(Until(() => sem.CurrentOwner() == _js, 15f));
		// Read only once the JS owns the food, so the gains checked below come from eating.
		float hp = _live.HitPoints, happy = _live.Happy, unko = _live.UnkoTankValue;
		Assert.Equal(js5Think.ThinkMode.eatFood, _think.Mode);
		Assert.True(Until(() => food == null, 6f));
		Assert.Contains("SOUND JS: SE01_eat1", _out.ToString());
		Assert.True(Until(() => _out.ToString().Contains("SOUND JS: SE05_gepu"), 2f));	// the burp, a second after
		Assert.True(_live.HitPoints > hp + 15f && _live.HitPoints >= 150f);
		Assert.True(_live.Happy > happy && _live.UnkoTankValue > unko + 15f);
	}

	[Fact]
	public void J19_FoodHeldInTheHandNearItMakesItBeg()
	{
		Start();
		Choose(1, 0);
		Do("axis Mouse Y -1\nframes 25\naxis Mouse Y 0");		// look down: the hand with the food comes low
		Assert.True(Until(() => _think.Mode == js5Think.ThinkMode.ChaseFood && State == "rig|Kureklee", 20f));
		Assert.True(GameObject.FindWithTag("FOOD").GetComponent<js5ObjectPositioner>().PlayerKeeping);
		Assert.True(Until(() => State == "rig|Moving", 3f));
	}

	[Fact]
	public void J20_TheBratFawnsAndGoesOnTheHungryOneAppealsForFood()
	{
		Start();
		Set(_live, "_BehavType", js5LiveMgr.JSBehavType.糞蟲);
		Assert.True(Until(() => State == "rig|Techu001b", 30f));	// after whatever it was doing
		Assert.Equal(js5Think.ThinkMode.loveApp, _think.Mode);
		Assert.True(Until(() => _think.Mode != js5Think.ThinkMode.loveApp, 4f));

		// Start rebuilds the scene, so the behaviour type set above no longer applies to the
		// hungry case.
		Start();
		// 35 is well under the hunger line, which Lerp with a clamped personality keeps between
		// 100 and 200.
		_live.HitPoints = 35f;
		Assert.True(Until(() => State == "rig|Techu002", 15f));
		Assert.Equal(js5Think.ThinkMode.loveApp, _think.Mode);
		Assert.Contains("SOUND GameWorld: BOTURE", _out.ToString());
	}

	[Fact]
	public void J21_FallsAsleepWhenTiredSleepTalksThePlayerNearWakesItACallOnlyWhileDroppingOff()
	{
		Start();
		var animator = _js.GetComponent<Animator>();
		float speed = animator.speed;
		ToFarCorners();
		_live.Tired = 100f;
		// One second is enough for atSleep, while the sleep stat itself may take up to 12 s more.
		Do("wait 1");
		Assert.Equal(js5Think.ThinkMode.atSleep, _think.Mode);
		// Dropping off slows the animator, and the call in the second scene must bring back the
		// speed read here.
		Assert.True(animator.speed < speed);
		Assert.True(Until(() => _live.LiveStatValue == js5LiveMgr.LiveStat.sleep && State == "rig|NemuruNormal", 12f));
		Assert.True(_live.Tired < 50f);
		Assert.True(Until(() => _out.ToString().Contains("SOUND JS: TES11_テス寝息"), 20f));
		// asleep, the player within 2.5 m wakes it when its sleep turns light
		GameObject.Find("Player").transform.position = _js.transform.position + new Vector3(-2f, 0f, 0f);
		// Only output written after the player moved is searched, so an earlier sound does not
		// count.
		int said = _out.ToString().Length;
		Assert.True(Until(() => _out.ToString().Substring(said).Contains("SOUND JS: C02_茶q"), 40f));
		Assert.Equal(js5LiveMgr.LiveStat.awake, _live.LiveStatValue);

		Start();
		animator = _js.GetComponent<Animator>();
		ToFarCorners();
		_live.Tired = 100f;
		// Two seconds in, it is still dropping off, so the call must wake it.
		Do("wait 2\npress C");					// a call while it drops off
		Assert.True(Until(() => _think.Mode == js5Think.ThinkMode.Callme, 3f));
		Assert.Equal(speed, animator.speed);
		Assert.Equal(js5LiveMgr.LiveStat.awake, _live.LiveStatValue);
		Do("wait 3");
		Assert.NotEqual(js5Think.ThinkMode.atSleep, _think.Mode);
	}

	[Fact]
	public void J22_TakesTheToyThrowsItAndFetchesItBackWhenThePlayerLetsGo()
	{
		Start(4);						// each play is drawn among three; with this seed the first is the throw to the player
		GameObject.Find("Player").transform.position = new Vector3(5f, 0f, -2f);
		var ball = GameObject.FindWithTag("TOY");
		var pos = ball.GetComponent<js5ObjectPositioner>();
		// the toy lands half a metre in front of the JS, which stops whatever it was doing there
		Pause(true);
		ball.transform.position = new Vector3(0.5f, 0.3f, 1f);
		Until(() => pos.ObjectOnGround, 2f);
		var root = _js.GetComponent<js5Root>();
		// Its running coroutine and agent are stopped before the warp, so nothing already under
		// way moves it off the new place.
		root.StopCurrentCo();
		root._AIC.AgentStop();
		root._Agent.Warp(new Vector3(0.5f, 0f, 1.5f));
		Pause(false);
		Assert.True(Until(() => State == "rig|PlayGetAndHold", 4f));
		Assert.Equal(js5Think.ThinkMode.playToy, _think.Mode);
		Do("axis Horizontal -1\nwait 0.7\naxis Horizontal 0");		// back into the room: it throws
		// The throw counts only once the mode is playerCatch and the ball rests more than 2 m
		// away.
		Assert.True(Until(() => Game.Field<object>(_think, "_PlayToyMode").ToString() == "playerCatch"
			&& pos.ObjectOnGround && Vector3.Distance(ball.transform.position, _js.transform.position) > 2f, 40f));
		pos.PlayerKeeping = true;				// the hand catches it and lets go
		Do("wait 1");
		pos.PlayerKeeping = false;
		Assert.True(Until(() => State == "rig|PlayGetAndHold", 10f));
		Assert.True(Until(() => Vector3.Distance(ball.transform.position, _js.transform.position) < 0.3f, 2f));
		Assert.DoesNotContain("EXCEPTION", _out.ToString());

		// the player fetches the ball from the kitchen and drops it in the room: the JS walks up to it and takes it,
		// though it stops with the ball's centre (above the floor) just out of its reach
		Start(1);
		// Into the kitchen, forward 14 frames, and E takes the ball; then back the same way, and E
		// drops it in the room.
		Do("wait 1\naxis Horizontal 1\nwait 1\naxis Horizontal 0\naxis Vertical 1\nframes 14\naxis Vertical 0\nframes 2\npress E\nwait 1");
		Do("axis Vertical -1\nframes 14\naxis Vertical 0\naxis Horizontal -1\nwait 1\naxis Horizontal 0\nframes 2\npress E");
		Assert.True(Until(() => State == "rig|PlayGetAndHold", 60f));
	}

	[Fact]
	public void J23_TheGoodOneGoesToTheToiletTheBratLiftsItsSkirtWhereItStands()
	{
		Start();
		_live.UnkoTankValue = 85f;
		Assert.True(Until(() => State == "rig|UnkoPose", 15f));
		Assert.Equal(js5Think.ThinkMode.doUnko, _think.Mode);
		Vector3 d = _js.transform.position - _world.GetJSToilet();
		// Height dropped, so only the distance along the floor counts.
		d.y = 0f;
		Assert.True(d.magnitude < 0.3f);
		Assert.True(Until(() => GameObject.FindGameObjectsWithTag("UNKO").Length > 0, 5f));
		Assert.True(_live.UnkoTankValue < 30f);
		// the next time it again waits until it squats (the pose's ready event at 1 s, then 1 s) before it lets go
		Assert.True(Until(() => _think.Mode != js5Think.ThinkMode.doUnko, 20f));
		int from = _out.ToString().Length;
		_live.UnkoTankValue = 85f;
		Assert.True(Until(() => State == "rig|UnkoPose", 40f));
		// One second into the pose there is no sound yet; the next three seconds must bring it.
		Engine.Execute("wait 1");
		Assert.DoesNotContain("onara", _out.ToString().Substring(from));
		Assert.True(Until(() => _out.ToString().Substring(from).Contains("onara"), 3f));

		Start();
		Set(_live, "_BehavType", js5LiveMgr.JSBehavType.糞蟲);
		ToLDK();
		// Where it stands when the tank passes 100; the brat must still be within 0.3 m of it.
		Vector3 at = _js.transform.position;
		_live.UnkoTankValue = 105f;
		Assert.True(Until(() => State == "rig|Mekuriage", 3f));
		Assert.True(Until(() => GameObject.FindGameObjectsWithTag("UNKO").Length > 0, 8f));
		Assert.True(Vector3.Distance(at, _js.transform.position) < 0.3f);
	}

	// ---------------- the rules the jobs rest on ----------------

	[Fact]
	public void PastTwoHundredItSoilsItselfWhereverAndAnEatenDDNPGoesOffLater()
	{
		Start();
		Set(_live, "_BehavType", js5LiveMgr.JSBehavType.弱弱);
		// Past 200 even the 弱弱 type lets go without entering doUnko.
		_live.UnkoTankValue = 205f;
		Assert.True(Until(() => GameObject.FindGameObjectsWithTag("UNKO").Length > 0, 2f));
		Assert.NotEqual(js5Think.ThinkMode.doUnko, _think.Mode);
		Assert.True(_live.UnkoTankValue < 10f);

		Start();
		ToLDK();
		Drop(2);
		Assert.True(Until(() => _out.ToString().Contains("SOUND JS: SE01_eat1"), 10f));	// eaten: its fuse burns 3 s
		Assert.DoesNotContain("SE18_ban", _out.ToString());
		Assert.True(Until(() => _out.ToString().Contains("SOUND JS: SE18_ban"), 5f));
		Assert.True(Until(() => _think.Mode == js5Think.ThinkMode.ragdoll, 1f));
	}

	[Fact]
	public void EatFoodGivesAThirdOfTheHealAndHalfTheJoyPerBiteTheDDNPFuseOnce()
	{
		Start();
		Pause(true);
		var food = Drop(0).GetComponent<js5ItemObject>();
		var ddnp = Drop(2).GetComponent<js5ItemObject>();
		// One frame so the dropped items are set up before a field is overwritten and the bites
		// are taken.
		Engine.Frame();
		Set(food, "_HappyPower", 25f);
		float heal = 0f, happy = 0f, timer = 0f, healed = 0f, joy = 0f;
		int bites = 0;
		// EatFood returns false once nothing is left, which ends the loop.
		while (food.EatFood(ref heal, ref happy, ref timer)) { healed += heal; joy += happy; bites++; }
		Assert.Equal(6, bites);						// 70 of heal in bites of 10: the seventh finds it used up
		Assert.Equal(20f, healed, 3);
		// 6 bites of 10 at a third each give 6 × 10 / 3 = 20; joy is halved, (10 + 10 + 5) / 2 =
		// 12.5.
		Assert.Equal(12.5f, joy, 3);				// 25 of joy: bites of 10, 10 and 5
		Assert.Equal(0f, timer);
		// Unity destroys objects at the end of the frame, so the null check holds only after a
		// frame.
		Engine.Frame();
		Assert.True(food == null);					// eaten up: gone
		ddnp.EatFood(ref heal, ref happy, ref timer);
		Assert.Equal(3f, timer);					// the DDNP's fuse comes with the first bite only
		ddnp.EatFood(ref heal, ref happy, ref timer);
		Assert.Equal(0f, timer);
	}

	/// <summary>
	/// RootPause holds the JS's own logic while a test arranges the scene.
	/// </summary>
	void Pause(bool on) { _js.GetComponent<js5Root>().RootPause = on; }

	[Fact]
	public void SemaphoreHasOneOwnerAndALockedItemNone()
	{
		Start();
		var item = Drop(0);
		Engine.Frame();
		var pos = item.GetComponent<js5ObjectPositioner>();
		var other = new GameObject("Other");
		// GetOwner gives 1 for a locked item, 0 when the caller takes it, and -1 when another
		// holds it.
		Assert.Equal(1, pos.GetOwner(_js));				// locked until it lies on the ground
		Assert.True(Until(() => pos.ObjectOnGround, 2f));
		Assert.Equal(0, pos.GetOwner(_js));
		Assert.Equal(-1, pos.GetOwner(other));
		// Not the owner, so the call is ignored and the item stays taken.
		pos.ReleaseOwner(other);					// only the owner lets it go
		Assert.True(pos.CheckOwner());
		pos.ReleaseOwner(_js);
		// Once released, any caller can take it.
		Assert.Equal(0, pos.GetOwner(other));
	}

	[Fact]
	public void FoodTakenByAnotherOwnerIsLeftAlone()
	{
		Start();
		var food = Drop(0);
		var pos = food.GetComponent<js5ObjectPositioner>();
		var other = new GameObject("OtherJS");
		Assert.True(Until(() => pos.ObjectOnGround, 2f));
		// Another owner holds the food before the JS gets to it, so in 6 s the JS must neither
		// take nor eat it.
		pos.GetOwner(other);
		float hp = _live.HitPoints;
		Do("wait 6");
		Assert.True(food != null);
		Assert.Same(other, food.GetComponent<js5ObjectSemaphore>().CurrentOwner());
		Assert.True(_live.HitPoints <= hp);
		Assert.DoesNotContain("EXCEPTION", _out.ToString());
	}

	// the player away, the JS stopped while an item lands in front of it and its tank fills, then let go
	void Prepare(int item, float unko)
	{
		ToLDK();
		// Held before the drop, so the landed item and the tank level meet the JS in the frame it
		// resumes.
		Pause(true);
		var pos = Drop(item).GetComponent<js5ObjectPositioner>();
		Until(() => pos.ObjectOnGround, 2f);
		_live.UnkoTankValue = unko;
		Pause(false);
	}

	[Fact]
	public void MainLoopTheGoodOnePoopsBeforeEatingTheOthersEatFirstAFullOneOnlyTakesKonpeito()
	{
		Start();
		// The good one with 90 in its tank and food in front poops first.
		Prepare(0, 90f);
		Assert.True(Until(() => _think.Mode == js5Think.ThinkMode.doUnko || _think.Mode == js5Think.ThinkMode.eatFood, 3f));
		Assert.Equal(js5Think.ThinkMode.doUnko, _think.Mode);

		Start();
		Set(_live, "_BehavType", js5LiveMgr.JSBehavType.糞蟲);
		// The brat at 105 eats first.
		Prepare(0, 105f);
		Assert.True(Until(() => _think.Mode == js5Think.ThinkMode.doUnko || _think.Mode == js5Think.ThinkMode.eatFood, 3f));
		Assert.Equal(js5Think.ThinkMode.eatFood, _think.Mode);

		Start();
		ToLDK();
		Set(_live, "_PersonalityValue", 0.5f);
		_live.HitPoints = 190f;						// above Lerp(100, 200, personality) = 150: not hungry
		Drop(0);
		Do("wait 2");
		Assert.NotEqual(js5Think.ThinkMode.eatFood, _think.Mode);
		// Konpeito is taken even when not hungry, and _MyTargetType shows what it went for.
		Drop(1);
		Assert.True(Until(() => _think.Mode == js5Think.ThinkMode.eatFood, 4f));
		Assert.Equal(js5Think.MyTargetType.konpeito, Game.Field<js5Think.MyTargetType>(_think, "_MyTargetType"));
	}

	[Fact]
	public void MenuSlotTableGivesItemCountAndCounter()
	{
		Start();
		Pause(true);
		// All slots shown, DDNP ones included.
		GameObject.Find("Player").GetComponent<js5Feeding>().UpdateMenuImage(js5Feeding.MenuType.all);
		// up, right -> tag, how many, GR_GivenFoods/Konpeito/DDNP after
		var table = new (int up, int right, string tag, int n, int foods, int konpeito, int ddnp)[]
		{
			(1, 0, "FOOD", 1, 1, 0, 0), (1, 1, "KONPEITO", 1, 1, 1, 0), (0, 1, "FOOD", 1, 1, 1, 0), (-1, 1, "KONPEITO", 10, 1, 11, 0),
			(-1, 0, "FOOD", 10, 11, 11, 0), (-1, -1, "FOOD", 10, 11, 11, 10), (0, -1, "FOOD", 1, 11, 11, 10), (1, -1, "FOOD", 1, 11, 11, 11),
		};
		// The counters add up from row to row; the ten konpeito of (-1,1) take the count from 1 to
		// 11. DDNP items count under the FOOD tag, and some slots give an item with no counter
		// change.
		foreach (var s in table)
		{
			// Counted before each choice, so items left by earlier rows do not matter.
			int before = GameObject.FindGameObjectsWithTag(s.tag).Length;
			Choose(s.up, s.right);
			Do("press F\nwait 1");
			Assert.Equal(before + s.n, GameObject.FindGameObjectsWithTag(s.tag).Length);
			Assert.Equal((s.foods, s.konpeito, s.ddnp), (_world.GR_GivenFoods, _world.GR_GivenKonpeito, _world.GR_GivenDDNP));
		}
		// the default menu hides the DDNP slots: the cursor stays on the last shown one
		GameObject.Find("Player").GetComponent<js5Feeding>().UpdateMenuImage(js5Feeding.MenuType.foodKonpeito);
		int items = GameObject.FindGameObjectsWithTag("FOOD").Length;
		// No press of F here: the choice alone changes no counter and adds no FOOD.
		Choose(1, -1);
		Assert.Equal((11, 11, 11), (_world.GR_GivenFoods, _world.GR_GivenKonpeito, _world.GR_GivenDDNP));
		Assert.Equal(items, GameObject.FindGameObjectsWithTag("FOOD").Length);
	}
}
