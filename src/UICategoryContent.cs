/*
 * Builds the home screen's category rows from plain story data and keeps a list of the rows it
 * creates for later lookup. Each Setup…Content method checks its input and then hands off to
 * CreateCategory, or for the continue row to its own copy loop. That path removes the placeholder,
 * instantiates a template under UICategoryParent, copies each StoryParam into the row's own
 * parameter type and registers the row in categoryList. Setup should run first so that vertical
 * scroll changes are reported and the parent's page index callback is wired. ClearAllCategory
 * empties both the hierarchy and the list before a rebuild, and the vertical scroll returns to the
 * top whenever the object is enabled or disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICategoryContent : MonoBehaviour
{
    [SerializeField] private UIContinueCategory continueTemplate;
    [SerializeField] private UICategory categoryTemplate;
    [SerializeField] private GameObject recommendCategoryTemplate;
    [SerializeField] private UICategoryParent categoryParent;
    /// <summary>
    /// Shown until the first real row is created; RemovePlaceHolderCategory destroys it and
    /// ClearAllCategory spares children with its name.
    /// </summary>
    [SerializeField] private GameObject placeholderCategory;
    [SerializeField] private ScrollRect scroll;
    [SerializeField] private RectTransform rect;
    [SerializeField] private SwipeMenu swipeMenu;
    [SerializeField] private UICategorySelect categorySelect;
    /// <summary>
    /// When assigned, SetupCagetoryContent builds rows on request through it instead of all at
    /// once.
    /// </summary>
    [SerializeField] private UILazyLoad categoryLazyLoad;

    public ScrollRect GetScroll() => scroll;

    public RectTransform GetRect() => rect;

    public SwipeMenu GetSwipeMenu() => swipeMenu;

    public UICategorySelect GetCategorySelect() => categorySelect;

    public record SetupParam
    {
        public Action<float> OnScroll;
        public Action<int, bool> OnCategoryIndexChanged;
    }

    public void Setup(SetupParam param)
    {
        if (scroll)
        {
            // Reports the content's anchored y rather than the normalized value the listener
            // receives, so callers get a position in content units.
            scroll.onValueChanged.AddListener(val =>
            {
                if (rect && scroll.content)
                {
                    var contentY = scroll.content.anchoredPosition.y;
                    param.OnScroll?.Invoke(contentY);
                }
            });
        }

        if (categoryParent)
        {
            // safeAreaHeight keeps its default of 0 here, and UICategoryParent.Setup ignores
            // repeat calls, so only the first Setup call's index callback takes effect.
            categoryParent.Setup(new UICategoryParent.SetupParam { onIndexChanged = param.OnCategoryIndexChanged });
        }
    }

    public void ResetSelectingIndex()
    {
        if (categoryParent)
        {
            // Only records index 0 as selected; nothing scrolls, unlike SelectCategoryByIndex.
            categoryParent.SetSelectIndex(0);
        }
    }

    public void SelectCategoryByIndex(int index)
    {
        if (categoryParent)
        {
            // Starts an animated horizontal scroll in the parent, which reports the new index with
            // its second flag false.
            categoryParent.ScrollToIndex(index);
        }
    }

    public void LoadStoryToMin(int index)
    {
        // categoryList holds rows in creation order, so index is a creation position; out-of-range
        // values are ignored.
        if (index < 0 || index >= categoryList.Count) return;
        categoryList[index].LoadStoryToMinCount();
    }
    
    public struct ContinueCategoryParam
    {
        public string Name;
        public StoryParam[] StoryData;
        public Action OnSeeAll;
    }
    
    public struct FavoriteCategoryParam
    {
        public int UserId;
        public string Name;
        public StoryParam[] StoryData;
        public Action OnSeeAll;
    }
    
    public struct RecommendedNextStoryParam
    {
        public int UserId;
        public string Name;
        public StoryParam[] StoryData;
    }

    /// <summary>
    /// Source data shared by every row type; each row copies only the fields it uses.
    /// </summary>
    public struct StoryParam
    {
        public int Id;
        public string Name;
        public string[] Authors;
        public StoryEpisodeUpdateStatus UpdateStatus;
        public bool IsNew;
        public bool HaveNewEpisode;
        public bool IsHot;
        public bool IsLightNovel;
        public DateTime UpdateAt;
        public DateTime? StoryPassTimer;
        public Action<Action<Sprite>> LoadThumbnail;
        public Action<Action<Sprite>>[] LoadFlags;
        public Action Callback;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> SubscribeOnStoryPassCooldownTimer;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> UnsubscribeOnStoryPassCooldownTimer;
    }

    public void SetupContinueCategoryContent(int userId, ContinueCategoryParam param, UICategoryParent overrideParent = null)
    {
        var parent = overrideParent == null ? categoryParent : overrideParent;
        // A missing parent or template, or a null or empty story list, returns before anything
        // changes, so the placeholder stays in place.
        if (parent == null || continueTemplate == null) return;
        if (param.Equals(null)) return;
        if (param.StoryData == null) return;
        if (param.StoryData.Length == 0) return;
        // Removed before the first row is added so it never sits among real rows.
        RemovePlaceHolderCategory();
        // AddChild also marks the parent so its height is recomputed in its next LateUpdate.
        var obj = parent.AddChild(continueTemplate.gameObject);
        var category = obj.GetComponent<UIContinueCategory>();

        if (category != null)
        {
            var params_ = new UIContinueCategory.StoryParam[param.StoryData.Length];
            for (int i = 0; i < params_.Length; i++)
            {
                // story is a fresh copy in each iteration, so each lambda below calls its own
                // story's delegates, and a null delegate is skipped instead of invoked.
                var story = param.StoryData[i];
                params_[i].Id = story.Id;
                params_[i].Name = story.Name;
                params_[i].LoadThumbnail = callback => { story.LoadThumbnail?.Invoke(callback); };
                params_[i].Callback = () => { story.Callback?.Invoke(); };
                params_[i].UpdateStatus = story.UpdateStatus;
                params_[i].UpdateAt = story.UpdateAt;
            }

            // Continue rows are not added to categoryList, so GetCategory, LoadStoryToMin and
            // StartLazyLoad never reach them.
            category.Setup(userId, new UIContinueCategory.CategoryParam
            {
                CategoryName = param.Name,
                StoryParams = params_,
                SeeAll = param.OnSeeAll
            });
        }
    }
    
    public void SetupCagetoryContent(int userId, CategoryParam[] param)
    {
        // Recommended entries use recommendCategoryTemplate; the others pass null and fall back to
        // categoryTemplate. Both keep See All visible unless the row has no stories.
        void CreateCagetoryContent(CategoryParam data)
        {
            if (data.IsRecommend)
            {
                CreateCategory(userId, 
                    new UICategory.StoryParam[data.StoryData.Length], 
                    data.StoryData,
                    data.Name, 
                    data.OnSeeAll, 
                    false, 
                    null, recommendCategoryTemplate);
                return;
            }
            CreateCategory(userId,
                new UICategory.StoryParam[data.StoryData.Length],
                data.StoryData,
                data.Name,
                data.OnSeeAll,
                false,
                null, null);
        }

        if (categoryLazyLoad)
        {
            // The loader receives the entry count, 5 and a builder for one index; indices outside
            // the array are ignored. Rows appear when the loader asks for them, so their order in
            // categoryList follows the loader's calls.
            categoryLazyLoad.Setup(param.Length, 5, index =>
            {
                if (index < 0 || index > param.Length - 1) return;
                var data = param[index];
                CreateCagetoryContent(data);
            });
        }
        else
        {
            // Without a loader every entry is built at once, in array order.
            foreach (var data in param)
            {
                CreateCagetoryContent(data);
            }
        }
    }
    
    public struct CategoryParam
    {
        public string Name;
        public bool IsRecommend;
        public StoryParam[] StoryData;
        public Action OnSeeAll;
    }
    
    public void SetupProfileStoryCagetoryContent(FavoriteCategoryParam param, 
        Transform overrideCategoryParent = null, 
        GameObject overrideCategory = null, 
        bool showSeeAll = false)
    {
        if (param.Equals(null)) return;
        if (param.StoryData == null) return;
        
        var userId = param.UserId;
        var params_ = new UICategory.StoryParam[param.StoryData.Length];
        var datas = param.StoryData;
        var name = param.Name;
        var onSeeAll = param.OnSeeAll;
        // CreateCategory takes a hide flag, so showSeeAll is inverted; by default See All is
        // hidden. Unlike the other setups, an empty story array still creates a row, which
        // CreateCategory marks with See All hidden.
        var hideSeeAll = !showSeeAll;
        var overrideCategoryParent_ = overrideCategoryParent;
        var overrideCategory_ = overrideCategory;

        this.CreateCategory(userId, 
            params_, 
            datas, 
            name, 
            onSeeAll, 
            hideSeeAll, 
            overrideCategoryParent_, 
            overrideCategory_);
    }
    
    public void SetupRecommendedNextStoryCagetoryContent(RecommendedNextStoryParam param, Transform overrideCategoryParent = null, GameObject overrideCategoryTemplate = null)
    {
        if (param.Equals(null)) return;
        if (param.StoryData == null) return;
        if (param.StoryData.Length == 0) return;
        // This row never shows See All and gets no handler.
        CreateCategory(param.UserId, 
            new UICategory.StoryParam[param.StoryData.Length], 
            param.StoryData, 
            param.Name, 
            null, 
            hideSeeAll: true,
            overrideCategoryParent: overrideCategoryParent, 
            overrideCategoryTemplate: overrideCategoryTemplate);
    }

    private void RemovePlaceHolderCategory()
    {
        if (placeholderCategory == null) return;
        // DestroyImmediate takes effect at once, so later checks of the field treat it as null and
        // return early.
        DestroyImmediate(placeholderCategory);
    }
    
    /// <summary>
    /// Rows made by CreateCategory, in creation order; the index space for GetCategory,
    /// LoadStoryToMin and StartLazyLoad.
    /// </summary>
    private List<UICategory> categoryList = new List<UICategory>();
    
    private void CreateCategory(int UserId,
        UICategory.StoryParam[] storyParams,
        StoryParam[] storyData,
        string categoryName,
        Action onSeeAll,
        bool hideSeeAll = false,
        Transform overrideCategoryParent = null,
        GameObject overrideCategoryTemplate = null)
    {
        // An override template without a UICategory component yields null and nothing is created;
        // there is no fallback to categoryTemplate.
        var template = overrideCategoryTemplate != null ?
            overrideCategoryTemplate.GetComponent<UICategory>() :
            categoryTemplate;
        if (template == null) return;
        RemovePlaceHolderCategory();

        UICategory obj;
        // Without an override parent the row goes under categoryParent through AddChild; with one
        // it is instantiated directly under that transform and categoryParent's children are
        // untouched.
        if (overrideCategoryParent == null)
        {
            obj = categoryParent.AddChild(template.gameObject).GetComponent<UICategory>();
        }
        else
        {
            obj = Instantiate(template, overrideCategoryParent);
        }
        
        var category = obj.GetComponent<UICategory>();

        if (category != null)
        {
            // storyParams is filled in place and must be no longer than storyData; every caller
            // allocates it with storyData's length.
            for (int i = 0; i < storyParams.Length; i++)
            {
                var story = storyData[i];
                storyParams[i].Id = story.Id;
                storyParams[i].Name = story.Name;
                storyParams[i].Authors = story.Authors;
                storyParams[i].LoadThumbnail = callback => { story.LoadThumbnail?.Invoke(callback); };
                storyParams[i].Callback = () => { story.Callback?.Invoke(); };
                storyParams[i].StoryPassTimer = story.StoryPassTimer;
                storyParams[i].SubscribeOnStoryPassCooldownTimer = story.SubscribeOnStoryPassCooldownTimer;
                storyParams[i].UnsubscribeOnStoryPassCooldownTimer = story.UnsubscribeOnStoryPassCooldownTimer;
                storyParams[i].UpdateStatus = story.UpdateStatus;
                storyParams[i].UpdateAt = story.UpdateAt;
                storyParams[i].IsNew = story.IsNew;
                storyParams[i].HaveNewEpisode = story.HaveNewEpisode;
                storyParams[i].IsHot = story.IsHot;
                storyParams[i].IsLightNovel = story.IsLightNovel;
                storyParams[i].LoadFlag = story.LoadFlags;
                
            }

            // The last child of categoryParent, which is the new row when it was added there.
            // Example: with two rows present, the third gets index 2. With an override parent it
            // is still categoryParent's last child.
            var _index = categoryParent != null ?
                categoryParent.GetChildCount() - 1 :
                -1;

            // Only the row at index 0 requests an initial count of 9; the rest start at 0. A row
            // with no stories always hides See All. CheckCondition is true only while the parent
            // is not mid-scroll and has that index selected.
            category.Setup(new UICategory.CategoryParam
            {
                CategoryName = categoryName,
                HideSeeAll = storyParams.Length == 0 ? true : hideSeeAll,
                SeeAll = () => { onSeeAll?.Invoke(); },
                StoryParams = storyParams,
                UserId = UserId,
                InitialCount = _index == 0 ? 9 : 0,
                ScrollRect = scroll,
                Index = _index,
                UpdateContentHeight = newHeight =>
                {
                    if (categoryParent)
                    {
                        categoryParent.UpdateContentHeight();
                    }
                },
                CheckCondition = index =>
                {
                    return categoryParent != null &&
                           !categoryParent.Scrolling &&
                           categoryParent.SelectingIndex == index;
                }
            });
            categoryList.Add(category);
            // Rebuilds the scroll content layout immediately so sizes are correct in this same
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content);
        }
    }

    public void ClearAllCategory()
    {
        if (!categoryParent) return;
        // Walks backwards because DestroyChild with immediate set removes children at once, which
        // would shift the remaining indices in a forward loop.
        for (var i = categoryParent.GetChildCount() - 1; i >= 0; i--)
        {
            var delChild = categoryParent.GetChild(i).gameObject;
            // Children sharing the placeholder's name are kept, so an existing placeholder
            // survives the clear.
            if (placeholderCategory == null || 
                placeholderCategory != null && delChild.name != placeholderCategory.name)
            {
                categoryParent.DestroyChild(i, true);
            }
        }

        // Emptied after destruction so GetCategory and LoadStoryToMin no longer return removed
        // rows.
        categoryList.Clear();
        if (categorySelect)
        {
            categorySelect.ClearChild();
        }
        
    }
    
    protected void OnDisable()
    {
        // Enable and disable both reset the list to the top, whatever position it was left at.
        SetScrollPosition(1f);
    }
    
    protected void OnEnable()
    {
        SetScrollPosition(1f);
    }
    private void SetScrollPosition(float pos)
    {
        if (scroll != null)
        {
            // Stopping inertia first keeps leftover velocity from moving the content off the new
            // position; 1 is the top of a vertical ScrollRect.
            scroll.StopMovement();
            scroll.verticalNormalizedPosition = Math.Clamp(pos, 0f, 1f);
        }
    }

    public void StartLazyLoad()
    {
        foreach (var category in categoryList)
        {
            // Covers only rows in categoryList, so continue rows are not included.
            category.SetReadyLazyLoad();
        }
    }

    public UICategory GetCategory(int index)
    {
        // An out-of-range index returns null instead of throwing.
        if (index < 0 || index >= categoryList.Count)
        {
            return null;
        }

        return categoryList[index];
    }
}
