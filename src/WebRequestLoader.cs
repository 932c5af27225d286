/*
 * Loads text, sprites and audio over UnityWebRequest by prefixing each path with baseUrl, and
 * posts JSON to recommendation endpoints. The public Load methods start their coroutines on
 * MonoBehaviourHelper.Instance, while the Do methods and GetAudioClip return an IEnumerator the
 * caller must run. Results arrive through callbacks, with null passed when a load fails. The two
 * structs at the end build the JSON bodies sent by the recommendation calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class WebRequestLoader : IDataLoader
{
    string baseUrl;

    struct SoundType
    {
        public string Extension;
        public AudioType Type;

    }
    /// <summary>
    /// GetAudioClip tries these formats in this order, and the first format that downloads wins.
    /// </summary>
    List<SoundType> soundTypes = new List<SoundType>() {
        new SoundType(){ Extension = ".ogg", Type=AudioType.OGGVORBIS},
        new SoundType(){ Extension = ".mp3", Type=AudioType.MPEG},
        new SoundType(){ Extension = ".wav", Type=AudioType.WAV}
    };
    public WebRequestLoader(string baseUrl)
    {
        this.baseUrl = baseUrl;
    }

    /// <summary>
    /// With an empty base, each path must already be a complete URL.
    /// </summary>
    public WebRequestLoader()
    {
        baseUrl = "";
    }

    public void LoadSprite(string fileName, string path, Action<Sprite> callback)
    {
        // Arguments are swapped on the way in: path becomes the URL part and fileName only names
        // the sprite.
        MonoBehaviourHelper.Instance.StartCoroutine(DoLoadSprite(path, fileName, callback));
    }

    public void LoadTextAsset(string path, Action<string> callback)
    {
        MonoBehaviourHelper.Instance.StartCoroutine(DoLoadText(path, callback));
    }

    public IEnumerator DoLoadText(string path, Action<string> callback)
    {
        string url = baseUrl + path;
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                byte[] data = request.downloadHandler.data;
                // Strips a UTF-8 byte order mark (EF BB BF) by decoding from offset 3, so the
                // string does not start with the mark; e.g. a 10-byte body decodes its last 7
                // bytes.
                if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                {
                    callback?.Invoke(System.Text.Encoding.UTF8.GetString(data, 3, data.Length - 3));
                    yield break;
                }
                callback?.Invoke(request.downloadHandler.text);
            }
            else
            {
                // Failures still call back, with null, so callers must check the result.
                callback?.Invoke(null);
                Debug.LogWarning(@"Load file from " + url + " failed!" + "\nError : " + request.error);
            }
        }
    }

    public IEnumerator DoLoadSprite(string path, string spriteName, Action<Sprite> callback)
    {
        string url = baseUrl + path;
        // The .png extension is appended here, so callers pass the path without it.
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(url + ".png"))
        {
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                Texture2D t = DownloadHandlerTexture.GetContent(request);
                // The sprite covers the whole texture, with its pivot at the centre.
                Sprite sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, .5f));
                sprite.name = spriteName;
                callback?.Invoke(sprite);
            }
            else
            {
                callback?.Invoke(null);
                Debug.LogWarning(@"Load file from " + url + " failed!" + "\nError : " + request.error);
            }
        }

    }

    public IEnumerator GetAudioClip(string path, Action<AudioClip> callback, Action onFallback)
    {
        string clipPath = baseUrl + path;
        foreach (SoundType soundType in soundTypes)
        {
            // Each attempt appends the next extension, e.g. path music/theme tries .ogg, then
            // .mp3, then .wav; each request is disposed before the next one starts.
            using (UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(clipPath + soundType.Extension, soundType.Type))
            {
                ((DownloadHandlerAudioClip)request.downloadHandler).streamAudio = true;
                yield return request.SendWebRequest();
                if (request.result == UnityWebRequest.Result.Success)
                {
                    DownloadHandlerAudioClip downloadHandlerClip = (DownloadHandlerAudioClip)request.downloadHandler;
                    callback?.Invoke(downloadHandlerClip.audioClip);
                    yield break;
                }
            }
        }
        // Reached only when every format failed.
        callback?.Invoke(null);
        Debug.LogWarning(@"Load file from " + clipPath + " failed!");
    }

    public void RequestRecommendStory(int user_id, int story_id, int n, int server_chanel, Action<int[]> callback, Action onTimeOut)
    {
        var url = Const.GetRecommendAPIUrl(server_chanel);
        var data = new RequestRecommendData(user_id, story_id, n);

        MonoBehaviourHelper.Instance.StartCoroutine(SendPostWebRequest(url, data.ToString(),
            (value) => {
                // The response is parsed with JsonUtility, and only its ids array is forwarded.
                RecommendResultData result = JsonUtility.FromJson<RecommendResultData>(value);
                callback?.Invoke(result.ids);
            }, onTimeOut));
    }

    public void SendRecommendClicked(int user_id, int story_id, int server_chanel, int selected_id, Action onTimeOut = null)
    {
        var url = Const.GetRecommendClickAPIUrl(server_chanel);
        var data = new RecommendClickedData(user_id, story_id, selected_id);

        // No response callback is given, so the server's reply is ignored; only onTimeOut can be
        // called back.
        MonoBehaviourHelper.Instance.StartCoroutine(SendPostWebRequest(url, data.ToString(),null, onTimeOut));
    }

    private IEnumerator SendGetWebRequest(string url, Action<string> callback)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("get request success");
            }
            else
            {
                Debug.LogError("Protocol error: " + request.error);
                yield break;
            }
        }
    }

    private IEnumerator SendPostWebRequest(string url, string data, Action<string> callback, Action onTimeOut)
    {
        // PostWwwForm sets up the request, then its upload handler is replaced with the raw UTF-8
        // JSON body and the Content-Type is set to match.
        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(url, "POST"))
        {
            request.SetRequestHeader("Content-Type", "application/json");
            request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(data));
            // Timeout in seconds; a request still running after 10 s is aborted.
            request.timeout = 10;

            yield return request.SendWebRequest();
            yield return new WaitUntil(() => request.isDone);
            if (request.result == UnityWebRequest.Result.Success)
            {
                callback?.Invoke(request.downloadHandler.text);
            }
            else
            {
                if(request.timeout > 0)
                {
                    onTimeOut?.Invoke();
                }
                else
                {
                    Debug.LogWarning(request.result.ToString() + " error: " + request.error);
                }
            }
        }
    }
}

public struct RequestRecommendData
{
    private int story_id;
    private int user_id;
    private int n;

    public RequestRecommendData(int user_id, int story_id, int n)
    {
        this.user_id = user_id;
        this.story_id = story_id;
        this.n = n;
    }
    public override string ToString()
    {
        // Hand-built JSON whose key order comes from the format string, not the field order; e.g.
        // user_id 5, story_id 7, n 3 give {"user_id":5,"story_id":7,"n":3}.
        return @"{" + string.Format(@"""user_id"":{0},""story_id"":{1},""n"":{2}", user_id, story_id, n) + @"}";
    }
}

public struct RecommendClickedData
{
    private int user_id;
    private int story_id;
    private int selected_id;
    public RecommendClickedData(int user_id, int story_id, int selected_id)
    {
        this.user_id = user_id;
        this.story_id = story_id;
        this.selected_id = selected_id;
    }
    public override string ToString()
    {
        // Same hand-built format, e.g. user 5, story 7, selected 9 give
        // {"user_id":5,"story_id":7,"selected_id":9}; integers need no escaping.
        return @"{" + string.Format(@"""user_id"":{0},""story_id"":{1},""selected_id"":{2}", user_id, story_id, selected_id) + @"}";
    }
}
