// Stand-in for Unity's UnityEngine.UI and UnityEngine.EventSystems (the engine is not on this machine): plain holders of what the code sets.
using System;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        internal EventSystem currentInputModule;
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        // Unity's editor sets targetGraphic to the object's own Graphic; that is the fallback here.
        public Image image { get { return (targetGraphic ?? GetComponent<Graphic>()) as Image; } set { targetGraphic = value; } }
        /// <summary>
        /// Returns interactable alone; Unity also returns false when an enclosing CanvasGroup
        /// disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() { return interactable; }
        /// <summary>
        /// Does nothing in this stub; Unity makes this object the EventSystem's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float v;
        /// <summary>
        /// Changing minValue or maxValue here leaves the stored value unchanged; Unity clamps the
        /// value to the new range again, which can fire onValueChanged.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public float value
        {
            get { return v; }
            set
            {
                float n = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) n = Mathf.Round(n);
                if (n == v) return;
                v = n;
                onValueChanged.Invoke(n);
            }
        }
        public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, v); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
        /// <summary>
        /// Only clamps; Unity also rounds to a whole number here when wholeNumbers is set.
        /// </summary>
        public void SetValueWithoutNotify(float input) { v = Mathf.Clamp(input, minValue, maxValue); }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ScaleWithScreenSize;
        public Vector2 referenceResolution { get; set; } = new Vector2(1080, 1920);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public static class LayoutUtility
    {
        // No text layout here: the preferred height is the rect's current height.
        public static float GetPreferredHeight(RectTransform rect) { return rect.sizeDelta.y; }
        public static float GetPreferredWidth(RectTransform rect) { return rect.sizeDelta.x; }
    }
}
