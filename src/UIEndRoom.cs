/*
 * Builds the panel shown at the end of a story room, which offers reading on, a read ticket, a
 * recommended story or leaving. Setup wires each button to the caller's callbacks, picks layout
 * pages from the story status, and sets ticket visibility by comparing the wallet's ad-read tokens
 * with the cost. UpdateAds and UpdateAdsTimer refresh the token count and the regen countdown
 * later without rebuilding the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIEndRoom : CloseUIEvent
{
	public struct SetupParam
	{
		public GameState gameState;
		public int storyId;
		public int cost;
		public int storyStatus;
		public System.Action onExitRoom;
		public System.Action onReadNext;
		public System.Action onRequestReadTicket;
		public System.Action onRecommendStory;
	}

	[SerializeField]
	private ButtonManager[] exitRoomBtnList;
	[SerializeField]
	private ButtonManager ticketReadBtn;
	[SerializeField]
	private UIText ticketCostText;
	[SerializeField]
	private ButtonManager readNextBtn;
	[SerializeField]
	private ButtonManager recommendStoryBtn;
	[SerializeField]
	private UIText readNextBtnText;
	[SerializeField]
	private GameObject currencyIcon;
	[SerializeField]
	private Pritaza.UIKit.PageSelecter currencySelecter;
	[SerializeField]
	private UIText adsRemainText;
	[SerializeField]
	private CountdownTimerUI adsRegenTimer;
	[SerializeField]
	private Text adsRegenTimerText;
	[SerializeField]
	private Pritaza.UIKit.PageSelecter contentSelecter;

	[SerializeField]
	private Pritaza.UIKit.PageSelecter buttonContainerSelecter;

	/// <summary>
	/// Cached here because UpdateAds receives only token counts but must re-check the ticket button
	/// against this cost.
	/// </summary>
	private int cost;
	/// <summary>
	/// Snapshot taken in Setup and not refreshed later; while true, the ticket and read-next
	/// buttons stay non-interactable.
	/// </summary>
	private bool isWaitingAdsReward;
	private System.Action exitRoomAction;

	public void Setup(SetupParam param)
	{
		Wallet wallet = param.gameState.GetWallet();
		cost = param.cost;
		isWaitingAdsReward = param.gameState.IsWaitingAdsReward;
		if (ticketReadBtn != null)
		{
			// The ticket, read-next and recommend handlers run the callback and then close the
			// panel, but the exit buttons get onExitRoom directly and do not close it.
			ticketReadBtn.AddAndReplaceListener(delegate
			{
				param.onRequestReadTicket?.Invoke();
				DoClose();
			});
			// This is provisional, because UpdateNextRoomButton below resets the visibility to ads
			// >= cost.
			ticketReadBtn.gameObject.SetActive(cost > 0);
			ticketReadBtn.Interatable(!isWaitingAdsReward);
		}

		if (exitRoomBtnList != null)
		{
			foreach (var exitBtn in exitRoomBtnList)
			{
				if (exitBtn == null)
				{
					continue;
				}
				exitBtn.AddAndReplaceListener(param.onExitRoom);
			}
		}

		exitRoomAction = param.onExitRoom;

		if (readNextBtn != null)
		{
			readNextBtn.AddAndReplaceListener(delegate
			{
				param.onReadNext?.Invoke();
				DoClose();
			});
			// Story status 2 swaps read-next for recommend and moves both page selecters to page
			// 1, and every other status uses page 0.
			readNextBtn.gameObject.SetActive(false == (param.storyStatus == 2));
			readNextBtn.Interatable(!isWaitingAdsReward);
		}

		if (recommendStoryBtn != null)
		{
			recommendStoryBtn.AddAndReplaceListener(delegate
			{
				param.onRecommendStory?.Invoke();
				DoClose();
			});
			recommendStoryBtn.gameObject.SetActive(param.storyStatus == 2);
		}

		int selectPage = param.storyStatus == 2 ? 1 : 0;
		if (contentSelecter != null) contentSelecter.SetSelectPage(selectPage);
		if (buttonContainerSelecter != null) buttonContainerSelecter.SetSelectPage(selectPage);

		// With cost 3 and 5 tokens this selects currency page 1 and shows the ticket button, but
		// with 2 tokens it selects page 0 and hides the button.
		UpdateNextRoomButton(cost, wallet.GetAdsReadStoryToken());
		if (currencyIcon != null)
		{
			// This runs after UpdateNextRoomButton so the page is current, and the icon shows only
			// when cost > 0 and the tokens fall short of it.
			currencyIcon.SetActive(cost > 0 && currencySelecter.GetSelectPage() == 0);
		}
		if (ticketCostText != null)
		{
			ticketCostText.text = cost.ToString();
		}
		UpdateAds(wallet.GetAdsReadStoryToken(), wallet.GetAdsReadStoryTokenMax());
		if (readNextBtnText != null)
		{
			var rsStr = "";
			// There are three labels: cost 0 or less, tokens covering the cost, and tokens short
			// of it.
			if (cost <= 0)
			{
				rsStr = "อ่านเลย";
			}
			else if (wallet.GetAdsReadStoryToken() >= cost)
			{
				rsStr = "อ่านฟรี";
			}
			else
			{
				rsStr = "อ่านเลยใช้";
			}
			readNextBtnText.text = rsStr;
		}
		var newCooldown = param.gameState.GetStoryPassCooldownTimer(param.storyId);
		// The regen countdown is set up only when the story has no pass cooldown or the cooldown
		// is already past.
		if (newCooldown == null || (newCooldown.Value - System.DateTime.Now).TotalSeconds <= 0)
		{
			SetupAdsTimer(wallet.GetAdsReadStoryToken(), wallet.GetAdsReadStoryTokenMax(), param.gameState.GetAdsReadTokenRegenTimer());
		}
		else
		{
			// story is on cooldown, so hide the timer
			adsRegenTimerText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// When the timer empties, its text is hidden, and on timeout a request to regenerate ad-read
	/// tokens is sent.
	/// </summary>
	private void SetupAdsTimer(int ads, int adsMax, System.DateTime? timer)
	{
		UpdateAds(ads, adsMax);
		if (adsRegenTimer != null && adsRegenTimerText != null)
		{
			adsRegenTimer.SetupTimer(CountdownTimerUI.TimerType.Digital3, timer, adsRegenTimerText,
				"", "รับโฆษณาได้อีก");
			adsRegenTimer.OnTimeEmpty.AddListener(delegate { adsRegenTimerText.gameObject.SetActive(false); });
			adsRegenTimer.OnTimeout.AddListener(delegate { NetworkHelper.SendUpdateRegenAdsReadToken(); });
		}
	}

	public void UpdateAdsTimer(System.DateTime? timer)
	{
		if (adsRegenTimer != null)
		{
			adsRegenTimer.UpdateTimerUI(timer);
		}
	}

	/// <summary>
	/// The count is written as current/max, for example 2/5.
	/// </summary>
	public void UpdateAds(int currentAds, int max)
	{
		if (adsRemainText != null)
		{
			adsRemainText.text = $"{currentAds}/{max}";
		}
		UpdateNextRoomButton(cost, currentAds);
	}

	/// <summary>
	/// The cost parameter hides the field, and callers here pass the field's value.
	/// </summary>
	public void UpdateNextRoomButton(int cost, int ads)
	{
		if (currencySelecter != null)
		{
			currencySelecter.SetSelectPage(ads >= cost ? 1 : 0);
		}
		if (ticketReadBtn != null)
		{
			ticketReadBtn.gameObject.SetActive(ads >= cost);
			ticketReadBtn.Interatable(!isWaitingAdsReward);
		}
	}

	public void ExitRoomPress()
	{
		Debug.Log("press exit room");
		exitRoomAction?.Invoke();
	}
}
