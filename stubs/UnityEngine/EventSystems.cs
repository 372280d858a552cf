// Stand-in for Unity's UnityEngine.EventSystems pointer interfaces (engine stand-in): raised by Host.PointerDown/Up.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Internal and parameterless, unlike Unity's public EventSystem constructor.
        /// </summary>
        internal PointerEventData()
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
