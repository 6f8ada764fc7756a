/*
 * Called from an animation event; it tells the linked SmartVitrinController to show the next item.
 */
using UnityEngine;

public class SmartVitrinAnimationTrigger : MonoBehaviour
{
    [SerializeField] SmartVitrinController smartVitrinController;

    public void PlayNext()
    {
        smartVitrinController.PlaySmartVitrin();
    }
}
