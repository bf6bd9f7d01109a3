// The start program: it does Unity's part (scene files, player loop, input) for the game's scripts.
// Scene 1, FirstScene: the main menu, the quit window and the timed reward.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildMainMenu()
	{
		LevelLoader loader = NewLevelLoader(true);

		MainMenu mainMenu = NewMenu<MainMenu>("MainMenu");
		Set(mainMenu, "soundToggle", Obj("SoundToggle", mainMenu.gameObject).AddComponent<Toggle>());
		QuitGameWindow quitWindow = NewMenu<QuitGameWindow>("QuitGameWindow");
		MenuController menus = Add<MenuController>(Obj("MenuController"),
			"menuList", new List<Menu> { mainMenu, quitWindow }, "menuId", 0);

		GameObject window = Obj("RewardWindow");
		Anim(window);
		RewardWindowController windowController = Add<RewardWindowController>(window,
			"rewardClaimText", Label("RewardClaimText", window), "rewardTimerText", Label("RewardTimerText", window));
		ShowHideStates(windowController, "ClaimReward", "ClaimSuccess", "TimeToReward", "RewardNotAvailable", "Refresh");

		GameObject button = Obj("RewardButton");
		Anim(button);
		button.AddComponent<Button>();
		RewardController reward = Add<RewardController>(button, "rewardURL", RewardUrl, "rewardWindowController", windowController);
		ShowHideStates(reward, "RewardWindow", "RewardButton");

		Add<MainSceneController>(Obj("MainSceneController"),
			"menuController", menus, "levelLoader", loader, "rewardController", reward);
	}
}
