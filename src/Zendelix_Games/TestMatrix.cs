/*
 * Makes shar follow this object as if it were a child, keeping the offset measured at Start and
 * rotating it with this transform each frame.
 */
using UnityEngine;

public class TestMatrix : MonoBehaviour
{
    public GameObject shar;
    public Matrix4x4 m;
    public Vector3 orid;
    void Start()
    {
        orid = shar.transform.position - transform.position;
        
    }

    // Update is called once per frame
    void Update()
    {
        // The world-space offset from Start is treated as local from then on; scale is fixed at
        // one, so this object's scale has no effect on it.
        m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
        shar.transform.position = m.MultiplyPoint3x4(orid);
    }
}
