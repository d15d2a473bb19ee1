/*
 * Drives the level-map screen. When the camera reports that it has reached the map, the map
 * reveals the tokens, the bottom button panel, the side location arrows and the localized planet
 * name. For two locations it also shows a logo with its background. ToMainMenu reverses all of
 * this and sends the camera back to the ship. Initialize must run first, because it registers the
 * camera callback and picks the starting location and token from saved progress. locationShow is
 * the shared state: the arrow handlers step it through the LevelsOrder.Location enum and keep the
 * tokens, hologram and name in step, while blockedButtons stops presses from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour {
	/// <summary>
	/// Only read here: ToMainMenu does nothing unless this is true.
	/// </summary>
	public bool onMap;

	public static Map instance;
	//Кнопки вниз
	public GameObject downButtonsBG;
	//Боковые кнопки 
	public Button NextLocationButton;
	public Button PrevLocationButton;
	public Button MainMenuButton;
	public Button PlayButton;
	/// <summary>
	/// Local positions of downButtonsBG when shown and when hidden, captured by
	/// RememberButtonsPositin; ShowDownButtons slides the panel between them.
	/// </summary>
	Vector3 showButtonsPos;
	Vector3 hideButtonsPos;
	//Текст кнопок
	public Text MainMenuText;
	public Text PlayText;
	//Текст названия планеты
	public Text planetName;
	public TokenConteiner tokenConteiner;
	public float showTime;
	//Блокированность кнопок
	public bool blockedButtons {
		get;
		private set;
	}

	public LevelsOrder.Location locationShow = LevelsOrder.Location.first;
	[System.NonSerialized]
	public ProfileProgressItem itemChanged;
	public GameObject blocker;
	public Image CELogo;
	public Image CEBG;
	/// <summary>
	/// The blocker object is active exactly while the camera animator runs, covering the UI during
	/// camera moves; Escape acts as the main-menu button, but only while the camera is still.
	/// </summary>
	void Update() {
		if (CameraPosition.instance != null) {
			blocker.SetActive(CameraPosition.instance.animator.enabled);
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!CameraPosition.instance.animator.enabled) {
				ToMainMenu();
			}
		}
	}
	public void Initialize() {
		instance = this;
		// Runs each time the camera reaches the map view: it reveals the map, fades in the current
		// location name and shows or hides the logo.
		CameraPosition.instance.onCameraMap += () => {
			ShowMap(true);
			StartCoroutine(ShowPlanetName(locationShow, null));
			ShowCElogoDecision();
		};
		MainMenuButton.onClick.AddListener(ToMainMenu);
		PlayButton.onClick.AddListener(LoadLevel);
		MainMenuText.text = Loc.GetText("MAIN_MENU");
		PlayText.text = Loc.GetText("PLAY");

		// Tokens must be initialized before SetActiveLocation, which selects entries from
		// tokenConteiner.tokens; RememberButtonsPositin must see the panel in its shown position
		// before it moves the panel down.
		tokenConteiner.Initialize();
		SetActiveLocation();
		RememberButtonsPositin();
		NextLocationButton.onClick.AddListener(ToNextLocation);
		PrevLocationButton.onClick.AddListener(ToPrevLocation);
		// Name and logo stay hidden until the camera callback fades them in.
		planetName.gameObject.SetActive(false);
		CELogo.gameObject.SetActive(false);
	}
	void ToMainMenu() {
		// Ignored while an arrow transition is blocking or the camera is moving, so the camera is
		// never sent back in the middle of an animation.
		if (!blockedButtons && !CameraPosition.instance.animator.enabled) {
			if (onMap) {
				CameraPosition.instance.FromMapToShip();
				StartCoroutine(HidePlanetName(null));
				if (CELogo.gameObject.activeInHierarchy) {
					StartCoroutine(HideCELogo());
				}
				ShowMap(false);
			}
		}
	}
	void LoadLevel() {
		MainMenu.instance.LoadLevel(tokenConteiner.instance.selectedToken.profileProgressItem.level);
	}

	public void ShowMap(bool show) {
		// The normal path shows or hides the tokens and buttons. With itemChanged set, the show
		// flag is not used: the location comes from the item's level and the buttons are left as
		// they are.
		if (itemChanged == null) {
			tokenConteiner.ShowTokens(show, showTime, locationShow);
			ShowButtons(show);
		} else {
			locationShow = LevelsOrder.GetLocationByLevel(itemChanged.level);
			MainMenu.instance.planetsHologram.DispalyPlanetImmediately(locationShow);
			tokenConteiner.ShowTokens(showTime, locationShow, itemChanged);
		}
	}
	/// <summary>
	/// Chooses the starting location and selected token in priority order. No profile or zero
	/// progress gives the first location with no planet shown; a fresh start goes to the next level
	/// to play; otherwise a referenced progress item wins, then the last played level. Tokens are
	/// indexed by level minus one.
	/// </summary>
	void SetActiveLocation() {
		if (Persistent.Instance.noProfile) {
			locationShow = LevelsOrder.Location.first;
			MainMenu.instance.planetsHologram.HideAllPlanetImmediately();
		} else if (Persistent.activeProfile.progress.GetLevelsProgress() == 0) {
			locationShow = LevelsOrder.Location.first;
			MainMenu.instance.planetsHologram.HideAllPlanetImmediately();
		} else if (Persistent.Instance.justStarted) {
			int progress = Persistent.activeProfile.progress.GetLevelsProgress();
			locationShow = LevelsOrder.Location.first;
			if (progress > 0) {
				locationShow = LevelsOrder.GetLocationByLevel(Persistent.activeProfile.progress.GetNextProgressLevel());
				MainMenu.instance.planetsHologram.DispalyPlanetImmediately(locationShow);

				// Example: progress 3 with 10 tokens selects tokens[3], the entry for level 4.
				// With progress 10 and 10 tokens, tokens[10] would be out of range, so tokens[9]
				// is chosen.
				if (Persistent.activeProfile.progress.GetLevelsProgress() >= tokenConteiner.tokens.Length) {
					tokenConteiner.SelectToken(tokenConteiner.tokens[progress-1]);

				} else {
					tokenConteiner.SelectToken(tokenConteiner.tokens[Persistent.activeProfile.progress.GetLevelsProgress()]);
				}
			}
		} else {
			if (Persistent.Instance.referenceProgressItem != null) {
				locationShow = LevelsOrder.GetLocationByLevel(Persistent.Instance.referenceProgressItem.level);
				MainMenu.instance.planetsHologram.DispalyPlanetImmediately(locationShow);
				// If the referenced item is the latest completed level, the next level's token is
				// selected instead of the replayed one.
				if(Persistent.Instance.referenceProgressItem.level == Persistent.activeProfile.progress.GetLevelsProgress()) {
					tokenConteiner.SelectToken(tokenConteiner.tokens[Persistent.activeProfile.progress.GetNextProgressLevel() - 1]);
				} else {
					tokenConteiner.SelectToken(tokenConteiner.tokens[Persistent.Instance.referenceProgressItem.level - 1]);
				}
			} else {
				if (Persistent.Instance.lastPlayedLvl > 0) {
					locationShow = LevelsOrder.GetLocationByLevel(Persistent.Instance.lastPlayedLvl);
					MainMenu.instance.planetsHologram.DispalyPlanetImmediately(locationShow);
					tokenConteiner.SelectToken(tokenConteiner.tokens[Persistent.Instance.lastPlayedLvl - 1]);
				}
			}
		}
		// Reset on every path, so a stored last played level is used at most once.
		Persistent.Instance.lastPlayedLvl = -1;
	}
	public void RememberButtonsPositin() {
		NextLocationButton.gameObject.SetActive(false);
		PrevLocationButton.gameObject.SetActive(false);
		showButtonsPos = downButtonsBG.transform.localPosition;
		// The hidden position is 140 local units below the shown one. The panel starts hidden and
		// both side arrows start inactive.
		hideButtonsPos = new Vector3(
			showButtonsPos.x,
			showButtonsPos.y - 140,
			showButtonsPos.z);
		downButtonsBG.transform.localPosition = hideButtonsPos;
	}
	public void ShowButtons(bool show) {
		ShowSideButtonsDicision(show);
		StartCoroutine(ShowDownButtons(show, showTime));
	}
	/// <summary>
	/// Arrow visibility follows the enum range: only Next at first, both strictly between first and
	/// WhereIsEvans, and only Prev at WhereIsEvans. Any other value shows neither arrow.
	/// </summary>
	void ShowSideButtonsDicision(bool show) {
		if (locationShow == LevelsOrder.Location.first) {
			StartCoroutine(ShowSideButtons(show, NextLocationButton.gameObject, showTime));
			return;
		}
		if(locationShow > LevelsOrder.Location.first && locationShow < LevelsOrder.Location.WhereIsEvans) {
			StartCoroutine(ShowSideButtons(show, NextLocationButton.gameObject, showTime));
			StartCoroutine(ShowSideButtons(show, PrevLocationButton.gameObject, showTime));
			return;
		}
		if(locationShow == LevelsOrder.Location.WhereIsEvans) {
			StartCoroutine(ShowSideButtons(show, PrevLocationButton.gameObject, showTime));
			return;
		}
	}
	public void ToNextLocation() {
		// Only the arrows at the edges change: leaving first reveals Prev, and leaving
		// WhereIsPratt hides Next; the other arrows stay as they are across the step.
		if (!blockedButtons && locationShow < LevelsOrder.Location.WhereIsEvans) {
			StartCoroutine(BlockTime(showTime));
			if (locationShow == LevelsOrder.Location.first) {
				StartCoroutine(ShowSideButtons(true, PrevLocationButton.gameObject, showTime));
			} else if (locationShow == LevelsOrder.Location.WhereIsPratt) {
				StartCoroutine(ShowSideButtons(false, NextLocationButton.gameObject, showTime));
			}
			// The new planet is displayed at once, and then ChangePlanet slides it in from the
			// right while the previous planet slides out.
			locationShow += 1;
			tokenConteiner.ShowTokens(true, showTime, locationShow);
			PlanetsHologram.instance.DispalyPlanetImmediately(locationShow);
			PlanetsHologram.instance.ChangePlanet(1, showTime, locationShow);
			ShowCElogoDecision();
			// The old name fades out fully before the new one fades in; the inner callback reads
			// locationShow when it runs, not when the press happened.
			StartCoroutine(HidePlanetName(() => {
				StartCoroutine(ShowPlanetName(locationShow, () => {
				}));
			}));
		}
	}
	void ToPrevLocation() {
		// There is no bound check here; the lower end is kept by the Prev arrow, which is hidden
		// when stepping back from clark.
		if (!blockedButtons) {
			StartCoroutine(BlockTime(showTime));
			if (locationShow == LevelsOrder.Location.clark) {
				StartCoroutine(ShowSideButtons(false, PrevLocationButton.gameObject, showTime));
			} else if (locationShow == LevelsOrder.Location.WhereIsEvans) {
				StartCoroutine(ShowSideButtons(true, NextLocationButton.gameObject, showTime));
			}
			locationShow -= 1;
			tokenConteiner.ShowTokens(true, showTime, locationShow);
			PlanetsHologram.instance.DispalyPlanetImmediately(locationShow);
			PlanetsHologram.instance.ChangePlanet(-1, showTime, locationShow);
			ShowCElogoDecision();
			StartCoroutine(HidePlanetName(() => {
				StartCoroutine(ShowPlanetName(locationShow, () => {
				}));
			}));
		}
	}
	void ShowCElogoDecision() {
		// The logo is visible only at WhereIsEvans and WhereIsPratt; the activeInHierarchy checks
		// stop a fade from restarting when the state has not changed.
		if (locationShow == LevelsOrder.Location.WhereIsEvans || locationShow == LevelsOrder.Location.WhereIsPratt) {
			if (!CELogo.gameObject.activeInHierarchy) {
				StartCoroutine(ShowCELogo());
			}
		} else {
			if (CELogo.gameObject.activeInHierarchy) {
				StartCoroutine(HideCELogo());
			}
		}
	}
	
	/// <summary>
	/// The lock lasts as long as one transition; each press starts its own coroutine.
	/// </summary>
	IEnumerator BlockTime(float time) {
		blockedButtons = true;
		yield return new WaitForSeconds(time);
		blockedButtons = false;
	}
	/// <summary>
	/// Eases one arrow in or out over about showTime seconds. The angle runs from 180 to 360
	/// degrees, so cos goes from -1 to 1 and a goes from 0 to 1 slow-fast-slow: at 270 degrees cos
	/// is 0 and a is 0.5. Showing scales from 1.2 to 1 and fades alpha from 0 to 1; hiding scales
	/// from 1 to 1.5 and fades from 1 to 0.
	/// </summary>
	IEnumerator ShowSideButtons(bool show, GameObject buttons, float showTime) {
		Image image = buttons.GetComponent<Image>();
		ButtonAnnex buttonAnnex = buttons.GetComponent<ButtonAnnex>();
		float startAlpha = 0;
		float EndAlpha = 0;
		float angle = 180;
		float a = 0;
		float angleSpeed = 180 / showTime;
		float timer = 0f;
		Vector3 startScale;
		Vector3 endScale;
		if (show) {
			startScale = Vector3.one * 1.2f;
			endScale = Vector3.one;
			buttons.SetActive(true);
			image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
			EndAlpha = 1;
		} else {
			startScale = Vector3.one;
			endScale = Vector3.one * 1.5f;
			image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
			startAlpha = 1;
			EndAlpha = 0;
		}
		while (angle <= 360) {
			a = Mathf.InverseLerp(-1, 1, Mathf.Cos(angle * Mathf.Deg2Rad));
			buttons.transform.localScale = Vector3.Lerp(startScale, endScale, a);
			image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(startAlpha, EndAlpha, a));
			buttonAnnex.SetAllColor(Mathf.Lerp(startAlpha, EndAlpha, a));
			angle += angleSpeed * Time.deltaTime;
			timer += Time.deltaTime;
			yield return null;
		}
		// Snaps to the exact end values, since the last frame can stop short of them; a hidden
		// arrow is deactivated along with its highlight.
		if (!show) {
			buttons.SetActive(false);
			image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
			buttonAnnex.SetAllColor(0);
			buttonAnnex.highlighted.gameObject.SetActive(false);
		} else {
			image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
			buttonAnnex.SetAllColor(1);
		}
	}
	/// <summary>
	/// Showing first waits half of hideTime, then slides over the other half, because speed is 2 /
	/// hideTime. With 1 second, that is a 0.5 s wait followed by a 0.5 s slide. Hiding slides at
	/// once and also takes half the time.
	/// </summary>
	IEnumerator ShowDownButtons(bool show, float hideTime) {
		if (show) {
			yield return new WaitForSeconds(hideTime * 0.5f);
		}
		float dir = 0;
		float speed = 1 / hideTime * 2;
		Vector3 startPos;
		Vector3 endPos;
		if (show) {
			startPos = hideButtonsPos;
			endPos = showButtonsPos;
		} else {
			startPos = showButtonsPos;
			endPos = hideButtonsPos;
		}
		while (dir <= 1) {
			dir += speed * Time.deltaTime;
			// Clamping keeps the overshoot from the last frame from pushing the panel past its end
			// position.
			downButtonsBG.transform.localPosition = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(dir));
			yield return null;
		}
		if (show) {
			blockedButtons = false;
		}
	}
	/// <summary>
	/// Fades the name in over about half a second, as alpha rises by 2 per second. The location's
	/// enum name is used as the localization key, and onEnd is called when the fade finishes.
	/// </summary>
	IEnumerator ShowPlanetName(LevelsOrder.Location location, System.Action onEnd) {
		float dir = 0;
		float speed = 2;
		planetName.gameObject.SetActive(true);
		planetName.text = Loc.GetText(location.ToString());
		while (dir <= 1) {
			dir += speed * Time.deltaTime;
			planetName.color = new Color(planetName.color.r, planetName.color.g, planetName.color.b, dir);
			yield return null;
		}
		if (onEnd != null) {
			onEnd();
		}
	}
	IEnumerator HidePlanetName(System.Action onEnd) {
		float dir = 0;
		float speed = 2;
		while (dir <= 1) {
			dir += speed * Time.deltaTime;
			// Alpha falls by 2 per second; the text is deactivated only after the fade completes.
			planetName.color = new Color(planetName.color.r, planetName.color.g, planetName.color.b, 1 - dir);
			yield return null;
		}
		planetName.gameObject.SetActive(false);
		if (onEnd != null) {
			onEnd();
		}
	}
	/// <summary>
	/// Logo and background fade in together. Their RGB is copied from planetName's color, so both
	/// take on the name text's tint.
	/// </summary>
	IEnumerator ShowCELogo() {
		CELogo.gameObject.SetActive(true);
		CEBG.gameObject.SetActive(true);
		float dir = 0;
		float speed = 2;

		while (dir <= 1) {
			dir += speed * Time.deltaTime;
			CELogo.color = new Color(planetName.color.r, planetName.color.g, planetName.color.b, dir);
			CEBG.color = new Color(planetName.color.r, planetName.color.g, planetName.color.b, dir);
			yield return null;
		}
	}
	IEnumerator HideCELogo() {
		// Activated before fading so that the fade-out is visible; both objects end inactive.
		CELogo.gameObject.SetActive(true);
		float dir = 0;
		float speed = 2;
		while (dir <= 1) {
			dir += speed * Time.deltaTime;
			CELogo.color = new Color(planetName.color.r, planetName.color.g, planetName.color.b, 1 - dir);
			CEBG.color = new Color(planetName.color.r, planetName.color.g, planetName.color.b, 1 - dir);
			yield return null;
		}
		CELogo.gameObject.SetActive(false);
		CEBG.gameObject.SetActive(false);
	}
}
