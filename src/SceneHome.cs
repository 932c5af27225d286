/*
 * Runs the Home scene of a story-reading app, covering the category lobby, a story's detail page,
 * the suggested-story page, and the shop, reward, profile, inbox, gallery and search panels. A
 * static LoadScene overload first stores the shared services, then asks SceneLoader to load
 * "Home". Awake instantiates the home screen prefab, wires its panels, and subscribes to the
 * network receiver, wallet and game-state events. The loader then delivers one of three state
 * objects through OnRecvState, and the matching Setup*State method fills the panels from it. Panel
 * callbacks send network requests whose replies come back as receiver events, and fields such as
 * moreType, requestInboxMore, shopCategory, selectPage and recvHomeData carry context from each
 * request to the handler of its reply. Cleanup, run on destroy, removes what SetupScene
 * subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pritaza;
using Dml.InAppUpdate;
using Dml.Notification;
using UnityEngine;
using UnityEngine.Events;
using YamlDotNet.Serialization;

/// <summary>
/// There is one receiver interface per state type, so the scene loader can hand over whichever
/// state object the chosen LoadScene overload created, and the matching OnRecvState overload
/// handles it.
/// </summary>
public class SceneHome : MonoBehaviour, ISceneStateReceiver<SceneHomeState>, ISceneStateReceiver<SceneStoryState>,
    ISceneStateReceiver<SceneSuggestStoryState>
{
    /// <summary>
    /// SetupScene instantiates this prefab once. Every panel reference below is then taken from the
    /// UIHomeScreen component on that instance, so the prefab must carry that component or
    /// SetupScene stops early.
    /// </summary>
    [SerializeField] private GameObject homeScreenObj;
    
    /// <summary>
    /// Awake assigns this field. The static SetScene*Data methods reach the live scene through it,
    /// so they can only be called after the Home scene has woken.
    /// </summary>
    private static SceneHome sceneHome;
    /// <summary>
    /// These services are static so that LoadScene can store them before the scene object exists.
    /// Awake, the state handlers and every callback read them from here. SetSceneStoryData and
    /// SetSceneSuggestStoryData replace only the two asset fields.
    /// </summary>
    private static DelegateReceiver receiver;
    private static GameState gameState;
    private static ResourceLoader resourceLoader;
    private static AssetsLoader assetsLoader;
    private static AssetsConfig assetsConfig;
    private static Database database;
    private static DialogBuilder dialogBuilder;
    private static InAppUpdate inAppUpdate;
    private static RemoteIAP iap;
    private static Pritaza.CSP csp;

    /// <summary>
    /// Decides which list page DoRecvMoreData fills. StoryMore fills the general `more` page and
    /// RequireStory fills `storyMore`. None matches neither case, so the reply builds nothing and
    /// only closes the loading overlay.
    /// </summary>
    public enum MoreType
    {
        None,
        StoryMore,
        RequireStory,
    }

    /// <summary>
    /// Bundle of services handed to LoadScene. SetupSceneParam copies every field except UserId.
    /// </summary>
    public struct Param
    {
        public int UserId;
        public DelegateReceiver Receiver;
        public GameState GameState;
        public ResourceLoader ResourceLoader;
        public AssetsLoader AssetsLoader;
        public AssetsConfig AssetsConfig;
        public Database Database;
        public DialogBuilder DialogBuilder;
        public InAppUpdate InAppUpdate;
        public RemoteIAP IAP;
        public Pritaza.CSP CSP;
    }

    /// <summary>
    /// These are set when a collection tile is tapped in AssignCollectionData and read when the
    /// gallery reply arrives in OnRecvGalleryData. For example, MaxCount 12 stores "/12", so a
    /// reply with five unlocked entries shows "5/12".
    /// </summary>
    private string collectionName = "";
    private string maxCollectionCount = "";

    /// <summary>
    /// Only the most recent state of each kind is kept. Story callbacks read storyState when they
    /// fire, not when they were built, so a newer story state changes what older buttons act on.
    /// </summary>
    private SceneHomeState homeState;
    private SceneStoryState storyState;
    private SceneSuggestStoryState suggestStoryState;

    /// <summary>
    /// All of these are assigned in SetupScene from the instantiated screen. Most call sites check
    /// them for null or Unity's destroyed-object test before use.
    /// </summary>
    private UIHomeScreen homeScreen;
    private UICategoryContent categoryContent;
    private UIStoryContent storyContent;
    private UISuggestStoryContent suggestStoryContent;
    private UIHomeMenu homeMenu;
    private UIHomeHeader homeHeader;
    private SwipeMenu swipeMenu;
    private UIShop shop;
    private UIRewardPage rewardPage;
    private UIMailPage mailPage;
    private UIProfileContent profileContent;
    private UIMore more;
    private UIMore storyMore;
    private UIContestStory contestStory;
    private UIGallery2 gallery;
    private UIInboxMore inboxMore;
    private UIReferralGift referralGift;
    private UIReferralShop referralShop;
    private UISuggestStoryNew suggestStoryNew;
    private UIStoryEpisodeIndex storyEpIndex;
    private UIReaderPassProgress readerPass;
    private UICategorySelect categorySelect;
    private UISearch searchUI;

    /// <summary>
    /// Created in Awake before SetupScene. SetupSceneState starts its fade, and category lazy
    /// loading begins only when that fade completes.
    /// </summary>
    SceneFadeUp sceneFadeUp;

    /// <summary>
    /// This is the index returned by AndroidBackButton.AddAction when the profile edit page opens.
    /// It is passed back to RemoveAction when that page is disabled, and -1 means nothing has been
    /// queued yet.
    /// </summary>
    private int queueBackToProfileIndex = -1;
    /// <summary>
    /// Set just before each request that produces a story list, so the list reply lands on the page
    /// that matches the request.
    /// </summary>
    private MoreType moreType = MoreType.StoryMore;

    /// <summary>
    /// Stays true between RequsetInboxMore and the next inbox reply. While true, OnRecvInboxContent
    /// fills the full inbox page instead of the profile preview, then clears the flag.
    /// </summary>
    private bool requestInboxMore = false;

    /// <summary>
    /// Holds the category the next OpenShop() build should open on. OpenShop(category) writes it,
    /// and OpenShop() resets it to None after each build, so a preset applies to one build only.
    /// </summary>
    private Database.ShopCategory shopCategory = Database.ShopCategory.None;

    /// <summary>
    /// True while the lobby list holds current home data. The story and suggested-story states set
    /// it false, so the Novel menu button then requests fresh home data instead of only switching
    /// pages.
    /// </summary>
    private bool recvHomeData = true;
    /// <summary>
    /// There is one flag per scroll-depth analytics milestone (25, 50, 75 and 100 percent). Each
    /// flag is set when the list passes that depth going down and cleared when it passes back up,
    /// so each crossing is logged once per direction.
    /// </summary>
    private bool isScroll25 = false;
    private bool isScroll50 = false;
    private bool isScroll75 = false;
    private bool isScroll100 = false;

    /// <summary>
    /// RequestHome writes the page to return to. SetupHome reads it when the home data comes back,
    /// to reselect the matching bottom-menu entry.
    /// </summary>
    private UIHomeScreen.Pages selectPage;

    /// <summary>
    /// Cleared each time the settings dialog is built. The dialog's DoClose hook stores the
    /// callback it hands over here.
    /// </summary>
    private Action closeSettingCallback;

    /// <summary>
    /// The fade object is made first so that SetupSceneState can use it later. SetupScene reads the
    /// static services, so LoadScene (or SetupSceneParam) must already have run.
    /// </summary>
    protected void Awake()
    {
        sceneFadeUp = Utility.NewSceneFadeUp();
        sceneHome = GetComponent<SceneHome>();
        SetupScene();
    }

    /// <summary>
    /// Removes the handlers this scene added to the shared receiver, wallet and game state, so
    /// those long-lived objects stop calling into a destroyed scene.
    /// </summary>
    protected void OnDestroy()
    {
        Cleanup();
    }

    /// <summary>
    /// The services must be stored before the scene loads, because Awake uses them as soon as the
    /// scene starts. The state object created here reaches OnRecvState(SceneHomeState) afterwards.
    /// </summary>
    public static void LoadScene(Param param, HomeStoryData3 novelData)
    {
        SetupSceneParam(param);
        SceneLoader.LoadScene<SceneHomeState>("Home", new SceneHomeState(novelData));
    }
    
    /// <summary>
    /// Same order as the home overload: the services are stored first, then the Home scene is
    /// loaded with a story state that arrives through OnRecvState(SceneStoryState).
    /// </summary>
    public static void LoadScene(Param param, SceneStoryState.StateParam stateParam)
    {
        SetupSceneParam(param);
        SceneLoader.LoadScene<SceneStoryState>("Home", new SceneStoryState(stateParam));
    }

    /// <summary>
    /// Same order again, with a suggested-story state that arrives through
    /// OnRecvState(SceneSuggestStoryState).
    /// </summary>
    public static void LoadScene(Param param, SceneSuggestStoryState.StateParam stateParam)
    {
        SetupSceneParam(param);
        SceneLoader.LoadScene<SceneSuggestStoryState>("Home", new SceneSuggestStoryState(stateParam));
    }

    /// <summary>
    /// Overwrites every static service with the new values. Param.UserId is not copied.
    /// </summary>
    private static void SetupSceneParam(Param param)
    {
        receiver = param.Receiver;
        gameState = param.GameState;
        resourceLoader = param.ResourceLoader;
        assetsLoader = param.AssetsLoader;
        assetsConfig = param.AssetsConfig;
        database = param.Database;
        dialogBuilder = param.DialogBuilder;
        inAppUpdate = param.InAppUpdate;
        iap = param.IAP;
        csp = param.CSP;
    }

    /// <summary>
    /// Refreshes the already running scene with new home data without reloading it. Unlike
    /// OnRecvState, it runs no fade and does not call SceneReady.
    /// </summary>
    public static void SetSceneHomeData(HomeStoryData3 novelData)
    {
        sceneHome.SetupHomeState(new SceneHomeState(novelData));
    }
    
    /// <summary>
    /// The asset loader and config are swapped before the story setup runs, because the cover,
    /// currency icons and gallery loads in SetupStoryState read them. The optional loadBundle lets
    /// the caller postpone those loads until its bundle is ready.
    /// </summary>
    public static void SetSceneStoryData(AssetsLoader assetsLoaderParam, AssetsConfig assetsConfigParam, SceneStoryState.StateParam stateParam, System.Action<Action> loadBundle = null)
    {
        assetsLoader = assetsLoaderParam;
        assetsConfig = assetsConfigParam;
        sceneHome.SetupStoryState(new SceneStoryState(stateParam), loadBundle);
    }

    /// <summary>
    /// The asset services are swapped first, then the suggested-story page is rebuilt in place,
    /// without a reload, fade or SceneReady call.
    /// </summary>
    public static void SetSceneSuggestStoryData(AssetsLoader assetsLoaderParam, AssetsConfig assetsConfigParam, SceneSuggestStoryState.StateParam stateParam)
    {
        assetsLoader = assetsLoaderParam;
        assetsConfig = assetsConfigParam;
        sceneHome.SetupSuggestStoryState(new SceneSuggestStoryState(stateParam));
    }

    #region ISceneStateReceiver<SceneHomeState>, ISceneStateReceiver<SceneStoryState>

    /// <summary>
    /// Order matters here: the fade and quit action come first, then the panels are filled, and
    /// only then does SceneReady tell the state that the scene has finished using it.
    /// </summary>
    public void OnRecvState(SceneHomeState state)
    {
        SetupSceneState();
        SetupHomeState(state);

        homeState.SceneReady();
    }

    public void OnRecvState(SceneStoryState state)
    {
        SetupSceneState();
        SetupStoryState(state);
        
        storyState.SceneReady();
    }
    
    public void OnRecvState(SceneSuggestStoryState state)
    {
        SetupSceneState();
        SetupSuggestStoryState(state);
        
        suggestStoryState.SceneReady();
    }

    #endregion

    /// <summary>
    /// The lazy load of category thumbnails waits for the end of the fade, so images start loading
    /// once the screen is visible. The quit-game action is registered with the dialog builder on
    /// every state change.
    /// </summary>
    private void SetupSceneState()
    {
        if (sceneFadeUp != null)
        {
            sceneFadeUp.StartFade(() =>
            {
                if (categoryContent != null)
                {
                    categoryContent.StartLazyLoad();
                }
            });
        }
        
        Utility.SetQuitGameAction(dialogBuilder);
    }

    /// <summary>
    /// The menu is set up at once, but SetupHome waits for the newbie recommendation dialog to
    /// finish, or runs immediately when there is nothing to recommend. If a recommendation dialog
    /// is already open, or gameState is null, the callback is never run and SetupHome does not run
    /// for this state.
    /// </summary>
    private void SetupHomeState(SceneHomeState state)
    {
        homeState = state;
        recvHomeData = true;

        ShowNewbieRecommendStory(() =>
        {
            SetupHome(state);
        });
        SetupHomeMenu();
    }

    /// <summary>
    /// The old category rows and selector entries are cleared first, because SetupCategoryContent
    /// only appends entries.
    /// </summary>
    private void SetupHome(SceneHomeState state)
    {
        ClearAllCategory();
        
        // The tutorial key is stored per user id. On a first visit, the lobby tutorial is shown,
        // and the reward batch, tutorial-close message and key are written only when it closes. On
        // later visits the reward batch is requested straight away.
        if (!PlayerPrefs.HasKey(Const.HOME_TUTORIAL_KEY + gameState.GetUserId()))
        {
            dialogBuilder.NewTutorial(TutorialType.Lobby, () =>
            {
                NetworkHelper.SendRequestReceivedRewardBatch();
                NetworkHelper.SendCloseTutorial();
                PlayerPrefs.SetInt(Const.HOME_TUTORIAL_KEY + gameState.GetUserId(), 1);
            });
        }
        else
        {
            NetworkHelper.SendRequestReceivedRewardBatch();
        }

        SetupSwipMenu(swipeMenu, homeState.novelData.banners);
        SetupCategoryContent(categoryContent, homeState.novelData.categoryData, StoryCategoryType.novel);

        // The contest banner is optional on the screen. When it exists, it gets the current
        // contest flag and opens the contest page on tap.
        var contestBanner = homeScreen != null ? homeScreen.GetContestBanner() : null;
        if (contestBanner != null)
        {
            contestBanner.Setup(new UIVoteStoryContestBanner.Param
            {
                isHaveContestStory = gameState.IsHaveContestStory,
                onClick = OpenContestPage
            });
        }

        // This closes the loading overlay shown by RequestHome. With selectPage Category, the
        // novel entry of the menu is selected again. With Profile, the selection is left as it is.
        if (homeMenu != null)
        {
            UILoading.Close();
            homeMenu.SetPage(UIHomeMenu.Pages.Home);
            switch (selectPage)
            {
                case UIHomeScreen.Pages.Category:
                    homeMenu.SetSelectHomeMenu(UIHomeMenu.HomeMenuType.Novel);
                    break;
                case UIHomeScreen.Pages.Profile:
                    break;
            }
        }

        // The referral-gift activation is sent only once; the flag kept in gameState stops repeats
        // on later home loads.
        if (!gameState.GetSendActiveReferralGift())
        {
            NetworkHelper.SendActiveReferralGift();
            gameState.SetSendActiveReferralGift(true);
        }

        // The in-flight flag is cleared so RequestStory accepts taps again. If a story's list was
        // waiting to be requested, that request is sent now with type all, and the reply goes to
        // the `more` page.
        gameState.SetIsRequestStory(false);
        var storyId = gameState.GetWaitRequestStoryMoreId();
        if (!string.IsNullOrEmpty(storyId))
        {
            NetworkHelper.SendRequestStoryMoreWithType(storyId, StoryCategoryType.all.ToString());
            moreType = MoreType.StoryMore;
        }
        
        // The scroll and category callbacks are installed after the category content is built,
        // because they look categories up by index.
        SetupCategoryContentCallback();
        SetupCategoryListScroll();
        // When the story panel exists, its scroll is fetched and moved back to the top, so the
        // next story opens at its start.
        if (storyContent)
        {
            storyContent.GetStoryScroll();
            storyContent.ResetScrollPosition();
        }

        // Both category selectors are set back to their current index, and the header strip is
        // hidden until the list scrolls past its threshold.
        if (homeHeader)
        {
            homeHeader.GetCategorySelect().SelectCurrentIndex();
            homeHeader.SetActiveStoryCategoryList(false);
        }

        if (categorySelect)
        {
            categorySelect.SelectCurrentIndex();
        }
    }

    /// <summary>
    /// Builds the two callbacks the category list raises. OnScroll fades the header and logs depth
    /// milestones. OnCategoryIndexChanged keeps both category selectors in step with the visible
    /// category.
    /// </summary>
    private void SetupCategoryContentCallback()
    {
        UICategoryContent.SetupParam setupParam = new UICategoryContent.SetupParam()
        {
            OnScroll = (val) =>
            {
                // The safe-area gap at the top shortens the fade distance. Example: height
                // 2400, safeArea.yMax 2340 gives safeTop 60 and maxOffset 360, so a scroll
                // value of 180 gives alpha 0.5 and anything past 360 clamps to 1.
                float safeTop = Screen.height - Screen.safeArea.yMax;
                float maxOffset = 420f - safeTop;
                float alpha = Math.Clamp(val, 0, maxOffset) / maxOffset;

                if (homeHeader != null)
                {
                    // Every header layer follows alpha except the third, which gets 1 - alpha and
                    // so fades out as the rest fade in. Currency buttons only respond once alpha
                    // passes 0.7, for example at a scroll of 300 when maxOffset is 360.
                    homeHeader.SetHeaderAlpha(alpha, alpha, 1f - alpha, alpha);
                    homeHeader.SetCurrencyInteractable(alpha > 0.7f);

                    // The category strip appears past 463 minus the safe gap, for example 403 when
                    // safeTop is 60.
                    float hideYposition = 463 - safeTop;
                    homeHeader.SetActiveStoryCategoryList(val > hideYposition);
                }

                // Depth milestones are only logged for the selected category, and only once its
                // lazy load reports that all items are loaded, so partly loaded lists do not log
                // depths.
                if (homeState.novelData != null && categorySelect)
                {
                    var selectingIndex = categorySelect.SelectingIndex;
                    var selectedCategory = categoryContent.GetCategory(selectingIndex);
                    // A ScrollRect's vertical normalized position is 1 at the top and 0 at the
                    // bottom. A value of 0.75 therefore means a quarter of the way down, and logs
                    // the 25 milestone.
                    float scroll = categoryContent.GetScroll().verticalNormalizedPosition;
                    if (
                        selectedCategory != null && 
                        selectedCategory.LazyLoad != null &&
                        selectedCategory.LazyLoad.IsAllLoaded
                    )
                    {
                        // Each branch returns after logging, so one callback logs at most one
                        // milestone. A jump from top to bottom logs 25 on this callback and 50, 75
                        // and 100 on the following ones.
                        if (scroll <= 0.75f && !isScroll25)
                        {
                            isScroll25 = true;
                            GameFirebase.LobbySlide(-1, selectedCategory.CategoryName, 25);
                            return;
                        }

                        if (scroll <= 0.5f && !isScroll50)
                        {
                            isScroll50 = true;
                            GameFirebase.LobbySlide(-1, selectedCategory.CategoryName, 50);
                            return;
                        }

                        if (scroll <= 0.25f && !isScroll75)
                        {
                            isScroll75 = true;
                            GameFirebase.LobbySlide(-1, selectedCategory.CategoryName, 75);
                            return;
                        }

                        if (scroll <= 0.0f && !isScroll100)
                        {
                            isScroll100 = true;
                            GameFirebase.LobbySlide(-1, selectedCategory.CategoryName, 100);
                            return;
                        }

                        // Going back up, the checks run from the deepest milestone out. The first
                        // argument changes from -1 to 1 to mark upward movement, and each flag is
                        // cleared as its depth is passed again.
                        if (scroll > 0 && isScroll100)
                        {
                            isScroll100 = false;
                            GameFirebase.LobbySlide(1, selectedCategory.CategoryName, 100);
                            return;
                        }

                        if (scroll > 0.25f && isScroll75)
                        {
                            isScroll75 = false;
                            GameFirebase.LobbySlide(1, selectedCategory.CategoryName, 75);
                            return;
                        }

                        if (scroll > 0.5f && isScroll50)
                        {
                            isScroll50 = false;
                            GameFirebase.LobbySlide(1, selectedCategory.CategoryName, 50);
                            return;
                        }

                        if (scroll > 0.75f && isScroll25)
                        {
                            isScroll25 = false;
                            GameFirebase.LobbySlide(1, selectedCategory.CategoryName, 25);
                        }
                    }
                }
            },
            OnCategoryIndexChanged = (index, isScroll) =>
            {
                // Both selectors, the header strip and the in-list strip, are moved to the
                // category that became visible.
                if (homeHeader)
                {
                    homeHeader.GetCategorySelect().SelectContent(index);
                }

                if (categorySelect)
                {
                    categorySelect.SelectContent(index);
                }

                // The index refers to the same dictionary that SetupCategoryContent enumerated, so
                // position i matches the i-th key as long as the data has not changed. The event
                // is only logged when the change came from scrolling, not from a tap.
                if (homeState.novelData != null)
                {
                    var categoryData = homeState.novelData.categoryData;
                    var key = categoryData.Keys.ToArray()[index];
                    var data = categoryData[key];
                    if(isScroll) GameFirebase.LobbyCategorySlide(data.Name);
                }
            }
        };

        if (categoryContent != null)
        {
            categoryContent.Setup(setupParam);
        }
    }

    private void SetupCategoryListScroll()
    {
        homeHeader.GetCategorySelect();
    }

    /// <summary>
    /// Fills the story detail page from the state. The recvHomeData flag is cleared so the Novel
    /// button reloads the lobby. The panel builders run only when the story panel exists, and the
    /// cover, icon and gallery loads wait for the optional bundle loader.
    /// </summary>
    private void SetupStoryState(SceneStoryState state, System.Action<System.Action> loadBundle = null)
    {
        storyState = state;
        recvHomeData = false;
        
        SetupStoryCurrency();

        // PreSetupCollection reserves one tile per gallery preview now. SetCollectionData fills
        // those tiles later, once the gallery config is loaded. SetupStoryMenu runs after
        // SetupProgression and SetupStoryPass.
        if (storyContent != null)
        {
            SetupStoryContent();
            SetupChapter();
            SetupCheckpoint();
            SetupLanguage();
            SetupResetStory();
            SetupProgression(storyState.ViewType);
            SetupRecommendedNextStoryCategory();
            SetupStoryInfo();
            SetupStoryPass();
            SetupReaderPass();
            PreSetupCollection();
            SetupStoryMenu();
            
            storyContent.ResetScrollPosition();
        }

        // Built here but only run after the assets are ready. It closes any open search, shows the
        // story page, sets the menu layout for the view type and fills the episode index.
        Action onShowStory = () =>
        {
            if (searchUI)
            {
                searchUI.DoClose();
            }

            if (homeHeader)
            {
                homeHeader.SetActiveSearchBtn(true);
            }

            // The page is only switched when it is not already showing, and the transition's
            // callback closes any recommendation dialog left over from the lobby.
            if (homeScreen != null && homeScreen.GetCurrentPage() != UIHomeScreen.Pages.Story)
            {
                homeScreen.ShowPage(UIHomeScreen.Pages.Story, () =>
                {
                    var storyRecommend = FindFirstObjectByType<UIStoryRecommend>();
                    if (storyRecommend)
                    {
                        storyRecommend.DoClose();
                    }
                });
            }

            if (homeMenu != null)
            {
                // In the Index view type the bottom menu keeps its Home layout. Every other view
                // type uses the Story layout.
                if (storyState.ViewType == SceneStoryState.StoryViewType.Index)
                {
                    homeMenu.SetPage(UIHomeMenu.Pages.Home);
                }
                else
                {
                    homeMenu.SetPage(UIHomeMenu.Pages.Story);
                }
            }

            // The episode list is filled before SetupStoryIndex, which hides the index again when
            // the view type is not Index. The unlock-all button needs the episode list to know
            // whether everything is unlocked.
            if (storyEpIndex)
            {
                storyEpIndex.SetEpisodeDatas(storyState.Episode.episode_datas);
                SetupStoryIndex((int)storyState.Episode.current);
                SetupUnlockAll(state.Ended, state.StoryType, state.Discount);
            }

            storyContent.SetupStoryScroll(homeHeader);
        };

        // With a bundle loader, the cover, currency icons and gallery config are loaded only after
        // the bundle callback. SetCollectionData then waits for LoadGallery, because it reads
        // gallery entries from assetsConfig. Without one, everything runs straight away.
        if (loadBundle != null)
        {
            loadBundle.Invoke(() =>
            {
                SetupCover();
                SetupStoryDiamond();
                SetupStoryTicket();
                assetsConfig.LoadGallery(() =>
                {
                    SetCollectionData();
                    UILoading.Close();
                    onShowStory.Invoke();    
                });
            });
        }
        else
        {
            SetupCover();
            SetupStoryDiamond();
            SetupStoryTicket();
            SetCollectionData();
            UILoading.Close();

            onShowStory.Invoke();
        }

        // Localized text follows the story's selected language, which SetupLanguage may have just
        // changed.
        Utility.UpdateLocalizeText(storyState.SelectingLanguage);
    }

    /// <summary>
    /// Shows the single suggested story full screen, with the header and menu hidden. The
    /// bind-account and inbox icon states are cached before they are hidden, so Skip can restore
    /// them.
    /// </summary>
    private void SetupSuggestStoryState(SceneSuggestStoryState state)
    {
        suggestStoryState = state;
        recvHomeData = false;

        bool cacheBindAccountActive = false, cacheInboxActive = false;
        if (homeMenu != null)
        {
            cacheBindAccountActive = homeMenu.GetBindAccountActive();
            cacheInboxActive = homeMenu.GetInBoxActive();
        }

        if (suggestStoryContent != null)
        {
            var data = suggestStoryState.suggestStoryData;

            suggestStoryContent.Setup(new UISuggestStoryContent.Param()
            {
                Synopsis = data.Synopsis,
                Category = AppendString(data.Categories),
                OnLoadThumbnail = (callback) =>
                {
                    resourceLoader.LoadStoryThumbnail(data.Image, (sprite) =>
                    {
                        callback?.Invoke(sprite);
                    });
                },
                OnPlayStory = () =>
                {
                    // The read request uses the language saved for this story in PlayerPrefs, or
                    // the enum value 0 when none was saved.
                    NetworkHelper.SendRequestReadWithLanguage((uint)data.StoryId, ((Database.Language)PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey(data.StoryId), 0)).ToString());
                },
                OnSkip = () =>
                {
                    // Skip tells the server, requests the lobby, and restores the two menu icons
                    // cached above.
                    NetworkHelper.SendSkipToHomePage((uint)data.StoryId);
                    RequestHome(UIHomeScreen.Pages.Category);

                    if (homeMenu != null)
                    {
                        homeMenu.ActiveBindAccountMenu(cacheBindAccountActive);
                        homeMenu.ActiveInboxMenu(cacheInboxActive);
                    }
                }
            });
        }

        UILoading.Close();

        if (homeScreen != null)
        {
            homeScreen.ShowPage(UIHomeScreen.Pages.SuggestStory);
        }

        if (homeHeader != null)
        {
            homeHeader.SetPage(UIHomeHeader.Pages.Hide);
        }

        if (homeMenu != null)
        {
            homeMenu.SetPage(UIHomeMenu.Pages.Hide);
            homeMenu.ActiveBindAccountMenu(false);
            homeMenu.ActiveInboxMenu(false);
        }
    }

    /// <summary>
    /// Wires the story panel's buttons for donation, favorite, share and recommendations, using the
    /// chapter data captured when the panel is set up.
    /// </summary>
    private void SetupStoryContent()
    {
        StoryContent.ChapterData chapterData = storyState.ChapterData;
        storyContent.Setup(new UIStoryContent.Param()
        {
            StoryName = chapterData.StoryName,
            StoryViewType = storyState.ViewType,
            OnDonate = () =>
            {
                // Donations use only non-free diamonds. If the balance is short, the shop opens,
                // and after a purchase the next diamond update reopens the donate dialog with the
                // new balance. A second shortage there shows an error notice instead of going back
                // to the shop.
                var wallet = gameState.GetWallet();
                var diamonds = wallet.GetNonFreeDiamond();
                
                // The donation is logged when the amount is picked, but it is only sent after the
                // confirm dialog is accepted.
                Action<int> sendDonate = (amount) =>
                {
                    GameFirebase.DonateComplete();
                    dialogBuilder.NewConfirmDialog("แจ้งเตือน",
                        $"ท่านต้องการจะสนับสนุน\n<color=#0FA4CD>{amount} เพชร</color>\nหรือไม่",
                        () =>
                        {
                            NetworkHelper.SendDonate((uint)chapterData.StoryId, (uint)amount);
                        });
                };

                Action<int> newInsiderCurrencyDialog = (cost) =>
                {
                    InsufficientCurrency(GameType.CurrencyType.NonFreeDiamond, cost, onPurchased: () =>
                    {
                        // This subscription passes true, unlike the lasting subscriptions made in
                        // SetupScene with false. It reopens the dialog once the purchased diamonds
                        // arrive.
                        wallet.SubscribeOnDiamondUpdate((_) =>
                        {
                            dialogBuilder.NewDonateDialog(wallet.GetNonFreeDiamond(), (amount) =>
                            {
                                dialogBuilder.NewNoticeDialog("พบข้อผิดพลาด กรุณาลองใหม่อีกครั้ง", "แจ้งเตือน");
                            }, sendDonate);
                        }, true);
                    });
                };

                dialogBuilder.NewDonateDialog(diamonds, newInsiderCurrencyDialog, sendDonate);
            },
            OnFavorite = () =>
            {
                // Sends the opposite of the favorite flag held now: 0 removes the favorite and 1
                // adds it. OnUpdateStoryFavorite updates the flag when the server replies.
                uint favorite = storyState.StoryContent.Favorite ? 0u : 1u;
                NetworkHelper.SendStoryFavorite((uint)chapterData.StoryId, favorite);

                // Only after adding a favorite, and only while notifications are not granted, is
                // the user asked to enable them, and not within five days of declining.
                CheckAllowNotiResult checkResult = CheckNotiPermission();
                if (favorite == 1u && !checkResult.allow)
                {
                    if (PlayerPrefs.HasKey(Const.ALLOW_NOTIFICATION_CANCEL_KEY))
                    {
                        // The value is read back in the d/M/yyyy form that the decline handler
                        // below writes. For example, a decline three days ago gives a difference
                        // of 3, which is under 5, so the prompt is skipped. If any part fails to
                        // parse, the check falls through and the prompt is shown.
                        string[] cancelDateTime = PlayerPrefs.GetString(Const.ALLOW_NOTIFICATION_CANCEL_KEY, "13/5/2024").Split("/");
                        if (int.TryParse(cancelDateTime[0], out int day) && int.TryParse(cancelDateTime[1], out int month) && int.TryParse(cancelDateTime[2], out int year))
                        {
                            DateTime cancelDate = new DateTime(year, month, day);
                            double diff = (DateTime.Now - cancelDate).TotalDays;
                            if (diff < 5)
                            {
                                return;
                            }
                        }
                    }
                    // Accepting follows the check type: New, when no choice has ever been stored,
                    // requests the permission, and Old goes to ShowEnableAllowNotification. The
                    // second callback loads the story cover for the dialog. Declining stores 0 and
                    // today's date for the five-day rule above.
                    dialogBuilder.NewAllowNotiSuggestDialog(() =>
                    {
                        if (checkResult.type == AllowNotiResultType.New)
                        {
                            RequestNotiPermission();
                        }
                        else
                        {
                            ShowEnableAllowNotification();
                        }
                    }, (callback) => {
                        assetsLoader.LoadCover(storyState.Image, callback);
                    }, () => {
                        PlayerPrefs.SetInt(Const.ALLOW_NOTIFICATION_KEY, 0);
                        var d = DateTime.Now;
                        PlayerPrefs.SetString(Const.ALLOW_NOTIFICATION_CANCEL_KEY, $"{d.Day}/{d.Month}/{d.Year}");
                    });
                }
            },
            IsFavorite = storyState.StoryContent.Favorite,
            OnShare = () =>
            {
                // Share copies the story's deep link to the clipboard and opens nothing.
                Utility.CopyTextToClipboard(Const.GetDeepLinksToStory(chapterData.StoryId));
            },
            OnRequestRecommend = () =>
            {
                ShowRecommendStory((int)storyState.StoryId);
            },
            status = storyState.ProgressionData.Type
        });
    }

    /// <summary>
    /// Loads the story's own diamond icon. A sprite named "default" is skipped, so the panel keeps
    /// the image it already shows.
    /// </summary>
    private void SetupStoryDiamond()
    {
        assetsLoader.LoadCG("diamond", (sprite) =>
        {
            if (sprite != null)
            {
                if (sprite.name != "default")
                {
                    storyContent.SetupStoryCurrencyImage(sprite, CurrencyType.Diamond);
                }
            }
        });
    }

    /// <summary>
    /// Same rule for the story's ticket icon.
    /// </summary>
    private void SetupStoryTicket()
    {
        assetsLoader.LoadCG("ticket", (sprite) =>
        {
            if (sprite != null)
            {
                if (sprite.name != "default")
                {
                    storyContent.SetupStoryCurrencyImage(sprite, CurrencyType.Ticket);
                }
            }
        });
    }
    
    /// <summary>
    /// Only a loader is handed over; the panel decides when to call it, and the cover name is read
    /// from the state at that time.
    /// </summary>
    private void SetupCover()
    {
        storyContent.SetupCover((callback) =>
        {
            assetsLoader.LoadCover(storyState.ChapterData.CoverImage, (sprite) =>
            {
                callback?.Invoke(sprite);
            });
        });
    }

    private void SetupChapter()
    {
        StoryContent.ChapterData chapterData = storyState.ChapterData;
        storyContent.SetupChapter(new UIChapter.Param()
        {
            Chapter = chapterData.Chapter
        });
    }

    /// <summary>
    /// Shows the diamonds and tickets that belong to this story alone. The ticket row is hidden for
    /// light novels.
    /// </summary>
    private void SetupStoryCurrency()
    {
        storyContent.SetupStoryCurrency(new UIStoryCurrency.SetupParam
        {
            DiamondAmount = gameState.GetWallet().GetStoryDiamond(),
            DiamondUnit = $"เพชรสำหรับเรื่องนี้",
            OnDiamondInfo = () => {
                dialogBuilder.NewMessageBubble("เพชรพิเศษที่สามารถใช้ได้กับเรื่องนี้เท่านั้น\nเพชรพิเศษนี้จะถูกใช้ก่อนเสมอ");
            },
            TicketAmount = gameState.GetWallet().GetStoryTicket(),
            TicketUnit = $"ตั๋วสำหรับเรื่องนี้",
            OnTicketInfo = () => {
                dialogBuilder.NewMessageBubble("ตั๋วพิเศษที่สามารถใช้ได้กับเรื่องนี้เท่านั้น\nตั๋วพิเศษนี้จะถูกใช้ก่อนเสมอ");
            },
            ShowTicket = storyState.StoryType != StoryCategoryType.light_novel,
        });
    }

    /// <summary>
    /// A missing checkpoint list becomes an empty array, so the tap handler can test the length
    /// without a null check. The checkpoint button is only shown for stories that are not light
    /// novels.
    /// </summary>
    private void SetupCheckpoint()
    {
        CheckpointData[] checkpointData = storyState.StoryCheckpoint?.story_checkpoint ?? new CheckpointData[0];
        
        storyContent.SetupCheckpoint(storyState.StoryType != StoryCategoryType.light_novel, (() =>
        {
            GameFirebase.OpenCheckpointDetail((int)storyState.StoryId);
            if (checkpointData.Length > 0)
            {
                dialogBuilder.NewStoryCheckpointDialog(checkpointData, (callback, image) =>
                {
                    // Checkpoint thumbnails use the checkpoint image name with the suffix
                    // "_continue".
                    resourceLoader.LoadContinueStoryThumbnail($"{image}_continue", callback);
                });
            }
            else
            {
                dialogBuilder.NewNoticeDialog("เรื่องนี้ยังไม่มีจุดเช็กพอยต์");
            }
        }));
    }

    /// <summary>
    /// The language button is active only when the story has more than one language. The flag
    /// parameters are built once and reused by both dialogs below.
    /// </summary>
    private void SetupLanguage()
    {
        bool active = storyState.Languages.Length > 1;

        UIDialogSelectLanguage.LanguageParam[] langugaeParams = new UIDialogSelectLanguage.LanguageParam[storyState.Languages.Length];
        for (int i = 0; i < storyState.Languages.Length; i++)
        {
            // Each loop pass declares its own `lan`, so every flag loader captures its own
            // language and not the last one.
            Database.Language lan = storyState.Languages[i];
            langugaeParams[i] = new UIDialogSelectLanguage.LanguageParam()
            {
                language = lan,
                loadLanguangeFlag = (callback) => {
                    resourceLoader.LoadFlag(lan, callback);
                }
            };
        }

        storyContent.SetupLanguage(active, () =>
        {
            // Choosing a language saves it for this story, updates the text and state, and asks
            // the server for the story in that language.
            dialogBuilder.NewSelectLanguageDialog(langugaeParams, (int)storyState.SelectingLanguage, null, (language) =>
            {
                PlayerPrefs.SetInt(Const.GetStorySelectLanguageKey((int)storyState.StoryId), (int)language);   

                Utility.UpdateLocalizeText(language);
                storyState.SelectingLanguage = language;
                NetworkHelper.SendRequestStoryWithLanguage(storyState.StoryId, language.ToString());
            });
        });

        // A negative SelectingLanguage means nothing was chosen yet. With more than one language,
        // the picker opens on its own at index 0, and the callback that the button's dialog leaves
        // null falls back to th.
        if (storyState.SelectingLanguage < 0 && langugaeParams.Length > 1)
        {
            dialogBuilder.NewSelectLanguageDialog(langugaeParams, 0, () =>
            {
                PlayerPrefs.SetInt(Const.GetStorySelectLanguageKey((int)storyState.StoryId), (int)Database.Language.th);   

                Utility.UpdateLocalizeText(Database.Language.th);
                storyState.SelectingLanguage = Database.Language.th;
                NetworkHelper.SendRequestStoryWithLanguage(storyState.StoryId, Database.Language.th.ToString());
            }, (language) =>
            {
                PlayerPrefs.SetInt(Const.GetStorySelectLanguageKey((int)storyState.StoryId), (int)language);   

                Utility.UpdateLocalizeText(language);
                storyState.SelectingLanguage = language;
                NetworkHelper.SendRequestStoryWithLanguage(storyState.StoryId, language.ToString());
            });
        }
    }

    /// <summary>
    /// Reset is hidden for stories in the New state and for locked wallets. On tap, the total
    /// tickets are compared with the reset cost: a positive cost opens the reset dialog, a cost of
    /// 0 resets at once, and a shortfall opens the insufficient-ticket flow.
    /// </summary>
    private void SetupResetStory()
    {
        StoryContent.ChapterData chapterData = storyState.ChapterData;
        StoryContent.ProgressionData progressionData = storyState.ProgressionData;
        bool active = progressionData.Type != StoryContent.StoryStatus.New && !gameState.GetWallet().IsLocked();
        storyContent.SetupResetStory(active, () =>
        {
            var ticket = gameState.GetWallet().GetTotalTicket();
            var cost = progressionData.ResetStoryCost;
            if (ticket >= cost)
            {
                if (cost > 0)
                {
                    var currencyName = database.GetCurrencyName(GameType.CurrencyType.Ticket);
                    var currencyUnit = database.GetCurrencyUnit(GameType.CurrencyType.Ticket);

                    var checkpointDatas = new List<Checkpoint.CheckpointData>();
                    var checkpoints = storyState.StoryCheckpoint?.story_checkpoint ?? new CheckpointData[0];
                    // Maps each checkpoint label to its first position in the story's checkpoint
                    // list. A duplicate label keeps the earlier position.
                    Dictionary<string, int> map = new Dictionary<string, int>();
                    for (int i = 0; i < checkpoints.Length; ++i)
                    {
                        var c = checkpoints[i];
                        if (!map.ContainsKey(c.label))
                        {
                            map.Add(c.label, i);
                        }
                    }
                    if (storyState.StoryCheckpoint?.user_checkpoint != null)
                    {
                        foreach (CheckpointData checkpoint in storyState.StoryCheckpoint.user_checkpoint)
                        {
                            int index = -1;
                            // A label missing from the story's list keeps index -1.
                            if (map.TryGetValue(checkpoint.label, out var found)) index = found;

                            checkpointDatas.Add(new Checkpoint.CheckpointData()
                            {
                                storyId = (int)checkpoint.story_id,
                                label = checkpoint.label,
                                title = checkpoint.title,
                                resetCost = index > -1 ? (2 + index) : 100,
                                loadImage = (callback) =>
                                {
                                    resourceLoader.LoadContinueStoryThumbnail($"{checkpoint.image}_continue", callback);
                                },
                                index = index,
                            });

                            // Sorting by index puts unknown labels (-1) first, then checkpoints in
                            // story order.
                            checkpointDatas.Sort((a, b) => {
                                return a.index - b.index;
                            });
                        }
                    }
                    
                    dialogBuilder.NewSpendResourceDialog(new DialogBuilder.ResetStoryParam
                    {
                        CurrencyType = GameType.CurrencyType.Ticket,
                        Title = "รีเซ็ตเนื้อเรื่อง",
                        Content =
                            $"การ|รีเซ็ต|เนื้อเรื่อง|ต้อง|ใช้|{currencyName} {cost} {currencyUnit}\n" +
                            $"เนื้อเรื่อง|และ|ความ|คืบหน้า|จะ|ถูก|รีเซ็ต|ใหม่\n" +
                            $"ภาพ|ใน|อัลบั้ม|ของ|คุณ|จะ|ถูก|เก็บ|เอา|ไว้",
                        OnConfirm = () =>
                        {
                            // A full reset shows the loading overlay until the server's reply
                            // arrives.
                            UILoading.Show();
                            NetworkHelper.SendResetStory((uint)chapterData.StoryId);
                        },
                        OnResetToCheckpoint = (storyId, label) =>
                        {
                            GameFirebase.ResetToCheckpoint(storyId, label); //Log
                            NetworkHelper.SendResetStoryToCheckpoint((uint)storyId, label);
                        },
                        checkpointDatas = checkpointDatas.ToArray()
                    });
                }
                else
                {
                    UILoading.Show();
                    NetworkHelper.SendResetStory((uint)chapterData.StoryId);
                }
            }
            else
            {
                InsufficientCurrency(GameType.CurrencyType.Ticket, cost);
            }
        });
    }

    /// <summary>
    /// The Index view type only toggles menu buttons based on whether every episode has been read.
    /// Other view types pick a panel layout from the progression status.
    /// </summary>
    private void SetupProgression(SceneStoryState.StoryViewType storyViewType = SceneStoryState.StoryViewType.Normal)
    {
        if (storyViewType == SceneStoryState.StoryViewType.Index)
        {
            storyContent.SetupProgression(new UIStoryProgression.NoProgressParam()
            {
                RequireStory = false,
                UpdateMenu = () =>
                {
                    homeMenu.ActivePlayButton(!storyEpIndex.IsReadAll());
                    homeMenu.ActiveRequireStoryButton(false);
                    homeMenu.ActiveRecommendedStoryButton(storyEpIndex.IsReadAll());
                }
            });
        }
        else
        {
            StoryContent.ProgressionData progressionData = storyState.ProgressionData;
            // Creates one row per progression entry from the given template. A value of 40 shows
            // as "40%" with the bar set to 40.
            Action<GameObject, Transform> createProgress = (template, parent) =>
            {
                foreach (StoryContent.Progression progressionContent in progressionData.Progression)
                {
                    UIProgression ui = Instantiate(template, parent).GetComponent<UIProgression>();
                    if (ui != null)
                    {
                        ui.Setup(progressionContent.Name, $"{progressionContent.Value}%", progressionContent.Value);
                    }
                }
            };

            // Menu rules by status: New shows Play unless an earlier story is required, InProgress
            // shows Play, and ToBeContinue and Complete show the recommended-story button.
            switch (progressionData.Type)
            {
                case StoryContent.StoryStatus.New:
                    {
                        storyContent.SetupProgression(new UIStoryProgression.NoProgressParam()
                        {
                            RequireStory = progressionData.RequireStory,
                            UpdateMenu = () =>
                            {
                                if (homeMenu != null)
                                {
                                    homeMenu.ActivePlayButton(!progressionData.RequireStory);
                                    homeMenu.ActiveRequireStoryButton(progressionData.RequireStory);
                                    homeMenu.ActiveRecommendedStoryButton(false);
                                }
                            }
                        });
                    }
                    break;
                case StoryContent.StoryStatus.InProgress:
                    {
                        storyContent.SetupProgression(new UIStoryProgression.InProgressParam()
                        {
                            Completed = $"คุณอ่านเรื่องนี้ไปแล้ว {progressionData.Completed} ตอน",
                            CreateProgress = createProgress,
                            UpdateMenu = () =>
                            {
                                if (homeMenu != null)
                                {
                                    homeMenu.ActivePlayButton(true);
                                    homeMenu.ActiveRequireStoryButton(false);
                                    homeMenu.ActiveRecommendedStoryButton(false);
                                }
                            }
                        });
                    }
                    break;
                case StoryContent.StoryStatus.ToBeContinue:
                    {
                        storyContent.SetupProgression(new UIStoryProgression.ToBeContinueParam()
                        {
                            Chapter = $"ตอนต่อไป",
                            ToBeContinueMessage = storyState.ChapterData.ToBoContinue,
                            Completed = $"คุณอ่านเรื่องนี้ไปแล้ว {progressionData.Completed} ตอน",
                            CreateProgress = createProgress,
                            UpdateMenu = () =>
                            {
                                if (homeMenu != null)
                                {
                                    homeMenu.ActivePlayButton(false);
                                    homeMenu.ActiveRequireStoryButton(false);
                                    homeMenu.ActiveRecommendedStoryButton(true);
                                }
                            }
                        });
                    }
                    break;
                case StoryContent.StoryStatus.Complete:
                    {
                        storyContent.SetupProgression(new UIStoryProgression.EndingParam()
                        {
                            Completed = $"คุณอ่านเรื่องนี้จบแล้ว รวม {progressionData.Completed} ตอน",
                            EndingTitle = progressionData.EndingTitle,
                            EndingSubTitle = progressionData.EndingSubTitle,
                            CreateProgress = createProgress,
                            UpdateMenu = () =>
                            {
                                if (homeMenu != null)
                                {
                                    homeMenu.ActivePlayButton(false);
                                    homeMenu.ActiveRequireStoryButton(false);
                                    homeMenu.ActiveRecommendedStoryButton(true);
                                }
                            }
                        });
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The recommended-next list is hidden unless it has stories and the status is ToBeContinue or
    /// Complete. When shown, the panel calls back to build it in its own parent with the given
    /// template.
    /// </summary>
    private void SetupRecommendedNextStoryCategory()
    {
        CategoryContent.RecommendedNextStoryCategoryData categoryData = storyState.RecommendedNextStoryCategoryData;
        StoryContent.ProgressionData progressionData = storyState.ProgressionData;
        bool isHide = categoryData.StoryData.Length == 0 ||
            !(progressionData.Type == StoryContent.StoryStatus.ToBeContinue || 
            progressionData.Type == StoryContent.StoryStatus.Complete);
        
        storyContent.SetupRecommendNextStoryCategory(new UIStoryContent.CategoryParam()
        {
            IsHide = isHide,
            OnCreateRecommendNextStoryCategory = (parent, template) =>
            {
                SetupRecommendNextStoryCategoryContent(parent, template);
            }
        });
    }

    /// <summary>
    /// The categories are joined and split on commas. For example, ["Drama","Romance"] becomes
    /// "Drama, Romance" and then "Drama" and " Romance", so every name is trimmed before lookup.
    /// </summary>
    private void SetupStoryInfo()
    {
        StoryContent.StoryInfoData storyInfoData = storyState.StoryInfoData;
        string[] categoryArr = AppendString(storyInfoData.Categories).Split(",");
        UIStoryCategoryGroup.CategoryData[] categoryDataArray = new UIStoryCategoryGroup.CategoryData[categoryArr.Length];

        for (int i = 0; i < categoryArr.Length; i++)
        {
            string cat = categoryArr[i];
            Database.CategoryData databaseCategory = database.GetCategoryData(cat.Trim());
            Color backgroundColor = Color.black;
            Color textColor = Color.white;

            // The database stores colours as hex without "#". When parsing fails, the chip keeps a
            // black background and white text.
            if (ColorUtility.TryParseHtmlString("#" + databaseCategory.background_color, out Color resultBackground))
            {
                backgroundColor = resultBackground;
            }

            if (ColorUtility.TryParseHtmlString("#" + databaseCategory.font_color, out Color resultColor))
            {
                textColor = resultColor;
            }

            categoryDataArray[i] = new UIStoryCategoryGroup.CategoryData(cat.Trim(), backgroundColor, textColor, 53f);
        }

        storyContent.SetupStoryInfo(new UIStoryInfo.Param
        {
            Author = AppendString(storyInfoData.Authors),
            Artist = AppendString(storyInfoData.Artists),
            Categories = categoryDataArray,
            Synopsis = storyInfoData.Synopsis,
            Status = storyInfoData.Status ? "story_ended" : "story_ongoing"
        });
    }

    /// <summary>
    /// Returns when the story panel is missing. A tap records "story_view" as the source, then asks
    /// the server for the price. The reply is handled by OnRecvBuyStoryAllEpisodeCost.
    /// </summary>
    private void SetupUnlockAll(bool isEnded, StoryCategoryType type, int discount)
    {
        if (!storyContent) return;
        
        storyContent.SetupUnlockAll(isEnded, type, discount, 
            storyEpIndex.IsAllEpisodeUnlocked(), 
            () => 
        {
            PlayerPrefs.SetString(Const.OPEN_UNLOCK_ALL_TYPE_KEY, "story_view");
            GameFirebase.NovelBuyAll("story_view");
            NetworkHelper.SendRequestUnlockAllEpisodeCost(storyState.StoryId);
        });
    }
    
    /// <summary>
    /// The pass shows as active only when gameState has pass data for this story with Status set.
    /// The two buy buttons pass 1 and 7 days to BuyStoryPass, and the subscription hooks forward to
    /// gameState.
    /// </summary>
    private void SetupStoryPass()
    {
        var chapterData = storyState.ChapterData;
        var storyPassdata = gameState.GetStoryPassData((int)chapterData.StoryId);
        storyContent.SetupStoryPass(new UIStoryPass.Param()
        {
            StoryId = chapterData.StoryId,
            IsActive = storyPassdata?.Status ?? false,
            StoryPassTimer = gameState.GetStoryPassCooldownTimer(chapterData.StoryId),
            OnBuyOneDay = () => {
                BuyStoryPass((int)chapterData.StoryId, 1);
            },
            OnBuyWeek = () => {
                BuyStoryPass((int)chapterData.StoryId, 7);
            },
            SubscribeOnStoryPassUpdate = (callback) =>
            {
                gameState.SubscribeOnStoryPassUpdate(callback);
            },
            ClearOnStoryPassUpdate = () =>
            {
                gameState.ClearOnStoryPassUpdate();
            },
            SubscribeOnStoryPassCooldownTimer = (callback) =>
            {
                gameState.SubscribeOnStoryPassCooldownTimer(callback);
            },
            UnsubscribeOnStoryPassCooldownTimer = (callback) =>
            {
                gameState.UnsubscribeOnStoryPassCooldownTimer(callback);
            },
            ClearOnStoryPassCooldownTimer = () =>
            {
                gameState.ClearOnStoryPassCooldownTimer();
            }
        });
    }

    /// <summary>
    /// The reader-pass bar is shown only for novel stories whose ReaderPass.active converts to
    /// true, and is hidden in every other case.
    /// </summary>
    private void SetupReaderPass()
    {
        if (readerPass)
        {
            if (storyState.StoryType == StoryCategoryType.novel && Convert.ToBoolean(storyState.ReaderPass.active))
            {
                readerPass.gameObject.SetActive(true);
                readerPass.Setup((callback) =>
                {
                    resourceLoader.LoadBanner(storyState.ReaderPass.banner, callback);
                }, storyState.ReaderPass);
            }
            else
            {
                readerPass.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Joins with ", " and leaves no trailing separator: ["A","B","C"] gives "A, B, C". A null
    /// array gives "", and a null last element adds nothing.
    /// </summary>
    private string AppendString(string[] data)
    {
        if (data == null)
            return "";

        var stringBuilder = new StringBuilder("");

        for (int i = 0; i < data.Length; i++)
        {
            if (i < (data.Length - 1))
            {
                stringBuilder.Append(data[i] + ", ");
            }
            else
            {
                stringBuilder.Append(data[i] ?? "");
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Let user select a way to fix insufficient currency, either buying on shop, or watching ads.
    /// </summary>
    /// <param name="currencyType">Currency type that was insuffucient like Diamond, Ticket etc.</param>
    /// <param name="cost">The amount of currency needed to proceed further.</param>
    /// <param name="onPurchased">Fire after completed the action in shop.</param>
    /// <param name="onAds">Request video ads to refill currency.</param>
    /// <param name="adsRemainCount">Video ads charge remaining.</param>
    /// <param name="adsMax">Video ads charge remaining's maximum.</param>
    /// <param name="adsRegen">Video ads charge remaining's auto regeneration time.</param>
    public void InsufficientCurrency(GameType.CurrencyType currencyType, int cost, Action onPurchased = null, Action<Action<string>> onAds = null,
        int adsRemainCount = 0, int adsMax = 0, int adsRegen = 0)
    {
        gameState.GetWallet();

        Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
        {
            CurrencyType = currencyType,
            Cost = cost,
            GameState = gameState,
            Database = database,
            IAP = iap,
            DialogBuilder = dialogBuilder,
            OnOpenShop = () =>
            {
                // Maps the short currency to a shop category: both diamond kinds open the Diamond
                // tab, tickets open the Ticket tab, and ads tokens open nothing.
                switch (currencyType)
                {
                    case GameType.CurrencyType.Diamond:
                    case GameType.CurrencyType.NonFreeDiamond:
                        OpenShop(Database.ShopCategory.Diamond);
                        break;
                    case GameType.CurrencyType.Ticket:
                        OpenShop(Database.ShopCategory.Ticket);
                        break;
                    case GameType.CurrencyType.AdsToken:
                        break;
                }
            },
            OnPurchased = onPurchased,
            OnAds = onAds
        });
    }

    #region setup widget

    /// <summary>
    /// The back handlers below each set the header's back style and queue an Android back action,
    /// returning the queue index to the screen. RemoveFromQueue is true on all of them.
    /// </summary>
    private void SetupHomeScreen()
    {
        if (homeScreen == null) return;

        homeScreen.Setup(new UIHomeScreen.Param
        {
            OnShowLogo = () =>
            {
                if (homeHeader != null)
                {
                    homeHeader.SetPage(UIHomeHeader.Pages.Logo);
                }
            },
            OnShowBackButton = () =>
            {
                if (homeHeader != null)
                {
                    homeHeader.SetPage(UIHomeHeader.Pages.Back);
                }
            },
            OnBackToHome = () =>
            {
                // While the suggested-story flow is active, back reopens the newbie recommendation
                // instead of requesting the lobby.
                if (!gameState.isRecvSceneSuggestStoryNew)
                {
                    if (homeHeader != null)
                    {
                        homeHeader.SetBackAction(UIHomeHeader.BackActionType.BackToHome);
                    }

                    return AndroidBackButton.AddAction(new AndroidBackButton.BackAction
                    {
                        Action = () =>
                        {
                            closePrecariousWarning();
                            RequestHome(UIHomeScreen.Pages.Category);
                        },
                        RemoveFromQueue = true
                    });
                }
                else
                {
                    if (homeHeader != null)
                    {
                        homeHeader.SetBackAction(UIHomeHeader.BackActionType.BackToHome);
                    }

                    return AndroidBackButton.AddAction(new AndroidBackButton.BackAction
                    {
                        Action = () =>
                        {
                            homeMenu.ActiveBindAccountMenu(false);
                            ShowNewbieRecommendStory(null);
                        },
                        RemoveFromQueue = true
                    });
                }
            },
            OnBackToCollection = () =>
            {
                if (homeHeader != null)
                {
                    homeHeader.SetBackAction(UIHomeHeader.BackActionType.BackToCollection);
                }

                return AndroidBackButton.AddAction(new AndroidBackButton.BackAction
                {
                    Action = () =>
                    {
                        BackToCollection();
                    },
                    RemoveFromQueue = true
                });
            },
            OnBackToShop = () =>
            {
                if (homeHeader != null)
                {
                    homeHeader.SetBackAction(UIHomeHeader.BackActionType.BackToShop);
                }

                return AndroidBackButton.AddAction(new AndroidBackButton.BackAction
                {
                    Action = () =>
                    {
                        BackToShop();
                    },
                    RemoveFromQueue = true
                });
            },
            OnBackToMore = () =>
            {
                if (homeHeader)
                {
                    homeHeader.SetBackAction(UIHomeHeader.BackActionType.Back);
                }

                return AndroidBackButton.AddAction(new AndroidBackButton.BackAction
                {
                    Action = () =>
                    {
                        closePrecariousWarning();
                        homeScreen.ShowPage(UIHomeScreen.Pages.More);
                        more.SetIsOpenStoryFromMore(false);
                    },
                    RemoveFromQueue = true
                });
            },
            OnBackToContest = () =>
            {
                if (homeHeader)
                {
                    homeHeader.SetBackAction(UIHomeHeader.BackActionType.Back);
                }

                return AndroidBackButton.AddAction(new AndroidBackButton.BackAction
                {
                    Action = () =>
                    {
                        closePrecariousWarning();
                        contestStory.SetIsOpenStoryFromMore(false);
                        OpenContestPage();
                    },
                    RemoveFromQueue = true
                });
            },
            OnOpenShop = () =>
            {
                OpenShop();
            },
            OnOpenReward = () =>
            {
                OpenReward();
            },
            OnOpenReferralShop = () =>
            {
                UILoading.Show();
                NetworkHelper.SendRequestReferralShop();
            },
            OnDisableScrollFade = () =>
            {
                if(storyContent != null)
                {
                    storyContent.IsScrollFade(false);
                }

                if(homeHeader != null)
                {
                    homeHeader.SetHeaderAlpha(0, 1, 0, 1);
                    homeHeader.SetEnableFadeCurrency(false);
                    homeHeader.SetIsEnableFadeIcon(false);
                    homeHeader.SetIsEnableFadeImage(false);
                }
            },
            OnResetHeaderToDefault = () =>
            {
                if (homeHeader != null)
                {
                    homeHeader.SetHeaderAlpha(0, 1, 0, 1);
                    homeHeader.SetCurrencyInteractable(true);                    
                }
            },
            OnHideCurrency = () =>
            {
                if (homeHeader)
                {
                    homeHeader.SetHeaderAlpha(0, 1, 0, 0);
                    homeHeader.SetCurrencyInteractable(false);
                }
            },
            OnResetHeader = () =>
            {
                ResetHomeHeader();
            },
            gameState = gameState
        });
    }

    /// <summary>
    /// Order matters here: music first, then the screen instance and its panels, then the header,
    /// menu and mini menu before the screen setup that calls back into them. Dialogs come next,
    /// then all subscriptions.
    /// </summary>
    private void SetupScene()
    {
        SoundCache.GetBGM("bgm-home", (soundClip) =>
        {
            BGMPlayerHelper.PlayBGM(soundClip);
        }, float.PositiveInfinity);

        GameObject homeScreenInstant = Instantiate(homeScreenObj);
        homeScreen = homeScreenInstant.GetComponent<UIHomeScreen>();

        // Without the screen component, the method stops here, so no panels are wired and no
        // handlers are subscribed.
        if (homeScreen == null) return;

        UIFadeTransitionOverride fadeOverride = new UIFadeTransitionOverride(Direction.RightToLeft, Direction.LeftToRight, 0.08f, 0.1f);

        categoryContent = homeScreen.GetCategoryContent();
        storyContent = homeScreen.GetStoryContent();
        suggestStoryContent = homeScreen.GetSuggestStoryContent();
        homeMenu = homeScreen.GetHomeMenu();
        homeHeader = homeScreen.GetHomeHeader();
        // The swipe banner and the in-list category selector come from the category content, not
        // from the screen.
        swipeMenu = categoryContent.GetSwipeMenu();
        shop = homeScreen.GetShop();
        rewardPage = homeScreen.GetRewardPage();
        mailPage = homeScreen.GetMailPage();
        profileContent = homeScreen.GetProfile();
        more = homeScreen.GetMore();
        storyMore = homeScreen.GetStoryMore();
        contestStory = homeScreen.GetContestStoryPage();
        gallery = homeScreen.GetGallery();
        inboxMore = homeScreen.GetInboxMore();
        referralGift = homeScreen.GetReferralGift();
        referralShop = homeScreen.GetReferralShop();
        categorySelect = categoryContent.GetCategorySelect();
        suggestStoryNew = homeScreen.GetSuggestStoryNew();
        storyEpIndex = homeScreen.GetStoryEpisodeIndex();
        readerPass = homeScreen.GetReaderPassProgress();

        SetupHomeHeader();
        SetupHomeMenu();
        SetupMiniMenu();

        SetupHomeScreen();

        if (dialogBuilder != null)
        {
            // After a purchase made during play, a player whose account is not bound is asked to
            // bind it. The flag is then cleared and the policy dialog is shown.
            if (gameState.isPurchaseIAPWhilePlay && !gameState.BoundAccount())
            {
                dialogBuilder.NewBindAccountDialog(gameState);
            }
            
            dialogBuilder.NewPolicyDialog();

            gameState.SetPurchaseIAPWhilePlay(false);
        }

        // Each handler added here has a matching removal in Cleanup, and the two lists must stay
        // in step.
        receiver.OnSceneStoryMoreNewUI += OnRecvMoreData;
        receiver.OnGalleryData += OnRecvGalleryData;
        receiver.OnUpdateStoryFavorite += OnUpdateStoryFavorite;
        receiver.OnUpdateProfileData += OnRecvUpdateProfileData;
        receiver.OnBindAccountDataV2 += OnRecvBindAccountData;
        receiver.OnInboxContent += OnRecvInboxContent;
        receiver.OnInboxUnread += OnRecvInboxUnread;
        receiver.OnGotoSceneWithParams += OnGoToSceneWithParam;
        receiver.OnVideoAdsLimit += OnVideoAdsLimit;
        receiver.OnReferralShop += OnReferralShop;
        receiver.OnUpdateIsReferralBuy += OnUpdateIsReferralBuy;
        receiver.OnSceneContestStory += OnRecvStoryContest;
        receiver.OnBuyStoryAllEpisodeCost += OnRecvBuyStoryAllEpisodeCost;
        receiver.OnShopNotification += OnRecvShopNotification;
        receiver.OnUpdateGalleryPreview += OnUpdateGalleryPreview;
        receiver.OnRequestReadWithInsufficientTicket += OnRecvResultReadWithInsufficientTicket;
        receiver.OnShowRecommendStory += OnRecvShowRecommendStory;
        receiver.OnMissionDataV3 += OnRecvMissionData;
        receiver.OnUpdateMissionProgress += OnRecvUpdateMissionProgress;
        receiver.OnNewbiePromotionStatusDataV2 += OnRecvPromotionPurchasedDatas;
        receiver.OnStorySearchResult += OnRecvStorySearchResult;
        receiver.OnOpenPrecariousDialog += OnRecvOpenPrecariousWarningDialog;
        receiver.OnCheckpoint += OnRecvCheckpointData;
        receiver.OnUserNoAdsTimer += OnRecvUserNoAdsTimer;
        receiver.OnNoAdsCheckResult += OnRecvCheckCanBuyNoAdsResult;
        receiver.OnDailyLoginData += OnRecvDailyLoginData;
        receiver.OnDailyLoginSuccess += OnRecvDailyLoginSuccess;
        receiver.OnMailBoxData += OnRecvMailData;
        receiver.OnMailDeleteData += OnRecvMailDelete;

        Wallet wallet = gameState.GetWallet();
        // The home shows every update until its cleanup unsubscribes these, so none is single-use.
        wallet.SubscribeOnDiamondUpdate(OnUpdateDiamond, false);
        wallet.SubscribeOnTicketUpdate(OnUpdateTicket, false);
        wallet.SubscribeOnAdsTokenUpdate(OnUpdateAdsToken, false);
        wallet.SubscribeOnDiamondStoryUpdate(UpdateDiamondStory, false);
        wallet.SubscribeOnTicketStoryUpdate(UpdateTicketStory, false);

        // Besides the wallet, these game-state subscriptions feed the ticket limit, regeneration
        // timers, ad timers, IAP readiness, unread count and referral timer, and Cleanup removes
        // each one.
        gameState.SubscribeCurrencyLimit(GameType.CurrencyType.Ticket, OnUpdateMaxTicket);
        gameState.SubscribeTicketRegenTimeMax(OnUpdateTicketRegenTimeMax);
        gameState.SubscribeTicketRegenTimer(OnUpdateTicketRegenTimer);
        gameState.SubscribeVideoAdsCooldownTimer(OnUpdateVideoAdsCooldownTimer);
        gameState.SubscribeVideoAdsShopTimer(OnUpdateVideoShopTimer);
        gameState.SubscribeOnIAPReady(OnUpdateIAPStatus);
        gameState.SubscribeInboxUnread(OnInboxUnread);
        gameState.SubscribeReferralGiftTimer(OnUpdateReferralGiftTimer);
    }

    private void Cleanup()
    {
        receiver.OnSceneStoryMoreNewUI -= OnRecvMoreData;
        receiver.OnGalleryData -= OnRecvGalleryData;
        receiver.OnUpdateStoryFavorite -= OnUpdateStoryFavorite;
        receiver.OnUpdateProfileData -= OnRecvUpdateProfileData;
        receiver.OnBindAccountDataV2 -= OnRecvBindAccountData;
        receiver.OnInboxContent -= OnRecvInboxContent;
        receiver.OnInboxUnread -= OnRecvInboxUnread;
        receiver.OnGotoSceneWithParams -= OnGoToSceneWithParam;
        receiver.OnVideoAdsLimit -= OnVideoAdsLimit;
        receiver.OnReferralShop -= OnReferralShop;
        receiver.OnUpdateIsReferralBuy -= OnUpdateIsReferralBuy;
        receiver.OnSceneContestStory -= OnRecvStoryContest;
        receiver.OnBuyStoryAllEpisodeCost -= OnRecvBuyStoryAllEpisodeCost;
        receiver.OnShopNotification -= OnRecvShopNotification;
        receiver.OnUpdateGalleryPreview -= OnUpdateGalleryPreview;
        receiver.OnRequestReadWithInsufficientTicket -= OnRecvResultReadWithInsufficientTicket;
        receiver.OnShowRecommendStory -= OnRecvShowRecommendStory;
        receiver.OnMissionDataV3 -= OnRecvMissionData;
        receiver.OnUpdateMissionProgress -= OnRecvUpdateMissionProgress;
        receiver.OnNewbiePromotionStatusDataV2 -= OnRecvPromotionPurchasedDatas;
        receiver.OnStorySearchResult -= OnRecvStorySearchResult;
        receiver.OnOpenPrecariousDialog -= OnRecvOpenPrecariousWarningDialog;
        receiver.OnCheckpoint -= OnRecvCheckpointData;
        receiver.OnUserNoAdsTimer -= OnRecvUserNoAdsTimer;
        receiver.OnNoAdsCheckResult -= OnRecvCheckCanBuyNoAdsResult;
        receiver.OnDailyLoginData -= OnRecvDailyLoginData;
        receiver.OnDailyLoginSuccess -= OnRecvDailyLoginSuccess;
        receiver.OnMailBoxData -= OnRecvMailData;
        receiver.OnMailDeleteData -= OnRecvMailDelete;

        Wallet wallet = gameState.GetWallet();
        wallet.UnsubscribeOnDiamondUpdate(OnUpdateDiamond);
        wallet.UnsubscribeOnTicketUpdate(OnUpdateTicket);
        wallet.UnsubscribeOnAdsTokenUpdate(OnUpdateAdsToken);
        wallet.UnsubscribeOnDiamondStoryUpdate(UpdateDiamondStory);
        wallet.UnsubscribeOnTicketStoryUpdate(UpdateTicketStory);

        gameState.UnsubscribeCurrencyLimit(GameType.CurrencyType.Ticket, OnUpdateMaxTicket);
        gameState.UnsubscribeTicketRegenTimeMax(OnUpdateTicketRegenTimeMax);
        gameState.UnsubscribeTicketRegenTimer(OnUpdateTicketRegenTimer);
        gameState.UnsubscribeVideoAdsCooldownTimer(OnUpdateVideoAdsCooldownTimer);
        gameState.UnsubscribeVideoAdsShopTimer(OnUpdateVideoShopTimer);
        gameState.UnsubscribeOnIAPReady(OnUpdateIAPStatus);
        gameState.UnsubscribeInboxUnread(OnInboxUnread);
        gameState.UnsubscribeReferralGiftTimer(OnUpdateReferralGiftTimer);

        if (homeHeader != null)
        {
            gameState.UnsubscribeOnTicketRegenTimer(homeHeader.UpdateTicketCooldownTimer);
        }
    }

    /// <summary>
    /// The value passed in is ignored. The header shows the wallet's total diamond count.
    /// </summary>
    private void OnUpdateDiamond(int val)
    {
        if (homeHeader != null)
        {
            homeHeader.UpdateDiamond(gameState.GetWallet().GetDiamond());
        }
    }

    /// <summary>
    /// Besides the header, the ticket count is relayed through gameState's currency event, which
    /// the ticket info dialog subscribes to while it is open.
    /// </summary>
    private void OnUpdateTicket(int val)
    {
        if (homeHeader != null)
        {
            homeHeader.UpdateTicket(val);
        }

        gameState.InvokeOnCurrencyUpdate(GameType.CurrencyType.Ticket, val);
    }

    private void OnUpdateAdsToken(int val)
    {
        if (shop != null)
        {
            shop.UpdateAdsToken(val.ToString());
        }

        if (rewardPage)
        {
            rewardPage.UpdateAdsToken(val);
        }
    }

    private void OnUpdateMaxAdsStoryRead(uint val)
    {

    }

    /// <summary>
    /// Relays the ticket limit to listeners of gameState's max-currency event, such as the ticket
    /// info dialog.
    /// </summary>
    private void OnUpdateMaxTicket(uint val)
    {
        gameState.InvokeOnMaxCurrencyUpdate(GameType.CurrencyType.Ticket, (int)val);
    }

    /// <summary>
    /// The timer handlers here and below pass gameState's timer values on to its own listener
    /// events, which panels and dialogs subscribe to.
    /// </summary>
    private void OnUpdateTicketRegenTimer(System.Nullable<System.DateTime> val)
    {
        gameState.InvokeOnTicketRegenTimer(val);
    }

    /// <summary>
    /// The header keeps the full regeneration time so its countdown can be drawn against it.
    /// </summary>
    private void OnUpdateTicketRegenTimeMax(int val)
    {
        if (homeHeader != null)
        {
            homeHeader.UpdateTicketCooldownConst(val);
        }
    }

    private void OnUpdateVideoAdsCooldownTimer(System.Nullable<System.DateTime> val)
    {
        gameState.InvokeOnVideoAdsCooldownTimer(val);
    }

    private void OnUpdateVideoShopTimer(DateTime? val)
    {
        gameState.InvokeOnVideoAdsShopTimer(val);
    }

    /// <summary>
    /// Any IAP-ready event marks the shop's purchase state as ready.
    /// </summary>
    private void OnUpdateIAPStatus()
    {
        if (shop != null)
        {
            shop.UpdateIAPStatus(true);
        }
    }

    /// <summary>
    /// The inbox icon shows whenever the unread count is not zero.
    /// </summary>
    private void OnInboxUnread(int val)
    {
        if (homeMenu != null)
        {
            homeMenu.ActiveInboxMenu(val != 0);
        }
    }

    private void OnUpdateReferralGiftTimer(System.Nullable<System.DateTime> val)
    {
        gameState.InvokeOnReferralGiftTimer(val);
    }

    /// <summary>
    /// The stored flag is updated too, so the story panel's next tap sends the opposite value. This
    /// also closes the loading overlay.
    /// </summary>
    private void OnUpdateStoryFavorite(uint story_id, uint favorite)
    {
        if (homeMenu != null)
        {
            homeMenu.UpdateFavoriteStatus(Convert.ToBoolean(favorite));
        }
        storyState.StoryContent.Favorite = Convert.ToBoolean(favorite);

        UILoading.Close();
    }

    /// <summary>
    /// The profile is rebuilt as a revisit (firstOpen false), and Profile is selected in the menu.
    /// </summary>
    private void OnRecvUpdateProfileData(ProfileData data, StoryPreview2[] reading, StoryCategory2 favorite, StoryCategory2 ended)
    {
        gameState.SetProfileData(data);
        SetupProfile(false, reading, favorite, ended);

        if (homeMenu != null)
        {
            homeMenu.SetSelectHomeMenu(UIHomeMenu.HomeMenuType.Profile, true);
        }
    }

    private void OnRecvBindAccountData(uint[] data)
    {
        // The bind-account icon shows only when every entry is zero. [0,0] shows it and [0,7]
        // hides it, and an empty array also shows it.
        var listData = data.ToList();
        var index = listData.FindIndex(x => x != 0);
        var showIcon = index == -1;

        if (homeMenu != null)
        {
            homeMenu.ActiveBindAccountMenu(showIcon, true);
        }
    }

    /// <summary>
    /// Each inbox entry's content is parsed as a YAML map and turned into one line of text. The
    /// time is read as seconds since the Unix epoch in UTC and shown in local time as "HH:mm
    /// d/M/yy". An entry counts as new when its id is above read_msg_id: with 10 read, ids 11 and
    /// 12 are new.
    /// </summary>
    private void OnRecvInboxContent(uint read_msg_id, InboxEntry[] content, StoryPreview2[] reading, StoryCategory2 favorite, StoryCategory2 ended)
    {
        var msgData = new List<UIInbox.MessageParam>();
        var msgMoreData = new List<UIInboxMore.MessageParam>();
        var deserializer = new DeserializerBuilder().Build();

        foreach (var entry in content)
        {
            var text = entry.content;
            var data = deserializer.Deserialize<Dictionary<object, object>>(text);
            var resultText = new StringBuilder("");
            var typeText = "";
            
            var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            date = date.AddSeconds(entry.time);
            DateTime? dateLocal = date.ToLocalTime();
            var dateFormat = $"{dateLocal.Value:HH:mm} {dateLocal.Value:d/M/yy}";
            
            // The entry type only picks the opening verb. Gift and Reward share one wording, and
            // other types add nothing.
            switch((UIMessage.Type)(int)entry.type)
            {
                case UIMessage.Type.IAP:
                    typeText = $"คุณซื้อ";
                    break;
                case UIMessage.Type.Gift:
                    typeText = $"คุณได้รับ";
                    break;
                case UIMessage.Type.Reward:
                    typeText = $"คุณได้รับ";
                    break;
                default:
                    break;
            }
            resultText.Append($"{typeText}");

            // Each key found in the map adds an amount and unit. The paid and free variants of a
            // currency print the same way, and "reason" is added last.
            if (data.TryGetValue("ticket", out var getData_ticket))
            {
                resultText.Append($"ตั๋ว {getData_ticket} {database.GetCurrencyUnit(GameType.CurrencyType.Ticket)} ");
            }
            if (data.TryGetValue("ticket_free", out var getData_ticket_free))
            {
                resultText.Append($"ตั๋ว {getData_ticket_free} {database.GetCurrencyUnit(GameType.CurrencyType.Ticket)} ");
            }
            if (data.TryGetValue("diamond", out var getData_diamond))
            {
                resultText.Append($"เพชร {getData_diamond} {database.GetCurrencyUnit(GameType.CurrencyType.Diamond)} ");
            }
            if (data.TryGetValue("diamond_free", out var getData_diamond_free))
            {
                resultText.Append($"เพชร {getData_diamond_free} {database.GetCurrencyUnit(GameType.CurrencyType.Diamond)} ");
            }
            if (data.TryGetValue("ads_token", out var getData_ads_token))
            {
                resultText.Append($"โทเคน {getData_ads_token} {database.GetCurrencyUnit(GameType.CurrencyType.AdsToken)} ");
            }
            if (data.TryGetValue("reason", out var getData_reason))
            {
                resultText.Append($"จาก{getData_reason}");
            }

            if (!requestInboxMore)
            {
                msgData.Add(new UIInbox.MessageParam
                {
                    TypeID = (int)entry.type,
                    Message = resultText.ToString(),
                    Date = dateFormat,
                    NewMessage = entry.msg_id > read_msg_id
                });
            }
            else
            {
                msgMoreData.Add(new UIInboxMore.MessageParam
                {
                    TypeID = (int)entry.type,
                    Message = resultText.ToString(),
                    Date = dateFormat,
                    NewMessage = entry.msg_id > read_msg_id
                });
            }
        }

        // requestInboxMore decides where the messages go: the profile preview, which rebuilds the
        // profile as first open, or the full inbox page, which also clears the flag.
        if (!requestInboxMore)
        {
            var messageData = msgData.ToArray();
            if (profileContent != null)
            {
                profileContent.SetupInbox(new UIInbox.Param
                {
                    Messages = messageData,
                    SeeAll = () =>
                    {
                        RequsetInboxMore();
                    }
                });

                SetupProfile(true, reading, favorite, ended);
            }
        }
        else
        {
            requestInboxMore = false;
            if (inboxMore != null)
            {
                var messageData = msgMoreData.ToArray();
                inboxMore.Setup(new UIInboxMore.Param
                {
                    Messages = messageData
                });

                UILoading.Close();
                
                if (homeScreen != null)
                {
                    homeScreen.ShowPage(UIHomeScreen.Pages.Inbox);
                }

                if (homeMenu != null)
                {
                    homeMenu.SetPage(UIHomeMenu.Pages.Hide);
                    homeMenu.ActiveInboxMenu(false, true);
                }
            }
        }
    }

    /// <summary>
    /// The menu is rebuilt because SetupHomeMenu reads the unread count for the profile notice.
    /// </summary>
    private void OnRecvInboxUnread(uint count)
    {
        SetupHomeMenu();
    }

    /// <summary>
    /// Story diamond and ticket updates are shown only when they belong to the story currently
    /// open.
    /// </summary>
    private void UpdateDiamondStory(ulong storyId, int diamond)
    {
        if (storyContent && storyState != null && storyState.StoryId == storyId)
        {
            storyContent.SetupStoryDiamond(diamond);
        }
    }

    private void UpdateTicketStory(ulong storyId, int ticket)
    {
        if (storyContent && storyState != null && storyState.StoryId == storyId)
        {
            storyContent.SetupStoryTicket(ticket);
        }
    }

    private void ClearAllCategory()
    {
        if (categoryContent != null)
        {
            categoryContent.ClearAllCategory();
        }

        if (homeHeader)
        {
            homeHeader.ClearCategorySelectContent();
        }
    }

    private void SetupCategoryContent(UICategoryContent categoryContent, Dictionary<string, CategoryContent.CategoryData> categoryData, StoryCategoryType storyType)
    {
        // Nothing is built without both the list and its selector. Both selectors are cleared
        // first because entries are only appended below.
        if (categoryContent == null || !categorySelect) return;

        var dataParam = new List<UICategoryContent.CategoryParam>();
        categorySelect.ClearChild();
        homeHeader.ClearCategorySelectContent();
        int i = 0;

        foreach (var data in categoryData)
        {
            var categoryName = data.Value.Name;
            dataParam.Add(new UICategoryContent.CategoryParam()
            {
                Name = categoryName,
                IsRecommend = data.Value.Id.Equals(Const.RECOMMENDED_STORY_ID), 
                StoryData = SetStoryData(data.Value.StoryData, (thumbnail, callback) => {
                    resourceLoader.LoadStoryThumbnail(thumbnail, (sprite) => {
                        callback?.Invoke(sprite);
                    });
                }, (index, id, name) => {
                    GameFirebase.StoryAtLobbyPage($"{(storyType == StoryCategoryType.light_novel ? "novel_" : "")}{data.Key}", index);
                    RequestStory(id);
                }),
                OnSeeAll = () => {
                    UILoading.Show();
                    moreType = MoreType.StoryMore;
                    GameFirebase.SeeAllLobby((storyType == StoryCategoryType.light_novel ? "novel_" : "")+data.Key);
                    // moreType is set to StoryMore first, so the list reply fills the general
                    // `more` page.
                    NetworkHelper.SendRequestStoryMoreWithType(data.Value.Id, storyType.ToString());
                }
            });

            // A per-category copy of the index, so every selector callback keeps its own position
            // instead of the final value of i.
            int categoryIndex = i;

            categorySelect.AddContent(categoryName, () => {
                if (categoryContent)
                {
                    categoryContent.SelectCategoryByIndex(categoryIndex);
                }

                GameFirebase.LobbyCategoryClick(categoryName);
            }, () =>
            {
                // The third selector callback asks the list to load that category's stories up to
                // its minimum.
                categoryContent.LoadStoryToMin(categoryIndex);
            });

            homeHeader.AddCategorySelectContent(categoryName, () =>
            {
                if (categoryContent)
                {
                    categoryContent.SelectCategoryByIndex(categoryIndex);
                }

                GameFirebase.LobbyCategoryClick(categoryName);
            }, () => {
                categoryContent.LoadStoryToMin(categoryIndex);
            });

            ++i;
        }

        categoryContent.SetupCagetoryContent(gameState.GetUserId(), dataParam.ToArray());
    }

    /// <summary>
    /// Shows one profile row, favorites or finished stories, and returns when there is no content
    /// or no story array.
    /// </summary>
    private void SetupProfileStoryCategoryContent(UICategoryContent categoryContent, CategoryContent.FavoriteCategoryData favoriteCategoryData, Transform overrideCategoryParent = null, GameObject overrideCategoryContent = null, StoryCategoryType categoryType = StoryCategoryType.novel, bool showSeeAll = false)
    {
        if (categoryContent == null)
        {
            return;
        }

        var data = favoriteCategoryData;
        if (data.StoryData == null)
        {
            return;
        }

        categoryContent.SetupProfileStoryCagetoryContent(new UICategoryContent.FavoriteCategoryParam()
        {
            UserId = gameState.GetUserId(),
            Name = data.Name,
            StoryData = SetStoryData(data.StoryData, (thumbnail, callback) => {
                resourceLoader.LoadStoryThumbnail(thumbnail, (sprite) => {
                    callback?.Invoke(sprite);
                });
            }, (index, id, name) => {
                GameFirebase.ProfileStorySlot(data.Name, index);
                RequestStory(id);
            }),
            OnSeeAll = () =>
            {
                moreType = MoreType.StoryMore;
                GameFirebase.ProfileStorySeeAll(data.Name);
                // See all is routed by the row's name: the favorites title asks for favorite
                // stories of the given type, and any other name asks for the finished-story list.
                if (data.Name.Equals("เรื่องโปรด"))
                {
                    NetworkHelper.SendRequestStoryFavoriteMoreWithType(categoryType.ToString());
                }
                else
                {
                    NetworkHelper.SendRequestStoryEndedMore();
                }
            }
        }, overrideCategoryParent, overrideCategoryContent, showSeeAll);
    }

    /// <summary>
    /// Returns early when there is no content, no data or no stories. Otherwise the story page's
    /// recommended row is built with at most three stories.
    /// </summary>
    private void SetupRecommendNextStoryCategoryContent(Transform overrideCategoryParent = null, GameObject overrideCategoryTemplate = null)
    {
        if (categoryContent == null)
        {
            return;
        }

        CategoryContent.RecommendedNextStoryCategoryData categoryData = storyState.RecommendedNextStoryCategoryData;
        if (categoryData == null)
        {
            return;
        }

        if (categoryData.StoryData == null)
        {
            return;
        }

        if (categoryData.StoryData.Length == 0)
        {
            return;
        }

        categoryContent.SetupRecommendedNextStoryCagetoryContent(new UICategoryContent.RecommendedNextStoryParam()
        {
            UserId = gameState.GetUserId(),
            Name = categoryData.Name,
            StoryData = SetStoryData(categoryData.StoryData, (thumbnail, callback) => {
                resourceLoader.LoadStoryThumbnail(thumbnail, (sprite) => {
                    callback?.Invoke(sprite);
                });
            }, (index, id, name) => {
                GameFirebase.StoryInterest();
                RequestStory(id);
            }, 3)
        }, overrideCategoryParent, overrideCategoryTemplate);
    }

    /// <summary>
    /// A limit of -1 keeps every story. Any other limit stops after that many: a limit of 3 with
    /// five stories keeps the first three. Flag loaders skip th, and each tap reports the tile's
    /// position together with the story name without its "|" characters.
    /// </summary>
    private UICategoryContent.StoryParam[] SetStoryData(CategoryContent.StoryData[] storyData, Action<string, Action<Sprite>> loadThumnail, Action<int, uint, string> requestStory, int limit = -1)
    {
        var dataParam = new List<UICategoryContent.StoryParam>();    
        int index = 0;
        foreach (var story in storyData)
        {
            if(limit != -1)
            {
                if (index == limit)
                {
                    break;
                }
                index++;
            }

            // The position in the output array, taken before the add, so it stays right even when
            // the limit cuts the loop short.
            int storyIndex = dataParam.Count;
            var languages = new List<Action<Action<Sprite>>>();
            if (story.Languages != null && story.Languages.Length > 0)
            {
                foreach (var lang in story.Languages)
                {
                    if (lang.ToString() == "th") continue;
                    languages.Add((Action<Sprite> callback) => {
                        resourceLoader.LoadFlag(lang, callback);
                    });
                }
            }

            dataParam.Add(new UICategoryContent.StoryParam()
            {
                Id = story.Id,
                Name = story.Name,
                Authors = story.Authors,
                LoadThumbnail = (callback) => {
                     loadThumnail?.Invoke(story.Thumbnail, callback);
                },
                Callback = () => {
                    requestStory?.Invoke(storyIndex, (uint)story.Id, story.Name.Replace("|", ""));
                },
                StoryPassTimer = gameState.GetStoryPassCooldownTimer((int)story.Id),
                SubscribeOnStoryPassCooldownTimer = (callback) =>
                {
                    gameState.SubscribeOnStoryPassCooldownTimer(callback);
                },
                UnsubscribeOnStoryPassCooldownTimer = (callback) =>
                {
                    gameState.UnsubscribeOnStoryPassCooldownTimer(callback);
                },
                UpdateStatus = story.UpdateStatus,
                UpdateAt = story.UpdateAt,
                IsNew = story.IsNew,
                IsHot = story.IsHot,
                HaveNewEpisode = story.HaveNewEpisode,
                IsLightNovel = story.IsLightNovel,
                LoadFlags = languages.ToArray()
            });
        }

        return dataParam.ToArray();
    }

    /// <summary>
    /// Banner taps are chosen in this order: a URL, then a story id, then the store flag, then the
    /// shop when the shop panel exists. A banner without an Action object gets a null action.
    /// </summary>
    private void SetupSwipMenu(SwipeMenu swipeMenu, List<HomeContent.BannerData> bannerDatas)
    {
        var newsDatas = new NewsData[bannerDatas.Count];
        for (int i = 0; i < bannerDatas.Count; i++)
        {
            // A per-banner copy of the index that the action lambdas capture.
            var listenerIndex = i;
            Action action = null;
            if (bannerDatas[listenerIndex].Action != null)
            {
                var action_url = bannerDatas[listenerIndex].Action.url;
                var action_story_id = (uint)bannerDatas[listenerIndex].Action.story;
                var action_store = bannerDatas[listenerIndex].Action.store;

                if (!string.IsNullOrEmpty(action_url))
                {
                    var keyParam = bannerDatas[listenerIndex].Image;
                    action = () =>
                    {
                        GameFirebase.OpenBanner(GameFirebase.BannerType.URL, keyParam);
                        action_url.OpenUrl();
                    };
                }
                else if (action_story_id != 0u)
                {
                    action = () =>
                    {
                        GameFirebase.OpenBanner(GameFirebase.BannerType.STORY, action_story_id.ToString());
                        RequestStory(action_story_id);
                    };
                }
                else if (action_store)
                {
                    action = () =>
                    {

                    };
                }
                else if (shop)
                {
                    action = () =>
                    {
                        GameFirebase.OpenBanner(GameFirebase.BannerType.SHOP, null);
                        OpenShop(Database.ShopCategory.None);
                    };
                }
            }

            newsDatas[listenerIndex] = new NewsData
            {
                Image = bannerDatas[listenerIndex].Image,
                Action = action
            };
        }

        swipeMenu.Setup(resourceLoader, newsDatas);
    }

    /// <summary>
    /// The episode index is hidden outside the Index view type. A free episode is read at once. A
    /// paid one first checks the balance through PayForStoryRead and then confirms the price.
    /// </summary>
    private void SetupStoryIndex(int currentIndex)
    {
        if (storyState.ViewType != SceneStoryState.StoryViewType.Index)
        {
            storyEpIndex.Hide();
            return;
        }

        storyEpIndex.Show();
        storyEpIndex.Setup(new UIStoryEpisodeIndex.SetupParam()
        {
            currentEpisodeIndex = currentIndex,
            onClicked = (storyId, label, title, cost) =>
            {
                GameFirebase.OpenNovelFromIndex();
                if (cost == 0)
                {
                    NetworkHelper.SendRequestReadLightNovel((uint)storyId, label, (uint)cost);
                }
                else
                {
                    PayForStoryRead(cost, onPassed: () =>
                    {
                        dialogBuilder.NewReadLightNovelDiamondPayDialog(title, cost, () =>
                        {
                            NetworkHelper.SendRequestReadLightNovel((uint)storyId, label, (uint)cost);
                        });
                    }, onPurchased: () =>
                    {
                        dialogBuilder.NewReadLightNovelDiamondPayDialog(title, cost, () =>
                        {
                            NetworkHelper.SendRequestReadLightNovel((uint)storyId, label, (uint)cost);
                        });
                    });
                }
            },
            overrideChapterData = (epTitle, readCost, status) =>
            {
                StoryContent.ChapterData chapterData = storyState.ChapterData;
                storyState.ChapterData = new StoryContent.ChapterData(
                    chapterData.StoryId, chapterData.CoverImage, chapterData.StoryName,
                    epTitle, chapterData.ToBoContinue,
                    readCost,
                    status
                );
                SetupStoryMenu();
            },
            isEnded = storyState.Ended,
        });
    }

    /// <summary>
    /// Story diamonds and non-free diamonds are added together. For example, 3 plus 5 against a
    /// cost of 10 is short, so the purchase flow opens, and onPurchased runs after buying.
    /// Otherwise onPassed runs at once.
    /// </summary>
    private void PayForStoryRead(int cost, Action onPassed, Action onPurchased)
    {
        var wallet = gameState.GetWallet();
        if (wallet.GetStoryDiamond() + wallet.GetNonFreeDiamond() < cost)
        {
            Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
            {
                CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                Cost = cost,
                Database = database,
                DialogBuilder = dialogBuilder,
                GameState = gameState,
                IAP = iap,
                OnOpenShop = () =>
                {
                    OpenShop(Database.ShopCategory.Diamond);
                },
                OnPurchased = onPurchased
            });
            return;
        }

        onPassed?.Invoke();
    }
    
    /// <summary>
    /// The profile notice expiry is read from PlayerPrefs. It counts as elapsed once the current
    /// time reaches it. An empty or unparseable value counts as not elapsed.
    /// </summary>
    private void SetupHomeMenu()
    {
        if (homeMenu == null) return;

        var profileNoticeElapsedTime = false;
        var profileNoticeExpiredTime = PlayerPrefs.GetString(Const.CONTINUE_NOTICE_EXPIRE_KEY, "");
        if (!string.IsNullOrEmpty(profileNoticeExpiredTime))
        {
            if (DateTime.TryParse(profileNoticeExpiredTime, out var expiredTime))
            {
                profileNoticeElapsedTime = System.DateTime.Now.Ticks >= expiredTime.Ticks;
            }
        }

        homeMenu.SetupHomeMenu(new UIHomeMenu.HomeMenuParam
        {
            OnNovel = () =>
            {
                ResetHomeHeader();
                // Without current home data, the lobby is requested again. Otherwise the category
                // page is only switched to.
                if (!recvHomeData)
                {
                    RequestHome(UIHomeScreen.Pages.Category);
                }
                else
                {
                    if (homeScreen != null)
                    {
                        homeScreen.ShowObjPage(UIHomeScreen.Pages.Category);
                    }
                }
            },
            OnProfile = () =>
            {
                if (homeHeader != null)
                {
                    homeHeader.SetActiveStoryCategoryList(false);
                }
                RequestInbox();
                GameFirebase.OpenProfile();
            },
            OnShop = () =>
            {
                ShowShopPage();
            },
            OnReward = () =>
            {
                GameFirebase.RewardPageClick();
                // The reward page opens only after one chapter is complete and daily login data
                // exists. Otherwise the menu goes back to its previous page and a notice is shown.
                if (homeScreen != null && gameState.IsComplete1Chapter() && gameState.GetDailyLogin() != null)
                {
                    homeScreen.ShowPage(UIHomeScreen.Pages.Reward);
                }
                else
                {
                    homeMenu.SelectPreviousPage();
                    dialogBuilder.NewNoticeDialog("อ่านโดยใช้ตั๋วหรือดูโฆษณา 1 ครั้ง เพื่อปลดล็อกฟีเจอร์นี้", "");
                }
            },
            OnMail = () =>
            {
                if (homeScreen != null)
                {
                    homeScreen.ShowPage(UIHomeScreen.Pages.Mail);
                }
                SetupMailPage();
            },
            OnCreateStory = () =>
            {
                dialogBuilder.NewConfirmDialog("แต่งเรื่องกับบุสสดี", "ยินดีต้อนรับ|สู่|การ|แต่งเรื่อง|กับ|บุสสดี\nคุณ|พร้อม|จะ|แต่งเรื่อง|กับ|บุสสดี|หรือ|ไม่", () => {
                    GameFirebase.PressCreateOneShot();
                    "https://creatorhub.example/creatorhub".OpenUrl();
                }, null, $"ลองเลย", $"ยกเลิก");
            },
            DialogBuilder = dialogBuilder,
            ResourceLoader = resourceLoader,
            ShopNotification = gameState.GetShopNotification(),
            UserId = gameState.GetUserId(),
            isCompleteStoryOnce = gameState.IsComplete1Chapter(),
            profileNoticePage = gameState.GetContinueReadCount() > 0 && !profileNoticeElapsedTime ? 2 : 
                gameState.GetInboxUnread() > 0 ? 1 : 0,
            showRewardMenu = true
        });
    }

    /// <summary>
    /// Builds the story page's bottom menu from the current chapter. Reading is free when the cost
    /// is 0 or the chapter is Incomplete. The cost is shown in diamonds in the Index view type and
    /// in tickets otherwise.
    /// </summary>
    private void SetupStoryMenu()
    {
        if(homeMenu == null) return;
        
        StoryContent.ChapterData chapterData = storyState.ChapterData;
        StoryContent storyContentData = storyState.StoryContent;
        var isFree = (chapterData.StoryCost == 0 || chapterData.Status == StoryContent.RoomStatus.Incomplete);

        gameState.WatchAdsReset();

        homeMenu.SetupStoryMenu(new UIHomeMenu.StoryMenuParam
        {
            GameState = gameState,
            DialogBuilder = dialogBuilder,
            StoryId = chapterData.StoryId,
            Cost = new UIHomeMenu.CostData
            {
                amount = chapterData.StoryCost,
                currency = storyState.ViewType == SceneStoryState.StoryViewType.Index ? 
                    CurrencyType.Diamond : 
                    CurrencyType.Ticket
            },
            PlayBtnText = chapterData.Status == StoryContent.RoomStatus.Incomplete ? "play_resume" : "play_new",
            IsFree = isFree,
            Favorite = storyContentData.Favorite,
            StoryPassTimer = gameState.GetStoryPassCooldownTimer((int)chapterData.StoryId),
            OnPlayStory = (bool playFree) =>
            {
                var wallet = gameState.GetWallet();
                var ads = wallet.GetAdsReadStoryToken();
                var ticket = wallet.GetTotalTicket();
                var cost = chapterData.StoryCost;

                // Playing from the suggested-story flow ends that flow on the server and in
                // gameState first.
                if (gameState.isRecvSceneSuggestStoryNew) 
                {   
                    NetworkHelper.SendEndSuggestStoryNew();
                    gameState.ClearRecommendStory();
                } 

                string language = storyState.SelectingLanguage.ToString();
                // A free play skips the currency choice. Otherwise the dialog offers tickets or ad
                // tokens.
                if (playFree)
                {
                    NetworkHelper.SendRequestFreeReadWithLanguage((uint)chapterData.StoryId, language);
                }
                else
                {
                    dialogBuilder.NewChooseReadCurrencyDialog(gameState, cost, ads, wallet.GetAdsReadStoryTokenMax(), gameState.GetAdsReadTokenRegenTimer(), 
                        onTicket: () =>
                        {
                            NetworkHelper.SendRequestReadCheckCurrencyWithLanguage((uint)chapterData.StoryId, language);
                        }, onAds: () =>
                        {
                            // With enough ad tokens, an active no-ads timer (positive ticks) reads
                            // without a video. Otherwise a video plays with the action
                            // "enter_story/{language}/{id}", and if the ad is not ready the
                            // request falls back to the ticket check.
                            if (ads >= cost)
                            {
                                int story_id = (int)storyState.StoryId;
                                var noAds = gameState.GetNoAdsTimer();
                                if (noAds != null)
                                {
                                    if (noAds.Value.Ticks > 0)
                                    {
                                        NetworkHelper.SendRequestAdsReadWithLanguage((uint)story_id, language);
                                        return;
                                    }
                                }
                                var action = $"enter_story/{language}/{story_id}";
                                VideoAdsUtility.ShowVideoAds(RewardAds.AdsChannel.EnterStory, new VideoAdsUtility.ShowAdsParam()
                                {
                                    action = action,
                                    onStartShowAds = () => {
                                        GameFirebase.ReadWithAds(story_id, "lobby", false);
                                    },
                                    onWatchAdsFinish = () =>
                                    {
                                        GameFirebase.ReadWithAds(story_id, "lobby", true);
                                        gameState.SetWatchAdsFinish();
                                        UILoading.Show();
                                    },
                                    onSkip = () =>
                                    {
                                        GameFirebase.ReadWithInsufficientAds(story_id, "lobby");
                                    },
                                    onAdsNotReady = () =>
                                    {
                                        NetworkHelper.SendRequestReadCheckCurrencyWithLanguage((uint)chapterData.StoryId, language);
                                    },
                                    onAdsFailed = () =>
                                    {
                                        dialogBuilder.NewNoticeDialog("ดูวิดีโอไม่สำเร็จ\nโปรดลองใหม่ภายหลัง");
                                    }
                                });
                            }
                            else
                            {
                                // With too few ad tokens but enough plain tickets, a dialog offers
                                // tickets instead. Without enough tickets either, the ticket check
                                // request goes straight to the server.
                                if (wallet.GetTicket() >= cost)
                                {
                                    dialogBuilder.NewInsufficientAdsReadToken(cost, () => 
                                    {
                                        NetworkHelper.SendRequestReadCheckCurrencyWithLanguage((uint)chapterData.StoryId, language);
                                    });
                                }
                                else
                                {
                                    NetworkHelper.SendRequestReadCheckCurrencyWithLanguage((uint)chapterData.StoryId, language);
                                }
                            }
                        });
                }
            },
            OnRequireStory = () =>
            {
                UILoading.Show();
                // moreType is set to RequireStory, so the list of required stories fills the
                // storyMore page.
                moreType = MoreType.RequireStory;
                GameFirebase.StoryPrevious();
                NetworkHelper.SendRequestStoryRequireEnding((uint)storyState.ChapterData.StoryId);
            },
            OnRecommendedStory = () =>
            {
                // Recommended stories also go to storyMore. ShowRecommendStory, by contrast,
                // switches to StoryMore before building the list.
                moreType = MoreType.RequireStory;
                UILoading.Show();
                gameState.GetStoryRecommendation()?.RequestRecommendStories((int)storyState.StoryId, (stories) =>
                {
                    DoRecvMoreData(stories, true);
                }, () =>
                {
                    UILoading.Close();
                });
            },
            OnFavorite = () =>
            {
                NetworkHelper.SendStoryFavorite((uint)chapterData.StoryId, storyContentData.Favorite ? 0u : 1u);
            },
            SubscribeOnStoryPassCooldownTimer = (callback) =>
            {
                gameState.SubscribeOnStoryPassCooldownTimer(callback);
            },
            UnsubscribeOnStoryPassCooldownTimer = (callback) =>
            {
                gameState.UnsubscribeOnStoryPassCooldownTimer(callback);
            },
            ClearOnStoryPassCooldownTimer = () =>
            {
                gameState.ClearOnStoryPassCooldownTimer();
            },
            OpenDonateDialog = () =>
            {
                var wallet = gameState.GetWallet();
                var diamonds = wallet.GetNonFreeDiamond();

                Action<int> sendDonate = (amount) =>
                {
                    GameFirebase.DonateComplete();
                    dialogBuilder.NewConfirmDialog("แจ้งเตือน", $"ท่านต้องการจะสนับสนุน\n<color=#0FA4CD>{amount} เพชร</color>\nหรือไม่", () =>
                    {
                        NetworkHelper.SendDonate((uint)chapterData.StoryId, (uint)amount);
                    });
                };

                Action<int> newInsiderCurrencyDialog = (amount) =>
                {
                    InsufficientCurrency(GameType.CurrencyType.NonFreeDiamond, amount, onPurchased: () =>
                    {
                        wallet.SubscribeOnDiamondUpdate((_) =>
                        {
                            dialogBuilder.NewDonateDialog(wallet.GetNonFreeDiamond(), (failedAmount) =>
                            {
                                dialogBuilder.NewNoticeDialog("พบข้อผิดพลาด กรุณาลองใหม่อีกครั้ง", "แจ้งเตือน");
                            }, sendDonate);
                        }, true);
                    });
                };

                dialogBuilder.NewDonateDialog(diamonds, newInsiderCurrencyDialog, sendDonate);
            },
            AdsRemain = gameState.GetWallet().GetAdsReadStoryToken(),
            AdsMax = gameState.GetWallet().GetAdsReadStoryTokenMax(),
            AdsRegenTime = gameState.GetWallet().GetAdsReadRegenTime(),
            Language = (Database.Language)(storyState?.SelectingLanguage ?? 0)
        });

        // In the Index view type the play button reads the episode the index has selected as
        // current.
        if (storyState.ViewType == SceneStoryState.StoryViewType.Index) {
            homeMenu.SetOnPlayAction(() =>
            {
                storyEpIndex.GetPlayCurrentEpisodeAction?.Invoke();
            });
        }
    }

    private void SetupMiniMenu()
    {
        if (homeMenu == null) return;

        // The no-ads notice shows unless it was already dismissed today for this user. Pressing
        // the no-ads button stores today and hides the notice.
        var noAdsTimer = gameState.GetNoAdsTimer();
        var replaceKey = Const.NO_ADS_SHOW_NOTI_KEY;
        var showNoAdsNotice = !TimeHelper.IsCurrentDay(replaceKey + gameState.GetUserId());
        homeMenu.SetupMiniMenu(new UIHomeMenu.MiniMenuParam
        {
            ReferralGiftMenuParam = new UIReferralGiftMenu.Param
            {
                ReferralGiftTimer = gameState.GetReferralGiftTimer(),
                SubscribeOnReferralGiftTimer = (callback) => {
                    gameState.SubscribeOnReferralGiftTimer(callback);
                },
                UnsubscribeOnReferralGiftTimer = (callback) => {
                    gameState.UnsubscribeOnReferralGiftTimer(callback);
                }
            },
            ActiveBindAccount = !gameState.BoundAccount(),
            ActiveInbox = gameState.GetInboxUnread() != 0,
            MissionContainer = gameState.GetMissionContainer(null),
            OnNoAdsPress = () =>
            {
                GameFirebase.LogMessage("no_ads_menu_pressed", true);
                Wallet wallet = gameState.GetWallet();
                ShortcutToShop(Database.ShopCategory.NoAds);

                TimeHelper.SaveCurrentTime(Const.NO_ADS_SHOW_NOTI_KEY + gameState.GetUserId());
                homeMenu.SetActiveNoAdsNotice(false);
            },
            ShowNoAds = gameState.IsComplete1Chapter() && (noAdsTimer == null || (noAdsTimer != null && noAdsTimer == null)),
            ShowNoAdsNotice = showNoAdsNotice
        });
    }

    /// <summary>
    /// The header's ticket countdown subscription made here is removed in Cleanup. The ticket info
    /// dialog makes its own subscriptions and removes them when it closes.
    /// </summary>
    private void SetupHomeHeader()
    {
        if (homeHeader == null) return;

        var wallet = gameState.GetWallet();
        gameState.SubscribeOnTicketRegenTimer(homeHeader.UpdateTicketCooldownTimer);
        homeHeader.Setup(new UIHomeHeader.Param
        {
            Diamond = wallet.GetDiamond(),
            Ticket = wallet.GetTicket(),
            TicketCooldownTimer = gameState.GetTicketRegenTimer(),
            TicketCooldownTimerConst = gameState.GetTicketRegenTimeMax(),
            OnSetting = () =>
            {
                SetupSetting();
            },
            OnSearch = () =>
            {
                SetupSearch();
                 GameFirebase.OpenSearch();
            },
            OnBackToHome = () =>
            {
                RequestHome(UIHomeScreen.Pages.Category);
            },
            OnBackToCollection = () =>
            {
                BackToCollection();
            },
            OnBackToProfile = () =>
            {
                BackToProfile();
            },
            OnBackToShop = () =>
            {
                BackToShop();
            },
            OnTicketInfo = () =>
            {
                resourceLoader.LoadAndNewUI("TicketInfoDialog", (infoObj) =>
                {
                    UITicketInfo ticketInfo = infoObj.GetComponent<UITicketInfo>();
                    if (ticketInfo != null)
                    {
                        // The countdown component is added when the loaded dialog lacks it, so the
                        // timer subscription below always has a target.
                        CountdownTimerUI countdownTimer = infoObj.GetComponent<CountdownTimerUI>();
                        if (countdownTimer == null)
                        {
                            countdownTimer = infoObj.AddComponent<CountdownTimerUI>();
                        }

                        gameState.SubscribeOnCurrencyUpdate(GameType.CurrencyType.Ticket, ticketInfo.SetCurrenctTicketCount);
                        gameState.SubscribeOnMaxCurrencyUpdate(GameType.CurrencyType.Ticket, ticketInfo.SetMaxTicketCount);
                        gameState.SubscribeOnTicketRegenTimer(countdownTimer.UpdateTimerUI);

                        string currency = database.GetCurrencyName(GameType.CurrencyType.Ticket);
                        string currencyUnit = database.GetCurrencyUnit(GameType.CurrencyType.Ticket);
                        int currencyLimit = (int)gameState.GetCurrencyLimit(GameType.CurrencyType.Ticket);

                        // Tickets count as not regenerating when they are below the limit and
                        // there is no positive regen timer. For example, 3 of 5 with no timer
                        // gives true, and the button leads to newbie missions. In every other case
                        // it leads to the ticket shop.
                        bool isTicketNotRegen = gameState.GetWallet().GetTicket() < currencyLimit && !(gameState.GetTicketRegenTimer()?.Ticks > 0);
                        var toStorePage = isTicketNotRegen ? $"ไปทำภารกิจ" : $"ซื้อ{currency}เพิ่ม";
                        var actionPage = isTicketNotRegen ? new System.Action(() =>
                        {
                            var newbieMission = gameState.GetMissionContainer(null).GetMissionCategory("newbie");
                            if (newbieMission != null)
                            {
                                dialogBuilder.NewNewbieMissionPopup(newbieMission, gameState);
                            }
                        }) : new System.Action(() =>
                        {
                            GameFirebase.OpenShopByCurrency(GameType.CurrencyType.Ticket); //Log
                            ShortcutToShop(Database.ShopCategory.Ticket);
                        });

                        ticketInfo.Setup(new UITicketInfo.Param
                        {
                            Title = $"ข้อมูล{currency}",
                            CurrentTicketTitle = $"{currency}ใช้สำหรับอ่านเนื้อเรื่อง",
                            TicketUnit = $"{currencyUnit}",
                            NoteTitle = $"สามารถรับตั๋วจากการซื้อ แลกโทเคนโฆษณา และกิจกรรม",
                            Button = toStorePage,
                            OnConfirm = actionPage,
                            OnCancel = () =>
                            {
                                GameFirebase.CloseShop(GameType.CurrencyType.Ticket); //Log
                            },
                            ShowRegenNotice = isTicketNotRegen
                        });

                        ticketInfo.SetCurrenctTicketCount(gameState.GetWallet().GetCurrency(GameType.CurrencyType.Ticket));
                        ticketInfo.SetMaxTicketCount(currencyLimit);
                        // When the countdown empties, the text is blank in the not-regenerating
                        // case and otherwise shows the over-limit message.
                        countdownTimer.OnTimeEmpty.AddListener(() => ticketInfo.SetTimerText(isTicketNotRegen ? "" : $"คุณถือ{currency}เกินจำนวนการเติมแล้ว"));
                        
                        countdownTimer.SetupTimer(CountdownTimerUI.TimerType.Full, gameState.GetTicketRegenTimer(), ticketInfo.GetTimerText(), null, $"จะเพิ่ม{currency}ให้อีกใน");

                        UIHelper.GetCloseUIEvent(infoObj).AddCleanupEvent(() =>
                        {
                            gameState.UnsubscribeOnTicketRegenTimer(countdownTimer.UpdateTimerUI);
                            gameState.UnsubscribeOnCurrencyUpdate(GameType.CurrencyType.Ticket, ticketInfo.SetCurrenctTicketCount);
                            gameState.UnsubscribeOnMaxCurrencyUpdate(GameType.CurrencyType.Ticket, ticketInfo.SetMaxTicketCount);
                        });
                    }
                }, null);
            },
            OnDiamond = () =>
            {
                // Shows the three diamond pools (purchased, from ads and tokens, and from the
                // system), with a button that goes to the diamond shop.
                if (dialogBuilder == null) return;

                var wallet = gameState.GetWallet();
                dialogBuilder.NewConfirmDialog("ข้อมูลเพชร", $"<size=59>เพชร|ใช้|สำหรับ|ตอบ|ช้อยส์|พิเศษ ซื้อ|นิยาย และ|โดเนท\nสามารถรับเพชรจากการเติมเงิน แลกโทเคนโฆษณา และกิจกรรม\nคุณมีเพชรจากการเติมเงิน <color=#0FA4CD>{wallet.GetNonFreeDiamond()}</color> เม็ด\nจากการแลกโทเคนและโฆษณา <color=#0FA4CD>{wallet.GetAdsDiamond()}</color> เม็ด\nจากระบบ <color=#0FA4CD>{wallet.GetFreeDiamond()}</color> เม็ด</size>", () =>
                {
                    GameFirebase.OpenShopByCurrency(GameType.CurrencyType.Diamond); //Log
                    ShortcutToShop(Database.ShopCategory.Diamond);
                }, () =>
                {
                    GameFirebase.CloseShop(GameType.CurrencyType.Diamond); //Log
                }, $"ซื้อเพชรเพิ่ม", "ยกเลิก");
            },
            ShowDiamond = true,
            ShowTicket = true,
        });
    }

    /// <summary>
    /// Puts the header back to alpha values 1, 0, 1, 0, which RequestHome and the Novel button also
    /// apply before the lobby shows.
    /// </summary>
    private void ResetHomeHeader()
    {
        if (homeHeader != null)
        {
            homeHeader.SetHeaderAlpha(1, 0, 1, 0);
        }
    }

    /// <summary>
    /// Each setting handler returns a bool to the dialog. News, bind account and logout return
    /// true, and the others return false.
    /// </summary>
    private void SetupSetting()
    {
        closeSettingCallback = null;
        UISetting.Param param = new UISetting.Param()
        {
            MusicVolume = gameState.GetMusicVolume(),
            MusicMute = Convert.ToBoolean(gameState.GetMusicMute()),
            SetMusicVolume = (value) =>
            {
                gameState.SetMusicVolume(value);
                return false;
            },
            SetMusicMute = (value) =>
            {
                gameState.SetMusicMute(value);
                return false;
            },
            SoundVolume = gameState.GetSoundVolume(),
            SoundMute = Convert.ToBoolean(gameState.GetSoundMute()),
            SetSoundVolume = (value) =>
            {
                gameState.SetSoundVolume(value);
                return false;
            },
            SetSoundMute = (value) =>
            {
                gameState.SetSoundMute(value);
                return false;
            },
            Vibrate = Convert.ToBoolean(gameState.GetVibrate()),
            NovelTextSpeedIndex = gameState.GetNovelTextSpeedIndex(),
            ChatBalloonSpeedIndex = gameState.GetChatBalloonSpeedIndex(),
            SetVibrate = (value) =>
            {
                gameState.SetVibrate(value);
                return false;
            },
            DoEnableVibrate = (value) =>
            {
                VibrateManager.DoEnabledVibrate(value);

                if (VibrateManager.is_vibrate_on)
                    VibrateManager.Vibrate();

                return false;
            },
            SetNovelTextSpeed = (index) =>
            {
                // The chosen index reads the speed tables directly, so the dialog's choices must
                // stay within GameType's speed arrays.
                gameState.SetNovelSpeed(GameType.NOVEL_SPEEDS[index]);
                return false;
            },
            SetChatBalloonSpeed = (index) =>
            {
                gameState.SetChatBalloonSpeed(GameType.CHAT_BALLOON_SPEEDS[index]);
                return false;
            },
            OnNews = () =>
            {
                gameState.GetNews().Show(Database.Language.th.ToString());
                return true;
            },
            OnTerm = () =>
            {
                "https://studio.example/legal/terms-of-service/".OpenUrl();
                return false;
            },
            OnPolicy = () =>
            {
                "https://studio.example/legal/privacy-policy/".OpenUrl();
                return false;
            },
            OnContact = () =>
            {
                // The support chat gets "channel|userId", the display name and a device
                // description.
                var profileData = gameState.GetProfileData();
                var userId = gameState.GetUserId().ToString();
                var userInfo = $"{gameState.GetServerChanel()}|{userId}";
                var description = DeviceInfo.GetInfo(userId);
                csp.OpenChat(userInfo, profileData.display_name, description);

                return false;
            },
            ShowContactNotice = gameState.GetCSPMessageCount() != 0,
            OnBindAccount = () =>
            {
                dialogBuilder.NewBindAccountDialog(gameState);
                return true;
            },
            ShowBindAccountNotice = !gameState.BoundAccount(),
            OnLogout = () =>
            {
                gameState.InvokeOnLogout();
                return true;
            },
            UserID = gameState.GetUserId().ToString(),
            GameVersion = Application.version,
            OnFacebookPress = () =>
            {
                // The social buttons log which one was pressed, then open its page in the in-app
                // web view.
                GameFirebase.SocialClick("facebook");
                Webview_LaunchURL("https://www.facebook.com/StudioOfficialPage");
                return false;
            },
            OnFacebookGroupPress = () =>
            {
                GameFirebase.SocialClick("facebook_group");
                Webview_LaunchURL("https://www.facebook.com/groups/000000000000000");
                return false;
            },
            OnYoutubePress = () =>
            {
                GameFirebase.SocialClick("youtube");
                Webview_LaunchURL("https://www.youtube.com/@studio-channel");
                return false;
            },
            OnTikTokPress = () =>
            {
                GameFirebase.SocialClick("tiktok");
                Webview_LaunchURL("https://www.tiktok.com/@studioofficialpage");
                return false;
            },
            OnXPress = () =>
            {
                GameFirebase.SocialClick("x");
                Webview_LaunchURL("https://x.com/StudioOfficialPage");
                return false;
            },
            DoClose = (callback) =>
            {
                closeSettingCallback = callback;
            }
        };

        dialogBuilder.NewSettingDialog(GameScene.Home, gameState, param);
    }

    /// <summary>
    /// Opens the page in the web view with default options and ignores the result callback.
    /// </summary>
    private static void Webview_LaunchURL(string url)
    {
        Pritaza.WebView.Launch(url, (_) => { }, new Pritaza.WebView.Option());
    }

    /// <summary>
    /// Stops the list's scroll momentum and saves the header alphas, which are restored when search
    /// closes. A query is answered from the search cache when it holds one, and otherwise sent to
    /// the server, whose reply arrives in OnRecvStorySearchResult.
    /// </summary>
    private void SetupSearch()
    {
        if (homeScreen)
        {
            homeScreen.GetCategoryContent().GetScroll().StopMovement();
        }

        UISearchResult.Data[] history = StorySearchCache.LoadHistory(resourceLoader);
        var recommends = gameState.GetRecommendSearchData();

        homeHeader.SetActiveSearchBtn(false);
        float tempImageAlpha = homeHeader.GetHeaderImageAlpha();
        float tempIconAlpha = homeHeader.GetHeaderIconAlpha();
        float tempCurrencyAlpha = homeHeader.GetHeaderCurrencyAlpha();
        homeHeader.SetHeaderAlpha(0, tempImageAlpha, 0, 0);

        dialogBuilder.NewSearchDialog((ui) => {
            searchUI = ui;
        }, history, recommends, (query) => {
            var datas = gameState.GetStorySearchCache().Get(query);
            if (datas == null)
            {
                NetworkHelper.SendStorySearchQuery(query);
            }
            else
            {
                OnRecvStorySearchResult(query, datas);
            }
        }, () => {
            homeHeader.SetActiveSearchBtn(true);
            homeHeader.SetHeaderAlpha(tempIconAlpha, tempImageAlpha, tempIconAlpha, tempCurrencyAlpha);
        }, () => {
            if (searchUI)
            {
                searchUI.ClearHistory();
            }
        });
    }

    #endregion

    /// <summary>
    /// When the shop menu is already selected, this shows the shop page if another page is showing,
    /// or jumps to the category otherwise. The jump is enabled only for an unlocked wallet after
    /// one finished chapter. Otherwise OpenShop selects the shop menu with the category preset.
    /// </summary>
    private void ShortcutToShop(Database.ShopCategory shopCategory)
    {
        if (homeMenu != null && homeMenu.GetCurrentHomeMenu() == (int)UIHomeMenu.HomeMenuType.Shop)
        {
            if (homeScreen != null && homeScreen.GetCurrentPage() != UIHomeScreen.Pages.Shop)
                homeScreen.ShowObjPage(UIHomeScreen.Pages.Shop);
            else
            {
                bool isLocked = gameState.GetWallet().IsLocked();
                if (shop != null)
                {
                    shop.GotoCategory(shopCategory, !isLocked && gameState.IsComplete1Chapter());
                }
            }
        }
        else
        {
            OpenShop(shopCategory);
        }

        NetworkHelper.SendUpdateMissionProgress("open_shop", 1);
    }

    /// <summary>
    /// Reserves one collection tile per gallery preview before the gallery config is loaded.
    /// </summary>
    private void PreSetupCollection()
    {
        if (storyContent != null)
        {
            storyContent.PreSetupCollection(storyState.GalleryPreview.Length);
        }
    }

    /// <summary>
    /// One entry per gallery preview: the unlocked count comes from the server, while the title,
    /// image and maximum come from the gallery config for that label.
    /// </summary>
    private void SetCollectionData()
    {
        storyState.CollectionData = new StoryContent.CollectionData[storyState.GalleryPreview.Length];

        for (var i = 0; i < storyState.GalleryPreview.Length; i++)
        {
            var galleryPreview = storyState.GalleryPreview[i];
            var galleryData = assetsConfig.GetGallery(galleryPreview.label);

            storyState.CollectionData[i] = new StoryContent.CollectionData(galleryPreview.label, galleryData.Title, (int)galleryPreview.count, galleryData.Collection.Count, galleryData.Image);
        }

        AssignCollectionData(storyState.ChapterData.StoryId, storyState.GalleryUnlockDatas);
    }

    /// <summary>
    /// Tapping a tile stores the collection name and maximum for the gallery reply, then requests
    /// that collection's unlock data.
    /// </summary>
    private void AssignCollectionData(int storyId, GalleryUnlockData[] galleryUnlockDatas)
    {
        if (storyContent == null) return;

        var collectionData = storyState.CollectionData;

        var data = new UICollection.Param[collectionData.Length];
        for (var i = 0; i < collectionData.Length; i++)
        {
            var listenerCollection = collectionData[i];
            data[i].Name = listenerCollection.Name;
            data[i].Count = listenerCollection.Count.ToString();
            data[i].MaxCount = listenerCollection.MaxCount.ToString();
            data[i].LoadImage = (callback) =>
            {
                assetsLoader.LoadGallery(listenerCollection.Image, (sprite) =>
                {
                    callback?.Invoke(sprite);
                });
            };
            data[i].Callback = () =>
            {
                collectionName = listenerCollection.Name;
                maxCollectionCount = $"/{listenerCollection.MaxCount}";
                NetworkHelper.SendGalleryData((uint)storyId, listenerCollection.Label);
            };
        }

        storyContent.AssignCollectionData(data, galleryUnlockDatas);
    }

    /// <summary>
    /// A value of -1 means the available reward count is read from gameState's daily login, or
    /// counted as 0 without one. The notice shows when rewards are available or a routine mission
    /// has a reward to claim.
    /// </summary>
    private void UpdateRewardNotice(int dailyLoginAvailableRewardCount = -1)
    {
        if (homeMenu)
        {
            var dailyRoutineNotice = GetShowRewardRoutineMissionNotice();
            if (dailyLoginAvailableRewardCount == -1)
            {
                var dailyLogin = gameState.GetDailyLogin();
                dailyLoginAvailableRewardCount = dailyLogin != null ? dailyLogin.AvailableRewards.Count : 0;
            }
            homeMenu.SetShowRewardNotice(dailyLoginAvailableRewardCount > 0 || dailyRoutineNotice);
        }
    }

    /// <summary>
    /// Slot i is premium or unlocked when its index appears in the matching list: unlock_data [0,2]
    /// unlocks slots 0 and 2. Each slot gets a thumbnail loader, a zoom action and an unlock
    /// action.
    /// </summary>
    private void OnRecvGalleryData(string label, ulong[] unlock_data, uint unlockable, ulong[] unlock_cost, ulong[] premium_data)
    {
        if (storyContent == null) return;

        AssetsConfig.GalleryData galleryData = assetsConfig.GetGallery(label);
        var galleryParams = new UIGallery2.GalleryParam[galleryData.Collection.Count];

        for (var i = 0; i < galleryParams.Length; i++)
        {
            if (Array.Exists(premium_data, e => (long)e == i))
            {
                galleryParams[i].Premium = true;
            }

            if (Array.Exists(unlock_data, e => (long)e == i))
            {
                galleryParams[i].Unlock = true;
            }
        }

        for (var i = 0; i < galleryData.Collection.Count; i++)
        {
            var imageWithThumb = galleryData.Collection[i];
            var index = i;
            galleryParams[i].LoadThumbnail = (callback) =>
            {
                // IMAGE and BACKGROUND thumbnails both load through LoadCG and MINICG through
                // LoadMiniCG. Any other type never calls back.
                switch (imageWithThumb.Type)
                {
                    case AssetsConfig.ImageWithThumb.ImageType.IMAGE:
                        assetsLoader.LoadCG(imageWithThumb.Thumb, (sprite) =>
                        {
                            callback?.Invoke(sprite);
                        });
                        break;
                    case AssetsConfig.ImageWithThumb.ImageType.BACKGROUND:
                        assetsLoader.LoadCG(imageWithThumb.Thumb, (sprite) =>
                        {
                            callback?.Invoke(sprite);
                        });
                        break;
                    case AssetsConfig.ImageWithThumb.ImageType.MINICG:
                        assetsLoader.LoadMiniCG(imageWithThumb.Thumb, (sprite) =>
                        {
                            callback?.Invoke(sprite);
                        });
                        break;
                }
            };
            galleryParams[i].Callback = () =>
            {
                UIZoomImage.New(imageWithThumb.Image, imageWithThumb.Type, assetsLoader);
            };
            galleryParams[i].UnlockCallback = () =>
            {
                // The slot index is clamped into the cost array, so with three costs, slot 5 uses
                // the last one.
                var cost = (int)unlock_cost[Mathf.Clamp(index, 0, unlock_cost.Length-1)];
                dialogBuilder.NewUnlockGalleryConfirmDialog("ปลดล็อคภาพ",
                    $"คุณต้องการจะปลดล็อคภาพ\nตำแหน่งที่ {index + 1} ใช่หรือไม่?", () =>
                    {
                        // Gallery unlocks check total diamonds. After buying more, the unlock is
                        // sent without asking again.
                        if (gameState.GetWallet().GetTotalDiamond() < cost)
                        {
                            InsufficientCurrency(GameType.CurrencyType.Diamond, cost, onPurchased: () =>
                            {
                                NetworkHelper.SendUnlockGalleryImage(storyState.StoryId, label, (uint)index);
                            });
                        }
                        else
                        {
                            NetworkHelper.SendUnlockGalleryImage(storyState.StoryId, label, (uint)index);
                        }
                    }, null, $"ปลดเลย! {cost}");
            };
        }

        if (gallery != null)
        {
            gallery.Setup(new UIGallery2.Param
            {
                GalleryParams = galleryParams,
                CollectionName = collectionName,
                CollectionCount = $"{unlock_data.Length}{maxCollectionCount}",
                Unlockable = Convert.ToBoolean(unlockable)
            });
        }

        UILoading.Close();

        // The gallery page is shown only when it is not already up, and the bottom menu is hidden.
        if (homeScreen != null && homeScreen.GetCurrentPage() != UIHomeScreen.Pages.Gallery)
            homeScreen.ShowPage(UIHomeScreen.Pages.Gallery);

        if (homeMenu != null)
            homeMenu.SetPage(UIHomeMenu.Pages.Hide);
    }

    private void OnRecvMoreData(StoryCategory2 storyCategory)
    {
        DoRecvMoreData(storyCategory, false);
    }

    /// <summary>
    /// Null entries are skipped. Each story's update_status is upper-cased and parsed as
    /// StoryEpisodeUpdateStatus, and Enum.Parse throws when it names no member. moreType then picks
    /// which list page is filled.
    /// </summary>
    private void DoRecvMoreData(StoryCategory2 storyCategory, bool isRecommendedStory)
    {
        if(homeScreen == null) return;
        
        var stories = new List<UIMore.StoryParam>();

        for (int i = 0; i < storyCategory.story.Length; i++)
        {
            var index = i;
            var storyData = storyCategory.story[index];
            if (storyData != null)
            {
                int story_id = (int)storyData.story_id;
                string name = storyData.name;
                Action<Action<Sprite>> loadThumbnail = (callback) =>
                {
                    resourceLoader.LoadStoryThumbnail(storyData.image ?? "", (sprite) =>
                    {
                        callback?.Invoke(sprite);
                    });

                };
                Action callback = () =>
                {
                    // When a recommendation is in progress, the chosen story is reported to it
                    // before it is reset.
                    var storyRec = gameState.GetStoryRecommendation();
                    if (storyRec != null && storyRec.Recommending)
                    {
                        storyRec.SelectRecommendedStory((int)storyData.story_id);
                        storyRec.Reset();
                    }

                    RequestStory(storyData.story_id);

                    // Click analytics are skipped during the suggested-story flow, and otherwise
                    // split by whether the list came from recommendations.
                    if (!gameState.isRecvSceneSuggestStoryNew) {
                        if (isRecommendedStory)
                        {
                            GameFirebase.StoryRecommendClick(storyData.story_id);
                        }
                        else
                        {
                            GameFirebase.StoryViewFromMore(storyCategory.category_id);
                        }   
                    }
                    
                };

                System.Nullable<System.DateTime> storyPassCooldownTimer = gameState.GetStoryPassCooldownTimer((int)storyData.story_id);
                Action<Action<StoryContent.StoryPassCooldownTimerData>> subscribeOnStoryPassCooldownTimer = (callback) =>
                {
                    gameState.SubscribeOnStoryPassCooldownTimer(callback);
                };

                Action<Action<StoryContent.StoryPassCooldownTimerData>> unsubscribeOnStoryPassCooldownTimer = (callback) =>
                {
                    gameState.UnsubscribeOnStoryPassCooldownTimer(callback);
                };

                var updateStatus = (StoryEpisodeUpdateStatus)Enum.Parse(typeof(StoryEpisodeUpdateStatus), storyData.update_status.ToUpper());
                stories.Add(new UIMore.StoryParam
                {
                    Id = story_id,
                    Name = name,
                    Authors = storyData.authors,
                    Statuses = storyData.statuses,
                    IsLightNovel = storyData.is_light_novel == 1,
                    Callback = callback,
                    LoadThumbnail = loadThumbnail,
                    StoryPassTimer = storyPassCooldownTimer,
                    SubscribeOnStoryPassCooldownTimer = subscribeOnStoryPassCooldownTimer,
                    UnsubscribeOnStoryPassCooldownTimer = unsubscribeOnStoryPassCooldownTimer,
                    UpdateStatus = updateStatus
                });
            }
        }

        switch (moreType)
        {
            case MoreType.StoryMore:
                if (more != null)
                {
                    more.Setup(new UIMore.Param
                    {
                        UserId = gameState.GetUserId(),
                        CategoryName = storyCategory.name,
                        StoryCount = $"{storyCategory.story.Length} เรื่อง",
                        StoryParams = stories.ToArray(),
                        OnSetUp = null
                    });
                }

                if(homeScreen != null)
                {
                    homeScreen.ShowPage(UIHomeScreen.Pages.More);
                }
                break;
            case MoreType.RequireStory:
                if (storyMore != null)
                {
                    storyMore.Setup(new UIMore.Param
                    {
                        UserId = gameState.GetUserId(),
                        CategoryName = storyCategory.name,
                        StoryCount = $"{storyCategory.story.Length} เรื่อง",
                        StoryParams = stories.ToArray()
                    });
                }

                if(homeScreen != null)
                {
                    homeScreen.ShowPage(UIHomeScreen.Pages.StoryMore);
                }

                break;
        }

        UILoading.Close();
        if (homeMenu != null)
        {
            homeMenu.SetPage(UIHomeMenu.Pages.Hide);
        }
    }

    /// <summary>
    /// Needs both the profile panel and profile data. Builds the profile card, the continue,
    /// favorite and finished rows and the checkpoint slots, then shows the profile page.
    /// </summary>
    private void SetupProfile(bool firstOpen, StoryPreview2[] reading, StoryCategory2 favorite, StoryCategory2 ended)
    {
        if (profileContent == null) return;

        var profileData = gameState.GetProfileData();
        if (profileData == null) return;
        var userID = gameState.GetUserId().ToString();

        var username = !string.IsNullOrEmpty(profileData.display_name) ? profileData.display_name : "";
        var introduce = !string.IsNullOrEmpty(profileData.introduce) ? profileData.introduce : "";

        var profileParam = new UIProfile.ProfileParam
        {
            UserID = userID,
            Username = username,
            FavoriteCount = gameState.GetFavoriteStoryCount().ToString(),
            CompleteCount = gameState.GetCompletedStoryCount().ToString(),
            Introduce = introduce,
            LoadAvatar = (callback) =>
            {
                string avatar = database.GetAvatar((int)profileData.avatar_index);
                resourceLoader.LoadAvatar(avatar, callback);
            },
            OnEdit = () =>
            {
                GameFirebase.EditProfile();
                var avatarData = database.GetAvatarData();
                List<Action<Action<Sprite>>> avatars = new List<Action<Action<Sprite>>>();
                foreach (string avatar in avatarData)
                {
                    avatars.Add((callback) =>
                    {
                        resourceLoader.LoadAvatar(avatar, callback);
                    });
                }

                var param = new UIProfileEdit.Param
                {
                    Username = username,
                    Introduce = introduce,
                    AvatarIndex = (int)profileData.avatar_index,
                    LoadAvatars = avatars.ToArray(),
                    OnApply = (name, intro, avatarIndex) =>
                    {
                        // Both name and introduction are required. Each changed field is logged on
                        // its own before one update request carries all three values.
                        if (string.IsNullOrEmpty(name))
                        {
                            dialogBuilder.NewNoticeDialog("กรุณากรอกชื่อโปรไฟล์");
                            return;
                        }

                        if (string.IsNullOrEmpty(intro))
                        {
                            dialogBuilder.NewNoticeDialog("กรุณากรอกแนะนำตัว");
                            return;
                        }

                        UILoading.Show();

                        if (!username.Equals(name))
                        {
                            GameFirebase.ChangeName();
                        }
                        if (!introduce.Equals(intro))
                        {
                            GameFirebase.ChangeBio();
                        }
                        if (avatarIndex != (int)profileData.avatar_index)
                        {
                            GameFirebase.ChangeAvatar();
                        }
                        NetworkHelper.SendUserProfile(new ProfileData
                        {
                            display_name = name,
                            introduce = intro,
                            avatar_index = (uint)avatarIndex
                        });
                        GameFirebase.SaveEditProfile();
                    },
                    OnDisable = () =>
                    {
                        // Leaving the edit page removes the back action queued when it opened.
                        AndroidBackButton.RemoveAction(queueBackToProfileIndex);
                    }
                };
                profileContent.SetupProfileEdit(param);

                if (homeHeader != null)
                {
                    homeHeader.SetBackAction(UIHomeHeader.BackActionType.BackToProfile);
                }

                queueBackToProfileIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction
                {
                    Action = () =>
                    {
                        BackToProfile();
                    },
                    RemoveFromQueue = true
                });

                if (homeHeader != null)
                {
                    homeHeader.SetPage(UIHomeHeader.Pages.Back);
                    homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);
                }

                if (homeMenu != null)
                {
                    homeMenu.SetPage(UIHomeMenu.Pages.Hide);
                }

                profileContent.SetFirstOpen(false);
                profileContent.ShowPage(UIProfileContent.Pages.Edit);
            }
        };

        profileContent.SetupProfile(profileParam);

        var reads = new List<CategoryContent.StoryData>();
        if (reading != null)
        {
            foreach (var read in reading)
            {
                // Continue-reading tiles use the "_continue" thumbnail variant, like the search
                // and checkpoint images.
                reads.Add(new CategoryContent.StoryData((int)read.story_id, read.image + "_continue", read.name, read.authors, read.update_status, read.update_at, read.statuses, false));
            }
        }

        var continueStoryData = new CategoryContent.ContinueCategoryData("อ่านต่อจากครั้งที่แล้ว", reads.ToArray());
        var continueList = new UICategoryContent.StoryParam[continueStoryData?.StoryData.Length ?? 0];

        if (continueStoryData != null)
        {
            for (var i = 0; i < continueStoryData.StoryData.Length; i++)
            {
                var index = i;
                continueList[index] = new UICategoryContent.StoryParam()
                {
                    Authors = continueStoryData.StoryData[index].Authors,
                    Id = continueStoryData.StoryData[index].Id,
                    Name = continueStoryData.StoryData[index].Name,
                    UpdateAt = continueStoryData.StoryData[index].UpdateAt,
                    UpdateStatus = continueStoryData.StoryData[index].UpdateStatus,
                    HaveNewEpisode = continueStoryData.StoryData[index].HaveNewEpisode,
                    IsHot = continueStoryData.StoryData[index].IsHot,
                    IsNew = continueStoryData.StoryData[index].IsNew,
                    IsLightNovel = continueStoryData.StoryData[index].IsLightNovel,
                    LoadThumbnail = (callback) =>
                    {
                        resourceLoader.LoadContinueStoryThumbnail(continueStoryData.StoryData[index].Thumbnail, callback);
                    },
                    Callback = () =>
                    {
                        NetworkHelper.SendRequestStory((uint)continueStoryData.StoryData[index].Id);
                    }
                };
            }
        }

        var continueCategoryData = new UIProfile.ContinueCategoryParam()
        {
            Name = continueStoryData.Name,
            StoryData = continueList,
            OnSeeAll = () =>
            {
                GameFirebase.ProfileStorySeeAll(continueStoryData.Name);
                NetworkHelper.SendRequestStoryRecentReadMore();
            }
        };

        var favorites = new List<CategoryContent.StoryData>();
        if (favorite != null)
        {
            foreach (var fav in favorite.story)
            {
                favorites.Add(new CategoryContent.StoryData((int)fav.story_id, fav.image, fav.name, fav.authors, fav.update_status, fav.update_at, fav.statuses, false));
            }
        }

        var favoriteCategoryData = new CategoryContent.FavoriteCategoryData(favorite?.category_id, favorite?.name ?? "", favorites.ToArray());

        var ends = new List<CategoryContent.StoryData>();
        if (ended != null)
        {
            foreach (var end in ended.story)
            {
                ends.Add(new CategoryContent.StoryData((int)end.story_id, end.image, end.name, end.authors, end.update_status, end.update_at, end.statuses, false));
            }
        }

        var storyEndedCategoryData = new CategoryContent.FavoriteCategoryData(ended?.category_id, ended?.name ?? "", ends.ToArray());

        var checkpoint = gameState.GetCheckpoint();
        profileContent.SetupCategory(new UIProfile.CategoryParam
        {
            OnCreateFavoriteCategory = (dataIndex, parent, template) =>
            {
                // Row index 1 builds favorites, and any other index builds finished stories. See
                // all appears only when there are more than three stories, for example four.
                var favoriteStory = dataIndex == 1 ? favoriteCategoryData : storyEndedCategoryData;
                var showSeeAll = favoriteStory.StoryData.Length > 3;
                SetupProfileStoryCategoryContent(categoryContent, favoriteStory, parent, template, showSeeAll: showSeeAll);
            },
            UserId = gameState.GetUserId(),
            ContinueParam = continueCategoryData,
            CheckpointParam = new UIProfile.CheckpointCategoryParam
            {
                Checkpoint = checkpoint,
                onAddClick = () =>
                {
                    GameFirebase.ProfileCheckpointAddSlot("click");
                    var checkpoint = gameState.GetCheckpoint();
                    // Extra checkpoint slots are paid from non-free diamonds. When short, the
                    // purchase flow opens and the unlock is sent after buying.
                    dialogBuilder.NewConfirmPurchaseWithCurrencyDialog("แจ้งเตือน", "คุณต้องการซื้อจุดเช็กพอยต์เพิ่มหรือไม่", () => {
                        if (gameState.GetWallet().GetNonFreeDiamond() >= checkpoint.UnlockCost)
                        {
                            GameFirebase.ProfileCheckpointAddSlot("unlock");
                            NetworkHelper.SendUnlockCheckpointSlot();
                        }
                        else
                        {
                            Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
                            {
                                Cost = (int)checkpoint.UnlockCost,
                                CurrencyType = GameType.CurrencyType.Diamond,
                                DialogBuilder = dialogBuilder,
                                Database = database,
                                GameState = gameState,
                                IAP = iap,
                                OnPurchased = () =>
                                {
                                    NetworkHelper.SendUnlockCheckpointSlot();
                                },
                                OnOpenShop = () => OpenShop(Database.ShopCategory.Diamond)
                            });
                        }
                        
                    }, null, $"ซื้อเลย {checkpoint.UnlockCost}", GameType.CurrencyType.Diamond);
                },
                enableEmptyClick = false
            },
            DialogBuilder = dialogBuilder
        });

        UILoading.Close();

        var page = homeScreen.GetCurrentPage();
        if(homeHeader != null)
        {
            homeHeader.SetHeaderAlpha(0f, 1f, 0f, 1f);
            homeHeader.SetCurrencyInteractable(true);
            homeHeader.SetEnableFadeCurrency(false);
            homeHeader.SetIsEnableFadeIcon(false);
            homeHeader.SetIsEnableFadeImage(false);
        }

        if (homeScreen != null)
        {
            // The profile scrolls to the top when the current page comes before Shop in the Pages
            // order, or when this is not the first open. Otherwise the page is only activated
            // where it is.
            bool scrollToTop = (int)homeScreen.GetCurrentPage() < (int)UIHomeScreen.Pages.Shop || !firstOpen;
            homeScreen.ShowObjPage(UIHomeScreen.Pages.Profile);

            profileContent.SetFirstOpen(firstOpen);
            if (scrollToTop)
            {
                profileContent.ShowPage(UIProfileContent.Pages.Profile);
            }
            else
            {
                profileContent.ActiveObjPage(UIProfileContent.Pages.Profile, true);
            }
        }
    }

    /// <summary>
    /// Only stores the category and selects the shop menu. OpenShop() reads the stored category
    /// when it builds the shop and resets it afterwards.
    /// </summary>
    private void OpenShop(Database.ShopCategory shopCategory)
    {
        this.shopCategory = shopCategory;

        if (homeMenu != null)
        {
            homeMenu.SetPage(UIHomeMenu.Pages.Home);
            homeMenu.SetSelectHomeMenu(UIHomeMenu.HomeMenuType.Shop);
            NetworkHelper.SendUpdateMissionProgress("open_shop", 1);
            TimeHelper.SaveCurrentTime(Const.NO_ADS_SHOW_NOTI_KEY + gameState.GetUserId());
            homeMenu.SetActiveNoAdsNotice(false);
        }
    }

    private void ShowShopPage()
    {
        // The plain open is logged only when no category was preset.
        if (shopCategory == Database.ShopCategory.None)
        {
            GameFirebase.OpenShop(); //Log
        }

        if (homeScreen != null)
        {
            homeScreen.ShowPage(UIHomeScreen.Pages.Shop);
        }
        NetworkHelper.SendUpdateMissionProgress("open_shop", 1);
        TimeHelper.SaveCurrentTime(Const.NO_ADS_SHOW_NOTI_KEY + gameState.GetUserId());
        homeMenu.SetActiveNoAdsNotice(false);
        homeMenu.SetSelectHomeMenu(UIHomeMenu.HomeMenuType.Shop);
    }

    /// <summary>
    /// Remembers the page to return to, resets the header and asks the server for home data.
    /// SetupHome reads selectPage once that data arrives.
    /// </summary>
    private void RequestHome(UIHomeScreen.Pages page)
    {
        UILoading.Show();
        selectPage = page;
        ResetHomeHeader();
        NetworkHelper.SendEnterHome();
    }

    private void RequestInbox()
    {
        UILoading.Show();
        NetworkHelper.SendInboxRequest();
    }

    /// <summary>
    /// The flag is set before sending, so the reply is routed to the full inbox page.
    /// </summary>
    private void RequsetInboxMore()
    {
        UILoading.Show();
        requestInboxMore = true;
        NetworkHelper.SendInboxRequestMore();
    }

    private void BackToCollection()
    {
        if (homeScreen != null)
        {
            homeScreen.ShowObjPage(UIHomeScreen.Pages.Story);
        }

        if (homeMenu != null)
        {
            homeMenu.SetPage(UIHomeMenu.Pages.Story);
        }
    }

    private void BackToProfile()
    {
        if (homeHeader != null)
        {
            homeHeader.SetBackAction(UIHomeHeader.BackActionType.BackToHome);
            homeHeader.SetPage(UIHomeHeader.Pages.Logo);
        }

        if (homeMenu != null)
        {
            homeMenu.SetPage(UIHomeMenu.Pages.Home);
        }

        if (profileContent != null)
        {
            profileContent.SetFirstOpen(false);
            profileContent.ShowPage(UIProfileContent.Pages.Profile);
        }
    }

    private void BackToShop()
    {
        if (homeScreen != null)
        {
            homeScreen.ShowPage(UIHomeScreen.Pages.Shop);
        }

        if (homeHeader != null)
        {
            homeHeader.SetPage(UIHomeHeader.Pages.Logo);
        }

        if (homeMenu != null)
        {
            homeMenu.SetPage(UIHomeMenu.Pages.Home);
            homeMenu.SetSelectHomeMenu(UIHomeMenu.HomeMenuType.Shop, true);
        }

        NetworkHelper.SendUpdateMissionProgress("open_shop", 1);
    }

    /// <summary>
    /// The parameter JSON names a UI and a category. Only the Shop UI is handled, by opening that
    /// shop category.
    /// </summary>
    private void OnGoToSceneWithParam(string scene_params)
    {
        var param = JsonUtility.FromJson<ChangeSceneController.OpenShopParam>(scene_params);
        var ui = Utility.ConvertStringToEnum<ChangeSceneController.UI>(param.UIName);
        if (ui == ChangeSceneController.UI.Shop)
        {
            var shopCategory = Utility.ConvertStringToEnum<Database.ShopCategory>(param.Category);
            OpenShop(shopCategory);
        }
    }

    #region Open UI

    /// <summary>
    /// Builds one shop tab per database category. Ticket and Diamond tabs get their products. Any
    /// other category gets an empty product list under an empty currency name.
    /// </summary>
    private void OpenShop()
    {
        if (shop == null)
        {
            return;
        }

       var dbShop = database.GetShopData();
        var shopData = new Dictionary<Database.ShopCategory, UIShop.ShopData>();
        var currencies = new List<string>();
        foreach (var dbData in dbShop)
        {
            Database.ShopData[] values = dbData.Value;
            var shopDatas = new List<ShopDataView.ShopData>();

            var currency = "";
            System.Action<string> action = (currencyName) =>
            {
                for (int j = 0; j < values.Length; j++)
                {
                    Database.ShopData data = values[j];
                    // The currency image name, with its first letter upper-cased, must name a
                    // GameType.CurrencyType member, or Enum.Parse throws.
                    shopDatas.Add(new ShopDataView.ShopData(data.Id, data.ProductId, data.Desc, data.Quantity, database.GetCurrencyName((GameType.CurrencyType)Enum.Parse(typeof(GameType.CurrencyType), Utility.ConvertFirstStringToUpper(currencyName))), data.Saving, true, (callback) =>
                    {
                        resourceLoader.LoadShop(data.Image, (sprite) =>
                        {
                            callback?.Invoke(sprite);
                        });
                    }));
                }
            };

            switch (dbData.Key)
            {
                case Database.ShopCategory.Ticket:
                    action(database.GetCurrencyImage(GameType.CurrencyType.Ticket));
                    currency = database.GetCurrencyName(GameType.CurrencyType.Ticket);
                    break;
                case Database.ShopCategory.Diamond:
                    action(database.GetCurrencyImage(GameType.CurrencyType.Diamond));
                    currency = database.GetCurrencyName(GameType.CurrencyType.Diamond);
                    break;
                default:
                    currencies.Add("");
                    break;
            }

            shopData.Add(dbData.Key, new UIShop.ShopData(currency, shopDatas));
        }

        var videoAdsShopData = new UIShop.VideoAdsShopData("แลกรางวัลวิดีโอ", Database.ShopCategory.VideoAds, gameState.GetVideoAdsShopDataList());

        var notification = gameState.GetShopNotification();
        try
        {
            var adsNotify = notification.GetData(Const.SHOP_VIDEO_ADS_NOTI_KEY);
            var param = adsNotify != null ? JsonUtility.FromJson<ShopNoticeValueLeftData>(adsNotify.Param) : default;
        }
        catch (Exception)
        {
        }

        DateTime? shopWatchAdsDeactiveDate = gameState.ShopWatchAdsDeactiveDate;
        DateTime? ticketDeactiveDate = gameState.ShopTicketExchangeDeactiveDate;
        DateTime? diamondDeactiveDate = gameState.ShopDiamondExchangeDeactiveDate;

        shop.Setup(new UIShop.Param
        {
            GameState = gameState,
            Database = database,
            AdsToken = gameState.GetCurrency(GameType.CurrencyType.AdsToken).ToString(),
            Iap = iap,
            ResourceLoader = resourceLoader,
            ShopData = shopData,
            VideoAdsShopData = videoAdsShopData,
            ShopCategory = shopCategory,
            VideoAdsCountdownTimer = gameState.GetVideoAdsCooldownTimer(),
            VideoAdsShopTimer = gameState.GetVideoAdsShopTimer(),
            OnBuyProduct = (id, productId, onSuccess) =>
            {
                Utility.IAPPurchase(iap, productId, gameState.BoundAccount(), dialogBuilder, new Utility.IAPCallback
                {
                    OnComplete = () =>
                    {
                        GameFirebase.BuyIAPSuccess(id); //Log
                        onSuccess?.Invoke();
                    },
                    OnCancel = () =>
                    {
                        GameFirebase.BuyIAPCancel(id); //Log
                    }
                }, gameState);
            },
            OnWatchVideoAds = () =>
            {
                WatchVideoAdsGetAdsToken();
            },
            ShopNotification = gameState.GetShopNotification(),
            DiamondExchangeActive= !diamondDeactiveDate.HasValue 
                                   || diamondDeactiveDate.HasValue && diamondDeactiveDate.Value.Ticks > System.DateTime.Now.Ticks,
            TicketExchangeActive = !ticketDeactiveDate.HasValue 
                                   || ticketDeactiveDate.HasValue && ticketDeactiveDate.Value.Ticks > System.DateTime.Now.Ticks,
            VideoAdsActive = !shopWatchAdsDeactiveDate.HasValue 
                             || shopWatchAdsDeactiveDate.HasValue && shopWatchAdsDeactiveDate.Value.Ticks > System.DateTime.Now.Ticks,
            DiamondExchangeDeactiveDate = diamondDeactiveDate,
            TicketExchangeDeactiveDate = ticketDeactiveDate,
            VideoAdsDeactiveDate = shopWatchAdsDeactiveDate,
            OnTradeProduct = (id) =>
            {
                var data = shop.GetVideoAdsShopData(id);
                // With the don't-show flag saved, the trade goes straight through. It also goes
                // through when no exchange has a shutdown date, or when the product's own currency
                // has none.
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString("hide_trade_product_dialog", "")))
                {
                    AddTradeProduct();
                    return;
                }
                var isTicketShop = data.Currency == database.GetCurrencyName(GameType.CurrencyType.Ticket);
                var isDiamondShop = data.Currency == database.GetCurrencyName(GameType.CurrencyType.Diamond);
                if (ticketDeactiveDate == null && diamondDeactiveDate == null)
                {
                    AddTradeProduct();
                    return;
                }

                if ((isDiamondShop && diamondDeactiveDate == null) 
                    || (isTicketShop && ticketDeactiveDate == null))
                {
                    AddTradeProduct();
                    return;
                }

                var deactiveDate = (isDiamondShop) ? diamondDeactiveDate.Value 
                    : ((isTicketShop) ? ticketDeactiveDate.Value : default(DateTime)) ;

                string serviceType;
                
                // The "don't show again" key depends on which shutdowns apply: one key when both
                // dates match, otherwise one for diamonds or one for tickets.
                if (diamondDeactiveDate != null && ticketDeactiveDate != null && diamondDeactiveDate.Value.Ticks == ticketDeactiveDate.Value.Ticks)
                {
                    serviceType = "shop_diamond_ticket_not_show";
                }
                else if (isDiamondShop && diamondDeactiveDate != null)
                {
                    serviceType = "shop_diamond_not_show";
                }
                else if (isTicketShop && ticketDeactiveDate != null)
                {
                    serviceType = "shop_ticket_not_show";
                }
                else
                {
                    AddTradeProduct();
                    return;
                }
                
                var timeLeft = deactiveDate - System.DateTime.Now;
                var totalDays = timeLeft.TotalDays;
                
                // A shutdown within seven days, for example three days away, shows a notice before
                // the trade. Later dates trade at once.
                if (totalDays <= 7)
                {
                    var deactivateMsg = $"ระบบ|แลก|โทเคน({(ticketDeactiveDate == null ? "" : database.GetCurrencyName(GameType.CurrencyType.Ticket))}"
                                         + $"{(diamondDeactiveDate == null ? "" : $", {database.GetCurrencyName(GameType.CurrencyType.Diamond)}")}) "
                                         + $"จะ|ปิด|ใหั|บริการ\n" +
                                         $"วันที่ {deactiveDate:dd/MM/yyyy} เวลา {deactiveDate:HH:mm}\n" +
                                         $"หากผู้เล่นไม่ทำการแลกก่อนช่วงเวลาดังกล่าว\n" +
                                         $"ระบบ|จะ|แปลง|โทเคน|เป็น|ตั๋ว|อัตโนมัติ";
                    dialogBuilder.NewNoticeDialogWithNotShow(deactivateMsg, 1, "", serviceType, AddTradeProduct);
                }
                else
                {
                    AddTradeProduct();
                }

                // A trade needs a remaining limit above 0 and enough ad tokens for the price.
                // Otherwise a notice explains which condition failed.
                void AddTradeProduct()
                {
                    if (data != null && data.Limit > 0)
                    {
                        if (gameState.GetCurrency(GameType.CurrencyType.AdsToken) >= data.Price)
                        {
                            NetworkHelper.SendTradeProduct((uint)id);
                        }
                        else
                        {
                            var adsMissed = database.GetCurrencyName(GameType.CurrencyType.AdsToken);
                            dialogBuilder.NewNoticeDialog($"คุณมี<color=#0FA4CD>{adsMissed}</color>ไม่เพียงพอ");
                        }
                    }
                    else
                    {
                        dialogBuilder.NewNoticeDialog($"สินค้าชิ้นนี้ครบจำนวนแลกเปลี่ยนแล้ว");
                    }
                }
            },
            SubscribeOnVideoAdsCooldownTimer = (callback) =>
            { 
                gameState.SubscribeOnVideoAdsCooldownTimer(callback);
            },
            ClearOnVideoAdsCooldownTimer = () =>
            {
                gameState.ClearOnVideoAdsCooldownTimer();
            },
            SubscribeOnVideoAdsShopTimer = (callback) =>
            {
                gameState.SubscribeOnVideoAdsShopTimer(callback);
            },
            ClearOnVideoAdsShopTimer = () =>
            {
                gameState.ClearOnVideoAdsShopTimer();
            },
            SubscribeOnVideoAdsShopUpdate = (callback) =>
            {
                gameState.SubscribeOnVideoAdsShopUpdate(callback);
            },
            ClearOnVideoAdsShopUpdate = () =>
            {
                gameState.ClearOnVideoAdsShopUpdate();
            },
            IsCompleteStoryOnce = gameState.IsComplete1Chapter(),
            UserId = gameState.GetUserId(),
            GetPromotionData = (promotion) =>
            {
                return database.GetPromotionShop(promotion);
            },
            DialogBuilder = dialogBuilder
        });

        // Opening the shop clears the profile's queued Android back actions. The preset category
        // is then dropped so later builds open on the default tab.
        if(profileContent != null)
        {
            profileContent.ClearAndroidBack();
        }

        shopCategory = Database.ShopCategory.None;
    }

    /// <summary>
    /// Does nothing without the reward page. Otherwise the setup waits in a coroutine for mission
    /// data.
    /// </summary>
    private void OpenReward()
    {
        if(!rewardPage) return;
        StartCoroutine(DoOpenReward());
    }

    private void SetupMailPage()
    {
        var param = gameState.GetMailContentParam(gameState, resourceLoader);
        mailPage.Setup(new UIMailPage.SetupParam()
        {
            contentParams = param
        });
    }

    private IEnumerator DoOpenReward()
    {
        // Wait until the mission container has been received from the server
        yield return new WaitWhile(() => gameState.GetMissionContainer(null) == null);
        float screenHeight = Screen.height;
        Rect safeArea = Screen.safeArea;
        var safeScreenHeightTop = screenHeight - safeArea.yMax;
        // Same fade rule as the home list, over 360 minus the safe top gap.
        var maxScrollValue = 360 - safeScreenHeightTop;

        rewardPage.Setup(new UIRewardPage.SetupParam()
        {
            GameState = gameState,
            DialogBuilder = dialogBuilder,
            HomeHeader = homeHeader,
            Database = database,
            ToShop = () => ShowShopPage(),
            ToStory = () => NetworkHelper.SendEnterHome(),
            DailyLoginParam = gameState.GetDailyLogin()?.GetUIParam() ?? default,
            OnDailyResetTimerExpired = () => {
            },
            DailyResetTimeRemain = UIRewardPage.GetTimeUntilMidnight().Ticks,
            OnWatchVideoAds = () =>
            {
                WatchVideoAdsGetAdsToken();
            },
            MissionCategories = GetRewardPageMissionCategory(),
            OnScroll = (val) =>
            {
                float alpha = Math.Clamp(val, 0, maxScrollValue) / maxScrollValue;

                if (homeHeader != null)
                {
                    homeHeader.SetHeaderAlpha(alpha, alpha, 1f - alpha, alpha);
                    homeHeader.SetCurrencyInteractable(alpha > 0.7);
                }
            },
            OnToExchangeAdsToken = () => {
                OpenShop(Database.ShopCategory.VideoAds);
            },
        });

        GameFirebase.RewardPageOpen();
    }

    /// <summary>
    /// Only mission categories that have not expired are shown.
    /// </summary>
    private MissionCategory[] GetRewardPageMissionCategory()
    {
        return gameState.GetMissionContainer(null).MissionsDict.Values.Where(mission => !mission.IsExpired).ToArray();
    }

    /// <summary>
    /// The video plays at once when the notice was hidden before or there is no shutdown date. A
    /// shutdown within seven days shows a notice first.
    /// </summary>
    private void WatchVideoAdsGetAdsToken()
    {
        DateTime? shopWatchAdsDeactiveDate = gameState.ShopWatchAdsDeactiveDate;
        
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("hide_watch_ads_dialog", "")) || shopWatchAdsDeactiveDate == null)
        {
            WatchVideoAds();
            return;
        }
        
        var timeLeft = shopWatchAdsDeactiveDate - System.DateTime.Now;
        var totalDays = timeLeft?.TotalDays;
        if (totalDays <= 7)
        {
            var deactivateMsg = $"ระบบ|ดู|วิดีโอ|รับ|รางวัล จะ|ปิด|ให้|บริการ\n" +
                                $"วันที่ {shopWatchAdsDeactiveDate:dd/MM/yyyy} เวลา {shopWatchAdsDeactiveDate:HH:mm} น.";
            dialogBuilder.NewNoticeDialogWithNotShow(deactivateMsg, 1, "", "shop_ads_not_show",
                WatchVideoAds);
        }
        else
        {
            WatchVideoAds();
        }
    }
    
    /// <summary>
    /// Static, so it uses the static dialogBuilder. A finished video asks the server to
    /// recalculate, and the notice warns that tokens can arrive later.
    /// </summary>
    static void WatchVideoAds()
    {
        if (!RewardAds.IsReady)
        {
            dialogBuilder.NewNoticeDialog("ไม่ได้รับข้อมูลวิดีโอ\nเปิดเกมใหม่เพื่อลองอีกครั้ง");
            return;
        }

        var action = "shop";
        VideoAdsUtility.ShowVideoAds(RewardAds.AdsChannel.AdsToken, new VideoAdsUtility.ShowAdsParam()
        {
            action = action,
            onWatchAdsFinish = () =>
            {
                dialogBuilder.NewNoticeDialog("ระบบกำลังส่งโทเคนให้คุณ กรุณารอสักครู่\n<color=red>โทเคนอาจจะถูกจัดส่งภายใน 1 ชม. เป็นอย่างช้า</color>");
                GameFirebase.AdsResult("finished"); //Log
                NetworkHelper.SendRecalculate();
            },
            onSkip = () =>
            {
                GameFirebase.AdsResult("skipped"); //Log
            },
            onAdsNotReady = () =>
            {
                dialogBuilder.NewNoticeDialog("ไม่ได้รับข้อมูลวิดีโอ\nเปิดเกมใหม่เพื่อลองอีกครั้ง");
            },
            onAdsNotSupport = () =>
            {
                GameFirebase.AdsResult("failed"); //Log
                dialogBuilder.NewNoticeDialog("ดูวิดีโอไม่สำเร็จ\nโปรดลองใหม่ภายหลัง");
            }
        });
    }

    /// <summary>
    /// The matching shop entry is replaced with the result of UpdateLimit, and the open shop panel
    /// is updated as well. An unknown shop id only updates the panel.
    /// </summary>
    private void OnVideoAdsLimit(UserVideoAdsLimit video_ads_limits)
    {
        var videoAdsShopDataList = gameState.GetVideoAdsShopDataList();
        int shopId = (int)video_ads_limits.shop_id;
        int shopLimit = (int)video_ads_limits.limit;
        var updateVideoAdsShopDataIndex = videoAdsShopDataList.FindIndex(
            (VideoAdsShopDataView.VideoAdsShopData data) => data.Id == shopId);
        
        if (updateVideoAdsShopDataIndex != -1)
        {
            videoAdsShopDataList[updateVideoAdsShopDataIndex] = videoAdsShopDataList[updateVideoAdsShopDataIndex].UpdateLimit(shopLimit);
        }

        if (shop != null)
        {
            shop.UpdateVideoAdsProductLimit(shopId, shopLimit);
        }
    }

    private void OpenReferralGift()
    {
        if (referralGift == null)
        {
            return;
        }

        referralGift.Setup(new UIReferralGift.Param
        {
            InviteReferralCode = gameState.GetInviteReferralCode(),
            ReferralGiftTimer = gameState.GetReferralGiftTimer(),
            SubscribeOnReferralGiftTimer = (callback) =>
            {
                gameState.SubscribeOnReferralGiftTimer(callback);
            },
            ClearOnReferralGiftTimer = () =>
            {
                gameState.ClearOnReferralGiftTimer();
            },
            OnGetGift = (referralCode) =>
            {
                // Empty or whitespace codes are rejected with a notice before anything is sent.
                if (!string.IsNullOrWhiteSpace(referralCode))
                {
                    NetworkHelper.SendVerifyReferralCode(referralCode);
                }
                else
                {
                    dialogBuilder.NewNoticeDialog("กรุณากรอกรหัสใหม่");
                }
            }
        });

        if (homeScreen != null)
        {
            homeScreen.ShowPage(UIHomeScreen.Pages.ReferralGift);
        }

        homeMenu.SetPage(UIHomeMenu.Pages.Hide);
    }

    /// <summary>
    /// Builds each referral reward with its items and the number of invites it needs, then shows
    /// the referral shop.
    /// </summary>
    private void OnReferralShop(ReferralShopData[] referral_shop_data)
    {
        if (referralShop == null)
        {
            return;
        }

        var referralShopData = new List<ReferralShopDataView.ReferralShopData>();
        foreach (var entry in referral_shop_data)
        {
            var obtainsParam = new List<ReferralShopDataView.ObtainData>();
            foreach (var obtain in entry.data.obtain)
            {
                obtainsParam.Add(new ReferralShopDataView.ObtainData((GameType.ShopObtainType)(int)obtain.type, obtain.name, (int)obtain.quantity,
                    (callback) =>
                    {
                        resourceLoader.LoadCurrency(obtain.name, (sprite) =>
                        {
                            callback?.Invoke(sprite);
                        });
                    }));
            }

            referralShopData.Add(new ReferralShopDataView.ReferralShopData((int)entry.data.id, (int)entry.data.person, Convert.ToBoolean(entry.is_buy), obtainsParam.ToArray(), (person) =>
                {
                    return $"ชวนสำเร็จ {person} คน";
                },
            (callback) =>
            {
                resourceLoader.LoadShop(entry.data.image, (sprite) =>
                {
                    callback?.Invoke(sprite);
                });
            }));
        }

        var referralShopDataView = new UIReferralShop.ReferralShopData($"รายการรางวัล", $"ชวนสำเร็จ {gameState.GetInvitedPerson()} คน",referralShopData);

        var referralCode = ReferralCodeHelper.GetReferralCode();
        referralShop.Setup(new UIReferralShop.Param()
        {
            ReferralShopData = referralShopDataView,
            ReferralCode = referralCode,
            OnCopyToClipboard = (refCode) =>
            {
                Utility.CopyTextToClipboard(refCode);
                dialogBuilder.NewNoticeDialog("คัดลอกรหัสเรียบร้อยแล้ว");
            },
            OnInvite = () => {
                ReferralCodeHelper.DoShareReferralCode(new ReferralCodeHelper.ReferralCodeParam
                {
                    GameindyId = PluginInfo.GAMEINDYGameID,
                    Header = $"บุสสดี",
                    Label = $"BuzzDe",
                    Message = $"BuzzDe มาเล่นกันเถอะ !!\n" + $"รหัส {referralCode}"
                });
            },
            OnGetItem = (id) =>
            {
                var data = referralShop.GetReferralShopData(id);
                // Claiming needs at least as many successful invites as the reward asks for.
                if(gameState.GetInvitedPerson() >= data.Person)
                {
                    NetworkHelper.SendGetReferralItem((uint)id);
                }
                else
                {
                    dialogBuilder.NewNoticeDialog($"คุณมีจำนวน<color=#0FA4CD>ชวนสำเร็จ</color>ไม่เพียงพอ");
                }
            },
            OnSubscribeInvitePerson = (callback) =>
            {
                gameState.SubscribeInvitedPerson(callback);
            },
            OnUnsubscribeInvitePerson = (callback) =>
            {
                gameState.UnsubscribeInvitedPerson(callback);
            }
        });

        if (homeMenu != null)
        {
            homeMenu.SetPage(UIHomeMenu.Pages.Hide);
        }

        UILoading.Close();
    }

    private void OnUpdateIsReferralBuy(uint id, uint is_buy)
    {
        if(referralShop != null)
        {
            referralShop.UpdateIsBuy((int)id, Convert.ToBoolean(is_buy));
        }
    }

    /// <summary>
    /// The contest page is built from the first reply only. Later calls, including
    /// OpenContestPage's call with an empty array, only show the built page again.
    /// </summary>
    private void OnRecvStoryContest(ContestStory[] stories)
    {
        if(gameState == null || homeScreen == null)
        {
            return;
        }

        if (!isAlreadySetupContestPage)
        {
            var collections = new List<UIContestStory.StoryParam>();
            for(var i = 0 ;i < stories.Length; ++i)
            {
                var story = stories[i];
                collections.Add(new UIContestStory.StoryParam
                {
                    Name = story.name,
                    StoryId = (int)story.story_id,
                    CategoryId = story.category_id,
                    Authors = story.author,
                    LoadThumbnail = (callback) => {
                        resourceLoader.LoadStoryThumbnail(story.image ?? "", (sprite) => {
                            callback?.Invoke(sprite);
                        });
                    },
                    Callback = () => {
                        RequestStory(story.story_id);
                        contestStory.SetIsOpenStoryFromMore(true);
                    }
                });
            }

            contestStory.Setup(new UIContestStory.Param
            {
                CategoryName = Const.CONTEST_CATEGORY_NAME,
                StoryCount = $"{stories.Length} เรื่อง",
                StoryParams = collections.ToArray(),
                DialogBuilder = dialogBuilder,
                GameState = gameState
            });
        }

        homeScreen.ShowPage(UIHomeScreen.Pages.Contest);

        UILoading.Close();

        isAlreadySetupContestPage = true;
    }

    private bool isAlreadySetupContestPage = false;

    // The contest stories are requested once; after that the page built from them is shown again.
    private void OpenContestPage()
    {
        if (!isAlreadySetupContestPage)
        {
            NetworkHelper.SendRequestContestStory();
        }
        else
        {
            OnRecvStoryContest(new ContestStory[0]);
        }
    }

    /// <summary>
    /// After a purchase made from the shortage dialog, this calls itself again with the same id and
    /// cost, so the buy dialog reopens with the new balance.
    /// </summary>
    private void OnRecvBuyStoryAllEpisodeCost(ulong story_id, ulong cost)
    {
        int costInt = (int)cost;
        dialogBuilder.NewBuyStoryDialog(costInt, () => {
            if (gameState.GetWallet().GetNonFreeDiamondIncludesStoryCurr() < costInt) {
                Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
                {
                    CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                    Cost = costInt,
                    Database = database,
                    DialogBuilder = dialogBuilder,
                    GameState = gameState,
                    IAP = iap,
                    OnPurchased = () => {
                        OnRecvBuyStoryAllEpisodeCost(story_id, cost);
                    },
                    OnOpenShop = () =>
                    {
                        ShortcutToShop(Database.ShopCategory.Diamond);
                    }
                });
            }
            else
            {
                NetworkHelper.SendBuyStoryAllEpisode((uint)story_id);
                GameFirebase.NovelBuyAllComplete(); //Log
            }
        });
    }

    /// <summary>
    /// Finds the preview by label and ignores unknown labels. The preview and unlock arrays are
    /// parallel, so both are replaced at the same index before the collection is rebuilt.
    /// </summary>
    private void OnUpdateGalleryPreview(string label, GalleryPreview galleryPreviews, GalleryUnlockData unlockDatas)
    {
        if (storyState != null)
        {
            var update_data_index = storyState.GalleryPreview.ToList().FindIndex(x =>
            {
                return x.label == label;
            });

            if (update_data_index < 0) return;
            
            storyState.GalleryPreview[update_data_index] = galleryPreviews;
            storyState.GalleryUnlockDatas[update_data_index] = unlockDatas;

            SetCollectionData();
        }
    }

    #endregion

    private void OnRecvShopNotification(PacketShopNotification[] shopNotiDatas)
    {
        StartCoroutine(DoRecvShopNotification());
    }

    /// <summary>
    /// Waits until gameState has notification data, then updates the ads bonus on the shop and
    /// reward pages.
    /// </summary>
    IEnumerator DoRecvShopNotification()
    {
        yield return new WaitWhile(() => gameState.GetShopNotification() == null);

        ShopNotification shopNotification = gameState.GetShopNotification();
        ShopNotificationData videoAdsNotificationData = shopNotification.GetData(Const.SHOP_VIDEO_ADS_NOTI_KEY);

        if (videoAdsNotificationData != null)
        {
            UIShop.UpdateAdsBonusParam param = new UIShop.UpdateAdsBonusParam();
            var ads_notify_value = videoAdsNotificationData.GetParam<ShopNoticeValueLeftData>();
            if (!ads_notify_value.Equals(null))
            {
                param.BonusRemain = ads_notify_value.remain;
                param.BonusMax = ads_notify_value.max;
            }

            if (shop)
                shop.UpdateAdsBannerNoti(param);

            if (rewardPage) {
                rewardPage.UpdateAdsBonus(param.BonusRemain, param.BonusMax);
            }
        }

        ShopNotificationData dailyLoginNotificationData = shopNotification.GetData(Const.SHOP_DAILY_LOGIN_NOTI_KEY);

        if (dailyLoginNotificationData != null)
        {
            var daily_login_bonus = dailyLoginNotificationData.GetParam<ShopNoticeValueLeftData>();
        }

        
        // The shop notice shows when any entry has an empty parameter or a remaining count above
        // zero.
        bool showNoticeIcon = false;
        foreach (var shopNotificationData in shopNotification.GetAll())
        {
            if (string.IsNullOrEmpty(shopNotificationData.Param))
            {
                showNoticeIcon = true;
                break;
            }

            var param = shopNotificationData.GetParam<ShopNoticeValueLeftData>();
            if (!param.Equals(null) && param.remain > 0)
            {
                showNoticeIcon = true;
                break;
            }
        }

        if (homeMenu != null)
        {
            homeMenu.SetShopNotice(showNoticeIcon);
        }
    }

    private void OnRecvResultReadWithInsufficientTicket(uint story_id, ulong ticket_cost, ulong adsRemain)
    {
        System.Action<System.Action<string>> onAds = null;

        var wallet = gameState.GetWallet();
        // When no ad is ready, the read is still requested through the ads route. Otherwise a
        // reward ad plays, and its result is passed on to the callback as "finished", "closed",
        // "skipped" or "failed".
        onAds = (callback) => {
            var language = storyState.SelectingLanguage.ToString();

            if (!RewardAds.IsReady)
            {
                GameFirebase.ReadWithInsufficientAds((int)story_id, "lobby"); //Log
                NetworkHelper.SendRequestAdsReadWithLanguage(story_id, language);
                return;
            }

            GameFirebase.ReadWithAds((int)story_id, "lobby", false);
            RewardAds.Show(RewardAds.AdsChannel.EnterStory, () =>
            {
                GameFirebase.ReadWithAds((int)story_id, "lobby", true);
                callback?.Invoke("finished");
            }, null, () =>
            {
                callback?.Invoke("closed");
            }, () =>
            {
                callback?.Invoke("skipped");
            }, (message) => {  
                dialogBuilder.NewNoticeDialog("ดูวิดีโอไม่สำเร็จ\nโปรดลองใหม่ภายหลัง");
                callback?.Invoke("failed");
            }, $"enter_story/{language}/{story_id}");
        };

        // A ticket purchase retries the read in the story's selected language, and the ad-token
        // counts let the dialog offer ads as well.
        InsufficientCurrency(GameType.CurrencyType.Ticket, (int)ticket_cost, onPurchased: () =>
        {
            NetworkHelper.SendRequestReadWithLanguage(story_id, storyState.SelectingLanguage.ToString());
        }, onAds: onAds, wallet.GetAdsReadStoryToken(), wallet.GetAdsReadStoryTokenMax(), (int)wallet.GetAdsReadRegenTime());
    }

    private void OnRecvShowRecommendStory(uint story_id)
    {
        ShowRecommendStory((int)story_id);
    }

    /// <summary>
    /// Mission data becomes a container in gameState. Without a newbie category nothing is updated.
    /// Otherwise the reward notice is refreshed and the page gets daily, weekly, monthly and newbie
    /// missions in that order.
    /// </summary>
    private void OnRecvMissionData(ClientMissionCategoryV3[] datas)
    {
        var container = gameState.GetMissionContainer(datas);

        if (container == null) {
            return;
        }

        var newbieCategory = container?.GetMissionCategory("newbie");

        var dailyCtg = container.GetMissionCategory("daily");
        var weeklyCtg = container.GetMissionCategory("weekly");
        var monthlyCtg = container.GetMissionCategory("monthly");

        if (container == null || newbieCategory == null) {
            return;
        }

        UpdateRewardNotice();

        if (rewardPage) {
            var missionCtgs = new List<MissionCategory>();
            missionCtgs.Add(dailyCtg);
            missionCtgs.Add(weeklyCtg);
            missionCtgs.Add(monthlyCtg);
            
            if (newbieCategory != null)
            {
                missionCtgs.Add(newbieCategory);
            }
            rewardPage.UpdateMissionProgress(missionCtgs.ToArray());
        }
    }
    
    private void OnRecvUpdateMissionProgress(UpdateProgressData[] progressDatas)
    {
        UpdateRewardNotice();

        // Mission progress reaches the reward page only while it is showing.
        if (rewardPage && homeScreen.GetCurrentPage() == UIHomeScreen.Pages.Reward)
        {
            rewardPage.UpdateMissionProgress(GetRewardPageMissionCategory());
        }
    }

    /// <summary>
    /// Skips when a recommendation is already open or there is no gameState. With no recommended
    /// stories, onFinished runs at once. Otherwise any tutorial is destroyed and the recommendation
    /// dialog opens.
    /// </summary>
    private void ShowNewbieRecommendStory(System.Action onFinished)
    {
        if (FindFirstObjectByType<UIStoryRecommend>() != null)
        {
            return;
        }

        if (gameState == null)
        {
            return;
        }

        RecommendStory[] recStories = gameState.GetRecommendStories();
        if (recStories == null || recStories.Length == 0)
        {
            onFinished?.Invoke();
            return;
        }
        

        UITutorial tutorial = FindFirstObjectByType<UITutorial>();

        if (tutorial != null)
        {
            Destroy(tutorial.gameObject);
        }

        UIStoryRecommend.StoryThumbnailData[] storyThumbnailData = new UIStoryRecommend.StoryThumbnailData[recStories.Length];
        for (int i = 0; i < recStories.Length; i++)
        {
            RecommendStory story = recStories[i];
            var categoryData = new List<UIStoryCategoryGroup.CategoryData>();
            for (int j = 0; j < story.categories.Length; j++)
            {
                var cat = story.categories[j];
                var ignoreCategoryArrary = new List<string>();
                ignoreCategoryArrary.Add("แนะนำ");
                ignoreCategoryArrary.Add("อัปเดตใหม่");
                ignoreCategoryArrary.Add("ตอนใหม่");
                // Chips leave out the three listed general categories and any name containing the
                // series marker, so only genre categories are shown.
                if (ignoreCategoryArrary.Contains(cat.Trim())) continue;
                if (cat.Trim().Contains("เดอะซีรีส์")) continue; //ignore type
                Database.CategoryData databaseCategory = database.GetCategoryData(cat.Trim());
                Color backgroundColor = Color.black;
                Color textColor = Color.white;

                if (ColorUtility.TryParseHtmlString("#" + databaseCategory.background_color, out Color resultBackground))
                {
                    backgroundColor = resultBackground;
                }

                if (ColorUtility.TryParseHtmlString("#" + databaseCategory.font_color, out Color resultColor))
                {
                    textColor = resultColor;
                }

                categoryData.Add(new UIStoryCategoryGroup.CategoryData(cat.Trim(), backgroundColor, textColor, 42f));
            }

            storyThumbnailData[i] = new UIStoryRecommend.StoryThumbnailData
            {
                title = story.title,
                synopsis = story.synopsis,
                categoryData = categoryData.ToArray(),
                loadThumbnail = (callback) =>
                {
                    resourceLoader.LoadStoryThumbnail(story.cover, (sprite) => {
                        if (sprite)
                        {
                            callback?.Invoke(sprite);
                        }
                    });
                },
                onClick = () =>
                {
                    homeScreen.ShowPage(UIHomeScreen.Pages.Category);
                    NetworkHelper.SendRequestStory(story.story_id);
                }
            };
        }


        // Closing ends the suggestion flow, then shows the lobby tutorial, whose close runs the
        // dialog's callback and requests the lobby.
        dialogBuilder.NewRecommendStory(new UIStoryRecommend.Param
        {
            datas = storyThumbnailData,
            onClose = (callback) => {
                NetworkHelper.SendEndSuggestStoryNew();
                gameState.ClearRecommendStory();
                dialogBuilder.NewTutorial(TutorialType.Lobby, () => {
                    NetworkHelper.SendCloseTutorial();
                    PlayerPrefs.SetInt(Const.HOME_TUTORIAL_KEY + gameState.GetUserId(), 1);
                }, () => {
                    callback?.Invoke();
                    RequestHome(UIHomeScreen.Pages.Category);
                });
            },
            onFinished = onFinished
        });
    }

    private void OnRecvPromotionPurchasedDatas(PromotionPurchasedStatus[] promotionPurchaseDatas)
    {
        if (shop != null)
        {
            shop.UpdatePromotionPopup(promotionPurchaseDatas);
        }

        UILoading.Close();
    }

    /// <summary>
    /// Results are dropped when no search UI is open. Picking a result requests the story and saves
    /// it to search history.
    /// </summary>
    private void OnRecvStorySearchResult(string query, StoryPreview2[] result)
    {
        if(searchUI == null)
        {
            return;
        }

        UISearchResult.Data[] newData = new UISearchResult.Data[result.Length];
        for (int i = 0; i < result.Length; i++)
        {
            var temp = result[i];
            newData[i] = new UISearchResult.Data()
            {
                name = temp.name,
                loadImage = (callback) =>
                {
                    resourceLoader.LoadContinueStoryThumbnail(temp.image + "_continue", callback);
                },
                onClick = () =>
                {
                    GameFirebase.SearchStory(temp.name); //Log
                    NetworkHelper.SendRequestStory(temp.story_id);
                    UILoading.Show();

                    StorySearchCache.SaveHistory(temp.name, (int)temp.story_id, temp.image);
                },
                canDelete = false
            };
        }
        searchUI.SetSearchResultData(UISearch.ResultType.Result, newData);
    }

    private void OnRecvOpenPrecariousWarningDialog(uint story_id)
    {
        dialogBuilder.NewPrecariousWarningDialog((int)story_id, gameState, () => {
            if (searchUI != null) {
                searchUI.DoClose();
            }
            RequestHome(UIHomeScreen.Pages.Category);
        });
    }


    /// <summary>
    /// Finds the warning dialog by its object name and closes it only when it is active.
    /// </summary>
    void closePrecariousWarning()
    {
        GameObject obj = GameObject.Find("PrecariousWarningDialog");
        if (obj && obj.activeSelf)
        {
            if (obj.TryGetComponent<UIDialogBase>(out var dialogBase))
            {
                dialogBase.DoClose();
            }
        }
    }

    /// <summary>
    /// The slot count and cost come from the message, while the checkpoint list itself is read from
    /// gameState.
    /// </summary>
    private void OnRecvCheckpointData(CheckpointData[] checkpointDatas, uint slot_count, ulong unlock_cost)
    {
        Checkpoint data = gameState.GetCheckpoint();
        if (data == null) return;

        if (profileContent)
        {
            profileContent.UpdateCheckpointData(new CheckpointCategory.UpdateParam
            {
                addSlotCost = (int)unlock_cost,
                slotCount = (int)slot_count,
                checkpointDatas = data.Data
            });
        }
    }

    /// <summary>
    /// Without a no-ads timer, the shop is given the current time.
    /// </summary>
    private void OnRecvUserNoAdsTimer(ulong timer)
    {
        shop.UpdateNoAdsTimer(gameState.GetNoAdsTimer() ?? System.DateTime.Now);
    }

    private void OnRecvCheckCanBuyNoAdsResult(string result, string product_id)
    {
        // "reach_max" stops the purchase with a notice. Any other result goes on to the store
        // purchase.
        if (result.Equals("reach_max"))
        {
            dialogBuilder.NewNoticeDialog("คุณสะสมเวลาของ อ่านฟรีไม่มีโฆษณา ถึงจำนวนสูงสุดแล้ว คุณสามารถสะสมเพิ่มได้อีกวันหลัง");
            return;
        }

        Utility.IAPPurchase(iap, product_id, gameState.BoundAccount(), dialogBuilder, new Utility.IAPCallback
        {
            OnComplete = () =>
            {
                GameFirebase.BuyIAPSuccess(product_id); //Log
                homeMenu.SetActiveNoAdsMiniMenu(false);
            },
            OnCancel = () =>
            {
                GameFirebase.BuyIAPCancel(product_id); //Log
            }
        }, gameState);
    }

    #region Daily Login Callback

    /// <summary>
    /// The login data gives the available reward count directly. A successful check-in recounts
    /// from gameState.
    /// </summary>
    private void OnRecvDailyLoginData(DailyLoginRewardData[] _rewards, ulong _index, ulong _timeleft_til_daily_reset, string _weekly_reset_time, uint _is_checked_in, ulong[] available_reward)
    {
        UpdateRewardNotice(available_reward.Length);
    }

    private void OnRecvDailyLoginSuccess(uint _success, ulong _index)
    {
        UpdateRewardNotice(-1);
    }

    #endregion

    #region Mail

    private void OnRecvMailData(MailClientData[] mail)
    {
        // Mail updates are applied only while the mail page is showing.
        if (homeScreen.GetCurrentPage() == UIHomeScreen.Pages.Mail && mailPage)
        {
            var param = gameState.GetMailContentParam(gameState, resourceLoader);
            mailPage.UpdateContent(param);
        }
    }

    private void OnRecvMailDelete(uint[] ids)
    {
        if (homeScreen.GetCurrentPage() == UIHomeScreen.Pages.Mail && mailPage)
        {
            mailPage.RemoveContent(ids);
        }
    }

    #endregion

    /// <summary>
    /// The in-flight flag blocks repeat requests until SetupHome clears it. The language comes from
    /// this story's saved choice, or the enum value 0.
    /// </summary>
    private void RequestStory(uint id)
    {
        if (gameState.isRequestStory) return;

        UILoading.Show();
        var language = (Database.Language)PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)id), 0);
        gameState.SetIsRequestStory(true);
        NetworkHelper.SendRequestStoryWithLanguage(id, language.ToString());
    }

    /// <summary>
    /// A database pass with id 0 means no pass data, so nothing is offered. The balance is read
    /// when the dialog opens, not when the purchase is confirmed.
    /// </summary>
    private void BuyStoryPass(int storyId, int day)
    {
        int id = day == 7 ? 2 : 1; // pass 7 day id : 2
        var storyPassData = database.GetStoryPass(id);
        if (storyPassData.Id == 0)
        {
            return;
        }

        int cost = storyPassData.PriceAmount;
        GameType.CurrencyType currencyType = storyPassData.Currency;
        int currentResource = gameState.GetWallet().GetCurrency(currencyType);

        dialogBuilder.NewConfirmDialog("ยืนยันการซื้อ", $"ต้องการซื้อ Story Pass ของ \n{storyState.ChapterData.StoryName}\nระยะเวลา {day} วัน ในราคา <color=#0FA4CD>{cost} เพชร</color>\n<size=50><color=red>*การรีเซ็ตเนื้อเรื่อง และพรีเมียมชอยส์จะไม่รวมกับสินค้า Story Pass</color></size>", () => {
            if (currentResource >= cost)
            {
                NetworkHelper.SendBuyStoryPassWithCurrency((uint)storyId, (uint)id);
                GameFirebase.BuyStoryPass(day, storyId);
            }
            else
            {
                InsufficientCurrency(currencyType: currencyType, cost: cost);
            }
        }, null, "ซื้อเลย", "ยกเลิก");
    }

    /// <summary>
    /// Combines whether a choice about notifications was ever stored with whether permission is
    /// granted now.
    /// </summary>
    struct CheckAllowNotiResult
    {
        public AllowNotiResultType type { get; private set; }
        public bool allow { get; private set; }

        public CheckAllowNotiResult(AllowNotiResultType type, bool allow)
        {
            this.type = type;
            this.allow = allow;
        }
    }

    private enum AllowNotiResultType
    {
        Old,
        New
    }
    
    /// <summary>
    /// New when ALLOW_NOTIFICATION_KEY was never written (the decline handler writes it), otherwise
    /// Old. allow reflects the current permission status.
    /// </summary>
    private CheckAllowNotiResult CheckNotiPermission()
    {
        AllowNotiResultType type = AllowNotiResultType.New;

        if (PlayerPrefs.HasKey(Const.ALLOW_NOTIFICATION_KEY))
        {
            type = AllowNotiResultType.Old;
        }

        return new CheckAllowNotiResult(type, Pritaza.Notification.Notification.PermissionStatus == PermissionStatus.Granted);
    }

    private void RequestNotiPermission()
    {
    }

    private void ShowEnableAllowNotification()
    {
    }

    /// <summary>
    /// Results fill the general `more` page. A failed request shows a notice and closes the loading
    /// overlay.
    /// </summary>
    public void ShowRecommendStory(int storyId)
    {
        UILoading.Show();

        gameState.GetStoryRecommendation()?.RequestRecommendStories(storyId, (stories) =>
        {
            moreType = MoreType.StoryMore;
            UILoading.Close();
            GameFirebase.RecommendStory(); //Log
            DoRecvMoreData(stories, true);
        }, () => {
            dialogBuilder.NewNoticeDialog("โหลดข้อมูลล้มเหลว โปรดลองใหม่อีกครั้ง");
            UILoading.Close();
        });
    }

    /// <summary>
    /// True when any non-expired mission category has a completed mission whose reward has not been
    /// received. Without a container it returns false.
    /// </summary>
    bool GetShowRewardRoutineMissionNotice()
    {
        var container = gameState.GetMissionContainer(null);
        if (container != null)
        {
            var foundValue = container.MissionsDict.Values.FirstOrDefault(missionCat =>
            {
                return !missionCat.IsExpired && missionCat.HaveNotReceiveCompletedMission();
            });
            return foundValue != default;
        }
        return false;
    }
}
