// Stand-in for Unity's UI controls (Selectable, Button, Toggle, Slider, Scrollbar, Dropdown, InputField): they keep
// their values and raise their events as Unity's do when scripts set them or pointer events reach them; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Pressing a selectable selects it in the current EventSystem.
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        private bool m_Interactable = true;

        public Graphic targetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        public virtual bool IsInteractable() { return m_Interactable; }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (sendCallback)
                onValueChanged.Invoke(m_IsOn);
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        protected float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value, true); } }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); } }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value, true); } }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, minValue, maxValue);
            if (m_WholeNumbers)
                newValue = Mathf.Round(newValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            if (sendCallback)
                onValueChanged.Invoke(newValue);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        private float m_Size = 0.2f;
        private int m_NumberOfSteps;

        public ScrollEvent onValueChanged = new ScrollEvent();

        // With numberOfSteps above 1 the value reads back snapped to the nearest step.
        public float value
        {
            get
            {
                if (m_NumberOfSteps > 1)
                    return Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return m_Value;
            }
            set { Set(value, true); }
        }

        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set { if (m_NumberOfSteps != value) { m_NumberOfSteps = value; Set(m_Value, true); } }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        private void Set(float input, bool sendCallback)
        {
            float before = value;
            m_Value = Mathf.Clamp01(input);
            if (before != value && sendCallback)
                onValueChanged.Invoke(value);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        public Text captionText;
        public Image captionImage;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        public int value { get { return m_Value; } set { Set(value, true); } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        // Unchanged values and an empty option list are ignored, as in Unity's player.
        private void Set(int input, bool sendCallback)
        {
            if (input == m_Value || options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
                onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (captionText != null)
                captionText.text = data.text ?? string.Empty;
            if (captionImage != null)
            {
                captionImage.sprite = data.image;
                captionImage.enabled = data.image != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options)
                this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (Sprite s in options)
                this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }

    // Typing is not read from a keyboard: scripts and the host set text; selecting the field focuses it and
    // deselecting (or DeactivateInputField) ends the edit, raising onEndEdit.
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        protected string m_Text = string.Empty;
        private bool m_Focused;
        private int m_CaretPosition;
        private int m_SelectionAnchor;

        public Text textComponent;
        public Graphic placeholder;
        public LineType lineType = LineType.SingleLine;
        public ContentType contentType = ContentType.Standard;
        public int characterLimit;
        public char asteriskChar = '*';
        public bool readOnly;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text { get { return m_Text; } set { SetText(value, true); } }

        public bool multiLine { get { return lineType != LineType.SingleLine; } }
        public bool isFocused { get { return m_Focused; } }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = m_SelectionAnchor = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionAnchorPosition
        {
            get { return m_SelectionAnchor; }
            set { m_SelectionAnchor = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        private void SetText(string value, bool sendCallback)
        {
            if (value == null)
                value = string.Empty;
            value = value.Replace("\0", string.Empty);
            if (lineType == LineType.SingleLine)
                value = value.Replace("\n", "").Replace("\t", "");
            if (characterLimit > 0 && value.Length > characterLimit)
                value = value.Substring(0, characterLimit);
            if (m_Text == value)
                return;
            m_Text = value;
            m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
            m_SelectionAnchor = Mathf.Min(m_SelectionAnchor, m_Text.Length);
            if (sendCallback)
                onValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        // The label shows the text (asterisks for passwords); the placeholder only while the text is empty.
        private void UpdateLabel()
        {
            if (textComponent != null)
                textComponent.text = contentType == ContentType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (placeholder != null)
                placeholder.enabled = m_Text.Length == 0;
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretPosition = m_Text.Length;
            if (!shift)
                m_SelectionAnchor = m_CaretPosition;
        }

        public void MoveTextStart(bool shift)
        {
            m_CaretPosition = 0;
            if (!shift)
                m_SelectionAnchor = 0;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
                return;
            m_Focused = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused)
                return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        protected override void OnDisable() { DeactivateInputField(); }

        public override void OnSelect(BaseEventData eventData) { ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }
    }
}
