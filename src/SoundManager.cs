/*
 * Wraps one AudioSource: PlayOneShot layers a clip at full volume without replacing the current
 * one, while PlaySound swaps the source's clip and restarts it, and the rest stop, pause or resume
 * it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource audioSource;
    public void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void PlayOneShot(AudioClip clip)
    {
        audioSource.PlayOneShot(clip, 1);
    }
    public void PlaySound(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }
    public void PlaySound(AudioClip clip,bool loop)
    {
        audioSource.loop = loop;
        PlaySound(clip);
    }
    public void StopSound()
    {
        audioSource.Stop();
    }
    public void PauseSound()
    {
        audioSource.Pause();
    }
    public void ResumeSound()
    {
        audioSource.UnPause();
    }
}
