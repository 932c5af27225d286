/*
 * Creates one UIResetCheckpoint row per given parameter under a content parent and passes each row
 * DoClose, so picking any row closes this dialog.
 */
using Dml.Event;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class UIResetCheckpointDialog : CloseUIEvent
{
	public struct SetupParam
	{
		public UIResetCheckpoint.SetupParam[] checkpointParam;
	}
	
	[SerializeField] Transform contentParent;
	[SerializeField] UIResetCheckpoint resetCheckpointTemplate;
	
	public void Setup(SetupParam param)
	{
		foreach (var checkpointParam in param.checkpointParam)
		{
			var obj = CreateCheckpoint();
			if (!obj)
			{
				// Creation fails only when the parent or template is unset, which holds for every
				// remaining item too, so the loop stops.
				break;
			}
			obj.Setup(checkpointParam, () =>
			{
				DoClose();
			});
		}
	}
	
	private UIResetCheckpoint CreateCheckpoint()
	{
		if (!contentParent || !resetCheckpointTemplate)
		{
			return null;
		}
		return Instantiate(resetCheckpointTemplate, contentParent);
	}
}
