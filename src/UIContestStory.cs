/*
 * Rebuilds a contest category's story list. Setup clears the container, fills the category texts
 * and instantiates one UIStoryWithVote per StoryParam. Clicking an item runs that story's callback
 * and then sets isOpenFromMore; Setup resets this flag, and callers can also set it directly. The
 * vote action asks the shared DialogBuilder for a vote dialog. Disabling the component scrolls the
 * list back to the top.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIContestStory : MonoBehaviour
{
    [SerializeField] private Text categoryName = null;
    [SerializeField] private Text storyCount = null;
    [SerializeField] private Transform parent = null;
    [SerializeField] private GameObject storyWithVoteTemplate = null;
    [SerializeField] private ScrollRect scroll = null;

    public bool isOpenFromMore { get; private set; }

    public void SetIsOpenStoryFromMore(bool value)
    {
        isOpenFromMore = value;
    }
    
    public void Setup(Param param)
    {
        // A default Param, or a missing template or container, stops Setup before anything is
        // cleared.
        if (storyWithVoteTemplate == null ||
            parent == null ||
            param.Equals(default(Param)))
        {
            return;
        }

        isOpenFromMore = false;

        if (parent.childCount > 0)
        {
            // Everything under parent is removed, not only items made by an earlier Setup.
            for (var i = parent.childCount - 1; i >= 0; i--)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }

        if (categoryName != null)
        {
            categoryName.text = param.CategoryName;
        }
        
        if (storyCount != null)
        {
            storyCount.text = param.StoryCount;
        }

        foreach (var data in param.StoryParams)
        {
            var item = Instantiate(storyWithVoteTemplate, parent).GetComponent<UIStoryWithVote>();
            if (item != null)
            {
                item.Setup(new UIStoryWithVote.Param
                {
                    StoryId = data.StoryId,
                    LoadThumbnail = data.LoadThumbnail,
                    StoryName = data.Name,
                    Category = data.CategoryId,
                    Authors = data.Authors,
                    onClickCallback = () =>
                    {
                        data.Callback?.Invoke();
                        // The flag is set after the callback, so code run inside the callback
                        // still sees the previous value.
                        isOpenFromMore = true;
                    },
                    onVoteCallback = () =>
                    {
                        // The same DialogBuilder is both the target of the call and an argument
                        // passed to the new dialog.
                        param.DialogBuilder.NewVoteStoryDialog(data.Name, data.StoryId, data.LoadThumbnail,
                            param.GameState, param.DialogBuilder);
                    }
                });
            }
        }
    }

    protected void OnDisable()
    {
        if (scroll != null)
        {
            // For a ScrollRect, a vertical position of 1 is the top of the range.
            scroll.verticalNormalizedPosition = 1f;
        }
    }

    public struct Param
    {
        public string CategoryName;
        public string StoryCount;
        public StoryParam[] StoryParams;
        public GameState GameState;
        public DialogBuilder DialogBuilder;
    }

    public struct StoryParam
    {
        public string CategoryId;
        public int StoryId;
        public string Name;
        public string[] Authors;
        public Action<Action<Sprite>> LoadThumbnail;
        public Action Callback;
    }
}
