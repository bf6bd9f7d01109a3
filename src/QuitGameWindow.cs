/*
 * A quit confirmation panel in which Yes and No each hide the panel and then run the callbacks
 * registered for that answer, in the order they were registered. Registration works the same way
 * as in MainMenu: the dictionary exists only after Awake, unknown integers are dropped, and
 * duplicate callbacks run more than once.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuitGameWindow : Menu {

	private Dictionary<QuitGameWindowOptions, List<MENU_SELECTION_CALLBACK>> optionCallbacks;
	
	public override void Awake () {
		base.Awake();
		SetMenuType(MenuType.QuitGameWindowMenu);
		optionCallbacks = new Dictionary<QuitGameWindowOptions, List<MENU_SELECTION_CALLBACK>>();
	}
	
	public void OnYesSelected(){
		ShowMenu(false);
		CallCallback(QuitGameWindowOptions.Yes);
	}
	
	public void OnNoSelected(){
		ShowMenu(false);
		CallCallback(QuitGameWindowOptions.No);
	}
	
	/// <summary>
	/// Does nothing when no callback is registered for the option.
	/// </summary>
	private void CallCallback(QuitGameWindowOptions option){
		List<MENU_SELECTION_CALLBACK> callbacks = GetCallbackList(option);
		if(callbacks != null)
			foreach(MENU_SELECTION_CALLBACK callback in callbacks){
				callback();
			}
	}
	
	/// <summary>
	/// e.g. (int)QuitGameWindowOptions.Yes is added to the Yes list, while an integer with no
	/// matching member is ignored.
	/// </summary>
	public override void RegisterCallback(int option, MENU_SELECTION_CALLBACK callback){
		
		if(System.Enum.IsDefined( typeof(QuitGameWindowOptions) ,option)) {
			AddToCallbackList((QuitGameWindowOptions)option, callback);
		}
	}
	
	private void AddToCallbackList(QuitGameWindowOptions option, MENU_SELECTION_CALLBACK callback){
		List<MENU_SELECTION_CALLBACK> callbacks;
		if(optionCallbacks.ContainsKey(option)) {
			callbacks = optionCallbacks[option];
		}
		else{
			callbacks = new List<MENU_SELECTION_CALLBACK>();
			optionCallbacks.Add(option, callbacks);
		}
		callbacks.Add(callback);
	}
	
	/// <summary>
	/// Returns null, not an empty list, for an option that has no registrations.
	/// </summary>
	private List<MENU_SELECTION_CALLBACK> GetCallbackList(QuitGameWindowOptions option){
		if(optionCallbacks.ContainsKey(option)){
			return optionCallbacks[option];
		}
		return null;
	}
}
