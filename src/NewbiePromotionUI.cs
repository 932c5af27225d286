/*
 * Popup that sells promotion products, one banner per product. Setup stores its dependencies,
 * wires the not-show-again checkbox and the close and blocking buttons, and closes at once if the
 * stored purchase status is empty or fully bought. Otherwise it requests price details for every
 * product id and, in the callback, hides bought banners and sets up the rest with a price and a
 * purchase handler. A successful purchase marks the matching slots, sends the full Y/N status to
 * the server and invokes onPurchased. UpdateStatus applies fresh statuses from outside, and once
 * every slot in `_purchased` is true it fires onAllPurchased and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewbiePromotionUI : CloseUIEvent
{
    public record Param
    {
        public Database.PromotionShopRewardData[] promoShopDatas;
        public RemoteIAP iap;
        public GameState gameState;
        public DialogBuilder dialogBuilder;
        public SetupCallback callback;
        public Detail detail;
    }

    public record Detail
    {
        public string promotionName;
        public bool showNotShowAgainCheckbox;
        public string noticeMsg;
    }

    public record SetupCallback
    {
        public Action onPurchased;
        public Action onAllPurchased;
        public Action onClose;
        public Action<NewbiePromotionUI> setUICallback;
    }

    [SerializeField] private Button _closeButton;
    [SerializeField] private GameObject[] _promotionBanners;
    [SerializeField] private Button _blocking;
    
    /// <summary>
    /// Don't show again.
    /// </summary>
    [SerializeField] private UINotShowAgain _notShowAgain;
    
    private Database.PromotionShopRewardData[] _promoShopDatas;
    private GameState _gameState;
    private RemoteIAP _iap;
    private DialogBuilder _dialogBuilder;
    private Action _onAllPurchased;
    
    /// <summary>
    /// Per-slot bought flags. Its length fixes how many statuses a purchase sends and which slots
    /// UpdateStatus checks before closing.
    /// </summary>
    private bool[] _purchased = new bool[3];

    [SerializeField] private UIText _noticeText;
    
    public void Setup(Param param)
    {
        _gameState = param.gameState;
        _iap = param.iap;
        _dialogBuilder = param.dialogBuilder;
        _promoShopDatas = param.promoShopDatas;
        // Only onAllPurchased is stored in a field; the other callbacks and the detail are reached
        // through `param` captured in the closures.
        _onAllPurchased = param.callback.onAllPurchased;

        if (_notShowAgain != null)
        {
            _notShowAgain.Setup(new UINotShowAgain.SetupParam
            {
                callback = (v) =>
                {
                    // Only checking the box acts; unchecking it changes nothing here.
                    if (!v)
                    {
                        return;
                    }

                    UILoading.Show();
                    
                    NetworkHelper.SendUpdateNotShowPromotion();
                },
                show = param.detail.showNotShowAgainCheckbox
            });
        }

        AddCleanupEvent(param.callback.onClose);
        //關閉
        if(_closeButton)
        {
            _closeButton.onClick.AddListener(() => {
                GameFirebase.CloseBanner(param.detail.promotionName);
                // Only the close button logs the banner close and sets this flag; closing through
                // the blocking layer does neither.
                _gameState.isClosedNewbiePromoPopup = true;
                DoClose(null);
            });
        }

        if(_blocking)
        {
            _blocking.onClick.AddListener(() => {
                DoClose(null);
            });
        }

        if (_noticeText != null && !string.IsNullOrEmpty(param.detail.noticeMsg))
        {
            _noticeText.text = param.detail.noticeMsg;
        }
        
        PromotionPurchaseData purchaseStatus = _gameState.GetPromotionPurchaseData(param.detail.promotionName);
        bool[] newbiePromoPurchasedStatuses = purchaseStatus.PurchaseStatuses;
        bool is1Chapter = _gameState.IsComplete1Chapter();

        // With no recorded status, or everything already bought, the popup closes before any price
        // request is made.
        if (newbiePromoPurchasedStatuses.Length == 0 || purchaseStatus.IsPurchaseAll())
        {
            DoClose(null);
            return;
        }

        List<string> ids = new List<string>();
        for (int i = 0; i < _promoShopDatas.Length; i++)
        {
            ids.Add(_promoShopDatas[i].productId);
        }
            
        _iap.RequestManyProductDetails(ids, details => {
            // Unity's overloaded null check is true once the popup has been destroyed, so a late
            // price response is dropped.
            if(this == null) 
                return;
            
            for(int i=0; i<_promotionBanners.Length; i++)
            {
                if(_promotionBanners[i])
                {
                    // This returns from the whole callback, not just this pass: with three banners
                    // and two products, banner 2 is left untouched.
                    if (_promoShopDatas.Length == 0 || _promoShopDatas.Length <= i)
                    {
                        return;
                    }
                        
                    // Purchase statuses are indexed by banner position, the same index used for
                    // the product data.
                    if(newbiePromoPurchasedStatuses[i])
                    {
                        _purchased[i] = true;
                        _promotionBanners[i].SetActive(false);
                        continue;
                    }
                    
                    _purchased[i] = false;
                    _promotionBanners[i].SetActive(true);
                        
                    // A local for each pass, so each banner's purchase closure keeps its own
                    // product id.
                    string productId = _promoShopDatas[i].productId;
                    if(_promotionBanners[i].TryGetComponent(out UINewbiePromotionBanner banner))
                    {
                        
                        // The gift amount always comes from the android reward entry, whatever the
                        // platform.
                        int giftAmount = _promoShopDatas[i].rewards.android.amount;

                        if (!details.TryGetValue(_promoShopDatas[i].productId, out var data))
                        {
                            // Without a price, the banner gets an empty price string and its click
                            // only logs a warning.
                            banner.Setup(giftAmount, "", index =>
                            {
                                Debug.LogWarning("Cannot load IAP price");
                            }, i);
                        }
                        else
                        {
                            banner.Setup(giftAmount, data.Price, index =>
                            {
                                GameFirebase.PromoPackClick(param.detail.promotionName, productId);
                                Utility.IAPPurchase(_iap, productId, _gameState.BoundAccount(), _dialogBuilder, new Utility.IAPCallback
                                {
                                    OnComplete = () =>
                                    {
                                        GameFirebase.BuyIAPSuccess(productId);
                                        GameFirebase.PromoPurchaseSuccess(param.detail.promotionName, productId);
                                    
                                        // Rebuilds the whole status array and marks every slot
                                        // whose product id matches. For example, buying the second
                                        // product with the first already bought sends Y, Y, N.
                                        // This loop reads `_promoShopDatas` up to
                                        // `_purchased.Length`, so it needs at least that many
                                        // entries. It does not close the popup; that happens in
                                        // UpdateStatus.
                                        var newPurchasedStatus = new string[_purchased.Length];
                                        for (int j = 0; j < _purchased.Length; j++)
                                        {
                                            if (_promoShopDatas[j].productId == productId)
                                            {
                                                _purchased[j] = true;
                                            }

                                            newPurchasedStatus[j] = _purchased[j] ? "Y" : "N";
                                        }
                                        NetworkHelper.SendUpdatePromotionPurchased(param.detail.promotionName, newPurchasedStatus);
                                        param.callback.onPurchased?.Invoke();
                                    },
                                }, _gameState, 10f, false);
                            }, i);
                        }
                    }
                }
            }
        });
    }
    
    
    /// <summary>
    /// Statuses beyond the banner count are ignored. Slots past `_purchased` only change the
    /// banner's visibility, and a shorter array leaves the later `_purchased` values as they were.
    /// </summary>
    public void UpdateStatus(bool[] statuses)
    {
        for (int i = 0; i < _promotionBanners.Length; i++)
        {
            if (i > statuses.Length-1)
            {
                break;
            }

            bool purchased = statuses[i];
            if (i < _purchased.Length)
            {
                _purchased[i] = purchased;
            }
            
            // A bought product's banner is hidden, and an unbought one is shown again.
            _promotionBanners[i].SetActive(!purchased);
        }

        // No false entry means every tracked slot is bought, so the popup reports that and closes
        // itself.
        if (_purchased.ToList().FindIndex(x => x == false) == -1)
        {
            _onAllPurchased?.Invoke();
            DoClose(null);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
