// Stand-in for the game engine: pointer event data passed to inspector-wired handlers.
namespace UnityEngine.EventSystems
{
    // Base of the engine's UI components.
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        private readonly EventSystem system;

        public BaseEventData(EventSystem eventSystem)
        {
            system = eventSystem;
        }

        public BaseEventData() : this(null)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public InputButton button { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public PointerEventData() : this(null)
        {
        }
    }
}
