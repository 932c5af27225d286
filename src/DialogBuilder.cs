/*
 * Builds and shows the game's dialogs and popups by asking a ResourceLoader to load and
 * instantiate a named UI prefab, then configuring the component found on the new object inside the
 * load callback. Because that work runs in the callback, callers see a dialog's effects only after
 * its prefab has loaded. Several dialogs keep state in PlayerPrefs, such as don't-show-again
 * timestamps, policy acceptance and a one-shot purchase request. Some dialogs are handed to
 * UIQueueShow instead of appearing directly. Dialogs chain into one another through this same
 * builder, as the bind-account, delete-account and purchase-warning flows do.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Dml.Auth.Gameindy;
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DialogBuilder
{
    /// <summary>
    /// The only dependency; every dialog is created through its LoadAndNewUI, and methods that test
    /// it for null do nothing when it is missing.
    /// </summary>
    readonly ResourceLoader resourceLoader;

    /// <summary>
    /// Stores the loader as given; a null loader is accepted and makes the guarded methods return
    /// without loading anything.
    /// </summary>
    public DialogBuilder(ResourceLoader resourceLoader)
    {
        this.resourceLoader = resourceLoader;
    }

    /// <summary>
    /// Header defaults to empty, and onConfirm is handed to UINotice unchanged, so any
    /// close-on-confirm behaviour lives in that component.
    /// </summary>
    public void NewNoticeDialog(string content, string header = "", Action onConfirm = null)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("NoticeDialog", (noticeObj) =>
        {
            var uiState = noticeObj.GetComponent<UINotice>();
            if (uiState != null)
            {
                uiState.Setup(content, header, onConfirm);
            }
        });
    }

    /// <summary>
    /// Only instantiates the prefab; the empty callback passes no content, so the dialog shows
    /// whatever its prefab defines.
    /// </summary>
    public void NewNoAdsNoticeDialog()
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("NoAdsNoticeDialog", (_) =>
        {
        });
    }

    /// <summary>
    /// Notice with a don't-show-again checkbox whose choice is stored under key as a
    /// minute-precision timestamp. If a stamp younger than daysNotShow full days exists, the
    /// freshly loaded dialog is closed at once and onConfirm runs as if the user had confirmed, so
    /// the caller's flow continues either way.
    /// </summary>
    public void NewNoticeDialogWithNotShow(string content, int daysNotShow, string header = "", string key = "", Action onConfirm = null)
    {
        if (resourceLoader == null) { return; }
        // Captured before loading, so the elapsed-days check and any saved stamp both use the
        // moment of the request, not the moment the prefab finished loading.
        DateTime currDate = DateTime.Now;
        resourceLoader.LoadAndNewUI("NoticeDialogWithNotShow", (noticeObj) =>
        {
            var uiState = noticeObj.GetComponent<UINotice>();

            var savedData = PlayerPrefs.GetString(key, "");
            // A missing or unparsable value falls through to showing the dialog.
            if (!string.IsNullOrEmpty(savedData) && DateTime.TryParse(savedData, out DateTime prevDate))
            {
                // Tick difference divided by ticks per day, floored to whole days. Example: a
                // stamp 50 hours old gives about 2.08, floored to 2; with daysNotShow 3 that is
                // below the limit and the dialog is suppressed, while with daysNotShow 2 it is
                // shown again.
                int totalHours = Mathf.FloorToInt((float)(currDate.Ticks - prevDate.Ticks) / (float)TimeSpan.TicksPerDay);

                Console.WriteLine($"Difference in full days: {totalHours}");
                if (totalHours < daysNotShow)
                {
                    // Closes the just-created dialog before any setup, then continues the caller's
                    // flow.
                    uiState.DoClose(null);
                    onConfirm?.Invoke();
                    return;
                }
            }
            // Reached when there is no valid stamp or it has run out; removing it means the user
            // must tick the box again to start a new suppression period.
            PlayerPrefs.DeleteKey(key);

            if (uiState != null)
            {
                var uiNotShowAgain = noticeObj.GetComponent<UINotShowAgain>();
                if (uiNotShowAgain != null && !string.IsNullOrEmpty(key))
                {
                    // Ticking stores the request time and unticking removes it, so the last toggle
                    // state decides what is saved. The checkbox is only wired when a key is
                    // supplied.
                    uiNotShowAgain.Setup(new UINotShowAgain.SetupParam { callback = (v) =>
                    {
                        if (v)
                        {
                            PlayerPrefs.SetString(key, currDate.ToString("yyyy-MM-dd HH:mm"));
                        }
                        else
                        {
                            PlayerPrefs.DeleteKey(key);
                        }
                    }, show = true });
                }
                uiState.Setup(content, header, onConfirm);
            }
        });
    }

    /// <summary>
    /// Two-button confirm; the button labels default to fixed Thai strings, and every argument is
    /// copied into a UIConfirm.SetupParam.
    /// </summary>
    public void NewConfirmDialog(string title, string content, Action onConfirm, Action onClose = null, string confirmBtnText = "ตกลง", string cancelBtnText = "ยกเลิก")
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("ConfirmDialog", (noticeObj) =>
        {
            var uiState = noticeObj.GetComponent<UIConfirm>();
            if (uiState != null)
            {
                uiState.Setup(new UIConfirm.SetupParam 
                {
                    title = title,
                    content = content,
                    cancelBtnText = cancelBtnText,
                    confirmBtnText = confirmBtnText,
                    onClose = onClose,
                    onConfirm = onConfirm,
                });
            }
        });
    }

    /// <summary>
    /// Overload for callers that build the full SetupParam themselves; it is passed unchanged to
    /// the same ConfirmDialog prefab.
    /// </summary>
    public void NewConfirmDialog(UIConfirm.SetupParam param)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("ConfirmDialog", (noticeObj) =>
        {
            var uiState = noticeObj.GetComponent<UIConfirm>();
            if (uiState != null)
            {
                uiState.Setup(param);
            }
        });
        
    }

    /// <summary>
    /// Purchase confirmation that also tells the view which currency to display, Diamond unless
    /// told otherwise; cancelBtnText is left unset here.
    /// </summary>
    public void NewConfirmPurchaseWithCurrencyDialog(string title, string content, Action onConfirm, Action onClose = null, string confirmBtnText = "ซื้อเลย", GameType.CurrencyType currency = GameType.CurrencyType.Diamond)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("ConfirmPurchaseWithCurrencyDialog", (noticeObj) =>
        {
            var uiState = noticeObj.GetComponent<UIConfirmPurchaseWithCurrency>();
            if (uiState != null)
            {
                uiState.Setup(new UIConfirm.SetupParam
                {
                    title = title,
                    content = content,
                    confirmBtnText = confirmBtnText,
                    onClose = onClose,
                    onConfirm = onConfirm,
                }, currency);
            }
        });
    }

    /// <summary>
    /// Confirm variant of the don't-show-again logic. When the dialog is suppressed,
    /// useCancelActionWhenNotShow picks which stored callback stands in for the user: true replays
    /// onClose and false replays onConfirm. notShowAgainText labels the checkbox.
    /// </summary>
    public void NewConfirmDialogWithNotShowAgain(UIConfirm.SetupParam confirmSetupParam, int daysNotShow,string key, string notShowAgainText, bool useCancelActionWhenNotShow)
    {
        if (resourceLoader == null) { return; }
        DateTime currDate = DateTime.Now;
        resourceLoader.LoadAndNewUI("ConfirmDialogWithNotShow", (uiObject) =>
        {
            var uiState = uiObject.GetComponent<UIConfirm>();

            var savedData = PlayerPrefs.GetString(key, "");
            if (!string.IsNullOrEmpty(savedData) && DateTime.TryParse(savedData, out DateTime prevDate))
            {
                // Uses the same whole-day rule as the notice variant: elapsed ticks over ticks per
                // day, floored and compared against daysNotShow.
                int totalHours = Mathf.FloorToInt((float)(currDate.Ticks - prevDate.Ticks) / (float)TimeSpan.TicksPerDay);

                Console.WriteLine($"Difference in full days: {totalHours}");
                if (totalHours < daysNotShow)
                {
                    uiState.DoClose(null);

                    if (useCancelActionWhenNotShow)
                        confirmSetupParam.onClose?.Invoke();
                    else
                        confirmSetupParam.onConfirm?.Invoke();
                    return;
                }
            }
            PlayerPrefs.DeleteKey(key);

            if (uiState != null)
            {
                var uiNotShowAgain = uiObject.GetComponent<UINotShowAgain>();
                if (uiNotShowAgain != null && !string.IsNullOrEmpty(key))
                {
                    uiNotShowAgain.Setup(new UINotShowAgain.SetupParam
                    {
                        callback = (v) =>
                        {
                            if (v)
                            {
                                PlayerPrefs.SetString(key, currDate.ToString("yyyy-MM-dd HH:mm"));
                            }
                            else
                            {
                                PlayerPrefs.DeleteKey(key);
                            }
                        },
                        show = true,
                        text = notShowAgainText
                    });
                }
                // The view is set up only after the checkbox is wired, and only on the path where
                // no valid stamp suppressed it.
                uiState.Setup(confirmSetupParam);
            }
        });
    }

    /// <summary>
    /// Loads the prompt from the Templates folder and passes the ticket cost and the
    /// pay-with-ticket action.
    /// </summary>
    public void NewInsufficientAdsReadToken(int cost, Action onUseTicket)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("Templates/InsuffientAdsReadDialog", (dialogObj) =>
        {
            var view = dialogObj.GetComponent<UIInsufficientAdsRead>();
            if (view != null)
            {
                view.Setup(cost, onUseTicket);
            }
        });
    }

    /// <summary>
    /// Lets the reader pay cost in tickets or watch an ad; adsRegenTimer may be null and is passed
    /// unchanged as the countdown.
    /// </summary>
    public void NewChooseReadCurrencyDialog(GameState gameState, int cost, int adsRemain, int adsMax, DateTime? adsRegenTimer, Action onTicket, Action onAds)
    {
        if (resourceLoader == null) { return; }
        // While gameState reports a pending ad reward, no dialog loads and neither callback runs.
        if (gameState.IsWaitingAdsReward) return;
        
        resourceLoader.LoadAndNewUI("ChooseReadCurrencyDialog", (dialogObj) =>
        {
            var view = dialogObj.GetComponent<UIChooseCurrencyDialog>();
            if (view != null)
            {
                view.Setup(new UIChooseCurrencyDialog.Param { AdsMax = adsMax, AdsRemain = adsRemain, Cost = cost, CountdownTimer = adsRegenTimer, OnAds = onAds, OnTicket = onTicket});
            }
        });
    }

    /// <summary>
    /// Uses the generic UIConfirm component on a gallery-specific prefab; no cancel label is
    /// passed.
    /// </summary>
    public void NewUnlockGalleryConfirmDialog(string title, string content, Action onConfirm, Action onClose = null, string confirmBtnText = "ตกลง")
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("UnlockGalleryDialog", (noticeObj) =>
        {
            var uiState = noticeObj.GetComponent<UIConfirm>();
            if (uiState != null)
            {
                uiState.Setup(new UIConfirm.SetupParam
                {
                    title = title,
                    content = content,
                    onConfirm = onConfirm,
                    onClose = onClose,
                    confirmBtnText = confirmBtnText
                });
            }
        });
    }

    /// <summary>
    /// Shows the policy dialog until the user accepts once. The PlayerPrefs flag is 0 until
    /// acceptance and 1 afterwards. At 1 this method returns without loading anything and without
    /// calling onConfirm.
    /// </summary>
    public void NewPolicyDialog(Action onConfirm = null)
    {
        // Seeds the flag with 0 on first run, so later reads find an explicit value.
        if (!PlayerPrefs.HasKey(GameType.KEY_ACCEPT_POLICY_DIALOG)) {
            PlayerPrefs.SetInt(GameType.KEY_ACCEPT_POLICY_DIALOG, 0);
        }

        if (resourceLoader == null || PlayerPrefs.GetInt(GameType.KEY_ACCEPT_POLICY_DIALOG) == 1) { return; }
        
        resourceLoader.LoadAndNewUI("PolicyDialog", (obj) =>
        {
            var dialog = obj.GetComponent<UIPolicyDialog>();
            // Reported through GameFirebase each time the prefab actually loads, before the view
            // is set up.
            GameFirebase.TOSPopup();
            
            if (dialog != null)
            {
                // The first two actions open the terms and privacy pages. Only the third writes 1
                // and then runs onConfirm, so until that action runs, the dialog keeps being
                // offered on later calls.
                dialog.Setup(
                    () => {
                        Pritaza.OpenUrlExtension.OpenUrl("https://www.publisher.example/legal/terms-of-service/");
                    }, () => {
                        Pritaza.OpenUrlExtension.OpenUrl("https://www.publisher.example/legal/privacy-policy/");
                    }, () => {
                        PlayerPrefs.SetInt(GameType.KEY_ACCEPT_POLICY_DIALOG, 1);
                        onConfirm?.Invoke();
                    });
            }
        });
    }

    /// <summary>
    /// Field bag for NewTextCustomDialog; each field is copied one to one into UITextCustom.Param
    /// together with the close flag.
    /// </summary>
    public struct TextCustomParam 
    {
        public string Title;
        public string Content;
        public string Confirm;
        public Action OnConfirm;
        public Action OnClose;
    }
    /// <summary>
    /// isServerMessage forces DisableClose to true and moves the canvas onto the ServerMessage
    /// sorting layer.
    /// </summary>
    public void NewTextCustomDialog(TextCustomParam param, bool disableClose = false, bool isServerMessage = false)
    {
        if (resourceLoader == null) { return; }
       resourceLoader.LoadAndNewUI("TextCustomDialog", (textCustomObj) =>
        {
            var uiState = textCustomObj.GetComponent<UITextCustom>();
            if (isServerMessage)
            {
                disableClose = true;
                // Expects a Canvas on the prefab root; the sorting layer is set before Setup runs.
                Utility.SetSortingLayer(textCustomObj.GetComponent<Canvas>(), Utility.SortingLayers.ServerMessage);
            }
            if (uiState != null)
            {
                uiState.Setup(new UITextCustom.Param
                {
                    Title = param.Title,
                    Content = param.Content,
                    Confirm = param.Confirm,
                    DisableClose = disableClose,
                    OnConfirm = param.OnConfirm,
                    OnClose = param.OnClose
                });
            }
        });
    }

    /// <summary>
    /// Passes the caller's prebuilt parameter straight to UIInsufficientCurrency.
    /// </summary>
    public void NewInsufficientCurrencyDialog(UIInsufficientCurrency.Param param)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("InsufficientCurrencyDialog", (insufficientCurrencyObj) =>
        {
            var uiState = insufficientCurrencyObj.GetComponent<UIInsufficientCurrency>();
            if (uiState != null)
            {
                uiState.Setup(param);
            }
        });
    }

    /// <summary>
    /// Inputs for the reset-story dialog: OnConfirm is the whole-story reset, OnResetToCheckpoint
    /// takes an int and a string, and checkpointDatas lists the checkpoints given to the view.
    /// </summary>
    public struct ResetStoryParam
    {
        public GameType.CurrencyType CurrencyType;
        public string Title;
        public string Content;
        public Action OnConfirm;
        public Action<int, string> OnResetToCheckpoint;
        public Checkpoint.CheckpointData[] checkpointDatas;
    }
    /// <summary>
    /// Loads the spend-resource prefab but configures its UIResetStory component, and hands the
    /// view this builder instance.
    /// </summary>
    public void NewSpendResourceDialog(ResetStoryParam param)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("SpendResourceDialog", (spendResourceObj) =>
        {
            var uiState = spendResourceObj.GetComponent<UIResetStory>();
            if (uiState != null)
            {
                
                uiState.Setup(new UIResetStory.Param
                {
                    Title = param.Title,
                    Content = param.Content,
                    OnResetStory = () => {
                        param.OnConfirm?.Invoke();
                    },
                    OnResetToCheckpointStory = param.OnResetToCheckpoint,
                    CheckpointDatas = param.checkpointDatas,
                    DialogBuilder = this
                });
            }
        });
    }

    /// <summary>
    /// Error dialog whose single callback forwards to onConfirm; a null onConfirm is tolerated.
    /// </summary>
    public void NewFetalErrorDialog(string content, Action onConfirm)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("FetalErrorDialog", (noticeObj) =>
        {
            var uiState = noticeObj.GetComponent<UIFetalError>();
            if (uiState != null)
            {
                uiState.Setup(content, callback:()=> { 
                    onConfirm?.Invoke(); 
                });
            }
        });
    }

    /// <summary>
    /// Account binding screen, limited to one instance: if a UIBindAccount already exists in the
    /// scene, nothing loads. Each provider button gets an Action&lt;bool&gt; that either starts
    /// that provider's login-and-bind flow or, when already bound, only reports it. Results arrive
    /// asynchronously through gameState's bind-account subscription, which refreshes the view and
    /// is removed when the dialog closes.
    /// </summary>
    public void NewBindAccountDialog(GameState gameState)
    {
        if (resourceLoader == null) { return; }
        if (UnityEngine.Object.FindFirstObjectByType<UIBindAccount>()) { return; }
        resourceLoader.LoadAndNewUI("BindAccountDialog", (bindAccountObj) =>
        {
            var bindAccount = bindAccountObj.GetComponent<UIBindAccount>();
            if (bindAccount == null)
            {
                return;
            }
            // The binding screen goes through UIQueueShow instead of appearing directly.
            UIQueueShow.AddToQueue(bindAccountObj, null, 0);

            // Every outcome message is shown as a server-style text dialog, with close disabled
            // and on the ServerMessage sorting layer.
            Action<string> onResult = (string content) =>
            {
                NewTextCustomDialog(new TextCustomParam()
                {
                    Title = "แจ้งเตือน",
                    Content = content,
                    Confirm = "ตกลง",
                    OnConfirm = null
                }, true, true);
            };

            // The failure path shows the error text and releases the blocking screen that each
            // bind flow raised.
            Action<string> onFailed = (string error) =>
            {
                onResult(error);
                UIBlockingScreen.Close();
            };

            // The blocking screen stays up until the subscription callback closes it after the
            // server reply, or until cancel or error closes it.
            void FaceBookBind()
            {
                UIBlockingScreen.Show();
                // The Graph result's raw text is parsed as JSON; when an id is present, that id
                // and the current access token are sent for binding. A result that does not parse
                // to a dictionary reports a fixed message and drops the blocking screen.
                Utility.FacebookLogin(null, () => UIBlockingScreen.Close(), error => onFailed(error), delegate (IGraphResult result)
                {
                    if (result.Error == null)
                    {
                        IDictionary graphObject = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as IDictionary;
                        if (graphObject != null)
                        {
                            if (graphObject["id"] != null)
                            {
                                NetworkHelper.SendBindFacebook(graphObject["id"].ToString(), Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
                            }
                        }
                        else
                        {
                            onResult("ไม่มีข้อมูล");
                            UIBlockingScreen.Close();
                        }
                    }
                    else
                    {
                        onFailed(result.Error);
                    }
                });
            }

            // The provider actions below follow the same pattern: false starts the flow, and true
            // only shows the already-bound message.
            Action<bool> bindFB = binded =>
            {
                if (!binded)
                {
                    FaceBookBind();
                }
                else
                {
                    onResult("คุณได้ผูกบัญชีกับ Facebook แล้ว");
                }
            };

            // Sends the LINE user id and access token read from the login plugin once login
            // succeeds; cancel and error release the blocking screen.
            void LineBind()
            {
                UIBlockingScreen.Show();
                Utility.DoLineLogin(() =>
                {
                    NetworkHelper.SendBindLINE(Pritaza.LineLogin.GetUserId(), Pritaza.LineLogin.GetAccessToken());
                }, () => UIBlockingScreen.Close(), error => onFailed(error));
            }

            Action<bool> bindLine = binded =>
            {
                if (!binded)
                {
                    LineBind();
                }
                else
                {
                    onResult("คุณได้ผูกบัญชีกับ Line แล้ว");
                }
            };

            // Sends the Apple identity token taken from the sign-in result.
            void AppleBind()
            {
                UIBlockingScreen.Show();
                Utility.AppleLogin((Pritaza.AppleId.CallbackArgs result) =>
                {
                    NetworkHelper.SendBindAppleID(result.userInfo.idToken);
                }, () => UIBlockingScreen.Close(), error => onFailed(error));
            }

            Action<bool> bindApple = binded =>
            {
                if (!binded)
                {
                    AppleBind();
                }
                else
                {
                    onResult("คุณได้ผูกบัญชีกับ Apple แล้ว");
                }
            };

            // Any existing session is logged out before registering, and the new session is logged
            // out again right after its email and token are sent, so the bind leaves no session of
            // its own behind.
            void GameIndyBind()
            {
                UIBlockingScreen.Show();

                if (Pritaza.Auth.Gameindy.GAMEINDYID.IsLoggedIn())
                    Pritaza.Auth.Gameindy.GAMEINDYID.Logout();

                Utility.GameIndyIDRegister(result =>
                {
                    NetworkHelper.SendBindGameIndyIDNew(result.email, result.accessToken, "buzzde");
                    Pritaza.Auth.Gameindy.GAMEINDYID.Logout();
                }, error => onFailed(error), () => UIBlockingScreen.Close());
            }

            Action<bool> bindGameindyID = binded =>
            {
                if (!binded)
                {
                    GameIndyBind();
                }
                else
                {
                    onResult("คุณได้ผูกบัญชีกับ GAMEINDY ID แล้ว");
                }
            };

            // Sends the user id and id token, then signs out of Firebase, so the sign-in used only
            // for binding is not kept.
            void GoogleBind()
            {
                UIBlockingScreen.Show();
                Utility.GoogleLogin(result =>
                {
                    NetworkHelper.SendBindGoogle(result.UserId, result.IdToken);
                    Pritaza.FirebaseAuth.SignOut(null);
                }, () => UIBlockingScreen.Close(), error =>
                {
                    UIBlockingScreen.Close();
                    string erorrMsg = "error code: " + error;
                    onFailed("ผูกบัญชีล้มเหลว (" + erorrMsg + ")");
                });
            }

            Action<bool> bindGoogle = binded =>
            {
                if (!binded)
                {
                    GoogleBind();
                }
                else
                {
                    onResult("คุณได้ผูกบัญชีกับ Google แล้ว");
                }
            };

            // Opens the first delete-account dialog on top of this screen.
            void onDeleteUser()
            {
                NewDialogDeleteAccount(gameState);
            }

            // Subscription target for bind status changes. It updates the provider indicators,
            // shows the success message if any entry is true, and always drops the blocking
            // screen. Example: [false, true, false] gives FindIndex 1, so the message appears; all
            // false gives -1, and only the view updates.
            void updateViewActions(bool[] data)
            {
                bindAccount.UpdateStatus(data);
                if (data.ToList().FindIndex(x => x) != -1)
                {
                    onResult("ผูกบัญชีสำเร็จ");
                }
                UIBlockingScreen.Close();
            }
            // Subscribed before Setup, so status changes are received from this point on; the
            // matching unsubscribe is registered at the end.
            gameState.SubscribeOnBindAccount(updateViewActions);

            if (bindAccount != null)
            {
                // Status is the current binding state from gameState; the support flags come from
                // each plugin's IsSupport check.
                bindAccount.Setup(new UIBindAccount.Param
                {
                    Status = gameState.GetAllBindAccount(),
                    SupportLine = Pritaza.LineLogin.IsSupport(),
                    SupportApple = Pritaza.AppleId.IsSupport(),
                    SupportGoogle = Pritaza.FirebaseAuth.IsSupport(),
                    UserId = $"บัญชีของคุณคือ User ID : {gameState.GetUserId()}",
                    OnBindFacebook = bindFB,
                    OnBindLine = bindLine,
                    OnBindApple = bindApple,
                    OnBindGameIndyID = bindGameindyID,
                    OnBindGoogle = bindGoogle,
                    OnDeleteUser = onDeleteUser
                });
            }

            // Unsubscribing on close stops gameState from calling back into this dialog after it
            // has closed. This needs a CloseUIEvent on the same object.
            bindAccount.GetComponent<CloseUIEvent>().AddCleanupEvent(() =>
            {
                gameState.UnsubscribeOnBindAccount(updateViewActions);
            });
        });
    }

    /// <summary>
    /// First step of account deletion; its single callback opens the typed confirmation dialog.
    /// </summary>
    public void NewDialogDeleteAccount(GameState gameState)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("DeleteAccountDialog", (obj) =>
        {
            var dialog = obj.GetComponent<UIDeleteAccountDialog>();
            if (dialog != null)
            {
                dialog.Setup(() =>
                {
                    NewDialogConfirmDeleteAccount(gameState);
                });
            }
        });
    }

    /// <summary>
    /// Second step: the view gets a display label and the user id as a string. The first callback
    /// sends the delete request with the id cast to uint. The other two each show a non-closable
    /// notice with its own fixed message.
    /// </summary>
    public void NewDialogConfirmDeleteAccount(GameState gameState)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("ConfirmDeleteAccountDialog", (obj) =>
        {
            var dialog = obj.GetComponent<UIConfirmDeleteAccount>();
            if (dialog != null)
            {
                var userId = gameState.GetUserId();
                dialog.Setup($"User ID : {userId}", userId.ToString(), () =>
                {
                    NetworkHelper.SendDeleteAccount((uint)userId);
                }, () =>
                {
                    NewTextCustomDialog(new TextCustomParam
                    {
                        Title = "ลบบัญชี",
                        Content = $"กรุณากรอกเลข User ID",
                        Confirm = "ตกลง"
                    }, true);
                }, () =>
                {
                    NewTextCustomDialog(new TextCustomParam
                    {
                        Title = "ลบบัญชี",
                        Content = $"กรอกเลข User ID ไม่ถูกต้อง",
                        Confirm = "ตกลง"
                    }, true);
                });
            }
        });
    }

    /// <summary>
    /// Prompt used before in-app purchases: confirming opens the binding screen, and cancelling
    /// passes no action.
    /// </summary>
    public void NewDialogAskBindAccount(GameState gameState)
    {
        NewConfirmDialog(
                    "แจ้งเตือน", "คุณต้องผูกบัญชีก่อน ถึงจะสามารถซื้อสินค้า In app purchase ได้",
                    () =>
                    {
                        NewBindAccountDialog(gameState);
                    }, null, "ตกลง", "ยกเลิก");
    }

    /// <summary>
    /// Promotion popup built from a prefab the caller chooses. It returns early unless the loader
    /// exists, IAP reports ready and reward data is present. promoKey both names the promotion and
    /// fetches its notice text from gameState.
    /// </summary>
    public void NewNewbiePromotionPopup(string prefabName, string promoKey, GameState gameState, RemoteIAP iap, Database.PromotionShopRewardData[] datas, bool showNotShowAgainCheckbox, NewbiePromotionUI.SetupCallback callback = null)
    {
        if (resourceLoader == null || !iap.IsReady || datas == null) { return; }

        // Declared outside the lambda so TryGetComponent can fill it; it is only assigned inside
        // the load callback.
        NewbiePromotionUI newbiePromo = null;
        
        resourceLoader.LoadAndNewUI(prefabName, (dialog) =>
        {
            if (dialog.TryGetComponent(out newbiePromo))
            {
                newbiePromo.Setup(new NewbiePromotionUI.Param
                {
                    promoShopDatas = datas,
                    dialogBuilder = this,
                    gameState = gameState,
                    iap = iap,
                    callback = callback,
                    detail = new NewbiePromotionUI.Detail
                    {
                        promotionName = promoKey,
                        showNotShowAgainCheckbox = showNotShowAgainCheckbox,
                        noticeMsg = gameState.GetPromotionNoticeMessage(promoKey),
                    }
                });

                // Hands the configured component back through the optional setUICallback after
                // Setup and before queueing.
                callback?.setUICallback?.Invoke(newbiePromo);

                // Queued with the newbie_promotion tag instead of being shown directly.
                UIQueueShow.AddToQueue(dialog, null, 1, "newbie_promotion");
            }
        });
    }   

    /// <summary>
    /// Holiday sale popup; it also requires IAP to be ready, and the view receives only the end
    /// time and button parameters.
    /// </summary>
    public void NewHolidayPromotionPopup(DateTime endTime, RemoteIAP iap, UILimitedTimePromotionPopup.ButtonParam[] popupButtonParams)
    {
        if (resourceLoader == null || !iap.IsReady) { return; }
        resourceLoader.LoadAndNewUI("SchoolHolidayPromotion", (dialog) =>
        {
            if (dialog.TryGetComponent(out UILimitedTimePromotionPopup holidayPopup))
            {
                holidayPopup.Setup(new UILimitedTimePromotionPopup.Param
                {
                    endTime = endTime,
                    buttonParams = popupButtonParams
                });
            }
        }); 
    }

    /// <summary>
    /// Purchase warning for guest accounts: one action continues the purchase, and the other opens
    /// the binding screen and reports that choice through GameFirebase.
    /// </summary>
    public void NewGuestIAPConfirmDialog(Action onConfirm, GameState gameState)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("GuestIAPConfirmDialog", (dialog) =>
        {
            if (dialog.TryGetComponent(out UIGuestIAPConfirm guestIAPConfirmUI))
            {
                guestIAPConfirmUI.Setup(() => {
                    onConfirm?.Invoke();
                }, () =>
                {
                    NewBindAccountDialog(gameState);
                    GameFirebase.GuestBindOnIAPWarning();
                });
            }
        });
    }

    /// <summary>
    /// The voted flag is read from a static on GameState when the prefab finishes loading, not when
    /// this method is called. The dialogBuilder argument is forwarded as is.
    /// </summary>
    public void NewVoteStoryDialog(string storyName, int storyId, Action<Action<Sprite>> LoadThumbnail, GameState gameState, DialogBuilder dialogBuilder)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("VoteStoryDialog", (dialog) =>
        {
            var isVoted = GameState.isVoteStoryContestOnce;
            if (dialog.TryGetComponent(out UIVoteStoryDialog voteStoryDialog))
            {
                voteStoryDialog.Setup(new UIVoteStoryDialog.Param
                {
                    StoryName = storyName,
                    StoryId = storyId,
                    LoadThumbnail = LoadThumbnail, 
                    IsVoteOnce = isVoted,
                    GameState = gameState, 
                    DialogBuilder = dialogBuilder
                });
            }
        });
    }

    /// <summary>
    /// Content warning that appears only until accepted for a story: if storyId is already in the
    /// accepted list, nothing loads. Accepting closes the dialog and records the id, so later calls
    /// for that story return early. Declining runs onCancel and records nothing.
    /// </summary>
    public void NewPrecariousWarningDialog(int storyId, GameState gameState, Action onCancel)
    {
        if (resourceLoader == null) { return; }

        if (gameState.GetAcceptedPrecariousStories.ToList().Contains(storyId)) return;

        resourceLoader.LoadAndNewUI("PrecariousWarningDialog", (dialog) =>
        {
            if (dialog.TryGetComponent(out UIConfirm confirmUI))
            {
                confirmUI.Setup(new UIConfirm.SetupParam
                {
                    onConfirm = () => {
                        confirmUI.DoClose(null);
                        gameState.RecordAcceptedPrecariousStories(storyId);
                    },
                    onClose = onCancel,
                    confirmBtnText = "เข้าใจแล้ว"
                });
            }
        });
    }

    /// <summary>
    /// The title, amount and onConfirm go straight to the view.
    /// </summary>
    public void NewReadLightNovelDiamondPayDialog(string title, int amount, Action onConfirm)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("ReadLightNovelDiamondPayDialog", (dialog) =>
        {
            if (dialog.TryGetComponent(out UILightNovelDiamondPayDialog lnPayDialog))
            {
                lnPayDialog.Setup(title, amount, onConfirm);
            }
        });
    }

    /// <summary>
    /// Forwards the two choice actions; no result is stored here.
    /// </summary>
    public void NewGenderPoll(Action onChooseLeft, Action onChooseRight)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("GenderPoll", (ui) =>
        {
            if (!ui.TryGetComponent(out UIGenderPoll uiGenderPoll)) return;
            uiGenderPoll.Setup(onChooseLeft, onChooseRight);
        });
    }

    /// <summary>
    /// Queues the daily login UI with an action that hands the component to callback; when that
    /// action runs is up to UIQueueShow.
    /// </summary>
    public void NewDailyLogin(Action<UIDailyLogin> callback)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("DailyLogin/UIDailyLogin", (ui) =>
        {
            if (!ui.TryGetComponent(out UIDailyLogin dailyLoginUI)) return;
            UIQueueShow.AddToQueue(ui, () => callback?.Invoke(dailyLoginUI), 1);
        });
    }

    /// <summary>
    /// Queued only when config.addToQueue is set; otherwise it is left as loaded after Setup.
    /// </summary>
    public void NewRewardReceive(int selectImage, Action onClose, UIRewardReceive.Config config)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("UIRewardReceive", (ui) =>
        {
            if (!ui.TryGetComponent(out UIRewardReceive uiRewardReceive)) return;
            uiRewardReceive.Setup(selectImage, onClose, config);
            if (config.addToQueue)
            {
                UIQueueShow.AddToQueue(ui, null, 1);
            }
        });
    }

    /// <summary>
    /// Reuses UINotice with empty texts; its confirm action closes the dialog itself.
    /// </summary>
    public void NewDailyLoginInfo()
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("DailyLogin/UIDailyLoginInfo", (ui) =>
        {
            if (ui != null && ui.TryGetComponent(out UINotice dialog))
            {
                dialog.Setup("", "", () => { dialog.DoClose(null); });
            }
        });
    }

    /// <summary>
    /// Buy-all prompt that needs a type string saved under OPEN_UNLOCK_ALL_TYPE_KEY. The key is
    /// deleted before loading, so a second call without a new save returns at once. The captured
    /// type is reported through GameFirebase if the user cancels.
    /// </summary>
    public void NewBuyStoryDialog(int cost, Action onConfirm)
    {
        if (resourceLoader == null) { return; }
        var type = PlayerPrefs.GetString(Const.OPEN_UNLOCK_ALL_TYPE_KEY, "invalid");
        // "invalid" is the default returned when no request was saved.
        if (type.Equals("invalid")) return;
        PlayerPrefs.DeleteKey(Const.OPEN_UNLOCK_ALL_TYPE_KEY);

        resourceLoader.LoadAndNewUI("BuyStoryDialog", (ui) =>
        {
            if (!ui.TryGetComponent(out UIBuyStory uiBuyStory)) return;
            uiBuyStory.Setup(cost, onConfirm, () =>
            {
                GameFirebase.CancelBuyAll(type);
            });
        });
    }
    /// <summary>
    /// Mission dialog for one category; the view receives this builder.
    /// </summary>
    public void NewNewbieMissionPopup(MissionCategory missionCategory, GameState gameState = null)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("MissionDialog", (ui) =>
        {
            if (!ui.TryGetComponent(out UIMissionDialog missionDialog)) return;
            missionDialog.Setup(new UIMissionDialog.SetupParam { missionCategory = missionCategory, dialogBuilder = this });
        });
    }

    /// <summary>
    /// Donation dialog that reports to GameFirebase on open, send and cancel; maxDiamond is passed
    /// as the view's max. When the view reports too little currency, this dialog closes first and
    /// then passes the amount on, so a follow-up dialog does not stack on it.
    /// </summary>
    public void NewDonateDialog(int maxDiamond, Action<int> onInsufficientCurrency, Action<int> onSend)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("DonateDialog", (ui) => 
        {
            if (!ui.TryGetComponent(out UIDonateDialog donate)) return;
            GameFirebase.OpenDonate();
            donate.Setup(new UIDonateDialog.SetupParam
            {
                send = (amount) =>
                {
                    GameFirebase.ConfirmDonate();
                    onSend?.Invoke(amount);
                },
                max = maxDiamond,
                onInsufficientCurrency = (amount) =>
                {
                    donate.DoClose(null);
                    onInsufficientCurrency?.Invoke(amount);
                },
                onClose = () =>
                {
                    GameFirebase.CancelDonate();
                }
            });
            UIQueueShow.AddToQueue(ui, null, 1);
        });
    }

    /// <summary>
    /// Floating bubble with a single message, with no queueing and no callbacks.
    /// </summary>
    public void NewMessageBubble(string message)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("UIFloatingTextBubble", (ui) =>
        {
            if (!ui.TryGetComponent(out UIFloatingTextBubble floatingBubble)) return;
            floatingBubble.Setup(message);
            return;
        });
    }

    /// <summary>
    /// Loads the share template and runs its parameterless Setup.
    /// </summary>
    public void NewShareTestDialog()
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("Templates/ShareDialog", (ui) =>
        {
            if (!ui.TryGetComponent(out UIShareDialog dialog)) return;
            dialog.Setup();
            return;
        });
    }

    /// <summary>
    /// Admin reward console; no parameters are passed, so all input comes from the view.
    /// </summary>
    public void NewAdminConsoleDialog()
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("AdminConsole", (ui) =>
        {
            if (!ui.TryGetComponent(out UIAdminRewardConsole admin)) return;
            admin.Setup();
            return;
        });
    }

    /// <summary>
    /// loadImage lets the view request its sprite through a callback instead of receiving it
    /// directly.
    /// </summary>
    public void NewAllowNotiSuggestDialog(Action onConfirm, Action<Action<Sprite>> loadImage, Action onClose = null)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("NotificationSugDialog", (ui) =>
        {
            if (!ui.TryGetComponent(out UINotificationSuggestDialog notiSug)) return;
            notiSug.Setup(onConfirm, loadImage, onClose);
            return;
        });
    }

    /// <summary>
    /// Only instantiates the Android notification prefab; everything it does comes from the prefab.
    /// </summary>
    public void NewEnableAndroidNotification()
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("AllowNotiAndroidDialog", (ui) =>
        {
            return;
        });
    }

    /// <summary>
    /// Counterpart for iOS, also loaded without any setup.
    /// </summary>
    public void NewEnableIOSNotification()
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("AllowNotiIOSDialog", (ui) =>
        {
            return;
        });
    }

    /// <summary>
    /// onLoaded receives the component after Setup; nothing runs if the object or the component is
    /// missing.
    /// </summary>
    public void NewEndRoomWithPlayNextDialog(UIEndRoom.SetupParam setupParam, Action<UIEndRoom> onLoaded)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("EndRoomDialog", (ui) =>
        {
            if (ui == null || !ui.TryGetComponent(out UIEndRoom endRoom)) return;
            endRoom.Setup(setupParam);
            onLoaded?.Invoke(endRoom);
        });
    }

    /// <summary>
    /// Picks the settings prefab by scene: Home, VisualNovel and Chat each have their own, and any
    /// other scene returns without loading. Each time the dialog closes, the settings are sent to
    /// the server as gameState.SaveSetting returns them at that moment.
    /// </summary>
    public void NewSettingDialog(GameScene scene, GameState gameState, UISetting.Param param)
    {
        var name = "";
        switch (scene)
        {
            default:
                {
                    return;
                }
            case GameScene.Home:
                {
                    name = "Setting";
                    break;
                }
            case GameScene.VisualNovel:
                {
                    name = "SettingVN";
                    break;
                }
            case GameScene.Chat:
                {
                    name = "SettingChat";
                    break;
                }
        }

        resourceLoader.LoadAndNewUI(name, (settingObj) =>
        {
            var setting = settingObj.GetComponent<UISetting>();
            if (setting != null)
            {
                setting.Setup(param);
            }

            // The cleanup event runs on close, so changes made in the dialog are part of what gets
            // sent.
            var dyn = UIHelper.GetCloseUIEvent(settingObj);
            dyn.AddCleanupEvent(() =>
            {
                NetworkHelper.SendSettingNew(gameState.SaveSetting());
            });
        });
    }

    /// <summary>
    /// Story recommendation popup; NewTutorial looks for this view and does not start while it is
    /// open.
    /// </summary>
    public void NewRecommendStory(UIStoryRecommend.Param setupParam)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("StoryRecommend", (ui) =>
        {
            if (ui != null && ui.TryGetComponent(out UIStoryRecommend story))
            {
                story.Setup(setupParam);
            }
        });
    }

    /// <summary>
    /// Starts a tutorial unless one already exists, or a story recommendation is open and not
    /// closing; in those cases nothing loads and neither callback runs.
    /// </summary>
    public void NewTutorial(TutorialType type, Action onClose, Action onLoadComplete = null)
    {
        if (resourceLoader == null) { return; }
        // มี Tutorial อยู่แล้ว
        if (UnityEngine.Object.FindFirstObjectByType<UITutorial>() != null) return;
        // มี Story recommend แต่ยังไม่ปิด
        var story = UnityEngine.Object.FindFirstObjectByType<UIStoryRecommend>();
        if (story && !story.Closing) return;

        resourceLoader.LoadAndNewUI("UITutorial", (ui) =>
        {
            TutorialData data;
            // Types other than Lobby, Chat and VisualNovel leave the callback here, before setup,
            // onLoadComplete and queueing.
            switch (type)
            {
                default:
                    {
                        return;
                    }
                case TutorialType.Lobby:
                    {
                        data = TutorialDatabase.HomeTutorial;
                        break;
                    }
                case TutorialType.Chat:
                    {
                        data = TutorialDatabase.ChatTutorial;
                        break;
                    }
                case TutorialType.VisualNovel:
                    {
                        data = TutorialDatabase.VNTutorial;
                        break;
                    }
            }
            if (ui != null && ui.TryGetComponent(out UITutorial tutorial))
            {
                tutorial.Setup(data, onClose);
            }
            // onLoadComplete runs after Setup, even when no UITutorial component was found, and
            // before the tutorial is queued.
            onLoadComplete?.Invoke();
            UIQueueShow.AddToQueue(ui, null, 2);
        });
    }

    /// <summary>
    /// setUIAction receives the component after Setup, so the caller can keep a reference to it.
    /// </summary>
    public void NewSearchDialog(Action<UISearch> setUIAction, UISearchResult.Data[] history, UISearchResult.Data[] recommend, Action<string> onSearch, Action onClose, Action onClearHistory)
    {
        if (resourceLoader == null) { return; }
        resourceLoader.LoadAndNewUI("UISearch", (uiObj) => {
            if(uiObj != null && uiObj.TryGetComponent(out UISearch ui))
            {
                ui.Setup(onSearch, history, recommend, onClose, onClearHistory);
                setUIAction?.Invoke(ui);
            }
        });
    }

    /// <summary>
    /// Confirm dialog with a fixed Thai title, message and button label; onCancel is wired to the
    /// close action.
    /// </summary>
    public void NewDeleteCheckpointDialog(Action onConfirm, Action onCancel = null)
    {
        resourceLoader.LoadAndNewUI("DeleteCheckpointDialog", (uiObj) =>
        {
            if (uiObj != null && uiObj.TryGetComponent(out UIConfirm ui))
            {
                ui.Setup(new UIConfirm.SetupParam {
                    title = "แจ้งเตือน",
                    content = "การลบจุดเช็กพอยต์\nจะทำให้จุดดังกล่าวไม่สามารถย้อนกลับได้อีก\nยกเว้นจะทำการบันทึกใหม่",
                    onConfirm = onConfirm,
                    onClose = onCancel,
                    confirmBtnText = "ลบจุดเช็กพอยต์"
                });
            }
        });
    }

    /// <summary>
    /// callback receives the view after Setup.
    /// </summary>
    public void NewCheckpointFullDialog(CheckpointCategory.SetupParam param, Action onClose, Action<UICheckpointCategoryFull> callback)
    {
        resourceLoader.LoadAndNewUI("Checkpoint/UICheckpointCategoryFull", (uiObj) =>
        {
            if (uiObj != null && uiObj.TryGetComponent(out UICheckpointCategoryFull ui))
            {
                ui.Setup(param, onClose);
                callback?.Invoke(ui);
            }
        });
    }

    /// <summary>
    /// Passes the caller's parameters unchanged to the reset chooser.
    /// </summary>
    public void NewResetCheckpointDialog(UIResetCheckpointDialog.SetupParam setupParam)
    {
        resourceLoader.LoadAndNewUI("Checkpoint/ChooseResetCheckpointDialog", (uiObj) =>
        {
            if (uiObj != null && uiObj.TryGetComponent(out UIResetCheckpointDialog ui))
            {
                ui.Setup(setupParam);
            }
        });
    }

    /// <summary>
    /// loadImage takes a sprite receiver and a string and is forwarded to the view with the
    /// checkpoint array.
    /// </summary>
    public void NewStoryCheckpointDialog(CheckpointData[] storyCheckpoint, Action<Action<Sprite>, string> loadImage) 
    {
        resourceLoader.LoadAndNewUI("Checkpoint/UIStoryCheckpoint", (uiObj) =>
        {
            if (uiObj != null && uiObj.TryGetComponent(out UIStoryCheckpoint ui))
            {
                ui.Setup(storyCheckpoint, loadImage);
            }
        });
    }

    /// <summary>
    /// The notices array and both optional callbacks are passed to the view as given.
    /// </summary>
    public void NewNoticeBulletDialog(string[] notices, Action onConfirm = null, Action onClose = null)
    {
        resourceLoader.LoadAndNewUI("NoticeBulletDialog", (uiObj) => {
            if(uiObj != null && uiObj.TryGetComponent(out UINoticeBullet ui))
            {
                ui.Setup(notices, onConfirm, onClose);
            }
        });
    }

    /// <summary>
    /// languageParams and selectingIndex are forwarded unchanged, and onSelect becomes the view's
    /// confirm action that receives the chosen Database.Language.
    /// </summary>
    internal void NewSelectLanguageDialog(UIDialogSelectLanguage.LanguageParam[] languageParams, int selectingIndex, Action onClose, Action<Database.Language> onSelect)
    {
        resourceLoader.LoadAndNewUI("SelectLanguageDialog", (uiObj) =>
        {
            if (uiObj != null && uiObj.TryGetComponent(out UIDialogSelectLanguage ui))
            {
                ui.Setup(new UIDialogSelectLanguage.SetupParam
                {
                    languageParams = languageParams,
                    onClose = onClose,
                    onConfirm = onSelect,
                    selectingIndex = selectingIndex
                });
            }
        });
    }
}
