/*
 * Spawns a prefab every spawnTime seconds at a random x within x, height sy and depth sz, moves
 * every live item forward each frame, and sends one that reaches z tz into its dying sequence.
 * Items stay listed until DestroyItem, which LaserGun also calls when it shoots one.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyingObjects : MonoBehaviour
{
    public GameObject prefab;
    public float speed, spawnTime;
    public float sy, sz, tz;
    public Vector2 x;

    [HideInInspector]
    public List<GameObject> items = new List<GameObject>();
    [HideInInspector]
    public LaserGun laser;

    float timer;
    bool allowToSpawn = true;

    void Update()
    {
        timer -= Time.deltaTime;
        if (allowToSpawn && timer < 0)
        {
            timer = spawnTime;
            Spawn();
        }

        GameObject toDelete = null;

        foreach (var item in items)
        {
            item.transform.position += Vector3.forward * speed * Time.deltaTime;

            if (toDelete == null && item.transform.position.z >= tz)
                toDelete = item;
        }

        // Only the first item past tz is removed this frame and the rest follow on later frames;
        // removal waits until after the loop because changing the list during foreach throws.
        if (toDelete != null)
            DestroyItem(toDelete);
    }

    void Spawn()
    {
        var nx = Random.Range(x.x, x.y);

        var go = Instantiate(prefab, new Vector3(nx, sy, sz), prefab.transform.rotation);
        go.GetComponent<FlyingNenuphar>().laser = laser;

        items.Add(go);
    }

    public void DestroyItem(GameObject item)
    {
        items.Remove(item);
        item.GetComponent<FlyingNenuphar>().Dying(Vector3.forward, speed);
    }

    public void StopSpawning()
    {
        allowToSpawn = false;
    }
}
