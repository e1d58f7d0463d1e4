/*
 * Routes Unity input to callbacks that other components register for keys, mouse buttons, mouse
 * movement and the wheel, and Update polls Input each frame to invoke them. Key entries live in a
 * dictionary of JSKeyMap structs, walked through _KeyMapList, a snapshot of the keys rebuilt in
 * Update after any registration change. While the primary key list is non-empty, only keys in that
 * list or marked free are dispatched, which lets one action hold control until it releases its
 * key. Use counts for keys and mouse buttons are kept so OutputKeyResults can send them to Unity
 * Analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class js5PlayerInput : MonoBehaviour
{
    public enum KeyType { down, up };
    public enum MouseBtn : int { left = 0, right = 1, middle = 2 }

    [SerializeField] private UnityStandardAssets.Characters.FirstPerson.FirstPersonController _FPSC;
    [SerializeField] private js5HUDPanel _HUD;

    /// <summary>
    /// A value type: entries read from _KeyMap are copies, so every change must be written back
    /// through the indexer, as AddKeyDownMap and Update do.
    /// </summary>
    public struct JSKeyMap
    {
        /// <summary>
        /// Set when a key is registered with a non-empty popup; such keys still fire while another
        /// key is primary.
        /// </summary>
        public bool FreeKey;
        public UnityAction<KeyType, KeyCode, js5PlayerInput> KeyAction;
        /// <summary>
        /// Counts dispatched key-down events only.
        /// </summary>
        public int useCount;
    }

    private Dictionary<KeyCode, JSKeyMap> _KeyMap = new Dictionary<KeyCode, JSKeyMap>();
    /// <summary>キーリスト</summary>
    [SerializeField] private List<KeyCode> _KeyMapList;
    /// <summary>
    /// Set by every add or delete so that the next Update rebuilds _KeyMapList from the dictionary
    /// keys.
    /// </summary>
    private bool _CreateKeyMapList;
    /// <summary>プライマリキー</summary>
    /// <remarks>そのキーが押されている間、あるいは、
    /// 離された時に解除する様なキーが入っている
    /// 場合、そのキーが離されるまでは他のキーが
    /// 有効になる事はない様に制限される</remarks>
    [SerializeField] private List<KeyCode> _PrimaryKeyCode = new List<KeyCode>();
    /// <summary>マウスボタン制御フラグ</summary>
    [SerializeField] private bool[] _MouseButtonLock;
    /// <summary>マウスボタン使用回数</summary>
    private int[] _MouseButtonCnt = new int[3];
    /// <summary>マウスボタン 押された時のイベント</summary>
    private UnityAction<int>[] _MouseDown = new UnityAction<int>[3];
    /// <summary>マウスボタン 離された時のイベント</summary>
    private UnityAction<int>[] _MouseUp = new UnityAction<int>[3];
    /// <summary>マウスポジションのイベント</summary>
    private UnityAction<Vector2> _MousePosEvent;
    /// <summary>マウスホイールのイベント</summary>
    private UnityAction<float> _MouseWheelEvent;
    /// <summary>
    /// Gates the mouse position event, and SwitchFPSInput copies it to the controller's MenuOn.
    /// </summary>
    private bool _FPSCSwitch;

    /// <summary>
    /// When it is true after a key is processed, Update stops dispatching the remaining keys for
    /// that frame; it is cleared at the end of every Update.
    /// </summary>
    [SerializeField] private bool _UsingKey;

    #region Functions

    /// <summary>
    /// プレイ結果をトラッキングに出力する為の関数
    /// </summary>
    public void OutputKeyResults()
    {
        //
        // キー使用回数
        //
        int cnt;
        // Walks the snapshot list, so keys added since the last Update are not reported yet. Each
        // key with a nonzero count sends its own KeyMap event with one name and count pair; K
        // pressed 4 times gives {"K": 4}.
        for(int i=0; i<_KeyMapList.Count; i++)
        {
            string name = _KeyMapList[i].ToString();
            cnt = _KeyMap[_KeyMapList[i]].useCount;

            if (cnt > 0)
            {
                Analytics.CustomEvent("KeyMap", new Dictionary<string, object> { { name, cnt } });
            }
        }

        //
        // マウスボタン使用回数
        //
        string[] b = { "left", "right", "middle" };
	    // Mouse counts use the same event name, keyed by button name in index order 0 to 2.
	    for(int i=0; i<_MouseButtonCnt.Length; i++)
	    {
            string name = b[i];
            cnt = _MouseButtonCnt[i];

            if (cnt > 0)
            {
                Analytics.CustomEvent("KeyMap", new Dictionary<string, object> { { name, cnt } });
            }
        }
    }

    /// <summary>
    /// FPSC入力切替フラグ
    /// </summary>
    public bool SwitchFPSInput
    {
        get { return _FPSCSwitch; }
        set
        {
            _FPSCSwitch = value;
            _FPSC.MenuOn = _FPSCSwitch;
        }
    }

    /// <summary>
    /// 押された瞬間のキーイベントを登録する
    /// </summary>
    /// <param name="key">キー</param>
    /// <param name="action">イベント</param>
    /// <param name="popup">ポップアップするテキスト</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool AddKeyDownMap(KeyCode key, UnityAction<KeyType, KeyCode, js5PlayerInput> action, string popup = "")
    {
        // Returns false for a null action or for a key already bound to a different action.
        // Re-adding the equal delegate returns true without touching the HUD or the list. Delegate
        // equality compares target and method, so the same method on the same instance matches
        // even as a new delegate.
        if (action == null)
        {
            return false;
        }

        if (_KeyMap.ContainsKey(key))
        {
            // 登録されているキーの場合、アクションが登録されているか？
            JSKeyMap jskm = _KeyMap[key];

            if (jskm.KeyAction == action)
            {
                // 登録されているアクションが送られて来た時、
                // 正常登録とする
                return true;
            }
            if (jskm.KeyAction != null && jskm.KeyAction != action)
            {
                // 登録されているアクションと送られて来たアクションが違う
                return false;
            }

            // 遊離キー
            if (popup != string.Empty) jskm.FreeKey = true;

            // アクション登録
            jskm.KeyAction = action;

            // Stores the modified copy back; without this the changes above would be lost.
            _KeyMap[key] = jskm;
        }
        else
        {
            // 登録されていないキーの場合
            // アクションを登録し登録する
            JSKeyMap jskm = new JSKeyMap();

            // 遊離キー
            if (popup != string.Empty) jskm.FreeKey = true;

            jskm.KeyAction = action;

            _KeyMap.Add(key, jskm);
        }

        // A successful add marks the list for rebuild and passes the popup text to the HUD.
        _CreateKeyMapList = true;

        _HUD.PrintSpecialMenu(key, popup);

        return true;
    }

    /// <summary>
    /// 押された瞬間のキーイベント（存在するキーが登録）を削除する
    /// </summary>
    /// <param name="key">キー</param>
    /// <param name="action">登録時と同じアクションを受け付ける</param>
    public void DelKeyDownMap(KeyCode key, UnityAction<KeyType, KeyCode, js5PlayerInput> action, string popup = "")
    {
        if (action == null)
        {
            return;
        }

        if (_KeyMap.ContainsKey(key))
        {
            // Removes the key only when the stored action equals the given one; the rebuild flag
            // and the HUD call happen either way.
            if (_KeyMap[key].KeyAction == action)
            {
                _KeyMap.Remove(key);
            }
        }

        _CreateKeyMapList = true;

        _HUD.PrintSpecialMenu(key, popup);
    }

    /// <summary>
    /// マウスポジションイベントを登録する
    /// </summary>
    /// <param name="mousePosEvent">マウスポジションイベント</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool AddMousePosEvent(UnityAction<Vector2> mousePosEvent)
    {
        // A single slot, so a new handler replaces the previous one rather than adding to it; the
        // wheel slot works the same way.
        _MousePosEvent = mousePosEvent;
        return true;
    }

    /// <summary>
    /// マウスポジションイベントを削除する
    /// </summary>
    /// <param name="mousePosEvent">マウスポジションイベント</param>
    public void DelMousePosEvent(UnityAction<Vector2> mousePosEvent)
    {
        if(_MousePosEvent == mousePosEvent)
        {
            _MousePosEvent = null;
        }
    }

    /// <summary>
    /// マウスホイールイベントを登録する
    /// </summary>
    /// <returns>true:成功 false:失敗</returns>
    public bool AddMouseWheelEvent(UnityAction<float> mouseWheelEvent)
    {
        _MouseWheelEvent = mouseWheelEvent;
        return true;
    }

    /// <summary>
    /// マウスホイールのイベントを削除する
    /// </summary>
    public void DelMouseWheelEvent(UnityAction<float> mouseWheelEvent)
    {
        if(_MouseWheelEvent == mouseWheelEvent)
        {
            _MouseWheelEvent = null;
        }
    }

    /// <summary>
    /// マウスボタンイベント登録
    /// </summary>
    /// <param name="btn">マウスボタン番号</param>
    /// <param name="mouseDown">押された時のイベント</param>
    /// <param name="mouseUp">離された時のイベント</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool AddMouseButtonEvent(MouseBtn btn, UnityAction<int> mouseDown, UnityAction<int> mouseUp)
    {
        // The enum value is the array index, so adding overwrites whatever handlers that button
        // had.
        _MouseDown[((int)btn)] = mouseDown;
        _MouseUp[((int)btn)] = mouseUp;

        return true;
    }

    /// <summary>
    /// マウスボタンイベント削除
    /// </summary>
    /// <param name="btn">登録時と同じボタンを受け付ける</param>
    /// <param name="mouseDown">登録時と同じイベントを受け付ける</param>
    /// <param name="mouseUp">登録時と同じイベントを受け付ける</param>
    public void DelMouseButtonEvent(MouseBtn btn, UnityAction<int> mouseDown, UnityAction<int> mouseUp)
    {
        // Clears only when both handlers match the registered pair.
        if (_MouseDown[((int)btn)] == mouseDown && 
            _MouseUp[((int)btn)] == mouseUp)
        {
            _MouseDown[((int)btn)] = null;
            _MouseUp[((int)btn)] = null;
        }
    }

    /// <summary>
    /// プライマリキーにキーを登録する
    /// </summary>
    /// <param name="key">登録キー</param>
    public void SetPrimaryKeyCode(KeyCode key)
    {
        // Only registered keys can become primary, and a key is held at most once, so one unset
        // frees it.
        if (!_KeyMap.ContainsKey(key))
        {
            return;
        }

        if (_PrimaryKeyCode.Contains(key))
        {
            return;
        }

        _PrimaryKeyCode.Add(key);
    }

    /// <summary>
    /// プライマリキーから、登録キーを削除する
    /// </summary>
    /// <param name="key">削除キー</param>
    public void UnsetPrimaryKeyCode(KeyCode key)
    {
        if (_PrimaryKeyCode.Contains(key))
        {
            _PrimaryKeyCode.Remove(key);
        }
    }

    /// <summary>
    /// プライマリキーを全消去する
    /// </summary>
    public void ClearPrimaryKeyCode()
    {
        _PrimaryKeyCode.Clear();
    }

    /// <summary>マウス操作制御</summary>
    public bool MouseLeftLock
    {
        get { return _MouseButtonLock[(int)MouseBtn.left]; }
        set { _MouseButtonLock[(int)MouseBtn.left] = value; }
    }

    /// <summary>マウス操作制御</summary>
    public bool MouseMiddleLock
    {
        get { return _MouseButtonLock[(int)MouseBtn.middle]; }
        set { _MouseButtonLock[(int)MouseBtn.middle] = value; }
    }

    /// <summary>マウス操作制御</summary>
    public bool MouseRightLock
    {
        get { return _MouseButtonLock[(int)MouseBtn.right]; }
        set { _MouseButtonLock[(int)MouseBtn.right] = value; }
    }

    /// <summary>
    /// キーの入力があったか否かのフラグ
    /// </summary>
    public bool UsingKey
    {
        get { return _UsingKey; }
        set { _UsingKey = value; }
    }

    #endregion

    void Start()
    {
        // Replaces any serialized array with three false flags, one per MouseBtn index.
        _MouseButtonLock = new bool[3];
    }

    void Update()
    {
        //
        // KeyMapListの作りなおしフラグが設定されている
        // 場合、キーリストを新しく作り直す
        //
        if (_CreateKeyMapList)
        {
            _KeyMapList = null;
            _KeyMapList = new List<KeyCode>(_KeyMap.Keys);

            _CreateKeyMapList = false;
        }

        // Movement is delivered only while SwitchFPSInput is on; the wheel handler below runs
        // every frame, even with a zero value.
        if (_MousePosEvent != null &&
            _FPSCSwitch)
        {
            Vector2 axis = Vector2.zero;
            axis.x = Input.GetAxis("Mouse X");
            axis.y = Input.GetAxis("Mouse Y");

            _MousePosEvent.Invoke(axis);
        }

        if (_MouseWheelEvent != null)
        {
            float wheel = Input.GetAxis("Mouse ScrollWheel");

            _MouseWheelEvent.Invoke(wheel);
        }

        // Buttons 0 to 2 follow MouseBtn. A locked button fires neither event, and only presses
        // are counted.
        for (int i = 0; i < 3; i++)
        {
            // マウスLclickロック
            if (_MouseButtonLock[i]) continue;

            // クリック状態
            if (Input.GetMouseButtonDown(i) && _MouseDown[i] != null)
            {
                _MouseDown[i].Invoke(i);
                _MouseButtonCnt[i]++;
            }

            if (Input.GetMouseButtonUp(i) && _MouseUp[i] != null)
            {
                _MouseUp[i].Invoke(i);
            }
        }

        for (int i = 0; i < _KeyMapList.Count; i++)
        {
            // For example, with K primary, C registered without a popup is skipped, while a key
            // registered with a popup is still dispatched.
            KeyCode kc = _KeyMapList[i];

            // プライマリキーが登録されており、その中にキーマップの
            // キーコードが無い場合、処理を飛ばす
            if (_PrimaryKeyCode.Count > 0 && !_PrimaryKeyCode.Contains(kc))
            {
                // キーが解除された
                JSKeyMap jskm = _KeyMap[kc];
                if(!jskm.FreeKey)
	            {
		            continue;
	            }
            }

            JSKeyMap km = _KeyMap[kc];

            // null would be error
            if (km.KeyAction != null)
            {
                if (Input.GetKeyDown(kc))
                {
                    JSKeyMap njs = _KeyMap[kc];

                    // A callback run here can set a primary key, which already filters the keys
                    // later in this same loop.
                    _KeyMap[kc].KeyAction(KeyType.down, kc, this);

                    njs.useCount++;
                    // The copy taken before the call gets the incremented count and is stored
                    // back.
                    _KeyMap[kc] = njs;
                }

                // Down and up are tested separately, so both can fire in the same frame.
                if (Input.GetKeyUp(kc))
                {
                    _KeyMap[kc].KeyAction(KeyType.up, kc, this);
                }
            }

            // キーの入力があったので
            if (UsingKey)
            {
                break;
            }
        }

        UsingKey = false;
    }
}
