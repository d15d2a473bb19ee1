/*
 * Shows battery objects one at a time through ShowBattery. After the linked action completes, it
 * waits firstDelay, hides all batteries, plays the boom sound and particles, then after
 * secondDelay hides the rocks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Collapse : MonoBehaviour
{
    public GameObject[] battery;
    public DoSomething doSomething;
    public GameObject[] rock;
    public ParticleSystem[] boomPS;
    public AudioFile boom;
    public float firstDelay;
    public float secondDelay;
    void Start()
    {
        doSomething.OnActionComplete += () =>
        {
            StartCoroutine(PlayBigBoom());
        };
    }

    public void ShowBattery()
    {
        foreach (var item in battery)
        {
            // Each call activates only the first inactive battery; once all are active, a call
            // changes nothing.
            if (!item.activeInHierarchy)
            {
                item.SetActive(true);
                break;
            }
        }
    }

    IEnumerator PlayBigBoom()
    {
        yield return new WaitForSeconds(firstDelay);
        foreach (var item in battery)
        {
            item.SetActive(false);
        }
        SamplePlayer.Instance.PlaySample(boom);

        foreach (var item in boomPS)
        {
            if(item != null)
                item.Play();
        }
        yield return new WaitForSeconds(secondDelay);
        foreach (var item in rock)
        {
            item.SetActive(false);
        }
    }
}
