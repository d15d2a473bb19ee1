/*
 * Starts counting timer down after doSomething completes, and calls done once when it reaches
 * zero.
 */
using UnityEngine;

public class TimeCountdown : MonoBehaviour
{
    public DoSomething doSomething;

    public float timer;
    public System.Action done = () => { };
    bool startCounting;

    void Start()
    {
        doSomething.OnActionComplete += () =>
        {
            startCounting = true;
        };
    }

    void Update()
    {
        if (startCounting)
        {
            timer -= Time.deltaTime;
            if(timer <= 0)
            {
                done();
                // Counting stops after done fires. The timer is not reset, so done runs only once.
                startCounting = false;
            }
        }
    }
}
