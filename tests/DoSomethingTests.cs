/*
 * Drives the rock-clearing action through its panel. Ordering it spends credits and cancelling
 * refunds them. A second order runs the job once workers arrive, switches the rock stages, adds
 * the release task and disables the rocks. A second test removes the action's UI policy and checks
 * that the panel still shows a title and still charges.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DoSomethingTests
{
    [Fact]
    public void ClearingTheRocksSpendsCanBeCancelledRunsItsStagesAndAddsItsTask()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            DoSomething rocks = GameObject.Find("Rocks").GetComponent<DoSomething>();
            play.Do("click Rocks", "wait 0.3", "hover doSome", "wait 0.3");
            string look = play.Do("look");
            Assert.Contains("buildingInfo/title: Завал", look);
            Assert.Contains("hint/text: Расчистить завал", look);
            // The cost shown in the scroll is 20, so credits drop from 200 to 180 and return to
            // 200 on cancel.
            Assert.Contains("scroll/nums1: 20", look);
            play.Do("click doSome", "wait 0.3");
            Assert.Equal(180, Res.instance.Amount(Res.credits));
            play.Do("click cancel", "wait 0.3");
            Assert.Equal(200, Res.instance.Amount(Res.credits));
            Assert.False(rocks.Doing);

            play.Do("click doSome");
            Assert.True(play.Until(() => rocks.AllWorkersCome && rocks.timer > 0f));
            GameObject[] stages = rocks.GetComponent<RockObs>().states.ToArray();
            // While the job runs, the first stage is hidden and the other three show, and all four
            // hide once it is done.
            Assert.Equal(new[] { false, true, true, true }, stages.Select(r => r.activeSelf));
            Assert.True(play.Until(() => rocks.done));
            Assert.All(stages, r => Assert.False(r.activeSelf));
            Assert.Equal(1, TaskService.Count(Task.releasePassege));
            Assert.False(rocks.GetComponent<Collider>().enabled);
            Assert.False(Gui.instance.doSomeUI.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void AnActionTheLevelGaveNoPolicyShowsThePanelsOwnInfo()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            // With no policy, the title comes from the panel's info, renamed here to "ROCKS".
            GameObject.Find("Rocks").GetComponent<DoSomething>().uiPolicy = null;
            Gui.instance.doSomeUI.info.name = "ROCKS";
            Assert.Contains("buildingInfo/title: Завал", play.Do("click Rocks", "wait 0.3", "look"));
            play.Do("click doSome", "wait 0.3");
            Assert.Equal(180, Res.instance.Amount(Res.credits));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
