/*
 * Music player window. It builds a scrolling list of rows from the clips and plays one clip at a
 * time through its own AudioSource. When a clip ends, playback moves on to the next row, wrapping
 * to the first. Two sliders scroll the same list and are kept equal, and a third slider shows and
 * sets the play position. Playing here pauses the game's music player, and closing the window with
 * nothing playing lets that music resume. Initialize must run first: it sets the static instance,
 * the rows, the first clip and the folder path.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MusicPlayerPlate : AnimatedWindow
{
	public static MusicPlayerPlate instance;

	public AudioSource audioSource;

	public MusicItem musicItemPrefab;

	public MusicItem[] musicItems;

	public AudioClip[] musics;

	public Text musicName;

	public Text descText;

	public Button okButton;

	public Button playButton;

	public Button openFolderButton;

	public GameObject musicArea;

	public Slider sliderRight;

	public Slider sliderLeft;

	public Slider musicShift;

	public Image buttonIcon;

	public Sprite playIcon;

	public Sprite pauseIcon;

	private bool musicShowed;

	private bool played;

	private bool onShift;

	private Vector3 hidePosition;

	private Vector3 showPosition;

	private Vector3 areaDefaultPos;

	[HideInInspector]
	public float listHeight;

	[HideInInspector]
	public MusicItem currentPlay;

	public System.Action onOk = delegate
	{
	};

	public static string musicPath { get; private set; }

	private void Update()
	{
		if (!blockedButtons && musicShowed)
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !CameraPosition.instance.animator.enabled)
			{
				OnClickOk();
			}
			// A wheel notch up gives +1, which is negated and scaled to move the list 20 units.
			// The slider clamps the result to its range.
			float scroll = Input.mouseScrollDelta.y * 20f * -1f;
			sliderLeft.value += scroll;
		}
		// While the user drags the position slider (onShift), playback does not overwrite the
		// slider's value.
		if (played && !onShift)
		{
			musicShift.value = audioSource.time;
		}
		// A clip that stopped by itself while playback is on and no drag is in progress counts as
		// finished, so the next row starts.
		if (audioSource.clip != null && !audioSource.isPlaying && played && !onShift)
		{
			SwitchMusic();
		}
		// Blocks the window's buttons whenever the camera animator is running, and unblocks them
		// when it stops.
		if (CameraPosition.instance != null && blockImage.activeSelf != CameraPosition.instance.animator.enabled)
		{
			SetBlock(CameraPosition.instance.animator.enabled);
		}
	}

	public void Initialize()
	{
		instance = this;
		musicName.gameObject.SetActive(false);
		hidePosition = base.transform.localPosition;
		showPosition = Vector3.zero;
		okButton.onClick.AddListener(OnClickOk);
		CreateMusicSet();
		playButton.onClick.AddListener(OnClickPlay);
		sliderRight.onValueChanged.AddListener(delegate
		{
			OnSliderChange(true);
		});
		sliderLeft.onValueChanged.AddListener(delegate
		{
			OnSliderChange(false);
		});
		currentPlay = musicItems[0];
		currentPlay.playButton.interactable = false;
		musicShift.minValue = 0f;
		musicShift.maxValue = musicItems[0].myMusic.length;
		musicShift.value = 0f;
		audioSource.clip = musicItems[0].myMusic;
		audioSource.time = 0f;
		musicName.text = musicItems[0].musicName.text;
		musicName.gameObject.SetActive(true);
		buttonIcon.sprite = playIcon;
		// Play followed by Pause leaves the first clip loaded and paused at 0, so the play button
		// can UnPause it.
		audioSource.Play();
		audioSource.Pause();
		// Path of the "Music" folder beside the parent of the data folder. Saves and OpenFolder
		// use it.
		musicPath = new DirectoryInfo(new DirectoryInfo(Application.dataPath).Parent.ToString()) + "/Music";
		openFolderButton.onClick.AddListener(OpenFolder);
	}

	protected override void SetupAnimation()
	{
		AnimatedFunc = AlphaUpdateWithScale;
	}

	private void OpenFolder()
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(MusicPlayerPlate.musicPath);
		try
		{
			if (directoryInfo.Exists)
			{
				// A missing folder is created first; either way the system shell then opens it,
				// and any failure is ignored.
				System.Diagnostics.Process.Start(MusicPlayerPlate.musicPath);
				return;
			}
			directoryInfo.Create();
			System.Diagnostics.Process.Start(MusicPlayerPlate.musicPath);
		}
		catch
		{
		}
	}

	public void OnSliderChange(bool right)
	{
		if (right)
		{
			// Raising the list by the slider value scrolls it. Copying the value to the other
			// slider keeps both sliders in step, whichever one the user moves.
			musicArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderRight.value, areaDefaultPos.z);
			sliderLeft.value = sliderRight.value;
		}
		else
		{
			musicArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderLeft.value, areaDefaultPos.z);
			sliderRight.value = sliderLeft.value;
		}
	}

	public void SetShift(bool shift)
	{
		onShift = shift;
		if (shift)
		{
			return;
		}
		if (audioSource.clip != null)
		{
			// A dragged position is applied only if it lies within the clip. With no clip the
			// slider goes back to 0.
			if (musicShift.value <= audioSource.clip.length)
			{
				audioSource.time = musicShift.value;
			}
		}
		else
		{
			musicShift.value = 0f;
		}
	}

	private void SetSliders()
	{
		sliderRight.maxValue = listHeight;
		sliderRight.value = 0f;
		sliderLeft.maxValue = listHeight;
		sliderLeft.value = 0f;
		areaDefaultPos = musicArea.transform.localPosition;
	}

	private void CreateMusicSet()
	{
		musicItems = new MusicItem[musics.Length];
		RectTransform itemRect = musicItemPrefab.GetComponent<RectTransform>();
		for (int i = 0; i < musics.Length; i++)
		{
			musicItems[i] = UnityEngine.Object.Instantiate<MusicItem>(musicItemPrefab);
			musicItems[i].transform.SetParent(musicArea.transform);
			musicItems[i].transform.localScale = Vector3.one;
			// Rows step down by the row height plus one twentieth. With a height of 100, row 0
			// sits at -50, row 1 at -155 and row 2 at -260.
			musicItems[i].transform.localPosition = new Vector3(0f, (itemRect.rect.height + itemRect.rect.height / 20f) * i * -1f - itemRect.rect.height / 2f, 0f);
			musicItems[i].Initialize(musics[i]);
			musicItems[i].number = i;
			if (i == musics.Length - 1)
			{
				// Sets the scroll range from the last row. With a height of 100 and 10 clips (i =
				// 9) it is 105*9 - 600 - 50 = 295. With few clips the result is negative.
				listHeight = (itemRect.rect.height + itemRect.rect.height / 20f) * i - 6f * itemRect.rect.height - itemRect.rect.height / 2f;
			}
		}
		SetSliders();
	}

	private void SwitchMusic()
	{
		if (currentPlay.number < musicItems.Length - 1)
		{
			Play(musicItems[currentPlay.number + 1]);
		}
		else
		{
			Play(musicItems[0]);
		}
	}

	public void Play(MusicItem music)
	{
		if (currentPlay != null)
		{
			currentPlay.playButton.interactable = true;
		}
		audioSource.Stop();
		currentPlay = music;
		currentPlay.playButton.interactable = false;
		musicShift.minValue = 0f;
		// The slider stops 0.05 s short of the clip's length, while Initialize uses the full
		// length.
		musicShift.maxValue = music.myMusic.length - 0.05f;
		musicShift.value = 0f;
		audioSource.clip = music.myMusic;
		audioSource.time = 0f;
		audioSource.Play();
		played = true;
		musicName.text = music.musicName.text;
		musicName.gameObject.SetActive(true);
		buttonIcon.sprite = pauseIcon;
		// Pauses the game's background music while this window plays.
		MusicPlayer.instance.SetPause();
	}

	public void SaveMusic(string path, AudioClip clip)
    {
        SavWav.Save(path, clip.name, clip, false);
	}

	public void OnClickPlay()
	{
		if (played)
		{
			played = false;
			buttonIcon.sprite = playIcon;
			audioSource.Pause();
		}
		else
		{
			played = true;
			buttonIcon.sprite = pauseIcon;
			audioSource.UnPause();
			MusicPlayer.instance.SetPause();
		}
	}

	public void ShowDescText(bool show)
	{
		if (show)
		{
			descText.text = Loc.GetText("OPEN_FMUSIC");
		}
		descText.gameObject.SetActive(show);
	}

	public void Show(bool show)
	{
		musicShowed = show;
		if (show)
		{
			ShowAnimation(showPosition, showPosition);
		}
		else
		{
			HideAnimation(showPosition, showPosition);
		}
	}

	private void OnClickOk()
	{
		// If nothing is playing here, the background music starts again as the window closes.
		if (!played)
		{
			MusicPlayer.instance.SetPlay();
		}
		Show(false);
		onOk();
	}
}
