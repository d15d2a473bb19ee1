/*
 * Scripts the heat generator sequence. Hovering over and clicking a tablet collider are forwarded
 * to the generator's action, outline and SP handlers. Finishing that action pauses input, reveals
 * the super generator, fake-completes a task and starts three coroutines that share a 7 s delay.
 * BigBoom plays the explosion and swaps in the broken model before starting custom dialogues,
 * while the cap spins up and the steam ramps in parallel. Finishing the super generator's action
 * spins its cap and replays the steam at half strength.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeatGenerator : MonoBehaviour
{
    public Task fakeTask;
    public DoSomething heatGenerator;
    public DoSomething SuperHeatGenerator;
    public GameObject heatGeneratorBroken;
    public FreeCollider tabletCollider;
    public GameObject HeatgeneratorCap;
    public GameObject SHeatgeneratorCap;
    public GameObject BHeatgeneratorCap;
    public ParticleSystem[] PSStartDestroy, PSBoom, PSSteam;
    public AudioSource SoundPointBoom;
    public AudioFile boom;
    private void Awake()
    {
        // The tablet stands in for the generator's own collider, which Start disables and
        // OnActionStart re-enables.
        tabletCollider.MouseEnter += heatGenerator.OnMouseEnter;
        tabletCollider.MouseDown += heatGenerator.OnMouseDown;
        tabletCollider.MouseExit += heatGenerator.OnMouseExit;

        OnOutLine lineGenerator = heatGenerator.GetComponent<OnOutLine>();

        tabletCollider.MouseEnter += lineGenerator.OnMouseEnter;
        tabletCollider.MouseExit += lineGenerator.OnMouseExit;

        SPDoSomething generatorSPGenerator = heatGenerator.GetComponent<SPDoSomething>();

        tabletCollider.MouseEnter += generatorSPGenerator.OnMouseEnter;
        tabletCollider.MouseExit += generatorSPGenerator.OnMouseExit;

        heatGenerator.OnActionStart += () =>
        {
            heatGenerator.GetComponent<Collider>().enabled = true;
        };
        heatGenerator.OnActionComplete += () =>
        {
            Gui.instance.BlockMouseAndPauseGame(true);

            SuperHeatGenerator.gameObject.SetActive(true);
            SuperHeatGenerator.GetComponent<Collider>().enabled = true;
            TaskService.instance.FakeCompleteTask(fakeTask);

            Action onEnd = () => { };
            onEnd = () => {
                FindObjectOfType<Dialogues>().StartCustomDialogues();
            };
            // One delay feeds all three coroutines, so the cap spin-up and the steam ramp end as
            // the boom happens.
            float delay = 7;
            StartCoroutine(BigBoom(delay, onEnd));
            StartCoroutine(HeatgeneratorStart(delay));
            StartCoroutine(PlaySteam(delay));
            
        };
        SuperHeatGenerator.OnActionComplete += () =>
        {
            StartCoroutine(SuperHeatgeneratorStart());
            StartCoroutine(PlaySteam(3, 0.5f));
        };
    }
    IEnumerator BigBoom(float delay , Action onEnd)
    {
        foreach(ParticleSystem ps in PSStartDestroy)
        {
            ps.Play();
        }
        yield return new WaitForSeconds(delay);
        SoundPointBoom.clip = boom.clip;
        SoundPointBoom.volume = boom.maxVolume;
        SoundPointBoom.Play();
        foreach (ParticleSystem ps in PSBoom)
        {
            ps.Play();
        }
        heatGeneratorBroken.SetActive(true);
        heatGenerator.gameObject.SetActive(false);

        GeneratorBlast.instance.ToBroken(transform.position);

        // Dialogues start 3 s after the boom, about 10 s after the action completed.
        yield return new WaitForSeconds(3);
        onEnd();
    }
    private void Start()
    {
        heatGenerator.GetComponent<Collider>().enabled = false;
        SuperHeatGenerator.gameObject.SetActive(false);

    }

	IEnumerator HeatgeneratorStart(float time)
	{
		float currentTime = 0;
		float speed = 0;
		float acseleration = 150;

		while (currentTime < time)
		{
			// With acceleration 150 over a 7 s delay, the speed reaches about 1050 degrees per
			// second.
			speed += acseleration * Time.deltaTime;
			HeatgeneratorCap.transform.Rotate(new Vector3(0,0,-1), Time.deltaTime* speed);
			currentTime += Time.deltaTime;
			yield return null;
		}

		acseleration = 600;

		// The braking phase turns BHeatgeneratorCap, the cap of the broken model shown at the
		// boom; decelerating at 600, it stops in about 1050 / 600 = 1.75 s.
		while (speed > 0)
		{
			speed -= acseleration * Time.deltaTime;
			currentTime += Time.deltaTime;
			BHeatgeneratorCap.transform.Rotate(new Vector3(0, 0, -1), Time.deltaTime* speed);
			yield return null;
		}

	}

    IEnumerator SuperHeatgeneratorStart()
    {
        float rotation = 0;
        float speed = 0;
        float acseleration = 10;

        while (true)
        {
            // Speed reaches 10 after about 1 s, by which time rotation has summed to about 5. From
            // then on the cap turns that fixed amount every frame, not scaled by frame time.
            if (speed < 10)
            {
                speed += acseleration * Time.deltaTime;
                rotation += Time.deltaTime * speed;
            }
            SHeatgeneratorCap.transform.Rotate(new Vector3(0, 0, -1), rotation);
            yield return null;
        }
    }

    IEnumerator PlaySteam(float time)
    {
        float currentTime = 0;
        float endtSpeed = 0;

        var main = PSSteam[0].main;
        var emission = PSSteam[0].emission;


        // Every system ramps from a tenth of the first system's constant start speed up to that
        // full value; with 5 it goes from 0.5 to 5 while emission climbs from 0 to 100.
        endtSpeed = main.startSpeed.constant;

        float startSpeed = endtSpeed / 10;

        foreach (ParticleSystem ps in PSSteam)
        {
            ps.Play();
        }

        while (currentTime <= time)
        {
            foreach (ParticleSystem ps in PSSteam)
            {
                main = ps.main;
                emission = ps.emission;


                main.startSpeed = Mathf.Lerp(startSpeed, endtSpeed, currentTime / time);
                emission.rateOverTimeMultiplier = 100 * currentTime / time;
                
            }

            currentTime += Time.deltaTime;
            yield return null;
        }

        // Dropping emission to zero and turning loop off lets live particles finish instead of
        // vanishing.
        foreach (ParticleSystem ps in PSSteam)
        {
            emission = ps.emission;
            emission.rateOverTimeMultiplier = 0;
            main = ps.main;
            main.loop = false;
        }
    }

    IEnumerator PlaySteam(float time, float multipler)
    {
        float currentTime = 0;
        float endtSpeed = 0;

        var main = PSSteam[0].main;
        var emission = PSSteam[0].emission;


        endtSpeed = main.startSpeed.constant;

        float startSpeed = endtSpeed / 10;

        foreach (ParticleSystem ps in PSSteam)
        {
            main = ps.main;
            main.loop = true;
            ps.Play();
        }

        while (currentTime <= time)
        {
            foreach (ParticleSystem ps in PSSteam)
            {
                main = ps.main;
                emission = ps.emission;


                main.startSpeed = Mathf.Lerp(startSpeed, endtSpeed * multipler, currentTime / time);
                // With multipler 0.5, emission peaks at 50 and speed at half of the full value.
                // Loop is set on here, and the steam stays at these final values after the loop
                // ends.
                emission.rateOverTime = 100 * currentTime / time * multipler;

            }

            currentTime += Time.deltaTime;
            yield return null;
        }
    }
}
