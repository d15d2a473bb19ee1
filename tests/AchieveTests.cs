/*
 * These tests drive the game through a Play session with scripted commands ("click" a named
 * object, "wait" seconds, "look" to print the visible GUI). After each step they check the active
 * profile's achievement counters, the GUI objects, the saved profiles file and the log. Each test
 * ends by asserting that the log contains no "Exception" text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Build;

public class AchieveTests
{
    [Fact]
    public void PlayCountsIntoTheProfileReachedAchievementsPopUpAndTheMenuShowsThem()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            play.Do("click FreePlace", "wait 0.3", "click chooseHouse", "wait 0.3", "click researcherTent", "wait 1");
            ProfileAchieve achieve = Persistent.activeProfile.achieve;
            // The spent-gold counter is compared exactly, so changing what this click sequence
            // builds or costs changes the expected 40.
            Assert.Equal(40, achieve.GetAchieve(AchievementList.Types.spendGold).amount);

            play.Do("click Crystals", "wait 10");
            Assert.Equal(20, achieve.GetAchieve(AchievementList.Types.crystals).amount);
            // Gold is checked only as a lower bound after the 10-second wait.
            Assert.True(achieve.GetAchieve(AchievementList.Types.gold).amount >= 150);
            Assert.True(achieve.GetAchieve(AchievementList.Types.noHireWorker).isEarned);
            // The popup is found by the GameObject path and Russian label that "look" prints.
            Assert.Contains("achievePost/conteiner/AchieveItem(Clone)/achieveName: Без склада", play.Do("look"));
            play.Do("wait 15");
            // After 15 more seconds the popup container has no AchieveItem left, meaning the popup
            // has closed.
            Assert.Empty(Gui.instance.achievePost.conteiner.GetComponentsInChildren<AchieveItem>());
            // The earned achievement must also be written, by its name, into the profiles file.
            Assert.Contains("<name>noQuartzStore</name>", File.ReadAllText(play.ProfilesFile));

            play.Restart();
            play.Do("wait 3", "click ClickToStart", "wait 2", "click achievementsButton", "wait 2");
            // Single throws if no plate item has this label or more than one does.
            AchieveItem item = AchievementPlate.instance.achieveItems.Single(i => i.achieveName.text == "Своими силами");
            Assert.True(item.token.gameObject.activeSelf);
            Assert.True(item.glow.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void ASecretCoinCountsOncePerLocationAndHidesOnceFound()
    {
        using (Play play = new Play())
        {
            // The coin is added before the level starts, with a collider and renderer so that
            // "click Coin" can hit it.
            play.Piece(level => Add<AchieveCoin>("Coin").gameObject.AddComponent<BoxCollider>().gameObject.AddComponent<MeshRenderer>());
            play.StartLevel();
            play.Do("click Coin", "wait 1");
            AchieveValue keenEye = Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.keenEye);
            Assert.Equal(1, keenEye.amount);
            Assert.Equal(new[] { LevelsOrder.Location.earth }, Persistent.activeProfile.achieve.findingCoint);
            Assert.Contains("achieveName: Зоркий глаз", play.Do("look"));
            // The coin's particle system plays right after it is found, and the coin is gone 5
            // seconds later.
            Assert.True(Object.FindObjectOfType<AchieveCoin>().ps.isPlaying);
            play.Do("wait 5");
            Assert.Null(Object.FindObjectOfType<AchieveCoin>());

            play.Restart(2);
            play.Do("wait 1");
            // After the restart the found coin is no longer spawned, and the counter stays at 1.
            Assert.Null(Host.Find("Coin"));
            Assert.Equal(1, Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.keenEye).amount);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
