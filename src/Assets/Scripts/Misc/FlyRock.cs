/*
 * Makes a rock bob and spin with a random phase, rotation and mesh.
 */
using UnityEngine;

public class FlyRock : MonoBehaviour 
{

    private float degreeUp;
    private float rotY;
    public GameObject rock;
    public float speedRot;
    public float speedUp;

    public MeshFilter meshFilter;
    public Mesh [] rockMesh;

    // Use this for initialization
    void Awake()
    {

        degreeUp = Random.Range(0f, 360f);
        rotY = Random.Range(0f, 360f);
        // The mesh index is drawn from 0 up to, but not including, the mesh count.
        meshFilter.mesh = rockMesh[Random.Range(0,rockMesh.Length)];
    }

    void Move()
    {
        // An angle past 360 restarts at 0, and a negative one is also set to 0.
        if (degreeUp > 360)
        {
            degreeUp = 0;
        }
        if (degreeUp < 0)
        {
            degreeUp = 0;
        }


        if (rotY > 360)
        {
            rotY = 0;
        }
        if (rotY < 0)
        {
            rotY = 0;
        }
        degreeUp += speedUp * 360 * Time.deltaTime;
        rotY += speedRot * 360 * Time.deltaTime;

        // World Y is set to the cosine, so height swings between -1 and 1 regardless of placement.
        // With speedUp 0.5, one swing takes 2 s.
        rock.transform.position = new Vector3(rock.transform.position.x, Mathf.Cos(degreeUp * Mathf.Deg2Rad), rock.transform.position.z);
        rock.transform.rotation = Quaternion.Euler(rock.transform.eulerAngles.x, rotY, rock.transform.eulerAngles.z);


    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }
}
