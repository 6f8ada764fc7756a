/*
 * Queues popup callbacks by kind and, on each ShowPopup call, runs the highest-priority queued
 * kind and then drops it from the queue. The queue is a static dictionary shared by every instance
 * and created by the first Start that finds it null, so AddPopup, ContainsPopup, RemovePopup and
 * ShowPopup depend on that Start having run. The static sessionStart flag chooses which of two
 * priority lists ShowPopup walks. The two leaderboard kinds are also gated by the leaderboard
 * controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupsOrderController : MonoBehaviour
{
    /// <summary>
    /// Chooses the priority list in ShowPopup; true by default and not changed in this class.
    /// </summary>
    public static bool sessionStart = true;

    /// <summary>
    /// One action array per popup kind; because it is static it is shared across instances and is
    /// only created in Start.
    /// </summary>
    private static Dictionary<PopupForOrderName, Action[]> popups;

    /// <summary>
    /// Declaration order carries no priority; the order comes from the branch chains in ShowPopup.
    /// </summary>
    public enum PopupForOrderName
    {
        Maintenance,
        Spinner,
        LevelUp,
        Rating,
        AssetBundlePopup,
        UpdateBlock,
        UpdateNotBlock,
        FirebaseNotification,
        RegisterPopup,
        NewLeaderboardTierUpPopup,
        NewLeaderboardRewardPopop,
    }

    /// <summary>
    /// Adding a kind that is already queued replaces its actions instead of appending, so each kind
    /// holds one callback set.
    /// </summary>
    public void AddPopup(PopupForOrderName popupForOrderName, params Action[] actions)
    {
        DebugPrint.print("AddPopup " + popupForOrderName.ToString());

        if (popups.ContainsKey(popupForOrderName))
        {
            popups[popupForOrderName] = actions;
        }
        else
        {
            popups.Add(popupForOrderName, actions);
        }
    }

    public bool ContainsPopup(PopupForOrderName popupForOrderName)

    {
        return popups.ContainsKey(popupForOrderName);
    }

    /// <summary>
    /// Removing a kind that is not queued does nothing, since Dictionary.Remove just returns false.
    /// </summary>
    public void RemovePopup(PopupForOrderName popupForOrderName)
    {
        DebugPrint.print("RemovePopup " + popupForOrderName.ToString());
        popups.Remove(popupForOrderName);
    }

    /// <summary>
    /// Shows at most one popup per call: the first queued kind in the active list runs, then is
    /// removed. Kinds missing from the active list stay queued; for example, with LevelUp and
    /// Rating queued and sessionStart true, LevelUp runs and Rating waits for a call made while
    /// sessionStart is false.
    /// </summary>
    public void ShowPopup()
    {
        DebugPrint.print("ShowPopup " + sessionStart.ToString());
        // The session-start list covers Maintenance, both update kinds and Spinner, but not Rating
        // or RegisterPopup.
        if (sessionStart)
        {
            if (popups.ContainsKey(PopupForOrderName.Maintenance))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.Maintenance.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.Maintenance]);
                // Removal follows the actions, so an action that re-adds this same kind is removed
                // again, and an action that throws leaves the kind queued.
                popups.Remove(PopupForOrderName.Maintenance);
            }
            else if (popups.ContainsKey(PopupForOrderName.UpdateBlock))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.UpdateBlock.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.UpdateBlock]);
                popups.Remove(PopupForOrderName.UpdateBlock);
            }
            else if (popups.ContainsKey(PopupForOrderName.UpdateNotBlock))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.UpdateNotBlock.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.UpdateNotBlock]);
                popups.Remove(PopupForOrderName.UpdateNotBlock);
            }
            else if (popups.ContainsKey(PopupForOrderName.NewLeaderboardRewardPopop) && GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>().CanShowLeaderboardPopups())
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.NewLeaderboardRewardPopop.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.NewLeaderboardRewardPopop]);
                popups.Remove(PopupForOrderName.NewLeaderboardRewardPopop);
            }
            else if (popups.ContainsKey(PopupForOrderName.LevelUp))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.LevelUp.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.LevelUp]);
                popups.Remove(PopupForOrderName.LevelUp);
            }
            else if (popups.ContainsKey(PopupForOrderName.NewLeaderboardTierUpPopup) && GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>().CanShowLeaderboardPopups())
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.NewLeaderboardTierUpPopup.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.NewLeaderboardTierUpPopup]);
                popups.Remove(PopupForOrderName.NewLeaderboardTierUpPopup);
            }
            else if (popups.ContainsKey(PopupForOrderName.FirebaseNotification))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.FirebaseNotification.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.FirebaseNotification]);
                popups.Remove(PopupForOrderName.FirebaseNotification);
                // Showing the notification popup also clears the saved Firebase message data.
                GameData.ClearFirebaseMessageDataJson();
            }
            else if (popups.ContainsKey(PopupForOrderName.Spinner))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.Spinner.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.Spinner]);
                popups.Remove(PopupForOrderName.Spinner);
            }
            else if (popups.ContainsKey(PopupForOrderName.AssetBundlePopup))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.AssetBundlePopup.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.AssetBundlePopup]);
                popups.Remove(PopupForOrderName.AssetBundlePopup);
            }
        }
        else
        {
            // The later list drops the update kinds and Spinner and adds Rating and RegisterPopup,
            // with RegisterPopup last.
            if (popups.ContainsKey(PopupForOrderName.Maintenance))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.Maintenance.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.Maintenance]);
                popups.Remove(PopupForOrderName.Maintenance);
            }
            else if (popups.ContainsKey(PopupForOrderName.NewLeaderboardRewardPopop) && GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>().CanShowLeaderboardPopups())
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.NewLeaderboardRewardPopop.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.NewLeaderboardRewardPopop]);
                popups.Remove(PopupForOrderName.NewLeaderboardRewardPopop);
            }
            else if (popups.ContainsKey(PopupForOrderName.LevelUp))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.LevelUp.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.LevelUp]);
                popups.Remove(PopupForOrderName.LevelUp);
            }
            else if (popups.ContainsKey(PopupForOrderName.NewLeaderboardTierUpPopup) && GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>().CanShowLeaderboardPopups())
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.NewLeaderboardTierUpPopup.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.NewLeaderboardTierUpPopup]);
                popups.Remove(PopupForOrderName.NewLeaderboardTierUpPopup);
            }
            else if (popups.ContainsKey(PopupForOrderName.FirebaseNotification))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.FirebaseNotification.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.FirebaseNotification]);
                popups.Remove(PopupForOrderName.FirebaseNotification);
                GameData.ClearFirebaseMessageDataJson();
            }
            else if (popups.ContainsKey(PopupForOrderName.Rating))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.Rating.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.Rating]);
                popups.Remove(PopupForOrderName.Rating);
            }
            else if (popups.ContainsKey(PopupForOrderName.AssetBundlePopup))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.AssetBundlePopup.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.AssetBundlePopup]);
                popups.Remove(PopupForOrderName.AssetBundlePopup);
            }
            else if (popups.ContainsKey(PopupForOrderName.RegisterPopup))
            {
                DebugPrint.print("popups.ContainsKey " + PopupForOrderName.RegisterPopup.ToString());
                ExecutePopupFunctionality(popups[PopupForOrderName.RegisterPopup]);
                popups.Remove(PopupForOrderName.RegisterPopup);
            }
        }
    }

    /// <summary>
    /// Runs the actions in array order; an empty array does nothing.
    /// </summary>
    public void ExecutePopupFunctionality(params Action[] actions)
    {
        foreach (Action myAction in actions)
        {
            myAction();
        }
    }

    void Start()
    {
        // Only the first Start to run creates the dictionary; later instances reuse it and keep
        // anything already queued.
        if(popups == null)
        popups = new Dictionary<PopupForOrderName, Action[]>();
    }
}
