/*
 * Rotates through showcase items. The server's list of item indices is stored once, and each call
 * shows the next listed item with all the others hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using ArabicSupport;

public class SmartVitrinController : MonoBehaviour
{
    [Header("Smart Vitrin Items")]
    [SerializeField] GameObject[] smartVitrinItemsArray;

    List<int> vitrinsToPlayIndexList;
    int currentVitrinIndex;

    /// <summary>
    /// Reads each entry's first element as an index into smartVitrinItemsArray. Once a non-empty
    /// list is stored, later data is ignored.
    /// </summary>
    public void GetSmartVitrin(JsonData jsonData)
    {
        if (vitrinsToPlayIndexList == null || vitrinsToPlayIndexList.Count == 0)
        {
            vitrinsToPlayIndexList = new List<int>();
            for (int i = 0; i < jsonData[0]["vitrins"].Count; i++)
            {
                vitrinsToPlayIndexList.Add(int.Parse(jsonData[0]["vitrins"][i][0].ToString()));
            }

            if (vitrinsToPlayIndexList.Count > 0)
            {
                PlaySmartVitrin();
            }
        }
    }

    public void DisableAllVitrins()
    {
        for (int i = 0; i < smartVitrinItemsArray.Length; i++)
        {
            smartVitrinItemsArray[i].SetActive(false);
        }
    }

    /// <summary>
    /// Wraps the index back to the start: with a list of [2, 0], calls show item 2, then item 0,
    /// then item 2 again.
    /// </summary>
    public void PlaySmartVitrin()
    {
        if (currentVitrinIndex > vitrinsToPlayIndexList.Count - 1)
        {
            currentVitrinIndex = 0;
        }

        DisableAllVitrins();
        smartVitrinItemsArray[vitrinsToPlayIndexList[currentVitrinIndex]].SetActive(true);
        currentVitrinIndex++;
    }
}
