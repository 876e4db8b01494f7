/*
 * PlaySound creates, sets the volume of and starts a new FMOD instance on each call, and hands it
 * to the caller. PlayMusic keeps the single music instance and its path in static fields, and
 * stops the old track before starting a new one.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays sound effects and the one music track through FMOD, at the player's volumes.
/// </summary>
public static class SoundsManager
{
    /// <summary>
    /// While false, only a forced music replaces the one playing.
    /// </summary>
    public static bool CanChangeMusic = true;

    private static EventInstance s_music;
    private static string s_musicPath;

    /// <summary>
    /// Player settings run from 0 to 100: a music volume of 80 gives 0.8. With no PlayerGameplay
    /// instance, volume is 1.
    /// </summary>
    private static float Volume(bool music)
    {
        if (PlayerGameplay.Instance == null)
        {
            return 1f;
        }
        return (music ? PlayerGameplay.Instance.MusicVolume : PlayerGameplay.Instance.SoundVolume) / 100f;
    }

    /// <summary>
    /// A volume passed in replaces the player's sound volume.
    /// </summary>
    public static EventInstance PlaySound(string eventPath, Vector3? position = null, float? volume = null)
    {
        EventInstance instance = RuntimeManager.CreateInstance(eventPath);
        instance.setVolume(volume ?? Volume(false));
        instance.start();
        return instance;
    }

    public static void PlayMusic(string musicPath, bool fadeOutPrevious = true, bool skipIfPlaying = true, bool force = false)
    {
        if (!CanChangeMusic && !force)
        {
            return;
        }
        // The same track still playing is not restarted unless skipIfPlaying is false.
        if (skipIfPlaying && musicPath == s_musicPath && s_music.isPlaying)
        {
            return;
        }

        s_music.stop(fadeOutPrevious ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
        s_music = RuntimeManager.CreateInstance(musicPath);
        s_music.setVolume(Volume(true));
        s_music.start();
        // Stored after starting, so the skip check compares against the track now playing.
        s_musicPath = musicPath;
    }
}
