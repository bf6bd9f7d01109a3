// The start program: it does Unity's part (scene files, player loop, input) for the game's scripts.
// Scene 2, VehicleSelection: the ten vehicles turning on show, arrows, buy and go, and the stores.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildVehicleSelection()
	{
		LevelLoader loader = NewLevelLoader(false);
		Transform prefabs = PrefabRoot();
		List<GameObject> vehicles = new List<GameObject>();
		foreach (VehicleName name in Enum.GetValues(typeof(VehicleName)))
		{
			GameObject vehicle = Obj(name.ToString(), prefabs);
			Add<Vehicle>(vehicle, "vehicleName", name);
			Label("VehicleName", vehicle, name.ToString());
			vehicles.Add(vehicle);
		}

		// The on-screen UI: counts and buttons are made before the controller that sets them.
		GameObject ui = Obj("UI");
		Animator uiAnimator = Anim(ui);
		uiAnimator.Play("ShowUI");
		ShownBy(ui, uiAnimator, "ShowUI");
		TextCountController coins = Counter("Coins", ui);
		ButtonBlink left = Obj("LeftArrow", ui).AddComponent<ButtonBlink>();
		ButtonBlink right = Obj("RightArrow", ui).AddComponent<ButtonBlink>();
		left.gameObject.AddComponent<Text>().text = "<";
		right.gameObject.AddComponent<Text>().text = ">";
		VehicleSelectionButton arrows = Add<VehicleSelectionButton>(Obj("VehicleSelectionButton", ui),
			"leftButton", left, "rightButton", right);
		Wire(left.gameObject, arrows, "OnLeftButtonPressed");
		Wire(right.gameObject, arrows, "OnRightButtonPressed");

		GameObject buy = Obj("Buy", ui);
		Animator buyAnimator = Anim(buy);
		VehiclePurchaseController purchase = Add<VehiclePurchaseController>(buy, "showBuyStr", "ShowBuy", "showScoreStr", "ShowScore");
		Wire(buy, purchase, "OnPurchaseButtonPressed");
		ShownBy(buy, buyAnimator, "ShowBuy");
		purchase.coinsText = Label("Price", buy);
		purchase.scoreText = Label("BestScore", buy);
		GameObject go = Obj("Go", ui);
		go.AddComponent<Text>().text = "GO";

		CoinConverterMenu converter = NewCoinConverterMenu();
		PurchaseCoinsMenu coinBags = NewPurchaseCoinsMenu();
		MenuController menus = Add<MenuController>(Obj("MenuController"),
			"menuList", new List<Menu> { converter, coinBags }, "menuId", -1);
		Soomla.Store.Example.CoinsPurchaseController store = NewStore();
		ChartboostExample ads = Obj("Chartboost").AddComponent<ChartboostExample>();

		VehicleSelectionController selection = Add<VehicleSelectionController>(Obj("VehicleSelection"),
			"chartboost", ads, "vehicleScale", 0f, "levelLoader", loader, "vehiclesList", vehicles,
			"vehicleSelectionButton", arrows, "vehiclePurchaseController", purchase, "menuController", menus,
			"coinsPurchaseController", store, "coinsText", coins, "goButton", go,
			"uiAnimator", uiAnimator, "showUIStr", "ShowUI", "hideUIStr", "HideUI");
		Wire(go, selection, "OnGoButtonSelected");
		Buttons(ui, selection, "OnBackButtonSelected", "OnStoreButtonSelected");
	}
}
