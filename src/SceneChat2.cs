/*
 * Runs a chat-style story room. It builds the chat screen, CG layer and feedback overlay from the
 * room's theme, then plays story commands into the chat one at a time. Commands come first from
 * the state's CommandHistory, which replays without delays, and then from its CommandBuffer, which
 * Goto refills through LocalStoryHelper. PlayCommand turns each command into a delay and a
 * deferred action, which PlayAuto, taps and skips then invoke. The fields pause, end and
 * foundCheckpoint link the playback coroutine, the chat UI callbacks and the exit path. Packets
 * from state.Receiver update currencies, the story id, feedback icons, checkpoint dialogs and the
 * end-of-room read-next dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Database;
using Dml.ImageUtility.Runtime;
using Object = UnityEngine.Object;

/// <summary>
/// Implements ISceneStateReceiver, so the scene's state arrives through OnRecvState. Nothing plays
/// before that call, because every setup step and the playback coroutine read the state it stores.
/// </summary>
public class SceneChat2 : MonoBehaviour, ISceneStateReceiver<SceneChatState>
{
    /// <summary>
    /// Per-room state shared by every method: command queues, loaders, theme data, player info and
    /// the network receiver. It is assigned once in OnRecvState, and most methods dereference it
    /// directly, so they rely on that call having happened first.
    /// </summary>
    SceneChatState state;
    private const string UIChatPath = "NewUI/ChatScreen";
    private const string UIChatZoomImagePath = "NewUI/ChatZoomImage";
    private const string UIBlackBGPath = "NewUI/BlackBG";
    private const string UICGPath = "NewUI/NovelScreenCG";
    private const string UIFeedbackRelationPath = "ISP/Prefabs/FeedbackRelationScreen";

    /// <summary>
    /// Passed to Utility.PlayImageOnExit together with the exit image list when ExitRoom plays the
    /// room's exit images.
    /// </summary>
    const float DelayImageOnExit = 10;

    /// <summary>
    /// Entry point for opening a chat room. It loads the scene named "Chat2" and carries a new
    /// SceneChatState, built from the given parameters, into it.
    /// </summary>
    public static void LoadScene(SceneChatState.Param param)
    {
        SceneLoader.LoadScene<SceneChatState>("Chat2", new SceneChatState(param));
    }

    /// <summary>
    /// Chat screen component. Most chat commands return early when it is absent, and the end-room
    /// and checkpoint commands only notify it when it exists.
    /// </summary>
    private UIChat chat;
    /// <summary>
    /// CG layer used by ShowCG. CG commands do nothing while it is null.
    /// </summary>
    private UINovelCG uiCG;
    private UIFeedbackRelation feedbackRelation;
    /// <summary>
    /// Set by the end-room dialog's creation callback and null until that dialog exists. Ad-token
    /// updates refresh it only when it is set.
    /// </summary>
    private UIEndRoom uiEndRoom;
    /// <summary>
    /// Bubble style used for messages, stickers and images. It starts at the enum's zero value
    /// until a chat mode command changes it.
    /// </summary>
    private ChatMode chatMode;

    /// <summary>
    /// Avatar replacements keyed by the avatar key used in commands, such as "me" or a character
    /// key. GetAvatarSprite checks this map before the preloader, so an override applies to every
    /// later message, sticker, image and typing row for that key until an "empty" override command
    /// removes it.
    /// </summary>
    private Dictionary<string, Sprite> overrideAvatar = new Dictionary<string, Sprite>();

    /// <summary>
    /// Playback gate: PlayAuto waits while it is true. Taps, the pause button and the back, skip
    /// and setting dialogs set it. Sending a choice resets it to the current value of end.
    /// </summary>
    bool pause;
    int speedStep;
    /// <summary>
    /// Becomes true on an end-room or checkpoint command. PlayAuto's loop stops at its next check,
    /// and the back button then exits without asking.
    /// </summary>
    bool end;
    /// <summary>
    /// True after a checkpoint command, and still true after a failed save. While it is set,
    /// ExitRoom asks the server whether a checkpoint can be saved instead of leaving.
    /// </summary>
    bool foundCheckpoint;
    private SceneFadeUp sceneFadeUp;

    /// <summary>
    /// Background set by the latest chat BG command. The theme's LoadBackground callback reloads it
    /// by name, so it takes precedence over the theme's own background.
    /// </summary>
    Sprite lastSpriteByCommand;
    /// <summary>
    /// Records whether the CG layer was last cleared, so ShowCG can skip repeated hide calls. It
    /// starts false, so the first hide always reaches UINovelCG.
    /// </summary>
    bool isCGEmpty;

    /// <summary>
    /// Checkpoint-full dialog handed back by NewCheckpointFullDialog. CloseCheckpointDialog closes
    /// it after a save, unlock or replace request has been sent.
    /// </summary>
    UICheckpointCategoryFull checkpointUI;
    bool exitRoomSent;
    System.UInt64 nextRoomCost;
    /// <summary>
    /// Last status received with the play-next packet. It is reused when the insufficient-ticket
    /// flow reopens that dialog after a purchase.
    /// </summary>
    uint storyStatus;

    /// <summary>
    /// Scene entry once the state is delivered. The state is stored and marked loaded, the UI is
    /// built (SetupScene also arranges playback start through state.Start), and the bubble
    /// templates are loaded. Packet handlers are attached before the story-id request goes out, so
    /// OnRecvStoryId is already listening when the reply arrives.
    /// </summary>
    public void OnRecvState(SceneChatState state)
    {
        this.state = state;
        this.state.SceneLoaded();
        SetupScene();
        SetupChatFrames();
        SetupPacketReceiver();
        NetworkHelper.SendRequestStoryId();
    }

    /// <summary>
    /// Creates the fade overlay before any state arrives. SetupScene starts the fade only if this
    /// produced an object.
    /// </summary>
    protected void Awake()
    {
        sceneFadeUp = Utility.NewSceneFadeUp();
    }

    /// <summary>
    /// Handed to state.Start at the end of SetupScene, so the playback coroutine begins only when
    /// the state invokes it.
    /// </summary>
    void StartPlay()
    {
        StartCoroutine(PlayAuto());
    }

    GameObject systemFrame;
    const string UISystemFramePath = "NewUI/Template/Chat/system";
    GameObject chatFrame;
    const string UIChatFramePath = "NewUI/Template/Chat/default";
    GameObject chatFrameMe;
    const string UIChatFrameMePath = "NewUI/Template/Chat/default-me";
    const string VNChatFramePath = "NewUI/Template/Chat/VN_ChatFrame";

    /// <summary>
    /// Loads the system, default and own-message bubble templates from Resources into their fields.
    /// </summary>
    void SetupChatFrames()
    {
        systemFrame = Resources.Load<GameObject>(UISystemFramePath);
        chatFrame = Resources.Load<GameObject>(UIChatFramePath);
        chatFrameMe = Resources.Load<GameObject>(UIChatFrameMePath);
    }

    /// <summary>
    /// Main playback coroutine. Each pass first runs the action prepared by the previous command,
    /// then waits until the elapsed time reaches that command's delay before taking the next one.
    /// Example: a buffered message with Delay 1.5 is dispatched with delayTarget 1.5; the next pass
    /// shows it, and about 1.5 s of frame time later the following command is taken. History
    /// commands get no delay, so they replay one after another without yielding, except at delay
    /// commands.
    /// </summary>
    IEnumerator PlayAuto()
    {
        float delayTarget = 0.0f;
        float delayCounter = 0.0f;
        // Deferred effect of the last dispatched command. It runs at the top of the next pass,
        // after any pause has been waited out, so a paused room shows nothing new.
        System.Action action = null;
        bool commandDelay = false;

        while (!end)
        {
            if (pause)
            {
                // The lambda re-reads the field every frame, so any callback that clears pause
                // resumes playback on the following frame.
                yield return new WaitWhile(() => pause);
            }

            // Runs before the delay check, so a command's delay is counted from the moment its
            // content appears.
            action?.Invoke();
            action = null;

            // CalculateDelay returns delayTarget unchanged, so the next command is taken once
            // delayCounter has reached it. With a target of 0 this is true on the first check.
            if (delayCounter >= CalculateDelay(delayTarget, commandDelay))
            {
                delayTarget = 0.0f;
                delayCounter = 0.0f;
                commandDelay = false;

                // Commands already seen, kept in CommandHistory, are replayed first. Only when
                // that list is empty do new commands come from CommandBuffer. preloadedCommand
                // becomes PlayCommand's play flag, so only buffered commands set delays and are
                // shown with play true.
                var commands = state.CommandHistory;
                bool preloadedCommand = false;
                if (state.CommandHistory.Count == 0)
                {
                    commands = state.CommandBuffer;
                    preloadedCommand = true;
                }
                if (commands.Count > 0)
                {
                    var command = commands[0];
                    PlayCommand(command, preloadedCommand, ref action, ref delayTarget);

                    if (commands.Contains(command))
                        commands.Remove(command);

                    // A delay command is waited with WaitForSeconds instead of the counter.
                    // Clearing delayTarget stops the same delay from being waited a second time
                    // through delayCounter. This check does not depend on the play flag, so delay
                    // commands in the history also wait.
                    if (command is RoomCommand.DelayCommand delayCommand)
                    {
                        delayTarget = 0.0f;
                        yield return new WaitForSeconds(delayCommand.Delay);
                    }
                }
                else
                {
                    // Nothing is queued yet, for example while Goto is still preloading the next
                    // block, so the queues are polled again next frame.
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                // Adds each frame's time toward delayTarget until the check above passes.
                delayCounter += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Tap handler: pauses auto-play and advances the buffer by one visible step. Commands that
    /// produce no action, such as delay commands or any type PlayCommand does not handle, are
    /// consumed without stopping. Example: with buffer [Delay 2, Message A, Message B], the delay
    /// is dropped, A is shown and B stays queued. The history list is not consulted here.
    /// </summary>
    void PlayOneCommand()
    {
        pause = true;
        float delayTarget = 0.0f;
        System.Action action = null;

        while (action == null && state.CommandBuffer.Count > 0)
        {
            var command = state.CommandBuffer[0];
            // A null entry ends the step without being removed.
            if (command == null)
                return;
            PlayCommand(command, true, ref action, ref delayTarget);
            // The action runs at once instead of on a later pass. A goto action therefore clears
            // CommandBuffer before the removal below, and Contains decides whether the dispatched
            // command is still there to remove.
            action?.Invoke();
            // Delays are discarded because manual steps ignore timing.
            delayTarget = 0.0f;
            if (state.CommandBuffer.Contains(command))
                state.CommandBuffer.Remove(command);
        }
    }

    /// <summary>
    /// Skip handler: repeats PlayOneCommand until the buffer is empty, so every queued command is
    /// shown immediately with play set, and pause is left true. A goto reached during the skip
    /// clears the buffer, so the skip stops there unless preloading appends the new block before
    /// the loop checks again.
    /// </summary>
    void PlayAllCurrentCommand()
    {
        while (state.CommandBuffer.Count > 0)
        {
            PlayOneCommand();
        }
    }

    /// <summary>
    /// Translates one command into a delay and a deferred action without touching the UI. Callers
    /// decide when to invoke the action. A timed command writes its Delay into delayTarget only
    /// when play is true. Each branch returns after the first matching type, and an unmatched type
    /// leaves both outputs unchanged. Most chat-visible actions first hide the CG through
    /// ShowCG(null). Conclusion images, exit images, background, mode, audio, avatar, CG,
    /// checkpoint and goto actions leave the CG as it is.
    /// </summary>
    public void PlayCommand(RoomCommand.ICommand command, bool play, ref System.Action action, ref float delayTarget)
    {
        // Delay commands produce no action. PlayAuto and PlayOneCommand recognise them by type.
        if (command is RoomCommand.DelayCommand delay)
        {
            if (play)
                delayTarget = delay.Delay;
            return;
        }

        if (command is RoomCommand.ChatSystemMessageCommand chatSystemMessage)
        {
            if (play)
                delayTarget = chatSystemMessage.Delay;
            action = () =>
            {
                ShowCG(null);
                ExecuteChatSystemMessageCommand(chatSystemMessage, play);
            };
            return;
        }

        if (command is RoomCommand.ChatMessageCommand chatMessage)
        {
            if (play)
                delayTarget = chatMessage.Delay;
            action = () =>
            {
                ShowCG(null);
                ExecuteChatMessageCommand(chatMessage, play);
            };
            return;
        }

        if (command is RoomCommand.ChatStickerCommand chatSticker)
        {
            if (play)
                delayTarget = chatSticker.Delay;
            action = () =>
            {
                ShowCG(null);
                ExecuteChatStickerCommand(chatSticker, play);
            };
            return;
        }

        if (command is RoomCommand.ChatImageCommand chatImage)
        {
            if (play)
                delayTarget = chatImage.Delay;
            action = () =>
            {
                ShowCG(null);
                ExecuteChatImageCommand(chatImage, play);
            };
            return;
        }

        if (command is RoomCommand.ChatChoiceCommand chatChoice)
        {
            if (play)
                delayTarget = chatChoice.Delay;
            action = () =>
            {
                ShowCG(null);
                ExecuteChatChoiceCommand(chatChoice);
            };
            return;
        }

        if (command is RoomCommand.ConclusionImageCommand conclusionImage)
        {
            if (play)
                delayTarget = conclusionImage.Delay;
            action = () =>
            {
                ExecuteConclusionImageCommand(conclusionImage, play);
            };
            return;
        }

        if (command is RoomCommand.ConclusionMessageCommand conclusionMessage)
        {
            if (play)
                delayTarget = conclusionMessage.Delay;
            action = () =>
            {
                ShowCG(null);
                ExecuteConclusionMessageCommand(conclusionMessage, play);
            };
            return;
        }

        // Handed to the state and not shown now. ExitRoom later plays state.ImageOnExitList before
        // leaving.
        if (command is RoomCommand.ImageOnExit imageOnExit)
        {
            action = () =>
            {
                state.SetImageOnExit(imageOnExit);
            };
            return;
        }

        if (command is RoomCommand.EndRoomCommand endRoomCommand)
        {
            action = () =>
            {
                ShowCG(null);
                ExecuteEndRoomCommand(endRoomCommand);
            };
            return;
        }

        if (command is RoomCommand.ChatBG chatBG)
        {
            action = () =>
            {
                ExecuteChatBGCommand(chatBG);
            };
            return;
        }

        if (command is RoomCommand.ChatModeCommand chatModeCommand)
        {
            action = () =>
            {
                ExecuteChatModeCommand(chatModeCommand);
            };
            return;
        }

        if (command is RoomCommand.MusicCommand music)
        {
            action = () =>
            {
                ExecuteMusicCommand(music);
            };
            return;
        }

        if (command is RoomCommand.SoundCommand sound)
        {
            action = () =>
            {
                ExecuteSoundCommand(sound);
            };
            return;
        }

        if (command is RoomCommand.ChatTypingCommand typingCommand)
        {
            if (play)
                delayTarget = typingCommand.Delay;
            action = () =>
            {
                ShowCG(null);
                ExecuteTypingCommand(typingCommand, play);
            };
            return;
        }

        if (command is RoomCommand.OverrideAvatarCommand overrideAvatarCommand)
        {
            action = () =>
            {
                ExecuteOverrideAvatar(overrideAvatarCommand);
            };
            return;
        }

        if (command is RoomCommand.CGCommand cgCommand)
        {
            action = () =>
            {
                ExecuteCGCommand(cgCommand);
            };
            return;
        }

        if (command is RoomCommand.CheckpointCommand checkpointCommand)
        {
            action = () =>
            {
                ExecuteCheckpointCommand(checkpointCommand);
            };
            return;
        }

        if (command is RoomCommand.GotoCommand gotoCommand)
        {
            action = () =>
            {
                ExecuteGotoCommand(gotoCommand);
            };
            return;
        }

        if (command is RoomCommand.GotoWithConditionCommand gotoWithConditionCommand)
        {
            action = () =>
            {
                ExecuteGotoWithConditionCommand(gotoWithConditionCommand);
            };
            return;
        }
    }

    /// <summary>
    /// The frame prefab is looked up by name in the preloader's Frame category, and play is passed
    /// on to the chat.
    /// </summary>
    private void ExecuteChatSystemMessageCommand(RoomCommand.ChatSystemMessageCommand command, bool play = false)
    {
        if (chat == null)
            return;

        var chatFrame = state.StoryResourcePreloader.Get<GameObject>("Frame", command.Frame);
        chat.AddSystemMessage(chatFrame, command.Message, play);
    }

    /// <summary>
    /// Builds one speech bubble. It chooses the frame for the current chatMode, applies text
    /// styles, picks theme colours and side depending on whether the speaker is "me", and replaces
    /// that speaker's typing indicator with the message.
    /// </summary>
    private void ExecuteChatMessageCommand(RoomCommand.ChatMessageCommand command, bool play = false)
    {
        if (chat == null)
            return;

        GameObject newFrame = null;
        Sprite spriteFrame = null;
        bool objectFrame = state.AssetsConfig.IsChatFrameObject(command.Frame);
        switch (chatMode)
        {
            case ChatMode.regular:
                // Regular mode. A custom frame name is loaded from the Frame category either as a
                // prefab or as a sprite, as AssetsConfig decides. Whenever no prefab results,
                // including the sprite case, the default or default-me prefab is chosen by
                // speaker, so a sprite frame travels alongside a default prefab.
                if (!command.Frame.Equals("default") && !command.Frame.Equals("default-me"))
                {
                    if (objectFrame)
                    {
                        newFrame = state.StoryResourcePreloader.Get<GameObject>("Frame", command.Frame);
                    }
                    else
                    {
                        spriteFrame = state.StoryResourcePreloader.Get<Sprite>("Frame", command.Frame);
                    }
                }
                if (!newFrame)
                {
                    if (command.Avatar.Equals("me"))
                    {
                        newFrame = state.StoryResourcePreloader.Get<GameObject>("Frame", "default-me");
                    }
                    else
                    {
                        newFrame = state.StoryResourcePreloader.Get<GameObject>("Frame", "default");
                    }
                }
                break;

            // Visual novel mode ignores the preloader and loads the VN template from Resources,
            // adding "-me" when the frame name contains it. For example, frame "default-me" loads
            // VN_ChatFrame-me. Any other mode leaves both frame values null.
            case ChatMode.visual_novel:
                string frame = VNChatFramePath;
                if (command.Frame.Contains("-me"))
                    frame += "-me";
                newFrame = Resources.Load<GameObject>(frame);
                break;
        }

        string text = command.Message;
        // Styles are applied in list order, each one to the result of the previous one.
        foreach (var style in command.Style)
        {
            text = TextHelper.AddTextStyle(text, style);
        }

        var chatTheme = state.AssetsConfig.GetChatThemeData(state.Theme);

        // GetCharacterName already returns the name inside a colour tag, and the tag added below
        // encloses it.
        string name = GetCharacterName(command.Avatar, command.OverrideName);

        Color frameColor;
        Color textColor;

        // The speaker key "me" selects the MeBubble theme colours and the right side. Every other
        // key uses OtherBubble and the left side.
        Side side;
        if (command.Avatar.Equals("me"))
        {
            ColorUtility.TryParseHtmlString(chatTheme.Bubbles.MeBubble.FrameColor, out frameColor);
            ColorUtility.TryParseHtmlString(chatTheme.Bubbles.MeBubble.TextColor, out textColor);
            name = $"<color={chatTheme.Bubbles.MeBubble.NameColor}>{name}</color>";
            side = Side.Right;
        }
        else
        {
            ColorUtility.TryParseHtmlString(chatTheme.Bubbles.OtherBubble.FrameColor, out frameColor);
            ColorUtility.TryParseHtmlString(chatTheme.Bubbles.OtherBubble.TextColor, out textColor);
            name = $"<color={chatTheme.Bubbles.OtherBubble.NameColor}>{name}</color>";
            side = Side.Left;
        }

        var param = new UIChat.ChatFrameParam(objectFrame, newFrame, spriteFrame, new UIChat.ChatBubbleDecors(state.StoryResourcePreloader, chatTheme, side));

        // Removes any typing indicator for this avatar key before the message is added.
        chat.RemoveTyping(command.Avatar);
        // Every "{me}" placeholder in the text becomes the player's name. History replays pass
        // play as false.
        chat.AddMessage(
            param,
            command.Avatar.Equals("me") ? UIChat.Position.Right : UIChat.Position.Left,
            name,
            GetAvatarSprite(command.Avatar, "Avatar"),
            text.Replace("{me}", state.PlayerName),
            play,
            new UIChatMessage.ColorData(frameColor, textColor),
            chatMode
        );
    }

    /// <summary>
    /// The avatar's animated-sticker set decides whether the sticker is animated. Only a static
    /// sticker also fetches a sprite, from the Avatar category under the sticker key.
    /// </summary>
    private void ExecuteChatStickerCommand(RoomCommand.ChatStickerCommand command, bool play = false)
    {
        if (chat == null)
            return;

        var animateSticker = state.AssetsConfig.GetAnimateSticker(command.Avatar, state.AvatarId);
        bool is_animate_sticker = state.AssetsConfig.IsAnimateSticker(animateSticker, command.Sticker);

        string name = GetCharacterName(command.Avatar, command.OverrideName);
        Sprite avatar = GetAvatarSprite(command.Avatar, "Avatar");
        GameObject sticker = state.StoryResourcePreloader.Get<GameObject>("Sticker", command.Sticker);
        Sprite staticSticker = null;

        if (!is_animate_sticker)
        {
            staticSticker = state.StoryResourcePreloader.Get<Sprite>("Avatar", command.Sticker);
        }

        chat.AddSticker(
            command.Avatar.Equals("me") ? UIChat.Position.Right : UIChat.Position.Left,
            name,
            avatar,
            sticker,
            play,
            is_animate_sticker,
            staticSticker,
            chatMode);

        // Missing-asset rule used throughout this class: a sprite named "default" returned for a
        // key other than "default" is treated as not found, and that key is recorded through
        // AddFileNotFoundKey.
        if (staticSticker != null && staticSticker.name.Equals("default") && !command.Sticker.Equals("default"))
        {
            chat.AddFileNotFoundKey(command.Sticker);
        }
    }

    private void ExecuteChatImageCommand(RoomCommand.ChatImageCommand command, bool play = false)
    {
        if (chat == null)
            return;

        string name = GetCharacterName(command.Avatar, command.OverrideName);
        Sprite avatar = GetAvatarSprite(command.Avatar, "Avatar");
        Sprite image = state.StoryResourcePreloader.Get<Sprite>("Image", command.Image);
        chat.AddImage(command.Avatar.Equals("me") ? UIChat.Position.Right : UIChat.Position.Left, name, avatar, image, play, chatMode);

        // Same not-found check as for stickers, applied to the image key.
        if (image && image.name.Equals("default") && !command.Image.Equals("default"))
        {
            chat.AddFileNotFoundKey(command.Image);
        }
    }

    /// <summary>
    /// Shows the choice buttons and vibrates. A choice sent from the UI reaches OnSendCallback in
    /// SetupScene, which forwards its index to LocalStoryHelper.
    /// </summary>
    private void ExecuteChatChoiceCommand(RoomCommand.ChatChoiceCommand command)
    {
        if (chat == null)
            return;

        string name = GetCharacterName(command.Avatar);

        var chatTheme = state.AssetsConfig.GetChatThemeData();
        var avatar = GetAvatarSprite(command.Avatar, "Avatar");

        chat.ShowChoice(name, avatar, command.Choice, chatTheme, state.PlayerName);

        VibrateManager.Vibrate();
    }

    /// <summary>
    /// Adds an image with no speaker or avatar. Unlike the other chat commands, it leaves any CG on
    /// screen.
    /// </summary>
    private void ExecuteConclusionImageCommand(RoomCommand.ConclusionImageCommand command, bool play = false)
    {
        if (chat == null)
            return;

        var image = state.StoryResourcePreloader.Get<Sprite>("Image", command.Image);
        chat.AddImage(image, play);

        if (image && image.name.Equals("default") && !command.Image.Equals("default"))
        {
            chat.AddFileNotFoundKey(command.Image);
        }
    }

    /// <summary>
    /// Rendered the same way as a system message, through AddSystemMessage with a frame from the
    /// Frame category.
    /// </summary>
    private void ExecuteConclusionMessageCommand(RoomCommand.ConclusionMessageCommand command, bool play = false)
    {
        if (chat == null)
            return;

        var chatFrame = state.StoryResourcePreloader.Get<GameObject>("Frame", command.Frame);
        chat.AddSystemMessage(chatFrame, command.Message, play);
    }

    /// <summary>
    /// Setting end stops PlayAuto at its next loop check. The chat is told the room has ended only
    /// if it exists.
    /// </summary>
    private void ExecuteEndRoomCommand(RoomCommand.EndRoomCommand endRoom)
    {
        end = true;
        if (chat)
        {
            chat.RoomEnd();
        }
    }

    /// <summary>
    /// Stores the sprite so the theme's LoadBackground callback can reload the same background by
    /// name.
    /// </summary>
    private void ExecuteChatBGCommand(RoomCommand.ChatBG chatBG)
    {
        if (chat == null)
            return;

        Sprite bgSprite = state.StoryResourcePreloader.Get<Sprite>("BG", chatBG.BG);
        lastSpriteByCommand = bgSprite;
        chat.SetBG(bgSprite, true, state: state);

        if (bgSprite && bgSprite.name.Equals("default") && !chatBG.BG.Equals("default"))
        {
            chat.AddFileNotFoundKey(chatBG.BG);
        }
    }

    /// <summary>
    /// Affects only content added afterwards. The message, sticker and image handlers read chatMode
    /// when they run.
    /// </summary>
    private void ExecuteChatModeCommand(RoomCommand.ChatModeCommand chatMode)
    {
        this.chatMode = chatMode.chatMode;
    }

    /// <summary>
    /// An empty music command stops background music. Otherwise the clip from the Music category is
    /// played.
    /// </summary>
    void ExecuteMusicCommand(RoomCommand.MusicCommand music)
    {
        if (!music.IsEmpty)
        {
            BGMPlayerHelper.PlayBGM(state.StoryResourcePreloader.Get<AudioClip>("Music", music.Music));
        }
        else
        {
            BGMPlayerHelper.StopBGM();
        }
    }

    /// <summary>
    /// The sound name "empty", in any letter case, stops sound effects. Any other name plays from
    /// the Sound category on the chat mixer channel.
    /// </summary>
    void ExecuteSoundCommand(RoomCommand.SoundCommand sound)
    {
        if (sound.Sound.ToLower().Equals("empty"))
        {
            SoundFxPlayerEx.StopFx();
        }
        else
        {
            SoundFxPlayerEx.PlayFx(SoundFxPlayerEx.MixerChannel.Chat, state.StoryResourcePreloader.Get<AudioClip>("Sound", sound.Sound));
        }
    }

    /// <summary>
    /// Shows or removes a typing indicator keyed by the avatar key; the player never gets one. For
    /// the key "empty", the label is the override name, or "empty" itself when none is given, and
    /// no avatar sprite is shown.
    /// </summary>
    private void ExecuteTypingCommand(RoomCommand.ChatTypingCommand typing, bool play)
    {
        if (!chat || typing.Avatar.Equals("me"))
            return;

        string avatar;
        if (!typing.Avatar.Equals("empty"))
        {
            avatar = GetCharacterName(typing.Avatar, typing.OverrideName);
        }
        else
        {
            avatar = !string.IsNullOrEmpty(typing.OverrideName) ? typing.OverrideName : typing.Avatar;
        }

        // A stop removes the indicator by avatar key, the same key ExecuteChatMessageCommand
        // passes to RemoveTyping.
        if (typing.Stop)
        {
            chat.RemoveTyping(typing.Avatar);
            return;
        }

        Sprite sprite = null;
        if (!typing.Avatar.Equals("empty"))
        {
            sprite = GetAvatarSprite(typing.Avatar, "Avatar");
        }
        chat.AddTyping(typing.Avatar, avatar, sprite, play);
    }

    /// <summary>
    /// An Avatar value of "empty" (any case) removes the override stored for OverrideAvatar.
    /// Otherwise the sprite named by Avatar replaces that key's avatar.
    /// </summary>
    void ExecuteOverrideAvatar(RoomCommand.OverrideAvatarCommand overrideAvatar)
    {
        if (overrideAvatar.Avatar.ToLower().Equals("empty"))
        {
            RemoveOverrideAvatar(overrideAvatar.OverrideAvatar);
        }
        else
        {
            var avatar = state.StoryResourcePreloader.Get<Sprite>("Avatar", overrideAvatar.Avatar);
            AddOverrideAvatar(overrideAvatar.OverrideAvatar, avatar);
        }
    }

    /// <summary>
    /// Needs the CG layer. "empty" hides it, and any other name shows that CG sprite with the
    /// command's fade setting. The optional sound and music go through the regular sound and music
    /// handlers, so their stop rules apply here too.
    /// </summary>
    void ExecuteCGCommand(RoomCommand.CGCommand cg)
    {
        if (uiCG == null)
            return;

        if (cg.CG.ToLower().Equals("empty"))
        {
            ShowCG(null);
        }
        else
        {
            var image = state.StoryResourcePreloader.Get<Sprite>("CG", cg.CG);
            ShowCG(image, cg.Fade);
        }

        if (!string.IsNullOrEmpty(cg.Sound))
        {
            ExecuteSoundCommand(new RoomCommand.SoundCommand(cg.Sound));
        }

        if (!string.IsNullOrEmpty(cg.Music))
        {
            ExecuteMusicCommand(new RoomCommand.MusicCommand(cg.Music));
        }
    }

    /// <summary>
    /// Ends playback like an end-room command and also sets foundCheckpoint, so the next ExitRoom
    /// starts the checkpoint save flow.
    /// </summary>
    void ExecuteCheckpointCommand(RoomCommand.CheckpointCommand checkpoint)
    {
        end = true;
        foundCheckpoint = true;
        if (chat)
        {
            chat.RoomEnd();
        }
    }

    /// <summary>
    /// Hiding is skipped when the CG is already hidden; showing always calls SetCG. Example: for
    /// two chat messages in a row, each calls ShowCG(null). The first reaches SetCG(null) and sets
    /// isCGEmpty, and the second returns at once.
    /// </summary>
    void ShowCG(Sprite image, bool fade = true)
    {
        if (uiCG == null || (image == null && isCGEmpty)) return;
        uiCG.SetCG(image, fade);
        isCGEmpty = image == null;
    }

    void ExecuteGotoCommand(RoomCommand.GotoCommand go)
    {
        Goto(go.label);
    }

    /// <summary>
    /// The condition is resolved inside GetLabel, and the chosen label is then handled like a plain
    /// goto.
    /// </summary>
    void ExecuteGotoWithConditionCommand(RoomCommand.GotoWithConditionCommand go)
    {
        Goto(go.GetLabel());
    }

    /// <summary>
    /// Replaces the rest of the buffered story. The buffer is cleared at once, the commands
    /// LocalStoryHelper returns for the label are fetched, and they are appended only after the
    /// preloader has loaded their resources. Until then PlayAuto finds an empty buffer and polls
    /// each frame. An empty result leaves the buffer empty.
    /// </summary>
    void Goto(string label)
    {
        state.CommandBuffer.Clear();
        var newCommands = LocalStoryHelper.GetCommandUntilAskFromLabel(label);
        if (newCommands.Length > 0)
        {
            state.StoryResourcePreloader.Preload(newCommands.ToList(), () => state.CommandBuffer.AddRange(newCommands));
        }
    }

    /// <summary>
    /// Inserts or replaces the override for key. A fallback sprite named "default" for a
    /// non-default key is reported as not found under that key.
    /// </summary>
    public void AddOverrideAvatar(string key, Sprite avatar)
    {
        if (overrideAvatar.ContainsKey(key))
        {
            overrideAvatar[key] = avatar;
        }
        else
        {
            overrideAvatar.Add(key, avatar);
        }

        if (avatar && avatar.name.Equals("default") && !key.Equals("default"))
        {
            chat.AddFileNotFoundKey(key);
        }
    }

    /// <summary>
    /// Does nothing when no override exists for the key.
    /// </summary>
    public void RemoveOverrideAvatar(string key)
    {
        if (!overrideAvatar.ContainsKey(key))
            return;

        overrideAvatar.Remove(key);
    }

    /// <summary>
    /// Overrides win before any lookup. Otherwise "me" resolves to the player's AvatarId when one
    /// is set. Example: with AvatarId "a12", the sprite is fetched as "a12" in the given category,
    /// and a fallback sprite is reported under "a12".
    /// </summary>
    Sprite GetAvatarSprite(string key, string paramName)
    {
        if (overrideAvatar.ContainsKey(key))
            return overrideAvatar[key];
        var spriteKey = key;
        if (key.Equals("me"))
        {
            spriteKey = string.IsNullOrEmpty(state.AvatarId) ? key : state.AvatarId;
        }
        var image = state.StoryResourcePreloader.Get<Sprite>(paramName, spriteKey);
        if (image && image.name.Equals("default") && !key.Equals("default"))
        {
            chat.AddFileNotFoundKey(spriteKey);
        }
        return image;
    }

    /// <summary>
    /// Returns the base delay as given, so the wait in PlayAuto equals the command's Delay.
    /// </summary>
    float CalculateDelay(float baseDelay, bool delayFromDelayCommand)
    {
        return baseDelay;
    }

    /// <summary>
    /// A non-empty overrideName always wins. Otherwise the name "me" becomes the player's name and
    /// any other name is returned unchanged. Example: ("me", "") gives PlayerName, and ("Mina",
    /// "Bo") gives "Bo".
    /// </summary>
    string CheckUserName(string name, string overrideName = "")
    {
        if (name.Equals("me"))
        {
            if (string.IsNullOrEmpty(overrideName))
                return state.PlayerName;
            else
                return overrideName;
        }
        else
        {
            if (string.IsNullOrEmpty(overrideName))
                return name;
            else
                return overrideName;
        }
    }

    /// <summary>
    /// Resolves "me" to AvatarId when one is set, looks up that avatar's configured name, applies
    /// the override, and wraps the result in the theme's name colour. The configured name is what
    /// reaches CheckUserName, so its player-name branch applies when that configured name is "me".
    /// </summary>
    string GetCharacterName(string key, string overrideName = "")
    {
        var avatarKey = key;
        if (key.Equals("me"))
        {
            avatarKey = string.IsNullOrEmpty(state.AvatarId) ? key : state.AvatarId;
        }
        var avatarData = state.AssetsConfig.GetAvatarData(avatarKey);
        return SetNameColor(CheckUserName(avatarData.Name, overrideName), avatarKey);
    }

    /// <summary>
    /// Picks MeBubble's colour only when the avatar key is still "me", meaning no AvatarId was
    /// substituted; all other keys use OtherBubble. Stripping and re-adding the hash normalises the
    /// value: both "#FF8800" and "FF8800" become &lt;color=#FF8800&gt;.
    /// </summary>
    string SetNameColor(string text, string avatar)
    {
        var theme = state.AssetsConfig.GetChatThemeData(state.Theme);
        var nameColor = avatar.Equals("me") ? theme.Bubbles.MeBubble.NameColor : theme.Bubbles.OtherBubble.NameColor;
        var colorhex = nameColor;
        return $"<color=#{colorhex.Replace("#", "")}>{text}</color>";
    }

    /// <summary>
    /// Pause button. It toggles instead of setting, so each press flips playback.
    /// </summary>
    void Pause()
    {
        pause = !pause;
    }



    /// <summary>
    /// Opens a new zoom overlay for the tapped image. If the prefab has no UIChatImage, the object
    /// stays without setup.
    /// </summary>
    void ZoomImage(Sprite sprite)
    {
        var obj = Object.Instantiate(Resources.Load<GameObject>(UIChatZoomImagePath));
        var frame = obj.GetComponent<UIChatImage>();

        if (frame)
        {
            frame.Setup(sprite);
        }
    }

    /// <summary>
    /// Closes only when the checkpoint-full dialog was opened and is still referenced.
    /// </summary>
    void CloseCheckpointDialog()
    {
        if(checkpointUI)
        {
            checkpointUI.DoClose();
        }
    }

    /// <summary>
    /// Builds the room. It starts the fade, creates the feedback overlay and the theme's chat
    /// screen, wires every UI callback into playback, styles the header, and adds the CG layer.
    /// Only then is StartPlay handed to the state, so the CG layer is in place before state.Start
    /// can begin playback.
    /// </summary>
    void SetupScene()
    {
        if (sceneFadeUp != null)
        {
            sceneFadeUp.StartFade();
        }

        var data = state.AssetsConfig.GetChatThemeData(state.Theme);

        // The theme's ScreenType selects the prefab; an unknown type falls back to
        // ChatScreen-default.
        GameObject uiChatObject = Resources.Load<GameObject>("NewUI/ChatScreen-" + data.ScreenType);
        if (!uiChatObject)
        {
            uiChatObject = Resources.Load<GameObject>("NewUI/ChatScreen-default");
        }

        feedbackRelation = Object.Instantiate(Resources.Load<UIFeedbackRelation>(UIFeedbackRelationPath));
        if (feedbackRelation != null)
        {
            feedbackRelation.Setup(0.15f);
        }

        var uiChat = Object.Instantiate(uiChatObject);
        chat = uiChat.GetComponent<UIChat>();

        if (chat)
        {
            var assetsLoader = state.AssetsLoader;
            // The room starts the bgm-chat track once the loader delivers it, and music commands
            // replace it later.
            state.AssetsLoader.LoadBGM("bgm-chat", x =>
            {
                BGMPlayerHelper.PlayBGM(x);
            });
            // LocalStoryHelper delivers its command lists to state.OnReciveDialog, flagged as a
            // chat-type story.
            LocalStoryHelper.Setup(new LocalStoryHelper.SetupParam
            {
                onReceiveCommandsCallback = state.OnReciveDialog,
                storyType = LocalStoryHelper.StoryType.CHAT
            });
            chat.Setup(new UIChat.Param
            {
                RoomName = state.RoomName,
                OnSendCallback = (x) =>
                {
                    // Choosing resumes playback unless the room has already ended, then forwards
                    // the chosen index to LocalStoryHelper.
                    pause = end;
                    this.chat.UpdateRoomButton();

                    LocalStoryHelper.ChooseChoice((int)x);
                },
                OnBackCallback = () =>
                {
                    // After the room has ended, the back button leaves at once. Before that, a
                    // confirm dialog asks first, and cancelling it leaves playback paused.
                    if (end)
                    {
                        ExitRoom();
                    }
                    else
                    {
                        state.DialogBuilder.NewConfirmDialog(
                            "ออกจากตอน",
                            "คุณต้องการออกจากตอนนี้หรือไม่?",
                            () =>
                            {
                                ExitRoom();
                            },
                            () =>
                            {
                                pause = true;
                                this.chat.UpdateRoomButton();
                            },
                            "ตกลง",
                            "ยกเลิก"
                        );
                    }
                },
                OnEndCallback = () =>
                {
                    ExitRoom();
                },
                OnPauseCallback = Pause,
                OnTap = () =>
                {
                    // Each tap advances one visible command and keeps auto-play paused.
                    PlayOneCommand();
                },
                OnSkip = () =>
                {
                    // The pause state before the dialog is kept so that cancelling restores it.
                    // Confirming plays every buffered command and leaves playback paused.
                    var tempPause = pause;
                    pause = true;
                    this.chat.UpdateRoomButton();
                    state.DialogBuilder.NewConfirmDialog(
                        "ข้ามเนื้อเรื่อง",
                        "คุณต้องการข้ามเนื้อเรื่องหรือไม่?",
                        () =>
                        {
                            PlayAllCurrentCommand();

                            GameFirebase.Skip("chat");
                        },
                        () =>
                        {
                            pause = tempPause;
                            this.chat.UpdateRoomButton();
                        },
                        "ตกลง",
                        "ยกเลิก"
                    );
                },
                OnSetting = () =>
                {
                    // Opening settings pauses playback. Each setter writes to GameState and
                    // returns false.
                    pause = true;
                    this.chat.UpdateRoomButton();
                    state.DialogBuilder.NewSettingDialog(
                        GameScene.Chat,
                        state.GameState,
                        new UISetting.Param
                        {
                            MusicVolume = state.GameState.GetMusicVolume(),
                            MusicMute = Convert.ToBoolean(state.GameState.GetMusicMute()),
                            SetMusicVolume = (value) =>
                            {
                                state.GameState.SetMusicVolume(value);
                                return false;
                            },
                            SetMusicMute = (value) =>
                            {
                                state.GameState.SetMusicMute(value);
                                return false;
                            },
                            SoundVolume = state.GameState.GetSoundVolume(),
                            SoundMute = Convert.ToBoolean(state.GameState.GetSoundMute()),
                            SetSoundVolume = (value) =>
                            {
                                state.GameState.SetSoundVolume(value);
                                return false;
                            },
                            SetSoundMute = (value) =>
                            {
                                state.GameState.SetSoundMute(value);
                                return false;
                            },
                            Vibrate = Convert.ToBoolean(state.GameState.GetVibrate()),
                            ChatBalloonSpeedIndex = state.GameState.GetChatBalloonSpeedIndex(),
                            SetVibrate = (value) =>
                            {
                                state.GameState.SetVibrate(value);
                                return false;
                            },
                            DoEnableVibrate = (value) =>
                            {
                                VibrateManager.DoEnabledVibrate(value);
                                if (VibrateManager.is_vibrate_on)
                                {
                                    VibrateManager.Vibrate();
                                }
                                return false;
                            },
                            SetChatBalloonSpeed = (index) =>
                            {
                                // The dialog reports an index into GameType.CHAT_BALLOON_SPEEDS,
                                // and the speed value at that index is what gets stored.
                                state.GameState.SetChatBalloonSpeed(GameType.CHAT_BALLOON_SPEEDS[index]);
                                return false;
                            },
                            OnClose = null
                        }
                    );
                },
                OnSetPauseCallback = (value) => pause = value,
                IsPause = () => pause,
                OnZoomCallback = ZoomImage,
                GetSpeed = () => speedStep
            },
            state.Database, state.GameState, state.DialogBuilder, assetsLoader, state.IAP);
        }

        // Header styling runs only when the chat prefab carries a UIChatTheme.
        var chatTheme = chat.GetComponent<UIChatTheme>();
        if (chatTheme)
        {
            var headerButtonComponent = new HeaderButtonComponentDatas();
            var backgroundColor = new Color();
            

            // Each loader closure fetches its header button image only when the theme invokes it.
            System.Action<System.Action<Sprite>> loadheaderBackImage = (callback) =>
            {
                state.AssetsLoader.LoadChatHeader(data.Header.HeaderButtonComponent.BackButton.Image, (sprite) =>
                {
                    callback?.Invoke(sprite);
                });
            };

            System.Action<System.Action<Sprite>> loadheaderExitImage = (callback) =>
            {
                state.AssetsLoader.LoadChatHeader(data.Header.HeaderButtonComponent.ExitButton.Image, (sprite) =>
                {
                    callback?.Invoke(sprite);
                });
            };

            System.Action<System.Action<Sprite>> loadheaderPlayImage = (callback) =>
            {
                state.AssetsLoader.LoadChatHeader(data.Header.HeaderButtonComponent.PlayButton.Image, (sprite) =>
                {
                    callback?.Invoke(sprite);
                });
            };

            System.Action<System.Action<Sprite>> loadheaderPauseImage = (callback) =>
            {
                state.AssetsLoader.LoadChatHeader(data.Header.HeaderButtonComponent.PauseButton.Image, (sprite) =>
                {
                    callback?.Invoke(sprite);
                });
            };

            System.Action<System.Action<Sprite>> loadheaderSkipImage = (callback) =>
            {
                state.AssetsLoader.LoadChatHeader(data.Header.HeaderButtonComponent.SkipButton.Image, (sprite) =>
                {
                    callback?.Invoke(sprite);
                });
            };

            // Theme colour strings are parsed into Unity colours for the header text and for each
            // button.
            ColorUtility.TryParseHtmlString(data.Header.HeaderButtonComponent.HeaderText, out Color headerText);
            ColorUtility.TryParseHtmlString(data.Header.HeaderButtonComponent.PlayButton.Color, out Color playButtonColor);
            ColorUtility.TryParseHtmlString(data.Header.HeaderButtonComponent.PauseButton.Color, out Color pauseButtonColor);
            ColorUtility.TryParseHtmlString(data.Header.HeaderButtonComponent.BackButton.Color, out Color backButtonColor);
            ColorUtility.TryParseHtmlString(data.Header.HeaderButtonComponent.ExitButton.Color, out Color exitButtonColor);
            ColorUtility.TryParseHtmlString(data.Header.HeaderButtonComponent.SkipButton.Color, out Color skipButtonColor);


            ButtonHeaderData backButton = new ButtonHeaderData
            {
                color = backButtonColor
            };
            // A button gets an image loader only when its theme image name is set and is not
            // "default". Otherwise loadImage stays null and only the colour is passed on. The same
            // rule applies to all five buttons.
            if (!string.IsNullOrEmpty(data.Header.HeaderButtonComponent.BackButton.Image))
            {
                if (!data.Header.HeaderButtonComponent.BackButton.Image.Equals("default"))
                {
                    backButton.loadImage = loadheaderBackImage;
                }
                
            }

            ButtonHeaderData exitButton = new ButtonHeaderData
            {
                color = exitButtonColor
            };
            if (!string.IsNullOrEmpty(data.Header.HeaderButtonComponent.ExitButton.Image))
            {
                if(!data.Header.HeaderButtonComponent.ExitButton.Image.Equals("default"))
                {
                    exitButton.loadImage = loadheaderExitImage;
                }
                
            }
            
            ButtonHeaderData playButton = new ButtonHeaderData
            {
                color = playButtonColor
            };
            if (!string.IsNullOrEmpty(data.Header.HeaderButtonComponent.PlayButton.Image))
            {
                if (!data.Header.HeaderButtonComponent.PlayButton.Image.Equals("default"))
                {
                    playButton.loadImage = loadheaderPlayImage;
                }
            }

            ButtonHeaderData pauseButton = new ButtonHeaderData
            {
                color = pauseButtonColor
            };
            if (!string.IsNullOrEmpty(data.Header.HeaderButtonComponent.PauseButton.Image))
            {
                if (!data.Header.HeaderButtonComponent.PauseButton.Image.Equals("default"))
                {
                    pauseButton.loadImage = loadheaderPauseImage;
                }
            }

            ButtonHeaderData skipButton = new ButtonHeaderData
            {
                color = skipButtonColor
            };
            if (!string.IsNullOrEmpty(data.Header.HeaderButtonComponent.SkipButton.Image))
            {
                if (!data.Header.HeaderButtonComponent.SkipButton.Image.Equals("default"))
                {
                    skipButton.loadImage = loadheaderSkipImage;
                }
                
            }

            headerButtonComponent = new HeaderButtonComponentDatas
            {
                textColor = headerText,
                backButtonData = backButton,
                exitButtonData = exitButton,
                playButtonData = playButton,
                pauseButtonData = pauseButton,
                skipButtonData = skipButton

            };

            ColorUtility.TryParseHtmlString(data.Header.Color, out backgroundColor);
            // The theme's alpha replaces whatever alpha the colour string carried.
            backgroundColor.a = data.Header.Alpha;

            // With a header image name, the theme is applied once the sprite loads. Without one,
            // it is applied at once with no header sprite.
            if (data.Header.ImageName != null)
            {
                state.AssetsLoader.LoadChatHeader(data.Header.ImageName, (sprite) =>
                {
                    LoadChatTheme(chatTheme, backgroundColor, sprite, headerButtonComponent);
                });
            }
            else
            {
                LoadChatTheme(chatTheme, backgroundColor, null, headerButtonComponent);
            }
            

            // Copies the header colour, sprite, text colour and the five button settings into
            // UIChatTheme.Param, and supplies the background loader.
            void LoadChatTheme(UIChatTheme chatTheme, Color headerColor, Sprite headerSprite, HeaderButtonComponentDatas headerComponentDatas)
            {
                chatTheme.Setup(new UIChatTheme.Param
                {
                    HeaderColor = headerColor,
                    HeaderSprite = (headerSprite == null ? null : headerSprite),

                    HeaderTextColor = headerComponentDatas.textColor,

                    playButtonImage = new UIChatTheme.ButtonImageParam
                    {
                        loadImage = headerComponentDatas.playButtonData.loadImage,
                        color = headerComponentDatas.playButtonData.color,
                    },
                    pauseButtonImage = new UIChatTheme.ButtonImageParam
                    {
                        loadImage = headerComponentDatas.pauseButtonData.loadImage,
                        color = headerComponentDatas.pauseButtonData.color,
                    },
                    skipButtonImage = new UIChatTheme.ButtonImageParam
                    {
                        loadImage = headerComponentDatas.skipButtonData.loadImage,
                        color = headerComponentDatas.skipButtonData.color,
                    },
                    backButtonImage = new UIChatTheme.ButtonImageParam
                    {
                        loadImage = headerComponentDatas.backButtonData.loadImage,
                        color = headerComponentDatas.backButtonData.color,
                    },
                    exitButtonImage = new UIChatTheme.ButtonImageParam
                    {
                        loadImage = headerComponentDatas.exitButtonData.loadImage,
                        color = headerComponentDatas.exitButtonData.color,
                    },
                    LoadBackground = (callback) =>
                    {
                        // Evaluated when the theme calls it, not at setup. Background priority:
                        // first the last BG command's sprite, reloaded by name. Next the theme's
                        // Background value, where "true" loads the chat background "bg" and any
                        // other name goes through LoadChatBackgroundV2. An empty value uses the
                        // resource loader's "default" background.
                        if (lastSpriteByCommand)
                        {
                            state.AssetsLoader.LoadBG(lastSpriteByCommand.name, (sprite) =>
                            {
                                callback?.Invoke(sprite);
                            });
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(data.Background))
                            {
                                if (data.Background.Equals("true"))
                                {
                                    state.AssetsLoader.LoadChatBackground("bg", (sprite) =>
                                    {
                                        callback?.Invoke(sprite);
                                    });
                                }
                                else
                                {
                                    state.AssetsLoader.LoadChatBackgroundV2(data.Background, (sprite) =>
                                    {
                                        callback?.Invoke(sprite);
                                    });
                                }
                            }
                            else
                            {
                                state.ResourceLoader.LoadChatBackground("default", (sprite) =>
                                {
                                    callback?.Invoke(sprite);
                                });
                            }
                        }
                    }
            });
            }
        }

        //load cg
        GameObject uiNovelCGObject = Object.Instantiate(Resources.Load<GameObject>(UICGPath));
        // CG layer used by ShowCG and CG commands.
        uiCG = uiNovelCGObject.GetComponent<UINovelCG>();

        // Playback is started through the state's callback rather than directly.
        state.Start(StartPlay);
    }
    /// <summary>
    /// Handlers are added here and removed again in OnDestroy.
    /// </summary>
    private void SetupPacketReceiver()
    {
        // Without a receiver no handler is attached, and OnDestroy returns on the same check.
        if (state.Receiver == null)
            return;
        state.Receiver.OnUpdateStoryCurrencies += OnUpdateStoryCurrencies;
        state.Receiver.OnUpdateDiamond += OnUpdateDiamond;
        state.Receiver.OnRequestReadWithInsufficientTicket += OnRecvRequestReadWithInsufficientTicket;
        state.Receiver.OnCurrentStoryId += OnRecvStoryId;
        state.Receiver.OnFeedbackRelation += OnRecvFeedbackRelation;
        state.Receiver.OnShowPlayNextDialog += OnRecvShowPlayNextDialog;
        state.Receiver.OnUpdateAdsReadToken += OnUpdateAdsReadToken;
        state.Receiver.OnCanSaveCheckpointResult += OnRecvCanSaveCheckpointResult;
        state.Receiver.OnSaveCheckpointResult += OnRecvSaveCheckpointResult;
    }

    /// <summary>
    /// The server's diamond count replaces the wallet value, narrowed to int, and the header total
    /// is refreshed.
    /// </summary>
    void OnUpdateDiamond(uint diamond)
    {
        state.GameState.GetWallet().SetDiamond((int)diamond);
        UpdateDiamondUI();
    }

    /// <summary>
    /// The arguments are ignored. If the end-room dialog is open, it re-reads the token count,
    /// maximum and regen timer from the wallet and game state.
    /// </summary>
    void OnUpdateAdsReadToken(uint _ , System.UInt64 __)
    {
        var wallet = state.GameState.GetWallet();
        if(uiEndRoom != null)
        {
            uiEndRoom.UpdateAds(wallet.GetAdsReadStoryToken(), wallet.GetAdsReadStoryTokenMax());
            uiEndRoom.UpdateAdsTimer(state.GameState.GetAdsReadTokenRegenTimer());
        }
    }

    /// <summary>
    /// Reply to the check sent by ExitRoom; it closes the loading indicator ExitRoom showed. A
    /// can_save of 1 offers to save. Declining opens a second dialog with a not-show-again option,
    /// and closing that one clears foundCheckpoint before calling ExitRoom; without clearing it
    /// first, ExitRoom would send the check again. Any other value clears the flag and leaves.
    /// </summary>
    void OnRecvCanSaveCheckpointResult(uint can_save)
    {
        UILoading.Close();
        if(can_save == 1)
        {
            state.DialogBuilder.NewConfirmDialog(title: "ถึงจุดเช็กพอยต์แล้ว", content: "คุณต้องการบันทึกจุดเช็กพอยต์หรือไม่\n" +
                "จุดเช็กพอยต์มีไว้สำหรับกลับเข้ามาอ่านที่จุดนี้ได้\n" +
                "จุดเช็กพอยต์จะใช้ 1 ช่องบันทึกของท่าน",
                onConfirm: () =>
                {
                    // Saving keeps foundCheckpoint set, and OnRecvSaveCheckpointResult clears it
                    // on success.
                    NetworkHelper.SendSaveCheckpoint((uint)state.GetStoryId());
                },
                onClose: () =>
                {
                    state.DialogBuilder.NewConfirmDialogWithNotShowAgain(new UIConfirm.SetupParam
                    {
                        title = "แจ้งเตือน",
                        content = "หากคุณไม่บันทึกจุดเช็กพอยต์นี้\n" +
                                "คุณจะไม่สามารถบันทึกจุดเช็กพอยต์นี้ได้อีก\n" +
                                "จนกว่าคุณจะรีเซ็ตเนื้อเรื่องใหม่อีกครั้ง",
                        confirmBtnText = "บันทึกเช็กพอยต์",
                        cancelBtnText = "ไม่บันทึก",
                        onConfirm = () =>
                        {
                            NetworkHelper.SendSaveCheckpoint((uint)state.GetStoryId());
                        },
                        onClose = () =>
                        {
                            foundCheckpoint = false;
                            ExitRoom();
                        }
                    }, 1, "save_checkpoint", "บันทึกทุกครั้ง และไม่แสดงอีกวันนี้", useCancelActionWhenNotShow: true);
                },
                confirmBtnText: "บันทึก",
                cancelBtnText: "ยังก่อน");
        }
        else
        {
            foundCheckpoint = false;
            ExitRoom();
        }
    }

    /// <summary>
    /// Success clears foundCheckpoint and exits after a notice. Failure keeps the flag set so a
    /// later ExitRoom asks again, and the reason string picks the recovery dialog. When GameState
    /// holds no checkpoint data, a failure shows nothing.
    /// </summary>
    void OnRecvSaveCheckpointResult(uint success, string reason)
    {
        bool isSuccess = success == 1;

        foundCheckpoint = !isSuccess;
        if (isSuccess)
        {
            state.DialogBuilder.NewNoticeDialog("บันทึกจุดเช็กพอยต์สำเร็จแล้ว", "แจ้งเตือน", () =>
            {
                ExitRoom();
            });
        }
        else
        {
            var checkpoint = state.GameState.GetCheckpoint();
            if (checkpoint != null)
            {
                // Opens the insufficient-currency flow for the slot unlock cost in non-free
                // diamonds. After a purchase it runs onPurchased, and its shop button opens the
                // ticket shop.
                void OnInsufficientPurchase(Action onPurchased)
                {
                    Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam
                    {
                        Cost = checkpoint.UnlockCost,
                        CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                        DialogBuilder = state.DialogBuilder,
                        Database = state.Database,
                        GameState = state.GameState,
                        IAP = state.IAP,
                        OnOpenShop = () =>
                        {
                            ChangeSceneController.OpenShop(ShopCategory.Ticket);
                        },
                        OnPurchased = onPurchased,
                    });
                }

                void SendUnlockAndSaveCheckpoint()
                {
                    NetworkHelper.SendUnlockAndSaveCheckpoint((uint)state.GetStoryId());
                    CloseCheckpointDialog();
                }

                // Used by the add-slot button. Example: with UnlockCost 50 and 60 non-free
                // diamonds, a purchase confirmation appears whose button sends unlock-and-save.
                // With 30 diamonds it goes through OnInsufficientPurchase, which sends the same
                // request after a purchase.
                void ConfirmUnlockCheckpoint()
                {
                    var wallet = state.GameState.GetWallet();
                    if (wallet != null && wallet.GetNonFreeDiamond() >= checkpoint.UnlockCost)
                    {
                        state.DialogBuilder.NewConfirmPurchaseWithCurrencyDialog(
                            title: "ปลดล็อกช่องเช็กพอยต์",
                            content: "คุณต้องการปลดล็อคช่องเช็กพอยต์ใช่หรือไม่",
                            onConfirm: SendUnlockAndSaveCheckpoint,
                            confirmBtnText: $"ปลดล็อกเลย {checkpoint.UnlockCost}",
                            currency: GameType.CurrencyType.Diamond
                        );
                    }
                    else
                    {
                        OnInsufficientPurchase(SendUnlockAndSaveCheckpoint);
                    }
                }

                switch (reason)
                {
                    // Every slot is taken. A full-slot dialog lists the saved checkpoints, offers
                    // an add-slot button, and lets the player tap a saved slot to replace it.
                    case "no_empty_slot":
                        {
                            // Called with the tapped slot's story id and label. Confirming asks
                            // the server to overwrite that slot with the current story, and
                            // declining offers to buy a slot instead.
                            void ReplaceCheckpoint(int storyId, string label)
                            {
                                state.DialogBuilder.NewConfirmDialogWithNotShowAgain(new UIConfirm.SetupParam
                                {
                                    title = "บันทึกเช็กพอยต์",
                                    content =
                                    "จุดเช็กพอยต์ของคุณเต็ม\n" +
                                    "คุณต้องการแทนที่จุดเช็กพอยต์หรือไม่\n" +
                                    "<color=#FE5F59>การแทนที่จุดเช็กพอยต์จะทำให้ข้อมูลเก่าหายไป</color>",
                                    onConfirm = () =>
                                    {
                                        NetworkHelper.SendReplaceCheckpoint((uint)state.GetStoryId(), (uint)storyId, label);
                                        CloseCheckpointDialog();
                                    },
                                    onClose = () =>
                                    {
                                        state.DialogBuilder.NewConfirmPurchaseWithCurrencyDialog(
                                            title: "แจ้งเตือน",
                                            content: "คุณต้องการซื้อจุดเช็กพอยต์เพิ่มหรือไม่",
                                            onConfirm: OnUnlockCheckpoint,
                                            confirmBtnText: $"ซื้อเลย {checkpoint.UnlockCost}",
                                            currency: GameType.CurrencyType.Diamond
                                        );
                                    },
                                    confirmBtnText = "แทนที่จุดเช็กพอยต์",
                                    cancelBtnText = "ซื้อจุดเช็กพอยต์เพิ่ม"
                                }, 1, "replace_checkpoint", "บันทึกทุกครั้ง และไม่แสดงอีกวันนี้", false);
                            }

                            // Buy-slot confirm. It unlocks directly when non-free diamonds cover
                            // the cost, otherwise through the purchase flow, and closes the
                            // full-slot dialog either way.
                            void OnUnlockCheckpoint()
                            {
                                if (state.GameState.GetWallet().GetNonFreeDiamond() >= checkpoint.UnlockCost)
                                {
                                    SendUnlockAndSaveCheckpoint();
                                }
                                else
                                {
                                    OnInsufficientPurchase(SendUnlockAndSaveCheckpoint);
                                }
                                CloseCheckpointDialog();
                            }

                            state.DialogBuilder.NewCheckpointFullDialog(new CheckpointCategory.SetupParam
                            {
                                checkpointDatas = checkpoint.Data,
                                addSlotCost = checkpoint.UnlockCost,
                                slotCount = checkpoint.SlotCount,
                                savedSlotClickMode = 1,
                                enableEmptyClick = false,
                                showAddSlot = true,
                                onAddClick = ConfirmUnlockCheckpoint,
                                onSavedSlotClick = ReplaceCheckpoint
                            }, onClose: null,
                            callback: (ui) =>
                            {
                                // Kept so later requests can close this dialog.
                                checkpointUI = ui;
                            }
                            );
                        }
                        break;
                    // The player cannot cover the save's cost, so the plain save is retried after
                    // a purchase.
                    case "not_enough_cost":
                        void SendSaveCheckpoint()
                        {
                            NetworkHelper.SendSaveCheckpoint((uint)state.GetStoryId());
                            CloseCheckpointDialog();
                        }

                        OnInsufficientPurchase(SendSaveCheckpoint);
                        break;
                    // Any other reason offers a retry of the plain save. Cancelling does nothing
                    // more and leaves foundCheckpoint set.
                    default:
                        state.DialogBuilder.NewConfirmDialog(
                            "แจ้งเตือน",
                            "เกิดข้อผิดพลาดขณะบันทึกเช็กพอยต์",
                            () =>
                            {
                                NetworkHelper.SendSaveCheckpoint((uint)state.GetStoryId());
                                CloseCheckpointDialog();
                            },
                            null,
                            "ลองอีกครั้ง",
                            "ยกเลิก"
                        );
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The server refused a paid read for lack of tickets. The player can buy tickets, open the
    /// ticket shop or watch an ad. A completed purchase reopens the play-next dialog with the same
    /// story, cost and ad count plus the last stored storyStatus.
    /// </summary>
    void OnRecvRequestReadWithInsufficientTicket(System.UInt32 story_id, System.UInt64 ticket_cost, System.UInt64 ads_remain)
    {
        // Fixed language code, used only in the ad action tag below.
        string language = "th";

        // Reports the ad outcome as a word: finished, closed, skipped or failed. When no reward ad
        // is ready, it shows a notice and never calls back.
        void OnAds(Action<string> callback)
        {
            
            if (!RewardAds.IsReady)
            {
                state.DialogBuilder.NewNoticeDialog("ไม่ได้รับข้อมูลวิดีโอ\nเปิดเกมใหม่เพื่อลองอีกครั้ง", "", null);
                return;
            }

            RewardAds.Show(RewardAds.AdsChannel.EnterStory, 
                onFinished: () =>
                {
                    callback?.Invoke("finished");
                },
                onStarted: null,
                onClosed: () =>
                {
                    callback?.Invoke("closed");
                },
                onSkipped: () =>
                {
                    callback?.Invoke("skipped");
                },
                onFailed: (string message) =>
                {
                    state.DialogBuilder.NewNoticeDialog("ดูวิดีโอไม่สำเร็จ\nโปรดลองใหม่ภายหลัง", "", null);
                    callback?.Invoke("failed");
                },
                action: $"enter_story/{language}/{story_id}"
            );
        }

        // The ticket cost is narrowed to int for the currency dialog.
        Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam
        {
            CurrencyType = GameType.CurrencyType.Ticket,
            Cost = (int)ticket_cost,
            GameState = state.GameState,
            Database = state.Database,
            IAP = state.IAP,
            DialogBuilder = state.DialogBuilder,
            OnOpenShop = () =>
            {
                ChangeSceneController.OpenShop(ShopCategory.Ticket);
            },
            OnPurchased = () =>
            {
                OnRecvShowPlayNextDialog(story_id, ticket_cost, ads_remain, storyStatus);
            },
            OnAds = OnAds
        });
        UILoading.Close();
    }

    /// <summary>
    /// End-of-room dialog with a read-next option. Cost and status are stored for the
    /// insufficient-ticket path. The language sent with read requests is the enum name of the
    /// language index saved for this story, or index 0 when none was saved. The created dialog is
    /// kept in uiEndRoom so token updates can refresh it.
    /// </summary>
    void OnRecvShowPlayNextDialog(System.UInt32 story_id, System.UInt64 cost, System.UInt64 adsRemain, uint story_status)
    {
        Wallet wallet = state.GameState.GetWallet();
        nextRoomCost = cost;
        storyStatus = story_status;

        int language_index = PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)story_id), 0);
        Language code = (Language)language_index;
        string language = code.ToString();

        UILoading.Close();
        state.DialogBuilder.NewEndRoomWithPlayNextDialog(new UIEndRoom.SetupParam
        {
            gameState = state.GameState,
            storyId = (int)story_id,
            cost = (int)cost,
            storyStatus = (int)story_status,
            onExitRoom = () =>
            {
                // Exiting from this dialog goes straight to the server, skipping the checkpoint,
                // exit-image and interstitial steps of ExitRoom.
                GameFirebase.ExitRoom((int)story_id);
                NetworkHelper.SendExitRoom();
            },
            onReadNext = () =>
            {
                // Read-next takes the first route that applies. It sends a free read while the
                // stored pass time is still ahead. It sends a currency-checked read when ad tokens
                // do not cover the cost. It sends an ads read without a video when a no-ads timer
                // is set. Otherwise it shows a rewarded video.
                var passTimer = state.GameState.GetStoryPassCooldownTimer((int)story_id);
                if (passTimer != null)
                {
                    var timeLeft = passTimer.Value - DateTime.Now;

                    if (timeLeft.TotalSeconds > 0)
                    {
                        NetworkHelper.SendRequestFreeReadWithLanguage(story_id, language);
                        return;
                    }
                }

                // A cost of 0 never counts as covered. Example: cost 3 with 2 tokens gives false
                // and a currency-checked read, while cost 3 with 5 tokens goes on to the ad
                // routes.
                bool has_token = cost > 0 && (ulong)wallet.GetAdsReadStoryToken() >= cost;

                if (!has_token)
                {
                    GameFirebase.ContinueRead((int)story_id);

                    NetworkHelper.SendRequestReadCheckCurrencyWithLanguage(story_id, language);
                    return;
                }

                DateTime? timer = state.GameState.GetNoAdsTimer();
                // Any non-null timer with a nonzero tick value counts, and the ads read is
                // requested without showing a video.
                if (timer != null && timer.Value.Ticks > 0)
                {
                    NetworkHelper.SendRequestAdsReadWithLanguage(story_id, language);
                    return;
                }

                var resultAdsChannelTag = $"enter_story/{language}/{story_id}";
                var showAdsParam = new VideoAdsUtility.ShowAdsParam
                {
                    action = resultAdsChannelTag,
                    onStartShowAds = () =>
                    {
                        GameFirebase.ReadWithAds((int)story_id, "in_game");
                    },
                    onWatchAdsFinish = () =>
                    {
                        // Finishing the video records it in GameState and shows the loading
                        // indicator; handlers such as OnRecvShowPlayNextDialog close it again.
                        GameFirebase.ReadWithAds((int)story_id, "in_game", true);
                        state.GameState.SetWatchAdsFinish();
                        UILoading.Show();
                    },
                    onAdsNotReady = () =>
                    {
                        GameFirebase.ReadWithInsufficientAds((int)story_id, "in_game");
                    },
                    onAdsNotSupport = () =>
                    {
                        // Platforms without ad support fall back to the currency-checked read.
                        GameFirebase.ContinueRead((int)story_id);

                        NetworkHelper.SendRequestReadCheckCurrencyWithLanguage(story_id, language);
                    },
                    onAdsFailed = () =>
                    {
                        state.DialogBuilder.NewNoticeDialog("ดูวิดีโอไม่สำเร็จ\nโปรดลองใหม่ภายหลัง", "", null);
                    }
                };

                VideoAdsUtility.ShowVideoAds(RewardAds.AdsChannel.EnterStory, showAdsParam);
            },
            onRequestReadTicket = () =>
            {
                NetworkHelper.SendRequestReadCheckCurrencyWithLanguage(story_id, language);
            },
            onRecommendStory = () =>
            {
                GameFirebase.EndRoomRecommendButton();
                NetworkHelper.SendExitRoomToRecommend(story_id);
            }
        },
        (ui) => uiEndRoom = ui
        );
    }

    /// <summary>
    /// Per-story diamonds are stored only for the current story, but the header total is refreshed
    /// for any story id.
    /// </summary>
    void OnUpdateStoryCurrencies(System.UInt64 story_id, StoryCurrencies currencies)
    {
        if (story_id == state.GetStoryId())
            state.GameState.GetWallet().SetDiamondStory(story_id, (int)currencies.diamond);
        UpdateDiamondUI();
    }


    /// <summary>
    /// Shows the wallet's total diamonds in the chat header when the chat exists.
    /// </summary>
    void UpdateDiamondUI()
    {
        var diamon = state.GameState.GetWallet().GetTotalDiamond();
        if (this.chat != null)
        {
            this.chat.UpdateDiamond(diamon);
        }
    }

    /// <summary>
    /// An id that casts to -1 means no story. Otherwise the id is stored, the chapter start is
    /// reported through GameFirebase with the room name, and the server is asked to prepare
    /// checkpoint saving for it.
    /// </summary>
    void OnRecvStoryId(System.UInt64 story_id)
    {
        if (this.state != null && (int)story_id != -1)
        {
            state.SetStoryId(story_id);
            GameFirebase.StoryBeginChapter((int)story_id, state.RoomName);

            NetworkHelper.SendPrepareSaveCheckpoint((uint)state.GetStoryId());
        }
    }

    /// <summary>
    /// Empty arrays show nothing. Each entry's icon is loaded only when the overlay asks for it.
    /// Because f is declared inside the loop, each closure keeps its own entry. A null image name
    /// is passed as an empty string.
    /// </summary>
    void OnRecvFeedbackRelation(FeedbackRelationData[] feedbacks)
    {
        if (feedbacks.Length == 0)
            return;
        var feedbackArr = new UIFeedbackRelation.ShowFeedbackRelationData[feedbacks.Length];
        for (int i = 0; i < feedbacks.Length; i++)
        {
            var f = feedbacks[i];
            var param = new UIFeedbackRelation.ShowFeedbackRelationData
            {
                message = f.message,
                image = (callback) =>
                {
                    state.AssetsLoader.LoadRelationIcon(f.image ?? "", callback);
                }
            };
            feedbackArr[i] = param;
        }

        if (feedbackRelation != null)
        {
            feedbackRelation.Show(feedbackArr);
        }
    }

    /// <summary>
    /// With a checkpoint pending, exit waits for the server's reply in
    /// OnRecvCanSaveCheckpointResult. The room's exit images play before leaving unless
    /// ignoreImageOnExit is set.
    /// </summary>
    void ExitRoom(bool ignoreImageOnExit = false)
    {
        // Checkpoint handling comes before exit images and leaving. The loading indicator stays up
        // until the server's can-save reply closes it.
        if (foundCheckpoint)
        {
            UILoading.Show();
            NetworkHelper.SendCheckSaveCheckpoint((uint)state.GetStoryId());
        }
        else if (!ignoreImageOnExit && state.ImageOnExitList.Count != 0)
        {
            // A black background is added and the images play. The completion callback calls
            // ExitRoom(true), so the images are not shown twice.
            Instantiate(Resources.Load<GameObject>(UIBlackBGPath));
            StartCoroutine(Utility.PlayImageOnExit(state.ImageOnExitList, DelayImageOnExit, () => ExitRoom(true), () => CommandForTest.OnImageOnExit()));
        }
        else
        {
            SendExitRoom();
            // The local story state is also told to exit when one exists.
            if (state.LocalStoryStateHelper != null)
            {
                state.LocalStoryStateHelper.ExitRoom();
            }
        }
    }

    /// <summary>
    /// With a no-ads timer set, the room is left at once. Otherwise the interstitial ad is shown
    /// first, and leaving happens in its completion callback.
    /// </summary>
    void SendExitRoom()
    {
        DateTime? timer = state.GameState.GetNoAdsTimer();
        if (timer != null && timer.Value.Ticks > 0)
        {
            CallExitRoom();
            return;
        }

        InterstitialAdsUtility.Show(() =>
        {
            CallExitRoom();
        });
    }

    void CallExitRoom()
    {
        // The story tool's editor controller, if one is in the scene, returns to its home;
        // otherwise exit_room goes to the server.
        EditorController editorController = FindFirstObjectByType(typeof(EditorController)) as EditorController;
        if (editorController)
        {
            editorController.LoadEditorScene();
        }
        else
        {
            GameFirebase.ExitRoom((int)state.GetStoryId());
            NetworkHelper.SendExitRoom();
        }
    }

    /// <summary>
    /// Detaches the same handlers SetupPacketReceiver attached, so packets arriving after the scene
    /// is gone no longer reach this object.
    /// </summary>
    private void OnDestroy()
    {
        if (state.Receiver == null)
            return;
        state.Receiver.OnUpdateStoryCurrencies -= OnUpdateStoryCurrencies;
        state.Receiver.OnUpdateDiamond -= OnUpdateDiamond;
        state.Receiver.OnRequestReadWithInsufficientTicket -= OnRecvRequestReadWithInsufficientTicket;
        state.Receiver.OnCurrentStoryId -= OnRecvStoryId;
        state.Receiver.OnFeedbackRelation -= OnRecvFeedbackRelation;
        state.Receiver.OnShowPlayNextDialog -= OnRecvShowPlayNextDialog;
        state.Receiver.OnUpdateAdsReadToken -= OnUpdateAdsReadToken;
        state.Receiver.OnCanSaveCheckpointResult -= OnRecvCanSaveCheckpointResult;
        state.Receiver.OnSaveCheckpointResult -= OnRecvSaveCheckpointResult;
    }



    /// <summary>
    /// Theme settings for one header button. loadImage stays null when the theme names no custom
    /// image; otherwise it fetches the sprite on demand through the given callback.
    /// </summary>
    struct ButtonHeaderData
    {
        public Action<System.Action<Sprite>> loadImage;
        public Color color;
    }

    /// <summary>
    /// All header settings passed to LoadChatTheme as one value.
    /// </summary>
    struct HeaderButtonComponentDatas
    {
        public Color textColor;
        public ButtonHeaderData playButtonData;
        public ButtonHeaderData pauseButtonData;
        public ButtonHeaderData backButtonData;
        public ButtonHeaderData exitButtonData;
        public ButtonHeaderData skipButtonData;
    }
}
