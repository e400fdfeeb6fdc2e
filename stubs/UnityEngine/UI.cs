// Stand-in of the Unity engine, not the engine: the UI components and the event system's pointer data.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        /// <summary>
        /// There is no minValue: the lower bound is always 0, whereas Unity's Slider clamps value
        /// between minValue and maxValue.
        /// </summary>
        float max = 1f, current;

        public float maxValue
        {
            get => max;
            set { max = value; this.value = current; }
        }

        /// <summary>Kept within 0..maxValue.</summary>
        public float value
        {
            get => current;
            set => current = System.Math.Clamp(value, 0f, max);
        }
    }

    public class Image : Behaviour
    {
        float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = System.Math.Clamp(value, 0f, 1f);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton { Left, Right }

        public InputButton button;
        public bool useDragThreshold = true;
        public GameObject pointerDrag;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
