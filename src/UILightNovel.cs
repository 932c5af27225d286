/*
 * Presents a story chapter in a vertical scroll view. Text paragraphs and images are added as
 * copies of a content template, and a footer can hold the next-episode detail and, on the last
 * episode, recommended stories. Setup wires the exit, top and menu buttons, an Android back
 * action, and a scroll listener that tracks chapter completion and the header. The header fades
 * out while the view is between top and bottom, and returns at either end or on a short tap that
 * leaves no object selected. AddNextEpisodeComponent reads the current episode from episodeIndex,
 * which SetupEpisodeIndex configures.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UILightNovel : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    private const string ContentTemplatePath = "NewUI/Template/LightNovel/LightNovelContentTemplate";

    [SerializeField] private WordCut textRoomName;

    [SerializeField] private ButtonManager buttonExit;

    [SerializeField] private Transform contentContainer;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private ButtonManager buttonTop;
    [SerializeField] private UICurrencyCount diamond;
    [SerializeField] private ButtonManager menuButton;
    [SerializeField] private UIFadeTransition fadeHeader;

    [Space(15),SerializeField] private UIFadeTransition indexPage;
    [SerializeField] private UIStoryEpisodeIndex episodeIndex;

    [Header("Light Novel spacing format")]
    [Space(15), SerializeField] private float lineSpace = -10;
    [SerializeField] private int paragraphSpace = 65;

    [Space(15),Header("Footer Page")]
    [SerializeField] private Transform footerContainer;
    [SerializeField] private GameObject shortStoryDetailTemplate;
    [SerializeField] private UICategory recommendStoryTemplate;

    /// <summary>
    /// Handle returned by AndroidBackButton.AddAction, kept so OnDestroy can remove the same
    /// action.
    /// </summary>
    private int backQueueIndex = -1;
    /// <summary>
    /// Set by RoomEnd; while true the exit button is hidden and the top button may show.
    /// </summary>
    private bool isEnd = false;
    private string roomName = "";
    private Action<Sprite> onZoomCallback;
    private Action onEndCallback;
    private ulong story_id;
    /// <summary>
    /// Guards the completion report so it is sent once per instance.
    /// </summary>
    private bool isChapterCompleted;

    private bool isHeaderShown = true;

    /// <summary>
    /// Brings the header back only when the tap left no object selected, so taps that select a
    /// control do not show it.
    /// </summary>
    private void OnClickOrTouch(PointerEventData eventData)
    {
        if (eventData.selectedObject == null)
        {
            ShowHeader();
        }
    }

    /// <summary>
    /// The exit button and Android back both refresh the exit button, then run the caller's back
    /// callback. The diamond counter is hidden here, and UpdateWhenNewMessage scrolls to the bottom
    /// and refreshes both buttons. The listener added last runs the completion check and the header
    /// update on every scroll change.
    /// </summary>
    public void Setup(Param param, Database database, GameState gameState, DialogBuilder dialogBuilder, AssetsLoader assetsLoader, RemoteIAP iap)
    {
        onZoomCallback = (x) => param.OnZoomCallback?.Invoke(x);

        if (buttonExit) buttonExit.AddListener(() => { UpdateRoomButton(); param.OnBackCallback?.Invoke(); }, false);

        if (buttonTop) buttonTop.AddListener(() => ScrollToTop(), false);

        if (textRoomName)textRoomName.SetMessage(param.RoomName);

        if (diamond)
        {
            diamond.gameObject.SetActive(false);
        }

        if (menuButton)
        {
            menuButton.AddAndReplaceListener(() => { if (indexPage) indexPage.FadeIn(); }, false);
        }

        UpdateWhenNewMessage();

        backQueueIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction() { Action = () => { UpdateRoomButton(); param.OnBackCallback?.Invoke(); }, RemoveFromQueue = false });

        roomName = param.RoomName;
        onEndCallback = param.OnEndCallback;

        scrollRect.onValueChanged.AddListener((Vector2 value) =>
        {
            CheckScrollRectAtEnd(value);
            UpdateHeader();
        });
    }

    /// <summary>
    /// Reports the chapter start with the story id and room name, then adds the next-episode
    /// footer. Recommendations are added only through the last-episode callback.
    /// </summary>
    public void SetupFooter(ShortStoryDetail shortStoryDetail, SetupRecommendParam setupRecommendParam, ResourceLoader resourceLoader)
    {
        story_id = shortStoryDetail.story_id;
        GameFirebase.StoryBeginChapter((int)story_id, roomName);

        AddNextEpisodeComponent(shortStoryDetail, resourceLoader, () =>
        {
            AddRecommendStory(setupRecommendParam.UserId, setupRecommendParam.Stories, resourceLoader, setupRecommendParam.RequestStory);
        });
    }

    /// <summary>
    /// With no episodes the menu button is hidden and the index is not set up. Unlocking all
    /// episodes from the index stores a preference value, records an analytics event and sends the
    /// unlock request for the given id.
    /// </summary>
    public void SetupEpisodeIndex(StoryEpisodeData[] episodeDatas, int currentIndex, Action<int, string, string, int> onChoose, bool isStoryEnd)
    {
        if (episodeDatas.Length == 0)
        {
            menuButton.gameObject.SetActive(false);
            return;
        }

        if (episodeIndex)
        {
        episodeIndex.Setup(episodeDatas, new UIStoryEpisodeIndex.SetupParam()
        {
                currentEpisodeIndex = currentIndex,
                onClicked = onChoose,
                onClose = () => indexPage.FadeOut(),
                onUnlockAll = (uint id) =>
                {
                    PlayerPrefs.SetString(Const.OPEN_UNLOCK_ALL_TYPE_KEY, "burger_bar");
                GameFirebase.NovelBuyAll("burger_bar");
                    NetworkHelper.SendRequestUnlockAllEpisodeCost(id);
            },
            isEnded = isStoryEnd
        });
        }
    }


    /// <summary>
    /// Marks the chapter as ended, then scrolls to the bottom and refreshes the buttons.
    /// </summary>
    public void RoomEnd()
    {
        isEnd = true;
        UpdateWhenNewMessage();
    }

    /// <summary>
    /// Adds content blocks, then jumps to the top. Case is ignored when matching align.
    /// "left-indent" splits the message with TextHelper and gives each piece its own block; any
    /// other value adds one block, and unknown values fall back to top-justified like "left".
    /// </summary>
    public void AddMessage(string message, string align)
    {
        if (!contentContainer) return;

        void AddMessage(string msg, TextAlignmentOptions alignOption)
        {
            // Loads the template from Resources on every call and parents the copy under
            // contentContainer as its last child.
            var container = Instantiate(Resources.Load<GameObject>(ContentTemplatePath), contentContainer);
            var uliComponent = container.GetComponent<UILightNovelContent>();

            var option = new UILightNovelContent.MessageOption()
            {
                Alignment = alignOption,
                LineSpace = lineSpace,
                ParagraphSpace = paragraphSpace
            };

            if (uliComponent) uliComponent.ShowMessage(msg, option);
        }

        TextAlignmentOptions alignment = align.ToLower() switch
        {
            "center" => TextAlignmentOptions.Center,
            "geo-center" => TextAlignmentOptions.CenterGeoAligned,
            "right" => TextAlignmentOptions.TopRight,
            "left-indent" or "left" => TextAlignmentOptions.TopJustified,
            _ => TextAlignmentOptions.TopJustified
        };

        if (align.ToLower().Equals("left-indent"))
        {
            var msgs = TextHelper.GetMessageInLightNovelFormat(message);
            foreach (var item in msgs)
            {
                AddMessage(item, alignment);
            }
        }
        else
        {
            AddMessage(message, alignment);
        }

        ScrollToTop();
    }

    /// <summary>
    /// The image block passes this sprite to the zoom callback when its button is pressed.
    /// </summary>
    public void AddImage(Sprite image, float width, float height)
    {
        var container = Instantiate(Resources.Load<GameObject>(ContentTemplatePath), contentContainer);
        var uliComponent = container.GetComponent<UILightNovelContent>();

        if (uliComponent)
        {
            uliComponent.ShowImage(image, width, height, () => onZoomCallback?.Invoke(image));
        }

        ScrollToTop();
    }

    /// <summary>
    /// Builds the parameters for one footer detail block. The episode name comes from episodeIndex;
    /// on the last episode it is replaced by one of two fixed captions chosen by end_status.
    /// Requesting the next episode logs an analytics event, then runs episodeIndex's play-next
    /// action. onLastEpisode runs only after the block is created.
    /// </summary>
    public void AddNextEpisodeComponent(ShortStoryDetail shortStoryDetail, ResourceLoader resourceLoader, Action onLastEpisode = null)
    {
        // A local value taken from end_status, separate from the isEnd field.
        bool isEnd = Convert.ToBoolean(shortStoryDetail.end_status);
        string epsName = episodeIndex.GetCurrentEpisodeName;

        var isLastEpisode = episodeIndex.IsLastEpisode(epsName);

        if (isLastEpisode)
        {
            epsName = isEnd ? "จบบริบูรณ์" : "ติดตามตอนต่อไป เร็ว ๆ นี้";
        }

        var parameter = new ShortStoryDetailParam()
        {
            StoryName = shortStoryDetail.name,
            Artists = shortStoryDetail.artist,
            Authors = shortStoryDetail.author,
            EpisodeName = epsName,
            LoadImage = callback => resourceLoader.LoadStoryThumbnail(shortStoryDetail.image, (sprite) => callback?.Invoke(sprite)),
            IsLastEpisode = isLastEpisode,
            ButtonParams = new UIShortStoryDetail.ButtonParam()
            {
                isFavorited = Convert.ToBoolean(shortStoryDetail.favorite),
                onSendFavorite = (isFavorite) =>
                {
                        NetworkHelper.SendStoryFavorite((uint) shortStoryDetail.story_id, (uint) isFavorite);
                },
                onRequstNextEpisode = () =>
                {
                    GameFirebase.NovelNextEp();
                    episodeIndex.GetPlayNextEpisodeAction.Invoke();
                }
            }
        };

        Instantiate(shortStoryDetailTemplate, footerContainer)
            .GetComponent<UIShortStoryDetail>()
            .Setup(parameter);

        if (isLastEpisode)
        {
            onLastEpisode?.Invoke();
        }

        ScrollToTop();
    }

    public void AddRecommendStory(int userId, StoryCategory recommendStories, ResourceLoader resourceLoader, Action<uint> requestStory)
    {
        if (!recommendStoryTemplate)
            return;

        if (recommendStories.story.Length == 0)
            return;

        var storyList = new List<UICategory.StoryParam>();

        // Uses at most the first three stories: with five available, indexes 0 to 2 are used; with
        // two, the loop stops at index 2.
        for (int j = 0; j < 3; j++)
        {
            if (j >= recommendStories.story.Length)
            {
                break;
            }

            var tmp = recommendStories.story[j];
            var status = StoryEpisodeUpdateStatus.NONE;
            // If parsing fails, TryParse sets status to the enum's zero value.
            Enum.TryParse(tmp.update_status, out status);

            var p = new UICategory.StoryParam()
            {
                Callback = () => requestStory?.Invoke(tmp.story_id),
                Id = (int)tmp.story_id,
                UpdateStatus = status,
                Name = tmp.name,
                LoadThumbnail = callback =>
                {
                    resourceLoader
                        .LoadStoryThumbnail(tmp.image, (sprite) => 
                        { 
                            callback?.Invoke(sprite);
                        });
                }
            };
            storyList.Add(p);

        }

        // The row hides its see-all control and loading indicator, and its see-all action does
        // nothing.
        var categoryParam = new UICategory.CategoryParam()
        {
            StoryParams = storyList.ToArray(),
            UserId = userId,
            CategoryName = recommendStories.name,
            HideSeeAll = true,
            SeeAll = () =>
            {
            },
            HideLoading = true
        };
        Instantiate(recommendStoryTemplate, footerContainer).Setup(categoryParam);

        ScrollToTop();
    }

    /// <summary>
    /// The background changes only when a sprite is given and play is true; otherwise the call has
    /// no effect.
    /// </summary>
    public void SetBG(Sprite image, bool play, SceneChatState state)
    {
        var themeCmp = GetComponent<UIChatTheme>();
        if (image)
        {
            if (play)
                themeCmp.SetBG(image, state);
        }
    }

    public void UpdateDiamond(uint value)
    {
        if (diamond != null)
        {
            diamond.Setup((int) value);
        }
    }

    private void UpdateWhenNewMessage()
    {
        ScrollToLast();
        UpdateRoomButton();
        UpdateTopButton();
    }

    /// <summary>
    /// Forces a canvas update so the content size includes newly added blocks before the position
    /// is set; 0 is the bottom of a vertical ScrollRect.
    /// </summary>
    private void ScrollToLast()
    {
        Canvas.ForceUpdateCanvases();
        if (scrollRect) scrollRect.verticalNormalizedPosition = 0f;
    }

    private void ScrollToTop()
    {
        if (scrollRect) scrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Shown only after the chapter ends and while the view is below the top.
    /// </summary>
    private void UpdateTopButton()
    {
        if (!buttonTop || !scrollRect) return;
        buttonTop.gameObject.SetActive(isEnd && scrollRect.verticalNormalizedPosition < 1f);
    }

    /// <summary>
    /// Fires when the view is in the bottom 5 percent. It marks the chapter complete, sends a user
    /// activity with the story id and room name as a JSON string, and runs the end callback. The
    /// isChapterCompleted flag stops later scroll events from repeating it.
    /// </summary>
    private void CheckScrollRectAtEnd(Vector2 srPosition)
    {
        if (srPosition.y < 0.05f && !isChapterCompleted)
        {
            isChapterCompleted = true;

            // The last interpolation hole inserts a literal closing brace that ends the JSON
            // object.
            Pritaza.ActivityCollector.SendUserActivity("story_complete_chapter", $"{{\"story_id\":{story_id},\"room_name\":\"{roomName}\"{"}"}");

            scrollRect.onValueChanged.RemoveListener(CheckScrollRectAtEnd);

            onEndCallback?.Invoke();
        }
    }

    public void UpdateRoomButton()
    {
        if (buttonExit) buttonExit.gameObject.SetActive(!isEnd);
    }

    private void Awake()
    {
        UpdateRoomButton();
    }

    /// <summary>
    /// Losing application focus refreshes the exit button's visibility.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            UpdateRoomButton();
        }
    }

    private void OnDestroy()
    {
        AndroidBackButton.RemoveAction(backQueueIndex);
    }

    #region ShowHideHeader
    private void ShowHeader()
    {
        // The flag stops repeated scroll events from restarting the fade; the header's parent
        // object is activated before the fade-in.
        if (isHeaderShown || !fadeHeader) return;

        fadeHeader.transform.parent.gameObject.SetActive(true);
        fadeHeader.FadeIn();
        isHeaderShown = true;
    }

    private void HideHeader()
    {
        if (!isHeaderShown || !fadeHeader) return;

        fadeHeader.FadeOut();
        isHeaderShown = false;
    }

    private void UpdateHeader()
    {
        // The header shows at the top (position approximately 1) or at the bottom (0.01 or less)
        // and hides anywhere between, for example at 0.5.
        if (Mathf.Approximately(1f, scrollRect.verticalNormalizedPosition) || scrollRect.verticalNormalizedPosition <= 0.01f)
        {
            ShowHeader();
        }
        else
        {
            HideHeader();
        }
    }
    #endregion

    #region PointerDown
    Vector2 mouseDownPos;
    float mouseDownTime;

    public void OnPointerDown(PointerEventData eventData)
    {
        mouseDownPos = eventData.position;
        mouseDownTime = Time.time;
    }

    /// <summary>
    /// A press counts as a tap only when it is released at the exact same screen position within
    /// 0.2 seconds. A press down at 3.00 and up at 3.15 without moving qualifies; a one-pixel move
    /// does not.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if ((eventData.position == mouseDownPos) && (Time.time - mouseDownTime <= 0.2f))
        {
            OnClickOrTouch(eventData);
        }
    }
    #endregion

    /// <summary>
    /// Passed to Setup, which wraps or stores its callbacks; RoomName also labels the chapter
    /// analytics events.
    /// </summary>
    public struct Param
    {
        public StoryEpisodeData[] storyEpisodeDatas;

        public string RoomName { get; set; }
        public Action OnBackCallback { get; set; }
        public Action OnEndCallback { get; set; }
        public Action<Sprite> OnZoomCallback { get; set; }
    }

    /// <summary>
    /// Describes one next-episode detail block; LoadImage receives a callback to call with the
    /// loaded thumbnail.
    /// </summary>
    public struct ShortStoryDetailParam
    {
        public Action<Action<Sprite>> LoadImage { get; set; }
        public string StoryName { get; set; }
        public string EpisodeName { get; set; }
        public string[] Authors { get; set; }
        public string[] Artists { get; set; }
        public bool IsLastEpisode { get; set; }
        public UIShortStoryDetail.ButtonParam ButtonParams { get; set; }
    }

    /// <summary>
    /// Input for the recommendation row added on the last episode.
    /// </summary>
    public struct SetupRecommendParam
    {
        public int UserId;
        public StoryCategory Stories;
        public Action<uint> RequestStory;
    }
}
