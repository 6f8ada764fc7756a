/*
 * Builds JSON command messages by string concatenation and sends them as text over the shared
 * WebSocket that WebSocketTest.GetWebSocketInstance returns. Every method is static, so callers
 * use the class without an instance or shared state here. Each sender fetches the socket again,
 * sends nothing when it is null, and some also require an Open ReadyState through
 * ConnectionIsOpen. Most messages are objects whose "comm" field names the command, with arguments
 * spliced in; only email and username values pass through EscapeJson. Login, sign-in and recovery
 * messages also read ClientTimeZone and SessionStartForAnalytics from WebSocketTest and the device
 * identifier from Unity's SystemInfo.
 */
using UnityEngine;
using System;
using WebSocketSharp;

/// <summary>
/// Declares no fields, so nothing persists between calls; each call depends only on its arguments
/// and what WebSocketTest exposes at that moment.
/// </summary>
public class SendWsCommand : MonoBehaviour {
	/// <summary>
	/// Reads ReadyState straight from the shared instance without a null check, so callers test for
	/// a null instance first; the &amp;&amp; in callers short-circuits so this runs only once the
	/// instance exists.
	/// </summary>
	public static bool ConnectionIsOpen()
	{
		// Connecting, Closing and Closed all yield false, so gated senders drop their message
		// instead of sending on a socket that is not open.
		if(WebSocketTest.GetWebSocketInstance().ReadyState == WebSocketState.Open)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private static string EscapeJson(string value)
	{
		// A null input returns null; when concatenated into a message, a null string adds no
		// characters, so the field becomes "".
		if (value == null) return value;
		// Capacity starts at the input length and the builder grows when escapes lengthen the
		// text.
		var sb = new System.Text.StringBuilder(value.Length);
		foreach (char c in value)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Sends newStartSession as a fixed true, together with the device identifier and client
	/// timezone; deviceModel and marketName go between quotes without escaping.
	/// </summary>
	public static void CreateGuest(string deviceModel, string marketName){
		if (WebSocketTest.GetWebSocketInstance() != null) {
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"createGuest\",\"deviceModel\":\"" + deviceModel + "\",\"newStartSession\":true,\"market\":\"" + marketName + "\",\"deviceID\":\"" + SystemInfo.deviceUniqueIdentifier + "\",\"timezone\":\""+ WebSocketTest.ClientTimeZone +"\"}");
		}
	}

	/// <summary>
	/// Two message shapes depend on sessionStart: a session-start login carries device model,
	/// market, timezone and device identifier, while a plain login carries only the player, flags
	/// and access token.
	/// </summary>
	public static void LoginPlayer(string playerId, string accessToken, string deviceModel = null, string market = null, bool sessionStart = false) {
		// Because the branch is chosen by sessionStart, the sessionStart field is always true in
		// the first message and always false in the second.
		if (sessionStart) {
			if (WebSocketTest.GetWebSocketInstance () != null) {
				// playerId is inserted without quotes, so it must already be valid JSON literal
				// text such as 42; bool.ToString gives True or False, and ToLower turns it into
				// the JSON literal true or false.
				WebSocketTest.GetWebSocketInstance ().Send ("{\"comm\":\"loginPlayer\",\"playerID\":" + playerId + ",\"deviceModel\":\"" + deviceModel + "\",\"market\":\"" + market + "\",\"sessionStart\":" + sessionStart.ToString ().ToLower () + ",\"newStartSession\":"+ WebSocketTest.SessionStartForAnalytics.ToString ().ToLower() + ",\"accessToken\":\"" + accessToken + "\",\"timezone\":\""+ WebSocketTest.ClientTimeZone +"\",\"deviceID\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}");
			}
		} else {
			if (WebSocketTest.GetWebSocketInstance () != null) {
				// deviceModel and market are accepted but not sent on this path, so a call with
				// sessionStart false ignores them.
				WebSocketTest.GetWebSocketInstance ().Send ("{\"comm\":\"loginPlayer\",\"playerID\":" + playerId + ",\"sessionStart\":" + sessionStart.ToString ().ToLower () + ",\"newStartSession\":"+ WebSocketTest.SessionStartForAnalytics.ToString ().ToLower() + ",\"accessToken\":\"" + accessToken + "\"}");
			}
	
		}
	}

	/// <summary>
	/// The default "null" for _override is placed between quotes, so the server receives the
	/// four-letter string "null", not a JSON null.
	/// </summary>
	public static void GoogleSignIn(string playerId,string email ,string accessToken, string deviceModel, string market,string _override = "null") {
		if (WebSocketTest.GetWebSocketInstance () != null) {
			// Only email is escaped here; playerId goes in unquoted like in LoginPlayer, and the
			// remaining strings go between quotes as given.
			WebSocketTest.GetWebSocketInstance ().Send ("{\"comm\":\"googleSignIn\",\"playerID\":" + playerId + ",\"deviceModel\":\"" + deviceModel + "\",\"email\":\""+EscapeJson(email)+"\",\"market\":\"" + market + "\",\"accessToken\":\"" + accessToken + "\",\"timezone\":\""+ WebSocketTest.ClientTimeZone +"\",\"override\":\""+ _override +"\"" +",\"deviceID\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}");
		}
	}

	public static void RollDice()
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"rollDice\"}");
		}
	}
	/// <summary>
	/// Each move becomes one array element {"piece": {"type":T, "id":I}, "steps":S}; the overloads
	/// differ only in how many moves (one to four) they put in the moves array. For example (1, 2,
	/// 5) sends {"comm":"moveAllPiece","moves":[{"piece": {"type":1, "id":2}, "steps":5}]}.
	/// </summary>
	public static void MoveAllPiece(int piece1Type, int piece1Id, int piece1Steps)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"moveAllPiece\",\"moves\":[{\"piece\": {\"type\":"+piece1Type.ToString()+", \"id\":"+piece1Id.ToString()+"}, \"steps\":" + piece1Steps.ToString() + "}]}");
		}
	}

	/// <summary>
	/// Same element shape as the single-move overload; array order follows argument order, so the
	/// first triple is the first move listed.
	/// </summary>
	public static void MoveAllPiece(int piece1Type, int piece1Id, int piece1Steps, int piece2Type, int piece2Id, int piece2Steps)
	{
		if (WebSocketTest.GetWebSocketInstance () != null) {
			WebSocketTest.GetWebSocketInstance ().Send ("{\"comm\":\"moveAllPiece\",\"moves\":[{\"piece\": {\"type\":" + piece1Type.ToString () + ", \"id\":" + piece1Id.ToString () + "}, \"steps\":" + piece1Steps.ToString () + "}, {\"piece\": {\"type\":" + piece2Type.ToString () + ", \"id\":" + piece2Id.ToString () + "}, \"steps\":" + piece2Steps.ToString () + "}]}");
		}
	}

	public static void MoveAllPiece(int piece1Type, int piece1Id, int piece1Steps, int piece2Type, int piece2Id, int piece2Steps, int piece3Type, int piece3Id, int piece3Steps)
	{
		if (WebSocketTest.GetWebSocketInstance () != null) {
			WebSocketTest.GetWebSocketInstance ().Send ("{\"comm\":\"moveAllPiece\",\"moves\":[{\"piece\": {\"type\":" + piece1Type.ToString () + ", \"id\":" + piece1Id.ToString () + "}, \"steps\":" + piece1Steps.ToString () + "}, {\"piece\": {\"type\":" + piece2Type.ToString () + ", \"id\":" + piece2Id.ToString () + "}, \"steps\":" + piece2Steps.ToString () + "}, {\"piece\": {\"type\":" + piece3Type.ToString () + ", \"id\":" + piece3Id.ToString () + "}, \"steps\":" + piece3Steps.ToString () + "}]}");
		}
	}

	public static void MoveAllPiece(int piece1Type, int piece1Id, int piece1Steps, int piece2Type, int piece2Id, int piece2Steps, int piece3Type, int piece3Id, int piece3Steps, int piece4Type, int piece4Id, int piece4Steps)
	{
		if (WebSocketTest.GetWebSocketInstance () != null) {
			WebSocketTest.GetWebSocketInstance ().Send ("{\"comm\":\"moveAllPiece\",\"moves\":[{\"piece\": {\"type\":" + piece1Type.ToString () + ", \"id\":" + piece1Id.ToString () + "}, \"steps\":" + piece1Steps.ToString () + "}, {\"piece\": {\"type\":" + piece2Type.ToString () + ", \"id\":" + piece2Id.ToString () + "}, \"steps\":" + piece2Steps.ToString () + "}, {\"piece\": {\"type\":" + piece3Type.ToString () + ", \"id\":" + piece3Id.ToString () + "}, \"steps\":" + piece3Steps.ToString () + "}, {\"piece\": {\"type\":" + piece4Type.ToString () + ", \"id\":" + piece4Id.ToString () + "}, \"steps\":" + piece4Steps.ToString () + "}]}");
		}
	}

	/// <summary>
	/// piece is sent as a quoted string, unlike MoveAllPiece, which sends numeric type and id
	/// fields.
	/// </summary>
	public static void MovePiece(string piece)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"movePiece\",\"piece\":\"" + piece + "\"}");
		}
	}

	/// <summary>
	/// room becomes the numeric queueID, and 0 is sent when no room is given.
	/// </summary>
	public static void PlayRandom(int room = 0)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"playRandom\",\"queueID\":" + room + "}");
		}
	}

	/// <summary>
	/// rematch is inserted without quotes, so it must be a JSON literal such as true or false; the
	/// default "false" yields "rematch":false.
	/// </summary>
	public static void PlayRandom(string rematch = "false")
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"playRandom\",\"rematch\":" + rematch + "}");
		}
	}

	/// <summary>
	/// skipTutorial is likewise spliced in unquoted, so it must be the literal text true or false.
	/// </summary>
	public static void PlayTutorial(string skipTutorial = "false")
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"playTutorial\",\"skipTutorial\":" + skipTutorial + "}");
		}
	}

	public static void CancelPlayRandom()
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"leaveQueue\"}");
		}
	}

	/// <summary>
	/// Sends the same payload shape as MovePiece with a different command name.
	/// </summary>
	public static void ValidateMove(string piece)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"validateMove\",\"piece\":\"" + piece + "\"}");
		}
	}

	/// <summary>
	/// playerId is unquoted, matching how LoginPlayer sends the same field.
	/// </summary>
	public static void ReconnectInGame(string playerId)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"reconnect\",\"playerID\":" + playerId + "}");
		}
	}

	//SHOP

	public static void BuyAvatar(string avatar)
	{
		// Shop commands are sent only while the socket is open; avatar is inserted unquoted, so it
		// must be JSON literal text such as a number.
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen())
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"buyAvatar\",\"avatar\":" + avatar + "}");
		}
	}

	public static void UseAvatar(string avatar)
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen())
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"useAvatar\",\"avatar\":" + avatar + "}");
		}
	}

	/// <summary>
	/// sticker goes in unquoted like avatar; days is an int and so is always a plain number.
	/// </summary>
	public static void BuySticker(string sticker, int days)
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen())
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"buySticker\",\"sticker\":" + sticker + ",\"days\":" + days + "}");
		}
	}

	//GOLD SHOP

	public static void PurchaseCoinPackage(int packId)
	{
		// Gated only on the instance existing, not on its ready state.
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"purchasePackage\",\"package\":" + packId + "}");
		}
	}

	/// <summary>
	/// Forwards a store product id, purchase token and market name as quoted strings; the two
	/// methods below build the same shape and differ only in the comm value.
	/// </summary>
	public static void CheckPurchase(string bazaarProductId, string bazaarPurchaseToken, string marketName)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"checkPurchase\",\"product\":\"" + bazaarProductId + "\",\"purchase\":\"" + bazaarPurchaseToken + "\",\"market\":\"" + marketName + "\"}");
		}
	}

	public static void CheckInappPurchase(string bazaarProductId, string bazaarPurchaseToken, string marketName)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"checkInappPurchase\",\"product\":\"" + bazaarProductId + "\",\"purchase\":\"" + bazaarPurchaseToken + "\",\"market\":\"" + marketName + "\"}");
		}
	}

	/// <summary>
	/// The method name differs from the command sent, which is purchaseSpinner.
	/// </summary>
	public static void CheckSpinnerPurchase(string bazaarProductId, string bazaarPurchaseToken, string marketName)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"purchaseSpinner\",\"product\":\"" + bazaarProductId + "\",\"purchase\":\"" + bazaarPurchaseToken + "\",\"market\":\"" + marketName + "\"}");
		}
	}

	public static void StartTurn()
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"startTurn\"}");
		}
	}
	
	/// <summary>
	/// Both values are ints, so the message carries numbers, not text.
	/// </summary>
	public static void ChatMessage(int message, int packId)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"chatMessage\",\"message\":" + message + ",\"packId\":" + packId + "}");
		}
	}

	/// <summary>
	/// version is inserted unquoted, so it must be valid JSON literal text such as a number.
	/// </summary>
	public static void CheckUpdate(string version)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"checkUpdate\",\"version\":" + version + "}");
		}
	}

	public static void LeaveMatch()
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen()) {
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"leaveMatch\"}");
		}
	}

	/// <summary>
	/// version and bundleVersion go in unquoted, so each must be JSON literal text; isEditor
	/// reports whether the app is running in the Unity editor.
	/// </summary>
	public static void GetProfile(string version, string bundleVersion)
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen()) {
			// Application.isEditor is lowercased from True or False into a JSON boolean.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"getProfile\",\"version\":" + version + ",\"bundleVersion\":" + bundleVersion + ",\"isEditor\":" + Application.isEditor.ToString().ToLower() + "}");
		}
	}

	public static void GetLeaderboard()
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen()) {
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"getLeaderBoard\"}");
		}
	}

	/// <summary>
	/// claimType is quoted without escaping.
	/// </summary>
	public static void ClaimReward(string claimType)
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen()) {
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"claimReward\",\"reward\":\"" + claimType + "\"}");
		}
	}

	/// <summary>
	/// Reuses the claimReward command with reward fixed to "assetBundle", carrying the caller's
	/// value in assetCoin.
	/// </summary>
	public static void ClaimAssetBundleReward (string reward)
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen()) {
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"claimReward\",\"reward\":\"assetBundle\",\"assetCoin\":\"" + reward + "\"}");
		}
	}

	/// <summary>
	/// Sends command exactly as given, so the caller supplies a complete message; nothing is added
	/// or checked apart from the open-connection gate.
	/// </summary>
	public static void SendCommandFromAssetBundle (string command)
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen()) {
			WebSocketTest.GetWebSocketInstance().Send(command);
		}
	}

	/// <summary>
	/// claimType is sent in the notifCoin field, and only a non-null instance is required.
	/// </summary>
	public static void ClaimNotification(string claimType)
	{
		if (WebSocketTest.GetWebSocketInstance () != null) {
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"claimNotification\",\"notifCoin\":\"" + claimType + "\"}");
		}
	}

	public static void RequestDouble()
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"requestDouble\"}");
		}
	}

	/// <summary>
	/// response is sent as a quoted string.
	/// </summary>
	public static void ResponseDouble(string response)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"responseDouble\",\"response\":\"" + response + "\"}");
		}
	}

	public static void ResetLevelUp()
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"resetLevelUp\"}");
		}
	}

	public static void SkipTutorial()
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"skipTutorial\"}");
		}
	}

    public static void ResetShowComment()
    {
        if (WebSocketTest.GetWebSocketInstance() != null)
        {
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"resetShowComment\"}");
        }
    }

	public static void ResetShowRegister()
	{
		if (WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"resetShowRegister\"}");
		}
	}

    /// <summary>
    /// Sends the same command as ResetShowComment plus accepted, which is the quoted string "true",
    /// not a JSON boolean.
    /// </summary>
    public static void ResetShowCommentAccepted()
    {
        if (WebSocketTest.GetWebSocketInstance() != null)
        {
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"resetShowComment\",\"accepted\":\"true\"}");
        }
    }

	/// <summary>
	/// The username is escaped, so quotes, backslashes and control characters in a typed name do
	/// not break the JSON.
	/// </summary>
	public static void ChangeUserName(string username)
	{
		if (WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"changeUsername\",\"name\":\""+EscapeJson(username)+"\"}");
		}
	}

	public static void ViewAsset(int assetId)
	{
		if (WebSocketTest.GetWebSocketInstance () != null && ConnectionIsOpen ()) {
			WebSocketTest.GetWebSocketInstance ().Send ("{\"comm\":\"viewAsset\",\"assetId\":" + assetId.ToString() + "}");
		}
	}

    public static void GetCompetitionLeaderBoard()
    {
        if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
        {
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"getCompetitionLeaderBoard\"}");
        }
    }

	//Register 
	public static void RegisterPlayer(string email)
	{
		// email is escaped before it is placed between quotes.
		if (WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"registerPlayer\",\"email\":\""+ EscapeJson(email) +"\"}");
		}
	}
	/// <summary>
	/// code is inserted unquoted, so it must be numeric text, for example 123456; the device
	/// identifier is sent alongside it.
	/// </summary>
	public static void VerifyEmail(string code)
	{
		if (WebSocketTest.GetWebSocketInstance() != null)
		{
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"verifyEmail\",\"code\":" + code + ",\"deviceID\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}");
		}
	}

    //recover
	public static void RecoverPlayer(string email)
	{
		// Like RegisterPlayer, only the email is sent, escaped.
		if (WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"recoverPlayer\",\"email\":\"" + EscapeJson(email) + "\"}");
		}
	}

	//recover
	public static void VerifyRecoveryEmail(string code, string email, string market)
	{
		// Carries the same session-start fields as CreateGuest (timezone, device identifier,
		// newStartSession true) plus the code, market and escaped email.
		if (WebSocketTest.GetWebSocketInstance() != null)
		{
			// code goes in unquoted as in VerifyEmail, while market is quoted without escaping.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"verifyRecoveryEmail\",\"code\":" + code + ",\"market\":\"" + market + "\",\"email\":\"" + EscapeJson(email) + "\",\"deviceID\":\"" + SystemInfo.deviceUniqueIdentifier + "\",\"timezone\":\"" + WebSocketTest.ClientTimeZone + "\",\"newStartSession\":true}");
		}
	}

	public static void RematchRequest()
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"rematchRequest\"}");
		}
	}

	//VITRIN
	public static void CheckLastOrder()
	{
		// Requires an open connection, like the other storefront calls below.
		if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"checkLastOrder\"}");
		}
	}

	public static void ClaimFreeOffer(string offer)
	{
		if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"claimFreeOffer\",\"offer\":\""+ offer +"\"}");
		}
	}

	public static void RematchResponse(string response)
	{
		if(WebSocketTest.GetWebSocketInstance() != null)
		{
			// response is spliced in unquoted as accepted, so it must be a JSON literal such as
			// true or false.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"rematchResponse\",\"accepted\":" + response + "}");
		}
	}

	public static void VerifyInvitation(int code)
	{
        if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
        {
            // code is an int, so it is always sent as a number.
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"verifyInvitation\",\"code\":" + code + "}");
        }
	}

	public static void ViewInviteNotification()
	{
        if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"viewInviteNotification\"}");
		}
	}

    public static void SetABTestGroup(string abTestGroup)
    {
        if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
        {
            // abTestGroup becomes the unquoted realPlayer value and must be JSON literal text.
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"setTestGroup\",\"realPlayer\":" + abTestGroup + "}");
        }
    }

	public static void SetVitrinStatus(int startTimestamp, int endTimestamp, int competitionStartTimestamp,int competitionEndTimestamp)
	{
		if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			// All four timestamps are ints and are sent as plain numbers in argument order.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"setVitrinTimestamps\",\"startTimestamp\":" + startTimestamp + ",\"endTimestamp\":" + endTimestamp + ",\"competitionStartTimestamp\":" + competitionStartTimestamp + ",\"competitionEndTimestamp\":" + competitionEndTimestamp + "}");
		}
	}

	public static void SetAGMVideoAdType(string agmVideoAdType)
	{
		if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"setAGMVideoAdType\",\"agm_videoAdType\":\"" + agmVideoAdType + "\"}");
		}
	}

	public static void SetSpenderStatus(string isSpender)
	{
		if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			// isSpender is unquoted, so it must be a JSON literal such as true or false.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"setSpenderStatus\",\"isSpender\":" + isSpender + "}");
		}
	}

	public static void SendRemote(string command, string value)
	{
		if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			// Both command and value come from the caller: command becomes the comm name itself
			// and value is quoted, with neither escaped.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"" + command + "\",\"value\":\"" + value + "\"}");
		}
	}

	/// <summary>
	/// showTime is sent as lastStartedOfferShowTime and timeRemained as lastStartedOfferDuration;
	/// every string argument is quoted without escaping, and time is the only number, placed last.
	/// </summary>
	public static void StartSpecialOffer(string id, string offer, string productName, string showTime, string timeRemained, double time, string initPrice, string currentPrice, string discountPercent, string offerType, string coinValue, string bundleText, string bundleType, string bundleIds, string sureToCloseOffer, string assetIndex, string notifEnabled, string boxLabelText)
	{
		if (WebSocketTest.GetWebSocketInstance() != null && ConnectionIsOpen())
		{
			// InvariantCulture keeps the decimal point as a dot, so 2.5 is sent as 2.5 even on a
			// device whose locale writes 2,5, which would be invalid in JSON.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"startSpecialOffer\",\"id\":\"" + id + "\",\"offer\":\"" + offer + "\",\"product\":\"" + productName + "\",\"lastStartedOfferShowTime\":\"" + showTime + "\",\"lastStartedOfferDuration\":\"" + timeRemained + "\",\"initPrice\":\"" + initPrice + "\",\"currentPrice\":\"" + currentPrice + "\",\"discountPercent\":\"" + discountPercent + "\",\"offerType\":\"" + offerType + "\",\"coinValue\":\"" + coinValue + "\",\"bundleText\":\"" + bundleText + "\",\"bundleType\":\"" + bundleType + "\",\"bundleIds\":\"" + bundleIds + "\",\"sureToCloseOffer\":\"" + sureToCloseOffer + "\",\"assetIndex\":\"" + assetIndex + "\",\"notifEnabled\":\"" + notifEnabled + "\",\"boxLabelText\":\"" + boxLabelText + "\",\"time\":" + time.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}");
		}
	}

    public static void SetGoogleAId(string googleAId)
    {
        if (WebSocketTest.GetWebSocketInstance() != null)
        {
            // Gated on the instance only; the id is quoted without escaping.
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"setGoogleAId\",\"googleAId\":\"" + googleAId + "\"}");
        }
    }

    public static void EndSession()
    {
        if (WebSocketTest.GetWebSocketInstance() != null)
        {
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"endSession\"}");
        }
    }

    public static void SetLeaderboardState(string stateId)
    {
        if (WebSocketTest.GetWebSocketInstance() != null)
        {
            // stateId goes in unquoted, so it must be JSON literal text such as a number.
            WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"setState\",\"state\":"+stateId+"}");
        }
    }

	public static void ViewToolTip(string tooltipName)
	{
		if (WebSocketTest.GetWebSocketInstance() != null)
		{
			// The tooltip name is quoted without escaping.
			WebSocketTest.GetWebSocketInstance().Send("{\"comm\":\"viewToolTip\",\"tooltip\":\""+ tooltipName +"\"}");
		}
	}

	/// <summary>
	/// Sends a two-byte binary frame through the byte-array Send overload instead of a text
	/// message; the array is allocated even when no socket exists.
	/// </summary>
	public static void PingServer ()
	{
        byte[] pingData = new byte[2];
        if (WebSocketTest.GetWebSocketInstance() != null)
        {
            WebSocketTest.GetWebSocketInstance().Send(pingData);
        }
	}
}
