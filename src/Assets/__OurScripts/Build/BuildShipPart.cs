/*
 * Build stages that shrink and hide one ship-part object per stage, always taking the object at
 * the front of the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildShipPart : BuildSystem
{
    public List<GameObject> states;
    protected override int GetStatesNum()
    {
        return states.Count - 1;
    }
    protected override void ChangeState()
    {
        // The front object is removed right after its shrink starts, so each stage change consumes
        // the next object. The coroutine keeps its own reference to it.
        StartCoroutine(ShipClear(states[0]));
        states.Remove(states[0]);
    }

    IEnumerator ShipClear(GameObject rock)
    {
        float dir = 0;
        var scale = rock.transform.localScale;

        while(dir <= 1)
        {
            yield return null;
            rock.transform.localScale = Vector3.Lerp(scale, Vector3.zero, dir);
            // At a rate of 4 per second, the shrink takes about a quarter second before the object
            // is deactivated.
            dir += Time.deltaTime * 4f;
        }
        rock.SetActive(false);
    }
}
