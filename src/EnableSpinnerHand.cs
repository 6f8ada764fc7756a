/*
 * Activates the serialized spinner hand object on request.
 */
using UnityEngine;

public class EnableSpinnerHand : MonoBehaviour
{
    [SerializeField]
    private GameObject _spinnerHandGameObject;

    public void EnableSpinnerHandImage()
    {
        _spinnerHandGameObject.SetActive(value: true);
    }
}
