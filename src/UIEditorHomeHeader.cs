/*
 * Header bar for the editor home. SetPage picks which header layout the page selector shows, and
 * Setup binds the back button and a variable button that opens a variable editor built from a
 * Resources template.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;

public class UIEditorHomeHeader : MonoBehaviour
{
    [SerializeField]
    private PageSelecter _pageSelecter;

    [SerializeField]
    private ButtonManager _backButton;

    [SerializeField]
    private ButtonManager _variableButton;

    public enum Page
    {
        Hide,
        Logo,
        Back
    }

    public struct SetupParam
    {
        public System.Action backAction;
        public SceneToolHomeState state;

        public System.Action<string> updateAvatarName;
    }

    public void SetPage(Page page)
    {
        // The enum value is the selector index: Hide 0, Logo 1, Back 2.
        _pageSelecter.SetSelectPage((int)page);
    }

    public void Setup(SetupParam param)
    {
        if(_backButton)
        {
            _backButton.AddAndReplaceListener(param.backAction);
        }

        if (_variableButton)
        {
            _variableButton.AddAndReplaceListener(() =>
            {
                // The template is loaded and instantiated on every click, so each click opens a
                // new editor; nothing happens if the template or its UIVariableEditor is missing.
                var template = Resources.Load<GameObject>("NewUI/Template/VariableEditorPage");
                if (template && Instantiate(template).TryGetComponent<UIVariableEditor>(out var uiVariableEditor))
                {
                    uiVariableEditor.Setup(new UIVariableEditor.Param()
                    {
                        onNewVariable = (name) =>
                        {
                            // New variables start at 0.
                            LocalStoryVariable.UpdateVariable(name, 0);
                        },
                        onClose = () =>
                        {

                        },
                        showAvatarNameField = param.state.DynamicAvatarName,
                        avatarName = param.state.AvatarName,
                        onUpdateAvatarName = param.updateAvatarName
                    });
                }
            });
        }
    }
}
