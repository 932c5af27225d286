/*
 * Fills a short-story detail panel from a UILightNovel.ShortStoryDetailParam. Setup writes the
 * text fields, loads the image and binds the favorite toggle. It then passes the next-episode and
 * recommend actions to SetupNextEpisodeStatus, which uses IsLastEpisode to decide which navigation
 * button is visible and wired. Every serialized reference is checked before use, so an unassigned
 * one just skips its part.
 */
using Pritaza.UIKit;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIShortStoryDetail : MonoBehaviour
{
    [Serializable]
    public struct ButtonParam
    {
        public bool isFavorited;
        public Action<int> onSendFavorite;
        public Action onRequstNextEpisode;
    }

    [SerializeField] private UIAssetLoading storyImage;
    [SerializeField] private WordCut storyName;
    [SerializeField] private WordCut episodeName;
    [SerializeField] private WordCut author;
    [SerializeField] private WordCut artist;
    [Space(5), Header("Buttons"), SerializeField] private Toggle favoriteToggle;
    [SerializeField] private ButtonManager nextButton;
    [SerializeField] private ButtonManager toBeContinueButton;

    public void Setup(UILightNovel.ShortStoryDetailParam param)
    {
        if (storyName)
        {
            storyName.SetMessage(param.StoryName);
        }

        if (episodeName)
        {
            episodeName.SetMessage(param.EpisodeName);
        }

        if (author)
        {
            var text = string.Join(", ", param.Authors);
            author.SetMessage(text);
        }

        if (artist)
        {
            var text = string.Join(", ", param.Artists);
            artist.SetMessage(text);
        }

        if (storyImage)
        {
            storyImage.LoadImage(param.LoadImage, false);
        }

        ButtonParam buttonParam = param.ButtonParams;

        if (favoriteToggle)
        {
            favoriteToggle.onValueChanged.RemoveAllListeners();
            // Assigning isOn after the removal and before the new AddListener shows the stored
            // state without calling any favorite callback.
            favoriteToggle.isOn = buttonParam.isFavorited;
            // Earlier listeners are cleared first, so calling Setup again on the same view does not
            // stack handlers or fire an earlier onSendFavorite.
            favoriteToggle.onValueChanged.AddListener((isOn) =>
            {
                buttonParam.onSendFavorite?.Invoke(isOn ? 1 : 0);
            });
        }

        // The recommend action wraps a NetworkHelper request with a fixed argument and runs only
        // when the to-be-continue button is clicked.
        SetupNextEpisodeStatus(buttonParam.onRequstNextEpisode, () => { NetworkHelper.SendRequestStoryMoreNotHome("แนะนำ"); }, param.IsLastEpisode);
    }

    private void SetupNextEpisodeStatus(Action onPlayNext, Action onRequestRecommend, bool isLastEp)
    {
        // On the last episode only the to-be-continue button is shown, otherwise only the next
        // button, so when both are assigned exactly one is active.
        if (isLastEp)
        {
            if (toBeContinueButton)
            {
                toBeContinueButton.AddAndReplaceListener(() =>
                {
                    onRequestRecommend?.Invoke();
                }, false);
                toBeContinueButton.gameObject.SetActive(true);
            }

            if (nextButton)
            {
                nextButton.gameObject.SetActive(false);
            }
        }
        else
        {
            if (nextButton)
            {
                nextButton.AddAndReplaceListener(() =>
                {
                    onPlayNext?.Invoke();
                }, false);
                nextButton.gameObject.SetActive(true);
            }

            if (toBeContinueButton)
            {
                toBeContinueButton.gameObject.SetActive(false);
            }
        }
    }
}
