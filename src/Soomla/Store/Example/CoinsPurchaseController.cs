/*
 * Connects the Soomla store to the game's coin purchases. On Awake it stores the first instance in
 * a static field, and for each coin bag it writes a display price string from Settings into
 * PlayerPrefs if no string is stored yet. On Start it subscribes to store events and initializes
 * the store if that has not happened. When the market refresh delivers prices, those strings are
 * overwritten, and when a currency balance rises, each registered callback receives the amount
 * added. The event handlers are removed in OnDestroy.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;
using System;

namespace Soomla.Store.Example {
	public class CoinsPurchaseController : MonoBehaviour {
		
		public static String COIN_BAG_1 = "CoinBag1";
		public static String COIN_BAG_2 = "CoinBag2";
		public static String COIN_BAG_3 = "CoinBag3";
		public static String COIN_BAG_4 = "CoinBag4";
		
		[SerializeField] private Settings settings;
		
		private List<PURCHASE_COINS_SUCCEEDED_CALLBACK> purchaseCoinsCallbacks;
		
		private static CoinsPurchaseController instance = null;
		
		void SoomlaAwake() {
		
			// Any Settings assigned in the Inspector is replaced by a new instance here.
			settings = new Settings();
			
			// Only the first controller is kept in instance; later ones still subscribe to events
			// in Start.
			if (instance == null) {
				instance = this;
			}
			if (!PlayerPrefs.HasKey (COIN_BAG_1)) {
				// The stored text is the currency symbol followed directly by the price, joined
				// with no space.
				PlayerPrefs.SetString (COIN_BAG_1, settings.DefaultCurrencySymbol + settings.Coinbag1Price);
			}
			
			if (!PlayerPrefs.HasKey (COIN_BAG_2)) {
				PlayerPrefs.SetString (COIN_BAG_2, settings.DefaultCurrencySymbol + settings.Coinbag2Price);
			}
			
			if (!PlayerPrefs.HasKey (COIN_BAG_3)) {
				PlayerPrefs.SetString (COIN_BAG_3, settings.DefaultCurrencySymbol + settings.Coinbag3Price);
			}
			
			if (!PlayerPrefs.HasKey (COIN_BAG_4)) {
				PlayerPrefs.SetString (COIN_BAG_4, settings.DefaultCurrencySymbol + settings.Coinbag4Price);
			}
		}
		
		void SoomlaUpdate() {
		}
		
		void SoomlaStart() {
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			// The Initialized check stops the store from being initialized a second time, but each
			// controller still adds its own handlers above.
			if (!SoomlaStore.Initialized) {
				SoomlaStore.Initialize(new InAppPurchaseAssets());
			}
		}
		
		public void onSoomlaStoreInitialized() {
		}
		void Awake() { SoomlaAwake(); }
		void Start() { SoomlaStart(); }
		void OnDestroy() {
			StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
			StoreEvents.OnMarketItemsRefreshFinished -= onMarketItemsRefreshFinished;
			StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
		}
	
		/// <summary>
		/// The list is created on the first registration, and duplicate callbacks are kept.
		/// </summary>
		public void RegisterPurchaseCoinsCallback(PURCHASE_COINS_SUCCEEDED_CALLBACK callback){
			if (this.purchaseCoinsCallbacks == null) {
				this.purchaseCoinsCallbacks = new List<PURCHASE_COINS_SUCCEEDED_CALLBACK> ();
			}
			this.purchaseCoinsCallbacks.Add (callback);
		}
	
	
	    /// <summary>
	    /// Exceptions from BuyItem are caught and logged along with the current coins balance;
	    /// purchased coins reach callers through onCurrencyBalanceChanged, not through this method.
	    /// </summary>
	    public void BuyCoins (string item_id) {
			try{
				  StoreInventory.BuyItem(item_id);
			}catch(Exception e) {
				UnityEngine.Debug.Log ("SOOMLA/UNITY excepton : " + e.Message + " soomla coins : "  + StoreInventory.GetItemBalance ("coins"));
			}		      
	    }
	    	    
	    /// <summary>
	    /// Only a positive amountAdded triggers callbacks, so spending coins or a zero change calls
	    /// no one; e.g. a balance going from 100 to 350 with 250 added passes 250 to each callback.
	    /// </summary>
	    public void onCurrencyBalanceChanged (VirtualCurrency virtualCurrency, int balance, int amountAdded) {
	        if (purchaseCoinsCallbacks != null && amountAdded > 0) {
	        	foreach(PURCHASE_COINS_SUCCEEDED_CALLBACK callback in purchaseCoinsCallbacks) {
	        		UnityEngine.Debug.Log("Purchased! calling callbacks!");
	            	callback(amountAdded);
	            }
	        }
	    }
	    
	    /// <summary>
	    /// Maps each known product id to the same PlayerPrefs key seeded in Awake, replacing the
	    /// default text with the store's price and currency string; unknown ids are ignored.
	    /// </summary>
	    public void onMarketItemsRefreshFinished(List<MarketItem> marketItems)
	    {
	    	foreach(MarketItem marketItem in marketItems) {
	    		if(marketItem.ProductId == "coinbag1") {
					PlayerPrefs.SetString(COIN_BAG_1, marketItem.MarketPriceAndCurrency);
				}
				else if(marketItem.ProductId == "coinbag2") {
					PlayerPrefs.SetString(COIN_BAG_2, marketItem.MarketPriceAndCurrency);
				}
				else if(marketItem.ProductId == "coinbag3") {
					PlayerPrefs.SetString(COIN_BAG_3, marketItem.MarketPriceAndCurrency);
				}
				else if(marketItem.ProductId == "coinbag4") {
					PlayerPrefs.SetString(COIN_BAG_4, marketItem.MarketPriceAndCurrency);
				}
	    	}
	    }
	}
}
