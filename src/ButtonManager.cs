/*
 * Wraps the Button on the same GameObject so callers register a plain Action and a pointer-down
 * hook. AddListener stores one callback and its loading flag in fields, then hooks ButtonAction
 * into onClick through the buttonAction delegate. AddAndReplaceListener unhooks that delegate
 * before adding it again. ButtonAction runs the stored callback either behind a blocking screen or
 * after showing the loading indicator.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonManager : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Colors for SetColorTint. Any field left at default(Color), which is transparent black, keeps
    /// the button's current color.
    /// </summary>
    public struct ColorTintParam
    {
        public Color Normal;
        public Color Highlighted;
        public Color Pressed;
        public Color Selected;
        public Color Disabled;
    }

    private UnityEngine.Events.UnityAction buttonAction;
    private Action callback;
    private bool showLoading;
    private Action onPointerDownAction = () => { };

    public void SetOnPointerDownAction(Action action)
    {
        onPointerDownAction = action;
    }

    public void AddListener(Action callback, bool showLoading = false)
    {
        // These are single fields, so every ButtonAction run uses the values from the latest call.
        this.callback = callback;
        this.showLoading = showLoading;

        var button = GetComponent<Button>();
        buttonAction += ButtonAction;
        button.onClick.AddListener(buttonAction);
    }

    public void AddAndReplaceListener(Action callback, bool showLoading = false)
    {
        var button = GetComponent<Button>();
        if (buttonAction != null)
        {
            button.onClick.RemoveListener(buttonAction);
            buttonAction -= ButtonAction;
        }
        AddListener(callback, showLoading);
    }

    public void Interatable(bool value)
    {
        GetComponent<Button>().interactable = value;
    }

    public void SetColorTint(ColorTintParam param)
    {
        var button = GetComponent<Button>();
        var transition = button.transition;
        // Tint colors only apply under the ColorTint transition, so for any other transition the
        // ColorBlock is left unchanged.
        if (transition != Selectable.Transition.ColorTint)
            return;

        // ColorBlock is a struct, so this is a copy, and the last line must write it back for the
        // change to take effect.
        var blockColors = button.colors;
        blockColors.normalColor = !param.Normal.Equals(default(Color)) ? param.Normal : blockColors.normalColor;
        blockColors.highlightedColor = !param.Highlighted.Equals(default(Color)) ? param.Highlighted : blockColors.highlightedColor;
        blockColors.pressedColor = !param.Pressed.Equals(default(Color)) ? param.Pressed : blockColors.pressedColor;
        blockColors.selectedColor = !param.Selected.Equals(default(Color)) ? param.Selected : blockColors.selectedColor;
        blockColors.disabledColor = !param.Disabled.Equals(default(Color)) ? param.Disabled : blockColors.disabledColor;
        button.colors = blockColors;
    }

    private void ButtonAction()
    {
        if (!showLoading)
        {
            // The blocker exists only while the callback runs synchronously, and it is destroyed
            // right after.
            var go = Utility.CreateBlockingScreen();
            callback?.Invoke();
            Destroy(go);
        }
        else
        {
            // The loading indicator is shown here but not hidden here.
            UILoading.Show();
            callback?.Invoke();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // This runs on press, before the button's onClick fires.
        onPointerDownAction?.Invoke();
    }
}
