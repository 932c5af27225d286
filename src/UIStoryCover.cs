/*
 * Shows a story cover. Setup writes the name, SetupCover loads the image through the caller's
 * loader, and SetDefaultCover puts the image view into its loading state rather than assigning a
 * sprite.
 */
using System;
using UnityEngine;

public class UIStoryCover : MonoBehaviour
{
    public struct Param
    {
        public string StoryName;
    }

    [SerializeField] private WordCut storyName;
    [SerializeField] private UIAssetLoading cover;

    public void Setup(Param param)
    {
        if (storyName != null)
        {
            storyName.SetMessage(param.StoryName);
        }
    }

    public void SetupCover(Action<Action<Sprite>> loadCover)
    {
        if (cover != null)
        {
            cover.LoadImage(loadCover);
        }
    }

    public void SetDefaultCover()
    {
        if (cover != null)
        {
            cover.ShowLoading();
        }
    }
}
