/*
 * Holds one static referral code built from a user id and, when sharing, packs it into an invite
 * link.
 */
using Pritaza;
using UnityEngine;
using UnityEngine.Networking;

public class ReferralCodeHelper
{
	[System.Serializable]
	public class ReferralPostData
	{
		public string referral_code;
	}

	public struct ReferralCodeParam
	{
		public string GameindyId;

		public string Header;

		public string Label;

		public string Message;
	}

	private static string referralCode = "";

	public static void SetReferralCode(int userId)
	{
		referralCode = Helper.EncodeReferralID(userId);
		Debug.Log("Set referral code : " + referralCode);
	}

	public static string GetReferralCode()
	{
		return referralCode;
	}

	public static void DoShareReferralCode(ReferralCodeParam param)
	{
		// Nothing happens until SetReferralCode has stored a non-empty code.
		if (!string.IsNullOrEmpty(referralCode))
		{
			ShareReferralCode(param, referralCode);
		}
	}

	private static void ShareReferralCode(ReferralCodeParam param, string referralCode)
	{
		// The code is wrapped as JSON with a referral_code field, passed through
		// Helper.Base64Encode, then URL-escaped so it fits in one path segment of the link.
		string encodedCode = UnityWebRequest.EscapeURL(Helper.Base64Encode(JsonUtility.ToJson(new ReferralPostData
		{
			referral_code = referralCode
		})));
		string inviteLink = "https://api-link.example/l.php/" + param.GameindyId + "/invite/" + encodedCode;
		_ = param.Message + "\n" + inviteLink;
	}
}
