/*
 * Stores player data in two places and reads it back on demand. BackgammonData goes to a binary
 * file under the persistent data path. BackgammonJsonData, Firebase message data and a
 * sprite-downloader dictionary go to PlayerPrefs as JSON strings. Each Get method reloads from
 * storage before returning the static cache, so every call gets a freshly parsed object, and edits
 * to it are lost unless passed to the matching Save method. Save methods update the cache first
 * and then write; Drop removes the stored entry, and Clear sets it to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using LitJson;
using UnityEngine;

public class GameData : MonoBehaviour
{
    private static BackgammonData _playerData;
    private static BackgammonJsonData _playerJsonData;
    private static FirebaseMessageData _firebaseMessageData;
    public static Dictionary<string, int> SpriteDownloaderDataDictionary;
    public static BackgammonJsonData GetPlayerDataInstance()
    {
        LoadJson();
        return _playerJsonData;
    }

    public static BackgammonData GetPlayerDataSerializedInstance()
    {
        Load();
        return _playerData;
    }
    
    public static FirebaseMessageData GetFirebaseMessageDataInstance()
    {
        LoadFirebaseMessageDataJson();
        return _firebaseMessageData;
    }
    
    public static Dictionary<string, int> GetSpriteDownloaderDataInstance()
    {
        LoadSpriteDownloaderDataJson();
        return SpriteDownloaderDataDictionary;
    }
    
    public static void Save(BackgammonData backgammonData) {
        BinaryFormatter bf = new BinaryFormatter();
        
        // File.Create replaces any existing file, and the cache is updated even if serialization
        // then fails.
        FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat");
        _playerData = backgammonData;
        try {
            bf.Serialize(file, backgammonData);
        } catch ( SerializationException e ) {
            // A serialization failure is written to the console and rethrown, while finally still
            // closes the file.
            Console.WriteLine("Failed to serialize. Reason: " + e.Message);
            throw;
        } finally {
            file.Close();
        }
    }

    public static void Drop()
    {
        // The cache is cleared whether or not the file existed.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat")) {
            DebugPrint.print("Drop GameData");
            
            File.Delete(Application.persistentDataPath + "/playerInfo.dat");
            _playerData = null;
        }
        else
        {
            _playerData = null;
        }
    }

    public static void Load()
    {
        // A missing file leaves the cache null; a file that cannot be deserialized rethrows, with
        // the file already closed.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            
            BackgammonData backgammonData = null;
            try
            {
                backgammonData = (BackgammonData) bf.Deserialize(file);
            }catch (SerializationException) {
                throw;
            } finally {
                file.Close();
            }
            _playerData = backgammonData;
        }
        else
        {
            _playerData = null;
        }
    }

    public static void SaveJson(BackgammonJsonData backgammonData) {
        _playerJsonData = backgammonData;
        // JsonUtility writes public fields only, and PlayerPrefs.Save writes the preferences to
        // disk at once instead of waiting for the app to quit.
        string json = JsonUtility.ToJson(backgammonData);
        PlayerPrefs.SetString("MySettings", json);
        PlayerPrefs.Save();
    }
    
    public static void DropJson()
    {
        // Leaves the static cache untouched, but callers going through GetPlayerDataInstance
        // reload from PlayerPrefs anyway.
        PlayerPrefs.DeleteKey("MySettings");
        PlayerPrefs.Save();
    }
    
    public static void ClearJson()
    {
        PlayerPrefs.SetString("MySettings", null);
        PlayerPrefs.Save();
    }

    public static void LoadJson()
    {
        BackgammonJsonData backgammonData = JsonUtility.FromJson<BackgammonJsonData>(PlayerPrefs.GetString("MySettings"));
        
        // A null parse result also replaces the cache, so GetPlayerDataInstance can return null
        // and callers must handle that.
        if (backgammonData != null)
        {
            _playerJsonData = backgammonData;
        }
        else
        {
            _playerJsonData = null;
        }
    }
    
    public static void SaveFirebaseMessageDataJson(FirebaseMessageData firebaseMessageData) {
        _firebaseMessageData = firebaseMessageData;
        string json = JsonUtility.ToJson(firebaseMessageData);
        PlayerPrefs.SetString("FirebaseMessageData", json);
        PlayerPrefs.Save();
    }
    
    public static void DropFirebaseMessageDataJson()
    {
        PlayerPrefs.DeleteKey("FirebaseMessageData");
        PlayerPrefs.Save();
    }
    
    public static void ClearFirebaseMessageDataJson()
    {
        PlayerPrefs.SetString("FirebaseMessageData", null);
        PlayerPrefs.Save();
    }

    public static void LoadFirebaseMessageDataJson()
    {
        FirebaseMessageData firebaseMessageData = JsonUtility.FromJson<FirebaseMessageData>(PlayerPrefs.GetString("FirebaseMessageData"));
        
        if (firebaseMessageData != null)
        {
            _firebaseMessageData = firebaseMessageData;
        }
        else
        {
            _firebaseMessageData = null;
        }
    }
    
    public static void SaveSpriteDownloaderDataJson(Dictionary<string, int> spriteDownloaderDataDictionary) {
        SpriteDownloaderDataDictionary = spriteDownloaderDataDictionary;
        // LitJson is used here because Unity's JsonUtility cannot serialize Dictionary types.
        string json = JsonMapper.ToJson(SpriteDownloaderDataDictionary);
        PlayerPrefs.SetString("SpriteDownloaderData", json);
        PlayerPrefs.Save();
    }
    
    public static void DropSpriteDownloaderDataJson()
    {
        PlayerPrefs.DeleteKey("SpriteDownloaderData");
        PlayerPrefs.Save();
    }
    
    public static void ClearSpriteDownloaderDataJson()
    {
        PlayerPrefs.SetString("SpriteDownloaderData", null);
        PlayerPrefs.Save();
    }

    public static void LoadSpriteDownloaderDataJson()
    {
        string json = PlayerPrefs.GetString("SpriteDownloaderData");

        Dictionary<string, int> spriteDownloaderDataDictionary =
            JsonMapper.ToObject<Dictionary<string, int>>(json);
        
        if (spriteDownloaderDataDictionary != null)
        {
            SpriteDownloaderDataDictionary = spriteDownloaderDataDictionary;
        }
        else
        {
            SpriteDownloaderDataDictionary = null;
        }
    }
}
