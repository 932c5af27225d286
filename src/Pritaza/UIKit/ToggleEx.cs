/*
 * Adds an onClick event to Toggle that fires on a left click or a submit while the toggle is
 * active and interactable, before the base Toggle flips isOn.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pritaza.UIKit {
    public class ToggleEx : Toggle {

        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [FormerlySerializedAs("onClick")]
        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        void Press() {
            if (!IsActive() || !IsInteractable())
                return;

            UISystemProfilerApi.AddMarker("ToggleEx.onClick", this);
            m_OnClick.Invoke();
        }

        public override void OnPointerClick(PointerEventData eventData) {
            // Right and middle clicks neither fire onClick nor reach the base toggle.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // Press runs before base handling, so onClick listeners see the old isOn value.
            Press();
            base.OnPointerClick(eventData);
        }

        public override void OnSubmit(BaseEventData eventData) {
            Press();
            base.OnSubmit(eventData);
        }
    }
}
