/*
 * Shared game-wide types: callback delegates, most with no arguments and a few carrying coins or a
 * screenshot texture; enums naming vehicles, menus, UI elements, game states and options; and a
 * Spawnable contract exposing two settable limits. Menus look options up by the option enum cast
 * to int, so member order is part of their contract.
 */
using UnityEngine;

public delegate void CAMERA_ROTATION_COMPLETE_CALLBACK();

public delegate void FB_SHARE_CALLBACK();

public delegate void FB_SHARE_TAKE_SCREENSHOT_CALLBACK(Texture2D image);

public delegate void GAME_START_COUNT_CALLBACK();

public delegate void MENU_SELECTION_CALLBACK();

public delegate void PLAYER_READY_CALLBACK();

/// <summary>
/// The vehicle selection controller adds this count to its coin total rather than replacing the
/// total with it.
/// </summary>
public delegate void PURCHASE_COINS_SUCCEEDED_CALLBACK(int coins);

public delegate void REWARD_CALLBACK();

public delegate void REWARD_CLAIM_CALLBACK(int coins);

public delegate void REWARD_HIDE_CALLBACK();

public delegate void REWARD_SHOW_CALLBACK();

public delegate void SCORE_EVENT_CALLBACK();

public delegate void SHOWHIDE_CALLBACK();

public delegate void UI_EVENT_CALLBACK();

public delegate void VEHICLE_SELECTION_CALLBACK();

public enum Platform {
	Android,
	iOS,
	PC,
	WEB
}

public enum VehicleName{
	BlueCar,
	BullDozar,
	Bus,
	Container,
	FireEngine,
	GreenCar,
	Jeep,
	OrangeCar,
	Taxi,
	Truck
}

public enum SpawnType {
	Vehicle,
	Collectible
}

public enum VehicleControlMethod {
	Keyboard,
	Accelerometer,
	OnScreenControl
}

public enum VehicleControlOptions {
	Tilt,
	Touch
}

/// <summary>
/// Explicit values 1 to 3; the selection screen passes these to its level loader, FirstScene for
/// back and MainScene for go.
/// </summary>
public enum Level{
	FirstScene = 1,
	VehicleSelection = 2,
	MainScene = 3
}

public interface Spawnable {
	int SpawnLimitPerSequence
	{
		get;
		set;
	}
	int SpawnSequenceLimit
	{
		get;
		set;
	}
	
}

public enum MainMenuOptions{
	Play,
	SoundOn,
	SoundOff,
	QuitButton
}

public enum QuitGameWindowOptions{
	Yes,
	No
}

public enum PauseMenuOptions{
	Resume,
	Store,
	EndGame
}

public enum CollectibleType{
	Unknown,
	Coin,
	Shield,
	Exploder
}

public enum GameState{
	GameNotStarted,
	GameReady,
	GameStarted,
	GamePaused,
	GameOver
}

/// <summary>
/// Only None is pinned; the rest follow as 1 through 4, so inserting a member shifts every later
/// value.
/// </summary>
public enum CollisionLayers{
	None = 0,
	FenceLeft,
	FenceRight,
	Road,
	Vehicle
}

public enum GraphicsControlOptions{
	Low,
	Medium,
	High
}


public enum ScoreItemType{
	Coin,
	Shield,
	Exploder,
	Time,
	VehicleImage,
	PlayAgain,
	EndGame,
	CurrentScore,
	HighScore
}

public enum ScoreItemEvent{
	ButtonPressed,
	ButtonHold,
	ButtonReleased
}

public enum UIElement {
	LeftArrowButton,
	RightArrowButton,
	Shield,
	Exploder,
	Coins,
	Score,
	Pause,
	AndroidBackButton,
	ClosePoints,
	TooClosePoints
}

/// <summary>
/// Same names as ScoreItemEvent but ButtonHold comes last here, so the two do not share integer
/// values.
/// </summary>
public enum UIElementEvent
{
	ButtonPressed,
	ButtonReleased,
	ButtonHold
}

public enum PurchaseCoinsMenuOptions{
	Coins,
	CoinBag1,
	CoinBag2,
	CoinBag3,
	CoinBag4,
	OkButton
}

public enum SoomlaCoins{
	CoinBag1,
	CoinBag2,
	CoinBag3,
	CoinBag4
}

public enum CoinConverterMenuOptions {
	Coins,
	Shield,
	Exploder,
	OkButton,
	PurchaseCoinsButton
}

public enum VehicleSelectionButtonEvents{
	VehicleSelectLeftButtonPressed,
	VehicleSelectRightButtonPressed
}

public enum MenuType{
	MainMenu,
	PauseMenu,
	CoinConverterMenu,
	PurchaseCoinsMenu,
	QuitGameWindowMenu
}
