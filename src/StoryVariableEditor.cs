/*
 * Adds a story-player button that opens a variable editor page on each click, where a newly
 * created variable is stored with value 0. Cleanup destroys the page instance last stored in
 * _uiObject.
 */
using UnityEngine;

public class StoryVariableEditor : StoryPlayerPlugin
{
    string _uiStoryVariableEditorPath = "NewUI/Template/VariableEditorPage";
    GameObject _uiTemplate;
    GameObject _uiObject;

    public override void Setup()
    {
        var button = CreateButton();
        if(!button)
        {
            throw new System.Exception("button manager component is null.");
        }
        // The page template is loaded once here and instantiated again on every click.
        _uiTemplate = Resources.Load<GameObject>(_uiStoryVariableEditorPath);
        button.AddAndReplaceListener(() =>
        {
            // Each click creates a new page and overwrites _uiObject with it.
            _uiObject = Object.Instantiate(_uiTemplate);
            if(_uiObject.TryGetComponent<UIVariableEditor>(out var editor))
            {
                editor.Setup(new UIVariableEditor.Param
                {
                    onNewVariable = name =>
                    {
                        // New variables always start at 0, whatever their type.
                        LocalStoryVariable.UpdateVariable(name, 0);
                    },
                    onClose = () =>
                    {

                    },
                });
            }
        });
    }

    public override void Cleanup()
    {
        if(_uiObject)
        {
            Object.Destroy(_uiObject);
        }
    }

    public override string GetButtonTemplateName()
    {
        return "StoryVariable";
    }
}
