/*
 * Groups the values for a native share request in one struct; Share writes the URL to the Unity
 * console.
 */
using UnityEngine;

public static class NativeShareHelper
{
    public struct ShareData
    {
        public string title;
        public string subject;
        public string text;
        public string url;
        public Sprite image;
        public NativeShare.ShareResultCallback resultCallback;
    }
    
    public static void Share(ShareData data)
    {
        Debug.Log("Share: " + data.url);
    }
}
