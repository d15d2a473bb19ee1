/*
 * Runs the farewell comic one step at a time, with each step showing a new frame, changing the
 * text in a frame's clouds, hiding the skip button, or loading the next scene. Every step reaches
 * into comixFrames and their textClouds by fixed indices. The scene's frame array and cloud lists
 * must therefore match these positions. Text IDs use the pattern GCF plus the 1-based frame number
 * and a line number, so comixFrames[3] uses GCF4_1 through GCF4_5.
 */
using UnityEngine;

public class GoodbyeComix : Comix
    {
        /// <summary>
        /// Maps a step number to its actions. Step numbers run 0 to 22, and any other value falls
        /// through the switch and does nothing. Several steps keep the same frame and only change
        /// its text, so the step number and the frame index drift apart (step 16 plays frame 6).
        /// </summary>
        protected override void SetNecessaryActions(int step)
        {
            switch (step)
            {
                case 0:
                    PlayDefaultFrame(0, "GCF1_1");
                    break;
                case 1:
                    // Passing the same cloud as both source and target keeps the cloud in place
                    // and only fades its text to the next line.
                    comixFrames[0].SmoothSwitchTextClowd(comixFrames[0].textClouds[0], comixFrames[0].textClouds[0], "GCF1_2");
                    break;
                case 2:
                    PlayDefaultFrame(1, "GCF2_1", true);
                    break;
                case 3:
                    // Frame 0's end state is hidden only here, when frame 2 starts, so frames 0
                    // and 1 stay on screen together during step 2.
                    comixFrames[0].HideEndFrame();
                    PlayDefaultFrame(2, "GCF3_1", true, true);
                    break;
                case 4:
                    // Hides cloud 0 and shows cloud 1 of frame 2, instead of switching text inside
                    // one cloud, so the next line appears in a different bubble.
                    comixFrames[2].HideTextCloud(comixFrames[2].textClouds[0]);
                    comixFrames[2].ShowTextCloud(comixFrames[2].textClouds[1], "GCF3_2");
                    break;
                case 5:
                    comixFrames[2].SmoothSwitchTextClowd(comixFrames[2].textClouds[1], comixFrames[2].textClouds[1], "GCF3_3");
                    break;
                case 6:
                    comixFrames[2].SmoothSwitchTextClowd(comixFrames[2].textClouds[1],comixFrames[2].textClouds[1], "GCF3_4");
                    break;
                case 7:
                    // Clears frame 2's last cloud before frame 3 starts, so no old bubble is left
                    // over the new frame.
                    comixFrames[2].HideTextCloud(comixFrames[2].textClouds[1]);
                    PlayDefaultFrame(3, "GCF4_1", false, true); 
                    break;
                case 8:                                         
                    // Steps 8 and 9 alternate between clouds 0 and 1 of frame 3, each hiding the
                    // bubble that was just shown.
                    comixFrames[3].HideTextCloud(comixFrames[3].textClouds[0]);   
                    comixFrames[3].ShowTextCloud(comixFrames[3].textClouds[1], "GCF4_2"); 
                    break;                                                                     
                case 9:
                    comixFrames[3].HideTextCloud(comixFrames[3].textClouds[1]);
                    comixFrames[3].ShowTextCloud(comixFrames[3].textClouds[0], "GCF4_3");
                    break;
                case 10:
                    comixFrames[3].SmoothSwitchTextClowd(comixFrames[3].textClouds[0], comixFrames[3].textClouds[0], "GCF4_4");
                    break;
                case 11:
                    comixFrames[3].SmoothSwitchTextClowd(comixFrames[3].textClouds[0], comixFrames[3].textClouds[0], "GCF4_5");
                    break;
                case 12:
                    Debug.Log("Super nerd");
                    PlayDefaultFrame(4, "GCF5_1", true, true);
                    break;
                case 13:
                    PlayDefaultFrame(5, "GCF6_1", true, true);
                    break;
                case 14:
                    comixFrames[5].SmoothSwitchTextClowd(comixFrames[5].textClouds[0], comixFrames[5].textClouds[0], "GCF6_2");
                    break;
                case 15:
                    comixFrames[5].SmoothSwitchTextClowd(comixFrames[5].textClouds[0], comixFrames[5].textClouds[0], "GCF6_3");
                    break;
                case 16:
                    PlayDefaultFrame(6, "GCF7_1", true, true);
                    break;
                case 17:
                    comixFrames[6].SmoothSwitchTextClowd(comixFrames[6].textClouds[0], comixFrames[6].textClouds[0], "GCF7_2");
                    break;
                case 18:
                    comixFrames[6].SmoothSwitchTextClowd(comixFrames[6].textClouds[0], comixFrames[6].textClouds[0], "GCF7_3");
                    break;
                case 19:
                    // From step 19 on the skip button is hidden, so the last frame's three lines
                    // cannot be skipped.
                    skipButton.gameObject.SetActive(false);
                    PlayDefaultFrame(7, "GCF8_1", true, true);
                    break;
                case 20:
                    comixFrames[7].HideTextCloud(comixFrames[7].textClouds[0]);
                    comixFrames[7].ShowTextCloud(comixFrames[7].textClouds[1], "GCF8_2");
                    break;
                case 21:
                    comixFrames[7].HideTextCloud(comixFrames[7].textClouds[1]);
                    comixFrames[7].ShowTextCloud(comixFrames[7].textClouds[2], "GCF8_3");
                    break;
                case 22:
                    // Step 22 comes after frame 8's third line and leaves the comic.
                    LoadScene();
                    break;
            }
        }
    }
