/*
 * Pairs a banner image string with a serializable action made of a url, a story number and two
 * flags; BannerData cannot change after construction.
 */
using UnityEngine;

public class HomeContent
{
    [System.Serializable]
    public class BannerAction
    {
        public string url;
        public int story;
        public bool shop;
        public bool store;
    }

    public class BannerData
    {
        public HomeContent.BannerAction Action { get; }
        public string Image { get; }
        
        public BannerData(string image, HomeContent.BannerAction action)
        {
            Image = image;
            Action = action;
        }
    }
}
