// Stand-in for the vendor platform services (deep links, in-app update, push, support chat, web view, news, screenshots, share sheet): nothing arrives, calls log.
using System;
using UnityEngine;

// No link ever opens here, so there is never a story to send.
public static class DynamicLinks
{
    public static void AppUnFocus() => Debug.Log("DynamicLinks AppUnFocus");

    public static bool CanSendToServer() => false;

    public static void SendToServer() => Debug.Log("DynamicLinks SendToServer");

    public static void SetStoryId(uint storyId) => Debug.Log($"DynamicLinks SetStoryId({storyId})");
}

public static class NativeShare
{
    public delegate void ShareResultCallback(string result);
}

namespace Pritaza.DeepLinks
{
    // Also reachable as Dml.DeepLinks.DeepLinks (a subclass below).
    public class DeepLinks
    {
        public event Action<string> DeepLinkActivated;

        public DeepLinks(string scheme)
        {
            Debug.Log($"DeepLinks: listening for {scheme}://");
        }
    }
}

namespace Dml.DeepLinks
{
    public class DeepLinks : Pritaza.DeepLinks.DeepLinks
    {
        public DeepLinks(string scheme) : base(scheme)
        {
        }
    }
}

namespace Pritaza.InAppUpdate
{
    // Also reachable as Dml.InAppUpdate.InAppUpdate (a subclass below). No store here, so no prompt.
    public class InAppUpdate
    {
        public class MessageCustom
        {
            public MessageCustom(string title, string softMsg, string forceMsg, string updateBtn, string laterBtn)
            {
            }
        }

        public InAppUpdate(string gameId, string appIdIOS, MessageCustom message, int softCheckDays)
        {
        }
    }
}

namespace Dml.InAppUpdate
{
    public class InAppUpdate : Pritaza.InAppUpdate.InAppUpdate
    {
        public InAppUpdate(string gameId, string appIdIOS, MessageCustom message, int softCheckDays) : base(gameId, appIdIOS, message, softCheckDays)
        {
        }
    }
}

namespace Dml.Notification
{
    public enum PermissionStatus
    {
        Granted,
        Denied
    }
}

namespace Pritaza.Notification
{
    // No push service here: permission is never granted.
    public static class Notification
    {
        public static Dml.Notification.PermissionStatus PermissionStatus => Dml.Notification.PermissionStatus.Denied;
    }
}

namespace Pritaza
{
    // Customer-support chat: no messages ever come in.
    public class CSP
    {
        public event Action<string, int> MessageReceived;

        public CSP(string connectorId)
        {
        }

        public void OpenChat(string userInfo, string displayName, string description) => Debug.Log($"CSP OpenChat({userInfo}, {displayName}, {description})");
    }

    public static class WebView
    {
        public enum ButtonPosition
        {
            Top,
            RIGHT_TOP
        }

        public class Option
        {
            public int VerticalPadding;
            public int HorizontalPadding;
            public int ButtonSize;
            public int ButtonPadding;
            public ButtonPosition ButtonPosition;
        }

        // No web view here: the page "closes" at once, on the next frame.
        public static void Launch(string url, Action<string> onClose, Option option)
        {
            Debug.Log($"WebView Launch({url})");
            EngineLoop.Post(() => onClose?.Invoke(url));
        }
    }

    public class News
    {
        private readonly string gameCode;

        private News(string gameCode)
        {
            this.gameCode = gameCode;
        }

        public static News Create(string gameCode, WebView.Option option) => new News(gameCode);

        public void Show(string lang) => Debug.Log($"News Show({gameCode}, {lang})");

        public void AutoShow(string lang) => Debug.Log($"News AutoShow({gameCode}, {lang})");
    }
}

namespace Pritaza.CaptureScreenshot
{
    // Screenshots are rendering, which is not here: every capture answers a failure status.
    public static class Screenshot
    {
        public static void Capture(string name, Action<string, string> onDone)
        {
            EngineLoop.Post(() => onDone?.Invoke("unsupported", null));
        }
    }
}
