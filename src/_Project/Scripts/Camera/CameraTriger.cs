/*
 * Moves this object from where it stands at Start to targetPoint once every listed DoSomething
 * part reports done. Start subscribes shipPartCheck to each part's completion event. When the done
 * count equals the array length, a coroutine calls Move each frame until onTarget is set. Before
 * each move it asks drop and sound entities to refresh their camera distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraTriger : MonoBehaviour
{
    public Vector3 targetPoint;
    public Vector3 startPoint;
    public float speed;
    public float degree;
    public DoSomething[] shipPart;
    public bool allDone;
    public bool onTarget;

    void shipPartCheck()
    {
        int count = 0;
        foreach (DoSomething ship in shipPart)
        {
            if (ship.done)
            {
                count++;
            }

        }
        if (count == shipPart.Length)
        {
            allDone = true;
            StartCoroutine(StartMove());
        }
    }
    IEnumerator StartMove()
    {
        SoundPlayerEntity[] SPE= FindObjectsOfType<SoundPlayerEntity>();
        while (!onTarget)
        {
            yield return null;
            DropResource[] drops = FindObjectsOfType<DropResource>();
            foreach (DropResource drop in drops)
            {
                drop.FindCameraDistance();
            }
            foreach (SoundPlayerEntity entity in SPE)
            {
                entity.FindCameraDistance();
            }
            Move();
           

        }
    }
    void Move()
    {   
       // degree is an angle in degrees counting down to zero, so progress eases from cos(degree)
       // to 1; starting at 90, degree 60 gives 0.5, halfway along.
       float progress = Mathf.Cos(degree * Mathf.PI / 180);
       transform.position = Vector3.Lerp(startPoint, targetPoint, progress);
       degree-=speed * Time.deltaTime;
      
        
        
       

        // Snaps exactly onto targetPoint, since a degree below zero would give a progress under 1
        // again.
        if(degree <= 0f)
        {
            progress = 1f;
            transform.position = Vector3.Lerp(startPoint, targetPoint, progress);
            onTarget = true;
        }
    }
    private void Start()
    {
        startPoint = transform.position;

        foreach(DoSomething ship in shipPart)
        {
            ship.OnActionComplete += shipPartCheck;
        }
    }
}
