/*
 * Replaces the level's task list with the inspector-set tasks. The task panel slides up out of
 * view and back, and the swap happens while it is raised.
 */
using System.Collections;
using UnityEngine;


public class RebuildTask : MonoBehaviour
{
    public TaskItem[] task;

    public static RebuildTask instance;

    private void Awake()
    {
        instance = this;
    }

    public void SetNewTask(float delay)
    {
        StartCoroutine(MoveTaskPanel(delay));
    }

    public void SetNewTask()
    {
        StartCoroutine(MoveTaskPanel(0f));
    }

    /// <summary>
    /// Hides the old views and resizes the board to the new task count. It then reinitializes
    /// TaskService with the new tasks and views and rewires its completion callback before showing
    /// the views again.
    /// </summary>
    private void Rebuild()
    {
        foreach (TaskView tw in Gui.instance.taskPanel.items)
            tw.gameObject.SetActive(false);

        Gui.instance.taskPanel.CreateBoard(task.Length);

        TaskService.instance.Initialize(task, Gui.instance.taskPanel.items);

        TaskService.instance.OnMissionIsAccomplished = GameCompletion.instance.OnTasksComplete;

        Gui.instance.taskPanel.UpdateBgWidth();

        foreach (TaskView tw in Gui.instance.taskPanel.items)
            tw.gameObject.SetActive(true);
    }

    IEnumerator MoveTaskPanel(float delay)
    {
        yield return new WaitForSeconds(delay);

        bool Rebuilded = false;

        Vector3 startPos = Gui.instance.taskPanel.transform.localPosition;
        Vector3 hidePos = new Vector3(startPos.x, startPos.y + 100f, startPos.z);

        float signal;
        float degree = 0f;
        float degreSpeed = 90f;

        // degree runs from 0 to 180 at 90 per second, about two seconds. Its sine lifts the panel
        // up to 100 units and back, peaking at 90, where Rebuild runs once.
        while (degree <= 180f)
        {
            if (degree >= 90f && !Rebuilded)
            {
                Rebuild();
                Rebuilded = true;
            }

            signal = Mathf.Clamp01(Mathf.Sin(degree * Mathf.Deg2Rad));
            degree += degreSpeed * Time.deltaTime;
            Gui.instance.taskPanel.transform.localPosition = Vector3.Lerp(startPos, hidePos, signal);
            yield return null;
        }
        // Snaps back exactly, because the sine on the last step is not quite zero.
        Gui.instance.taskPanel.transform.localPosition = startPos;
    }
}
