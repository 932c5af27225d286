/*
 * Shows one page indicator dot as selected or not by switching its PageSelecter to page 1 or 0.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;

public class UIDot : MonoBehaviour
{
    [SerializeField] private PageSelecter pageSelecter;

    public void SetSelected(bool selected)
    {
        if(pageSelecter)
            pageSelecter.SetSelectPage(Convert.ToInt32(selected));
    }
}
