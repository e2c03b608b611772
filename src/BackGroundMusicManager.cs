/*
 * Routes background music through the SoundManager that Awake takes from this GameObject, so the
 * static calls depend on Awake having run first; play and resume are skipped while muted.
 */
using UnityEngine;

public class BackGroundMusicManager : MonoBehaviour {

    public static bool isBGMMuted;

    public static SoundManager manager = null;

    private void Awake()
    {
        manager = GetComponent<SoundManager>();
    }

    public static void PlayBackGroundMusic(AudioClip clip,bool loop)
    {
        if (!isBGMMuted)
        {
            manager.PlaySound(clip, loop);
        }

    }

    public static void StopBackGroundMusic()
    {
        manager.StopSound();
    }

    /// <summary>
    /// Only sets the flag, so music already playing keeps going until it is stopped or paused.
    /// </summary>
    public static void ToogleMute(bool isTrue)
    {
        isBGMMuted = isTrue;
    }

    public static void PauseBackGroundMusic()
    {
        manager.PauseSound();
    }

    public static void ResumeBackGroundMusic()
    {
        if (!isBGMMuted)
        {
            manager.ResumeSound();
        }
    }
}
