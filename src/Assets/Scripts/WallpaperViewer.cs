/*
 * Full-screen wallpaper viewer. It fades a sprite and its close button in or out over about half a
 * second. SetWallpaper blocks input until the fade-in ends. After that, Escape or the close button
 * starts the fade-out, which hides the image and button and gives input back to the wallpaper
 * window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WallpaperViewer : MonoBehaviour
{
	public Image image;

	public static WallpaperViewer instance;

	public Button buttonCloseWallpaper;

	private bool wallpaperShowed;

	private Image buttonImage;

	public bool blockedButtons { get; private set; }

	private void Update()
	{
		if (!blockedButtons && wallpaperShowed && Input.GetKeyDown(KeyCode.Escape))
		{
			StartCoroutine(Show(false));
		}
	}

	public void Initialize()
	{
		instance = this;
		image.enabled = false;
		buttonCloseWallpaper.gameObject.SetActive(false);
		buttonImage = buttonCloseWallpaper.GetComponent<Image>();
		buttonCloseWallpaper.onClick.AddListener(delegate
		{
			if (!blockedButtons && wallpaperShowed)
			{
				StartCoroutine(Show(false));
			}
		});
	}

	public void SetWallpaper(Sprite sprite)
	{
		image.enabled = true;
		wallpaperShowed = true;
		blockedButtons = true;
		image.sprite = sprite;
		// The image and button start fully transparent so the fade-in begins from zero.
		image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
		buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, 0f);
		buttonCloseWallpaper.gameObject.SetActive(true);
		StartCoroutine(Show(true));
	}

	private IEnumerator Show(bool show)
	{
		float dir = 0f;
		float speed = 2f;
		while (dir <= 1f)
		{
			// dir grows by 2 per second and passes 1 after about 0.5 s. Clamp01 turns the last
			// step's overshoot into alpha 1 when fading in, or 0 when fading out.
			dir += speed * Time.deltaTime;
			if (show)
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Clamp01(dir));
				buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, Mathf.Clamp01(dir));
			}
			else
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Clamp01(1f - dir));
				buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, Mathf.Clamp01(1f - dir));
			}
			yield return null;
		}
		// Input unblocks after either fade. After a fade-out, the wallpaper window's input returns
		// and the image and button are hidden.
		blockedButtons = false;
		if (!show)
		{
			WallpaperPlate.instance.wallpaperShowed = true;
			wallpaperShowed = false;
			image.enabled = false;
			buttonCloseWallpaper.gameObject.SetActive(false);
		}
	}
}
