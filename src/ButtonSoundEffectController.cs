/*
 * PlaySoundEffect plays the first AudioSource on this object and PlayTabSoundEffect the second,
 * each only while the saved sound-effect setting is on.
 */
using UnityEngine;

public class ButtonSoundEffectController : MonoBehaviour {

	public void PlaySoundEffect()
	{
		if (GameData.GetPlayerDataInstance().PlaySoundEffect) 
		{
			gameObject.GetComponents<AudioSource>()[0].Play();
		}
	}

	public void PlayTabSoundEffect()
	{
		if (GameData.GetPlayerDataInstance().PlaySoundEffect) 
		{
			gameObject.GetComponents<AudioSource>()[1].Play();
		}
	}
}
