/*
 * Runs the main menu scene. On Start it loads saved player data or starts fresh, registers its
 * handlers with the main and quit menus, loads sound options or falls back to Settings, and then
 * hooks into the reward window. Sound changes and reward coins are saved through DataManager as
 * soon as they happen. Escape and the quit button both open the quit window; Yes clears
 * PlayerPrefs and quits, and No returns to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSceneController : MonoBehaviour {
	
	public MenuController menuController;
	[SerializeField] private LevelLoader levelLoader;
	[SerializeField] private RewardController rewardController;
	
	private GoogleMobileAdsDemoScript adMob;
	private PlayerData playerData;
	private OptionsData optionsData;
	private Settings settings;
	
	/// <summary>
	/// Settings is created in Awake so it already exists when Start's LoadOptionsData reads
	/// IsSoundOn.
	/// </summary>
	void Awake(){
		settings = new Settings();
	}
	
	/// <summary>
	/// Player data is loaded first because OnRewardClaim, registered last, writes into it.
	/// </summary>
	void Start () {
		LoadPlayerData();
		levelLoader.ShowLoading(true, true);
		RegisterMenuCallbacks();
		LoadOptionsData();
		levelLoader.ShowLoading(false, false);
		RegisterRewardCallback();
		
	
	}
	
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			OnMainMenuQuitButtonSelected();
		}
	}
	/// <summary>
	/// When no file loads, which is always the case on web, it uses a new OptionsData seeded from
	/// Settings.IsSoundOn without saving it; the result sets both the toggle and the background
	/// music.
	/// </summary>
	public void LoadOptionsData() {
		optionsData = null;
		if(DataManager.LoadOptionsData()){
			optionsData = DataManager.GetOptionsData();
		}
		else{
			Debug.Log("Options data not found!");
			optionsData = new OptionsData(settings.IsSoundOn);
		}
		
		(menuController.GetMenu(MenuType.MainMenu) as MainMenu).ToggleSound(optionsData.GetSound());

		levelLoader.PlayBGM(optionsData.GetSound());
	}
	
	private void SaveOptionsData() {
		Debug.Log("Saving options data..");
		DataManager.SetOptionsData(optionsData);
		DataManager.SaveOptionsData();
	}
	
	/// <summary>
	/// Options are cast to int because the menus take plain integers and check them against their
	/// own enums.
	/// </summary>
	public void RegisterMenuCallbacks(){
		menuController.RegisterMenuOptionCallback(MenuType.MainMenu, (int)MainMenuOptions.Play, OnMainMenuPlaySelected);
		menuController.RegisterMenuOptionCallback(MenuType.MainMenu, (int)MainMenuOptions.SoundOn, OnMainMenuSoundOnSelected);
		menuController.RegisterMenuOptionCallback(MenuType.MainMenu, (int)MainMenuOptions.SoundOff, OnMainMenuSoundOffSelected);
		menuController.RegisterMenuOptionCallback(MenuType.MainMenu, (int)MainMenuOptions.QuitButton, OnMainMenuQuitButtonSelected);
		
		menuController.RegisterMenuOptionCallback(MenuType.QuitGameWindowMenu, (int)QuitGameWindowOptions.Yes, OnQuitGameYesSelected);
		menuController.RegisterMenuOptionCallback(MenuType.QuitGameWindowMenu, (int)QuitGameWindowOptions.No, OnQuitGameNoSelected);
		
	}
	
	public void OnMainMenuPlaySelected() {
		levelLoader.LoadLevel(Level.VehicleSelection, true);
	}
	
	public void OnMainMenuQuitButtonSelected(){
		menuController.ShowMenu(MenuType.QuitGameWindowMenu);
	}
	
	/// <summary>
	/// Saves before switching the music so the choice is still there on the next launch.
	/// </summary>
	public void OnMainMenuSoundOnSelected(){
		optionsData.SetSound(true);
		SaveOptionsData();
		levelLoader.PlayBGM(true);
	}
	
	public void OnMainMenuSoundOffSelected(){
		optionsData.SetSound(false);
		SaveOptionsData();
		levelLoader.PlayBGM(false);
	}
	
	/// <summary>
	/// DeleteAll clears every PlayerPrefs key, including the coin bag price strings, while the .olr
	/// files stay in place.
	/// </summary>
	public void OnQuitGameYesSelected() {
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}

	public void OnQuitGameNoSelected() {
		menuController.ShowMenu(MenuType.MainMenu);
	}
	
	private void RegisterRewardCallback() {
		rewardController.RegisterCallbacks(OnRewardWindowShow, OnRewardWindowHide, OnRewardClaim);
	}
	
	private void OnRewardWindowShow(){
		menuController.ShowCurrentMenu(false);
	}
	
	private void OnRewardWindowHide(){
		menuController.ShowCurrentMenu(true);
	}
	
	/// <summary>
	/// Adds the reward to the Coin entry, creating it at 0 first; e.g. 40 saved coins plus a 25
	/// reward stores 65. It then saves and shows the current menu again.
	/// </summary>
	private void OnRewardClaim(int coins){
		Debug.Log("reward claimed :" + coins);
		Dictionary<CollectibleType, int> collectibleCount = playerData.GetCollectiblesCount();
		if( ! collectibleCount.ContainsKey(CollectibleType.Coin)){
			collectibleCount.Add(CollectibleType.Coin, 0);
		}
		collectibleCount[CollectibleType.Coin] += coins;
		
		playerData.SetCollectibleCount(collectibleCount);
		SavePlayerData();
		
		menuController.ShowCurrentMenu(true);
	}
	
	/// <summary>
	/// When no file exists, it starts a new PlayerData with an empty count dictionary so
	/// OnRewardClaim can add a Coin entry to it.
	/// </summary>
	public void LoadPlayerData() {
		playerData = null;
		if(DataManager.LoadPlayerData()){
			playerData = DataManager.GetPlayerData();
		}
		else{
			playerData = new PlayerData();
			playerData.SetCollectibleCount(new Dictionary<CollectibleType, int>());
		}
	}
	
	private void SavePlayerData(){
		DataManager.SetPlayerData(playerData);
		DataManager.SavePlayerData();
	}
}
