/*
 * Sets up the main menu in Awake. It passes a level's changed progress to the map, then
 * initializes each menu panel in a fixed order. Finally it loads the extra menu scene additively,
 * initializes it, hides the loading overlay and starts the music. The class also loads levels or
 * the main menu behind the loading overlay. Its profile helpers create or remove a profile and
 * save the profile after each change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	public static MainMenu instance;

	public EnterUserName enterUserName;

	public Options options;

	public ChangePlayer changePlayer;

	public MenuButtons menuButtons;

	public CameraPosition cameraPosition;

	public ShipSituation shipSituation;

	public Map map;

	public QuestionPanel questionPanel;

	public PlanetsHologram planetsHologram;

	public ClickToStart clickToStart;

	public AchievementPlate achievement;

	public AuthorsPlate authors;

	public DifficultyChoice difficultyChoice;

	public SamplePlayer samplePlayer;

	public CharactersAnimation charactersAnimation;

	public RawImage BGRender;

	private void Awake()
	{
		instance = this;
		GetComponent<CursorSetting>().Initialize();
		Loc.LoadData(Language.Rus);
        // referenceProgressItem is a level's progress carried across the scene load. When it
        // differs from the active profile's saved data for the same level, the map gets it as the
        // changed item. It is cleared near the end of Awake, so it is used only once.
        if (Persistent.Instance.referenceProgressItem != null)
		{
			ProfileProgressItem progressItem = Persistent.Instance.referenceProgressItem;
			ProfileProgressItem levelData = Persistent.activeProfile.progress.GetLevelData(Persistent.Instance.referenceProgressItem.level);
			if (ProfileProgress.IsDiffernceInProgress(progressItem, levelData))
			{
				map.itemChanged = progressItem;
			}
		}
		cameraPosition.Initialize();
		enterUserName.Initialize();
		shipSituation.Initialize();
		planetsHologram.Initialize();
		map.Initialize();
		changePlayer.Initialize();
		menuButtons.Initialize();
		clickToStart.Initialize();
		options.Initialize();
		questionPanel.Initialize();
		achievement.Initialize();
		authors.Initialize();
		difficultyChoice.Initialize();
		difficultyChoice.inMainMenu = true;
		samplePlayer.Initialize();
		charactersAnimation.Initialize();
		CameraPosition.instance.StartLive();
		// On the first entry after launch the background render starts hidden and fully
		// transparent. justStarted is cleared below, so later returns to the menu skip this.
		if (Persistent.Instance.justStarted)
		{
			BGRender.gameObject.SetActive(false);
			BGRender.color = new Color(BGRender.color.r, BGRender.color.g, BGRender.color.b, 0f);
		}
		// Without a profile there is no player list or achievement list to build yet.
		// OnEnterNameClickOk builds the list once a name is entered.
		if (!Persistent.Instance.noProfile)
		{
			changePlayer.BuildPlayerList();
			AchievementPlate.instance.CreatAchieveItems();
		}
		Persistent.Instance.justStarted = false;
		Persistent.Instance.referenceProgressItem = null;
		// The loading overlay stays up until this coroutine has loaded and initialized the extra
		// menu.
		StartCoroutine(LoadExtra());
	}

	private IEnumerator LoadExtra()
	{
		AsyncOperation op = SceneManager.LoadSceneAsync("ExtraMenu", LoadSceneMode.Additive);
		while (!op.isDone)
		{
			yield return null;
		}
		Object.FindObjectOfType<ExtraMenu>().Initialize();
		// Reached only after the additive load reports isDone, so the menu and extra menu are both
		// ready before the overlay hides.
		LoadScreen.Instance.ShowLoadScreen(false);
		Object.FindObjectOfType<MusicPlayer>().ManualStart();
	}

	private void Start()
	{
	}

	public void LoadLevel(int nLevel)
	{
		// Level 1 fades to black and then opens the comic scene instead of using the loading
		// overlay. Any other number is loaded by build index.
		if (nLevel == 1)
		{
			Blackout.Instance.ShowBlackScreen(true, delegate
			{
				SceneManager.LoadSceneAsync("WelcomeComix");
			});
			return;
		}
		LoadScreen.Instance.ShowLoadScreen(true);
		SceneManager.LoadSceneAsync(nLevel);
	}

	public void LoadMainMenu()
	{
		LoadScreen.Instance.ShowLoadScreen(true);
		SceneManager.LoadSceneAsync("MainMenu");
	}

	public void CreateNewPlayer(string playerName)
	{
		Persistent.profileList.AddNewProfile(playerName);
		Persistent.Instance.SaveProfile();
	}

	public void DeletePlayer(int nPlayer)
	{
		Persistent.profileList.RemoveProfile(nPlayer);
		Persistent.Instance.SaveProfile();
	}

	public string GetNameActive()
	{
		return Persistent.profileList.GetNameActive();
	}

	public string GetNameProfile(int nPlayer)
	{
		return Persistent.profileList.GetName(nPlayer);
	}

	public void SetBGRenderAlpha(float alpha)
	{
		BGRender.color = new Color(BGRender.color.r, BGRender.color.g, BGRender.color.b, alpha);
	}

	/// <summary>
	/// Creates and saves a profile under the typed name, then rebuilds the list so the new name
	/// shows. Clearing noProfile lets the next menu load build the player and achievement lists.
	/// </summary>
	public void OnEnterNameClickOk()
	{
		CreateNewPlayer(enterUserName.inputName.text);
		changePlayer.BuildPlayerList();
		Persistent.Instance.noProfile = false;
	}
}
