// The tests' shared base: a fresh saved-data folder per test, the engine reset, the scenes
// registered, a fixed random seed, and helpers that look at the game as a player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected const int Seed = 7;
	protected static readonly string DefaultRewardUrl = Scenes.RewardUrl;
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected StringWriter Log;

	protected GameTest()
	{
		Directory.CreateDirectory(Data);
		Environment.SetEnvironmentVariable("GAME_DATA", Data);
		Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
		EngineHost.Log = TextWriter.Null;
		Soomla.Profile.SoomlaProfile.Logout(Soomla.Profile.Provider.FACEBOOK);
		Restart();
	}

	/// <summary>A program start: the engine reset over the same saved data.</summary>
	protected void Restart()
	{
		EngineHost.Reset();
		EngineHost.Log = Log = new StringWriter();
		Scenes.Register();
		UnityEngine.Random.InitState(Seed);
		Soomla.Store.Billing.AnswerPaid = false;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		EngineHost.Log = TextWriter.Null;
		Soomla.Store.Billing.AnswerPaid = false;
		Scenes.RewardUrl = DefaultRewardUrl;
		Environment.SetEnvironmentVariable("GAME_DATA", null);
		Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}

	protected static void Load(int scene)
	{
		EngineHost.LoadScene(scene);
		EngineHost.Frame();
	}

	/// <summary>Typed commands, as a player types them; any error fails the test.</summary>
	protected static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string c in commands) Commands.Run(c, output);
		Assert.DoesNotContain("error:", output.ToString());
		return output.ToString();
	}

	protected static string Show() { return Run("show"); }

	protected static void Wait(float seconds) { EngineHost.Run(seconds); }

	/// <summary>Runs frames until the condition holds, at most the given seconds; true if it held.</summary>
	protected static bool WaitFor(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition()) return true;
			EngineHost.Frame();
		}
		return condition();
	}

	protected static bool Active(string name) { return GameObject.Find(name) != null; }

	protected static string TextOf(string name)
	{
		GameObject o = GameObject.Find(name);
		Assert.True(o != null, "no active object " + name);
		return o.GetComponent<Text>().text;
	}

	protected static Animator AnimatorOf(string name) { return GameObject.Find(name).GetComponent<Animator>(); }
	protected static string StateOf(string name) { return AnimatorOf(name).CurrentState; }
	protected static bool IsOpen(string name) { return AnimatorOf(name).GetBool("IsOpen"); }

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Single(); }

	protected static GameController Game { get { return Find<GameController>(); } }
	protected static GameObject Player { get { return Game.GetPlayer(); } }
	protected static GameState State { get { return GameController.GetGameState(); } }
	protected static int Hud(UIElement element) { return Find<UIController>().GetElementCount(element); }

	/// <summary>Loads the game scene and waits for the count to reach "Go".</summary>
	protected static void StartGame()
	{
		Load(3);
		Assert.True(WaitFor(() => State == GameState.GameStarted, 7), "the game did not start");
	}

	/// <summary>Taps the right arrow as a player does, moving the car from between lanes into one.</summary>
	protected static void SteerRight()
	{
		Run("call RightArrowButton OnPressed", "wait 0.2", "call RightArrowButton OnReleased");
	}

	protected static int SavedCount(CollectibleType type)
	{
		Assert.True(DataManager.LoadPlayerData(), "no saved player data");
		return DataManager.GetPlayerData().GetCollectiblesCount().TryGetValue(type, out int n) ? n : 0;
	}

	protected static VehicleData SavedVehicles()
	{
		Assert.True(DataManager.LoadVehicleData(), "no saved vehicle data");
		return DataManager.GetVehicleData();
	}

	protected static void SavePlayer(int coins, int shields = 0, int exploders = 0)
	{
		PlayerData data = new PlayerData();
		data.SetCollectibleCount(new System.Collections.Generic.Dictionary<CollectibleType, int> {
			{ CollectibleType.Coin, coins }, { CollectibleType.Shield, shields }, { CollectibleType.Exploder, exploders } });
		DataManager.SetPlayerData(data);
		DataManager.SavePlayerData();
	}

	protected string WriteRewards(string days, string hours, string minutes, string seconds, string available = "true")
	{
		string path = Path.Combine(Data, "rewards.json");
		File.WriteAllText(path, "[{\"type\":\"TIMELY_REWARD\",\"coins\":\"100\",\"days\":\"" + days + "\",\"hours\":\"" + hours +
			"\",\"minutes\":\"" + minutes + "\",\"seconds\":\"" + seconds + "\",\"available\":\"" + available + "\"}]");
		return Scenes.RewardUrl = new Uri(path).AbsoluteUri;
	}
}
