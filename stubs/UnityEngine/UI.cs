// Stand-in for the Unity engine (not Unity's code): the UI controls, holding their values and firing their events
// as Unity does, written from the callers in src. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            // The size is always sizeDelta, with the pivot placing the origin, so the corners are
            // the same however the anchors stand. Unity builds the rect from the anchors and the
            // parent's size, so there sizeDelta is the full size only when the anchors coincide.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal void CopyRect(RectTransform other)
        {
            anchoredPosition = other.anchoredPosition;
            sizeDelta = other.sizeDelta;
            pivot = other.pivot;
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasRenderer : Component
    {
        public Material material;
        public Texture texture;

        public void SetMaterial(Material material, Texture texture)
        {
            this.material = material;
            this.texture = texture;
        }
    }

    public static class RectTransformUtility
    {
        // Where the screen point's ray meets the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // With no camera, this stub returns the screen point itself with z at zero. Unity
            // instead casts a ray forward from the screen point and intersects it with the
            // rectangle's plane.
            worldPoint = screenPoint;
            if (cam == null)
            {
                return true;
            }
            Ray ray = cam.ScreenPointToRay(screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f)
            {
                return false;
            }
            worldPoint = ray.GetPoint(Vector3.Dot(rect.position - ray.origin, normal) / denom);
            return true;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public static Material defaultGraphicMaterial { get; } = new Material();

        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField]
        private Material m_Material;

        // The graphic's own material, else the default one.
        public Material material
        {
            get { return m_Material ?? defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;

        // Nothing is drawn: a character is taken as half the font size wide.
        public float preferredWidth
        {
            get { return (text ?? "").Length * fontSize * 0.5f; }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        // Interactable and not inside a CanvasGroup that forbids it.
        internal bool Usable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return interactable && isActiveAndEnabled;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A click of the pointer: nothing happens on a button that is not interactable.
        public void Press()
        {
            if (Usable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField]
        private bool m_IsOn;

        // Turning on a toggle of a group turns the others of the group off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (value && group != null)
                {
                    // Only toggles under the group's own GameObject are found and turned off.
                    // Unity turns off every toggle registered with the group, wherever that toggle
                    // sits.
                    foreach (Toggle other in group.GetComponentsInChildren<Toggle>(true))
                    {
                        if (other != this && other.group == group)
                        {
                            other.isOn = false;
                        }
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        public void Press()
        {
            if (Usable() && !(isOn && group != null && !group.allowSwitchOff))
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                // The value is only clamped. Unlike Unity's Slider, there is no wholeNumbers
                // rounding and no direction.
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value != clamped)
                {
                    m_Value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField]
        private string m_Text = "";
        [NonSerialized]
        private bool focused;

        public bool isFocused
        {
            get { return focused; }
        }

        public void ActivateInputField()
        {
            focused = true;
        }

        public void Select()
        {
            focused = true;
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text != value)
                {
                    m_Text = value ?? "";
                    onValueChanged.Invoke(m_Text);
                }
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    // Nothing is drawn, so nothing is laid out.
    public class HorizontalLayoutGroup : UIBehaviour
    {
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
        /// <summary>
        /// Both layout passes are empty here. Unity computes the children's minimum and preferred
        /// sizes in these passes.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>
        /// Both passes are empty, so the rect keeps its size. Unity resizes it to the preferred
        /// size.
        /// </summary>
        public void SetLayoutHorizontal()
        {
        }

        public void SetLayoutVertical()
        {
        }
    }
}
