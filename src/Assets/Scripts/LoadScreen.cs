/*
 * Keeps one loading overlay that survives scene loads. While the overlay is shown, audio is muted,
 * the cursor is hidden and a fill bar swings from side to side. Instance returns the object
 * already in the scene, or else builds one from the "LoadScreen" resource. ManualAwake registers
 * this object, and when it runs in the scene at build index 0 it shows the overlay and starts
 * loading the main menu one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScreen : MonoBehaviour
{
	private static LoadScreen instance;

	public GameObject fill;

	public GameObject logo_CE;

	/// <summary>
	/// Peak sideways offset of the fill bar, in its parent's local units.
	/// </summary>
	private Vector3 maxFillOffset = new Vector3(280f, 0f, 0f);

	public static LoadScreen Instance
	{
		get
		{
			if (instance == null)
			{
				instance = UnityEngine.Object.FindObjectOfType<LoadScreen>();
				if (instance == null)
				{
					instance = UnityEngine.Object.Instantiate(Resources.Load("LoadScreen", typeof(LoadScreen))) as LoadScreen;
					instance.gameObject.SetActive(true);
					UnityEngine.Object.DontDestroyOnLoad(instance);
				}
			}
			return instance;
		}
	}

	public void ShowLoadScreen(bool show)
	{
		// Reads the logo through the static instance rather than this object, so Instance or
		// ManualAwake must have set it first.
		instance.logo_CE.SetActive(true);
		if (show)
		{
			base.gameObject.SetActive(true);
			AudioListener.volume = 0f;
			StartCoroutine(Show());
		}
		else
		{
			AudioListener.volume = 1f;
			if (base.gameObject.activeInHierarchy)
			{
				StopAllCoroutines();
				base.gameObject.SetActive(false);
			}
		}
		Cursor.visible = !show;
	}

	private IEnumerator Show()
	{
		float degree = 0f;
		float angleSpeed = 180f;
		yield return null;
		while (true)
		{
			// The offset follows the sine of degree, which grows 180 per second: 0 at 0 s, +280 at
			// 0.5 s, 0 at 1 s and -280 at 1.5 s. Unscaled time keeps the bar moving while
			// timeScale is 0.
			fill.transform.localPosition = maxFillOffset * Mathf.Sin(degree * Mathf.Deg2Rad);
			degree += angleSpeed * Time.unscaledDeltaTime;
			yield return null;
			if (degree >= 360f)
			{
				degree -= 360f;
			}
		}
	}

	private IEnumerator Waiter()
	{
		ShowLoadScreen(true);
		// Waits one frame so the overlay is drawn before the scene load begins.
		yield return null;
		SceneManager.LoadSceneAsync("MainMenu");
	}

	public void ManualAwake()
	{
		base.gameObject.SetActive(true);
		Object.DontDestroyOnLoad(base.gameObject);
		if (instance == null)
		{
			instance = this;
		}
		if (SceneManager.GetActiveScene().buildIndex == 0)
		{
			StartCoroutine(Waiter());
		}
	}
}
