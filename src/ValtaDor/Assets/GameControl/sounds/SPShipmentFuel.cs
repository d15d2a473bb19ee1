/*
 * Only plays the hover info sound, at most once per 0.2 seconds, with delay counted down in
 * Update. The camera-distance and pitch hooks are empty because no source of its own is driven
 * here.
 */
using UnityEngine;

public class SPShipmentFuel : SoundPlayerEntity
{
    public AudioFile onMouseInfoSound;

    float delay;

    public override void FindCameraDistance()
    {
        
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();
        PlayInfoSound();
    }

    public override void PlayInfoSound()
    {
        if (delay <= 0)
        {
            StartCoroutine(CheckInfoSound(onMouseInfoSound));
            delay = 0.2f;
        }
    }

    public override void AudioSourcePitch()
    {

    }

    private void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            delay = Mathf.Clamp01(delay);
        }
    }
}
