/*
 * Spins the incubator's center around its local z axis while a Special worker runs it, easing
 * speed up to the target and back down by acceleration. It also toggles egg objects: ShowEgg
 * reveals the next hidden egg, and each finished cycle hides the next visible top.
 */
using UnityEngine;

public class Incubator : MonoBehaviour
{
    public GameObject[] egg;
    public GameObject[] eggCompliteTop;
    public GameObject centerIncubator;
    public Special incubator;

    public bool needMove;
    public float speed;
    public float acceleration;
    public float curSpeed = 0;
    float zRot = 0;

    void Start()
    {
        incubator.OnStartWork += StartMove;
        incubator.OnStopWork += StopMove;
        incubator.OnCycleComplete += ShowCopliteEgg;
    }

    public void ShowEgg()
    {
        foreach (GameObject goj in egg)
        {
            if (goj.activeInHierarchy == false)
            {
                goj.SetActive(true);
                return;
            }

        }
    }

    void ShowCopliteEgg()
    {
        foreach (GameObject goj in eggCompliteTop)
        {
            if (goj.activeInHierarchy == true)
            {
                goj.SetActive(false);
                return;
            }

        }
    }

    public void StartMove()
    {
        needMove = true;
    }

    public void StopMove()
    {
        needMove = false;
    }

    void Movement()
    {
        
        if (needMove)
        {
            // Overshoot past speed is clamped only on the next frame. With speed 90 and
            // acceleration 45, reaching full speed takes about 2 s, and stopping takes the same.
            if(curSpeed < speed)
            {
                curSpeed += acceleration * Time.deltaTime;
            }
            else
            {
                curSpeed = speed;
            }

        }
        else
        {
            if(curSpeed > 0)
            {
                curSpeed -= acceleration * Time.deltaTime;
            }
            else
            {
                curSpeed = 0;
            }
        }

        zRot += curSpeed * Time.deltaTime;

        // x and y are read back from the current rotation and kept; only the accumulated zRot is
        // set.
        centerIncubator.transform.localRotation = Quaternion.Euler(centerIncubator.transform.localRotation.eulerAngles.x, centerIncubator.transform.localRotation.eulerAngles.y, zRot);
        
    }

    void Update()
    {
        Movement();
    }

}
