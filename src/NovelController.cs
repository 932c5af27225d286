/*
 * Plays a visual-novel script by connecting a NovelPlayer to a set of UI layers, audio helpers and
 * game state. SetupCore must run first: it stores the dependencies and builds the player with
 * callbacks that turn script commands into updates to the background, foreground, CG, image,
 * character, message, choice, music, sound and shake. SetupComponent then supplies the UI objects
 * and wires their buttons back to the player and to this class's events. Start needs both setups
 * done. Auto mode is a static flag shared by every controller; skip mode forces auto at game speed
 * 100 until a choice or the story end restores the earlier auto state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NovelController
{
    /// <summary>
    /// Shake length in seconds for the main camera when "me" shakes; ShakeTime is the length for a
    /// single character slot.
    /// </summary>
    private const float ShakeTimeMe = 0.208f;

    private const float ShakeTime = 0.208f;

    /// <summary>
    /// Raised to leave the story: by the close button, by back once the story has ended, by next
    /// after the end when AutoExit is set, or by the end-room sequence when AutoExit is set.
    /// </summary>
    public event Action OnExit;

    public event Action OnBack;

    /// <summary>
    /// Raised from EndCallback after any skip state is reset and before the UI's end-room sequence
    /// starts.
    /// </summary>
    public event Action OnEnd;
    /// <summary>
    /// SetupCore assigns the confirm-skip handler here; the UI skip button invokes it.
    /// </summary>
    public event Action OnSkip;

    /// <summary>
    /// Receives the UI's choice index plus one, so the first choice arrives as 1.
    /// </summary>
    public event Action<int> OnSelectChoice;

    public event OpenLogDelegate OnOpenLog;

    /// <summary>
    /// Holds one "name : coloured message" line per logged message, only while EnableLog is on; it
    /// is handed by reference to OnOpenLog.
    /// </summary>
    private readonly List<string> novelLog = new List<string>();
    /// <summary>
    /// Refilled from scratch on each SetImageOnExit command.
    /// </summary>
    private readonly List<Sprite> imageOnExitList = new List<Sprite>();

    public IReadOnlyList<Sprite> ImageOnExitList => imageOnExitList;
    
    /// <summary>
    /// Character name shown in each of slots 0 to 2; null until first set and "" after removal.
    /// FindCharacterSlot searches it to find the slot of whoever is speaking.
    /// </summary>
    private readonly string[] characterSlot = new string[3];

    /// <summary>
    /// Static, so the auto state is shared by all controllers and survives between stories until
    /// Cleanup resets it.
    /// </summary>
    private static class NovelAuto
    {
        public static bool IsAuto { get; set; } = false;
    }

    public struct Config
    {
        public bool EnableLog { get; set; }
        public bool EnableAuto { get; set; }
        public bool EnableBack { get; set; }
        public bool EnableExit { get; set; }
        
        /// <summary>
        /// Automatic exit upon story end
        /// </summary>
        public bool AutoExit { get; set; }
        /// <summary>
        /// SetupCore subscribes these two to the preloader's loading events.
        /// </summary>
        public Action OnLoading { get; set; }
        public Action OnLoaded { get; set; }
    }
    
    public struct CoreParam
    {
        public Database Database;
        public GameState GameState;
        public AssetsLoader AssetsLoader;
        public AssetsConfig AssetsConfig;
        public DialogBuilder DialogBuilder;
        public RemoteIAP IAP;
        public string PlayerName;
        public string AvartaId;
        public Config Config;
        public Action SaveCheckpoint;
    }
    /// <summary>
    /// Receives the live message log and a callback that closes the log view.
    /// </summary>
    public delegate void OpenLogDelegate(List<string> log, Action closeCallback);

    private NovelPlayer player;
    
    private Database database;
    private AssetsConfig assetsConfig;
    private AssetsLoader assetsLoader;
    private GameState gameState;
    private DialogBuilder dialogBuilder;
    private RemoteIAP iap;
    private UINovel uiNovel;
    private UINovelBG uiNovelBG;
    private UINovelBG uiNovelFG;
    private UINovelCG uiNovelCG;
    private UINovelCharacter uiNovelCharacter;
    private UIFeedbackRelation feedbackRelation;
    private string playerName;
    private string avatarId;
    private Config config;
    private bool isSkip;
    private bool tempAuto;
    /// <summary>
    /// Hosts the player coroutine and every shake coroutine; it is only set in SetupComponent, so
    /// Start and any shake need that call first.
    /// </summary>
    private MonoBehaviour runner;
    
    /// <summary>
    /// Speaker of the previous message; ShowMessage is told whether the speaker changed. It starts
    /// as "", so the first message counts as a change unless its name is "".
    /// </summary>
    private string lastMessageCharacter = "";

    /// <summary>
    /// Reads from the player built in SetupCore, so it throws a NullReferenceException before that
    /// call.
    /// </summary>
    public bool IsEnd => player.IsEnd;

    public void SetupCore(CoreParam param, RoomResourcePreloader preloader)
    {
        playerName = param.PlayerName;
        avatarId = param.AvartaId;
        config = param.Config;
        database = param.Database;
        gameState = param.GameState;
        dialogBuilder = param.DialogBuilder;
        // Adds to the preloader's events on each call, so calling SetupCore twice with the same
        // preloader subscribes the handlers twice.
        preloader.OnLoading += config.OnLoading;
        preloader.OnLoaded += config.OnLoaded;
        assetsLoader = param.AssetsLoader;
        assetsConfig = param.AssetsConfig;
        iap = param.IAP;
        // Hooks the player calls back into: logging, preloading, in-message functions, stopping
        // auto and reading the skip state.
        var playerFunction = new NovelPlayer.Function
        {
            LogMessage = AddLogMessage,
            PreloadResourceFunc = preloader.Preload,
            ExcuteFunctionInMessageFunc = ExcuteFunctionInMessage,
            StopAuto = () => NovelAuto.IsAuto = false,
            IsSkip = () => isSkip
        };
        player = new NovelPlayer(playerFunction, new NovelPlayer.Callback()
        {
            RemoveBGCallback = () =>
            {
                if (uiNovelBG)
                    uiNovelBG.RemoveBackground();
            },
            SetBGCallback = (key, name) =>
            {
                // The sprite is looked up and handed to the background; a missing or fallback
                // sprite is then recorded in the UI's not-found log.
                SetSpriteWithFileNotFoundHandler(preloader, key, name, sprite =>
                {
                    if (uiNovelBG)
                        uiNovelBG.SetBackground(sprite);
                });
            },
            RemoveFGCallback = () =>
            {
                if (uiNovelFG)
                    uiNovelFG.RemoveBackground();
            },
            SetFGCallback = (key, name) =>
            {
                SetSpriteWithFileNotFoundHandler(preloader, key, name, sprite =>
                {
                    if (uiNovelFG)
                        uiNovelFG.SetBackground(sprite);
                });
            },
            RemoveFGMiniCallback = () =>
            {
                if (uiNovelFG)
                    uiNovelFG.RemoveBackground();
            },
            SetFGMiniCallback = (key, name) =>
            {
                SetSpriteWithFileNotFoundHandler(preloader, key, name, sprite =>
                {
                    if (uiNovelFG)
                        uiNovelFG.SetBackground(sprite);
                });
            },
            RemoveCGCallback = (fade) =>
            {
                if (uiNovelCG)
                    uiNovelCG.RemoveCG(fade);
            },
            SetCGCallback =
                (key, name, fade, sound) =>
                {
                    SetSpriteWithFileNotFoundHandler(preloader, key, name, sprite =>
                    {
                        if (uiNovelCG)
                            uiNovelCG.SetCG(sprite, fade, true);
                    });
                    // The optional sound plays with the CG, independent of whether the sprite was
                    // found.
                    if (!string.IsNullOrEmpty(sound))
                        SoundFxPlayerEx.PlayFx(SoundFxPlayerEx.MixerChannel.Novel,
                            preloader.Get<AudioClip>("Sound", sound));
                },

            RemoveImageCallback = callback =>
            {
                if (uiNovel)
                    uiNovel.RemoveImage(callback);
            },
            SetImageCallback = (key, name, callback) => {
                SetSpriteWithFileNotFoundHandler(preloader, key, name, sprite =>
                {
                    if (uiNovel)
                        uiNovel.ShowImage(sprite, callback);
                });
            },
            RemoveCharacterCallback = slot =>
            {
                // The slot name is cleared before the removal starts, so FindCharacterSlot stops
                // matching this character right away.
                characterSlot[slot] = "";
                if (uiNovelCharacter)
                    uiNovelCharacter.RemoveCharacter(slot, () =>
                    {
                        // The background blur is removed only once the last of the three slots is
                        // empty.
                        if (!uiNovelCharacter.IsHaveCharacter(0) && !uiNovelCharacter.IsHaveCharacter(1) &&
                            !uiNovelCharacter.IsHaveCharacter(2))
                        {
                            uiNovelBG.RemoveBlurBackground();
                        }
                    });
            },
            SetCharacterCallback = (slot, characterKey, actionKey, name, act, transition) =>
            {
                var character = name;
                // A "me" character is stored under avatarId, which matches ShowMessageCallback: it
                // searches by avatarId when a "me" line is spoken and avatarId is set.
                if (characterKey.Equals("me")) character = avatarId;
                characterSlot[slot] = character;
                Sprite actionSprite = null;
                var data = QueryCharacterData(name, avatarId);
                var haveAnimation = data.HaveAnimation;
                // Animated models get no action sprite; a static model gets the sprite
                // "<Model>-<act>" only if act is one of its listed actions, e.g. model "A" with
                // act "smile" loads "A-smile".
                if (!haveAnimation)
                {
                    if (data.Action.Contains(act)) actionSprite = preloader.Get<Sprite>(actionKey, data.Model + "-" + act);
                }
                if (uiNovelCharacter) uiNovelCharacter.SetCharacter(
                        slot,
                        character,
                        preloader.Get<GameObject>(characterKey, data.Model),
                        actionSprite,
                        act,
                        haveAnimation,
                        () => { },
                        transition);
                // A sprite named "default" is the preloader's fallback, so the character name is
                // recorded as a missing file.
                if (actionSprite != null && actionSprite.name.Equals("default"))
                {
                    uiNovel.AddFileNotFoundLog(name);
                }
            },
            ShowMessageCallback = (name, message, overrideName) =>
            {
                var characterData = QueryCharacterData(name, avatarId);
                var characterName = "";
                // overrideName wins when given; otherwise "me" shows the player name and anyone
                // else shows the configured character name.
                if (name.Equals("me"))
                {
                    characterName = !string.IsNullOrEmpty(overrideName) ? overrideName : playerName;
                }
                else
                {
                    characterName = !string.IsNullOrEmpty(overrideName) ? overrideName : characterData.Name;
                }
                // "{me}" in the text is replaced with the override or player name before
                // colouring; the fourth argument is true when the speaker differs from the
                // previous one.
                if (uiNovel)
                    uiNovel.ShowMessage(characterName,
                        characterData.NameBGColor,
                        Utility.AddColorToText(message.Replace("{me}",
                                !string.IsNullOrEmpty(
                                    overrideName)
                                    ? overrideName
                                    : playerName),
                            characterData.MessageColor),
                        !lastMessageCharacter.Equals(
                            name),
                        isSkip);

                // Focuses the speaker's slot on both the background and the character layer;
                // nothing is focused if the speaker is not on stage.
                if (FindCharacterSlot(name.Equals("me") && !string.IsNullOrEmpty(avatarId) ? avatarId : name,
                        out var characterSlot))
                {
                    if (uiNovelBG)
                        uiNovelBG.FocusSlot(characterSlot);
                    if (uiNovelCharacter)
                        uiNovelCharacter.FocusSlot(characterSlot);
                }

                lastMessageCharacter = name;
            },
            HideMessageCallback = () => { uiNovel.HideDialogBox(); },
            ShowChoiceCallback = (name, choice) =>
            {
                // A choice ends skipping: auto returns to the state saved before the skip, input
                // is unblocked and game speed returns to 1 so the player chooses at normal pace.
                if (isSkip)
                {
                    NovelAuto.IsAuto = tempAuto;
                    SetActiveBlocking(false);
                    isSkip = false;
                    Utility.SetGameSpeed(1);
                }
                if (uiNovel)
                    uiNovel.ShowChoice(choice, playerName);
                VibrateManager.Vibrate();
            },
            RemoveMusicCallback = () => { BGMPlayerHelper.StopBGM(); },
            SetMusicCallback = (key, name) =>
            {
                BGMPlayerHelper.PlayBGM(preloader.Get<AudioClip>(key, name));
            },
            PlaySoundFxCallback = (key, name) =>
            {
                // "empty" in any letter case stops sound effects instead of playing a clip.
                if (name.ToLower().Equals("empty"))
                {
                    SoundFxPlayerEx.StopFx();
                    return;
                }
                SoundFxPlayerEx.PlayFx(SoundFxPlayerEx.MixerChannel.Novel, preloader.Get<AudioClip>(key, name));
            },
            ShakeMeCallback = () => { Shake(Camera.main.gameObject, ShakeTimeMe); },
            ShakeCallback = slot =>
            {
                // Slots without a character are not shaken; DoActionSlot hands the slot's object
                // to Shake.
                if (uiNovelCharacter && uiNovelCharacter.IsHaveCharacter(slot))
                {
                    uiNovelCharacter.DoActionSlot(slot, x => { Shake(x, ShakeTime); });
                }
            },
            SetImageOnExit = (key, imageList) =>
            {
                // The list is replaced, not appended to, so only the latest command's images
                // remain.
                imageOnExitList.Clear();
                foreach (var image in imageList)
                {
                    imageOnExitList.Add(preloader.Get<Sprite>(key, image));
                }
            },
            EndCallback = () =>
            {
                // Same skip reset as for choices, so the end sequence runs at normal speed with
                // input unblocked.
                if (isSkip)
                {
                    NovelAuto.IsAuto = tempAuto;
                    SetActiveBlocking(false);
                    isSkip = false;
                    Utility.SetGameSpeed(1);
                }
                
                OnEnd?.Invoke();
                
                // EndRoom hands back a continuation: with AutoExit the story exits, otherwise the
                // UI's own continuation runs.
                if (uiNovel)
                    uiNovel.EndRoom(callback =>
                    {
                        if (config.AutoExit)
                        {
                            OnExit?.Invoke();
                        }
                        else
                        {
                            callback?.Invoke();
                        }
                    });
            },
            ShowSaveCheckpoint = param.SaveCheckpoint,
            BufferEmpty = () => { },
        }, gameState);

        // Plain assignment, so any handler added to OnSkip before SetupCore is replaced.
        OnSkip = () =>
        {
            // A second skip request while already skipping is ignored.
            if (isSkip) return;

            // Auto is paused while the confirm dialog is open; this local copy restores it on
            // cancel, while the tempAuto field is what skip-end restores.
            var tempAuto = NovelAuto.IsAuto;
            NovelAuto.IsAuto = false;
            dialogBuilder.NewConfirmDialog(
                "ข้ามเนื้อเรื่อง",
                "คุณต้องการข้ามเนื้อเรื่องหรือไม่?",
                () =>
                {
                    // On confirm, auto turns on and game speed goes to 100; isSkip and input
                    // blocking are only set when uiNovel exists. GameFirebase.Skip("novel") is
                    // called in either case.
                    NovelAuto.IsAuto = true;
                    Utility.SetGameSpeed(100);
                    if (uiNovel)
                    {
                        isSkip = true;
                        SetActiveBlocking(true);
                        uiNovel.AutoPlay(null);
                    }
                    GameFirebase.Skip("novel");
                },
                () =>
                {
                    NovelAuto.IsAuto = tempAuto;
                },
                "ตกลง",
                "ยกเลิก"
            );
        };
    }

    /// <summary>
    /// Call after SetupCore: the closures use player, config and dialogBuilder, and the Disable
    /// flags and character setup read config and assetsConfig at this moment.
    /// </summary>
    public void SetupComponent(UINovel novel,
        UINovelBG bg,
        UINovelBG fg,
        UINovelCG cg,
        UINovelCharacter character,
        UIFeedbackRelation feedbackRelation,
        MonoBehaviour mono,
        List<StoryPlayerPlugin> plugins = null)
    {
        uiNovel = novel;
        uiNovelBG = bg;
        uiNovelFG = fg;
        uiNovelCG = cg;
        uiNovelCharacter = character;
        this.feedbackRelation = feedbackRelation;
        runner = mono;
        if (character) character.Setup(new UINovelCharacter.SetupParam()
        {
            AssetsConfig = assetsConfig,
        });
        if (novel)
            novel.Setup(new UINovel.SetupParam()
            {
                OnOpenLog = (x, y) =>
                {
                    // The UI's own callback runs first, then OnOpenLog receives the log and the
                    // close callback.
                    x?.Invoke();
                    OnOpenLog?.Invoke(novelLog, y);
                },
                OnBack = () =>
                {
                    // Back after the story has ended exits instead of raising OnBack.
                    if (player.IsEnd)
                    {
                        OnExit?.Invoke();
                    }
                    else
                    {
                        OnBack?.Invoke();
                    }
                },
                OnClose = () => { OnExit?.Invoke(); },
                OnNext = () =>
                {
                    // Next after the end only exits when AutoExit is set; otherwise it always
                    // advances the player.
                    if (config.AutoExit && player.IsEnd) OnExit?.Invoke();
                    else player.Next();
                },
                OnAuto = () => { NovelAuto.IsAuto = !NovelAuto.IsAuto; },
                OnSkip = () =>
                {
                    // Saves the auto state before the skip handler changes it, so ending the skip
                    // can restore it.
                    tempAuto = NovelAuto.IsAuto;
                    OnSkip?.Invoke();
                },
                OnSetting = () =>
                {
                    // Each setter writes straight to gameState and returns false.
                    dialogBuilder.NewSettingDialog(GameScene.VisualNovel, gameState, new UISetting.Param()
                    {
                        MusicVolume = gameState.GetMusicVolume(),
                        MusicMute = Convert.ToBoolean(gameState.GetMusicMute()),
                        SetMusicVolume = value =>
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
                        SetSoundVolume = value =>
                        {
                            gameState.SetSoundVolume(value);
                            return false;
                        },
                        SetSoundMute = value =>
                        {
                            gameState.SetSoundMute(value);
                            return false;
                        },
                        Vibrate = Convert.ToBoolean(gameState.GetVibrate()),
                        NovelTextSpeedIndex = gameState.GetNovelTextSpeedIndex(),
                        SetVibrate = value =>
                        {
                            gameState.SetVibrate(value);
                            return false;
                        },
                        DoEnableVibrate = value =>
                        {
                            VibrateManager.DoEnabledVibrate(value);
                            if (VibrateManager.is_vibrate_on)
                            {
                                VibrateManager.Vibrate();
                            }
                            return false;
                        },
                        SetNovelTextSpeed = index =>
                        {
                            // The index selects from GameType.NOVEL_SPEEDS; an index outside that
                            // array throws.
                            gameState.SetNovelSpeed(GameType.NOVEL_SPEEDS[index]);
                            return false;
                        }
                    });
                },
                OnSelectChoice = x => { OnSelectChoice?.Invoke(x + 1); },
                IsAuto = () => NovelAuto.IsAuto,
                IsSkip = () => isSkip,
                DisableBack = !config.EnableBack,
                DisableExit = !config.EnableExit,
                DisableAuto = !config.EnableAuto,
                DisableLog = !config.EnableLog
            }, database, gameState, dialogBuilder, assetsLoader, iap, plugins);
    }

    /// <summary>
    /// Does nothing until SetupComponent has supplied uiNovel.
    /// </summary>
    public void SetActiveBlocking(bool active)
    {
        if (uiNovel)
        {
            uiNovel.SetActiveBlocking(active);
        }
    }

    /// <summary>
    /// Only resets the shared auto flag, which also turns auto off for any other controller.
    /// </summary>
    public void Cleanup()
    {
        NovelAuto.IsAuto = false;

    }

    /// <summary>
    /// Needs player from SetupCore and runner from SetupComponent.
    /// </summary>
    public void Start()
    {
        player.Start(runner);
    }

    /// <summary>
    /// The callback runs even with a null sprite. The name is logged as missing when the sprite is
    /// null, or when the fallback "default" sprite came back for a name other than "default".
    /// </summary>
    private void SetSpriteWithFileNotFoundHandler(RoomResourcePreloader preloader, string key,
        string name, Action<Sprite> callback)
    {
        var sprite = preloader.Get<Sprite>(key, name);
        callback?.Invoke(sprite);
        if (sprite == null || (sprite.name.Equals("default") && !name.Equals("default")))
        {
            uiNovel.AddFileNotFoundLog(name);
        }
    }

    /// <summary>
    /// These overloads only forward commands to the player, which must already exist.
    /// </summary>
    public void AddHistoryCommand(string data)
    {
        player.AddHistoryCommand(data);
    }

    public void AddDialogCommand(string data)
    {
        player.AddDialogCommand(data);
    }

    public void AddDialogCommand(List<RoomCommand.ICommand> commands)
    {
        player.AddDialogCommand(commands);
    }

    public void AddDialogCommand(string[] data)
    {
        player.AddDialogCommand(data);
    }

    /// <summary>
    /// The uint is cast to int; in an unchecked context, values above int.MaxValue become negative.
    /// </summary>
    public void UpdateDiamond(UInt32 value)
    {
        gameState.GetWallet().SetDiamond((int)value);
        UpdateDiamondUI();
    }

    public void UpdateStoryDiamond(UInt64 storyId, int storyDiamond)
    {
        gameState.GetWallet().SetDiamondStory(storyId, storyDiamond);
        UpdateDiamondUI();
    }

    /// <summary>
    /// Pushes the wallet's total diamond count to the UI when uiNovel is present.
    /// </summary>
    public void UpdateDiamondUI()
    {
        var diamond = gameState.GetWallet().GetTotalDiamond();

        if (uiNovel != null)
        {
            uiNovel.UpdateDiamond(diamond);
        }
    }

    /// <summary>
    /// For "me" without an override, the name comes from QueryCharacterData, which supplies
    /// playerName; e.g. player "Ann" logs "Ann : &lt;coloured text&gt;".
    /// </summary>
    private void AddLogMessage(string name, string message, string overrideName)
    {
        if (!config.EnableLog) return;

        var characterData = QueryCharacterData(name, avatarId);
        novelLog.Add(string.Format("{0} : {1}",
            !string.IsNullOrEmpty(overrideName) ? overrideName : characterData.Name,
            Utility.AddColorToText(message, characterData.MessageColor)));
    }

    /// <summary>
    /// Linear scan that returns the first matching slot, or -1 with false.
    /// </summary>
    private bool FindCharacterSlot(string character, out int slot)
    {
        for (var i = 0; i < characterSlot.Length; i++)
        {
            if (characterSlot[i] != null && characterSlot[i].Equals(character))
            {
                slot = i;
                return true;
            }
        }

        slot = -1;
        return false;
    }

    /// <summary>
    /// "me" is looked up as avatarId when one is set, else as "me" itself; the result is copied
    /// with playerName as its name and all other fields unchanged.
    /// </summary>
    private AssetsConfig.CharacterData QueryCharacterData(string key, string avatarId)
    {
        var avatar = key;
        if (avatar.Equals("me"))
        {
            avatar = string.IsNullOrEmpty(avatarId) ? avatar : avatarId;
        }

        var result = assetsConfig.GetCharacterData(avatar);

        if (key.Equals("me"))
        {
            return new AssetsConfig.CharacterData(result.Key, playerName, result.Model, result.Action,
                result.MessageColor, result.NameBGColor, result.HaveAnimation);
        }

        return result;
    }

    /// <summary>
    /// Passed to the player as ExcuteFunctionInMessageFunc; it adds playerName to the call.
    /// </summary>
    private string ExcuteFunctionInMessage(string message)
    {
        return Utility.ExcuteFunctionInMessage(message, playerName);
    }

    private void Shake(GameObject obj, float time)
    {
        runner.StartCoroutine(RunShake(obj, time));
    }

    /// <summary>
    /// Moves the object each frame to a random offset within 0.5 units of its start position until
    /// t seconds have passed, then puts it back; at 60 fps, t = 0.208 gives about 13 frames. It
    /// vibrates once at the start.
    /// </summary>
    private IEnumerator RunShake(GameObject obj, float t)
    {
        var v = obj.transform.localPosition;
        var timeCounter = 0f;
        VibrateManager.Vibrate();
        while (true)
        {
            obj.transform.localPosition = v + UnityEngine.Random.insideUnitSphere * 0.5f;
            timeCounter += Time.deltaTime;
            if (timeCounter >= t)
            {
                obj.transform.localPosition = v;
                break;
            }

            // Time.deltaTime is added once per frame, so the shake length follows real frame time.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Builds one UI entry per item; each icon loads only when the UI asks for it, with a null
    /// image name passed as "".
    /// </summary>
    public void ShowFeedbackRelation(FeedbackRelationData[] datas)
    {
        var uiData = new UIFeedbackRelation.ShowFeedbackRelationData[datas.Length];
        for (var i = 0; i < datas.Length; i++)
        {
            var data = datas[i];
            var uiDatum = new UIFeedbackRelation.ShowFeedbackRelationData()
            {
                message = data.message,
                image = callback =>
                {
                    assetsLoader.LoadRelationIcon(data.image ?? "", callback);
                }
            };
            uiData[i] = uiDatum;
        }

        // The entries are built even when no feedback UI was supplied; they are only shown if it
        // exists.
        if (feedbackRelation != null)
            feedbackRelation.Show(uiData);
    }
}
