/*
 * Passes the camera image through a material whose _bwBlend value swings between 0 and 1 over
 * time.
 */
using UnityEngine;

public class PostTest : MonoBehaviour
{
    public Material material;
    private float degree;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }

    private void Update()
    {
        // At 180 degrees per second, the absolute cosine completes a full 1-to-0-to-1 cycle every
        // second.
        degree += Time.deltaTime * 180;
        material.SetFloat("_bwBlend", Mathf.Abs(Mathf.Cos(degree * Mathf.Deg2Rad)));
    }
}
