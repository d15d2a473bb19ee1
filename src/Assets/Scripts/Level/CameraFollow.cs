/*
 * Moves the camera through a series of positions as stages complete. Each DoSomething in stage
 * raises OnActionComplete, which advances currentPos and hands fueling from the previous Fueling
 * to the next. Update glides toward cameraPos[currentPos] at speed units per second, and while
 * moving it asks drop resources and sound entities to recompute their camera distance.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Fueling[] fuelings;
    public DoSomething[] stage;
    public Vector3[] cameraPos;
    public float speed;

    SoundPlayerEntity[] SPE;

    int currentPos = 0;

    void Start()
    {
        foreach (DoSomething d in stage) d.OnActionComplete += SwitchToNextFueling;
        SPE = FindObjectsOfType<SoundPlayerEntity>();
    }

    void SwitchToNextFueling()
    {
        currentPos++;
        // After the first completion currentPos is 1, so fuelings[0] switches to fuelings[1]. Past
        // the last fueling the index still grows but nothing is switched.
        if (currentPos < fuelings.Length) fuelings[currentPos - 1].SwitchToAnotherFueling(fuelings[currentPos]);
    }

    void Update()
    {
        if (transform.position != cameraPos[currentPos])
        {
            transform.position = Vector3.MoveTowards(transform.position, cameraPos[currentPos], speed * Time.deltaTime);
            // Drop resources are searched for every frame the camera moves, whereas the sound
            // entities are cached once in Start.
            foreach(DropResource dr in FindObjectsOfType<DropResource>())
                dr.FindCameraDistance();
            foreach(SoundPlayerEntity sf in SPE)
                sf.FindCameraDistance();
        }
    }
}
