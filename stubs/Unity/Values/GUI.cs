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

    public class TextEditor
    {
        // The system copy buffer: the host has no clipboard, so it is kept here.
        internal static string CopyBuffer = "";

        private int selectStart;
        private int selectEnd;

        public string text { get; set; } = "";

        public void SelectAll()
        {
            selectStart = 0;
            selectEnd = text?.Length ?? 0;
        }

        // Copies the selected text; with nothing selected the buffer is left as it is.
        public void Copy()
        {
            int length = text?.Length ?? 0;
            int start = Mathf.Clamp(System.Math.Min(selectStart, selectEnd), 0, length);
            int end = Mathf.Clamp(System.Math.Max(selectStart, selectEnd), 0, length);
            if (end > start) CopyBuffer = text.Substring(start, end - start);
        }
    }

    public static class UISystemProfilerApi
    {
        // Profiler markers have no profiler to go to.
        public static void AddMarker(string name, Object obj) { }
    }
}
