/*
 * Renders its camera into an off-screen 335 by 335 texture while the cross object is hidden, then
 * saves the result as a PNG in a Screenshot folder under the data path. The file is named after
 * the active scene's build index and the model's name. Capture runs on F9, or once whenever tap is
 * set.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenShot : MonoBehaviour
{
    public GameObject model;
    public int MeetLevel;
    public bool tap;
    public GameObject cross;//hide UI
    
    private void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.F9))
        {
            CamCapture();
        }
        if(tap==true)
        {
            CamCapture();
            tap = false;
        }
    }

    public void CamCapture()
    {
        // The cross object is hidden only while rendering and is shown again after the file is
        // written.
        cross.SetActive(false);

        MeetLevel = SceneManager.GetActiveScene().buildIndex;
        Camera Cam = GetComponent<Camera>();
        RenderTexture currentRT = RenderTexture.active;
        RenderTexture myRenderTexture = new RenderTexture(335, 335, 16, RenderTextureFormat.ARGB32);
        Cam.targetTexture = myRenderTexture;

        Cam.Render();

        // ReadPixels copies from the active render texture, so the active texture must be the
        // camera's target before reading.
        RenderTexture.active = Cam.targetTexture;
        Texture2D Image = new Texture2D(myRenderTexture.width, myRenderTexture.height);
        Image.ReadPixels(new Rect(0, 0, myRenderTexture.width, myRenderTexture.height), 0, 0);
        Image.Apply();
        // Clearing the target sends the camera back to rendering to the screen.
        Cam.targetTexture = null;
        RenderTexture.active = null;
        byte[] bytes = Image.EncodeToPNG();
        DestroyImmediate(Image);
        DestroyImmediate(myRenderTexture);
        // Example: build index 2 and a model named Ship give "2 Ship.png"; with no model, the name
        // is "2 NoName.png".
        if (model != null)
            System.IO.File.WriteAllBytes(Application.dataPath + "/Screenshot/" + (MeetLevel + " " + model.name + ".png"), bytes);
        else
            System.IO.File.WriteAllBytes(Application.dataPath + "/Screenshot/" + (MeetLevel + " NoName.png"), bytes);

        cross.SetActive(true);
    }
}
