/*
 * Fills a "more stories" panel. Setup clears the container, sets the header texts and creates one
 * story entry per StoryParam from a template. Each entry's callback also records that a story was
 * opened from this panel. Disabling the panel scrolls it back to the top.
 */
using System;
using Dml.ImageUtility;
using Dml.Tween;
using UnityEngine;
using UnityEngine.UI;

public class UIMore : MonoBehaviour
{
    [SerializeField] private Text categoryName;
    [SerializeField] private Text storyCount;
    [SerializeField] private Transform parent;
    [SerializeField] private GameObject storyTemplate;
    [SerializeField] private ScrollRect scroll;

    public bool isOpenStoryFromMore { get; private set; }

    public void SetIsOpenStoryFromMore(bool value)
    {
        isOpenStoryFromMore = value;
    }
    
    public void Setup(Param param)
    {
        // A missing template or container, or an all-default Param, makes Setup return before
        // anything is changed.
        if (storyTemplate == null || parent == null || param.Equals(default(Param))) return;

        isOpenStoryFromMore = false;

        // Children are destroyed from the last index down to the first.
        if (parent.childCount > 0)
            for (var i = parent.childCount - 1; i >= 0; i--)
                Destroy(parent.GetChild(i).gameObject);

        if(categoryName != null)
            categoryName.text = param.CategoryName;

        if(storyCount != null)
            storyCount.text = param.StoryCount;

        // StoryParams must not be null when Setup proceeds past the guard.
        foreach (var storyParam in param.StoryParams)
        {
            var storyObj = Instantiate(storyTemplate, parent);
            var uiStory = storyObj.GetComponent<UIStory>();
            if (uiStory != null)
                uiStory.Setup(new UIStory.Param
                {
                    UserId = param.UserId,
                    StoryId = storyParam.Id,
                    Authors = storyParam.Authors,
                    Category = storyParam.Category,
                    IsNewStory = storyParam.Statuses.Length > 0 && storyParam.Statuses[0] == 1,
                    IsHot = storyParam.Statuses.Length > 1 && storyParam.Statuses[1] == 1,
                    HaveNewEpisode = storyParam.Statuses.Length > 2 && storyParam.Statuses[2] == 1,
                    IsLightNovel = storyParam.IsLightNovel,
                    LoadThumbnail = storyParam.LoadThumbnail,
                    StoryName = storyParam.Name,
                    UpdateStatus = storyParam.UpdateStatus,
                    StoryPassTimer = storyParam.StoryPassTimer,
                    Callback = () =>
                    {
                        storyParam.Callback?.Invoke();
                        // The flag is set after the caller's callback runs and stays true until
                        // the next Setup or SetIsOpenStoryFromMore call.
                        isOpenStoryFromMore = true;
                    },

                    SubscribeOnStoryPassCooldownTimer = storyParam.SubscribeOnStoryPassCooldownTimer,
                    UnsubscribeOnStoryPassCooldownTimer = storyParam.UnsubscribeOnStoryPassCooldownTimer,
                });
        }
        param.OnSetUp?.Invoke();
    }

    protected void OnDisable()
    {
        // A vertical normalized position of 1 is the top of the ScrollRect, so the panel reopens
        // at the top.
        if(scroll != null) scroll.verticalNormalizedPosition = 1;
    }

    public struct Param
    {
        public int UserId;
        public string CategoryName;
        public string StoryCount;
        public StoryParam[] StoryParams;
        public Action OnSetUp;
    }

    public struct StoryParam 
    {
        public int Id;
        public string Name;
        public string Category;
        public string[] Authors;
        public uint[] Statuses;
        public bool IsLightNovel;
        public DateTime? StoryPassTimer;
        public StoryEpisodeUpdateStatus UpdateStatus;
        public Action<Action<Sprite>> LoadThumbnail;
        public Action Callback;
        
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> SubscribeOnStoryPassCooldownTimer;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> UnsubscribeOnStoryPassCooldownTimer;
    } 
}
