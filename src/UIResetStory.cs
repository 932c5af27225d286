/*
 * Reset-story dialog: Setup sets the title and message and wires the full-reset button. It then
 * shows either a cancel button or a reset-to-checkpoint button, depending on whether checkpoint
 * data was given. The checkpoint button builds one row parameter per checkpoint, opens
 * UIResetCheckpointDialog with them and closes this dialog. Each row's click opens a
 * ticket-currency confirmation, and confirming calls GameFirebase.ResetToCheckpoint and
 * NetworkHelper.SendResetStoryToCheckpoint for that checkpoint.
 */
using System;
using Dml.Event;
using UnityEngine;
using UnityEngine.UI;
using Pritaza.UIKit;

public class UIResetStory : CloseUIEvent
{
	public struct Param
	{
		public string Title;
		public string Content;
		public Action OnResetStory;
		public DialogBuilder DialogBuilder;
		public Action<int, string> OnResetToCheckpointStory;
		public Checkpoint.CheckpointData[] CheckpointDatas;
	}

	[SerializeField] Text title;
	[SerializeField] UITextTMP content;
	[SerializeField] ButtonManager cancelBtn;
	[SerializeField] ButtonManager resetStoryButton;
	[SerializeField] ButtonManager resetToCheckpointButton;

	public void Setup(Param param)
	{
		// set text message
		if (title != null)
		{
			title.text = param.Title;
		}

		if (content != null)
		{
			content.SetMessage(param.Content);
		}

		// add listeners
		if (resetStoryButton != null)
		{
			resetStoryButton.AddListener(() =>
			{
				param.OnResetStory?.Invoke();
				DoClose();
			});
		}

		// True only for a non-null, non-empty array. With checkpoints the cancel button is hidden
		// and the checkpoint button shown, and otherwise the reverse.
		var hasCheckpoint = param.CheckpointDatas != null && param.CheckpointDatas.Length > 0;
		
		if (cancelBtn)
		{
			cancelBtn.AddAndReplaceListener(() =>
			{
				DoClose();
			});
			cancelBtn.gameObject.SetActive(!hasCheckpoint);
		}
		
		if (resetToCheckpointButton)
		{
			resetToCheckpointButton.gameObject.SetActive(hasCheckpoint);
			resetToCheckpointButton.AddAndReplaceListener(() =>
			{
				if (param.CheckpointDatas.Length > 0)
				{
					var arrayParam = new UIResetCheckpoint.SetupParam[param.CheckpointDatas.Length];
					for (int i = 0; i < arrayParam.Length; i++)
					{
						// Both j and data are declared inside the loop, so each onClick closure
						// keeps its own checkpoint rather than the last one.
						int j = i;
						var data = param.CheckpointDatas[j];
						// A skipped entry keeps the default SetupParam in the array.
						if (data.Equals(null)) continue;
						
						arrayParam[j] = new UIResetCheckpoint.SetupParam()
						{
							cost = data.resetCost,
							onClick = () =>
							{
								param.DialogBuilder.NewConfirmPurchaseWithCurrencyDialog(
									"แจ้งเตือน",
									$"ต้องการเข้าจุดเช็กพอยต์\n{data.title}\nหรือไม่",
									() =>
									{
										GameFirebase.ResetToCheckpoint(data.storyId, data.label);
										NetworkHelper.SendResetStoryToCheckpoint((uint)data.storyId, data.label);
									},
									null,
									"เข้าเลย " + data.resetCost,
									GameType.CurrencyType.Ticket
								);
							},
							loadImage = data.loadImage,
							title = data.title
						};
					}
					param.DialogBuilder.NewResetCheckpointDialog(new UIResetCheckpointDialog.SetupParam()
					{
						checkpointParam = arrayParam
					});
				}
				// Closes this dialog whether or not a checkpoint dialog was opened.
				DoClose();
			});
		}
	}
}
