// The rules the jobs rest on: score and near-miss arithmetic, coin spending, vehicle data and high
// scores, the reward countdown, the spawner's limits, the store's answers and saved data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{

	[Fact]
	public void ScoreIntervalAddsSpeedSquaredAndNearMissPoints()
	{
		Load(3);
		// Civilian traffic stays off so that the near-miss flags set by the frame callbacks are
		// the only near misses.
		Game.groundController.spawnCivilianVehicles = false; // the near misses are the test's own
		Assert.True(WaitFor(() => State == GameState.GameStarted, 7));
		GameController game = Game;
		PlayerVehicleController car = game.GetPlayerVehicleController();
		// This is declared outside the lambda so that the assertion after an interval can read how
		// many frames it took.
		int frames = 0;
		// Runs to the next score change at speed 1.5; returns the points it added.
		Func<Action<int>, int> interval = eachFrame =>
		{
			int before = Hud(UIElement.Score);
			// The 200-frame cap ends a run in which the score never changes. It then returns 0, so
			// the assertion fails instead of hanging.
			for (frames = 0; Hud(UIElement.Score) == before && frames < 200; frames++)
			{
				car.SetSpeed(1.5f);
				// The callback gets the frame index within the interval, so it can raise a flag
				// for just the first few frames.
				eachFrame?.Invoke(frames);
				EngineHost.Frame();
			}
			return Hud(UIElement.Score) - before;
		};
		// The first interval is measured from wherever the game's own interval stood at load, so
		// its points and length are not checked.
		interval(null);
		Assert.Equal(11, interval(null)); // (int)(1.5 * 1.5 * 5)
		// An interval of 60 or 61 frames lets the test time the near-miss windows below against
		// whole frames.
		Assert.InRange(frames, 60, 61);
		// Close for 10 frames: 1 a frame; too close for 5 frames: 3 a frame; shown before counting.
		Assert.Equal(11 + 10, interval(i => game.PlayerCloseToCivilian = i < 10));
		// The HUD shows 9 while 10 points are added, one frame short of the count.
		Assert.Equal(9, Hud(UIElement.ClosePoints));
		// Too close for 5 frames at 3 points each gives 15. The HUD's 12 is again one frame (3
		// points) behind.
		Assert.Equal(11 + 15, interval(i => game.PlayerTooCloseToCivilian = i < 5));
		Assert.Equal(12, Hud(UIElement.TooClosePoints));
		// A pass still going on at the interval loses its points, and the counts start again.
		Assert.Equal(11, interval(i => game.PlayerCloseToCivilian = true));
		// A plain interval straight after gives the base 11 again, so nothing from the unfinished
		// pass carries over.
		Assert.Equal(11, interval(null));
	}

	[Fact]
	public void ConverterSpendsCoinsOnlyWhenEnough()
	{
		// Selection screen: a pack dearer than the coins held opens the coin bags; the exact price spends all.
		SavePlayer(100);
		Load(2);
		// The exploder pack costs more than 100 coins, so the coin-bag menu opens and the exploder
		// count stays at 0.
		Run("call VehicleSelection OnStoreButtonSelected", "call CoinConverterMenu OnExploderSelected", "wait 0.5");
		Assert.True(IsOpen("PurchaseCoinsMenu"));
		Assert.Equal("100", TextOf("Coins"));
		Assert.Equal("0", TextOf("ConverterExploder"));
		// The shield pack costs exactly 100. It empties the coins and saves 5 shields.
		Run("call PurchaseCoinsMenu OnOkSelected", "call CoinConverterMenu OnShieldSelected", "wait 0.5");
		Assert.Equal("0", TextOf("Coins"));
		Assert.Equal(0, SavedCount(CollectibleType.Coin));
		Assert.Equal(5, SavedCount(CollectibleType.Shield));

		// In the game: the same limits, with no coins at all the last case.
		SavePlayer(100);
		StartGame();
		PlayerVehicleController car = Game.GetPlayerVehicleController();
		Assert.False(car.IsShieldActive());
		Run("call Pause OnPressed", "call PauseMenu OnStoreSelected", "call CoinConverterMenu OnExploderSelected");
		Assert.True(IsOpen("PurchaseCoinsMenu"));
		Assert.Equal(100, Hud(UIElement.Coins));
		Assert.Equal(0, Hud(UIElement.Exploder));
		Run("call PurchaseCoinsMenu OnOkSelected", "call CoinConverterMenu OnShieldSelected");
		Assert.True(IsOpen("CoinConverterMenu"));
		Assert.Equal(0, Hud(UIElement.Coins));
		Assert.Equal(5, Hud(UIElement.Shield));
		// Buying shields in the game also turns the shield on for the car right away.
		Assert.True(car.IsShieldActive());
		// With 0 coins left, even the pack bought a moment ago opens the coin bags, and the shield
		// count stays at 5.
		Run("call CoinConverterMenu OnShieldSelected");
		Assert.True(IsOpen("PurchaseCoinsMenu"));
		Assert.Equal(5, Hud(UIElement.Shield));
	}

	[Fact]
	public void VehicleDataKeepsOneEntryPerVehicleAndTheBestScore()
	{
		Load(2);
		Run("call VehicleSelection OnGoButtonSelected", "wait 1.2");
		Assert.True(WaitFor(() => State == GameState.GameStarted, 7));
		// About three seconds of driving give the first run a score that beats the empty record.
		Run("wait 3", "call Pause OnPressed", "call PauseMenu OnEndGameSelected", "wait 0.5");
		int best = Hud(UIElement.Score);
		Assert.True(AnimatorOf("NewHighScore").GetBool("Show"));
		List<VehicleData.VehicleDetails> saved = SavedVehicles().GetVehicleDetailsList();
		// There are 10 entries, so ending a game updates the BlueCar entry in place rather than
		// adding another one.
		Assert.Equal(10, saved.Count);
		Assert.Equal(best, saved.Single(d => d.GetVehicleName() == VehicleName.BlueCar).GetScore());

		// A lower score leaves the best as it was.
		Run("call PlayAgain OnReleased", "wait 1.2");
		Assert.True(WaitFor(() => State == GameState.GameStarted, 7));
		// With no wait before ending, this run scores below the first.
		Run("call Pause OnPressed", "call PauseMenu OnEndGameSelected", "wait 0.5");
		Assert.True(Hud(UIElement.Score) < best);
		Assert.False(AnimatorOf("NewHighScore").GetBool("Show"));
		// The high-score label keeps the earlier best rather than this run's score.
		Assert.Equal(best.ToString(), TextOf("HighScoreValue"));
		saved = SavedVehicles().GetVehicleDetailsList();
		Assert.Equal(10, saved.Count);
		Assert.Equal(best, saved.Single(d => d.GetVehicleName() == VehicleName.BlueCar).GetScore());
	}

	[Fact]
	public void RewardCountdownBorrowsAndCountsTheTimeAway()
	{
		WriteRewards("1", "0", "0", "1");
		Load(1);
		Wait(1.05f);
		// After about one second the countdown reads a whole day with zero hours, minutes and
		// seconds.
		Assert.Equal("NEXT REWARD\n<color=yellow>1 days 0:0:0</color>", TextOf("RewardTimerText"));
		Wait(1);
		// One more second borrows from the day and gives 23:59:59.
		Assert.Equal("NEXT REWARD\n<color=yellow>23:59:59</color>", TextOf("RewardTimerText"));
		Assert.Equal("ShowTimeToReward", StateOf("RewardWindow"));

		// The countdown reaches the claim on the tick after 0:0:0, not before.
		WriteRewards("0", "0", "0", "2");
		// The prefs are cleared so that the earlier countdown's stored values do not carry into
		// this load.
		PlayerPrefs.DeleteAll();
		Load(1);
		// At 2.9 seconds the countdown from 2 is at or just past 0:0:0 and still shows the timer.
		// At 3.1 seconds the next tick has turned it into the claim.
		Wait(2.9f);
		Assert.Equal("ShowTimeToReward", StateOf("RewardWindow"));
		Wait(0.2f);
		Assert.Equal("ShowClaimReward", StateOf("RewardWindow"));

		// Away for longer than the time left: the claim is offered at the next start.
		WriteRewards("0", "0", "1", "0");
		PlayerPrefs.DeleteAll();
		Load(1);
		Wait(1.1f);
		EngineHost.Shutdown();
		// While the engine is stopped, the stored epoch is moved back 70 seconds, more than the
		// minute left. On restart, the countdown counts that time away as already passed.
		PlayerPrefs.SetInt("RewardEpoch", PlayerPrefs.GetInt("RewardEpoch") - 70);
		Restart();
		Load(1);
		Assert.Equal("ShowClaimReward", StateOf("RewardWindow"));
		// The claim panel names 100 coins, the amount that later raises the saved coins from 200
		// to 300.
		Assert.Contains("<color=yellow>100</color>", TextOf("RewardClaimText"));
	}

	[Fact]
	public void ABadRewardListShowsNotAvailable()
	{
		string path = System.IO.Path.Combine(Data, "rewards.json");
		// The reward list is read from a local file through a file URI, so the test controls the
		// exact text the reward window receives.
		Scenes.RewardUrl = new Uri(path).AbsoluteUri;
		// Both texts, one that is not a list at all and this one-entry list, must end in the
		// not-available state.
		foreach (string list in new[] { "not a list", "[{\"type\":\"DAILY_REWARD\",\"coins\":\"100\",\"available\":\"true\"}]" })
		{
			System.IO.File.WriteAllText(path, list);
			Load(1);
			Wait(0.1f);
			Assert.Equal("ShowRewardNotAvailable", StateOf("RewardWindow"));
		}
	}

	/// <summary>A typed tap that no button a player can tap now is wired to: an error, and nothing changes.</summary>
	static void Refused(string command)
	{
		// The command's output is captured so the error prefix can be checked.
		System.IO.StringWriter output = new System.IO.StringWriter();
		Commands.Run(command, output);
		Assert.StartsWith("error:", output.ToString());
	}

	[Fact]
	public void TapsThatGuardPurchasesAreRefused()
	{
		// A vehicle bought cannot be charged again; one not owned cannot be played; coins come only from billing.
		SavePlayer(500);
		Load(2);
		// Five presses to the right reach a vehicle that 500 coins can buy. The one purchase
		// leaves the 200 checked below.
		for (int i = 0; i < 5; i++) Run("call VehicleSelectionButton OnRightButtonPressed");
		Run("call Buy OnPurchaseButtonPressed");
		Refused("call Buy OnPurchaseButtonPressed");
		// A coin grant typed by hand is refused, so it adds nothing to the saved coins.
		Refused("call VehicleSelection CoinsPurchaseSucceededCallback 50000");
		Run("call VehicleSelectionButton OnRightButtonPressed");
		// One more press moves to a vehicle that is not owned. Go is refused, and the scene is
		// still 2 after the delay that a real start would take.
		Refused("call VehicleSelection OnGoButtonSelected");
		Wait(1.2f);
		Assert.Equal(2, EngineHost.Scene);
		Assert.Equal(200, SavedCount(CollectibleType.Coin));

		// A reward claimed once cannot be claimed again from the countdown's panel.
		WriteRewards("0", "0", "0", "1");
		Load(1);
		// A one-second countdown has passed by 2.1 seconds, so the claim is offered and taken.
		Run("call RewardButton ShowReward", "wait 2.1", "call RewardWindow OnClaimRewardSelected");
		// A new countdown is written before the success panel closes, so the window returns to the
		// timer.
		WriteRewards("0", "0", "1", "30");
		Run("call RewardWindow OnClaimSuccessSelected", "wait 0.1", "call RewardButton ShowReward");
		Assert.Equal("ShowTimeToReward", StateOf("RewardWindow"));
		Refused("call RewardWindow OnClaimRewardSelected");
		Refused("call RewardWindow OnClaimSuccessSelected");
		// The one claim adds 100 coins to the 200 left after the vehicle purchase.
		Assert.Equal(300, SavedCount(CollectibleType.Coin));
	}

	/// <summary>
	/// Builds a ground section with a Spawns child holding the given number of spawn points. The
	/// private fields are set through Scenes.Set to the point count, the most pickups allowed and
	/// the Spawns transform.
	/// </summary>
	static GameObject Section(int points, int most)
	{
		GameObject section = new GameObject("Section"), spawns = new GameObject("Spawns");
		spawns.transform.parent = section.transform;
		for (int i = 1; i <= points; i++)
		{
			GameObject point = new GameObject("Spawn" + i);
			point.transform.parent = spawns.transform;
			// The points sit 3 units apart along x, so each copy's x position tells which point it
			// took.
			point.transform.localPosition = new Vector3(i * 3, 0, 0);
		}
		Ground ground = section.AddComponent<Ground>();
		Scenes.Set(ground, "collectibleSPCount", points);
		Scenes.Set(ground, "collectibleSCount", most);
		Scenes.Set(ground, "collectibleSpawnPositionList", spawns.transform);
		return section;
	}

	static List<Transform> Spawned(GameObject section)
	{
		// Only direct children carrying a CollectibleController are counted, so the Spawns holder
		// is left out.
		return section.transform.Cast<Transform>().Where(t => t.GetComponent<CollectibleController>() != null).ToList();
	}

	[Fact]
	public void SpawnerKeepsThePrefabLimits()
	{
		GameObject prefabs = new GameObject("Prefabs");
		// The prefab parent is inactive, so the templates under it stay inactive in the scene.
		prefabs.SetActive(false);
		Func<int, int, GameObject> prefab = (perSequence, fromSequence) =>
		{
			GameObject p = new GameObject("Pickup");
			p.transform.parent = prefabs.transform;
			CollectibleController c = p.AddComponent<CollectibleController>();
			c.SpawnLimitPerSequence = perSequence;
			c.SpawnSequenceLimit = fromSequence;
			return p;
		};

		Spawner twoPerSequence = new Spawner(new List<GameObject> { prefab(2, -1) }, SpawnType.Collectible);
		GameObject section = Section(4, 4);
		twoPerSequence.SpawnObjects(section);
		// A limit of 2 per sequence fills only 2 of the 4 points.
		Assert.Equal(2, Spawned(section).Count);
		twoPerSequence.SpawnObjects(section = Section(4, 4));
		// A second section in the same sequence gets nothing, so the limit counts across sections.
		Assert.Empty(Spawned(section));
		// Moving to sequence 1 starts the count again, and the next section gets 2.
		twoPerSequence.UpdateSequence(1);
		twoPerSequence.SpawnObjects(section = Section(4, 4));
		Assert.Equal(2, Spawned(section).Count);

		Spawner fromSequenceTwo = new Spawner(new List<GameObject> { prefab(-1, 2) }, SpawnType.Collectible);
		fromSequenceTwo.UpdateSequence(1);
		fromSequenceTwo.SpawnObjects(section = Section(4, 3));
		// A pickup allowed from sequence 2 on spawns nothing in sequence 1.
		Assert.Empty(Spawned(section));
		fromSequenceTwo.UpdateSequence(2);
		fromSequenceTwo.SpawnObjects(section = Section(4, 3));
		List<Transform> copies = Spawned(section);
		// In sequence 2 it fills up to the section's maximum of 3, not all 4 points.
		Assert.Equal(3, copies.Count);
		List<Vector3> points = section.transform.GetChild(0).Cast<Transform>().Select(t => t.position).ToList();
		Assert.All(copies, c => Assert.Contains(c.position, points));
		// The copies sit on three different points, never two on the same one.
		Assert.Equal(3, copies.Select(c => c.position.x).Distinct().Count());
	}

	[Fact]
	public void StoreAddsABagsCoinsOnlyWhenPaid()
	{
		// In the game: unpaid changes nothing, paid adds the bag to the HUD and the saved coins.
		SavePlayer(200);
		StartGame();
		Run("call Pause OnPressed", "call PauseMenu OnStoreSelected", "call CoinConverterMenu OnPurchaseCoinsSelected",
			"call PurchaseCoinsMenu OnCoinBag1Selected", "wait 0.5");
		// Without a paid answer the coin count stays at 200.
		Assert.Equal("200", TextOf("CoinsCount"));
		Soomla.Store.Billing.AnswerPaid = true;
		Run("call PurchaseCoinsMenu OnCoinBag1Selected", "wait 0.5");
		// Bag 1 adds 500 to the 200 held.
		Assert.Equal("700", TextOf("CoinBagMenuCoins"));
		Assert.Equal("700", TextOf("CoinsCount"));
		Assert.Equal(700, SavedCount(CollectibleType.Coin));

		// On the selection screen.
		SavePlayer(100);
		Load(2);
		Run("call VehicleSelection OnStoreButtonSelected", "call CoinConverterMenu OnPurchaseCoinsSelected",
			"call PurchaseCoinsMenu OnCoinBag2Selected", "wait 0.5");
		// Bag 2 adds 2500 to the 100 held.
		Assert.Equal("2600", TextOf("CoinBagMenuCoins"));
		Assert.Equal("2600", TextOf("Coins"));
		Assert.Equal(2600, SavedCount(CollectibleType.Coin));
	}

	[Fact]
	public void SavedDataRoundTrips()
	{
		// With nothing saved yet, each of the three loads reports false.
		Assert.False(DataManager.LoadPlayerData() || DataManager.LoadVehicleData() || DataManager.LoadOptionsData());
		SavePlayer(12, 3, 4);
		// The data is cleared from memory so that the load must read it back from storage.
		DataManager.SetPlayerData(null);
		Assert.True(DataManager.LoadPlayerData());
		Assert.Equal(new Dictionary<CollectibleType, int> { { CollectibleType.Coin, 12 }, { CollectibleType.Shield, 3 }, { CollectibleType.Exploder, 4 } },
			DataManager.GetPlayerData().GetCollectiblesCount());

		VehicleData vehicles = new VehicleData();
		vehicles.SetVehicleDetailsList(new List<VehicleData.VehicleDetails> {
			new VehicleData.VehicleDetails(VehicleName.GreenCar, true, 450), new VehicleData.VehicleDetails(VehicleName.Bus, false, 300) });
		vehicles.SetSelectedVehicle(VehicleName.GreenCar);
		DataManager.SetVehicleData(vehicles);
		DataManager.SaveVehicleData();
		DataManager.SetVehicleData(null);
		Assert.True(DataManager.LoadVehicleData());
		vehicles = DataManager.GetVehicleData();
		Assert.Equal(VehicleName.GreenCar, vehicles.GetSelectedVehicle());
		Assert.Equal(new Dictionary<VehicleName, bool> { { VehicleName.GreenCar, true }, { VehicleName.Bus, false } }, vehicles.GetVehiclePurchaseStatus());
		// The Bus was saved with 300 but not bought, and its score comes back as 0. Only the owned
		// GreenCar keeps its score.
		Assert.Equal(new Dictionary<VehicleName, int> { { VehicleName.GreenCar, 450 }, { VehicleName.Bus, 0 } }, vehicles.GetVehicleScores());

		DataManager.SetOptionsData(new OptionsData(false));
		DataManager.SaveOptionsData();
		DataManager.SetOptionsData(null);
		Assert.True(DataManager.LoadOptionsData());
		Assert.False(DataManager.GetOptionsData().GetSound());
	}
}
