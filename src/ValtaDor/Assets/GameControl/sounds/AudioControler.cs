/*
 * Converts a linear slider value to decibels as 20 * log10(value) and writes it to an exposed
 * mixer parameter: SFXValue on SVX or MusicValue on music. For example, 1 gives 0 dB and 0.5 gives
 * about -6 dB.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioControler : MonoBehaviour
{
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup SFXGroup;

    public AudioMixer music;
    public AudioMixer SVX;
    public AudioMixerSnapshot musicSnapshop;
    public AudioMixerSnapshot SFXSnapshop;

    public void SetSFXGroup(float value)
    {
        SVX.SetFloat("SFXValue", Mathf.Log10(value) * 20);
    }

    public void SetMusicGroup(float value)
    {
        music.SetFloat("MusicValue", Mathf.Log10(value) * 20);
    }
}
