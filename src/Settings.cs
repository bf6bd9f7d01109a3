/// <summary>
/// The game's defaults: sound, the starting vehicle, scoring, store packs, coin bags and vehicle
/// prices. Callers make their own with new Settings().
/// </summary>
[System.Serializable]
public class Settings
{
	public bool IsSoundOn = true;
	/// <summary>
	/// Owned and selected on a first run; its price is 0.
	/// </summary>
	public VehicleName DefaultVehicle = VehicleName.BlueCar;

	/// <summary>
	/// Every ScoreIncrementSeconds the score grows by speed squared times ScoreIncrement; e.g.
	/// speed 1.2 adds 7.
	/// </summary>
	public float ScoreIncrementSeconds = 1f;
	public float ScoreIncrement = 5f;
	/// <summary>
	/// Points added each frame while the player is close, or too close, to a civilian.
	/// </summary>
	public int CloseToCivilianIncrement = 1;
	public int TooCloseToCivilianIncrement = 3;

	/// <summary>
	/// Coin converter packs: items per pack and their price in coins.
	/// </summary>
	public int ShieldsPerPack = 5;
	public int CoinsPerShieldPack = 100;
	public int ExplodersPerPack = 3;
	public int CoinsPerExploderPack = 150;

	/// <summary>
	/// Coin bags: coins per bag, and the price shown until the store reports its own (the same as
	/// InAppPurchaseAssets' market prices).
	/// </summary>
	public int Coinbag1Coins = 500;
	public int Coinbag2Coins = 2500;
	public int Coinbag3Coins = 5000;
	public int Coinbag4Coins = 50000;
	public double Coinbag1Price = 1;
	public double Coinbag2Price = 4;
	public double Coinbag3Price = 7;
	public double Coinbag4Price = 50;
	public string DefaultCurrencySymbol = "$";

	/// <summary>
	/// Vehicle prices in coins.
	/// </summary>
	public int BlueCarPrice = 0;
	public int GreenCarPrice = 300;
	public int OrangeCarPrice = 500;
	public int TaxiPrice = 800;
	public int JeepPrice = 1000;
	public int BusPrice = 1500;
	public int TruckPrice = 2000;
	public int ContainerPrice = 2500;
	public int FireEnginePrice = 3000;
	public int BullDozarPrice = 4000;
}
