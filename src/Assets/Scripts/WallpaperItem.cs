/*
 * One row in the wallpaper list. It shows a sprite, opens it in the full-screen viewer, and saves
 * it as a PNG in the folder whose path the wallpaper window sets.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class WallpaperItem : MonoBehaviour
{
	public Image myImage;

	public Button showButton;

	public Button saveButton;

	public int number;

	public void Initialize(Sprite sprite)
	{
		myImage.sprite = sprite;
		showButton.onClick.AddListener(OnClickShow);
		saveButton.onClick.AddListener(OnClickSave);
	}

	private void OnClickShow()
	{
		// Clearing the flag stops the window's Escape and wheel handling while the viewer is open.
		// The viewer sets the flag again after its fade-out.
		WallpaperPlate.instance.wallpaperShowed = false;
		WallpaperViewer.instance.SetWallpaper(myImage.sprite);
	}

	private void OnClickSave()
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(WallpaperPlate.instance.wallpaperPath);
		if (!directoryInfo.Exists)
		{
			directoryInfo.Create();
		}
		// The file is named after the sprite, so saving the same wallpaper again writes over the
		// earlier file.
		byte[] bytes = myImage.sprite.texture.EncodeToPNG();
		File.WriteAllBytes(WallpaperPlate.instance.wallpaperPath + "/" + myImage.sprite.name + ".png", bytes);
	}

	public void ShowDescText(bool show)
	{
		if (show)
		{
			WallpaperPlate.instance.descText.text = Loc.GetText("SAVE_WALL");
		}
		WallpaperPlate.instance.descText.gameObject.SetActive(show);
	}
}
