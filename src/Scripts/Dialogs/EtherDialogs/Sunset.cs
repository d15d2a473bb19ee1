/*
 * Plays a sunset when the game's completion timer starts. The sun changes colour, dims, loses
 * shadow strength and turns to sunAngle while the ambient colours blend to the first set. Then the
 * sun is switched off, the night flowers blossom, and after two seconds spotlights fade in as the
 * ambient colours blend to the second set. Setting test in the inspector replays it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class Sunset : MonoBehaviour
{
    public float sunsetTime = 3;

    public bool test = false;

    public NightFlower[] nightFlower;
    public Light sun;

    [ColorUsageAttribute(true,true)]
    public Color32 skyColor;
    [ColorUsageAttribute(true, true)]
    public Color32 equatorColor;
    [ColorUsageAttribute(true, true)]
    public Color32 groundColor;

    [ColorUsageAttribute(true, true)]
    public Color32 skyColor2;
    [ColorUsageAttribute(true, true)]
    public Color32 equatorColor2;
    [ColorUsageAttribute(true, true)]
    public Color32 groundColor2;

    public Gradient sunColor;
    public Vector3 sunAngle;

    public Light[] spotlight;

    private void Start()
    {
        GameCompletion.instance.OnTimerStart += ()=> StartCoroutine(PlaySunset(sunsetTime));
    }


    private IEnumerator PlaySunset(float time)
    {
        float currentTime = 0;
        float dif = 0;

        Quaternion sunStart = sun.transform.rotation;

        Color32 sc = RenderSettings.ambientSkyColor;
        Color32 ac = RenderSettings.ambientEquatorColor;
        Color32 gc = RenderSettings.ambientGroundColor;

        float sunInt = sun.intensity;
        float shadowStr = sun.shadowStrength;



        while (currentTime < time)
        {
            currentTime += Time.deltaTime;
            // dif is the fraction of time elapsed: with a 3 s sunset and 0.02 s frames, it reaches
            // 0.5 after 75 frames. It can pass 1 on the last frame, which Gradient.Evaluate and
            // the Lerp calls clamp.
            dif = currentTime / time;

            sun.color = sunColor.Evaluate(dif);
            sun.shadowStrength = Mathf.Lerp(shadowStr, 0.65f, dif);
            sun.intensity = Mathf.Lerp(sunInt, 0.2f, dif);

            RenderSettings.ambientSkyColor = Color32.Lerp(sc, skyColor, dif);
            RenderSettings.ambientEquatorColor = Color32.Lerp(ac, equatorColor, dif);
            RenderSettings.ambientGroundColor = Color32.Lerp(gc, groundColor, dif);

            sun.transform.rotation = Quaternion.Lerp(sunStart, Quaternion.Euler(sunAngle), dif);

            yield return null;
        }

        sun.gameObject.SetActive(false);

        foreach (var item in nightFlower)
        {
            // Each flower gets a random value from 0 to 2.
            item.Blossom(Random.Range(0,2f));
        }

        yield return new WaitForSeconds(2);

        // The night phase always lasts 3 s whatever sunsetTime is, bringing the spotlights from 0
        // to 5.2.
        time = 3;
        currentTime = 0;
        dif = 0;

        foreach (var item in spotlight)
        {
            item.gameObject.SetActive(true);
        }

        while (currentTime < time)
        {
            currentTime += Time.deltaTime;
            dif = currentTime / time;

            foreach (var item in spotlight)
            {
                item.intensity = Mathf.Lerp(0,5.2f, dif); ;
            }

            RenderSettings.ambientSkyColor = Color32.Lerp(skyColor, skyColor2, dif);
            RenderSettings.ambientEquatorColor = Color32.Lerp(equatorColor, equatorColor2, dif);
            RenderSettings.ambientGroundColor = Color32.Lerp(groundColor, groundColor2, dif);

            yield return null;
        }

    }

    private void Update()
    {
        if (test)
        {
            // The flag is reset first, so each toggle plays the sunset only once.
            test = false;
            StartCoroutine(PlaySunset(sunsetTime));
        }
    }
}
