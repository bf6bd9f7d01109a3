// Stand-in for the Soomla store SDK, a billing service: it keeps the game's catalogue of coin
// currency and coin packs, reports the packs' market prices and sells packs through a billing
// stand-in. Written for this project, from the game's calls only; it reaches no market.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class VirtualCurrency {
		public string Name, Description, ItemId;

		public VirtualCurrency(string name, string description, string itemId) {
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class PurchaseWithMarket {
		public string ProductId;
		public double Price;

		public PurchaseWithMarket(string productId, double price) {
			ProductId = productId;
			Price = price;
		}
	}

	public class VirtualCurrencyPack {
		public string Name, Description, ItemId, CurrencyItemId;
		public int CurrencyAmount;
		public PurchaseWithMarket PurchaseType;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
			string currencyItemId, PurchaseWithMarket purchaseType) {
			Name = name;
			Description = description;
			ItemId = itemId;
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
			PurchaseType = purchaseType;
		}
	}

	public class VirtualGood {
	}

	public class VirtualCategory {
	}

	public class MarketItem {
		public string ProductId, MarketPriceAndCurrency;

		public MarketItem(string productId, string marketPriceAndCurrency) {
			ProductId = productId;
			MarketPriceAndCurrency = marketPriceAndCurrency;
		}
	}

	public static class StoreEvents {
		public static event Action OnSoomlaStoreInitialized = delegate { };
		public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
		public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };

		internal static void SoomlaStoreInitialized() { OnSoomlaStoreInitialized(); }
		internal static void MarketItemsRefreshFinished(List<MarketItem> items) { OnMarketItemsRefreshFinished(items); }
		internal static void CurrencyBalanceChanged(VirtualCurrency currency, int balance, int added) {
			OnCurrencyBalanceChanged(currency, balance, added);
		}
	}

	/// <summary>
	/// The billing stand-in: every market purchase is answered unpaid.
	/// </summary>
	public static class Billing {
		/// <summary>
		/// Test-only switch: when true, market purchases are answered paid. Nothing in the game, the
		/// host or any setting sets it; only a test's own code may.
		/// </summary>
		public static bool AnswerPaid;
	}

	public static class SoomlaStore {
		internal static IStoreAssets Assets;

		public static bool Initialized { get; private set; }

		public static void Initialize(IStoreAssets assets) {
			Assets = assets;
			Initialized = true;
			Debug.Log("Store stand-in: initialized with catalogue version " + assets.GetVersion());
			StoreEvents.SoomlaStoreInitialized();
			List<MarketItem> items = new List<MarketItem>();
			foreach (VirtualCurrencyPack pack in assets.GetCurrencyPacks()) {
				// Market prices here are the catalogue's own prices with "$" put in front, given
				// back at once, and packs without a market purchase type are left out; the real
				// Soomla SDK gets the prices from the market.
				if (pack.PurchaseType != null) {
					items.Add(new MarketItem(pack.PurchaseType.ProductId,
						"$" + pack.PurchaseType.Price.ToString(CultureInfo.InvariantCulture)));
				}
			}
			StoreEvents.MarketItemsRefreshFinished(items);
		}
	}

	public static class StoreInventory {
		/// <summary>
		/// Balances live only in this dictionary, so each run starts every balance at 0; the real
		/// Soomla inventory keeps balances between runs.
		/// </summary>
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

		public static void BuyItem(string itemId) {
			VirtualCurrencyPack pack = null;
			if (SoomlaStore.Assets != null) {
				pack = Array.Find(SoomlaStore.Assets.GetCurrencyPacks(), p => p.ItemId == itemId);
			}
			if (pack == null || pack.PurchaseType == null) {
				throw new ArgumentException("Store stand-in: no purchasable item with id " + itemId);
			}
			Debug.Log("Store stand-in: asking billing for " + pack.PurchaseType.ProductId);
			// No purchase screen is shown; unless a test sets AnswerPaid, the balance stays the
			// same and no balance event is raised.
			if (!Billing.AnswerPaid) {
				Debug.Log("Store stand-in: billing answered unpaid for " + pack.PurchaseType.ProductId + "; nothing changes");
				return;
			}
			VirtualCurrency currency = Array.Find(SoomlaStore.Assets.GetCurrencies(), c => c.ItemId == pack.CurrencyItemId);
			int balance = GetItemBalance(pack.CurrencyItemId) + pack.CurrencyAmount;
			balances[pack.CurrencyItemId] = balance;
			Debug.Log("Store stand-in: billing answered paid; " + pack.CurrencyItemId + " balance " + balance);
			StoreEvents.CurrencyBalanceChanged(currency, balance, pack.CurrencyAmount);
		}

		public static int GetItemBalance(string itemId) {
			int balance;
			balances.TryGetValue(itemId, out balance);
			return balance;
		}
	}
}
