/*
 * Collects public one-line actions that UI elements can call: opening web pages, sending commands
 * and reward claims through SendWsCommand, opening shops and popups found by tag, logging
 * analytics events, and scrolling the room list to a given room. Start must run first, because it
 * caches the leaderboard and scroll controllers that OpenNewLeaderboard and
 * SetSnapScrollToSpecificRoom use. Start also plays the attached sound once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using System.Collections.Generic;

public class BundleUtils : MonoBehaviour {

	/// <summary>
	/// Parallel to GoogleFormVariablesName: the entry at the same index is the form field key
	/// written into the link.
	/// </summary>
	public string[] GoogleFormVariablesHashcodes;
	public string[] GoogleFormVariablesName;

	private InAppStore inAppStore;
	private SnapScrolling snapScrolling;
	private NewLeaderboardController newLeaderboardController;

	public void OpenLink(string link)
	{
		Application.OpenURL(link);
	}

	public void OpenGoogleFormLink(string link)
	{
		// Each recognised name appends "&key=value", so the link must already carry a query
		// string; names other than "playerId" and "mixed" add nothing. For "mixed" with 500 coins,
		// player p1, 12 matches and level 3, the value is "500-p1-12-3".
		for(int i=0; i<GoogleFormVariablesName.Length; i++)
		{
			if(GoogleFormVariablesName[i].Equals("playerId"))
			{
				link += "&" + GoogleFormVariablesHashcodes[i] + "=" + GameData.GetPlayerDataInstance().PlayerId;
			}
			else if(GoogleFormVariablesName[i].Equals("mixed"))
			{
				link += "&" + GoogleFormVariablesHashcodes[i] + "=" + RecieveWsCommand.ClientProfileInfo["coinNumber"]+"-"+
					GameData.GetPlayerDataInstance().PlayerId+"-"+RecieveWsCommand.ClientProfileInfo["matchCount"] + "-" +
					RecieveWsCommand.ClientProfileInfo["levelNumber"];
			}
		}

		Application.OpenURL(link);
	}

	public void OpenInstagramLink()
	{
		Application.OpenURL(LocalizationSystem.instance.GetLocalizedText("instagram_url"));
	}

	public void OpenTelegramLink()
	{
		Application.OpenURL(LocalizationSystem.instance.GetLocalizedText("telegram_url"));
	}

	public void OpenTwitterLink()
	{
		Application.OpenURL("https://twitter.com/example_studio");
	}

	public void ClaimReward( string reward)
	{
		SendWsCommand.ClaimAssetBundleReward(reward);
	}

	public void SendCommand(string command)
	{
		SendWsCommand.SendCommandFromAssetBundle(command);
	}

	public void PlayAssetBundleSoundEffect()
	{
		if (this.gameObject.GetComponent<AudioSource>() != null)
		{
			this.gameObject.GetComponent<AudioSource>().Play();
		}
	}

	public void OpenCoinShop()
	{
		// Each shop and popup opener looks up its target by tag on every call, so a scene without
		// that tag gives a null reference here.
		GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenCoinShop(false);
	}

	public void OpenAvatarShop()
	{
		GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenAvatarShop(false);
	}

	public void OpenStickerShop()
	{
		GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenStickerShop();
	}

	public void OpenInviteFriend()
	{
		GameObject.FindGameObjectWithTag("InviteFriend").GetComponent<PrepareInviteFriend>().OpenInviteFriendCanvasAction();
	}

	public void OpenRegisterEmailPopup()
	{
		GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>().ShowRegisterPopup();
	}

	public void SendAnalyticEventToGameAnalytics(string _event)
	{
		GameAnalytics.NewDesignEvent(_event);
	}

	public void SendAnalyticEventToFlurry(string _event)
	{
		Dictionary<string, string> flurryDic = new Dictionary<string, string>();
		flurryDic.Add("name", _event);
		FlurrySDK.Flurry.LogEvent("assetBundle", flurryDic);
	}

	public void SendAnalyticEventToFirebase(string _event)
	{
		if(PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
		{
			// Runs only when Firebase is usable and the build is a release build. Colons become
			// underscores, so "shop:open" is logged as "shop_open".
			Firebase.Analytics.FirebaseAnalytics.LogEvent(_event.Replace(':','_'));
		}
	}

	public void OpenNewLeaderboard()
	{
		newLeaderboardController.ShowNewLeaderboard();
	}

	public void SetSnapScrollToSpecificRoom(int id)
	{
		// Turns a room id into its position in PrepareMainMenu._roomId before scrolling. With ids
		// {3, 7, 9}, id 7 scrolls to index 1; an unknown id or a null array does nothing.
		if(PrepareMainMenu._roomId != null)
		{
			int targetIndex = -1;
			for(int i = 0; i < PrepareMainMenu._roomId.Length; i++)
			{
				if(PrepareMainMenu._roomId[i] == id)
				{
					targetIndex = i;
					break;
				}
			}
			
			if(targetIndex != -1)
			{
				snapScrolling.SetMenuToProperRoomPosition(targetIndex);
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		inAppStore = GameObject.FindGameObjectWithTag("IAP").GetComponent<InAppStore>();
		snapScrolling = GameObject.FindGameObjectWithTag("SnapScroll").GetComponent<SnapScrolling>();
		newLeaderboardController = GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>();
		PlayAssetBundleSoundEffect();
	}

}
