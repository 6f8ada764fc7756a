/*
 * Sets the outside piece images for both sides by colour. When this client is host, its pieces use
 * the white down sprite and the opponent's the black up sprite; otherwise they get black down and
 * white up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CorrectOutSideSprites : MonoBehaviour
{
    [SerializeField] private Image[] clientOutside;
    [SerializeField] private Image[] opponentOutside;
    [HideInInspector] public Sprite WhiteDownSprite;
    [HideInInspector] public Sprite WhiteUpSprite;
    [HideInInspector] public Sprite BlackDownSprite;
    [HideInInspector] public Sprite BlackUpSprite;

    public void CorrectOutSideMohrehSprites()
    {
        DebugPrint.print("CorrectOutSideMohrehSprites");
        if (RecieveWsCommand.isClientHost())
        {
            // Exactly 15 entries per side are set, so both arrays need at least 15 images; the
            // four public sprites must be assigned before the call.
            for (int i = 0; i < 15; i++)
            {
                clientOutside[i].sprite = WhiteDownSprite;
                opponentOutside[i].sprite = BlackUpSprite;
            }
        }
        else
        {
            for (int i = 0; i < 15; i++)
            {
                clientOutside[i].sprite = BlackDownSprite;
                opponentOutside[i].sprite = WhiteUpSprite;
            }
        }
    }
}
