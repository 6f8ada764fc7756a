/*
 * Backs the settings toggles for music and sound effects. Each Change method flips a flag in the
 * stored player data, saves it, swaps the toggle sprite, and logs an analytics event whose name
 * depends on whether the game scene is active. The Update methods only redraw a sprite from the
 * stored flag. Start runs them after loading and playing the localized main music clip, which it
 * does only in the main scene and only when music is enabled. GameAnalytics is always called,
 * Flurry only when WebSocketTest.IsRelease is set, and Firebase only when
 * PrepareMainMenu.CanUseFireBase is also set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using UnityEngine.SceneManagement;


public class SoundController : MonoBehaviour
{
    [SerializeField] private Sprite _enableToggleSprite;

    [SerializeField] private Sprite _disableToggleSprite;

    [SerializeField] private Image _musicToggleImage;

    [SerializeField] private Image _soundEffectToggleImage;

    [SerializeField] private AudioSource _mainMusicAudioSource;

    [SerializeField] private AudioSource _gameMusicAudioSource;

    public void ChangeMusicState()
    {
        // Chooses the event names below: the settingInGame names in the game scene, the plain ones
        // elsewhere.
        bool isOnGameScene =  SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);
        // The stored flag decides the direction, not the sprite, so a sprite that is out of step
        // with the data gets corrected by this toggle.
        if (GameData.GetPlayerDataInstance().PlayMusic)
        {
            _musicToggleImage.sprite = _disableToggleSprite;
            BackgammonJsonData data = GameData.GetPlayerDataInstance();
            data.PlayMusic = false;
            GameData.SaveJson(data);
            if(_mainMusicAudioSource != null) _mainMusicAudioSource.Stop();
            // Muting stops the main track but only silences the game track, which keeps playing,
            // so unmuting can later tell whether it still runs.
            if(_gameMusicAudioSource != null) _gameMusicAudioSource.volume = 0;
            if (isOnGameScene)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("settingInGame:muteMusic");
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)  FirebaseAnalytics.LogEvent("settingInGame_muteMusic");
                if(WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("settingInGame:muteMusic");
            }else
            {
                // Outside the game scene the mute event is sent to GameAnalytics with a value of
                // 1, while the in-game mute call passes no value.
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("musicMute", 1);
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease) FirebaseAnalytics.LogEvent("musicMute");
                if (WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("musicMute");
            }
        }
        else
        {
            _musicToggleImage.sprite = _enableToggleSprite;
            
            BackgammonJsonData data = GameData.GetPlayerDataInstance();
            data.PlayMusic = true;
            GameData.SaveJson(data);
            // AudioSource.Play restarts the main clip from its beginning.
            if(_mainMusicAudioSource != null) _mainMusicAudioSource.Play();
            if (_gameMusicAudioSource != null)
            {
                // A game track that has stopped is started again with Play. One still playing
                // silently after a mute is made audible at volume 0.2 and rewound to time 0.
                if (!_gameMusicAudioSource.isPlaying)
                {
                    _gameMusicAudioSource.Play();
                }
                else
                {
                    _gameMusicAudioSource.volume = 0.2f;
                    _gameMusicAudioSource.time = 0;
                }
            }
            if (isOnGameScene)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("settingInGame:unmuteMusic");
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease) FirebaseAnalytics.LogEvent("settingInGame_unmuteMusic");
                if (WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("settingInGame:unmuteMusic");
                
            }else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("musicUnmute");
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease) FirebaseAnalytics.LogEvent("musicUnmute");
                if (WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("musicUnmute");
            }
        }
    }

    public void ChangeSoundEffectState()
    {
        bool isOnGameScene =  SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);
        // Only the stored flag, the sprite and the analytics change here; unlike ChangeMusicState,
        // no AudioSource is touched.
        if (GameData.GetPlayerDataInstance().PlaySoundEffect)
        {
            _soundEffectToggleImage.sprite = _disableToggleSprite;
            BackgammonJsonData data = GameData.GetPlayerDataInstance();
            data.PlaySoundEffect = false;
            GameData.SaveJson(data);
            if (isOnGameScene)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("settingInGame:muteSFX");
                // The Firebase event names use an underscore where the GameAnalytics and Flurry
                // names use a colon.
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease) FirebaseAnalytics.LogEvent("settingInGame_muteSFX");
                if (WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("settingInGame:muteSFX");
            }else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("sfxMute", 1);
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease) FirebaseAnalytics.LogEvent("sfxMute");
                if (WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("sfxMute");
            }
        }
        else
        {
            _soundEffectToggleImage.sprite = _enableToggleSprite;
            
            BackgammonJsonData data = GameData.GetPlayerDataInstance();
            data.PlaySoundEffect = true;
            GameData.SaveJson(data);
            if (isOnGameScene)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("settingInGame:unmuteSFX");
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease) FirebaseAnalytics.LogEvent("settingInGame_unmuteSFX");
                if (WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("settingInGame:unmuteSFX");
            }else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("sfxUnmute", 1);
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease) FirebaseAnalytics.LogEvent("sfxUnmute");
                if (WebSocketTest.IsRelease) FlurrySDK.Flurry.LogEvent("sfxUnmute");
            }
        }
    }

    /// <summary>
    /// Redraws the music toggle from the stored flag without saving anything or changing playback.
    /// </summary>
    public void UpdateMusicState()
    {
        if (GameData.GetPlayerDataInstance().PlayMusic)
        {
            _musicToggleImage.sprite = _enableToggleSprite;
        }
        else
        {
            _musicToggleImage.sprite = _disableToggleSprite;
        }
    }

    public void UpdateSoundEffectState()
    {
        if (GameData.GetPlayerDataInstance().PlaySoundEffect)
        {
            _soundEffectToggleImage.sprite = _enableToggleSprite;
        }
        else
        {
            _soundEffectToggleImage.sprite = _disableToggleSprite;
        }
    }

    private void Start()
    {
        // Only in the main scene is the localized main track loaded and started here, which is the
        // one place this class assigns a clip.
        if(SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName))
        {
            _mainMusicAudioSource.clip = LocalizationSystem.instance.GetLocalizedAudioClip("Music/main");
            if(GameData.GetPlayerDataInstance().PlayMusic)
                _mainMusicAudioSource.Play();
        }
        // Runs in every scene, so both toggles show the saved state as soon as the menu appears.
        UpdateMusicState();
        UpdateSoundEffectState();
    }
}
