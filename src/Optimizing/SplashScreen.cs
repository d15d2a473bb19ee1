/*
 * On Awake, hides the cursor, makes the image transparent and loads splash_0.jpg, splash_1.jpg and
 * so on from a Splash folder under Application.dataPath, stopping at the first missing number. It
 * then appends ourLogo and starts ShowSplash. For each texture, ShowSplash fades in over 0.3 s,
 * holds for 2 s and fades out over 0.3 s, then calls loadScreen.ManualAwake at the end. Awake also
 * sets the resolution: the last entry of Screen.resolutions in fullscreen when there is no profile
 * or fullscreen is on, else 1024x768 windowed.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour
{
    public LoadScreen loadScreen;
    public RawImage rawImage;
    public List<Texture2D> textures;
    public Texture2D ourLogo;

    void SetupTexture()
    {
        textures = new List<Texture2D>();
        string datapath = Application.dataPath + "/Splash/splash_";
        Debug.Log("data path = " + datapath);
        int splashNumber = 0;
        bool exist = true;
        // Numbers must be contiguous: with splash_0, splash_1 and splash_3, only the first two
        // load. With no splash_0, only the logo is shown.
        while(exist)
        {
            string path = datapath + splashNumber.ToString() + ".jpg";
            Debug.Log("splash path = " + path);
            if (File.Exists(path))
            {
                Debug.Log("file exist");
                // LoadImage resizes the texture to the image, so 1024x768 is just the initial
                // size.
                Texture2D tex = new Texture2D(1024, 768);
                var bytes = File.ReadAllBytes(path);
                tex.LoadImage(bytes);
                textures.Add(tex);
            }
            else
                exist = false;

            splashNumber++;
        }
        textures.Add(ourLogo);
        StartCoroutine(ShowSplash());
    }
    IEnumerator ShowSplash()
    {
        Color c = Color.white;
        c.a = 0;
        for (int i = 0; i < textures.Count; i++)
        {
            rawImage.texture = textures[i];
            var dir = 0f;
            while(dir <= 0.3f)
            {
                dir += Time.deltaTime;
                // Alpha is dir / 0.3 clamped to 0..1; at dir 0.15 it is 0.5.
                c.a = Mathf.InverseLerp(0, 0.3f, dir);
                rawImage.color = c;
                yield return null;
            }
            rawImage.color = Color.white;
            dir = 0f;
            yield return new WaitForSeconds(2);
            dir = 0.3f;
            while (dir >= 0)
            {
                dir -= Time.deltaTime;
                c.a = Mathf.InverseLerp(0, 0.3f, dir);
                rawImage.color = c;
                yield return null;
            }
            c.a = 0;
        }

        loadScreen.ManualAwake();
    }

    void Awake()
    {
        Cursor.visible = false;
        Color c = Color.white;
        c.a = 0;
        rawImage.color = c;
        SetupTexture();

        if(Persistent.activeProfile == null)
        {
            Resolution[] res = Screen.resolutions;
            Screen.SetResolution(res[res.Length - 1].width, res[res.Length - 1].height, true);
        }
        else if (Persistent.activeProfile.options.fullscreen)
        {
            Resolution[] res = Screen.resolutions;
            Screen.SetResolution(res[res.Length - 1].width, res[res.Length - 1].height, true);
        }
        else
            Screen.SetResolution(1024, 768, false);
    }
}
