// Stand-in for the Davinci image downloader (global; no network here, and this is the project's
// variant with setIsPNG). start() downloads nothing: it puts a blank 2x2 sprite named after the
// url on the target Image at once. Loads and cache clears are appended to Davinci.Calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Davinci
{
    public static readonly List<string> Calls = new List<string>();

    string url;
    Image target;

    public static Davinci get() { return new Davinci(); }

    public Davinci load(string url) { this.url = url; return this; }
    public Davinci setFadeTime(float fadeTime) { return this; }
    public Davinci into(Image image) { target = image; return this; }
    public Davinci setCached(bool cached) { return this; }
    public Davinci setIsPNG(bool isPNG) { return this; }
    public Davinci setEnableLog(bool enableLog) { return this; }

    public void start()
    {
        Calls.Add("load " + url);
        if (target == null || string.IsNullOrEmpty(url)) return;
        var texture = new Texture2D(2, 2) { name = url };
        target.sprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
    }

    public static void ClearCache(string url) { Calls.Add("ClearCache " + url); }
    public static void ClearAllCachedFiles() { Calls.Add("ClearAllCachedFiles"); }
}
