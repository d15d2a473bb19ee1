/*
 * Starts the move clip when the MoverLauncher fires onLunch. At that moment it takes the loop
 * flag, clip and volume ceiling from the AudioFile and the range from the source. Pitch follows
 * Time.timeScale through the game's time-scale event.
 */
using UnityEngine;

public class SPTrashFactory : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSource;
    public AudioFile onMoveSound;

    [HideInInspector]
    public float distanceCamera;
    float maxVolume;

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(aSource.transform.position);
    }

    public override void PlayInfoSound()
    {

    }

    private void Start()
    {
        GetComponent<MoverLauncher>().onLunch += () =>
            {
                maxVolume = onMoveSound.maxVolume;
                // soundDistance is read at launch time rather than in Start as the other players
                // do.
                soundDistance = aSource.maxDistance;
                aSource.loop = onMoveSound.needLoop;
                aSource.clip = onMoveSound.clip;
                aSource.Play();
            };

        Game.instance.OnChangeTimeScale += AudioSourcePitch;
    }

    public override void AudioSourcePitch()
    {
        aSource.pitch = Time.timeScale;
    }
}
