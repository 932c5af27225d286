/*
 * Login choice panel: shows or hides each provider button from the given flags and Firebase
 * support, and attaches the caller's handlers.
 */
using System;
using UnityEngine;

public class UILoginSelection : MonoBehaviour
{
	public struct Param
	{
		public bool SupportApple;

		public bool SupportLine;

		public bool EnableFacebook;

		public Action OnFacebookLogin;

		public Action OnAppleLogin;

		public Action OnLineLogin;

		public Action OnGameIndyIDLogin;

		public Action OnOtherWayLogin;

		public Action OnGoogleLogin;
	}

	[SerializeField]
	private ButtonManager facebookButton;

	[SerializeField]
	private ButtonManager appleButton;

	[SerializeField]
	private ButtonManager lineButton;

	[SerializeField]
	private ButtonManager gameIndyIDButton;

	[SerializeField]
	private ButtonManager googleButton;

	[SerializeField]
	private ButtonManager otherWayButton;

	public void Setup(Param param)
	{
		// Facebook, Apple and Line follow their flags, Google follows FirebaseAuth.IsSupport, and
		// the GameIndy ID and other-way buttons keep whatever visibility they already have.
		if (facebookButton != null)
		{
			facebookButton.gameObject.SetActive(param.EnableFacebook);
			// The handler is attached even when the button is hidden, so it is already in place if
			// the button is shown later.
			facebookButton.AddListener(param.OnFacebookLogin);
		}
		if (appleButton != null)
		{
			appleButton.gameObject.SetActive(param.SupportApple);
			appleButton.AddListener(param.OnAppleLogin);
		}
		if (lineButton != null)
		{
			lineButton.gameObject.SetActive(param.SupportLine);
			lineButton.AddListener(param.OnLineLogin);
		}
		if (gameIndyIDButton != null)
		{
			gameIndyIDButton.AddListener(param.OnGameIndyIDLogin);
		}
		if (googleButton != null)
		{
			googleButton.gameObject.SetActive(Pritaza.FirebaseAuth.IsSupport());
			googleButton.AddListener(param.OnGoogleLogin);
		}
		if (otherWayButton != null)
		{
			otherWayButton.AddListener(param.OnOtherWayLogin);
		}
	}
}
