/*
 * Fills a CloseUIEvent panel with a message and a price and wires its buttons to the caller's
 * actions. The open-shop and purchase buttons run their action and then close the panel through
 * DoClose. The cancel button only runs OnCancelShop. Setup also resets the purchase selector to
 * its first page and hands Cleanup to AddCleanupEvent.
 */
using System;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using DG.Tweening;
using TMPro;

public class UIInsufficientCurrency : CloseUIEvent
{
    /// <summary>
    /// ค่าพารามิเตอร์สำหรับ UIInsufficientCurrency
    /// </summary>
    public struct Param
    {
        public string Content;
        public string Price;
        public System.Action OnOpenShop;
        public System.Action OnPurchase;
        public System.Action OnCancelShop;
        public Action Cleanup;
    }

    [SerializeField] private WordCut content;

    [SerializeField] private Text price;

    [SerializeField] private ButtonManager openShop;

    [SerializeField] private Pritaza.UIKit.PageSelecter purchaseSelecter;

    [SerializeField] private ButtonManager purchase;

    [SerializeField] private ButtonManager closeShop;

    public void Setup(Param param)
    {
        if (content != null)
        {
            content.SetMessage(message: param.Content);
        }

        if (price != null)
        {
            price.text = param.Price;
        }

        if (openShop != null)
        {
            openShop.AddListener(callback: () =>
            {
                param.OnOpenShop?.Invoke();
                // The caller's action runs before the panel starts closing, and no callback is
                // given for when the fade-out ends.
                DoClose(onFadeOutFinished: null);
            });
        }

        if (purchase != null)
        {
            purchase.AddListener(callback: () =>
            {
                param.OnPurchase?.Invoke();
                DoClose(onFadeOutFinished: null);
            });
        }

        if (closeShop)
        {
            closeShop.AddAndReplaceListener(callback: () =>
            {
                param.OnCancelShop?.Invoke();
            });
        }

        if (purchaseSelecter != null)
        {
            // Resets to page 0 on every Setup, so a reused panel starts on its first page.
            purchaseSelecter.SetSelectPage(page: 0);
        }

        AddCleanupEvent(f: param.Cleanup);
    }
}
