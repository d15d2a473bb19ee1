/*
 * Counts task progress in an array indexed by Task and shows it in views. Every Set or Add reruns
 * Check, which first rebuilds the derived house counters, then updates each view's text and tick
 * and fires OnMissionIsAccomplished once all goals are met. Initialize must come first: it sets
 * the static instance that the static methods use and pairs items[i] with views[i].
 */
using System;
using UnityEngine;

public class TaskService : MonoBehaviour
{
    public static TaskService instance;
    /// <summary>
    /// Room for 150 task ids; Res mirrors resource amounts in here too.
    /// </summary>
    int[] counts = new int[150];
    TaskItem[] items;
    TaskView[] views;

    [HideInInspector]
    public Place[] places;
    public Action<int, int> taskListener;
    /// <summary>
    /// Starts as an empty action, so it can be called without a null check.
    /// </summary>
    public Action OnMissionIsAccomplished = () => { };

    // Task times increased methods
    public static void Set(Task type, int count = 1)
    {
        Set((int)type, count);
    }

    public static void Add(Task type, int count = 1)
    {
        Add((int)type, count);
    }

    // Вернуть, сколько раз была выполнена задача type
    public static int Count(Task type)
    {
        return instance.counts[(int)type];
    }

    // EXP - fake complete task
    public void FakeCompleteTask(Task fakeTask)
    {
        // The last item with that type wins, since the loop does not stop at a match.
        int viewID = -1;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].type == fakeTask)
                viewID = i;
        }
        if (viewID < 0)
            return;

        GameObject go;
        views[viewID].PlayComplete();
        views[viewID].complete = true;
        // A copy of the tick is placed under the current tick, both are shown, and the view then
        // refers to the copy.
        go = Instantiate(views[viewID].check);
        go.transform.SetParent(views[viewID].check.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        views[viewID].check.SetActive(true);
        views[viewID].check = go;
    }

    // Вернуть, выполнена ли задача type
    public static bool Completed(Task type)
    {
        // Only the first item of the type counts; a type that is not a goal is never completed,
        // and Needed gives 0 for it.
        foreach (TaskItem item in instance.items)
            if (item.type == type)
                return Count(type) >= item.need;
        return false;
    }

    public static int Needed(Task type)
    {
        foreach (TaskItem item in instance.items)
            if (item.type == type)
                return item.need - Count(type);
        return 0;
    }

    public static void Set(int type, int count)
    {
        instance.counts[type] = count;
        instance.Check();
    }

    public static void Add(int type, int count)
    {
        instance.counts[type] += count;
        instance.Check();
        // Listeners hear the delta after the check has run.
        instance.taskListener(type, count);
    }

    public void Initialize(TaskItem[] items, TaskView[] views)
    {
        this.items = items;
        this.views = views;
        instance = this;
        places = FindObjectsOfType<Place>();

        for (int i = 0; i < items.Length; i++)
        {
            // Without an override the text key is the task's number; the text is formatted with
            // the target count.
            string textId = string.IsNullOrEmpty(items[i].overrideTextId) ? ((int)items[i].type).ToString() : items[i].overrideTextId;
            views[i].usedText = Loc.GetTextFormat(textId, items[i].need);
        }
    }

    void Check()
    {
        // Disabled after the win, so later counts change no views.
        if (!enabled)
            return;

        CheckHouseUpDef();
        bool Win = true;
        for (int i = 0; i < views.Length; i++)
        {
            int type = (int)items[i].type;
            int rest = items[i].need - counts[type];
            string text = views[i].usedText;
            // The remaining count is appended only for types after Task.crystals that have some
            // progress but are not done: need 5 with count 2 adds NEED with 3, while count 0 adds
            // nothing.
            if (type > (int)Task.crystals && rest != items[i].need && rest > 0)
            {
                text += Loc.GetTextFormat("NEED", rest);
            }
            views[i].text.text = text;
            // A goal can become undone again and its tick is then reverted; the animations play
            // only on a change.
            if (rest <= 0)
            {
                if (!views[i].complete)
                    views[i].PlayComplete();

                views[i].complete = true;
                views[i].check.SetActive(true);
            }
            else
            {
                if (views[i].complete)
                    views[i].RevertComplete();

                views[i].complete = false;
                Win = false;
                views[i].check.SetActive(false);
            }
        }
        // Win needs every view done; with no views it is true at once.
        if (Win)
        {
            OnMissionIsAccomplished();
            enabled = false;
        }
    }

    void CheckHouseUpDef()
    {
        // Обнуляем все задачи
        for (int i = 0; i < 4; i++)
        {
            // Clears the four per-type counters from house1UpDef and the four from anyHouse, so
            // each check recounts from zero.
            counts[(int)Task.house1UpDef + i] = 0;
            counts[(int)Task.anyHouse + i] = 0;
        }

        // Считаем сколько посадили плантов на все дома
        for (int i = 0; i < 4; i++)
        {
            // Sums the four consecutive counters from house1, house1Up and house1Def into
            // anyHouse, anyHouseUp and anyHouseDef.
            counts[(int)Task.anyHouse] += counts[(int)Task.house1 + i];
            counts[(int)Task.anyHouseUp] += counts[(int)Task.house1Up + i];
            counts[(int)Task.anyHouseDef] += counts[(int)Task.house1Def + i];
        }

        // Считаем все домики на карте
        for (int i = 0; i < places.Length; i++)
        {
            // Counts intact houses that have both upgrade and defence, overall and per type.
            House house = places[i].currentHouse;
            if (house != null && !house.broken && house.upgrade && house.defence)
            {
                counts[(int)Task.anyHouseUpDef]++;
                // A build type numbered 1 lands on house1UpDef itself, 2 on the next counter, and
                // so on.
                counts[(int)Task.house1UpDef + (int)places[i].currentBuild - 1]++;
            }
        }

        bool ok = true;
        for (int i = 0; i < 4; i++)
            if (counts[(int)Task.house1UpDef + i] == 0)
                ok = false;

        // Set to 1 only when each of the four types has at least one such house.
        counts[(int)Task.allHouseTypeUpDef] = ok ? 1 : 0;
    }
}
