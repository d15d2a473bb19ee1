/*
 * Builds a list of TaskView copies from a template, one per task, each row itemHeight lower than
 * the one before. X offsets come from tables for one to four tasks. The background's height
 * position depends on the task count. UpdateBgWidth widens the panel to fit the longest task text,
 * up to 600.
 */
using UnityEngine;

public class TaskPanel : MonoBehaviour
{
    public RectTransform background;
    public TaskView template;
    
    [HideInInspector]
    public TaskView[] items;

    public float itemHeight = 25;

    /// <summary>
    /// Indexed by task count minus one, clamped to 0..3.
    /// </summary>
    private float[] posY = new float[] { 55, 35, 15, 0 };

    private float posX1 = 38;
    private float[] posX2 = new float[] { 28, 38 };
    private float[] posX3 = new float[] { 20, 28, 38 };
    private float[] posX4 = new float[] { 18, 21, 27, 38 };

    private const float minBgWidth = 429;
    private const float maxBgWidth = 600;

    public void CreateBoard(int taskCount)
    {
        items = new TaskView[taskCount];

        for (int i = 0; i < taskCount; i++)
        {
            var item = Instantiate(template, transform);
            
            // With three tasks, the second row (i = 1) sits at (28, -25).
            item.RectTr.anchoredPosition = new Vector3(GetItemPosX(i, taskCount), -i * itemHeight, 0);
            items[i] = item;
        }

        // The template is hidden only after cloning, so the copies keep its active state.
        template.gameObject.SetActive(false);

        SetBgPosition(taskCount);
    }

    private void SetBgPosition(int taskCount)
    {
        // One task uses posY[0] = 55, and five or more tasks use posY[3] = 0.
        taskCount = Mathf.Clamp(taskCount - 1, 0, 3);
        background.anchoredPosition = new Vector2(background.anchoredPosition.x, posY[taskCount]);
    }

    public void UpdateBgWidth()
    {
        // Adds 80 to the widest text plus its 60 margin. Text 350 wide gives 490, and text 500
        // wide gives 640, capped to 600. Results of 429 or less leave the width unchanged.
        float preferredWidth = GetMaxWidth() + 80f;

        if (preferredWidth > minBgWidth)
        {
            var tr = transform as RectTransform;
            tr.sizeDelta = new Vector2(Mathf.Min(preferredWidth, maxBgWidth), tr.sizeDelta.y);
        }
    }

    private float GetItemPosX(int i, int taskCount)
    {
        if (taskCount == 1)
        {
            return posX1;
        }
        else if (taskCount == 2)
        {
            return posX2[i];
        }
        else if (taskCount == 3)
        {
            return posX3[i];
        }
        else if (taskCount == 4)
        {
            return posX4[i];
        }

        // With more than four tasks, every row sits at x 0.
        return 0;
    }

    private float GetMaxWidth()
    {
        float maxWidth = 0;

        // items is set by CreateBoard, which must run before UpdateBgWidth.
        foreach (var item in items)
        {
            float width = item.text.preferredWidth;
            if (width + 60f > maxWidth)
            {
                maxWidth = width + 60f;
            }
        }

        return maxWidth;
    }
}
