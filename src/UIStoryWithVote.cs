using UnityEngine;
using UnityEngine.UI;
using System;

public class UIStoryWithVote : MonoBehaviour
{
    [SerializeField] private ButtonManager button;
    [SerializeField] private ButtonManager voteButton;
    
    [SerializeField] private UIAssetLoading thumbnailImage;
    
    [Header("Content Texts")]
    [Space(5)]
    [SerializeField] private WordCut storyNameText;
    [SerializeField] private UITextTMP authorText;
    [SerializeField] private WordCut categoryText;
    
    private int storyId;

    public struct Param
    {
        public int StoryId;
        public Action<Action<Sprite>> LoadThumbnail;
        public string StoryName;
        public string[] Authors;
        public string Category;
        public Action onClickCallback;
        public Action onVoteCallback;
    }
    
    /// <summary>
    /// Story id and thumbnail are set first, because an empty title returns early. When that
    /// happens, category, author, buttons and the canvas update are all skipped.
    /// </summary>
    public void Setup(Param param)
    {
        // Set story id.
        storyId = param.StoryId;
        // Setup story thumbnail.
        if (thumbnailImage != null)
            thumbnailImage.LoadImage(param.LoadThumbnail);

        string resultText;
        if (storyNameText)
        {
            // Setup Story title.
            resultText = param.StoryName;
            // If the title string is empty, do not show.
            if (resultText == "") return;
            storyNameText.SetMessage(resultText);
        }

        // Setup Story cat.
        if (categoryText && categoryText.TryGetComponent<Text>(out var text))
        {
            // The placeholder is read from the component's current text. After the first Setup it
            // is gone, so later calls leave the category unchanged.
            resultText = text.text.Replace("{category}", "|" + param.Category);
            categoryText.SetMessage(resultText);
        }

        // Setup Author.
        if (authorText && authorText.TryGetComponent<TMPro.TextMeshProUGUI>(out var author))
        {
            // A null Authors array makes string.Join throw. The placeholder is consumed on the
            // first call, just like the category.
            resultText = author.text.Replace("{author}", string.Join(", ", param.Authors));
            authorText.SetMessage(resultText);
        }

        if (button)
        {
            button.AddAndReplaceListener(()=> {param.onClickCallback?.Invoke();}, true);
        }

        if (voteButton)
        {
            voteButton.AddAndReplaceListener(() => {param.onVoteCallback?.Invoke(); });
        }
        
        // Command to update canvases for the text to get new values.
        Canvas.ForceUpdateCanvases();
    }

    public int GetStoryId()
    {
        return storyId;
    }
}
