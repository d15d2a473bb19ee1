/*
 * Wallpaper window. It builds a scrolling list of rows from the sprites, keeps two sliders equal
 * so either one scrolls the list, and handles Escape, the wheel and the OK button while shown. Its
 * buttons are blocked while the camera animator runs. A row clears wallpaperShowed when it opens
 * the viewer, and the viewer restores it after closing, so the window ignores input in between.
 * Initialize sets the static instance and the save folder path that the rows read.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class WallpaperPlate : AnimatedWindow
{
	public static WallpaperPlate instance;

	public WallpaperItem WallpaperItemPrefab;

	public WallpaperItem[] WallpaperItems;

	[HideInInspector]
	public bool wallpaperShowed;

	public Button okButton;

	public Button openFolderButton;

	public GameObject wallArea;

	public Text descText;

	public Sprite[] wallpapers;

	public Slider sliderRight;

	public Slider sliderLeft;

	private Vector3 hidePosition;

	private Vector3 showPosition;

	private Vector3 areaDefaultPos;

	[HideInInspector]
	public float listHeight;

	public System.Action onOk = delegate
	{
	};

	public string wallpaperPath { get; private set; }

	private void Update()
	{
		if (!blockedButtons && wallpaperShowed)
		{
			// Escape closes the window only when the camera animator is idle.
			if (Input.GetKeyDown(KeyCode.Escape) && !CameraPosition.instance.animator.enabled)
			{
				OnClickOk();
			}
			// One wheel notch moves the list 20 units; up scrolls back toward the top.
			float scroll = Input.mouseScrollDelta.y * 20f * -1f;
			sliderLeft.value += scroll;
		}
		// Keeps the block image in step with the camera animator, so buttons are blocked exactly
		// while it runs.
		if (CameraPosition.instance != null && blockImage.activeSelf != CameraPosition.instance.animator.enabled)
		{
			SetBlock(CameraPosition.instance.animator.enabled);
		}
	}

	public void Initialize()
	{
		instance = this;
		hidePosition = base.transform.localPosition;
		showPosition = Vector3.zero;
		okButton.onClick.AddListener(OnClickOk);
		CreateWallpaperSet();
		sliderRight.onValueChanged.AddListener(delegate
		{
			OnSliderChange(true);
		});
		sliderLeft.onValueChanged.AddListener(delegate
		{
			OnSliderChange(false);
		});
		// Path of the "Wallpaper" folder beside the parent of the data folder. Rows create it on
		// their first save if it is missing.
		wallpaperPath = new DirectoryInfo(new DirectoryInfo(Application.dataPath).Parent.ToString()) + "/Wallpaper";
		openFolderButton.onClick.AddListener(OpenFolder);
	}

	protected override void SetupAnimation()
	{
		AnimatedFunc = AlphaUpdateWithScale;
	}

	private void OpenFolder()
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(wallpaperPath);
		try
		{
			// The folder is created if missing, then opened with the system shell; any failure is
			// ignored.
			if (directoryInfo.Exists)
			{
				System.Diagnostics.Process.Start(wallpaperPath);
				return;
			}
			directoryInfo.Create();
			System.Diagnostics.Process.Start(wallpaperPath);
		}
		catch
		{
		}
	}

	private void CreateWallpaperSet()
	{
		WallpaperItems = new WallpaperItem[wallpapers.Length];
		RectTransform itemRect = WallpaperItemPrefab.GetComponent<RectTransform>();
		for (int i = 0; i < WallpaperItems.Length; i++)
		{
			WallpaperItems[i] = UnityEngine.Object.Instantiate<WallpaperItem>(WallpaperItemPrefab);
			WallpaperItems[i].transform.SetParent(wallArea.transform);
			WallpaperItems[i].transform.localScale = Vector3.one;
			// Rows step down by the row height plus one twentieth. A height of 200 puts row 0 at
			// -100 and row 1 at -310.
			WallpaperItems[i].transform.localPosition = new Vector3(0f, (itemRect.rect.height + itemRect.rect.height / 20f) * i * -1f - itemRect.rect.height / 2f, 0f);
			WallpaperItems[i].Initialize(wallpapers[i]);
			WallpaperItems[i].number = i;
			if (i == wallpapers.Length - 1)
			{
				// The scroll range is the offset of the last row. With a height of 200 and 4
				// sprites it is 210*3 = 630; with one sprite it is 0.
				listHeight = (itemRect.rect.height + itemRect.rect.height / 20f) * i;
			}
		}
		SetSliders();
	}

	private void SetSliders()
	{
		sliderRight.maxValue = listHeight;
		sliderRight.value = 0f;
		sliderLeft.maxValue = listHeight;
		sliderLeft.value = 0f;
		areaDefaultPos = wallArea.transform.localPosition;
	}

	public void OnSliderChange(bool right)
	{
		if (right)
		{
			// Raises the list by the slider value and mirrors the value to the other slider, so
			// both stay equal.
			wallArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderRight.value, areaDefaultPos.z);
			sliderLeft.value = sliderRight.value;
		}
		else
		{
			wallArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderLeft.value, areaDefaultPos.z);
			sliderRight.value = sliderLeft.value;
		}
	}

	public void Show(bool show)
	{
		wallpaperShowed = show;
		if (show)
		{
			ShowAnimation(showPosition, showPosition);
		}
		else
		{
			HideAnimation(showPosition, showPosition);
		}
	}

	public void ShowDescText(bool show)
	{
		if (show)
		{
			descText.text = Loc.GetText("OPEN_FWALL");
		}
		descText.gameObject.SetActive(show);
	}

	private void OnClickOk()
	{
		// Unlike the music window, closing here does not touch the music. It only hides the window
		// and runs onOk.
		Show(false);
		onOk();
	}
}
