/*
 * Fades out and then deactivates a set of objects once every linked TimeCountdown has reported
 * done. Start hooks each countdown's done callback to a shared counter and gathers materials and
 * particle systems from the objects' hierarchies. When the counter reaches zero, Update lowers an
 * opacity value from 1 toward 0 by frame time, applies it to both, and then calls HideAll.
 */
using System.Collections.Generic;
using UnityEngine;

public class HiddenCave : MonoBehaviour
{
    public TimeCountdown[] timeCountdown;
	public GameObject[] objectToHide;
    private int reserchLeft;
	private bool doInvis;

	List<Material> materials = new List<Material>();
	[SerializeField] public List<ParticleSystem> particleSystem = null;
	Dictionary<ParticleSystem, GradientAlphaKey[]> alphaKeys = new Dictionary<ParticleSystem, GradientAlphaKey[]>();

	float invisTime = 1;

	void CountDownReserchStation()
    {
        reserchLeft -= 1;
        if (reserchLeft == 0)
        {
			doInvis = true;
        }
    }

    private void HideAll()
    {
        foreach(GameObject goj in objectToHide)
        {
            goj.SetActive(false);
        }
    }

    private void Start()
    {
        // With an empty countdown array no callback ever fires, so the fade never starts.
        reserchLeft = timeCountdown.Length;
		foreach (GameObject goj in objectToHide)
		{
			GrabNecessary(goj.GetComponent<Transform>());
		}
		foreach (TimeCountdown tc in timeCountdown)
        {
            tc.done = CountDownReserchStation;
        }

    }

    /// <summary>
    /// Walks the hierarchy depth-first, taking only the first material of each MeshRenderer and
    /// every ParticleSystem it finds.
    /// </summary>
    void GrabNecessary(Transform t)
    {
		if (t.gameObject.GetComponent<MeshRenderer>() != null)
		{
			materials.Add(t.gameObject.GetComponent<MeshRenderer>().materials[0]);
		}
		if (t.gameObject.GetComponent<ParticleSystem>() != null)
		{
			particleSystem.Add(t.gameObject.GetComponent<ParticleSystem>());
		}
		int c = t.childCount;
		if (c == 0)
		{
			return;
		}
		for (int i = 0; i < c; i++)
		{
			Transform ch = t.GetChild(i);
			GrabNecessary(ch);
		}
	}

	private void Update()
	{
		if (doInvis)
		{
			if (invisTime <= 0)
			{
				invisTime = 0;
				foreach(Material m in materials)
				{
					m.SetFloat("_Opacity", invisTime);
				}
				doInvis = false;
				HideAll();
			}

			foreach (Material m in materials)
			{
				m.SetFloat("_Opacity", invisTime);
			}
			foreach (ParticleSystem p in particleSystem)
			{
				if (p != null)
				{
					var col = p.colorOverLifetime;
					// The original alpha keys are stored on first use and cloned each frame, so
					// the fade scales from the untouched values instead of compounding frame after
					// frame.
					if (!alphaKeys.ContainsKey(p))
						alphaKeys[p] = col.color.gradient.alphaKeys;
					GradientAlphaKey[] keys = (GradientAlphaKey[])alphaKeys[p].Clone();
					for (int i = 0; i < keys.Length; i++)
					{
						keys[i].alpha *= invisTime;
					}
					Gradient gradient = new Gradient();
					gradient.SetKeys(col.color.gradient.colorKeys, keys);
					col.color = gradient;
				}
			}

			invisTime -= Time.deltaTime;
		}
	}
}
