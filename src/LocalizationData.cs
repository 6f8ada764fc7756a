/*
 * Wraps the Items array that JsonUtility fills from a language file.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] Items;
}
