/*
 * Key and string parameter pair, built from a packet or from values, whose parameter can be parsed
 * as JSON into any type.
 */
using System;
using UnityEngine;

public class ShopNotificationData
{
    public string Key { get; private set; }
    public string Param { get; private set; }
    public ShopNotificationData(PacketShopNotification packet_data)
    {
        Key = packet_data.key;
        Param = packet_data.param;
    }
    public ShopNotificationData(string key, string param)
    {
        Key = key;
        Param = param;
    }
    public T GetParam<T>()
    {
        try
        {
            // Any exception thrown while parsing yields default(T), which is null for class types.
            return JsonUtility.FromJson<T>(Param);
        }
        catch (Exception)
        {
            return default(T);
        }
    }
}
