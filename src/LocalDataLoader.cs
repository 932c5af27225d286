using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class LocalDataLoader : IDataLoader
{
    public LocalDataLoader(DialogBuilder dialogBuilder = null){
        // The relative path resolves against the process working directory, so the result depends
        // on where the application is launched. Without a dialog builder, a missing folder
        // produces no notice.
        if(!Directory.Exists("../../Data")){
            if(dialogBuilder != null){
                dialogBuilder.NewNoticeDialog("ไม่พบ Data", "แจ้งเตือน", () =>{
                    Application.Quit();
                });
            }
        }
    }

    public IEnumerator GetAudioClip(string path, Action<AudioClip> callback, Action onFallback)
    {
        var location = Directory.GetCurrentDirectory();
        // Callers pass the path without an extension. For example, path "Sound/bgm" with working
        // directory "/app" gives "/app/Sound/bgm.ogg".
        var filePath = location+"/"+path+ ".ogg";
        if(File.Exists(filePath))
        {
            using (UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip("file://" + filePath, AudioType.OGGVORBIS))
            {
                DownloadHandlerAudioClip dH = (DownloadHandlerAudioClip)request.downloadHandler;
                // Requests a streamed clip instead of one fully decoded into memory before it is
                // returned.
                dH.streamAudio = true;
                yield return request.SendWebRequest();
                if (dH.isDone)
                {
                    callback?.Invoke(dH.audioClip);
                }
            }
        }
        else
        {
            // onFallback runs only when the file does not exist.
            onFallback?.Invoke();
        }
    }

    public void LoadSprite(string fileName, string path, Action<Sprite> callback)
    {
        byte[] byteTexture;
        string extendPath = "";
        // The path is given without an extension. PNG is tried before JPG, so when both files
        // exist the PNG is used.
        if(File.Exists(path+".png")) extendPath = ".png";
        else if(File.Exists(path+".jpg")) extendPath = ".jpg";
        else{
            callback?.Invoke(null);
            return;
        }
        using (FileStream fileStream = new FileStream(path + extendPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.Asynchronous))
        {
            byteTexture = new Byte[fileStream.Length];
            fileStream.Read(byteTexture, 0, (int)fileStream.Length);
        }
        // The 0x0 size is only a starting point, because LoadImage resizes the texture to the
        // decoded image. The sprite then covers the whole texture with a centred pivot.
        var loadTexture = new Texture2D(0, 0);
        if (loadTexture.LoadImage(byteTexture))
        {
            var rect = new Rect(0f, 0f, loadTexture.width, loadTexture.height);
            var pivot = new Vector2(0.5f, 0.5f);
            var loadSprite = Sprite.Create(loadTexture, rect, pivot);
            loadSprite.name = fileName;

            if (callback != null) callback(loadSprite);
        }
        else
        {
            callback?.Invoke(null);
        }
    }

    public void LoadTextAsset(string path, Action<string> callback)
    {
        if(File.Exists(path)){
            var data = File.ReadAllText(path);
            callback?.Invoke(data);
        }
        else
        {
            Debug.LogWarning($"File from path => {path} not found");
            // A missing file yields an empty string, not null. Apart from the logged warning,
            // callers cannot tell it from an empty file.
            callback?.Invoke(string.Empty);
        }
    }
}
