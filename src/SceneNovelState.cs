/*
 * Holds the services and session state of one novel scene, from before its load until the scene is
 * destroyed. The constructor feeds LocalStoryHelper commands into a NovelController and relays the
 * controller's back, exit and log events to its own events for SceneNovel2. It also subscribes
 * server events and keeps their removal in cleanup. Leaving a room starts in SendExitRoom, which
 * offers a checkpoint if one was reached. OnRecvCanSaveCheckpointResult or
 * OnRecvSaveCheckpointResult then clear the flag and return to SendExitRoom, which ends in an
 * optional interstitial and DoExitRoom. A server request to play the next room opens the end-room
 * dialog.
 */
using RoomCommand;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneNovelState : ISceneState
{
    public struct StateParam
    {
        public GameState GameState;
        public DelegateReceiver Receiver;
        public Database Database;
        public ResourceLoader ResourceLoader;
        public RoomResourcePreloader RoomResourcePreloader;
        public AssetsConfig AssetsConfig;
        public AssetsLoader AssetsLoader;
        public DialogBuilder DialogBuilder;
        public RemoteIAP IAP;
        public string PlayerName;
        public string PreviousDialog;
        public string CurrentDialog;
        public bool DisbleBack;
        public string AvatarId;
        public LoadSmooth LoadSmooth;
        public List<StoryPlayerPlugin> Plugins;
        public string RoomName;
        public StoryStateHelper LocalStoryStateHelper;
    }

    /// <summary>
    /// Stays 0 until SetStoryId runs; the exit, checkpoint and currency code all read it at the
    /// moment they run.
    /// </summary>
    ulong story_id = 0;
    bool exitRoomSent = false;
    /// <summary>
    /// Set by the controller's SaveCheckpoint callback. While it is true, SendExitRoom goes to the
    /// checkpoint offer instead of leaving.
    /// </summary>
    bool foundCheckpoint = false;
    ulong nextRoomCost = 0;
    /// <summary>
    /// Holds the last story_status from OnRecvShowPlayNextDialog, reused to reopen that dialog
    /// after a ticket purchase.
    /// </summary>
    uint storyStatus = 0;
    /// <summary>
    /// Stays null until the first end-room dialog is built, so OnUpdateAdsReadToken refreshes
    /// nothing before then.
    /// </summary>
    UIEndRoom uiEndRoom;
    /// <summary>
    /// The checkpoint-full dialog handed back by DialogBuilder; CloseCheckpointDialog closes it
    /// after an unlock or replace request.
    /// </summary>
    UICheckpointCategoryFull checkpointUI = null;
    /// <summary>
    /// One-shot work that SceneLoaded runs and then clears.
    /// </summary>
    System.Action onSceneLoaded;
    /// <summary>
    /// Readonly, yet built with += inside the constructor, which C# allows; it holds the receiver
    /// unsubscriptions that Cleanup runs.
    /// </summary>
    readonly System.Action cleanup;

    public GameState GameState { get; }
    public DelegateReceiver Receiver { get; }
    public Database Database { get; }
    public RemoteIAP IAP { get; }
    public ResourceLoader ResourceLoader { get; }
    public DialogBuilder DialogBuilder { get; }
    public List<StoryPlayerPlugin> Plugins { get; }
    public string RoomName { get; }
    /// <summary>
    /// Requires param.CurrentDialog to be non-null; an empty string gives false.
    /// </summary>
    public bool IsRecvCurrentDialog { get; }

    public event System.Action<System.Action> OnBack;
    public event System.Action<IReadOnlyList<Sprite>, System.Action> OnExit;
    public event System.Action<List<string>, System.Action> OnLog;

    public void SetStoryId(ulong id)
    {
        story_id = id;
        // The id is cast to uint for the prepare-save request.
        NetworkHelper.SendPrepareSaveCheckpoint((uint)story_id);
    }
    public void Start()
    {
        // SceneNovel2 calls this after SetupNovelComponent; OnRecvPreviousDialog also starts the
        // controller again once the history arrives.
        novelController.Start();
    }

    readonly NovelController novelController = new NovelController();
    /// <summary>
    /// Gets one queued action per Loading call; Loaded uses them up in order.
    /// </summary>
    readonly List<System.Action> loading = new List<System.Action>();
    /// <summary>
    /// Keeps the loading UI from being scheduled until the first batch of loads has finished.
    /// </summary>
    bool isLoadAssetFirstTime = true;
    LoadSmooth loadSmooth;
    /// <summary>
    /// Collects previous-dialog chunks until the last one arrives.
    /// </summary>
    StringBuilder previousDialogBuffer = new StringBuilder();

    public SceneNovelState(StateParam param)
    {
        GameState = param.GameState;
        Receiver = param.Receiver;
        Database = param.Database;
        IAP = param.IAP;
        ResourceLoader = param.ResourceLoader;
        DialogBuilder = param.DialogBuilder;
        loadSmooth = param.LoadSmooth;
        Plugins = param.Plugins;
        RoomName = param.RoomName;
        IsRecvCurrentDialog = !param.CurrentDialog.Equals("");

        // Commands produced by LocalStoryHelper go straight into the controller as dialog
        // commands.
        LocalStoryHelper.Setup(new LocalStoryHelper.SetupParam()
        {
            onReceiveCommandsCallback = (List<ICommand> commands) =>
            {
                novelController.AddDialogCommand(commands);
            },
            storyType = LocalStoryHelper.StoryType.NOVEL,
        });

        // EnableBack is the inverse of DisbleBack, and OnLoading and OnLoaded drive the loading
        // queue below. The checkpoint hook only raises foundCheckpoint, so the offer waits until
        // the player leaves.
        novelController.SetupCore(new NovelController.CoreParam()
        {
            Database = this.Database,
            GameState = this.GameState,
            AssetsConfig = param.AssetsConfig,
            AssetsLoader = param.AssetsLoader,
            DialogBuilder = this.DialogBuilder,
            IAP = param.IAP,
            PlayerName = param.PlayerName,
            AvartaId = param.AvatarId,
            Config = new NovelController.Config
            {
                AutoExit = false,
                EnableBack = !param.DisbleBack,
                EnableExit = true,
                EnableLog = true,
                EnableAuto = true,
                OnLoading = Loading,
                OnLoaded = Loaded
            },
            SaveCheckpoint = () =>
            {
                foundCheckpoint = true;
            }
        }, param.RoomResourcePreloader);

        novelController.OnSelectChoice += (int index) =>
        {
            // The controller's index is shifted down by one before it reaches LocalStoryHelper, so
            // index 1 becomes choice 0.
            LocalStoryHelper.ChooseChoice(index - 1);
        };

        novelController.OnBack += () =>
        {
            // The close action reads story_id when it runs, so an id that arrives after the back
            // press is still used.
            OnBack?.Invoke(() => { SendExitRoom(story_id); });
        };

        novelController.OnExit += () =>
        {
            // ImageOnExitList is read when the exit fires and is passed on together with the same
            // exit action that back uses.
            OnExit?.Invoke(novelController.ImageOnExitList, () => { SendExitRoom(story_id); });
        };

        novelController.OnEnd += () =>
        {
            // At the end of a room the server is told, and so is the local story state helper when
            // one was given.
            NetworkHelper.SendEndRoom();
            if (param.LocalStoryStateHelper != null)
            {
                param.LocalStoryStateHelper.ExitRoom();
            }
        };
        novelController.OnOpenLog += (log, close) =>
        {
            OnLog?.Invoke(log, close);
        };

        // With a null Receiver no server events are hooked, and the cleanup delegate returns at
        // once.
        if (Receiver != null)
        {
            Receiver.OnShowPlayNextDialog += OnRecvShowPlayNextDialog;
            Receiver.OnRequestReadWithInsufficientTicket += OnRecvRequestReadWithInsufficientTicket;
            Receiver.OnCanSaveCheckpointResult += OnRecvCanSaveCheckpointResult;
            Receiver.OnSaveCheckpointResult += OnRecvSaveCheckpointResult;
            Receiver.OnFeedbackRelation += OnRecvFeedbackRelation;
            Receiver.OnUpdateDiamond += OnUpdateDiamond;
            Receiver.OnUpdateAdsReadToken += OnUpdateAdsReadToken;
            Receiver.OnUpdateStoryCurrencies += OnUpdateStoryCurrencies;
        }
        // The handlers are method groups, so these lines remove the same delegates that were added
        // above.
        cleanup += () =>
        {
            if (Receiver == null) return;
            Receiver.OnShowPlayNextDialog -= OnRecvShowPlayNextDialog;
            Receiver.OnRequestReadWithInsufficientTicket -= OnRecvRequestReadWithInsufficientTicket;
            Receiver.OnCanSaveCheckpointResult -= OnRecvCanSaveCheckpointResult;
            Receiver.OnSaveCheckpointResult -= OnRecvSaveCheckpointResult;
            Receiver.OnFeedbackRelation -= OnRecvFeedbackRelation;
            Receiver.OnUpdateDiamond -= OnUpdateDiamond;
            Receiver.OnUpdateAdsReadToken -= OnUpdateAdsReadToken;
            Receiver.OnUpdateStoryCurrencies -= OnUpdateStoryCurrencies;
        };
        // Held back until SceneLoaded, so history is added before the current dialog, and only
        // once the scene is up.
        onSceneLoaded += () =>
        {
            novelController.AddHistoryCommand(param.PreviousDialog);
            novelController.AddDialogCommand(param.CurrentDialog);
        };
    }

    private void SendExitRoom(ulong storyId)
    {
        // A checkpoint reached in this room is offered first; the answers clear the flag and come back here.
        if (foundCheckpoint && Receiver != null)
        {
            // The loading UI stays up until OnRecvCanSaveCheckpointResult closes it.
            UILoading.Show();
            NetworkHelper.SendCheckSaveCheckpoint((uint)storyId);
            return;
        }
        var storyCooldown = GameState.GetNoAdsTimer();
        // With no timer, or one at zero ticks or below, an interstitial plays first. A positive
        // remaining value skips it and exits at once.
        if (storyCooldown == null || storyCooldown.Value.Ticks <= 0)
        {
            InterstitialAdsUtility.Show(() => DoExitRoom(storyId));
        }
        else
        {
            DoExitRoom(storyId);
        }
    }

    /// <summary>
    /// Returns to the editor scene when an EditorController exists; otherwise sends exit_room to
    /// the server.
    /// </summary>
    private void DoExitRoom(ulong storyId)
    {
        var editorController = UnityEngine.Object.FindFirstObjectByType(typeof(EditorController)) as EditorController;
        // Unity's implicit bool test on the found object picks the branch.
        if (editorController) editorController.LoadEditorScene();
        else
        {
            GameFirebase.ExitRoom((int)storyId);
            NetworkHelper.SendExitRoom();
        }
    }

    void CloseCheckpointDialog()
    {
        if (checkpointUI)
        {
            checkpointUI.DoClose();
        }
    }

    /// <summary>
    /// Called by SceneNovel2.OnRecvState. The delegate is cleared so that a second call adds no
    /// dialog twice, and then the scene ack is sent.
    /// </summary>
    public void SceneLoaded()
    {
        onSceneLoaded?.Invoke();
        onSceneLoaded = null;
        NetworkHelper.SendSceneNovelAck();
    }

    // Called after scene loaded, setup UI component
    public void SetupNovelComponent(UINovel novel, UINovelBG bg, UINovelCG cg, UINovelCharacter character, UIFeedbackRelation feedbackRelation, MonoBehaviour mono, List<StoryPlayerPlugin> plugins)
    {
        // Must run before Start so that the controller has its UI parts.
        novelController.SetupComponent(novel, bg, null, cg, character, feedbackRelation, mono, plugins);

    }

    void OnUpdateDiamond(uint value)
    {
        novelController.UpdateDiamond(value);
    }

    /// <summary>
    /// Both arguments are ignored; the token counts and the regen timer are read fresh from
    /// GameState.
    /// </summary>
    void OnUpdateAdsReadToken(uint _, ulong __)
    {
        var currency = GameState.GetWallet();
        if (uiEndRoom != null)
        {
            uiEndRoom.UpdateAds(currency.GetAdsReadStoryToken(), currency.GetAdsReadStoryTokenMax());
            uiEndRoom.UpdateAdsTimer(GameState.GetAdsReadTokenRegenTimer());
        }
    }

    void OnUpdateStoryCurrencies(ulong story_id, StoryCurrencies storyCurrencies)
    {
        // Updates apply only to the story this scene holds, which is id 0 until SetStoryId runs.
        // The diamond count is cast to int.
        if (story_id == this.story_id)
            novelController.UpdateStoryDiamond(story_id, (int)storyCurrencies.diamond);
    }


    /// <summary>
    /// Called from SceneNovel2.OnDestroy. The controller is cleaned first, then the receiver hooks,
    /// then the plugins, and last the wallet when GameState exists.
    /// </summary>
    public void Cleanup()
    {
        novelController.Cleanup();

        cleanup?.Invoke();
        if (Plugins != null)
        {
            foreach (var plugin in Plugins)
                plugin.Cleanup();
        }

        if (GameState == null) return;
        Wallet currency = GameState.GetWallet();
        currency?.Cleanup();
    }

    private void OnReciveDialog(string data)
    {
        novelController.AddDialogCommand(data);
    }

    private void OnRecvPreviousDialog(string dialog, uint is_last)
    {
        // Chunks join in arrival order. For "ab" with is_last 0 followed by "cd" with is_last 1,
        // the history gets "abcd", the buffer empties and the controller starts.
        previousDialogBuffer.Append(dialog);

        // Any non-zero is_last counts as the last chunk.
        bool isLast = System.Convert.ToBoolean(is_last);
        if (isLast)
        {
            novelController.AddHistoryCommand(previousDialogBuffer.ToString());
            previousDialogBuffer.Clear();

            novelController.Start();
        }
    }


    private void OnRecvFeedbackRelation(FeedbackRelationData[] datas)
    {
        // An empty feedback array shows nothing.
        if (datas.Length == 0)
            return;

        if (novelController != null)
        {
            novelController.ShowFeedbackRelation(datas);
        }
    }

    private void OnRecvRequestReadWithInsufficientTicket(uint story_id, ulong ticket_cost, ulong ads_remain)
    {
        Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
        {
            CurrencyType = GameType.CurrencyType.Ticket,
            Cost = (int)ticket_cost,
            GameState = GameState,
            Database = Database,
            IAP = IAP,
            DialogBuilder = DialogBuilder,
            OnOpenShop = () => { ChangeSceneController.OpenShop(Database.ShopCategory.Ticket); },
            OnPurchased = () =>
            {
                // After a purchase, the end-room dialog reopens with the same values and the last
                // stored storyStatus.
                OnRecvShowPlayNextDialog(story_id, ticket_cost, ads_remain, storyStatus);
            }
        });
    }

    void OnRecvShowPlayNextDialog(uint story_id, ulong cost, ulong _, uint story_status)
    {
        Wallet wallet = GameState.GetWallet();
        var currentTicket = wallet.GetTotalTicket();

        // The chosen language is stored per story in PlayerPrefs, and a missing key gives 0. The
        // enum name is sent with the read requests.
        int languageId = UnityEngine.PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)story_id), 0);
        Database.Language language = (Database.Language)languageId;
        var languageName = language.ToString();

        nextRoomCost = cost;
        storyStatus = story_status;

        // Closes any loading UI left over from an earlier request before the dialog shows.
        UILoading.Close();
        DialogBuilder.NewEndRoomWithPlayNextDialog(new UIEndRoom.SetupParam()
        {
            gameState = GameState,
            storyId = (int)story_id,
            cost = (int)cost,
            storyStatus = (int)story_status,
            onExitRoom = () =>
            {
                // Leaves directly, without the checkpoint offer or interstitial that SendExitRoom
                // adds.
                GameFirebase.ExitRoom((int)story_id);
                NetworkHelper.SendExitRoom();
            },
            onReadNext = () =>
            {
                // Read-next sends one of four requests. An active story pass cooldown gets a free
                // read. Otherwise, a zero cost or fewer ad tokens than the cost goes to the
                // currency check. Otherwise, a positive no-ads timer asks for an ads read without
                // video, and anything else plays a video ad first. Example: cost 3 with 5 tokens
                // and no timer plays a video; with 2 tokens it sends the currency check.
                var storyCooldownTimer = GameState.GetStoryPassCooldownTimer((int)story_id);
                if (storyCooldownTimer != null)
                {
                    var diff = storyCooldownTimer.Value - System.DateTime.Now;
                    if (diff.TotalSeconds > 0)
                    {
                        NetworkHelper.SendRequestFreeReadWithLanguage(story_id, languageName);
                        return;
                    }
                }

                // cost is unsigned, so cost <= 0 holds only for 0.
                if (cost <= 0 || ((ulong)wallet.GetAdsReadStoryToken() < cost))
                {
                    GameFirebase.ContinueRead((int)story_id);
                    NetworkHelper.SendRequestReadCheckCurrencyWithLanguage(story_id, languageName);
                }
                else
                {
                    var storyCooldown = GameState.GetNoAdsTimer();
                    if (storyCooldown != null && storyCooldown.Value.Ticks > 0)
                    {
                        NetworkHelper.SendRequestAdsReadWithLanguage(story_id, languageName);
                    }
                    else
                    {
                        // For story 12 this gives "enter_story/" + languageName + "/12".
                        string action = $"enter_story/{languageName}/{story_id}";
                        VideoAdsUtility.ShowVideoAds(RewardAds.AdsChannel.EnterStory, new VideoAdsUtility.ShowAdsParam
                        {
                            action = action,
                            onStartShowAds = () => GameFirebase.ReadWithAds((int)story_id, "in_game"),
                            onWatchAdsFinish = () =>
                            {
                                GameFirebase.ReadWithAds((int)story_id, "in_game", true);
                                GameState.SetWatchAdsFinish();
                                UILoading.Show();
                            },
                            onAdsNotReady = () => GameFirebase.ReadWithInsufficientAds((int)story_id, "in_game"),
                            onAdsNotSupport = () =>
                            {
                                // If video ads are unsupported, this falls back to the same
                                // currency check as the low-token branch.
                                GameFirebase.ContinueRead((int)story_id);
                                NetworkHelper.SendRequestReadCheckCurrencyWithLanguage(story_id, languageName);
                            },
                            onAdsFailed = () => DialogBuilder.NewNoticeDialog("ดูวิดีโอไม่สำเร็จ\nโปรดลองใหม่ภายหลัง", ""),

                        });
                    }
                }
            },
            onRecommendStory = () =>
            {
                GameFirebase.EndRoomRecommendButton();
                NetworkHelper.SendExitRoomToRecommend(story_id);
            },
            onRequestReadTicket = () => { NetworkHelper.SendRequestReadCheckCurrencyWithLanguage(story_id, languageName); }
        }, (ui) =>
        {
            // Kept so that ad token updates can refresh the open dialog.
            this.uiEndRoom = ui;
        });
    }

    private void OnRecvCanSaveCheckpointResult(uint can_save)
    {
        // Closes the loading UI that SendExitRoom showed.
        UILoading.Close();

        // Clearing the flag first makes the following SendExitRoom skip the checkpoint check and
        // go on to the ad and exit step.
        void recvEndFunc()
        {
            foundCheckpoint = false;
            SendExitRoom(story_id);
        }

        // Only a value of 1 offers saving; any other value exits straight away.
        if (can_save == 1)
        {
            DialogBuilder.NewConfirmDialog("ถึงจุดเช็กพอยต์แล้ว", "คุณต้องการบันทึกจุดเช็กพอยต์หรือไม่\nจุดเช็กพอยต์มีไว้สำหรับรีเซ็ตตอนมาที่จุดนี้ได้\nจุดเช็กพอยต์จะใช้ 1 ช่องบันทึกของท่าน", () =>
            {
                // The flag stays set, and OnRecvSaveCheckpointResult decides what happens next.
                NetworkHelper.SendSaveCheckpoint((uint)story_id);

            }, () =>
            {
                // Declining shows a second warning. Saving from that warning sends the same
                // request, and closing it ends in recvEndFunc.
                DialogBuilder.NewConfirmDialogWithNotShowAgain(new UIConfirm.SetupParam()
                {
                    title = "แจ้งเตือน",
                    content = "หากคุณไม่บันทึกเช็กพอยต์นี้\nคุณจะไม่สามารถเช็กพอยต์ในตอนนี้ได้อีก\nและสามารถเช็กพอยต์ใหม่โดยรีเนื้อเรื่อง\nหรือรีเช็กพอยต์ล่าสุดอีกครั้ง",
                    confirmBtnText = "บันทึกเช็กพอยต์",
                    cancelBtnText = "ไม่บันทึก",
                    onConfirm = () => { NetworkHelper.SendSaveCheckpoint((uint)story_id); },
                    onClose = recvEndFunc
                }, 1, "save_checkpoint", "บันทึกทุกครั้ง และไม่แสดงอีกวันนี้", true);
            }, "บันทึก", "ยังก่อน");
        }
        else
        {
            recvEndFunc();
        }
    }

    private void OnRecvSaveCheckpointResult(uint success, string reason)
    {
        bool isSuccess = success == 1;
        // A failed save leaves the flag set, so a later exit offers the checkpoint again.
        foundCheckpoint = !isSuccess;
        if (isSuccess)
        {
            SendExitRoom(story_id);
        }
        else
        {
            var checkpoint = GameState.GetCheckpoint();
            // If there is no checkpoint data, nothing is shown for a failure.
            if (checkpoint != null)
            {
                switch (reason)
                {
                    // When all slots are full, the checkpoint-full dialog opens and offers to
                    // unlock another slot or to replace a saved one.
                    case "no_empty_slot":
                        DialogBuilder.NewCheckpointFullDialog(new CheckpointCategory.SetupParam()
                        {
                            checkpointDatas = checkpoint.Data,
                            addSlotCost = checkpoint.UnlockCost,
                            slotCount = checkpoint.SlotCount,
                            savedSlotClickMode = CheckpointCategory.SavedSlotClickMode.Replace,
                            enableEmptyClick = false,
                            showAddSlot = true,
                            onAddClick = () =>
                            {
                                var wallet = GameState.GetWallet();
                                // A missing wallet, or fewer non-free diamonds than UnlockCost,
                                // leads to the insufficient-currency flow, whose purchase then
                                // unlocks and saves.
                                if (wallet != null && wallet.GetNonFreeDiamond() >= checkpoint.UnlockCost)
                                {
                                    DialogBuilder.NewConfirmPurchaseWithCurrencyDialog("ปลดล็อกช่องเช็กพอยต์", "คุณต้องการปลดล็อคช่องเช็กพอยต์ใช่หรือไม่",
                                        () =>
                                        {
                                            NetworkHelper.SendUnlockAndSaveCheckpoint((uint)story_id);
                                            CloseCheckpointDialog();
                                        }, null,
                                        $"ปลดล็อกเลย {checkpoint.UnlockCost}", GameType.CurrencyType.Diamond);
                                }
                                else
                                {
                                    System.Action onPurchased = () =>
                                    {
                                        NetworkHelper.SendUnlockAndSaveCheckpoint((uint)story_id);
                                        CloseCheckpointDialog();
                                    };
                                    Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
                                    {
                                        Cost = checkpoint.UnlockCost,
                                        CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                                        DialogBuilder = DialogBuilder,
                                        Database = Database,
                                        GameState = GameState,
                                        IAP = IAP,
                                        OnOpenShop = () => { ChangeSceneController.OpenShop(Database.ShopCategory.Ticket); },
                                        OnPurchased = onPurchased
                                    });

                                }
                            },
                            onSavedSlotClick = (int storyId, string label) =>
                            {

                                // Replacing uses the clicked slot's storyId and label; declining
                                // offers to buy another slot instead.
                                DialogBuilder.NewConfirmDialogWithNotShowAgain(new UIConfirm.SetupParam()
                                {
                                    title = "บันทึกเช็กพอยต์",
                                    content = "จุดเช็กพอยต์ของคุณเต็ม\nคุณต้องการแทนที่จุดเช็กพอยต์หรือไม่\n<color=#FE5F59>การแทนที่จุดเช็กพอยต์จะทำให้ข้อมูลเก่าหายไป</color>",
                                    onConfirm = () =>
                                    {
                                        NetworkHelper.SendReplaceCheckpoint((uint)story_id, (uint)storyId, label);
                                        CloseCheckpointDialog();
                                    },
                                    onClose = () =>
                                    {
                                        DialogBuilder.NewConfirmPurchaseWithCurrencyDialog("แจ้งเตือน", "คุณต้องการซื้อจุดเช็กพอยต์เพิ่มหรือไม่",
                                               () =>
                                               {
                                                   var wallet = GameState.GetWallet();
                                                   if (wallet.GetNonFreeDiamond() >= checkpoint.UnlockCost)
                                                   {
                                                       NetworkHelper.SendUnlockAndSaveCheckpoint((uint)story_id);
                                                       CloseCheckpointDialog();
                                                   }
                                                   else
                                                   {
                                                       Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
                                                       {
                                                           Cost = checkpoint.UnlockCost,
                                                           CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                                                           DialogBuilder = DialogBuilder,
                                                           Database = Database,
                                                           GameState = GameState,
                                                           IAP = IAP,
                                                           OnOpenShop = () => { ChangeSceneController.OpenShop(Database.ShopCategory.Ticket); },
                                                           OnPurchased = () =>
                                                           {
                                                               NetworkHelper.SendUnlockAndSaveCheckpoint((uint)story_id);
                                                               CloseCheckpointDialog();
                                                           }
                                                       });
                                                   }

                                                   CloseCheckpointDialog();
                                               }, null,
                                               $"ซื้อเลย {checkpoint.UnlockCost}", GameType.CurrencyType.Diamond);
                                    },
                                    confirmBtnText = "แทนที่จุดเช็กพอยต์",
                                    cancelBtnText = "ซื้อจุดเช็กพอยต์เพิ่ม"
                                }, 1, "replace_checkpoint", "บันทึกทุกครั้ง และไม่แสดงอีกวันนี้", false);
                            }
                        }, null, (ui) =>
                        {
                            checkpointUI = ui;
                        });
                        break;

                    // Runs the insufficient-currency flow for UnlockCost in non-free diamonds,
                    // then retries a plain save after the purchase.
                    case "not_enough_cost":
                        {
                            System.Action onPurchased = () =>
                            {
                                NetworkHelper.SendSaveCheckpoint((uint)story_id);
                                CloseCheckpointDialog();
                            };
                            Utility.InsufficientCurrency(new Utility.InsufficientCurrencyParam()
                            {
                                Cost = checkpoint.UnlockCost,
                                CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                                DialogBuilder = DialogBuilder,
                                Database = Database,
                                GameState = GameState,
                                IAP = IAP,
                                OnOpenShop = () => { ChangeSceneController.OpenShop(Database.ShopCategory.Ticket); },
                                OnPurchased = onPurchased
                            });
                        }

                        break;
                    // Any other reason offers a retry that sends the save again.
                    default:

                        DialogBuilder.NewConfirmDialog("แจ้งเตือน", "เกิดข้อผิดพลาดขณะบันทึกเช็กพอยต์", () =>
                        {
                            NetworkHelper.SendSaveCheckpoint((uint)story_id);
                            CloseCheckpointDialog();
                        }, null, "ลองอีกครั้ง", "ยกเลิก");
                        break;
                }
            }
        }
    }


    /// <summary>
    /// The action is only queued here and runs when Loaded takes it off the queue. During the first
    /// batch it does nothing. After that, it invokes the name ShowLoadingUI on
    /// MonoBehaviourHelper.Instance after 1.5 seconds.
    /// </summary>
    void Loading()
    {
        loading.Add(() =>
        {
            if (isLoadAssetFirstTime)
            {
                return;
            }
            MonoBehaviourHelper.Instance.Invoke("ShowLoadingUI", 1.5f);
        });
    }

    void Loaded()
    {
        // Example: two Loading calls followed by two Loaded calls. The first Loaded runs one
        // queued action. The second runs the other and empties the list, so it hides the loading
        // UI at once, ends the first-time phase and schedules HideLoadingUI 1.5 seconds later.
        // Loaded on an empty list does nothing.
        if (loading.Count > 0)
        {
            loading[0]?.Invoke();
            loading.RemoveAt(0);

            if (loading.Count == 0)
            {
                HideLoadingUI();
                isLoadAssetFirstTime = false;
                MonoBehaviourHelper.Instance.Invoke("HideLoadingUI", 1.5f);
            }
        }
    }

    public void ShowLoadingUI()
    {
        UILoading.Show();
    }
    public void HideLoadingUI()
    {
        UILoading.Close();
    }

    /// <summary>
    /// Calls back at once, so SceneLoader moves straight to the next load; the real teardown
    /// happens in Cleanup when SceneNovel2 is destroyed.
    /// </summary>
    void ISceneState.OnCleanup(System.Action callback)
    {
        callback?.Invoke();
    }
}
