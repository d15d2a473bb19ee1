/*
 * Shows that StartCoroutine returns at the first yield: "tyt" prints three times between the two
 * Start prints, which share one Time.time. After that, each coroutine prints every 2 s for as long
 * as the object runs.
 */
using UnityEngine;
using System.Collections;

public class CoroutineTest : MonoBehaviour
{
    void Start()
    {
        print("Starting " + Time.time);


        StartCoroutine(WaitAndPrint(2.0f));
        StartCoroutine(WaitAndPrint(2.0f));
        StartCoroutine(WaitAndPrint(2.0f));
        print("Before WaitAndPrint Finishes " + Time.time);
    }

    IEnumerator WaitAndPrint(float waitTime)
    {
        print("tyt");
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            print("WaitAndPrint " + Time.time);
        }
    }
}
