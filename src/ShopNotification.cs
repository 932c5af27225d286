/*
 * Holds shop notification entries by key and queues local changes for sending. SetData merges
 * entries from outside without queuing them. UpdateData writes an entry and queues it.
 * SendUpdatePacket sends the queue as one packet and then empties it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopNotification
{
    /// <summary>
    /// datas is the current view; updateDict holds entries changed since the last send, one per
    /// key, so only the latest change to a key is sent.
    /// </summary>
    private Dictionary<string, ShopNotificationData> datas;
    private Dictionary<string, ShopNotificationData> updateDict;
    public ShopNotification()
    {
        datas = new Dictionary<string, ShopNotificationData>();
        updateDict = new Dictionary<string, ShopNotificationData>();
    }

    public ShopNotificationData GetData(string key)
    {
        if (datas.TryGetValue(key, out ShopNotificationData data))
        {
            return data;
        }
        return null;
    }

    public ShopNotificationData[] GetAll()
    {
        return datas.Values.ToArray();
    }

    public void SetData(ShopNotificationData[] dataList)
    {
        foreach (ShopNotificationData data in dataList)
        {
            // A later entry with the same key replaces an earlier one; a null array throws in the
            // foreach.
            if (datas.ContainsKey(data.Key))
                datas[data.Key] = data;
            else
                datas.Add(data.Key, data);
        }
    }

    public void UpdateData(ShopNotificationData newData)
    {
        if (datas.ContainsKey(newData.Key))
            datas[newData.Key] = newData;
        else
            datas.Add(newData.Key, newData);

        if (updateDict.ContainsKey(newData.Key))
            updateDict[newData.Key] = newData;
        else
            updateDict.Add(newData.Key, newData);
    }

    public void SendUpdatePacket()
    {
        PacketShopNotification[] packet = new PacketShopNotification[updateDict.Count];
        int i = 0;
        foreach (var data in updateDict.Values)
        {
            var packetData = new PacketShopNotification
            {
                key = data.Key,
                param = data.Param
            };
            packet[i++] = packetData;

            // An empty or null Param is still sent but removes the entry locally, so it acts as a
            // delete. For example, UpdateData with key "a" and Param "" followed by
            // SendUpdatePacket sends {a, ""}, after which GetData("a") returns null.
            if (string.IsNullOrEmpty(data.Param))
            {
                if (datas.ContainsKey(data.Key))
                {
                    datas.Remove(data.Key);
                }
            }
        }
        updateDict.Clear();

        NetworkHelper.SendUpdateShopNotification(packet);
    }
}
