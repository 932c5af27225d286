/*
 * Runs a chat room screen. Setup copies the header controls from chatHeader, wraps the caller's
 * Param callbacks in fields that ignore missing entries, wires button and scroll listeners, and
 * registers a back action. The Add methods instantiate message prefabs from Resources into the
 * scroll content and can animate them with a sound. Each one ends with UpdateWhenNewMessage, which
 * scrolls to the bottom and refreshes the header buttons. ShowChoice builds choice buttons, and
 * picking one leads to Send, which reports the index through onSendCallback. choiceData, non-null
 * while choices are open, and isEnd are the shared state that UpdateRoomButton reads to decide
 * which buttons show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class UIChat : MonoBehaviour
{
    [Header("Chat Content")]
    [Space(5f)]
    [SerializeField]
    private ChatContent chatContent;

    [Space(15f)] [SerializeField] private Font fontMessage;

    [SerializeField]
    private TMP_FontAsset tmpSystemMessageFont;

    [SerializeField]
    private BoxChoiceTransition choiceTransition;

    [SerializeField]
    private Transform choiceContainer;

    [SerializeField]
    private Transform choiceRect;

    [SerializeField]
    private Transform effectContainer;

    [SerializeField]
    private UIChatHeader chatHeader;

    /// <summary>
    /// These header controls stay null until Setup copies them from chatHeader, so any method that
    /// checks them before Setup, Awake included, skips them.
    /// </summary>
    private WordCut textRoomName;
    private ButtonManager buttonExit;
    private ButtonManager buttonPlay;
    private ButtonManager buttonPause;
    private ButtonManager buttonEnd;
    private ButtonManager buttonSkip;
    
    private ButtonManager buttonSetting;
    private ButtonManager buttonTop;
    private ButtonManager buttonNext;
    private UICurrencyCount diamond;

    /// <summary>
    /// Index of the picked choice; -1 means nothing is picked, and Send then returns without
    /// sending.
    /// </summary>
    private int currectChoice = -1;

    /// <summary>
    /// Resources paths of the message prefabs; NewMessage takes the plain ones for ChatMode.regular
    /// and the VN_ ones for any other mode.
    /// </summary>
    private const string MessageLeftPath = "NewUI/Template/Chat/MessageLeft";
    private const string MessageRightPath = "NewUI/Template/Chat/MessageRight";
    private const string MessageTypingPath = "NewUI/Template/Chat/MessageTyping";
    
    private const string VN_MessageLeftPath = "NewUI/Template/Chat/VN_MessageLeft";
    private const string VN_MessageRightPath = "NewUI/Template/Chat/VN_MessageRight";
    private const string MessageSystemPath = "NewUI/Template/Chat/MessageSystem";
    private const string ImagePath = "NewUI/Template/Chat/Image";
    private const string ChoicePath = "NewUI/Template/Chat/Choice";

    private bool isEnd;
    /// <summary>
    /// Set by ShowChoice and cleared by Send or by the next ShowChoice; while it is non-null,
    /// UpdateRoomButton hides play, pause, skip, end and setting.
    /// </summary>
    private RoomCommand.ChoiceData[] choiceData;
    private System.Action<uint> onSendCallback;
    private System.Action<Sprite> onZoomCallback;
    private System.Action<bool> onSetPauseCallback;
    private System.Func<bool> isPauseFunc;
    private System.Func<int> getSpeedStep;
    private Database database;
    private GameState gameState;
    private DialogBuilder dialogBuilder;
    private RemoteIAP iap;

    /// <summary>
    /// Typing indicators keyed by character name, at most one per name, so RemoveTyping can destroy
    /// the right object.
    /// </summary>
    private Dictionary<string, GameObject> typingCharacters = new Dictionary<string, GameObject>();

    /// <summary>
    /// Handle returned by AndroidBackButton.AddAction in Setup; it is -1 until then and is passed
    /// back to RemoveAction in OnDestroy.
    /// </summary>
    private int backQueueIndex = -1;
    
    private const string chatMsgSound = "chat-msg";
    private const string answerSound = "answer";
    /// <summary>
    /// Set from the loader callbacks in Setup; each clip is null until its callback runs.
    /// </summary>
    private AudioClip chatMsgClip;
    private AudioClip answerClip;

    public struct Param
    {
        public string RoomName { get; set; }
        public System.Action<uint> OnSendCallback { get; set; }
        public System.Action OnBackCallback { get; set; }
        public System.Action OnEndCallback { get; set; }
        public System.Action OnPauseCallback { get; set; }
        public System.Action OnTap { get; set; }
        public System.Action OnSkip { get; set; }
        public System.Action OnSetting { get; set; }
        public System.Func<bool> IsPause { get; set; }
        public System.Func<int> GetSpeed { get; set; }
        public System.Action<bool> OnSetPauseCallback { get; set; }
        public System.Action<Sprite> OnZoomCallback { get; set; }
    }

    /// <summary>
    /// Param is a struct passed by value, so the lambdas below capture this call's copy, and later
    /// changes to the caller's own Param have no effect. Each wrapper turns a missing callback into
    /// a no-op; the IsPause and GetSpeed wrappers fall back to false and 0.
    /// </summary>
    public void Setup(Param param, Database database, GameState gameState, DialogBuilder dialogBuilder, AssetsLoader assetsLoader, RemoteIAP iap)
    {
        textRoomName = chatHeader.GetTextRoomName();
        buttonPlay = chatHeader.GetButtonPlay();
        buttonPause = chatHeader.GetButtonPause();
        buttonEnd = chatHeader.GetButtonEnd();
        buttonSkip = chatHeader.GetButtonSkip();
        buttonTop = chatHeader.GetButtonTop();
        buttonNext = chatContent.nextButton;
        diamond = chatHeader.GetDiamond();
        buttonExit = chatHeader.GetButtonBack();
        buttonSetting = chatHeader.GetButtonSetting();

        this.database = database;
        this.gameState = gameState;
        this.dialogBuilder = dialogBuilder;
        this.iap = iap;
        
        onSendCallback = new System.Action<uint>((x) =>
        {
            param.OnSendCallback?.Invoke(x);
        });
        onZoomCallback = new System.Action<Sprite>((x) =>
        {
            param.OnZoomCallback?.Invoke(x);
        });
        onSetPauseCallback = new System.Action<bool>((x) =>
        {
            param.OnSetPauseCallback?.Invoke(x);
        });
        isPauseFunc = new System.Func<bool>(() =>
        {
            return param.IsPause?.Invoke()?? false;
        });
        getSpeedStep = new System.Func<int>(() =>
        {
            return param.GetSpeed?.Invoke()?? 0;
        });

        if (buttonExit)
        {
            // Going back first forces a pause and refreshes the buttons, then runs the caller's
            // back handler.
            buttonExit.AddListener(new System.Action(() =>
            {
                onSetPauseCallback?.Invoke(true);
                UpdateRoomButton();
                param.OnBackCallback?.Invoke();
            }), false);
        }

        //buttonEnd
        if (buttonEnd)
        {
            buttonEnd.AddListener(new System.Action(() =>
            {
                param.OnEndCallback?.Invoke();
            }), false);
        }

        //pause - play
        if (buttonPause)
        {
            // Play and pause share one toggle callback, after which UpdateRoomButton swaps which
            // of the two is visible based on the new IsPause result.
            buttonPause.AddListener(new System.Action(() =>
            {
                param.OnPauseCallback?.Invoke();
                UpdateRoomButton();
            }), false);
        }
        if (buttonPlay)
        {
            buttonPlay.AddListener(new System.Action(() =>
            {
                param.OnPauseCallback?.Invoke();
                UpdateRoomButton();
            }), false);
        }

        //top
        if (buttonTop)
        {
            buttonTop.AddListener(new System.Action(() =>
            {
                ScrollToTop();
            }), false);
        }

        //skip
        if (buttonSkip)
        {
            UpdateRoomButton();

            buttonSkip.AddAndReplaceListener(new System.Action(() =>
            {
                // Skipping also forces a pause before control passes to OnSkip.
                onSetPauseCallback?.Invoke(true);
                param.OnSkip?.Invoke();
            }), false);
        }

        //setting
        if (buttonSetting)
        {
            buttonSetting.AddAndReplaceListener(new System.Action(() =>
            {
                param.OnSetting?.Invoke();
            }), false);
        }

        //textRoomName
        if (textRoomName)
        {
            textRoomName.SetMessage(param.RoomName);
        }

        //diamond
        if (diamond)
        {
            // The diamond counter starts hidden; ShowChoice can show it through SetActiveDiamond,
            // and Send hides it again.
            diamond.gameObject.SetActive(false);
        }

        //OnTap
        if (buttonNext)
        {
            // Taps on the content's next button go straight to the caller's OnTap.
            buttonNext.AddAndReplaceListener(param.OnTap, false);
        }

        //Drag ScrollBar (Top Button)
        if (chatContent && chatContent.chatContentScrollRect)
        {
            ScrollRect scrollRect = chatContent.chatContentScrollRect;
            float initPos = chatContent.chatContentScrollRect.verticalNormalizedPosition;
            chatContent.chatContentScrollRect.onValueChanged.
                AddListener(new UnityEngine.Events.UnityAction<Vector2>((v) =>
                {
                    // The top button is toggled here only when the content is taller than the
                    // screen. At the top (normalized y of 1, or beyond it while overscrolling) it
                    // hides, and anywhere lower it shows. Every scroll also refreshes the room
                    // buttons.
                    if (scrollRect.content.rect.height > Screen.height)
                    {
                        if(buttonTop)
                        {
                            if (Mathf.Approximately(v.y, 1) || v.y >= 1f){
                                 buttonTop.gameObject.SetActive(false);
                             } else {
                                 buttonTop.gameObject.SetActive(true);
                             }
                        }
                    }
                    
                    UpdateRoomButton();
                })
                );
        }

        UpdateWhenNewMessage();

        assetsLoader.LoadSound(chatMsgSound, (clip) =>
        {
            chatMsgClip = clip;
        });

        assetsLoader.LoadSound(answerSound, (clip) =>
        {
            answerClip = clip;
        });
        
        // The back action repeats the exit button's steps; its index is kept so that OnDestroy can
        // remove it.
        backQueueIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction()
        {
            Action = new System.Action(() =>
            {
                onSetPauseCallback?.Invoke(true);
                UpdateRoomButton();
                param.OnBackCallback?.Invoke();
            }), 
            
            RemoveFromQueue = false
        });
        
        chatHeader.SetActiveFileNotFoundLog(false);
    }

    /// <summary>
    /// Once the room ends, isEnd hides play, pause, skip and exit, shows end when no choice is
    /// open, and lets UpdateTopButton show the top button.
    /// </summary>
    public void RoomEnd()
    {
        isEnd = true;
        UpdateWhenNewMessage();
    }

    /// <summary>
    /// Picks a left or right bubble prefab from position and chatMode, and passes position Right as
    /// the right-side flag. With play false the message appears without transition or sound, but
    /// the view still scrolls and the buttons refresh.
    /// </summary>
    public void AddMessage(ChatFrameParam frameParam, Position position, string name, Sprite avatar, string message, bool play, UIChatMessage.ColorData colorData, ChatMode chatMode)
    {
        if (!chatContent.chatMessageContainer) return;
        
        var message_left = NewMessage(position, chatContent.chatMessageContainer, chatMode);
        if (message_left)
        {
            message_left.ShowMessage(name, avatar, message, frameParam, position == Position.Right, colorData, false);
            if(play)
            {
                message_left.PlayTransition();
                PlayChatMsgSoundFx();
            }
        }

        UpdateWhenNewMessage();
    }

    public void AddSystemMessage(GameObject frame, string message, bool play)
    {
        if (!chatContent.chatMessageContainer) return;

        // System messages use one prefab whatever the position or chat mode, and render with the
        // TMP font.
        var message_left = Instantiate(Resources.Load<GameObject>(MessageSystemPath), chatContent.chatMessageContainer).GetComponent<UIChatMessage>();
        if (message_left)
        {
            message_left.ShowSystemMessageTMP(message, frame, tmpSystemMessageFont);
            if(play)
            {
                message_left.PlayTransition();
                PlayChatMsgSoundFx();
            }
        }

        UpdateWhenNewMessage();
    }

    public void AddSticker(Position position, string name, Sprite avatar, GameObject sticker, bool play , bool isAnimateSticker , Sprite stickerSprite, ChatMode chatMode)
    {
        if (!chatContent.chatMessageContainer) return;

        var message_left = NewMessage(position, chatContent.chatMessageContainer, chatMode);
        if (message_left)
        {
            // The callback receives the sticker's Image and assigns stickerSprite to it, skipping
            // a null image.
            message_left.ShowSticker(name, avatar, sticker, position == Position.Right, isAnimateSticker, 
                (UnityEngine.UI.Image image) =>
                {
                    if (image)
                    {
                        image.sprite = stickerSprite;
                    }
                });
            if(play)
            {
                message_left.PlayTransition();
                PlayChatMsgSoundFx();
            }
        }

        UpdateWhenNewMessage();
    }

    public void AddImage(Position position, string name, Sprite avatar, Sprite image, bool play, ChatMode chatMode)
    {
        if (!chatContent.chatMessageContainer) return;

        var message_left = NewMessage(position, chatContent.chatMessageContainer, chatMode);
        if (message_left)
        {
            // Tapping the image forwards the same sprite to onZoomCallback.
            message_left.ShowImage(name, avatar, image, position == Position.Right, () =>
                 {
                     onZoomCallback?.Invoke(image);
                 });
            if(play)
            {
                message_left.PlayTransition();
                PlayChatMsgSoundFx();
            }
        }

        UpdateWhenNewMessage();
    }

    /// <summary>
    /// Image entry without a name or avatar, built from the Image prefab rather than a side bubble.
    /// </summary>
    public void AddImage(Sprite image, bool play)
    {
        var message_left = Instantiate(Resources.Load<GameObject>(ImagePath), chatContent.chatMessageContainer).GetComponent<UIChatMessage>();
        if (message_left)
        {
            message_left.ShowImage(image, () =>
            {
                onZoomCallback?.Invoke(image);
            });
            if(play)
            {
                message_left.PlayTransition();
                PlayChatMsgSoundFx();
            }
        }

        UpdateWhenNewMessage();
    }

    /// <summary>
    /// The background changes only when image is non-null and play is true; any other call leaves
    /// it unchanged. UIChatTheme is looked up on this same object.
    /// </summary>
    public void SetBG(Sprite image, bool play, SceneChatState state)
    {
        var uiChatScene = GetComponent<UIChatTheme>();

        if (image)
        {
            if(play)
            {
                uiChatScene.SetBG(image, state);
                PlayChatMsgSoundFx();
            }
        }
    }

    public void AddTyping(string name, string showingName, Sprite avatar, bool play)
    {
        // Typing indicators go into their own container, apart from the message list.
        if (!chatContent.chatTypingMessageContainer) return;

        var message = NewMessageTyping(chatContent.chatTypingMessageContainer);
        if (message)
        {
            // The indicator is registered before it is shown, which destroys any earlier indicator
            // for the same name.
            AddTypingCharacter(name, message.gameObject);
            message.ShowTyping(showingName, avatar);
            if (play)
            {
                message.PlayTransition();
                PlayChatMsgSoundFx();
            }
        }

        UpdateWhenNewMessage();
    }

    /// <summary>
    /// When name has no indicator nothing is destroyed, but the view still scrolls and the buttons
    /// refresh.
    /// </summary>
    public void RemoveTyping(string name)
    {
        RemoveTypingCharacter(name);
        UpdateWhenNewMessage();
    }

    private void RemoveTypingCharacter(string name)
    {
        if(typingCharacters.ContainsKey(name))
        {
            Destroy(typingCharacters[name]);
            typingCharacters.Remove(name);
        }
    }

    private void AddTypingCharacter(string name, GameObject messageObject)
    {
        // Dictionary.Add throws on a duplicate key, so any old entry is destroyed and removed
        // first.
        RemoveTypingCharacter(name);
        typingCharacters.Add(name, messageObject);
    }

    public void ShowChoice(string name, Sprite avatar, RoomCommand.ChoiceData[] choice, AssetsConfig.ChatThemeData themeData, string playerName)
    {
        // Resets the selection state, destroys the previous choice buttons and closes the panel,
        // so a new list never mixes with an old one.
        ClearChoiceData();
        ClearChoice();
        CloseChoice();

        choiceData = choice;

        StoryUtility.CreateChoice(new StoryUtility.CreateChoiceParam()
        {
            Path = ChoicePath,
            Choice = choice,
            ChoiceContainer = choiceContainer,
            ChoiceRect = choiceRect,
            FontMessage = fontMessage,
            HighlightChoiceColor = ColorUtility.TryParseHtmlString(themeData.ChoiceColor.HighlightChoice, out var hColor)? hColor : new Color(177f/255, 245f/255, 1, 1),
            SelectChoiceColor = ColorUtility.TryParseHtmlString(themeData.ChoiceColor.SelectChoice, out var sColor)? sColor : new Color(129f/255, 245f/255, 1, 1),
            SetActiveDiamond = new System.Action<bool>((active)=>
            {
                if (diamond != null)
                {
                    diamond.gameObject.SetActive(active);
                }
            }),
            Diamond = diamond,
            GameState = gameState,
            PlayerName = playerName,
            OnSelectChoice = new System.Action<int>((index)=>
            {
                // A selection plays the answer sound. StoryUtility.InstantSend then receives the
                // choice data, the index and a callback that records the index and calls Send.
                SoundFxPlayerEx.PlayFx(SoundFxPlayerEx.MixerChannel.Chat, answerClip);
                StoryUtility.InstantSend(choiceData, index, delegate ()
                {
                    currectChoice = index;
                    Send();
                });
            })
        });

        //updateChoice
        RectTransform rt = choiceRect.GetComponent<RectTransform>();
        // The panel is sized from choiceRect's current size and opened only when that
        // RectTransform exists; without it the buttons are created but the panel stays closed.
        if (rt)
        {
            SetChoiceSize(rt.sizeDelta);
            OpenChoice();
            UpdateRoomButton();
        }
    }

    public void UpdateDiamond(int value)
    {
        if (diamond != null)
        {
            diamond.Setup(value);
        }
    }

    /// <summary>
    /// Each prefab is instantiated under effectContainer keeping its local transform and moved to
    /// the foreground sorting layer; an empty list does nothing.
    /// </summary>
    public void PlayEffect(List<GameObject> effect)
    {
        if (!effectContainer) return;
        foreach (var fx in effect)
        {
            var effectIns = Instantiate(fx, effectContainer, false);
            effectIns.GetComponent<Renderer>().sortingLayerName = "foreground";
        }
    }

    /// <summary>
    /// Example: Position.Right with ChatMode.regular loads MessageRight, and with any other mode it
    /// loads VN_MessageRight. A Position value other than Left or Right throws ArgumentException.
    /// </summary>
    private UIChatMessage NewMessage(Position position, Transform parent, ChatMode chatMode)
    {
        switch(position)
        {
            case Position.Left:
                if (chatMode == ChatMode.regular)
                {
                    return Instantiate(Resources.Load<GameObject>(MessageLeftPath), parent).GetComponent<UIChatMessage>();
                }
                return Instantiate(Resources.Load<GameObject>(VN_MessageLeftPath), parent).GetComponent<UIChatMessage>();
            
            case Position.Right:
                if (chatMode == ChatMode.regular)
                {
                    return Instantiate(Resources.Load<GameObject>(MessageRightPath), parent).GetComponent<UIChatMessage>();
                }
                return Instantiate(Resources.Load<GameObject>(VN_MessageRightPath), parent).GetComponent<UIChatMessage>();
        }
        
        throw new ArgumentException("Error New Message at position : " + position);
    }

    private UIChatMessageTyping NewMessageTyping(Transform parent)
    {
        return Instantiate(Resources.Load<GameObject>(MessageTypingPath), parent).GetComponent<UIChatMessageTyping>();
    }

    private void UpdateWhenNewMessage()
    {
        ScrollToLast();
        UpdateRoomButton();
        UpdateTopButton();
    }

    /// <summary>
    /// Forcing a canvas update first lets the layout include the message just added, so a
    /// normalized position of 0 reaches the real bottom.
    /// </summary>
    private void ScrollToLast()
    {
        Canvas.ForceUpdateCanvases();
        if (chatContent.chatContentScrollRect)
        {
            chatContent.chatContentScrollRect.verticalNormalizedPosition = 0f;
        }
    }

    /// <summary>
    /// Jumping to the top also pauses playback.
    /// </summary>
    private void ScrollToTop()
    {
        if (chatContent.chatContentScrollRect)
        {
            chatContent.chatContentScrollRect.verticalNormalizedPosition = 1f;
        }
        
        onSetPauseCallback?.Invoke(true);
        UpdateRoomButton();
    }

    /// <summary>
    /// The index is copied before ClearChoiceData resets it to -1. choiceData is cleared before the
    /// callback, so a button refresh during the callback already sees no open choice. A repeat call
    /// with nothing selected returns at the guard, and the cast to uint gets a non-negative index.
    /// </summary>
    private void Send()
    {
        if (choiceData == null || currectChoice < 0) return;

        var index = currectChoice;
        ClearChoiceData();
        onSendCallback?.Invoke((uint)index);
        ClearChoice();
        CloseChoice();

        if (diamond != null)
        {
            diamond.gameObject.SetActive(false);
        }
        
        UpdateRoomButton();
    }

    private void CloseChoice()
    {
        if (choiceTransition && choiceTransition.IsOpen())
        {
            choiceTransition.DoClose();
        }
    }
    private void SetChoiceSize(Vector2 size)
    {
        if (choiceTransition)
        {
            choiceTransition.SetSize(size);
        }
    }
    private void OpenChoice()
    {
        // Opens only when every needed reference is present and the panel is not already open;
        // once it is open, the CommandForTest.OnChatChoice coroutine starts on this component.
        if (choiceTransition && chatContent.choiceEmptyObjContainer && chatContent.chatContentScrollRect && !choiceTransition.IsOpen())
        {
            choiceTransition.DoOpen(chatContent.choiceEmptyObjContainer, chatContent.chatContentScrollRect, () =>
            {
               this.StartCoroutine(CommandForTest.OnChatChoice());
            });
        }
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
            // Destroy takes effect at the end of the frame, so destroying children inside this
            // loop does not disturb the iteration.
            foreach (Transform child in choiceContainer)
            {
                Destroy(child.gameObject);
            }
        }
    }

    private void UpdateTopButton()
    {
        if (!buttonTop || !chatContent.chatContentScrollRect) return;

        // Shows the top button only after the room has ended and only while the view is below the
        // top.
        buttonTop.gameObject.SetActive(isEnd && chatContent.chatContentScrollRect.verticalNormalizedPosition < 1f);
    }

    /// <summary>
    /// Worked cases: with choices open, play, pause, skip, end and setting are hidden, and exit
    /// follows isEnd alone. Paused, not ended and no choice: play and skip show and pause hides.
    /// Ended: isPause is forced false, so play, pause, skip and exit hide and end shows. Setting
    /// also needs the diamond to be missing or hidden.
    /// </summary>
    public void UpdateRoomButton()
    {
        bool showChoice = choiceData != null;
        bool isPause = (isPauseFunc?.Invoke()?? false) && !isEnd;
        
        if (buttonPlay)
        {
            buttonPlay.gameObject.SetActive(!showChoice && isPause);
        }
        
        if (buttonSkip)
        {
            buttonSkip.gameObject.SetActive(!showChoice && !isEnd);
        }
        
        if (buttonPause)
        {
            buttonPause.gameObject.SetActive(!showChoice && !isPause && !isEnd);
        }
        
        if (buttonExit)
        {
            buttonExit.gameObject.SetActive(!isEnd);
        }
        
        if (buttonEnd)
        {
            buttonEnd.gameObject.SetActive(!showChoice && isEnd);
        }
        
        if (buttonSetting)
        {
            buttonSetting.gameObject.SetActive(!showChoice && (!diamond || !diamond.gameObject.activeSelf));
        }
    }
    
    private void PlayChatMsgSoundFx()
    {
        SoundFxPlayerEx.PlayFx(SoundFxPlayerEx.MixerChannel.Chat, chatMsgClip);
    }

    public void AddFileNotFoundKey(string key)
    {
        if (chatHeader)
        {
            chatHeader.AddFileNotFoundKey(key);
        }
    }

    public enum Position
    {
        Left,
        Right
    }

    public struct ChatFrameParam
    {
        public bool IsObject;
        public GameObject FrameObj;
        public Sprite FrameSprite;
        public ChatBubbleDecors Decors;

        public ChatFrameParam(bool isObject, GameObject frameObj, Sprite frameSprite, ChatBubbleDecors decors)
        {
            IsObject = isObject;
            FrameObj = frameObj;
            FrameSprite = frameSprite;
            Decors = decors;
        }
    }

    /// <summary>
    /// Corner sprites for a bubble. Side.Right reads the theme's MeBubble decoration and any other
    /// side reads OtherBubble; each corner comes from the preloader by its corner label and the
    /// theme's value.
    /// </summary>
    public class ChatBubbleDecors
    {
        public Sprite TopLeft { get; }
        public Sprite TopRight { get; }
        public Sprite BottomLeft { get; }
        public Sprite BottomRight { get; }

        public ChatBubbleDecors(RoomResourcePreloader resourcePreloader, AssetsConfig.ChatThemeData themeData, Side side)
        {
            AssetsConfig.ChatThemeData.BubbleDecoration decor = side == Side.Right ? themeData.Bubbles.MeBubble.Decoration : themeData.Bubbles.OtherBubble.Decoration;

            TopLeft = resourcePreloader.Get<Sprite>("TopLeft", decor.TopLeft);
            TopRight = resourcePreloader.Get<Sprite>("TopRight", decor.TopRight);
            BottomLeft = resourcePreloader.Get<Sprite>("BottomLeft", decor.BottomLeft);
            BottomRight = resourcePreloader.Get<Sprite>("BottomRight", decor.BottomRight);
        }
    }

    /// <summary>
    /// Awake runs before Setup, so the header fields are still null and UpdateRoomButton changes
    /// nothing here; the other calls clear any choice state and any choice children already in the
    /// scene.
    /// </summary>
    private void Awake()
    {
        ClearChoiceData();
        ClearChoice();
        CloseChoice();
        UpdateRoomButton();
    }

    /// <summary>
    /// Losing focus forces a pause and refreshes the buttons; regaining focus does nothing.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            onSetPauseCallback?.Invoke(true);
            UpdateRoomButton();
            
        }
    }

    private void OnDestroy()
    {
        // Removes the back action registered in Setup, using its stored index.
        AndroidBackButton.RemoveAction(backQueueIndex);
    }
}
