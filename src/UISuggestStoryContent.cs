using System;
using UnityEngine;
using UnityEngine.UI;

public class UISuggestStoryContent : MonoBehaviour
{
    [SerializeField] private UIAssetLoading thumbnailImage;
    [SerializeField] private WordCut synopsis;
    [SerializeField] private Text category;
    [SerializeField] private ButtonManager playStory;
    [SerializeField] private ButtonManager skip;

    public struct Param
    {
        public string Synopsis;
        public string Category;

        public Action<Action<Sprite>> OnLoadThumbnail;
        public Action OnPlayStory;
        public Action OnSkip;
    }

    public void Setup(Param param)
    {
        if (thumbnailImage != null)
        {
            thumbnailImage.LoadImage(param.OnLoadThumbnail);
        }

        if (synopsis != null)
        {
            synopsis.SetMessage(param.Synopsis);
        }

        if (category != null)
        {
            category.text = param.Category;
        }

        // AddListener is used here instead of replace, so calling Setup again adds more handlers
        // and one click fires several times.
        if (playStory != null)
        {
            playStory.AddListener(param.OnPlayStory);
        }

        if (skip != null)
        {
            skip.AddListener(param.OnSkip);
        }
    }
}
