/*
 * Plays the ship's departure when GameCompletion raises FlyShip: pre-launch particles run during
 * FlyDelay, then the ship detaches, fires its start particles and rises 100 units with
 * accelerating speed. It then stops casting shadows, is parented to the camera named "Main Camera"
 * and crosses in front of it along local x while the camera particles play.
 */
using System.Collections;
using UnityEngine;

public class ShipAway : MonoBehaviour
{
    float speed = 0.0001f;
    public ParticleSystem[] onStart;
    public ParticleSystem[] preStart;
    public ParticleSystem[] onCamera;
    public MeshRenderer[] shipAndPart;
    public AudioFile shipSound;
    public float FlyDelay;

    void Start()
    {
        if(isActiveAndEnabled)
            GameCompletion.instance.FlyShip += () => { StartCoroutine(Away(FlyDelay)); SamplePlayer.Instance.PlaySample(shipSound); };
    }

    public IEnumerator Away(float delay)
    {
        foreach (var item in preStart)
        {
            if (item != null)
            {
                item.gameObject.SetActive(true);
                item.Play();
            }
        }

        yield return new WaitForSeconds(delay);
        
        transform.SetParent(null);

        float dir = 0;
        var startPos = transform.position;
        var endPos = new Vector3(startPos.x, startPos.y + 100, startPos.z);

        foreach (var item in onStart)
        {
            if (item != null)
            {
                item.gameObject.SetActive(true);
                item.Play();
            }
        }

        // speed grows by a factor of 1.2 every frame, so the rise starts almost still and
        // accelerates geometrically; after 50 frames the step is about 9100 times the first, so
        // the rise's length depends on frame count.
        while (dir <= 1)
        {
            dir += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(startPos, endPos, dir);
            speed *= 1.2f;

            yield return null;
        }

        dir = 0;
        startPos = new Vector3(-22.5f, 0.32f, 31.1f);
        endPos = new Vector3(40.5f, 0.32f, 31.1f);

        foreach (var item in shipAndPart)
        {
            item.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

        var cams = FindObjectsOfType<Camera>();
        Camera cam = null;
        foreach (var item in cams)
        {
            if(item.gameObject.name == "Main Camera")
            {
                cam = item;
                break;
            }
        }

        transform.SetParent(cam.transform);
        transform.localRotation = Quaternion.Euler(new Vector3(0, 90, -270));

        foreach (var item in onCamera)
        {
            if (item != null)
            {
                item.gameObject.SetActive(true);
                item.Play();
            }
        }

        // At 1.35 per second the pass lasts about 0.74 seconds, carrying the ship from local x
        // -22.5 to 40.5 in the camera's space.
        while (dir <= 1)
        {
            transform.localPosition = Vector3.Lerp(startPos, endPos, dir);
            dir += Time.deltaTime * 1.35f;

            yield return null;
        }
    }
}
