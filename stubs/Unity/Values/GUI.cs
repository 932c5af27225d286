// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUIStyle, GUIStyleState), TextEditor and UISystemProfilerApi.
namespace UnityEngine
{
    public static class GUI
    {
        // Nothing is drawn: there is no renderer.
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    // The host has no clipboard: selecting and copying do nothing.
    public class TextEditor
    {
        public string text { get; set; } = "";

        public void SelectAll() { }

        public void Copy() { }
    }

    public static class UISystemProfilerApi
    {
        // Profiler markers have no profiler to go to.
        public static void AddMarker(string name, Object obj) { }
    }
}
