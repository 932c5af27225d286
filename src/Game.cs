using Dml.Console;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using Dml.Auth.Gameindy;
using Coffee.Transition.EffectViews;
using UnityEngine.Networking;
using System;
using GoogleMobileAds.Api;
using Dml.ThaiFontAdjuster;
using Dml.Network;
using Dml.InAppUpdate;
using Dml.DeepLinks;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.Advertisements;
using Dml.App.Advertisement;


public class Game : MonoBehaviour, IDisposable
{
    public static string user_id { get; set; } = "";
    public const string SERVER_SELECT = "SERVER_SELECT";
    public const string FIRST_LOGIN = "FIRST_LOGIN";
    public const string USER_GUEST_LOGIN = "USER_GUEST_LOGIN";
    public const string USER_LOGIN = "USER_LOGIN";
    public const string LAST_LOGIN_TYPE = "LAST_LOGIN_TYPE";
    public const string LOGIN_GUEST = "gt";
    public const string LOGIN_FACEBOOK = "fb";
    public const string LOGIN_LINE = "ln";
    public const string LOGIN_APPLE_ID = "ap";
    public const string LOGIN_GAME_INDY_ID = "g2";
    public const string LOGIN_GOOGLE = "gg";
    public const string GAMEINDYID_ISP_APP_ID = "YOUR_GAMEINDYID_APP_ID";
    public const string ADDRESSABLE_BASE_URL = "https://game-data.example";
    public const string ADDRESSABLE_GAME_ID = "isp";

    private static bool IgnoreTimeScale = false;

    private readonly GameState gameState = new GameState();
    private readonly RemoteIAP iap = new RemoteIAP();
    private readonly DevConsole commandLine = new DevConsole();
    private readonly LoadSmooth LoadSmooth = new LoadSmooth();
    private readonly List<Action> setupAfterBundle = new List<Action>();

    private Database database;
    private ResourceLoader resourceLoader;
    private DialogBuilder dialogBuilder;
    private GameNetworkController networkController;
    private LoginController loginController;
    private Pritaza.DeepLinks.DeepLinks deepLinks = null;
    private Pritaza.CSP csp = null;
    private InAppUpdate inappUpdate = null;
    private Pritaza.AddressableBundleInternal internalBundle = null;
    private AddressableLoadFailHandle addressableLoadFailHandle = null;
    private GameObject blocking = null;

    private bool noFadeupAfterInitGame = false;

    private Pritaza.AddressableBundleExternal externalBundle = null;
    private AssetsLoader assetsLoader = null;
    private AssetsConfig assetsConfig = null;
    private uint currentLoadAssetId = 0;

    private bool recvShowNews = false;

    public GameState GetGameState()
    {
        return gameState;
    }

    public Database GetDatabase()
    {
        return database;
    }

    public Pritaza.Ads.InterstitialAds interstitialAds { get; private set; } = null!;

    public ResourceLoader GetResourceLoader()
    {
        return resourceLoader;
    }

    public DialogBuilder GetDialogBuilder()
    {
        return dialogBuilder;
    }

    public RemoteIAP GetIAP()
    {
        return iap;
    }

    public DelegateReceiver GetReceiver()
    {
        return networkController.GetReceiver();
    }

    public InAppUpdate GetInAppUpdate()
    {
        return inappUpdate;
    }

    public string client_id
    {
        get
        {
            return Pritaza.Helper.GetClientID();
        }
    }

    private UserFrontend _LoginFrontendData = null;
    private UserLogin _CurrentLoginData = null;
    private UserFrontend _CurrentFrontend = null;

    public void Initialize()
    {
        internalBundle = new Pritaza.AddressableBundleInternal(
            ADDRESSABLE_BASE_URL,
            ADDRESSABLE_GAME_ID,
            BundleEntryPoint.entryPoint.GetEntryPoint()
        );
        addressableLoadFailHandle = new AddressableLoadFailHandle(() =>
        {
            Caching.ClearCache();
            return dialogBuilder;
        });

        database = new Database(internalBundle);
        resourceLoader = new ResourceLoader(internalBundle, addressableLoadFailHandle, database);
        ResourceLoaderHelperInit.Init(resourceLoader);
        dialogBuilder = new DialogBuilder(resourceLoader);

        interstitialAds = new Pritaza.Ads.InterstitialAds();

        setupAfterBundle.Add(() => { SoundCacheInit.Init(resourceLoader); });
        setupAfterBundle.Add(() => { SoundFxPlayerExInit.Init(); });
        setupAfterBundle.Add(() =>
        {
            if (ABTestController.instance)
            {
                ABTestController.instance.Setup(database.GetABTestDatas().ToArray());
            }
        });
        setupAfterBundle.Add(() => { internalBundle.LoadDependencies(new string[] { "story-thumbnail" }); });

        networkController = new GameNetworkController(this, database, new GameNetwork.GameEvent
        {
            OnClearGameState = OnClearGameState,
            OnShowConnectingDialog = OnShowConnectingDialog,
            OnClearConnectingDialog = OnClearConnectingDialog,
            OnShowErrorDialog = OnShowErrorDialog,
            OnShowCloseDialog = OnShowCloseDialog,
            IsAlreadyLogin = () => loginController.AlreadyLogin(),
            OnReconnect = () => loginController.LoginWithCurrentServer(),
        });
        networkController.OnServerChange += (server, channel) =>
        {
            var objText = FindFirstObjectByType<TextGameServer>();
            if (objText)
            {
                objText.UpdateServer(server, channel);
                objText.SetActiveAdsTimer(channel != 3);
            }
        };
        csp = new Pritaza.CSP(PluginInfo.CSPConnectorID);
        csp.MessageReceived += OnRecvCSPMessage;
        iap.IsReady.Subscribe(_ => gameState.InvokeOnIAPReady());

        SetupReceiver(networkController.GetReceiver());

        loginController = new LoginController(
            networkController,
            GetReceiver(),
            dialogBuilder,
            () => gameState.FirstLoginSoundEnable,
            Quit
        );

        commandLine.Setup(this, networkController, loginController, gameState);

        this.LoadSmooth.setup(networkController.GetReceiver());

        inappUpdate = new InAppUpdate(
            ADDRESSABLE_GAME_ID,
            PluginInfo.AppIDIOS,
            new InAppUpdate.MessageCustom(
                "ตรวจพบตัวเกมเวอร์ชันใหม่",
                "ตัวเกมเวอร์ชันใหม่ออกแล้ว\nอัปเดตเพื่อรับประสบการณ์ที่ดีกว่า",
                "ตัวเกมของคุณมีเวอร์ชันเก่าเกินไป\nโปรดอัปเดตตัวเกม",
                "อัปเดต",
                "ยังก่อน"
            ),
            3 // Minimum Time Check Version for Soft Update In Day
        );

        if (deepLinks == null)
        {
            deepLinks = new DeepLinks(PluginInfo.GameCodeName.ToLower());
            deepLinks.DeepLinkActivated += DeepLinkActivated;
        }
        
        ClearPushNotification();
    }

    public void SetupSoundSystem(AudioMixer audioMixer)
    {
        SoundControllerInit.Init(audioMixer);
    }

    public void StartGame(string inviteReferralCode)
    {
        Debug.Log("start game state initialize");
        gameState.Initialize(inviteReferralCode, () => Logout());
        Debug.Log("Initialized");

        bool loadingShowLogo = true;

        SceneLoading.Param sceneParam = new SceneLoading.Param();
        switch (1)
        {
            case 1:
                if (loginController.AlreadyLogin())
                {
                    loadingShowLogo = false;
                    noFadeupAfterInitGame = true;
                }
                sceneParam = new SceneLoading.Param(() =>
                {
                    if (loginController.AlreadyLogin())
                    {
                        loginController.LoginWithCurrentUser();
                    }
                    else
                    {
                        LoadSceneLogin();
                    }
                }, true, loadingShowLogo);
                break;
        }



        AdjustSetup();

        SceneLoading.LoadScene(
            sceneParam,
            new LoadingTaskDelegate((mono, callback, _) => {
                Debug.Log("setup addressable");
                GameFirebase.LoadBundleBegin();
                internalBundle.Initialize((status, retry) => {
                    if (status == Pritaza.IAddressableBundle.Status.Success)
                    {
                        GameFirebase.LoadBundleComplete();

                        GetDatabase().LoadData(() =>
                        {
                            GameFirebase.LogMessage("database_load_database_complete");
                            GameFirebase.IgnoreTrackLoadBundleStartGameFailed();
                            foreach (var action in this.setupAfterBundle)
                            {
                                action?.Invoke();
                            }
                            callback?.Invoke();
                        });
                        return;
                    }
                    else if (status == Pritaza.IAddressableBundle.Status.ExceptionFailed)
                    {
                        NewDialogProtocolError();
                        return;
                    }
                    else if (status == Pritaza.IAddressableBundle.Status.OriginalCatalogMissmatch)
                    {
                        if (Caching.ready)
                        {
                            Caching.ClearCache();
                        }

                        dialogBuilder.NewConfirmDialog(
                            "failed-initialize-addressables",
                            "cant-initial-addressables",
                            retry,
                            null,
                            confirmBtnText: "ลองอีกครั้ง",
                            cancelBtnText: "ยกเลิก");
                        return;
                    }

                    dialogBuilder.NewConfirmDialog(
                        "failed-request-entrypoint",
                        "cant-assign-entrypoint",
                        retry,
                        null,
                        confirmBtnText: "ลองอีกครั้ง",
                        cancelBtnText: "ยกเลิก");
                    return;
                    
                });
            }),
        new LoadingTaskDelegate((mono, callback, _) => {
        database.LoadServerList(callback);
    }),
        new LoadingTaskDelegate((mono, callback, _) => {
            Dictionary<string, IReadOnlyList<GameNetwork.EndPoint>> serverList = new();
            foreach (var data in database.GetServerData())
            {
                serverList.Add(data.Name, data.ChannelList);
            }

            networkController.Initialize(serverList, database.GetServerData()[0].Name);
            gameState.SetServerChanel(networkController.ServerChannel);

            callback?.Invoke();
            commandLine.SetEnable(networkController.ServerChannel <= 2);
            
            if (networkController.ServerChannel == 4)
            {
                BundleEntryPoint.entryPoint.SetEntryPoint("alpha");
                ExternalBundleEntryPoint.entryPoint.SetEntryPoint("alpha");
            }
        })
        );
        
        
    }

    protected void OnApplicationFocus(bool focus)
    {
        if (focus && networkController != null)
        {
            networkController.ResetLastRecvTime();
        }

        if (focus == false)
        {
            if (SceneManager.GetActiveScene().name.Equals("Logo") == false)
            {
                DynamicLinks.AppUnFocus();
            }
        }
    }

    public void LoadSceneLogin()
    {
        Utility.NewSceneFadeDown(() =>
        {
            SceneLogin.LoadScene(new SceneLoginState.StateParam
            {
                GameState = gameState,
                DialogBuilder = dialogBuilder,
                InAppUpdate = inappUpdate,
                DoLoginNewUser = (callback) =>
                {
                    loginController.LoginNewGuest(callback);
                },
                DoLogin = (type, onCompleteCb, onCloseCb, onErrorCb) =>
                {
                    loginController.Login(type, onCompleteCb, onCloseCb, onErrorCb);
                },
                DoLoginGuest = (user_id, password, callback) =>
                {
                    blocking = Utility.CreateBlockingScreen();
                    loginController.LoginGuest(user_id, password, callback);
                },
                DoLoginWithCurrentUser = () =>
                {
                    blocking = Utility.CreateBlockingScreen();
                    loginController.LoginWithCurrentUser();
                },
                DoLoginFacebook = DoLoginFacebook,
            });
        });
    }

    protected void OnApplicationQuit()
    {
        networkController?.Cleanup();
    }

    void SubscribeLoginNotification()
    {
    }

    void UnsubscribeLoginNotification()
    {
    }

    void UpdateStoryReadTokenNotification()
    {
    }

    public static void Quit()
    {
        Application.Quit();
    }

    /* ----------------------------------------------- */

    public static bool IsRelease
    {
        get
        {
#if RELEASE
                return true;
#else
            return false;
#endif
        }
    }

    public void Disconnect()
    {
        networkController.Disconnect();
    }

    private void OnClearGameState()
    {
    }

    public enum DialogType
    {
        SHOP,
        ROOM,
        FILL_KEY,
        FILL_HEART,
        STAFF,
        CAT,
        MISSION,
        SHOP_GACHA,
        BATCH
    };

    public enum Platform
    {
        ANDROID,
        IOS,
        WEBGL
    }

    public void OnShowConnectingDialog()
    {
        ShowDialog("connecting");
    }

    public void OnClearConnectingDialog()
    {
        ClearLoginDialog();
    }

    public void OnShowErrorDialog()
    {
        SetupError("connection_error", "", 0, ClearUIState);
    }

    public void OnShowCloseDialog()
    {
        SetupError("connection_lost", "", 0, ClearUIState);
    }

    public void SetupError(string error_code, string error_content = "", int reconnect_to = 0, System.Action callback = null)
    {
        Action action = () =>
        {
            if (loginController.AlreadyLogin())
            {
                switch (reconnect_to)
                {
                    case 0: // connect to current server
                        Debug.Log("reconnect to 0 Connect to current server");
                        loginController.LoginWithCurrentServer();
                        break;
                    case 1: // connect to login server
                        Debug.Log("reconnect to 1 Connect to login server");
                        loginController.LoginWithCurrentUser();
                        break;
                }
            }
            callback?.Invoke();
        };

        NewErrorDialog(error_code, error_content, action);
    }

    private void NewErrorDialog(string error_code, string error_content = "", System.Action callback = null)
    {
        StringBuilder errorContentNew = new StringBuilder("");
        if (string.IsNullOrEmpty(error_content) == false)
        {
            var lines = error_content.Split(')');
            List<StringBuilder> stringBuilders = new List<StringBuilder>();
            foreach (var line in lines)
            {
                stringBuilders.Add(new StringBuilder(line));
            }

            for (int i = 0; i < 3; i++)
            {
                if (lines.Length > i)
                {
                    stringBuilders[i].Append(")");
                    errorContentNew.Append(stringBuilders[i].ToString());
                }
            }
        }

        if (string.IsNullOrEmpty(error_code) == false)
        {
            string h_1 = TextDatabase.GetText(error_code);
            if (string.IsNullOrEmpty(error_content) == false)
            {
                dialogBuilder.NewFetalErrorDialog($"{h_1} : {errorContentNew}", callback);
            }
            else
            {
                dialogBuilder.NewTextCustomDialog(new DialogBuilder.TextCustomParam
                {
                    Title = "แจ้งเตือน",
                    Content = h_1,
                    Confirm = "ลองใหม่",
                    OnConfirm = () =>
                    {
                        callback?.Invoke();
                        DestroyBlocking();
                    },
                });
            }
        }
        else
        {
            if (string.IsNullOrEmpty(error_content) == false)
            {
                dialogBuilder.NewFetalErrorDialog(errorContentNew.ToString(), callback);
            }
        }

        DestroyBlocking();
        UILoading.Close();
        UIBlockingScreen.Close();
    }

    private void ClearLoginDialog()
    {
        Valtanor.Connecting.CloseDelay();
    }

    private string GetClientInfo()
    {
        return Application.version + "/" + SystemInfo.operatingSystem;
    }

    public void DoLoginFacebook(string fb_id, string access_token)
    {
        uint mute = (uint)gameState.FirstLoginSoundEnable;

        _CurrentLoginData = new UserLogin
        {
            type = LOGIN_FACEBOOK,
            username = fb_id,
            password = access_token
        };

        _LoginFrontendData = null;

        blocking = Utility.CreateBlockingScreen();
        networkController.ConnectToLogin(result =>
        {
            if (result)
            {
                NetworkHelper.SendLoginFacebook(
                    1,
                    GetPlatformId(),
                    fb_id,
                    access_token,
                    GetClientInfo(),
                    GetInstanceId(),
                    mute,
                    0,
                    Pritaza.CampaignTracker.GetResultData()
                );
            }
        });
    }

    public void DoLoginAppleID(string token)
    {
        uint mute = (uint)gameState.FirstLoginSoundEnable;

        _CurrentLoginData = new UserLogin
        {
            type = LOGIN_APPLE_ID,
            username = token,
            password = "",
        };

        _LoginFrontendData = null;

        blocking = Utility.CreateBlockingScreen();
        networkController.ConnectToLogin(result =>
        {
            if (result)
            {
                NetworkHelper.SendLoginAppleID(
                    1,
                    GetPlatformId(),
                    token,
                    GetClientInfo(),
                    Pritaza.Helper.GetClientID(),
                    mute,
                    0,
                    Pritaza.CampaignTracker.GetResultData()
                );
            }
        });
    }

    private void SetGameUserIDAndServerID(uint uid)
    {
        var userKey = "user|" + uid;
        var serverId = networkController.ServerChannel;
        Pritaza.ExceptionCollector.SetUsername(userKey);
        Pritaza.ActivityCollector.SetUsername(GetUsername((int)uid));
        iap.SetGameUserIdAndServerId(uid, serverId);

        RewardAds.SetupRewardAdsPayload(serverId, Application.version, PluginInfo.GAMEINDYGameID, userKey);
    }

    private uint GetPlatformId()
    {
        return 0xFF;
    }

    private string GetInstanceId()
    {
        return Pritaza.Helper.GetClientID();
    }

    private void ClearUIState()
    {
        if (SceneManager.GetActiveScene().name.Equals("Login"))
        {
            LoadSceneLogin();
        }
    }

    public string GetUsername(int userId = -1)
    {
        var loginType = PlayerPrefs.GetString("LoginType");
        var loginName = PlayerPrefs.GetString("LoginID");
       
        if (string.IsNullOrEmpty(loginType))
        {
            loginType = Game.LOGIN_GUEST;
            if (userId == -1)
            {
                loginName = client_id;
            }
            else
            {
                loginName = userId.ToString();
            }
        }

        return string.Format("{0}@{1}", loginType, loginName);
    }

    public void DoSaveCurrentUserLogin(UserLogin data)
    {
        data.server_select = networkController.ServerChannel;
        PlayerPrefs.SetString(LoginKey(USER_LOGIN), Pritaza.Serialize.Encode(data));
        PlayerPrefs.SetString(LoginKey(LAST_LOGIN_TYPE), data.type);

        if (data.type.Equals(LOGIN_GUEST) == true)
        {
            if (PlayerPrefs.HasKey(LoginKey(FIRST_LOGIN)) == false)
            {
                var guestData = new UserGuestLogin();
                guestData.username = data.username;
                guestData.password = data.password;
                PlayerPrefs.SetString(LoginKey(USER_GUEST_LOGIN), Pritaza.Serialize.Encode(guestData));
            }
            else
            {
                var old = DoGetGuestUserLogin();
                if (old != null && old.username.Equals(data.username) == false)
                {
                    PlayerPrefs.DeleteKey(LoginKey(USER_GUEST_LOGIN));
                }
            }
        }
        else
        {
            PlayerPrefs.DeleteKey(LoginKey(USER_GUEST_LOGIN));
        }
    }

    private UserLogin DoGetCurrentUserLogin()
    {
        if( PlayerPrefs.HasKey(LoginKey(USER_LOGIN)) == false)
        {
            return null;
        }

        var source = PlayerPrefs.GetString(LoginKey(USER_LOGIN));
        if( string.IsNullOrEmpty(source) == true)
        {
            return null;
        }

        try
        {
            return (UserLogin)Pritaza.Serialize.Decode(source);
        }
        catch(Exception e)
        {
            return null;
        }
    }

    public UserGuestLogin DoGetGuestUserLogin()
    {
        if(PlayerPrefs.HasKey(LoginKey(USER_GUEST_LOGIN)) == false)
        {
            return null;
        }

        var source = PlayerPrefs.GetString(LoginKey(USER_GUEST_LOGIN));
        if (string.IsNullOrEmpty(source) == true)
        {
            return null;
        }

        try
        {
            return (UserGuestLogin)Pritaza.Serialize.Decode(source);
        }
        catch (Exception e)
        {
            return null;
        }
    }

    public bool IsCurrentLoginFB()
    {
        return DoGetCurrentUserLogin().type.Equals(LOGIN_FACEBOOK);
    }

    public bool IsLastLoginFB()
    {
        return PlayerPrefs.GetString(LoginKey(LAST_LOGIN_TYPE), "").Equals(LOGIN_FACEBOOK);
    }

    public void DoLoginWithCurrentServer()
    {
        if( loginController.AlreadyLogin () == false)
        {
            return;
        }

        loginController.LoginWithCurrentServer();
    }

    public void Logout()
    {
        dialogBuilder.NewConfirmDialog("ออกจากระบบ", "คุณต้องการออกจากระบบใช่หรือไม่", () =>
        {
            loginController.Logout();
            ClearDataAndSendToLogin();
            UnsubscribeLoginNotification();
        }, null, "ตกลง", "ยกเลิก");
    }

    public void ShowDialog( string code )
    {
        Valtanor.Connecting.Create(code, resourceLoader);
    }

    public void ClearDataAndSendToLogin()
    {
        networkController.Cleanup();
        PlayerPrefs.DeleteKey(LoginKey(USER_LOGIN));
        PlayerPrefs.DeleteKey("LoginType");
        PlayerPrefs.DeleteKey("LoginID");
        if (PlayerPrefs.HasKey("FBLoginName"))
        {
            PlayerPrefs.DeleteKey("FBLoginName");
        }
        if (PlayerPrefs.HasKey("APLoginName"))
        {
            PlayerPrefs.DeleteKey("APLoginName");
        }
        if (PlayerPrefs.HasKey("LineLoginName"))
        {
            PlayerPrefs.DeleteKey("LineLoginName");
        }
        if (GAMEINDYID.IsLoggedIn())
        {
            GAMEINDYID.Logout();
        }

        Pritaza.FirebaseAuth.SignOut(null);

        gameState.SetReferralGiftTimer(0);
        gameState.SetSendActiveReferralGift(false);
        gameState.ClearStoryPassTime();
        gameState.ClearDailyLogin();
        gameState.SetTicketRegenTimer(0);
        gameState.SetTicketRegenTimeMax(0);
        gameState.SetAdsReadTokenRegenTimer(0);

        PlayerPrefs.Save();


        LoadSceneLogin();
    }

    public void DoLoginComplete()
    {
        user_id = GetUsername(-1);
    }

    public static void TimeScale(float v)
    {
        if (IgnoreTimeScale)
        {
            return;
        }
        Time.timeScale = v;
    }

    public static void LockTimeScale()
    {
        IgnoreTimeScale = true;
    }

    public static void UnlockTimeScale()
    {
        IgnoreTimeScale = false;
    }

    /* ----------------------------------------------- */

    private void SetupReceiver(DelegateReceiver receiver)
    {
#if DEVELOPMENT_BUILD
            PacketDebug.Hook(receiver);
#endif
        receiver.OnError += OnRecvError;
        receiver.OnErrorLogin += OnRecvErrorLogin;
        receiver.OnInvalidProtocolVersion += OnRecvInvalidProtocolVersion;
        receiver.OnDialogCode += OnRecvDialogCode;
        receiver.OnDialog += OnRecvDialog;
        receiver.OnCurrencyDialog += OnCurrencyDialog;
        receiver.OnDebug += (msg) =>
        {
            Debug.Log(msg);
        };
        receiver.OnDebugError += (msg) =>
        {
            Debug.LogError(msg);
        };
        receiver.OnUserData += OnRecvUserData;
        receiver.OnSettingNew += OnRecvSetting;
        receiver.OnPing += () =>
        {
            NetworkHelper.SendPong();
        };
        receiver.OnSceneCreateName += OnRecvSceneCreateName;
        receiver.OnSceneHomeWithLanguage += OnRecvSceneHome;
        receiver.OnSceneStoryWithRecommendV5 += OnRecvSceneStoryWithRecommend;
        receiver.OnSceneStorySuggest += OnRecvSceneSuggestStory;
        receiver.OnSceneNovelWithDynamicLink += OnRecvSceneNovel;
        receiver.OnSceneChatWithTheme += OnRecvSceneChat;
        receiver.OnSceneLightNovel += OnRecvSceneLightNovel;
        receiver.OnUpdateTicket += OnRecvUpdateTicket;
        receiver.OnUpdateTicketMax += OnRecvUpdateTicketMax;
        receiver.OnUpdateDiamondV3 += OnRecvUpdateDiamond;
        receiver.OnUpdateStoryCurrencies += OnRecvUpdateStoryCurrencies;
        receiver.OnUpdateTicketRegenTime += OnRecvUpdateTicketRegenTime;
        receiver.OnUpdateTicketTimeMax += OnRecvTicketRegenTimeMax;
        receiver.OnUpdateAdsToken += OnRecvUpdateAdsToken;
        receiver.OnUpdateAdsReadToken += OnRecvAdsReadStoryToken;
        receiver.OnUpdateAdsReadTokenMax += OnRecvAdsReadStoryTokenMax;
        receiver.OnUserProfile += OnRecvUserProfile;
        receiver.OnUpdateFavoriteCount += OnRecvUpdateFavoriteStoryCount;
        receiver.OnUpdateStoryCompleted += OnRecvUpdateCompletedStory;
        receiver.OnBindAccountDataV2 += OnRecvBindAccountData;
        receiver.OnInboxUnread += OnRecvInboxUnread;
        receiver.OnUpdateVideoAdsCooldownTime += OnUpdateVideoAdsCooldownTime;
        receiver.OnVideoAdsShopData += OnVideoAdsShopData;
        receiver.OnUpdateInvitePerson += OnUpdateInvitePerson;
        receiver.OnUpdateReferralGiftTime += OnUpdateReferralGiftTime;
        receiver.OnStoryPass += OnStoryPass;
        receiver.OnUpdateStoryPassCooldownTime += OnUpdateStoryPassCooldownTime;
        receiver.OnUpdateAllStoryPassCooldownTime += OnUpdateAllStoryPassCooldownTime;
        receiver.OnDeleteAccountComplete += OnDeleteAccountComplete;
        receiver.OnReward += RecvReward;
        receiver.OnRewardBulk += RecvRewardBulk;
        receiver.OnAnnounce += OnRecvAnnounce;
        receiver.OnAnnounceCode += OnRecvAnnounceCode;
        receiver.OnOpenNoticeWindow += OnOpenNoticeWindow;
        receiver.OnOpenBindAccountDialog += OnOpenBindAccoutDialog;
        receiver.OnBindAccountComplete += OnBindAccountComplete;
        receiver.OnUserOnlineSuccess += OnRecvUserOnlineComplete;
        receiver.OnFirebaseEvent += FirebaseHelper.OnRecvFirebaseEvent;
        receiver.OnFirebaseEventCustom += FirebaseHelper.OnRecvFirebaseEventCustom;
        receiver.OnUserComplete1ChapterStatus += OnRecvComplete1ChapterStatus;
        receiver.OnOpenNewbiePromotionPopup += OnRecvOpenNewbiePromotionPopup;
        receiver.OnNewbiePromotionStatusDataV3 += OnRecvPromotionPurchasedDatas;
        receiver.OnForceEndNewIntro += OnRecvForceEndNewIntro;
        receiver.OnVoteStoryDialogData += OnRecvVoteStoryDialogData;
        receiver.OnUserVoteData += OnRecvUserVoteData;
        receiver.OnVoteSuccess += OnRecvVoteStorySuccess;
        receiver.OnHaveContestStory += OnRecvHaveContestStory;
        receiver.OnUpdateLastReadToBeContinueStory += OnRecvUpdateLastReadToBeContinueStory;
        receiver.OnSceneStoryMoreNewUI += OnRecvSceneStoryMore;
        receiver.OnWaitForReadyAtHomeSceneForStoryMore += OnRecvWaitForReadyAtHomeSceneForStoryMore;
        receiver.OnShowGenderPoll += OnRecvShowGenderPoll;
        receiver.OnPromotionEndTime += OnRecvPromotionEndTime;
        receiver.OnHomeStoryFavorite2 += OnRecvStoryFavorite;
        receiver.OnDailyLoginData += OnRecvDailyLoginData;
        receiver.OnDailyLoginSuccess += OnRecvDailyLoginSuccess;
        receiver.OnDailyLoginDoubleRewardSuccess += OnRecvDailyLoginDoubleRewardSuccess;
        receiver.OnOpenDailyLoginPopup += () => gameState.GetDailyLogin()?.OpenPopup();
        receiver.OnBuyStoryAllEpisodeComplete += OnRecvBuyStoryAllEpisodeComplete;
        receiver.OnMissionDataV3 += OnRecvMissionData;
        receiver.OnUpdateMissionProgress += OnRecvUpdateMission;
        receiver.OnOpenMissionPopup += OnRecvOpenMissionDialog;
        receiver.OnRewardReceiveBatch += OnRecvRewardReceiveBatch;
        receiver.OnUpdateWalletStatus += OnRecvUpdateWalletStatus;
        receiver.OnSetPlayerPrefValue += OnRecvSetPlayerPrefValue;
        receiver.OnShopNotification += OnRecvShopNotification;
        receiver.OnShowNewbieRecommendStory += OnRecvRecommendStory;
        receiver.OnCloseUIPopup += OnRecvCloseUIPopup;
        receiver.OnUserNoAdsTimer += OnRecvNoAdsTimer;
        receiver.OnOpenInAppReview += OnRecvOpenInAppReview;
        receiver.OnShopDeactiveContentDateV2 += OnRecvShopDeactiveContentDate;
        receiver.OnPromotionNoticeMessage += OnRecvPromotionNoticeMessage;
        receiver.OnUpdateAdsReadTokenTimeMax += OnRecvUpdateAdsReadTokenRegenTimeMax;
        receiver.OnUserContinueReadCount += OnRecvUserContinueReadCount;
        receiver.OnStorySearchRecommend += OnRecvStorySearchRecommend;
        receiver.OnStorySearchResult += (query, result) => gameState.GetStorySearchCache().Add(query, result);
        receiver.OnCheckpoint += OnRecvCheckpointData;
        receiver.OnMailBoxData += OnRecvMailData;
        receiver.OnMailDeleteData += OnRecvMailDelete;
    }

    private void OnRecvUserData(uint user_id, GameCurrency currency, uint lock_wallet)
    {
        var isLockWallet = Convert.ToBoolean(lock_wallet);

        SetGameUserIDAndServerID(user_id);

        if (_CurrentLoginData != null)
        {
            DoSaveCurrentUserLogin(_CurrentLoginData);
            _CurrentLoginData = null;
        }
        if (_CurrentFrontend != null)
        {
            _LoginFrontendData = new UserFrontend
            {
                host = _CurrentFrontend.host,
                port = _CurrentFrontend.port,
                access_token = _CurrentFrontend.access_token
            };
            _CurrentFrontend = null;
        }

        PlayerPrefs.SetInt(LoginKey(FIRST_LOGIN), 1);
        gameState.Setup((int)user_id, currency, isLockWallet, (id) => database.GetStoryThumbnail(id));

        DoLoginComplete();

        SubscribeLoginNotification();
    }

    private void OnRecvSetting(UserSettingNew setting)
    {
        gameState.SetupSetting(setting);
        gameState.ClearFirstLogin();
        VibrateManager.DoEnabledVibrate(Convert.ToBoolean(setting.vibrate));
        if (VibrateManager.is_vibrate_on)
        {
            VibrateManager.Vibrate();
        }
    }

    private void OnRecvSceneCreateName()
    {
        resourceLoader.LoadAndNewUI("CreateName", (v) =>
        {
            var createNameScreen = v.GetComponent<UICreateNameNew>();
            if (createNameScreen != null)
            {
                createNameScreen.Setup(new UICreateNameNew.Param
                {
                    OnCreateName = (name) =>
                    {
                        AndroidBackButton.SetEnableAndroidBack(true);
                        NetworkHelper.SendCreateName(name);
                    },
                    OnWarnEnterName = () =>
                    {
                        dialogBuilder.NewNoticeDialog("กรุณากรอกชื่อตัวละคร");
                    },
                    OnWarnSpecialChar = () =>
                    {
                        dialogBuilder.NewNoticeDialog("ห้ามใช้อักขระพิเศษในการตั้งชื่อ");
                    },
                    OnWarnOverCharCountLimit = () =>
                    {
                        dialogBuilder.NewNoticeDialog("กรุณากรอกชื่อไม่เกิน 8 ตัวอักษร");
                    },
                });
            }
            Utility.SetSortingLayer(v.GetComponent<Canvas>(), Utility.SortingLayers.Window);
            v.GetComponent<UIDialogBase>().RemoveBackAction();
            AndroidBackButton.SetEnableAndroidBack(false);
        });

        NetworkHelper.SendSceneCreateNameAck();
    }

    private void OnRecvSceneHome(HomeStoryData3 novelData)
    {
        if (DynamicLinks.CanSendToServer())
        {
            DynamicLinks.SendToServer();
            return;
        }

        var sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.Equals("Home") == false)
        {
            BGMPlayerHelper.StopBGM();
            Action loadLogic = () =>
            {
                var isFadeUpAfter = !noFadeupAfterInitGame;
                noFadeupAfterInitGame = false;
                SceneLoading.LoadScene(
                    new SceneLoading.Param(() =>
                    {
                        SceneHome.LoadScene(
                            new SceneHome.Param
                            {
                                Receiver = GetReceiver(),
                                GameState = GetGameState(),
                                ResourceLoader = GetResourceLoader(),
                                Database = GetDatabase(),
                                DialogBuilder = GetDialogBuilder(),
                                AssetsLoader = assetsLoader,
                                InAppUpdate = GetInAppUpdate(),
                                IAP = iap,
                                CSP = csp,
                            },
                            novelData);
                    }, isFadeUpAfter),
                    LoadingTaskDelay.New(1f)
                );
            };
            if (sceneName.Equals("Loading") == false)
            {
                Utility.NewSceneFadeDown(loadLogic);
            }
            else
            {
                loadLogic();
            }
        }
        else
        {
            SceneHome.SetSceneHomeData(novelData);
        }
    }

    private void DeepLinkActivated(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        try
        {
            var uri = new Uri(url);
            var path = uri.PathAndQuery;
            if (path.StartsWith('/'))
            {
                path = path[1..];
            }

            var items = path.Split('/');
            if (items.Length > 1 && items[0] == "read")
            {
                if (uint.TryParse(items[1], out var storyId))
                {
                    DynamicLinks.SetStoryId(storyId);

                    // prevent dialog interrupted
                    UIQueueShow.SetActive(false);

                    var currentScene = SceneManager.GetActiveScene().name;
                    if (Const.GAMEPLAY_SCENE_NAME.Contains(currentScene))
                    {
                        NetworkHelper.SendRequestStory(storyId);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DynamicLinks.SetStoryId(0);
        }
    }

    private void OnRecvSceneStoryWithRecommend(
        StoryViewContentNewLobby content,
        string story_view_type,
        StoryEpisode episode_data,
        string story_type,
        StoryOptionsWithLanguage opts,
        ReaderPassProgress readerPassProgress,
        GalleryUnlockData[] galleryUnlockData,
        StoryCheckpoint storyCheckpoint
        )
    {
        Dispose();

        uint assetId = content.asset_id;
        externalBundle = CreateAddressableBundleExternal(assetId);
        assetsLoader = new RemoteAssetsLoader(externalBundle, resourceLoader);
        assetsConfig = new AssetsConfig(assetsLoader, internalBundle);

        Database.Language[] languages = new Database.Language[opts.languages.Length];
        for (int i = 0; i < opts.languages.Length; i++)
        {
            if (Enum.TryParse(opts.languages[i], true, out Database.Language lang))
            {
                languages[i] = lang;
            }
        }

        var stateParam = new SceneStoryState.StateParam
        {
            StoryId = content.story_id,
            AssetId = assetId,
            Status = content.status,
            Name = content.name,
            Image = content.image,
            EpisodeTitle = content.episode_title,
            Cost = content.cost,
            ResetCost = content.reset_cost,
            Summary = content.summary,
            Info = content.info,
            Gallery = content.gallery,
            Favorite = content.favorite,
            ToBeContinueTitle = content.to_be_continue_title,
            RequireEnding = content.require_ending,
            RecommendNextStory = content.recommend_next_story,
            ViewType = story_view_type,
            episode = episode_data,
            StoryType = story_type,
            Discount = (int)opts.ln_unlock_all_discount,
            Ended = Convert.ToBoolean(opts.ended),
            ReaderPass = readerPassProgress,
            GalleryUnlockDatas = galleryUnlockData,
            StoryCheckpoint = storyCheckpoint,
            Languages = languages,
            UserId = gameState.GetUserId(),
        };

        var sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.Equals("Home") == false)
        {
            BGMPlayerHelper.StopBGM();
            Utility.NewSceneFadeDown(() =>
            {
                var isFadeUpAfter = !noFadeupAfterInitGame;
                noFadeupAfterInitGame = false;
                SceneLoading.LoadScene(
                    new SceneLoading.Param(() =>
                    {
                        SceneHome.LoadScene(new SceneHome.Param
                        {
                            UserId = gameState.GetUserId(),
                            Receiver = GetReceiver(),
                            GameState = GetGameState(),
                            ResourceLoader = GetResourceLoader(),
                            AssetsLoader = assetsLoader,
                            AssetsConfig = assetsConfig,
                            Database = GetDatabase(),
                            DialogBuilder = GetDialogBuilder(),
                            InAppUpdate = GetInAppUpdate(),
                            IAP = iap,
                            CSP = csp,
                        }, stateParam);
                    }, isFadeUpAfter),
                    new LoadingTaskDelegate((mono, callback, _) => {
                        LoadBundle(externalBundle, () =>
                        {
                            callback.Invoke();
                        });
                    }),
                    new LoadingTaskDelegate((mono, callback, _) => {
                        assetsConfig.LoadGallery(callback);
                    })
                );
            });
        }
        else
        {
            SceneHome.SetSceneStoryData(assetsLoader, assetsConfig, stateParam, callback =>
            {
                LoadBundle(
                    externalBundle,
                    () =>
                    {
                        callback();
                    }
                );
            });
        }
        gameState.SetIsRequestStory(false);
    }

    private void OnRecvSceneSuggestStory(
        uint story_id,
        uint asset_id,
        string image,
        string short_mini_story,
        string[] story_line
        )
    {
        Dispose();

        externalBundle = CreateAddressableBundleExternal(asset_id);
        assetsLoader = new RemoteAssetsLoader(externalBundle, resourceLoader);
        assetsConfig = new AssetsConfig(assetsLoader, internalBundle);

        var stateParam = new SceneSuggestStoryState.StateParam
        {
            StoryId = story_id,
            AssetId = asset_id,
            Image = image,
            Synopsis = short_mini_story,
            Categories = story_line,
        };

        var sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.Equals("Home") == false)
        {
            BGMPlayerHelper.StopBGM();
            Utility.NewSceneFadeDown(() =>
            {
                var isFadeUpAfter = !noFadeupAfterInitGame;
                noFadeupAfterInitGame = false;
                SceneLoading.LoadScene(
                    new SceneLoading.Param(() =>
                    {
                        SceneHome.LoadScene(new SceneHome.Param
                        {
                            Receiver = GetReceiver(),
                            GameState = GetGameState(),
                            ResourceLoader = GetResourceLoader(),
                            AssetsLoader = assetsLoader,
                            AssetsConfig = assetsConfig,
                            Database = GetDatabase(),
                            DialogBuilder = GetDialogBuilder(),
                            InAppUpdate = GetInAppUpdate(),
                            IAP = iap,
                            CSP = csp,
                        }, stateParam);
                    }, isFadeUpAfter),
                    LoadingTaskDelay.New(1f)
                );
            });
        }
        else
        {
            SceneHome.SetSceneSuggestStoryData(assetsLoader, assetsConfig, stateParam);
        }
    }

    private void LoadBundle(Pritaza.AddressableBundleExternal bundle, System.Action callback)
    {
        var handle = new Pritaza.AddressablesFailedHandler((name, action) =>
        {
            if (AutoRetry.IsAutoRetry(name))
            {
                Debug.Log($"Auto retry addressable [{name}] ({AutoRetry.Counter}/{AutoRetry.MaxRetry})");
                StartCoroutine(Retry(action));
                return;
            }

            var message = $"โหลดไม่สำเร็จ\n(รูปแบบ: ASSET_SERVER_PATH_OR_CONN({name}))";
            dialogBuilder.NewTextCustomDialog(new DialogBuilder.TextCustomParam
            {
                Title = "โหลดทรัพยากรล้มเหลว",
                Content = message,
                Confirm = "ลองใหม่",
                OnConfirm = () =>
                {
                    action?.Invoke();
                },
            });

            Debug.LogError(message);

            GameFirebase.LoadBundleStartGameFailed();
            if (currentLoadAssetId == 4)
            {
                GameFirebase.LoadBundleAfterLoginFailed();
            }
        });
        Debug.Log("initialize bundle.");
        bundle.Initialize((status, retryCallback) =>
        {
            if (status == Pritaza.IAddressableBundle.Status.Success)
            {
                callback?.Invoke();
                return;
            }

            handle.AddFailed(
                status.ToString().Replace("Failed", ""),
                () =>
                {
                    LoadBundle(bundle, callback);
                }
            );
        });
    }

    private Pritaza.AddressablesFailedHandler RetryLoadAsset()
    {
        return new Pritaza.AddressablesFailedHandler((name, action) =>
        {
            if (AutoRetry.IsAutoRetry(name))
            {
                Debug.Log($"Auto retry addressable [{name}] ({AutoRetry.Counter}/{AutoRetry.MaxRetry})");
                StartCoroutine(Retry(action));
                return;
            }

            var message = $"โหลดไม่สำเร็จ\n(รูปแบบ: ASSET_SERVER_PATH_OR_CONN({name}))";
            dialogBuilder.NewTextCustomDialog(new DialogBuilder.TextCustomParam
            {
                Title = "โหลดทรัพยากรล้มเหลว",
                Content = message,
                Confirm = "ลองใหม่",
                OnConfirm = () =>
                {
                    action?.Invoke();
                },
            });

            Debug.LogError(message);
            GameFirebase.LoadBundleStartGameFailed();
            if (currentLoadAssetId == 4)
            {
                GameFirebase.LoadBundleAfterLoginFailed();
            }
        });
    }

    private class SoundCacheInit : SoundCache
    {
        public static void Init(ResourceLoader resourceLoader)
        {
            SoundCache.Setup(resourceLoader);
        }
    }

    private class SoundFxPlayerExInit : SoundFxPlayerEx
    {
        public static void Init()
        {
            SoundFxPlayerEx.Setup();
        }
    }

    private class ResourceLoaderHelperInit : ResourceLoaderHelper
    {
        public static void Init(ResourceLoader resourceLoader)
        {
            ResourceLoaderHelper.ResourceLoader = resourceLoader;
        }
    }

    private class SoundControllerInit : SoundController
    {
        public static void Init(AudioMixer audioMixer)
        {
            SoundController.Setup(audioMixer, "MasterVolume");
        }
    }

    private static class AutoRetry
    {
        public static int Counter { get; private set; } = 0;
        public const int MaxRetry = 3;
        private const float ResetCounterTime = 5f;

        private static float lastRetryTime = 0f;
        private static string currentFileName = "";

        public static bool IsAutoRetry(string fileName)
        {
            if (Time.realtimeSinceStartup - lastRetryTime > ResetCounterTime)
            {
                Counter = 0;
            }

            if (currentFileName != fileName)
            {
                currentFileName = fileName;
                Counter = 0;
            }

            if (Counter < MaxRetry)
            {
                lastRetryTime = Time.realtimeSinceStartup;
                Counter++;
                return true;
            }

            return false;
        }
    }

    private IEnumerator Retry(System.Action action)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        action?.Invoke();
    }

    private void OnRecvSceneNovel(
        uint asset_id,
        string avatar_id,
        string avatar_name,
        string label,
        string previous_dialog,
        string current_dialog,
        uint disabled_back,
        string last_state,
        uint story_id)
    {
        SaveContinueStoryExpireDate();

        int selectLanguage = PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)story_id), 0);
        string language = ((Database.Language)selectLanguage).ToString();

        if (DynamicLinks.CanSendToServer() == true)
        {
            DynamicLinks.SendToServer();
            return;
        }
        currentLoadAssetId = asset_id;

        Action<bool> loadAB = (v) =>
        {
            if (v)
            {
                Utility.NewSceneFadeDown(() =>
                {
                    Dispose();

                    externalBundle = CreateAddressableBundleExternal(asset_id);
                    assetsLoader = new RemoteAssetsLoader(externalBundle, resourceLoader);
                    assetsConfig = new AssetsConfig(assetsLoader, internalBundle);
                    var preloader = new RoomResourcePreloader(assetsLoader, assetsConfig, avatar_id);

                    var isFadeUpAfter = !noFadeupAfterInitGame;
                    noFadeupAfterInitGame = false;

                    SceneLoading.LoadScene(
                        new SceneLoading.Param(() =>
                        {
                            SceneNovel2.LoadScene(new SceneNovelState.StateParam
                            {
                                GameState = gameState,
                                Receiver = networkController.GetReceiver(),
                                Database = database,
                                ResourceLoader = resourceLoader,
                                RoomResourcePreloader = preloader,
                                AssetsConfig = assetsConfig,
                                AssetsLoader = assetsLoader,
                                DialogBuilder = dialogBuilder,
                                IAP = iap,
                                PlayerName = avatar_name,
                                PreviousDialog = previous_dialog,
                                CurrentDialog = current_dialog,
                                DisbleBack = disabled_back != 0,
                                AvatarId = avatar_id,
                                LoadSmooth = LoadSmooth,
                                RoomName = label,
                            });
                        }, isFadeUpAfter),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            LoadBundle(externalBundle, () =>
                            {
                                callback.Invoke();
                            });
                        }),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            assetsConfig.LoadNovelConfig(language, callback);
                        }),
                        new LoadingTaskDelegate((mono, callback, updateSubProgress) => {
                            RoomResourcePreloadHelper.PreloadNovel(preloader, callback, updateSubProgress,
                                previous_dialog,
                                current_dialog
                            );
                        })
                    );
                });
            }
        };

        LoadSmooth.LoadSceneNovel(label, last_state, loadAB);

        return;
    }

    private void OnRecvSceneChat(
        uint asset_id,
        string avatar_id,
        string avatar_name,
        string label,
        string title,
        string previous_dialog,
        string current_dialog,
        string last_state,
        string theme,
        uint story_id)
    {
        SaveContinueStoryExpireDate();

        int selectLanguage = PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)story_id), 0);
        string language = ((Database.Language)selectLanguage).ToString();

        Action<bool> loadAB = (v) =>
        {
            if (v)
            {
                Utility.NewSceneFadeDown(() =>
                {
                    Dispose();

                    externalBundle = CreateAddressableBundleExternal(asset_id);
                    assetsLoader = new RemoteAssetsLoader(externalBundle, resourceLoader);
                    assetsConfig = new AssetsConfig(assetsLoader, internalBundle);
                    var preloader = new RoomResourcePreloader(assetsLoader, assetsConfig, avatar_id);

                    var isFadeUpAfter = !noFadeupAfterInitGame;
                    noFadeupAfterInitGame = false;

                    SceneLoading.LoadScene(
                        new SceneLoading.Param(() =>
                        {
                            SceneChat2.LoadScene(new SceneChatState.Param
                            {
                                GameState = gameState,
                                Receiver = networkController.GetReceiver(),
                                Database = database,
                                ResourceLoader = resourceLoader,
                                AssetsLoader = assetsLoader,
                                AssetsConfig = assetsConfig,
                                RoomResourcePreloader = preloader,
                                DialogBuilder = dialogBuilder,
                                IAP = iap,
                                PlayerName = avatar_name,
                                RoomName = title,
                                PreviousDialog = previous_dialog,
                                CurrentDialog = current_dialog,
                                AvatarId = avatar_id,
                                LoadSmooth = LoadSmooth,
                                Theme = theme,
                            });
                        }, isFadeUpAfter),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            LoadBundle(externalBundle, () =>
                            {
                                callback.Invoke();
                            });
                        }),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            assetsConfig.LoadChatConfig(language, callback);
                        }),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            preloader.LoadChatBubbleDecors();
                            callback?.Invoke();
                        }),
                        new LoadingTaskDelegate((mono, callback, updateSubProgress) => {
                            RoomResourcePreloadHelper.PreloadChat(preloader, callback, updateSubProgress,
                                previous_dialog,
                                current_dialog
                            );
                        })
                    );
                });
            }
        };

        LoadSmooth.LoadSceneChat(label, last_state, loadAB);
        return;
    }

    private void OnRecvSceneLightNovel(
        uint asset_id,
        string title,
        string data,
        StoryEpisode episode,
        StoryCategory recommended_stories,
        ShortStoryDetail next_ep_detail,
        uint ended,
        uint story_id)
    {
        SaveContinueStoryExpireDate();

        int selectLanguage = PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)story_id), 0);
        string language = ((Database.Language)selectLanguage).ToString();

        Action<bool> loadAB = (v) =>
        {
            if (v)
            {
                Utility.NewSceneFadeDown(() =>
                {
                    Dispose();

                    externalBundle = CreateAddressableBundleExternal(asset_id);
                    assetsLoader = new RemoteAssetsLoader(externalBundle, resourceLoader);
                    assetsConfig = new AssetsConfig(assetsLoader, internalBundle);
                    var preloader = new RoomResourcePreloader(assetsLoader, assetsConfig);

                    var isFadeUpAfter = !noFadeupAfterInitGame;
                    noFadeupAfterInitGame = false;

                    SceneLoading.LoadScene(
                        new SceneLoading.Param(() =>
                        {
                            SceneLightNovel.LoadScene(new SceneLightNovelState.Param
                            {
                                GameState = gameState,
                                Receiver = networkController.GetReceiver(),
                                Database = database,
                                ResourceLoader = resourceLoader,
                                AssetsLoader = assetsLoader,
                                AssetsConfig = assetsConfig,
                                RoomResourcePreloader = preloader,
                                DialogBuilder = dialogBuilder,
                                IAP = iap,
                                RoomName = title,
                                RoomCommands = data,
                                LoadSmooth = LoadSmooth,
                                CurrentIndex = (int)episode.current,
                                EpisodeDatas = episode.episode_datas,
                                RecommendStories = recommended_stories,
                                NextEpisodeDetail = next_ep_detail,
                                IsStoryEnd = Convert.ToBoolean(ended),
                            });
                        }, isFadeUpAfter),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            LoadBundle(externalBundle, () =>
                            {
                                callback.Invoke();
                            });
                        }),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            assetsConfig.LoadChatConfig(language, callback);
                        }),
                        new LoadingTaskDelegate((mono, callback, _) => {
                            RoomResourcePreloadHelper.PreloadLightNovel(preloader, callback,
                                data
                            );
                        })
                    );
                });
            }
        };

        LoadSmooth.LoadSceneLightNovel(title, "", loadAB);
        return;
    }

    private void OnRecvUpdateTicket(uint ticket)
    {
        UIBlockingDialog.Close();
        gameState.GetWallet().SetTicket((int)ticket);
    }

    private void OnRecvUpdateTicketMax(uint ticket_max)
    {
        gameState.SetCurrencyLimit(GameType.CurrencyType.Ticket, ticket_max);
    }

    private void OnRecvUpdateTicketRegenTime(ulong time)
    {
        gameState.SetTicketRegenTimer(time);
    }

    private void OnRecvTicketRegenTimeMax(uint time_max)
    {
        gameState.SetTicketRegenTimeMax((int)time_max);
    }

    private void OnRecvUpdateAdsToken(uint ads_token)
    {
        UIBlockingDialog.Close();
        gameState.GetWallet().SetAdsToken((int)ads_token);
        gameState.SetCurrency(GameType.CurrencyType.AdsToken, ads_token);
    }

    private void OnRecvAdsReadStoryToken(uint remain, ulong regen)
    {
        UIBlockingDialog.Close();
        var wallet = gameState.GetWallet();
        gameState.SetAdsReadTokenRegenTimer(regen);
        wallet.SetAdsReadStoryToken((int)remain);

        var server = TextGameServer.Instance;
        if (server != null)
        {
            server.SetupTimer(wallet.GetAdsReadStoryToken(), wallet.GetAdsReadStoryTokenMax(),
                gameState.GetAdsReadTokenRegenTimer());
        }

        UpdateStoryReadTokenNotification();
    }

    private void OnRecvAdsReadStoryTokenMax(uint value)
    {
        UIBlockingDialog.Close();
        gameState.GetWallet().SetAdsReadStoryTokenMax((int)value);
    }

    private void OnRecvUserProfile(ProfileData data, uint story_completed, uint favorite_count)
    {
        gameState.SetProfileData(data);
        gameState.SetCompletedStoryCount((int)story_completed);
        gameState.SetFavoriteStoryCount((int)favorite_count);
    }

    private void OnRecvUpdateCompletedStory(uint story_completed)
    {
        gameState.SetCompletedStoryCount((int)story_completed);
    }

    private void OnRecvUpdateFavoriteStoryCount(uint favorite_count)
    {
        gameState.SetFavoriteStoryCount((int)favorite_count);
    }

    private void OnRecvBindAccountData(uint[] data)
    {
        bool[] statuses = new bool[data.Length];
        for (int i = 0; i < data.Length; ++i)
        {
            bool status = data[i] != 0;
            gameState.SetBindAccount(i, status);
            statuses[i] = status;
        }

        gameState.InvokeOnBindAccount(statuses);
    }

    private void OnRecvInboxUnread(uint unread)
    {
        gameState.SetInboxUnread((int)unread);
    }

    private void OnUpdateVideoAdsCooldownTime(ulong time)
    {
        gameState.SetVideoAdsCooldownTimer(time);
    }

    private void OnVideoAdsShopData(VideoAdsShop[] video_ads_shop, ulong time)
    {
        var data = gameState.GetVideoAdsShopDataList();
        data.Clear();
        foreach (var adsShop in video_ads_shop)
        {
            var obtainData = new List<VideoAdsShopDataView.ObtainData>();
            foreach (var obtain in adsShop.obtain)
            {
                obtainData.Add(new VideoAdsShopDataView.ObtainData(
                    (GameType.ShopObtainType)obtain.type,
                    obtain.name,
                    (int)obtain.quantity)
                );
            }

            data.Add(new VideoAdsShopDataView.VideoAdsShopData(
                (int)adsShop.id,
                adsShop.limit,
                (int)adsShop.price,
                database.GetCurrencyName((GameType.CurrencyType)Enum.Parse(typeof(GameType.CurrencyType), Utility.ConvertFirstStringToUpper(obtainData[0].Name))),
                obtainData.ToArray(),
                (limit) => limit <= 10 ? $"แลกได้อีก {limit} ครั้ง" : "",
                (callback) => { resourceLoader.LoadShop(adsShop.image, callback); }
            ));
        }
        gameState.SetVideoAdsShopTimer(time);
        gameState.InvokeOnVideoAdsShopUpdate(data);
    }

    private void OnUpdateInvitePerson(uint invite_person)
    {
        gameState.SetInvitedPerson(invite_person);
    }

    private void OnUpdateReferralGiftTime(ulong time)
    {
        gameState.SetReferralGiftTimer(time);
    }

    private void OnStoryPass(StoryPassData[] story_pass_data)
    {
        gameState.ClearStoryPassDict();
        foreach (var data in story_pass_data)
        {
            gameState.SetStoryPassData((int)data.story_id, Convert.ToBoolean(data.status));
        }
        gameState.InvokeOnStoryPassUpdate(gameState.GetStoryPassDict());
    }

    private void OnUpdateStoryPassCooldownTime(StoryPassCooldownTimer time)
    {
        gameState.UnsubscribeStoryPassCooldownTimer((int)time.story_id, OnUpdateStoryPassTime);
        gameState.SubscribeStoryPassCooldownTimer((int)time.story_id, OnUpdateStoryPassTime);
        gameState.SetStoryPassCooldownTimer((int)time.story_id, (int)time.time);
    }

    private void OnUpdateAllStoryPassCooldownTime(StoryPassCooldownTimer[] time)
    {
        foreach (var data in time)
        {
            gameState.UnsubscribeStoryPassCooldownTimer((int)data.story_id, OnUpdateStoryPassTime);
            gameState.SubscribeStoryPassCooldownTimer((int)data.story_id, OnUpdateStoryPassTime);
            gameState.SetStoryPassCooldownTimer((int)data.story_id, (int)data.time);
        }
    }

    private void OnUpdateStoryPassTime(StoryContent.StoryPassCooldownTimerData val)
    {
        gameState.InvokeOnStoryPassCooldownTimer(val);
    }

    private void OnRecvError(string err_code, string err_string, uint reconnect_to)
    {
        networkController.Network.IgnoreReconnect();
        ClearLoginDialog();

        Action action = () =>
        {
            if (loginController.AlreadyLogin())
            {
                if (reconnect_to == 0)
                {
                    // connect to current server
                    loginController.LoginWithCurrentServer();
                }
                else if (reconnect_to == 1)
                {
                    // connect to login server
                    loginController.LoginWithCurrentUser();
                }
            }
            ClearUIState();
        };

        NewErrorDialog(err_code, err_string, action);
    }

    private void OnRecvErrorLogin(string err_code, string err_string)
    {
        networkController.Network.IgnoreReconnect();
        ClearLoginDialog();

        var alreadyLogin = loginController.AlreadyLogin() || GAMEINDYID.IsLoggedIn();
        if ( alreadyLogin == true)
        {
            if (GAMEINDYID.IsLoggedIn())
            {
                GAMEINDYID.Logout();
            }
            PlayerPrefs.DeleteKey(LoginKey(USER_LOGIN));
        }

        if( alreadyLogin == false)
        {
            SetupError(err_code, err_string, 0, ClearUIState);
            return;
        }

        SetupError(err_code, err_string, 0, ClearDataAndSendToLogin);
    }

    private void OnRecvInvalidProtocolVersion()
    {
        networkController.Network.IgnoreReconnect();
        ClearLoginDialog();
        NewDialogProtocolError();
    }

    private void NewDialogProtocolError()
    {
        const string title = "protocol_version_title";
        const string content = "protocol_version_content_mobile";
        const string confirm = "ตกลง";

        Action callback = () =>
        {
        };

        dialogBuilder.NewTextCustomDialog(new DialogBuilder.TextCustomParam
        {
            Title = TextDatabase.GetText(title),
            Content = TextDatabase.GetText(content),
            Confirm = confirm,
            OnConfirm = () =>
            {
                callback?.Invoke();
            },
        });

        DestroyBlocking();
        UILoading.Close();
    }

    private void OnRecvDialogCode(uint theme, string title_code, string content_code)
    {
        dialogBuilder.NewTextCustomDialog(new DialogBuilder.TextCustomParam
        {
            Title = TextDatabase.GetText(title_code),
            Content = TextDatabase.GetText(content_code),
            Confirm = "ตกลง",
            OnConfirm = () =>
            {
                ClearUIState();
            },
        });
        UIBlockingScreen.Close();

    }

    private void OnCurrencyDialog(uint dialogType, uint currencyTypeParam)
    {
    }

    private void OnRecvDialog(uint theme, string title, string content)
    {
        dialogBuilder.NewTextCustomDialog(new DialogBuilder.TextCustomParam
        {
            Title = title,
            Content = content,
            Confirm = "ตกลง",
            OnConfirm = () =>
            {
                ClearUIState();
            },
        });
    }

    private void RecvReward(uint dialogType, RewardData[] reward)
    {
    }

    private void RecvRewardBulk(uint dialog_type, RewardData[][] rewards)
    {
        resourceLoader.LoadAndNewUI("BatchDialog", (obj) =>
        {
            var comp = obj.GetComponent<UIBatchDialog>();
            if (comp != null)
            {
                StringBuilder h_output = new StringBuilder("");
                h_output.AppendLine($"คุณทำรายการเติมเงินสำเร็จแล้ว");
                foreach (var batch in rewards)
                {
                    foreach (var data in batch)
                    {
                        var type = (GameType.CurrencyType)data.reward_id;
                        h_output.AppendLine($"ได้รับ{database.GetCurrencyName(type)} {data.quantity} {database.GetCurrencyUnit(type)}");
                    }
                }
                comp.Setup(h_output.ToString());
            }
        });
    }

    private void OnDeleteAccountComplete()
    {
        dialogBuilder.NewTextCustomDialog(new DialogBuilder.TextCustomParam
        {
            Title = "ลบบัญชี",
            Content = $"ลบบัญชีคุณเรียบร้อย\nเราจะส่งคุณไปที่หน้าแรกของเกม",
            Confirm = "ตกลง",
            OnConfirm = () =>
            {
                ClearDataAndSendToLogin();
            },
            OnClose = () =>
            {
                ClearDataAndSendToLogin();
            },
        }, true, false);
    }

    private void OnRecvAnnounce(string message)
    {
    }

    private void OnRecvAnnounceCode(string message)
    {
    }

    private void OnOpenNoticeWindow()
    {
        //ตรวจสอบว่า NewbiePromotionUI และ UIMissionDialog เปิดอยุ่หรือไม่
        bool doShowNews = FindFirstObjectByType<NewbiePromotionUI>() || FindFirstObjectByType<UIMissionDialog>()
            || FindFirstObjectByType<UITutorial>() || FindFirstObjectByType<UIStoryRecommend>();

        void TryShowNews()
        {
            if (!doShowNews)
                gameState.GetNews().AutoShow(Database.Language.th.ToString());
        }

        TryShowNews();
        recvShowNews = true;
    }

    private void OnOpenBindAccoutDialog()
    {
    }

    private void OnBindAccountComplete(string platform)
    {
        if (gameState.GetLoginType().Equals(GameState.LoginType.Guest))
        {

            switch (platform)
            {
                case LOGIN_GAME_INDY_ID:
                    GameFirebase.GuestBindGameindyId();
                    break;
                case LOGIN_APPLE_ID:
                    GameFirebase.GuestBindAppleId();
                    break;
                case LOGIN_LINE:
                    GameFirebase.GuestBindLine();
                    break;
                case LOGIN_GOOGLE:
                    GameFirebase.GuestBindGoogle();
                    break;
            }
        }
    }

    private void OnRecvPromotionPurchasedDatas(PromotionPurchasedStatusV2[] promotionPurchaseDatas)
    {
        Dictionary<string, int> shopRewardDict = new Dictionary<string, int>();
        foreach (var data in promotionPurchaseDatas)
        {
            int purchaseArrayCount;
            if (!shopRewardDict.TryGetValue(data.promotion_name, out purchaseArrayCount))
            {
                List<Database.PromotionShopRewardData> promotionShopDatas =
                    GetDatabase().GetPromotionShop(data.promotion_name);
                foreach (var shopData in promotionShopDatas)
                {
                    if (shopRewardDict.ContainsKey(shopData.promotion_name))
                        shopRewardDict[shopData.promotion_name]++;
                    else
                        shopRewardDict.Add(shopData.promotion_name, 1);
                }

                purchaseArrayCount = shopRewardDict[data.promotion_name];
            }

            var statuses = new bool[purchaseArrayCount];
            for (var i = 0; i < purchaseArrayCount; ++i)
            {
                //Set eligible promotions
                if (i >= data.status.Length)
                {
                    statuses[i] = false;
                }
                else
                {
                    statuses[i] = (data.status[i] == "Y");
                }
            }

            gameState.UpdatePromotionPurchaseData(data.promotion_name, statuses, data.reset_time_remain);
        }
    }

    private void OnRecvComplete1ChapterStatus(string boolean)
    {
        var isComplete1Chapter = boolean == "T";
        gameState.SetComplete1ChapterStatus(isComplete1Chapter);
    }

    private void OnRecvOpenNewbiePromotionPopup(string date)
    {
        void OpenPromotionPopup(string promotionName, string popupPrefabName)
        {
            var promotionPurchasedData = gameState.GetPromotionPurchaseData(promotionName);
            if (!gameState.IsComplete1Chapter() ||
                (gameState.IsComplete1Chapter() && promotionPurchasedData?.IsPurchaseOnce() == true))
                return;
            var promotionShopDatas = GetDatabase().GetPromotionShop(promotionName);
            GameFirebase.OpenPopup(promotionName);
            dialogBuilder.NewNewbiePromotionPopup(popupPrefabName, promotionName, gameState, iap, promotionShopDatas.ToArray(), true,
                new NewbiePromotionUI.SetupCallback
                {
                    onClose = () =>
                    {
                        if (promotionName != "newbie_ticket") return;
                        if (recvShowNews == true)
                        {
                            gameState.GetNews().AutoShow(Database.Language.th.ToString());
                        }
                    }
                });
        }

        var promotionNewbieClickToday = Utility.IsClickBannerPromotionInDayOnce(gameState.GetUserId(), "newbie");
        var promotionTicketNewbieClickToday = Utility.IsClickBannerPromotionInDayOnce(gameState.GetUserId(), "newbie_ticket");

        if (!promotionNewbieClickToday)
            OpenPromotionPopup("newbie", "NewbieDiamondPromotion");

        if (!promotionTicketNewbieClickToday)
            OpenPromotionPopup("newbie_ticket", "NewbieTicketPromotion");
    }

    private void OnRecvUserOnlineComplete()
    {
        NetworkHelper.SendUserEnterGameNew(ABTestController.instance.GetABTestParams());

        GameFirebase.ABTestParam(ABTestController.DISABLE_TUTORIAL);
    }

    private void OnRecvForceEndNewIntro()
    {
        gameState.ClearRecommendStory();

        var currentScene = SceneManager.GetActiveScene().name;
        if (currentScene.Equals("Home") == false)
        {
            return;
        }

        FindFirstObjectByType<UIHomeScreen>().ShowPage(UIHomeScreen.Pages.Category, null);
    }

    private void OnRecvVoteStoryDialogData(string storyName, ulong storyId, string image)
    {
        gameState.SetStoryViewState(GameState.StoryViewState.Contest);
        gameState.SetVoteStoryDialogData(new GameState.VoteStoryDialogData
        {
            StoryName = storyName,
            StoryId = (int)storyId,
            Image = image
        });
    }

    private void OnRecvUserVoteData(UserVoteData[] voteDatas)
    {
        gameState.SetIsVoteStoryContestOnce(voteDatas.Length > 0);
    }

    private void OnRecvVoteStorySuccess()
    {
        dialogBuilder.NewNoticeDialog("การโหวตสำเร็จ");
    }

    private void OnRecvHaveContestStory(string isHaveContestStory)
    {
        var haveContestStory = isHaveContestStory == "T";

        gameState.SetIsHaveContestStory(haveContestStory);
    }

    private void OnRecvUpdateDiamond(uint free, uint ads, uint paid)
    {
        UIBlockingDialog.Close();
        var wallet = gameState.GetWallet();
        wallet.SetDiamondFree((int)free);
        wallet.SetDiamondAds((int)ads);
        wallet.SetDiamond((int)paid);
    }

    private void OnRecvUpdateStoryCurrencies(ulong story_id, StoryCurrencies storyCurrencies)
    {
        var wallet = gameState.GetWallet();
        wallet.SetDiamondStory(story_id, (int)storyCurrencies.diamond);
        wallet.SetTicketStory(story_id, (int)storyCurrencies.ticket);
    }

    private void OnRecvUpdateLastReadToBeContinueStory(uint storyId, string lastReadTimeString,
        string continueOrEnd)
    {
        var lastReadTime = DateTime.Parse(lastReadTimeString);
        Utility.UpdateLastReadToBeContinueStory(gameState.GetUserId(), (int)storyId, lastReadTime,
            continueOrEnd.Equals("T"));
    }

    private void OnRecvSceneStoryMore(StoryCategory2 story)
    {
        var currentScene = SceneManager.GetActiveScene().name;
        if (currentScene == "Home")
        {
            return;
        }

        NetworkHelper.SendExitRoom();
    }

    private void OnRecvWaitForReadyAtHomeSceneForStoryMore(string category_id)
    {
        gameState.SetWaitRequestStoryMore(category_id);
    }

    private void OnRecvShowGenderPoll()
    {
        if (PlayerPrefs.HasKey(Const.GENDER_POLL_KEY) == false && gameState.isRecvSceneSuggestStoryNew)
        {
            StartCoroutine(DoShowGenderPollInHomeScene());
        }
    }

    private void OnRecvPromotionEndTime(PromotionEndTime[] endTimes)
    {
        gameState.SetupPromotionEndTimeDict(endTimes);
    }

    private void OnRecvStoryFavorite(StoryCategory2 novelFav, StoryCategory2 lightNovelFav)
    {
        //process novel
        var storyNovelFavData = new List<CategoryContent.StoryData>();
        foreach (var data in novelFav.story)
        {
            storyNovelFavData.Add(new CategoryContent.StoryData((int)data.story_id, data.image, data.name,
                data.authors, data.update_status, data.update_at, data.statuses, false, null, "", ""));
        }

        var novelFavData = new CategoryContent.FavoriteCategoryData(novelFav.category_id, novelFav.name,
            storyNovelFavData.ToArray());

        storyNovelFavData.Clear();
        //process lightnovel
        foreach (var data in lightNovelFav.story)
        {
            storyNovelFavData.Add(new CategoryContent.StoryData((int)data.story_id, data.image, data.name,
                data.authors, data.update_status, data.update_at, data.statuses, false, null, "", ""));
        }

        var lightnovelFavData = new CategoryContent.FavoriteCategoryData(lightNovelFav.category_id,
            lightNovelFav.name, storyNovelFavData.ToArray());

        gameState.InvokeOnRecvStoryFavorite(novelFavData, lightnovelFavData);
    }

    private void OnRecvDailyLoginData(DailyLoginRewardData[] rewards, ulong index, ulong timeleft_til_daily_reset,
        string weekly_reset_time, uint is_checked_in, ulong[] available_reward)
    {
        var isCheckedIn = Convert.ToBoolean(is_checked_in);
        var oldDailyLogin = gameState.GetDailyLogin();

        if (oldDailyLogin != null && oldDailyLogin.dailyTimeLeft > 0)
            return;

        var slotParams = new List<UIDailyLogin.SlotParam>();
        for (var i = 0; i < rewards.Length; i++)
        {
            var reward = rewards[i];
            var checkInIndex = (uint)i;

            if (!Enum.TryParse(reward.type, true, out UIDailyLogin.SlotRewardType rewardType))
                rewardType = UIDailyLogin.SlotRewardType.Ticket;
            slotParams.Add(new UIDailyLogin.SlotParam
            {
                day = "วันที่ " + (i + 1),
                amount = (int)reward.amount,
                rewardType = rewardType,
                onReceiveReward = (imgIndex) =>
                {
                    dialogBuilder.NewRewardReceive(imgIndex, () => gameState.GetDailyLogin(), new UIRewardReceive.Config()
                    {
                        showDiamondDetail = (imgIndex != 1),
                        showTicketDetail = (imgIndex != 0),
                        addToQueue = false,
                        canDouble = true,
                        onDouble = (callback) =>
                        {
                            var noAdsTimer = gameState.GetNoAdsTimer();
                            if (noAdsTimer != null && noAdsTimer.Value.Ticks > 0)
                            {
                                NetworkHelper.SendReceiveDoubleCheckinReward(checkInIndex);
                                return;
                            }

                            var action = $"double_daily/{rewardType}/{reward.amount}";
                            VideoAdsUtility.ShowVideoAds(RewardAds.AdsChannel.Default, new VideoAdsUtility.ShowAdsParam
                            {
                                action = action,
                                onStartShowAds = () =>
                                {
                                    GameFirebase.DoubleDailyLoginReward();
                                },
                                onAdsNotReady = () =>
                                {
                                    GameFirebase.DoubleDailyLoginReward();
                                    NetworkHelper.SendReceiveDoubleCheckinReward(checkInIndex);
                                    callback?.Invoke(false);
                                },
                                onAdsFailed = () =>
                                {
                                    callback?.Invoke(false);
                                },
                                onSkip = () =>
                                {
                                    callback?.Invoke(false);
                                },
                                onAdsNotSupport = () =>
                                {
                                    callback?.Invoke(false);
                                },
                                onWatchAdsFinish = () =>
                                {
                                    UILoading.Show();
                                },
                            });
                        },
                        header = "ล็อคอินเรียบร้อยแล้ว",
                        amount = "+ " + (int)reward.amount
                    });
                },
                onCheckIn = () =>
                {
                    UILoading.Show();
                    NetworkHelper.SendCheckinV2(checkInIndex);
                },
            });
        }

        gameState.SetupDailyLogin(new DailyLogin.SetupParam
        {
            rewards = rewards,
            currentIndex = (int)index,
            openPopup = (callback) =>
            {
                dialogBuilder.NewDailyLogin((ui) =>
                {
                    callback?.Invoke(ui);
                    gameState.GetDailyLogin();
                });
            },
            isCheckedIn = isCheckedIn,
            dailyTimeLeft = (long)timeleft_til_daily_reset,
            slotParams = slotParams,
            onInfo = () =>
            {
                dialogBuilder.NewDailyLoginInfo();
            },
            availableReward = available_reward,
        });
    }

    private void OnRecvDailyLoginSuccess(uint success, ulong index)
    {
        UILoading.Close();
        var succ = Convert.ToBoolean(success);
        var dailyLogin = gameState.GetDailyLogin();
        if (dailyLogin != null)
        {
            dailyLogin.RemoveAvailableReward((int)index);
            if (succ == true)
            {
                dailyLogin.CheckinSuccess((int)index,
                    () =>
                    {
                        if (dailyLogin.AvailableRewards.Count == 0)
                            dailyLogin.ClosePopup();
                    }
                );
            }
        }
    }

    private void OnRecvDailyLoginDoubleRewardSuccess()
    {
        var dialog = FindFirstObjectByType<UIRewardReceive>();
        if (dialog)
        {
            dialog.UpgradeReward();
        }
        UILoading.Close();
    }

    private void OnRecvBuyStoryAllEpisodeComplete(ulong story_id)
    {
        var showMassage = "ทำการซื้อตอนทั้งหมดเสร็จสิ้น";
        var showBySceneName = SceneManager.GetActiveScene().name;

        if (showBySceneName != "Home")
        {
            showMassage += " ระบบจะส่งผู้เล่นกลับหน้าหลัก";
        }
        
        dialogBuilder.NewNoticeDialog(showMassage, "แจ้งเตือน", () =>
        {
            NetworkHelper.SendRequestStory((uint)story_id);
        });
    }

    private IEnumerator DoShowGenderPollInHomeScene()
    {
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name.Equals("Home"));

        dialogBuilder.NewGenderPoll(
            () => SendReportGenderPoll("male"),
            () => SendReportGenderPoll("female")
        );
    }

    private static void SendReportGenderPoll(string choose)
    {
        Pritaza.ActivityCollector.SendUserActivity("gender_poll", $"{{\"choose\": \"{choose}\"}}");

        NetworkHelper.SendVoteGenderPoll(choose);
    }

    private void OnRecvMissionData(ClientMissionCategoryV3[] missions)
    {
        gameState.SetupMissionContainer(missions);
    }

    private void OnRecvUpdateMission(UpdateProgressData[] updatedDatas)
    {
        var missionContainer = gameState.GetMissionContainer();
        //Check for possible null in case of network lag
        if (missionContainer == null)
            return;
        foreach (var missionData in updatedDatas)
        {
            var missionCategory = missionContainer.GetMissionCategory(missionData.category_name);
            if (missionCategory != null)
            {
                missionCategory.UpdateMission((int)missionData.mission_id, (int)missionData.update_amount,
                    Convert.ToBoolean(missionData.completed), Convert.ToBoolean(missionData.received));
            }
        }

        gameState.InvokeOnMissionContainerReady();
    }

    private void OnRecvOpenMissionDialog(string name)
    {
        if (gameState.GetMissionContainer() == null)
            return;

        var missionCategory = gameState.GetMissionContainer()?.GetMissionCategory(name);
        if (missionCategory == null)
            return;

        dialogBuilder.NewNewbieMissionPopup(missionCategory, gameState);
    }

    private void OnRecvRewardReceiveBatch(ulong[] reward_ids)
    {
        if (reward_ids.Length > 0)
        {
            var rewardReceivedBatch = new RewardReceivedBatch(dialogBuilder, reward_ids);
            rewardReceivedBatch.ShowFirstQueue();
        }
    }

    private void OnRecvUpdateWalletStatus(ulong lock_wallet)
    {
        gameState.GetWallet().SetLockWallet(Convert.ToBoolean(lock_wallet));
    }

    private void OnRecvSetPlayerPrefValue(string key, string value, string value_type)
    {
        string valueTypeLower = value_type.ToLower();
        switch (valueTypeLower)
        {
            case "string":
                PlayerPrefs.SetString(key, value);
                break;
            case "int":
                {
                    int intValue = Convert.ToInt32(value);
                    PlayerPrefs.SetInt(key, intValue);
                }
                break;
            case "float":
                {
                    if (float.TryParse(value, out float floatValue))
                    {
                        PlayerPrefs.SetFloat(key, floatValue);
                    }
                    break;
                }
        }
    }

    private void OnRecvShopNotification(PacketShopNotification[] data_list)
    {
        var shopNotiDatas = new ShopNotificationData[data_list.Length];
        for (int i = 0; i < data_list.Length; i++)
        {
            shopNotiDatas[i] = new ShopNotificationData(data_list[i]);
        }

        //Delay until Shop is open then send data
        IEnumerator WaitForShopNotificationThenSetData()
        {
            yield return new WaitUntil(() => gameState.GetShopNotification() != null);
            var shopNotiComp = gameState.GetShopNotification();
            shopNotiComp?.SetData(shopNotiDatas);
        }

        StartCoroutine(WaitForShopNotificationThenSetData());
    }

    private void OnRecvRecommendStory(RecommendStory[] recommendStories)
    {
        gameState.SetRecommendStories(recommendStories);
    }

    private void OnRecvOpenInAppReview()
    {
    }

    private void OnRecvShopDeactiveContentDate(TimeData watchAdsRemain, TimeData diamondExchangeRemain,
        TimeData ticketExchangeRemain)
    {
        gameState.SetShopDeactiveContentDate(watchAdsRemain, diamondExchangeRemain, ticketExchangeRemain);
    }

    private void OnRecvPromotionNoticeMessage(string promotion_name, string message)
    {
        gameState.SetPromotionNoticeMessage(promotion_name, message);
    }

    private void OnRecvUpdateAdsReadTokenRegenTimeMax(uint time)
    {
        gameState.SetAdsRegenTimeMaxSec((int)time);
    }

    private void OnRecvUserContinueReadCount(uint count)
    {
        gameState.SetContinueReadCount((int)count);
    }

    private void OnRecvStorySearchRecommend(StoryPreview2[] stories)
    {
        var data = new UISearchResult.Data[stories.Length];
        for (int i = 0; i < stories.Length; ++i)
        {
            var story = stories[i];
            data[i] = new UISearchResult.Data
            {
                name = story.name,
                canDelete = false,
                loadImage = (callback) =>
                {
                    resourceLoader.LoadStoryThumbnail($"{story.image}_continue", callback);
                },
                onClick = () =>
                {
                    var selectLanguage = (Database.Language)PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)story.story_id));
                    GameFirebase.SearchStory(story.name);
                    UILoading.Show();
                    NetworkHelper.SendRequestStoryWithLanguage(story.story_id, selectLanguage.ToString());

                    StorySearchCache.SaveHistory(story.name, (int)story.story_id, story.image);
                },
            };
        }

        gameState.SetRecommendSearch(data);
    }

    private void OnRecvCheckpointData(CheckpointData[] datas, uint slot_count, ulong unlock_cost)
    {
        var checkpointData = new Checkpoint.CheckpointData[datas.Length];
        for (int i = 0; i < datas.Length; ++i)
        {
            var data = datas[i];
            checkpointData[i] = new Checkpoint.CheckpointData
            {
                storyId = (int)data.story_id,
                title = data.title,
                label = data.label,
                loadImage = (callback) =>
                {
                    resourceLoader.LoadContinueStoryThumbnail($"{data.image}_continue", callback);
                },
            };
        }

        gameState.UpdateCheckpointData(checkpointData, (int)slot_count, (int)unlock_cost);
    }

    private void OnRecvMailData(MailClientData[] datas)
    {
        var mailDatas = new MailData[datas.Length];
        for (int i = 0; i < datas.Length; ++i)
        {
            var data = datas[i];
            mailDatas[i] = new MailData(
                data.id,
                data.type,
                data.sender,
                data.title,
                data.content,
                data.create_time,
                Convert.ToBoolean(data.have_limit_time),
                (long)data.remain_time,
                data.rewards,
                data.state.is_favorite,
                data.state.is_claimed,
                data.state.is_read
            );
        }

        gameState.SetMailData(mailDatas);
    }

    private void OnRecvMailDelete(uint[] ids)
    {
        gameState.RemoveMailDatas(ids);
    }

    private void OnRecvCloseUIPopup(string tag)
    {
        UILoading.Close();
        UIQueueShow.CloseUI(tag);
    }

    private void OnRecvNoAdsTimer(ulong timer)
    {
        gameState.SetNoAdsTimer(timer);
    }

    private void OnRecvCSPMessage(string message, int count)
    {
        gameState.SetCSPMessageCount(count);
    }

    private string LoginKey(string key)
    {
        return key + "_" + networkController.ServerChannel;
    }

    private Pritaza.AddressableBundleExternal CreateAddressableBundleExternal(uint assetID)
    {
        return new Pritaza.AddressableBundleExternal(
            ADDRESSABLE_BASE_URL,
            ADDRESSABLE_GAME_ID,
            assetID.ToString(),
            ExternalBundleEntryPoint.entryPoint.GetEntryPoint(),
            assetID.ToString(),
            assetID.ToString()
        );
    }

    private void DestroyBlocking()
    {
        if (blocking != null)
        {
            Destroy(blocking);
        }
    }

    public void Dispose()
    {
        if (assetsLoader != null)
        {
            assetsLoader.Dispose();
        }
    }

    public void AdjustSetup()
    {
        var args = new Pritaza.Adjust.AdjustArgs
        {
            appToken = PluginInfo.AdjustAppToken,
            secretKey = PluginInfo.AdjustSecretKey,
        };

        Pritaza.Adjust.Setup(
            args,
            Pritaza.Adjust.LogLevel.VERBOSE,
            (attr) =>
            {
                var network = !string.IsNullOrEmpty(attr.network) ? attr.network : "none";
                var adgroup = !string.IsNullOrEmpty(attr.adgroup) ? attr.adgroup : "none";
                var campaign = !string.IsNullOrEmpty(attr.campaign) ? attr.campaign : "none";
                if (network.CompareTo("none") != 0 || adgroup.CompareTo("none") != 0 || campaign.CompareTo("none") != 0)
                {
                    Pritaza.CampaignTracker.SetAdjustResult($"{network}|{adgroup}|{campaign}");
                }
            },
            true // Send In Background
        );
    }

    private void ClearPushNotification()
    {
    }

    private void SaveContinueStoryExpireDate()
    {
        PlayerPrefs.SetString(Const.CONTINUE_NOTICE_EXPIRE_KEY, string.Format("{0:yyyy-MM-dd}", DateTime.Now));
    }

    public static Pritaza.WebView.Option GetWebviewOption()
    {

        return new Pritaza.WebView.Option
        {
            VerticalPadding = 10,
            HorizontalPadding = 4,
            ButtonPosition = Pritaza.WebView.ButtonPosition.Top,
            ButtonSize = 120,
            ButtonPadding = 110,
        };

    }

    
}
