/*
 * Sets up rain and, in heavy rain, plays repeated lightning bursts. Awake adds a
 * ColorCorrectionCurves effect to the main camera. Start records the directional light's default
 * intensity and colour, then starts the matching rain particles and a looping rain sound. While
 * heavy rain is on, Update counts down a random delay between delay.x and delay.y and then starts
 * ThunderShow. ThunderShow flashes and tints the light and drains saturation before fading
 * everything back.
 */
using System.Collections;
using UnityEngine;

using UnityStandardAssets.ImageEffects;

using Random = UnityEngine.Random;

public class Thunder : MonoBehaviour
{
    public float maxIntensity = 4f;
    public float defSaturation = 0.8f;
    public bool havyRain;
    public Vector2 delay;
    public Color thunderColor;

    public float defIntensity;

    public AnimationCurve channelCurve;

    public AudioClip[] thunderSound;

    public AudioFile havyRainSound;
    public AudioFile softRainSound;

    public AudioSource aSourceThunder;
    public AudioSource aSourceRain;

    public ParticleSystem havyRainPS;
    public ParticleSystem softRainPS;
    public ParticleSystem cloudPS;

    ColorCorrectionCurves correctionCurves;

    Color defColor;

    Light light;

    float timer;

    void Awake()
    {
        SetColorCorrection();
    }

	void Start ()
    {
        SetLight();

        SetRain();

        // Sets both sources' pitch to the time scale, so the audio speeds up and slows down with
        // the game.
        Game.instance.OnChangeTimeScale += () => {
            aSourceThunder.pitch = Time.timeScale;
            aSourceRain.pitch = Time.timeScale;
        };
    }

    void SetRain()
    {
        if(havyRain)
        {
            havyRainPS.Play();
            cloudPS.Play();
            timer = Random.Range(delay.x, delay.y);
        }
        else
            softRainPS.Play();
        
        aSourceRain.clip = havyRain ? havyRainSound.clip : softRainSound.clip;
        aSourceRain.volume = havyRain ? havyRainSound.maxVolume : softRainSound.maxVolume;
        aSourceRain.Play();
        aSourceRain.loop = true;
    }

    void SetLight()
    {
        light = GameObject.FindGameObjectWithTag("DirectionalLight").GetComponent<Light>();
        defIntensity = light.intensity;
        defColor = light.color;
    }

    void SetColorCorrection()
    {
        GameObject cameraMain = GameObject.FindGameObjectWithTag("MainCamera");
        correctionCurves = cameraMain.AddComponent<ColorCorrectionCurves>();
        correctionCurves.Start();
        correctionCurves.saturation = defSaturation;
        // One curve drives all three colour channels.
        correctionCurves.redChannel = channelCurve;
        correctionCurves.greenChannel = channelCurve;
        correctionCurves.blueChannel = channelCurve;
    }

    void Update()
    {
        if(havyRain)
        {
            timer -= Time.deltaTime;

            if(timer <= 0f)
            {
                timer = Random.Range(delay.x, delay.y);
                StartCoroutine(ThunderShow());
            }
        }
    }

    IEnumerator ThunderShow()
    {
        // Random.Range with ints excludes the upper bound, so circle is 3, 4 or 5. The loop breaks
        // when circle reaches 1 after its rise, so circle − 1 flashes play. For example, 3 gives
        // two flashes, the second at maxIntensity, followed by the final fade.
        int circle = Random.Range(3, 6);
        float t = 0f;
        float dir = 0f;
        float peakIntensity = 0f;

        while(circle != 0)
        {
            circle--;

            t = Random.Range(0.03f, 0.05f);

            // Only the last flash reaches maxIntensity, and earlier peaks are random. For example,
            // with defIntensity 1 and maxIntensity 4, they fall between 1 + 1.2 = 2.2 and 3.2.
            if(circle == 1)
                peakIntensity = maxIntensity;
            else
                peakIntensity = Random.Range(defIntensity + maxIntensity * 0.3f, maxIntensity * 0.8f);

            while (dir <= 1f)
            {
                light.color = Color.Lerp(defColor, thunderColor, dir);
                light.intensity = Mathf.Lerp(defIntensity, peakIntensity, dir);
                correctionCurves.saturation = Mathf.Lerp(defSaturation, 0f, dir);

                // dir grows by frame time divided by t, so the rise lasts about t seconds (0.03 to
                // 0.05). The while condition ends the rise once dir passes 1.
                dir += Time.deltaTime / t;
                yield return null;
            }

            t = Random.Range(0.05f, 0.15f);
            dir = 0f;

            // The last flash skips its fade-down, which leaves the light at its peak for the final
            // fade below.
            if (circle == 1) break;

            while (dir <= 1f)
            {
                light.color = Color.Lerp(thunderColor, defColor, dir);
                light.intensity = Mathf.Lerp(peakIntensity, defIntensity, dir);
                correctionCurves.saturation = Mathf.Lerp(0f, defSaturation, dir);

                dir += Time.deltaTime / t;
                yield return null;
            }

            correctionCurves.saturation = defSaturation;
            light.color = defColor;
            light.intensity = defIntensity;
            dir = 0f;
        }

        // The thunder clip, chosen at a random index, starts once the last flash has peaked.
        aSourceThunder.clip = thunderSound[Random.Range(0, thunderSound.Length)];
        aSourceThunder.Play();

        dir = 0f;
        while (dir <= 1f)
        {
            light.color = Color.Lerp(thunderColor, defColor, dir);
            light.intensity = Mathf.Lerp(maxIntensity, defIntensity, dir);
            correctionCurves.saturation = Mathf.Lerp(0f, defSaturation, dir);

            // The final fade lasts about half a second, going from maxIntensity back to the
            // defaults.
            dir += Time.deltaTime / 0.5f;
            yield return null;
        }

        // The defaults are set exactly here, because the loop stops before dir reaches a full 1.
        correctionCurves.saturation = defSaturation;
        light.color = defColor;
        light.intensity = defIntensity;
    }
}
