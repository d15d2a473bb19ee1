/*
 * Plays a crystal gathering in the start level. With the only free worker busy clearing rocks, the
 * cursor shows NoWorkers and a click does nothing. After the rock job is cancelled, a click sends
 * the freed worker, who leaves two drops. The crystal drop is collected by hovering over it, the
 * credits drop is collected by itself over time, and both are then destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GatherTests
{
    [Fact]
    public void GatheringSendsAFreeWorkerAndItsDropsArePickedUpByThePointerOrInTime()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            GatherEntity crystals = Find<GatherEntity>("Crystals");
            // Building and upgrading a researcher tent and starting the rock job use up every free
            // worker.
            play.Do("click FreePlace", "wait 0.3", "click chooseHouse", "click researcherTent", "click HousePlace", "wait 0.3", "click upgrade",
                "click Rocks", "wait 0.3", "click doSome", "hover Crystals", "wait 0.1");
            Assert.Equal("NoWorkers", Cursor.current.name);
            play.Do("click Crystals", "wait 0.3");
            Assert.False(crystals.Doing);

            play.Do("click Rocks", "wait 0.3", "click cancel", "wait 2", "hover Crystals", "wait 0.1");
            Assert.Equal("GetResources", Cursor.current.name);
            play.Do("click Crystals", "hover Ground", "wait 0.1");
            Assert.True(crystals.Doing);
            Assert.Equal(0, AgentService.instance.freeWorkersNum);
            Agent worker = crystals.waitList[0];
            DropResource[] drops = { };
            // Polls for up to 10 seconds until exactly two drops lie within 5 units of the
            // crystals; ordering by type keeps the later indexes stable.
            Assert.True(play.Until(() => (drops = Object.FindObjectsOfType<DropResource>().Where(d => Vector3.Distance(d.transform.position, crystals.transform.position) < 5f).OrderBy(d => d.type).ToArray()).Length == 2, 10f));
            Assert.False(crystals.Doing);
            Assert.Equal(Agent.Tool.pick, worker.body.Tool);
            Assert.Equal(new[] { 150, 20 }, drops.Select(d => d.amount));
            int credits = Res.instance.Amount(Res.credits);

            // Hovering the crystal drop adds its 20 crystals at once, while the credits drop stays
            // until two more seconds pass.
            play.Do("wait 1", "hover Drop3(Clone)", "wait 0.1");
            Assert.Equal(20, Res.instance.Amount(Res.crystal));
            Assert.False(drops[0].pickedUp);
            play.Do("wait 2");
            Assert.True(drops[0].pickedUp);
            Assert.True(Res.instance.Amount(Res.credits) >= credits + 150);
            play.Do("wait 1");
            // Destroyed drops compare equal to null under Unity's equality.
            Assert.All(drops, d => Assert.True(d == null));
            Assert.Contains("resGui/crystal: 20", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
