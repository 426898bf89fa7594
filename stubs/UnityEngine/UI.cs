// A stand-in for the Unity engine: the UI components and the event system that the scripts call.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public string text = "";
        public OnValidateInput onValidateInput;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void Awake() => current = this;

        /// <summary>Always false: the stand-in does no UI hit test.</summary>
        public bool IsPointerOverGameObject() => false;
    }
}
