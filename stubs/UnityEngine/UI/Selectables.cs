// Stands in for Unity's UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown, InputField).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		/// <summary>
		/// Only two of Unity's five navigation modes exist here, with Unity's values; Horizontal,
		/// Vertical and Explicit are absent.
		/// </summary>
		public enum Mode { None = 0, Automatic = 3 }
		[SerializeField] Mode m_Mode;
		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
	}

	public class Selectable : UIBehaviour, IMoveHandler
	{
		static List<Selectable> all = new List<Selectable>();
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
			}
		}

		protected override void OnEnable() { all.Remove(this); all.Add(this); }
		protected override void OnDisable() { all.Remove(this); }

		public void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }

		internal bool Usable { get { return isActiveAndEnabled && m_Interactable; } }

		// Without layout, navigation follows the hierarchy: Down/Right go to the next usable Selectable, Up/Left to the previous.
		void IMoveHandler.OnMove(AxisEventData e)
		{
			if (e.moveDir == MoveDirection.None || m_Navigation.mode == Navigation.Mode.None) return;
			all.RemoveAll(s => s == null);
			var list = all.Where(s => s == this || s.Usable && s.m_Navigation.mode != Navigation.Mode.None).OrderBy(s => Path(s.transform), Comparer<List<int>>.Create(Cmp)).ToList();
			int i = list.IndexOf(this) + (e.moveDir == MoveDirection.Down || e.moveDir == MoveDirection.Right ? 1 : -1);
			if (i >= 0 && i < list.Count) e.selectedObject = list[i].gameObject;
		}

		static List<int> Path(Transform t)
		{
			var p = new List<int>();
			for (; t != null; t = t.parent) p.Insert(0, t.GetSiblingIndex());
			return p;
		}

		static int Cmp(List<int> x, List<int> y)
		{
			for (int i = 0; i < x.Count && i < y.Count; i++) if (x[i] != y[i]) return x[i] - y[i];
			return x.Count - y.Count;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		/// <summary>
		/// Usable checks only the active state and the interactable flag, while Unity's button also
		/// refuses clicks when an enclosing CanvasGroup is not interactable.
		/// </summary>
		void IPointerClickHandler.OnPointerClick(PointerEventData e) { if (e.button == PointerEventData.InputButton.Left && Usable) m_OnClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group { get { return m_Group; } set { SetGroup(value, true); } }

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				// This stub's group has no allowSwitchOff and acts as a Unity group with it
				// cleared, so switching off the last lit toggle turns it straight back on; unlike
				// Unity, the group's own enabled state is not checked.
				if (m_Group != null && isActiveAndEnabled && (m_IsOn || !m_Group.ActiveToggles().Any()))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData e) { if (e.button == PointerEventData.InputButton.Left && Usable) isOn = !isOn; }

		protected override void OnEnable() { base.OnEnable(); SetGroup(m_Group, false); }
		protected override void OnDisable() { SetGroup(null, false); base.OnDisable(); }

		void SetGroup(ToggleGroup g, bool setMember)
		{
			var old = m_Group;
			if (m_Group != null) m_Group.toggles.Remove(this);
			if (setMember) m_Group = g;
			if (g != null && isActiveAndEnabled) g.toggles.Add(this);
			if (g != null && g != old && m_IsOn && isActiveAndEnabled) g.NotifyToggleOn(this);
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal List<Toggle> toggles = new List<Toggle>();

		public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t != null && t.isOn); }

		internal void NotifyToggleOn(Toggle on)
		{
			foreach (var t in toggles.ToList()) if (t != on && t != null) t.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		// Host-facing: the inspector's "Whole Numbers".
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return wholeNumbers ? (float)Math.Round(m_Value) : m_Value; } set { Set(value); } }

		void Set(float v)
		{
			v = Math.Max(m_MinValue, Math.Min(m_MaxValue, v));
			if (wholeNumbers) v = (float)Math.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class OptionData { [SerializeField] string m_Text; public string text { get { return m_Text; } set { m_Text = value; } } }
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }

		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Math.Max(0, Math.Min(m_Options.Count - 1, value));
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(s => new OptionData { text = s })); }
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
		// The stand-in never opens its option list, so there is nothing to close.
		public void Hide() { }
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();

		/// <summary>
		/// Setting text here only stores it, while Unity's setter also applies the character limit
		/// and raises onValueChanged, which this class lacks.
		/// </summary>
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
