// One test per job of ../shared/jobs.md, through the scenes as the start program builds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test loads a scene by index, drives it with typed commands and waits, then checks animator
/// states, texts and saved data; as used below, scene 0 shows the logo, 1 the main menu, 2 the
/// vehicle choice and 3 the game.
/// </summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Single throws when the object has no source with that clip or more than one, which fails the
	/// test.
	/// </summary>
	static AudioSource Sound(GameObject o, string clip) { return Sounds(clip).Single(s => s.gameObject == o); }
	/// <summary>
	/// Sources without a clip are skipped so the name check never reads a null clip.
	/// </summary>
	static AudioSource[] Sounds(string clip) { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.clip != null && s.clip.name == clip).ToArray(); }
	/// <summary>
	/// Enumerating a transform yields only its direct children, so deeper descendants are not
	/// searched.
	/// </summary>
	static bool Holds<T>(Component section) { return section.transform.Cast<Transform>().Any(t => t.GetComponent<T>() != null); }
	static Vector3 CameraPosition { get { return GameObject.FindGameObjectWithTag("MainCamera").transform.position; } }

	/// <summary>
	/// Civilian cars that are direct children of the current and next ground sections; children
	/// without the component are dropped by the null filter.
	/// </summary>
	static List<CivilianVehicleController> NearTraffic()
	{
		GroundController ground = Game.groundController;
		return new[] { ground.GetCurrentGround(), ground.GetNextGround() }
			.SelectMany(s => s.Cast<Transform>()).Select(t => t.GetComponent<CivilianVehicleController>()).Where(c => c != null).ToList();
	}

	/// <summary>Saved vehicle data as an older version wrote it, before the Truck was listed.</summary>
	static void SaveVehicles(VehicleName selected, params VehicleName[] owned)
	{
		// Every vehicle but the Truck gets an entry, owned when listed in owned, and only BlueCar
		// has a best score (120), which BrowseVehicles reads back.
		VehicleData data = new VehicleData();
		data.SetVehicleDetailsList(Enum.GetValues(typeof(VehicleName)).Cast<VehicleName>().Where(v => v != VehicleName.Truck)
			.Select(v => new VehicleData.VehicleDetails(v, owned.Contains(v), v == VehicleName.BlueCar ? 120 : 0)).ToList());
		data.SetSelectedVehicle(selected);
		DataManager.SetVehicleData(data);
		DataManager.SaveVehicleData();
	}

	[Fact]
	public void Logo()
	{
		Load(0);
		Assert.Equal(0, EngineHost.Scene);
		Assert.True(AnimatorOf("Logo").GetBool("IsOpen"));
		// At 2.5 s the logo has closed and the loader is in Hide, yet scene 0 is still loaded; the
		// next second brings scene 1, so the switch falls between 2.5 and 3.5 s.
		Wait(2.5f);
		Assert.Equal(0, EngineHost.Scene);
		Assert.False(AnimatorOf("Logo").GetBool("IsOpen"));
		Assert.Equal("Hide", StateOf("LevelLoader"));
		Wait(1f);
		Assert.Equal(1, EngineHost.Scene);
	}

	[Fact]
	public void Play()
	{
		Load(0);
		// Four seconds bring the menu up from the logo before Play is chosen.
		Run("wait 4", "call MainMenu OnPlaySelected");
		Assert.False(IsOpen("MainMenu"));
		Assert.Equal("Show", StateOf("LevelLoader"));
		// Half a second after the choice the menu scene is still loaded; by 1.2 s scene 2 is.
		Wait(0.5f);
		Assert.Equal(1, EngineHost.Scene);
		Wait(0.7f);
		Assert.Equal(2, EngineHost.Scene);
	}

	[Fact]
	public void SoundOnOff()
	{
		Load(1);
		AudioSource music = GameObject.Find("LevelLoader").GetComponent<AudioSource>();
		// Turning sound off must both stop the loader's music and be written to the options data,
		// which is read back from disk.
		Run("wait 1", "call MainMenu OnSound false", "wait 1.2");
		Assert.Contains("SoundToggle toggle=off", Show());
		Assert.False(music.isPlaying);
		Assert.True(DataManager.LoadOptionsData());
		Assert.False(DataManager.GetOptionsData().GetSound());
		Run("call MainMenu OnSound true", "wait 1.2");
		Assert.True(music.isPlaying);
		Assert.Equal(1f, music.volume);
		Assert.True(DataManager.LoadOptionsData() && DataManager.GetOptionsData().GetSound());
		Run("call MainMenu OnSound false", "wait 1.2");

		// Shutdown then Restart act as a new program run over the same saved data, so the off
		// setting must come back from disk.
		EngineHost.Shutdown();
		Restart();
		Load(1);
		Wait(1.2f);
		Assert.Contains("SoundToggle toggle=off", Show());
		Assert.Matches("LevelLoader sound SFX/Hud_Bgm volume=[0-9.]+ stopped", Show());
		// The game scene mutes the car, the traffic and the road sections that come in.
		Load(3);
		// The engine start sound is checked at 4 s and the running sound at 13 s after the load.
		Wait(4);
		Assert.False(Sound(Player, "SFX/engine_start").isPlaying);
		Wait(9);
		Assert.False(Sound(Player, "SFX/engine_running").isPlaying);
		Assert.Equal(0f, Sound(Player, "SFX/engine_running").volume);
		Assert.Equal(0f, Game.GetComponent<AudioSource>().volume);
		// Assert.All passes on an empty list, so this first makes sure there is traffic sound to
		// check.
		Assert.NotEmpty(Sounds("SFX/traffic"));
		Assert.All(Sounds("SFX/traffic"), s => Assert.False(s.enabled));
		Assert.All(Sounds("SFX/road"), s => Assert.False(s.enabled));

		// This time sound is turned on from the menu without a restart.
		Load(1);
		Run("call MainMenu OnSound true");
		Load(3);
		Wait(4);
		Assert.True(Sound(Player, "SFX/engine_start").isPlaying);
		Wait(9);
		Assert.True(Sound(Player, "SFX/engine_running").isPlaying && Sound(Player, "SFX/engine_running").volume > 0.5f);
		Assert.True(Game.GetComponent<AudioSource>().volume > 0f);
		Assert.All(Sounds("SFX/traffic"), s => Assert.True(s.enabled));
		// Every traffic source must be enabled, but only one road source needs to be.
		Assert.Contains(Sounds("SFX/road"), s => s.enabled);
	}

	[Fact]
	public void Quit()
	{
		Load(1);
		Run("call MainMenu OnQuitButtonSeleced");
		Assert.True(IsOpen("QuitGameWindow"));
		Assert.False(IsOpen("MainMenu"));
		Run("call QuitGameWindow OnNoSelected");
		Assert.True(IsOpen("MainMenu"));
		Assert.False(IsOpen("QuitGameWindow"));
		Run("key Escape");
		Assert.True(IsOpen("QuitGameWindow"));
		// The key exists before the answer, so the next check sees it removed by answering yes.
		Assert.True(PlayerPrefs.HasKey("RewardStatus"));
		Run("call QuitGameWindow OnYesSelected");
		Assert.False(PlayerPrefs.HasKey("RewardStatus"));
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TimedReward()
	{
		// A list whose reward is not available, then a URL that fails: the "not available" panel.
		WriteRewards("0", "0", "1", "30", "false");
		Load(1);
		Wait(0.1f);
		Assert.Equal("ShowRewardNotAvailable", StateOf("RewardWindow"));
		Run("call RewardButton ShowReward");
		Assert.Equal("ShowRewardWindow", StateOf("RewardButton"));
		Assert.False(IsOpen("MainMenu"));
		Run("call RewardWindow RewardNotAvailableOkSelected");
		Assert.Equal("ShowRewardButton", StateOf("RewardButton"));
		Assert.True(IsOpen("MainMenu"));
		// A file URL that does not exist makes the request fail; the window still shows the not
		// available panel.
		Scenes.RewardUrl = new Uri(System.IO.Path.Combine(Data, "missing.json")).AbsoluteUri;
		Load(1);
		Wait(0.1f);
		Assert.Equal("ShowRewardNotAvailable", StateOf("RewardWindow"));

		// The reward server's list: 100 coins, 1:30 away.
		Scenes.RewardUrl = DefaultRewardUrl;
		Load(1);
		Wait(0.1f);
		// Before the first tick the timer text holds no countdown.
		Assert.Equal("ShowTimeToReward", StateOf("RewardWindow"));
		Assert.Equal("NEXT REWARD", TextOf("RewardTimerText"));
		// Opened before the first tick, the window keeps one countdown, a second a tick.
		Run("call RewardButton ShowReward");
		Assert.Equal("ShowRewardWindow", StateOf("RewardButton"));
		Wait(1);
		// The 1:30 list, less one tick, reads hours:minutes:seconds without padding, 0:1:29; ten
		// more seconds give 0:1:19.
		Assert.Equal("NEXT REWARD\n<color=yellow>0:1:29</color>", TextOf("RewardTimerText"));
		Wait(10);
		Assert.Equal("NEXT REWARD\n<color=yellow>0:1:19</color>", TextOf("RewardTimerText"));

		// The next start at once, then 30 s later: the countdown goes on less the time away and a tick
		// (a second more if a clock second turned).
		foreach (int away in new[] { 0, 30 })
		{
			// Read before the shutdown; moving RewardEpoch back by away seconds makes the saved
			// start look that much earlier, as a player away that long.
			int left = SecondsLeft();
			EngineHost.Shutdown();
			PlayerPrefs.SetInt("RewardEpoch", PlayerPrefs.GetInt("RewardEpoch") - away);
			Restart();
			Load(1);
			Assert.Equal("ShowTimeToReward", StateOf("RewardWindow"));
			Wait(1.05f);
			// Example: with away 30 and 79 s left before, 1.05 s after the new start the text must
			// show 48 or 47 s left.
			Assert.InRange(left - SecondsLeft(), away + 1, away + 2);
		}

		// About 45 to 47 s remain after the two restarts, so 49.5 s outlasts the countdown and the
		// claim panel opens.
		Run("call RewardButton ShowReward", "wait 49.5");
		Assert.Equal("ShowClaimReward", StateOf("RewardWindow"));
		Assert.Contains("<color=yellow>100</color> coins", TextOf("RewardClaimText"));
		Run("call RewardWindow OnClaimRewardSelected");
		Assert.Equal("ShowClaimSuccess", StateOf("RewardWindow"));
		Run("call RewardWindow OnClaimSuccessSelected", "wait 0.1");
		// Claiming puts the 100 coins into saved player data.
		Assert.Equal(100, SavedCount(CollectibleType.Coin));
		Assert.Equal("ShowTimeToReward", StateOf("RewardWindow"));
		Assert.Equal("NEXT REWARD", TextOf("RewardTimerText"));
	}

	static int SecondsLeft()
	{
		// Example: "0:1:19<" gives 1 * 60 + 19 = 79; only an hours field of 0 matches, and a text
		// with no countdown leaves the groups empty so int.Parse throws.
		Match left = Regex.Match(TextOf("RewardTimerText"), @"0:(\d+):(\d+)<");
		return int.Parse(left.Groups[1].Value) * 60 + int.Parse(left.Groups[2].Value);
	}

	[Fact]
	public void BrowseVehicles()
	{
		SaveVehicles(VehicleName.BlueCar, VehicleName.BlueCar);
		Load(2);
		Assert.Equal("BlueCar", TextOf("VehicleName"));
		Assert.False(Active("LeftArrow"));
		Assert.True(Active("RightArrow") && Active("Go"));
		// An owned car shows its best score, 120 from SaveVehicles, where others show Buy.
		Assert.Equal("ShowScore", StateOf("Buy"));
		Assert.Equal("120", TextOf("BestScore"));

		// One step right reaches BullDozar, not owned: Go hides and the price 4000 shows.
		Run("call VehicleSelectionButton OnRightButtonPressed", "wait 0.1");
		Assert.Equal("BullDozar", TextOf("VehicleName"));
		Assert.True(Active("LeftArrow") && Active("RightArrow"));
		Assert.False(Active("Go"));
		Assert.Equal("ShowBuy", StateOf("Buy"));
		Assert.Equal("4000", TextOf("Price"));

		// Eight more steps reach Truck, the last; it is missing from the saved list yet still
		// offered at 2000, and the right arrow hides.
		for (int i = 0; i < 8; i++) Run("call VehicleSelectionButton OnRightButtonPressed");
		Wait(0.1f);
		Assert.Equal("Truck", TextOf("VehicleName"));
		Assert.Equal("2000", TextOf("Price"));
		Assert.False(Active("RightArrow"));
		Assert.True(Active("LeftArrow"));

		// Nine steps left go back to the first car.
		for (int i = 0; i < 9; i++) Run("call VehicleSelectionButton OnLeftButtonPressed");
		Wait(0.1f);
		Assert.Equal("BlueCar", TextOf("VehicleName"));
		Assert.False(Active("LeftArrow"));
		Assert.True(Active("Go"));
	}

	[Fact]
	public void BuyVehicle()
	{
		SavePlayer(500);
		Load(2);
		Transform turntable = GameObject.Find("VehicleSelection").transform;
		// BullDozar costs 4000, more than the 500 saved, so Buy opens the coin purchase menu,
		// hides the UI, halts the turntable and spends nothing.
		Run("call VehicleSelectionButton OnRightButtonPressed", "call Buy OnPurchaseButtonPressed");
		Assert.Equal("HideUI", StateOf("UI"));
		Assert.True(IsOpen("PurchaseCoinsMenu"));
		Quaternion turn = turntable.rotation;
		Wait(0.5f);
		Assert.Equal(turn, turntable.rotation);
		Assert.Equal(500, SavedCount(CollectibleType.Coin));

		// The purchase menu's OK leads to the converter, whose OK brings the UI back and the
		// turntable turns again.
		Run("call PurchaseCoinsMenu OnOkSelected", "call CoinConverterMenu OnOkSelected", "wait 0.5");
		Assert.Equal("ShowUI", StateOf("UI"));
		Assert.NotEqual(turn, turntable.rotation);
		// Four steps on from BullDozar reach GreenCar at 300.
		for (int i = 0; i < 4; i++) Run("call VehicleSelectionButton OnRightButtonPressed");
		Wait(0.1f);
		Assert.Equal("GreenCar", TextOf("VehicleName"));
		Assert.Equal("300", TextOf("Price"));
		// 500 - 300 leaves 200 on screen and on disk; the car becomes owned and selected, so Go
		// shows.
		Run("call Buy OnPurchaseButtonPressed", "wait 0.5");
		Assert.Equal("200", TextOf("Coins"));
		Assert.Equal("ShowScore", StateOf("Buy"));
		Assert.True(Active("Go"));
		Assert.Equal(200, SavedCount(CollectibleType.Coin));
		VehicleData vehicles = SavedVehicles();
		Assert.True(vehicles.GetVehiclePurchaseStatus()[VehicleName.GreenCar]);
		Assert.Equal(VehicleName.GreenCar, vehicles.GetSelectedVehicle());
	}

	[Fact]
	public void GoAndBack()
	{
		SaveVehicles(VehicleName.BlueCar, VehicleName.BlueCar, VehicleName.Bus);
		Load(2);
		// Two steps right from BlueCar reach Bus, the third car.
		Run("call VehicleSelectionButton OnRightButtonPressed", "call VehicleSelectionButton OnRightButtonPressed",
			"call VehicleSelection OnGoButtonSelected");
		Assert.Equal("Show", StateOf("LevelLoader"));
		Assert.Equal(VehicleName.Bus, SavedVehicles().GetSelectedVehicle());
		// The older saved list had no Truck entry, so this lookup would throw unless Go wrote one,
		// not owned.
		Assert.False(SavedVehicles().GetVehiclePurchaseStatus()[VehicleName.Truck]);
		Wait(1.2f);
		Assert.Equal(3, EngineHost.Scene);
		Assert.Equal(VehicleName.Bus, Player.GetComponent<Vehicle>().GetVehicleName());

		// The back button and Escape both lead from scene 2 to the menu within 1.2 s.
		Load(2);
		Run("call VehicleSelection OnBackButtonSelected", "wait 1.2");
		Assert.Equal(1, EngineHost.Scene);
		Load(2);
		Run("key Escape", "wait 1.2");
		Assert.Equal(1, EngineHost.Scene);
	}

	[Fact]
	public void StoreCoinConverter()
	{
		SavePlayer(350);
		Load(2);
		Run("call VehicleSelection OnStoreButtonSelected", "wait 0.5");
		Assert.True(IsOpen("CoinConverterMenu"));
		Assert.Equal("HideUI", StateOf("UI"));
		Assert.Equal("350", TextOf("ConverterCoins"));
		Assert.Equal("100", TextOf("ConverterShieldPackPrice"));
		// A shield pack costs 100 and gives 5: 350 becomes 250.
		Run("call CoinConverterMenu OnShieldSelected", "wait 0.5");
		Assert.Equal("250", TextOf("ConverterCoins"));
		Assert.Equal("5", TextOf("ConverterShield"));
		Assert.Equal(250, SavedCount(CollectibleType.Coin));
		Assert.Equal(5, SavedCount(CollectibleType.Shield));
		// An exploder pack costs 150 and gives 3: 250 becomes 100.
		Run("call CoinConverterMenu OnExploderSelected", "wait 0.5");
		Assert.Equal("100", TextOf("ConverterCoins"));
		Assert.Equal("3", TextOf("ConverterExploder"));
		Assert.Equal(3, SavedCount(CollectibleType.Exploder));
		Run("call CoinConverterMenu OnOkSelected");
		Assert.False(IsOpen("CoinConverterMenu"));
		Assert.Equal("ShowUI", StateOf("UI"));
		// Reopened on the same visit, the store holds the pack bought, and the next one adds to it.
		Run("call VehicleSelection OnStoreButtonSelected", "wait 0.5");
		Assert.Equal("5", TextOf("ConverterShield"));
		Assert.Equal("3", TextOf("ConverterExploder"));
		Run("call CoinConverterMenu OnShieldSelected", "wait 0.5");
		Assert.Equal("10", TextOf("ConverterShield"));
		Assert.Equal(10, SavedCount(CollectibleType.Shield));
		// The shield pack before took the last 100 coins, so this one cannot be paid and the coin
		// purchase menu opens; its OK goes back to the converter.
		Run("call CoinConverterMenu OnShieldSelected");
		Assert.True(IsOpen("PurchaseCoinsMenu"));
		Run("call PurchaseCoinsMenu OnOkSelected");
		Assert.True(IsOpen("CoinConverterMenu"));

		// In the game, from the pause menu; OK goes back to it.
		SavePlayer(150, 5, 3);
		StartGame();
		Run("call Pause OnPressed", "call PauseMenu OnStoreSelected", "call CoinConverterMenu OnExploderSelected", "wait 0.5");
		Assert.Equal("0", TextOf("ConverterCoins"));
		Assert.Equal("6", TextOf("ExploderCount"));
		Run("call CoinConverterMenu OnOkSelected");
		Assert.True(IsOpen("PauseMenu"));
		Assert.Equal(0, SavedCount(CollectibleType.Coin));
		Assert.Equal(6, SavedCount(CollectibleType.Exploder));
	}

	[Fact]
	public void CoinBags()
	{
		SavePlayer(250);
		Load(2);
		Run("call VehicleSelection OnStoreButtonSelected", "call CoinConverterMenu OnPurchaseCoinsSelected", "wait 0.5");
		Assert.True(IsOpen("PurchaseCoinsMenu"));
		Assert.Equal("250", TextOf("CoinBagMenuCoins"));
		Assert.Equal(new[] { "500", "2500", "5000", "50000" }, Enumerable.Range(1, 4).Select(i => TextOf("CoinBag" + i + "Coins")));
		Assert.Equal(new[] { "$1", "$4", "$7", "$50" }, Enumerable.Range(1, 4).Select(i => TextOf("CoinBag" + i + "Price")));
		// Restart sets billing to answer unpaid, so the bag adds nothing: 250 stays on screen and
		// on disk, and the log records the answer.
		Run("call PurchaseCoinsMenu OnCoinBag1Selected", "wait 0.5");
		Assert.Contains("billing answered unpaid", Log.ToString());
		Assert.Equal("250", TextOf("CoinBagMenuCoins"));
		Assert.Equal("250", TextOf("Coins"));
		Assert.Equal(250, SavedCount(CollectibleType.Coin));
		Run("call PurchaseCoinsMenu OnOkSelected");
		Assert.False(IsOpen("PurchaseCoinsMenu"));
		Assert.True(IsOpen("CoinConverterMenu"));
	}

	[Fact]
	public void GameStart()
	{
		// No frame runs yet, so the camera's start is read before any update moves it.
		EngineHost.LoadScene(3);
		Vector3 cameraStart = CameraPosition;
		EngineHost.Frame();
		Assert.Equal(GameState.GameNotStarted, State);
		Assert.False(Player.activeSelf);
		AudioSource music = Game.GetComponent<AudioSource>();
		Wait(1f);
		Assert.True(CameraPosition.z > Player.transform.position.z + 10, "the camera does not circle the car");
		Assert.True(WaitFor(() => Active("PlayerParts(Clone)"), 0.5f), "the car is not built from its box parts");
		// Brings Time.time to 2.2 s, whatever time WaitFor took.
		Wait(2.2f - Time.time);
		Assert.Equal(GameState.GameReady, State);
		Assert.Equal("Count", StateOf("StartCounter"));
		Assert.True((cameraStart - CameraPosition).magnitude < 0.01f, "the camera is not back where it began");
		// At 3.7 s the car is shown in place of its parts and the music is still at volume 0.
		Wait(1.5f);
		Assert.True(Player.activeSelf);
		Assert.False(Active("PlayerParts(Clone)"));
		Assert.Equal(0f, music.volume);
		// At 5.2 s the counter says Go and play has started; a second later the music is audible.
		Wait(1.5f);
		Assert.Equal("Go", StateOf("StartCounter"));
		Assert.Equal(GameState.GameStarted, State);
		Wait(1f);
		Assert.True(music.isPlaying && music.volume > 0.04f);
	}

	[Fact]
	public void Driving()
	{
		// On the Windows platform the on-screen arrows are hidden and the keyboard steers.
		Environment.SetEnvironmentVariable("GAME_PLATFORM", "WindowsPlayer");
		// 99 shields, which the Shield test shows absorbing hits, keep the run going.
		SavePlayer(0, 99);
		StartGame();
		Assert.False(Active("LeftArrowButton") || Active("RightArrowButton"));
		PlayerVehicleController car = Game.GetPlayerVehicleController();
		Run("hold LeftArrow", "wait 3");
		float x = Player.transform.position.x;
		Assert.InRange(x, -20f, -17f);
		// Held one more second, x is unchanged to two decimal places, so the car stops there.
		Run("wait 1", "release LeftArrow", "wait 0.1");
		Assert.Equal(x, Player.transform.position.x, 2);
		Run("hold RightArrow", "wait 1", "release RightArrow");
		Assert.True(Player.transform.position.x > x + 2);
		// Speed starts at 1.2 and is above 1.3 once more than 10 s have passed.
		Assert.Equal(1.2f, car.GetSpeed());
		Wait(7);
		Assert.True(car.GetSpeed() > 1.3f, "no speed step at 10 s");

		// Three road sections, with traffic and collectibles among them, while the main ground has
		// moved below z -500.
		List<Ground> sections = UnityEngine.Object.FindObjectsOfType<Ground>().ToList();
		Assert.Equal(3, sections.Count);
		Assert.Contains(sections, s => Holds<CivilianVehicleController>(s));
		Assert.Contains(sections, s => Holds<CollectibleController>(s));
		Assert.True(Game.groundController.GetMainGround().position.z < -500);
	}

	[Fact]
	public void Score()
	{
		StartGame();
		int atGo = Hud(UIElement.Score);
		// The score has risen by 7 after 1.3 s and by 14 after 2.3 s.
		Wait(1.3f);
		Assert.Equal((atGo + 7).ToString(), TextOf("ScoreCount"));
		Wait(1);
		Assert.Equal((atGo + 14).ToString(), TextOf("ScoreCount"));
		// Passing a car in the next lane shows close points, which the next interval adds.
		Assert.True(WaitFor(() => AnimatorOf("ClosePoints").GetBool("Show"), 20), "no close pass");
		int score = Hud(UIElement.Score);
		float speed = Game.GetPlayerVehicleController().GetSpeed();
		Assert.True(WaitFor(() => Hud(UIElement.Score) != score, 1.1f));
		// Example: at speed 1.2 the rise must exceed (int)(1.2 * 1.2 * 5) = 7.
		Assert.True(Hud(UIElement.Score) - score > (int)(speed * speed * 5), "no close points added");
		Assert.NotEqual("0", TextOf("ClosePointsCount"));
	}

	[Fact]
	public void Collectibles()
	{
		SavePlayer(0, 50);
		StartGame();
		// The right lane meets coins and exploders within 25 s, and 50 shields keep the run going.
		SteerRight();
		Wait(25);
		Assert.Equal(GameState.GameStarted, State);
		int coins = Hud(UIElement.Coins), exploders = Hud(UIElement.Exploder);
		Assert.True(coins > 0 && exploders > 0, "no coin or exploder picked up");
		Run("call Pause OnPressed", "call PauseMenu OnEndGameSelected", "wait 0.5");
		Assert.Equal(coins.ToString(), TextOf("CoinsCount"));
		// The scoreboard shows a coin multiplier of 1 and the counts picked up.
		Assert.Equal("1 x " + coins + " = ", TextOf("CoinMultiple"));
		Assert.Equal(coins.ToString(), TextOf("CoinValue"));
		Assert.Equal("1 x " + exploders + " = ", TextOf("ExploderMultiple"));
	}

	[Fact]
	public void Shield()
	{
		SavePlayer(0, 2);
		StartGame();
		PlayerVehicleController car = Game.GetPlayerVehicleController();
		Assert.True(car.IsShieldActive());
		SteerRight();
		// Each hit takes one shield; with one left the shield stays active and play goes on, the
		// next hit turns it off, and a third ends the game.
		Assert.True(WaitFor(() => Hud(UIElement.Shield) < 2, 30), "no hit");
		Assert.Equal(1, Hud(UIElement.Shield));
		Assert.Equal(GameState.GameStarted, State);
		Assert.True(car.IsShieldActive());
		Assert.Equal("Show", StateOf("GameController"));
		Assert.True(WaitFor(() => Hud(UIElement.Shield) < 1, 30), "no second hit");
		Assert.Equal(GameState.GameStarted, State);
		Assert.False(car.IsShieldActive());
		Assert.True(WaitFor(() => State == GameState.GameOver, 30), "no third hit");
	}

	[Fact]
	public void Exploder()
	{
		SavePlayer(0, 0, 1);
		StartGame();
		Assert.True(WaitFor(() => NearTraffic().Count > 0, 20), "no traffic");
		List<CivilianVehicleController> traffic = NearTraffic();
		Run("call Exploder OnPressed", "wait 0.05");
		// Destroyed Unity objects compare equal to null, so every nearby civilian car was
		// destroyed and left parts behind.
		Assert.All(traffic, c => Assert.True(c == null));
		Assert.True(Active("TrafficParts(Clone)"));
		Assert.Equal(0, Hud(UIElement.Exploder));

		Assert.True(WaitFor(() => NearTraffic().Count > 0, 20), "no more traffic");
		traffic = NearTraffic();
		// With no exploder left, pressing again leaves traffic alone.
		Run("call Exploder OnPressed", "wait 0.05");
		Assert.All(traffic, c => Assert.True(c != null));
		Assert.Equal(0, Hud(UIElement.Exploder));
	}

	[Fact]
	public void CrashAndGameOver()
	{
		StartGame();
		float start = Time.time;
		SteerRight();
		Wait(0.5f);
		// Half a second after the tap the car sits in the right lane, x between 3.3 and 3.9.
		Assert.InRange(Player.transform.position.x, 3.3f, 3.9f);
		Assert.True(WaitFor(() => State == GameState.GameOver, 30), "no crash");
		// Play time since Go, to one decimal, as the scoreboard prints it.
		string playTime = (Time.time - start).ToString("0.0") + " secs";
		Assert.False(Player.activeSelf);
		Assert.True(Active("PlayerParts(Clone)"));
		Wait(0.5f);
		int score = Hud(UIElement.Score), coins = Hud(UIElement.Coins);
		Assert.True(score > 0);
		Assert.Equal("OpenDelayed", StateOf("ScoreBoard"));
		Assert.Equal("1 x " + coins + " = ", TextOf("CoinMultiple"));
		Assert.Equal(playTime, TextOf("TimeValue"));
		Assert.Equal(score.ToString(), TextOf("CurrentScoreValue"));
		// On this first run the score is also the high score, so the new high score mark shows.
		Assert.Equal(score.ToString(), TextOf("HighScoreValue"));
		Assert.True(AnimatorOf("NewHighScore").GetBool("Show"));
		Assert.Equal("BlueCar", GameObject.Find("VehicleImage").GetComponent<Image>().sprite.name);
		Assert.Equal(coins, SavedCount(CollectibleType.Coin));
		// Coins and the score are saved, the score as BlueCar's best.
		Assert.Equal(score, SavedVehicles().GetVehicleScores()[VehicleName.BlueCar]);
		Assert.Contains("interstitial ad would show", Log.ToString());
	}

	[Fact]
	public void Pause()
	{
		StartGame();
		Run("call Pause OnPressed");
		Assert.Equal(GameState.GamePaused, State);
		Assert.True(IsOpen("PauseMenu"));
		Assert.False(GameObject.Find("RightArrowButton").GetComponent<Button>().interactable);
		// While paused the main ground's z stays put.
		float z = Game.groundController.GetMainGround().position.z;
		Wait(0.5f);
		Assert.Equal(z, Game.groundController.GetMainGround().position.z);
		Run("call PauseMenu OnResumeSelected");
		Assert.Equal(GameState.GameStarted, State);
		Assert.False(IsOpen("PauseMenu"));
		Assert.True(GameObject.Find("RightArrowButton").GetComponent<Button>().interactable);

		// Escape toggles the pause menu like the buttons.
		Run("key Escape");
		Assert.Equal(GameState.GamePaused, State);
		Assert.True(IsOpen("PauseMenu"));
		Run("key Escape");
		Assert.Equal(GameState.GameStarted, State);
		Assert.False(IsOpen("PauseMenu"));

		Run("call Pause OnPressed", "call PauseMenu OnStoreSelected");
		Assert.True(IsOpen("CoinConverterMenu"));
		// Escape closes the top menu first: the purchase menu, then the converter, back to the
		// still paused pause menu.
		Run("call CoinConverterMenu OnPurchaseCoinsSelected", "key Escape");
		Assert.True(IsOpen("CoinConverterMenu"));
		Assert.False(IsOpen("PurchaseCoinsMenu"));
		Run("key Escape");
		Assert.False(IsOpen("CoinConverterMenu"));
		Assert.True(IsOpen("PauseMenu"));
		Assert.Equal(GameState.GamePaused, State);

		Run("call PauseMenu OnEndGameSelected");
		Assert.Equal(GameState.GameOver, State);
		Assert.False(IsOpen("PauseMenu"));
		Assert.Equal("OpenDelayed", StateOf("ScoreBoard"));
	}

	[Fact]
	public void ScoreBoard()
	{
		StartGame();
		// Play again reloads scene 3 with a fresh count and a scoreboard in no state.
		Run("call Pause OnPressed", "call PauseMenu OnEndGameSelected", "wait 0.5", "call PlayAgain OnReleased");
		Assert.Equal("Show", StateOf("LevelLoader"));
		Wait(1.2f);
		Assert.Equal(3, EngineHost.Scene);
		Assert.Equal(GameState.GameNotStarted, State);
		Assert.Equal("", StateOf("ScoreBoard"));
		Assert.True(WaitFor(() => State == GameState.GameStarted, 6));
		// End game goes back to the menu scene.
		Run("call Pause OnPressed", "call PauseMenu OnEndGameSelected", "wait 0.5", "call EndGame OnReleased", "wait 1.2");
		Assert.Equal(1, EngineHost.Scene);
	}

	[Fact]
	public void Share()
	{
		StartGame();
		// Share closes the scoreboard and opens the post panel with a screenshot image.
		Run("call Pause OnPressed", "call PauseMenu OnEndGameSelected", "wait 0.5", "call ScoreBoard OnShareSelected", "wait 0.1");
		Assert.Equal("ShowFBShare", StateOf("FBShare"));
		Assert.Equal("Close", StateOf("ScoreBoard"));
		Assert.NotNull(GameObject.Find("PostImage").GetComponent<Image>().sprite);
		// Cancel reopens the scoreboard with Share still shown.
		Run("call FBShare OnCancelSelected");
		Assert.Equal("HideFBShare", StateOf("FBShare"));
		Assert.Equal("OpenImmediate", StateOf("ScoreBoard"));
		Assert.True(Active("Share"));

		// Posting logs the screenshot, size and text, reopens the scoreboard and hides Share.
		Run("call ScoreBoard OnShareSelected", "wait 0.1", "call FBShare OnPostSelected");
		Assert.Contains("would post current_screenshot.jpeg (1280x720) to FACEBOOK: Beat my score on the road! " +
			"https://play.google.com/store/apps/details?id=com.example.crossydrive", Log.ToString());
		Assert.Equal("HideFBShare", StateOf("FBShare"));
		Assert.Equal("OpenImmediate", StateOf("ScoreBoard"));
		Assert.False(Active("Share"));
	}

	[Fact]
	public void Facebook()
	{
		// The base logs out of Facebook, so the scene starts signed out.
		Load(3);
		Assert.True(Active("SignIn"));
		Assert.False(Active("SignedIn"));
		Run("call FBHolder SignIn", "wait 0.1");
		Assert.False(Active("SignIn"));
		Assert.True(Active("SignedIn"));
		// Like, invite and sign out are logged, and afterwards the profile is logged out.
		Run("call FBHolder FBLike", "call FBHolder FBInvite", "call FBHolder SignOut");
		Assert.Contains("would like page outlawracergame on FACEBOOK", Log.ToString());
		Assert.Contains("would send an invite on FACEBOOK", Log.ToString());
		Assert.Contains("would sign out of FACEBOOK", Log.ToString());
		Assert.False(Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.FACEBOOK));
	}
}
