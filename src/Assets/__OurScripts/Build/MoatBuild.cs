/*
 * Build stages that clear a moat by sinking and shrinking one rock per stage, taken from the end
 * of the list. A box collider is also resized when the DoSomething on this object starts its
 * action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoatBuild : BuildSystem
{
    public List<GameObject> states;
    public float downDist = 3f;
    public float speed = 1f;
    DoSomething moat;

    public ColliderSizeCenter newColliderState;
    public BoxCollider boxCollider;

    protected override int GetStatesNum()
    {
        return states.Count - 1;
    }


    private void Awake()
    {
        moat = GetComponent<DoSomething>();
        // The collider change happens when the action starts, not at a build stage, and is skipped
        // when no collider is assigned.
        moat.OnActionStart += () => 
        {
            if(boxCollider != null)
            {
                boxCollider.size = newColliderState.size;
                boxCollider.center = newColliderState.center;
            }
        };
    }

    protected override void ChangeState()
    {
        // The last rock is taken each time, so the list shrinks from the back. The coroutine keeps
        // the removed object.
        StartCoroutine(RockClear(states[states.Count - 1]));
        states.Remove(states[states.Count - 1]);
    }

    IEnumerator RockClear(GameObject rock)
    {
        float dir = 0;
        var scale = rock.transform.localScale;
        var pos = rock.transform.localPosition;
        // The target is downDist below the start in local space. With speed 1, the sink and shrink
        // take about one second before the rock is deactivated.
        Vector3 endPos = new Vector3(rock.transform.localPosition.x, rock.transform.localPosition.y - downDist, rock.transform.localPosition.z);

        while (dir <= 1)
        {
            yield return null;
            rock.transform.localScale = Vector3.Lerp(scale, Vector3.zero, dir);
            rock.transform.localPosition = Vector3.Lerp(pos, endPos, dir);
            dir += Time.deltaTime * speed;
        }
        rock.SetActive(false);
    }
}
