/*
 * Forwards every cross-fade call made on this Graphic to each graphic in the serialized array, so
 * the group fades as one. The group's own color is made transparent and it takes no raycasts, so
 * only the member graphics are visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GraphicGroup : Graphic
{
    [SerializeField]
    private Graphic[] graphics;

    protected override void OnEnable()
    {
        base.color = default(Color);

        raycastTarget = false;
    }

    public override void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
    {
        // The array must be assigned in the inspector; each entry receives the same arguments
        // unchanged.
        foreach (var graphic in graphics)
        {
            graphic.CrossFadeAlpha(alpha, duration, ignoreTimeScale);
        }
    }

    public override void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
    {
        foreach (var graphic in graphics)
        {
            graphic.CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha);
        }
    }

    public override void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
    {
        foreach (var graphic in graphics)
        {
            graphic.CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, useRGB);
        }
    }
}
