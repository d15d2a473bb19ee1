/*
 * One row in the music list. It shows a clip's name, asks the shared player window to play the
 * clip, and saves the clip into the music folder whose path that window sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicItem : MonoBehaviour
{
	public AudioClip myMusic;

	public Button playButton;

	public Button saveButton;

	public Text musicName;

	public int number;

	public void Initialize(AudioClip music)
	{
		myMusic = music;
		musicName.text = music.name;
		playButton.onClick.AddListener(OnClickPlay);
		saveButton.onClick.AddListener(OnClickSave);
	}

	private void OnClickPlay()
	{
		// The row that is playing cannot be restarted. Play on the window re-enables this button
		// when another row takes over.
		playButton.interactable = false;
		MusicPlayerPlate.instance.Play(this);
	}

	private void OnClickSave()
	{
        MusicPlayerPlate.instance.SaveMusic(MusicPlayerPlate.musicPath, myMusic);
	}

	/// <summary>
	/// Shows a save hint in the window's shared description text while the row is hovered, and
	/// hides it again otherwise.
	/// </summary>
	public void ShowDescText(bool show)
	{
		if (show)
		{
			MusicPlayerPlate.instance.descText.text = Loc.GetText("SAVE_MUSIC");
		}
		MusicPlayerPlate.instance.descText.gameObject.SetActive(show);
	}
}
