/*
 * Runs the route-memory puzzle. Each way in wayPointArrays is shown point by point, and the player
 * must click its points in that order. A finished way sends a worker along it through
 * CheckPointRun, then the next way is shown. Progress is held in currentWay and currentPoint.
 * Steps are chained through each point's onCompliteShowWay, which CleanDelegate clears before each
 * new phase so that old callbacks cannot fire. Colliders stay off while animations play.
 */
using UnityEngine;
using DigitalRubyShared;
using Vectrosity;
using System.Collections.Generic;
using System.Collections;
using SDK;


public class CheckPointCtrl : MonoBehaviour
{
    public Task task = Task.none;

    private CheckPointRun cheackPointRun;
    /// <summary>
    /// Shared pulse phase in degrees for every select ring, advanced by scaleSpeed per second and
    /// wrapped to 0 at 360.
    /// </summary>
    public static float ringScale = 0;
    public static float scaleSpeed = 90;
    public static float angleSpeed = 90;

    public static CheckPointCtrl Instance;

    /// <summary>
    /// Holds every clickable point. SetPointPlace stores each point's indices into this array in
    /// myPlace, and ShowWrong uses them to find the clicked point, so any clickable point needs to
    /// be listed here.
    /// </summary>
    public CheckPointArray[] chackPointArrays;


    public CheckPointArray[] wayPointArrays;
    public int currentWay = 0;
    public int currentPoint = 0;

    public AudioFile MistakeSound;


    private void OnChangeDialog(int stage, int active)
    {
        if (active == -1 || stage == 1)
        {
            ShowWay(0);
        }
    }

    #region show
    


    void UnselectAll()
    {
        foreach (CheckPointArray array in chackPointArrays)
        {

            foreach (var item in array.cheackPoints)
            {
                item.HideAllRing();
            }

        }
    }

    void ShowAllColliders(bool show)
    {
        foreach (CheckPointArray array in chackPointArrays)
        {

            foreach (var item in array.cheackPoints)
            {
                item.ShowCollider(show);
                item.iSelected = false;
            }

        }
    }


    void CleanDelegate()
    {
        foreach (CheckPointArray array in chackPointArrays)
        {
            foreach (var item in array.cheackPoints)
            {
                item.onCompliteShowWay = () => { };
            }
        }
    }

    void SetPointPlace()
    {
        for (int i = 0; i < chackPointArrays.Length; i++)
        {
            CheckPointArray array = chackPointArrays[i];
            for (int m = 0; m < array.cheackPoints.Length; m++)
            {
                CheckPoint point = array.cheackPoints[m];
                point.myPlace = new Vector2Int(i, m);
                point.roadLink = point.GetComponent<RoadLink>();
            }
        }

    }


    #endregion

    #region logic
    public void CheackClickPoint(CheckPoint onClick)
    {
        EventManager.Add(null, GameEvent.sendToDoSomething);
        // Only the point at currentPoint of the current way counts as correct. With four points,
        // the click at index 3 calls CompleteWay instead of advancing.
        if (onClick == wayPointArrays[currentWay].cheackPoints[currentPoint])
        {
            onClick.iSelected = true;

            wayPointArrays[currentWay].cheackPoints[currentPoint].ShowRing(Ring.selectRing, currentPoint, wayPointArrays[currentWay].cheackPoints.Length-1);
           
            if ( currentPoint < wayPointArrays[currentWay].cheackPoints.Length - 1)
            {
                currentPoint++;
                
            }
            else
            {
                CompleteWay();
            }
        }
        else
        {
            ShowWrong(currentPoint, currentWay, onClick.myPlace);
            SamplePlayer.Instance.PlaySample(MistakeSound);
        }
    }

    void CompleteWay()
    {

        currentPoint = 0;
        CleanDelegate();

        // Select rings fade out 0.1 s apart. Point 0 has no delay, so its callback fires first and
        // carries the next step.
        for (int i = 0; i < wayPointArrays[currentWay].cheackPoints.Length; i++)
        {
            wayPointArrays[currentWay].cheackPoints[i].HideSelectRing(i);

            if (i == 0)
            {
                wayPointArrays[currentWay].cheackPoints[i].onCompliteShowWay = () =>
                {
                    
                    // currentWay is read before the increment, so the worker walks the way just
                    // completed. When the worker arrives, the next way is shown, or after the last
                    // way, progress is added to task.
                    cheackPointRun.SendWorker(wayPointArrays[currentWay]);

                    currentWay++;
                    cheackPointRun.agentOnPlace = () =>
                    {
                        if (currentWay < wayPointArrays.Length)
                            ShowWay(currentWay);
                        else
                        {
                            TaskService.Add(task, 1);
                        }
                    };
                };
            }
        }

        // No clicks are taken until ShowWay finishes animating the next way.
        ShowAllColliders(false);
    }

    void ShowWay(int nWay)
    {
        CleanDelegate();

        for (int i = 0; i < wayPointArrays[nWay].cheackPoints.Length; i++)
        {
            wayPointArrays[nWay].cheackPoints[i].ShowRing(Ring.wayRing, i, wayPointArrays[nWay].cheackPoints.Length - 1);

            // Only the last point's callback turns clicking back on, after its fade-out ends.
            if (i == wayPointArrays[nWay].cheackPoints.Length - 1)
            {
                wayPointArrays[nWay].cheackPoints[i].onCompliteShowWay = () => { ShowAllColliders(true); };
            }
        }
    }

    void ShowWrong(int currentPoint, int currentWay, Vector2Int wrongPoint)
    {
        // UnselectAll turns the colliders back on as it hides the rings, so they are switched off
        // again right after.
        UnselectAll();
        ShowAllColliders(false);
        CleanDelegate();

        // Points already clicked blink together with the wrong one, since ShowWrongRing ignores
        // the order index. The wrong point's callback then replays the way.
        for (int i = 0; i < currentPoint; i++)
        {
            wayPointArrays[currentWay].cheackPoints[i].ShowRing(Ring.wrongRing, i, wayPointArrays[currentWay].cheackPoints.Length - 1);
        }

        chackPointArrays[wrongPoint.x].cheackPoints[wrongPoint.y].ShowRing(Ring.wrongRing, currentPoint + 1, wayPointArrays[currentWay].cheackPoints.Length - 1);

        chackPointArrays[wrongPoint.x].cheackPoints[wrongPoint.y].onCompliteShowWay = () =>
        {
            ShowWay(currentWay);
        };

        // The parameter hides the field, so this. is needed here. The player starts the way again
        // from its first point.
        this.currentPoint = 0;
    }


    IEnumerator StartShowWay(int nWay, float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowWay(nWay);
    }
    #endregion

    private void RingScaleUpdate()
    {
        ringScale += scaleSpeed * Time.deltaTime;
        if (ringScale >= 360)
            ringScale = 0;
    }


    private void Awake()
    {

        Instance = this;
        cheackPointRun = GetComponent<CheckPointRun>();
    }

    private void Start()
    {
        SetPointPlace();
        ShowAllColliders(false);


        cheackPointRun.mainHouse = FindObjectOfType<MainHouse>();


        Gui.instance.dialogues.OnChangeDialog += OnChangeDialog;
        // On failure, every point stops taking clicks and shrinks its rings.
        Gui.instance.failListener += () =>
        {
            foreach (CheckPointArray array in chackPointArrays)
            {
                foreach (var item in array.cheackPoints)
                {
                    item.ShowCollider(false);
                    item.iSelected = false;
                    item.PlayLose();
                }
            }
        };
    }

    void Update()
    {
        RingScaleUpdate();
    }
}
