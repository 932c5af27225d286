/*
 * Runs the dialogue box of a visual-novel scene: the caller wires callbacks and flags through
 * Setup, then sends it messages, choices, images and effects. A message is arranged to fit the
 * box, shown by opening the transition, and typed out by PlayText using the tag-balanced prefixes
 * that SplitLetters builds. A tap or an auto timer calls Next, which first completes any typing,
 * then pages the text three lines at a time, and finally asks the caller for the next step through
 * OnNext. A choice sets choiceData, which blocks skip and the auto button until Send clears it and
 * reports the picked index once the box has closed. The caller holds the auto and skip state, and
 * this class reads it through the IsAuto and IsSkip delegates each time it must decide.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Pritaza.UIKit;
using RoomCommand;
using UnityEngine;
using UnityEngine.UI;
using EventTrigger = UnityEngine.EventSystems.EventTrigger;
using EventTriggerType = UnityEngine.EventSystems.EventTriggerType;

/// <summary>
/// Setup must run before messages are shown. It fills messageRect and scrollRect, which
/// UpdateScrollMessage reads without a check, and it assigns the delegates that Next, the buttons
/// and the tap handler consult.
/// </summary>
public class UINovel : MonoBehaviour
{
    /// <summary>
    /// Bundles the caller's callbacks and flags for Setup. IsAuto and IsSkip are stored and polled
    /// at each decision point, so the caller owns the auto and skip state and this class only reads
    /// it.
    /// </summary>
    public struct SetupParam
    {
        /// <summary>
        /// Receives two actions: the first hides the back button and the main panel, and the second
        /// shows them again.
        /// </summary>
        public System.Action<System.Action, System.Action> OnOpenLog { get; set; }
        public System.Action OnBack { get; set; }
        public System.Action OnClose { get; set; }
        public System.Action OnSetting { get; set; }
        public System.Action OnNext { get; set; }
        public System.Action<int> OnSelectChoice { get; set; }
        public System.Action OnAuto { get; set; }
        public System.Action OnSkip { get; set; }
        public System.Func<bool> IsAuto { get; set; }
        public System.Func<bool> IsSkip { get; set; }
        public bool DisableBack { get; set; }
        public bool DisableExit { get; set; }
        public bool DisableAuto { get; set; }
        public bool DisableLog { get; set; }
        public bool DisableSkip { get; set; }
        public List<StoryPlayerPlugin> Plugins { get; set; }
    }

    /// <summary>
    /// Seconds used for both the fade-in and the fade-out of the image in ShowImage.
    /// </summary>
    private const float FadeImageTime = 0.5f;

    [SerializeField] private Font fontMessage;
    [SerializeField] private Transform buttonParent;
    [SerializeField] private Button buttonLog;
    [SerializeField] private Button buttonExit;
    [SerializeField] private Button buttonBack;
    [SerializeField] private Button buttonAuto;
    [SerializeField] private Button buttonSetting;
    [SerializeField] private Button buttonSkip;
    [SerializeField] private GameObject blocking;
    [SerializeField] private EventTrigger eventTriggerNext;
    [SerializeField] private Text textName;
    [SerializeField] private Image nameplate;
    [SerializeField] private Transform nameplateMask;
    [SerializeField] private Text textMessage;
    [SerializeField] private GameObject gameObjectNext;
    [SerializeField] private Transform choiceContainer;
    [SerializeField] private Transform imageContainer;
    [SerializeField] private Transform choicePanel;
    [SerializeField] private GameObject mainPanel;
    [SerializeField] private Transform effectContainer;
    [SerializeField] private ChatTransition transition;
    [SerializeField] private UICurrencyCount diamond;
    [SerializeField] private FileNotFoundLog fileNotFoundLog;
    [SerializeField] private PageSelecter autoSelecter;
    [SerializeField] private ScrollRect scroll;

    private const string ChoiceTemplatePath = "NewUI/Template/Novel/Choice";

    /// <summary>
    /// Anchored y of the choice panel, recorded in Awake. ShowChoice offsets from this value, so
    /// repeated choices do not add up their shifts.
    /// </summary>
    private float startChoiceY = 0;

    /// <summary>
    /// Non-null while a choice is on screen. This blocks the skip button, disables the auto button,
    /// and stops a tap in auto or skip mode from running OnAuto.
    /// </summary>
    private ChoiceData[] choiceData;

    private System.Action<int> selectChoiceCallback;
    private System.Func<bool> isAuto;
    private System.Func<bool> isSkip;
    private System.Action nextCallback;

    private Image currentImage = null;
    private bool disableBack;
    private bool disableExit;
    
    /// <summary>
    /// Index the player picked, or -1 when none is picked. Send reads it and ClearChoiceData resets
    /// it.
    /// </summary>
    private int currectChoice = -1;
    
    /// <summary>
    /// Non-null only while PlayText is typing. Next uses it to choose between finishing the text
    /// and advancing.
    /// </summary>
    private Coroutine coroutineMessagePlayer;
    private Coroutine coroutineDelay;
    /// <summary>
    /// Full arranged text of the current message, kept so SkipPlayMessage can show all of it at
    /// once.
    /// </summary>
    private string playingMessage;
    
    /// <summary>
    /// False from the start of ShowMessage until the transition has opened, so a tap during the
    /// opening animation neither pages nor advances.
    /// </summary>
    private bool enableNext = false;

    private Database database = null;
    private GameState gameState = null;
    private DialogBuilder dialogBuilder = null;

    private RemoteIAP iap = null;

    private AudioClip answerClip = null;
    private AudioClip novelMsgClip = null;
    /// <summary>
    /// Handle returned by AndroidBackButton.AddAction and passed back to RemoveAction in OnDestroy.
    /// </summary>
    private int backQueueIndex = -1;

    private RectTransform messageRect;
    private RectTransform scrollRect;
    
    public void Setup(
        SetupParam param,
        Database database,
        GameState gameState,
        DialogBuilder dialogBuilder,
        AssetsLoader assetsLoader,
        RemoteIAP iap,
        List<StoryPlayerPlugin> plugins = null)
    {
        this.database = database;
        this.gameState = gameState;
        this.dialogBuilder = dialogBuilder;
        this.iap = iap;

        disableBack = param.DisableBack;
        disableExit = param.DisableExit;
        
        messageRect = textMessage.GetComponent<RectTransform>();
        scrollRect = scroll.GetComponent<RectTransform>();

        // Each button is optional: a missing reference skips both its listener and its visibility
        // setting.
        if (buttonLog)
        {
            // Opening the log while auto is running cancels the pending auto advance and runs
            // OnAuto. The auto button is then refreshed to show the new IsAuto value before the
            // log opens.
            buttonLog.onClick.AddListener(() =>
            {
                if (isAuto != null && isAuto.Invoke())
                {
                    if (coroutineDelay != null)
                    {
                        StopCoroutine(coroutineDelay);
                    }

                    param.OnAuto?.Invoke();
                    UpdateAutoButton();
                }
                
                param.OnOpenLog?.Invoke(
                    () =>
                    {
                        this.SetButtonBack(false);
                        this.SetShowMainPanel(false);
                    },
                    () =>
                    {
                        this.SetButtonBack(true);
                        this.SetShowMainPanel(true);
                    });
            });

            buttonLog.gameObject.SetActive(!param.DisableLog);
        }

        if (buttonExit)
        {
            buttonExit.onClick.AddListener(() =>
            {
                param.OnClose?.Invoke();
            });
        }

        if (buttonBack)
        {
            buttonBack.onClick.AddListener(() =>
            {
                param.OnBack?.Invoke();
            });
        }

        if (buttonAuto)
        {
            buttonAuto.onClick.AddListener(() =>
            {
                AutoPlay(param.OnAuto);
            });

            buttonAuto.gameObject.SetActive(!param.DisableAuto);
        }

        if (buttonSetting)
        {
            buttonSetting.onClick.AddListener(() =>
            {
                param.OnSetting?.Invoke();
            });
        }

        if (buttonSkip)
        {
            buttonSkip.onClick.AddListener(() =>
            {
                // Skip is forwarded only when the caller reports skip is off and no choice is
                // waiting.
                if (isSkip != null)
                {
                    if (!isSkip.Invoke() && choiceData == null)
                    {
                        param.OnSkip?.Invoke();
                    }
                }
            });
        }

        if (eventTriggerNext)
        {
            foreach (var entry in eventTriggerNext.triggers)
            {
                if (entry.eventID == EventTriggerType.PointerDown)
                {
                    // The listener reads isAuto, isSkip and choiceData at tap time, so it works
                    // even though those fields are assigned further down in Setup.
                    entry.callback.AddListener(x =>
                    {
                        SoundFxPlayerEx.PlayFx(SoundFxPlayerEx.MixerChannel.Novel, novelMsgClip);

                        // In auto or skip mode with no choice pending, a tap cancels the scheduled
                        // advance and runs OnAuto before calling Next. With a choice pending it
                        // only calls Next.
                        if ((isSkip?.Invoke() ?? false) || (isAuto?.Invoke() ?? false))
                        {
                            if (choiceData == null)
                            {
                                if (coroutineDelay != null)
                                {
                                    StopCoroutine(coroutineDelay);
                                }

                                param.OnAuto?.Invoke();
                                UpdateAutoButton();

                                Next();
                                return;
                            }
                        }
                        
                        Next();
                    });
                }
            }
        }

        SetActiveDiamond(false);

        selectChoiceCallback = param.OnSelectChoice;
        isAuto = param.IsAuto;
        isSkip = param.IsSkip;
        // Pages a long message before advancing. With 9 lines, the first call sets currentLine to
        // 3 and the scroll position to 1 - 3/6 = 0.5. The second call sets currentLine to 6 and
        // the position to 0. Later calls advance once the position is at or below
        // verticalScrollbarSpacing or currentLine reaches 9. A message of three lines or fewer
        // advances on the first call.
        nextCallback = () =>
        {
            var totalLine = textMessage.text.Split("\n").Length;
            if (
                (totalLine <= linesToShow) ||
                (totalLine > linesToShow && scroll.verticalNormalizedPosition <= scroll.verticalScrollbarSpacing) ||
                (currentLine >= totalLine)
                )
            {
                // Reset so the next message starts paging from its top.
                currentLine = 0;
                param.OnNext?.Invoke();
                return;
            }
            
            currentLine += linesToShow;
            var pos = Mathf.Clamp01((float) currentLine / (totalLine - linesToShow));
            scroll.verticalNormalizedPosition = 1f - pos;
            // In skip mode the next page is taken at once by recursion, until an advance condition
            // holds. In auto mode the next page follows after 1.5 s.
            if (isSkip?.Invoke() ?? false)
            {
                nextCallback?.Invoke();
                return;
            }

            if (isAuto?.Invoke() ?? false)
            {
                StartCoroutine(Delay(1.5f, nextCallback));
                return;
            }
        };

        if (buttonExit)
        {
            buttonExit.gameObject.SetActive(false);
        }
        
        // The clips load through callbacks. Until a callback fires, its field stays null and that
        // null is what PlayFx receives.
        assetsLoader.LoadSound(answerSound, x =>
        {
            answerClip = x;
        });
        
        assetsLoader.LoadSound(novelMsgSound, x =>
        {
            novelMsgClip = x;
        });

        // RemoveFromQueue false keeps the action registered across presses. disableBack is checked
        // at each press.
        backQueueIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction()
        {
            Action = () =>
            {
                if (!disableBack)
                {
                    param.OnBack?.Invoke();
                }
            },
            RemoveFromQueue = false
        });
        
        // Only the plugins argument is read here. Each plugin is set up, and its button is moved
        // under buttonParent.
        if (plugins != null)
        {
            foreach (var plugin in plugins)
            {
                plugin.Setup();
                plugin.ButtonTransform.SetParent(buttonParent);
            }
        }
        
        // Shows the back button unless DisableBack was set.
        SetButtonBack(true);
        if (fileNotFoundLog)
        {
            fileNotFoundLog.Hide();
        }
    }

    /// <summary>
    /// The callback runs first so that isAuto reflects the caller's updated state. If auto is now
    /// on and no text is typing, advancing starts at once; otherwise any pending auto delay is
    /// stopped.
    /// </summary>
    public void AutoPlay(System.Action callback = null)
    {
        callback?.Invoke();

        if (isAuto != null && isAuto.Invoke() && coroutineMessagePlayer == null)
        {
            Next();
        }
        else if (coroutineDelay != null)
        {
            StopCoroutine(coroutineDelay);
        }

        UpdateAutoButton();
    }
    
    public void ShowMessage(string name, Color namebgColor, string message, bool close, bool skip = false)
    {
        // The message is arranged against the text box's width, font settings and canvas scale.
        // This arranged text is what gets typed, what is shown on skip, and what is counted for
        // paging.
        var finalMessage = TextHelper.GetArrangeText(message, textMessage.rectTransform.rect.width, textMessage.font, textMessage.fontSize, textMessage.fontStyle, textMessage.GetComponentInParent<Canvas>().scaleFactor, textMessage.resizeTextForBestFit);

        enableNext = false;

        // When the box is open and close is requested, it closes first and reruns this method with
        // the same arguments from the close callback. The early return leaves the current message
        // untouched until then.
        if (transition && transition.IsOpen() && close)
        {
            Close(() =>
            {
                ShowMessage(name, namebgColor, message, close, skip);
            });

            return;
        }
        
        if (nameplate)
        {
            nameplate.color = namebgColor;
        }
        
        // An empty or null name hides both the name text and the nameplate mask. The previous name
        // text stays assigned but hidden.
        bool isExistName = !string.IsNullOrEmpty(name);
        if (isExistName && textName)
        {
            textName.text = name;
        }
        
        if (textName)
        {
            textName.gameObject.SetActive(isExistName);
        }
        
        if (nameplateMask)
        {
            nameplateMask.gameObject.SetActive(isExistName);
        }

        if (gameObjectNext)
        {
            gameObjectNext.SetActive(false);
        }

        if (textMessage)
        {
            textMessage.text = "";
        }

        if (transition)
        {
            // The transition's position is set to zero before opening and again in the open
            // callback.
            var rect = transition.gameObject.GetComponent<RectTransform>();
            var anchoredPos = Vector2.zero;

            rect.anchoredPosition = anchoredPos;

            // Stops any typing left from the previous message, so that coroutine stops writing to
            // the Text.
            ClearMessagePlayer();

            transition.Open(() =>
            {
                if (rect)
                {
                    rect.anchoredPosition = anchoredPos;
                }

                // Taps are accepted only from this point, once the open animation has finished.
                enableNext = true;
                playingMessage = finalMessage;

                coroutineMessagePlayer = StartCoroutine(PlayText(
                    finalMessage,
                    textMessage,
                    () =>
                    {
                        if (gameObjectNext)
                        {
                            gameObjectNext.SetActive(false);
                        }
                    },
                    () =>
                    {
                        if (gameObjectNext)
                        {
                            gameObjectNext.SetActive(true);
                        }

                        // Cleared before the auto check, so the Next that runs after the delay
                        // advances instead of finishing text.
                        coroutineMessagePlayer = null;
                        
                        if (isAuto != null && isAuto.Invoke())
                        {
                            // The delay is 0 s in skip mode and 1.5 s in plain auto before Next
                            // runs.
                            var delay = (isSkip?.Invoke() ?? false) ? 0f : 1.5f;
                            coroutineDelay = StartCoroutine(Delay(delay, Next));
                        }
                        else
                        {
                            StartCoroutine(CommandForTest.OnNovelMessage());
                        }
                    }));
            }, isSkip?.Invoke() ?? false);
        }

        // With skip set, the full text is shown without waiting for the typing effect.
        if (skip)
        {
            StartCoroutine(SkipPlayMessage());
        }
    }

    private IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback?.Invoke();
    }
    
    public void ShowChoice(ChoiceData[] choice, string playerName)
    {
        // Stored before the buttons are built. The selection callback reads this field, not the
        // argument.
        choiceData = choice;

        StoryUtility.CreateChoice(new StoryUtility.CreateChoiceParam()
        {
            Path = ChoiceTemplatePath,
            Choice = choice,
            ChoiceContainer = choiceContainer,
            ChoiceRect = choiceContainer,
            FontMessage = fontMessage,
            HighlightChoiceColor = default,
            SelectChoiceColor = default,
            Diamond = diamond,
            SetActiveDiamond = (active) =>
            {
                SetActiveDiamond(active);
            },
            GameState = gameState,
            PlayerName = playerName,
            OnSelectChoice = (index) =>
            {
                SoundFxPlayerEx.PlayFx(SoundFxPlayerEx.MixerChannel.Novel, answerClip);

                // currectChoice is set and Send is called only from InstantSend's completion
                // callback.
                StoryUtility.InstantSend(choiceData, index, () =>
                    {
                        currectChoice = index;
                        Send();
                    });
            }
        });
        
        var verticalLayoutGroup = choiceContainer.GetComponent<VerticalLayoutGroup>();
        // Layout stops at the first missing piece. The choice buttons already exist by this point.
        if (!verticalLayoutGroup || !choiceContainer)
        {
            return;
        }

        var choiceRect = choiceContainer.GetComponent<RectTransform>();
        if (!choiceRect)
        {
            return;
        }

        if (!choicePanel)
        {
            return;
        }

        var choicePanelRect = choicePanel.GetComponent<RectTransform>();
        // The choice panel drops by the height of the choice list, and the main panel rises by
        // that height plus the spacing. With startChoiceY 0, height 300 and spacing 20, the panel
        // sits at y -300 and the main panel at y 320.
        choicePanelRect.anchoredPosition = new Vector2(0, startChoiceY - choiceRect.sizeDelta.y);

        if (!mainPanel)
        {
            return;
        }

        var mainPanelRect = mainPanel.GetComponent<RectTransform>();
        mainPanelRect.anchoredPosition = new Vector2(choicePanelRect.anchoredPosition.x, choiceRect.sizeDelta.y + verticalLayoutGroup.spacing);
        
        if (transition)
        {
            transition.OpenChoice(() =>
            {
                StartCoroutine(CommandForTest.OnNovelChoice());
            });
        }

        // The auto button becomes non-interactable here because choiceData is now set.
        UpdateAutoButton();
    }

    public void UpdateDiamond(int value)
    {
        if (diamond != null)
        {
            diamond.Setup(value);
        }
    }
    
    /// <summary>
    /// With no sprite and no current image, it calls back at once. An old image fades out and is
    /// destroyed; when no new sprite is given, the end of that fade runs the callback. A new sprite
    /// fades in from alpha 0 and the end of its fade runs the callback, so the two fades can
    /// overlap.
    /// </summary>
    public void ShowImage(Sprite sprite, System.Action completeCallback)
    {
        if (!sprite && !currentImage)
        {
            Debug.LogWarning("image alreay empty");

            completeCallback?.Invoke();
            return;
        }

        if (currentImage)
        {
            // Clearing currentImage before the fade lets a new image take the field while the old
            // one fades out.
            var temp = currentImage;
            currentImage = null;
            StartCoroutine(FadeImage(FadeType.Out, FadeImageTime, temp, () =>
            {
                Destroy(temp);

                // remove image complete
                if (!sprite)
                {
                    completeCallback?.Invoke();
                }
            }));
        }

        if (!sprite || !imageContainer)
        {
            // Without a sprite the fade-out above runs the callback when it ends.
            if (sprite)
            {
                completeCallback?.Invoke();
            }
            return;
        }

        var obj = new GameObject("image");
        currentImage = obj.AddComponent<Image>();
        currentImage.sprite = sprite;
        currentImage.raycastTarget = false;
        currentImage.SetNativeSize();
        currentImage.color = new Color(currentImage.color.r, currentImage.color.g, currentImage.color.b, 0);
        obj.transform.SetParent(imageContainer, false);

        var rt = obj.GetComponent<RectTransform>();
        // A bottom-centre pivot places the image's bottom edge at its anchored position.
        rt.pivot = new Vector2(0.5f, 0);

        StartCoroutine(FadeImage(FadeType.In, FadeImageTime, currentImage, () =>
        {
            completeCallback?.Invoke();
        }));
    }
    
    public void RemoveImage(System.Action completeCallback)
    {
        ShowImage(null, completeCallback);
    }
    
    public void PlayEffect(List<GameObject> effect)
    {
        if (!effectContainer)
        {
            return;
        }
        
        foreach (var x in effect)
        {
            var effectPrefab = Instantiate(x, effectContainer, false);
            // Each prefab needs a Renderer on its root object; otherwise GetComponent returns null
            // and this assignment throws.
            effectPrefab.GetComponent<Renderer>().sortingLayerName = "NovelEffect";
        }
    }

    /// <summary>
    /// Hides the auto and skip buttons and shows exit unless it is disabled. It then hands the
    /// caller a continuation that starts the CommandForTest.OnNovelEnd coroutine.
    /// </summary>
    public void EndRoom(System.Action<System.Action> callback)
    {
        if (buttonAuto)
        {
            buttonAuto.gameObject.SetActive(false);
        }
        
        if (buttonSkip)
        {
            buttonSkip.gameObject.SetActive(false);
        }

        if (buttonExit)
        {
            buttonExit.gameObject.SetActive(!disableExit);
        }
        
        callback?.Invoke(() =>
        {
            StartCoroutine(CommandForTest.OnNovelEnd());
        });
    }

    /// <summary>
    /// Finishes a message at once: it stops typing, writes the whole text and shows the next
    /// indicator. The typing coroutine's end callback does not run on this path, so no auto delay
    /// is scheduled here.
    /// </summary>
    private IEnumerator SkipPlayMessage()
    {
        if (playingMessage == null)
        {
            yield return null;
        }

        ClearMessagePlayer();

        if (textMessage)
        {
            textMessage.text = playingMessage;
        }
        
        if (gameObjectNext)
        {
            gameObjectNext.SetActive(true);
        }
        
        // update scroll position after ui update
        yield return new WaitForEndOfFrame();
        UpdateScrollMessage();
    }
    
    private void ClearMessagePlayer()
    {
        if (coroutineMessagePlayer != null)
        {
            StopCoroutine(coroutineMessagePlayer);
            // The handle is nulled after stopping so that Next treats the message as finished.
            coroutineMessagePlayer = null;
        }
    }
    
    public void HideDialogBox()
    {
        if (transition != null)
        {
            if (transition.IsOpen())
            {
                Close(null);
            }
        }
    }
    
    /// <summary>
    /// With no transition, the action is not invoked.
    /// </summary>
    private void Close(System.Action action)
    {
        if (transition)
        {
            transition.Close(action);
        }
    }
    
    private void Send()
    {
        if (choiceData == null || currectChoice < 0)
        {
            return;
        }
        
        // The index is copied below before ClearChoiceData resets it to -1, so the close callback
        // reports the right choice. The diamond display is hidden at once, before the close
        // finishes.
        var cost = choiceData[currectChoice].Cost;

        var choice = currectChoice;
        ClearChoiceData();

        Close(() =>
        {
            selectChoiceCallback?.Invoke(choice);
            ClearChoice();
            UpdateAutoButton();
        });

        SetActiveDiamond(false);
    }
    
    private void ClearChoiceData()
    {
        currectChoice = -1;
        choiceData = null;
    }
    
    private void ClearChoice()
    {
        if (choiceContainer)
        {
            // Unity defers Destroy to the end of the frame, so destroying children while iterating
            // the container is allowed.
            foreach (Transform transform in choiceContainer)
            {
                Destroy(transform.gameObject);
            }
        }
    }
    
    private void SetButtonBack(bool set)
    {
        if (buttonBack)
        {
            // The back button stays hidden whenever DisableBack was set, whatever the value of
            // set.
            buttonBack.gameObject.SetActive(!disableBack && set);
        }
    }
    
    private void SetShowMainPanel(bool set)
    {
        if (mainPanel)
        {
            mainPanel.SetActive(set);
        }
    }

    /// <summary>
    /// A tap during typing completes the text. Otherwise it pages or advances, but only after the
    /// open animation has finished.
    /// </summary>
    private void Next()
    {
        if (coroutineMessagePlayer != null)
        {
            StartCoroutine(SkipPlayMessage());
            return;
        }

        if (enableNext)
        {
            nextCallback?.Invoke();
        }
    }

    private void UpdateAutoButton()
    {
        if (buttonAuto)
        {
            // The auto button is interactable only when no choice is pending. autoSelecter shows
            // page 1 when auto is on and page 0 otherwise.
            buttonAuto.interactable = choiceData == null;

            if (autoSelecter != null)
            {
                autoSelecter.SetSelectPage(isAuto != null && isAuto.Invoke() ? 1 : 0);
            }
        }
    }
    
    public void AddFileNotFoundLog(string keyName)
    {
        if (!fileNotFoundLog)
        {
            return;
        }
        
        fileNotFoundLog.Show();
        fileNotFoundLog.AddLogMessage(keyName);
    }

    /// <summary>
    /// Reveals msg by writing the successive prefixes from SplitLetters, scrolling to the bottom as
    /// the text grows. It then waits one frame and one second before calling onEnd.
    /// </summary>
    IEnumerator PlayText(string msg, Text text, System.Action onStart, System.Action onEnd)
    {
        onStart?.Invoke();        

        text.text = "";
        scroll.verticalNormalizedPosition = 1;

        float cps = -1f;
        // If cps matches the fastest-speed constant, the whole text is written at once and onEnd
        // runs without the one-second wait.
        if (Mathf.Approximately(cps, GameType.FASTEST_NOVEL_TEXT_SPEEDS))
        {
            text.text = msg;
            onEnd?.Invoke();
            yield break;
        }

        var msgSplit = SplitLetters(msg);
        float counter = 0;
        float target = msgSplit.Count * cps;


        while (counter < target)
        {
            var delt = cps;
            counter += delt;
            if (counter > target)
            {
                counter = target;
            }

            yield return new WaitForSeconds(cps);

            // Maps progress onto the prefix list. With 10 prefixes and counter at half the target,
            // index is 5 - 1 = 4, the fifth prefix. When counter reaches the target, index is 9,
            // the full text.
            var index = (int) (counter / target * msgSplit.Count) - 1;
            if (index < 0)
            {
                index = 0;
            }

            text.text = msgSplit[index];
            
            UpdateScrollMessage();
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1F);
        onEnd?.Invoke();
    }

    private enum FadeType
    {
        In,
        Out
    }

    private IEnumerator FadeImage(FadeType fade, float time, Image image, System.Action action = null)
    {
        // The counter starts from the image's current alpha, so a fade resumes instead of
        // restarting. Fading in from alpha 0.4 over 0.5 s starts the counter at 0.2 and takes
        // about 0.3 s more. If the image is destroyed mid-fade, the loop stops and the action
        // still runs.
        float counter = 0;
        switch (fade)
        {
            case FadeType.In:
                counter = image.color.a * time;
                break;

            case FadeType.Out:
                counter = (1 - image.color.a) * time;
                break;
        }

        while (counter < time)
        {
            if (!image)
            {
                break;
            }

            counter += Time.deltaTime;
            if (counter > time)
            {
                counter = time;
            }

            var alpha = counter / time;
            switch (fade)
            {
                case FadeType.In:
                    image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
                    break;
                case FadeType.Out:
                    image.color = new Color(image.color.r, image.color.g, image.color.b, (1 - alpha));
                    break;
            }

            yield return new WaitForEndOfFrame();
        }

        action?.Invoke();
    }

    private void UpdateScrollMessage()
    {
        // Jumps to the bottom only when the text is taller than the viewport, so short messages
        // stay at the top.
        if (messageRect.rect.height > scrollRect.rect.height)
        {
            scroll.verticalNormalizedPosition = 0;
        }
    }

    private void SetActiveDiamond(bool active)
    {
        // The diamond counter is shown exactly when the settings and skip buttons are hidden, and
        // the reverse.
        if (diamond)
        {
            diamond.gameObject.SetActive(active);
        }
        
        if (buttonSetting)
        {
            buttonSetting.gameObject.SetActive(!active);
        }

        if (buttonSkip)
        {
            buttonSkip.gameObject.SetActive(!active);
        }
    }
    
    public void SetActiveBlocking(bool active)
    {
        if (blocking)
        {
            blocking.gameObject.SetActive(active);
        }
    }
    
    private void Awake()
    {
        // Records the panel's starting position before ShowChoice moves it.
        if (!choicePanel)
        {
            return;
        }
        
        var choicePanelRect =  choicePanel.GetComponent<RectTransform>();
        if (choicePanelRect)
        {
            startChoiceY = choicePanelRect.anchoredPosition.y;
        }
        
    }

    private void OnDestroy()
    {
        AndroidBackButton.RemoveAction(backQueueIndex);
    }
    
    private const string answerSound = "answer";
    private const string novelMsgSound = "novel-msg";
    /// <summary>
    /// Number of lines visible per page. nextCallback scrolls by this many lines.
    /// </summary>
    private const int linesToShow = 3;
    /// <summary>
    /// First line of the current page, reset to 0 whenever the message advances.
    /// </summary>
    private int currentLine;
    
    /// <summary>
    /// インプットされた文字列から、HTML的なマークアップを解決して、
    /// 「テキストメッシュプロ」などで表現可能な「文字単位」で分割された配列に変換するメソッド。
    /// </summary>
    /// <param name="input">入力文字列</param>
    internal static List<string> SplitLetters(string input)
    {
        // おそらく無いと思うが、エスケープシーケンスは使わないという縛りを使って変換を試みる

        // 返り値の配列
        var result = new List<string>();

        // 入力から、それっぽいブラケット（<で始まり、>で終わる）を[<]か[>]で切り分ける
        var pieces = input.Split( new char[]{ '<', '>' }, System.StringSplitOptions.RemoveEmptyEntries );

        // 閉じてないマークアップのスタックを作っておく
        var openTags = new List<string>();
        // Each index holds the closing tag for the open tag at the same index in openTags, so the
        // two lists are added to and removed from together.
        var closeTags = new List<string>();
        
        // Holds all text emitted so far with its tags already closed, so each result starts with
        // the complete earlier text.
        var msg = new StringBuilder();
        
        // 「何かのマークアップの文字列片」それぞれについて処理する
        for ( var i = 0; i < pieces.Length; i++ )
        {
            // 処理対象の、マークアップの文字列片
            var piece = pieces[i];

            // A piece that splits into exactly two parts on '=' is treated as a tag with a
            // parameter. For example, "color=red" opens "<color=red>" with the closer "</color>".
            var parts = piece.Split( new char[] { '=' }, System.StringSplitOptions.RemoveEmptyEntries );
            if ( parts.Length == 2 ) // パラメータ付きのマークアップ
            {
                // 閉じタグ側を計算して、両方のスタックに積む
                var elemName = parts[ 0 ]; // 要素名。これが、閉じかっこ側に入る
                openTags.Add( "<" + piece + ">" );
                closeTags.Add( "</" + elemName + ">" );
            }
            else if ( piece.Equals( "i" ) || piece.Equals( "b" ) ) // italic、boldは特別扱い
            {
                // 開いているマークアップスタックを積む
                openTags.Add( "<" + piece + ">" );
                closeTags.Add( "</" + piece + ">" );
            }
            else if ( piece.Equals( "/i" ) || piece.Equals( "/b" ) || piece.Equals( "/color" ) || piece.Equals( "/size" ) ) // 閉じタグ
            {
                // スタック上から、対応する開きかっこを探して、出てくる閉じかっこ要素を捨てる
                for ( int j = closeTags.Count;  --j >= 0;  )
                {
                    string elemName = piece;
                    
                    // Prefixing "<" to "/size" gives "</size>", the same form stored as a closer,
                    // so the most recent matching tag is popped. A closer with no match is
                    // dropped.
                    if ( closeTags [ j ].Equals( "<" + elemName + ">" ) )
                    {
                        openTags.RemoveAt( j );
                        closeTags.RemoveAt( j );
                        break;
                    }
                }
            }
            else // テキストの部分
            {
                // いま開いているマークアップをまとめた文字列（例：<i><b>）
                var openText = new StringBuilder();

                // スタック上をまわして構築
                for ( var j = 0; j < openTags.Count; j++ )
                {
                    // 開き
                    openText.Append( openTags [ j ] );
                }

                // 閉じるマークアップをまとめた文字列（例：</b></i>）
                var closeText = new StringBuilder();

                // スタック上を逆にまわして構築
                for ( int j = 0;  j < openTags.Count;  j++ )
                {
                    // うしろから
                    closeText.Append( closeTags [ openTags.Count - j - 1 ] );
                }

                // 文字列から、1文字ずつStringBuilderオブジェクトに入れて処理する
                var text = new StringBuilder();
                
                // Tracing the input "a<b>cd</b>" gives the pieces a, b, cd and /b, and the results
                // "a", "a<b>c</b>" and "a<b>cd</b>". Each entry adds one visible character and
                // keeps every tag balanced.
                for ( int j = 0;  j < piece.Length;  j++ )
                {
                    text.Append( piece[ j ] );

                    // 結果に入れる
                    result.Add( msg.ToString() + openText.ToString() + text.ToString() + closeText.ToString() );
                }
                
                // いままで入った文字
                msg.Append( openText.ToString() + piece + closeText.ToString() );
            }
        }

        // The list has one entry per visible character, so PlayText's step count equals the number
        // of characters typed.
        return result;
    }
}
