/*
 * Each frame, scrolls the first material's texture offset along Y by speedLine per second. It also
 * pulses every light between minLigth and maxLigth using |cos| of an angle that drops by
 * ligthSpeed degrees per second.
 */
using UnityEngine;

public class LineMove : MonoBehaviour
{
    public MeshRenderer lineMesh;

    public float speedLine;
    public Vector2 offsetLine;
    public Light[] pLigth;
    public float ligthSpeed;
    public float corner;

    public float minLigth;
    public float maxLigth;
    float deltaLigth;


    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        offsetLine = new Vector2(offsetLine.x, offsetLine.y + speedLine * Time.deltaTime);
        lineMesh.materials[0].mainTextureOffset = offsetLine;
       
        if (corner >= 360)
            corner = 0.1f;
        if (corner <= 0)
            corner = 360;

        deltaLigth = maxLigth - minLigth;

        corner -= ligthSpeed * Time.deltaTime;

        for(int i=0; i<pLigth.Length; i++)
            pLigth[i].intensity = minLigth + deltaLigth * Mathf.Abs(Mathf.Cos(corner / 180 * Mathf.PI));

    }
}
