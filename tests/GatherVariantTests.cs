using UnityEngine;
using Xunit;
using static Build;

public class GatherVariantTests
{
    private static T Gather<T>(string name, Vector3 position, params string[] tags) where T : GatherEntity
    {
        T gather = Add<T>(name);
        gather.transform.position = position;
        gather.gameObject.AddComponent<BoxCollider>();
        Level.Route(gather.gameObject, tags);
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
            Assert.True(play.Until(() => shell.state == 1));
            Assert.False(GameObject.Find("Crates").transform.Find("Crate0").gameObject.activeSelf);
            Assert.False(unboxing.ligth.activeSelf);
            Assert.True(unboxing.animator.enabled);

            play.Do("click Crate1", "hover Ground");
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
        lilies.place = GameObject.Find("FreePlace").GetComponent<Place>();
        lilies.nenuphar = new[] { Add<MeshRenderer>("Leaf", lilies.transform) };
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
            play.Do("click FreePlace", "wait 0.3");
            Assert.True(Gui.instance.placeUI.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
