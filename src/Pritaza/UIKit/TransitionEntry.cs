/*
 * Holds the serialized settings for one SelectableTransition entry: the transition type, the
 * per-state colors, sprites and active flags, and the Graphics they act on. Only the field that
 * matches TransitionType is read, and the others are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pritaza.UIKit {
    [Serializable]
    public struct GraphicTargets {
        public Graphic[] Targets;
    }

    [Serializable]
    public struct ActiveState : IEquatable<ActiveState> {
        [SerializeField]
        bool normalActive;
        [SerializeField]
        bool highlightedActive;
        [SerializeField]
        bool pressedActive;
        [SerializeField]
        bool disabledActive;

        public bool NormalActive {
            get { return normalActive; }
            set { normalActive = value; }
        }

        public bool HighlightedActive {
            get { return highlightedActive; }
            set { highlightedActive = value; }
        }

        public bool PressedActive {
            get { return pressedActive; }
            set { pressedActive = value; }
        }

        public bool DisabledActive {
            get { return disabledActive; }
            set { disabledActive = value; }
        }

        /// <summary>
        /// Two states are equal when all four flags match.
        /// </summary>
        public bool Equals(ActiveState other) {
            return NormalActive == other.NormalActive &&
                HighlightedActive == other.HighlightedActive &&
                PressedActive == other.PressedActive &&
                DisabledActive == other.DisabledActive;
        }
    }

    [Serializable]
    public struct TransitionEntry {
        public SelectableTransition.TransitionType TransitionType;
        public ColorBlock Color;
        public SpriteState Sprite;
        public ActiveState Active;
        public GraphicTargets Target;

        /// <summary>
        /// Both factories start Color from ColorBlock.defaultColorBlock, because a zeroed
        /// ColorBlock has all colors and the multiplier at zero, so every tint would come out
        /// (0,0,0,0).
        /// </summary>
        public static TransitionEntry DefaultValue {
            get {
                // TransitionType is left at TintColor, the first enum member.
                return new TransitionEntry() {
                    Color = ColorBlock.defaultColorBlock
                };
            }
        }

        public static TransitionEntry New(SelectableTransition.TransitionType type) {
            return new TransitionEntry() {
                TransitionType = type,
                Color = ColorBlock.defaultColorBlock
            };
        }
    }
}
