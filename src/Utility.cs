/*
 * Collects static helpers used across the game: coroutines that fade UI images and step through
 * full-screen chat images, scene-fade prefabs loaded from Resources, sign-in wrappers that turn
 * each provider's result into complete, cancel or error callbacks, and in-app purchase flows.
 * InsufficientCurrency works out how much currency is missing, asks RemoteIAP for prices of shop
 * items big enough to cover the gap, and hands the cheapest to a dialog whose buy button runs
 * IAPPurchase. The two Game Indy sign-in helpers share a lazily loaded font and one stored Android
 * back-button handle. The remaining helpers keep per-user flags in PlayerPrefs, convert timers and
 * format dates, including Buddhist-era years.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Pritaza;
using Dml.IAPAsync;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public static class Utility
{
    /// <summary>
    /// Picks the calendar that GetFormattedDateString puts on the culture; Default leaves the
    /// culture's own calendar in place.
    /// </summary>
    public enum CalendarType
    {
        Default,
        Gregorian,
        Buddhist
    }

    /// <summary>
    /// Chooses whether GetFormattedDateString rewrites the Gregorian year as a Buddhist-era year
    /// (Gregorian plus 543) after formatting, and in how many digits.
    /// </summary>
    public enum BuddhistYearFormat
    {
        None,
        FullYear, // 2564
        LastTwoDigits // 64
    }
    /// <summary>
    /// Font cached on first use by GameIndyIDLogin or GameIndyIDRegister, so the Resources load
    /// happens once and both helpers pass the same instance.
    /// </summary>
    private static Font sarabunNewBold = null;

    /// <summary>
    /// Member names are passed through ToString as sorting layer names by SetSortingLayer, so
    /// renaming a member changes which layer a canvas is placed on.
    /// </summary>
    public enum SortingLayers
    {
        Default,
        CafeBackground,
        CafeForeground,
        Window,
        NovelBackground,
        NovelCharacter1,
        NovelCharacter2,
        NovelCharacter3,
        NovelCharacter4,
        NovelEffect,
        NovelForeground,
        EndingImage,
        Blocking,
        Dialog,
        FadeScene,
        ServerMessage,
    }


    /// <summary>
    /// Handle returned by AndroidBackButton.AddAction for the Game Indy sign-in back action; -1
    /// until the first registration, and overwritten by both login and register, so only the latest
    /// one can be removed.
    /// </summary>
    private static int queueCloseGameIndyIDLoginIndex = -1;

    /// <summary>
    /// Wraps the text in a rich-text color tag using the eight-digit RGBA hex, so opaque red gives
    /// "&lt;color=#FF0000FF&gt;text&lt;/color&gt;".
    /// </summary>
    public static string AddColorToText(string text, Color color)
    {
        return string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGBA(color), text);
    }

    public static string ExcuteFunctionInMessage(string orgMsg, string name)
    {
        // The pattern "{me}" holds no valid quantifier, so the regex engine matches it literally
        // and every occurrence of the placeholder is replaced with the name.
        return Regex.Replace(orgMsg, "{" + "me" + "}", name);
    }

    /// <summary>
    /// Shows each sprite in turn in a ChatZoomImage prefab; the action runs once the last image has
    /// been closed.
    /// </summary>
    public static IEnumerator PlayImageOnExit(IReadOnlyList<Sprite> sprites, float delay, Action action, Action onFadeComplete = null)
    {
        // Time left for the current image; starting at zero makes the first loop pass open image 0
        // straight away.
        var counter = 0f;
        var imageIndex = -1;
        GameObject gameObjectCurrent = null;
        while (imageIndex < sprites.Count)
        {
            if (counter <= 0f)
            {
                // Pre-increment moves from -1 to 0 on the first pass; reaching sprites.Count means
                // every image has been shown and closed, which ends the loop.
                if (++imageIndex >= sprites.Count)
                {
                    break;
                }

                counter = delay;
                // The previous image is asked to close and given half a second before the next
                // prefab appears.
                if (gameObjectCurrent)
                {
                    UIChatImage uiChatImageOld = gameObjectCurrent.GetComponent<UIChatImage>();
                    if (uiChatImageOld)
                    {
                        uiChatImageOld.Close();
                    }
                    yield return new WaitForSeconds(0.5f);
                }
                gameObjectCurrent = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("NewUI/ChatZoomImage"));
                UIChatImage uiChatImage = gameObjectCurrent.GetComponent<UIChatImage>();
                if (uiChatImage)
                {
                    // The close callback clears the current object and zeroes the counter, so
                    // closing an image early moves on at the next frame instead of waiting out the
                    // delay.
                    uiChatImage.Setup(sprites[imageIndex], 0.5f, () =>
                    {
                        gameObjectCurrent = null;
                        counter = 0f;
                    }, onFadeComplete);
                }
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                // The counter stops for the last image, so it stays on screen until its own close
                // callback zeroes the counter; only then does the index reach Count.
                if(imageIndex < sprites.Count - 1)
                {
                    counter -= Time.deltaTime;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        action?.Invoke();
    }

    /// <summary>
    /// Forces alpha to 0, then raises it by elapsed time over fadeTime each frame; the counter is
    /// capped at fadeTime so alpha ends at exactly 1 and the loop exits.
    /// </summary>
    public static IEnumerator FadeUpImage(Image image, float fadeTime, Action action = null)
    {
        var counter = 0f;
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        while (image.color.a < 1f)
        {
            counter += Time.deltaTime;
            if (counter > fadeTime)
            {
                counter = fadeTime;
            }
            image.color = new Color(image.color.r, image.color.g, image.color.b, counter / fadeTime);
            yield return new WaitForEndOfFrame();
        }
        action?.Invoke();
    }

    /// <summary>
    /// Lowers alpha from wherever it currently is along 1 - elapsed/fadeTime, so an image starting
    /// at half alpha jumps to near full before fading.
    /// </summary>
    public static IEnumerator FadeDownImage(Image image, float fadeTime, Action action = null)
    {
        var counter = 0f;
        while (image.color.a > 0f)
        {
            // Stops early if the Image has been destroyed mid-fade; the action is still invoked
            // after the loop.
            if (!image)
            {
                break;
            }

            counter += Time.deltaTime;
            if (counter > fadeTime)
            {
                counter = fadeTime;
            }
            image.color = new Color(image.color.r, image.color.g, image.color.b, 1 - counter / fadeTime);
            yield return new WaitForEndOfFrame();
        }

        action?.Invoke();
    }

    /// <summary>
    /// Spawns the fade-up prefab and returns its component, which is null if the prefab lacks
    /// SceneFadeUp; the callback is only set when both the component and the action exist.
    /// </summary>
    public static SceneFadeUp NewSceneFadeUp(Action action = null)
    {
        SceneFadeUp openObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("NewUI/SceneFadeUp")).GetComponent<SceneFadeUp>();

        if (openObject != null && action != null)
        {
            openObject.SetCallback(() =>
            {
                action?.Invoke();
            });
        }

        return openObject;
    }

    public static void NewSceneFadeDown(Action action = null)
    {
        // Unlike NewSceneFadeUp, the action is passed as is, so a null action is handed to
        // SetCallback.
        SceneFadeDown openObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("NewUI/SceneFadeDown")).GetComponent<SceneFadeDown>();

        if (openObject)
        {
            openObject.SetCallback(action);
        }
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and also accepts numeric strings; a null, empty or unknown
    /// value is logged and the enum's zero value is returned.
    /// </summary>
    public static T ConvertStringToEnum<T>(string value)
    {
        try
        {
            return (T)Enum.Parse(typeof(T), value);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return default;
        }
    }

    /// <summary>
    /// Turns a countdown in seconds into an absolute local time; zero or negative means no timer
    /// and gives null.
    /// </summary>
    public static DateTime? ConvertSecondToDateTime(int timer)
    {
        if (timer <= 0)
        {
            return null;
        }
        return DateTime.Now.Add(TimeSpan.FromSeconds(timer));
    }

    /// <summary>
    /// Inverse of ConvertSecondToDateTime: seconds left until the stored time, truncated toward
    /// zero, and negative once it has passed; null gives 0.
    /// </summary>
    public static int ConvertTimerToSecond(DateTime? timer)
    {
        if (timer == null)
        {
            return 0;
        }

        return (int)(timer - DateTime.Now)?.TotalSeconds;
    }

    public static void CopyTextToClipboard(string text)
    {
        // Uses IMGUI's TextEditor to put the text on the system clipboard through select-all and
        // copy.
        TextEditor textEditor = new TextEditor();
        textEditor.text = text;
        textEditor.SelectAll();
        textEditor.Copy();
    }

    /// <summary>
    /// Capitalises the first character and lowercases the rest, so "hELLO" becomes "Hello"; the
    /// input must be non-empty because index 0 is read directly.
    /// </summary>
    public static string ConvertFirstStringToUpper(string input)
    {
        return input[0].ToString().ToUpper() + input.Substring(1).ToLower();
    }

    public static void SetSortingLayer(Canvas canvas, SortingLayers layer)
    {
        if (canvas != null)
        {
            canvas.sortingLayerName = layer.ToString();
        }
    }

    /// <summary>
    /// A non-empty error is split by content: any error text containing "1001" goes to onCancel,
    /// everything else to onError with the raw text.
    /// </summary>
    public static void AppleLogin(Action<Pritaza.AppleId.CallbackArgs> onComplete, Action onCancel, Action<string> onError)
    {
        AppleId.Login(result =>
        {
            if (!string.IsNullOrEmpty(result.error))
            {

                if (result.error.Contains("1001"))
                {
                    onCancel?.Invoke();
                }
                else
                {
                    onError?.Invoke(result.error);
                }
            }
            else
            {
                onComplete?.Invoke(result);
            }
        });
    }

    /// <summary>
    /// Both branches issue the same Graph API /me request with the current token; onComplete fires
    /// right after the request is sent, while the profile data arrives later through apiCallback.
    /// </summary>
    public static void FacebookLogin(Action onComplete, Action onCancel, Action<string> onError, FacebookDelegate<IGraphResult> apiCallback)
    {
        if (!FB.IsLoggedIn)
        {
            FB.LogInWithReadPermissions(null, result =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    if (!result.Cancelled)
                    {
                        FB.API("/me?fields=id,first_name,middle_name,last_name,gender&access_token=" + Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, HttpMethod.GET, apiCallback);
                        onComplete?.Invoke();
                    }
                    else
                    {
                        onCancel?.Invoke();
                    }
                }
                else
                {
                    onError?.Invoke(result.Error);
                }
            });
        }
        else
        {
            FB.API("/me?fields=id,first_name,middle_name,last_name,gender&access_token=" + Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, HttpMethod.GET, apiCallback);
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Status "ok" still counts as a cancel when the user id or access token comes back empty, so
    /// callers of onComplete can rely on both being set.
    /// </summary>
    public static void DoLineLogin(Action onComplete, Action onCancel, Action<string> onError)
    {
        LineLogin.Login(status =>
        {
            if (status.Equals("ok"))
            {
                if (string.IsNullOrEmpty(LineLogin.GetUserId()) || string.IsNullOrEmpty(LineLogin.GetAccessToken()))
                {
                    Debug.LogWarning("Line Login => UserId or Token is null");
                    onCancel?.Invoke();
                    return;
                }
                onComplete?.Invoke();
            }
            else if (status.Equals("cancel"))
            {
                onCancel?.Invoke();
            }
            else
            {
                onError?.Invoke(status);
            }
        });
    }

    /// <summary>
    /// Starts the Game Indy sign-in UI and then registers an Android back action that presses the
    /// panel's back button; "ok" and "cancel" remove that action, while an error status leaves it
    /// registered.
    /// </summary>
    public static void GameIndyIDLogin(Action<Pritaza.Auth.Gameindy.GAMEINDYID.LoginResult> onComplete, Action<string> onError, Action OnClose)
    {
        if (sarabunNewBold == null)
        {
            sarabunNewBold = Resources.Load<Font>("Font/THSarabunNewBold");
        }
        Pritaza.Auth.Gameindy.GAMEINDYID.Login("YOUR_GAME_ID", result =>
        {
            if (result.status.Equals("ok"))
            {
                AndroidBackButton.RemoveAction(queueCloseGameIndyIDLoginIndex);
                onComplete?.Invoke(result);
            }
            else if (result.status.Equals("cancel"))
            {
                AndroidBackButton.RemoveAction(queueCloseGameIndyIDLoginIndex);
                OnClose?.Invoke();
            }
            else
            {
                onError?.Invoke(result.status);
            }
        }, sarabunNewBold);

        // Registered after Login is called, and RemoveFromQueue is true, so the action is dropped
        // once it has run; it invokes OnClose itself in addition to any close the button triggers.
        queueCloseGameIndyIDLoginIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction()
        {
            Action = () =>
            {
                Button button = GameObject.Find(@"GAMEINDYID(Clone)/Header/Content/BackButton").GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.Invoke();
                }
                OnClose?.Invoke();
            },
            RemoveFromQueue = true
        });
    }
    /// <summary>
    /// Same flow as GameIndyIDLogin but for registration; the back button is looked up under a
    /// different hierarchy path and the handle field is shared with login.
    /// </summary>
    public static void GameIndyIDRegister(Action<Pritaza.Auth.Gameindy.GAMEINDYID.LoginResult> onComplete, Action<string> onError, Action OnClose)
    {
        if (sarabunNewBold == null)
        {
            sarabunNewBold = Resources.Load<Font>("Font/THSarabunNewBold");
        }

        Pritaza.Auth.Gameindy.GAMEINDYID.Register("YOUR_GAME_ID", result =>
        {
            if (result.status.Equals("ok"))
            {
                AndroidBackButton.RemoveAction(queueCloseGameIndyIDLoginIndex);
                onComplete?.Invoke(result);
            }
            else if (result.status.Equals("cancel"))
            {
                AndroidBackButton.RemoveAction(queueCloseGameIndyIDLoginIndex);
                OnClose?.Invoke();
            }
            else
            {
                onError?.Invoke(result.status);
            }
        }, sarabunNewBold);

        queueCloseGameIndyIDLoginIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction()
        {
            Action = () =>
            {
                var button = GameObject.Find(@"GAMEINDYID(Clone)/Content/Header/Content/BackButton").GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.Invoke();
                }
                OnClose?.Invoke();
            },
            RemoveFromQueue = true
        });
    }

    public static void GoogleLogin(Action<Pritaza.FirebaseAuth.AuthCallback> onComplete, Action onCancel, Action<string> onError)
    {
    }

    /// <summary>
    /// Makes the object fill its parent: anchors span 0 to 1, size delta and position are zeroed
    /// and scale reset; the object must have a RectTransform.
    /// </summary>
    public static void SetRectTransformStretch(GameObject gameObject)
    {
        gameObject.transform.localScale = Vector3.one;
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.anchoredPosition = Vector2.zero;
    }
    public static void OpenLink(string url)
    {
        url.OpenUrl();
    }

    // IAP //

    public struct IAPCallback
    {
        /// <summary>
        /// OnComplete fires on a successful purchase, OnPending when the store reports a pending
        /// payment, OnCancel when the user cancels; any of them may be null.
        /// </summary>
        public Action OnComplete;
        public Action OnPending;
        public Action OnCancel;
    }

    /// <summary>
    /// Buys productId through RemoteIAP; guests (boundAccount false) first see a confirmation
    /// dialog whose accept re-enters this method with ignoreBindAccount true, skipping that step on
    /// the second pass.
    /// </summary>
    public static void IAPPurchase(RemoteIAP iap, string productId, bool boundAccount, DialogBuilder dialogBuilder, IAPCallback callback, GameState gameState, float delayCloseDialog = 10f, bool ignoreBindAccount = false)
    {
        if (!iap.IsReady)
        {
            return;
        }

        if (!ignoreBindAccount && !boundAccount)
        {
            dialogBuilder.NewGuestIAPConfirmDialog(() =>
            {
                IAPPurchase(iap, productId, boundAccount, dialogBuilder, callback, gameState, 10f, true);
            }, gameState);
            return;
        }

        if (!iap.IsReady)
        {
            dialogBuilder.NewNoticeDialog("ไม่ได้รับข้อมูลสินค้า\nเปิดเกมใหม่เพื่อลองอีกครั้ง", "", null);
            Debug.LogError("iap not ready while purchasing");
            return;
        }

        // The loading overlay covers the store round-trip and is closed first thing in the result
        // callback, whatever the outcome.
        UILoading.Show();
        iap.Purchase(productId, details =>
        {
            UILoading.Close();
            if (details.Item1 == IapPurchaseResult.Success)
            {

                #region Notice
                Action Okay = null;
                // Guests who buy from the Home scene get a success notice followed by the
                // bind-account dialog; in other scenes, and for bound accounts, only the notice is
                // shown.
                if (!boundAccount)
                {
                    Scene currentScene = SceneManager.GetActiveScene();
                    if (currentScene.name.Equals("Home"))
                    {
                        Okay = () =>
                        {
                            dialogBuilder.NewNoticeDialog("ซื้อสินค้าสำเร็จ", "แจ้งเตือน", () =>
                            {
                                dialogBuilder.NewBindAccountDialog(gameState);
                            });
                        };
                    }
                    else
                    {

                        Okay = () =>
                        {
                            dialogBuilder.NewNoticeDialog("ซื้อสินค้าสำเร็จ", "", null);
                        };
                    }
                }
                else
                {
                    Okay = () =>
                    {
                        dialogBuilder.NewNoticeDialog("ซื้อสินค้าสำเร็จ", "", null);
                    };
                }
                #endregion

                // The blocking dialog shows for delayCloseDialog seconds before running Okay,
                // while OnComplete runs straight away.
                UIBlockingDialog.Show("กรุณารอสักครู่", delayCloseDialog, Okay);
                callback.OnComplete?.Invoke();
                // Fetches the product's price after the sale to report revenue; a missing detail
                // reports an amount of 0 with a null currency code.
                iap.RequestOneProductDetail(details.Item3.ProductId, pd =>
                {
                    Pritaza.Adjust.SetupRevenueEvent(PluginInfo.AdjustPurchaseToken, pd?.PriceAmount ?? 0D, pd?.CurrencyCode);
                });
            }
            else if (details.Item1 == IapPurchaseResult.UserCancel)
            {
                callback.OnCancel?.Invoke();
            }
            else
            {
                // The remaining results each show their own notice, except Pending, which only
                // invokes OnPending; any other result does nothing.
                switch (details.Item1)
                {
                    case IapPurchaseResult.Failure:
                        dialogBuilder.NewNoticeDialog("กรุณารอการอนุมัติ", "", null);
                        break;
                    case IapPurchaseResult.NotFindProduct:
                        dialogBuilder.NewNoticeDialog("ไม่มีข้อมูลสินค้า", "", null);
                        break;
                    case IapPurchaseResult.Pending:
                        callback.OnPending?.Invoke();
                        break;
                }
            }
        });
    }

    /// <summary>
    /// RemoveFromQueue false keeps this quit-confirmation action registered after use, so every
    /// back press at this level asks again.
    /// </summary>
    public static void SetQuitGameAction(DialogBuilder dialogBuilder)
    {
        AndroidBackButton.AddAction(new AndroidBackButton.BackAction()
        {
            Action = () =>
            {
                dialogBuilder.NewConfirmDialog("แจ้งเตือน", "ต้องการออกจากเกมหรือไม่", () =>
                {
                    Application.Quit();
                }, null, "ตกลง", "ยกเลิก");
            },
            RemoveFromQueue = false 
        });
    }

    public static GameObject CreateBlockingScreen()
    {
        return UnityEngine.Object.Instantiate(Resources.Load("ISP/Prefabs/BlockingScreen")) as GameObject;
    }

    /// <summary>
    /// Inputs for InsufficientCurrency: the currency and cost being checked, the state and services
    /// it reads, and the actions the dialog's buttons call back into.
    /// </summary>
    public struct InsufficientCurrencyParam
    {
        public GameType.CurrencyType CurrencyType;
        public int Cost;
        public GameState GameState;
        public Database Database;
        public RemoteIAP IAP;
        public DialogBuilder DialogBuilder;
        public Action OnOpenShop;
        public Action OnPurchased;
        public Action<Action<string>> OnAds;
    }

    /// <summary>
    /// Shows the not-enough-currency dialog, with a buy button for the cheapest store product that
    /// covers the shortfall when the store is ready.
    /// </summary>
    public static void InsufficientCurrency(InsufficientCurrencyParam param)
    {
        Wallet wallet = param.GameState.GetWallet();

        int amount;
        // Both diamond types are checked against the same diamond balance; a currency not listed
        // counts as a balance of 0.
        switch (param.CurrencyType)
        {
            case GameType.CurrencyType.Diamond:
            case GameType.CurrencyType.NonFreeDiamond:
                amount = wallet.GetDiamond();
                break;
            case GameType.CurrencyType.Ticket:
                amount = wallet.GetTicket();
                break;
            case GameType.CurrencyType.AdsToken:
                amount = wallet.GetAdsReadStoryToken();
                break;
            default:
                amount = 0;
                break;
        }

        // Shortfall that a single purchase must cover: a cost of 50 with 30 held gives 20.
        int reqAmount = param.Cost - amount;
        
        var currencyName = param.Database.GetCurrencyName(param.CurrencyType);
        
        Database.ShopData[] tmpShopDatas = null;
        
        var price = new StringBuilder();
        string productId = "";

        if (param.IAP != null && param.IAP.IsReady)
        {
            // Tickets are bought from the Ticket shop category; every other currency, including
            // ads tokens, is matched against the Diamond category.
            if (param.CurrencyType == GameType.CurrencyType.Ticket)
            {
                tmpShopDatas = param.Database.GetShopData()[Database.ShopCategory.Ticket];
            }
            else
            {
                tmpShopDatas = param.Database.GetShopData()[Database.ShopCategory.Diamond];
            }

            List<string> productIds = new List<string>(); 
            foreach (var data in tmpShopDatas)
            {
                // Keeps only packs whose quantity covers the whole shortfall; with a shortfall of
                // 20, packs of 20 and above qualify while a pack of 10 does not.
                if (data.Quantity >= reqAmount)
                {
                    productIds.Add(data.ProductId);
                }
            }
            
            // The dialog is opened inside this callback, so it appears only after the store
            // returns prices; price and productId are filled in here before Send reads them.
            param.IAP.RequestManyProductDetails(productIds, details =>
            {
                ProductData min = null;
                foreach (var product in details.Values)
                {
                    // Picks the lowest PriceAmount among the returned products; on a tie the first
                    // one encountered is kept.
                    if (min == null || product.PriceAmount < min.PriceAmount)
                    {
                        min = product;
                    }
                }
                // With no qualifying product, productId stays empty and the price label shows the
                // unavailable text.
                if (min != null)
                {
                    productId = min.ProductId;
                    price.Append("ซื้อ " + min.Price);
                }
                else
                {
                    price.Append("ไม่พร้อมใช้งาน");
                }

                void Send()
                {
                    param.DialogBuilder
                        .NewInsufficientCurrencyDialog(new UIInsufficientCurrency.Param
                        {
                            Content = "คุณ|มี|<color=#0FA4CD>" + currencyName + "</color>|ไม่พอ\nต้องการ|ซื้อ|เพิ่ม|หรือ|ไม่?",
                            Price = price.ToString(),
                            OnOpenShop = () =>
                            {
                                GameFirebase.OpenShopViaInsufficientCurrencyDialog();
                                
                                param.OnOpenShop?.Invoke();
                            },
                            OnPurchase = () =>
                            {
                                GameFirebase.BuyNow(param.CurrencyType);
                                IAPPurchase(param.IAP, productId, param.GameState.BoundAccount(), param.DialogBuilder, new IAPCallback
                                {
                                    OnComplete = () =>
                                    {
                                        GameFirebase.BuyRefillCurrencySuccess(param.CurrencyType);
                                        
                                        param.OnPurchased?.Invoke();
                                    }
                                }, param.GameState, 10, false);
                            },
                            OnCancelShop = () =>
                            {
                                GameFirebase.CloseInsufficientCurrencyDialog(param.CurrencyType);
                            },
                            Cleanup = () =>
                            {
                                wallet.CleanupOnUpdateAdsStoryToken();
                            }
                        });
                
                    GameFirebase.OpenInsufficientCurrencyDialog(param.CurrencyType);
                }
                Send();
            });

            // Returns so the fallback dialog below is not shown as well; that dialog is built when
            // the IAP service is missing or not ready, and it shows the unavailable label.
            return;
        }
        
        price.Append("ไม่พร้อมใช้งาน");

        {
            void Send()
            {
                param.DialogBuilder
                    .NewInsufficientCurrencyDialog(new UIInsufficientCurrency.Param
                    {
                        Content = "คุณ|มี|<color=#0FA4CD>" + currencyName + "</color>|ไม่พอ\nต้องการ|ซื้อ|เพิ่ม|หรือ|ไม่?",
                        Price = price.ToString(),
                        OnOpenShop = () =>
                        {
                            GameFirebase.OpenShopViaInsufficientCurrencyDialog();
                                
                            param.OnOpenShop?.Invoke();
                        },
                        OnPurchase = () =>
                        {
                            GameFirebase.BuyNow(param.CurrencyType);
                            IAPPurchase(param.IAP, productId, param.GameState.BoundAccount(), param.DialogBuilder, new IAPCallback
                            {
                                OnComplete = () =>
                                {
                                    GameFirebase.BuyRefillCurrencySuccess(param.CurrencyType);
                                        
                                    param.OnPurchased?.Invoke();
                                }
                            }, param.GameState);
                        },
                        OnCancelShop = () =>
                        {
                            GameFirebase.CloseInsufficientCurrencyDialog(param.CurrencyType);
                        },
                        Cleanup = () =>
                        {
                            wallet.CleanupOnUpdateAdsStoryToken();
                        }
                    });
                
                GameFirebase.OpenInsufficientCurrencyDialog(param.CurrencyType);
            }
            Send();
        }
    }

    // IAP END //

    public static void UpdateLastReadToBeContinueStory(int userId, int storyId, DateTime dateTime, bool continueOrEnd)
    {
        // The key is the user id, the prefix constant and the story id joined together; false
        // deletes the entry and true stores the time in the current culture's default string
        // format.
        if (!continueOrEnd)
        {
            PlayerPrefs.DeleteKey(userId.ToString() + Const.LAST_READ_TO_BE_CONTINUE_PREFIX + storyId.ToString());
        }
        else
        {
            string value = dateTime.ToString();
            PlayerPrefs.SetString(userId.ToString() + Const.LAST_READ_TO_BE_CONTINUE_PREFIX + storyId.ToString(), value);
        }
    }

    public static DateTime GetCurrentTime()
    {
        // Current time at a fixed UTC+7 offset, independent of the device's time zone.
        return DateTime.UtcNow.AddHours(7);
    }

    /// <summary>
    /// Splits seconds into days, hours, minutes and seconds; seconds are dropped once there is at
    /// least one day, so 3725 gives "1ชม. 2น. 5วิ." and 90061 gives "1วัน 1ชม. 1น. ".
    /// </summary>
    public static string ConvertSecondsToTimeString(int totalSeconds)
    {
        // หาจำนวนวัน
        int days = Mathf.FloorToInt(totalSeconds / (24f * 60 * 60));

        // หาจำนวนชั่วโมง (นำเศษจากวันมาคิด)
        int hours = Mathf.FloorToInt((totalSeconds % (24 * 60 * 60)) / (60f * 60));

        // หาจำนวนนาที (นำเศษจากชั่วโมงมาคิด)
        int minutes = Mathf.FloorToInt((totalSeconds % (60 * 60)) / 60f);

        // หาจำนวนวินาที (นำเศษจากนาทีมาคิด)
        int seconds = Mathf.FloorToInt(totalSeconds % 60f);

        // สร้างข้อความแสดงผล
        string timeString = hours.ToString() + "ชม. " + minutes.ToString() + "น. ";

        // ถ้ามีวัน ให้เพิ่มเข้าไปในข้อความ
        if (days > 0)
        {
            timeString = days.ToString() + "วัน " + timeString;
        }
        else
        {
            timeString += seconds.ToString() + "วิ.";
        }

        return timeString;
    }

    /// <summary>
    /// Reads the "M/d/yyyy" string written by UpdateClickBannerPromotion, defaulting to "1/1/2000"
    /// when the key is missing; a parse or date error returns false.
    /// </summary>
    public static bool IsClickBannerPromotionInDayOnce(int userId, string promotionName)
    {
        try
        {
            string[] timestampStr = PlayerPrefs.GetString(GetBannerPromotionClickKey(userId, promotionName), "1/1/2000").Split("/");
            // Parts are month, day, year in that order, matching the invariant "M/d/yyyy" format
            // used when saving.
            int day = int.Parse(timestampStr[1]);
            int month = int.Parse(timestampStr[0]);
            int year = int.Parse(timestampStr[2]);

            DateTime saveDate = new DateTime(year, month, day);
            DateTime todayDate = DateTime.Now;

            // A later current year or month returns false; otherwise the result is true only when
            // the day numbers are equal.
            if (todayDate.Year - saveDate.Year > 0)
            {
                return false;
            }

            if (todayDate.Month - saveDate.Month > 0)
            {
                return false;
            }

            return todayDate.Day - saveDate.Day == 0 ? true : false;
        }
        catch
        {
            return false;
        }

    }

    public static void UpdateClickBannerPromotion(int userId, string promotionName)
    {
        // Invariant culture keeps the month/day/year order that IsClickBannerPromotionInDayOnce
        // parses, whatever the device locale.
        PlayerPrefs.SetString(GetBannerPromotionClickKey(userId, promotionName), DateTime.Now.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture));
    }

    private static string GetBannerPromotionClickKey(int userId, string promotionName)
    {
        // Key is the promotion name, an underscore and the user id, so the same promotion is
        // tracked separately per user.
        return string.Format("{0}_{1}", promotionName, userId);
    }

    /// <summary>
    /// Splits the list into consecutive chunks of maxSize in the original order: five items with
    /// maxSize 2 give chunks of 2, 2 and 1; an empty list gives an empty array.
    /// </summary>
    public static List<UIStoryEpisodeIndex.EpisodeParam>[] SplitEpisodeIndexParam(List<UIStoryEpisodeIndex.EpisodeParam> originalList, int maxSize)
    {
        List<List<UIStoryEpisodeIndex.EpisodeParam>> resultLists = new List<List<UIStoryEpisodeIndex.EpisodeParam>>();

        foreach (var element in originalList)
        {
            int lastIndex = resultLists.Count - 1;

            if (resultLists.Count == 0)
            {
                resultLists.Add(new List<UIStoryEpisodeIndex.EpisodeParam> { element });
            }
            else if (resultLists[lastIndex] != null && resultLists[lastIndex].Count == maxSize)
            {
                resultLists.Add(new List<UIStoryEpisodeIndex.EpisodeParam> { element });
            }
            else
            {
                resultLists[lastIndex].Add(element);
            }
        }

        return resultLists.ToArray();
    }

    public static void UpdateLocalizeText(Database.Language language)
    {
        // Includes inactive objects, so texts on hidden panels are already in the new language
        // when they are shown.
        LocalizeText[] localizeTexts = GameObject.FindObjectsByType<LocalizeText>(FindObjectsInactive.Include, FindObjectsSortMode.None);

        if (localizeTexts != null)
        {
            foreach (LocalizeText localizeText in localizeTexts)
            {
                localizeText.UpdateMessage(language);
            }
        }
    }

    public static void SetGameSpeed(int speed)
    {
        // Clamped to 0 through 100 and applied as the time scale; exactly 1 unlocks the game's
        // time scale and any other value, including 0, locks it.
        speed = Mathf.Clamp(speed, 0, 100);
        Time.timeScale = speed;
        if (Time.timeScale.Equals(1.0f))
        {
            Game.UnlockTimeScale();
        }
        else
        {
            Game.LockTimeScale();
        }
    }

    public static void CheckAllowNotification(MonoBehaviour mono)
    {
    }

    /// <summary>
    /// Formats a date (now when none is given) with the named culture, an optional calendar
    /// override and an optional Buddhist-era rewrite of the year; an unknown culture code falls
    /// back to the invariant culture.
    /// </summary>
    public static string GetFormattedDateString(
        string format,
        string cultureCode = "en-US",
        CalendarType calendarType = CalendarType.Default, 
        BuddhistYearFormat buddhistFormat = BuddhistYearFormat.None,
        DateTime? date = null)
    {
        DateTime dateTime = date ?? DateTime.Now;
        System.Globalization.CultureInfo culture;
        
        try 
        {
            culture = new System.Globalization.CultureInfo(cultureCode);
        }
        catch (System.Globalization.CultureNotFoundException)
        {
            Debug.LogWarning($"Culture '{cultureCode}' not found. Falling back to invariant culture.");
            culture = System.Globalization.CultureInfo.InvariantCulture;
        }
        
        // Set culture calendar
        switch (calendarType)
        {
            case CalendarType.Buddhist:
                culture.DateTimeFormat.Calendar = new System.Globalization.ThaiBuddhistCalendar();
                break;
            case CalendarType.Gregorian:
                culture.DateTimeFormat.Calendar = new System.Globalization.GregorianCalendar();
                break;
            case CalendarType.Default:
                // Keep the culture's default calendar
                break;
        }

        // Handle Buddhist year format for the output string
        if (buddhistFormat != BuddhistYearFormat.None)
        {
            // Buddhist era is the Gregorian year plus 543, so 2021 becomes 2564 and its last two
            // digits 64.
            int buddhistYear = dateTime.Year + 543;
            
            switch (buddhistFormat)
            {
                case BuddhistYearFormat.FullYear:
                    // Convert full year (2564)
                    return dateTime.ToString(format, culture).Replace(dateTime.Year.ToString(), buddhistYear.ToString());
                
                case BuddhistYearFormat.LastTwoDigits:
                    // Convert last two digits (64)
                    // Try to handle any format that contains year (yy, yyyy)
                    int lastTwoDigits = buddhistYear % 100;
                    if (format.Contains("yyyy"))
                    {
                        // A four-digit year in the format is replaced in the output by only the
                        // two Buddhist digits.
                        return dateTime.ToString(format, culture).Replace(dateTime.Year.ToString(), lastTwoDigits.ToString("00"));
                    }
                    else if (format.Contains("yy"))
                    {
                        // The "yy" field in the format is swapped for the two Buddhist digits as a
                        // literal, so other fields such as the day or minute stay as they are.
                        return dateTime.ToString(format.Replace("yy", "'" + lastTwoDigits.ToString("00") + "'"), culture);
                    }
                    // Used when the format has no year field at all: a fixed
                    // day/month/two-digit-year string, ignoring the format and culture.
                    return $"{dateTime.Day}/{dateTime.Month}/{lastTwoDigits:00}";
            }
        }
            
        // Return default formatted string
        return dateTime.ToString(format, culture);
    }

    /// <summary>
    /// Today's date, formatted with the Gregorian calendar and the year rewritten as two
    /// Buddhist-era digits.
    /// </summary>
    public static string GetBuddhistShortYearDateString(string format = "d/M/yy")
    {
        return GetFormattedDateString(format, "en-US", CalendarType.Gregorian, BuddhistYearFormat.LastTwoDigits);
    }

    /// <summary>
    /// Thai culture with the Thai Buddhist calendar, so the year field is already in the Buddhist
    /// era and no 543 offset is added on top.
    /// </summary>
    public static string GetThaiDateString(DateTime date, string format = "d MMMM yyyy")
    {
        return GetFormattedDateString(format, "th-TH", CalendarType.Buddhist, BuddhistYearFormat.None, date);
    }

    /// <summary>
    /// English culture with the Gregorian calendar and the year left unchanged.
    /// </summary>
    public static string GetEnglishDateString(DateTime date,string format = "d MMMM yyyy")
    {
        return GetFormattedDateString(format,"en-US", CalendarType.Gregorian, BuddhistYearFormat.None, date);
    }
}
