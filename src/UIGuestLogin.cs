/*
 * Validates the guest login fields when the login button is pressed and reports exactly one
 * outcome: a warning or OnLogin.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGuestLogin : MonoBehaviour
{
	public struct Param
	{
		public System.Action OnWarnEmptyUserName;
        public System.Action OnWarnNoIntUserName;
        public System.Action OnWarnPassword;
		public Action<uint, string> OnLogin;
	}

	[SerializeField]
	private InputField username;

	[SerializeField]
	private InputField password;

	[SerializeField]
	private ButtonManager login;

	public void Setup(Param param)
	{
		if (login != null)
		{
			login.AddListener(delegate
			{
				if (username != null && password != null)
				{
					// A user name such as "abc" or "-5" fails the uint parse and gives the
					// non-integer warning, while an empty field gives the empty warning.
					bool inputUserName = uint.TryParse(username.text, out uint userid);
					var passWord = password.text;
                    if (inputUserName == false)
                    {
                        if (username.text.Length == 0)
                        {
                            param.OnWarnEmptyUserName?.Invoke();
                            return;
                        }
                        param.OnWarnNoIntUserName?.Invoke();
                        return;
                    }
                    // The password is checked only after the user name parses, so both warnings
                    // never fire together.
                    if (string.IsNullOrEmpty(passWord))
					{
						param.OnWarnPassword?.Invoke();
						return;
					}
					param.OnLogin?.Invoke(userid, passWord);
				}
			});
		}
	}
}
