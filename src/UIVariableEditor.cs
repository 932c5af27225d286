/*
 * Edits story variables kept in LocalStoryVariable: one row per variable, an optional avatar-name
 * row, and an input with a button for adding a new variable. _displayDict maps each variable name
 * to its row so changes reported through LocalStoryVariable.onVariableUpdated can add or refresh
 * rows. Setup subscribes to that static event and registers the unsubscribe as a cleanup event,
 * together with the caller's onClose, so the handler is removed when the editor closes.
 */
using System;
using System.Collections.Generic;
using gameindy;
using UnityEngine;
using UnityEngine.UI;

public class UIVariableEditor : UICloseable
{
    public struct Param
    {
        public bool showAvatarNameField;
        public string avatarName;
        public Action<string> onUpdateAvatarName;
        public Action onClose;
        public Action<string> onNewVariable;
    }

    [SerializeField]
    private GameObject _avatarNameField;

    [SerializeField]
    private UIStoryVariable _avatarName;

    [SerializeField]
    private ButtonManager _addVariableButton;

    [SerializeField]
    private InputField _addVariableNameInput;

    [SerializeField]
    private Transform _storyVariableDisplayParent;

    [SerializeField]
    private UIStoryVariable _storyVariableDisplayTemplate;

    /// <summary>
    /// Keyed by variable name; a row removes its own entry when it is deleted.
    /// </summary>
    private Dictionary<string, UIStoryVariable> _displayDict = new Dictionary<string, UIStoryVariable>();

    public void Setup(Param param)
    {
        AddCleanupEvent(param.onClose);
        LocalStoryVariable.onVariableUpdated += OnUpdateVariable;
        AddCleanupEvent(() => LocalStoryVariable.onVariableUpdated -= OnUpdateVariable);

        if (_avatarNameField != null)
        {
            _avatarNameField.SetActive(param.showAvatarNameField);
        }

        if (_avatarName != null)
        {
            // The avatar name is a string row that reports edits through onUpdateAvatarName
            // instead of LocalStoryVariable.
            _avatarName.Setup(new UIStoryVariable.CreateParam
            {
                onSetValueString = param.onUpdateAvatarName,
                variableName = "Avatar Name",
                variableStringValue = param.avatarName,
                isString = true
            }, false);
        }

        if (_addVariableNameInput != null)
        {
            // The add button is interactable only while the trimmed input is non-empty: "  "
            // disables it and " x" enables it.
            _addVariableNameInput.onValueChanged.AddListener((v) =>
            {
                if (_addVariableButton)
                {
                    Button button = _addVariableButton.GetComponent<Button>();
                    if (!button)
                    {
                        return;
                    }

                    if (v.Trim().Length == 0)
                    {
                        button.interactable = false;
                        return;
                    }

                    button.interactable = true;
                }
            });
        }

        if (_addVariableButton != null)
        {
            _addVariableButton.AddAndReplaceListener(() =>
            {
                if (_addVariableNameInput == null)
                {
                    return;
                }

                // The name is used untrimmed; only the enable check trims it.
                string varName = _addVariableNameInput.text;

                // An existing name is silently rejected and the input keeps its text.
                if (LocalStoryVariable.Get(varName) != null)
                {
                    return;
                }

                // Creates the variable with value 0, then reads it back for the row's starting
                // value.
                LocalStoryVariable.SetVariableValue(varName, 0);
                
                UIStoryVariable display = InstantiateVariableDisplay(new UIStoryVariable.CreateParam
                {
                    variableName = varName,
                    variableValue = LocalStoryVariable.Get(varName).value,
                    onSetValue = (newValue) =>
                    {
                        LocalStoryVariable.SetVariableValue(varName, newValue);
                    },
                    onDelete = () =>
                    {
                        LocalStoryVariable.Remove(varName);
                    },
                });

                _displayDict.Add(varName, display);

                // Clearing the input fires onValueChanged with an empty string, which disables the
                // button again.
                _addVariableNameInput.text = "";

                param.onNewVariable?.Invoke(varName);

                // Forces a canvas update so the new row's layout is applied immediately.
                Canvas.ForceUpdateCanvases();
            });

            // Disabled until the input listener sees a non-blank name.
            _addVariableButton.GetComponent<Button>().interactable = false;
        }

        SetupStoryVariableDisplay();
    }

    private void SetupStoryVariableDisplay()
    {
        // Each foreach iteration captures its own variable, so every row's callbacks act on that
        // row's name.
        foreach (var variable in LocalStoryVariable.GetAllVariables())
        {
            UIStoryVariable display = InstantiateVariableDisplay(new UIStoryVariable.CreateParam
            {
                variableName = variable.name,
                variableValue = variable.value,
                onSetValue = (newValue) =>
                {
                    LocalStoryVariable.SetVariableValue(variable.name, newValue);
                },
                onDelete = () =>
                {
                    LocalStoryVariable.Remove(variable.name);
                },
            });

            _displayDict.Add(variable.name, display);
        }
    }

    private UIStoryVariable InstantiateVariableDisplay(UIStoryVariable.CreateParam param)
    {
        // Without a parent no row is created and null is returned.
        if (!_storyVariableDisplayParent)
        {
            return null;
        }

        var display = Instantiate(_storyVariableDisplayTemplate, _storyVariableDisplayParent);
        // Appended to the caller's onDelete, so the store removal runs first and the row is
        // dropped and destroyed after it.
        param.onDelete += () => { _displayDict.Remove(param.variableName); Destroy(display.gameObject); };
        // param is a copy, so the extended onDelete reaches only this row and not the caller's
        // struct.
        display.Setup(param, true);

        return display;
    }

    private void OnUpdateVariable(string name, int value, bool isNew)
    {
        // A new name gets a row only if none is shown yet; every other update refreshes the value
        // text of an existing row, and UpdateDisplayDict ignores names that have no row.
        if (isNew && !_displayDict.ContainsKey(name))
        {
            AddDisplayDict(name, new UIStoryVariable.CreateParam
            {
                variableName = name,
                variableValue = value,
                onSetValue = (newValue) =>
                {
                    LocalStoryVariable.SetVariableValue(name, newValue);
                },
                onDelete = () =>
                {
                    LocalStoryVariable.Remove(name);
                },
            });
        }
        else
        {
            UpdateDisplayDict(name, value);
        }
    }

    private void UpdateDisplayDict(string name, int newValue)
    {
        if (!_displayDict.ContainsKey(name))
        {
            return;
        }

        _displayDict[name].SetVariableValueText(newValue);
    }
    
    public void AddDisplayDict(string name, UIStoryVariable.CreateParam createParam)
    {
        // Duplicate names are ignored, so one variable never gets a second row this way.
        if (_displayDict.ContainsKey(name))
        {
            return;
        }

        UIStoryVariable display = InstantiateVariableDisplay(createParam);

        _displayDict.Add(name, display);
    }
}
