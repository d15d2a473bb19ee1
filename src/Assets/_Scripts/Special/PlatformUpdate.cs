/*
 * Polls the build state every frame: state 0 shows the platform, states 1 and 2 swap in
 * platformState meshes 0 and 1, and any other state changes nothing.
 */
using UnityEngine;

public class PlatformUpdate : MonoBehaviour {

    public MeshFilter trackMesh;

    public MeshFilter platformMesh;

    public MeshBuildSystem buildSystem;

    public Mesh[] platformState;
    public GameObject platform;


    void MeshUpdate()
    {
        if (buildSystem.State == 0)
        {
            platform.SetActive(true);          
        }
        if (buildSystem.State == 1)
        {
            platformMesh.mesh = platformState[0];
        }
        if (buildSystem.State == 2)
        {
            platformMesh.mesh = platformState[1];
        }
    }

	// Update is called once per frame
	void Update () {
        MeshUpdate();
	}
}
