/*
 * Builds three small levels in code and plays each one: a robot platform that runs once it is
 * full, a radio tower raised in stages and then switched on, and a fishing spot that can be
 * selected only after its pier is built. Each setup method creates the scene objects and sets
 * their fields directly. Each test passes its setup to Piece before StartLevel, then clicks
 * through the UI and waits for state with Until. Every test ends by checking that the log holds no
 * exception.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;

public class SpecialVariantTests
{
    /// <summary>
    /// Creates an entity of type T through Level.Entity with the given tags, outlines its
    /// GameObject and returns it so the caller can configure it.
    /// </summary>
    private static T Entity<T>(string name, Vector3 position, params string[] tags) where T : SelectableEntity
    {
        T entity = Level.Entity<T>(name, position, tags);
        Level.Outlined(entity.gameObject);
        return entity;
    }

    internal static void Platform(int level)
    {
        // Capped at two workers, so two accepted invites fill the platform.
        RobotPlatform platform = Entity<RobotPlatform>("RobotPlatform", new Vector3(0f, 0f, 1f), "W1", "W2");
        platform.maxWorkers = 2;
        platform.completionTime = 2f;
        platform.task = Task.loadRobots;
        platform.tool = Agent.Tool.none;
        platform.uiPolicy = Level.Policy<SpecialPolicy>("ROBOT_PLATFORM");
        // The lift animator is built but disabled; the test expects it to be enabled once all
        // workers are in.
        platform.animator = Animator(Obj("Lift", platform.transform), Anim("Up", 2f));
        platform.animator.enabled = false;
    }

    [Fact]
    public void AFullRobotPlatformTakesItsWorkersAwayAsRobots()
    {
        using (Play play = new Play())
        {
            play.Piece(Platform);
            play.StartLevel();
            RobotPlatform platform = GameObject.Find("RobotPlatform").GetComponent<RobotPlatform>();
            // Invite, invite, dismiss leaves one filled slot, so the single invite that follows is
            // the one that fills the platform.
            play.Do("click RobotPlatform", "wait 0.3", "click invite", "wait 0.2", "click invite", "wait 0.2", "click dismiss", "wait 0.2");
            Assert.Equal(1, platform.FilledSlots);
            play.Do("click invite");
            Assert.True(play.Until(() => platform.allWorkersIn));
            Assert.True(platform.animator.enabled);
            Assert.False(Gui.instance.specialUI.gameObject.activeSelf);
            // The 2.5 s wait covers the 2 s completionTime. After it, one loadRobots task is
            // counted and the worker total is 1.
            play.Do("wait 2.5");
            Assert.Equal(1, TaskService.Count(Task.loadRobots));
            Assert.Equal(1, AgentService.instance.allWorkersNum);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A radio tower built in stages by a special, then switched on by a one-off action on the same spot.
    private static void Tower(int level)
    {
        // The tower is created inactive and activated only at the end. Unity therefore runs the
        // added components' Awake and OnEnable after every field below is set.
        GameObject tower = Obj("RadioTower", null, false);
        tower.transform.position = new Vector3(0f, 0f, 1f);
        Level.Route(tower, "W1", "W2");
        Level.Outlined(tower);
        RadioTowerController controller = tower.AddComponent<RadioTowerController>();
        controller.bCollider = tower.AddComponent<BoxCollider>();
        controller.cCollider = tower.AddComponent<CapsuleCollider>();
        // Only the box collider starts enabled; the test later expects both colliders to be off.
        controller.cCollider.enabled = false;
        GoBuildSystem stages = tower.AddComponent<GoBuildSystem>();
        stages.states = new[] { Obj("Stage0", tower.transform, false), Obj("Stage1", tower.transform, false), Obj("Stage2", tower.transform, false) };
        Special build = controller.buildActivity = tower.AddComponent<Special>();
        build.maxWorkers = 2;
        // One cycle that costs 20 metal, with 4 s as the duration when both workers are in.
        build.maxCycles = 1;
        build.durationForMaxWorkersIn = 4f;
        build.resPerCycle = new List<ResItem> { new ResItem(Res.metal, 20) };
        build.gives = new List<ResItem>();
        build.tool = Agent.Tool.hammer;
        build.task = Task.radioTower;
        build.uiPolicy = Level.Policy<SpecialPolicy>("RADIO_TOWER");
        DoSomething main = controller.mainActivity = tower.AddComponent<DoSomething>();
        main.neededRes = new CallRes { workers = 1 };
        main.duration = 2f;
        main.tool = Agent.Tool.pushButton;
        main.task = Task.turnonRadioTower;
        main.uiPolicy = Level.Policy<DoSomethingPolicy>("RADIO_TOWER");
        tower.SetActive(true);
    }

    [Fact]
    public void ARadioTowerIsBuiltInStagesThenSwitchedOn()
    {
        using (Play play = new Play())
        {
            play.Piece(Tower);
            play.StartLevel();
            RadioTowerController tower = GameObject.Find("RadioTower").GetComponent<RadioTowerController>();
            play.Do("click RadioTower", "wait 0.3", "click invite", "wait 0.2", "click invite");
            // Both workers present and more than half a second of work is enough for the first
            // stage object to be active.
            Assert.True(play.Until(() => tower.buildActivity.AllWorkersCome && tower.buildActivity.timer > 0.5f));
            Assert.True(tower.transform.Find("Stage0").gameObject.activeSelf);
            // The test treats the switch-on action becoming enabled as the end of building, and by
            // then the last stage is active.
            Assert.True(play.Until(() => tower.mainActivity.enabled));
            Assert.True(tower.transform.Find("Stage2").gameObject.activeSelf);
            Assert.Equal(1, TaskService.Count(Task.radioTower));
            Assert.False(tower.bCollider.enabled);

            // Clicking the tower again and then doSome starts the switch-on, which needs one
            // worker for 2 s.
            play.Do("click RadioTower", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => tower.mainActivity.done));
            Assert.Equal(1, TaskService.Count(Task.turnonRadioTower));
            Assert.False(tower.cCollider.enabled);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A pier to build before the fishing spot beside it can be worked.
    private static void Fishing(int level)
    {
        DoSomething pier = Entity<DoSomething>("FishPlace", new Vector3(0f, 0f, 1f), "W1");
        pier.neededRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.credits, 20) } };
        pier.duration = 2f;
        pier.tool = Agent.Tool.hammer;
        pier.task = Task.fishPlaceBuild;
        pier.oneOff = false;
        pier.uiPolicy = Level.Policy<DoSomethingPolicy>("FISH_PLACE");
        Special spot = Entity<Special>("FishingSpot", new Vector3(2f, 0f, 1f), "W1", "W2");
        spot.maxWorkers = 2;
        spot.maxCycles = 2;
        spot.durationForMaxWorkersIn = 2f;
        spot.resPerCycle = new List<ResItem>();
        spot.gives = new List<ResItem> { new ResItem(Res.credits, 25) };
        spot.tool = Agent.Tool.fishingRod;
        spot.task = Task.getFish;
        spot.uiPolicy = Level.Policy<SpecialPolicy>("FISHING");
        // The Fishing object holds references to the pier and the spot; it is also created
        // inactive and enabled only after both are set.
        Fishing fishing = Add<Fishing>("Fishing", null, false);
        fishing.doSome = pier;
        fishing.special = spot;
        fishing.gameObject.SetActive(true);
    }

    [Fact]
    public void FishingStartsOnceItsPierIsBuilt()
    {
        using (Play play = new Play())
        {
            play.Piece(Fishing);
            play.StartLevel();
            Special spot = GameObject.Find("FishingSpot").GetComponent<Special>();
            play.Do("click FishingSpot", "wait 0.3");
            // Before the pier is built, clicking the spot leaves nothing selected.
            Assert.Null(Gui.instance.selected);
            play.Do("click FishPlace", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => TaskService.Count(Task.fishPlaceBuild) == 1));
            // Once the pier task is counted, the spot is selected, so the next invite clicks go to
            // it.
            Assert.Same(spot, Gui.instance.selected);

            play.Do("click invite", "wait 0.2", "click invite");
            // Two invites fill the two-worker spot; the test then waits until its activity
            // completes.
            Assert.True(play.Until(() => spot.ActivityComplete));
            Assert.Equal(1, TaskService.Count(Task.getFish));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
