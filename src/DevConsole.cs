/*
 * Registers a developer console's commands with the shared CommandManager and controls whether the
 * console is shown. Setup stores the game, network, login and state objects, then registers the
 * plain commands, the Mission group, the _dev and _gm groups and the frequently-used group, and
 * builds the console last. Two PlayerPrefs keys hold persistent flags: one gates whether the
 * console is active and one gates dev mode, and for both only the key's presence counts. Most
 * handlers pass typed arguments to NetworkHelper, either as client requests or as dev and GM
 * command strings for the server. The rest change local settings such as time scale, server
 * channel, bundle entry points or Addressables downloads.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Dml.Command;
using Dml.Console;

using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

using static Mission;

#pragma warning disable CS1591

/// <summary>
/// Has no base class, so other code creates it and calls Setup; until Setup runs, no command is
/// registered and the fields below stay null.
/// </summary>
public class DevConsole
{
    /// <summary>
    /// The four collaborators are assigned only in Setup; the command lambdas read these fields
    /// each time a command runs, not when it is registered.
    /// </summary>
    Game game = null;
    GameNetworkController networkController = null;
    LoginController loginController = null;
    GameState gameState = null;

    /// <summary>
    /// Replaced every time UpdateConsoleEnable runs; it can be null when the console library's
    /// Setup returns null, which is why UpdateConsoleEnable checks it before use.
    /// </summary>
    public Pritaza.Console.Console console { get; private set; }

    /// <summary>
    /// PlayerPrefs key whose existence turns dev mode on; the stored integer is never read.
    /// </summary>
    const string devMode = "DEVELOPMENT_MODE";
    /// <summary>
    /// PlayerPrefs key whose existence marks the console as enabled; SetEnable writes or deletes
    /// it.
    /// </summary>
    const string consoleEnable = "DEVELOPMENT_CONSOLE";

    /// <summary>
    /// Fields are assigned before any registration because every command lambda captures this
    /// instance and uses them later; UpdateConsoleEnable runs last, so the console is built after
    /// all commands are in the manager.
    /// </summary>
    public void Setup(Game game, GameNetworkController networkController, LoginController loginController, GameState gameState)
    {
        this.game = game;
        this.networkController = networkController;
        this.loginController = loginController;
        this.gameState = gameState;

        // All registrations go to the process-wide CommandManager.Instance, so the commands live
        // in that singleton and not in this object.
        CommandManager command = CommandManager.Instance;

        SetupCommands(command);

        SetupMissionCommand(command);
        SetupServerCommand(command);
        SetupFrequentlyUsedCommand(command);

        UpdateConsoleEnable();
    }

    /// <summary>
    /// True whenever the console key exists, whatever value it holds; static so callers can check
    /// it without an instance.
    /// </summary>
    public static bool IsEnable
    {
        get
        {
            return PlayerPrefs.HasKey(consoleEnable);
        }
    }

    /// <summary>
    /// The same presence test for dev mode; the log command and DebugLog's global switch both
    /// follow it.
    /// </summary>
    public static bool IsDevMode
    {
        get
        {
            return PlayerPrefs.HasKey(devMode);
        }
    }

    /// <summary>
    /// Persists the choice, then rebuilds the console so the new state applies at once. Example:
    /// SetEnable(false) deletes the key, IsEnable becomes false and the rebuilt console is set
    /// inactive.
    /// </summary>
    public void SetEnable(bool enable)
    {
        if (enable)
        {
            PlayerPrefs.SetInt(consoleEnable, 1);
        }
        else
        {
            PlayerPrefs.DeleteKey(consoleEnable);
        }

        UpdateConsoleEnable();
    }

    void UpdateConsoleEnable()
    {
        // The console is anchored at Vector2.zero, saves its own state and starts closed.
        ConsoleOption option = new ConsoleOption();
        option.StartPosition = Vector2.zero;
        option.SaveState = true;
        option.DefaultOpen = false;

        // Runs on every SetEnable call as well as once from Setup, and the property takes whatever
        // console object the library returns.
        console = Pritaza.Console.Console.Setup(option);

        // Active mirrors the console key: present gives true, absent gives false.
        if (console != null)
        {
            console.Active = PlayerPrefs.HasKey(consoleEnable);

            if (!PlayerPrefs.HasKey(consoleEnable))
            {
                console.Active = false;
            }
        }
    }

    /// <summary>
    /// Registers the top-level commands. Each handler ignores its first parameter and reads the
    /// parsed arguments through the wrapper types Int, UInt and Text, using .Value or a string
    /// cast.
    /// </summary>
    void SetupCommands(CommandManager command)
    {
        ///// dev mode
        command.RegisterCommand<Int>("devmode", "", Pritaza.Command.Utility.Int("v"), (_, v) =>
        {
            // Only the one exact value sets the dev-mode key; any other value deletes it, and "dev
            // mode off" is printed only when the key existed before.
            if (v.Value == 2542)
            {
                PlayerPrefs.SetInt(devMode, 1);
                Debug.Log("dev mode on");
            }
            else
            {
                if (PlayerPrefs.HasKey(devMode))
                {
                    Debug.Log("dev mode off");
                }

                PlayerPrefs.DeleteKey(devMode);
            }

            // Runs after either branch, so DebugLog's global logging switch always matches the
            // key's current state.
            DebugLog.SetEnableLog(IsDevMode);
        });


        // debug
        command.RegisterCommand<Text, Int>("log", "", Pritaza.Command.Utility.Text("type"), Pritaza.Command.Utility.Int("value"), (_, type, value) =>
        {
            // The command does nothing at all unless dev mode is on.
            if (!IsDevMode)
            {
                return;
            }

            // With no type given, prints every DebugLog.LogType with its current on or off state,
            // names lowercased.
            if (string.IsNullOrEmpty((string)type))
            {
                foreach (DebugLog.LogType t in Enum.GetValues(typeof(DebugLog.LogType)))
                {
                    Debug.Log(string.Format("debug {0} : {1}", t.ToString().ToLower(), DebugLog.IsEnableLogType(t)));
                }
            }
            else
            {
                DebugLog.LogType log_type;
                // The name is uppercased before parsing because Enum.TryParse without ignoreCase
                // is case-sensitive; it also accepts numeric strings. A name that cannot be parsed
                // changes nothing and prints nothing.
                if (Enum.TryParse(((string)type).ToString().ToUpper(), out log_type))
                {
                    // Any value above zero enables the type; zero or a negative value disables it,
                    // and the resulting state is echoed.
                    DebugLog.SetEnableLogType(log_type, value.Value > 0 ? true : false);

                    Debug.Log(string.Format("debug {0} : {1}", log_type.ToString().ToLower(), DebugLog.IsEnableLogType(log_type)));
                }
            }
        });
        command.RegisterCommand<Text>("error", "", Pritaza.Command.Utility.Text("msg"), (_, msg) =>
        {
            // An empty or missing message is ignored; otherwise the text goes to the receiver's
            // OnError with the fixed first and third arguments shown.
            if (string.IsNullOrEmpty((string)msg))
            {
                return;
            }

            game.GetReceiver().OnError((string)"0", (string)msg, (uint)1);
        });

        command.RegisterCommand("logout", "", _ =>
        {
            // Logs out through the game object; nothing is sent from this handler directly.
            game.Logout();
        });

        command.RegisterCommand("reset", "", _ =>
        {
            // Deletes every PlayerPrefs key, including the console and dev-mode flags, and then
            // quits the application.
            PlayerPrefs.DeleteAll();

            Game.Quit();
        });

        command.RegisterCommand<UInt>("main_story", "", Pritaza.Command.Utility.UInt("day"), (_, day) =>
        {
            // The day value is forwarded unchanged to the main-story request.
            NetworkHelper.SendMainStory(day.Value);
        });

        command.RegisterCommand("gallery", "", _ =>
        {
            // The gallery request is always sent with 0 as its argument.
            NetworkHelper.SendGallery(0);
        });

        command.RegisterCommand<Text>("gallery_data", "", Pritaza.Command.Utility.Text("label"), (_, label) =>
        {
            // A missing label becomes an empty Text so the string cast below receives an object;
            // the request is always sent with 0 as its first argument.
            if (label == null)
            {
                label = new Text("");
            }

            NetworkHelper.SendGalleryData(0, (string)label);
        });

        command.RegisterCommand<UInt>("novel_choice", "", Pritaza.Command.Utility.UInt("choice"), (_, choice) =>
        {
            NetworkHelper.SendNovelChoice(choice.Value);
        });

        command.RegisterCommand<UInt>("chat_choice", "", Pritaza.Command.Utility.UInt("choice"), (_, choice) =>
        {
            NetworkHelper.SendChatChoice(choice.Value);
        });

        command.RegisterCommand<Text, UInt>("undo_room", "", Pritaza.Command.Utility.Text("name"), Pritaza.Command.Utility.UInt("currency"), (_, name, currency) =>
        {
            // A null or empty name is replaced by an empty Text; the currency value is forwarded
            // unchanged.
            if (string.IsNullOrEmpty((string)name))
            {
                name = new Text("");
            }

            NetworkHelper.SendUndoRoom((string)name, currency.Value);
        });

        command.RegisterCommand("disconnect", "", _ =>
        {
            // Disconnect and reconnect both go through the game object; reconnect reuses the
            // currently selected server.
            game.Disconnect();
        });

        command.RegisterCommand("reconnect", "", _ =>
        {
            game.DoLoginWithCurrentServer();
        });

        command.RegisterCommand("version", "", _ =>
        {
            // Prints Application.version together with the current server channel.
            Debug.Log(string.Format("version: {0} server: {1}", Application.version, networkController.ServerChannel));
        });

        command.RegisterCommand("reset_transfer", "", _ =>
        {
            // Delegates entirely to the login controller captured in Setup.
            loginController.ResetTransfer();
        });


        command.RegisterCommand<Text, Text>("bind_facebook", "", Pritaza.Command.Utility.Text("fb_id"), Pritaza.Command.Utility.Text("access_token"), (_, fb_id, access_token) =>
        {
            // Both arguments are required; if either is empty, nothing is sent and nothing is
            // logged.
            if (string.IsNullOrEmpty((string)fb_id))
            {
                return;
            }

            if (string.IsNullOrEmpty((string)access_token))
            {
                return;
            }

            NetworkHelper.SendBindFacebook((string)fb_id, (string)access_token);
        });


        command.RegisterCommand("bind_appleid", "", _ =>
        {
            // Runs the Apple sign-in flow with three callbacks: success logs the user id and sends
            // the identity token to bind the account, while cancel and error only log.
            Utility.AppleLogin(
                (result) =>
                {
                    Debug.Log("user info : " + result.userInfo.userId);

                    NetworkHelper.SendBindAppleID(result.userInfo.idToken);
                },
                () =>
                {
                    Debug.Log("cancelled");
                },
                (error) =>
                {
                    Debug.LogError(error);
                }
            );
        });





        command.RegisterCommand("login_appleid", "", _ =>
        {
            // The same sign-in flow as bind_appleid, but on success the token is handed to
            // game.DoLoginAppleID to log in.
            Utility.AppleLogin(
                (result) =>
                {
                    Debug.Log("user info : " + result.userInfo.userId);

                    game.DoLoginAppleID(result.userInfo.idToken);
                },
                () =>
                {
                    Debug.Log("cancelled");
                },
                (error) =>
                {
                    Debug.LogError(error);
                }
            );
        });

        //// assets
        command.RegisterCommand("load_all_asset", "", _ =>
        {
            // Fixed list of Addressables labels; to preload another group of assets, add its label
            // here.
            List<string> labels = new List<string>();

            labels.Add("avatar");

            labels.Add("gallery");

            labels.Add("bg");

            labels.Add("bgm");

            labels.Add("cg");

            labels.Add("sticker");

            labels.Add("minicg");

            labels.Add("sound");

            labels.Add("reward");

            labels.Add("model");

            labels.Add("chat-frame");

            labels.Add("database");

            labels.Add("cover");

            labels.Add("menu");

            labels.Add("cafe-balloon");

            labels.Add("human-part");

            labels.Add("cat-part");

            foreach (string label in labels)
            {
                // One download starts per label without waiting for the others, so the "loaded"
                // lines can appear in any order.
                Addressables.DownloadDependenciesAsync(label).Completed += handler =>
                {
                    Debug.Log($"<color=orange> asset bundle '{label}' is loaded</color>");
                };
            }
        });
        command.RegisterCommand<Text>("load_asset", "", Pritaza.Command.Utility.Text("param"), (_, param) =>
        {
            // Looks up resource locations first, so an unknown key produces a warning instead of a
            // download request; the download starts only when at least one location matches.
            Addressables.LoadResourceLocationsAsync((string)param).Completed += oper =>
            {
                if (oper.Result.Count > 0)
                {
                    AsyncOperationHandle handler = Addressables.DownloadDependenciesAsync((string)param);
                    handler.Completed += completed =>
                    {
                        Debug.Log($"<color=orange> asset bundle '{param}' is loaded</color>");
                    };
                }
                else
                {
                    Debug.LogWarning($"key '{param}' not found.");
                }
            };

        });
        //// -assets

        command.RegisterCommand<Int>("fps", "", Pritaza.Command.Utility.Int("show"), (_, show) =>
        {
            // Unity's bool conversion is false when no display instance exists or it has been
            // destroyed, so the command does nothing then.
            if (!UIFPSDisplay.instance)
            {
                return;
            }

            // Only the value 1 shows the display; 0, 2 or any other value hides it.
            UIFPSDisplay.instance.Show(show.Value == 1);
        });

        command.RegisterCommand<Int>("server", "", Pritaza.Command.Utility.Int("server"), (_, server) =>
        {
            Int value = server;
            // With no argument the handler only prints the current channel; otherwise it assigns
            // the new channel and prints it back.
            if (value == null)
            {
                Debug.Log(string.Format("server = {0}", networkController.ServerChannel));
                return;
            }
            networkController.ServerChannel = value.Value;

            Debug.Log(string.Format("server = {0}", networkController.ServerChannel));
        });

        command.RegisterCommand("exit_room", "", _ =>
        {
            // Sends the exit-room request with no arguments.
            NetworkHelper.SendExitRoom();
        });

        ///// bundle
        command.RegisterCommand<Text>("bundle", "", Pritaza.Command.Utility.Text("bundle"), (_, bundle) =>
        {
            // An empty argument only prints the current entry point and does not quit.
            if (string.IsNullOrEmpty((string)bundle))
            {
                Debug.Log($"bundle entry point = {BundleEntryPoint.entryPoint.GetEntryPoint()}");
            }
            else
            {
                // Numeric text goes to the int overload, anything else to the string overload.
                // Example: "12" calls SetEntryPoint(12), "abc" calls SetEntryPoint("abc").
                if (int.TryParse((string)bundle, out int bundle_id))
                {
                    BundleEntryPoint.entryPoint.SetEntryPoint(bundle_id);
                }
                else
                {
                    BundleEntryPoint.entryPoint.SetEntryPoint((string)bundle);
                }

                Debug.Log($"bundle entry point = {BundleEntryPoint.entryPoint.GetEntryPoint()}");

                // The application quits straight after the new entry point is logged.
                Game.Quit();
            }
        });
        command.RegisterCommand<Text>("bundle_external", "", Pritaza.Command.Utility.Text("bundle"), (_, bundle) =>
        {
            // Same flow as bundle, but read from and written to ExternalBundleEntryPoint.
            if (string.IsNullOrEmpty((string)bundle))
            {
                Debug.Log($"bundle external entry point = {ExternalBundleEntryPoint.entryPoint.GetEntryPoint()}");
            }
            else
            {
                if (int.TryParse((string)bundle, out int bundle_id))
                {
                    ExternalBundleEntryPoint.entryPoint.SetEntryPoint(bundle_id);
                }
                else
                {
                    ExternalBundleEntryPoint.entryPoint.SetEntryPoint((string)bundle);
                }

                Debug.Log($"bundle external entry point = {ExternalBundleEntryPoint.entryPoint.GetEntryPoint()}");

                Game.Quit();
            }
        });

        ///// speed
        command.RegisterCommand<Int>("speed", "", Pritaza.Command.Utility.Int("speed"), (_, speed) =>
        {
            // Zero and negative speeds are clamped to 1.
            if (speed.Value <= 0)
            {
                speed = new Int(1);
            }

            // Example: speed 3 sets timeScale to 3 and calls LockTimeScale; speed -2 is clamped to
            // 1, sets timeScale to 1 and calls UnlockTimeScale.
            Time.timeScale = (int)speed;

            // Any scale other than exactly 1 locks through Game; exactly 1 unlocks.
            if (Time.timeScale.Equals(1f))
            {
                Game.UnlockTimeScale();
            }
            else
            {
                Game.LockTimeScale();
            }
        });



        ///// ticket
        command.RegisterCommand<Int>("ticket", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            // The dev command is the name and the argument joined by one space; the commands down
            // to ticket_ads_double follow the same pattern with a different leading word.
            NetworkHelper.SendDevCmd("ticket " + amount);
        });

        command.RegisterCommand<Int>("ticket_free", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("ticket_free " + amount);
        });

        command.RegisterCommand<Int>("ticket_ads", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("ticket_ads " + amount);
        });

        ///// story
        command.RegisterCommand<UInt, Text>("enter_room", "", Pritaza.Command.Utility.UInt("Story Id"), Pritaza.Command.Utility.Text("Label"),
                                            (_, story_id, label) =>
                                            {
                                                // Story id and label are interpolated in that order,
                                                // separated by a space.
                                                NetworkHelper.SendDevCmd($"enter_room {story_id} {label}");
                                            });

        ///// inbox
        command.RegisterCommand("inbox_add", "", _ =>
        {
            // Sends the bare word as a dev command with no argument.
            NetworkHelper.SendDevCmd("inbox_add");
        });

        command.RegisterCommand<Int>("diamond", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("diamond " + amount);
        });

        command.RegisterCommand<Int>("diamond_free", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("diamond_free " + amount);
        });

        command.RegisterCommand<Int>("diamond_ads", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("diamond_ads " + amount);
        });

        command.RegisterCommand<Int>("token_ads", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("token_ads " + amount);
        });

        command.RegisterCommand<Int>("diamond_ads_double", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("diamond_ads_double " + amount);
        });

        command.RegisterCommand<Int>("ticket_ads_double", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("ticket_ads_double " + amount);
        });

        command.RegisterCommand<Text>("category", "", Pritaza.Command.Utility.Text("Category"), (_, category) =>
        {
            // Sends a story-more request for the category text rather than a dev command.
            NetworkHelper.SendRequestStoryMore((string)category);
        });


        command.RegisterCommand<Int>("watch_ads", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            // This one interpolates amount.Value instead of concatenating the wrapper.
            NetworkHelper.SendDevCmd($"watch_ads {amount.Value}");
        });

        command.RegisterCommand("reset_daily_login", "", _ =>
        {
            // Sends the reset request and quits the application straight away.
            NetworkHelper.SendDevCmd("reset_daily_login");

            Game.Quit();
        });

        // Logged once after every client command above is registered.
        Debug.Log("[test] setup client command success");
    }

    /// <summary>
    /// Registers server-side commands in nested groups: _dev holds a currency group with ticket and
    /// diamond subgroups plus room, inbox, ban, gallery and purchase commands, and _gm holds GM
    /// tools. Each handler only formats a command string and sends it.
    /// </summary>
    void SetupServerCommand(CommandManager command)
    {
        IGroupCommandRegister server_group = command.RegisterGroupCommand("_dev", "");

        IGroupCommandRegister currency_group = server_group.RegisterGroupCommand("currency", "");

        IGroupCommandRegister ticket_group = currency_group.RegisterGroupCommand("ticket", "");

        ticket_group.RegisterCommand<Int>("ticket", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("ticket " + amount);
        });

        ticket_group.RegisterCommand<Int>("ticket_free", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("ticket_free " + amount);
        });

        ticket_group.RegisterCommand<Int>("ticket_ads", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("ticket_ads " + amount);
        });

        ///// diamond
        IGroupCommandRegister diamond_group = currency_group.RegisterGroupCommand("diamond", "");

        diamond_group.RegisterCommand<Int>("diamond", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("diamond " + amount);
        });

        diamond_group.RegisterCommand<Int>("diamond_free", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("diamond_free " + amount);
        });

        diamond_group.RegisterCommand<Int>("diamond_ads", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("diamond_ads " + amount);
        });

        // token_ads sits directly in the currency group, not in the ticket or diamond subgroup.
        currency_group.RegisterCommand<Int>("token_ads", "", Pritaza.Command.Utility.Int("Amount"), (_, amount) =>
        {
            NetworkHelper.SendDevCmd("token_ads " + amount);
        });

        server_group.RegisterCommand<UInt, Text>("enter_room", "", Pritaza.Command.Utility.UInt("Story Id"), Pritaza.Command.Utility.Text("Label"),
                                            (_, story_id, label) =>
                                            {
                                                NetworkHelper.SendDevCmd($"enter_room {story_id} {label}");
                                            });

        server_group.RegisterCommand("inbox_add", "", _ =>
        {
            NetworkHelper.SendDevCmd("inbox_add");
        });

        server_group.RegisterCommand<Int>("ban_user", "", Pritaza.Command.Utility.Int("User Id"), (_, user_id) =>
        {
            // The id is interpolated after the command word as one space-separated dev command.
            NetworkHelper.SendDevCmd($"ban_user {user_id}");
        });

        server_group.RegisterCommand<Int>("unlock_gallery", "", Pritaza.Command.Utility.Int("User Id"), (_, story_id) =>
        {
            NetworkHelper.SendDevCmd($"unlock_gallery {story_id}");
        });

        server_group.RegisterCommand<Text>("buy_no_ads", "", Pritaza.Command.Utility.Text("Product Id"), (_, product_id) =>
        {
            NetworkHelper.SendDevCmd($"buy_no_ads {product_id}");
        });

        // A separate top-level group whose sending commands go through SendGmCmd, not SendDevCmd.
        IGroupCommandRegister gm_group = command.RegisterGroupCommand("_gm", "");

        gm_group.RegisterCommand("admin console", "", _ =>
        {
            // Opens the admin console dialog through the game's dialog builder and sends nothing.
            game.GetDialogBuilder().NewAdminConsoleDialog();
        });

        gm_group.RegisterCommand<Int, Int>("gm_give_no_ads", "", Pritaza.Command.Utility.Int("Target User Id"), Pritaza.Command.Utility.Int("Product Index"),
                                           (_, target_user, product_index) =>
                                           {
                                               // Target user id comes first, then the product
                                               // index, as one space-separated GM command.
                                               NetworkHelper.SendGmCmd($"give_user_no_ads {target_user} {product_index}");
                                           });

        Debug.Log("[test] setup server command success");
    }

    /// <summary>
    /// Registers server, exit_room, bundle, bundle_external and speed again under one group; the
    /// handlers match the top-level ones in SetupCommands, so a change to one copy should be made
    /// to the other.
    /// </summary>
    void SetupFrequentlyUsedCommand(CommandManager command)
    {
        IGroupCommandRegister group = command.RegisterGroupCommand("01 Frequently used", "");

        group.RegisterCommand<Int>("server", "", Pritaza.Command.Utility.Int("server"), (_, server) =>
        {
            Int value = server;
            if (value == null)
            {
                Debug.Log(string.Format("server = {0}", networkController.ServerChannel));
                return;
            }
            networkController.ServerChannel = value.Value;

            Debug.Log(string.Format("server = {0}", networkController.ServerChannel));
        });

        group.RegisterCommand("exit_room", "", _ =>
        {
            NetworkHelper.SendExitRoom();
        });

        ///// bundle
        group.RegisterCommand<Text>("bundle", "", Pritaza.Command.Utility.Text("bundle"), (_, bundle) =>
        {
            if (string.IsNullOrEmpty((string)bundle))
            {
                Debug.Log($"bundle entry point = {BundleEntryPoint.entryPoint.GetEntryPoint()}");
            }
            else
            {
                if (int.TryParse((string)bundle, out int bundle_id))
                {
                    BundleEntryPoint.entryPoint.SetEntryPoint(bundle_id);
                }
                else
                {
                    BundleEntryPoint.entryPoint.SetEntryPoint((string)bundle);
                }

                Debug.Log($"bundle entry point = {BundleEntryPoint.entryPoint.GetEntryPoint()}");

                Game.Quit();
            }
        });
        group.RegisterCommand<Text>("bundle_external", "", Pritaza.Command.Utility.Text("bundle"), (_, bundle) =>
        {
            if (string.IsNullOrEmpty((string)bundle))
            {
                Debug.Log($"bundle external entry point = {ExternalBundleEntryPoint.entryPoint.GetEntryPoint()}");
            }
            else
            {
                if (int.TryParse((string)bundle, out int bundle_id))
                {
                    ExternalBundleEntryPoint.entryPoint.SetEntryPoint(bundle_id);
                }
                else
                {
                    ExternalBundleEntryPoint.entryPoint.SetEntryPoint((string)bundle);
                }

                Debug.Log($"bundle external entry point = {ExternalBundleEntryPoint.entryPoint.GetEntryPoint()}");

                Game.Quit();
            }
        });

        ///// speed
        group.RegisterCommand<Int>("speed", "", Pritaza.Command.Utility.Int("speed"), (_, speed) =>
        {
            if (speed.Value <= 0)
            {
                speed = new Int(1);
            }

            Time.timeScale = (int)speed;

            if (Time.timeScale.Equals(1f))
            {
                Game.UnlockTimeScale();
            }
            else
            {
                Game.LockTimeScale();
            }
        });
    }

    /// <summary>
    /// Registers one GM command that raises a user's mission progress for a chosen keyword.
    /// </summary>
    void SetupMissionCommand(CommandManager command)
    {
        IGroupCommandRegister mission_group = command.RegisterGroupCommand("Mission", "");

        // The keyword argument offers pairs of display label and MissionKeyword name; the handler
        // receives the name text, which Enum.Parse turns back into the enum.
        mission_group.RegisterCommand<Int, Text, Int>("Update Progress By Keyword", "",
                                                      Pritaza.Command.Utility.Int("User id"),
                                                      Pritaza.Command.Utility.Text("keyword",
                                                                   ("อ่านจบ", MissionKeyword.CompleteEpisode.ToString()),
                                                                   ("ใช้ตั๋ว", MissionKeyword.UseTicket.ToString()),
                                                                   ("เข้าเล่นใช้ตั๋ว หรือโฆษณา", MissionKeyword.UseTicketOrAds.ToString()),
                                                                   ("ดูโฆษณา", MissionKeyword.WatchAds.ToString()),
                                                                   ("Login", MissionKeyword.Login.ToString()),
                                                                   ("ออนไลน์ครบเวลา", MissionKeyword.CountTime.ToString())
                                                                   ),
                                                      Pritaza.Command.Utility.Int("Amount"),
                                                      (_, user_id, keyword, amount) =>
                                                      {
                                                          // Enum.Parse is case-sensitive here and throws
                                                          // ArgumentException if the text is not a
                                                          // MissionKeyword member name, so nothing is sent in
                                                          // that case.
                                                          MissionKeyword mission_keyword = (MissionKeyword)Enum.Parse(typeof(MissionKeyword),
                                                                                                                      (string)keyword);
                                                          string type = null;
                                                          // Maps each keyword to the server's snake_case type
                                                          // string.
                                                          switch (mission_keyword)
                                                          {
                                                              case MissionKeyword.UseTicket:
                                                                  type = "use_ticket";
                                                                  break;
                                                              case MissionKeyword.UseTicketOrAds:
                                                                  type = "use_ticket_or_ads";
                                                                  break;
                                                              case MissionKeyword.CompleteEpisode:
                                                                  type = "complete_episode";
                                                                  break;
                                                              case MissionKeyword.WatchAds:
                                                                  type = "watch_ads";
                                                                  break;
                                                              case MissionKeyword.Login:
                                                                  type = "login";
                                                                  break;
                                                              case MissionKeyword.CountTime:
                                                                  type = "count_time";
                                                                  // Only CountTime scales the amount before sending: 5
                                                                  // becomes 5000.
                                                                  amount = new Int(amount.Value * 1000);
                                                                  break;
                                                              default:
                                                                  // Reached for any MissionKeyword member without a
                                                                  // case above; the exception stops the handler before
                                                                  // anything is sent.
                                                                  throw new Exception("Mission Keyword not found, keyword = " + (string)keyword);
                                                          }

                                                          // Example: user 42, UseTicket and amount 3 send
                                                          // "give_mission_progress 42 use_ticket 3".
                                                          NetworkHelper.SendGmCmd($"give_mission_progress {user_id} {type} {amount.Value}");
                                                      });
    }
}
