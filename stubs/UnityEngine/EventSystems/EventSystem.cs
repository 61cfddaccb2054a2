// Part of the plain stand-in of the Unity engine: the UI event system, its event data and handler interfaces.
namespace UnityEngine.EventSystems
{
	/// <summary>Sends the user's input to the UI. Without an active one, no UI event is delivered.</summary>
	public class EventSystem : MonoBehaviour
	{
		/// <summary>The active, enabled event system, or null.</summary>
		public static EventSystem current
		{
			get { return FindObjectOfType<EventSystem>(); }
		}
	}

	/// <summary>The data of a UI event.</summary>
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	/// <summary>The data of a pointer event: where the pointer is and where it was pressed.</summary>
	public class PointerEventData : BaseEventData
	{
		/// <summary>The pointer's position on the screen.</summary>
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	/// <summary>Marks a handler of UI events.</summary>
	public interface IEventSystemHandler
	{
	}

	/// <summary>Handles a press of the pointer.</summary>
	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	/// <summary>Handles a release of the pointer.</summary>
	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	/// <summary>Handles a click: a press and release on the same object with no drag between.</summary>
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	/// <summary>Handles the start of a drag.</summary>
	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	/// <summary>Handles each move of a drag.</summary>
	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	/// <summary>Handles the end of a drag.</summary>
	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
