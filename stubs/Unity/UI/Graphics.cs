// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text); values are kept, nothing is drawn.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public Material material { get; set; }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform;

        // Fades drive the renderer's colour, not `color`; with no renderer here they have nothing to change.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite
        {
            get => m_OverrideSprite != null ? m_OverrideSprite : sprite;
            set => m_OverrideSprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        // The sprite's pixel size becomes the rect's size, with the anchors drawn together.
        public override void SetNativeSize()
        {
            // Unity divides the sprite rect's width and height by the image's pixelsPerUnit, which
            // is the sprite's pixels per unit over the canvas's reference pixels per unit; this
            // stub uses the raw pixel size, which agrees with Unity only when that ratio is 1.
            Sprite active = overrideSprite;
            RectTransform rt = rectTransform;
            if (active == null || rt == null) return;
            Rect r = active.rect;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; } = FontStyle.Normal;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;
        public bool resizeTextForBestFit { get; set; }

        public float preferredWidth => TextMetrics.Width(m_Text, fontSize, false);

        public float preferredHeight
        {
            get
            {
                float wrapWidth = horizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;
                return TextMetrics.Height(m_Text, fontSize, wrapWidth, false);
            }
        }
    }

    // Text measurement without font data: each visible character advances half the font size,
    // combining marks (e.g. Thai vowels and tone marks) take no room, rich-text tags are skipped,
    // and a line is 1.2 font sizes high.
    internal static class TextMetrics
    {
        private static readonly Regex s_Tags = new Regex("<[^<>]*>", RegexOptions.Compiled);

        private static string[] Lines(string text)
        {
            return s_Tags.Replace(text, "").Replace("\r", "").Split('\n');
        }

        private static float LineWidth(string line, float fontSize, bool trimEnd)
        {
            if (trimEnd) line = line.TrimEnd();
            int advance = 0;
            foreach (char c in line)
            {
                if (char.IsLowSurrogate(c)) continue;
                switch (CharUnicodeInfo.GetUnicodeCategory(c))
                {
                    case UnicodeCategory.NonSpacingMark:
                    case UnicodeCategory.EnclosingMark:
                    case UnicodeCategory.Format:
                        break;
                    default:
                        advance++;
                        break;
                }
            }
            return advance * fontSize * 0.5f;
        }

        public static float Width(string text, float fontSize, bool trimEnd)
        {
            if (string.IsNullOrEmpty(text)) return 0f;
            float width = 0f;
            foreach (var line in Lines(text))
                width = Math.Max(width, LineWidth(line, fontSize, trimEnd));
            return width;
        }

        // wrapWidth <= 0 means no wrapping.
        public static float Height(string text, float fontSize, float wrapWidth, bool trimEnd)
        {
            if (string.IsNullOrEmpty(text)) return 0f;
            int lines = 0;
            foreach (var line in Lines(text))
            {
                float w = LineWidth(line, fontSize, trimEnd);
                // With font size 14, a 30-character line is 210 wide; at a wrap width of 100 it
                // counts as ceil(2.1) = 3 lines, giving a height of 3 × 14 × 1.2 = 50.4, where
                // Unity measures real glyphs.
                lines += wrapWidth > 0f && w > wrapWidth ? (int)Math.Ceiling(w / wrapWidth) : 1;
            }
            return lines * fontSize * 1.2f;
        }
    }
}
