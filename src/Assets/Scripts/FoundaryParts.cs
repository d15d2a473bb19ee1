/*
 * Drives the foundry's visuals. Initialize spawns a particle prefab under this object and caches
 * its particle systems and animators. Run plays them all, lowers the foundry after four seconds,
 * and raises it again three seconds later.
 */
using System.Collections;
using UnityEngine;

public class FoundaryParts : FactoryParts
{
	public Animator doors;
	public GameObject psPrefab;
	public Animator foundry;
	public GameObject smoke;

	private GameObject rootPs;
	private ParticleSystem[] ps;
	private Animator[] anim;

	public override bool Visible
	{
		get
		{
			return partsVisible;
		}
		set
		{
			partsVisible = value;
			foundry.gameObject.SetActive(value);
			doors.gameObject.SetActive(value);
			smoke.SetActive(value);
			// rootPs exists only after Initialize, so Visible may be set before that call.
			if(rootPs != null)
			{
				rootPs.SetActive(value);
			}
		}
	}

    public override void Initialize()
	{
		rootPs = Instantiate(psPrefab, transform);
		rootPs.transform.localPosition = Vector3.zero;

		ps = rootPs.GetComponentsInChildren<ParticleSystem>();
		anim = rootPs.GetComponentsInChildren<Animator>();
	}

	public override void Run()
	{
		StartCoroutine(Play());
	}

    public override void Stop()
    {
    }

    private IEnumerator Play()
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
