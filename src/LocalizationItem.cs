/*
 * One key and value pair of a language file, matched to the JSON by field name.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationItem
{  
    public string key;
    public string value;

}
