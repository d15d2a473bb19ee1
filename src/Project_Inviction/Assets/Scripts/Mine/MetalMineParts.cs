/*
 * Plays the metal mine's foundry effects. Initialize spawns the effect prefab under the mine at
 * its local origin, caches its particle systems and animators, and hides it. The first StartWork
 * shows it and starts the endless Play loop; later starts and stops only flip the working flag and
 * the smoke looping.
 */
using UnityEngine;
using System.Collections;

public class MetalMineParts : MineParts
{
    public GameObject psPrefab = null;
    bool firstStart = true;
    public Animator foundry;
    public GameObject smoke;

    GameObject rootPs = null;
    ParticleSystem[] ps = null;
    Animator[] anim = null;
    public ParticleSystem[] smokePS;

    bool working = false;

    public override void Initialize()
    {
        rootPs = Instantiate(psPrefab, transform);
        rootPs.transform.localPosition = Vector3.zero;
        ps = rootPs.GetComponentsInChildren<ParticleSystem>();
        anim = rootPs.GetComponentsInChildren<Animator>();
        rootPs.SetActive(false);
    }

	public override void StartWork()
	{
        working = true;
		// The guard keeps a single Play coroutine for the object's whole life.
		if(firstStart)
		{
            firstStart = false;
            rootPs.SetActive(true);
            StartCoroutine(Play());
        }        
        smoke.SetActive(true);
        foreach (ParticleSystem ps in smokePS)
		{
            var main = ps.main;
            main.loop = true;
            ps.Play();
		}
    }

	public override void StopWork()
    {
        working = false;
        foreach (ParticleSystem ps in smokePS)
        {
            var main = ps.main;
            main.loop = false;
        }
    }

	IEnumerator Play()
    {
		while (true)
		{
            if (working)
            {
                yield return new WaitForSeconds(2);
                // Rechecked after the 2 s wait, so a stop during that wait skips the cycle. A
                // cycle that has started still runs its 4 s and 3 s foundry steps, about 9 s in
                // all.
                if (working)
                {
                    for (int i = 0; i < ps.Length; i++)
                    {
                        ps[i].Play();
                    }
                    for (int i = 0; i < anim.Length; i++)
                    {
                        anim[i].Play("Play");
                    }
                    yield return new WaitForSeconds(4);
                    foundry.Play("Down");
                    yield return new WaitForSeconds(3);
                    foundry.Play("Up");
                }
            }
			
            yield return null;
        }
    }
}
