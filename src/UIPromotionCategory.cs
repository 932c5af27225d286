/*
 * Shows one promotion category: a countdown to a reset time and a list of product entries wired to
 * a buy callback. Setup stores the callbacks, while UpdateData sets the end time and either fills
 * existing child products in order or rebuilds them from a template. Update refreshes the
 * countdown every frame. Once the time has passed, it shows the empty-time message, hides the
 * listed objects and raises the expiry callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPromotionCategory : MonoBehaviour
{

    [SerializeField] Image bannerImage;
    [SerializeField] Image bgImage;
    [SerializeField] UIProduct productTemplate;
    /// <summary>
    /// When true, product entries are existing children reused by position, and when false they are
    /// destroyed and recreated on each UpdateData.
    /// </summary>
    [SerializeField] bool isStaticProduct;
    [SerializeField] Transform productParent;
    [SerializeField] UIText timeLeftText;
    [SerializeField] ButtonManager infoButton;
    [SerializeField] GameObject[] hiddenObjectsOnEmptyTime;
    /// <summary>
    /// Until UpdateData or UpdateTimer sets this, it holds default(DateTime), so the category is
    /// treated as expired.
    /// </summary>
    DateTime endTime;
    Action onTimeExpired;
    Action<int, string, string, Action> onBuyProduct;
    string emptyTimeMessage;

    public void Setup(SetupParam param)
    {
        if (infoButton)
        {
            infoButton.AddAndReplaceListener(param.onInfo);
        }
        onTimeExpired = param.onResetTimeExpired;
        onBuyProduct = param.onBuyProduct;
        emptyTimeMessage = param.emptyTimeMessage;
        // Runs immediately so the text and hidden objects are correct before the first Update.
        UpdateTimeLeft();
    }

    public void UpdateData(UpdateParam param)
    {
        endTime = param.resetTime;

        if (!isStaticProduct)
        {
            ClearProduct();
        }
        if (param.productParams != null)
        {
            for (int i = 0; i < param.productParams.Length; i++)
            {
                var index = i;
                var productData = param.productParams[index];

                UIProduct product;
                if (isStaticProduct)
                {
                    // Returns null when there are fewer children than index + 1, so the entry is
                    // logged and skipped.
                    product = GetExistProduct(index);
                }
                else
                {
                    product = CreateProduct();
                }

                if (product == null)
                {
                    Debug.LogWarning("Cannot setup product id:" + productData.ProductId + "at:" + index + " product: " + product?.ToString());
                    continue;
                }
                product.Setup(productData);

                // The buy callback gets a completion action that marks this same product entry as
                // bought, and productData.ProductId fills both string arguments.
                product.SetOnBuyProduct(() =>
                {
                    onBuyProduct?.Invoke(productData.Index, productData.ProductId, productData.ProductId, () =>
                    {
                        product.UpdateProductState(true);
                    });
                });
            }
        }
    }

    public void UpdateTimer(DateTime timer)
    {
        endTime = timer;
    }

    void Update()
    {
        UpdateTimeLeft();
    }

    void ClearProduct()
    {
        for (int i = productParent.childCount - 1; i >= 0; i--)
        {
            var productObj = productParent.GetChild(i);
            if (productObj)
            {
                // DestroyImmediate removes the children at once, so the instantiated replacements
                // are the only children from here on.
                DestroyImmediate(productObj.gameObject);
            }
        }
    }

    UIProduct CreateProduct()
    {
        if (!productTemplate || !productParent)
        {
            return null;
        }

        return Instantiate(productTemplate, productParent);
    }

    UIProduct GetExistProduct(int index)
    {
        if (!productParent || productParent.childCount <= index)
        {
            return null;
        }

        return productParent.GetChild(index).GetComponent<UIProduct>();
    }

    void UpdateTimeLeft()
    {
        // This branch runs on every Update while the end time is past, so onTimeExpired is raised
        // once per frame, not just once.
        if (DateTime.Now > endTime)
        {
            SetTimeleftText(!string.IsNullOrEmpty(emptyTimeMessage) ? emptyTimeMessage : "0 วิ");
            UpdateHideObject(false);
            onTimeExpired?.Invoke();
            return;
        }

        var timeLeft = (endTime - DateTime.Now).TotalSeconds;
        // Splits total seconds into days, hours, minutes and seconds, e.g. 90061 s gives 1, 1, 1
        // and 1.
        var day = (int)(timeLeft / (24 * 3600));
        var hour = (int)((timeLeft % (24 * 3600)) / 3600);
        var min = (int)((timeLeft % 3600) / 60);
        var sec = (int)(timeLeft % 60);

        // Zero-valued parts are left out but their separating spaces remain, so 3605 s shows hours
        // and seconds with two spaces between them.
        SetTimeleftText((day > 0 ? day.ToString() + "วัน" : "")
            + " " + (hour > 0 ? hour.ToString() + "ชั่วโมง" : "")
            + " " + (min > 0 ? min.ToString() + "นาที" : "")
            + " " + (sec > 0 ? sec.ToString() + "วิ" : ""));
        UpdateHideObject(true);
    }

    void SetTimeleftText(string text)
    {
        if (timeLeftText)
        {
            timeLeftText.text = text;
        }
    }

    void UpdateHideObject(bool show)
    {
        if (hiddenObjectsOnEmptyTime != null)
        {
            foreach (var time in hiddenObjectsOnEmptyTime)
            {
                // Every listed object must be assigned, because there is no null check per
                // element.
                time.SetActive(show);
            }
        }
    }

    public struct SetupParam
    {
        public string banner;
        public string bg;
        public Action onResetTimeExpired;
        public Action<int, string, string, Action> onBuyProduct;
        public Action onInfo;
        public string emptyTimeMessage;
    }

    public struct UpdateParam
    {
        public DateTime resetTime;
        public UIProduct.Param[] productParams;
    }
}
