/*
 * Instantiates the FreezeGround prefab from Resources as the first child of a UI, with zero
 * anchored position and zero size delta. The CloseUIEvent overload puts it under that UI's Canvas
 * and registers its destruction with AddCleanupEvent. The Transform overload parents it directly
 * and returns it, leaving its lifetime to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 調整遊戲介面 封鎖背景
/// </summary>
public static class Freeze
{
    public static void Setup(CloseUIEvent ui)
    {
        GameObject _FreezeGround = Object.Instantiate(Resources.Load("NewUI/Template/FreezeGround")) as GameObject;
        _FreezeGround.name = "FreezeGround";
        var canvas = ui.GetComponent<Canvas>();
        _FreezeGround.transform.SetParent(canvas.transform);
        // Being the first sibling makes it render behind the UI's other children.
        _FreezeGround.transform.SetAsFirstSibling();
        var rect = _FreezeGround.GetComponent<RectTransform>();
        rect.anchoredPosition = Vector2.zero;
        // A zero sizeDelta makes the rect exactly match its anchor area, with no extra width or
        // height.
        rect.sizeDelta = Vector2.zero;
        ui.AddCleanupEvent(() => {
            Object.Destroy(_FreezeGround);
        });

    }

    public static GameObject Setup(Transform parent)
    {
        // Passing `parent` to Instantiate attaches it in the same step, instead of a separate
        // SetParent call.
        GameObject _FreezeGround = Object.Instantiate(Resources.Load("NewUI/Template/FreezeGround"), parent) as GameObject;
        _FreezeGround.name = "FreezeGround";

        _FreezeGround.transform.SetAsFirstSibling();
        var rect = _FreezeGround.GetComponent<RectTransform>();
        rect.anchoredPosition = Vector2.zero;
        rect.sizeDelta = Vector2.zero;

        return _FreezeGround;
    }
}
