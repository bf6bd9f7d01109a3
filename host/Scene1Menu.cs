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
		Toggle soundToggle = Obj("SoundToggle", mainMenu.gameObject).AddComponent<Toggle>();
		Set(mainMenu, "soundToggle", soundToggle);
		Wire(soundToggle.gameObject, mainMenu, "OnSound");
		Buttons(mainMenu.gameObject, mainMenu, "OnPlaySelected", "OnQuitButtonSeleced");
		QuitGameWindow quitWindow = NewMenu<QuitGameWindow>("QuitGameWindow");
		Buttons(quitWindow.gameObject, quitWindow, "OnYesSelected", "OnNoSelected");
		MenuController menus = Add<MenuController>(Obj("MenuController"),
			"menuList", new List<Menu> { mainMenu, quitWindow }, "menuId", 0);

		GameObject window = Obj("RewardWindow");
		Animator windowAnimator = Anim(window);
		RewardWindowController windowController = Add<RewardWindowController>(window,
			"rewardClaimText", Label("RewardClaimText", window), "rewardTimerText", Label("RewardTimerText", window));
		ShowHideStates(windowController, "ClaimReward", "ClaimSuccess", "TimeToReward", "RewardNotAvailable", "Refresh");

		GameObject button = Obj("RewardButton");
		Animator buttonAnimator = Anim(button);
		RewardController reward = Add<RewardController>(button, "rewardURL", RewardUrl, "rewardWindowController", windowController);
		ShowHideStates(reward, "RewardWindow", "RewardButton");
		Wire(button, reward, "ShowReward");
		ShownBy(button, buttonAnimator, "ShowRewardButton");

		// The window is open while the button's animator shows it; each panel's button only on its panel.
		ShownBy(window, buttonAnimator, "ShowRewardWindow");
		foreach (string[] panel in new[] { new[] { "TimeToReward", "OnTimeToRewardOkSelected" }, new[] { "ClaimReward", "OnClaimRewardSelected" },
			new[] { "ClaimSuccess", "OnClaimSuccessSelected" }, new[] { "RewardNotAvailable", "RewardNotAvailableOkSelected" } })
		{
			GameObject panelObject = Obj(panel[0], window);
			ShownBy(panelObject, windowAnimator, "Show" + panel[0]);
			Buttons(panelObject, windowController, panel[1]);
		}

		Add<MainSceneController>(Obj("MainSceneController"),
			"menuController", menus, "levelLoader", loader, "rewardController", reward);
	}
}
