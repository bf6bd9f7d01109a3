// The start program: it does Unity's part (scene files, player loop, input) for the game's scripts.
// Scene 3, MainScene: the game, with its camera, vehicles, road, traffic, pickups, fences, HUD,
// menus, score board, share dialog and start count.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static readonly float[] Lanes = { -9f, -3f, 3f, 9f };
	static readonly Vector3 CarSize = new Vector3(2f, 1.5f, 4f), CarCenter = new Vector3(0f, 0.75f, 0f);

	static void BuildGame()
	{
		LevelLoader loader = NewLevelLoader(false);

		// Prefabs: box-part models, the ten player vehicles, road sections, traffic and pickups.
		Transform prefabs = PrefabRoot();
		GameObject playerParts = BoxParts("PlayerParts", prefabs), trafficParts = BoxParts("TrafficParts", prefabs);
		List<GameObject> playerVehicles = new List<GameObject>();
		foreach (VehicleName name in Enum.GetValues(typeof(VehicleName)))
			playerVehicles.Add(PlayerVehicle(name, playerParts, prefabs));
		List<GameObject> sections = new List<GameObject> { Section(1, prefabs), Section(2, prefabs), Section(3, prefabs) };
		GameObject traffic = Obj("Traffic", prefabs);
		traffic.tag = CivilianVehicleController.TAG;
		traffic.layer = VehicleLayer;
		Box(traffic, CarSize, CarCenter);
		Obj("Body", traffic.transform, 0f, 0.75f, 0f);
		Sound(traffic, "SFX/traffic");
		Add<CivilianVehicleController>(traffic, "speed", 0.3f, "boxModel", trafficParts);
		List<GameObject> pickups = new List<GameObject> {
			Pickup("CoinPickup", CollectibleType.Coin, prefabs),
			Pickup("ShieldPickup", CollectibleType.Shield, prefabs),
			Pickup("ExploderPickup", CollectibleType.Exploder, prefabs) };

		GameObject cameraObject = Obj("Main Camera", null, 0f, 6f, -12f);
		cameraObject.tag = "MainCamera";
		cameraObject.transform.rotation = Quaternion.Euler(15f, 0f, 0f);
		cameraObject.AddComponent<Camera>().farClipPlane = 1000f;
		cameraObject.AddComponent<CameraController>();

		// The HUD: its elements start (and reset their counts) before GameController sets them.
		GameObject hud = Obj("HUD");
		List<UIElementController> elements = new List<UIElementController>();
		foreach (UIElement type in new[] { UIElement.LeftArrowButton, UIElement.RightArrowButton, UIElement.Shield,
			UIElement.Exploder, UIElement.Coins, UIElement.Score, UIElement.Pause, UIElement.ClosePoints, UIElement.TooClosePoints })
		{
			GameObject element = Obj(type.ToString(), hud);
			element.AddComponent<Button>();
			if (type == UIElement.LeftArrowButton || type == UIElement.RightArrowButton)
				element.AddComponent<Text>().text = type == UIElement.LeftArrowButton ? "<" : ">";
			if (type == UIElement.ClosePoints || type == UIElement.TooClosePoints) Anim(element);
			UIElementController controller = Add<UIElementController>(element, "elementType", type);
			if (type == UIElement.LeftArrowButton || type == UIElement.RightArrowButton) Wire(element, controller, "OnPressed", "OnReleased");
			if (type == UIElement.Exploder || type == UIElement.Pause) Wire(element, controller, "OnPressed");
			if (type != UIElement.LeftArrowButton && type != UIElement.RightArrowButton && type != UIElement.Pause)
				Set(controller, "countsText", Label(type + "Count", element));
			elements.Add(controller);
		}
		GameObject uiObject = Obj("UIController");
		uiObject.tag = UIController.TAG;
		UIController ui = Add<UIController>(uiObject, "elements", elements);

		PauseMenu pause = NewMenu<PauseMenu>("PauseMenu");
		Buttons(pause.gameObject, pause, "OnResumeSelected", "OnStoreSelected", "OnEndGameSelected");
		CoinConverterMenu converter = NewCoinConverterMenu();
		PurchaseCoinsMenu coinBags = NewPurchaseCoinsMenu();
		MenuController menus = Add<MenuController>(Obj("MenuController"),
			"menuList", new List<Menu> { pause, converter, coinBags }, "menuId", -1);

		// The share dialog and the sign-in buttons.
		GameObject fbObject = Obj("FBHolder");
		FBHolder fb = fbObject.AddComponent<FBHolder>();
		fb.goLoggedIn = Label("SignedIn", fbObject, "LIKE  INVITE  SIGN OUT").gameObject;
		fb.goNotLoggedIn = Label("SignIn", fbObject, "SIGN IN").gameObject;
		fb.goLoggedIn.SetActive(false);
		Wire(fb.goNotLoggedIn, fb, "SignIn");
		Buttons(fb.goLoggedIn, fb, "FBLike", "FBInvite", "SignOut");
		GameObject shareObject = Obj("FBShare");
		ShownBy(shareObject, Anim(shareObject), "ShowFBShare");
		GameObject message = Obj("PostMessage", shareObject);
		InputField input = message.AddComponent<InputField>();
		input.placeholder = Label("Placeholder", message, "Beat my score on the road!");
		FBShareController share = Add<FBShareController>(shareObject, "fbHolder", fb, "showStr", "ShowFBShare",
			"hideStr", "HideFBShare", "postImage", Obj("PostImage", shareObject).AddComponent<Image>(), "postMessage", input);
		Buttons(shareObject, share, "OnPostSelected", "OnCancelSelected");
		Add<Tap>(message, "target", input);

		// The score board: its items, then the ScoreController, which GameController registers with.
		GameObject board = Obj("ScoreBoard");
		board.tag = ScoreController.TAG;
		ShownBy(board, Anim(board), "OpenDelayed", "OpenImmediate");
		List<GameObject> items = new List<GameObject>();
		foreach (ScoreItemType type in Enum.GetValues(typeof(ScoreItemType)))
		{
			GameObject item = Obj(type.ToString(), board);
			ScoreItemController controller = Add<ScoreItemController>(item, "scoreItemType", type);
			if (type <= ScoreItemType.Exploder) Set(controller, "multiplesText", Label(type + "Multiple", item));
			if (type == ScoreItemType.VehicleImage) Set(controller, "iconImage", item.AddComponent<Image>());
			else if (type == ScoreItemType.PlayAgain || type == ScoreItemType.EndGame) Wire(item, controller, "OnReleased");
			else Set(controller, "countsText", Label(type + "Value", item));
			items.Add(item);
		}
		GameObject newHighScore = Obj("NewHighScore", board);
		Anim(newHighScore);
		GameObject shareButton = Obj("Share", board);
		shareButton.AddComponent<Text>().text = "SHARE";
		ScoreController scores = Add<ScoreController>(board, "siObjectList", items, "highScore", newHighScore,
			"fbShareButton", shareButton, "fbShareController", share, "stateOpenDelayedStr", "OpenDelayed",
			"stateOpenImmediateStr", "OpenImmediate", "stateCloseStr", "Close");
		Wire(shareButton, scores, "OnShareSelected");
		foreach (VehicleName name in Enum.GetValues(typeof(VehicleName)))
		{
			Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
			sprite.name = name.ToString();
			Set(scores, char.ToLower(sprite.name[0]) + sprite.name.Substring(1) + "Sprite", sprite);
		}

		GameObject counter = Obj("StartCounter");
		Anim(counter).SetFollowUp("Count", "Go", 3);
		GameStartCounter startCounter = Add<GameStartCounter>(counter, "showCountState", "Count", "finishedState", "Go");

		Soomla.Store.Example.CoinsPurchaseController store = NewStore();
		ChartboostExample ads = Obj("Chartboost").AddComponent<ChartboostExample>();

		// GameController, then FenceController (whose Start asks it for the player), then the road.
		GameObject gameControllerObject = Obj("GameController");
		gameControllerObject.tag = GameController.TAG;
		Anim(gameControllerObject);
		GameController game = gameControllerObject.AddComponent<GameController>();

		GameObject fenceObject = Obj("FenceController");
		FenceController fences = fenceObject.AddComponent<FenceController>();
		fences.leftFence = Fence("LeftFence", -25f, FenceLeftLayer, fenceObject);
		fences.rightFence = Fence("RightFence", 25f, FenceRightLayer, fenceObject);

		GroundController ground = Add<GroundController>(Obj("GroundController"), "settings", new Settings(),
			"displayGrounds", 3, "groundsList", sections);
		ground.fenceController = fences;
		ground.vehiclesList = new List<GameObject> { traffic };
		ground.collectiblesList = pickups;

		Set(game, "chartboost", ads);
		Set(game, "gameStartCounter", startCounter);
		Set(game, "levelLoader", loader);
		Set(game, "settings", new Settings());
		game.playerVehicles = playerVehicles;
		Set(game, "uiController", ui);
		Set(game, "menuController", menus);
		Set(game, "scoreController", scores);
		game.groundController = ground;
		Set(game, "coinsPurchaseController", store);
	}

	/// <summary>A model of box parts: root, "Parts", then eight parts that fly apart and expire.</summary>
	static GameObject BoxParts(string name, Transform prefabs)
	{
		GameObject root = Obj(name, prefabs);
		GameObject parts = Obj("Parts", root);
		for (int i = 0; i < 8; i++)
		{
			GameObject part = Obj("Part" + (i + 1), parts.transform, i % 2 == 0 ? -0.5f : 0.5f, i / 2 % 2 == 0 ? 0.25f : 0.75f, i < 4 ? -1f : 1f);
			Box(part, new Vector3(0.5f, 0.5f, 0.5f), Vector3.zero);
			part.AddComponent<Rigidbody>();
			part.AddComponent<DestroyTime>();
		}
		return root;
	}

	static GameObject PlayerVehicle(VehicleName name, GameObject parts, Transform prefabs)
	{
		GameObject vehicle = Obj(name.ToString(), prefabs);
		vehicle.tag = PlayerVehicleController.TAG;
		Add<Vehicle>(vehicle, "vehicleName", name);
		Box(vehicle, CarSize, CarCenter);
		vehicle.AddComponent<Rigidbody>().isKinematic = false;
		GameObject body = Obj("Body", vehicle.transform, 0f, 0.75f, 0f);
		GameObject left = Obj("FrontLeftWheel", Obj("FrontLeftPivot", vehicle.transform, -1f, 0.4f, 1.3f));
		GameObject right = Obj("FrontRightWheel", Obj("FrontRightPivot", vehicle.transform, 1f, 0.4f, 1.3f));
		LayerMask road = 1 << RoadLayer;
		Add<PlayerVehicleController>(vehicle, "turnSpeed", 0.3f, "boxModel", parts, "speedStep", 0.5f,
			"speedShiftInSeconds", new List<float> { 10f, 20f, 40f, 80f }, "collisionDiscard", road,
			"frontLeftWheel", left.transform, "frontRightWheel", right.transform, "vehicleBody", body.transform);
		return vehicle;
	}

	/// <summary>A road section, 100 long, with spawn points in the four lanes.</summary>
	static GameObject Section(int number, Transform prefabs)
	{
		GameObject section = Obj("Section" + number, prefabs);
		section.layer = RoadLayer;
		BoxCollider road = Box(section, new Vector3(40f, 1f, 100f), new Vector3(0f, -0.5f, 0f));
		GameObject vehicleSpawns = Obj("VehicleSpawns", section), collectibleSpawns = Obj("CollectibleSpawns", section);
		for (int i = 0; i < 8; i++)
		{
			float shift = (number - 2) * 5f;
			Obj("Spawn" + (i + 1), vehicleSpawns.transform, Lanes[i % 4], 0f, (i < 4 ? -20f : 20f) + shift);
			Obj("Spawn" + (i + 1), collectibleSpawns.transform, Lanes[i % 4], 0f, (i < 4 ? -40f : 0f) + shift);
		}
		Add<Ground>(section, "vehicleSPCount", 8, "vehicleSCount", 3, "collectibleSPCount", 8, "collectibleSCount", 2,
			"vehicleSpawnPositionList", vehicleSpawns.transform, "collectibleSpawnPositionList", collectibleSpawns.transform,
			"roadCollider", road, "audios", new List<AudioSource> { Sound(section, "SFX/road") });
		return section;
	}

	static GameObject Pickup(string name, CollectibleType type, Transform prefabs)
	{
		GameObject pickup = Obj(name, prefabs);
		pickup.tag = CollectibleController.TAG;
		Box(pickup, new Vector3(1.5f, 1.5f, 1.5f), new Vector3(0f, 0.75f, 0f), true);
		Add<CollectibleController>(pickup, "collectibleType", type, "count", 1);
		return pickup;
	}

	static GameObject Fence(string name, float x, int layer, GameObject parent)
	{
		GameObject fence = Obj(name, parent.transform, x, 0f, 0f);
		fence.layer = layer;
		Box(fence, new Vector3(10f, 4f, 400f), new Vector3(0f, 2f, 0f));
		return fence;
	}

	/// <summary>A looping sound that plays on awake, as set in a scene file.</summary>
	static AudioSource Sound(GameObject go, string clip)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = (AudioClip)Resources.Load(clip);
		source.loop = true;
		source.Play();
		return source;
	}
}
