/*
 * A main menu panel that keeps, for each MainMenuOptions value, a list of callbacks that other
 * scripts add through RegisterCallback. Play and quit hide the panel and then run their list. The
 * sound toggle runs the SoundOn or SoundOff list and leaves the panel shown. Callbacks run in the
 * order they were registered, and an option with no registrations does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : Menu {
	
	/// <summary>
	/// Created in Awake, so registrations must come after Awake.
	/// </summary>
	private Dictionary<MainMenuOptions, List<MENU_SELECTION_CALLBACK>> optionCallbacks;
	
    [SerializeField] private UnityEngine.UI.Toggle soundToggle;
	
	public override void Awake () {
		base.Awake();
		SetMenuType(MenuType.MainMenu);
		optionCallbacks = new Dictionary<MainMenuOptions, List<MENU_SELECTION_CALLBACK>>();
	}
	
	public void OnPlaySelected(){
		ShowMenu(false);
		CallCallback(MainMenuOptions.Play);
	}
	
    /// <summary>
    /// In Unity UI, setting isOn to a new value fires the toggle's onValueChanged, so a handler
    /// wired to it, such as OnSound, can run as well.
    /// </summary>
    public void ToggleSound(bool on)
    {
        soundToggle.isOn = on;
    }
	
	public void OnSound(bool on){
        if(on) {
			List<MENU_SELECTION_CALLBACK> callbacks = GetCallbackList(MainMenuOptions.SoundOn);
			if(callbacks != null)
				foreach(MENU_SELECTION_CALLBACK callback in callbacks){
					callback();
				}
		}
		else{
			List<MENU_SELECTION_CALLBACK> callbacks = GetCallbackList(MainMenuOptions.SoundOff);
			if(callbacks != null)
				foreach(MENU_SELECTION_CALLBACK callback in callbacks){
					callback();
				}
		}
	}
	
	public void OnQuitButtonSeleced(){
		ShowMenu(false);
		CallCallback(MainMenuOptions.QuitButton);
	}
	
	private void CallCallback(MainMenuOptions option){
		List<MENU_SELECTION_CALLBACK> callbacks = GetCallbackList(option);
		if(callbacks != null)
			foreach(MENU_SELECTION_CALLBACK callback in callbacks){
				callback();
			}
	}
	
	/// <summary>
	/// Integers that match no MainMenuOptions member are dropped without any error.
	/// </summary>
	public override void RegisterCallback(int option, MENU_SELECTION_CALLBACK callback){
		
		if(System.Enum.IsDefined( typeof(MainMenuOptions) ,option)) {
			AddToCallbackList((MainMenuOptions)option, callback);
		}
	}
	
	/// <summary>
	/// Duplicates are kept, so registering the same callback twice makes it run twice.
	/// </summary>
	private void AddToCallbackList(MainMenuOptions option, MENU_SELECTION_CALLBACK callback){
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
	/// Returns null rather than an empty list, which is why every caller checks for null.
	/// </summary>
	private List<MENU_SELECTION_CALLBACK> GetCallbackList(MainMenuOptions option){
		if(optionCallbacks.ContainsKey(option)){
			return optionCallbacks[option];
		}
		return null;
	}
}
