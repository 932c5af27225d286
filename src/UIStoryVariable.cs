/*
 * One row of the variable editor, showing a variable's name and its int or string value. Page 0 of
 * the PageSelecter is the view state and page 1 the edit state. Edit unlocks the input, Save
 * reports the value through the param callbacks and locks the input again, and Close restores the
 * last saved value. In int mode the input is filtered while typing so that it always holds a
 * number.
 */
using Pritaza.UIKit;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryVariable : MonoBehaviour
{
    /// <summary>
    /// The last saved or externally set integer, shown whenever edits are discarded.
    /// </summary>
    int _currentValue = 0;
    /// <summary>
    /// The last integer typed that parsed. Text that fails to parse reverts to it, and it starts at
    /// 0 rather than at the initial value.
    /// </summary>
    int _updateValue = 0;

    [SerializeField]
    private Text _variableName;
    [SerializeField]
    private InputField _input;

    [Header("Buttons"), Space(15f)]
    [SerializeField]
    private PageSelecter _buttonSelecter;
    [SerializeField]
    private ButtonManager _editButton;
    [SerializeField]
    private ButtonManager _deleteButton;
    [SerializeField]
    private ButtonManager _saveButton;
    [SerializeField]
    private ButtonManager _closeEditButton;


    // string value
    bool _allowStringInput = false;
    string _currentStringValue = "";
    public struct CreateParam
    {
        public string variableName;
        public int variableValue;
        public Action<int> onSetValue;
        public Action onDelete;

        public bool isString;
        public string variableStringValue;
        public Action<string> onSetValueString;
    }

    public void Setup(CreateParam param, bool showDelete = true)
    {
        _currentValue = param.variableValue;
        _allowStringInput = param.isString;
        _currentStringValue = param.variableStringValue;

        if(_buttonSelecter)
        {
            _buttonSelecter.SetSelectPage(0);
        }
        if(_editButton)
        {
            _editButton.AddAndReplaceListener(() =>
            {
                if(_buttonSelecter)
                {
                    _buttonSelecter.SetSelectPage(1);
                }
                if(_input)
                {
                    _input.interactable = true;
                }
            });
        }
        if (_deleteButton)
        {
            // The delete callback is wired straight to the button, which is hidden when showDelete
            // is false.
            _deleteButton.AddAndReplaceListener(param.onDelete);
            _deleteButton.gameObject.SetActive(showDelete);
        }
        if(_input)
        {
            _input.interactable = false;
            _input.text = _allowStringInput ? param.variableStringValue : param.variableValue.ToString();
            _input.onValueChanged.AddListener((string text) =>
            {
                // An emptied int field becomes "0". Setting the text fires this listener again,
                // and "0" parses.
                if (string.IsNullOrEmpty(text) && !_allowStringInput)
                {
                    _input.text = "0";
                    return;
                }

                if(!_allowStringInput)
                {
                    bool success = int.TryParse(text, out int v);
                    if (!success)
                    {
                        // For example, typing "12a" after "12" restores "12", and a lone "-" also
                        // fails and is reverted.
                        _input.text = _updateValue.ToString();
                        return;
                    }

                    _updateValue = v;
                    // Rewriting normalises the text, so "007" becomes "7".
                    _input.text = v.ToString();
                }
            });
        }
        if(_variableName)
        {
            _variableName.text = param.variableName;
        }
        if(_saveButton)
        {
            _saveButton.AddAndReplaceListener(() =>
            {
                if(_allowStringInput)
                {
                    _currentStringValue = _input.text;
                    param.onSetValueString?.Invoke(_currentStringValue);
                    UpdateInputText();
                }
                else
                {
                    // If parsing fails, TryParse sets _currentValue to 0 and onSetValue is not
                    // called. The field then shows 0.
                    if(int.TryParse(_input.text, out _currentValue))
                        param.onSetValue?.Invoke(_currentValue);
                    UpdateInputText();
                }

                if(_input)
                {
                    _input.interactable = false;
                }

                // Save always returns to the view page.
                _buttonSelecter.SetSelectPage(0);
            });
        }
        if(_closeEditButton)
        {
            _closeEditButton.AddAndReplaceListener(() =>
            {
                // Discards edits by rewriting the field from the saved value.
                UpdateInputText();

                if (_input)
                {
                    _input.interactable = false;
                }

                _buttonSelecter.SetSelectPage(0);
            });
        }
    }

    void UpdateInputText()
    {
        if (_input)
        {
            var textValue = _allowStringInput ? _currentStringValue : _currentValue.ToString();
            _input.text = textValue;
        }
    }

    /// <summary>
    /// Updates only the integer, so in string mode the shown text does not change.
    /// </summary>
    public void SetVariableValueText(int value)
    {
        _currentValue = value;
        UpdateInputText();
    }
}
