/*
 * Holds one mail built from server values, with setters only for the read, favorite and claim
 * flags that the UI changes locally. Numeric flags become bools, where any nonzero value is true,
 * and the type number is cast straight to MailType, so 0 is Notice and 1 is Reward.
 */
using System;

public class MailData
{
    public enum MailType
    {
        Notice,
        Reward
    }

    public uint Id { get; }
    public MailType Type { get; }
    public string Sender { get; }
    public string Title { get; }
    public string Content { get; }
    public string CreatedTime { get; }
    public bool   HaveLimitTime { get; }
    public DateTime? ExpireTime { get; }
    public CurrencyRewardData[] Rewards { get; }
    public bool IsFavorite { get; private set; }
    public bool IsClaim { get; private set; }
    public bool IsRead { get; private set; }

    public MailData(uint id, uint type, string sender, string title, string content, string createTime, bool haveLimitTime , long remainTime, CurrencyRewardData[] rewards, uint isFavorite, uint isClaim, uint isRead)
    {
        Id = id;
        Type = (MailType)type;
        Title = title;
        Sender = sender;
        Content = content;
        CreatedTime = createTime;
        HaveLimitTime = haveLimitTime;
        // Expiry is measured from construction time: a remainTime of 60000 expires one minute
        // after this object is built; without a limit ExpireTime stays null.
        if (haveLimitTime) { ExpireTime = DateTime.Now.AddMilliseconds(remainTime); }
        Rewards = rewards;
        IsFavorite = Convert.ToBoolean(isFavorite);
        IsClaim = Convert.ToBoolean(isClaim);
        IsRead = Convert.ToBoolean(isRead);
    }

    public void SetRead(bool value) {
        IsRead = value;
    }

    public void SetIsFavorite(bool value) {
        IsFavorite = value;
    }

    public void SetIsClaim(bool value) {
        IsClaim = true;
    }
}
