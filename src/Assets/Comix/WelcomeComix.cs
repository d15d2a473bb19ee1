/*
 * Runs the opening comic one step at a time. Steps 0–9 each play the frame with the same index,
 * and step 7 also lights extra objects after a delay. Step 10 hand-builds the switch to frame 10,
 * and steps 11–18 cycle its dialogue between two clouds. Steps 19–21 play the last frame and load
 * the next scene. Frame and cloud indices are fixed, so the scene's comixFrames array must have at
 * least 12 entries in this order.
 */
using System;
using System.Collections;
using UnityEngine;

public class WelcomeComix : Comix
{
    /// <summary>
    /// Objects switched on 0.7 seconds after frame 8 (step 7) starts.
    /// </summary>
    public GameObject[] frame8_dark;

    /// <summary>
    /// Coroutine that waits waitTime seconds of scaled time and then runs the action. Because it is
    /// started with StartCoroutine on this component, it stops if the GameObject is deactivated
    /// before the delay ends.
    /// </summary>
    private IEnumerator Waiter(Action DoIt, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        DoIt();
    }

    /// <summary>
    /// For steps 0–9 the step number is also the frame index. Steps 0 and 1 pass null, so those
    /// frames start without a text ID.
    /// </summary>
    protected override void SetNecessaryActions(int step)
    {
        switch (step)
        {
            case 0:
                PlayDefaultFrame(step, null);
                break;
            case 1:
                PlayDefaultFrame(step, null, false, true);
                break;
            case 2:
                PlayDefaultFrame(step, "WCF3_1", false, true);
                break;
            case 3:
                PlayDefaultFrame(step, "WCF4_1", true, true);
                break;
            case 4:
                PlayDefaultFrame(step, "WCF5_1", true, true);
                break;
            case 5:
                PlayDefaultFrame(step, "WCF6_1", true, true);
                break;
            case 6:
                PlayDefaultFrame(step, "WCF7_1", true, true);
                break;
            case 7:
                PlayDefaultFrame(step, "WCF8_1", true, true);
                // The frame8_dark objects are switched on by the Waiter coroutine, not
                // immediately, so they appear after frame 8 has begun.
                Action DoIt  = () =>
                {
                    foreach (var o in frame8_dark)
                    {
                        o.gameObject.SetActive(true);
                    }
                };
                StartCoroutine(Waiter( DoIt,0.7f));
                break;
            case 8:
                PlayDefaultFrame(step, "WCF9_1", true, true);
                break;
            case 9:
                PlayDefaultFrame(step, "WCF10_1", true, true);
                break;
            case 10:
                // Step 10 does the frame change by hand: it hides frame 9's end state and its
                // cloud, then uncovers frame 10 and plays its animation with 0.2f.
                comixFrames[step - 1].HideEndFrame();
                comixFrames[step - 1].HideTextCloud(comixFrames[step - 1].textClouds[0]);
                comixFrames[step].HideCover();
                comixFrames[step].PlayAnim(0.2f);
                break;
            case 11:
                comixFrames[step].ShowTextCloud(comixFrames[10].textClouds[0], "WCF11_1");
                break;
            case 12:
                // Steps 12–18 alternate clouds 0 and 1 of frame 10, each hiding the other cloud
                // first, for lines WCF11_2 to WCF11_8.
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[0]);
                comixFrames[10].ShowTextCloud(comixFrames[10].textClouds[1], "WCF11_2");
                break;
            case 13:
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[1]);
                comixFrames[10].ShowTextCloud(comixFrames[10].textClouds[0], "WCF11_3");
                break;
            case 14:
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[0]);
                comixFrames[10].ShowTextCloud(comixFrames[10].textClouds[1], "WCF11_4");
                break;
            case 15:
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[1]);
                comixFrames[10].ShowTextCloud(comixFrames[10].textClouds[0], "WCF11_5");
                break;
            case 16:
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[0]);
                comixFrames[10].ShowTextCloud(comixFrames[10].textClouds[1], "WCF11_6");
                break;
            case 17:
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[1]);
                comixFrames[10].ShowTextCloud(comixFrames[10].textClouds[0], "WCF11_7");
                break;
            case 18:
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[0]);                                              
                comixFrames[10].ShowTextCloud(comixFrames[10].textClouds[1], "WCF11_8");
                // After the last line of frame 10 the skip button is hidden, so the remaining
                // steps cannot be skipped.
                skipButton.gameObject.SetActive(false);
                break;
            case 19:
                // Closes frame 10, including its cloud 1 from step 18, then uncovers frame 11 and
                // shows its first line in the same step.
                comixFrames[10].HideEndFrame();
                comixFrames[10].HideTextCloud(comixFrames[10].textClouds[1]);
                comixFrames[11].HideCover();
                comixFrames[11].PlayAnim();
                comixFrames[11].ShowTextCloud(comixFrames[11].textClouds[0], "WCF12_1");
                break;
            case 20:
                comixFrames[11].SmoothSwitchTextClowd(comixFrames[11].textClouds[0], comixFrames[11].textClouds[0], "WCF12_2");
                break;
            case 21:
                // Step 21 leaves the comic, and higher steps do nothing.
                LoadScene();
                break;
        }
    }
}
