// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: controls keep their values and fire
// their events; a Text whose text changes while shown prints "TEXT <object>: <text>"
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public class UnityEvent
	{
		[NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		[NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		ScreenText _text = new ScreenText();
		public virtual string text { get { return _text.text; } set { _text.Set(this, value); } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;	// shown by inspect
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float _value;
		/// <summary>
		/// Setting minValue, maxValue or wholeNumbers here leaves the current value as it is,
		/// unlike Unity, whose Slider clamps and rounds the value again when these change.
		/// </summary>
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float value
		{
			get { return _value; }
			set
			{
				value = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) value = Mathf.Round(value);
				if (value == _value) return;
				_value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool _isOn = true;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (value == _isOn) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		string _text = "";
		public Text textComponent { get; set; }
		public bool isFocused { get; private set; }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		// shown through its text component
		public string text
		{
			get { return _text; }
			set
			{
				value = value ?? "";
				if (value == _text) return;
				_text = value;
				if (textComponent != null) textComponent.text = value;
				onValueChanged.Invoke(value);
			}
		}
		/// <summary>
		/// Focus is taken at once here, whether or not the field is active or interactable, unlike
		/// Unity, which focuses an active, interactable field only on its next update.
		/// </summary>
		public void ActivateInputField() { isFocused = true; }
	}
}
