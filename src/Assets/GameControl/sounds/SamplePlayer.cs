/*
 * Plays one-shot UI and game-event sounds through two AudioSources, reached via the static
 * Instance. The hover, inactive and locked button sounds share one cooldown. Each sets the
 * cooldown to 0.1 seconds, and Update counts it down in unscaled time, so it still expires while
 * Time.timeScale is 0. Of several hover events inside that window, only the first is heard. Win
 * and lose sounds go through the music source, and everything else goes through aSource.
 */
using UnityEngine;

public class SamplePlayer : MonoBehaviour
{
    public static SamplePlayer Instance;
    public AudioFile pickupResSound;
    public AudioFile onButtonEnterSound;
    public AudioFile onButtonNoActive;
    public AudioFile onButtonLock;
    public AudioFile winSound;
    public AudioFile loseSound;

    public AudioSource aSource;
    public AudioSource aSourceMusic;
    float buttonEnterTimer;

    public void Initialize()
    {
        // Instance stays null until this runs, so any caller of Instance must run after
        // Initialize.
        Instance = this;
    }

    private void Update()
    {
        if (buttonEnterTimer > 0)
        {
            buttonEnterTimer -= Time.unscaledDeltaTime;
        }
    }

    public void OnButtonEnter()
    {
        if (buttonEnterTimer <= 0)
        {
            aSource.PlayOneShot(onButtonEnterSound.clip, onButtonEnterSound.maxVolume);
            buttonEnterTimer = 0.1f;
        }
    }

    public void OnButtonNoActiveEnter()
    {
        if (buttonEnterTimer <= 0)
        {
            aSource.PlayOneShot(onButtonNoActive.clip, onButtonNoActive.maxVolume);
            buttonEnterTimer = 0.1f;
        }
    }

    public void OnButtonLocked()
    {
        if (buttonEnterTimer <= 0)
        {
            aSource.PlayOneShot(onButtonLock.clip, onButtonLock.maxVolume);
            buttonEnterTimer = 0.1f;
        }
    }

    public void PlayPickupRes()
    {
        // Plays at volume 1 regardless of pickupResSound.maxVolume, unlike the other samples.
        aSource.PlayOneShot(pickupResSound.clip, 1f);
    }

    public void PlayWinSound()
    {
        aSourceMusic.PlayOneShot(winSound.clip, winSound.maxVolume);
    }

    public void PlayLoseSound()
    {
        aSourceMusic.PlayOneShot(loseSound.clip, loseSound.maxVolume);
    }

    public void PlaySample(AudioFile sample)
    {
        aSource.PlayOneShot(sample.clip, sample.maxVolume);
    }
}
