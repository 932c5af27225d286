// Stand-in for the Unity engine: UnityEngine.UI selectables (Selectable, Button, Toggle, Slider, Scrollbar, InputField, Dropdown) and their settings.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public static ColorBlock defaultColorBlock = new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
            pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
            selectedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
            disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f,
        };

        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger { get; set; } = "Normal";
        public string highlightedTrigger { get; set; } = "Highlighted";
        public string pressedTrigger { get; set; } = "Pressed";
        public string selectedTrigger { get; set; } = "Selected";
        public string disabledTrigger { get; set; } = "Disabled";
    }

    // The settings are kept; no transition runs, as nothing is drawn.
    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation,
        }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public AnimationTriggers animationTriggers { get; } = new AnimationTriggers();
        public Graphic targetGraphic { get; set; }

        // A CanvasGroup on this object or a parent with interactable off disables the selectable.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // Unity stops this walk at a CanvasGroup with ignoreParentGroups set and caches the
            // result when a group changes; this stub has no such flag, so it checks every ancestor
            // on each call.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Unity's Button also handles pointer clicks and submit, invoking onClick for a left click
    /// when it is active and interactable; this stub implements neither, so only a direct
    /// onClick.Invoke runs the listeners.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public float minValue
        {
            get => m_MinValue;
            set
            {
                if (m_MinValue == value) return;
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                if (m_MaxValue == value) return;
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public float value
        {
            get => m_Value;
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (m_Value == newValue) return;
                m_Value = newValue;
                m_OnValueChanged.Invoke(newValue);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class EndEditEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;
        private EndEditEvent m_OnEndEdit = new EndEditEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public EndEditEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public int characterLimit
        {
            get => m_CharacterLimit;
            set => m_CharacterLimit = Math.Max(0, value);
        }

        public string text
        {
            get => m_Text;
            set
            {
                // Unity also removes null characters and, for its default single-line field,
                // newlines and tabs, and applies character validation before the limit; this stub
                // only truncates, so such characters are kept.
                value ??= string.Empty;
                if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
                    value = value.Substring(0, m_CharacterLimit);
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private readonly List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options => m_Options;

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        // The shown caption is drawn by the engine's renderer, which is not rebuilt here.
        public void RefreshShownValue() { }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
    }
}
