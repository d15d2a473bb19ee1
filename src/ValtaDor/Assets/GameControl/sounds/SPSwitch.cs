/*
 * When the DoSomething action completes, the source is stopped and onWork and onBuild are cleared.
 * Before attaching that handler, Start caches the source's range and the camera distance.
 */
using UnityEngine;

public class SPSwitch : SPDoSomething
{
    private void Start()
    {
        soundDistance = aSource.maxDistance;
        distanceCamera = GetCameraDistance(aSource.transform.position);

        doSome.OnActionComplete += () =>
        {
            onWork = false;
            onBuild = false;
            aSource.Stop();
        };
    }
}
