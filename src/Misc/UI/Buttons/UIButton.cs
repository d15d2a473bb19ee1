/*
 * Implements a pointer-driven button with two layouts chosen by newMode: a layered background,
 * icon, glass and hover set, or a single image with optional sprite swapping. Pointer events
 * update the hover flag, notify the hint selector and an optional hover callback, then call
 * virtual *Impl hooks that subclasses override for visuals. The selector is a DefaultSelector
 * built in Awake unless SetSelector replaces it. A click fires onClick on pointer up only while
 * the button is interactable and still hovered. If the pointer is already over the button, Show
 * replays the enter and Hide closes the hint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class UIButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler{
	/// <summary>
	/// True selects the layered layout (background, icon, glass, detail, hoverObj); false uses the
	/// single image.
	/// </summary>
	public bool newMode;

	public Color activeColor = Color.white;
	public Color disabledColor = Color.gray;
	
	public Sprite normal;
	public Sprite pressed;
	public Image background;
	public Image icon;
	public Image glass;
	public Image detail;
	public List<GameObject> forHiding = new List<GameObject>();
	public GameObject hoverObj;
	public Image image;
	public bool spriteSwap;
	public Sprite highlightedSprite;
	public Sprite pressedSprite;
	/// <summary>
	/// Captured from image in Awake for the single-image layout, and restored after hover or press
	/// ends.
	/// </summary>
	protected Sprite defaultSprite;
	public string activeHintKey;
	public string disabledHintKey;
	public Button.ButtonClickedEvent onClick;
	
	HintSelector selector;
	public bool locked;

	public float AnchoredX {
		get {
			return (transform as RectTransform).anchoredPosition.x;
		}
	}

	/// <summary>
	/// Set by Show so the replayed enter plays no hover sound; every enter clears it at the end.
	/// </summary>
	bool enterByShowEvent;

	/// <summary>
	/// Receives 1 on pointer enter and 0 on pointer exit.
	/// </summary>
	Action<int> OnHoverChanged;

	bool interactable = true;

	/// <summary>
	/// The layered layout tints only the icon and toggles detail; the single-image layout tints the
	/// whole image.
	/// </summary>
	protected virtual void SetInteractable(bool interactable) {
		if (newMode) {
			if (icon != null) {
				icon.color = interactable ? activeColor : disabledColor;
			}
			if (detail != null) {
				detail.enabled = interactable;
			}
		} else {
			image.color = interactable ? activeColor : disabledColor;
		}
	}

	protected virtual void ShowImpl() {
		if (newMode) {
			background.enabled = true;
			icon.enabled = true;
			glass.gameObject.SetActive(true);
		} else {
			image.enabled = true;
			forHiding.ActivateAll();
		}
	}

	protected virtual void HideImpl() {
		if (newMode) {
			background.enabled = false;
			icon.enabled = false;
			glass.gameObject.SetActive(false);
			// Hiding also turns off the hover highlight, but the hover flag itself is left
			// unchanged.
			hoverObj.SetActive(false);
			if (detail != null) {
				detail.enabled = false;
			}
		} else {
			image.enabled = false;
			forHiding.DeactivateAll();
		}
	}
	
	protected virtual void OnDownImpl() {
		if (newMode) {
			glass.sprite = pressed;
		} else if (spriteSwap) {
			image.sprite = pressedSprite;
		}
	}
	
	protected virtual void OnUpImpl() {
		if (newMode) {
			glass.sprite = normal;
		} else if (spriteSwap) {
			image.sprite = defaultSprite;
		}
	}

	protected virtual void OnEnterImpl() {
		if (newMode) {
			// A locked button gets no hover highlight, though the hint and the hover callback
			// still fire.
			if (!locked) {
				hoverObj.SetActive(true);
			}
		} else if (spriteSwap) {
			image.sprite = highlightedSprite;
		}
	}
	
	protected virtual void OnExitImpl() {
		if (newMode) {
			hoverObj.SetActive(false);
		} else if (spriteSwap) {
			image.sprite = defaultSprite;
		}
	}

	public void SetOnHoverChanged(Action<int> OnHoverChanged) {
		this.OnHoverChanged = OnHoverChanged;
		// Reports the current hover state at once, so the caller starts in sync.
		if (OnHoverChanged != null) {
			OnHoverChanged(hover ? 1 : 0);
		}
	}

	public bool hover {
		get;
		protected set;
	}

	public bool Interactable {
		get { 
			return interactable;
		}
		set {
			interactable = value;
			SetInteractable(interactable);
			// Refreshes the visible hint so it switches between the active and disabled text while
			// hovered.
			if (hover) {
				selector.SetHint();
			}
		}
	}

	void Awake() {
		// A selector set before Awake runs is replaced here.
		selector = new DefaultSelector(this);
		if (newMode) {
			if (detail != null) {
				detail.enabled = false;
			}
		} else {
			defaultSprite = image.sprite;
		}
	}
    
	public void Show() {
		ShowImpl();
		// Replays the enter so the hint comes back for a pointer that is already over the button.
		if (hover) {
			enterByShowEvent = true;
			OnPointerEnter(null);
		}
	}
    
	public void Hide() {
		HideImpl();
		if (hover) {
			selector.Hide();
		}
	}

	public void SetSelector(HintSelector selector) {
		this.selector = selector;
	}
	
	public virtual void OnPointerDown(PointerEventData eventData) {
		if (Interactable) {
			OnDownImpl();
		}
	}
    
	public virtual void OnPointerUp(PointerEventData eventData) {
		if (Interactable) {
			OnUpImpl();
			// The pointer must still be over the button, so releasing after dragging off does not
			// click.
			if (hover) {
				onClick.Invoke();
			}
		}
	}
    
	public virtual void OnPointerEnter(PointerEventData eventData) {
		hover = true;
		selector.OnMouseEnter();
		if (OnHoverChanged != null) {
			OnHoverChanged(1);
		}
		OnEnterImpl();
		// Sounds: an interactable button plays the enter sample, a non-interactable unlocked one
		// plays the inactive sample, and a locked one plays nothing.
		if (!enterByShowEvent) {
			if (interactable) {
				SamplePlayer.Instance.OnButtonEnter();
			} else if (!locked) {
				SamplePlayer.Instance.OnButtonNoActiveEnter();
			}
		}
		enterByShowEvent = false;
	}
    
	public virtual void OnPointerExit(PointerEventData eventData) {
		hover = false;
		selector.Hide();
		if (OnHoverChanged != null) {
			OnHoverChanged(0);
		}
		OnExitImpl();
	}
}
