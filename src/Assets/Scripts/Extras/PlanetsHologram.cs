/*
 * Runs the planet hologram. One entry per map location pairs a planet object with its PlanetCtrl,
 * and DispalyPlanetImmediately shows at most one of them. ChangePlanet slides the previous planet
 * out and the current one in, while briefly speeding up three star animators. Update rewrites each
 * animator's speed parameter every frame from maxStarSpeed times multiplerStarSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetsHologram : MonoBehaviour {
	//Звезды на разном удалении
	//Уровень того, насколько активны, а значит и быстры звезды
	public float maxStarSpeed = 0.2f;
	/// <summary>
	/// Changed only by StarSpeed during a transition, and reset to 1 when it ends.
	/// </summary>
	public float multiplerStarSpeed = 1;

	public GameObject hologramPS;

	[System.Serializable]
	public class PlanetConformity {
		public LevelsOrder.Location loaction;
		public GameObject planet;
		public GameObject planetLigth;
		[HideInInspector]
		public PlanetCtrl planetCtrl;
		[HideInInspector]
		public bool isActive = true;
		public void Initialize() {
			planetCtrl = planet.GetComponent<PlanetCtrl>();
			SetActive(false);
		}
		public void SetActive(bool active) {
			// Fetched lazily so SetActive also works before Initialize; isActive records the last
			// state set, and PlanetTransition reads it.
			if(planetCtrl == null) {
				planetCtrl = planet.GetComponent<PlanetCtrl>();
			}
			isActive = active;
			planetCtrl.ShowPlanet(active);
		}
	}
	public static PlanetsHologram instance;

	public PlanetConformity[] planet;
	//Отображаемая планета на земном шаре
	public LevelsOrder.Location CurrentDisplayLocation;
	public Animator smallStar;
	public Animator middleStar;
	public Animator bigStar;

	public Vector3 leftPlanetPosition;
	public Vector3 centerPlanetPosition;
	public Vector3 rightPlanetPosition;

	public void Initialize() {
		foreach (PlanetConformity pl in planet) {
			pl.Initialize();
		}
		instance = this;
		smallStar.SetFloat("speed", maxStarSpeed * multiplerStarSpeed);
		middleStar.SetFloat("speed", maxStarSpeed * multiplerStarSpeed);
		bigStar.SetFloat("speed", maxStarSpeed * multiplerStarSpeed);
	}

	public void SetPlanetCollider(bool enable)
	{
		foreach(PlanetConformity pl in planet) {
			pl.planetCtrl.ColliderState(enable);
		}
	}

	public void HideAllPlanetImmediately() {
		foreach (PlanetConformity pl in planet) {
			pl.SetActive(false);
		}
		hologramPS.SetActive(false);
	}
	//показать действие скорости
	public void ChangePlanet(int direction, float transitionTime, LevelsOrder.Location location) {
		StartCoroutine(StarSpeed(direction, transitionTime));
		StartCoroutine(PlanetTransition(direction, transitionTime, location));
	}
	/// <summary>
	/// The multiplier rises from 1 to the peak and back, following the absolute sine over 180 to
	/// 360 degrees. At 270 degrees it reaches the full peak, so with maxStarSpeed 0.2 the speed is
	/// 2, or -2 when moving backward.
	/// </summary>
	IEnumerator StarSpeed(int directionSpeed, float transitionTime) {
		float peak = 10;
		if(directionSpeed < 0) {
			peak = -10;
		}
		float angle = 180;
		float angleSpeed = 180 / transitionTime;
		while (angle <= 360) {
			multiplerStarSpeed = Mathf.Lerp(1, peak, Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad)));
			angle += angleSpeed * Time.deltaTime;
			yield return null;
		}
		multiplerStarSpeed = 1;
	}
	IEnumerator PlanetTransition(int direction, float transitionTime, LevelsOrder.Location location) {
		// The previous planet is the enum neighbour on the side the transition came from. Map
		// calls DispalyPlanetImmediately just before this, which leaves only the current planet
		// shown, so the previous one is reactivated here.
		PlanetConformity prevPlanet = GetPlanetByLocation(location - direction);
		PlanetConformity currentPlanet = GetPlanetByLocation(location);
		if (!prevPlanet.isActive) {
			prevPlanet.SetActive(true);
		}
		if (!currentPlanet.isActive) {
			currentPlanet.SetActive(true);
		}
		//двигаем планеты соотвествующими векторами
		if (direction < 0) {
			// Moving backward, the new planet enters from the left and the old one leaves to the
			// right; moving forward, it is the reverse.
			currentPlanet.planet.transform.localPosition = leftPlanetPosition;
		} else {
			currentPlanet.planet.transform.localPosition = rightPlanetPosition;
		}
		float a = 0;
		float angle = 180;
		float angleSpeed = 180 / transitionTime;
		while (angle <= 360) {
			// Uses the same slow-fast-slow curve as the map arrows: a goes from 0 to 1 as the
			// angle goes from 180 to 360 degrees.
			a = Mathf.InverseLerp(-1, 1, Mathf.Cos(angle * Mathf.Deg2Rad));
			if(direction < 0) {
				prevPlanet.planet.transform.localPosition = Vector3.Lerp(centerPlanetPosition, rightPlanetPosition, a);
				currentPlanet.planet.transform.localPosition = Vector3.Lerp(leftPlanetPosition, centerPlanetPosition, a);
			} else {
				prevPlanet.planet.transform.localPosition = Vector3.Lerp(centerPlanetPosition, leftPlanetPosition, a);
				currentPlanet.planet.transform.localPosition = Vector3.Lerp(rightPlanetPosition, centerPlanetPosition, a);
			}
			
			angle += angleSpeed * Time.deltaTime;
			yield return null;
		}
		// Only the outgoing planet is hidden; the current one stays at the center position.
		prevPlanet.SetActive(false);
	}

	void Update() {
		smallStar.SetFloat("speed", maxStarSpeed * multiplerStarSpeed);
		middleStar.SetFloat("speed", maxStarSpeed * multiplerStarSpeed);
		bigStar.SetFloat("speed", maxStarSpeed * multiplerStarSpeed);
	}

	/// <summary>
	/// Records the location, turns the hologram effect on and shows only the first entry whose
	/// location matches; when none matches, every planet stays hidden.
	/// </summary>
	public void DispalyPlanetImmediately(LevelsOrder.Location location) {
		CurrentDisplayLocation = location;
		hologramPS.SetActive(true);
		foreach (PlanetConformity pln in planet) {
			pln.SetActive(false);
		}
		foreach (PlanetConformity pln in planet) {
			if (location == pln.loaction) {
				pln.SetActive(true);
				return;
			}
		}
	}
	/// <summary>
	/// Returns the first entry for the location, or null when no entry matches.
	/// </summary>
	PlanetConformity GetPlanetByLocation(LevelsOrder.Location location) {
		foreach(PlanetConformity pln in planet) {
			if (pln.loaction == location) {
				return pln;
			}
		}
		return null;
	}
}
