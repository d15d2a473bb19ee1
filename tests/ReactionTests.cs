/*
 * Builds small set pieces into level 3 and plays them through the host to check the scripts that
 * react to one-off actions: a totem, a power bridge and core, a gate that needs three actions, a
 * wreck with many reactions, a hidden cave and works built in stages. Each builder is registered
 * with Play.Piece before StartLevel, so it runs when the level scene loads, and Play.Action gives
 * each action one worker and two seconds of work unless the builder changes this. The tests then
 * click the actions, wait with Until for the workers to arrive and the work to finish, and check
 * the objects that the reactions change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;
using static Play;

// The scripts that react to a one-off action, each added to the level scene as the level that holds it would.
public class ReactionTests
{
    /// <summary>
    /// Sets up a totem that costs 10 credits and has FreePlace as its connected place, and a Well
    /// whose action is bound to that totem through DoSomeNoTotem.
    /// </summary>
    private static void TotemAndWell(int level)
    {
        Totem totem = Action<Totem>("Totem", 0f, 1f);
        totem.neededRes.res = new List<ResItem> { new ResItem(Res.credits, 10) };
        totem.connections = new[] { GameObject.Find("FreePlace").GetComponent<Place>() };
        totem.animator = Animator(Obj("Pole", totem.transform), Anim("Rise", 1f));
        // The animator starts disabled so that the test can take its being enabled as the sign the
        // totem has begun to rise.
        totem.animator.enabled = false;
        DoSomething well = Action<DoSomething>("Well", 2f, 1f);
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
            // Before the totem is done, both the connected place and the bound action warn that
            // there is no totem, and the action's button is dimmed.
            Assert.Contains("warning/warningText: Нет тотема", play.Do("look"));
            play.Do("click Well", "wait 0.3");
            Assert.Contains("warning/warningText: Нет тотема", play.Do("look"));
            Assert.False(Gui.instance.doSomeUI.doSome.image.enabled);

            // Focus moves to the Well right after the totem is ordered, so the button checked
            // below is the Well's, turned on once the totem is done.
            play.Do("click Totem", "wait 0.3", "click doSome", "click Well");
            Assert.True(play.Until(() => totem.animator.enabled, 5f));
            Assert.True(play.Until(() => totem.done));
            Assert.True(Gui.instance.doSomeUI.doSome.image.enabled);
            play.Do("click FreePlace", "wait 0.3");
            // HaveTotem now holds for the connected place, and its panel offers the house choice.
            Assert.True(GameObject.Find("FreePlace").GetComponent<Place>().HaveTotem);
            Assert.True(Gui.instance.placeUI.chooseHouse.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A power bridge feeds the core, and the core the engine.
    private static void PowerPlant(int level)
    {
        DoSomething bridgeAction = Action<DoSomething>("PowerBridge", 0f, 1f);
        // The bridge takes four seconds instead of the default two; the core is tied to the bridge
        // below, and the engine to the core.
        bridgeAction.duration = 4f;
        GameObject bridgeObject = bridgeAction.gameObject;
        // The mesh filter and renderer give PowerBridge something to swap the Fixed mesh and
        // Powered material into, which the test then checks; tube and force field start inactive.
        bridgeObject.AddComponent<MeshFilter>();
        bridgeObject.AddComponent<MeshRenderer>();
        PowerBridge bridge = bridgeObject.AddComponent<PowerBridge>();
        bridge.doSomething = bridgeAction;
        bridge.newMesh = new Mesh { name = "Fixed" };
        bridge.newMaterial = new Material { name = "Powered" };
        bridge.tube = Obj("tube", bridgeObject.transform, false);
        bridge.forceField = Obj("forceField", bridgeObject.transform, false);
        DoSomething core = Action<DoSomething>("Core", 2f, 1f);
        CoreDoSome power = core.gameObject.AddComponent<CoreDoSome>();
        power.doSome = core;
        power.bridges = new[] { bridge };
        DoSomething engine = Action<DoSomething>("Engine", -2f, 10f);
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
            // Nothing is powered yet: the engine warns about power, the core about energy, and the
            // core's button is dimmed.
            Assert.Contains("warning/warningText: Мощность двигателя", play.Do("look"));
            play.Do("click Core", "wait 0.3");
            Assert.Contains("warning/warningText: Нет энергии", play.Do("look"));
            Assert.False(Gui.instance.doSomeUI.doSome.image.enabled);

            play.Do("click PowerBridge", "wait 0.3", "click doSome", "click Core");
            // The bridge counts as built only once its force field is on; then the swapped mesh,
            // the material and the hidden broken tube are checked.
            Assert.True(play.Until(() => bridge.Built && bridge.forceField.activeSelf));
            Assert.Equal("Fixed", bridge.GetComponent<MeshFilter>().mesh.name);
            Assert.Same(bridge.newMaterial, bridge.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.False(bridge.brokenTube.activeSelf);
            Assert.True(bridge.forceField.activeSelf);
            Assert.True(Gui.instance.doSomeUI.doSome.image.enabled);

            // With the bridge built, the core can be done, after which the engine's button is on.
            play.Do("click doSome", "click Engine");
            Assert.True(play.Until(() => GameObject.Find("Core").GetComponent<DoSomething>().done));
            Assert.True(Gui.instance.doSomeUI.doSome.image.enabled);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A bridge, a talk with a character and a boulder: the gate's pass to the mine opens once all three are done.
    private static void Gate(int level)
    {
        // The bridge costs 10 credits and carries a construction sequence with a two-second Open
        // animation, a plane and an inactive fx1.
        Bridge bridge = Action<Bridge>("Bridge", 0f, 1f);
        bridge.neededRes.res = new List<ResItem> { new ResItem(Res.credits, 10) };
        BridgeConstructionSequence sequence = bridge.gameObject.AddComponent<BridgeConstructionSequence>();
        sequence.anim = Animator(Obj("Span", bridge.transform), Anim("Open", 2f));
        sequence.plane = Add<MeshRenderer>("plane", bridge.transform);
        sequence.fx1 = Obj("fx1", bridge.transform, false);
        bridge.sequence = sequence;
        // The character is talked to and costs 10 credits; its animator loops Idle and also has
        // Wave and Talk, Wave is played while idle, and its skin is to be hidden on completion.
        CharacterObs character = Action<CharacterObs>("Character", 2f, 1f);
        character.tool = Agent.Tool.talk;
        character.neededRes.res = new List<ResItem> { new ResItem(Res.credits, 10) };
        character.anim = Animator(Obj("Body", character.transform), new AnimationClip { name = "Idle", length = 1f, loop = true }, Anim("Wave", 1f), Anim("Talk", 1f));
        character.idleAnim = new[] { "Wave" };
        character.hideOnComplete = new Renderer[] { Add<MeshRenderer>("Skin", character.transform) };
        Action<RockObstacle>("Boulder", -2f, 10f);
        GameObject gate = Obj("Gate");
        gate.transform.position = new Vector3(7f, 0f, 5f);
        // The gate is a road link marked as an obstacle; its first route gets two nodes, edges
        // from node 0 to nodes 1 and 2, and both of those nodes as receivers.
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
        // All three actions are handed to OpenWay; the test shows the mine becomes reachable only
        // after the third is done.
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
            // When the workers arrive, the bridge's plane shows and the character is talking or
            // blending into Talk.
            Assert.True(play.Until(() => bridge.AllWorkersCome && character.AllWorkersCome, 10f));
            Assert.True(bridge.sequence.GetComponent<BridgeConstructionSequence>().plane.gameObject.activeSelf);
            Assert.True(character.anim.GetCurrentAnimatorStateInfo(0).IsName("Talk") || character.anim.IsInTransition(0));
            Assert.True(play.Until(() => bridge.done && character.done));
            // Two of the three actions done is not enough: the mine stays cut off.
            Assert.False(mine.ExistWay);

            play.Do("click Boulder", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => mine.ExistWay));
            // GameObject.Find returns only active objects, so finding Bridge/fx1 shows the effect
            // was switched on.
            Assert.True(GameObject.Find("Bridge/fx1") != null);
            Assert.False(character.hideOnComplete[0].gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A wreck whose clearing hides it, drops its salvage, drops a crate from the sky, topples broken robots, sends a
    // mole below and fades the roots around it.
    private static void Wreck(int level)
    {
        DoSomething wreck = Action<DoSomething>("Wreck", 0f, 1f);
        // When the wreck is done, Hull is hidden and 15 metal is dropped.
        wreck.gameObject.AddComponent<HideOnComplete>().toHide = new[] { Obj("Hull", wreck.transform) };
        wreck.gameObject.AddComponent<DropResAfterDone>().givesRes = new List<ResItem> { new ResItem(Res.metal, 15) };
        // The crate falls after a 0.5 s delay, over one second along a straight curve, with its
        // collider off until it lands; Dust turns on afterwards.
        Falling falling = wreck.gameObject.AddComponent<Falling>();
        falling.doSomething = wreck;
        GameObject crate = Obj("Crate", wreck.transform);
        falling.fallingObject = new[] { crate };
        falling.colliderOff = new Collider[] { crate.AddComponent<BoxCollider>() };
        falling.delay = new[] { 0.5f };
        falling.fallingTime = 1f;
        falling.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        falling.turnOnAfterFall = new[] { Obj("Dust", wreck.transform, false) };
        BrokenRobots robots = wreck.gameObject.AddComponent<BrokenRobots>();
        robots.doSomething = wreck;
        robots.animators = new[] { Animator(Obj("Robot", wreck.transform), Anim("Stand", 1f)) };
        Mole mole = wreck.gameObject.AddComponent<Mole>();
        mole.entity = wreck;
        mole.anim = Animator(Obj("Mole", wreck.transform), new AnimationClip { name = "Idle", length = 1f, loop = true }, Anim("Hello", 1f), Anim("Hand-Head", 1f), Anim("Talk", 1f), Anim("Down", 1f));
        RootsAndMashroom roots = wreck.gameObject.AddComponent<RootsAndMashroom>();
        roots.doSome = wreck;
        roots.meshRenderer = Add<MeshRenderer>("Roots", wreck.transform);
        // The roots start fully opaque so that the fade can be measured.
        roots.meshRenderer.sharedMaterial.SetFloat("_Opacity", 1f);
    }

    [Fact]
    public void WhatReactsToAFinishedActionDoesItsPart()
    {
        using (Play play = new Play())
        {
            play.Piece(Wreck);
            play.StartLevel();
            DoSomething wreck = GameObject.Find("Wreck").GetComponent<DoSomething>();
            Transform crate = wreck.transform.Find("Crate");
            // Before anything is done, the crate waits 100 units up with its collider off.
            Assert.Equal(100f, crate.localPosition.y);
            Assert.False(crate.GetComponent<Collider>().enabled);
            Mole mole = wreck.GetComponent<Mole>();
            play.Do("click Wreck", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => wreck.AllWorkersCome, 10f));
            play.Do("wait 0.3");
            // The mole talks while the workers are at the wreck, and goes Down shortly after the
            // wreck is done.
            Assert.True(mole.anim.GetCurrentAnimatorStateInfo(0).IsName("Talk"));
            Assert.True(play.Until(() => wreck.done));
            Assert.False(wreck.transform.Find("Hull").gameObject.activeSelf);
            Assert.True(wreck.GetComponent<BrokenRobots>().animators[0].GetBool("Drop"));
            play.Do("wait 0.3");
            Assert.True(mole.anim.GetCurrentAnimatorStateInfo(0).IsName("Down"));
            // Waiting 2.5 s after completion covers the 0.5 s delay and the one-second fall.
            play.Do("wait 2.5");
            Assert.Equal(0f, crate.localPosition.y);
            Assert.True(crate.GetComponent<Collider>().enabled);
            Assert.True(wreck.transform.Find("Dust").gameObject.activeSelf);
            Assert.True(wreck.GetComponent<RootsAndMashroom>().meshRenderer.material.GetFloat("_Opacity") < 0.1f);
            // The dropped salvage adds 15 to the starting 50 metal, giving 65.
            Assert.Equal(65, Res.instance.Amount(Res.metal));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // Two research stations; once both have counted down after their research, the hidden cave's veil fades away.
    private static void Cave(int level)
    {
        // The veil carries a renderer, and each of the two stations gets a TimeCountdown of three
        // seconds.
        HiddenCave cave = Add<HiddenCave>("Cave");
        cave.objectToHide = new[] { Obj("Veil", cave.transform) };
        Add<MeshRenderer>("Rock", cave.objectToHide[0].transform);
        cave.timeCountdown = new TimeCountdown[2];
        for (int i = 0; i < 2; i++)
        {
            DoSomething station = Action<DoSomething>("Station" + i, 2f * i, 1f);
            cave.timeCountdown[i] = station.gameObject.AddComponent<TimeCountdown>();
            cave.timeCountdown[i].doSomething = station;
            cave.timeCountdown[i].timer = 3f;
        }
    }

    [Fact]
    public void AHiddenCaveShowsAfterBothStationsCountDown()
    {
        using (Play play = new Play())
        {
            play.Piece(Cave);
            play.StartLevel();
            GameObject veil = GameObject.Find("Cave/Veil");
            DoSomething second = GameObject.Find("Station1").GetComponent<DoSomething>();
            play.Do("click Station0", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => GameObject.Find("Station0").GetComponent<DoSomething>().done));
            // With one station done, even five seconds later the veil is still up.
            play.Do("wait 5");
            Assert.True(veil.activeSelf);
            play.Do("click Station1", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => second.done));
            // Waiting 2.5 s is short of the three-second countdown, so the veil still shows; it
            // must go within the next two seconds, at most 4.5 s after completion.
            play.Do("wait 2.5");
            Assert.True(veil.activeSelf);
            Assert.True(play.Until(() => !veil.activeSelf, 2f));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    /// <summary>
    /// Makes count children of the owner, named name0, name1 and so on, all active or all inactive.
    /// </summary>
    private static GameObject[] Parts(Component owner, string name, int count, bool active)
    {
        GameObject[] parts = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            parts[i] = Obj(name + i, owner.transform, active);
        }
        return parts;
    }

    // A lighthouse, a ship part and a springboard, each built in stages, and a moat whose pier is built once it is dug.
    private static void Works(int level)
    {
        // The three lighthouse meshes, Base, Tower and Lamp, go with box collider heights of 1, 2
        // and 3; the capsule collider and the Lit object start off.
        DoSomething lighthouse = Action<DoSomething>("Lighthouse", 0f, 1f);
        BuildLighthouse light = lighthouse.gameObject.AddComponent<BuildLighthouse>();
        light.states = new[] { new Mesh { name = "Base" }, new Mesh { name = "Tower" }, new Mesh { name = "Lamp" } };
        light.colliderState = new BuildLighthouse.ColliderSizeCenter[3];
        for (int i = 0; i < 3; i++)
        {
            light.colliderState[i] = new BuildLighthouse.ColliderSizeCenter { size = new Vector3(1f, i + 1f, 1f) };
        }
        light.bCollider = lighthouse.GetComponent<BoxCollider>();
        light.cCollider = lighthouse.gameObject.AddComponent<CapsuleCollider>();
        light.cCollider.enabled = false;
        light.finalState = Obj("Lit", lighthouse.transform, false);
        DoSomething shipPart = Action<DoSomething>("ShipPart", 2f, 1f);
        // The ship part gets three active scrap children, and the springboard three inactive
        // boards and two collider sizes.
        shipPart.gameObject.AddComponent<BuildShipPart>().states = new List<GameObject>(Parts(shipPart, "Scrap", 3, true));
        DoSomething springboard = Action<DoSomething>("Springboard", -2f, 10f);
        BuildSpringboard board = springboard.gameObject.AddComponent<BuildSpringboard>();
        board.states = Parts(springboard, "Board", 3, false);
        board.colliderState = new[] { new ColliderSizeCenter { size = Vector3.one }, new ColliderSizeCenter { size = new Vector3(1f, 2f, 3f) } };
        // The moat gets three active earth heaps, a second water position one unit up, and a Pier
        // entity built in two meshes, Piles then Deck.
        DoSomething moat = Action<DoSomething>("Moat", 0f, 10f);
        moat.gameObject.AddComponent<MoatBuild>().states = new List<GameObject>(Parts(moat, "Earth", 3, true));
        Moat water = moat.gameObject.AddComponent<Moat>();
        water.waterSecondPos = new Vector3(0f, 1f, 10f);
        water.entities = new Entity[] { Action<DoSomething>("Pier", 2f, 10f) };
        MeshBuildSystem pier = water.entities[0].gameObject.AddComponent<MeshBuildSystem>();
        pier.states = new[] { new Mesh { name = "Piles" }, new Mesh { name = "Deck" } };
    }

    [Fact]
    public void WorksAreBuiltInStagesAndADugMoatLetsItsPierBeBuilt()
    {
        using (Play play = new Play())
        {
            play.Piece(Works);
            play.StartLevel();
            play.Do("click Lighthouse", "wait 0.3", "click doSome", "click ShipPart", "wait 0.3", "click doSome", "click Springboard", "wait 0.3", "click doSome");
            DoSomething lighthouse = GameObject.Find("Lighthouse").GetComponent<DoSomething>();
            BuildLighthouse light = lighthouse.GetComponent<BuildLighthouse>();
            // Just past one second into the lighthouse's two seconds of work, the second stage
            // shows: Tower, with a collider two units high.
            Assert.True(play.Until(() => lighthouse.AllWorkersCome && lighthouse.timer > 1f, 10f));
            Assert.Equal("Tower", light.mesh.mesh.name);
            Assert.Equal(new Vector3(1f, 2f, 1f), lighthouse.GetComponent<BoxCollider>().size);
            Assert.True(play.Until(() => lighthouse.done && GameObject.Find("Springboard").GetComponent<DoSomething>().done && GameObject.Find("ShipPart").GetComponent<DoSomething>().done));
            // When the works are done, Lit is on and the box collider off; the springboard shows
            // only its last board, with the last collider size, and the ship part's middle scrap
            // is gone within one more second.
            Assert.True(light.finalState.activeSelf);
            Assert.False(light.bCollider.enabled);
            Assert.True(GameObject.Find("Springboard/Board2") != null);
            Assert.Null(GameObject.Find("Springboard/Board1"));
            Assert.Equal(new Vector3(1f, 2f, 3f), GameObject.Find("Springboard").GetComponent<BoxCollider>().size);
            play.Do("wait 1");
            Assert.Null(GameObject.Find("ShipPart/Scrap1"));

            DoSomething pier = GameObject.Find("Pier").GetComponent<DoSomething>();
            play.Do("click Pier", "wait 0.3");
            // The pier cannot take focus while the moat is not yet dug.
            Assert.False(pier.haveFocus);
            DoSomething moat = GameObject.Find("Moat").GetComponent<DoSomething>();
            Moat water = moat.GetComponent<Moat>();
            play.Do("click Moat", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => moat.AllWorkersCome && moat.timer > 1f, 10f));
            // Partway through digging, the water has risen above 0.3, and half a second later the
            // last earth heap is gone.
            Assert.True(water.water.transform.position.y > 0.3f);
            play.Do("wait 0.5");
            Assert.Null(GameObject.Find("Moat/Earth2"));
            Assert.True(play.Until(() => moat.done));
            play.Do("click Pier", "wait 0.3");
            // Once the moat is done, the pier takes focus and can be built, ending on its Deck
            // mesh with its final state on.
            Assert.True(pier.haveFocus);
            play.Do("click doSome");
            Assert.True(play.Until(() => pier.done));
            Assert.Equal("Deck", pier.GetComponent<MeshBuildSystem>().mesh.mesh.name);
            Assert.True(pier.GetComponent<MeshBuildSystem>().finalState.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
