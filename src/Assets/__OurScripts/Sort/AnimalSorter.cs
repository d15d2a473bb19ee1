/*
 * A DoSomething that is built first and then runs a sorting station. Once built, it spawns animals
 * from queue at randomized intervals and walks them from the spawn node to a waiting node. An
 * animal goes into the building only when its type matches the station's current type. A sort
 * lasts sortTime, after which the animal walks to the exit and is destroyed there; the station
 * completes once every queued animal has been processed. The accepted type changes through
 * SetType1–3, which run the action again and apply switchedType when it completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimalSorter : DoSomething
{
    public float spawnVariance = 1f;
    public float sortTime = 3f;

    public Types type;
    /// <summary>
    /// Order of animal types to spawn; its length is also the number of sorts needed to finish.
    /// </summary>
    public Types[] queue;
    /// <summary>
    /// The type picked by SetType1–3, copied into type only when the switching action completes.
    /// </summary>
    public Types switchedType;
    public float switchTime;
    public float spawnTime;
    public CallRes type1;
    public CallRes type2;
    public CallRes type3;
    public Animal[] animalPrefabs;

    public AnimalSprite aSprite;

    private Animal waitingAnimal;
    private Animal sortedAnimal;

    private List<Animal> animals = new List<Animal>();

    /// <summary>
    /// processed counts finished sorts and curAnimal counts spawns; both run up to queue.Length.
    /// </summary>
    private int processed;
    private int curAnimal;

    /// <summary>
    /// Cycles through waiting, coming (the animal walking in) and sorting, then back to waiting, so
    /// only one animal is inside at a time.
    /// </summary>
    private State state;
    private bool complete;

    private float spawnTimer;
    private float sortTimer;

    public Animator anim;
    public GameObject scan;
    public MeshRenderer[] holoMesh;
    public Color toRed;
    public Color toGreen;
    public Color toBlue;

    public bool built { get; private set; }
    /// <summary>
    /// Scan start and end hooks default to empty delegates, so Invoke needs no null check.
    /// </summary>
    public System.Action OnScanBegin = () => { }, OnScanComplete = () => { };

    private Material holoMaterial;

    GoalNode spawn;
    GoalNode wait;
    GoalNode process;
    GoalNode exit;

    List<Vector3> pathToWait;
    List<Vector3> pathToBuilding;
    List<Vector3> pathToExit;


    public bool Sorting
    {
        get
        {
            return state == State.sorting;
        }
    }

    /// <summary>
    /// Runs from 0 to about 1 during a sort; for example, 1.5 seconds into a 3-second sort gives
    /// 0.5.
    /// </summary>
    public float SortProgress
    {
        get { return sortTimer / sortTime; }
    }

    protected override void SetYourUI()
    {
        ui = Gui.instance.animalSorterUI;
    }

    void Start()
    {
        oneOff = false;
        OnActionComplete += OnActionCompleteImpl;
        // The four route nodes are looked up by tag and the three path legs are computed once. All
        // four tags must exist in Link.
        spawn = Link.FirstWithTag("Spawn");
        wait = Link.FirstWithTag("Wait");
        process = Link.FirstWithTag("Process");
        exit = Link.FirstWithTag("Exit");

        pathToWait = Road.instance.FindPathV3(spawn.realNode, wait.realNode);
        pathToBuilding = Road.instance.FindPathV3(wait.realNode, process.realNode);
        pathToExit = Road.instance.FindPathV3(process.realNode, exit.realNode);
        // Takes the first holo mesh's material; SetHoloColor then assigns this one material to
        // every holo mesh, so they all share one color.
        holoMaterial = holoMesh[0].material;
    }

    void OnActionCompleteImpl()
    {
        // The first completion finishes construction: later runs use switchTime as their duration,
        // the build task is recorded, and the scanner and holograms are shown. Each later
        // completion applies the type chosen through SetType1–3.
        if (!built)
        {
            built = true;
            duration = switchTime;
            TaskService.Add(Task.buildSortingCenter, 1);
            buildSystem = null;
            scan.SetActive(true);
            SetupGui();
            SetHoloColor();
            foreach (var mesh in holoMesh)
            {
                mesh.gameObject.SetActive(true);
            }
        }
        else
        {
            type = switchedType;
            SetHoloColor();
        }
        var col = GetComponent<BoxCollider>();
        col.center = new Vector3(-0.05f, 2.7f, -0.01f);
        col.size = new Vector3(4.3f, 5.4f, 7.67f);
    }

    protected override void UpdateLogic()
    {
        // After the last animal is sorted, no further logic runs, including the base update.
        if (complete)
        {
            return;
        }

        base.UpdateLogic();

        if (built)
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0)
            {
                // The next spawn comes after spawnTime plus or minus spawnVariance; with 5 and 1,
                // that is between 4 and 6 seconds.
                spawnTimer = spawnTime + UnityEngine.Random.Range(-spawnVariance, spawnVariance);
                Spawn();
            }
            // Retries an animal left waiting after a type switch: once the station is free and no
            // action is running, a now-matching animal goes in.
            if (state == State.waiting && !Doing && waitingAnimal != null && waitingAnimal.type == type)
            {
                GoToSort(waitingAnimal);
            }

            if (state == State.sorting)
            {
                sortTimer += Time.deltaTime;

                if (sortTimer >= sortTime)
                {
                    OnSortingComplete();
                }
            }
        }
    }

    void OnSortingComplete()
    {
        sortTimer = 0;
        state = State.waiting;
        // Releases the animal to walk out; it is destroyed in OnComeToExit, not here.
        sortedAnimal.MoveOnPath(pathToExit, Animal.State.movingToExit);
        sortedAnimal = null;

        OnScanComplete.Invoke();
        processed++;
        // With a 5-entry queue, the fifth finished sort completes the station, records the sorting
        // task, disables its collider and drops focus.
        if (processed == queue.Length)
        {
            complete = true;
            TaskService.Add(Task.sortAnimals, 1);
            coll.enabled = false;
            UnFocus();
            return;
        }
        else
        {
            SetupGui();
        }
    }

    void GoToSort(Animal animal)
    {
        state = State.coming;
        waitingAnimal = null;
        sortedAnimal = animal;
        sortedAnimal.MoveOnPath(pathToBuilding, Animal.State.movingToSort);
    }

    void Spawn()
    {
        if (curAnimal >= queue.Length)
            return;

        // The enum value indexes animalPrefabs, so the prefabs must be ordered red, green, blue.
        // Each animal spawns at the first point of the waiting path.
        Animal animal = Instantiate(animalPrefabs[(int)queue[curAnimal]], pathToWait[0], Quaternion.identity);
        animal.sorter = this;
        animal.MoveOnPath(pathToWait, Animal.State.movingInQueue);
        // Each new animal links to the most recently spawned animal still in the list; with an
        // empty list it has none.
        animal.next = animals.Count == 0 ? null : animals[animals.Count - 1];
        animals.Add(animal);
        curAnimal++;
    }

    
    /// <summary>
    /// Called when an animal reaches the waiting node. A matching type with the station waiting
    /// goes straight in; otherwise the animal stops and becomes the waiting animal.
    /// </summary>
    public void OnComeToWait(Animal animal)
    {
        if (animal.type == type && state == State.waiting)
        {
            GoToSort(animal);
        }
        else
        {
            waitingAnimal = animal;
            animal.StopMove();
        }
    }

    /// <summary>
    /// Called on arrival inside: it starts the play animation and switches to sorting, so
    /// UpdateLogic begins advancing the sort timer.
    /// </summary>
    public void OnComeToSort(Animal animal)
    {
        anim.Play(AnimHash.playState);
        state = State.sorting;
        SetupGui();
        OnScanBegin.Invoke();
    }

    public void OnComeToExit(Animal animal)
    {
        animals.Remove(animal);
        Destroy(animal.gameObject);
    }

    /// <summary>
    /// Before construction, the base sends builders; afterwards, workers go to the nodes tagged
    /// Terminal without a tool.
    /// </summary>
    protected override void SendWorkers()
    {
        if (!built)
        {
            base.SendWorkers();
            return;
        }
        SendInNodes(0, Agent.Tool.none, "Terminal");
    }

    void SetHoloColor()
    {
        holoMaterial.SetColor("_Color", GetTargetColor());
        foreach (var mesh in holoMesh)
        {
            mesh.material = holoMaterial;
        }
    }

    /// <summary>
    /// Maps the current type to its configured color; any other value throws.
    /// </summary>
    Color GetTargetColor()
    {
        if (type == Types.red)
        {
            return toRed;
        }
        if (type == Types.green)
        {
            return toGreen;
        }
        if (type == Types.blue)
        {
            return toBlue;
        }
        throw new Exception("Unknown color type: " + type);
    }

    /// <summary>
    /// Each SetType sets the resource cost and the pending type, starts the switching action and
    /// shows the matching animal icon. The type itself changes only when that action completes.
    /// </summary>
    public void SetType1()
    {
        neededRes = type1;
        switchedType = Types.red;
        DoSome();
        buildGui.SetDoIcon(aSprite.animalRed);
    }

    public void SetType2()
    {
        neededRes = type2;
        switchedType = Types.green;
        DoSome();
        buildGui.SetDoIcon(aSprite.AnimalGreen);
    }

    public void SetType3()
    {
        neededRes = type3;
        switchedType = Types.blue;
        DoSome();
        buildGui.SetDoIcon(aSprite.AnimalBlue);
    }


    public enum Types { red, green, blue }
    private enum State { waiting, coming, sorting }

    [Serializable]
    public class AnimalSprite
    {
        public Sprite animalRed;
        public Sprite AnimalGreen;
        public Sprite AnimalBlue;
    }
}
