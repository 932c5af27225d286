/*
 * Tutorial asset, created from the Data/Tutorial menu, holding top and bottom description prefabs
 * and an ordered list of steps. Each TutorialObject names a scene object to copy, its text, and
 * the layout overrides UITutorial applies.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TutorialData", menuName = "Data/Tutorial")]
public class TutorialData : ScriptableObject
{
    public UITutorialDescription bottomDescriptionPrefab;
    public UITutorialDescription topDescriptionPrefab;
    public List<TutorialObject> tutorialObjects = new List<TutorialObject>();
}

[System.Serializable]
public class TutorialObject
{
    /// <summary>
    /// The value "swipe" uses the swipe prefab instead; a path containing "&lt;a/b&gt;" picks the
    /// first candidate that exists.
    /// </summary>
    public string path;
    public string subPath = "";
    public float imageAlphaOffset;
    public string description;
    public Side messageSide;
    public TutorialDescriptionPosition descriptionPosition = TutorialDescriptionPosition.Bottom; 
    public float length;
    public Vector2 descPointerOffset;

    [Header("Position")]
    public SetPositionType setPositionType;
    public Vector2 position;

    /// <summary>
    /// Width, height and anchors are applied only when their matching flag is set.
    /// </summary>
    [Header("Object Properties")]
    public bool setWidth;
    public float width;
    public bool setHeigh;
    public float heigh;

    [Header("Set anchor")]
    public bool setAnchorMin;
    public Vector2 anchorMin = Vector2.zero;
    public bool setAnchorMax;
    public Vector2 anchorMax = Vector2.zero;

    [Space(15)]
    public bool addNotch;
    public NotchPosition notchPosition;
}
