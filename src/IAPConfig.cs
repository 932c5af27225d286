/*
 * Holds in-app product ID lists, which stay empty until LoadData replaces them, plus fixed store
 * constants.
 */
using System.Collections.Generic;

public static class IAPConfig
{
    /// <summary>
    /// LoadData stores the given references, so later changes to a caller's mutable list show
    /// through these properties.
    /// </summary>
    public static IReadOnlyList<string> IAPConsumableProductsID { get; private set; } = new List<string>();
    public static IReadOnlyList<string> IAPNonConsumableProductsID { get; private set; } = new List<string>();
    public static readonly string IAPFBProductURL = "https://api-payment.publisher.example/facebook.php/product-list/th/34/thb";
    
    public static readonly string IAPGooglePlayKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    public static void LoadData(IReadOnlyList<string> consumable, IReadOnlyList<string> nonConsumable)
    {
        IAPConsumableProductsID = consumable;
        IAPNonConsumableProductsID = nonConsumable;
    }
}
