/*
 * Builds small level pieces around gather entities and plays each one. The pieces are crates
 * unpacked from a shell, water lilies covering a building place, fuel and a bag carried to a ship,
 * and trash bags carried to a recycling truck. Gather is a shared helper that makes an entity
 * needing one worker for 2 seconds. Each test checks the entity's state flags, the scene objects
 * it hides or animates, and the resources or tasks it adds.
 */
using UnityEngine;
using Xunit;
using static Build;

public class GatherVariantTests
{
    public static T Gather<T>(string name, Vector3 position, params string[] tags) where T : GatherEntity
    {
        // The tags become the entity's goal nodes, so the helper makes a one-worker, 2-second job
        // at them.
        T gather = Level.Entity<T>(name, position, tags);
        gather.sendRes = new CallRes { workers = 1 };
        gather.duration = 2f;
        return gather;
    }

    // Two crates on a shell below the road, the last one unpacked as its gathering ends.
    private static void Crates(int level)
    {
        GatherShell shell = Gather<GatherShell>("Crates", new Vector3(0f, 0f, 1f), "W1", "W2");
        shell.givesRes = new System.Collections.Generic.List<ResItem> { new ResItem(Res.quartz, 10) };
        shell.tool = Agent.Tool.openBox;
        // The shell's container lists the crates in order, and the test expects Crate0 to go first
        // even though Crate1 is clicked.
        shell.container = shell.gameObject.AddComponent<Container>();
        for (int i = 0; i < 2; i++)
        {
            GameObject crate = Obj("Crate" + i, shell.transform);
            crate.AddComponent<BoxCollider>();
            Level.Outlined(crate);
            crate.AddComponent<GatherItem>().onOutLine = crate.GetComponent<OnOutLine>();
            shell.container.list.Add(crate);
        }
        Unboxing unboxing = shell.gameObject.AddComponent<Unboxing>();
        unboxing.boxGather = shell;
        unboxing.animator = Animator(Obj("Box", shell.transform), Anim("Open", 1f));
        // The box animator starts disabled, and the first finished crate must enable it.
        unboxing.animator.enabled = false;
    }

    [Fact]
    public void CratesAreGatheredOneByOneAndTheBoxUnpacksAtTheEnd()
    {
        using (Play play = new Play())
        {
            play.Piece(Crates);
            play.StartLevel();
            GatherShell shell = GameObject.Find("Crates").GetComponent<GatherShell>();
            Unboxing unboxing = shell.GetComponent<Unboxing>();
            play.Do("click Crate1", "hover Ground");
            Assert.True(shell.Doing);
            // State 1 means one crate is done: Crate0 is hidden and the box's light is off.
            Assert.True(play.Until(() => shell.state == 1));
            Assert.False(GameObject.Find("Crates").transform.Find("Crate0").gameObject.activeSelf);
            Assert.False(unboxing.ligth.activeSelf);
            Assert.True(unboxing.animator.enabled);

            play.Do("click Crate1", "hover Ground");
            // The second click gathers the last crate and leaves the shell empty.
            Assert.True(play.Until(() => shell.empty));
            Assert.False(shell.container.list[1].activeSelf);
            play.Do("wait 4");
            Assert.Equal(70, Res.instance.Amount(Res.quartz));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // Water lilies cover the free place until a worker clears them.
    private static void Lilies(int level)
    {
        Nenuphar lilies = Gather<Nenuphar>("Nenuphar", new Vector3(-6f, 0f, 6f), "W1");
        // The lilies take over the free place, so clicking it selects nothing until they are
        // cleared.
        lilies.place = GameObject.Find("FreePlace").GetComponent<Place>();
        lilies.nenuphar = new[] { Add<MeshRenderer>("Leaf", lilies.transform) };
        // Opacity starts at 1, and the test expects it under 0.6 once more than one second of the
        // 2-second job has passed.
        lilies.nenuphar[0].sharedMaterial.SetFloat("_Opacity", 1f);
        lilies.tool = Agent.Tool.vacuum;
        lilies.givesRes = new System.Collections.Generic.List<ResItem>();
    }

    [Fact]
    public void WaterLiliesCoverAPlaceUntilCleared()
    {
        using (Play play = new Play())
        {
            play.Piece(Lilies);
            play.StartLevel();
            Nenuphar lilies = GameObject.Find("Nenuphar").GetComponent<Nenuphar>();
            play.Do("click FreePlace", "wait 0.3");
            Assert.Null(Gui.instance.selected);
            play.Do("click Nenuphar", "wait 0.3");
            Assert.True(lilies.checkMark.activeSelf);
            Assert.True(play.Until(() => lilies.AllWorkersCome && lilies.timer > 1f));
            Assert.True(lilies.nenuphar[0].material.GetFloat("_Opacity") < 0.6f);
            Assert.True(play.Until(() => lilies.empty));
            Assert.False(lilies.checkMark.activeSelf);
            // Once cleared, clicking the place opens the place panel.
            play.Do("click FreePlace", "wait 0.3");
            Assert.True(Gui.instance.placeUI.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A fuel can and a bag to carry to the ship, which flies once both are in.
    private static void Ship(int level)
    {
        // The ship's "Load" tag is the node that both loads name in loadNode.
        Ship ship = Level.Entity<Ship>("Ship", new Vector3(2f, 0f, 1f), "W1", "Load");
        Level.Outlined(ship.gameObject);
        ship.neededRes = new CallRes { workers = 1 };
        ship.duration = 2f;
        ship.needFuel = 1;
        ship.needBags = 1;
        ship.uiPolicy = Level.Policy<DoSomethingPolicy>("LOG_SHIP");
        ship.shipCtrl = ship.gameObject.AddComponent<ShipCtrl>();
        ship.shipCtrl.shipAnimator = Animator(Obj("Model", ship.transform), Anim("ShipAnimation", 3f));
        string[] loads = { "FuelCan", "Bag" };
        for (int i = 0; i < loads.Length; i++)
        {
            ShipFuel load = Gather<ShipFuel>(loads[i], new Vector3(-2f + 2f * i, 0f, 7f), "W1");
            // loadType 0 is the fuel can and 1 is the bag, one of each as needFuel and needBags
            // ask.
            load.loadType = i;
            load.loadNode = "Load";
            load.givesRes = new System.Collections.Generic.List<ResItem>();
            Obj(loads[i] + "Model", load.transform);
        }
    }

    [Fact]
    public void FuelAndBaggageAreCarriedToTheShipWhichThenStarts()
    {
        using (Play play = new Play())
        {
            play.Piece(Ship);
            play.StartLevel();
            Ship ship = GameObject.Find("Ship").GetComponent<Ship>();
            // Clicking the fuel can starts its carry, and hovering the ship's action shows the
            // not-fueled hint until it arrives.
            play.Do("click FuelCan", "click Ship", "wait 0.3", "hover doSome", "wait 0.3");
            Assert.Contains("hint/text: Корабль не заправлен", play.Do("look"));
            Assert.True(play.Until(() => ship.Fueled));
            Assert.Equal(1, TaskService.Count(Task.loadFuel));
            // A delivered load is destroyed, and the hint turns to the not-loaded message.
            Assert.Null(GameObject.Find("FuelCan"));
            Assert.Contains("hint/text: Корабль не загружен", play.Do("look"));

            play.Do("click Bag");
            Assert.True(play.Until(() => ship.AllLoaded));
            // The action is ordered only after both loads are in, and it then plays the ship
            // animation and disables the collider.
            play.Do("click Ship", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => ship.shipCtrl.shipMoving));
            Assert.True(ship.shipCtrl.shipAnimator.GetCurrentAnimatorStateInfo(0).IsName("ShipAnimation"));
            Assert.False(ship.GetComponent<Collider>().enabled);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // Two bags of trash in a heap, carried to the recycling truck once it has driven in after the first intro line.
    internal static void Trash(int level)
    {
        // The recycling entity needs nothing to run, gives 5 metal, and moves its truck from Spot1
        // to TruckEnd with the launcher.
        WasteRecycling recycling = Level.Entity<WasteRecycling>("Recycling", new Vector3(2f, 0f, 1f), "Spot1", "Spot2", "Spot3", "Spot4", "TruckEnd");
        recycling.neededRes = new CallRes();
        recycling.gives = new System.Collections.Generic.List<ResItem> { new ResItem(Res.metal, 5) };
        recycling.mover = Add<Mover>("Truck", recycling.transform);
        recycling.truckAnim = Animator(recycling.mover.gameObject, Anim("Open", 1f));
        recycling.dustbinAnim = new Animator[4];
        for (int i = 0; i < 4; i++)
        {
            recycling.dustbinAnim[i] = Animator(Obj("Dustbin" + i, recycling.transform), Anim("Open", 1f), Anim("Take", 1f), Anim("TakeRev", 1f));
        }
        MoverLauncher launcher = recycling.gameObject.AddComponent<MoverLauncher>();
        launcher.mover = recycling.mover;
        launcher.link = recycling.GetComponent<RoadLink>();
        launcher.startNode = "Spot1";
        launcher.endNode = "TruckEnd";
        TrashContainer heap = Add<TrashContainer>("TrashHeap");
        heap.transform.position = new Vector3(-2f, 0f, 1f);
        heap.gameObject.AddComponent<BoxCollider>();
        heap.container = heap.gameObject.AddComponent<Container>();
        heap.buildGui = Add<BuildGui>("buildGui", heap.transform);
        for (int i = 0; i < 2; i++)
        {
            Trash bag = Gather<Trash>("Trash" + i, heap.transform.position, "W1");
            // The bags' colliders are off, and the test clicks the heap rather than any bag.
            bag.GetComponent<BoxCollider>().enabled = false;
            bag.gameObject.AddComponent<MeshRenderer>();
            bag.tool = Agent.Tool.trashBox;
            bag.givesRes = new System.Collections.Generic.List<ResItem>();
            heap.container.list.Add(bag.gameObject);
        }
    }

    [Fact]
    public void TrashFromTheHeapIsCarriedToTheRecyclingTruck()
    {
        using (Play play = new Play())
        {
            play.Piece(Trash);
            play.StartLevel();
            WasteRecycling recycling = GameObject.Find("Recycling").GetComponent<WasteRecycling>();
            // The heap is clicked only after the truck has finished arriving, waiting up to 10
            // seconds.
            Assert.True(play.Until(() => recycling.done, 10f));
            // Two clicks on the heap send two workers, leaving one free.
            play.Do("click TrashHeap", "wait 0.1", "click TrashHeap");
            Assert.Equal(1, AgentService.instance.freeWorkersNum);
            // Each carried bag adds one clearAllTrash count, and the second bag's renderer is
            // hidden once it is taken.
            Assert.True(play.Until(() => TaskService.Count(Task.clearAllTrash) == 2));
            Assert.False(GameObject.Find("Trash1").GetComponent<MeshRenderer>().enabled);
            play.Do("wait 4");
            // After the carries, metal stands at 60 and the heap's collider is off.
            Assert.Equal(60, Res.instance.Amount(Res.metal));
            Assert.False(GameObject.Find("TrashHeap").GetComponent<Collider>().enabled);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
