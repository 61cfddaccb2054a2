// Part of the plain stand-in of the Unity engine: the UI controls (buttons, toggles, sliders). UIHost delivers the user's input to them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A control the user can act on.</summary>
	public class Selectable : MonoBehaviour
	{
		/// <summary>Whether the control takes input.</summary>
		public bool interactable = true;

		/// <summary>The Image on the control's object.</summary>
		public Image image
		{
			get { return GetComponent<Image>(); }
		}
	}

	/// <summary>A button: a click invokes <see cref="onClick"/>.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		/// <summary>The event of a click.</summary>
		public class ButtonClickedEvent : UnityEvent
		{
		}

		/// <summary>Invoked on each click.</summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>A click invokes <see cref="onClick"/> while the button is interactable.</summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if(interactable) onClick.Invoke();
		}
	}

	/// <summary>A switch. In a group, turning one on turns the others off.</summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		/// <summary>The event of a change of <see cref="isOn"/>.</summary>
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		/// <summary>Invoked with the new state on each change.</summary>
		public ToggleEvent onValueChanged = new ToggleEvent();
		/// <summary>The group the toggle belongs to, or null.</summary>
		public ToggleGroup group;

		[SerializeField]
		private bool isOn_;

		/// <summary>The state; a change invokes <see cref="onValueChanged"/>, and turning on turns off the rest of the group.</summary>
		public bool isOn
		{
			get { return isOn_; }
			set
			{
				if(isOn_ == value) return;
				isOn_ = value;
				if(value && group != null)
				{
					foreach(Toggle other in FindObjectsOfType<Toggle>())
					{
						if(other != this && other.group == group) other.isOn = false;
					}
				}
				onValueChanged.Invoke(value);
			}
		}

		/// <summary>A click switches the toggle while it is interactable; in a group, one that is on stays on.</summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if(!interactable || (isOn && group != null)) return;
			isOn = !isOn;
		}
	}

	/// <summary>Joins toggles so that one at most is on.</summary>
	public class ToggleGroup : MonoBehaviour
	{
	}

	/// <summary>A slider between <see cref="minValue"/> and <see cref="maxValue"/>.</summary>
	public class Slider : Selectable
	{
		/// <summary>The event of a change of <see cref="value"/>.</summary>
		public class SliderEvent : UnityEvent<float>
		{
		}

		/// <summary>Invoked with the new value on each change.</summary>
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;

		[SerializeField]
		private float value_;

		/// <summary>The value, kept between minValue and maxValue; a change invokes <see cref="onValueChanged"/>.</summary>
		public float value
		{
			get { return value_; }
			set
			{
				value = Mathf.Clamp(value, minValue, maxValue);
				if(value_ == value) return;
				value_ = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
