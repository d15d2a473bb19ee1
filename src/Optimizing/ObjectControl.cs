/*
 * Keeps scene references to the camera and the ship, reachable through instance after Initialize.
 */
using UnityEngine;

public class ObjectControl : MonoBehaviour
{
    public static ObjectControl instance;

    public CameraPosition mainCamera;
    public ShipSituation ship;

    public void Initialize()
    {
        instance = this;
    }
}
