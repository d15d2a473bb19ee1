/*
 * Drives one trolley between road nodes taken from its RoadLink by id. Start builds a spline once,
 * from the start node to the load node. MoveToLoadPoint replays that spline from the beginning and
 * brakes near its end. MoveToEndPoint drives in a straight line from wherever the trolley stands
 * to the shared end node. Each move runs as a coroutine that sets Coming to false when it begins
 * and to true when it finishes. Update ties the move sound to curSpeed, and SetCargoSize grows the
 * cargo and the GUI fill together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class Trolley : MonoBehaviour
{
    public RoadLink link;
    public int id;
    public float maxSpeed = 5;

    public float curSpeed;
    public GatherGUI gatherGui;
    public Sprite doIcon;

    public AudioSource aSource;

    public AudioFile moveSound;

    int start;
    int load;
    int end;

    public int segments = 100;
    public GameObject cargo;
    VectorLine line;

    /// <summary>
    /// Polled by SpawnConveyor to tell when a trolley has reached its load point or its end point.
    /// </summary>
    public bool Coming { get; private set; }

    public void MoveToLoad()
    {
        Coming = false;
        StartCoroutine(MoveToLoadPoint());
    }

    public void MoveOut()
    {
        Coming = false;
        StartCoroutine(MoveToEndPoint());
    }

    void Update()
    {
        SoundPlayer();
    }

    private void SoundPlayer()
    {
        aSource.pitch = Time.timeScale;
        // Volume scales linearly with speed: at curSpeed 2.5 with maxSpeed 5 it is half of
        // moveSound.maxVolume.
        if (aSource.isPlaying) aSource.volume = Mathf.Lerp(0, moveSound.maxVolume, Mathf.InverseLerp(0, maxSpeed, curSpeed));
        if (curSpeed > 0 && !aSource.isPlaying)
        {
            aSource.Play();
        }
        if (curSpeed <= 0 && aSource.isPlaying)
        {
            aSource.Stop();
        }
    }

    void Start()
    {
        Game.instance.OnChangeTimeScale += () => { aSource.pitch = Time.timeScale; };

        // The start and load tags carry this trolley's id, so several trolleys can share one link,
        // while every trolley heads to the same "End" node.
        start = link.FirstWithTag("Start" + id).realNode;
        load = link.FirstWithTag("Load" + id).realNode;
        end = link.FirstWithTag("End").realNode;

        transform.position = Road.instance[start];
        var path = Road.instance.FindPathV3(start, load);
        // The list is sized segments + 1 because MakeSpline writes that many points for the given
        // number of segments; GetLength and GetPoint3D then measure distance along this curve.
        line = new VectorLine("Spline", new List<Vector3>(segments + 1), 2.0f, LineType.Continuous);
        line.MakeSpline(path.ToArray(), segments);

        cargo.transform.localPosition = new Vector3(0, 1.2f, 0);
        cargo.transform.localScale = Vector3.zero;

        gatherGui.SetDoIcon(doIcon);

        aSource.clip = moveSound.clip;
    }

    IEnumerator MoveToLoadPoint()
    {
        cargo.transform.localPosition = new Vector3(0, 1.2f, 0);
        cargo.transform.localScale = Vector3.zero;

        transform.position = Road.instance[start];
        float len = line.GetLength();
        
        curSpeed = maxSpeed;
        bool decelerate = false;
        float dist = 0;
        while (dist < len)
        {
            if (!decelerate)
            {
                //Distance to stop
                float dt = curSpeed / 5;
                // Stopping distance at the braking rate of 5 units per second squared is v²/10;
                // with curSpeed 5, dt is 1 and breakDist is 2.5, so braking starts 2.5 units
                // before the load point.
                float breakDist = dt * 2.5f * dt;
                if (len - dist <= breakDist)
                    decelerate = true;
            }
            if (decelerate)
                curSpeed -= Time.deltaTime * 5;

            transform.position = line.GetPoint3D(dist);
            // Looks at a point 0.05 units further along the spline so the trolley faces its
            // direction of travel.
            transform.LookAt(line.GetPoint3D(dist + 0.05f));
            if (curSpeed <= 0)
                break;
            yield return null;
            // Distance advances after the yield, so each frame places the trolley at the distance
            // reached in the previous step.
            dist += Time.deltaTime * curSpeed;
        }
        Coming = true;
        gatherGui.ShowProgressBar();
        gatherGui.SetFillAmount(0);
    }

    IEnumerator MoveToEndPoint()
    {
        gatherGui.HideProgressBar();
        // Direction and length are taken once at the start, so the trolley follows a straight
        // segment regardless of the spline.
        var dir = (Road.instance[end] - transform.position).normalized;
        float len = Vector3.Distance(transform.position, Road.instance[end]);
        float dist = 0;
        curSpeed = 0;
        while (dist < len)
        {
            //Accelerate
            if (curSpeed < maxSpeed)
            {
                // Acceleration mirrors the braking rate of 5; there is no clamp, so the last step
                // can leave curSpeed a little above maxSpeed.
                curSpeed += Time.deltaTime * 5;
            }
            float distPart = Time.deltaTime * curSpeed;
            dist += distPart;
            transform.position += dir * distPart;
            yield return null;
        }
        // The trolley no longer moves here; letting curSpeed run down below zero fades the sound
        // volume and stops the source before Coming is raised.
        while (curSpeed >= 0)
        {
            curSpeed -= Time.deltaTime * 5;
            yield return null;
        }
        Coming = true;
    }

    public void SetCargoSize(float size)
    {
        gatherGui.SetFillAmount(size);
        // size is expected in 0..1; Vector3.Lerp clamps it, so 0.5 gives half scale and a height
        // of 1.6, and values above 1 stay at full scale and height 2.
        cargo.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, size);
        cargo.transform.localPosition = Vector3.Lerp(new Vector3(0, 1.2f, 0), new Vector3(0, 2f), size);
    }
}
