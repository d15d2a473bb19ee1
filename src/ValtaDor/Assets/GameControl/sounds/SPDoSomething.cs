using UnityEngine;

public class SPDoSomething : SoundPlayerEntity
{
    [HideInInspector]
    public float soundDistance = 4;
    public AudioSource aSource;

    public DoSomething doSome;

    protected bool onWork;
    protected bool onBuild;
    [HideInInspector]
    public float distanceCamera;

    public override void FindCameraDistance()
    {
        distanceCamera = GetCameraDistance(aSource.transform.position);
    }

    public override void Awake()
    {
        base.Awake();
        doSome = (DoSomething)entity;
    }

    public override void PlayInfoSound()
    {
    }

    public override void AudioSourcePitch()
    {
    }
}
