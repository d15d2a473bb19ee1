/*
 * Drives a mole's animator from its DoSomething: it talks when the action starts, goes down when
 * it completes, and while not doing the action it now and then cross-fades from idle to a random
 * idle variant.
 */
using UnityEngine;

public class Mole : MonoBehaviour
{
    public DoSomething entity;
    public Animator anim;

    string[] idleAnim = new string[] { "Hand-Head", "Hello" };
    float idleTimer;

    void Start()
    {
        entity.OnActionComplete += () =>
        {
            anim.CrossFadeInFixedTime("Down", 0.2f);
        };

        entity.OnActionStart += () =>
        {
            anim.CrossFadeInFixedTime("Talk", 0.2f);
        };

        // Starting idle at a random normalized time with a random 3 to 20 second first delay keeps
        // several moles out of step.
        anim.Play(AnimHash.idleState, layer: 0, normalizedTime: Random.value);
        idleTimer = Random.Range(3f, 20f);
    }

    void Update ()
    {
        if (!entity.Doing)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash == AnimHash.idleState)
            {
                idleTimer -= Time.deltaTime;

                if (idleTimer < 0)
                {
                    if (!anim.IsInTransition(0))
                    {
                        idleTimer = Random.Range(8, 20f);
                        anim.CrossFadeInFixedTime(idleAnim[Random.Range(0, idleAnim.Length)], 0.2f);
                    }
                }
            }
        }
    }
}
