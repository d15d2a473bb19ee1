/*
 * Adds a terminal sound to SPDoSomething that plays while the DoSomething action runs. When the
 * action starts, the clip is loaded and a coroutine sets the terminal volume every frame.
 * Completing the action stops the source and every coroutine on this component.
 */
using System.Collections;
using UnityEngine;

public class SPShipStart : SPDoSomething
{
    public AudioSource terminalSource;
    public AudioFile terminalSound;
    public Transform[] terminalPos;
    public float[] terminalCamDistance;

    float terminalSoundDistacne;
    float terminalMaxVolume;

    public override void Awake()
    {
        base.Awake();
        terminalSoundDistacne = terminalSource.maxDistance;
        terminalMaxVolume = terminalSound.maxVolume;
        doSome = (DoSomething)entity;

        doSome.OnActionStart += () =>
        {
            SimpleChangeClip(terminalSource, terminalSound, 0);
            PlayAudioSource(terminalSource);
            StartCoroutine(OnShipMove());
        };

        doSome.OnActionComplete += () =>
        {
            terminalSource.Stop();
            // StopAllCoroutines is what ends the endless OnShipMove loop. It also ends any other
            // coroutine running on this component.
            StopAllCoroutines();
        };
    }

    private void Start()
    {
        // One camera distance per terminal, computed once here and reused every frame by
        // OnShipMove, so terminalPos and terminalCamDistance must stay the same length.
        terminalCamDistance = new float[terminalPos.Length];
        for (int i = 0; i < terminalPos.Length; i++)
        {
            terminalCamDistance[i] = GetCameraDistance(terminalPos[i].position);
        }
    }

    IEnumerator OnShipMove()
    {
        while (true)
        {
            FindCameraDistance();
            float mouseProx = 0;
            // The loudest terminal wins. For example, factors of 0.2 and 0.7 give mouseProx 0.7,
            // so the volume follows the nearest terminal rather than a sum.
            for (int i = 0; i < terminalPos.Length; i++)
            {
                float proximity = VolumeLerp(terminalPos[i].position, terminalCamDistance[i], terminalSoundDistacne);
                if (proximity > mouseProx)
                {
                    mouseProx = proximity;
                }
            }
            terminalSource.volume = Mathf.Lerp(0f, terminalMaxVolume, mouseProx);
            yield return null;
        }
    }

}
