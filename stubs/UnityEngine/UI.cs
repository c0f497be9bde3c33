// Stand-in for the engine's UI components, as the scripts use them, and the event a toggle raises.
namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        event System.Action<T0> listeners;
        public void AddListener(System.Action<T0> call) => listeners += call;
        public void Invoke(T0 arg) => listeners?.Invoke(arg);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = System.Math.Clamp(value, 0f, 1f); }
    }

    public class Toggle : MonoBehaviour
    {
        bool on = true;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        /// <summary>A change raises onValueChanged with the new value.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// In this stub the value is a plain field: setting it neither clamps it to a range nor
        /// raises an event, unlike Unity's Slider, which does both.
        /// </summary>
        public float value;
    }

    public class Button : MonoBehaviour { }
}
