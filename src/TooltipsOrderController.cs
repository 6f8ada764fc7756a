/*
 * Queues tooltip callbacks under fixed keys and runs them one key at a time in a fixed priority
 * order. Registrations live in a static dictionary, so every instance of this component reads and
 * writes the same queue. Start creates that dictionary only if it does not exist yet, so
 * AddTooltip, ContainsTooltip, RemoveTooltip and ShowTooltip need some instance's Start to have
 * run first, or they throw on the null dictionary. Each ShowTooltip call runs the callbacks of the
 * highest-priority key present and then drops that key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TooltipsOrderController : MonoBehaviour
{

    /// <summary>
    /// Declaration order does not set display priority; ShowTooltip checks keys in its own order.
    /// </summary>
    public enum TooltipForOrderName
    {
        LeaderboardLeagueUnlock,
        LeaderboardSarasariUnlock,
        LeaderboardOstaniUnlock,        
        LeaderboardText,
        LeaderboardTime,
        InviteFriend

    }

    /// <summary>
    /// Holds one action array per key, shared by all instances and null until the first Start.
    /// </summary>
    private static Dictionary<TooltipForOrderName, Action[]> tooltips;

    public static string TooltipForView;

    /// <summary>
    /// Calling with no actions stores an empty array, so the key still counts as queued and later
    /// uses up one ShowTooltip call while running nothing.
    /// </summary>
    public void AddTooltip(TooltipForOrderName tooltipForOrderName, params Action[] actions)
    {
        DebugPrint.print("AddTooltip " + tooltipForOrderName.ToString());
        // The existing entry is overwritten rather than passed to Add, which would throw on a
        // duplicate key; the newest registration wins.
        if (tooltips.ContainsKey(tooltipForOrderName))
        {
            tooltips[tooltipForOrderName] = actions;
            return;
        }

        tooltips.Add(tooltipForOrderName, actions);
    }

    public bool ContainsTooltip(TooltipForOrderName tooltipForOrderName)
    {
        return tooltips.ContainsKey(tooltipForOrderName);
    }

    public void RemoveTooltip(TooltipForOrderName tooltipForOrderName)
    {
        DebugPrint.print("RemoveTooltip " + tooltipForOrderName.ToString());
        // A key that is not queued is left alone, so removing twice is harmless.
        if (tooltips.ContainsKey(tooltipForOrderName))
            tooltips.Remove(tooltipForOrderName);

    }

    /// <summary>
    /// Runs at most one key per call. For example, with InviteFriend and LeaderboardTime queued,
    /// the first call runs InviteFriend, the second runs LeaderboardTime, and a third does nothing.
    /// </summary>
    public void ShowTooltip()
    {
        DebugPrint.print("ShowTooltip " + PopupsOrderController.sessionStart.ToString());
        // Priority order is LeaderboardText, LeaderboardLeagueUnlock, LeaderboardOstaniUnlock,
        // LeaderboardSarasariUnlock, InviteFriend, LeaderboardTime.
        if (PopupsOrderController.sessionStart)
        {
            if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardText))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardText.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardText]);
                // Removal happens after the actions run, so if an action throws, the key stays
                // queued, and if an action re-adds this same key, that new entry is removed here.
                tooltips.Remove(TooltipForOrderName.LeaderboardText);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardLeagueUnlock))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardLeagueUnlock.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardLeagueUnlock]);
                tooltips.Remove(TooltipForOrderName.LeaderboardLeagueUnlock);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardOstaniUnlock))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardOstaniUnlock.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardOstaniUnlock]);
                tooltips.Remove(TooltipForOrderName.LeaderboardOstaniUnlock);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardSarasariUnlock))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardSarasariUnlock.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardSarasariUnlock]);
                tooltips.Remove(TooltipForOrderName.LeaderboardSarasariUnlock);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.InviteFriend))
            {
                DebugPrint.print("tooltips.ContainsKey " +TooltipForOrderName.InviteFriend.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.InviteFriend]);
                tooltips.Remove(TooltipForOrderName.InviteFriend);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardTime))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardTime.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardTime]);
                tooltips.Remove(TooltipForOrderName.LeaderboardTime);
            }

        }
        else
        {
            // Checks keys in the same order as the session-start branch above.
            if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardText))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardText.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardText]);
                tooltips.Remove(TooltipForOrderName.LeaderboardText);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardLeagueUnlock))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardLeagueUnlock.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardLeagueUnlock]);
                tooltips.Remove(TooltipForOrderName.LeaderboardLeagueUnlock);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardOstaniUnlock))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardOstaniUnlock.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardOstaniUnlock]);
                tooltips.Remove(TooltipForOrderName.LeaderboardOstaniUnlock);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardSarasariUnlock))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardSarasariUnlock.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardSarasariUnlock]);
                tooltips.Remove(TooltipForOrderName.LeaderboardSarasariUnlock);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.InviteFriend))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.InviteFriend.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.InviteFriend]);
                tooltips.Remove(TooltipForOrderName.InviteFriend);
            }
            else if (tooltips.ContainsKey(TooltipForOrderName.LeaderboardTime))
            {
                DebugPrint.print("tooltips.ContainsKey " + TooltipForOrderName.LeaderboardTime.ToString());
                ExecuteTooltipFunctionality(tooltips[TooltipForOrderName.LeaderboardTime]);
                tooltips.Remove(TooltipForOrderName.LeaderboardTime);
            }
        }
    }
    /// <summary>
    /// Calls the actions in array order; a null element throws and the remaining actions in the
    /// array are skipped.
    /// </summary>
    public void ExecuteTooltipFunctionality(params Action[] actions)
    {
        foreach (Action a in actions)
        {
            a();
        }
    }

    void Start()
    {
        // Only the first instance to start creates the dictionary, so later instances keep entries
        // already queued.
        if (tooltips == null)
        {
            tooltips = new Dictionary<TooltipForOrderName, Action[]>();
        }
    }
}
