/*
 * Launches the ship once doSomething starts, by enabling the animator and running FlyAway.
 */
using UnityEngine;
using System.Collections;

public class StartPlatform : MonoBehaviour
{
    public Animator animator;
    public DoSomething doSomething;
    public DoSomething FlyCenter;

    public GameObject ship;
    public GameObject start_part_0;

    public AnimationCurve speedCurve;

    public AudioFile FlySound;


    Gui gui;
    bool iCanfly;


    //FIREWORKS
    public ParticleSystem[] onStartPS;
    public ParticleSystem[] preStartPS;
    public float delay;
    public AudioFile spaceShipStart;

    void Start()
    {
        doSomething.OnActionStart += () =>
          {
              gui = FindObjectOfType<Gui>();
              animator.enabled = true;
              StartCoroutine(FlyAway(delay));
          };
        FlyCenter.OnActionComplete += () =>
          {
              iCanfly = true;
          };
    }


    public IEnumerator FlyAway(float delayFly)
    {
        bool startPS = false;
        while (true)
        {
            Vector3 rot = new Vector3(330, 0, 90);
            // Waits until start_part_0 reaches the rotation (330, 0, 90), checked with Unity's
            // approximate vector equality.
            if (start_part_0.transform.eulerAngles == rot)
                break;
            yield return null;
        }


        Vector3 startPos = ship.transform.localPosition;
        Vector3 endPos = ship.transform.localPosition + new Vector3(0, 0, 100);
        float time = 2f, dir = 0;

        while (true)
        {
            yield return null;
            // Movement also waits until FlyCenter completes. The effects and launch sound then
            // start once, guarded by startPS.
            if (iCanfly)
            {
                if (!startPS)
                {
                    startPS = true;
                    StartCoroutine(StartPS(delayFly));
                    SamplePlayer.Instance.PlaySample(spaceShipStart);
                }

                ship.transform.localPosition = Vector3.Lerp(startPos, endPos, speedCurve.Evaluate(dir));
                // dir goes from 0 to 1 over time seconds. speedCurve maps it, moving the ship 100
                // units along local Z in 2 s.
                dir += Time.deltaTime / time;
                if (dir >= 1)
                    break;
            }
        }
    }

    /// <summary>
    /// Pre-start effects play at once, and the main ones after delayFly seconds.
    /// </summary>
    IEnumerator StartPS(float delayFly)
    {
        foreach (var p in preStartPS)
            p.Play();

        yield return new WaitForSeconds(delayFly);

        foreach (var v in onStartPS)
            v.Play();
    }

}
