/*
 * Serializable popup message whose constructor always sets ShowPopup to the string "true". Title,
 * button text and task are required, while link, description and reward type default to null.
 */
using System;
using UnityEngine;

[Serializable]
public class FirebaseMessageData
{
    public string ShowPopup;
    public string Title;
    public string Description;
    public string ButtonText;
    public string Task;
    public string Link;
    public string RewardType;
    public FirebaseMessageData(string title,string buttonText,string task,string link = null,string description = null,string rewardType = null)
    {
        ShowPopup = "true";
        Title = title;
        Description = description;
        ButtonText = buttonText;
        Task = task;
        Link = link;
        RewardType = rewardType;
    }
}
