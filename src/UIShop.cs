/*
 * Builds the shop screen's scrolling content and keeps it current afterwards. Setup first empties
 * the content, then adds child categories in a fixed order: the two newbie promotion categories,
 * the no-ads category, one product category per ShopData entry and, when any of its features is
 * active, the video-ads category; it then scrolls to the requested category. Store prices come
 * back through RemoteIAP callbacks at unknown times, so each callback adds its product, re-sorts
 * the list and pushes the whole array to the category again. Product and video-ads items live in
 * ObservableCollections bound to BindDataModel instances, and the later Update* calls replace
 * items in those collections in place. Setup must run before Update, GotoCategory or OnDestroy can
 * use the stored param.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Database;
using DG.Tweening;
using Dml.IAPAsync;
using Dml.Serialization;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIShop : MonoBehaviour
{
    /// <summary>
    /// One view per product category, added by the category's container callback in Setup; the last
    /// entry is always paired with the last model and the last collection.
    /// </summary>
    private readonly List<ShopDataView> shopDataViews = new();
    /// <summary>
    /// Parallel to observeTicketShopData: the model at index i is bound to the collection at index
    /// i.
    /// </summary>
    private readonly List<BindDataModel<ShopDataView.ShopData>> shopModels = new();
    /// <summary>
    /// One collection per entry of param.ShopData, in dictionary enumeration order; UpdateIAPStatus
    /// rewrites every item in all of them.
    /// </summary>
    private readonly List<ObservableCollection<ShopDataView.ShopData>> observeTicketShopData = new();
    /// <summary>
    /// Items shown in the video-ads category; OnVideoAdsShopUpdate and UpdateVideoAdsProductLimit
    /// replace entries here rather than rebuilding the view.
    /// </summary>
    private ObservableCollection<VideoAdsShopDataView.VideoAdsShopData> observeVideoAdsShopData = new();
    /// <summary>
    /// Promotion name paired with its popup; UpdatePromotionPopup does nothing while the popup part
    /// is null.
    /// </summary>
    private (string, NewbiePromotionUI) promotionPopup = ("", null);

    [SerializeField] private GameObject productCategoryTemplate;
    [SerializeField] private GameObject videoAdsCategoryTemplate;
    [SerializeField] private UIPromotionCategory diamondPromotionCategoryTemplate;
    [SerializeField] private UIPromotionCategory ticketPromotionCategoryTemplate;
    [SerializeField] private UIPromotionCategory noAdsPromotionTemplate;
    [SerializeField] private GameObject productTemplate;
    [SerializeField] private GameObject videoAdsProductTemplate;
    [SerializeField] private RectTransform content;
    [SerializeField] private ScrollRect scroll;
    [SerializeField] private RectTransform scrollRect;
    /// <summary>
    /// Holds default(Param) until Setup runs, which OnDestroy checks before clearing subscriptions.
    /// </summary>
    private Param param;
    private VideoAdsShopDataView videoAdsShopDataView;
    private BindDataModel<VideoAdsShopDataView.VideoAdsShopData> videoAdsShopModel;
    /// <summary>
    /// Viewport height taken at the start of Setup; Update compares against it to detect a layout
    /// change.
    /// </summary>
    private float originalScrollHeight;
    /// <summary>
    /// Only ever set to true, and Setup does not reset it, so Update re-scrolls at most once for
    /// the lifetime of this component.
    /// </summary>
    private bool checkUpdateScreen;
    private UIVideoAdsCategory videoAdsCategory;
    private UIVideoAdsButton videoAdsBanner;
    private UIPromotionCategory noAdsPromotionCategory;
    /// <summary>
    /// Kept so that the re-scroll in Update uses the same child index offset as the scroll at the
    /// end of Setup.
    /// </summary>
    private bool isShowingPromotion;

    /// <summary>
    /// Everything Setup needs: shop data, services, purchase and trade callbacks, and
    /// Subscribe/Clear pairs for the video-ads events.
    /// </summary>
    public struct Param
    {
        public string AdsToken;
        public RemoteIAP Iap;
        public GameState GameState;
        public Database Database;
        public DialogBuilder DialogBuilder;
        public Dictionary<ShopCategory, ShopData> ShopData;
        public VideoAdsShopData VideoAdsShopData;
        public ShopCategory ShopCategory;
        public DateTime? VideoAdsCountdownTimer;
        public DateTime? VideoAdsShopTimer;
        public Action<string, string, Action> OnBuyProduct;
        public Action OnWatchVideoAds;
        public Action<int> OnTradeProduct;
        public Action<Action<DateTime?>> SubscribeOnVideoAdsCooldownTimer;
        public Action ClearOnVideoAdsCooldownTimer;
        public Action<Action<DateTime?>> SubscribeOnVideoAdsShopTimer;
        public Action ClearOnVideoAdsShopTimer;
        public Action<Action<List<VideoAdsShopDataView.VideoAdsShopData>>> SubscribeOnVideoAdsShopUpdate;
        public Action ClearOnVideoAdsShopUpdate;
        public Func<string, List<PromotionShopRewardData>> GetPromotionData;
        public ShopNotification ShopNotification;
        public bool IsCompleteStoryOnce;
        public int UserId;
        public ResourceLoader ResourceLoader;
        public bool VideoAdsActive;
        public DateTime? VideoAdsDeactiveDate;
        public bool DiamondExchangeActive;
        public DateTime? DiamondExchangeDeactiveDate;
        public bool TicketExchangeActive;
        public DateTime? TicketExchangeDeactiveDate;
    }

    public class ShopData
    {
        public string CategoryTitle { get; }
        public List<ShopDataView.ShopData> ShopDataView { get; }

        public ShopData(string categoryTitle, List<ShopDataView.ShopData> shopDataViewList)
        {
            CategoryTitle = categoryTitle;
            ShopDataView = shopDataViewList;
        }
    }

    public class VideoAdsShopData
    {
        public string CategoryTitle { get; }
        public ShopCategory ShopCategory { get; }
        public List<VideoAdsShopDataView.VideoAdsShopData> VideoAdsShopDataView { get; }
        public VideoAdsShopData(string categoryTitle, ShopCategory shopCategory, List<VideoAdsShopDataView.VideoAdsShopData> videoAdsShopDataViewList)
        {
            CategoryTitle = categoryTitle;
            ShopCategory = shopCategory;
            VideoAdsShopDataView = videoAdsShopDataViewList;
        }
    }

    /// <summary>
    /// Can run again on the same object: it destroys the old children and clears the lists and
    /// bindings before building new ones.
    /// </summary>
    public void Setup(Param param)
    {
        this.param = param;
        {
            // Taken before any children are added, so it is the height before the rebuilt content
            // is laid out.
            originalScrollHeight = scrollRect.rect.height;
            // DestroyImmediate removes the children right away, unlike Destroy, which waits until
            // the end of the frame. Without it, old children would still be counted by childCount
            // and GetChild in GotoCategory at the end of this call.
            for (int child = content.childCount - 1; child >= 0; child--)
                DestroyImmediate(content.GetChild(child).gameObject);

            foreach (var dataView in shopDataViews)
            {
                dataView.UnsubscribeOnBuyProduct(delegate(string id, string productId) { BuyProduct(id, productId); });
                dataView.UnsubscribeOnUpdateIAPStatus(UpdateIAPStatus);
            }
            shopDataViews.Clear();
            shopModels.Clear();
            observeTicketShopData.Clear();
            videoAdsShopDataView = null;
            // The old model is unbound from the shared collection before a new model is created;
            // the collection is then cleared and reused.
            if (videoAdsShopModel is not null)
            {
                videoAdsShopModel.UnbindData(observeVideoAdsShopData);
            }
            videoAdsShopModel = new BindDataModel<VideoAdsShopDataView.VideoAdsShopData>();
            observeVideoAdsShopData.Clear();
            
            // promotion
            string ticketPromoName = "newbie_ticket";
            string diamondPromoName = "newbie";
            // Fetched once here. The closures below capture these objects, and BuyPromoProduct
            // writes purchases straight into their PurchaseStatuses arrays.
            PromotionPurchaseData diamondPurchaseData = param.GameState.GetPromotionPurchaseData(diamondPromoName);
            PromotionPurchaseData ticketPurchaseData = param.GameState.GetPromotionPurchaseData(ticketPromoName);

            // Sends the purchase through BuyProduct. On success it runs the caller's onSuccess,
            // marks the product's index as bought and sends every status as a "Y"/"N" string.
            // Example: statuses [true,false,false] and a purchase at index 2 give ["Y","N","Y"].
            void BuyPromoProduct(string promotionName, PromotionPurchaseData purchaseData, int productIndex, string id, string productId, Action onSuccess)
            {
                BuyProduct(id, productId, () =>
                {
                    onSuccess?.Invoke();
                    var purchaseStatuses = purchaseData.PurchaseStatuses;
                    // productIndex must be inside PurchaseStatuses; an index at or past its length
                    // throws here.
                    purchaseStatuses[productIndex] = true;
                    var statusFlags = new string[purchaseStatuses.Length];
                    for (int s = 0; s < purchaseStatuses.Length; s++)
                    {
                        statusFlags[s] = purchaseStatuses[s] ? "Y" : "N";
                    }
                    NetworkHelper.SendUpdatePromotionPurchased(promotionName, statusFlags);
                });
            }

            // Unity's bool conversion on the two template fields is false when they are unassigned
            // or destroyed. Both must be set and the first chapter complete for the promotion
            // categories to appear.
            isShowingPromotion = diamondPromotionCategoryTemplate && ticketPromotionCategoryTemplate && param.GameState.IsComplete1Chapter();
            if (isShowingPromotion)
            {
                List<PromotionShopRewardData> diamondPromoData = param.GetPromotionData("newbie");
                List<PromotionShopRewardData> ticketPromoData = param.GetPromotionData("newbie_ticket");
                // The category is instantiated now, before its prices arrive, so its position
                // among content's children is fixed during Setup.
                var diamondPromotionCategory = Instantiate(diamondPromotionCategoryTemplate, content.transform);
                diamondPromotionCategory.Setup(new UIPromotionCategory.SetupParam
                {
                    onResetTimeExpired = () => {NetworkHelper.SendRequestUpdatePromotionPurchasedStatus();},
                    onBuyProduct = (index, id, productId, onSuccess) => BuyPromoProduct(diamondPromoName, diamondPurchaseData, index, id, productId, onSuccess)
                });
                var diamondPromoSetupParam = new List<UIProduct.Param>();
                for (int i = 0; i < diamondPromoData.Count; i++)
                {
                    // index needed because p.productId in the lambda function will use the last value in the loop
                    var index = i;
                    var d = diamondPromoData[i];
                    // Responses may arrive in any order. Each one adds its product, re-sorts the
                    // list and sends the full array again, so the category fills in step by step;
                    // for example, after two of three responses it shows two products.
                    param.Iap.RequestOneProductDetail(d.productId, (productData) =>
                    {
                        // A missing detail becomes a placeholder priced "N/A" with amount 0, which
                        // puts it first after the price sort.
                        if (productData is null)
                        {
                            productData = new ProductData()
                            {
                                Price = "N/A",
                                PriceAmount = 0,
                                ProductId = d.productId
                            };
                        }
                        
                        string price = "N/A";
                        string currencyCode = "currency";
                        string desc = "desc";
                        
                        if (productData is not null)
                        {
                            price = productData.Price ?? "N/A";
                            currencyCode = productData.CurrencyCode ?? "N/A";
                            desc = productData.Description ?? "N/A";
                        }

                        // Reward amount, saving and old price are always read from the android
                        // reward block.
                        var rewardAmount = d.rewards.android;
                        var p = d.productId;
                        // The image key is the last dot-separated segment of the product id, for
                        // example "a.b.gem_small" gives "gem_small".
                        var p1 = p.Split(".");
                        var productName = p1[p1.Length - 1];

                        diamondPromoSetupParam.Add(new UIProduct.Param
                        {
                            Price = price,
                            PriceAmount = productData.PriceAmount,
                            Quantity = rewardAmount.amount + " " + param.Database.GetCurrencyName(GameType.CurrencyType.Diamond),
                            SavingValue = rewardAmount.saving ?? 0,
                            LoadProduct = callback => param.ResourceLoader.LoadShop(productName, callback),
                            Currency = currencyCode,
                            Desc = desc,
                            Purchased = index < diamondPurchaseData.PurchaseStatuses.Length && diamondPurchaseData.PurchaseStatuses[index],
                            ProductId = d.productId,
                            OldPrice = rewardAmount.oldPrice ?? 0,
                            Index = index
                        });
                        // Sorted by ascending price amount, so the display order depends on price
                        // and not on request order.
                        diamondPromoSetupParam.Sort((a,b) => a.PriceAmount.CompareTo(b.PriceAmount));
                        diamondPromotionCategory.UpdateData(new UIPromotionCategory.UpdateParam
                        {
                            resetTime = diamondPurchaseData.ResetTime,
                            productParams = diamondPromoSetupParam.ToArray()
                        });
                    });
                }
                
                // Same flow as the diamond category, using the ticket purchase data, the ticket
                // promotion name and the ticket currency name.
                var ticketPromotionCategory = Instantiate(ticketPromotionCategoryTemplate, content.transform);
                ticketPromotionCategory.Setup(new UIPromotionCategory.SetupParam
                {
                    onResetTimeExpired = () => {NetworkHelper.SendRequestUpdatePromotionPurchasedStatus();},
                    onBuyProduct = (index, id, productId, onSuccess) => BuyPromoProduct(ticketPromoName, ticketPurchaseData, index, id, productId, onSuccess)
                });
                var ticketPromoSetupParam = new List<UIProduct.Param>();
                for (int i = 0; i < ticketPromoData.Count; i++)
                {
                    // index needed because p.productId in the lambda function will use the last value in the loop
                    var index = i;
                    var d = ticketPromoData[i];
                    param.Iap.RequestOneProductDetail(d.productId, (productData) =>
                    {
                        if (productData is null)
                        {
                            productData = new ProductData()
                            {
                                Price = "N/A",
                                PriceAmount = 0,
                                ProductId = d.productId
                            };
                        }
                        
                        string price = "N/A";
                        string currencyCode = "currency";
                        string desc = "desc";
                        
                        if (productData is not null)
                        {
                            price = productData.Price ?? "N/A";
                            currencyCode = productData.CurrencyCode ?? "N/A";
                            desc = productData.Description ?? "N/A";
                        }
                        
                        var rewardAmount = d.rewards.android;
                        var p = d.productId;
                        var p1 = p.Split(".");
                        var productName = p1[p1.Length - 1];

                        ticketPromoSetupParam.Add(new UIProduct.Param
                        {
                            Price = price,
                            PriceAmount = productData.PriceAmount,
                            Quantity = rewardAmount.amount + " " + param.Database.GetCurrencyName(GameType.CurrencyType.Ticket),
                            SavingValue = rewardAmount.saving ?? 0,
                            LoadProduct = callback => param.ResourceLoader.LoadShop(productName, callback),
                            Currency = currencyCode,
                            Desc = desc,
                            Purchased = index < ticketPurchaseData.PurchaseStatuses.Length && ticketPurchaseData.PurchaseStatuses[index],
                            Index = index,
                            OldPrice = rewardAmount.oldPrice ?? 0,
                            ProductId = d.productId
                        });
                        ticketPromoSetupParam.Sort((a,b) => a.PriceAmount.CompareTo(b.PriceAmount));
                        ticketPromotionCategory.UpdateData(new UIPromotionCategory.UpdateParam
                        {
                            resetTime = ticketPurchaseData.ResetTime,
                            productParams = ticketPromoSetupParam.ToArray()
                        });
                    });
                }
            }

            // noads
            if (param.GameState.IsComplete1Chapter())
            {
                // Shown whenever the first chapter is complete; unlike the promotions, this does
                // not check whether its template is set.
                noAdsPromotionCategory = Instantiate(noAdsPromotionTemplate, content.transform);
                noAdsPromotionCategory.Setup(new UIPromotionCategory.SetupParam
                {
                    onBuyProduct = (_, id, productId, __) => NetworkHelper.SendRequestCheckUserNoAds(productId),
                    onResetTimeExpired = () => { },
                    onInfo = () => param.DialogBuilder.NewNoAdsNoticeDialog(),
                    emptyTimeMessage = "อ่านฟรีโดยไม่มีโฆษณา ลองเลย!"
                });
                var productDataFromDb = param.Database.GetPromotionShop("noads");
                var noAdsParams = new List<UIProduct.Param>();
                if (productDataFromDb is not null)
                {
                    // Maps each product id to its database position so that callbacks can find
                    // their slot. A duplicate id makes Dictionary.Add throw ArgumentException.
                    var productIndex = new Dictionary<string, int>();
                    for (int i = 0; i < productDataFromDb.Count; i++)
                    {
                        var productData = productDataFromDb[i];
                        productIndex.Add(productData.productId, i);
                        var p = productData.productId;
                        // Empty segments are dropped, so a trailing dot does not produce an empty
                        // image key: "x.y." gives "y".
                        var p1 = p.Split(".", StringSplitOptions.RemoveEmptyEntries);
                        var image = p1[p1.Length - 1];
                        // These locals are declared inside the loop, so each callback captures the
                        // text and values of its own product.
                        var desc = productData.desc;
                        var amount = productData.rewards.android.amount + "วัน";
                        var saving = productData.rewards.android.saving ?? 0;
                        var oldPrice = productData.rewards.android.oldPrice ?? 0;
                        param.Iap.RequestOneProductDetail(productData.productId,
                            (detail) =>
                            {
                                // A detail whose ProductId was not requested throws inside the
                                // callback instead of being added.
                                if (!productIndex.ContainsKey(detail.ProductId))
                                {
                                    throw new Exception("Error - found error by loading " + detail.ProductId);
                                }

                                var index = productIndex[detail.ProductId];
                                noAdsParams.Add(new UIProduct.Param
                                {
                                    Price = detail.Price,
                                    Quantity = amount,
                                    Desc = desc,
                                    ShowDesc = true,
                                    ProductId = detail.ProductId,
                                    Currency = detail.CurrencyCode,
                                    LoadProduct = callback => param.ResourceLoader.LoadShop(image, callback),
                                    SavingValue = saving,
                                    OldPrice = oldPrice,
                                    Index = index
                                });
                                // Sorted by database position, so no-ads products keep the
                                // database order regardless of price or arrival order.
                                noAdsParams.Sort((a, b) => a.Index.CompareTo(b.Index));
                                noAdsPromotionCategory.UpdateData(new UIPromotionCategory.UpdateParam()
                                {
                                    productParams = noAdsParams.ToArray(),
                                    resetTime = param.GameState.GetNoAdsTimer() ?? DateTime.Now,
                                });
                            });
                    }
                }
                // Pushes whatever has been collected so far, which may be empty, so the category
                // shows its timer before any price callback arrives.
                var expireTime = param.GameState.GetNoAdsTimer() ?? DateTime.Now;
                noAdsPromotionCategory.UpdateData(new UIPromotionCategory.UpdateParam()
                {
                    productParams = noAdsParams.ToArray(),
                    resetTime = expireTime,
                });
            }

            // shops
            foreach (var (shopCategory, shopData) in param.ShopData)
            {
                // Each entry adds one category child, after the promotion and no-ads children.
                var category = Instantiate(productCategoryTemplate, content.transform).GetComponent<UIProductCategory>();
                // Appended here; the rest of this loop iteration refers to it as the last element.
                observeTicketShopData.Add(new ObservableCollection<ShopDataView.ShopData>());
                for (int i = 0; i < shopData.ShopDataView.Count; i++)
                {
                    observeTicketShopData[observeTicketShopData.Count - 1].Add(shopData.ShopDataView[i]);
                }
                // The container callback adds or reuses a ShopDataView. The code below takes the
                // last view in shopDataViews, so it relies on this callback having run by the time
                // Setup returns from category.Setup.
                category.Setup(shopData.CategoryTitle, container =>
                {
                    var shopDataView = container.GetComponent<ShopDataView>();
                    if (shopDataView == null)
                    {
                        shopDataView = container.AddComponent<ShopDataView>();
                    }
                    shopDataViews.Add(shopDataView);
                }, shopData.CategoryTitle);

                shopModels.Add(new BindDataModel<ShopDataView.ShopData>());
                shopModels[shopModels.Count - 1].BindData(observeTicketShopData[observeTicketShopData.Count - 1]);
                // Purchases from regular products drop onSuccess, and UpdateIAPStatus is passed in
                // as the status handler.
                shopDataViews[shopDataViews.Count - 1].Setup(shopModels[shopModels.Count - 1], productTemplate, param.Iap, (id, productId) => { BuyProduct(id, productId); }, UpdateIAPStatus);
            }

            // videoAds
            if (param.VideoAdsActive || param.TicketExchangeActive || param.DiamondExchangeActive)
            {
                // Created if any one of video ads, ticket exchange or diamond exchange is active.
                var gameObject = Instantiate(videoAdsCategoryTemplate, content.transform);
                videoAdsCategory = gameObject.GetComponent<UIVideoAdsCategory>();
                videoAdsBanner = videoAdsCategory.GetAdsVideoBanner();
                // Clear is called before Subscribe, the same Clear call OnDestroy makes.
                param.ClearOnVideoAdsShopUpdate?.Invoke();
                param.SubscribeOnVideoAdsShopUpdate?.Invoke(OnVideoAdsShopUpdate);

                // With only video ads active and no exchange, the exchange timer text is hidden.
                if (param.DiamondExchangeActive == false && param.TicketExchangeActive == false)
                {
                    videoAdsCategory.GetTimerText().gameObject.SetActive(false);
                }
            }

            // If this Setup did not create a category, the field still holds the one destroyed at
            // the top of Setup. Unity's != operator treats that destroyed object as null, so this
            // branch runs only for a category created in this call.
            if (videoAdsCategory != null)
            {
                // videoAdsShopDataView is set inside this callback, and the Setup call on it below
                // needs it set by then.
                videoAdsCategory.Setup(param.VideoAdsShopData.CategoryTitle, container => {videoAdsShopDataView = container.AddComponent<VideoAdsShopDataView>();});
                videoAdsCategory.UpdateAdsToken(param.AdsToken);
                foreach (var videoAdsData in param.VideoAdsShopData.VideoAdsShopDataView)
                {
                    // Currency is matched by display name. For example, a diamond item while
                    // DiamondExchangeActive is false is skipped, and an item in neither currency
                    // is always kept.
                    var isTicketExchange = videoAdsData.Currency == param.Database.GetCurrencyName(GameType.CurrencyType.Ticket);
                    var isDiamondExchange = videoAdsData.Currency == param.Database.GetCurrencyName(GameType.CurrencyType.Diamond);

                    if ((isDiamondExchange && !param.DiamondExchangeActive) || (isTicketExchange && !param.TicketExchangeActive))
                        continue;
                    
                    observeVideoAdsShopData.Add(videoAdsData);
                }

                // The product list is shown only when at least one exchange is active.
                videoAdsCategory.SetActiveProductViewport(param.DiamondExchangeActive || param.TicketExchangeActive);

                videoAdsShopModel.BindData(observeVideoAdsShopData);
                videoAdsShopDataView.Setup(videoAdsShopModel, videoAdsProductTemplate, param.OnTradeProduct);
            }

            GotoCategory(param.ShopCategory, isShowingPromotion);
        }
    }

    /// <summary>
    /// Scrolls so that the category's child sits at the top of the viewport. When that child is too
    /// far down to reach, it scrolls to the bottom instead. ShopCategory.None scrolls to the top.
    /// </summary>
    public void GotoCategory(ShopCategory shopCategory, bool showingPromo = false)
    {
        // Adjust the desired position of content in ScrollRect.
        if (shopCategory != ShopCategory.None)
        {
            // Forces layout so that the rect heights and child positions include the children just
            // instantiated.
            Canvas.ForceUpdateCanvases();
            var viewportHeight = scrollRect.rect.height;
            var contentHeight = content.rect.height;
            // Example: a category value of 3 maps to child 3 when promotions are shown and to
            // child 1 when they are not. Math.Clamp throws if content has no children, because the
            // maximum would then be -1.
            int index = ((int)shopCategory) - (showingPromo ? 0 : 2);
            index = Math.Clamp(index, 0, content.childCount - 1);

            // The vertical distance between the content's position and the target child's
            // position, in the scroll's local space; it becomes the content's new anchored
            // position.
            var deltaPoint = (Vector2) scroll.transform.InverseTransformPoint(content.transform.position)
                             - (Vector2) scroll.transform.InverseTransformPoint(content.GetChild(index).position);
            
            // If the distance is larger than the scrollable range, it scrolls to the bottom.
            // Example: content 2000, viewport 800 and distance 1500 is more than 1200, so the
            // position is set to 0.
            if (contentHeight - viewportHeight < deltaPoint.y && scroll != null)
            {
                scroll.verticalNormalizedPosition = 0;
            }
            else
            {
                // Only the vertical offset is kept; the horizontal position is forced to 0.
                content.anchoredPosition = deltaPoint;
                content.anchoredPosition =
                    new Vector2(0,    // Horizontal fix to 0.
                        content.anchoredPosition.y); // Lock vertical position.
            }
        }
        else
        {
            if (scroll != null)
            {
                // 1 is the top of a vertical ScrollRect.
                scroll.verticalNormalizedPosition = 1;
            }
        }
    }

    protected void Update()
    {
        // Runs GotoCategory again the first time the viewport height differs from the one taken at
        // Setup, for example once the layout settles, and then never again.
        if (!Mathf.Approximately(originalScrollHeight, scrollRect.rect.height) && !checkUpdateScreen)
        {
            GotoCategory(param.ShopCategory, isShowingPromotion);
            checkUpdateScreen = true;
        }
    }

    public void BuyProduct(string id, string productId, Action onSuccess = null)
    {
        // onSuccess is null unless the caller passes one, as BuyPromoProduct does.
        param.OnBuyProduct?.Invoke(id, productId, onSuccess);
    }

    /// <summary>
    /// Replaces every item in every product collection with a copy carrying the new flag. Assigning
    /// through the indexer raises a Replace change on the ObservableCollection, which the bound
    /// models can react to.
    /// </summary>
    public void UpdateIAPStatus(bool value)
    {
        if (observeTicketShopData != null)
        {
            foreach (var productDataView in observeTicketShopData)
            {
                for (int i = 0; i < productDataView.Count; i++)
                {
                    productDataView[i] = productDataView[i].SetUpdateIAPStatus(value);
                }
            }
        }
    }

    public void UpdateAdsToken(string value)
    {
        if (videoAdsCategory != null)
        {
            videoAdsCategory.UpdateAdsToken(value);
        }
    }

    /// <summary>
    /// An unknown id leaves the collection unchanged.
    /// </summary>
    public void UpdateVideoAdsProductLimit(int id, int limit)
    {
        if (observeVideoAdsShopData != null)
        {
            int index = FindVideoAdsShopDataIndex(id);

            if (index != -1)
            {
                observeVideoAdsShopData[index] = observeVideoAdsShopData[index].UpdateLimit(limit);
            }
        }
    }

    /// <summary>
    /// Returns null when the id is not found.
    /// </summary>
    public VideoAdsShopDataView.VideoAdsShopData GetVideoAdsShopData(int id)
    {
        if (observeVideoAdsShopData is not null)
        {
            int index = FindVideoAdsShopDataIndex(id);

            if (index != -1)
            {
                return observeVideoAdsShopData[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Resizes the collection to match data: it trims from the end, then replaces the existing
    /// slots and appends the rest. Example: 5 current items and 3 new ones remove two and replace
    /// three; 2 current and 4 new replace two and add two. Every item is rebuilt as a new object.
    /// </summary>
    private void OnVideoAdsShopUpdate(List<VideoAdsShopDataView.VideoAdsShopData> data)
    {
        while (observeVideoAdsShopData.Count > data.Count)
        {
            observeVideoAdsShopData.RemoveAt(observeVideoAdsShopData.Count - 1);
        }

        for (int i = 0; i < data.Count; i++)
        {
            var item = data[i];

            if (i < observeVideoAdsShopData.Count)
            {
                observeVideoAdsShopData[i] = new VideoAdsShopDataView.VideoAdsShopData(item.Id, item.Limit, item.Price, item.Currency, item.Obtain, item.LimitText, item.LoadProduct);
            }
            else
            {
                observeVideoAdsShopData.Add(new VideoAdsShopDataView.VideoAdsShopData(item.Id, item.Limit, item.Price, item.Currency, item.Obtain, item.LimitText, item.LoadProduct));
            }
        }
    }

    /// <summary>
    /// Copies the collection each time and returns the index of the first item with the id, or -1
    /// if none has it.
    /// </summary>
    private int FindVideoAdsShopDataIndex(int id)
    {
        return observeVideoAdsShopData.ToList().FindIndex(data => data.Id == id);
    }

    public struct UpdateAdsBonusParam
    {
        public int BonusRemain;
        public int BonusMax;
    }

    public void UpdateAdsBannerNoti(UpdateAdsBonusParam adsBonusParam)
    {
        if (videoAdsBanner != null)
        {
            // Shows the bonuses used out of the maximum: 2 remaining out of 5 gives "3/5". The
            // notice shows only while some bonus remains.
            string text = (adsBonusParam.BonusMax - adsBonusParam.BonusRemain) + "/" + adsBonusParam.BonusMax;
            videoAdsBanner.SetBonusRemainText(text);

            if (adsBonusParam.BonusRemain > 0)
            {
                videoAdsBanner.ShowNotice();
            }
            else
            {
                videoAdsBanner.HideNotice();
            }
        }
    }

    /// <summary>
    /// Uses the first status whose name matches the popup's promotion and turns each "Y" into true;
    /// if no status matches, the popup receives an empty array.
    /// </summary>
    public void UpdatePromotionPopup(PromotionPurchasedStatus[] statuses)
    {
        if (promotionPopup.Item2 != null)
        {
            var statusesResult = new List<bool>();
            foreach (var s in statuses)
            {
                if (s.promotion_name.Equals(promotionPopup.Item1))
                {
                    foreach (string s1 in s.status)
                    {
                        statusesResult.Add(s1.Equals("Y"));
                    }
                    break;
                }
            }
            promotionPopup.Item2.UpdateStatus(statusesResult.ToArray());
        }
    }

    public void UpdateNoAdsTimer(DateTime expireTime)
    {
        // Unity's bool check skips the update when no no-ads category was created or it has been
        // destroyed.
        if (noAdsPromotionCategory)
        {
            noAdsPromotionCategory.UpdateTimer(expireTime);
        }
    }

    /// <summary>
    /// Resets the scroll to the top, so the shop starts at the top the next time it is enabled.
    /// </summary>
    protected void OnDisable()
    {
        if (scroll != null)
        {
            scroll.verticalNormalizedPosition = 1;
        }
    }

    protected void OnDestroy()
    {
        // A Param still equal to default means Setup never ran, so there are no subscriptions to
        // clear.
        if (!param.Equals(default(Param)))
        {
            param.ClearOnVideoAdsCooldownTimer?.Invoke();
            param.ClearOnVideoAdsShopTimer?.Invoke();
            param.ClearOnVideoAdsShopUpdate?.Invoke();
        }
    }
}
