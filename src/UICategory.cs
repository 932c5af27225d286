/*
 * Builds one category row of story cards and reports its size to the caller. Setup stores the
 * category data and either creates every card at once or hands creation to UILazyLoad, which asks
 * for cards by index. After each lazy card the layout is rebuilt and the new height is passed to
 * UpdateContentHeight. The other public methods read the row's height and loaded count and push
 * loading up to a minimum of twelve cards. CreateStory maps each StoryParam onto UIStory.Param for
 * the card it instantiates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pritaza.UIKit;

public class UICategory : MonoBehaviour
{
    public struct CategoryParam
    {
        public ScrollRect ScrollRect;
        public StoryParam[] StoryParams;
        public int InitialCount;
        public string CategoryName;
        public int UserId;
        public bool HideSeeAll;
        public bool HideLoading;
        public Action SeeAll;
        public int Index;
        public Action<float> UpdateContentHeight;
        public Func<int,bool> CheckCondition;
    }

    public struct StoryParam
    {
        public int Id;
        public string Name;
        public string[] Authors;
        public string Category;
        public StoryEpisodeUpdateStatus UpdateStatus;
        public bool IsNew;
        public bool HaveNewEpisode;
        public bool IsHot;
        public bool IsLightNovel;
        public DateTime UpdateAt;
        public DateTime? StoryPassTimer;
        public Action<Action<Sprite>> LoadThumbnail;
        public Action<Action<Sprite>>[] LoadFlag;
        public Action Callback;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> SubscribeOnStoryPassCooldownTimer;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> UnsubscribeOnStoryPassCooldownTimer;
    }

    public string CategoryName { get; private set; } = "";
    public UILazyLoad LazyLoad
    {
        get { return lazyLoad; }
    }

    [SerializeField]
    private Text title;
    [SerializeField]
    private ButtonManager seeAll;
    [SerializeField]
    private Transform parent;
    [SerializeField]
    private GameObject storyTemplate;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private PageSelecter pageSelecter;
    [SerializeField]
    private UILazyLoad lazyLoad;

    private int userId = -1;
    private StoryParam[] storyParams;
    /// <summary>
    /// Read by the CheckCondition callback when lazy loading calls it, not when Setup ran.
    /// </summary>
    private int index = -1;

    private const int STORY_LOAD_MIN = 12;

    public void Setup(CategoryParam param)
    {
        userId = param.UserId;
        storyParams = param.StoryParams;
        index = param.Index;
        // Page 0 for an empty or missing category, page 1 otherwise.
        if (pageSelecter != null)
            pageSelecter.SetSelectPage(storyParams == null || storyParams.Length == 0 ? 0 : 1);
        
        // Comparing with default(CategoryParam) compares every field, so only a Param with all
        // fields at their defaults stops here; user, stories, index and page are already stored by
        // then.
        if (storyTemplate == null || parent == null || param.Equals(default(CategoryParam)))
        {
            return;
        }

        if (title != null)
            title.text = param.CategoryName; 

        CategoryName = param.CategoryName;
        
        if (seeAll != null)
        {
            seeAll.gameObject.SetActive(!param.HideSeeAll);
            seeAll.AddAndReplaceListener(() =>
            {
                param.SeeAll?.Invoke();
            });
        }

        if (scrollRect != null)
        {
            // A null StoryParams throws here; with three or fewer stories the row does not scroll.
            scrollRect.enabled = param.StoryParams.Length > 3;
        }

        if (lazyLoad)
        {
            // Lazy loading gets the outer ScrollRect from the Param, not this row's own
            // scrollRect, plus the total and initial counts, a per-index creator, an analytics
            // report and a readiness check.
            lazyLoad.Setup(param.ScrollRect, storyParams.Length, param.InitialCount, (index) =>
            {
                CreateStory(userId, storyParams[index], false);
                // The canvas update and the immediate rebuild make sizeDelta.y include the card
                // just added before the height is reported.
                Canvas.ForceUpdateCanvases();
                if (transform.TryGetComponent(out RectTransform rectTransform))
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
                    param.UpdateContentHeight?.Invoke(rectTransform.sizeDelta.y);
                }
            },delegate
            {
                if (lazyLoad.LoadedPercent > 0)
                {
                    // The slide is reported only once some share of the row has loaded.
                    GameFirebase.LobbySlide(-1, param.CategoryName, lazyLoad.LoadedPercent);
                }
            }, () => 
            {
                // A missing CheckCondition counts as false.
                return  param.CheckCondition?.Invoke(this.index)??false;
            });
        }
        else if (storyParams != null)
        {
            foreach (var storyParam in storyParams)
            {
                // Without a lazy loader, every story is created at once with its loading indicator
                // not hidden.
                CreateStory(userId, storyParam, false);
            }
        }
    }

    public void SetReadyLazyLoad()
    {
        if (lazyLoad != null)
        {
            lazyLoad.SetReady(true);
        }
    }

    private float GetLazyLoadPlaceholderHeight()
    {
        if (lazyLoad == null)
        {
            return 0f;
        }

        return lazyLoad.GetLoadingPlaceholderHeight();
    }

    public RectTransform GetContent()
    {
        return parent as RectTransform;
    }

    public float GetContentHeight()
    {
        var content = GetContent();
        if (content == null)
        {
            return 0f;
        }

        // Adds the lazy-load placeholder so the height counts space still to be filled: 800 plus a
        // 120 placeholder gives 920. A parent that isn't a RectTransform gives 0.
        return content.sizeDelta.y + GetLazyLoadPlaceholderHeight();
    }

    public int GetStoryLoadedCount()
    {
        if (lazyLoad == null)
        {
            return 0;
        }

        return lazyLoad.LoadedCount;
    }

    public void LoadStoryToMinCount()
    {
        if (lazyLoad == null)
        {
            return;
        }

        // Loads just the shortfall: 5 loaded asks for 7 more, and 15 loaded asks for 0.
        lazyLoad.LoadItemInstant(Mathf.Max(STORY_LOAD_MIN - lazyLoad.LoadedCount, 0));
    }

    public bool IsLoadedToMin()
    {
        if (lazyLoad == null)
        {
            return true;
        }

        // A fully loaded row counts as done even below twelve, so a short category also passes.
        return lazyLoad.IsAllLoaded || lazyLoad.LoadedCount >= STORY_LOAD_MIN;
    }

    public void CreateStory(int userId, StoryParam data, bool hideLoading)
    {
        GameObject storyObject = Instantiate(storyTemplate, parent) as GameObject;
        // The new card is already counted, so the first two cards set the grid to upper-left
        // alignment; this method never changes it back.
        if (parent.childCount < 3 && parent.TryGetComponent(out GridLayoutGroup grid))
            grid.childAlignment = TextAnchor.UpperLeft;

        UIStory story = storyObject.GetComponent<UIStory>();
        if(story != null)
            story.Setup(new UIStory.Param
            {
                UserId = userId,
                StoryId = data.Id,
                LoadThumbnail = data.LoadThumbnail,
                StoryName = data.Name,
                Authors = data.Authors,
                Category = data.Category,
                UpdateStatus = data.UpdateStatus,
                IsNewStory = data.IsNew,
                HaveNewEpisode = data.HaveNewEpisode,
                IsHot = data.IsHot,
                IsLightNovel = data.IsLightNovel,
                StoryPassTimer = data.StoryPassTimer,
                Callback = () =>
                {
                    // Wrapped in a lambda, so the card always gets a non-null Callback, and a
                    // missing one does nothing when invoked.
                    data.Callback?.Invoke();
                },
                HideLoading = hideLoading,
                SubscribeOnStoryPassCooldownTimer = data.SubscribeOnStoryPassCooldownTimer,
                UnsubscribeOnStoryPassCooldownTimer = data.UnsubscribeOnStoryPassCooldownTimer,
                UpdateAt = data.UpdateAt,
                LoadFlag = data.LoadFlag
            });
    }

    public string GetTitle()
    {
        return title.text;
    }
}
