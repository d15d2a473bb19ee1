/*
 * Breaks buildings in a blast that spreads out from a point. ToBroken starts one delayed coroutine
 * for each place and each mine, with the delay growing with distance. It then schedules a rebuild
 * task for one second after the farthest hit. Each coroutine checks its target's state again when
 * its delay ends, so a target that changed in the meantime is spared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneratorBlast : MonoBehaviour
{
    public Place[] place;
    public ParticleSystem[] psBrokenPlace;
    public Mine[] mine;
    public ParticleSystem[] psBrokenMine;

    public static GeneratorBlast instance;
    private void Awake()
    {
        instance = this;
    }

    public void ToBroken(Vector3 epicenter)
    {
        float delay = 0;
        float maxDelay = 0;

        for (int i = 0; i < place.Length; i++)
        {
            // Delay is distance divided by 50, so a place 100 units away breaks after 2 s.
            // psBrokenPlace is indexed in step with place, so it needs at least as many entries.
            delay = Vector3.Distance(epicenter, place[i].transform.position) / 50;
            StartCoroutine(BrokenPlace(place[i], delay, psBrokenPlace[i]));

            if (maxDelay < delay)
                maxDelay = delay;
        }

        for (int i = 0; i < mine.Length; i++)
        {
            if (mine[i].needToBuild == false)
            {
                delay = Vector3.Distance(epicenter, mine[i].transform.position) / 50;
                StartCoroutine(BrokenMine(mine[i], delay, psBrokenMine[i]));
            }

            if (maxDelay < delay)
                maxDelay = delay;
        }

        RebuildTask.instance.SetNewTask(maxDelay + 1);

    }

    IEnumerator BrokenPlace(Place place, float delay, ParticleSystem psBroken)
    {
        yield return new WaitForSeconds(delay);

        if( place.action != Place.Action.build && place.action != Place.Action.defence && place.currentBuild != Place.Type.free)
        {

            if (!place.IsHouse || (place.IsHouse && !place.currentHouse.defence) )
            {
                place.ToBrokenState();

                psBroken.Play();
            }
        }
    }

    IEnumerator BrokenMine(Mine mine, float delay, ParticleSystem psBroken)
    {
        yield return new WaitForSeconds(delay);

        if (mine.needToBuild == false)
        {
            // The break waits until the mine's current job has ended.
            while(mine.Doing)
                yield return null;

            mine.ToBrokenState();

            mine.waitList.SendEveryoneToBase(0.3f);
            mine.StopWork(); psBroken.Play();
        }
    }
}
