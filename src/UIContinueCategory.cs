/*
 * Fills a continue-reading category row: it sets the title, wires the see-all button and
 * instantiates one UIStory per StoryParam, including its update status and time. The story-pass
 * timer fields are left null. Existing children are not removed first, so repeated Setup calls
 * append to the row.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;

public class UIContinueCategory : MonoBehaviour
{
    [SerializeField] private UIText title = null;
    [SerializeField] private ButtonManager seeAll = null;
    [SerializeField] private Transform parent = null;
    [SerializeField] private GameObject storyTemplate = null;

    public void Setup(int userId, CategoryParam param)
    {
        // A default CategoryParam, or a missing template or container, returns before anything is
        // built.
        if (storyTemplate == null ||
            parent == null ||
            param.Equals(default(CategoryParam)))
        {
            return;
        }

        if (title != null)
        {
            title.text = param.CategoryName;
        }

        if (seeAll != null)
        {
            seeAll.AddListener(() =>
            {
                param.SeeAll?.Invoke();
            }, false);
        }

        foreach (var data in param.StoryParams)
        {
            var item = Instantiate(storyTemplate, parent).GetComponent<UIStory>();
            
            // Once the container holds more than three children, including any that were there
            // before this call, the StoryCategoryScrollRect on the container's parent is enabled.
            // With five new stories in an empty container this happens on the fourth. It is never
            // disabled here.
            if (parent.childCount > 3)
            {
                if (parent.parent.TryGetComponent<StoryCategoryScrollRect>(out var scroll))
                {
                    scroll.enabled = true;
                }
            }
            
            if (item != null)
            {
                item.Setup(new UIStory.Param
                {
                    UserId = userId,
                    StoryId = data.Id,
                    LoadThumbnail = data.LoadThumbnail,
                    StoryName = data.Name,
                    StoryPassTimer = null,
                    Callback = () => { data.Callback?.Invoke(); },
                    SubscribeOnStoryPassCooldownTimer = null,
                    UnsubscribeOnStoryPassCooldownTimer = null,
                    UpdateStatus = data.UpdateStatus,
                    UpdateAt = data.UpdateAt
                });
            }
        }
    }

    public struct CategoryParam
    {
        public string CategoryName;
        public StoryParam[] StoryParams;
        public Action SeeAll;
    }

    public struct StoryParam
    {
        public int Id;
        public string Name;
        public StoryEpisodeUpdateStatus UpdateStatus;
        public DateTime UpdateAt;
        public Action<Action<Sprite>> LoadThumbnail;
        public Action Callback;
    }
}
