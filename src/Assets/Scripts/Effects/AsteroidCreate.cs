/*
 * Spawns asteroid waves once a dialogue event turns spawning on. Start finds the field's bottom
 * and top edges by raycasting from the bottom and top centre of the screen, and subscribes
 * StartSpawn to dialogue changes. Update counts time and, once the first queued wave's delay has
 * passed, Spawn builds that wave from its behaviour pattern as a column of straight movers or a
 * fan of directions, then drops it from the queue and resets the timer. Each spawned asteroid is
 * handed this component so it can read the spawn flag and remove itself from asteroidOnField when
 * it leaves the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AsteroidCreate : MonoBehaviour
{

    /// <summary>
    /// Prefab pools that RandomAsteroid picks from at random, chosen by the behaviour's type.
    /// </summary>
    public List<Asteroid> asteroid;
    public List<Asteroid> asteroidBig;
    /// <summary>
    /// Points hit by FindeBorder, pushed 50 units along z; spawn points take x and z from the top
    /// point and y from the span between the two.
    /// </summary>
    [HideInInspector]
    public Vector3 downLeftBattleField;
    [HideInInspector]
    public Vector3 topLeftBattleField;

    /// <summary>
    /// Patterns indexed by each wave's patern field.
    /// </summary>
    public List<AsteroidBehaviour> behaviour;

    /// <summary>
    /// Seconds since spawning began or since the last wave spawned; reset to 0 after each spawn.
    /// </summary>
    [HideInInspector]
    public float curTime;
    /// <summary>
    /// Also read every frame by each Asteroid to choose its flight direction.
    /// </summary>
    [HideInInspector]
    public bool spawn;

    Gui gui;

    /// <summary>
    /// Consumed from the front, so each entry's time counts from the previous spawn rather than
    /// from the start.
    /// </summary>
    public List<TimeAndPatern> wave;
    public List<GameObject> asteroidOnField;
    void Start()
    {
        FindeBorder();
        gui = FindObjectOfType<Gui>();

        FindObjectOfType<Dialogues>().OnChangeDialog += StartSpawn;
    }
    /// <summary>
    /// Stage 0 with active -1 turns spawning on and starts the music; active 8 only starts the
    /// music.
    /// </summary>
    void StartSpawn(int stage, int active) {
        if (stage == 0 && active == -1)
        {
            spawn = true;
            FindObjectOfType<MusicPlayer>().ManualStart();
        }
        if (stage == 0 && active == 8) {
            FindObjectOfType<MusicPlayer>().ManualStart();
        }
    }

    /// <summary>
    /// Clearing the flag makes moving asteroids switch to their sideways drift in Asteroid.Move.
    /// </summary>
    void StopSpawn(int stage, int active) {
        spawn = false;
    }

    void FindeBorder()
    {
        RaycastHit hit;
        Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, 0)), out hit, Mathf.Infinity, 1024);
        downLeftBattleField = new Vector3(hit.point.x, hit.point.y, hit.point.z + 50);

        Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height)), out hit, Mathf.Infinity, 1024);
        topLeftBattleField = new Vector3(hit.point.x, hit.point.y, hit.point.z + 50);
    }


    /// <summary>
    /// Copies the wave's isReverse into the shared behaviour before building, so FindDelay sees it.
    /// Moves other than Line and Circle spawn nothing, yet the wave is still removed.
    /// </summary>
    void Spawn()
    {
        switch (behaviour[wave[0].patern].move)
        {
            case AsteroidMove.Line:
                behaviour[wave[0].patern].isReverse = wave[0].isReverse;
                Line(behaviour[wave[0].patern],wave[0]);
                break;
            case AsteroidMove.Circle:
                behaviour[wave[0].patern].isReverse = wave[0].isReverse;
                Circle(behaviour[wave[0].patern],wave[0]);
                break;
        }
        wave.Remove(wave[0]);
    }

    /// <summary>
    /// Emits countInCircle asteroids from every spawn point, each along one fan direction, and all
    /// of them share that point's delay.
    /// </summary>
    void Circle(AsteroidBehaviour b, TimeAndPatern wave)
    {
        Vector3[] spawnPoint;

        if (!b.simplePoint)
            spawnPoint = FindSpawnPoint(FindStep(b), b.spawnDelay.Length);
        else
        {
            // A simple point uses simplPointOffset as a fraction of the height, so 0.5 puts it
            // midway between the bottom and top edges.
            spawnPoint = new Vector3[1];
            spawnPoint[0] = new Vector3(topLeftBattleField.x, Mathf.Lerp(downLeftBattleField.y, topLeftBattleField.y, b.simplPointOffset), topLeftBattleField.z);
        }


        for (int i = 0; i < spawnPoint.Length; i++)
        {


            Vector3[] dir = CircleDir(spawnPoint[i], b.countInCircle);

            for (int j = 0; j < dir.Length; j++)
            {
                Asteroid a = RandomAsteroid(b);

                var asteroid = Instantiate(a, spawnPoint[i], a.transform.rotation);
                asteroid.StartMove(gui, this, FindDelay(b, i), dir[j], wave.speed);
                asteroidOnField.Add(asteroid.gameObject);
            }
        }
    }

    /// <summary>
    /// Emits one asteroid per spawn point, each moving straight along -z.
    /// </summary>
    void Line(AsteroidBehaviour b, TimeAndPatern wave)
    {
        Vector3[] spawnPoint;

        if (!b.simplePoint)
            spawnPoint = FindSpawnPoint(FindStep(b), b.spawnDelay.Length);
        else
        {
            spawnPoint = new Vector3[1];
            spawnPoint[0] = new Vector3(topLeftBattleField.x, Mathf.Lerp(downLeftBattleField.y, topLeftBattleField.y, b.simplPointOffset), topLeftBattleField.z);
        }

        for (int i = 0; i < spawnPoint.Length; i++)
        {
            Asteroid a = RandomAsteroid(b);
            var asteroid = Instantiate(a, spawnPoint[i], a.transform.rotation);
            asteroid.StartMove(gui, this, FindDelay(b, i), new Vector3(0, 0, -1), wave.speed);
            asteroidOnField.Add(asteroid.gameObject);
        }
    }

    /// <summary>
    /// Splits 180 degrees into count slices and takes each slice's centre, offset by 180, so z is
    /// always negative and y sweeps from down to up. With count 2 the angles are 225 and 315,
    /// giving (0, -0.71, -0.71) and (0, 0.71, -0.71). A count of 0 yields an empty array.
    /// </summary>
    Vector3[] CircleDir(Vector3 point, int count)
    {
        float onePart = 180f / count;

        Vector3[] dir = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            float newAngle = onePart * i + 180 + onePart/2;
            dir[i] = new Vector3(0, Mathf.Cos((newAngle / 180) * Mathf.PI), Mathf.Sin((newAngle / 180) * Mathf.PI)) - Vector3.zero;
        }
       
        return dir;
    }

    /// <summary>
    /// Delays are fractions scaled by timeMultipler, and reverse uses 1 minus the fraction to flip
    /// the order. For example, 0.25 with multiplier 4 gives 1 second, or 3 seconds reversed.
    /// </summary>
    float FindDelay(AsteroidBehaviour b, int number)
    {
        if (!b.isReverse)
            return b.spawnDelay[number]*b.timeMultipler;
        else
            return (1-b.spawnDelay[number]) * b.timeMultipler;
    }

    /// <summary>
    /// Splits the field height into one band per spawnDelay entry, and returns 0 when there are
    /// none.
    /// </summary>
    float FindStep(AsteroidBehaviour b)
    {
        float step = 0;

        if (b.spawnDelay.Length != 0)
            step = (topLeftBattleField.y - downLeftBattleField.y) / b.spawnDelay.Length;

        return step;
    }

    /// <summary>
    /// Places points at band centres. With bottom y 0, top y 100 and 4 entries, step is 25 and the
    /// points sit at 12.5, 37.5, 62.5 and 87.5.
    /// </summary>
    Vector3[] FindSpawnPoint(float step, int count)
    {
        Vector3[] spawnPoint = new Vector3[count];

        for (int i = 0; i < count; i++)
        {
            spawnPoint[i] = new Vector3(topLeftBattleField.x, downLeftBattleField.y + step * i + step/2, topLeftBattleField.z);
        }

        return spawnPoint;
    }

    /// <summary>
    /// Any other type returns null.
    /// </summary>
    Asteroid RandomAsteroid(AsteroidBehaviour b)
    {
        switch (b.type)
        {
            case TypeAsteroid.Big:
                return asteroidBig[UnityEngine.Random.Range(0, asteroidBig.Count)];

            case TypeAsteroid.Normal:
                return asteroid[UnityEngine.Random.Range(0, asteroid.Count)];

            default:
                return null;
        }
    }

	/// <summary>
	/// Time only advances while spawn is set, and at most one wave spawns per frame.
	/// </summary>
	private void Update()
	{
        if (spawn)
        {
            curTime += Time.deltaTime;

            if (wave.Count > 0 && curTime >= wave[0].time)
            {
                Spawn();
                curTime = 0;
            }
        }
	}
}

/// <summary>
/// When simplePoint is false, the length of spawnDelay sets how many spawn points there are; with a
/// simple point only entry 0 is used as the delay.
/// </summary>
[Serializable]
public class AsteroidBehaviour {
    public TypeAsteroid type;
    public AsteroidMove move;

    [Range(0f, 10f)]
    public float timeMultipler;

    [Range(0f, 1f)]
    public float[] spawnDelay;

    public int countInCircle;

    public bool simplePoint;
    /// <summary>
    /// Overwritten from the wave on every spawn.
    /// </summary>
    [HideInInspector]
    public bool isReverse;

    
    [Range(0f, 1f)]
    public float simplPointOffset;

}

[Serializable]
public class TimeAndPatern {
    public float time;
    public int patern;
    public float speed;

    public bool isReverse;
}
