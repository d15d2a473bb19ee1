/*
 * Writes resource amounts into text fields. Four standard resources have fixed fields, and special
 * resources fill indexed slots mapped to resource ids by SetupSpecRes. Each frame, enlarged
 * resource icons shrink back to scale one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResGui : MonoBehaviour
{
    //standard resources
    public Text credits;
    public Text quartz;
    public Text metal;
    public Text crystal;
    //special resources
    public Text workers;

    public Transform[] resIsconTransform;

    public GameObject[] specBg;

    public Text[] specText;

    public Image[] specImage;
    public Sprite[] specIcon;

    /// <summary>
    /// Maps each slot index to the special resource id shown there.
    /// </summary>
    private Dictionary<int, int> map = new Dictionary<int, int>();

    /// <summary>
    /// Slots are filled in list order. Dictionary.Add throws on existing keys, so a second call
    /// fails at slot 0.
    /// </summary>
    public void SetupSpecRes(List<ResItem> specRes)
    {
        int i = 0;

        foreach (var el in specRes)
        {
            specImage[i].sprite = GetIcon(el.type);
            map.Add(i, el.type);
            i++;
        }
    }

    void NormalizeScaleForResources()
    {
        foreach (var el in resIsconTransform)
        {
            if (el.localScale.x > 1f)
            {
                // Moves the scale by at most 2.5 units of vector length per real second, so it
                // also runs while paused. A uniform scale of 1.5 takes about 0.35 seconds to
                // return to one.
                el.localScale = Vector3.MoveTowards(el.localScale, Vector3.one, 2.5f * Time.unscaledDeltaTime);
            }
        }
    }

    void Update()
    {
        NormalizeScaleForResources();
    }

    private Sprite GetIcon(int resType)
    {
        // Special ids start at Res.startSpecId, so id startSpecId + 2 uses specIcon[2].
        return specIcon[resType - Res.startSpecId];
    }

    public void SetResources()
    {
        credits.text = Res.instance.Amount(Res.credits).ToString();
        quartz.text = Res.instance.Amount(Res.quartz).ToString();
        metal.text = Res.instance.Amount(Res.metal).ToString();
        crystal.text = Res.instance.Amount(Res.crystal).ToString();

        for (int i = 0; i < map.Count; i++)
        {
            specText[i].text = Res.instance.Amount(map[i]).ToString();
        }
    }
}
