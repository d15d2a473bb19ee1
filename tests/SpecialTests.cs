/*
 * Plays a factory special in a started level. Two workers are invited and one is dismissed
 * mid-run. Production stalls at cycle 2 until metal comes from the store. The test then checks the
 * finished task, the collider, the resource cloud and the credits.
 */
using UnityEngine;
using Xunit;

public class SpecialTests
{
    [Fact]
    public void AFactoryTakesInvitedWorkersSpendsEachCycleShowsWhatItLacksAndDoesItsTask()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            Special factory = GameObject.Find("Factory").GetComponent<Special>();
            NeedResGui cloud = factory.GetComponentInChildren<NeedResGui>();
            play.Do("click Factory", "wait 0.3", "hover invite", "wait 0.3");
            Assert.Contains("hint/text: Пригласить рабочего", play.Do("look"));
            play.Do("click invite", "wait 0.2", "click invite", "wait 0.2", "hover invite", "wait 0.3");
            // The second invite is still accepted, but after it the hint shows the refusal text
            // and the wait list holds two.
            Assert.Contains("hint/text: Нельзя пригласить рабочего", play.Do("look"));
            Assert.Equal(2, factory.waitList.count);

            Assert.True(play.Until(() => factory.curCycle == 1));
            Assert.Equal(10, Res.instance.Amount(Res.metal));
            play.Do("click dismiss", "wait 0.3");
            Assert.Equal(1, factory.waitList.count);
            Assert.True(play.Until(() => factory.curCycle == 2));
            Assert.True(play.Until(() => cloud.needCloud.activeSelf, 1f));
            Assert.Equal("20", cloud.countText.text);
            // Three seconds without metal must not advance the cycle while the cloud asks for 20.
            play.Do("wait 3");
            Assert.Equal(2, factory.curCycle);

            play.Do("click StorePlace", "wait 0.3", "click metalButtons0");
            Assert.True(play.Until(() => factory.curCycle == 3));
            Assert.Equal(1, TaskService.Count(Task.buildWindMill));
            Assert.False(factory.GetComponent<Collider>().enabled);
            play.Do("wait 2");
            Assert.False(cloud.needCloud.activeSelf);
            // The lower bound is 250 = 200 - 40 + 3 * 30, checked with >= rather than equality.
            Assert.True(Res.instance.Amount(Res.credits) >= 200 - 40 + 3 * 30);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
