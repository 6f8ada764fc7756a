/*
 * Loads a remote image into a UI Image through Davinci. When caching is on, it first updates a
 * saved map of url to version, so that a higher version clears that url's cache before loading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteDownloadController : MonoBehaviour
{
    void Start()
    {
        // Keeps this controller alive across scene loads.
        DontDestroyOnLoad(transform.gameObject);
    }
    
    public void GetImageWithUrl(string url, Image image, float fadeTime, int version = 0, bool isPNG = false, bool cached = true){
        var results = new Dictionary<string, int>();
        if (cached){
            // With no saved map yet, a new one holding only this url is saved.
            if (GameData.GetSpriteDownloaderDataInstance() == null){
                results.Add(url,version);
                GameData.SaveSpriteDownloaderDataJson(results);
            }
            else
            {
                results = GameData.GetSpriteDownloaderDataInstance();
                if (results.ContainsKey(url)){
                    // Example: with version 2 saved, a request for 3 calls ClearCache and stores
                    // 3, while a request for 2 or lower changes nothing.
                    if (version > results[url]){
                        Davinci.ClearCache(url);
                        results[url] = version;
                    }
                }
                else
                {
                    results.Add(url, version);
                }
                GameData.SaveSpriteDownloaderDataJson(results);
            }
        }
        // The load runs whether caching is on or off.
        Davinci.get().load(url).setFadeTime(fadeTime).into(image).setCached(cached).setIsPNG(isPNG).setEnableLog(false).start();
    }
    public void ClearCacheForSpecificImage(string imageUrl){
        Davinci.ClearCache(imageUrl);
    }

    public void ClearAllCachedFiles(){
        Davinci.ClearAllCachedFiles();
    }
}
