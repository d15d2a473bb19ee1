/*
 * After a given delay, enables the flower's animator and plays its particle systems 2.5 seconds
 * later, and, if a light is assigned, activates it and blends its colour toward lightColor.
 */
using System.Collections;
using UnityEngine;

public class NightFlower : MonoBehaviour
{
    public Animator animator;
    public ParticleSystem[] pSystem;
    public GameObject boneConectroPS;

    public Light light;
    public Color lightColor;

    public void Blossom(float time)
    {
        StartCoroutine(StartBlossom(time));

        if(light != null)
            StartCoroutine(StartLight(time));
    }

    IEnumerator StartBlossom(float time)
    {
        yield return new WaitForSeconds(time);

        animator.enabled = true;
        yield return new WaitForSeconds(2.5f);
        foreach (var item in pSystem)
        {
            item.Play();
        }
    }

    IEnumerator StartLight(float time)
    {
        yield return new WaitForSeconds(time);

        // The time parameter is reused: after the delay the blend runs 6 seconds, and because Lerp
        // starts from the current colour each frame, the colour nears lightColor faster than
        // linearly.
        time = 6;
        var currentTime = 0f;
        light.gameObject.SetActive(true);

        while (currentTime < time)
        {
            yield return null;
            currentTime += Time.deltaTime;
            light.color = Color.Lerp(light.color, lightColor, currentTime / time);
        }
    }
}
