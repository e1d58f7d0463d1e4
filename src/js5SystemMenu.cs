/*
 * Runs the settings menu. Each slider or toggle callback turns a control value into a graphics
 * setting, applies it to Unity's QualitySettings, the world or the HUD, and also stores it in the
 * matching GR_ field on the world. Volume sliders write straight into the world. GetParams does
 * the reverse, reading the current settings back into child controls that it finds by name.
 * Opening the menu calls GetParams first, so the controls show live values. Start must run before
 * that, because the name lookups search the arrays it caches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class js5SystemMenu : MonoBehaviour
{
	public js5World _world;

	[SerializeField]
	private js5HUDPanel _HUDPanel;

	[SerializeField]
	private FirstPersonController _FPSC;

	/// <summary>
	/// Cached once in Start. GetSlider and GetToggle search these arrays by GameObject name.
	/// </summary>
	private Slider[] _Sliders;
	private Toggle[] _Toggles;
	private bool _OpenMenu;	

	public bool IsSystemMenuOpen(){
		return _OpenMenu;
	}

	void Start ()
	{
		_Sliders = GetComponentsInChildren<Slider> ();
		_Toggles = GetComponentsInChildren<Toggle> ();		
	}

	/// <summary>
	/// Linear search that returns the first match, or null if none is found. GetParams uses the
	/// result without a null check, so every name it asks for must exist among the children.
	/// </summary>
	private Slider GetSlider(string name){
		for (int i = 0; i < _Sliders.Length; i++) {
			if( _Sliders[i].name == name){
				return _Sliders[i];
			}
		}
		return null;
	}

	private Toggle GetToggle(string name){
		for (int i = 0; i < _Toggles.Length; i++) {
			if( _Toggles[i].name == name){
				return _Toggles[i];
			}
		}
		return null;
	}

	public void SetAntialias(Slider slider){
		// The cast happens before the multiply, so slider steps map to sample counts 0→0, 1→2 and
		// 2→4. A value of 1.6 truncates to 1 and gives 2.
		Antialias = (int)slider.value * 2;
		_world.GR_AntiAliasLevel = Antialias;
	}

	public int Antialias{
		get {
			return QualitySettings.antiAliasing;
		}
		set {
			QualitySettings.antiAliasing = value;
		}
	}

	public void SetTextureQuality(Slider slider){
		// Inverted mapping: slider 2 (best) sets masterTextureLimit 0 (full resolution), and
		// slider 0 sets 2.
		TextureQuality = 2 - (int)slider.value ;
		_world.GR_TextureLevel = TextureQuality;
	}

	public int TextureQuality{
		get {
			return QualitySettings.masterTextureLimit;
		}
		set {
			QualitySettings.masterTextureLimit = value;
		}
	}

	public void SetShadowQuality(Slider slider){
		// A value outside 0–2 leaves the resolution unchanged, but it is still copied to the
		// world.
		if (slider.value == 0) {
			ShadowRes = ShadowResolution.Low;
		}
		else if (slider.value == 1) {
			ShadowRes = ShadowResolution.Medium;
		}
		else if (slider.value == 2) {
			ShadowRes = ShadowResolution.High;
		}
		_world.GR_ShadowLevel = ShadowRes;
	}

	public ShadowResolution ShadowRes{
		get {
			return QualitySettings.shadowResolution;
		}
		set {
			QualitySettings.shadowResolution = value;
		}
	}


	public void SetObjectMaxCnt(Slider slider){
		if (slider.value == 0) {
			ObjectMaxCnt = js5World.JSFieldObjectMaxCnt.Low;
		}
		else if (slider.value == 1) {
			ObjectMaxCnt = js5World.JSFieldObjectMaxCnt.Mid;
		}
		else if (slider.value == 2) {
			ObjectMaxCnt = js5World.JSFieldObjectMaxCnt.High;
		}
		_world.GR_ViewObjectLevel = ObjectMaxCnt;
	}
	
	public js5World.JSFieldObjectMaxCnt ObjectMaxCnt{
		get {
			return _world.ObjectMaxCnt;
		}
		set {
			_world.ObjectMaxCnt =  value;
		}
	}

	public void SetFPSPrint(Toggle toggle){
		FPSPrint = toggle.isOn;
		_world.GR_PrintFPS = FPSPrint;
	}
	
	public bool FPSPrint{
		get {
			return _HUDPanel.PrintFPS;
		}
		set {
			_HUDPanel.PrintFPS =  value;
		}
	}

	// ---------------------------------
	// サウンド
	// ---------------------------------
	public void SetMasterVolume(Slider slider){
		_world.MasterVolume = slider.value;
	}

	public void SetVoiceVolume(Slider slider){
		_world.VoiceVolume = slider.value;
	}
	
	public void SetSEVolume(Slider slider){
		_world.SEVolume = slider.value;
	}
	
	public void SetEnvVolume(Slider slider){
		_world.EnVolume = slider.value;
	}

	// ---------------------------------
	// Defaultmethod
	// ---------------------------------
	private void GetParams(){
		// Inverse of SetAntialias: 4 samples becomes slider value 2.
		GetSlider ("Antialias").value = QualitySettings.antiAliasing / 2.0f;
		
		GetSlider ("TextureQuality").value = 2 - QualitySettings.masterTextureLimit;
		
		float shadowQuality = 0;
		
		// Any resolution other than Low, Medium or High leaves the slider at 0.
		if(QualitySettings.shadowResolution == ShadowResolution.Low){
			shadowQuality = 0;
		}
		else if(QualitySettings.shadowResolution == ShadowResolution.Medium){
			shadowQuality = 1;
		}
		else if(QualitySettings.shadowResolution == ShadowResolution.High){
			shadowQuality = 2;
		}
		
		GetSlider ("ShadowQuality").value = shadowQuality;
		
		float obj = 0;
		
		if(_world.ObjectMaxCnt == js5World.JSFieldObjectMaxCnt.Low){
			obj = 0;
		}
		else if(_world.ObjectMaxCnt == js5World.JSFieldObjectMaxCnt.Mid){
			obj = 1;
		}
		else if(_world.ObjectMaxCnt == js5World.JSFieldObjectMaxCnt.High){
			obj = 2;
		}
		
		GetSlider ("ObjectCntMax").value = obj;
		
		GetToggle ("FPSToggle").isOn = _HUDPanel.PrintFPS;

		GetSlider ("VolumeMaster").value = _world.MasterVolume;
		GetSlider ("VolumeVoice").value = _world.VoiceVolume;
		GetSlider ("VolumeSE").value = _world.SEVolume;
		GetSlider ("VolumeEnv").value = _world.EnVolume;
	}

	/// <summary>
	/// The world resets and reinitializes first, so GetParams reads the new defaults rather than
	/// the old values.
	/// </summary>
	public void ResetDefault(){
		_world.ResetPerform();
		_world.InitPerform();
		_world.InitVolume();
		GetParams();
	}

	public void OpenMenu(){
		GetParams();
		_FPSC.MenuOn = true;
		_OpenMenu = true;
	}

	/// <summary>
	/// Unlike OpenMenu, this does not touch the controls, so any values already set stay applied.
	/// </summary>
	public void CloseMenu(){
		_FPSC.MenuOn = false;
		_OpenMenu = false;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
