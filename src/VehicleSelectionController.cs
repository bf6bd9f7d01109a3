using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Drives the vehicle selection screen. One prefab copy at a time is shown as a child of this
/// object, which spins it. Purchases, coin conversion and coin bags update both the coin display
/// and PlayerData.
/// </summary>
public class VehicleSelectionController : MonoBehaviour {
				//ad provider component
				[SerializeField]
				private ChartboostExample chartboost;

				//player data
				private PlayerData playerData;

				[SerializeField]
				private float vehicleScale;

				//Asset loader component
				[SerializeField]
				private LevelLoader levelLoader;

				//list of vehicles to display in scene
				[SerializeField]
				private List<GameObject> vehiclesList;

				//keeps track of current vehicle to display in scene
				private int vehicleSelectionPointer;

				//inspector refs

				//vehicle selection buttons component
				[SerializeField]
				private VehicleSelectionButton vehicleSelectionButton;

				//vehicle purchase button component
				[SerializeField]
				private VehiclePurchaseController vehiclePurchaseController;

				//menu system containing all menus
				[SerializeField]
				private MenuController menuController;

				//in app purchasing object for purchase of coins
				[SerializeField]
				private Soomla.Store.Example.CoinsPurchaseController coinsPurchaseController;

				//text component to display coins count
				[SerializeField]
				private TextCountController coinsText;

				//shield count
				private int shieldCount;

				//exploder count
				private int exploderCount;

				//button to call main menu scene
				[SerializeField]
				private GameObject goButton;

				//animator for ui
				[SerializeField]
				private Animator uiAnimator;

				//show ui string
				[SerializeField]
				private String showUIStr;

				//hide ui string
				[SerializeField]
				private String hideUIStr;

				//default settings data
				private Settings settings;

				//currently selected vehicle in scene to display
				private GameObject selectedVehicle;

				//stores vehicle purchase status
				private Dictionary<VehicleName, bool> vehiclePurchaseStatus;

				//stores vehicle purchase costs
				private Dictionary<VehicleName, int> vehicleCoins;

				//stores vehicle scores
				private Dictionary<VehicleName, int> vehicleScores;

				//vehicle rotation globals
				public float rotationSpeed = 2.0f;

				/// <summary>
				/// This is cleared together with the UI while a store menu is open, so the vehicle
				/// stops turning behind it.
				/// </summary>
				private bool rotate = true;

				//Properties

				//handle ui actions
				private bool ShowUI{

								// The property is set-only, so it can sit in a chained assignment
								// such as rotate = ShowUI = false. Each set plays the matching
								// animator state by name.
								set{

												if(value == false){

																//play the hide ui animation
																Debug.Log("showing buy");
																this.uiAnimator.Play(this.hideUIStr);
												}
												else{
																//play the show ui animation
																Debug.Log("showing score");
																this.uiAnimator.Play(this.showUIStr);
												}
								}
				}


				/// <summary>
				/// Order matters here. Settings must exist before LoadVehicleData reads the prices
				/// and the default vehicle. LoadVehicleData sets the selection pointer that
				/// CheckEnableSelectionButtons reads. The interstitial starts only after the
				/// loading screen is hidden.
				/// </summary>
				void Start () {

								//initialize the screen
								this.levelLoader.ShowLoading (true, true);

								//setup defaults if needed
								this.settings = new Settings ();

								//load player options data
								LoadOptionsData ();

								//load vehicle data
								LoadVehicleData();

								//load the player data
								LoadPlayerData ();

								//check and enable buttons depending on vehicle list
								CheckEnableSelectionButtons ();

								//register all the callbacks required
								RegisterVehicleSelectionCallbacks ();
								RegisterVehiclePurchaseCallbacks ();
								RegisterMenuCallbacks ();
								RegisterCoinsPurchaseControllerCallbacks ();

								//screen is thus initialized
								this.levelLoader.ShowLoading (false, false);

								StartCoroutine ( chartboost.ShowInterstitial ());

				}

				//load player data
				public void LoadPlayerData(){

								//nullify the player data to init
								this.playerData = null;

								// When a player file loads, any collectible missing from its
								// dictionary is treated as 0, because the indexer would throw on a
								// missing key.
								if (DataManager.LoadPlayerData ()) {

												//player file exists, load the same
												this.playerData = DataManager.GetPlayerData ();

												//set the collectibles counts
												Dictionary<CollectibleType, int> collectiblesCount = this.playerData.GetCollectiblesCount ();
												if (collectiblesCount.ContainsKey (CollectibleType.Coin)) {
																this.coinsText.SetCount (collectiblesCount [CollectibleType.Coin]);
												} else {
																this.coinsText.SetCount (0);
												}
												if (collectiblesCount.ContainsKey (CollectibleType.Shield)) {
																this.shieldCount = collectiblesCount [CollectibleType.Shield];
												} else {
																this.shieldCount = 0;
												}
												if (collectiblesCount.ContainsKey (CollectibleType.Exploder)) {
																this.exploderCount = collectiblesCount [CollectibleType.Exploder];
												} else {
																this.exploderCount = 0;
												}
								} else {

												//save a default player data
												this.playerData = new PlayerData ();
												// Starts with an empty collectibles dictionary, and
												// the setters add keys on first use. Nothing reaches
												// disk until SavePlayerData runs.
												this.playerData.SetCollectibleCount (new Dictionary<CollectibleType, int> ());

												//set the collectibles counts
												this.coinsText.SetCount (0);
												this.shieldCount = 0;
												this.exploderCount = 0;
								}
				}

				//load options data
				public void LoadOptionsData(){

								OptionsData optionsData = null;

								// With no options file, music stays off.
								if (DataManager.LoadOptionsData ()) {

												//options data file exists, load it
												optionsData = DataManager.GetOptionsData ();

												//enable sound if required
												this.levelLoader.PlayBGM (optionsData.GetSound());

								} else {
												//disable sound by default
												this.levelLoader.PlayBGM (false);

								}
				}

				//load vehicle data
				public void LoadVehicleData(){

								VehicleData vehicleData =  null;
	
								Debug.Log ("Loading vehicle data..");
	
								//load defaults first
								this.vehiclePurchaseStatus = new Dictionary<VehicleName, bool> ();
								this.vehicleCoins = new Dictionary<VehicleName, int> ();
								this.vehicleScores = new Dictionary<VehicleName, int> ();
				 
								// Prices come from settings for every listed vehicle, whether or
								// not saved data exists. Two list entries with the same
								// VehicleName would make Add throw.
								foreach (GameObject go in this.vehiclesList) {
												Vehicle vehicle = go.GetComponent<Vehicle> ();
												this.vehicleCoins.Add (vehicle.GetVehicleName (), GetVehiclePrice (vehicle.GetVehicleName ()));
								}

								bool dataExists = DataManager.LoadVehicleData ();
								if (dataExists == true) {
												vehicleData = DataManager.GetVehicleData ();
												// Saved dictionaries replace the defaults wholesale.
												// A vehicle added to the list after the last save
												// gets the defaults below, as if there were no data.
												this.vehiclePurchaseStatus = vehicleData.GetVehiclePurchaseStatus ();
												this.vehicleScores = vehicleData.GetVehicleScores ();
												foreach (GameObject go in this.vehiclesList) {
																VehicleName name = go.GetComponent<Vehicle> ().GetVehicleName ();
																if (!this.vehiclePurchaseStatus.ContainsKey (name)) {
																				this.vehiclePurchaseStatus.Add (name, name == this.settings.DefaultVehicle);
																}
																if (!this.vehicleScores.ContainsKey (name)) {
																				this.vehicleScores.Add (name, 0);
																}
												}
												SetSelectedVehicle (vehicleData.GetSelectedVehicle ());
								} else {
											
												//set default vehicles
												foreach (GameObject go in this.vehiclesList) {
																Vehicle vehicle = go.GetComponent<Vehicle> ();
																// Without saved data, only the vehicle equal to
																// settings.DefaultVehicle is owned and selected.
																// Every vehicle starts with a score of 0.
																if (vehicle.GetVehicleName () == this.settings.DefaultVehicle) {
																				//this is the default vehicle
																				//mark it purchased and set it as currently selected vehicle
																				this.vehiclePurchaseStatus.Add (vehicle.GetVehicleName (), true);
																				SetSelectedVehicle (vehicle.GetVehicleName ());
				
																} else {
																				//this is not the default vehicle
																				//mark it not purchased
																				this.vehiclePurchaseStatus.Add (vehicle.GetVehicleName (), false);
				
																}
																//set all vehicle score to 0
																this.vehicleScores.Add (vehicle.GetVehicleName (), 0);
												}
								}
				}

				//get a vehicles price
				private int GetVehiclePrice(VehicleName vehicleName){

								// Any vehicle not listed here costs 0 coins.
								switch (vehicleName) {
								case VehicleName.BlueCar:
												return this.settings.BlueCarPrice;
								case VehicleName.BullDozar:
												return this.settings.BullDozarPrice;
								case VehicleName.Bus:
												return this.settings.BusPrice;
								case VehicleName.Container:
												return this.settings.ContainerPrice;
								case VehicleName.FireEngine:
												return this.settings.FireEnginePrice;
								case VehicleName.GreenCar:
												return this.settings.GreenCarPrice;
								case VehicleName.Jeep:
												return this.settings.JeepPrice;
								case VehicleName.OrangeCar:
												return this.settings.OrangeCarPrice;
								case VehicleName.Taxi:
												return this.settings.TaxiPrice;
								case VehicleName.Truck:
												return this.settings.TruckPrice;

								default:
												return 0;
								}
				}

				//select the vehicle to display on scene based on pointer
				private bool SelectVehicle(int selectionPointer){

								// An out-of-range pointer returns false and leaves the shown
								// vehicle untouched. SelectVehicleByDirection relies on this to
								// stop at the ends of the list.
								if (this.vehiclesList != null && selectionPointer >= 0 && selectionPointer < this.vehiclesList.Count) {

												//create a selected vehicle instance and store it
												Transform tPos;
									
												if (this.selectedVehicle != null) {
																tPos = this.selectedVehicle.transform;
												} else {
																tPos = this.transform;
												}

												//hide the selected vehicle
												Destroy (this.selectedVehicle);

												// Unity defers Destroy until the end of the frame,
												// so tPos still holds the old copy's position and
												// rotation here. The new copy takes over that pose,
												// or this object's pose when nothing was shown yet.
												this.selectedVehicle = Instantiate (this.vehiclesList [selectionPointer], 
														tPos.position, tPos.rotation) as GameObject;

												//set the parent of the instantiated copy to this object
												//so that it follows the parent object transformation
												this.selectedVehicle.transform.parent = this.transform;
												// Adds vehicleScale to each axis instead of
												// multiplying. Example: a prefab at scale 1 with
												// vehicleScale 0.5 shows at 1.5. The copy is already
												// parented, so this is relative to this object.
												this.selectedVehicle.transform.localScale += new Vector3(vehicleScale, vehicleScale, vehicleScale);

												//get the vehicle component
												Vehicle vehicle = this.selectedVehicle.GetComponent<Vehicle> ();

												//check if this vehicle was already purchased, if not show available for purchase
												//along with price in coins
												if (this.vehiclePurchaseStatus.ContainsKey (vehicle.GetVehicleName ())) {

																//purchase status found
																Debug.Log ("Purchase status found for " + vehicle.GetVehicleName() +  "!");

																// An owned vehicle enables Go and shows its score.
																// Otherwise Go is hidden and the buy button shows
																// the price, or 0 when no price is known.
																if (this.vehiclePurchaseStatus [vehicle.GetVehicleName ()]) {

																				//vehicle purchased already
																				Debug.Log (vehicle.GetVehicleName () + " already purchased!");

																				//enable go button
																				EnableGoButton (true);

																				//show score
																				if(vehicleScores.ContainsKey(vehicle.GetVehicleName())){
																				
																								Debug.Log (vehicle.GetVehicleName() + " score:" +  this.vehicleScores[vehicle.GetVehicleName()]);
																				
																								this.vehiclePurchaseController.ShowScore(this.vehicleScores[vehicle.GetVehicleName()]);
																				}else{
																				
																								Debug.Log (vehicle.GetVehicleName() + " score not found!");
																				
																								this.vehiclePurchaseController.ShowScore(0);
																				}

																} else {

																				Debug.Log (vehicle.GetVehicleName () + " not purchased!"); 

																				//disable go button
																				EnableGoButton (false);

																				//show buy button and cost
																				if (vehicleCoins.ContainsKey (vehicle.GetVehicleName ())) {

																								Debug.Log (vehicle.GetVehicleName() + " coins:" +  vehicleCoins [vehicle.GetVehicleName ()]);

																								//show
																								this.vehiclePurchaseController.ShowBuyButton (vehicleCoins [vehicle.GetVehicleName ()]);
																				} else {
																								
																								Debug.Log (vehicle.GetVehicleName() + " coins not found");
																								
																								this.vehiclePurchaseController.ShowBuyButton (0);
																				}
																}
												} else {

																//purchase status not found
																Debug.Log ("Purchase status not found for " + vehicle.GetVehicleName()); 

																//check if this is a default vehicle, if not disable select button
																if (vehicle.GetVehicleName () == this.settings.DefaultVehicle) {

																				//vehicle is default
																				Debug.Log (vehicle.GetVehicleName() + " is a default vehicle!");

																				//enable go button
																				EnableGoButton (true);

																				//show score
																				if(vehicleScores.ContainsKey(vehicle.GetVehicleName())){

                                                                                          Debug.Log (vehicle.GetVehicleName() + " score:" +  this.vehicleScores[vehicle.GetVehicleName()]);
                                                                                          this.vehiclePurchaseController.ShowScore(this.vehicleScores[vehicle.GetVehicleName()]);
                                                                            }else{
                                                                                          Debug.Log (vehicle.GetVehicleName() + " score not found!");
                                                                                          this.vehiclePurchaseController.ShowScore(0);
																				}	

																} else {

																				//vehicle is not default
																				//assume purchase is false
																				Debug.Log (vehicle.GetVehicleName() + " not purchased!"); 

																				//disable go button
																				EnableGoButton (false);

																				//show buy button and cost
																				if (vehicleCoins.ContainsKey (vehicle.GetVehicleName ())) {
																								Debug.Log (vehicle.GetVehicleName() + " coins:" +  vehicleCoins [vehicle.GetVehicleName ()]);

																								
																								this.vehiclePurchaseController.ShowBuyButton (vehicleCoins [vehicle.GetVehicleName ()]);
																				} else {
																				
																								Debug.Log (vehicle.GetVehicleName() + " coins not found");
																				
																								this.vehiclePurchaseController.ShowBuyButton (0);
																				}
																}
												}
												return true;
								}
								return false;
				}

				//select the vehicle to display in scene by vehicle name
				public void SetSelectedVehicle(VehicleName vehicleName){

								// Selects the first list entry whose prefab has this name. An
								// empty list or an unknown name leaves both the pointer and the
								// shown vehicle unchanged.
								if (this.vehiclesList == null || this.vehiclesList.Count < 1) {
												return;
								}

								for (int itr=0; itr<this.vehiclesList.Count; itr++) {

												Vehicle vehicle = this.vehiclesList [itr].GetComponent<Vehicle> ();

												if (vehicle.GetVehicleName () == vehicleName) {

																//update the vehicle pointer
																this.vehicleSelectionPointer = itr;

																//select the vehicle scene object
																SelectVehicle (this.vehicleSelectionPointer);

																return;
												}
								}
				}
				
				void Update () {
					
							// Turns this object, and with it the parented copy, by rotationSpeed
							// degrees about Y every frame. At 2 and 60 frames per second that is
							// 120 degrees a second.
							if (rotate) {
												this.transform.Rotate (new Vector3 (0, rotationSpeed, 0));
							}

							// Unity reports the Android back button as KeyCode.Escape.
							if (Input.GetKeyDown (KeyCode.Escape)) {
											//back button
											OnBackButtonSelected ();
							}
				}

				//vehicle selection buttons events callbacks

				private void RegisterVehicleSelectionCallbacks(){

								//register for game menu events
								this.vehicleSelectionButton.RegisterCallback (VehicleSelectionButtonEvents.VehicleSelectLeftButtonPressed,
										new VEHICLE_SELECTION_CALLBACK (OnVSLeftButtonSelected));
								this.vehicleSelectionButton.RegisterCallback (VehicleSelectionButtonEvents.VehicleSelectRightButtonPressed,
										new VEHICLE_SELECTION_CALLBACK (OnVSRightButtonSelected));
				}

				private void RegisterVehiclePurchaseCallbacks(){

								//register for vehicle purchase events
								this.vehiclePurchaseController.RegisterCallback(  VehiclePurchaseController.VehiclePurchaseControllerEvents.VehiclePurchaseButtonPressed,
										new VehiclePurchaseController.VEHICLE_PURCHASE_CALLBACK(OnVehiclePurchaseSelected));
				}

				public void OnVSLeftButtonSelected(){
						
								//if the selection can take place select the vehicle
								SelectVehicleByDirection(-1);

								//check and enable buttons depending on the direction of movement
								CheckEnableSelectionButtons ();

				}

				public void OnVSRightButtonSelected(){
						
								//if the selection can take place select the vehicle 
								SelectVehicleByDirection(1);

								//check and enable buttons depending on the direction of movement
								CheckEnableSelectionButtons ();

				}

				/// <summary>
				/// Buys the vehicle on show. Coins are taken and the player data saved first; then
				/// the status is set and the vehicle data saved. If there are not enough coins, the
				/// UI is hidden, rotation stops and the coin bag menu opens.
				/// </summary>
				public void OnVehiclePurchaseSelected(){

								int coins;

								// Reads the name from the scene copy, so a vehicle must be on show
								// when this runs.
								VehicleName vehicleName = this.selectedVehicle.GetComponent<Vehicle>().GetVehicleName();

								//get the vehicle price in coins
								if(this.vehicleCoins.ContainsKey(vehicleName)){
												coins = this.vehicleCoins[vehicleName];
								}else{
												coins = 0;
								}

								// Example: 500 coins and a price of 300 leave 200, so the purchase
								// goes ahead. A price of 600 gives -100 and opens the coin bag
								// menu instead.
								int remCoins = this.coinsText.GetCount() - coins;

								Debug.Log("coins available:" + this.coinsText.GetCount() + " vehicle price:" + coins);
								if(remCoins >= 0){
												//can afford selected vehicle
												SetCoinsCount(coins, false);
												SavePlayerData();

								//selected vehicle is purchased
								if (this.vehiclePurchaseStatus.ContainsKey (vehicleName)) {
												this.vehiclePurchaseStatus [vehicleName] = true;
								} else {
												this.vehiclePurchaseStatus.Add (vehicleName, true);
								}

								Debug.Log ("Purchased vehicle:" + vehicleName + " status:" + this.vehiclePurchaseStatus [vehicleName]);

								//select this vehicle
								SetSelectedVehicle (vehicleName);

								//save vehicle data
								SaveVehicleData ();
								}else{
												//need more coins
												this.rotate = this.ShowUI = false;
												this.menuController.ShowMenu (MenuType.PurchaseCoinsMenu);
								}

				}

				/// <summary>
				/// Returns the prefab's Vehicle component, not the copy in the scene. Returns null
				/// when no list entry has this name.
				/// </summary>
				public Vehicle GetVehicle (VehicleName vehicleName){
								if (this.vehiclesList != null && this.vehiclesList.Count > 0) {
												foreach (GameObject go in this.vehiclesList) {
																Vehicle vehicle = go.GetComponent<Vehicle> ();
																if (vehicle.GetVehicleName () == vehicleName) {
																				return vehicle;
																}
												}
								}
								return null;
				}

				//private methods
				private void CheckEnableSelectionButtons(){

								// Both arrows are refreshed after every move. Reaching an end
								// hides one arrow, and moving away from it shows that arrow again.
								CheckEnableSelectionButtons (-1);
								CheckEnableSelectionButtons (1);
				}

				private void CheckEnableSelectionButtons(int direction){
						
								//check if selection in this direction is possible
								if (IsNextSelectionAvailable (direction) == false) {
												this.vehicleSelectionButton.ShowVehicleSelectionButtons (direction, false);
								} else {
												this.vehicleSelectionButton.ShowVehicleSelectionButtons (direction, true);
								}
				}

				//selects the vehicle based on direction
				//direction 1 = right, -1 = left
				private bool SelectVehicleByDirection(int direction){
						
								// The pointer moves only after SelectVehicle accepts the new
								// index, so a refused move leaves it where it was. Example: from
								// pointer 0, a left move asks for index -1, which is refused.
								if (direction < 0) {
												//left must work
												if (SelectVehicle (this.vehicleSelectionPointer - 1)) {
																//movement went through
																this.vehicleSelectionPointer--;
																return true;
												} else {
																//no movement
																return false;
												}
								} else {
												//right must work
												if (SelectVehicle (this.vehicleSelectionPointer + 1)) {
																//movement went through
																this.vehicleSelectionPointer++;
																return true;
												} else {
																//no movement
																return false;
												}
								}

				}

				//checks if the next selection is available
				//direction -1 is previous, 1 is next
				private bool IsNextSelectionAvailable(int direction){
						
								// This mirrors the bounds check in SelectVehicle. Example: with 3
								// vehicles and the pointer at 2, 2 + 1 = 3 is not below 3, so the
								// right arrow is hidden.
								if (direction < 0) {

												//check for the pointer for the previous selection
												if ((this.vehicleSelectionPointer - 1) < 0) {
																return false;
												} else {
																return true; 
												}

								} else {
												//check for the pointer for the next selection

												if ((this.vehicleSelectionPointer + 1) >= this.vehiclesList.Count) {
																return false;
												} else {
																return true;
												}
								}
				}

				//menu callbacks

				public void RegisterMenuCallbacks(){

								//register coin converter menu options callbacks
								this.menuController.RegisterMenuOptionCallback (MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.Shield,
										new MENU_SELECTION_CALLBACK (OnCoinConverterMenuShieldSelected));
								// Each option is keyed by its enum member cast to int, so the
								// menus must number their options in this same order.
								this.menuController.RegisterMenuOptionCallback (MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.Exploder,
										new MENU_SELECTION_CALLBACK (OnCoinConverterMenuExploderSelected));
								this.menuController.RegisterMenuOptionCallback (MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.OkButton,
										new MENU_SELECTION_CALLBACK (OnCoinConverterMenuOkSelected));
								this.menuController.RegisterMenuOptionCallback (MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.PurchaseCoinsButton,
										new MENU_SELECTION_CALLBACK (OnCoinConverterMenuPurchaseCoinSelected));
								//register coin converter menu init callback
								(this.menuController.GetMenu (MenuType.CoinConverterMenu) as CoinConverterMenu).RegisterInitCallback (
										new MENU_SELECTION_CALLBACK (this.UpdateCoinConverterMenu));

								//register coin purchase menu options callbacks
								this.menuController.RegisterMenuOptionCallback (MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag1,
										new MENU_SELECTION_CALLBACK (OnPurchaseCoinsMenuCoinBag1Selected));
								this.menuController.RegisterMenuOptionCallback (MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag2,
										new MENU_SELECTION_CALLBACK (OnPurchaseCoinsMenuCoinBag2Selected));
								this.menuController.RegisterMenuOptionCallback (MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag3,
										new MENU_SELECTION_CALLBACK (OnPurchaseCoinsMenuCoinBag3Selected));
								this.menuController.RegisterMenuOptionCallback (MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag4,
										new MENU_SELECTION_CALLBACK (OnPurchaseCoinsMenuCoinBag4Selected));
								this.menuController.RegisterMenuOptionCallback (MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.OkButton,
										new MENU_SELECTION_CALLBACK (OnPurchaseCoinsMenuOkSelected));
								//register coin purchase menu init callback
								(this.menuController.GetMenu (MenuType.PurchaseCoinsMenu) as PurchaseCoinsMenu).RegisterInitCallback (
										new MENU_SELECTION_CALLBACK (this.UpdatePurchaseCoinsMenu));
				}

				/// <summary>
				/// Registered as the converter menu's init callback. A call with true, false sets
				/// the items per pack, and a call with true, true sets the coin price per pack. The
				/// purchase handlers read those values back.
				/// </summary>
				public void UpdateCoinConverterMenu(){
								CoinConverterMenu menu = this.menuController.GetMenu (MenuType.CoinConverterMenu) as CoinConverterMenu;
								menu.SetCount (CoinConverterMenuOptions.Coins, 
										this.coinsText.GetCount());
								menu.SetCount (CoinConverterMenuOptions.Shield, 
										this.shieldCount);
								menu.SetCount (CoinConverterMenuOptions.Exploder, 
										this.exploderCount);
								menu.SetCount (CoinConverterMenuOptions.Shield, 
										this.settings.ShieldsPerPack, true, false);		//shields per pack
								menu.SetCount (CoinConverterMenuOptions.Shield, 
										this.settings.CoinsPerShieldPack, true, true);	//coins per shield pack
								menu.SetCount (CoinConverterMenuOptions.Exploder, 
										this.settings.ExplodersPerPack, true, false);	//exploder per pack
								menu.SetCount (CoinConverterMenuOptions.Exploder, 
										this.settings.CoinsPerExploderPack, true, true);	//coins per exploder pack
				}

				/// <summary>
				/// Returns to the spinning vehicle view that the store button or an unaffordable
				/// vehicle left hidden.
				/// </summary>
				public void OnCoinConverterMenuOkSelected(){

								//goback to main screen with button pressed
								this.rotate = this.ShowUI = true;
				}

				/// <summary>
				/// Converts coins into a shield pack using the counts held by the converter menu,
				/// which UpdateCoinConverterMenu filled in. The menu and the player data are each
				/// updated, and then the player data is saved.
				/// </summary>
				public void OnCoinConverterMenuShieldSelected(){
								//make a shield purchase
								CoinConverterMenu menu = this.menuController.GetMenu (MenuType.CoinConverterMenu) as CoinConverterMenu;
								int prevCoinsInventory = menu.GetCount (CoinConverterMenuOptions.Coins);
								int shieldCoins = menu.GetCount (CoinConverterMenuOptions.Shield, true, true);
								// A balance of 0 always opens the coin bag menu, even for a pack
								// priced at 0. Example: 100 coins and a pack price of 30 leave 70.
								if (prevCoinsInventory > 0 && (prevCoinsInventory - shieldCoins) >= 0) {
												//can make purchase
												//deduct the coins
												int coinsInventory = prevCoinsInventory - shieldCoins;
												menu.SetCount (CoinConverterMenuOptions.Coins,
																coinsInventory);
												//add the shields
												int shieldInventory = menu.GetCount (CoinConverterMenuOptions.Shield) +  
																menu.GetCount (CoinConverterMenuOptions.Shield, true, false);
												// Example: 2 shields held plus 5 per pack gives 7.
												menu.SetCount (CoinConverterMenuOptions.Shield,
																shieldInventory);

												// This subtracts from the player data's own coin
												// count, not from the menu value. If the result
												// would go below 0, that count stays unchanged.
												SetCoinsCount (shieldCoins, false);
												SetShieldCount (shieldInventory);
												SavePlayerData ();
								} else {
												//not enough coins to make a purchase
												this.menuController.ShowMenu (MenuType.PurchaseCoinsMenu);
								}
				}

				/// <summary>
				/// Same steps as the shield purchase, applied to exploders.
				/// </summary>
				public void OnCoinConverterMenuExploderSelected(){
								//make an exploder purchase
								CoinConverterMenu menu = this.menuController.GetMenu (MenuType.CoinConverterMenu) as CoinConverterMenu;
								int prevCoinsInventory = menu.GetCount (CoinConverterMenuOptions.Coins);
								int exploderCoins = menu.GetCount (CoinConverterMenuOptions.Exploder, true, true);
								if (prevCoinsInventory > 0 && (prevCoinsInventory - exploderCoins) >= 0) {
												//can make purchase
												//deduct the coins
												int coinsInventory = prevCoinsInventory - exploderCoins;
												menu.SetCount (CoinConverterMenuOptions.Coins,
																coinsInventory);
												//add the exploders
												int exploderInventory = menu.GetCount (CoinConverterMenuOptions.Exploder) +  
																menu.GetCount (CoinConverterMenuOptions.Exploder, true, false);
												menu.SetCount (CoinConverterMenuOptions.Exploder,
																exploderInventory);

												SetCoinsCount (exploderCoins, false);
												SetExploderCount (exploderInventory);
												SavePlayerData ();
								} else {
												//not enough coins to make a purchase
												this.menuController.ShowMenu (MenuType.PurchaseCoinsMenu);
								}
				}

				public void OnCoinConverterMenuPurchaseCoinSelected(){
								//make a coin purchase
								this.menuController.ShowMenu (MenuType.PurchaseCoinsMenu);
				}

				//coins purchase controller

				//coins purchase controller callbacks

				private  void RegisterCoinsPurchaseControllerCallbacks(){
								this.coinsPurchaseController.RegisterPurchaseCoinsCallback (
										new PURCHASE_COINS_SUCCEEDED_CALLBACK (this.CoinsPurchaseSucceededCallback));
				}

				/// <summary>
				/// Called by the store controller after a coin bag purchase, where coins is the
				/// amount bought. Example: 200 held plus a 500 coin bag shows and saves 700.
				/// </summary>
				public void CoinsPurchaseSucceededCallback(int coins){

								//add coins to inventory
								PurchaseCoinsMenu menu = this.menuController.GetMenu (MenuType.PurchaseCoinsMenu) as PurchaseCoinsMenu;
								int prevCoinsInventory = menu.GetCount (PurchaseCoinsMenuOptions.Coins, false);
								int coinsInventory = prevCoinsInventory +  coins;
								menu.SetCount (PurchaseCoinsMenuOptions.Coins, 
										coinsInventory, false);

								// Adds to the player data balance separately from the menu count
								// above.
								SetCoinsCount (coins, true);
								SavePlayerData ();
				}

				/// <summary>
				/// Registered as the coin bag menu's init callback. Each bag shows its coin amount
				/// from settings and the price text stored in PlayerPrefs under the store
				/// controller's key for that bag.
				/// </summary>
				public void UpdatePurchaseCoinsMenu(){
								PurchaseCoinsMenu menu = this.menuController.GetMenu (MenuType.PurchaseCoinsMenu) as PurchaseCoinsMenu;

								//set the coins inventory
								menu.SetCount (PurchaseCoinsMenuOptions.Coins, 
										this.coinsText.GetCount(), false);

								//set the coins per coin bag and currency per coin bag
								menu.SetCount (PurchaseCoinsMenuOptions.CoinBag1, 
										this.settings.Coinbag1Coins, false);
								menu.SetText (PurchaseCoinsMenuOptions.CoinBag1,
										PlayerPrefs.GetString (Soomla.Store.Example.CoinsPurchaseController.COIN_BAG_1), true);

								menu.SetCount (PurchaseCoinsMenuOptions.CoinBag2, 
										this.settings.Coinbag2Coins, false);
								menu.SetText (PurchaseCoinsMenuOptions.CoinBag2,
										PlayerPrefs.GetString (Soomla.Store.Example.CoinsPurchaseController.COIN_BAG_2), true);
 
								menu.SetCount (PurchaseCoinsMenuOptions.CoinBag3, 
										this.settings.Coinbag3Coins, false);
								menu.SetText (PurchaseCoinsMenuOptions.CoinBag3,
										PlayerPrefs.GetString (Soomla.Store.Example.CoinsPurchaseController.COIN_BAG_3), true);

								menu.SetCount (PurchaseCoinsMenuOptions.CoinBag4, 
										this.settings.Coinbag4Coins, false);
								menu.SetText (PurchaseCoinsMenuOptions.CoinBag4,
										PlayerPrefs.GetString (Soomla.Store.Example.CoinsPurchaseController.COIN_BAG_4), true);
				}

				public void OnPurchaseCoinsMenuCoinBag1Selected(){
								//make a purchase for 1st coin bag
								this.coinsPurchaseController.BuyCoins("coins_1");
				}

				public void OnPurchaseCoinsMenuCoinBag2Selected(){
								//make a purchase for 2nd coin bag
								this.coinsPurchaseController.BuyCoins("coins_2");
				}

				public void OnPurchaseCoinsMenuCoinBag3Selected(){
								//make a purchase for 3rd coin bag
								this.coinsPurchaseController.BuyCoins("coins_3");
				}

				public void OnPurchaseCoinsMenuCoinBag4Selected(){
								//make a purchase for 4th coin bag
								this.coinsPurchaseController.BuyCoins("coins_4");
				}

				/// <summary>
				/// OK goes back to the converter menu rather than the vehicle view. Rotation and
				/// the UI stay off until the converter's OK is pressed.
				/// </summary>
				public void OnPurchaseCoinsMenuOkSelected(){
								this.menuController.ShowMenu (MenuType.CoinConverterMenu);
				}

				//button callbacks

				public void OnBackButtonSelected(){
								//load the main menu screen
								this.levelLoader.LoadLevel(Level.FirstScene, true);						
				}

				/// <summary>
				/// Hides the UI and stops the spin before the converter menu opens.
				/// OnCoinConverterMenuOkSelected undoes both.
				/// </summary>
				public void OnStoreButtonSelected(){
								this.rotate = this.ShowUI = false;
								this.menuController.ShowMenu (MenuType.CoinConverterMenu);
				}

				/// <summary>
				/// Saving first puts the selection made here on disk before the scene changes.
				/// </summary>
				public void OnGoButtonSelected(){

								//save vehicle data set
								SaveVehicleData();

								//load the game controller scene
								this.levelLoader.LoadLevel (Level.MainScene, true);
				}


				//private methods

				//enable go button
				private void EnableGoButton(bool enable){
								this.goButton.SetActive(enable);
				}

				/// <summary>
				/// When sumUp is true the coins are added, and when it is false they are
				/// subtracted. A result below 0 is logged and changes nothing. Example: 100 held
				/// minus 150 gives -50, so the display and the data both stay at 100.
				/// </summary>
				private void SetCoinsCount(int coins, bool sumUp){
								Debug.Log("Got coins: " + coins);

								Dictionary<CollectibleType, int> collectiblesCount = this.playerData.GetCollectiblesCount ();
								if (!collectiblesCount.ContainsKey (CollectibleType.Coin)) {
												collectiblesCount.Add (CollectibleType.Coin, 0);
								}

								int finalCoins = collectiblesCount [CollectibleType.Coin];
								if (sumUp) {
												finalCoins += coins;
								} else {
												finalCoins -= coins;
								}

								if (finalCoins < 0) {
												Debug.Log ("Coins too low!");
												return;
								}
								Debug.Log ("Setting coins count: " + finalCoins);
								this.coinsText.SetCount (finalCoins);
								// The display and the player data are updated together so both
								// hold the same balance.
								collectiblesCount [CollectibleType.Coin] = finalCoins;
								this.playerData.SetCollectibleCount (collectiblesCount);
				}

				/// <summary>
				/// Replaces the shield count with the given total rather than adding to it.
				/// </summary>
				private void SetShieldCount(int shieldCount){
								Dictionary<CollectibleType, int> collectiblesCount = this.playerData.GetCollectiblesCount ();
								if (!collectiblesCount.ContainsKey (CollectibleType.Shield)) {
												collectiblesCount.Add (CollectibleType.Shield, 0);
								}
								collectiblesCount [CollectibleType.Shield] = shieldCount;
								this.playerData.SetCollectibleCount (collectiblesCount);
								this.shieldCount = shieldCount;
				}

				/// <summary>
				/// Replaces the exploder count with the given total rather than adding to it.
				/// </summary>
				private void SetExploderCount(int exploderCount){
								Dictionary<CollectibleType, int> collectiblesCount = this.playerData.GetCollectiblesCount ();
								if (!collectiblesCount.ContainsKey (CollectibleType.Exploder)) {
												collectiblesCount.Add (CollectibleType.Exploder, 0);
								}
								collectiblesCount [CollectibleType.Exploder] = exploderCount;
								this.playerData.SetCollectibleCount (collectiblesCount);
								this.exploderCount = exploderCount;
				}

				private void SavePlayerData(){
								Debug.Log ("Saving player data..");

								//save player data
								DataManager.SetPlayerData (this.playerData);
								// The data is handed to DataManager first, so the save writes this
								// screen's counts.
								DataManager.SavePlayerData ();
				}

				/// <summary>
				/// Rebuilds the whole vehicle record from vehiclesList on every save. Every listed
				/// vehicle needs an entry in both vehiclePurchaseStatus and vehicleScores, which
				/// LoadVehicleData gives it. A vehicle must also be on show to supply the selected
				/// name.
				/// </summary>
				private void SaveVehicleData(){

								VehicleData vehicleData =  null;

								Debug.Log ("Saving vehicle data..");

								vehicleData = new VehicleData ();

								List<VehicleData.VehicleDetails> vehicleDetailsList = new List<VehicleData.VehicleDetails> ();

								foreach (GameObject go in this.vehiclesList) {
												Vehicle vehicle = go.GetComponent<Vehicle> ();

												Debug.Log ("saving vehicle " + vehicle.GetVehicleName ());
						
												Debug.Log ("vehicle purchase status:" + this.vehiclePurchaseStatus [vehicle.GetVehicleName ()]);
										       Debug.Log ("vehicle scores:" + this.vehicleScores [vehicle.GetVehicleName ()]);

												VehicleData.VehicleDetails vehicleDetails =
														new VehicleData.VehicleDetails (vehicle.GetVehicleName (),
																this.vehiclePurchaseStatus [vehicle.GetVehicleName ()],
																this.vehicleScores [vehicle.GetVehicleName ()]);
						
												vehicleDetailsList.Add (vehicleDetails);
								}

								vehicleData.SetVehicleDetailsList (vehicleDetailsList);
								vehicleData.SetSelectedVehicle (this.selectedVehicle.GetComponent<Vehicle> ().GetVehicleName ());

								//save the changed vehicle data to file
								DataManager.SetVehicleData (vehicleData);
								DataManager.SaveVehicleData ();
				}
}
