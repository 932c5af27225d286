/*
 * Login screen that switches between four pages through a page selecter and manages a shared back
 * button and Android back-button entries for each page. The Func callbacks in Param register those
 * entries and return an index, which the screen later passes to AndroidBackButton.RemoveAction
 * when it leaves a page or is destroyed.
 */
using System;
using UnityEngine;

public class UILoginScreen : MonoBehaviour
{
	/// <summary>
	/// Values are passed to the selecter as page indices, so their order must match the order of
	/// its pages.
	/// </summary>
	public enum Pages
	{
		LoginSelection,
		OtherWayLogin,
		GuestLogin,
		CreateGuestID
	}

	public struct Param
	{
		public Func<int> OnBackToLoginSelection;

		public Func<int> OnBackToOtherWayLogin;
	}

	[SerializeField]
	private UILoginSelection loginSelection;

	[SerializeField]
	private UIOtherWayLogin otherWayLogin;

	[SerializeField]
	private UIGuestLogin guestLogin;

	[SerializeField]
	private UICreateGuestID createGuestID;

	[SerializeField]
	private ButtonManager back;

	[SerializeField]
	private Pritaza.UIKit.PageSelecter pageContentSelecter;

	/// <summary>
	/// -1 means that no entry has been registered yet.
	/// </summary>
	private int queueBackToLoginSelectionIndex = -1;

	private int queueBackToOtherWayLoginIndex = -1;

	private Param param;

	public void Setup(Param param)
	{
		this.param = param;
	}

	public void SetupLoginSelection(UILoginSelection.Param param)
	{
		if (loginSelection != null)
		{
			loginSelection.Setup(param);
		}
	}

	public void SetupOtherWayLogin(UIOtherWayLogin.Param param)
	{
		if (otherWayLogin != null)
		{
			otherWayLogin.Setup(param);
		}
	}

	public void SetupGuestLogin(UIGuestLogin.Param param)
	{
		if (guestLogin != null)
		{
			guestLogin.Setup(param);
		}
	}

	public void SetupCreateGuestID(UICreateGuestID.Param param)
	{
		if (createGuestID != null)
		{
			createGuestID.Setup(param);
		}
	}

	/// <summary>
	/// The guest credentials are applied before the screen switches to the CreateGuestID page.
	/// </summary>
	public void SetGuestID(string username, string password, Action onStartGameCb)
	{
		if (createGuestID != null)
		{
			createGuestID.SetGuestID(username, password, onStartGameCb);
		}
		SetPage(Pages.CreateGuestID);
	}

	public void SetPage(Pages page)
	{
		if (pageContentSelecter == null)
		{
			return;
		}
		pageContentSelecter.SetSelectPage((int)page);
		// The switch acts on the page the selecter reports after the change, not on the requested
		// value.
		switch ((Pages)pageContentSelecter.GetSelectPage())
		{
		case Pages.LoginSelection:
			AndroidBackButton.RemoveAction(queueBackToLoginSelectionIndex);
			AndroidBackButton.RemoveAction(queueBackToOtherWayLoginIndex);
			back.gameObject.SetActive(false);
			break;
		case Pages.OtherWayLogin:
			AndroidBackButton.RemoveAction(queueBackToLoginSelectionIndex);
			AndroidBackButton.RemoveAction(queueBackToOtherWayLoginIndex);
			// Both earlier entries are removed before a new one is registered, so repeated visits
			// do not stack entries.
			queueBackToLoginSelectionIndex = param.OnBackToLoginSelection();
			back.gameObject.SetActive(true);
			back.AddAndReplaceListener(delegate
			{
				SetPage(Pages.LoginSelection);
			});
			break;
		case Pages.GuestLogin:
			// Unlike the other cases, nothing is removed here, so the entry registered on
			// OtherWayLogin stays alongside the new one.
			queueBackToOtherWayLoginIndex = param.OnBackToOtherWayLogin();
			back.gameObject.SetActive(true);
			back.AddAndReplaceListener(delegate
			{
				SetPage(Pages.OtherWayLogin);
			});
			break;
		case Pages.CreateGuestID:
			AndroidBackButton.RemoveAction(queueBackToLoginSelectionIndex);
			AndroidBackButton.RemoveAction(queueBackToOtherWayLoginIndex);
			back.gameObject.SetActive(false);
			break;
		}
	}

	protected void OnDestroy()
	{
		AndroidBackButton.RemoveAction(queueBackToLoginSelectionIndex);
		AndroidBackButton.RemoveAction(queueBackToOtherWayLoginIndex);
	}
}
