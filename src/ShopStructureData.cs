/// <summary>
/// Plain shop data: recommended ids, and a remaining count against a maximum.
/// </summary>
public struct RecommendResultData {
    public int[] ids;
}

public struct ShopNoticeValueLeftData {
    public int remain;
    public int max;
}
