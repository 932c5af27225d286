/*
 * Lists story checkpoints as copies of the saved-slot template under the parent, one copy per
 * checkpoint and each labelled with its title.
 */
using System;
using Dml.Universal.Story;
using UnityEngine;

public class UIStoryCheckpoint : CloseUIEvent
{
    [SerializeField]
    private ButtonManager closeButton;
    [SerializeField]
    private CheckpointSavedSlot checkpointTemplate;
    [SerializeField]
    private Transform checkpointParent;

    public void Setup(CheckpointData[] checkpoint, Action<Action<Sprite>, string> loadImage)
    {
        if (closeButton)
        {
            closeButton.AddAndReplaceListener(() => { DoClose(); });
        }

        if (checkpointTemplate)
        {
            // checkpoint must not be null once a template is assigned.
            foreach (var data in checkpoint)
            {
                // Each slot gets no click action, index 0 and mode 0, so every slot shows number 1
                // and keeps only delete usable when a mode selecter is set. The slot's sprite
                // callback is passed to loadImage together with the checkpoint's image string.
                Instantiate(checkpointTemplate, checkpointParent).Setup(null, data.title, 0, 0, callback =>
                {
                    loadImage?.Invoke(callback, data.image);
                });
            }
        }
    }
}
