using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;

// The scripts that react to a one-off action, each added to the level scene as the level that holds it would.
public class ReactionTests
{
    public static T Action<T>(string name, Vector3 position) where T : DoSomething
    {
        T action = Add<T>(name);
        action.transform.position = position;
        action.gameObject.AddComponent<BoxCollider>();
        Level.Route(action.gameObject, "W1");
        Level.Outlined(action.gameObject);
        action.neededRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.credits, 10) } };
        action.duration = 2f;
        action.tool = Agent.Tool.hammer;
        return action;
    }

    private static void TotemAndWell(int level)
    {
        Totem totem = Action<Totem>("Totem", new Vector3(0f, 0f, 1f));
        totem.connections = new[] { GameObject.Find("FreePlace").GetComponent<Place>() };
        totem.animator = Animator(Obj("Pole", totem.transform), Anim("Rise", 1f));
        totem.animator.enabled = false;
        DoSomething well = Action<DoSomething>("Well", new Vector3(2f, 0f, 1f));
        well.gameObject.AddComponent<DoSomeNoTotem>().totemConection = totem;
    }

    [Fact]
    public void ATotemUnlocksItsPlacesAndTheActionThatWaitsForIt()
    {
        using (Play play = new Play())
        {
            play.Piece(TotemAndWell);
            play.StartLevel();
            Totem totem = GameObject.Find("Totem").GetComponent<Totem>();
            play.Do("click FreePlace", "wait 0.3");
            Assert.Contains("warning/warningText: Нет тотема", play.Do("look"));
            play.Do("click Well", "wait 0.3");
            Assert.Contains("warning/warningText: Нет тотема", play.Do("look"));
            Assert.False(Gui.instance.doSomeUI.doSome.image.enabled);

            play.Do("click Totem", "wait 0.3", "click doSome", "click Well");
            Assert.True(play.Until(() => totem.animator.enabled, 5f));
            Assert.True(play.Until(() => totem.done));
            Assert.True(Gui.instance.doSomeUI.doSome.image.enabled);
            play.Do("click FreePlace", "wait 0.3");
            Assert.True(GameObject.Find("FreePlace").GetComponent<Place>().HaveTotem);
            Assert.True(Gui.instance.placeUI.chooseHouse.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A power bridge feeds the core, and the core the engine.
    private static void PowerPlant(int level)
    {
        DoSomething bridgeAction = Action<DoSomething>("PowerBridge", new Vector3(0f, 0f, 1f));
        bridgeAction.duration = 4f;
        GameObject bridgeObject = bridgeAction.gameObject;
        bridgeObject.AddComponent<MeshFilter>();
        bridgeObject.AddComponent<MeshRenderer>();
        PowerBridge bridge = bridgeObject.AddComponent<PowerBridge>();
        bridge.doSomething = bridgeAction;
        bridge.newMesh = new Mesh { name = "Fixed" };
        bridge.newMaterial = new Material { name = "Powered" };
        bridge.tube = Obj("tube", bridgeObject.transform, false);
        bridge.forceField = Obj("forceField", bridgeObject.transform, false);
        DoSomething core = Action<DoSomething>("Core", new Vector3(2f, 0f, 1f));
        CoreDoSome power = core.gameObject.AddComponent<CoreDoSome>();
        power.doSome = core;
        power.bridges = new[] { bridge };
        DoSomething engine = Action<DoSomething>("Engine", new Vector3(-2f, 0f, 10f));
        CoreCheck check = engine.gameObject.AddComponent<CoreCheck>();
        check.core = core;
        check.doSome = engine;
    }

    [Fact]
    public void APowerBridgeFeedsTheCoreAndTheCoreTheEngine()
    {
        using (Play play = new Play())
        {
            play.Piece(PowerPlant);
            play.StartLevel();
            PowerBridge bridge = GameObject.Find("PowerBridge").GetComponent<PowerBridge>();
            play.Do("click Engine", "wait 0.3");
            Assert.Contains("warning/warningText: Мощность двигателя", play.Do("look"));
            play.Do("click Core", "wait 0.3");
            Assert.Contains("warning/warningText: Нет энергии", play.Do("look"));
            Assert.False(Gui.instance.doSomeUI.doSome.image.enabled);

            play.Do("click PowerBridge", "wait 0.3", "click doSome", "click Core");
            Assert.True(play.Until(() => bridge.Built));
            Assert.Equal("Fixed", bridge.GetComponent<MeshFilter>().mesh.name);
            Assert.Same(bridge.newMaterial, bridge.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.False(bridge.brokenTube.activeSelf);
            Assert.True(bridge.forceField.activeSelf);
            Assert.True(Gui.instance.doSomeUI.doSome.image.enabled);

            play.Do("click doSome", "click Engine");
            Assert.True(play.Until(() => GameObject.Find("Core").GetComponent<DoSomething>().done));
            Assert.True(Gui.instance.doSomeUI.doSome.image.enabled);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A bridge, a talk with a character and a boulder: the gate's pass to the mine opens once all three are done.
    private static void Gate(int level)
    {
        Bridge bridge = Action<Bridge>("Bridge", new Vector3(0f, 0f, 1f));
        BridgeConstructionSequence sequence = bridge.gameObject.AddComponent<BridgeConstructionSequence>();
        sequence.anim = Animator(Obj("Span", bridge.transform), Anim("Open", 2f));
        sequence.plane = Add<MeshRenderer>("plane", bridge.transform);
        sequence.fx1 = Obj("fx1", bridge.transform, false);
        bridge.sequence = sequence;
        CharacterObs character = Action<CharacterObs>("Character", new Vector3(2f, 0f, 1f));
        character.tool = Agent.Tool.talk;
        character.anim = Animator(Obj("Body", character.transform), new AnimationClip { name = "Idle", length = 1f, loop = true }, Anim("Wave", 1f), Anim("Talk", 1f));
        character.idleAnim = new[] { "Wave" };
        character.hideOnComplete = new Renderer[] { Add<MeshRenderer>("Skin", character.transform) };
        Action<RockObstacle>("Boulder", new Vector3(-2f, 0f, 10f));
        GameObject gate = Obj("Gate");
        gate.transform.position = new Vector3(7f, 0f, 5f);
        RoadLink link = gate.AddComponent<RoadLink>();
        link.obstacle = true;
        ExtraRoute pass = link.routes[0];
        pass.nodes.Add(new ExtraNode(new Vector3(-2f, 0f, -1f)));
        pass.nodes.Add(new ExtraNode(new Vector3(2f, 0f, -1f)));
        pass.edges.Add(new Edge(0, 1));
        pass.edges.Add(new Edge(0, 2));
        pass.receivers.Add(new Receiver(1));
        pass.receivers.Add(new Receiver(2));
        OpenWay open = gate.AddComponent<OpenWay>();
        open.roadLink = link;
        open.doSomething = new DoSomething[] { bridge, character, GameObject.Find("Boulder").GetComponent<DoSomething>() };
    }

    [Fact]
    public void ABridgeATalkAndABoulderTogetherOpenTheWay()
    {
        using (Play play = new Play())
        {
            play.Piece(Gate);
            play.StartLevel();
            Bridge bridge = GameObject.Find("Bridge").GetComponent<Bridge>();
            CharacterObs character = GameObject.Find("Character").GetComponent<CharacterObs>();
            Mine mine = GameObject.Find("GoldMine").GetComponent<Mine>();
            play.Do("click Bridge", "wait 0.3", "click doSome", "click Character", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => bridge.AllWorkersCome && character.AllWorkersCome, 10f));
            Assert.True(bridge.sequence.GetComponent<BridgeConstructionSequence>().plane.gameObject.activeSelf);
            Assert.True(character.anim.GetCurrentAnimatorStateInfo(0).IsName("Talk") || character.anim.IsInTransition(0));
            Assert.True(play.Until(() => bridge.done && character.done));
            Assert.False(mine.ExistWay);

            play.Do("click Boulder", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => mine.ExistWay));
            Assert.True(GameObject.Find("Bridge/fx1") != null);
            Assert.False(character.hideOnComplete[0].gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
