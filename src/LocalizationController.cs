/*
 * Applies the LocalizationSystem singleton to the text or image on the same object when the object
 * starts. The type field picks the text path or the sprite path, and the music type runs neither.
 * The text path fills the RTL text from the key, swaps its font and material to the current
 * language, and then applies the optional size and line-spacing overrides.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
using RTLTMPro;
using UnityEngine.Purchasing.MiniJSON;
using LitJson;


public class LocalizationController : MonoBehaviour
{
    [SerializeField]
    LocalizationSystem.LocalizationType type;
    [SerializeField]
    string key;

    /// <summary>
    /// Zero means no override, and any other value replaces the font size. The line-spacing field
    /// below works the same way.
    /// </summary>
    [SerializeField]
    float OverrideFontSizeForEnglish;
    [SerializeField]
    float OverrideLineSpacingForEnglish;
    /// <summary>
    /// Passed on to SetLocalizedFont so that English text keeps its authored alignment instead of
    /// being forced to the left.
    /// </summary>
    [SerializeField]
    bool skipForCapline;

    /// <summary>
    /// Relies on LocalizationSystem.instance having loaded its dictionary and fonts in Awake. In
    /// the keyed branch the looked-up string is null when the key is missing from the JSON.
    /// </summary>
    public void UpdateText()
    {

        if (!String.IsNullOrEmpty(key))
        {
            RTLTextMeshPro text = gameObject.GetComponent<RTLTextMeshPro>();
            if (text != null)
            {
                text.text = LocalizationSystem.instance.GetLocalizedText(key);

                // The current material's name is handed over so the system can load the material
                // of the same name, under en/ for English.
                if (text.fontSharedMaterial != null)
                {
                    DebugPrint.print("text.fontSharedMaterial.name " + text.fontSharedMaterial.name);

                    LocalizationSystem.instance.SetLocalizedFont(text, text.fontSharedMaterial.name,false,skipForCapline);

                }
                else
                {
                    DebugPrint.print("text.fontSharedMaterial.name  not found");
                    LocalizationSystem.instance.SetLocalizedFont(text,null,false,skipForCapline);
                }

                // In this keyed branch both overrides take effect only when the language is
                // English.
                if (OverrideFontSizeForEnglish != 0)
                {
                    if (LocalizationSystem.instance.currentLanguage == LocalizationSystem.Language.English)
                    {
                        text.fontSize = OverrideFontSizeForEnglish;
                    }
                   
                }

                if(OverrideLineSpacingForEnglish != 0)
                {
                    if (LocalizationSystem.instance.currentLanguage == LocalizationSystem.Language.English)
                    {
                        text.lineSpacing = OverrideLineSpacingForEnglish;
                    }
                }

            }
        }
        else
        {
            // Without a key the text is left as authored, and only the font, material and
            // overrides change. skipForCapline is not passed on, so English text here is always
            // aligned left.
            RTLTextMeshPro text = gameObject.GetComponent<RTLTextMeshPro>();
            if (text != null)
            {
                if (text.fontSharedMaterial != null)
                {
                    DebugPrint.print("text.fontSharedMaterial.name " + text.fontSharedMaterial.name);

                    LocalizationSystem.instance.SetLocalizedFont(text, text.fontSharedMaterial.name,false,false);

                }
                else
                {
                    DebugPrint.print("text.fontSharedMaterial.name  not found");
                    LocalizationSystem.instance.SetLocalizedFont(text,null,false,false);
                }
            }

            // In this branch the overrides apply whatever the current language is.
            if (OverrideFontSizeForEnglish != 0)
            {
                text.fontSize = OverrideFontSizeForEnglish;
            }

            if (OverrideLineSpacingForEnglish != 0)
            {
                text.lineSpacing = OverrideLineSpacingForEnglish;
            }

        }

    }
    /// <summary>
    /// With English, the system loads the asset named by the key plus " en". A missing asset sets
    /// the sprite to null.
    /// </summary>
    public void UpdateSprite()
    {
        if (!String.IsNullOrEmpty(key))
        {
            Image image = gameObject.GetComponent<Image>();
            if (image != null)
            {
                image.sprite = LocalizationSystem.instance.GetLocalizedSprite(key);
            }
        }
    }
    /// <summary>
    /// Runs in Start so the singleton's Awake, for objects loaded with this one, has already picked
    /// the language and loaded its data.
    /// </summary>
    void Start()
    {
        if( type == LocalizationSystem.LocalizationType.text)
        {
            UpdateText();
        }
        else if(type == LocalizationSystem.LocalizationType.sprite)
        {
            UpdateSprite();
        }
    }

}
