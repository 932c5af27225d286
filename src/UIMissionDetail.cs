/*
 * Mission row that shows a description, progress and a reward, and lets the player claim the
 * reward once the target is reached. Setup registers SetProgression with the caller's progress
 * updates and keeps a matching removal that OnDestroy runs, so live progress changes can complete
 * the mission while the row exists. Claiming marks the row as received, blocks it and reports the
 * mission id to the caller.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ButtonManager))]
public class UIMissionDetail : MonoBehaviour
{
	public struct SetupParam
	{
		public int missionId;

		public int rewardId;

		public string description;

		public int currentProgress;

		public int targetProgress;

		public ulong[] rewardAmount;

		public bool isReceived;

		public Action<int> onReceiveReward;

		public Action<Action<int>> addProgressUpdateCallback;

		public Action<Action<int>> removeProgressUpdateCallback;

		public Func<bool> isExpired;

		public Action<string> showNoticeExpired;
	}

	private int _maxProgress;

	private Action<int> _onReceiveReward;

	private Action _removeUpdateProgressCallback;

	[SerializeField]
	private ButtonManager _button;

	[SerializeField]
	private UIText _descriptionText;

	[SerializeField]
	private Slider _progressionBar;

	[SerializeField]
	private TMP_Text _progressionText;

	[SerializeField]
	private GameObject _diamondAmountObj;

	[SerializeField]
	private TMP_Text _diamondAmountText;

	[SerializeField]
	private GameObject _ticketAmountObj;

	[SerializeField]
	private TMP_Text _ticketAmountText;

	[SerializeField]
	private GameObject _notice;

	[SerializeField]
	private Pritaza.UIKit.PageSelecter _rewardIcons;

	[SerializeField]
	private GameObject[] _blockers;

	public int MissionId { get; private set; }

	public bool IsReceived { get; private set; }

	public bool IsCompleted { get; private set; }

	public void Setup(SetupParam param)
	{
		MissionId = param.missionId;
		IsReceived = param.isReceived;
		_onReceiveReward = param.onReceiveReward;
		_maxProgress = param.targetProgress;
		if (_descriptionText)
		{
			_descriptionText.text = param.description;
		}
		if (_rewardIcons)
		{
			_rewardIcons.SetSelectPage(param.rewardId);
		}
		if (_diamondAmountText)
		{
			if (_diamondAmountObj)
			{
				// rewardId 0 shows only diamonds, 1 only tickets and 2 both; rewardAmount is read
				// at index 0 in every case, so it must hold at least one entry.
				_diamondAmountObj.SetActive(param.rewardId == 0 || param.rewardId == 2);
			}
			_diamondAmountText.text = $"x {param.rewardAmount[0]}";
		}
		if (_ticketAmountText)
		{
			if (_ticketAmountObj)
			{
				_ticketAmountObj.SetActive(param.rewardId == 1 || param.rewardId == 2);
			}
			// Tickets use index 1 only when both rewards are given; for example, rewardId 2 with
			// amounts {50, 3} shows x 50 diamonds and x 3 tickets.
			_ticketAmountText.text = $"x {param.rewardAmount[(param.rewardId == 2) ? 1 : 0]}";
		}
		if (_notice)
		{
			_notice.SetActive(false);
		}
		if (_button)
		{
			_button.AddAndReplaceListener(delegate
			{
				// A missing isExpired check counts as not expired; when the mission is expired,
				// the notice callback receives a message and the reward is not claimed.
				if (param.isExpired?.Invoke() ?? false)
				{
					param.showNoticeExpired?.Invoke("หมดช่วงระยะเวลาทำภารกิจแล้ว");
				}
				else
				{
					ReceiveReward();
				}
			});
		}
		// Progress is applied first because it sets IsCompleted, which the interactable state
		// below depends on.
		SetProgression(param.currentProgress);
		SetButtonInteractable(!IsReceived && IsCompleted);
		SetActiveBlocker(IsReceived);
		param.addProgressUpdateCallback(SetProgression);
		_removeUpdateProgressCallback = delegate
		{
			param.removeProgressUpdateCallback(SetProgression);
		};
	}

	public void SetButtonInteractable(bool enable)
	{
		if (_button)
		{
			_button.Interatable(enable);
		}
	}

	public void SetProgression(int current)
	{
		if (!_progressionBar)
		{
			return;
		}
		// Example: with a target of 10, a current value of 13 is clamped to 10, giving a bar value
		// of 1, the text 10/10 and completion; a current value of -2 becomes 0.
		current = Math.Clamp(current, 0, _maxProgress);
		float value = (float)current / (float)_maxProgress;
		_progressionBar.value = value;
		if (_progressionText)
		{
			_progressionText.text = $"{current}/{_maxProgress}";
		}
		if (current >= _maxProgress)
		{
			if (_notice && !IsReceived)
			{
				_notice.SetActive(true);
			}
			// IsCompleted is only ever set to true here and is never reset by lower progress.
			IsCompleted = true;
			// The button is enabled only while the reward has not been received.
			SetButtonInteractable(!IsReceived);
		}
	}

	public void ReceiveReward()
	{
		// State is updated before the callback, so the caller already sees the row as received.
		IsReceived = true;
		SetActiveBlocker(active: true);
		SetButtonInteractable(enable: false);
		if (_notice)
		{
			_notice.SetActive(false);
		}
		_onReceiveReward?.Invoke(MissionId);
	}

	private void SetActiveBlocker(bool active)
	{
		if (_blockers == null)
		{
			return;
		}
		foreach (GameObject blocker in _blockers)
		{
			if (blocker)
			{
				blocker.SetActive(active);
			}
		}
	}

	private void OnDestroy()
	{
		_removeUpdateProgressCallback?.Invoke();
	}
}
