/*
 * Builds a level piece with a laser that a worker must construct and a spawner of drifting lily
 * pads. It then checks that clicking a pad destroys it only once the laser is built. LaserAndPads
 * registers the two tasks, sets the build's cost, duration and tool, and wires the pad prefab into
 * the spawner. The prefab's collider and renderer are added inside Engine.BuildAssets. The test
 * clicks a pad before and after the build and checks the spawner's items, the task counter, the
 * achievement and the closing level dialog.
 */
using UnityEngine;
using Xunit;
using static Build;
using static Play;

public class LaserTests
{
    // A laser to build by the road, and lily pads drifting past it.
    private static void LaserAndPads(int level)
    {
        Tasks(Task.buildLaser, Task.killNenuphar);
        DoSomething build = Level.Entity<DoSomething>("Laser", new Vector3(2f, 0f, 1f), "W1");
        build.task = Task.buildLaser;
        build.duration = 3f;
        build.neededRes = new CallRes { workers = 1, res = new System.Collections.Generic.List<ResItem> { new ResItem(Res.credits, 50) } };
        build.tool = Agent.Tool.hammer;
        LaserGun laser = build.gameObject.AddComponent<LaserGun>();
        laser.coolDown = 1f;
        laser.rotateSpeed = 360f;
        FlyingObjects pads = laser.objects = Add<FlyingObjects>("Pads");
        FlyingNenuphar pad = Prefab<FlyingNenuphar>("Nenuphar", false);
        Engine.BuildAssets(() =>
        {
            pad.gameObject.AddComponent<BoxCollider>();
            pad.rend = pad.gameObject.AddComponent<MeshRenderer>();
        });
        pads.prefab = pad.gameObject;
        pads.speed = 0.5f;
        pads.spawnTime = 4f;
        pads.sy = 0.5f;
        pads.sz = -6f;
        pads.tz = 12f;
        pads.x = new Vector2(0f, 4f);
    }

    [Fact]
    public void TheBuiltLaserDestroysTheClickedLilyPad()
    {
        using (Play play = new Play())
        {
            play.Piece(LaserAndPads);
            play.StartLevel();
            FlyingObjects pads = GameObject.Find("Pads").GetComponent<FlyingObjects>();
            GameObject pad = pads.items[0];
            // Before the laser exists a click does nothing: the same pad is still listed two
            // seconds later.
            play.Do("click Nenuphar(Clone)", "wait 2");
            Assert.Contains(pad, pads.items);

            play.Do("click Laser", "wait 0.3", "click doSome", "wait 12");
            Assert.True(TaskService.Completed(Task.buildLaser));
            Assert.True(GameObject.Find("Laser").GetComponent<LaserGun>().enabled);
            play.Do("click Nenuphar(Clone)", "wait 2");
            // After the build, the click removes the pad from pads.items. The kill is counted
            // once, both as a task and as an achievement.
            Assert.DoesNotContain(pad, pads.items);
            Assert.Equal(1, TaskService.Count(Task.killNenuphar));
            Assert.Equal(1, Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.killNenuphar).amount);
            play.Do("wait 1");
            // pad == null uses Unity's overloaded equality, which is true once the object has been
            // destroyed.
            Assert.True(pad == null);
            Assert.Contains("leftDialog/root/content: Отличная работа, колония растёт!", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
