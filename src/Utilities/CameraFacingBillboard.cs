using UnityEngine;

/// <summary>
/// Rotates an object to face the main camera.
/// </summary>
public class CameraFacingBillboard : MonoBehaviour
{
    public bool zInverse = true;

    private Camera cam;

    private void Start()
    {
        cam = Camera.main;
    }

    private void Update()
    {
        Quaternion rot = cam.transform.rotation;
        // This copies the camera's rotation instead of aiming at its position, so all billboards
        // stay parallel. With zInverse the forward axis matches the camera's forward.
        Vector3 lookPos = transform.position + (rot * (zInverse ? Vector3.forward : Vector3.back));
        transform.LookAt(lookPos, Vector3.up);
    }
}
