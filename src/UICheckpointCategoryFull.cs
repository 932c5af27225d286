/*
 * Full-screen checkpoint category popup. Setup binds the close button, which runs onClose and then
 * closes, and passes the setup data to the contained category. Later updates go to the same
 * category, and unassigned references are skipped.
 */
using System;
using UnityEngine;

public class UICheckpointCategoryFull : CloseUIEvent
{
    [SerializeField]
    private ButtonManager closeButton;
    [SerializeField]
    private CheckpointCategory category;

    public void Setup(CheckpointCategory.SetupParam setupParam, Action onClose)
    {
        if (closeButton)
        {
            closeButton.AddAndReplaceListener(() =>
            {
                onClose?.Invoke();
                DoClose();
            });
        }

        if (category)
        {
            category.Setup(setupParam);
        }

    }

    public void UpdateCheckpointCategory(CheckpointCategory.UpdateParam updateParam)
    {
        if (category)
        {
            category.UpdateData(updateParam);
        }
    }
}
