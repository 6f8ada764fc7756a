// Stand-in for the Davinci image downloader (global; this is the project's variant with setIsPNG):
// start() downloads the url over HTTP, keeps the file in the data folder's image cache when cached
// (a cached file is not downloaded again until ClearCache), and puts a sprite named after the url on
// the target Image. Downloads, cache hits and clears are logged.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Davinci
{
    string url;
    Image target;
    bool cached = true;

    public static Davinci get() { return new Davinci(); }

    public Davinci load(string url) { this.url = url; return this; }
    public Davinci setFadeTime(float fadeTime) { return this; }
    public Davinci into(Image image) { target = image; return this; }
    public Davinci setCached(bool cached) { this.cached = cached; return this; }
    public Davinci setIsPNG(bool isPNG) { return this; }
    public Davinci setEnableLog(bool enableLog) { return this; }

    static string Folder { get { return Path.Combine(Application.persistentDataPath, "davinci"); } }
    static string CacheFile(string url) { return Path.Combine(Folder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url)))); }
    static void Note(string s) { Debug.Log("Davinci: " + s); }

    public void start()
    {
        if (string.IsNullOrEmpty(url)) return;
        string file = CacheFile(url);
        if (cached && File.Exists(file)) { Note("from cache " + url); Show(); return; }
        var www = UnityWebRequest.Get(url);
        www.SendWebRequest().completed += op =>
        {
            if (www.result != UnityWebRequest.Result.Success) { Note("failed " + url + " (" + www.error + ")"); return; }
            if (cached) { Directory.CreateDirectory(Folder); File.WriteAllBytes(file, www.downloadHandler.data); }
            Note("downloaded " + url);
            Show();
        };
    }

    void Show()
    {
        if (target == null) return;
        var texture = new Texture2D(2, 2) { name = url };
        target.sprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
    }

    public static void ClearCache(string url) { Note("ClearCache " + url); string file = CacheFile(url); if (File.Exists(file)) File.Delete(file); }
    public static void ClearAllCachedFiles() { Note("ClearAllCachedFiles"); if (Directory.Exists(Folder)) Directory.Delete(Folder, true); }
}
