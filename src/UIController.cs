using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game HUD: hands counts on to its elements, runs callbacks registered per element and
/// event, and turns the arrow and Escape keys into element events.
/// </summary>
public class UIController : MonoBehaviour
{
	public static string TAG = "UIController";

	/// <summary>
	/// The HUD elements, found by their element type.
	/// </summary>
	[SerializeField] private List<UIElementController> elements;

	private Dictionary<UIElement, List<KeyValuePair<UIElementEvent, UI_EVENT_CALLBACK>>> eventCallbackList = new Dictionary<UIElement, List<KeyValuePair<UIElementEvent, UI_EVENT_CALLBACK>>>();
	private bool keyboardControl;

	void Update()
	{
		// Escape is Unity's name for the Android back button.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			NotifyEvent(UIElement.AndroidBackButton, UIElementEvent.ButtonPressed);
		}

		if (keyboardControl)
		{
			NotifyKeyEvents(KeyCode.LeftArrow, UIElement.LeftArrowButton);
			NotifyKeyEvents(KeyCode.RightArrow, UIElement.RightArrowButton);
		}
	}

	/// <summary>
	/// A key sends what its arrow button would: pressed, hold on each frame it is down, released.
	/// </summary>
	private void NotifyKeyEvents(KeyCode key, UIElement element)
	{
		if (Input.GetKeyDown(key))
		{
			NotifyEvent(element, UIElementEvent.ButtonPressed);
		}
		if (Input.GetKey(key))
		{
			NotifyEvent(element, UIElementEvent.ButtonHold);
		}
		if (Input.GetKeyUp(key))
		{
			NotifyEvent(element, UIElementEvent.ButtonReleased);
		}
	}

	/// <summary>
	/// Keyboard hides the arrow buttons and steers by the arrow keys; OnScreenControl shows them.
	/// </summary>
	public void SetVehicleControlMethod(VehicleControlMethod method)
	{
		keyboardControl = method == VehicleControlMethod.Keyboard;
		bool showArrows = method == VehicleControlMethod.OnScreenControl;
		GetElement(UIElement.LeftArrowButton).gameObject.SetActive(showArrows);
		GetElement(UIElement.RightArrowButton).gameObject.SetActive(showArrows);
	}

	/// <summary>
	/// Makes the HUD buttons interactable or not; what is shown stays as it is.
	/// </summary>
	public void SetEnabled(bool enable)
	{
		foreach (UIElementController element in elements)
		{
			// The Button is read here, as an element's own SetEnabled needs its Start to have run.
			Button button = element.GetComponent<Button>();
			if (button != null)
			{
				button.interactable = enable;
			}
		}
	}

	/// <summary>
	/// Callbacks of one element and event run in the order they were registered.
	/// </summary>
	public void RegisterEventCallback(UIElement element, UIElementEvent uiEvent, UI_EVENT_CALLBACK callback)
	{
		if (!eventCallbackList.ContainsKey(element))
		{
			eventCallbackList.Add(element, new List<KeyValuePair<UIElementEvent, UI_EVENT_CALLBACK>>());
		}
		eventCallbackList[element].Add(new KeyValuePair<UIElementEvent, UI_EVENT_CALLBACK>(uiEvent, callback));
	}

	public void NotifyEvent(UIElement element, UIElementEvent uiEvent)
	{
		if (eventCallbackList.ContainsKey(element))
		{
			foreach (KeyValuePair<UIElementEvent, UI_EVENT_CALLBACK> pair in eventCallbackList[element])
			{
				if (pair.Key == uiEvent)
				{
					pair.Value();
				}
			}
		}
	}

	/// <summary>
	/// Count changes to elements the HUD does not have are ignored.
	/// </summary>
	public void SetElementCount(UIElement element, int count)
	{
		UIElementController controller = GetElement(element);
		if (controller != null)
		{
			controller.SetCount(count);
		}
	}

	/// <summary>
	/// A missing element counts 0.
	/// </summary>
	public int GetElementCount(UIElement element)
	{
		UIElementController controller = GetElement(element);
		if (controller != null)
		{
			return controller.GetCount();
		}
		return 0;
	}

	public void GlowTextCount(UIElement element)
	{
		UIElementController controller = GetElement(element);
		if (controller != null)
		{
			controller.GlowTextCount();
		}
	}

	private UIElementController GetElement(UIElement element)
	{
		foreach (UIElementController controller in elements)
		{
			if (controller.GetElementType() == element)
			{
				return controller;
			}
		}
		return null;
	}
}
