/*
 * Bundles the game state, dialog builder, in-app update object and login handlers for the login
 * scene. Cleanup completes immediately by invoking its callback.
 */
using System;
using Pritaza;
using Dml.InAppUpdate;
using Dml.Login;
using UnityEngine.ResourceManagement.AsyncOperations;

public class SceneLoginState : ISceneState
{
	public struct StateParam
	{
		public GameState GameState;

		public DialogBuilder DialogBuilder;

		public Pritaza.InAppUpdate.InAppUpdate InAppUpdate;

		public Action<string, string> DoLoginFacebook;

		public Action<Action<string, string, Action>> DoLoginNewUser;

		public Action<uint, string, Action> DoLoginGuest;

		public Action DoLoginWithCurrentUser;

		public Action<AuthenticatorType, Action, Action, Action<string>> DoLogin;
	}

	public GameState GameState { get; }

	public DialogBuilder DialogBuilder { get; }

	public Pritaza.InAppUpdate.InAppUpdate InAppUpdate { get; }

	public Action<string, string> DoLoginFacebook { get; }

	public Action<Action<string, string, Action>> DoLoginNewUser { get; }

	public Action<uint, string, Action> DoLoginGuest { get; }

	public Action DoLoginWithCurrentUser { get; }

	/// <summary>
	/// A public field, unlike the get-only properties beside it, so it can be replaced after
	/// construction.
	/// </summary>
	public Action<AuthenticatorType, Action, Action, Action<string>> DoLogin;

	void ISceneState.OnCleanup(Action callback)
	{
		callback?.Invoke();
	}

	/// <summary>
	/// Copies each StateParam member one to one, and delegates not set in the param stay null.
	/// </summary>
	public SceneLoginState(StateParam param)
	{
		GameState = param.GameState;
		DialogBuilder = param.DialogBuilder;
		InAppUpdate = param.InAppUpdate;
		DoLoginFacebook = param.DoLoginFacebook;
		DoLoginNewUser = param.DoLoginNewUser;
		DoLoginWithCurrentUser = param.DoLoginWithCurrentUser;
		DoLoginGuest = param.DoLoginGuest;
		DoLogin = param.DoLogin;
	}
}
