/*
 * Grows a garden part by part as its watering actions complete, with a shared water surface rising
 * in step. Preparation stores each tree and bush scale and each grass position, then shrinks or
 * lowers them. When watering[i] completes, StartGrow runs for gardenPart[i] and requiredWaterLevel
 * rises by one share. WaterLevel runs from Start and lets the water climb toward that level, so it
 * rises in steps as parts are watered.
 */
using UnityEngine;


public class Garden : MonoBehaviour
{
    public GardenPart[] gardenPart;

    public DoSomething[] watering;

    public GameObject water;

    public float growTime;

    public float requiredWaterLevel;

    public Vector3 waterEndPos;
    public Vector3 waterStartPos;
    
    /// <summary>
    /// The grass floor drops 0.31 and the grass 1 unit; StartGrow raises them back by the same
    /// offsets, so the numbers must match.
    /// </summary>
    private void Preparation()
    {
        foreach (GardenPart part in gardenPart)
        {
            part.treeScale = new Vector3[part.tree.Length];
            part.bushScale = new Vector3[part.bush.Length];

            for (int i = 0; i < part.tree.Length; i++)
            {
                part.treeScale[i] = part.tree[i].transform.localScale;
                part.tree[i].transform.localScale = Vector3.zero;
            }

            for (int i = 0; i < part.bush.Length; i++)
            {
                part.bushScale[i] = part.bush[i].transform.localScale;
                part.bush[i].transform.localScale = Vector3.zero;
            }

            part.grassFloorPos = part.grassFloor.transform.position;
            part.grassFloor.transform.position = new Vector3(part.grassFloorPos.x, part.grassFloorPos.y - 0.31f, part.grassFloorPos.z);

            part.grassPos = part.grass.transform.position;
            part.grass.transform.position = new Vector3(part.grassPos.x, part.grassPos.y - 1, part.grassPos.z);
        }
        // The water's placed position becomes the end point, and waterStartPos from the inspector
        // becomes the start.
        waterEndPos = water.transform.position;
        water.transform.position = waterStartPos;
    }

    /// <summary>
    /// currentState grows by deltaTime / growTime, so growTime 4 takes about four seconds. Clamping
    /// before the Lerps lets the final frame set full size, and the loop ends only when
    /// currentState is exactly 1.
    /// </summary>
    public System.Collections.IEnumerator StartGrow(GardenPart part, float growTime)
    {
        while (part.currentState != 1)
        {
            yield return null;

            if(part.currentState > 1)
            {
                part.currentState = 1;
            }

            for (int i = 0; i < part.tree.Length; i++)
            {
                part.tree[i].transform.localScale = Vector3.Lerp(Vector3.zero, part.treeScale[i], part.currentState);
            }

            for (int i = 0; i < part.bush.Length; i++)
            {
                part.bush[i].transform.localScale = Vector3.Lerp(Vector3.zero, part.bushScale[i], part.currentState);
            }

            part.grassFloor.transform.position = Vector3.Lerp(new Vector3(part.grassFloorPos.x, part.grassFloorPos.y - 0.31f, part.grassFloorPos.z), part.grassFloorPos, part.currentState);
            part.grass.transform.position = Vector3.Lerp(new Vector3(part.grassPos.x, part.grassPos.y - 1, part.grassPos.z), part.grassPos, part.currentState);

            if (part.currentState < 1)
            {
                part.currentState = part.currentState + (1/growTime) * Time.deltaTime;
            }
        }
        Debug.Log("Сад готов");
    }

    /// <summary>
    /// The level climbs at the growth rate but is capped at requiredWaterLevel: with four parts,
    /// one watering lets it reach 0.25 and hold there until the next. The loop ends only at exactly
    /// 1.
    /// </summary>
    private System.Collections.IEnumerator WaterLevel()
    {
        float currentWaterLevel = 0;

        while (currentWaterLevel != 1)
        {
            if(currentWaterLevel > 1)
            {
                currentWaterLevel = 1;
            }

            yield return null;

            if(currentWaterLevel != requiredWaterLevel)
            {
                water.transform.position = Vector3.Lerp(waterStartPos, waterEndPos, currentWaterLevel);
                if (currentWaterLevel < 1)
                {
                    currentWaterLevel = currentWaterLevel + (1 / growTime) * Time.deltaTime;
                }
                if(currentWaterLevel > requiredWaterLevel)
                {
                    currentWaterLevel = requiredWaterLevel;
                    water.transform.position = Vector3.Lerp(waterStartPos, waterEndPos, currentWaterLevel);
                }
            }
        }
        Debug.Log("Вода поднялась");
    }

    private void Start()
    {
        Preparation();
        // watering needs at least as many entries as gardenPart.
        for (int i = 0; i < gardenPart.Length; i++)
        {
            // A copy of i is captured, so each handler starts its own part rather than sharing the
            // loop variable.
            int index = i;
            watering[index].OnActionComplete += delegate
            {
                StartCoroutine(StartGrow(gardenPart[index], growTime));
                requiredWaterLevel += 1f / gardenPart.Length;
            };
        }
        StartCoroutine(WaterLevel());
    }
}

[System.Serializable]
public class GardenPart
{
    /// <summary>
    /// Growth runs from 0 to 1; the scale and position fields hold the full-grown values saved by
    /// Preparation.
    /// </summary>
    public float currentState;

    public GameObject[] tree;
    public GameObject[] bush;
    public GameObject grassFloor;
    public GameObject grass;

    public Vector3[] treeScale;
    public Vector3[] bushScale;

    public Vector3 grassFloorPos;
    public Vector3 grassPos;

    
}
