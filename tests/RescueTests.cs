/*
 * Places two blocked workers on a level piece, starts the level and checks that both start blocked
 * and that the worker count reads 3/3. It then clicks the rocks, works the action and waits.
 * Finally it checks that the liberate task is counted twice and completed, that the count reads
 * 5/5, that the completion dialogue text shows and that the log holds no exception.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Build;
using static Play;

public class RescueTests
{
    // Two workers wait beyond the rocks, cut off from the main house.
    private static void BlockedWorkers(int level)
    {
        Tasks(2, Task.liberateWorkers);
        for (int i = 0; i < 2; i++)
        {
            SpawnAgent spawn = Add<SpawnAgent>("BlockedWorker" + i);
            // The two workers stand two units apart along x, at 12 and 14, both at z 2.
            spawn.transform.position = new Vector3(12f + 2f * i, 0f, 2f);
            Level.Route(spawn.gameObject);
        }
    }

    [Fact]
    public void ClearingTheWayFreesTheBlockedWorkers()
    {
        using (Play play = new Play())
        {
            play.Piece(BlockedWorkers);
            play.StartLevel();
            Assert.Equal(2, AgentService.instance.GetList().Count(a => a.state == Agent.State.blocked));
            Assert.Contains("resGui/workers: 3/3", play.Do("look"));

            play.Do("click Rocks", "wait 0.3", "click doSome", "wait 15");
            Assert.Equal(2, TaskService.Count(Task.liberateWorkers));
            Assert.True(TaskService.Completed(Task.liberateWorkers));
            Assert.Contains("resGui/workers: 5/5", play.Do("look"));
            Assert.Contains("leftDialog/root/content: Отличная работа, колония растёт!", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
