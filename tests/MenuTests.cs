/*
 * Drives the game through its scripted engine and checks the menus and HUD against Unity state and
 * the captured output. Game.Start returns a writer that collects the game's SHOW, HIDE, TEXT,
 * SOUND and ERROR lines. Engine.Execute runs one command such as wait, press, click, slide,
 * toggle, type, axis or frames. Each test asserts on both the live objects and the order or count
 * of those lines. The helper properties look their objects up by name on every use, so they always
 * see the scene as it is at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

// J29 (system menu), J30 (dress-up menu), J31 (name tags), J32 (HUD)
public class MenuTests
{
	/// <summary>
	/// Looked up afresh on each access rather than cached, so it keeps working after a new
	/// Game.Start in the next test.
	/// </summary>
	static js5World World { get { return GameObject.Find("GameWorld").GetComponent<js5World>(); } }
	static js5HUDPanel HUD { get { return GameObject.Find("HUD").GetComponent<js5HUDPanel>(); } }
	static bool MenuOn { get { return GameObject.Find("Player").GetComponent<FirstPersonController>().MenuOn; } }
	static T UI<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Strips a trailing '\r' from each line so exact comparisons hold with either line ending; a
	/// trailing newline leaves one empty last entry.
	/// </summary>
	static List<string> Lines(System.IO.StringWriter output) { return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToList(); }
	/// <summary>
	/// Each script line goes to Engine.Execute in turn, so a multi-line string acts like that many
	/// separate calls in that order.
	/// </summary>
	static void Run(string script) { foreach (var line in script.Split('\n')) Engine.Execute(line); }

	[Fact]
	public void J29_SystemMenuOpensFromTheEndDialogSetsQualityVolumesFpsResetsDefaultAndClosesHidden()
	{
		var output = Game.Start();
		// opened from the end dialog; Escape is ignored while it is open
		Run("wait 3.5\npress Escape\nclick OptionButton\npress Escape\nslide Antialias 2\nslide TextureQuality 0\nslide ShadowQuality 2\nslide ObjectCntMax 0\nslide VolumeSE 0.5\ntoggle FPSToggle\nwait 1.5");
		Assert.True(MenuOn);
		Assert.Equal(1, Lines(output).Count(l => l == "SHOW EndDialog"));
		// Slider steps map by formula: Antialias step 2 gives 2×2 = 4, and TextureQuality step 0
		// gives a limit of 2 − 0 = 2.
		Assert.Equal(4, QualitySettings.antiAliasing);
		Assert.Equal(2, QualitySettings.masterTextureLimit);
		Assert.Equal(ShadowResolution.High, QualitySettings.shadowResolution);
		Assert.Equal(js5World.JSFieldObjectMaxCnt.Low, World.ObjectMaxCnt);
		// the counter counts from the moment it is switched on
		Assert.Equal("TEXT FPSText: 030 fps", Lines(output).First(l => l.StartsWith("TEXT FPSText")));
		// the SE volume reaches the HUD's sound (its info chime asks for 0.5)
		World.PrintInfo("알림", null);
		Run("wait 1.5");
		// 0.25 is the chime's requested 0.5 scaled by the SE slider's 0.5.
		Assert.Contains("SOUND HUD: SE02_eat_konpeito (vol 0.25)", Lines(output));

		// SysDefault resets both the settings and the controls that show them; the Antialias
		// slider back at step 1 matches antiAliasing 2 under the step×2 mapping.
		Run("click SysDefault");
		Assert.Equal(2, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.masterTextureLimit);
		Assert.Equal(ShadowResolution.Medium, QualitySettings.shadowResolution);
		Assert.Equal(js5World.JSFieldObjectMaxCnt.Mid, World.ObjectMaxCnt);
		Assert.Equal(1f, World.SEVolume);
		Assert.Equal(1f, UI<Slider>("Antialias").value);
		Assert.Equal(1f, UI<Slider>("VolumeSE").value);
		Assert.False(UI<Toggle>("FPSToggle").isOn);
		Assert.Contains("HIDE FPSText", Lines(output));
		// closed, it is hidden and its controls cannot be used
		Run("click SysClose\nslide VolumeSE 0.5");
		Assert.False(MenuOn);
		// The filter keeps panel and error lines in order: one show, one hide, then the slide
		// fails because the closed panel's slider can no longer be found by name.
		Assert.Equal(new[] { "SHOW SysPanel", "HIDE SysPanel", "ERROR no object: VolumeSE" }, Lines(output).Where(l => l.Contains("SysPanel") || l.StartsWith("ERROR")));
		Assert.Equal(1f, World.SEVolume);
		Run("press Escape");
		// With the menu closed, Escape again reaches the end dialog, which raises its count from 1
		// to 2.
		Assert.Equal(2, Lines(output).Count(l => l == "SHOW EndDialog"));
		Assert.DoesNotContain("EXCEPTION", output.ToString());
	}

	[Fact]
	public void J30_DressUpMenuDressesAndNamesTheJSInView()
	{
		var output = Game.Start();
		var live = Game.JS<js5LiveMgr>();
		var center = GameObject.Find("JSCameraCenter").transform;
		// the JS a metre and a half in front of the player; no JS in view (the player turned away): the menu does not open
		Run("wait 4");
		live.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(new Vector3(0f, 0f, -0.5f));
		// A 90-degree mouse turn for one frame, then the axis is zeroed and two frames pass so the
		// view has settled before Escape.
		Run("axis Mouse X 90\nframes 1\naxis Mouse X 0\nframes 2\npress Escape\nclick DressButton\ntoggle ToggleZukin1");
		Assert.False(MenuOn);
		// JSCameraCenter stays parked at (100, 0, 100) whenever no JS is being dressed.
		Assert.Equal(new Vector3(100f, 0f, 100f), center.position);
		Assert.Contains("ERROR no object: ToggleZukin1", Lines(output));
		Assert.DoesNotContain("SHOW JISMenu", Lines(output));

		// turning back brings the JS into view; it wears a soiled brief
		live.AddPanconLevel(10f);
		Run("axis Mouse X 90\nframes 1\naxis Mouse X 0\nframes 2\npress Escape\nclick DressButton");
		Assert.True(MenuOn);
		// While dressing, the camera centre sits 0.3 m above the JS's position, within 5 cm.
		Assert.True(Vector3.Distance(live.transform.position + Vector3.up * 0.3f, center.position) < 0.05f);
		// On opening, the toggles are set from the JS's current outfit, so the soiled brief shows
		// as TogglePants2.
		Assert.True(UI<Toggle>("ToggleZukin3").isOn);
		Assert.True(UI<Toggle>("TogglePants2").isOn);
		Assert.True(live.Pancon);

		// The two frames after typing let the name tag pick up the new name.
		Run("toggle ToggleZukin1\ntoggle ToggleFuku0\ntoggle TogglePants1\ntoggle ToggleBag2\ntoggle ToggleHair_F0\ntype JSNameInput 모모\nframes 2");
		Assert.Equal(1, live.ZukinSet);
		Assert.Equal(0, live.Fuku);
		// Choosing TogglePants1 clears Pancon.
		Assert.False(live.Pancon);
		Assert.Equal(2, live.Bag);
		Assert.Equal(0, live.HairFront);
		Assert.Equal("모모", live.MyName);
		Assert.Contains("TEXT NameTag: 모모", Lines(output));
		// the meshes and materials follow
		Assert.False(live.transform.Find("JS_Model/fuku.002").gameObject.activeSelf);
		Assert.True(live.transform.Find("JS_Model/bag").gameObject.activeSelf);
		Assert.Equal("bag_1", live.transform.Find("JS_Model/bag").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);

		Run("click JISClose");
		Assert.False(MenuOn);
		Assert.Equal("HIDE JISMenu", Lines(output).Last(l => l.Contains("JISMenu")));
		Assert.Equal(new Vector3(100f, 0f, 100f), center.position);
		// Unity's bool conversion is false for a missing object, so this checks that JSCamera is
		// gone after closing.
		Assert.False(GameObject.Find("JSCamera"));
		Assert.DoesNotContain("EXCEPTION", output.ToString());
	}

	[Fact]
	public void J31_F1HidesAndShowsTheNameTagColouredByPersonality()
	{
		Game.Start();
		Engine.Execute("wait 0.5");
		var live = Game.JS<js5LiveMgr>();
		var tag = GameObject.Find("NameTag");
		var renderer = tag.GetComponent<MeshRenderer>();
		var text = tag.GetComponent<TextMesh>();
		Assert.True(renderer.enabled);
		// With the starting personality the tag is green.
		Assert.Equal(Color.green, text.color);
		Engine.Execute("press F1");
		Assert.False(renderer.enabled);
		Engine.Execute("press F1");
		Assert.True(renderer.enabled);
		// The tag follows the head at 0.35 above it, compared to 3 decimals.
		Assert.Equal(GameObject.Find("head").transform.position.y + 0.35f, tag.transform.position.y, 3);

		live.JSBEhav = js5LiveMgr.JSBehavType.糞蟲;
		// The colour is applied on the next frame, not when the setter runs.
		Engine.Frame();
		Assert.Equal(Color.magenta, text.color);
		live.JSBEhav = js5LiveMgr.JSBehavType.普通;
		Engine.Frame();
		Assert.Equal(Color.cyan, text.color);
		// a JS without a name shows no tag
		live.MyName = "";
		Engine.Frame();
		Assert.False(renderer.enabled);
	}

	[Fact]
	public void J32_HudShowsFreeKeyHintsAndInfoMessagesInTurn()
	{
		var output = Game.Start();
		// walking into the box's area shows its free key, walking out clears it
		Run("wait 3.5\naxis Horizontal -1\nwait 1\naxis Horizontal 0\naxis Vertical 1\nwait 0.4\naxis Vertical 0\nframes 2");
		Assert.Equal("[1] 상자 열기\n", UI<Text>("SpecialMenuText").text);
		// The output writes the hint's newline as a literal backslash-n; a count of 1 shows the
		// text is written once, not every frame.
		Assert.Equal(1, Lines(output).Count(l => l == "TEXT SpecialMenuText: [1] 상자 열기\\n"));
		Run("axis Vertical -1\nwait 0.4\naxis Vertical 0\nframes 2");
		Assert.Equal("", UI<Text>("SpecialMenuText").text);

		World.PrintInfo("첫째", null);
		World.PrintInfo("둘째", null);
		Run("wait 5");
		var lines = Lines(output);
		int first = lines.IndexOf("TEXT InfoText: 첫째"), second = lines.IndexOf("TEXT InfoText: 둘째");
		Assert.True(first >= 0 && first < second);
		// Each message plays its own chime, so two queued messages give two sounds.
		Assert.Equal(2, lines.Count(l => l.StartsWith("SOUND HUD: SE02_eat_konpeito")));
		Assert.DoesNotContain("EXCEPTION", output.ToString());
	}

	[Fact]
	public void NameDialogCommitsTheTypedNameOnReturnAndTakesOnlyReturnAndEscape()
	{
		var output = Game.Start();
		var live = Game.JS<js5LiveMgr>();
		Run("wait 3.2");
		// The dialog opens with the JS's current name already in the field.
		HUD.PrintNameDialog(true, Game.JS<js5Root>());
		Assert.True(MenuOn);
		Assert.Equal("미도리", UI<InputField>("NameField").text);
		Run("type NameField 모모\npress Escape");
		// Escape while the dialog is open only closes it (and commits what was typed)
		Assert.Contains("HIDE NameDialog", Lines(output));
		Assert.DoesNotContain("SHOW EndDialog", Lines(output));
		Assert.Equal("모모", live.MyName);
		Assert.False(MenuOn);

		HUD.PrintNameDialog(true, Game.JS<js5Root>());
		Run("type NameField 나나\npress K\npress Return");
		Assert.Equal("나나", live.MyName);
		Assert.Equal(0, World.GR_KickCnt);
		Assert.False(GameObject.Find("NameDialog"));
	}

	[Fact]
	public void SystemMenuMapsSliderStepsToSettingsAndVolumesToEverySound()
	{
		Game.Start();
		Run("wait 3.5\npress Escape\nclick OptionButton");
		var sys = GameObject.Find("SysPanel").GetComponent<js5SystemMenu>();
		// Indexed by slider step, so steps 0, 1 and 2 give Low, Mid and High.
		var objCnt = new[] { js5World.JSFieldObjectMaxCnt.Low, js5World.JSFieldObjectMaxCnt.Mid, js5World.JSFieldObjectMaxCnt.High };
		for (int v = 0; v <= 2; v++)
		{
			Run("slide Antialias " + v + "\nslide TextureQuality " + v + "\nslide ShadowQuality " + v + "\nslide ObjectCntMax " + v);
			// Steps 0, 1 and 2 give antialiasing 0, 2 and 4, texture limits 2, 1 and 0, and shadow
			// resolutions Low, Medium and High; the world's GR_ fields record the same values.
			Assert.Equal(v * 2, QualitySettings.antiAliasing);
			Assert.Equal(2 - v, QualitySettings.masterTextureLimit);
			Assert.Equal((ShadowResolution)v, QualitySettings.shadowResolution);
			Assert.Equal(objCnt[v], World.ObjectMaxCnt);
			Assert.Equal(v * 2, World.GR_AntiAliasLevel);
			Assert.Equal(2 - v, World.GR_TextureLevel);
			Assert.Equal(objCnt[v], World.GR_ViewObjectLevel);
		}
		// opening shows the current settings
		QualitySettings.antiAliasing = 0;
		QualitySettings.masterTextureLimit = 1;
		QualitySettings.shadowResolution = ShadowResolution.Low;
		// OpenMenu reads QualitySettings back into the sliders: antialiasing 0 gives step 0, limit
		// 1 gives step 1, and Low gives step 0.
		sys.OpenMenu();
		Assert.True(sys.IsSystemMenuOpen());
		Assert.Equal(0f, UI<Slider>("Antialias").value);
		Assert.Equal(1f, UI<Slider>("TextureQuality").value);
		Assert.Equal(0f, UI<Slider>("ShadowQuality").value);

		// master times the kind's volume, on every registered sound
		Run("slide VolumeMaster 0.5\nslide VolumeVoice 0.5\nslide VolumeSE 0.8\nslide VolumeEnv 0.4\nframes 1");
		var js = Game.JS<js5Sound>();
		// Master 0.5 times voice 0.5 gives 0.25, times SE 0.8 gives 0.4, and times environment 0.4
		// gives 0.2.
		Assert.Equal(0.25f, js.VoiceVolume, 4);
		Assert.Equal(0.4f, js.EffectVolume, 4);
		Assert.Equal(0.2f, js.EnvVolume, 4);
		Assert.Equal(0.4f, GameObject.Find("HUD").GetComponent<js5Sound>().EffectVolume, 4);
		Assert.Equal(0.5f, GameObject.Find("GameWorld").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void KeyHintsListTheFreeKeysPopupsInOrder()
	{
		Game.Start();
		Engine.Frame();
		var input = GameObject.Find("GameWorld").GetComponent<js5PlayerInput>();
		// A do-nothing action; only the labels passed with it matter here.
		UnityEngine.Events.UnityAction<js5PlayerInput.KeyType, KeyCode, js5PlayerInput> act = (t, k, i) => { };
		input.AddKeyDownMap(KeyCode.Alpha8, act, "[8] 하나");
		input.AddKeyDownMap(KeyCode.Alpha9, act, "[9] 둘");
		// A key added without a label adds no hint line.
		input.AddKeyDownMap(KeyCode.B, act);
		// The hint text is rebuilt on the next frame, not inside AddKeyDownMap.
		Engine.Frame();
		Assert.Equal("[8] 하나\n[9] 둘\n", UI<Text>("SpecialMenuText").text);
		// the same action added again keeps its line; deleting the key removes it; a new line needs delete then add
		input.AddKeyDownMap(KeyCode.Alpha8, act, "[8] 셋");
		input.DelKeyDownMap(KeyCode.Alpha9, act);
		Engine.Frame();
		Assert.Equal("[8] 하나\n", UI<Text>("SpecialMenuText").text);
		input.DelKeyDownMap(KeyCode.Alpha8, act);
		input.AddKeyDownMap(KeyCode.Alpha8, act, "[8] 셋");
		Engine.Frame();
		Assert.Equal("[8] 셋\n", UI<Text>("SpecialMenuText").text);
	}

	[Fact]
	public void InfoPanelShowsQueuedMessagesInOrderEachFullyInBeforeItsCallback()
	{
		var output = Game.Start();
		Engine.Frame();
		var info = (RectTransform)GameObject.Find("Info").transform;
		var seen = new List<string>();
		World.PrintInfo("A", () => seen.Add("A@" + info.anchoredPosition.y));
		World.PrintInfo("", () => seen.Add("empty"));
		World.PrintInfo("B", () => seen.Add("B@" + info.anchoredPosition.y));
		World.PrintInfo("C", null);
		// The panel waits at y 300 until a message slides it in.
		Assert.Equal(300f, info.anchoredPosition.y);
		// After 1.3 s "A" is on screen but its callback has not run yet; callbacks fire only once
		// the panel is fully in at y 200.
		Run("wait 1.3");
		Assert.Equal("A", UI<Text>("InfoText").text);
		Assert.Empty(seen);
		Run("wait 9");
		// The empty message produced no text and its callback never ran, so only A and B appear.
		Assert.Equal(new[] { "A@200", "B@200" }, seen);
		var shown = Lines(output).Where(l => l.StartsWith("TEXT InfoText")).ToList();
		Assert.Equal(new[] { "TEXT InfoText: A", "TEXT InfoText: B", "TEXT InfoText: C" }, shown);
		// Once the queue is empty the panel slides back to 300.
		Assert.Equal(300f, info.anchoredPosition.y);
	}

	[Fact]
	public void LiftMenuListsHairAndNameCommandsByStateAndSlidesInAndOut()
	{
		Game.Start();
		Engine.Frame();
		var menu = (RectTransform)GameObject.Find("LiftMenu").transform;
		// The starting x is kept so the slide-out can be checked against it.
		float closed = menu.anchoredPosition.x;
		HUD.PrintLiftText(true, true, false, false);
		string text = UI<Text>("LiftText").text;
		Assert.Contains("[Z]", text);
		Assert.DoesNotContain("[X]", text);
		Assert.Contains("[J]", text);
		Assert.Contains("[N]이름 짓기", text);
		Run("wait 0.5");
		// Within 0.5 s the menu slides in to x 300.
		Assert.Equal(300f, menu.anchoredPosition.x, 3);
		// With all four flags set, [X] appears in place of [J] and the naming line switches from
		// naming to renaming.
		HUD.PrintLiftText(true, true, true, true);
		text = UI<Text>("LiftText").text;
		Assert.Contains("[X]", text);
		Assert.DoesNotContain("[J]", text);
		Assert.Contains("[N]이름 변경", text);
		// All flags false clears the text and slides the menu back to its starting x.
		HUD.PrintLiftText(false, false, false, false);
		Run("wait 0.5");
		Assert.Equal("", UI<Text>("LiftText").text);
		Assert.Equal(closed, menu.anchoredPosition.x, 3);
	}
}
