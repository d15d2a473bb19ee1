/*
 * Base helpers that configure AudioSources from AudioFile settings: clip, volume from maxVolume or
 * a given value, and looping. Variants play a single source or every source in an array.
 */
using UnityEngine;

public abstract class SoundPlayer : MonoBehaviour
{
    const float speedChange = 4f;

    public void SimpleChangeClip(AudioSource audioSource, AudioFile audioFile)
    {
        audioSource.clip = audioFile.clip;
        audioSource.volume = audioFile.maxVolume;
        audioSource.loop = audioFile.needLoop;
    }
    /// <summary>
    /// Same as above, but an explicit volume replaces maxVolume.
    /// </summary>
    public void SimpleChangeClip(AudioSource audioSource, AudioFile audioFile, float volume)
    {
        audioSource.clip = audioFile.clip;
        audioSource.volume = volume;
        audioSource.loop = audioFile.needLoop;
    }


    public void PlayAudioSource(AudioSource audioSource)
    {
        audioSource.Play();
    }
    /// <summary>
    /// Sets the clip, volume from maxVolume and loop flag, then plays; subclasses can override
    /// this.
    /// </summary>
    public virtual void PlayAudioSource(AudioSource audioSource, AudioFile audioFile)
    {
        audioSource.volume = 0;
        audioSource.clip = audioFile.clip;
        audioSource.volume = audioFile.maxVolume;
        audioSource.loop = audioFile.needLoop;
        audioSource.Play();
    }
    /// <summary>
    /// Every source in the array gets the same clip settings and is started.
    /// </summary>
    public virtual void PlayAudioSource(AudioSource[] audioSource, AudioFile audioFile)
    {
        foreach (AudioSource audio in audioSource)
        {
            audio.clip = audioFile.clip;
            audio.volume = audioFile.maxVolume;
            audio.loop = audioFile.needLoop;
            audio.Play();
        }
    }
    public void StopAudioSource(AudioSource audioSource)
    {
        audioSource.Stop();
    }
    /// <summary>
    /// Plays each source with whatever clip it already holds.
    /// </summary>
    public virtual void PlayAudioSource(AudioSource[] audioSource)
    {
        foreach (AudioSource audio in audioSource)
        {
            audio.Play();
        }
    }
}
