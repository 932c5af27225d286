/*
 * Base for story-player plugins: a subclass names its button template, its Setup builds and wires
 * that button through CreateButton, and its Cleanup undoes what Setup did.
 */
using UnityEngine;

[System.Serializable]
public abstract class StoryPlayerPlugin
{
    protected string _buttonTemplatePrefix = "NewUI/Template/StoryPlayerPlugin/";

    public Transform ButtonTransform { get; protected set; }

    public ButtonManager CreateButton()
    {
        // The prefab path is the shared prefix plus the subclass's template name, and
        // ButtonTransform is set before the component check.
        var gameObject = Object.Instantiate(Resources.Load(_buttonTemplatePrefix + GetButtonTemplateName())) as GameObject;
        ButtonTransform = gameObject.transform;
        if (!gameObject.TryGetComponent<ButtonManager>(out var button))
        {
            Debug.Log("Resource " + gameObject + " not have ButtonManager component.");
            // Both subclasses shown throw when this returns null.
            return null;
        }

        return button;
    }

    public abstract void Setup();
    public abstract void Cleanup();
    public abstract string GetButtonTemplateName();
}
