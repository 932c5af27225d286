// Stand-in for the Unity engine: Screen, Resolution and SystemInfo for a virtual 1080x1920 portrait device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        private const int DisplayWidth = 1080;
        private const int DisplayHeight = 1920;

        private static int s_Width = DisplayWidth;
        private static int s_Height = DisplayHeight;

        public static int width => s_Width;
        public static int height => s_Height;

        // The display's own resolution; SetResolution changes only the window.
        public static Resolution currentResolution => new Resolution { width = DisplayWidth, height = DisplayHeight };

        // No notch or rounded corners: the whole screen is safe.
        public static Rect safeArea => new Rect(0f, 0f, s_Width, s_Height);

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem =>
            RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : " 32bit");

        // The host machine stands for the device.
        public static string deviceModel => Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")";
    }
}
