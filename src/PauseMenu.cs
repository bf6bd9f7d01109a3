/*
 * Pause menu that keeps a list of callbacks for each option and calls them in the order they were
 * registered when that option is selected. Resume and Store hide the menu before calling the
 * callbacks, while EndGame leaves it shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseMenu : Menu
{
	Dictionary<PauseMenuOptions, List<MENU_SELECTION_CALLBACK>> optionCallbacks;

	// Use this for initialization
	public override void Awake()
	{
		base.Awake();
		SetMenuType(MenuType.PauseMenu);
		optionCallbacks = new Dictionary<PauseMenuOptions, List<MENU_SELECTION_CALLBACK>>();
	}

	/// <summary>
	/// Replaces the base Start with an empty body, so none of the base start-up code runs.
	/// </summary>
	public override void Start()
	{
	}

	public void OnResumeSelected()
	{
		ShowMenu(false);
		CallCallbacks(PauseMenuOptions.Resume);
	}

	public void OnStoreSelected()
	{
		ShowMenu(false);
		CallCallbacks(PauseMenuOptions.Store);
	}

	public void OnEndGameSelected()
	{
		CallCallbacks(PauseMenuOptions.EndGame);
	}

	void CallCallbacks(PauseMenuOptions option)
	{
		List<MENU_SELECTION_CALLBACK> callbackList = GetCallbackList(option);
		if (callbackList != null)
		{
			foreach (MENU_SELECTION_CALLBACK callback in callbackList)
			{
				callback();
			}
		}
	}

	public override void RegisterCallback(int option, MENU_SELECTION_CALLBACK callback)
	{
		// Integers that are not defined in PauseMenuOptions are ignored without any message.
		if (System.Enum.IsDefined(typeof(PauseMenuOptions), option))
		{
			AddToCallbackList((PauseMenuOptions)option, callback);
		}
	}

	void AddToCallbackList(PauseMenuOptions option, MENU_SELECTION_CALLBACK callback)
	{
		List<MENU_SELECTION_CALLBACK> list;
		if (optionCallbacks.ContainsKey(option))
		{
			list = optionCallbacks[option];

		}
		else
		{
			list = new List<MENU_SELECTION_CALLBACK>();
			optionCallbacks.Add(option, list);
		}

		list.Add(callback);
	}

	List<MENU_SELECTION_CALLBACK> GetCallbackList(PauseMenuOptions option)
	{
		if (optionCallbacks.ContainsKey(option))
		{
			return optionCallbacks[option];
		}
		return null;
	}


}
