/*
 * Runs trolley loading in waves without workers. A state machine in AlwaysUpdate sends the current
 * wave's trolleys to their load points and then starts the belt. While the active line's trolley
 * is in the wave and not yet full, it drops an item on route 0 every spawnTime. Once each of the
 * wave's trolleys holds loadCount items it sends them out and waits before starting the next wave.
 * Trolley.Coming is polled to leave both travel states, and each delivered item raises loaded and
 * the matching trolley's cargo size. Only route ids 0..4 exist, so the third and fourth lines both
 * end on route 2 and fill trolley 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnConveyor : Entity
{
	public enum State
    {
        none,
        moveToLoad,
        loading,
        moveOut,
        left
    }
    public State state = State.none;

    public int loadCount;
    public float spawnTime;

    /// <summary>
    /// Played in order by nextWave; the building is Done once the last wave's trolleys have left.
    /// </summary>
    public TrolleyWave[] waves;

    public MatOffset matOffset;
    public ConveyorSwitcher[] switches;

    public Trolley[] trolley;

    public GameObject itemPrefab;
    public bool Done { get; private set; }

    ConveyorRoute[] routes = new ConveyorRoute[5];
    List<ConveyorItem> items = new List<ConveyorItem>();
    TrolleyWave wave;
    int nextWave;
    int[] moveId;
    /// <summary>
    /// Items delivered to each trolley in the current wave, reset when the trolleys arrive at their
    /// load points.
    /// </summary>
    int[] loaded = new int[3];

    bool started;
    float waitTimer;
    float spawnTimer;

    public AudioFile StoneDrop;

    public override void Initialize()
	{
		base.Initialize();
		for (int i = 0; i < routes.Length; i++)
		{
			routes[i] = new ConveyorRoute(i);
			routes[i].path = Road.instance.FindPathV3(Link.FirstWithTag("S" + (i + 1)).realNode, Link.FirstWithTag("E" + (i + 1)).realNode);
		}

		foreach (var sw in switches)
			sw.OnSwitch = OnSwitch;

        moveId = matOffset.GetCurrentPathId();
        matOffset.OnSwitch = MatOffsetIsSwitched;
    }

	protected override void UpdateLogic()
    {

    }

	protected override void AlwaysUpdate()
    {
        // The Paused check also freezes belt items, because their update comes after it.
        if (Done || Game.Paused)
            return;

        if (!started && Game.Started)
        {
            started = true;
            StartNextWave();
        }
        if (state == State.moveToLoad) //Wait trolley to load point
        {
            bool comeCompleted = true;
            for (int i = 0; i < trolley.Length; i++)
            {
                if (wave.available[i] && trolley[i].Coming == false)
                {
                    comeCompleted = false;
                    break;
                }
            }
            // UnBlockAllLines clears the blocks left by the previous wave; lines whose trolley is
            // not in this wave are then blocked so the belt cannot run items to them.
            if (comeCompleted)
            {
                state = State.loading;
                spawnTimer = spawnTime;
                matOffset.UnBlockAllLines();
                for (int i = 0; i < trolley.Length; i++)
                {
                    loaded[i] = 0;
                    if (!wave.available[i])
                        matOffset.BlockLine((MatOffset.Line)i + 1);
                }
                matOffset.Run();
            }
        } else
            if (state == State.loading) //Spawn rocks and wait
        {
            // waitTimer, set to minWaitTime at wave start, runs down during loading, moving out
            // and waiting, but not while trolleys travel to load.
            waitTimer -= Time.deltaTime;
            bool loadCompleted = true;
            for (int i = 0; i < trolley.Length; i++)
            {
                if (wave.available[i] && loaded[i] < loadCount)
                {
                    loadCompleted = false;
                    break;
                }
            }

            if (loadCompleted)
            {
                //all loaded move out
                state = State.moveOut;
                // Stopping the belt also holds any items still on it.
                matOffset.Stop();
                for (int i = 0; i < trolley.Length; i++)
                    if (wave.available[i])
                        trolley[i].MoveOut();
            }
            else
            {
                int aciveLine = (int)matOffset.activeLine - 1;
                // Items are dropped only while the active line leads to a trolley that is in the
                // wave and not yet full; the first item follows spawnTime after loading starts.
                if (wave.available[aciveLine] && loaded[aciveLine] < loadCount)
                {
                    if (spawnTimer > 0)
                    {
                        spawnTimer -= Time.deltaTime;
                        if (spawnTimer <= 0)
                        {
                            PutItem();
                            spawnTimer = spawnTime;
                        }
                    }
                }
            }

        }
        else if (state == State.moveOut) //Wait trolley`s out
        {
            waitTimer -= Time.deltaTime;

            bool outCompleted = true;
            for (int i = 0; i < trolley.Length; i++)
            {
                if (wave.available[i] && trolley[i].Coming == false)
                {
                    outCompleted = false;
                    break;
                }
            }

            if (outCompleted)
            {
                //all coming
                state = State.left;
            }

        }

        //Timer
        else if (state == State.left)
        {
            // The test runs before any waiting, so Done is set as soon as the last wave's trolleys
            // have left.
            if (nextWave >= waves.Length)
            {
                Done = true;
                TaskService.Set(Task.loadTrolley);
            }
            else
            {
                waitTimer -= Time.deltaTime;
                if (waitTimer <= 0)
                {
                    StartNextWave();
                }
            }
        }

        // Items move with the belt's current speed, which is zero while MatOffset is stopped or
        // braking.
        float step = matOffset.speed * Time.deltaTime;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].MUpdate(step);
        }
    }

    void StartNextWave()
	{
        state = State.moveToLoad;
        wave = waves[nextWave];
        waitTimer = wave.minWaitTime;
        nextWave++;
        for (int i = 0; i < trolley.Length; i++)
            if (wave.available[i])
                trolley[i].MoveToLoad();
    }

    public void OnSwitch(ConveyorSwitcher switcher)
    {
        matOffset.SwitchTo(GetTargetTurnPath());
    }

    private void MatOffsetIsSwitched()
    {
        moveId = matOffset.GetCurrentPathId();
        foreach (var item in items)
        {
            if (item.routeId != -1)
            {
                if (moveId.Contain(item.routeId))
                    item.Start();
                else
                    item.Stop();
            }
        }
        UnityEngine.Debug.Log("MatOffsetIsSwitched");
    }

    MatOffset.Line GetTargetTurnPath()
    {
        if (switches[0].state == 0)
            return switches[1].state == 0 ? MatOffset.Line.First : MatOffset.Line.Second;
        else
            return switches.Length <= 2 || switches[2].state == 0 ? MatOffset.Line.Third : MatOffset.Line.Fourth;
    }

    void PutItem()
    {
        GameObject item_go = Instantiate(itemPrefab);
        var item = new ConveyorItem()
        {
            transform = item_go.transform,
            OnArrive = OnArrive
        };
        var start = Link.FirstWithTag("S1").realNode;
        var path = Road.instance.FindPathV3(start, Link.FirstWithTag("E1").realNode);
        item.transform.position = Road.instance[start];
        // Unlike Conveyor there is no input path; items start directly on route 0, from S1 to E1.
        item.MoveOnPath(path, 0);
        items.Add(item);
    }

    void OnArrive(ConveyorItem item)
    {
        for (int i = 0; i < 3; i++)
        {
            if (moveId[i] == item.routeId)
            {
                // Route 2 is the second stop of the Third and Fourth chains, and it feeds trolley
                // 2. The First and Second chains end at their third route, 3 or 4, and minus 3
                // gives trolleys 0 and 1.
                if (moveId[i] == 2 || i == 2)
                {
                    var lastMove = moveId[i] == 2 ? 2 : moveId[i] - 3;
                    loaded[lastMove]++;

                    
                    // Reaching loadCount blocks the active line, so the belt brakes until another
                    // line is chosen. Items already on the way still count, and the cargo stays at
                    // full size because SetCargoSize's Lerp clamps.
                    if (loaded[lastMove] >= loadCount)
                    {
                        matOffset.BlockLine(matOffset.activeLine);
                    }
                    Destroy(item.transform.gameObject);
                    items.Remove(item);
                    trolley[lastMove].SetCargoSize((float)loaded[lastMove] / loadCount);

                    SamplePlayer.Instance.PlaySample(StoneDrop);
                }
                else
                {
                    int nextRouteId = moveId[i + 1];
                    item.MoveOnPath(routes[nextRouteId].path, nextRouteId);
                }
                break;
            }
        }
    }
}

[Serializable]
public class TrolleyWave
{
    public float minWaitTime;
    /// <summary>
    /// Indexed like the trolley array: entry i says whether trolley i takes part in this wave.
    /// </summary>
    public bool[] available = new bool[3];
}
