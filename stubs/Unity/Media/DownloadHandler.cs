// Stand-in for the Unity engine: UnityEngine.Networking download and upload handlers.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
        private byte[] m_Data;

        public bool isDone { get; private set; }

        public byte[] data => m_Data;

        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);

        // Takes the received body on the frame loop and, for a successful request, makes the content
        // (texture, clip); returns an error text when the content can't be made.
        internal string Receive(byte[] body, string url, bool success)
        {
            m_Data = body;
            string error = success ? ProcessContent(body, url) : null;
            isDone = true;
            return error;
        }

        internal virtual string ProcessContent(byte[] body, string url) => null;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;

        internal override string ProcessContent(byte[] body, string url)
        {
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(body)) return "Failed to decode texture";
            m_Texture = texture;
            return null;
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www == null) throw new ArgumentNullException(nameof(www));
            if (!(www.downloadHandler is DownloadHandlerTexture handler))
                throw new InvalidOperationException("The UnityWebRequest has no DownloadHandlerTexture");
            return handler.m_Texture;
        }
    }

    // The clip is a placeholder named after the file in the URL: audio is not decoded here.
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        private AudioClip m_Clip;

        internal DownloadHandlerAudioClip() { }

        public bool streamAudio { get; set; }

        public AudioClip audioClip => m_Clip;

        internal override string ProcessContent(byte[] body, string url)
        {
            string path = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? Uri.UnescapeDataString(uri.AbsolutePath) : url;
            m_Clip = AudioClip.CreatePlaceholder(Path.GetFileNameWithoutExtension(path));
            return null;
        }
    }

    public abstract class UploadHandler
    {
        internal readonly byte[] m_Data;
        internal string m_ContentType;

        internal UploadHandler(byte[] data)
        {
            m_Data = data;
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) : base(data)
        {
        }
    }
}
