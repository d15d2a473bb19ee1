/*
 * Drives the ship's departure. Three seconds after GameCompletion's timer starts, it enables the
 * animator, plays the jump sound and kicks up dust. Boom plays the blast and tail particles and
 * starts the sail fade, and ThisIsEnd stops the animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipJump : MonoBehaviour
{
    Animator animator;
    public Material sailMaterial;

    public GameObject sail;
    public ParticleSystem[] boomPS;
    public ParticleSystem[] tailPs;
    public ParticleSystem[] downDust;

    public AudioFile shipJumpComplete;
    IEnumerator sailFade;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        // The timer hook is added only if this component is active and enabled at Start.
        if (this.isActiveAndEnabled)
        {
            GameCompletion.instance.OnTimerStart += () => { StartCoroutine(Waiter()); };
        }
        // Overwrites any assigned sailMaterial with the renderer's own first material instance, so
        // fades affect only this sail.
        sailMaterial = sail.GetComponent<MeshRenderer>().materials[0];
    }

    public void Boom()
    {
       
        foreach (var ps in boomPS)
        {
            ps.Play();
        }

        foreach (var ps in tailPs)
        {
            ps.Play();
        }

        // Stopping the previous fade keeps two coroutines from writing _InvFade at once.
        if (sailFade != null)
            StopCoroutine(sailFade);
        sailFade = sailState(false);
        StartCoroutine(sailFade);
    }

    public void ThisIsEnd()
    {
        animator.enabled = false;
    }

    public void Fly()
    {
        animator.enabled = true;
        SamplePlayer.Instance.PlaySample(shipJumpComplete);
    }

    IEnumerator Waiter()
    {
        yield return new WaitForSeconds(3);
        Fly();
        foreach (var ps in downDust)
        {
            ps.Play();
        }
    }

    /// <summary>
    /// Fading out starts at 3 and falls 0.2 per second, reaching 0 after 15 seconds; fading in
    /// starts at 0.1 and rises. The written value is clamped to 0..3, but the loop never ends on
    /// its own.
    /// </summary>
    IEnumerator sailState(bool OnOff) 
    {
        float multipler = 1.0f;
        float value = .1f;
        if (!OnOff)
        {
            multipler = -1;
            value = 3;
        }
        
        while (true)
        {
            value += Time.deltaTime* multipler / 5f;
            sailMaterial.SetFloat("_InvFade", value);

            if (value < 0)
            {
                sailMaterial.SetFloat("_InvFade", 0);

            }

            if (value > 3)
            {
                sailMaterial.SetFloat("_InvFade", 3);

            }

            yield return null;
        }
    }
}
