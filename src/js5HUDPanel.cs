/*
 * Runs the in-game HUD: an FPS readout, a key-hint list, a sliding lift menu, a blinking lock-on
 * marker, a queued info banner, a name-entry dialog, an end dialog and a nine-slot pie menu. Start
 * looks up the shared input, title and system-menu objects by scene name, maps the pie icons to
 * grid cells and puts every panel in its hidden state. Callers switch panels through the Print*
 * methods and properties. Coroutines run the slide and fade animations. Update refreshes the FPS
 * and key-hint text each frame. Return and Escape go through InputEnter and InputEscape, which
 * close the name dialog or toggle the end dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.Characters.FirstPerson;

public class js5HUDPanel : MonoBehaviour {

	#region Inspoctor.
	[SerializeField]
	private	FirstPersonController	_FPSC;

	[SerializeField]
	private	js5World				_world;

	[SerializeField]
	private Text					_FPSText;

	[SerializeField]
	private Text					_SpecialMenuText;

	[SerializeField]
	private RectTransform			_Pie;

	[SerializeField]
	private RectTransform			_EndDialog;

	[SerializeField]
	private bool					_PrintFps = false;

	[SerializeField]
	private bool					_PrintPie = false;

	[SerializeField]
	private bool					_PrintEndDialog = false;

	[SerializeField]
	private js5Sound				_Sound;

	[SerializeField]
	private	RectTransform			_Info;

	[SerializeField]
	private Text					_InfoText;

	[SerializeField]
	private Text					_Lockon;

	[SerializeField]
	private Text					_LiftText;

	[SerializeField]
	private RectTransform			_NameDialog;

	[SerializeField]
	private InputField				_NameField;

	[SerializeField]
	private RectTransform			_SavingDialog;

	[SerializeField]
	private RectTransform			_LiftMenu;

    // PIE用
    [SerializeField]
    private Sprite[] _MenuSprite;

    [SerializeField]
    private Image[] _SelectedIcon;
	#endregion

	private js5PlayerInput	_Input;

	private	TitleController	_TitleController;

	private	js5SystemMenu	_SystemMenu;

	private	js5Root			_jsRoot;

	public bool _OpenNameDialog = false;

	private bool _OpenLiftMenu = false;

	IEnumerator _OpenLiftMenuCoroutine = null;

	IEnumerator	_CloseLiftMenuCoroutine = null;

	IEnumerator	_LockonCoroutine = null;

	private	Vector2	_LiftMenuClosePos;

	private	Vector2	_LiftMenuOpenPos;

	private bool _RunOpenLiftMenu = false;

	private bool _RunCloseLiftMenu = false;

	// INFOPANEL用.
	Vector2	_HidePos;

	Vector2	_ViewPos;

	Queue<string>			_TextData = new Queue<string>();

	Queue<UnityAction>		_Callback = new Queue<UnityAction>();

	float					_InfoPosValue = 0f;

	// スペシャルメニュー用.
	Dictionary<KeyCode, string> _SpecialMenu = new Dictionary<KeyCode, string>();

	List<KeyCode>	_SpecialMenuKeyList = new List<KeyCode>();

    // ピーメニュー用
    public struct PieCircle {
        public Image icon;

        public int upDown;

        public int rightLeft;
    }

    private Image                   _Selected;
	private PieCircle[]             _PieCircle;

    private int						frameCount;

	private float					prevTime;

	private float					nextTime;

	private KeyCode					_PieMenuKeyCode;

	private int						_FixUpDown;

	private int						_FixRightLeft;

	private	int						_InputRight;

	private int						_InputLeft;

	private int						_InputUp;

	private int						_InputDown;

	private Vector2					_PieVector;
	#region Functions.
	public void PrintSavingDialog(bool sw)
	{
		_SavingDialog.gameObject.SetActive(sw);
	}

	/// <summary>
	/// Returns at once if the dialog is already in the requested state, so open and close side
	/// effects run only once per change. Closing copies the edited text into the name held by the
	/// js5Root given when opening, but only if the text differs.
	/// </summary>
	public void PrintNameDialog(bool sw, js5Root root = null)
	{
		if(_NameDialog.gameObject.activeSelf == sw)
		{
			return;
		}

		if(sw)
		{
            _OpenNameDialog = true;
            _FPSC.MenuOn = true;
			_Input.SetPrimaryKeyCode(KeyCode.Return);
			_Input.SetPrimaryKeyCode(KeyCode.Escape);
			_NameDialog.gameObject.SetActive(true);
			_NameField.textComponent.text = string.Empty;
			_NameField.text = string.Empty;
			if(root != null)
			{
				_jsRoot = root;
				// The field is prefilled only with a non-empty name. OrigName is reset to the
				// current name every time the dialog opens.
				if(_jsRoot._Live.MyName != string.Empty)
				{
					_NameField.text = _jsRoot._Live.MyName;
				}
				_jsRoot._Live.OrigName = _jsRoot._Live.MyName;
			}
			_NameField.ActivateInputField();
		}
		else
		{
            _OpenNameDialog = false;
			// _jsRoot is cleared here, so a later close without a new open writes nothing back.
			if(_jsRoot != null)
			{
				if(_NameField.text != _jsRoot._Live.MyName)
				{
					_jsRoot._Live.MyName = _NameField.text;
					_jsRoot._Live.OrigName = _NameField.text;
				}
				_jsRoot = null;
			}
			_NameDialog.gameObject.SetActive(false);
			_Input.UnsetPrimaryKeyCode(KeyCode.Return);
			_Input.UnsetPrimaryKeyCode(KeyCode.Escape);
            _FPSC.MenuOn = false;
        }
	}

	/// <summary>
	/// Starts the slide animation only when sw differs from the current state. Whichever animation
	/// is running in the other direction is stopped first. Its run flag is cleared by hand, because
	/// a stopped coroutine never reaches its own reset, and the next run of that direction would
	/// otherwise exit at its guard.
	/// </summary>
	public void PrintLiftText(bool sw, bool enableHairFront, bool enableHairBack, bool hasName)
	{
		if(!_OpenLiftMenu && sw)
		{
			if(_CloseLiftMenuCoroutine != null)
			{
				StopCoroutine(_CloseLiftMenuCoroutine);
				_CloseLiftMenuCoroutine = null;
				_RunCloseLiftMenu = false;
			}
			_OpenLiftMenuCoroutine = czOpenLiftMenu();
			StartCoroutine(_OpenLiftMenuCoroutine);
			_OpenLiftMenu = true;
		}

		if(_OpenLiftMenu && !sw)
		{
			if(_OpenLiftMenuCoroutine != null)
			{
				StopCoroutine(_OpenLiftMenuCoroutine);
				_OpenLiftMenuCoroutine = null;
				_RunOpenLiftMenu = false;
			}
			_CloseLiftMenuCoroutine = czCloseLiftMenu();
			StartCoroutine(_CloseLiftMenuCoroutine);
			_OpenLiftMenu = false;
		}

		string option = string.Empty;
		if(sw)
		{
			option += "==의상 변경==";
			option += "\n[2]두건\t[3]옷";
			option += "\n[4]신발";
			option += "\n[5]팬티([T]들추기)";
			option += "\n[6]리본\t[7]가방";
			option += "\n==헤어스타일 변경==";
			// The front and back lines appear only for the parts that are enabled. The line after
			// the block appears whenever at least one part is disabled.
			if(enableHairFront | enableHairBack)
			{
				if(enableHairFront)
				{
					option += "\n[Z]앞머리 뽑기";
				}
				if(enableHairBack)
				{
					option += "\n[X]뒷머리 뽑기";
				}
			}
			if(!enableHairFront || !enableHairBack)
			{
				option += "\n[J]머리 심어주기";
			}
			option += "\n\n[H]목꺾기(길게누름)";
			option += "\n[V]쓰다듬기(길게누름)";
			if(hasName)
			{
				option += "\n[N]이름 변경";
			}
			else
			{
				option += "\n[N]이름 짓기";
			}
			option += "\n\n[Q]자실장 내려놓기";
		}
		// When sw is false the text is left empty, so the menu slides out blank.
		_LiftText.text = option;
	}

	private void InitLiftMenu()
	{
		_LiftMenuOpenPos = _LiftMenu.anchoredPosition;
		// The closed position is one panel width plus 10 units further along positive x, which
		// puts the menu just past its open spot.
		_LiftMenuClosePos = _LiftMenuOpenPos + new Vector2(_LiftMenu.rect.width + 10, 0);
		_LiftMenu.anchoredPosition = _LiftMenuClosePos;
	}

	private IEnumerator czOpenLiftMenu()
	{
		if(!_RunOpenLiftMenu)
		{
			_RunOpenLiftMenu = true;
			float time = 0;
			// The speed factor 3 makes the slide last about a third of a second. The final step
			// pushes time past 1, and Vector2.Lerp clamps it, so the panel ends exactly on the
			// target.
			while(time <= 1f)
			{
				time += Time.deltaTime * 3;
				_LiftMenu.anchoredPosition = Vector2.Lerp(_LiftMenuClosePos, _LiftMenuOpenPos, time);
				yield return null;
			}
			_RunOpenLiftMenu = false;
		}
	}

	private IEnumerator czCloseLiftMenu()
	{
		// A run that starts while the flag is still set ends immediately and moves nothing.
		if(!_RunCloseLiftMenu)
		{
			_RunCloseLiftMenu = true;
			float time = 0;
			while(time <= 1f)
			{
				time += Time.deltaTime * 3;
				_LiftMenu.anchoredPosition = Vector2.Lerp(_LiftMenuOpenPos, _LiftMenuClosePos, time);
				yield return null;
			}
			_RunCloseLiftMenu = false;
		}
	}

	public void PrintLockon(bool sw)
	{
		if(sw)
		{
			// The marker is shown on every call, but a second blink coroutine is never started
			// while one is running.
			_Lockon.gameObject.SetActive(sw);
			if(_LockonCoroutine == null)
			{
				_LockonCoroutine = czPrintLockon();
				StartCoroutine(_LockonCoroutine);
			}
		}
		else
		{
			if(_LockonCoroutine != null)
			{
				StopCoroutine(_LockonCoroutine);
				_LockonCoroutine = null;
			}
			_Lockon.gameObject.SetActive(sw);
		}
	}

	private	IEnumerator czPrintLockon()
	{
		Color	col = new Color(1, 0, 0, 1);
		float	speed = -2;

		for(;;)
		{
			yield return null;

			// Alpha moves at 2 per second, so red fades from 1 to 0 in 0.5 s and back, a 1 s
			// blink. Clamp01 returns exactly 0 or 1 at the ends, so the equality tests reliably
			// flip the direction.
			col.a = Mathf.Clamp01(col.a + Time.deltaTime * speed);
			_Lockon.color = col;
			if(col.a == 0)
			{
				speed = 2;
			}
			if(col.a == 1)
			{
				speed = -2;
			}
		}
	}

	private void InitInfoPanel()
	{
		_HidePos = _ViewPos = _Info.anchoredPosition;
		// The hidden position is 100 units above the visible one, and the panel starts there.
		_HidePos.y += 100;
		_Info.anchoredPosition = _HidePos;

		StartCoroutine(czPrintInfoPanel());
	}

	/// <summary>
	/// Text and callback go into two queues in step. An empty string is dropped together with its
	/// callback, which keeps the queues aligned. A null callback is allowed.
	/// </summary>
	public void PrintInfoPanel(string infoText, UnityAction callback)
	{
		if(infoText != string.Empty)
		{
			_TextData.Enqueue(infoText);
			_Callback.Enqueue(callback);
		}
	}

	private IEnumerator czPrintInfoPanel()
	{
		for(;;)
		{
			// The queue is polled every 1.25 s. Each message slides in over about 1/3 s, fires its
			// callback once fully shown, stays 1.25 s, slides out, and then waits another poll
			// interval before the next one.
			yield return new WaitForSeconds(1.25f);

			if(_TextData.Count > 0)
			{
				_InfoText.text = _TextData.Dequeue();
				_InfoPosValue = 0;
				_Sound.PlayEffect(0, js5SndMap.EffectMap.SE02_eat_konpeito, 0.5f);

				while(_InfoPosValue < 1)
				{
					yield return null;
					_InfoPosValue = Mathf.Clamp01(_InfoPosValue + Time.deltaTime * 3);
					_Info.anchoredPosition = Vector2.Lerp(_HidePos, _ViewPos, _InfoPosValue);
				}

				// Dequeued only after the slide-in, so the callback lines up with the text
				// dequeued above.
				UnityAction action = _Callback.Dequeue();
				if(action != null)
				{
					action();
				}

				yield return new WaitForSeconds(1.25f);

				while(_InfoPosValue > 0)
				{
					yield return null;
					_InfoPosValue = Mathf.Clamp01(_InfoPosValue - Time.deltaTime * 3);
					_Info.anchoredPosition = Vector2.Lerp(_HidePos, _ViewPos, _InfoPosValue);
				}
			}
		}
	}

	/// <summary>
	/// An empty menuText removes the key's entry. A new key with empty text is ignored. A non-empty
	/// text adds the entry or replaces it.
	/// </summary>
	public void PrintSpecialMenu(KeyCode key, string menuText)
	{
		if(_SpecialMenu.ContainsKey(key))
		{
			if(menuText == string.Empty)
			{
				_SpecialMenu.Remove(key);
			}
			else
			{
				_SpecialMenu[key] = menuText;
			}
		}
		else
		{
			if(menuText != string.Empty)
			{
				_SpecialMenu.Add(key, menuText);
			}
		}

		// Update iterates this snapshot of the keys and reads the dictionary through it.
		_SpecialMenuKeyList = new List<KeyCode>(_SpecialMenu.Keys);
	}

	public bool PrintEndDialog
	{
		get {return _PrintEndDialog;}
		set
		{
			_PrintEndDialog = value;
			// The cursor is unlocked while the end dialog is shown and locked again when it
			// closes.
			_FPSC.SetCursorLock(!_PrintEndDialog);
			_EndDialog.gameObject.SetActive(_PrintEndDialog);
		}
	}

	public bool PrintFPS
	{
		get {return _PrintFps;}
		set
		{
			_PrintFps = value;
			_FPSText.gameObject.SetActive(_PrintFps);
			// Restarts the count so the first readout shows one full second after the display is
			// turned on.
			frameCount = 0;
			nextTime = Time.time + 1;
		}
	}

	private void PrintPieMenu(bool sw, Sprite[] sprite = null)
	{
		// Always overwritten. A close passes null here.
		_MenuSprite = sprite;
		if(sw)
		{
			_Input.SwitchFPSInput = true;
			_Pie.gameObject.SetActive(true);
			_PrintPie = true;
			if(_MenuSprite != null)
			{
				// Index i of the sprite array maps straight to pie slot i, so the array must not
				// be longer than the slot array. A null sprite hides its slot, and hidden slots
				// are skipped by GetImageFrame and GetIndex, so the cursor cannot select them.
				for(int i=0; i<_MenuSprite.Length; i++)
				{
					if(_MenuSprite[i] != null)
					{
						_PieCircle[i].icon.gameObject.SetActive(true);
						_PieCircle[i].icon.sprite = _MenuSprite[i];
					}
					else
					{
						_PieCircle[i].icon.gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			_Input.SwitchFPSInput = false;
			_Pie.gameObject.SetActive(false);
			_PrintPie = false;
		}
	}

	/// <summary>
	/// Returns the first visible slot at the given grid cell, or null when no slot is there or the
	/// slot is hidden.
	/// </summary>
	private Image GetImageFrame(int upDown, int rightLeft)
	{
		for(int i=0; i<_PieCircle.Length; i++)
		{
			if(_PieCircle[i].upDown == upDown &&
			   _PieCircle[i].rightLeft == rightLeft &&
			   _PieCircle[i].icon.IsActive())
			{
				return _PieCircle[i].icon;
			}
		}
		return null;
	}

	/// <summary>
	/// Same match as GetImageFrame, but returns the slot index, or -1 when no visible slot is at
	/// the cell.
	/// </summary>
	private int GetIndex(int upDown, int rightLeft)
	{
		for(int i=0; i<_PieCircle.Length; i++)
		{
			if(_PieCircle[i].upDown == upDown &&
			   _PieCircle[i].rightLeft == rightLeft &&
			   _PieCircle[i].icon.IsActive())
			{
				return i;
			}
		}
		return -1;
	}

	private void Start()
	{
		_Input = GameObject.Find("GameWorld").GetComponent<js5PlayerInput>();

		_world.RegisterSE(_Sound);

		_TitleController = GameObject.Find("TitlePanel").GetComponent<TitleController>();

		_SystemMenu = GameObject.Find("SysPanel").GetComponent<js5SystemMenu>();

        Image[]     imgs = _Pie.GetComponentsInChildren<Image>();
        // The slot array is two shorter than the Image count under the pie. The cases below write
        // indexes 0 to 8 by child name, so the pie needs at least 11 Images.
        _PieCircle = new PieCircle[imgs.Length - 2];
        for(int i=0; i<imgs.Length; i++)
        {
            switch(imgs[i].name)
            {
            case "Selected":
                _Selected = imgs[i];
                break;
            // M0 is the center cell. M1 to M8 run clockwise from top (1,0) through top-right,
            // right, bottom-right, bottom, bottom-left and left to top-left (1,-1).
            case "M0":
                _PieCircle[0].upDown = 0;
                _PieCircle[0].rightLeft = 0;
                _PieCircle[0].icon = imgs[i];
                break;
            case "M1":
                _PieCircle[1].upDown = 1;
                _PieCircle[1].rightLeft = 0;
                _PieCircle[1].icon = imgs[i];
                break;
            case "M2":
                _PieCircle[2].upDown = 1;
                _PieCircle[2].rightLeft = 1;
                _PieCircle[2].icon = imgs[i];
                break;
            case "M3":
                _PieCircle[3].upDown = 0;
                _PieCircle[3].rightLeft = 1;
                _PieCircle[3].icon = imgs[i];
                break;
            case "M4":
                _PieCircle[4].upDown = -1;
                _PieCircle[4].rightLeft = 1;
                _PieCircle[4].icon = imgs[i];
                break;
            case "M5":
                _PieCircle[5].upDown = -1;
                _PieCircle[5].rightLeft = 0;
                _PieCircle[5].icon = imgs[i];
                break;
            case "M6":
                _PieCircle[6].upDown = -1;
                _PieCircle[6].rightLeft = -1;
                _PieCircle[6].icon = imgs[i];
                break;
            case "M7":
                _PieCircle[7].upDown = 0;
                _PieCircle[7].rightLeft = -1;
                _PieCircle[7].icon = imgs[i];
                break;
            case "M8":
                _PieCircle[8].upDown = 1;
                _PieCircle[8].rightLeft = -1;
                _PieCircle[8].icon = imgs[i];
                break;
            }
        }
        _Pie.gameObject.SetActive(false);

		_FPSText.gameObject.SetActive(false);

		PrintEndDialog = false;

		InitLiftMenu();

		PrintSavingDialog(false);

		PrintNameDialog(false, null);

		InitInfoPanel();

		PrintLockon(false);

		// Both keys trigger their handlers on key down.
		_Input.AddKeyDownMap(KeyCode.Return, InputEnter, string.Empty);
		_Input.AddKeyDownMap(KeyCode.Escape, InputEscape, string.Empty);
	}

	// ピーメニュー用.
	// SelectedMenuIcon更新.
	public void SetSelectedIcon(int idx, Sprite sprite)
	{
		// Only the upper bound is checked, so idx must not be negative.
		if(idx >= _SelectedIcon.Length) return;

		_SelectedIcon[idx].sprite = sprite;
	}

    // ピーメニューカーソル移動.
    private void PieMenuCursor(Vector2 curVector)
    {
		// Each call with an axis beyond ±0.25 adds one to that direction's counter. Counters are
		// not cleared when the axis returns to neutral.
		if(curVector.x > .25f){
			_InputRight++;
		}
		if(curVector.x < -.25f){
			_InputLeft++;
		}
		if(curVector.y > .25f){
			_InputUp++;
		}
		if(curVector.y < -.25f){
			_InputDown++;
		}
		bool update = false;
		// Five counts in one direction move the cursor one cell, clamped to -1..1. For example,
		// five calls with x = 0.5 move _PieVector.x from 0 to 1. Another five leave it at 1.
		if(_InputRight >= 5){
			_PieVector.x = Mathf.Clamp(_PieVector.x + 1f, -1f, 1f);
			update = true;
		}
		if(_InputLeft >= 5){
			_PieVector.x = Mathf.Clamp(_PieVector.x - 1f, -1f, 1f);
			update = true;
		}

		if(_InputUp >= 5){
			_PieVector.y = Mathf.Clamp(_PieVector.y + 1f, -1f, 1f);
			update = true;
		}
		if(_InputDown >= 5){
			_PieVector.y = Mathf.Clamp(_PieVector.y - 1f, -1f, 1f);
			update = true;
		}

		
		if(update)
		{
			_Sound.PlayEffect(0, js5SndMap.EffectMap.SE00_step, 0.2f);
			// Any step clears all four counters, so diagonal input builds up again from zero on
			// both axes.
			_InputUp = _InputDown = _InputRight = _InputLeft = 0;
		}

        UnityEngine.UI.Image     img = GetImageFrame((int)_PieVector.y, (int)_PieVector.x);
        // The highlight and the fixed selection follow the cursor only onto visible slots. On an
        // empty or hidden cell they stay on the last valid slot.
        if(img != null)
        {
			_FixUpDown = (int)_PieVector.y;
			_FixRightLeft = (int)_PieVector.x;
            _Selected.rectTransform.anchoredPosition = img.rectTransform.anchoredPosition;
        }
    }

    /// <summary>
    /// Centers the cursor and hooks PieMenuCursor to the mouse-position events of the given input.
    /// The matching ClosePieMenu2 must get the same input to unhook it.
    /// </summary>
    public void OpenPieMenu2(Sprite[] sprites, js5PlayerInput input)
    {
        input.SwitchFPSInput = false;
        input.AddMousePosEvent(PieMenuCursor);
		_PieVector = Vector2.zero;
        PrintPieMenu(true, sprites);
    }

    /// <summary>
    /// Returns the index of the last visible slot the highlight rested on. It returns -1 if that
    /// cell now matches no visible slot.
    /// </summary>
    public int ClosePieMenu2(js5PlayerInput input)
    {
		_Sound.PlayEffect(0, js5SndMap.EffectMap.SE01_eat1, 0.2f);
		int outIndex = GetIndex(_FixUpDown, _FixRightLeft);
        input.DelMousePosEvent(PieMenuCursor);
        input.SwitchFPSInput = true;
        PrintPieMenu(false);
		return outIndex;
    }

	private void Update()
	{
		if(_PrintFps)
		{
			++	frameCount;
			// nextTime moves on by exactly 1 rather than being reset from Time.time, so the
			// one-second windows do not drift. A count of 60 is shown as "060 fps".
			if(Time.time >= nextTime)
			{
				_FPSText.text = frameCount.ToString("000 fps");
				frameCount = 0;
				nextTime += 1;
			}
		}

		// The key-hint text is rebuilt every frame, one line per entry, each ending in a newline.
		_SpecialMenuText.text = string.Empty;
		for(int i=0; i<_SpecialMenuKeyList.Count; i++)
		{
			KeyCode	key = _SpecialMenuKeyList[i];
			_SpecialMenuText.text += _SpecialMenu[key] + "\n";
		}
	}

	private void InputEnter(js5PlayerInput.KeyType type, KeyCode key, js5PlayerInput input)
	{
		// Acts on key down only. Closing the name dialog saves the edited name.
		if(type == js5PlayerInput.KeyType.up) return;

		if(_NameDialog.gameObject.activeSelf)
		{
			PrintNameDialog(false);
			return;
		}
	}

	private void InputEscape(js5PlayerInput.KeyType type, KeyCode key, js5PlayerInput input)
	{
		// The checks run in priority order: nothing happens while the title is shown or the system
		// menu is open. Next, an open name dialog is closed. Only after that does Escape toggle
		// the end dialog.
		if(type == js5PlayerInput.KeyType.up) return;

		if(_TitleController.TitlePrint)
		{
			return;
		}

		if(_SystemMenu.IsSystemMenuOpen())
		{
			return;
		}

		if(_NameDialog.gameObject.activeSelf)
		{
			PrintNameDialog(false);
			return;
		}

		if(!PrintEndDialog)
		{
			PrintEndDialog = true;
		}
		else
		{
			PrintEndDialog = false;
		}
	}
	#endregion
}
