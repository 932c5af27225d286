/*
 * Drives the story detail page. Setup wires the header buttons (favorite, donate, share, suggest)
 * from a Param, and the other public methods forward data to child views such as the cover,
 * chapter, progression, info, collection, story pass and currency panels. Most forwarders check
 * their reference first, so an unassigned child view just skips that call. Each of the four
 * SetupProgression overloads picks one progression page, sets the chapter widgets to match and
 * then calls the param's UpdateMenu. They read the storyViewType saved by Setup, so Setup is
 * expected to run before them.
 */
using Pritaza.UIKit;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryContent : MonoBehaviour
{
    public struct CategoryParam
    {
        public bool IsHide;
        public Action<Transform, GameObject> OnCreateRecommendNextStoryCategory;
    }

    public enum Pages
    {
        Chapter,
        Info,
        Collection
    }

    public struct Param
    {
        public string StoryName;
        public SceneStoryState.StoryViewType StoryViewType;
        public Action OnFavorite;
        public bool IsFavorite;
        public Action OnDonate;
        public Action OnShare;
        public Action OnLanguage;
        public Action OnRequestRecommend;
        public StoryContent.StoryStatus status;
    }

    [SerializeField] private UIStoryCover storyCover;
    [SerializeField] private UIChapter chapter;
    [SerializeField] private UIStoryProgression storyProgression;
    [SerializeField] private UIStoryInfo storyInfo;
    [SerializeField] private UICollection collection;
    [SerializeField] private UIStoryScroll storyScroll;
    [SerializeField] private UIStoryPass storyPass;
    [SerializeField] private GameObject currentChapterObj;
    [SerializeField] private UIStoryViewUnlockAllEpisode _storyUnlockAll;
    [SerializeField] private UIStoryCurrency _storyCurrency;

    [SerializeField] private ScrollRect scroll;

    [SerializeField] private Transform categoryParent;
    [SerializeField] private GameObject categoryTemplate;

    [Header("Buttons") ]

    [SerializeField] private ButtonManager favoriteButton;
    /// <summary>
    /// Read from the favorite button's GameObject in Setup. Page 1 shows the favorited state and
    /// page 0 the other.
    /// </summary>
    private PageSelecter favoritePageSelecter;

    [SerializeField] private ButtonManager donateButton;
    [SerializeField] private ButtonManager shareButton;
    [SerializeField] private ButtonManager suggestStoriesButton;
    [SerializeField] private ButtonManager checkpointButton;
    [SerializeField] private ButtonManager languageButton;

    private SceneStoryState.StoryViewType storyViewType;


    /// <summary>
    /// Local copy of the favorite state, flipped on each favorite click after OnFavorite runs so
    /// the icon follows the click.
    /// </summary>
    private bool isFavorite;

    public UIStoryScroll GetStoryScroll()
    {
        return storyScroll;
    }

    public void Setup(Param param)
    {
        if (storyCover != null)
        {
            var storyCoverParam = new UIStoryCover.Param()
            {
                StoryName = param.StoryName
            };

            storyCover.Setup(storyCoverParam);
            // storyViewType is stored here only when storyCover is assigned.
            storyViewType = param.StoryViewType;
        }

        // Set before the favorite listener is wired and the selector is updated, since both read
        // it.
        isFavorite = param.IsFavorite;

        if (favoriteButton)
        {
            favoriteButton.AddAndReplaceListener(() =>
            {
                param.OnFavorite?.Invoke();

                isFavorite = !isFavorite;
                UpdateFavoriteSelecter();
            });

            // The selector must be fetched before this first UpdateFavoriteSelecter call, or that
            // call returns early and the icon keeps its old page.
            favoriteButton.TryGetComponent(out favoritePageSelecter);
            UpdateFavoriteSelecter();
        }

        if (donateButton)
        {
            donateButton.AddAndReplaceListener(param.OnDonate);
        }

        if (shareButton)
        {
            bool shouldShow = false;
            // shouldShow is fixed to false, so the share button is hidden on every Setup even
            // though its listener is still replaced.
            shareButton.gameObject.SetActive(shouldShow);
            shareButton.AddAndReplaceListener(param.OnShare);
        }

        if (suggestStoriesButton != null)
        {
            // Suggestions are offered only while status is neither ToBeContinue nor Complete.
            suggestStoriesButton.gameObject.SetActive(param.status != StoryContent.StoryStatus.ToBeContinue && param.status != StoryContent.StoryStatus.Complete);
        }
        // activeSelf is read just after the SetActive above, so the listener is attached only when
        // the button was made visible.
        if (suggestStoriesButton != null && suggestStoriesButton.gameObject.activeSelf)
        {
            suggestStoriesButton.AddAndReplaceListener(param.OnRequestRecommend);
        }

    }

    /// <summary>
    /// Maps isFavorite to the selector page and does nothing when the favorite button has no
    /// PageSelecter.
    /// </summary>
    private void UpdateFavoriteSelecter()
    {
        if (!favoritePageSelecter)
        {
            return;
        }


        favoritePageSelecter.SetSelectPage(isFavorite ? 1 : 0);
    }

    public void SetupCover(Action<Action<Sprite>> loadCover)
    {
        if (storyCover != null)
        {
            storyCover.SetupCover(loadCover);
        }
    }

    public void SetDefaultCover()
    {
        if (storyCover != null)
        {
            storyCover.SetDefaultCover();
        }
    }

    public void SetupChapter(UIChapter.Param param)
    {
        if (chapter != null)
        {
            chapter.Setup(param);
        }
    }

    /// <summary>
    /// No-progress view: the current-chapter block and the require-story marker follow
    /// RequireStory. In Index view the chapter name turned on here is hidden again.
    /// </summary>
    public void SetupProgression(UIStoryProgression.NoProgressParam param)
    {
        if (storyProgression != null)
        {
            storyProgression.SetupNew(param);
            storyProgression.SetPage(UIStoryProgression.Pages.NoProgression);
        }

        if (chapter != null)
        {
            chapter.ActiveChapterName(true);
            chapter.ActiveToBeContinue(false);
            chapter.ActiveRequireStory(param.RequireStory);
        }

        if (currentChapterObj != null)
        {
            currentChapterObj.SetActive(param.RequireStory);
            if (storyViewType == SceneStoryState.StoryViewType.Index)
            {
                chapter.ActiveChapterName(false);
            }
        }

        param.UpdateMenu?.Invoke();
    }

    /// <summary>
    /// In-progress view: the chapter name and the current-chapter block are on, and the
    /// to-be-continue and require-story markers are off.
    /// </summary>
    public void SetupProgression(UIStoryProgression.InProgressParam param)
    {
        if (storyProgression != null)
        {
            storyProgression.SetupInProgress(param);
            storyProgression.SetPage(UIStoryProgression.Pages.InProgress);
        }

        if (chapter != null)
        {
            chapter.ActiveChapterName(true);
            chapter.ActiveToBeContinue(false);
            chapter.ActiveRequireStory(false);
        }

        if (currentChapterObj != null)
        {
            currentChapterObj.SetActive(true);
        }

        param.UpdateMenu?.Invoke();
    }

    /// <summary>
    /// To-be-continue view: the chapter shows ToBeContinueMessage in place of the chapter name.
    /// </summary>
    public void SetupProgression(UIStoryProgression.ToBeContinueParam param)
    {
        if (storyProgression != null)
        {
            storyProgression.SetupToBeContinue(param);
            storyProgression.SetPage(UIStoryProgression.Pages.ToBeContinue);
        }

        if (chapter != null)
        {
            chapter.UpdateToBeContinue(param.ToBeContinueMessage);
            chapter.ActiveChapterName(false);
            chapter.ActiveToBeContinue(true);
            chapter.ActiveRequireStory(false);
        }

        if (currentChapterObj != null)
        {
            currentChapterObj.SetActive(true);
        }

        param.UpdateMenu?.Invoke();
    }

    /// <summary>
    /// Ending view: all three chapter markers are off while the current-chapter block stays
    /// visible.
    /// </summary>
    public void SetupProgression(UIStoryProgression.EndingParam param)
    {
        if (storyProgression != null)
        {
            storyProgression.SetupEnding(param);
            storyProgression.SetPage(UIStoryProgression.Pages.Ending);
        }

        if (chapter != null)
        {
            chapter.ActiveChapterName(false);
            chapter.ActiveToBeContinue(false);
            chapter.ActiveRequireStory(false);
        }

        if (currentChapterObj != null)
        {
            currentChapterObj.SetActive(true);
            if (storyViewType == SceneStoryState.StoryViewType.Index)
            {
                chapter.ActiveChapterName(false);
            }
        }

        param.UpdateMenu?.Invoke();
    }

    public void SetupRecommendNextStoryCategory(CategoryParam param)
    {
        if (!categoryParent)
        {
            return;
        }

        // Destroy is deferred to the end of the frame, so the old children still sit under
        // categoryParent when the callback below runs.
        for (int i = categoryParent.childCount - 1; i >= 0; i--)
        {
            Destroy(categoryParent.GetChild(i).gameObject);
        }

        categoryParent.gameObject.SetActive(!param.IsHide);

        // The callback receives the parent and the template and is left to build the new category
        // entries.
        param.OnCreateRecommendNextStoryCategory?.Invoke(categoryParent, categoryTemplate);
    }

    public void SetupResetStory(bool canReset, Action onReset)
    {
        if (storyProgression != null)
        {
            storyProgression.SetupReset(canReset, onReset);
        }
    }

    public void SetupCheckpoint(bool show, Action onClick)
    {
        if (checkpointButton)
        {
            // The click action is replaced on every call, whether or not the button is shown.
            checkpointButton.AddAndReplaceListener(onClick);
            checkpointButton.gameObject.SetActive(show);
        }
    }

    public void SetupLanguage(bool show, Action onClick)
    {
        if (languageButton)
        {
            languageButton.AddAndReplaceListener(onClick);
            languageButton.gameObject.SetActive(show);
        }
    }

    public void SetupStoryCurrency(UIStoryCurrency.SetupParam param)
    {
        if (_storyCurrency)
        {
            _storyCurrency.Setup(param);
        }
    }

    /// <summary>
    /// Forwards count to the collection's PreSetup. AssignCollectionData then passes the item
    /// params with their gallery unlock data.
    /// </summary>
    public void PreSetupCollection(int count)
    {
        if (collection != null)
        {
            collection.PreSetup(count);
        }
    }

    public void AssignCollectionData(UICollection.Param[] param, GalleryUnlockData[] galleryUnlockDatas)
    {
        if (collection != null)
        {
            collection.AssignData(param, galleryUnlockDatas);
        }
    }

    public void SetupStoryInfo(UIStoryInfo.Param param)
    {
        if (storyInfo != null)
        {
            storyInfo.Setup(param);
        }
    }

    public void SetupStoryScroll(UIHomeHeader header)
    {
        if (storyScroll != null)
        {
            storyScroll.Setup(header);
        }
    }

    public void SetupStoryPass(UIStoryPass.Param param)
    {
        if (storyPass != null)
        {
            storyPass.Setup(param);
        }
    }

    public void IsScrollFade(bool value)
    {
        if (storyScroll != null)
        {
            storyScroll.IsScroll(value);
        }
    }

    public void ResetScrollPosition()
    {
        if (scroll != null)
        {
            // A normalized vertical position of 1 is the top of a ScrollRect.
            scroll.verticalNormalizedPosition = 1f;
        }
    }

    public void SetupUnlockAll(bool isEnded, StoryCategoryType storyCategory, int discount, bool isUnlocked, Action onButtonClicked)
    {
        if (_storyUnlockAll)
        {
            // The unlock-all panel is offered only for an ended light novel that is not yet
            // unlocked. Every other case hides it.
            if (storyCategory == StoryCategoryType.light_novel && isEnded && !isUnlocked)
            {
                // Show is passed to Setup as a callback rather than called here, so the panel
                // appears only when Setup invokes it.
                _storyUnlockAll.Setup(discount, onButtonClicked, () =>
                {
                    _storyUnlockAll.Show();
                });
            }
            else
            {
                _storyUnlockAll.Hide();
            }
        }
    }

    public void SetupStoryCurrencyImage(Sprite spr, CurrencyType type)
    {
        // Only Ticket and Diamond have an image slot, and other currency types are ignored.
        switch (type)
        {
            case CurrencyType.Ticket:
                _storyCurrency.SetTicketImage(spr);
                break;
            case CurrencyType.Diamond:
                _storyCurrency.SetDiamondImage(spr);
                break;
        }
    }

    public void SetupStoryDiamond(int value)
    {
        if (_storyCurrency)
        {
            _storyCurrency.SetDiamondValue(value);
        }
    }

    public void SetupStoryTicket(int value)
    {
        if (_storyCurrency)
        {
            _storyCurrency.SetTicketValue(value);
        }
    }
}
