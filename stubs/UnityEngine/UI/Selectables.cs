// Stand-in for Unity's UI controls (Button, Slider, Dropdown, InputField): they keep their values and raise their
// events as Unity's do when scripts set them or a click reaches a Button; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        /// <summary>
        /// Fires on every click here. Unity's Button invokes onClick only for the left button, and
        /// only while it is active and interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            m_OnClick.Invoke();
        }
    }

    public class Slider : UIBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        protected float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        protected virtual void Set(float input)
        {
            // Always clamps to 0..1. Unity's Slider clamps to its minValue and maxValue and rounds
            // when wholeNumbers is set.
            float newValue = Mathf.Clamp01(input);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class Dropdown : UIBehaviour
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

        public int value { get { return m_Value; } set { Set(value); } }

        // Unchanged values and an empty option list are ignored, as in Unity's player.
        private void Set(int input)
        {
            if (input == m_Value || options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            onValueChanged.Invoke(m_Value);
        }
    }

    // Typing is not read from a keyboard: scripts and the host set text.
    public class InputField : UIBehaviour
    {
        public enum LineType { SingleLine, MultiLineSubmit }

        protected string m_Text = string.Empty;
        private int m_CaretPosition;

        public LineType lineType = LineType.SingleLine;

        public string text { get { return m_Text; } set { SetText(value); } }

        public int caretPosition
        {
            get { return m_CaretPosition; }
        }

        private void SetText(string value)
        {
            if (value == null)
                value = string.Empty;
            value = value.Replace("\0", string.Empty);
            if (lineType == LineType.SingleLine)
                value = value.Replace("\n", "").Replace("\t", "");
            if (m_Text == value)
                return;
            m_Text = value;
            m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
        }

        public void MoveTextEnd(bool shift)
        {
            // shift is ignored here. In Unity, shift true extends the selection to the end
            // instead.
            m_CaretPosition = m_Text.Length;
        }
    }
}
