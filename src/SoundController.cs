/*
 * Applies two stored on/off flags to MasterAudio. Awake sets master and playlist volume from them,
 * and the SwitchSoundState and SwitchMusicState events invert the matching flag and reapply it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using UnityEngine;

public class SoundController : MonoBehaviour
{

    private void Awake()
    {
        Messenger.AddListener(GameEvents.SwitchSoundState.ToString(), SoundSwitch);
        Messenger.AddListener(GameEvents.SwitchMusicState.ToString(), MusicSwitch);
        SetSound();
        SetMusic();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener(GameEvents.SwitchSoundState.ToString(), SoundSwitch);
        Messenger.RemoveListener(GameEvents.SwitchMusicState.ToString(), MusicSwitch);
    }

    private void SoundSwitch()
    {
        Eprefs.InvertBool(SK.SoundState);
        SetSound();
    }

    private void MusicSwitch()
    {
        Eprefs.InvertBool(SK.MusicState);
        SetMusic();
    }

    private void SetSound()
    {
        ObscuredBool state = Eprefs.GetBool(SK.SoundState, false);
        // A true flag means muted: true gives volume 0, and the default false gives full volume 1.
        MasterAudio.MasterVolumeLevel = (state) ? 0 : 1;
    }

    private void SetMusic()
    {
        ObscuredBool state = Eprefs.GetBool(SK.MusicState, false);
        MasterAudio.PlaylistMasterVolume = (state) ? 0 : 1;
    }
}
