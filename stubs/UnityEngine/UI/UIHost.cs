// Part of the plain stand-in of the Unity engine: what the engine does with the user's taps on the UI, for the host to call.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Delivers the user's pointer input on a UI object the way the engine would: each event goes
	/// to the handlers of the first object, from the target up through its parents, that has an
	/// enabled handler for it. Nothing is delivered while no event system is active, nor to an
	/// inactive object. Each method returns whether the input was delivered.
	/// </summary>
	public static class UIHost
	{
		private static PointerEventData pointer_;
		private static GameObject pressed_;
		private static bool dragging_;

		/// <summary>A tap on the object: pointer down and up at its position (a Button invokes onClick, a Toggle switches).</summary>
		public static bool Click(GameObject target)
		{
			if(target == null) return false;
			Vector2 position = target.transform.position;
			return PointerDown(target, position) && PointerUp(target, position);
		}

		/// <summary>Presses the pointer on the object at a screen position.</summary>
		public static bool PointerDown(GameObject target, Vector2 position)
		{
			if(!CanDeliver(target)) return false;
			pointer_ = new PointerEventData(EventSystem.current);
			pointer_.position = position;
			pressed_ = target;
			dragging_ = false;
			Execute<IPointerDownHandler>(target, handler => handler.OnPointerDown(pointer_));
			return true;
		}

		/// <summary>Moves the pressed pointer to a screen position over the object: the first move begins a drag.</summary>
		public static bool Drag(GameObject target, Vector2 position)
		{
			if(pointer_ == null || !CanDeliver(target)) return false;
			pointer_.position = position;
			if(!dragging_)
			{
				dragging_ = true;
				Execute<IBeginDragHandler>(target, handler => handler.OnBeginDrag(pointer_));
			}
			Execute<IDragHandler>(target, handler => handler.OnDrag(pointer_));
			return true;
		}

		/// <summary>Releases the pointer at a screen position over the object: ends a drag, else clicks when pressed on the same object.</summary>
		public static bool PointerUp(GameObject target, Vector2 position)
		{
			if(pointer_ == null || !CanDeliver(target)) return false;
			PointerEventData pointer = pointer_;
			pointer_ = null;
			pointer.position = position;
			Execute<IPointerUpHandler>(target, handler => handler.OnPointerUp(pointer));
			if(dragging_)
			{
				Execute<IEndDragHandler>(target, handler => handler.OnEndDrag(pointer));
			}
			else if(pressed_ == target)
			{
				Execute<IPointerClickHandler>(target, handler => handler.OnPointerClick(pointer));
			}
			pressed_ = null;
			dragging_ = false;
			return true;
		}

		/// <summary>The user sets the Toggle on the object (a change invokes its onValueChanged).</summary>
		public static bool SetToggle(GameObject target, bool isOn)
		{
			Toggle toggle = CanDeliver(target) ? target.GetComponent<Toggle>() : null;
			if(toggle == null || !toggle.isActiveAndEnabled || !toggle.interactable) return false;
			toggle.isOn = isOn;
			return true;
		}

		/// <summary>The user drags the Slider on the object to a value: pointer down, the value (a change invokes its onValueChanged), pointer up.</summary>
		public static bool SetSlider(GameObject target, float value)
		{
			Slider slider = CanDeliver(target) ? target.GetComponent<Slider>() : null;
			if(slider == null || !slider.isActiveAndEnabled || !slider.interactable) return false;
			Vector2 position = target.transform.position;
			PointerDown(target, position);
			slider.value = value;
			return PointerUp(target, position);
		}

		private static bool CanDeliver(GameObject target)
		{
			return target != null && target.activeInHierarchy && EventSystem.current != null;
		}

		/// <summary>Calls the enabled handlers of type T on the first object from target up that has any.</summary>
		private static void Execute<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
		{
			for(Transform current = target.transform; current != null; current = current.parent)
			{
				var handlers = new List<T>();
				foreach(Component component in current.GetComponents<Component>())
				{
					T handler = component as T;
					Behaviour behaviour = component as Behaviour;
					if(handler != null && (behaviour == null || behaviour.enabled)) handlers.Add(handler);
				}
				if(handlers.Count == 0) continue;
				foreach(T handler in handlers)
				{
					call(handler);
				}
				return;
			}
		}
	}
}
