/*
 * Drives the login scene. LoadScene hands a SceneLoginState to the scene loader, OnRecvState
 * stores it, and SetupScene wires the UI, so OnRecvState must run before any button callback
 * fires. Every later action reads the stored state. Each login button calls one of the state's
 * login delegates, passing DestroyBlocking as the completion callback and an error handler that
 * shows a notice and also removes the block. The blocking field is shared across flows: a flow
 * creates the full-screen block before a login starts and the callbacks destroy it. Guest creation
 * opens a loading overlay that the create-guest page's set-ID callback closes.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Dml.Login;
using Facebook.MiniJSON;
using Facebook.Unity;
using GameindySdk;

//หน้า login
public class SceneLogin : MonoBehaviour, ISceneStateReceiver<SceneLoginState>
{
    /// <summary>
    /// Optional scene reference. When it is unassigned, SetupScene skips all page setup but still
    /// shows the policy dialog and resets game state.
    /// </summary>
    [SerializeField]
    private UILoginScreen loginScreen;
    /// <summary>
    /// Holds the most recent blocking screen created for a login attempt; DestroyBlocking removes
    /// it.
    /// </summary>
    private GameObject blocking;
    /// <summary>
    /// Set by OnRecvState. All dialogs, login delegates and game state used by the callbacks come
    /// from here.
    /// </summary>
    private SceneLoginState state;
    private SceneFadeUp sceneFadeUp;

    /// <summary>
    /// Loads the scene named "Login" with a state built from param; that state later arrives
    /// through OnRecvState.
    /// </summary>
    public static void LoadScene(SceneLoginState.StateParam param)
    {
        SceneLoader.LoadScene("Login", new SceneLoginState(param));
    }

    /// <summary>
    /// Entry point of the scene-state receiver. It stores the state first because SetupScene and
    /// every callback read this.state.
    /// </summary>
    public void OnRecvState(SceneLoginState state)
    {
        this.state = state;
        this.SetupScene();
    }

    /// <summary>
    /// The fade object is created in Awake so that it exists before SetupScene starts it.
    /// </summary>
    protected void Awake()
    {
        this.sceneFadeUp = Utility.NewSceneFadeUp();
    }

    /// <summary>
    /// Order matters: each Setup* call fills one of the screen's sub-pages before SetPage shows the
    /// selection page.
    /// </summary>
    private void SetupScene()
    {
        GameFirebase.LoginView();
        if (this.sceneFadeUp != null) {
            this.sceneFadeUp.StartFade();
        }
        // The quit action is built from the state's dialog builder.
        Utility.SetQuitGameAction(this.state.DialogBuilder);

        if (this.loginScreen != null)
        {
            this.SetupLoginScreen();
            this.SetupLoginSelection();
            this.SetupOtherWayLogin();
            this.SetupGuestLogin();
            this.SetupCreateGuestId();

            this.loginScreen.SetPage(UILoginScreen.Pages.LoginSelection);
        }

        // The policy dialog is shown only when the state carries a dialog builder.
        if(this.state.DialogBuilder != null) {
            this.state.DialogBuilder.NewPolicyDialog();
        }

        // Each entry to the login scene clears the daily login data and resets the mission
        // container to null.
        this.state.GameState.ClearDailyLogin();
        this.state.GameState.SetMissionContainer(null);
        // The discard assignment only reads InAppUpdate, so the getter's own side effects are its
        // only effect.
        _ = this.state.InAppUpdate;
    }
    /// <summary>
    /// Each back callback queues an Android back action, flagged RemoveFromQueue, that returns to
    /// one page. The null check covers the screen being destroyed before the back press.
    /// </summary>
    private void SetupLoginScreen()
    {
        this.loginScreen.Setup(new UILoginScreen.Param() {
            OnBackToLoginSelection = () => AndroidBackButton.AddAction(new AndroidBackButton.BackAction() {
                Action = () => {
                    if (this.loginScreen != null)
                    {
                        this.loginScreen.SetPage(UILoginScreen.Pages.LoginSelection);
                    }
                },
                RemoveFromQueue = true
            }),
            OnBackToOtherWayLogin = () => AndroidBackButton.AddAction(new AndroidBackButton.BackAction() {
                Action = () => {
                    if (this.loginScreen != null)
                    {
                        this.loginScreen.SetPage(UILoginScreen.Pages.OtherWayLogin);
                    }
                },
                RemoveFromQueue = true
            }),
        });
        // Fetches the login BGM from the sound cache and plays it once the clip is delivered to
        // the callback.
        SoundCache.GetBGM("bgm-login", (AudioClip soundClip) => {
            BGMPlayerHelper.PlayBGM(soundClip);
        }, Mathf.Infinity);
        state.GameState.ClearRecommendStory();
    }
    /// <summary>
    /// Each provider button invokes DoLogin with its authenticator type, DestroyBlocking for both
    /// the second and third callbacks, and an error handler.
    /// </summary>
    private void SetupLoginSelection()
    {
        // The Facebook button is configured with EnableFacebook set to false.
        bool isEnableFacebook = false;
        this.loginScreen.SetupLoginSelection(new UILoginSelection.Param() {
            EnableFacebook = isEnableFacebook,
            OnFacebookLogin = () =>
            {
                this.FacebookLogin();
            },
            SupportApple = Pritaza.AppleId.IsSupport(),
            OnAppleLogin = () =>
            {
                this.state.DoLogin.Invoke(
                    arg1: Pritaza.Login.AuthenticatorType.Apple,
                    arg2: this.DestroyBlocking,
                    arg3: this.DestroyBlocking,
                    arg4: this.LoginErrorDialog);
            },
            SupportLine = Pritaza.LineLogin.IsSupport(),
            OnLineLogin = () =>
            {
                // Blocks input while the provider login runs; DestroyBlocking in the callbacks
                // removes the block.
                this.blocking = Utility.CreateBlockingScreen();
                this.state.DoLogin.Invoke(
                    arg1: Pritaza.Login.AuthenticatorType.Line,
                    arg2: this.DestroyBlocking,
                    arg3: this.DestroyBlocking,
                    arg4: this.LoginErrorDialog);
            },
            OnGameIndyIDLogin = () =>
            {
                this.blocking = Utility.CreateBlockingScreen();
                this.state.DoLogin.Invoke(
                    arg1: Pritaza.Login.AuthenticatorType.Gameindy,
                    arg2: this.DestroyBlocking,
                    arg3: this.DestroyBlocking,
                    arg4: this.LoginErrorDialog);
            },
            OnGoogleLogin = () =>
            {
                this.blocking = Utility.CreateBlockingScreen();
                this.state.DoLogin.Invoke(
                    arg1: Pritaza.Login.AuthenticatorType.Google,
                    arg2: this.DestroyBlocking,
                    arg3: this.DestroyBlocking,
                    arg4: (string error) => {
                        // Google errors are wrapped in a login-failure message that appends the
                        // raw error code in parentheses. LoginErrorDialog then shows it and
                        // removes the block.
                        this.LoginErrorDialog("เข้าสู่ระบบล้มเหลว (error code: " + error + ")");
                    });
            },
            OnOtherWayLogin = () => 
            {
                // Switches to the other-way page, guarded in case the screen has been destroyed.
                if (this.loginScreen != null)
                {
                    this.loginScreen.SetPage(UILoginScreen.Pages.OtherWayLogin);
                }
            }
        });
    }
    /// <summary>
    /// On the other-way page, the guest button only opens the guest login page, and create-guest
    /// starts new-user creation through CreateGuestID.
    /// </summary>
    private void SetupOtherWayLogin()
    {
        bool isEnableFacebook = false;
        this.loginScreen.SetupOtherWayLogin(new UIOtherWayLogin.Param() {
            EnableFacebook = isEnableFacebook,
            OnFacebookLogin = () =>
            {
                this.FacebookLogin();
            },
            OnGuestLogin = () =>
            {
                GuestLogin();
            },
            OnCreateGuestID = () =>
            {
                CreateGuestID();
            }
        });
    }
    /// <summary>
    /// Blocks input, then starts the Facebook login helper. Its second callback drops the block,
    /// its error callback shows a notice, and the graph result goes to FacebookAPICallback.
    /// </summary>
    private void FacebookLogin()
    {
        this.blocking = Utility.CreateBlockingScreen();
        Utility.FacebookLogin(null, () => {
            this.DestroyBlocking();
        }, (error) =>
        {
            this.LoginErrorDialog(error);
        },
        this.FacebookAPICallback);
    }
    /// <summary>
    /// Parses the raw graph response with MiniJSON, and only a dictionary result proceeds. The
    /// non-generic IDictionary indexer yields null for missing keys, so absent name fields stay
    /// empty strings.
    /// </summary>
    private void FacebookAPICallback(IGraphResult result)
    {
        if (result.Error == null)
        {
            var json_data = (Facebook.MiniJSON.Json.Deserialize(result.RawResult) as IDictionary);
            if (json_data != null)
            {
                string user_id = "";
                string first_name = "";
                string middle_name = "";
                string last_name = "";
                if (json_data["id"] != null)
                {
                    user_id = json_data["id"].ToString();
                }
                if (json_data["first_name"] != null)
                {
                    first_name = json_data["first_name"].ToString();
                }
                if (json_data["middle_name"] != null)
                {
                    middle_name = json_data["middle_name"].ToString();
                }
                if (json_data["last_name"] != null)
                {
                    last_name = json_data["last_name"].ToString();
                }

                // Joins the non-empty name parts with single spaces, so there are no leading or
                // doubled spaces. For example, first "Ann", no middle and last "Lee" give "Ann
                // Lee"; a middle name alone gives just that name.
                StringBuilder name = new StringBuilder();
                if (!string.IsNullOrEmpty(first_name))
                {
                    name.Append(first_name);
                }
                if (!string.IsNullOrEmpty(middle_name))
                {
                    if (name.Length > 0)
                        name.Append(" ");
                    name.Append(middle_name);
                }
                if (!string.IsNullOrEmpty(last_name))
                {
                    if (name.Length > 0)
                        name.Append(" ");
                    name.Append(last_name);
                }

                // Persists the Facebook user id, an "fb" login type and the display name in
                // PlayerPrefs, then hands the id and the current access token string to
                // DoLoginFacebook.
                PlayerPrefs.SetString("LoginID", user_id);
                PlayerPrefs.SetString("LoginType", "fb");
                PlayerPrefs.SetString("FBLoginName", name.ToString());
                this.state.DoLoginFacebook.Invoke(user_id, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
                this.DestroyBlocking();
                return;
            }

            // A response that isn't a JSON object shows a no-data notice and clears the block.
            this.state.DialogBuilder.NewNoticeDialog("ไม่มีข้อมูล" , "");
            this.DestroyBlocking();
            return;
        }
        // Graph errors go through LoginErrorDialog, which shows the message and drops the block.
        this.LoginErrorDialog(result.Error);
    }
    /// <summary>
    /// Only switches to the guest login page; the actual login starts from that page's OnLogin
    /// callback.
    /// </summary>
    private void GuestLogin()
    {
        if (this.loginScreen != null)
        {
            this.loginScreen.SetPage(UILoginScreen.Pages.GuestLogin);
        }
    }
    /// <summary>
    /// Shows the loading overlay and asks DoLoginNewUser for a new guest, passing the screen's
    /// SetGuestID as the callback. The overlay is closed by OnSetGuestID in SetupCreateGuestId.
    /// </summary>
    private void CreateGuestID()
    {
        UILoading.Show();
        this.state.DoLoginNewUser?.Invoke(this.loginScreen.SetGuestID);
    }
    /// <summary>
    /// The three warning callbacks only show notices. OnLogin forwards username and password to
    /// DoLoginGuest with null as the third argument, and does nothing when the delegate is null.
    /// </summary>
    private void SetupGuestLogin()
    {
        this.loginScreen.SetupGuestLogin(new UIGuestLogin.Param() {
            OnWarnEmptyUserName = () => {
                this.state.DialogBuilder.NewNoticeDialog("กรุณากรอกรหัสผ่าน");
            },
            OnWarnNoIntUserName = () => {
                this.state.DialogBuilder.NewNoticeDialog("กรุณาใช้ตัวเลขกรอกรหัสผ่าน");
            },
            OnWarnPassword = () => {
                this.state.DialogBuilder.NewNoticeDialog("กรุณากรอกรหัสผ่าน");
            },
            OnLogin = (username, password) => {
                this.state.DoLoginGuest?.Invoke(username, password, null);
            }
        });
    }
    /// <summary>
    /// The screenshot is captured under the "ISP_guest" name, and the capture effect plays only
    /// when the status equals "ok". Start game records the guest login through GameFirebase, then
    /// logs in with the current user.
    /// </summary>
    private void SetupCreateGuestId()
    {
        this.loginScreen.SetupCreateGuestID(new UICreateGuestID.Param() {
            OnSetGuestID = () => {
                UILoading.Close();
            },
            OnScreenshot = () => {
                Pritaza.CaptureScreenshot.Screenshot.Capture("ISP_guest", (status, path) => {
                    if (status.Equals("ok")) {
                        Pritaza.CaptureEffect.Play();
                    }
                });
            },
            OnStartGame = () => {
                GameFirebase.LoginGuest();
                this.state.DoLoginWithCurrentUser?.Invoke();
            }
        });
    }

    /// <summary>
    /// Shared error handler for the login flows. It shows the message with an empty second argument
    /// and removes the block, so a failure doesn't leave the user behind it.
    /// </summary>
    private void LoginErrorDialog(string error)
    {
        this.state.DialogBuilder.NewNoticeDialog(error, "");
        this.DestroyBlocking();
    }

    /// <summary>
    /// Can run more than once or with no block created. The field isn't cleared, but Unity's
    /// overloaded null check treats a destroyed object as null.
    /// </summary>
    private void DestroyBlocking()
    {
        if (this.blocking != null)
        {
            Destroy(this.blocking);
        }
    }
}
