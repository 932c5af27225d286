/*
 * Drives sign-in to the login server and then to the game frontend. The constructor registers the
 * authenticators with LoginCore and subscribes to receiver events. A login first goes through
 * LoginCore for the chosen authenticator, then through CheckLoginResult and LoginToServer, which
 * send the credentials over a login connection. The server answers with a game token, which is
 * saved and replayed through LoginToken, or it forwards the client to a frontend host that
 * LoginFrontend connects to and caches. Most steps subscribe one-shot handlers to DelegateReceiver
 * events and remove them on the first matching reply, so repeated calls do not stack handlers.
 */
using Dml.Login;
using System;
using UnityEngine;

public class LoginController
{

	private const string USER_LOGIN = "USER_LOGIN";
	private readonly GameNetworkController networkController;

	private readonly Func<int> soundEnable;
	private readonly Action quit;

	private DelegateReceiver receiver;
	private LoginCore loginCore;
	private DialogBuilder dialogBuilder;

	/// <summary>
	/// Endpoint and access token from the last LoginFrontend call. LoginWithCurrentServer reuses
	/// it, and any new login-server flow sets it back to null.
	/// </summary>
	private UserFrontend loginFrontendData;

	public enum LoginType
	{
		Guest,
		Facebook,
		Line,
		Apple,
		GameIndyID
	}

	private enum Platform
	{
		ANDROID,
		IOS,
		WEBGL
	}

	public LoginController(GameNetworkController networkController, DelegateReceiver receiver,
		DialogBuilder dialogBuilder,
		Func<int> soundEnable, Action quit)
	{
		this.networkController = networkController;
		this.soundEnable = soundEnable;
		this.quit = quit;
		this.dialogBuilder = dialogBuilder;

		this.receiver = receiver;
		this.loginCore = new LoginCore();
		this.loginCore.AddAuth(new AppleAuth());
		this.loginCore.AddAuth(new LineAuth(PluginInfo.LineChannelID, PluginInfo.GameCodeName));
		this.loginCore.AddAuth(new GoogleAuth(default(Pritaza.FirebaseAuth.FirebaseAuthArgs)));
		this.loginCore.AddAuth(new GuestAuth());
		this.loginCore.AddAuth(new GameindyAuth(PluginInfo.GameCodeName,
			Resources.Load<Font>("Font/THSarabunNewBold")));

		// These two subscriptions last for the life of the controller; nothing in this class
		// removes them.
		receiver.OnInvalidProtocolVersion += OnInvalidProtocalVersion;
		receiver.OnDeleteAccountComplete += OnRecvDeleteAccountComplete;
	}

	public void ResetTransfer()
	{
		// The key carries the current server channel suffix, so only that channel's saved login is
		// removed before quit runs.
		PlayerPrefs.DeleteKey(LoginKey(USER_LOGIN));
		quit?.Invoke();
	}

	public void Login(AuthenticatorType type, Action onComplete, Action onClose, Action<string> onError)
	{
		// Fires the start event for each listed authenticator; Guest and any other type fall
		// through with no event.
		switch (type)
		{
			case AuthenticatorType.GameIndyID:
				GameFirebase.LoginGameIndy();
				break;
			case AuthenticatorType.Google:
				GameFirebase.GoogleLogin();
				break;
			case AuthenticatorType.Apple:
				GameFirebase.AppleLogin();
				break;
			case AuthenticatorType.Line:
				GameFirebase.LineLoginInit();
				break;
		}

		// The token continuation first lets LoginCore store the game token, then logs in with it.
		this.loginCore.Login(type,
			(reference, onSaveGameToken) =>
			{
				this.CheckLoginResult(type, reference,
					token =>
					{
						onSaveGameToken.Invoke(token);
						this.LoginToken(token);
					}, onClose, onComplete, onClose, onError);
			});
	}

	public void LoginWithCurrentUser()
	{
		// Without a stored login this does nothing; with one but no authenticator type, the stored
		// login is discarded.
		if (!loginCore.IsAlreadyLogin()) return;

		var type = this.loginCore.GetAuthenticatorType();

		if (!type.HasValue)
		{
			this.Logout();
			return;
		}

		// A null token means auto-login failed, so the user is logged out instead of connecting.
		this.loginCore.CheckAutoLogin(token =>
		{
			if (token != null)
			{
				// Mute flag from the sound callback, or 0 when none was given; sent as an unsigned
				// value with the token.
				var forceMute = this.soundEnable == null ? 0 : this.soundEnable.Invoke();
				// Each of these two handlers removes both subscriptions when it fires, so only the
				// first server reply (error or frontend forward) is handled.
				receiver.OnErrorLogin += OnCurrentUserErrorLogin;
				receiver.OnForwardToFrontend += OnCurrentUserForwardToFrontend;

				networkController.ConnectToLogin(result =>
				{
					if (result)
					{
						NetworkHelper.SendLoginToken(1, GetPlatformId(), token, this.GetClientInfo(), GetInstanceId(), (uint)forceMute, 0, Pritaza.CampaignTracker.GetResultData());
					}
				}, true);
			}
			else
			{
				Logout();
			}
		});
	}

	public void LoginWithCurrentServer()
	{
		if (!loginCore.IsAlreadyLogin()) return;

		// Falls back to a full token login unless a cached frontend endpoint has both a host and
		// an access token.
		if (loginFrontendData == null || loginFrontendData.host == null || loginFrontendData.access_token == null)
		{
			LoginWithCurrentUser();
		}
		else
		{
			LoginFrontend(loginFrontendData.host, loginFrontendData.port, loginFrontendData.access_token);
		}
	}

	public void LoginFrontend(string host, uint port, AccessToken access_token)
	{
		this.loginFrontendData = new UserFrontend() { host = host, port = port, access_token = access_token };
		// The port is cast from uint to int for the endpoint.
		this.networkController.Network.ConnectToFrontend(new GameNetwork.EndPoint(host, (int)port), access_token, GetInstanceId(), null);
	}

	string LoginKey(string key)
	{
		// Appends the server channel, e.g. USER_LOGIN with channel 2 gives USER_LOGIN_2, assuming
		// ToString prints the number.
		return key + "_" + networkController.ServerChannel.ToString();
	}

	public void LoginGuest(uint user_id, string password, Action callback = null)
	{
		// Cleared so that a later LoginWithCurrentServer does not reuse an endpoint from the
		// previous account.
		loginFrontendData = null;
		this.networkController.ConnectToLogin(result =>
		{
			if (result)
			{
				loginCore.LoginGuest(action =>
				{
					// If LoginCore provides no guest login action, the flow stops silently.
					if (action != null)
					{
						action(user_id.ToString(), password, (a, onSaveGameToken) =>
						{
							CheckLoginResult(AuthenticatorType.Guest, a, token =>
							{
								onSaveGameToken.Invoke(token);
								// callback is passed as the failure action, and ignoreDialog is
								// true.
								LoginToken(token);
							}, callback, ignoreDialog: true);
						});
					}
				});
			}
		}, false);
	}

	public void LoginNewGuest(Action<string, string, Action> callback)
	{
		GameFirebase.RegisterGuest();
		networkController.ConnectToLogin(result =>
		{
			if (result)
			{
				GameFirebase.RegisterGuestComplete();
				this.loginCore.LoginGuest(action =>
				{
					// Declared as null first so each lambda can unsubscribe itself and the other;
					// a lambda cannot refer to the variable it is being assigned to.
					DelegateReceiver.DelegateNewUserData onNewUserData = null;
					DelegateReceiver.DelegateErrorLogin onErrorLogin = null;

					onNewUserData = (user, password) =>
					{
						// Reconnect is switched off before the guest account is logged in through
						// LoginCore.
						networkController.Network.IgnoreReconnect();

						receiver.OnNewUserData -= onNewUserData;
						receiver.OnErrorLogin -= onErrorLogin;
						action?.Invoke(user.ToString(), password, (guestResult, a) =>
						{
							this.loginCore.Login(AuthenticatorType.Guest,
								(loginResult, onSaveGameToken) =>
								{
									this.CheckLoginResult(AuthenticatorType.Guest, loginResult,
										token =>
										{
											onSaveGameToken.Invoke(token);
											// The caller gets the new credentials and a
											// continuation; the game-token login happens only when
											// the caller invokes it.
											callback?.Invoke(user.ToString(), password, () =>
											{
												LoginToken(token);
											});
										}, ignoreDialog: false);
								});
						});
					};

					// A login error ends the wait for new user data; the guest flow then stops
					// without calling callback.
					onErrorLogin = (string errorCode, string errorMessage) =>
					{
						receiver.OnNewUserData -= onNewUserData;
						receiver.OnErrorLogin -= onErrorLogin;
					};

					receiver.OnNewUserData += onNewUserData;
					receiver.OnErrorLogin += onErrorLogin;

					// The request is sent only after both handlers are subscribed, so a fast reply
					// is not missed.
					NetworkHelper.SendNewUserWithInstanceId(1, GetInstanceId());
				});
			}
		}, false);
	}

	void CheckLoginResult(AuthenticatorType type, Pritaza.Login.LoginResult result, Action<string> onSaveGameToken, Action onFailed = null,
		Action onComplete = null,
		Action onClose = null,
		Action<string> onError = null,
		bool ignoreDialog = true)
	{
		// Success with data returns early. Cancel, NotFound and Unsupported each return after
		// their own handling. Success with null data and any other status fall through to the
		// generic error dialog below.
		switch (result.status)
		{
			case Status.Success:
				if (result.data != null)
				{
					switch (type)
					{
						case AuthenticatorType.GameIndyID:
							GameFirebase.LoginGameIndyComplete();
							break;
						case AuthenticatorType.Google:
							GameFirebase.GoogleLoginComplete();
							break;
						case AuthenticatorType.Apple:
							GameFirebase.AppleLoginComplete();
							break;
						case AuthenticatorType.Line:
							GameFirebase.LineLoginComplete();
							break;
					}
					
					// Google has no case in SendLoginActivity, so it sends no activity here.
					SendLoginActivity(type);

					LoginToServer(type, result.data.user, result.data.accessToken, onSaveGameToken, ignoreDialog);
					// onComplete runs as soon as the server login has been started, before any
					// reply from the server.
					if (onComplete != null)
					{
						onComplete.Invoke();
					}
					return;
				}
				break;

			case Status.Cancel:
				// A cancel shows no dialog; it only runs the failure and close callbacks.
				if (onFailed != null) onFailed.Invoke();
				if (onClose != null) onClose.Invoke();
				return;
			case Status.NotFound:
				this.dialogBuilder.NewNoticeDialog("login_notfound", "notice", onFailed);
				return;
			case Status.Unsupported:
				this.dialogBuilder.NewNoticeDialog("login_upsupported", "notice", onFailed);
				return;
		}

		// A null error text is replaced with a default message key, which is shown in the dialog
		// and passed to onError.
		string message = result.error == null ? "unknown_login_error" : result.error;

		this.dialogBuilder.NewNoticeDialog(message, "notice", onFailed);

		if (onError != null) onError.Invoke(message);
	}

	void LoginToServer(AuthenticatorType type, string user, string token, Action<string> onSaveGameToken, bool ignoreDialog)
	{
		DelegateReceiver.DelegateErrorLogin onErrorLogin = null;
		DelegateReceiver.DelegateLoginToken onLoginToken = null;
		DelegateReceiver.DelegateForwardToFrontend onForwardToFrontend = null;

		// An error reply detaches all three handlers without calling onSaveGameToken.
		onErrorLogin = (errCode, errString) =>
		{
			receiver.OnErrorLogin -= onErrorLogin;
			receiver.OnLoginToken -= onLoginToken;
			receiver.OnForwardToFrontend -= onForwardToFrontend;
		};

		// This handler does not unsubscribe itself, so every token reply until an error or forward
		// reaches onSaveGameToken again.
		onLoginToken = gameToken =>
		{
			onSaveGameToken?.Invoke(gameToken);
		};

		// A forward reply ends the flow: the handlers are detached, then the client connects to
		// the given frontend.
		onForwardToFrontend = (host, port, accessToken) =>
		{
			receiver.OnErrorLogin -= onErrorLogin;
			receiver.OnLoginToken -= onLoginToken;
			receiver.OnForwardToFrontend -= onForwardToFrontend;
			LoginFrontend(host, port, accessToken);
		};

		receiver.OnErrorLogin += onErrorLogin;
		receiver.OnLoginToken += onLoginToken;
		receiver.OnForwardToFrontend += onForwardToFrontend;

		// Clears the cached frontend so a stale endpoint cannot be reused while the new login is
		// pending.
		loginFrontendData = null;
		networkController.ConnectToLogin(isOk =>
		{
			if (isOk)
			{
				// Types not listed send nothing after the connection opens.
				switch (type)
				{
					case AuthenticatorType.Guest:
						// uint.Parse throws if the guest user id is not a decimal number within
						// uint range.
						NetworkHelper.SendNewLoginGuest(1, uint.Parse(user), token, this.GetClientInfo());
						break;
					case AuthenticatorType.Line:
						NetworkHelper.SendNewLoginLINE(1, user, token, GetClientInfo());
						break;
					case AuthenticatorType.Apple:
						NetworkHelper.SendNewLoginAppleID(1, token, this.GetClientInfo(), Pritaza.CampaignTracker.GetResultData());
						break;
					case AuthenticatorType.GameIndyID:
						NetworkHelper.SendNewLoginGameIndyID(1, user, token, GetClientInfo(), PluginInfo.GAMEINDYGameID);
						break;
					case AuthenticatorType.Google:
						NetworkHelper.SendNewLoginGoogle(1, user, token, GetClientInfo());
						break;
				}
			}
		}, ignoreDialog);
	}

	void LoginToken(string token)
	{
		var forceMute = this.soundEnable == null ? 0 : this.soundEnable.Invoke();

		// The token is sent only if the login connection opens; a failed connection is not
		// reported here.
		networkController.ConnectToLogin(isOk =>
		{
			if (isOk)
			{
				NetworkHelper.SendLoginToken(1, GetPlatformId(), token, GetClientInfo(), GetInstanceId(), (uint)forceMute, 0, Pritaza.CampaignTracker.GetResultData());
			}
		}, false);
	}

	public void Logout()
	{
		loginCore.Logout();
		networkController.Network.CleanupConnector();
	}

	public bool AlreadyLogin()
	{
		return loginCore.IsAlreadyLogin();
	}

	void OnRecvDeleteAccountComplete()
	{
		// Only clears LoginCore's stored login; the network connector is not cleaned up as it is
		// in Logout.
		loginCore.Logout();
	}

	void OnInvalidProtocalVersion()
	{
		UIBlockingScreen.Close();
		// The fatal dialog gets an empty action, so dismissing it runs nothing.
		Action errorAction = () =>
		{
		};

		this.dialogBuilder.NewFetalErrorDialog("invalid_protocal_version", errorAction);
	}

	void ShowErrorLoginDialog(string err_code, string err_string)
	{
		// Reconnect is stopped so the error dialog is not followed by an automatic retry.
		networkController.Network.IgnoreReconnect();

		Action action = () =>
		{
			LoginWithCurrentUser();
		};

		// Code 401 clears the stored login right away, and the dialog's action becomes Logout
		// instead of a retry.
		if (err_code.Equals("401"))
		{
			this.loginCore.Logout();
			action = Logout;
		}

		// Appended to whichever action was chosen, so the blocking screen is closed in both cases.
		action += () =>
		{
			UIBlockingScreen.Close();
		};
		this.dialogBuilder.NewFetalErrorDialog(err_string, action);
	}

	void SendLoginActivity(AuthenticatorType type)
	{
		switch (type)
		{
			case AuthenticatorType.Line:
				Pritaza.ActivityCollector.SendUserActivity("login_line_complete");
				Pritaza.ActivityCollector.SendUserActivity("login_complete");
				break;
			case AuthenticatorType.Apple:
				Pritaza.ActivityCollector.SendUserActivity("login_apple_complete");
				Pritaza.ActivityCollector.SendUserActivity("login_complete");
				break;
			case AuthenticatorType.GameIndyID:
				Pritaza.ActivityCollector.SendUserActivity("login_gameIndy_complete");
				Pritaza.ActivityCollector.SendUserActivity("login_complete");
				break;
			case AuthenticatorType.Guest:
				Pritaza.ActivityCollector.SendUserActivity("login_Guest_complete");
				Pritaza.ActivityCollector.SendUserActivity("login_complete");
				break;
		}
	}

	string GetClientInfo()
	{
		// Formed as application version, a slash, and the OS description.
		return Application.version + "/" + SystemInfo.operatingSystem;
	}

	uint GetPlatformId()
	{
		return 255;
	}

	string GetInstanceId()
	{
		return Pritaza.Helper.GetClientID();
	}

	/// <summary>
	/// Paired with OnCurrentUserForwardToFrontend; whichever fires first removes both, so a single
	/// LoginWithCurrentUser call handles only one reply.
	/// </summary>
	private void OnCurrentUserErrorLogin(string code, string error)
	{
		receiver.OnErrorLogin -= OnCurrentUserErrorLogin;
		receiver.OnForwardToFrontend -= OnCurrentUserForwardToFrontend;
		ShowErrorLoginDialog(code, error);
	}

	private void OnCurrentUserForwardToFrontend(string host, uint port, AccessToken token)
	{
		receiver.OnErrorLogin -= OnCurrentUserErrorLogin;
		receiver.OnForwardToFrontend -= OnCurrentUserForwardToFrontend;
		LoginFrontend(host, port, token);
	}
}
