/*
 * One category entry: Setup shows the name and wires the button to run onClick and then onSelect,
 * and SetSelect recolors the text and rebuilds its layout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICategorySelectContent : MonoBehaviour
{
    [SerializeField] UITextTMP _text;
    [SerializeField] ButtonManager _button;
    [SerializeField] RectTransform _rect;

    [SerializeField] Color _defaultColor;
    [SerializeField] Color _selectedColor;
    
    private Action _onSelect;

    public void Setup(string categoryName, Action onClick, Action onSelect)
    {
        _onSelect = onSelect;
        
        if (_text)
        {
            _text.SetMessage(categoryName, false);
        }

        if (_button)
        {
            _button.AddAndReplaceListener(() =>
            {
                onClick?.Invoke();
                onSelect?.Invoke();
            });
        }
    }
    
    public void SetSelect(bool select)
    {
        if (_text)
        {
            _text.tmpText.color = select ? _selectedColor : _defaultColor;
        }
        
        if(_rect)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rect);
        }
        // Runs on deselection too, so a selection change in UICategorySelect fires the old entry's
        // callback before the new one's.
        _onSelect?.Invoke();
    }
}
