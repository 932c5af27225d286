/*
 * Hands the given click action to the inherited button listener setup.
 */
using System;
using UnityEngine;

public class UIBanner : ButtonManager
{
    public void Setup(Action onClick)
    {
        AddAndReplaceListener(onClick, false);
    }
}
