/*
 * Drives the customization menu for the character js5World reports as current: OpenMenu copies
 * that character's outfit indices and name into toggles and an input field, then moves a separate
 * camera to view it and flags the first-person controller as in a menu. Each toggle handler reads
 * the digit at the end of the changed toggle's name and writes it to the matching *Set field on
 * the character's _Live data. CloseMenu clears the selection and parks the camera.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.UI;

public class js5JISMenu : MonoBehaviour {
	public js5World _world;
	[SerializeField]
	GameObject _JSCameraCenter;
	Camera _JSCamera;
	[SerializeField]
	FirstPersonController _FPSC;
	[SerializeField]
	GameObject _SelectedJS;
	[SerializeField]
	js5Root _SelectedJSRoot;
	Toggle[] _Toggles;
	[SerializeField]
	InputField _NameInput;
	// Use this for initialization
	void Start () {
		_JSCamera = _JSCameraCenter.GetComponentInChildren<Camera>();
		_Toggles = GetComponentsInChildren<Toggle>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Linear search by GameObject name; returns null when no toggle matches, so OpenMenu needs
	/// toggles named with each prefix plus every possible index.
	/// </summary>
	Toggle GetToggle(string Name){
		for (int i = 0; i < _Toggles.Length; i++){
			if (_Toggles[i].name == Name){
				return _Toggles[i];
			}
		}
		return null;
	}
	void OpenCamera(){
		_FPSC.MenuOn = true;
		// The camera center sits 0.3 units above the character and its forward is turned opposite
		// to the character's facing.
		_JSCameraCenter.transform.position = _SelectedJS.transform.position + Vector3.up*0.3f;
		_JSCameraCenter.transform.forward = - _SelectedJS.transform.forward;
		_JSCamera.gameObject.SetActive(true);
	}
	void CloseCamera(){
		_JSCamera.gameObject.SetActive(false);
		// Moves the camera center out to a fixed parking point while the menu is closed.
		_JSCameraCenter.transform.position = new Vector3(100f,0f,100f);
		_FPSC.MenuOn = false;
	}

	public void OpenMenu(){
		// Nothing opens unless the world has both a current character object and its js5Root.
		if (_world.GetCurrentJSGo() == null || _world.GetCurrentJSRoot() == null){
			return;
		}
		_SelectedJS = _world.GetCurrentJSGo();
		_SelectedJSRoot = _world.GetCurrentJSRoot();

		//Setting
		GetToggle("ToggleZukin"+_SelectedJSRoot._Live.Zukin.ToString()).isOn = true;
		GetToggle("ToggleFuku"+_SelectedJSRoot._Live.Fuku.ToString()).isOn = true;
		GetToggle("ToggleKutu"+_SelectedJSRoot._Live.Kutsu.ToString()).isOn = true;
		// Pants toggles take indices 0..2: with Pancon set the index is Pants doubled, so Pants 1
		// selects TogglePants2; without it Pants picks the toggle directly. PantsChange maps these
		// back.
		GetToggle("TogglePants"+(_SelectedJSRoot._Live.Pancon ? _SelectedJSRoot._Live.Pants*2 : _SelectedJSRoot._Live.Pants).ToString()).isOn = true;
		GetToggle("ToggleBag"+_SelectedJSRoot._Live.Bag.ToString()).isOn = true;
		GetToggle("ToggleRibbon"+_SelectedJSRoot._Live.Ribbon.ToString()).isOn = true;
		GetToggle("ToggleHair_F"+_SelectedJSRoot._Live.HairFront.ToString()).isOn = true;
		GetToggle("ToggleHair_B"+_SelectedJSRoot._Live.HairBack.ToString()).isOn = true;

		_NameInput.text = _SelectedJSRoot._Live.MyName;
		// Focuses the name field; SetName copies its text back.
		_NameInput.ActivateInputField();
		//Setting
		OpenCamera();
	}
	public void CloseMenu(){
		_SelectedJS = null;
		_SelectedJSRoot = null;
		CloseCamera();
	}

	public void SetName(){
		_SelectedJSRoot._Live.MyName = _NameInput.text;
	}
	public void ZukinChange(Toggle tog){
		// A toggle turning off is ignored; only the one turned on writes its index.
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.ZukinSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.ZukinSet = 1;
			}
			if (tog.name.EndsWith("2")){
				_SelectedJSRoot._Live.ZukinSet = 2;
			}
			if (tog.name.EndsWith("3")){
				_SelectedJSRoot._Live.ZukinSet = 3;
			}
		}
	}
	public void FukuChange(Toggle tog){
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.FukuSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.FukuSet = 1;
			}
			if (tog.name.EndsWith("2")){
				_SelectedJSRoot._Live.FukuSet = 2;
			}
			if (tog.name.EndsWith("3")){
				_SelectedJSRoot._Live.FukuSet = 3;
			}
		}
	}
	public void KutuChange(Toggle tog){
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.KutsuSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.KutsuSet = 1;
			}
			if (tog.name.EndsWith("2")){
				_SelectedJSRoot._Live.KutsuSet = 2;
			}
			if (tog.name.EndsWith("3")){
				_SelectedJSRoot._Live.KutsuSet = 3;
			}
		}
	}
	public void PantsChange(Toggle tog){
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.PantsSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.PantsSet = 1;
				_SelectedJSRoot._Live.Pancon = false;
			}
			// Index 2 is stored as pants set 1 with Pancon on, the inverse of OpenMenu's doubling;
			// index 0 leaves Pancon as it was.
			if (tog.name.EndsWith("2")){
				_SelectedJSRoot._Live.PantsSet = 1;
				_SelectedJSRoot._Live.Pancon = true;
			}
		}
	}
	public void BagChange(Toggle tog){
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.BagSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.BagSet = 1;
			}
			if (tog.name.EndsWith("2")){
				_SelectedJSRoot._Live.BagSet = 2;
			}
		}
	}
	public void RibbonChange(Toggle tog){
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.RibbonSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.RibbonSet = 1;
			}
			if (tog.name.EndsWith("2")){
				_SelectedJSRoot._Live.RibbonSet = 2;
			}
		}
	}
	public void Hair_FChange(Toggle tog){
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.HairFrontSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.HairFrontSet = 1;
			}
		}
	}
	public void Hair_BChange(Toggle tog){
		if (tog.isOn){
			if (tog.name.EndsWith("0")){
				_SelectedJSRoot._Live.HairBackSet = 0;
			}
			if (tog.name.EndsWith("1")){
				_SelectedJSRoot._Live.HairBackSet = 1;
			}
		}
	}
}
