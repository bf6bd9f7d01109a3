/*
 * Declares the in-app store catalogue for the store library's IStoreAssets: one virtual currency,
 * coins, and four coin packs. Each pack takes its coin amount from a Settings instance, and each
 * is bought through the market under product ids coinbag1 to coinbag4 at prices 1, 4, 7 and 50.
 * The catalogue has no goods and no categories.
 */
using UnityEngine;

namespace Soomla.Store.Example
{
	public class InAppPurchaseAssets : IStoreAssets
	{
		public const string PID_COINS_1 = "coinbag1";
		public const string PID_COINS_2 = "coinbag2";
		public const string PID_COINS_3 = "coinbag3";
		public const string PID_COINS_4 = "coinbag4";

		public const string IID_COINS_1 = "coins_1";
		public const string IID_COINS_2 = "coins_2";
		public const string IID_COINS_3 = "coins_3";
		public const string IID_COINS_4 = "coins_4";

		public const string CURRENCY_ITEM_ID = "coins";

		/// <summary>
		/// These ids hold the same values as the PID constants, and the packs are built with the
		/// PID constants.
		/// </summary>
		public const string PACK_PRODUCT_ID_1 = "coinbag1";
		public const string PACK_PRODUCT_ID_2 = "coinbag2";
		public const string PACK_PRODUCT_ID_3 = "coinbag3";
		public const string PACK_PRODUCT_ID_4 = "coinbag4";

		/// <summary>
		/// Declared before the packs because static initializers run in the order they are written,
		/// so this must be set before the packs read it.
		/// </summary>
		static global::Settings settings = new global::Settings();

		public static VirtualCurrency COINS_CURRENCY = new VirtualCurrency
		(
			"Coins",
			string.Empty,
			CURRENCY_ITEM_ID
		);

		/// <summary>
		/// If Coinbag1Coins were 100, the name would be "100 Coins" and the description "Buy 100
		/// Coins".
		/// </summary>
		public static VirtualCurrencyPack COIN_PACK_1 = new VirtualCurrencyPack
		(
			settings.Coinbag1Coins + " Coins",
			"Buy " + settings.Coinbag1Coins + " Coins",
			IID_COINS_1,
			settings.Coinbag1Coins,
			CURRENCY_ITEM_ID,
			new PurchaseWithMarket(
			PID_COINS_1, 1d)
		);
		public static VirtualCurrencyPack COIN_PACK_2 = new VirtualCurrencyPack
		(
			settings.Coinbag2Coins + " Coins",
			"Buy " + settings.Coinbag2Coins + " Coins",
			IID_COINS_2,
			settings.Coinbag2Coins,
			CURRENCY_ITEM_ID,
			 new PurchaseWithMarket(PID_COINS_2, 4d)
		);
		public static VirtualCurrencyPack COIN_PACK_3 = new VirtualCurrencyPack
		(
			settings.Coinbag3Coins + " Coins",
			"Buy " + settings.Coinbag3Coins + " Coins",
			IID_COINS_3,
			settings.Coinbag3Coins,
			CURRENCY_ITEM_ID,
			new PurchaseWithMarket(PID_COINS_3, 7d)
		);
		public static VirtualCurrencyPack COIN_PACK_4 = new VirtualCurrencyPack
		(
			settings.Coinbag4Coins + " Coins",
			"Buy " + settings.Coinbag4Coins + " Coins",
			IID_COINS_4,
			settings.Coinbag4Coins,
			CURRENCY_ITEM_ID,
			new PurchaseWithMarket(PID_COINS_4, 50d)
		);

		public int GetVersion()
		{
			return 0;
		}


		public VirtualCurrency[] GetCurrencies()
		{
			return new VirtualCurrency[] { COINS_CURRENCY };
		}

		public VirtualGood[] GetGoods()
		{
			return new VirtualGood[] { };
		}

		/// <summary>
		/// Builds a new array on each call, but the array always holds the same four static pack
		/// instances.
		/// </summary>
		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return new VirtualCurrencyPack[] {
				COIN_PACK_1,
				COIN_PACK_2,
				COIN_PACK_3,
				COIN_PACK_4,
			};
		}

		public VirtualCategory[] GetCategories()
		{
			return new VirtualCategory[] { };
		}
	}
}
