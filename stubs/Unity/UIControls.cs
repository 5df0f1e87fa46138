// Stand-in for Unity UI's controls (Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown,
// InputField): their values and events. Values set while a scene or prefab is being built are the
// inspector's and fire no events. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Interactable, and no enabled CanvasGroup above it (or on it) turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // Unlike Unity, this walk never stops at a group that ignores parent groups, so any
            // enabled non-interactable CanvasGroup up to the root turns interaction off.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        /// <summary>The nearest live interactable Selectable below this one on screen (automatic navigation).</summary>
        public Selectable FindSelectableOnDown()
        {
            // Navigation is always automatic here: unlike Unity, no navigation mode or explicit
            // target is read, and offsets run between transform positions, not from rect edges.
            Vector3 dir = transform.rotation * Vector3.down, from = transform.position;
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable s in FindObjectsOfType<Selectable>())
            {
                if (s == this || !s.IsInteractable()) continue;
                Vector3 d = s.transform.position - from;
                float along = Vector3.Dot(dir, d);
                if (along <= 0f) continue;
                float score = along / d.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        protected static bool Building { get { return Engine.building > 0; } }

        /// <summary>A left press on an interactable control selects it.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Unity also checks that an EventSystem exists and that navigation is not None before
            // selecting; this stub checks neither.
            if (IsInteractable()) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A left click invokes onClick if the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    /// <summary>
    /// isOn fires onValueChanged when it changes. In an active group, a toggle turned on turns the
    /// group's others off (firing their events); turning off the group's only on toggle when the
    /// group does not allow switch-off leaves it on, and onValueChanged(true) still fires.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (m_Group == null || !IsActive()) return;
                m_Group.Register(this);
                if (m_IsOn && m_Group.isActiveAndEnabled) m_Group.NotifyToggleOn(this);
            }
        }

        protected override void OnEnable() { base.OnEnable(); if (m_Group != null) m_Group.Register(this); }
        protected override void OnDisable() { if (m_Group != null) m_Group.Unregister(this); base.OnDisable(); }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
                if (m_IsOn || (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            if (notify && !Building) onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>A left click flips the toggle if it is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }

        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) { toggles.Remove(t); }
        internal void NotifyToggleOn(Toggle on)
        {
            // Others go off through isOn, so their events fire even after SetIsOnWithoutNotify,
            // unlike Unity, which passes the no-notify choice on; Unity also throws for a toggle
            // outside the group, which this does not.
            foreach (Toggle t in toggles.ToList()) if (t != on && t.isOn) t.isOn = false;
        }
    }

    /// <summary>value is clamped to [minValue, maxValue] (rounded when wholeNumbers); onValueChanged fires when
    /// it changes, also through a min/max change. Set min and max before value.</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (notify && !Building) m_OnValueChanged.Invoke(v);
        }
    }

    /// <summary>value is clamped to the options and fires onValueChanged when it changes; the caption shows
    /// the chosen option's text.</summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        /// <summary>
        /// Unity's Dropdown opens its option list on a click; this one has no click handler, so
        /// value changes only through code.
        /// </summary>
        void Start() { RefreshShownValue(); }

        void Set(int input, bool notify)
        {
            if (m_Options.Count == 0) return;
            int v = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (v == m_Value) return;
            m_Value = v;
            RefreshShownValue();
            if (notify && !Building) m_OnValueChanged.Invoke(v);
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
        }
    }

    /// <summary>text fires onValueChanged when it changes and shows in textComponent. A click activates the
    /// field (selects it); onEndEdit fires when an active field is deactivated or loses the selection.</summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [NonSerialized] bool focused;

        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public bool isFocused { get { return focused; } }

        /// <summary>
        /// Unity strips line breaks from single-line fields and applies validation and the
        /// character limit; this stub stores the text as given.
        /// </summary>
        void SetText(string value, bool notify)
        {
            value = value ?? "";
            if (m_Text == value) return;
            m_Text = value;
            UpdateLabel();
            if (notify && !Building) m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel() { if (m_TextComponent != null) m_TextComponent.text = m_Text; }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            // Unity waits until its next LateUpdate to focus and needs a textComponent with a
            // font; here focus is immediate, with neither.
            focused = true;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        /// <summary>
        /// Unity's InputField deactivates on disable, firing onEndEdit; this stub only clears
        /// focus.
        /// </summary>
        protected override void OnDisable() { focused = false; base.OnDisable(); }
    }
}
