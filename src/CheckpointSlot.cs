/*
 * Base for checkpoint list entries: Setup replaces whatever click listener the button had with
 * onClick and sets whether it can be pressed, and it does nothing when no button is assigned.
 */
using System;
using dml.Utils;
using UnityEngine;
using UnityEngine.UI;

public class CheckpointSlot : MonoBehaviour
{
    [SerializeField] protected ButtonManager button;
    public virtual void Setup(Action onClick, bool enable = true)
    {
        if (button)
        {
            button.AddAndReplaceListener(onClick);
            button.Interatable(enable);
        }
    }
}
