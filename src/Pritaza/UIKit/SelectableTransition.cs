/*
 * Extends a Unity Selectable so that one state change drives several transitions. Awake adds a
 * hidden child Graphic, GraphicDetector, and makes it the Selectable's color-tint target, with a
 * distinct marker color for each state. The detector decodes each cross-fade request back into a
 * TransitionState. OnChangeState then applies every TransitionEntry by tinting its graphics,
 * swapping Image sprites, or toggling their GameObjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pritaza.UIKit {
    [RequireComponent(typeof(Selectable))]
    [DisallowMultipleComponent]
    public class SelectableTransition : MonoBehaviour {
        /// <summary>
        /// The order matches the four ColorBlock colors that the detector maps back from.
        /// </summary>
        public enum TransitionState {
            Normal,
            Highlighted,
            Pressed,
            Disabled,
        }

        /// <summary>
        /// Picks which field of a TransitionEntry is read: Color, Sprite or Active.
        /// </summary>
        public enum TransitionType {
            TintColor,
            ChangeSprite,
            ActiveGameObject,
        }

        [FormerlySerializedAs("Transition")]
        [SerializeField]
        List<TransitionEntry> transitionList;

        public List<TransitionEntry> Transitions {
            get {
                // The list is created on first access, so callers can add entries to a component
                // that has none serialized.
                if (transitionList == null) {
                    transitionList = new List<TransitionEntry>();
                }
                return transitionList;
            }
            set {
                this.transitionList = value;
            }
        }

        /// <summary>
        /// Entries are applied in list order, and an entry with an unknown type does nothing.
        /// </summary>
        public void OnChangeState(TransitionState state) {
            foreach (var transition in transitionList) {
                GraphicTargets targets = transition.Target;
                switch (transition.TransitionType) {
                case TransitionType.TintColor:
                    TransitionTintColor(targets, transition.Color, state);
                    break;
                case TransitionType.ChangeSprite:
                    TransitionChangeSprite(targets, transition.Sprite, state);
                    break;
                case TransitionType.ActiveGameObject:
                    TransitionActive(targets, transition.Active, state);
                    break;
                }
            }
        }

        private void TransitionTintColor(GraphicTargets targets, ColorBlock colorBlock, TransitionState state) {
            foreach (var target in targets.Targets) {
                switch (state) {
                case TransitionState.Normal:
                    // Each color is scaled by colorMultiplier, as Selectable does; for example, an
                    // RGB of 0.5 times a multiplier of 2 gives 1. The trailing true, true ignore
                    // timeScale and fade alpha too.
                    target.CrossFadeColor(colorBlock.normalColor * colorBlock.colorMultiplier, colorBlock.fadeDuration, true, true);
                    break;
                case TransitionState.Highlighted:
                    target.CrossFadeColor(colorBlock.highlightedColor * colorBlock.colorMultiplier, colorBlock.fadeDuration, true, true);
                    break;
                case TransitionState.Pressed:
                    target.CrossFadeColor(colorBlock.pressedColor * colorBlock.colorMultiplier, colorBlock.fadeDuration, true, true);
                    break;
                case TransitionState.Disabled:
                    target.CrossFadeColor(colorBlock.disabledColor * colorBlock.colorMultiplier, colorBlock.fadeDuration, true, true);
                    break;
                }
            }
        }

        private void TransitionChangeSprite(GraphicTargets targets, SpriteState spriteState, TransitionState state) {
            foreach (var target in targets.Targets) {
                switch (state) {
                case TransitionState.Normal:
                    {
                        Image img = target as Image;
                        // continue here moves on to the next target, so non-Image graphics are
                        // left untouched.
                        if (img is null) continue;

                        // Normal clears the override, so the Image falls back to its own sprite
                        // instead of losing it.
                        img.overrideSprite = null;
                    }
                    break;
                case TransitionState.Highlighted:
                    {
                        Image img = target as Image;
                        if (img is null) continue;

                        img.overrideSprite = spriteState.highlightedSprite;
                    }
                    break;
                case TransitionState.Pressed:
                    {
                        Image img = target as Image;
                        if (img is null) continue;

                        img.overrideSprite = spriteState.pressedSprite;
                    }
                    break;
                case TransitionState.Disabled:
                    {
                        Image img = target as Image;
                        if (img is null) continue;

                        img.overrideSprite = spriteState.disabledSprite;
                    }
                    break;
                }
            }
        }

        private void TransitionActive(GraphicTargets targets, ActiveState activeState, TransitionState state) {
            foreach (var target in targets.Targets) {
                switch (state) {
                case TransitionState.Normal:
                    // Each state has its own flag, so a target can be shown only while pressed,
                    // for instance.
                    target.gameObject.SetActive(activeState.NormalActive);
                    break;
                case TransitionState.Highlighted:
                    target.gameObject.SetActive(activeState.HighlightedActive);
                    break;
                case TransitionState.Pressed:
                    target.gameObject.SetActive(activeState.PressedActive);
                    break;
                case TransitionState.Disabled:
                    target.gameObject.SetActive(activeState.DisabledActive);
                    break;
                }
            }
        }

        void Awake() {
            GameObject obj = new GameObject("GraphicDetector");
            obj.transform.parent = transform;
            obj.transform.position = Vector3.zero;
            // Zero scale collapses the detector so its quad is not seen.
            obj.transform.localScale = Vector3.zero;

            GraphicDetector detector = obj.AddComponent<GraphicDetector>();
            // The handler is attached first because CrossFadeColor calls OnTransition.Invoke with
            // no null check, so any cross-fade before this point would throw.
            detector.OnTransition += OnChangeState;

            Selectable select = gameObject.GetComponent<Selectable>();
            // Forcing ColorTint makes the Selectable report every state change as a color
            // cross-fade for the detector to decode; whatever transition mode was set on the
            // Selectable is overwritten.
            select.transition = Selectable.Transition.ColorTint;
            select.targetGraphic = detector;
            // A multiplier of 1 keeps the requested colors exactly equal to the markers, so the
            // equality checks in CrossFadeColor match.
            select.colors = GraphicDetector.Color;
        }

        private class GraphicDetector : Graphic {
            /// <summary>
            /// These colors only label states: the overridden CrossFadeColor compares them and
            /// never tints anything.
            /// </summary>
            public static ColorBlock Color {
                get {
                    return new ColorBlock() {
                        normalColor = UnityEngine.Color.white,
                        highlightedColor = UnityEngine.Color.red,
                        pressedColor = UnityEngine.Color.green,
                        disabledColor = UnityEngine.Color.blue,
                        colorMultiplier = 1,
                        fadeDuration = 0,
                    };
                }
            }

            public event Action<TransitionState> OnTransition;

            /// <summary>
            /// Routes the four-argument overload through the five-argument one, so both paths
            /// decode the same way.
            /// </summary>
            public override void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
                CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, false);
            }

            public override void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) {
                // Any color that is not red, green or blue maps to Normal, including white and the
                // unset selectedColor, which stays transparent black.
                if (targetColor == UnityEngine.Color.red) {
                    OnTransition.Invoke(TransitionState.Highlighted);
                }
                else if (targetColor == UnityEngine.Color.green) {
                    OnTransition.Invoke(TransitionState.Pressed);
                }
                else if (targetColor == UnityEngine.Color.blue) {
                    OnTransition.Invoke(TransitionState.Disabled);
                }
                else {
                    OnTransition.Invoke(TransitionState.Normal);
                }
            }
        }
    }
}
