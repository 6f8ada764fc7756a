/*
 * Holds two shapes of the same per-player record: settings toggles, tutorial-completion flags,
 * identity and last purchase tokens. BackgammonData is written to a binary file by GameData.Save
 * and read back by GameData.Load. BackgammonJsonData is turned into JSON and kept in PlayerPrefs
 * by GameData.SaveJson, and it is what GameData.GetPlayerDataInstance hands to gameplay code. The
 * JSON shape carries every field of the binary one plus extra flags and strings for onboarding,
 * ads, splash and A/B state. Both constructors start a new player with music, sound and vibration
 * on, every tutorial flag they set false, and PlayCount at 1.
 */
using System;

/// <summary>
/// BinaryFormatter needs this attribute and stores the compiler-made backing fields of the
/// auto-properties below. Their names come from the property names, so renaming a property here
/// stops older playerInfo.dat files from restoring that value.
/// </summary>
[Serializable]
public class BackgammonData
{
	public bool FinishedNewDragTutorial;
	/// <summary>
	/// Starts at 1 in the constructor, not 0. CasualMove reads the JSON copy and blocks taps on
	/// PlayCount 2 while the small-dice drag tutorial is unfinished.
	/// </summary>
	public int PlayCount;

	public string PlayerId { get; set; }
	public string AccessToken { get; set; }
	public bool PlayMusic { get; set; }
	public bool PlaySoundEffect { get; set; }
	public bool PlayVibration { get; set; }
	public bool FinishedTutorial { get; set; }
	public bool SkippedTutorial { get; set; }
	public bool MainSceneTutorial { get; set; }
	public bool FinishedHitOpponentMohrehTutorial { get; set; }
	public bool FinishedHitByOpponentTutorial { get; set; }
	public bool FinishedEndGameExactPlaceTutorial { get; set; }
	public bool FinishedEndGameGreaterPlaceTutorial { get; set; }
	public bool FinishedEndGameLessPlaceTutorial { get; set; }
	public bool FinishedUndoButtonTutorial { get; set; }
	public bool FinishedDoubleButtonTutorial { get; set; }
	public bool FinishedDragTutorial { get; set; }
	public bool IncomingMohrehBlockedByOpponent { get; set; }
	public int ClientStickerId { get; set; }
	public bool FinishedTurnTimerTutorial { get; set; }
	public bool UserKnowRobotStuff { get; set; }
	public bool ChangedNameForEnterLeaderboard { get; set; }
	public bool LeaderboardUnlocked { get; set; }
	/// <summary>
	/// The constructor sets this one to null; LastSpinnerPurchaseToken is not assigned there and
	/// keeps the reference-type default, also null.
	/// </summary>
	public PurchaseToken LastPurchaseToken { get; set; }
	public PurchaseToken LastSpinnerPurchaseToken { get; set; }

	/// <summary>
	/// playerId and accessToken are stored as given, with no check for null or empty values.
	/// </summary>
	public BackgammonData(string playerId, string accessToken)
	{
		this.PlayerId = playerId;
		this.AccessToken = accessToken;
		this.PlayMusic = true;
		this.PlaySoundEffect = true;
		this.PlayVibration = true;
		this.FinishedTutorial = false;
		this.SkippedTutorial = false;
		this.MainSceneTutorial = false;
		this.ClientStickerId = 0;
		this.LastPurchaseToken = null;
		this.FinishedHitOpponentMohrehTutorial = false;
		this.FinishedHitByOpponentTutorial = false;
		this.FinishedEndGameExactPlaceTutorial = false;
		this.FinishedEndGameGreaterPlaceTutorial = false;
		this.FinishedEndGameLessPlaceTutorial = false;
		this.IncomingMohrehBlockedByOpponent = false;
		this.FinishedUndoButtonTutorial = false;
		this.FinishedDoubleButtonTutorial = false;
		this.FinishedDragTutorial = false;
		this.FinishedNewDragTutorial = false;
		this.ChangedNameForEnterLeaderboard = false;
		this.LeaderboardUnlocked = false;
		this.PlayCount = 1;
		this.FinishedTurnTimerTutorial = false;
		this.UserKnowRobotStuff = false;
	}
}

/// <summary>
/// JsonUtility writes only the public fields of a [Serializable] class, so every value here is a
/// public field rather than a property; a property added here would not reach PlayerPrefs.
/// </summary>
[Serializable]
public class BackgammonJsonData
{
	public string PlayerId;
	public string AccessToken;
	public bool PlayMusic;
	public bool PlaySoundEffect;
	public bool PlayVibration;
	public bool FinishedTutorial;
	public bool SkippedTutorial;
	public bool MainSceneTutorial;
	public bool FinishedHitOpponentMohrehTutorial;
	public bool FinishedHitByOpponentTutorial;
	public bool FinishedEndGameExactPlaceTutorial;
	public bool FinishedEndGameGreaterPlaceTutorial;
	public bool FinishedEndGameLessPlaceTutorial;
	public bool FinishedUndoButtonTutorial;
	public bool FinishedDoubleButtonTutorial;
	public bool FinishedDragTutorial;
	public bool FinishedNewDragTutorial;
	public bool FinishedChatButtonTutorial;
	public bool IncomingMohrehBlockedByOpponent;
	public int ClientStickerId;
	public int PlayCount;
	public bool FinishedTurnTimerTutorial;
	public bool FinishedDragForSmallDiceTutorial;
	public bool FinishedRollDiceAfterDragForSmallDiceTutorial;
	public bool FinishedAvatarShopOnBoarding;
	public bool UserKnowRobotStuff;
	public bool NoBazaarUser;
	public bool NoBazaarGoogleUser;
	public bool ChangedNameForEnterLeaderboard;
	public bool LeaderboardUnlocked;
	/// <summary>
	/// Set to 0 by the constructor, unlike PlayCount, which starts at 1.
	/// </summary>
	public int SessionNumber;
	public PurchaseToken LastPurchaseToken;
	public PurchaseToken LastSpinnerPurchaseToken;
	public string LastIAPAnalyticSendForGplayToken;
	public string PreferredAdService;
	public string VsABTestText;
	public string AgmShareButtonABTestState;
	public bool isSpinnerEnable;
	public string SplashURL;
	public int SplashVersion;
	public bool IsNewTaskBarEnabled;
	public bool NewLeaderboardGhavaninTooltipShown;
	public bool NewLeaderboardUserDetailTooltipShown;
	public bool InviteFriendTooltipShown;
	public string GplayRestrictionMode;

	/// <summary>
	/// Mirrors the BackgammonData constructor for the shared members and gives starting values to
	/// the extra ones: isSpinnerEnable starts true, AgmShareButtonABTestState starts as "def", and
	/// the other strings start null. FinishedRollDiceAfterDragForSmallDiceTutorial and
	/// LastSpinnerPurchaseToken are not assigned, so they keep false and null.
	/// </summary>
	public BackgammonJsonData(string playerId, string accessToken)
	{
		this.PlayerId = playerId;
		this.AccessToken = accessToken;
		this.PlayMusic = true;
		this.PlaySoundEffect = true;
		this.PlayVibration = true;
		this.FinishedTutorial = false;
		this.SkippedTutorial = false;
		this.MainSceneTutorial = false;
		this.ClientStickerId = 0;
		this.LastPurchaseToken = null;
		this.FinishedHitOpponentMohrehTutorial = false;
		this.FinishedHitByOpponentTutorial = false;
		this.FinishedEndGameExactPlaceTutorial = false;
		this.FinishedEndGameGreaterPlaceTutorial = false;
		this.FinishedEndGameLessPlaceTutorial = false;
		this.IncomingMohrehBlockedByOpponent = false;
		this.FinishedUndoButtonTutorial = false;
		this.FinishedDoubleButtonTutorial = false;
		this.FinishedDragTutorial = false;
		this.FinishedNewDragTutorial = false;
		this.FinishedAvatarShopOnBoarding = false;
		this.FinishedChatButtonTutorial = false;
		this.FinishedDragForSmallDiceTutorial = false;
		this.ChangedNameForEnterLeaderboard = false;
		this.LeaderboardUnlocked = false;
		this.PlayCount = 1;
		this.FinishedTurnTimerTutorial = false;
		this.UserKnowRobotStuff = false;
		this.LastIAPAnalyticSendForGplayToken = null;
		this.NoBazaarUser = false;
		this.NoBazaarGoogleUser = false;
		this.SessionNumber = 0;
		this.PreferredAdService = null;
		this.VsABTestText = null;
		this.AgmShareButtonABTestState = "def";
		this.isSpinnerEnable = true;
		this.SplashURL = null;
		this.SplashVersion = 0;
		this.IsNewTaskBarEnabled = false;
		this.NewLeaderboardGhavaninTooltipShown = false;
		this.NewLeaderboardUserDetailTooltipShown = false;
		this.InviteFriendTooltipShown = false;
		this.GplayRestrictionMode = null;
	}
}
