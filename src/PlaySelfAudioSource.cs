/*
 * Plays or stops this object's AudioSource, only when the saved player data has PlaySoundEffect on
 * and an AudioSource component is present.
 */
using UnityEngine;

public class PlaySelfAudioSource : MonoBehaviour
{
    public void PlayMyAudio()
    {
        if (GameData.GetPlayerDataInstance().PlaySoundEffect && base.gameObject.GetComponent<AudioSource>() != null)
        {
            base.gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void StopMyAudio()
    {
        if (GameData.GetPlayerDataInstance().PlaySoundEffect && base.gameObject.GetComponent<AudioSource>() != null)
        {
            base.gameObject.GetComponent<AudioSource>().Stop();
        }
    }
}
