/// <summary>
/// Opens the shop by sending a scene change to scene 0 with a hand-built JSON parameter, for
/// example { "UIName": "Shop", "Category": "X" } for category X. It then reports one unit of
/// "open_shop" mission progress.
/// </summary>
public class ChangeSceneController
{
    private const string UIName = "UIName";
    private const string ShopCategory = "Category";
    
    public enum SceneType : int
    {
        HOME,
        CHAT,
        NOVEL
    }
    
    public enum UI : int
    {
        Shop
    }
    
    [System.Serializable]
    public struct OpenShopParam
    {
        public string UIName;
        public string Category;
    }

    public static void OpenShop(Database.ShopCategory shopCategory)
    {
        string param = "{ \"" + UIName + "\": \"" + nameof(UI.Shop) + "\", \"" + ShopCategory + "\": \"" + shopCategory.ToString() + "\" }";
        NetworkHelper.SendGotoSceneWithParams(0, param);
        NetworkHelper.SendUpdateMissionProgress("open_shop", 1);
    }
}
