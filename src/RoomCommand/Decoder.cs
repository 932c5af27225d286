/*
 * Turns YAML story scripts into arrays of ICommand objects for three story styles: novel, chat and
 * light novel. A script is a YAML sequence of mappings. Each mapping is deserialized into a
 * dictionary, given a type string, and passed to one decoder lambda looked up in that style's
 * table. Every decoder receives the mapping and a string filter that is applied to some
 * player-facing text. Chat and novel scripts go through LocalDecode, which works out each entry's
 * type from the keys it holds, records label positions and loads everything into LocalStoryHelper.
 * Light novel scripts go through Decode, which needs an explicit type key and returns every
 * decoded command directly.
 */
using System;
using System.Collections.Generic;
using YamlDotNet.Serialization;
using UnityEngine;

namespace RoomCommand
{
    public static class Decoder
    {
        #region Decoder

        private const double ChatDelayDefault = 1.0;
        /// <summary>
        /// Reading speed used to derive a chat message's delay when none is given. For example, a
        /// 50-character message gives 50 / 20 = 2.5 seconds.
        /// </summary>
        private const double ChatCharPerSec = 20.0;
        /// <summary>
        /// Lower and upper bounds, in seconds, for the derived chat delay. The next constant is the
        /// upper bound, so any derived value ends up between 1 and 4.
        /// </summary>
        private const double ChatDelayMin = 1.0;
        private const double ChatDelayMax = 4.0;
        
        /// <summary>
        /// Every decoder has the same shape: x is the deserialized mapping for one script entry and
        /// y is the text filter. This one ignores both and only marks the end of a room.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> endRoomCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) => new EndRoomCommand();

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> checkpointCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) => new CheckpointCommand();

        /// <summary>
        /// Copies each item of an image_on_exit sequence as a string. If the value is a single
        /// scalar rather than a list, the list stays empty. The key must exist, because indexing a
        /// missing key on the deserialized Dictionary throws KeyNotFoundException.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> imageOnExitCommandDecoder = 
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                List<string> ImageOnExitList = new List<string>();
                if (x["image_on_exit"] is List<object> imgs)
                {
                    foreach (var img in imgs)
                    {
                        ImageOnExitList.Add(img.ToString());
                    }
                }

                return new ImageOnExit(ImageOnExitList);
            };

        /// <summary>
        /// Reads effect as a mapping from effect name to an integer and reduces each integer to on
        /// or off. For example, {rain: 1, snow: 0} gives [(rain, true), (snow, false)], and
        /// negative numbers also give false. A value that is not an integer is logged and left out
        /// rather than defaulted.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> effectCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                List<(string name, bool rate)> effectBool = new List<(string name, bool rate)>();
                if (x["effect"] is Dictionary<object, object> dicts)
                {
                    foreach (var kp in dicts)
                    {
                        if (!int.TryParse(kp.Value.ToString(), out var rate))
                        {
                            Debug.LogError($"effect value invalid {kp.Value.ToString()}");
                        }
                        else
                        {
                            effectBool.Add((kp.Key.ToString(), rate > 0));
                        }
                    }
                }

                return new EffectCommand(effectBool);
            };

        /// <summary>
        /// The ?. and ?? only cover a key whose YAML value is null, which becomes an empty string.
        /// A key that is missing entirely still throws on the indexer. The same holds for the
        /// foreground, music and sound decoders below.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> bgCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new BGCommand(x["background"]?.ToString() ?? "");

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> fgCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new FGCommand(x["foreground"]?.ToString() ?? "");

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> fgminiCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new FGMiniCommand(x["foregroundmini"]?.ToString() ?? "");

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> musicCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new MusicCommand(x["music"]?.ToString() ?? "");

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> soundCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new SoundCommand(x["sound"]?.ToString() ?? "");

        /// <summary>
        /// Fade is on when the fade value is null or parses to exactly 1, so "0", "2" and "yes" all
        /// turn it off. LocalDecode adds fade = 1 before this runs when the entry has no fade key,
        /// so the indexer finds it. The sound and music keys are optional and default to empty
        /// strings.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> cgCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new CGCommand(x["cg"]?.ToString() ?? "",
                    x["fade"] == null || (int.TryParse(x["fade"].ToString(), out var fade) && fade == 1),
                    x.ContainsKey("sound") ? x["sound"].ToString() : "",
                    x.ContainsKey("music") ? x["music"].ToString() : "");

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> novelImageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) => new NovelImageCommand(x["image"]?.ToString() ?? "");

        /// <summary>
        /// Only the message text goes through the filter y; the character name and override_name do
        /// not. Both msg and character must be present as keys, while override_name may be absent.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> novelMessageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                string orrideName = "";
                if(x.ContainsKey("override_name"))
                    orrideName = x["override_name"]?.ToString() ?? "";
                return new NovelMessageCommand(y(x["msg"]?.ToString() ?? ""), x["character"]?.ToString() ?? "", orrideName);
            };

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> novelHideMessageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) => new NovelHideMessageCommand();

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> shakeCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // Me is the starting value, so an unknown position text logs an error and still
                // produces a command that shakes Me.
                ShakeCommand.Position position = ShakeCommand.Position.Me;
                string posText = x["shake"]?.ToString() ?? "";
                switch (posText)
                {
                    case "me": position = ShakeCommand.Position.Me; break;
                    case "left": position = ShakeCommand.Position.Left; break;
                    case "center": position = ShakeCommand.Position.Center; break;
                    case "right": position = ShakeCommand.Position.Right; break;
                    default: Debug.LogErrorFormat("shake position invalid {0}", posText); break;
                }

                return new ShakeCommand(position);
            };

        /// <summary>
        /// A delay that cannot be parsed as a float, including a null value, becomes 0 seconds
        /// instead of failing.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> delayCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new DelayCommand(float.TryParse(x["delay"]?.ToString() ?? "", out var delay) ? delay : 0.0f);

        /// <summary>
        /// An absent state key and a state key with a null value both give a null state. In both
        /// cases state is null rather than an empty string.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> novelChoiceCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
                new NovelChoiceCommand(ChoiceCommandDecoder(x).ToArray(), x["character"]?.ToString() ?? "",x.ContainsKey("state") ? x["state"]?.ToString() : null);

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> novelCharacterCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // Position defaults to Center when the key is absent. Unknown position text also
                // silently stays Center, unlike the shake decoder, which logs an error.
                NovelCharacterCommand.Position position = NovelCharacterCommand.Position.Center;
                if (x.ContainsKey("position"))
                {
                    string posText = x["position"]?.ToString() ?? "";
                    switch (posText)
                    {
                        case "left": position = NovelCharacterCommand.Position.Left; break;
                        case "right": position = NovelCharacterCommand.Position.Right; break;
                        case "center": break;
                    }
                }

                string act = "";
                if (x.ContainsKey("act"))
                {
                    act = x["act"]?.ToString() ?? "";
                }

                // Transition stays null when the key is absent but becomes an empty string when
                // the key is present with a null value. This keeps "not given" distinguishable
                // from "given but empty".
                string transition = null;
                if (x.ContainsKey("transition"))
                {
                    transition = x["transition"]?.ToString() ?? "";
                }

                return new NovelCharacterCommand(x["character"]?.ToString() ?? "", position, act, transition);
            };
        
        //---------Chat---------
        
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> chatStickerCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // Sticker delay defaults to 1 second when absent, and also when the value cannot
                // be parsed. The sticker and avatar keys are required; override_name is optional.
                float delay = 1.0f;
                string overridename = "";
                if (x.ContainsKey("delay"))
                    delay = float.TryParse(x["delay"]?.ToString() ?? "", out var time) ? time : 1.0f;
                if (x.ContainsKey("override_name"))
                    overridename = x["override_name"]?.ToString() ?? "";
                return new ChatStickerCommand(x["sticker"]?.ToString() ?? "", x["avatar"]?.ToString() ?? "",delay,overridename);
            };

        /// <summary>
        /// Same delay and override rules as the sticker decoder, except that avatar is optional
        /// here and defaults to an empty string.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> chatImageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                float delay = 1.0f;
                string overridename = "";
                if (x.ContainsKey("delay"))
                    delay = float.TryParse(x["delay"]?.ToString() ?? "", out var time) ? time : 1.0f;
                if (x.ContainsKey("override_name"))
                    overridename = x["override_name"]?.ToString() ?? "";
                return new ChatImageCommand(x["image"]?.ToString() ?? "", x.ContainsKey("avatar") ? x["avatar"].ToString() : ""
                    , delay,overridename);
            };

        /// <summary>
        /// System lines pass their text through the filter and always use the fixed speaker name
        /// "system". The delay defaults to 1 second.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> chatSystemMessageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                float delay = 1.0f;
                if (x.ContainsKey("delay"))
                    delay = float.TryParse(x["delay"]?.ToString() ?? "", out var time) ? time : 1.0f;
                
                return new ChatSystemMessageCommand(y(x["sys"]?.ToString() ?? ""),"system",delay);
            };

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> chatMessageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // A delay of 0 here means "derive from text length". That derivation happens
                // whether delay is absent, explicitly 0, or unparsable.
                float delay = 0.0f;
                string frame = "default";
                string overridename = "";
                if (x.ContainsKey("delay"))
                    delay = float.TryParse(x["delay"]?.ToString() ?? "", out var time) ? time : 0.0f;
                // Approximately is used so a parsed value such as 0.0 still counts as zero.
                if (Mathf.Approximately(delay, 0.0f))
                {
                    // Length is measured on the raw msg before filtering. For example, 30
                    // characters gives 1.5 s, 10 characters gives 0.5 s which is raised to 1 s,
                    // and 200 characters gives 10 s which is capped at 4 s. A null msg gives a
                    // length of 0 and therefore 1 s.
                    int? count = x["msg"]?.ToString()?.Length;
                    delay = (float)(count.GetValueOrDefault() / ChatCharPerSec);
                    if (delay < ChatDelayMin)
                        delay = (float)ChatDelayMin;
                    else if (delay > ChatDelayMax)
                        delay = (float)ChatDelayMax;
                }

                if (x.ContainsKey("frame"))
                    frame = x["frame"]?.ToString() ?? "default";
                if (x.ContainsKey("override_name"))
                    overridename = x["override_name"]?.ToString() ?? "";

                // Style accepts either a YAML sequence, which adds each item, or a single scalar,
                // which adds one entry. An absent style key gives an empty array.
                List<string> style = new List<string>();
                if (x.ContainsKey("style"))
                {
                    object ing = x["style"];
                    if(ing is List<object> cus)
                        foreach (var item in cus)
                        {
                            style.Add(item.ToString());
                        }
                    else
                        style.Add(ing.ToString());
                }
                
                // This runs after frame has been resolved. It applies only when the avatar is "me"
                // and the frame is still "default", turning the frame into "default-me". An
                // explicit frame such as "bubble" is left untouched.
                if ((x["avatar"]?.ToString() ?? "").Equals("me"))
                    if (frame.Equals("default"))
                        frame += "-me";
                return new ChatMessageCommand(y(x["msg"]?.ToString() ?? ""),x["avatar"]?.ToString() ?? "",frame, delay
                    ,overridename,style.ToArray());
            };
        
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> chatChoiceCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // Chat choices default to a 1-second delay. The choice list itself is built by
                // ChoiceCommandDecoder, the same helper novel choices use.
                float delay = 1.0f;
                if (x.ContainsKey("delay"))
                    delay = float.TryParse(x["delay"]?.ToString() ?? "", out var time) ? time : 1.0f;
                return new ChatChoiceCommand(ChoiceCommandDecoder(x).ToArray(),x["avatar"]?.ToString() ?? "", delay,x.ContainsKey("state") ? x["state"]?.ToString() : null);
            };
        
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> conclusionImageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // The conclusion image delay defaults to 1 second when absent or unparsable.
                float delay = 1.0f;
                if (x.ContainsKey("delay"))
                    delay = float.TryParse(x["delay"]?.ToString() ?? "", out var time) ? time : 1.0f;
                
                return new ConclusionImageCommand(x["conclusion_image"]?.ToString() ?? "",delay);
            };

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> conclusionMessageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // The delay is 0 when the key is absent but 1 when the key is present and
                // unparsable, so the two cases differ.
                float delay = 0.0f;
                if (x.ContainsKey("delay"))
                    delay = float.TryParse(x["delay"]?.ToString() ?? "", out var time) ? time : 1.0f;
                
                // Each params item is converted to a string and passed through the filter. The
                // conclusion_msg text itself is passed through unfiltered. If params is missing or
                // not a sequence, an empty argument array is used.
                if(x.ContainsKey("params") && x["params"] is List<object>)
                {
                    List<object> param = x["params"] as List<object>;
                    return new ConclusionMessageCommand(x["conclusion_msg"]?.ToString()??"","conclusion",
                        delay,Array.ConvertAll(param.ToArray(),z=> y(z.ToString())));
                }
                
                return new ConclusionMessageCommand(x["conclusion_msg"]?.ToString()??"", "conclusion",
                    delay,Array.Empty<object>());
            };
        
        /// <summary>
        /// Unlike the novel background decoder, a null value is passed on as null rather than as an
        /// empty string. The chat_mode decoder below behaves the same way.
        /// </summary>
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> chatBGCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) => new ChatBG(x["background"]?.ToString());
        
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> chatModeCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) => new ChatModeCommand(x["chat_mode"]?.ToString());
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> typingCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                float delay = 2.0f;
                string overridename = "";
                bool tempTyping = false;
                string avatar = "empty";
                if (x.ContainsKey("typing"))
                {
                    // The flag is the inverse of the typing value. "typing: true" gives false with
                    // a 2-second delay, and "typing: false" gives true with a 0.2-second delay.
                    // Convert.ToBoolean throws FormatException for strings other than true or
                    // false.
                    tempTyping = !Convert.ToBoolean(x["typing"]);
                    //set default delay when typing false
                    if (tempTyping)
                        delay = 0.2f;
                }
                if (x.ContainsKey("avatar"))
                {
                    avatar = x["avatar"].ToString();
                }
                if (x.ContainsKey("override_name"))
                {
                    overridename = x["override_name"].ToString();
                }
                if (x.ContainsKey("delay"))
                {
                    // An explicit delay replaces either default. If it cannot be parsed, TryParse
                    // writes 0 into delay, so the result is 0 seconds rather than the default.
                    float.TryParse(x["delay"].ToString(), out delay);
                }
                return new ChatTypingCommand(avatar, overridename, delay, tempTyping);
            }; 
        
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> overrideAvatarCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // The image defaults to "empty" when the key is absent. The override_avatar value
                // is passed on as is, including null.
                string img = "empty";
                if (x.ContainsKey("image"))
                {
                    img = x["image"].ToString();
                }
                return new OverrideAvatarCommand(x["override_avatar"]?.ToString(),img);
            };

        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> gotoCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // Picks one of three forms. A YAML list gives a conditional goto with one string
                // per item. A single string containing " if ", such as "ending_a if score>3",
                // splits into more than one part and gives a conditional goto with that one
                // string. Any other string gives a plain goto to that label.
                if (x["goto"] is List<object> goto_with_condition)
                {
                    List<object> l = x["goto"] as List<object>;
                    List<string> raw_condition = new List<string>();
                    foreach (var item in l)
                    {
                        raw_condition.Add(item.ToString());
                    }
                    return new GotoWithConditionCommand(raw_condition);
                }
                else if (x["goto"].ToString().Split(" if ").Length > 1)
                {
                    List<string> goto_lists = new List<string>();
                    goto_lists.Add(x["goto"].ToString());
                    return new GotoWithConditionCommand(goto_lists);
                }
                else
                    return new GotoCommand(x["goto"]?.ToString());
            };

        //---------Light Novel---------
        
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> lightNovelMessageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // Alignment is lowercased and defaults to "left-indent". The message text is not
                // passed through the filter.
                string align = x.ContainsKey("align")
                    ? x["align"].ToString().ToLower()
                    : "left-indent";
                return new LightNovelMessageCommand(x["msg"]?.ToString(), align);
            };
        private static readonly Func<IDictionary<object, object>, Func<string, string>, ICommand> lightNovelImageCommandDecoder =
            (IDictionary<object, object> x, Func<string, string> y) =>
            {
                // Width and height are applied only when their keys exist. An unparsable value
                // leaves TryParse's output at 0, and that 0 is still passed to SetWidth or
                // SetHeight.
                var cus = new LightNovelImgCommand(x["image"]?.ToString());
                if (x.ContainsKey("width"))
                {
                    float.TryParse(x["width"].ToString(), out var width);
                    cus.SetWidth(width);
                }

                if (x.ContainsKey("height"))
                {
                    float.TryParse(x["height"].ToString(), out var height);
                    cus.SetHeight(height);
                }
                return cus;
            };
        
        #region shared

        /// <summary>
        /// Maps a type string to its decoder for novel scripts. Types shared with chat reuse the
        /// same lambdas, except image and background, which map to the novel-specific image and
        /// background commands.
        /// </summary>
        private static readonly Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>>
            novelDecode =
                new Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>>()
                {
                    {"end_room", endRoomCommandDecoder},
                    {"checkpoint", checkpointCommandDecoder},
                    {"image_on_exit", imageOnExitCommandDecoder},
                    {"effect", effectCommandDecoder},
                    {"background", bgCommandDecoder},
                    {"foreground", fgCommandDecoder},
                    {"foregroundmini", fgminiCommandDecoder},
                    {"music", musicCommandDecoder},
                    {"sound", soundCommandDecoder},
                    {"cg", cgCommandDecoder},
                    {"image", novelImageCommandDecoder},
                    {"novel_msg", novelMessageCommandDecoder},
                    {"novel_hide_msg", novelHideMessageCommandDecoder},
                    {"shake", shakeCommandDecoder},
                    {"delay", delayCommandDecoder},
                    {"novel_choice", novelChoiceCommandDecoder},
                    {"character", novelCharacterCommandDecoder},
                    {"goto", gotoCommandDecoder},
                };

        /// <summary>
        /// Chat table. Here image and background map to the chat image and chat background
        /// decoders, and chat-only types such as sticker, sys, typing and conclusion are available.
        /// </summary>
        private static readonly Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>>
            chatDecode =
                new Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>>()
                {
                    {"end_room", endRoomCommandDecoder},
                    {"checkpoint", checkpointCommandDecoder},
                    {"image_on_exit", imageOnExitCommandDecoder},
                    {"effect", effectCommandDecoder},
                    {"sticker", chatStickerCommandDecoder},
                    {"image", chatImageCommandDecoder},
                    {"delay", delayCommandDecoder},
                    {"sys", chatSystemMessageCommandDecoder},
                    {"chat_msg", chatMessageCommandDecoder},
                    {"chat_choice", chatChoiceCommandDecoder},
                    {"conclusion_image", conclusionImageCommandDecoder},
                    {"conclusion_msg", conclusionMessageCommandDecoder},
                    {"background", chatBGCommandDecoder},
                    {"chat_mode", chatModeCommandDecoder},
                    {"music", musicCommandDecoder},
                    {"sound", soundCommandDecoder},
                    {"typing", typingCommandDecoder},
                    {"override_avatar", overrideAvatarCommandDecoder},
                    {"cg", cgCommandDecoder},
                    {"goto", gotoCommandDecoder},
                };

        /// <summary>
        /// Light novel scripts support only these three types. Any other type is logged by Decode
        /// and skipped.
        /// </summary>
        private static readonly Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>>
            lightNovelDecode =
                new Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>>()
                {
                    {"light_novel_msg", lightNovelMessageCommandDecoder},
                    {"checkpoint", checkpointCommandDecoder},
                    {"image", lightNovelImageCommandDecoder},
                };
        #endregion
        #endregion
        
        #region public method

        /// <summary>
        /// Chat scripts go through LocalDecode, so entries do not need a type key. What is returned
        /// is what LocalStoryHelper hands back after loading, not necessarily every decoded
        /// command.
        /// </summary>
        public static ICommand[] ChatDecode(string data, Func<string, string> stringFilter = null)
        {
            return LocalDecode(data, chatDecode, stringFilter);
        }
        
        public static ICommand[] NovelDecode(string data, Func<string, string> stringFilter = null)
        {
            return LocalDecode(data,novelDecode,stringFilter);
        }

        /// <summary>
        /// Light novel scripts use Decode, which requires each entry to carry an explicit type key
        /// and returns all decoded commands.
        /// </summary>
        public static ICommand[] LightNovelDecode(string data, Func<string, string> stringFilter = null)
        {
            return Decode(data,lightNovelDecode,stringFilter);
        }
        #endregion
        
        #region private method

        private static ICommand[] Decode(string data,
            Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>> decodelist,
            Func<string, string> stringFilter = null)
        {
            // A null filter is replaced by an identity function, so decoders can always call y
            // without a null check.
            if (stringFilter == null)
                stringFilter = (string x) => x;

            List<ICommand> commands = new List<ICommand>();
            var deserializer = new DeserializerBuilder()
                .Build();
            // The YAML must be a sequence of mappings. An empty document deserializes to null,
            // which yields an empty array.
            var commandList = deserializer.Deserialize<Dictionary<object, object>[]>(data);
            if (commandList != null)
            {
                foreach (var commandDictionary in commandList)
                {
                    // An entry with no type key, a null type, or a type not in the table is logged
                    // as a warning and skipped. Order among the remaining commands is kept.
                    string type = commandDictionary.ContainsKey("type") ? commandDictionary["type"]?.ToString() : null;
                    
                    if (type != null && decodelist.TryGetValue(type, out var decoder))
                    {
                        commands.Add(decoder(commandDictionary, stringFilter));
                    }
                    else
                    {
                        Debug.LogWarning("Invalid Command " + type);
                    }
                }
            }
            return commands.ToArray();
        }
        
        private static ICommand[] LocalDecode(string data,
            Dictionary<string, Func<IDictionary<object, object>, Func<string, string>, ICommand>> decodelist,
            Func<string, string> stringFilter = null)
        {
            if (stringFilter == null)
                stringFilter = (string x) => x;

            List<ICommand> commands = new List<ICommand>();
            // Maps a label name to the index in commands that a goto to that label should reach.
            var labelIndexDict = new Dictionary<string, int>();
            var deserializer = new DeserializerBuilder()
                .Build();
            var commandList = deserializer.Deserialize<Dictionary<object, object>[]>(data);
            if (commandList != null)
            {
                for(int i =0; i< commandList.Length;i++)
                {
                    var commandDictionary = commandList[i];
                    #region typeConvert shared
                    // Infers the type from the first key that matches in this chain, so order
                    // matters. For example, an entry holding both music and cg becomes a music
                    // command and never gets the fade default. Add throws ArgumentException if the
                    // mapping already has a type key, so entries on this path that match any of
                    // these keys must not set type themselves.
                    if (commandDictionary.ContainsKey("music"))
                        commandDictionary.Add("type","music");
                    else if (commandDictionary.ContainsKey("typing"))
                        commandDictionary.Add("type","typing");
                    else if (commandDictionary.ContainsKey("override_avatar"))
                        commandDictionary.Add("type","override_avatar");
                    else if (commandDictionary.ContainsKey("background"))
                        commandDictionary.Add("type","background");
                    else if (commandDictionary.ContainsKey("cg"))
                    {
                        commandDictionary.Add("type","cg");
                        
                        // Without this default the cg decoder's x["fade"] indexer would find no
                        // key. The value 1 makes fade on.
                        if (!commandDictionary.ContainsKey("fade"))
                            commandDictionary.Add("fade", 1);
                    }
                    else if (commandDictionary.ContainsKey("msg"))
                    {
                        //novel story
                        if(commandDictionary.ContainsKey("character"))
                            commandDictionary.Add("type","novel_msg");
                        //chat story
                        else if(commandDictionary.ContainsKey("avatar"))
                            commandDictionary.Add("type","chat_msg");
                    }
                    else if (commandDictionary.ContainsKey("shake"))
                        commandDictionary.Add("type","shake");
                    else if (commandDictionary.ContainsKey("sound"))
                        commandDictionary.Add("type","sound");
                    else if (commandDictionary.ContainsKey("choice"))
                    {
                        //novel story
                        if(commandDictionary.ContainsKey("character"))
                            commandDictionary.Add("type","novel_choice");
                        //chat story
                        else if(commandDictionary.ContainsKey("avatar"))
                            commandDictionary.Add("type","chat_choice");
                    }
                    else if (commandDictionary.ContainsKey("character"))
                        commandDictionary.Add("type","character");
                    else if (commandDictionary.ContainsKey("goto"))
                        commandDictionary.Add("type","goto");
                    #endregion
                    #region typeConvert novel
                    else if (commandDictionary.ContainsKey("image"))
                        commandDictionary.Add("type","image");
                    #endregion
                    #region typeConvert chat
                    else if (commandDictionary.ContainsKey("sys"))
                        commandDictionary.Add("type","sys");
                    else if (commandDictionary.ContainsKey("sticker"))
                        commandDictionary.Add("type","sticker");
                    else if (commandDictionary.ContainsKey("conclusion_image"))
                        commandDictionary.Add("type","conclusion_image");
                    else if (commandDictionary.ContainsKey("conclusion_msg"))
                        commandDictionary.Add("type","conclusion_msg");
                    #endregion
                    #region typeConvert shared again
                    else if (commandDictionary.ContainsKey("novel"))
                        commandDictionary.Add("type","novel");
                    else if (commandDictionary.ContainsKey("chat"))
                        commandDictionary.Add("type","chat");
                    else if (commandDictionary.ContainsKey("delay"))
                        commandDictionary.Add("type","delay");
                    else if (commandDictionary.ContainsKey("image_on_exit"))
                        commandDictionary.Add("type","image_on_exit");
                    else if (commandDictionary.ContainsKey("ending"))
                        commandDictionary.Add("type","ending");
                    else if (commandDictionary.ContainsKey("label"))
                        commandDictionary.Add("type","empty");
                    #endregion
                    #region typeConvert chat
                    else if (commandDictionary.ContainsKey("chat_mode"))
                        commandDictionary.Add("type","chat_mode");
                    else if (commandDictionary.ContainsKey("hide_msg"))
                        commandDictionary.Add("type","novel_hide_msg");
                    #endregion
                    
                    
                    // Entries that matched none of the keys, such as a msg with neither character
                    // nor avatar, have no type and end up in the warning branch.
                    string type = commandDictionary.ContainsKey("type")?commandDictionary["type"]?.ToString():null;

                    if (type != null && decodelist.TryGetValue(type, out var decoder))
                    {
                        // The chosen table decides what a shared type means. For example, "image"
                        // produces a novel image in novel scripts and a chat image in chat
                        // scripts, and a type missing from the table falls to the warning.
                        var cms = decoder(commandDictionary, stringFilter);
                        // The label stores the position this command takes in commands, which
                        // LocalStoryHelper indexes.
                        if (commandDictionary.ContainsKey("label"))
                        {
                            // commands.Count before the Add is this command's own index. For
                            // example, the third decoded command with a label maps to 2. A
                            // repeated label name makes Add throw ArgumentException, so labels
                            // must be unique within a script.
                            labelIndexDict.Add(commandDictionary["label"].ToString(), commands.Count);
                        }
                        commands.Add(cms);
                    }
                    else if(commandDictionary.ContainsKey("type")&&commandDictionary["type"].ToString().Equals("empty"))
                    {
                        // A label-only entry makes no command but records the next command's
                        // position, so a goto can target it.
                        labelIndexDict.Add(commandDictionary["label"].ToString(), commands.Count);
                    }
                    else
                    {
                        Debug.LogWarning("Invalid Command " + type);
                    }
                }
            }
            // The label map and the command array are both handed to LocalStoryHelper, and the
            // result of GetCommandUntilAsk is returned in place of the full array.
            LocalStoryHelper.SetLabelIndexDict(labelIndexDict);
            LocalStoryHelper.SetStoryCommands(commands.ToArray(),null);
            return LocalStoryHelper.GetCommandUntilAsk();
        }
        
        #region shared

        /// <summary>
        /// Builds one ChoiceData per item of the choice sequence. If choice is missing as a value
        /// or is not a list, the result is empty. For example, {msg: "Yes", cost: 5, goto: [a, b]}
        /// gives text "Yes", override "", cost 5, next labels [a, b] and no updates.
        /// </summary>
        private static List<ChoiceData> ChoiceCommandDecoder(IDictionary<object, object> data)
        {
            List<ChoiceData> choices = new List<ChoiceData>();
            if (data["choice"] is List<object> selections)
            {
                foreach (var selection in selections)
                {
                    // Each item is expected to be a mapping. The text defaults to an empty string
                    // and the cost to 0.
                    IDictionary<object, object> choicedata = selection as IDictionary<object, object>;
                    string text = "";
                    int cost = 0;
                    if(choicedata.ContainsKey("msg"))
                        text = choicedata["msg"].ToString();
                    // An unparsable cost ends up as 0 both because TryParse writes 0 on failure
                    // and because of the explicit reset.
                    if (choicedata.ContainsKey("cost") && !int.TryParse(choicedata["cost"].ToString(), out cost))
                        cost = 0;

                    string overrideText = "";
                    List<string> nextLabels = new List<string>();
                    List<string> stateUpdate = new List<string>();

                    // override_msg wins when both spellings are present; msg_override is read only
                    // when override_msg is absent.
                    if (choicedata.ContainsKey("override_msg"))
                    {
                        overrideText = choicedata["override_msg"].ToString();
                    }
                    else if (choicedata.ContainsKey("msg_override"))
                    {
                        overrideText = choicedata["msg_override"].ToString();
                    }

                    if (choicedata.ContainsKey("goto"))
                    {
                        // goto accepts either a list of labels or a single label, and both become
                        // an array of label strings.
                        if (choicedata["goto"] is List<object> it)
                        {
                            foreach (var item in it)
                            {
                                nextLabels.Add(item.ToString());
                            }
                        }
                        else
                        {
                            nextLabels.Add(choicedata["goto"].ToString());
                        }
                    }

                    // update is read only when it is a YAML sequence. A single scalar update is
                    // ignored and leaves the state updates empty.
                    if (choicedata.ContainsKey("update") && choicedata["update"] is List<object> updates)
                    {
                        foreach (var item in updates)
                        {
                            stateUpdate.Add(item.ToString());
                        }
                    }
                    
                    choices.Add(new ChoiceData(text,overrideText,cost,nextLabels.ToArray(),stateUpdate.ToArray()));
                }
            }
            return choices;
        }
        
        #endregion
        #endregion
        
    }
}
