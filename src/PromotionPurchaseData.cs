/*
 * Tracks which items of a promotion were bought and when the promotion resets.
 */
using System;
using System.Linq;

public class PromotionPurchaseData
{
    public string PromotionName { get; private set; }
    public bool[] PurchaseStatuses { get; private set; }
    public DateTime ResetTime { get; private set; }

    public PromotionPurchaseData(string promotionName, bool[] purchaseStatuses, TimeData timeTilReset)
    {
        PromotionName = promotionName;
        PurchaseStatuses = purchaseStatuses;
        // Reset time is local midnight today plus the given offset; for example, day 1, hour 2 and
        // minute 30 gives tomorrow at 02:30.
        DateTime toDay = DateTime.Today;
        toDay = toDay.AddDays(timeTilReset.day);
        toDay = toDay.AddHours(timeTilReset.hour);
        toDay = toDay.AddMinutes(timeTilReset.minute);
        toDay = toDay.AddSeconds(timeTilReset.second);
        ResetTime = toDay;
    }

    public void UpdatePurchaseStatus(bool[] statuses)
    {
        PurchaseStatuses = statuses;
    }

    public bool IsPurchaseAll()
    {
        // True only when no entry is false, so an empty array counts as fully bought.
        var iz = PurchaseStatuses.ToList().FindIndex(x => x == false);
        return iz == -1;
    }

    public bool IsPurchaseOnce()
    {
        // Unlike IsPurchaseAll, an empty array yields false here.
        var iz = PurchaseStatuses.ToList().FindIndex(x => x == true);
        return iz != -1;
    }
}
