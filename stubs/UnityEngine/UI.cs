// Stand-in for Unity's UI components (UnityEngine.UI; they hold their values and raise the events the game uses, nothing draws); written from the game's calls, not from Unity's code.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        // Persistent calls (a prefab's bindings: a component and its method without arguments); Instantiate
        // copies them onto the clone's components. Listeners added at run time are not copied.
        internal List<KeyValuePair<Object, MethodInfo>> persistent = new List<KeyValuePair<Object, MethodInfo>>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (KeyValuePair<Object, MethodInfo> call in persistent.ToArray()) call.Value.Invoke(call.Key, null);
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // The game imports this namespace but uses nothing from it.
    internal static class SceneManagementNamespace
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;

        public Color color { get { return graphicColor; } set { graphicColor = value; } }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        Sprite imageSprite;
        float fill = 1f;

        public Sprite sprite { get { return imageSprite; } set { imageSprite = value; } }

        public float fillAmount { get { return fill; } set { fill = value < 0f ? 0f : value > 1f ? 1f : value; } }
    }

    public class Text : MaskableGraphic
    {
        string textValue = "";

        public string text { get { return textValue; } set { textValue = value; } }

        // Estimated for a 14 px font: full width for CJK characters, half width for the rest.
        public float preferredWidth
        {
            get
            {
                float w = 0f;
                if (textValue != null)
                    foreach (char c in textValue) w += c >= 0x2E80 ? 14f : 7f;
                return w;
            }
        }
    }

    public struct SpriteState
    {
        Sprite highlighted;
        Sprite pressed;

        public Sprite highlightedSprite { get { return highlighted; } set { highlighted = value; } }

        public Sprite pressedSprite { get { return pressed; } set { pressed = value; } }
    }

    public class Selectable : UIBehaviour
    {
        bool isInteractable = true;
        SpriteState state;

        public bool interactable { get { return isInteractable; } set { isInteractable = value; } }

        public SpriteState spriteState { get { return state; } set { state = value; } }

        public void Select() { }
    }

    public class Button : Selectable
    {
        UnityEvent clicked = new UnityEvent();

        public UnityEvent onClick { get { return clicked; } }
    }

    public class Toggle : Selectable
    {
        bool on;

        public bool isOn { get { return on; } set { on = value; } }
    }

    public class Slider : Selectable
    {
        float sliderValue;
        float max = 1f;
        UnityEvent valueChanged = new UnityEvent();

        // Kept between 0 and maxValue, as a slider does; a change raises onValueChanged.
        public float value
        {
            get { return sliderValue; }
            set
            {
                float v = value < 0f ? 0f : value > max ? max : value;
                if (v == sliderValue) return;
                sliderValue = v;
                valueChanged.Invoke();
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                if (sliderValue > max) this.value = max;
            }
        }

        public UnityEvent onValueChanged { get { return valueChanged; } }
    }

    public class ScrollRect : UIBehaviour
    {
        // A field (not a property) so that the prefab builder gives it a placeholder child.
        public RectTransform content;
        float horizontal;
        float vertical;

        public float horizontalNormalizedPosition { get { return horizontal; } set { horizontal = value; } }

        public float verticalNormalizedPosition { get { return vertical; } set { vertical = value; } }
    }

    public class InputField : Selectable
    {
        string textValue = "";
        bool hideMobileInput;

        public string text { get { return textValue; } set { textValue = value ?? ""; } }

        public bool shouldHideMobileInput { get { return hideMobileInput; } set { hideMobileInput = value; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
        Color effect = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get { return effect; } set { effect = value; } }
    }

    public class Outline : Shadow
    {
    }
}
