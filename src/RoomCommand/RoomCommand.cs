/*
 * Holds the command objects, each implementing ICommand, that carry the values for one scripted
 * step: scene layers, sound, novel and chat messages, choices, delays and jumps. Almost all of
 * them are set once in the constructor and read only afterwards. Several visual and audio commands
 * share one rule: IsEmpty is true when the value is null or exactly the Const.Empty string.
 * ChoiceData holds one option of a choice command. GotoWithConditionCommand is the only command
 * with logic of its own; it picks a jump label by testing conditions in order through
 * StoryConditionHelper.
 */
using System;
using System.Collections.Generic;

namespace RoomCommand
{
    /// <summary>
    /// Holds the shared sentinel string; the protected constructor means it can only be created
    /// through a derived class.
    /// </summary>
    class Const
    {
        /// <summary>
        /// Every IsEmpty check below compares against this with string.Equals, which is ordinal and
        /// case-sensitive, so "Empty" or " empty" do not count as empty.
        /// </summary>
        public const string Empty = "empty";

        protected Const()
        {
        }
    }

    /// <summary>
    /// Has no members of its own, so the command is told apart by its type alone, as is
    /// CheckpointCommand below.
    /// </summary>
    public class EndRoomCommand :
        ICommand
    {
    }

    public class CheckpointCommand :
        ICommand
    {
    }


    public class ImageOnExit :
        ICommand
    {
        public IReadOnlyList<string> Image { get; }
        /// <summary>
        /// Stores the passed list itself, not a copy, so later changes the caller makes to that
        /// list show through Image.
        /// </summary>
        public ImageOnExit(List<string> image)
        {
            Image = image;
        }
    }

    public class EffectCommand :
        ICommand
    {
        public IReadOnlyList<(string euect, bool associatedRemove)> Effect { get; }
        /// <summary>
        /// Like ImageOnExit, keeps a reference to the caller's list rather than copying it.
        /// </summary>
        public EffectCommand(List <(string, bool)> effect)
        {
            Effect = effect;
        }
    }

    public class BGCommand :
        ICommand
    {
        /// <summary>
        /// The null-conditional yields null when BG is null and ?? turns that into true; so null
        /// gives true, "empty" gives true, and any other name gives false.
        /// </summary>
        public bool IsEmpty => BG?.Equals(Const.Empty) ?? true;
        public string BG { get; }

        public BGCommand(string bg)
        {
            BG = bg;
        }
    }

    public class FGCommand :
        ICommand
    {
        public bool IsEmpty => FG?.Equals(Const.Empty) ?? true;
        public string FG { get; }

        public FGCommand(string fg)
        {
            FG = fg;
        }
    }    
    
    public class FGMiniCommand :
        ICommand
    {
        public bool IsEmpty => FGMini?.Equals(Const.Empty) ?? true;
        public string FGMini { get; }

        public FGMiniCommand(string fg)
        {
            FGMini = fg;
        }
    }

    public class MusicCommand :
        ICommand
    {
        public bool IsEmpty => Music?.Equals(Const.Empty) ?? true;
        public string Music { get; }

        /// <summary>
        /// With no argument the music is Const.Empty, so new MusicCommand() reports IsEmpty as
        /// true.
        /// </summary>
        public MusicCommand(string music = Const.Empty)
        {
            Music = music;
        }
    }

    public class SoundCommand :
        ICommand
    {
        /// <summary>
        /// Unlike its neighbours it has no IsEmpty check, so an "empty" value here is passed on as
        /// an ordinary name.
        /// </summary>
        public string Sound { get; }

        public SoundCommand(string sound)
        {
            Sound = sound;
        }
    }


    public class CGCommand :
        ICommand
    {
        /// <summary>
        /// Looks only at CG; Sound and Music are carried alongside and may be set even when the CG
        /// itself counts as empty.
        /// </summary>
        public bool IsEmpty => CG?.Equals(Const.Empty) ?? true;
        public string CG { get; }
        public bool Fade { get; }
        public string Sound { get; }
        public string Music { get; }
        public CGCommand(string cg, bool fade, string sound, string music)
        {
            CG = cg;
            Fade = fade;
            Sound = sound;
            Music = music;
        }
    }

    public class NovelImageCommand :
        ICommand
    {
        public bool IsEmpty => Image?.Equals(Const.Empty) ?? true;
        public string Image { get; }
        public NovelImageCommand(string image)
        {
            Image = image;
        }
    }

    public class NovelMessageCommand :
        ICommand
    {
        public string Message { get; }
        public string Character { get; }
        public string OverrideName { get; }
        public NovelMessageCommand(string message, string character, string overrideName)
        {
            Message = message;
            Character = character;
            OverrideName = overrideName;
        }
    }

    public class NovelHideMessageCommand :
        ICommand
    {
        public NovelHideMessageCommand()
        {
        }
    }

    public class ShakeCommand :
        ICommand
    {
        public enum Position
        {
            Left,
            Center,
            Right,
            Me
        }
        public Position Shake { get; }
        public ShakeCommand(Position shake)
        {
            Shake = shake;
        }
    }

    public class DelayCommand :
        ICommand
    {
        public float Delay { get; }
        public DelayCommand(float delay)
        {
            Delay = delay;
        }
    }

    public class NovelChoiceCommand :
        ICommand
    {
        public ChoiceData[] Choice { get; }
        public string Character { get; }
        public string State { get; }
        /// <summary>
        /// State falls back to the empty string when omitted, the same default ChatChoiceCommand
        /// uses.
        /// </summary>
        public NovelChoiceCommand(ChoiceData[] choice, string character, string state = "")
        {
            Choice = choice;
            Character = character;
            State = state;
        }
    }

    public class NovelCharacterCommand :
        ICommand
    {
        public enum Position
        {
            Left,
            Center,
            Right
        }
        public bool IsEmpty => Character?.Equals(Const.Empty) ?? true;
        public string Character { get; }
        public Position PositionSlot { get; }
        public string Act { get; }
        public string Transition { get; }
        public NovelCharacterCommand(string character, Position position, string act, string transition)
        {
            Character = character;
            PositionSlot = position;
            Act = act;
            Transition = transition;
        }
    }

    public class ChatStickerCommand :
        ICommand
    {
        public string Avatar { get; }
        public string Sticker { get; }
        public float Delay { get; }
        public string OverrideName { get; }
        /// <summary>
        /// The sticker comes before the avatar, the reverse of the assignment order, so callers
        /// must follow the parameter order.
        /// </summary>
        public ChatStickerCommand(string sticker, string avatar, float delay, string overrideName)
        {
            Avatar = avatar;
            Sticker = sticker;
            Delay = delay;
            OverrideName = overrideName;
        }
    }

    public class ChatImageCommand :
        ICommand
    {
        public string Avatar { get; }
        public string Image { get; }
        public float Delay { get; }
        public string OverrideName { get; }
        /// <summary>
        /// As with stickers, the image is the first argument and the avatar the second.
        /// </summary>
        public ChatImageCommand(string image, string avatar, float delay, string overrideName)
        {
            Avatar = avatar;
            Image = image;
            Delay = delay;
            OverrideName = overrideName;
        }
    }

    public class ChatSystemMessageCommand :
        ICommand
    {
        public string Message { get; }
        public string Frame { get; }
        public float Delay { get; }
        public ChatSystemMessageCommand(string message, string frame, float delay)
        {
            Message = message;
            Frame = frame;
            Delay = delay;
        }
    }

    public class ChatMessageCommand :
        ICommand
    {
        public string Avatar { get; }
        public string Message { get; }
        public string Frame { get; }
        public float Delay { get; }
        public string OverrideName { get; }
        public string[] Style { get; }
        /// <summary>
        /// The message comes first and the avatar second; the style array is kept as passed, not
        /// copied.
        /// </summary>
        public ChatMessageCommand(string message, string avatar, string frame, float delay, string overrideName, string[] style)
        {
            Avatar = avatar;
            Message = message;
            Frame = frame;
            Delay = delay;
            OverrideName = overrideName;
            Style = style;
        }
    }

    public class ChatChoiceCommand :
        ICommand
    {
        public ChoiceData[] Choice { get; }
        public string Avatar { get; }
        public float Delay { get; }
        public string State { get; }
        public ChatChoiceCommand(ChoiceData[] choice, string avatar, float delay, string state = "")
        {
            Choice = choice;
            Avatar = avatar;
            Delay = delay;
            State = state;
        }
    }

    public class ChatBG :
        ICommand
    {
        public bool IsEmpty => BG?.Equals(Const.Empty) ?? true;
        public string BG { get; }
        public ChatBG(string bg)
        {
            BG = bg;
        }
    }

    public class ChatModeCommand :
        ICommand
    {
        public ChatMode chatMode { get; }
        /// <summary>
        /// Enum.TryParse matches names case-sensitively; null, unknown or differently cased text
        /// falls back to ChatMode.regular instead of throwing.
        /// </summary>
        public ChatModeCommand(string mode)
        {
            if (Enum.TryParse(mode, out ChatMode result))
                chatMode = result;
            else
                chatMode = ChatMode.regular;

        }
    }

    public class ChatTypingCommand :
        ICommand
    {
        public string Avatar { get; }
        public string OverrideName { get; }
        public float Delay { get; }
        public bool Stop { get; }
        public ChatTypingCommand(string avatar, string overrideName, float delay, bool stop)
        {
            Avatar = avatar;
            OverrideName = overrideName;
            Delay = delay;
            Stop = stop;
        }
    }

    public class OverrideAvatarCommand :
        ICommand
    {
        public string OverrideAvatar { get; }
        public string Avatar { get; }
        /// <summary>
        /// The second argument, named image, becomes Avatar, while override_avatar becomes
        /// OverrideAvatar.
        /// </summary>
        public OverrideAvatarCommand(string override_avatar, string image)
        {
            OverrideAvatar = override_avatar;
            Avatar = image;
        }
    }

    public class GotoCommand :
        ICommand
    {
        public string label { get;  }
        public GotoCommand(string label)
        {
            this.label = label;
        }
    }

    public class GotoWithConditionCommand
        : ICommand
    {
        /// <summary>
        /// The initializer's empty list is replaced by the constructor, so conditions is the very
        /// list the caller passed in.
        /// </summary>
        public List<string> conditions { get; } = new List<string>();
        public GotoWithConditionCommand(List<string> conditions)
        {
            this.conditions = conditions;
        }

        /// <summary>
        /// Walks entries written as "label" or "label if condition" in order. It returns the label
        /// of the first entry that has no condition, whose condition CheckCondition accepts, or
        /// that is last. For ["a if x", "b if y", "c"]: if x fails and y holds it returns "b"; if
        /// both fail it returns "c". An empty list returns the empty string.
        /// </summary>
        public string GetLabel()
        {
            var split_condition_symbol = new[] { " if " };
            for (int i = 0; i < conditions.Count; ++i)
            {
                // Splits on " if " with its spaces, so a word merely containing "if" is not a
                // separator; text after a second " if " is never read, since only parts 0 and 1
                // are used.
                var split_label_with_condition = conditions[i].Split(split_condition_symbol, StringSplitOptions.None);
                string label = split_label_with_condition[0];
                // The last entry's condition is never tested, so that entry acts as the fallback
                // label even when it is written with a condition.
                if (split_label_with_condition.Length == 1 || i == conditions.Count - 1)
                {
                    return label;
                }
                else
                {
                    // Trimmed so stray spaces around the condition do not reach the checker; the
                    // label part is used untrimmed.
                    string condition = split_label_with_condition[1].Trim();

                    if (StoryConditionHelper.CheckCondition(condition))
                    {
                        return label;
                    }
                }
            }
            return "";

        }
    }

    public class ConclusionImageCommand :
        ICommand
    {
        public string Image { get; }
        public float Delay { get; }
        public ConclusionImageCommand(string image, float delay)
        {
            Image = image;
            Delay = delay;
        }
    }

    public class ConclusionMessageCommand :
        ICommand
    {
        public string Message { get; }

        public string Frame { get; }
        public float Delay { get; }

        public ConclusionMessageCommand(string message, string frame, float delay, params object[] args)
        {
            Message = message;
            Frame = frame;
            Delay = delay;
        }
    }

    public class LightNovelMessageCommand :
        ICommand
    {
        public string Message { get; }
        public string Align { get; }

        public LightNovelMessageCommand(string message, string align)
        {
            Message = message;
            Align = align;
        }
    }

    public class LightNovelImgCommand :
        ICommand
    {
        public string Image { get; }
        /// <summary>
        /// Stays 0 until SetWidth is called; IsDefaultWidth tells an unset width from one
        /// explicitly set to 0.
        /// </summary>
        public float Width { get; private set; }
        public float Height { get; private set; }

        public bool IsDefaultWidth { get; private set; } = true;
        public bool IsDefaultHeight { get; private set; } = true;

        public LightNovelImgCommand(string image)
        {
            Image = image;
        }

        /// <summary>
        /// Any call, even with 0, marks the width as no longer default.
        /// </summary>
        public void SetWidth(float value)
        {
            Width = value;
            IsDefaultWidth = false;
        }

        /// <summary>
        /// Mirrors SetWidth: Height takes the value and IsDefaultHeight becomes false.
        /// </summary>
        public void SetHeight(float value)
        {
            Height = value;
            IsDefaultHeight = false;
        }
    }

    public class ChoiceData
    {
        public string Choice { get; }
        public int Cost { get; }
        public string OverrideMessage { get; }
        public string[] Goto { get; }
        public string[] Update { get; }

        /// <summary>
        /// Parameters come in the order choice, override message, cost, goto labels, update
        /// entries, which differs from the property order; the arrays are stored as passed.
        /// </summary>
        public ChoiceData(string choice, string override_msg, int cost, string[] go, string[] update)
        {
            Choice = choice;
            OverrideMessage = override_msg;
            Cost = cost;
            Goto = go;
            Update = update;
        }
    }
}
