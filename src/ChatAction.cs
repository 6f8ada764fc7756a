/*
 * Shows a chat bubble for the local player or the opponent, either as an emoji image or as sticker
 * text. The two methods work the same way, each on its own bubble objects.
 */
using TMPro;
using UnityEngine;
using RTLTMPro;
using UnityEngine.UI;

public class ChatAction : MonoBehaviour {

	[SerializeField]
	private GameObject clientChatBubbleGameObject;
	[SerializeField]
	private Image clientChatBubbleEmojiImage;
	[SerializeField]
	private RTLTextMeshPro clientChatBubbleStickerText;
	[SerializeField]
	private GameObject opponentChatBubbleGameObject;
	[SerializeField]
	private Image opponentChatBubbleEmojiImage;
	[SerializeField]
	private RTLTextMeshPro opponentChatBubbleStickerText;
	[SerializeField]
	private Sprite[] emojiSprites;

	public void SetClientChat(int StickerCode,int packId)
	{
		clientChatBubbleGameObject.SetActive (true);
		// Replays the bubble animation from its start, so a new message restarts it even when the
		// bubble is already showing.
		clientChatBubbleGameObject.GetComponent<Animator> ().Play ("ChatBubbleAnimation", -1, 0.0f);	

		// Pack 0 means an emoji: StickerCode indexes emojiSprites directly, the image gets a fixed
		// size and offset, and the text is hidden.
		if (packId == 0)
		{
			clientChatBubbleEmojiImage.sprite = emojiSprites [StickerCode];
			clientChatBubbleEmojiImage.rectTransform.sizeDelta = new Vector2(36f,36f);
			clientChatBubbleEmojiImage.rectTransform.anchoredPosition = new Vector2(-2f,4.6f);
			clientChatBubbleEmojiImage.gameObject.SetActive (true);
			clientChatBubbleStickerText.gameObject.SetActive (false);
		}
		else
		{
			clientChatBubbleStickerText.gameObject.SetActive (true);
			clientChatBubbleEmojiImage.gameObject.SetActive (false);	

			// Text packs are 1-based, so packId 2 reads row 1 of StickersTextJsonData, and
			// StickerCode then picks the entry in that row.
			clientChatBubbleStickerText.text = ChatPopupController.StickersTextJsonData [packId-1] [StickerCode].ToString();

			// On the global Google Play market, the sticker text is set to size 12 before the
			// localized font is applied.
			if (WebSocketTest.CurrentMarketName.Equals (WebSocketTest.GlobalGooglePlayMarketName))
			{
				clientChatBubbleStickerText.fontSize = 12;
			}

			LocalizationSystem.instance.SetLocalizedFont (clientChatBubbleStickerText);
		}

	}

	public void SetOpponentChat(int StickerCode,int packId)
	{
		opponentChatBubbleGameObject.SetActive (true);
		opponentChatBubbleGameObject.GetComponent<Animator> ().Play ("ChatBubbleAnimation", -1, 0.0f);

		if (packId == 0)
		{
			opponentChatBubbleEmojiImage.sprite = emojiSprites [StickerCode];
			opponentChatBubbleEmojiImage.rectTransform.sizeDelta = new Vector2(36f,36f);
			opponentChatBubbleEmojiImage.rectTransform.anchoredPosition = new Vector2(-2f,4.6f);
			opponentChatBubbleEmojiImage.gameObject.SetActive (true);
			opponentChatBubbleStickerText.gameObject.SetActive (false);
		}
		else
		{
			opponentChatBubbleStickerText.gameObject.SetActive (true);
			opponentChatBubbleEmojiImage.gameObject.SetActive (false);	

			opponentChatBubbleStickerText.text = ChatPopupController.StickersTextJsonData[packId-1] [StickerCode].ToString();

			if (WebSocketTest.CurrentMarketName.Equals (WebSocketTest.GlobalGooglePlayMarketName))
			{
				opponentChatBubbleStickerText.fontSize = 12;
			}

			LocalizationSystem.instance.SetLocalizedFont (opponentChatBubbleStickerText);
		}

	}

}
