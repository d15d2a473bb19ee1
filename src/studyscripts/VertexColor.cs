/*
 * FindAll passes every MeshFilter's mesh to Colorise, which writes one grey vertex color per
 * vertex. Alpha marks whether a vertex's world X and Z lie inside a rectangle, fading to zero over
 * gradientLength inside each edge. LeftRigth holds the minimum and maximum X; UpDowon holds the
 * maximum and minimum Z.
 */
using UnityEngine;

public class VertexColor : MonoBehaviour
{
    public GameObject cube;
    public Vector2Int cubeArray;
    public Vector3 step;
    public Mesh[] meshes;
    public Vector2 LeftRigth;
    public Vector2 UpDowon;
    public float gradientLength;

    private void FindAll()
    {
        MeshFilter[] MFArray = FindObjectsOfType<MeshFilter>();
        for (int i = 0; i < MFArray.Length; i++)
        {
            // Reading MeshFilter.mesh gives each object its own mesh instance, so objects sharing
            // a mesh are colored separately.
            Colorise(MFArray[i].mesh, MFArray[i].gameObject);
        }

    }
    private void Colorise(Mesh mesh, GameObject go)
    {
        Vector3[] allVector = mesh.vertices;
        Color[] allColors = new Color[allVector.Length];
        for (int i = 0; i < allVector.Length; i++)
        {
            allColors[i] = ColorFilter(allVector[i], go.transform.position, go.transform.rotation, go.transform.lossyScale);
        }
        mesh.colors = allColors;
    }
    private Color ColorFilter(Vector3 v3, Vector3 goPos, Quaternion rotation, Vector3 scale)
    {
        // Converts the vertex to world space by scaling it, rotating it, then offsetting it by the
        // object's position.
        v3 = goPos + rotation * new Vector3(v3.x * scale.x, v3.y * scale.y, v3.z * scale.z);
        // Vertices on or outside any edge get alpha 0.
        if (v3.z >= UpDowon.x || v3.z <= UpDowon.y || v3.x <= LeftRigth.x || v3.x >= LeftRigth.y)
            return new Color(0.5f, 0.5f, 0.5f, 0);
        float t = 0;
        float d = 0;
        float l = 0;
        float r = 0;
        // Each of t, d, l and r rises from 0 at gradientLength inside its edge to 1 at the edge,
        // and the largest one sets the fade. Example: LeftRigth (0,10), gradientLength 2, X at 9.5
        // with Z well inside gives r = 0.75 and alpha 0.25.
        if (v3.z <= UpDowon.x && v3.z >= UpDowon.x - gradientLength)
        {
            t = Mathf.InverseLerp(UpDowon.x - gradientLength, UpDowon.x, v3.z);
        }
        if (v3.z >= UpDowon.y && v3.z <= UpDowon.y + gradientLength)
        {
            d = Mathf.InverseLerp(UpDowon.y + gradientLength, UpDowon.y, v3.z);
        }

        if (v3.x >= LeftRigth.x && v3.x <= LeftRigth.x + gradientLength)
        {
            l = Mathf.InverseLerp(LeftRigth.x + gradientLength, LeftRigth.x, v3.x);
        }
        if (v3.x <= LeftRigth.y && v3.x >= LeftRigth.y - gradientLength)
        {
            r = Mathf.InverseLerp(LeftRigth.y - gradientLength, LeftRigth.y, v3.x);
        }

        return new Color(0.5f, 0.5f, 0.5f, 1f - Mathf.Clamp01(Mathf.Max(t, d, l, r)));
    }
}
