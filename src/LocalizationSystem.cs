/*
 * Provides a single persistent object that chooses the language from the market name and serves
 * localized text, sprites, audio clips and font swaps. Awake must run UpdateLanguage, then
 * LoadRelatedFonts, then LoadProperJson, because the last two read currentLanguage to decide what
 * to load. Only the current language's fonts are loaded, so the other language's font fields stay
 * null. Callers elsewhere reach everything through instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using RTLTMPro;

public class LocalizationSystem : MonoBehaviour
{
    public enum Language
    {
        Farsi, English
    }

    public enum LocalizationType
    {
        text,sprite,music
    }
    /// <summary>
    /// Set by the first Awake to run, and any later copy destroys its own object.
    /// </summary>
    public static LocalizationSystem instance;

    /// <summary>
    /// Stays null until LoadProperJson runs, so GetLocalizedText needs that call first.
    /// </summary>
    Dictionary<string, string> localizedTextsDictionary;


    [HideInInspector]
    public Language currentLanguage;

    /// <summary>
    /// Filled only when the language is English, and left null otherwise.
    /// </summary>
    TMP_FontAsset englishFontRegular;
    TMP_FontAsset englishFontMedium;
    TMP_FontAsset englishFontBlack;

    TMP_FontAsset englishMonoForChat;

    /// <summary>
    /// Filled only when the language is Farsi.
    /// </summary>
    TMP_FontAsset farsiFontRegular;
    TMP_FontAsset farsiFontMedium;
    TMP_FontAsset farsiFontBlack;


    /// <summary>
    /// English is chosen only when the market name equals the global Google Play name, and any
    /// other market gives Farsi.
    /// </summary>
    public void UpdateLanguage()
    {
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        { currentLanguage = Language.English; }
        else
        { currentLanguage = Language.Farsi; }
    }
    /// <summary>
    /// Paths are relative to a Resources folder. A later change of language needs this method
    /// called again.
    /// </summary>
    public void LoadRelatedFonts()
    {
        if (currentLanguage == Language.English)
        {
            englishFontRegular = Resources.Load<TMP_FontAsset>("Fonts/Regular En SDF");
            englishFontMedium = Resources.Load<TMP_FontAsset>("Fonts/Medium En SDF");
            englishFontBlack = Resources.Load<TMP_FontAsset>("Fonts/Black En SDF");

            englishMonoForChat = Resources.Load<TMP_FontAsset>("Fonts/DroidSansMono SDF");
        }
        else
        {
            farsiFontRegular = Resources.Load<TMP_FontAsset>("Fonts/Regular Fa SDF");
            farsiFontMedium = Resources.Load<TMP_FontAsset>("Fonts/Medium Fa SDF");
            farsiFontBlack = Resources.Load<TMP_FontAsset>("Fonts/Black Fa SDF");
        }
    }
    /// <summary>
    /// Builds a fresh dictionary on each call. A missing asset leaves it empty, so every lookup
    /// then logs an error and returns null.
    /// </summary>
    public void LoadProperJson()
    {
        localizedTextsDictionary = new Dictionary<string, string>();
        TextAsset jsonText;
        if (currentLanguage == Language.English)
        {
           jsonText = Resources.Load<TextAsset>("Languages/en");
        }
        else
        {
            jsonText = Resources.Load<TextAsset>("Languages/fa");
        }


        if(jsonText != null)
        {
            DebugPrint.print("LocalizationSystem LoadProperJson current language " + currentLanguage);
            // Expects a top-level object whose Items array holds key and value fields.
            LocalizationData data = JsonUtility.FromJson<LocalizationData>(jsonText.text);
            for (int i = 0; i < data.Items.Length; i++)
            {
                // Dictionary.Add throws on a duplicate key, which stops the load with only the
                // earlier items added.
                localizedTextsDictionary.Add(data.Items[i].key, data.Items[i].value);
            }
        }

    }

    /// <summary>
    /// Recognizes each font by the name of its Farsi asset and swaps in the same weight for the
    /// current language. A font with any other name is left unchanged. Sticker text instead gets
    /// the mono chat font in English or the medium font in Farsi.
    /// </summary>
    public void SetLocalizedFont(RTLTextMeshPro text,string materialName = null,bool isStickerText = false,bool skipForCapline = false)
    {
        if (!isStickerText)
        {
            if ((text.font).name.Equals("Regular Fa SDF"))
            {
                if(currentLanguage == Language.English)
                {
                    text.font = englishFontRegular;
                }
                else
                {
                    text.font = farsiFontRegular;
                }               
            }
            else if ((text.font).name.Equals("Medium Fa SDF"))
            {
                if (currentLanguage == Language.English)
                {
                    text.font = englishFontMedium;
                }
                else
                {
                    text.font = farsiFontMedium;
                }
            }
            else if ((text.font).name.Equals("Black Fa SDF"))
            {
                if (currentLanguage == Language.English)
                {
                    text.font = englishFontBlack;
                }
                else
                {
                    text.font = farsiFontBlack;
                }
            }
        }
        else
        {
            if (currentLanguage == Language.English)
            {
                text.font = englishMonoForChat;
            }
            else
            {
                text.font = farsiFontMedium;
            }
        }


        // Farsi text keeps its authored alignment, and English text is set to left unless
        // skipForCapline is true.
        if((currentLanguage == Language.English) && !skipForCapline)
        {
            text.alignment = TextAlignmentOptions.Left;
        }

        // For example, "Outline" loads Materials/en/Outline in English or Materials/Outline in
        // Farsi. If no material is found, the current one stays and the path is logged.
        if(materialName != null)
        {
            if(currentLanguage == Language.English)
            {
                materialName = "en/" + materialName;
            }
            Material localizedMaterial = Resources.Load("Materials/" + materialName, typeof(Material)) as Material;

            if(localizedMaterial != null)
            {
                text.fontSharedMaterial = localizedMaterial;
            }
            else
            {
                DebugPrint.print("localization material not found :Materials/" + materialName);
            }
        }
    }

    /// <summary>
    /// Only English changes the size, and Farsi keeps the authored one.
    /// </summary>
    public void SetLocalizedFontSize(RTLTextMeshPro text,float englishVersionSize)
    {
        if(currentLanguage == Language.English)
        {
            text.fontSize = englishVersionSize;
        }
    }

    /// <summary>
    /// Uses the same name-based weight mapping as SetLocalizedFont but leaves alignment and
    /// material alone.
    /// </summary>
    public void SetLocalizedFontForInputField(TMP_InputField inputField)
    {
        if (inputField.fontAsset.name.Equals("Regular Fa SDF"))
        {
            if (currentLanguage == Language.English)
            {
                inputField.fontAsset = englishFontRegular;
            }
            else
            {
                inputField.fontAsset = farsiFontRegular;
            }
        }
        else if (inputField.fontAsset.name.Equals("Medium Fa SDF"))
        {
            if (currentLanguage == Language.English)
            {
                inputField.fontAsset = englishFontMedium;
            }
            else
            {
                inputField.fontAsset = farsiFontMedium;
            }
        }
        else if (inputField.fontAsset.name.Equals("Black Fa SDF"))
        {
            if (currentLanguage == Language.English)
            {
                inputField.fontAsset = englishFontBlack;
            }
            else
            {
                inputField.fontAsset = farsiFontBlack;
            }
        }
    }

    /// <summary>
    /// A missing key logs an error and returns null rather than throwing.
    /// </summary>
    public string GetLocalizedText(string key)
    {
        DebugPrint.print("LocalizationSystem GetLocalizedText " + key);
        if (localizedTextsDictionary.ContainsKey(key))
        {
            return localizedTextsDictionary[key];
        }
        else
        {
            Debug.LogError("Key not found in localizedTextsDictionary");
            return null;
        }
    }
    /// <summary>
    /// For example, key "Icons/Play" loads "Icons/Play en" in English or "Icons/Play" in Farsi. A
    /// null or empty key, or a missing asset, gives null.
    /// </summary>
    public Sprite GetLocalizedSprite(string key)
    {
        if (!string.IsNullOrEmpty(key))
        {
            if (currentLanguage == Language.English)
            {
                return Resources.Load(key + " en", typeof(Sprite)) as Sprite;
            }
            else
            {
                return Resources.Load(key, typeof(Sprite)) as Sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same naming rule and null cases as GetLocalizedSprite.
    /// </summary>
    public AudioClip GetLocalizedAudioClip(string key)
    {
        if (!string.IsNullOrEmpty(key))
        {
            if (currentLanguage == Language.English)
            {
                return Resources.Load(key + " en", typeof(AudioClip)) as AudioClip;
            }
            else
            {
                return Resources.Load(key, typeof(AudioClip)) as AudioClip;
            }
        }
        return null;
    }

    /// <summary>
    /// Only the first instance runs the three loading steps, in the order they depend on. A
    /// duplicate destroys its own game object.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DebugPrint.print("LocalizationSystem Awake");
            UpdateLanguage();
            LoadRelatedFonts();
            LoadProperJson();
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }

        // Keeps the object alive across scene loads so the singleton and its loaded data persist.
        DontDestroyOnLoad(this.gameObject);
    }
}
