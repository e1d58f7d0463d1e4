using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

// The HUD, the title, the system menu and the dress-up menu, with their controls' event calls
public static partial class Scene
{
	static readonly string[] SysSliders = { "Antialias", "TextureQuality", "ShadowQuality", "ObjectCntMax", "VolumeMaster", "VolumeVoice", "VolumeSE", "VolumeEnv" };
	// dress-up toggle groups (one on at a time): name, count
	static readonly (string name, int n)[] Dress =
	{
		("ToggleZukin", 4), ("ToggleFuku", 4), ("ToggleKutu", 4), ("TogglePants", 3), ("ToggleBag", 3), ("ToggleRibbon", 3), ("ToggleHair_F", 2), ("ToggleHair_B", 2),
	};

	static T UI<T>(string name, GameObject parent, float x = 0f, float y = 0f) where T : Component
	{
		return Add<T>(Obj(name, parent, V(x, y, 0f), true));
	}

	static void BuildUI()
	{
		var fpsc = _Player.GetComponent<FirstPersonController>();
		var world = _World.GetComponent<js5World>();
		_HUD = Obj("HUD", _World, default(Vector3), true);
		var hud = Add<js5HUDPanel>(_HUD);

		// the pie menu: a ring of 9 icons (M0 centre, M1.. clockwise from up) and the selection frame
		var pie = UI<Image>("Pie", _HUD);
		UI<Image>("Selected", pie.gameObject);
		int[,] ring = { { 0, 0 }, { 1, 0 }, { 1, 1 }, { 0, 1 }, { -1, 1 }, { -1, 0 }, { -1, -1 }, { 0, -1 }, { 1, -1 } };
		for (int i = 0; i < 9; i++) UI<Image>("M" + i, pie.gameObject, ring[i, 1] * 60f, ring[i, 0] * 60f);

		var end = Obj("EndDialog", _HUD, default(Vector3), true);
		var info = Obj("Info", _HUD, V(0f, 200f, 0f), true);
		var lift = Obj("LiftMenu", _HUD, V(300f, 0f, 0f), true);
		var nameDialog = Obj("NameDialog", _HUD, default(Vector3), true);
		var nameField = UI<InputField>("NameField", nameDialog);
		nameField.textComponent = UI<Text>("NameText", nameField.gameObject);
		hud.Set("_FPSC", fpsc).Set("_world", world).Set("_FPSText", UI<Text>("FPSText", _HUD)).Set("_SpecialMenuText", UI<Text>("SpecialMenuText", _HUD))
			.Set("_Pie", pie.rectTransform).Set("_EndDialog", end.transform).Set("_Sound", Sounds(Add<js5Sound>(_HUD), false))
			.Set("_Info", info.transform).Set("_InfoText", UI<Text>("InfoText", info)).Set("_Lockon", UI<Text>("Lockon", _HUD))
			.Set("_LiftText", UI<Text>("LiftText", lift)).Set("_NameDialog", nameDialog.transform).Set("_NameField", nameField)
			.Set("_SavingDialog", Obj("SavingDialog", _HUD, default(Vector3), true).transform).Set("_LiftMenu", lift.transform)
			.Set("_MenuSprite", new Sprite[0]).Set("_SelectedIcon", new[] { UI<Image>("SelectedIcon", _HUD) });
		_Mover.GetComponent<js5HangTargetMover>().Set("_HUDPanel", hud);
		_Player.GetComponent<js5Feeding>().Set("_HUDPanel", hud);
		UI<Button>("NameOK", nameDialog).onClick.AddListener(() => hud.PrintNameDialog(false));

		// the power gauge of the player's throw
		var gage = Obj("PowerGage", _HUD, V(0f, -200f, 0f), true);
		_Player.GetComponent<GageScript>().Set("_GageObject", gage).Set("_Bar", UI<Image>("Bar", gage));
		Off(gage);

		Add<TitleController>(Obj("TitlePanel", _HUD, default(Vector3), true));

		// the system menu: its sliders (whole steps for the graphics ones) and the FPS toggle
		var sysPanel = Obj("SysPanel", _HUD, default(Vector3), true);
		var sys = Add<js5SystemMenu>(sysPanel).Set("_world", world).Set("_HUDPanel", hud).Set("_FPSC", fpsc);
		float[] start = { 1f, 2f, 1f, 1f, 1f, 1f, 1f, 1f };
		Action<Slider>[] handlers = { sys.SetAntialias, sys.SetTextureQuality, sys.SetShadowQuality, sys.SetObjectMaxCnt,
			sys.SetMasterVolume, sys.SetVoiceVolume, sys.SetSEVolume, sys.SetEnvVolume };
		for (int i = 0; i < SysSliders.Length; i++)
		{
			var slider = UI<Slider>(SysSliders[i], sysPanel, 0f, -30f * i);
			var handler = handlers[i];
			slider.wholeNumbers = i < 4;
			slider.maxValue = i < 4 ? 2f : 1f;
			slider.value = start[i];
			slider.onValueChanged.AddListener(v => handler(slider));
		}
		var fps = UI<Toggle>("FPSToggle", sysPanel);
		fps.isOn = false;
		fps.onValueChanged.AddListener(on => sys.SetFPSPrint(fps));
		UI<Button>("SysDefault", sysPanel).onClick.AddListener(sys.ResetDefault);
		UI<Button>("SysClose", sysPanel).onClick.AddListener(() => { sys.CloseMenu(); sysPanel.SetActive(false); });

		// the dress-up menu: toggle groups (one on at a time), the name, its preview camera
		var jisPanel = Obj("JISMenu", _HUD, default(Vector3), true);
		var center = Obj("JSCameraCenter", null, V(100f, 0f, 100f));
		Add<Camera>(Obj("JSCamera", center, V(0f, 0f, -0.6f)));
		var nameInput = UI<InputField>("JSNameInput", jisPanel);
		nameInput.textComponent = UI<Text>("JSNameText", nameInput.gameObject);
		var jis = Add<js5JISMenu>(jisPanel).Set("_world", world).Set("_JSCameraCenter", center).Set("_FPSC", fpsc).Set("_NameInput", nameInput);
		nameInput.onEndEdit.AddListener(s => jis.SetName());
		Action<Toggle>[] dress = { jis.ZukinChange, jis.FukuChange, jis.KutuChange, jis.PantsChange, jis.BagChange, jis.RibbonChange, jis.Hair_FChange, jis.Hair_BChange };
		for (int d = 0; d < Dress.Length; d++)
		{
			var group = new Toggle[Dress[d].n];
			var handler = dress[d];
			for (int i = 0; i < group.Length; i++)
			{
				var t = group[i] = UI<Toggle>(Dress[d].name + i, jisPanel);
				t.isOn = false;
				t.onValueChanged.AddListener(on =>
				{
					if (on) foreach (var o in group) if (o != t) o.isOn = false;
					handler(t);
				});
			}
		}
		UI<Button>("JISClose", jisPanel).onClick.AddListener(() => { jis.CloseMenu(); jisPanel.SetActive(false); });

		// the end dialog: back to the game, the system menu, the dress-up menu of the JS in view (shown if it opened)
		UI<Button>("EndNo", end).onClick.AddListener(() => hud.PrintEndDialog = false);
		UI<Button>("OptionButton", end).onClick.AddListener(() => { hud.PrintEndDialog = false; sysPanel.SetActive(true); sys.OpenMenu(); });
		UI<Button>("DressButton", end).onClick.AddListener(() => { hud.PrintEndDialog = false; jis.OpenMenu(); jisPanel.SetActive(fpsc.MenuOn); });
		foreach (var hidden in new[] { "EndDialog", "NameDialog", "SavingDialog", "FPSText", "Lockon" }) Off(GameObject.Find(hidden));
		// the menus are hidden once the first frame's Start calls have fetched their controls and found SysPanel
		world.StartCoroutine(HideMenus(sysPanel, jisPanel));
	}

	static IEnumerator HideMenus(params GameObject[] panels)
	{
		yield return null;
		foreach (var p in panels) Off(p);
	}
}
