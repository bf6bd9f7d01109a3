/*
 * Runs one play session of a vehicle game from a single scene object: it spawns the saved or
 * default vehicle, restores options and collectible counts, fades background music, and turns
 * speed and near-misses with civilians into score. Start wires UI, menu, score-board and purchase
 * callbacks, then a camera swoop and a start countdown lead through SetGameState from
 * GameNotStarted to GameReady to GameStarted. The on-screen counters held by uiController are the
 * working store for coins, shields, exploders and score; the save methods, store menus and score
 * board all read and write them there. Entering GameOver shows the score board, saves vehicle and
 * player data and starts the interstitial coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store.Example;
using Soomla.Store;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Log tag; nothing in this class reads it.
	/// </summary>
	public const string TAG = "GameController";
	[SerializeField]
	private ChartboostExample chartboost;
	/// <summary>
	/// Read from LevelLoader in Start; LoadOptionsData uses it to choose keyboard or on-screen
	/// controls.
	/// </summary>
	private Platform platform;
	private CameraController cameraController;
	private PlayerData playerData;
	private VehicleData vehicleData;
	private OptionsData optionsData;

    /// <summary>
    /// Set in Start; the static SetGameState does nothing while it is null, so state changes made
    /// before Start are dropped.
    /// </summary>
    private static GameController instance;
    /// <summary>
    /// Static, so the value outlives this object and carries across scene loads until Start sets
    /// GameNotStarted again.
    /// </summary>
    private static GameState gameState;
    
    /// <summary>
    /// Time.time at which Update next adds to the score; it moves ahead by
    /// settings.ScoreIncrementSeconds after each increment.
    /// </summary>
    private float nextScoreIncrementSeconds;
    
    [SerializeField]private GameStartCounter gameStartCounter;
    [SerializeField]private LevelLoader levelLoader;
    [SerializeField]private Settings settings;
    
    /// <summary>
    /// Prefabs of the vehicles the player can drive; one of them is cloned into the scene by
    /// SpawnPlayerChoosedVehicle.
    /// </summary>
    [SerializeField]public List<GameObject> playerVehicles;
    /// <summary>
    /// The spawned clone of the chosen prefab, not the prefab itself; the camera, the save and the
    /// score board read its Vehicle component.
    /// </summary>
    private GameObject player;
    
    [SerializeField]private UIController uiController;
    [SerializeField]private MenuController menuController;
    [SerializeField]private ScoreController scoreController;
    /// <summary>
    /// How many collectibles of each type were counted for the score in this session; every enum
    /// value starts at 0 in Start and UpdateCollectible adds one per scored pickup.
    /// </summary>
    private Dictionary<CollectibleType,int> collectibleMultiplesList;
    /// <summary>
    /// Per-type point value, taken from the count of the collectible prefabs held by the ground
    /// controller; paired with the multiples in UpdateScoreBoard.
    /// </summary>
    private Dictionary<CollectibleType,int> collectibleValuesList; 
    
    private PlayerVehicleController playerVehicleController;
    public GroundController groundController;         

    /// <summary>
    /// Best score of the selected vehicle from saved data, 0 when none is stored; UpdateScoreBoard
    /// raises it and SaveVehicleData writes it back.
    /// </summary>
    private int highScore;
    private AudioSource bgMusicAS;
    /// <summary>
    /// Volume the music fades up to while the game runs; the music starts at 0.
    /// </summary>
    public float bgmVolume = 0.2f;
    /// <summary>
    /// Sound option from LoadOptionsData; when false, BGM always fades the music out.
    /// </summary>
    private bool enableBGM = true;
    
    [SerializeField]
    private CoinsPurchaseController coinsPurchaseController;

    //Tutorial
    private bool  _playerCloseToCivilian;
    private bool _playerTooCloseToCivilian;
    
    public bool PlayerCloseToCivilian {
    get{ return _playerCloseToCivilian;}
    set{_playerCloseToCivilian = value;	}
    }
    
    public bool PlayerTooCloseToCivilian {
        get{ return _playerTooCloseToCivilian;}
        set{_playerTooCloseToCivilian = value;	}
    }
    
	/// <summary>
	/// Near-miss bonus points gathered since the last score tick; Update grows them while the
	/// matching flag is set and zeroes them on each tick.
	/// </summary>
	private int closeToCivilianCount;
	private int tooCloseToCivilianCount;
    /// <summary>
    /// Time.time when the countdown ended; UpdateScoreBoard shows the time played from it.
    /// </summary>
    private float startGameTime;
	
	private Animator shieldAnimator;
	/// <summary>
	/// State name handed to CrossFade on this object's Animator when a hit uses up a shield but
	/// some are left.
	/// </summary>
	[SerializeField]private string shieldAnimationLayer = "Show";
    
	public static GameState GetGameState() {
        return gameState;
    }
    
    /// <summary>
    /// Only a real change of state does anything, so the GameOver steps run once per move into
    /// GameOver even if several callers ask for it.
    /// </summary>
    public static void SetGameState(GameState state)
    {
        if(instance == null)
        {
            return;
        }

        if (state == gameState)
            return;

        gameState = state;
        Debug.Log("checkin game state");
        if(gameState == GameState.GameOver)
        {
            instance.scoreController.ShowScoreBoard(true);
            instance.SaveVehicleData();
            instance.SavePlayerData();
            // The coroutine is started on the instance because this method is static and has no
            // MonoBehaviour of its own.
            instance.StartCoroutine(instance.chartboost.ShowInterstitial());
        }
    }

    private void LoadBGMusic()
    {
        // A new AudioSource is added to this object on each call, and Start calls this once; the
        // clip loads from the Resources folder.
        bgMusicAS = gameObject.AddComponent<AudioSource>();
        bgMusicAS.clip = Resources.Load("SFX/BGM") as AudioClip; 
        // Starts silent on purpose: BGM raises the volume frame by frame once the game is running,
        // which gives a fade-in.
        bgMusicAS.volume = 0;
        bgMusicAS.loop = true;
        			
        bgMusicAS.Play();
    }
    
    private void Awake()
    {
        settings = new Settings();
		// Looked up in Awake so the camera is ready before Start hands it the player; an untagged
		// camera makes this line throw.
		cameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>();
		shieldAnimator = GetComponent<Animator>();
    }
    
    private void Start()
    {
        // The loading screen stays up while Start builds the session and is hidden at the end of
        // Start.
        levelLoader.ShowLoading(true,true);
        // Must be set before the first SetGameState call, which returns early while instance is
        // null.
        instance = this;
        SetGameState(GameState.GameNotStarted);
        
        platform = LevelLoader.GetPlatform();
        
        collectibleMultiplesList = new Dictionary<CollectibleType, int>();
        // One counter per CollectibleType value, so later lookups by any type find a key.
        CollectibleType[] collectibles = (CollectibleType[])System.Enum.GetValues(typeof(CollectibleType)); 
        foreach(CollectibleType c in collectibles)
            collectibleMultiplesList.Add(c,0);
        
        collectibleValuesList = new Dictionary<CollectibleType, int>();
        // Dictionary.Add throws if two collectible prefabs report the same type, so each type may
        // appear only once in the ground controller's list.
        List<GameObject> gameObjects = groundController.GetCollectiblesList();
        foreach(GameObject obj in gameObjects)
        {
            CollectibleController collectible = obj.GetComponent<CollectibleController>();
            collectibleValuesList.Add(collectible.GetCollectibleType(),collectible.GetCount());
        }
        
        // Spawning also loads vehicle data and highScore, which SaveVehicleData and
        // UpdateScoreBoard rely on later.
        player = SpawnPlayerChoosedVehicle();
        playerVehicleController = player.GetComponent<PlayerVehicleController>();
        if(playerVehicleController == null)
        {
            // If the spawned clone has no PlayerVehicleController, the controller of the first
            // prefab is used, so input goes to that prefab and not to the clone in the scene.
            if(playerVehicles != null && playerVehicles.Count > 0)
            {
                playerVehicleController = playerVehicles[0].GetComponent<PlayerVehicleController>();
            }
            else
            {
                Debug.LogError("Player vehicle is not selected!!");
            }
        }
        
        RegisterUIEventCallbacks();
        RegisterMenuCallbacks();
        RegisterScoreItemCallbacks();
        UpdatePurchaseCoinsMenu();
        RegisterCoinsPurchaseControllerCallbacks();
        // LoadPlayerData switches the shield on the vehicle controller, so it has to run after the
        // controller is found above.
        LoadPlayerData();
        LoadOptionsData();
        LoadBGMusic();

        cameraController.SetPlayer(player);
        levelLoader.ShowLoading(false,false);
        // The camera swoop ends in CameraSwooshCompleted, which starts the countdown; the vehicle
        // build runs as a coroutine next to it.
        StartCoroutine(cameraController.RotateAroundPlayer(new CAMERA_ROTATION_COMPLETE_CALLBACK(CameraSwooshCompleted)));
        StartCoroutine(playerVehicleController.BuildPlayerVehicle(null));
    }
    
    /// <summary>
    /// Callback for the end of the camera swoop; GameReady lets Update move the ground and count
    /// score while the countdown plays, and StartGame is called when the countdown ends.
    /// </summary>
    private void CameraSwooshCompleted()
    {
        SetGameState(GameState.GameReady);
        gameStartCounter.StartCount(new GAME_START_COUNT_CALLBACK(StartGame));
    }

    private void StartGame()
    {
        // The first score tick falls one interval after the start, and the play timer starts from
        // this moment.
        nextScoreIncrementSeconds = Time.time + settings.ScoreIncrementSeconds;
        startGameTime = Time.time;
        SetGameState(GameState.GameStarted);
    }

	public void LoadOptionsData()
	{
		optionsData = null;
		if(DataManager.LoadOptionsData()){
			optionsData = DataManager.GetOptionsData();
		}
		else{
            Debug.Log("Options data not found!");
            // With no saved options, the sound flag falls back to the default in Settings.
            optionsData = new OptionsData(settings.IsSoundOn);
		}
            
        // The one sound flag drives vehicle sounds, ground sounds (both set through static
        // methods) and the background music.
        PlayerVehicleController.EnableSounds(optionsData.GetSound());
        GroundController.EnableSounds(optionsData.GetSound());
        enableBGM = optionsData.GetSound();

        // Any platform other than PC gets on-screen controls.
        if(platform == Platform.PC)
        {
            uiController.SetVehicleControlMethod(VehicleControlMethod.Keyboard);
        }
        else
        {
            uiController.SetVehicleControlMethod(VehicleControlMethod.OnScreenControl);
        }
	}
    
    /// <summary>
    /// Returns a new clone of a prefab from playerVehicles, or null when that list is empty. With
    /// saved data, it clones the prefab whose vehicle name matches the saved choice and reads that
    /// vehicle's high score; if no prefab matches, it clones the first prefab. With no saved data,
    /// it starts a new empty VehicleData and clones the prefab named by settings.DefaultVehicle,
    /// leaving highScore as it is.
    /// </summary>
    private GameObject SpawnPlayerChoosedVehicle()
    {
        List<Vehicle> vehicles = new List<Vehicle>();
        GameObject selectedVehicleGO = null;

        if (playerVehicles == null || playerVehicles.Count < 1)
            return null;

        foreach (GameObject vehicle in playerVehicles)
	    {
		    Vehicle v = vehicle.GetComponent<Vehicle>();
            vehicles.Add(v);
	    }

        Vehicle selectedVehicle = null;
        Debug.Log("Loading vehicle data..");
        if (DataManager.LoadVehicleData())
        {
            vehicleData = DataManager.GetVehicleData();
            VehicleName selectedVehicleName = vehicleData.GetSelectedVehicle();
            Dictionary<VehicleName, int> vehicleScores = vehicleData.GetVehicleScores();

            // A missing score table or a missing entry for the chosen vehicle both give a high
            // score of 0.
            if (vehicleScores != null)
            {
                if (!vehicleScores.ContainsKey(selectedVehicleName))
                    highScore = 0;
                else
                    highScore = vehicleScores[selectedVehicleName];
            }
            else
                highScore = 0;

            foreach(Vehicle v in vehicles)
            {
                if (v.GetVehicleName() == selectedVehicleName)
                {
                    selectedVehicle = v;
                    break;
                }
            }

            if (selectedVehicle == null)
            {
                Debug.Log("Player vehicle not found!! available: "+playerVehicles[0].name);
                return (GameObject)Instantiate(playerVehicles[0]);
            }

            // Finds the prefab again by name so the clone below is made from the GameObject, not
            // from the Vehicle component.
            foreach (GameObject vehicle in playerVehicles)
            {
                Vehicle v = vehicle.GetComponent<Vehicle>();
                if( v.GetVehicleName() == selectedVehicle.GetVehicleName())
                {
                    selectedVehicleGO = vehicle;
                    break;
                }
            }

        }
        else
        {
            //Create data for the first time
            vehicleData = new VehicleData();
            // The empty details list lets SaveVehicleData add the first entry without a null
            // check.
            List<VehicleData.VehicleDetails> vehicleDetails = new List<VehicleData.VehicleDetails>();
            vehicleData.SetVehicleDetailsList(vehicleDetails);

            foreach (GameObject vehicle in playerVehicles)
            {
                Vehicle v = vehicle.GetComponent<Vehicle>();
                if (v.GetVehicleName() == settings.DefaultVehicle)
                {
                    selectedVehicleGO = vehicle;
                    break;
                }

            }
        }

        // Only the clone goes into the scene; the prefabs in playerVehicles stay untouched.
        selectedVehicleGO = (GameObject)Instantiate(selectedVehicleGO);
        
        return selectedVehicleGO;
    }
    
    
    public Settings GetSettings()
    {
        return settings;
    }

	/// <summary>
	/// Reads the saved counts of coins, shields and exploders into the UI counters; any type not
	/// saved keeps whatever the UI already shows.
	/// </summary>
	public void LoadPlayerData()
    {
        playerData = null;
        // Stays 0 when there is no save or no shield entry, which turns the shield off below.
        int shieldCount = 0;

        if(DataManager.LoadPlayerData()){
        
            playerData = DataManager.GetPlayerData();
            Dictionary<CollectibleType, int> collectibleDict = playerData.GetCollectiblesCount();
            if(collectibleDict.ContainsKey(CollectibleType.Coin))
            {
                Debug.Log("coin count :"+ collectibleDict[CollectibleType.Coin]);
                uiController.SetElementCount(UIElement.Coins, collectibleDict[CollectibleType.Coin]);
            }
            else{
                Debug.Log("coin count not found");
            }
            
            if(collectibleDict.ContainsKey(CollectibleType.Shield))
            {
                uiController.SetElementCount(UIElement.Shield, collectibleDict[CollectibleType.Shield]);
                shieldCount = collectibleDict[CollectibleType.Shield];
            }
            
            if(collectibleDict.ContainsKey(CollectibleType.Exploder))
            {
                uiController.SetElementCount(UIElement.Exploder, collectibleDict[CollectibleType.Exploder]);
            }
        }

        // The shield is on exactly when the saved shield count is above 0.
        if(shieldCount <= 0){
            playerVehicleController.ActivateShield(false);
        }
        else{
            playerVehicleController.ActivateShield(true);
        }
    }

    /// <summary>
    /// Writes the UI counts of coins, shields and exploders into playerData, making one the first
    /// time, and passes it to DataManager to save. Each call builds a new dictionary, so the saved
    /// counts are always the three that the UI shows right now.
    /// </summary>
    public void SavePlayerData()
    {
        Debug.Log("Saving player data");
        if(playerData == null){
            playerData = new PlayerData();
        }

        Dictionary<CollectibleType, int> collectibleDict = new Dictionary<CollectibleType, int>();
        int noOfCoins = uiController.GetElementCount(UIElement.Coins);
        int noOfShield = uiController.GetElementCount(UIElement.Shield);
        int noOfExploder = uiController.GetElementCount(UIElement.Exploder);

        collectibleDict.Add(CollectibleType.Coin, noOfCoins);
        collectibleDict.Add(CollectibleType.Shield, noOfShield);
        collectibleDict.Add(CollectibleType.Exploder, noOfExploder);

        Debug.Log("coins available:"+ noOfCoins);
        Debug.Log("shield available:"+ noOfShield);
        Debug.Log("exploder available:"+ noOfExploder);

		playerData.SetCollectibleCount(collectibleDict);
        			
		DataManager.SetPlayerData(playerData);
        			
        DataManager.SavePlayerData();
    }

    /// <summary>
    /// Swaps this vehicle's entry for a fresh one that carries the current highScore and true, then
    /// marks the vehicle as selected and saves. Only the first matching entry is removed; for
    /// example, a list [A, B] saved while driving A becomes [B, A].
    /// </summary>
    private void SaveVehicleData()
    {
        Debug.Log("saving vehicle data.");
        // The list reached here is edited in place and then set back on vehicleData.
        List<VehicleData.VehicleDetails> list = vehicleData.GetVehicleDetailsList();
        Vehicle playerVehicle = player.GetComponent<Vehicle>();
        for(int i=0; i < list.Count;i++)
        {
            if(list[i].GetVehicleName() == playerVehicle.GetVehicleName())
            {
                list.RemoveAt(i);
                break;
            }
        }

        list.Add(new VehicleData.VehicleDetails(
                                        playerVehicle.GetVehicleName(),
                                        true,
                                        highScore
                                               )
                );
        vehicleData.SetVehicleDetailsList(list);
        vehicleData.SetSelectedVehicle(playerVehicle.GetVehicleName());
       
        DataManager.SetVehicleData(vehicleData);

        DataManager.SaveVehicleData();
    }

    /// <summary>
    /// Called once a frame from Update, it moves the volume one step toward its target and stops at
    /// the limit. Fading out drops 0.01 a frame, so 0.2 reaches 0 in about 20 frames; fading in
    /// adds 0.001 a frame, so reaching 0.2 takes about 200 frames.
    /// </summary>
    private void BGM(bool enable)
    {
        // A false sound option forces a fade-out even when the game wants music.
        enable = enable && enableBGM;
        
        if(!enable)
        {
            if(bgMusicAS.volume > 0){
                bgMusicAS.volume -= 0.01f;
            }
        }
        else
        {
            if(bgMusicAS.volume < bgmVolume){
                bgMusicAS.volume += 0.001f;
            }
        }
    }

    /// <summary>
    /// Takes one shield for a hit. For example, 3 shields become 2 and the shield animation plays
    /// again; 1 becomes 0 and the shield is turned off. With 0 shields the count is kept at 0 and
    /// the shield is turned off again.
    /// </summary>
    public void PlayerVehicleHit()
    {
        int noOfShield = uiController.GetElementCount(UIElement.Shield);
        noOfShield--;
        if(noOfShield <= 0)
        {
            noOfShield = 0;
            playerVehicleController.ActivateShield(false);
        }
        else{
			shieldAnimator.CrossFade(shieldAnimationLayer,0);
		}
        uiController.SetElementCount(UIElement.Shield, noOfShield);
    }

    /// <summary>
    /// Each frame: no work before the game starts, a music fade-out while paused or over, then
    /// ground speed and score. GameReady falls through without calling BGM, so during the countdown
    /// the ground moves and score counts while the music volume holds.
    /// </summary>
    private void Update()
    {
        GameState state = GetGameState();
        if(state == GameState.GameNotStarted)
            return;
        if(state == GameState.GamePaused || state == GameState.GameOver)
        {
            BGM(false);
            return;
        }
        else if(state == GameState.GameStarted)
        {
            BGM(true);
        }
       
        // The ground scrolls at the vehicle's speed, so a stopped vehicle stops the ground.
        groundController.SetSpeed(playerVehicleController.GetSpeed());

        // Local score for this frame only; it reaches the UI only on frames where the timer below
        // has run out, otherwise it is dropped.
        int score = 0;
        // While close, the label shows the bonus so far and the bonus grows by the set step each
        // frame; once not close, the stored bonus is added to this frame's score.
        if(PlayerCloseToCivilian)
        {
            uiController.SetElementCount(UIElement.ClosePoints,closeToCivilianCount);
            uiController.GlowTextCount(UIElement.Score);
            closeToCivilianCount += settings.CloseToCivilianIncrement;
        }
        else
        {
            // For example, with a step of 5 and three close frames, the label shows 0, 5 and 10
            // and the bonus ends at 15, which the next tick adds if the flag is off by then. If
            // the flag is still on at the tick, the bonus is zeroed without being added.
            score += closeToCivilianCount;
        }
        
        if(PlayerTooCloseToCivilian)
        {
            uiController.SetElementCount(UIElement.TooClosePoints,tooCloseToCivilianCount);
            uiController.GlowTextCount(UIElement.Score);
            tooCloseToCivilianCount += settings.TooCloseToCivilianIncrement;
        }
        else
        {
            score += tooCloseToCivilianCount;
        }
        
        // One tick per interval: points grow with the square of the speed, are added to the shown
        // score, and both near-miss bonuses start over.
        if(Time.time > nextScoreIncrementSeconds)
        {
            // For example, speed 10 and ScoreIncrement 0.5 give 10 × 0.5 × 10 = 50 points; the
            // cast to int drops any fraction.
            score += (int) (playerVehicleController.GetSpeed() * settings.ScoreIncrement * playerVehicleController.GetSpeed());
            score += uiController.GetElementCount(UIElement.Score);
            uiController.SetElementCount(UIElement.Score, score);
            nextScoreIncrementSeconds = Time.time + settings.ScoreIncrementSeconds;
            closeToCivilianCount = 0;
            tooCloseToCivilianCount = 0;
        }

    }

    public GameObject GetPlayer()
    {
        return player;
    }

    public PlayerVehicleController GetPlayerVehicleController()
    {
        return playerVehicleController;
    }

    public GroundController GetGroundController()
    {
        return groundController;
    }
    
    /// <summary>
    /// These four handlers are wired to the arrow buttons in RegisterUIEventCallbacks: -1 steers
    /// left, 1 steers right, and letting go of either sends 0.
    /// </summary>
    public void OnLeftButtonHold()
    {
        playerVehicleController.SetInputValue(-1);
    }
    
    public void OnLeftButtonReleased()
    {
        playerVehicleController.SetInputValue(0);
    }
    
    public void OnRightButtonHold()
    {
        playerVehicleController.SetInputValue(1);
    }
    
    public void OnRightButtonReleased()
    {
        playerVehicleController.SetInputValue(0);
    }
    
    /// <summary>
    /// Wired to the press event of the exploder button despite its name. Vehicles explode only when
    /// at least one exploder is left; for example, 2 becomes 1, and 0 makes no explosion, becomes
    /// -1 and is clamped back to 0.
    /// </summary>
    public void OnExploderButtonReleased()
    {
        int noOfExploders = uiController.GetElementCount(UIElement.Exploder);
        if(noOfExploders > 0)
        {
            groundController.ExplodeVehicles();
        }
        noOfExploders--;
        if(noOfExploders <= 0)
            noOfExploders = 0;
        
        uiController.SetElementCount(UIElement.Exploder, noOfExploders);
    }

    /// <summary>
    /// The UI is disabled so no steering or button input reaches the game while the menu shows;
    /// Update then fades the music out.
    /// </summary>
    public void OnPauseButtonPressed()
    {
        SetGameState(GameState.GamePaused);
        uiController.SetEnabled(false);
        menuController.ShowMenu(MenuType.PauseMenu);
    }

    /// <summary>
    /// With sumup the count is added to the UI total, otherwise it replaces it; for example, 5
    /// coins plus a sumup of 3 shows 8, while the same call without sumup shows 3. When
    /// includeInScore is set, the type's score counter grows by one per call, whatever the count
    /// passed in.
    /// </summary>
    public void UpdateCollectible(CollectibleType collectibleType, int count, bool sumup, bool includeInScore)
    {
        switch (collectibleType)
        {
            case CollectibleType.Coin :
                int noOfCoins = uiController.GetElementCount(UIElement.Coins);
                if(sumup)
                    noOfCoins += count;
                else
                    noOfCoins = count;
                    
                uiController.SetElementCount(UIElement.Coins, noOfCoins);
                uiController.GlowTextCount(UIElement.Coins);
                break;
            case CollectibleType.Shield :
                int noOfShield = uiController.GetElementCount(UIElement.Shield);
                if(sumup)
                    noOfShield += count;
                else
                    noOfShield = count;

                uiController.SetElementCount(UIElement.Shield, noOfShield);
                uiController.GlowTextCount(UIElement.Shield);
                
                // A shield count above 0 after the update turns the shield on; 0 or less turns it
                // off.
                if(noOfShield <= 0){
                    playerVehicleController.ActivateShield(false);
                }
                else{
                    playerVehicleController.ActivateShield(true);
				}
                break;
            case CollectibleType.Exploder :
                int noOfExploders = uiController.GetElementCount(UIElement.Exploder);
                if(sumup)
                    noOfExploders += count;
                else
                    noOfExploders = count;

                uiController.SetElementCount(UIElement.Exploder, noOfExploders);
                uiController.GlowTextCount(UIElement.Exploder);
                break;
        }

        // The null and key checks guard against a call before Start has built the counters.
        if(includeInScore && collectibleMultiplesList!=null && collectibleMultiplesList.ContainsKey(collectibleType)){
            collectibleMultiplesList[collectibleType]++;
        }
        
    }

    /// <summary>
    /// Only coins are counted here; any other type returns 0.
    /// </summary>
    public int GetCollectibleCount(CollectibleType collectibleType)
    {
        switch (collectibleType)
        {
            case CollectibleType.Coin :
                return uiController.GetElementCount(UIElement.Coins);
            default :
                return 0;
        }
    }

    /// <summary>
    /// Every in-game button goes through uiController to one of the handlers in this class; the
    /// hardware back button is wired the same way.
    /// </summary>
    private void RegisterUIEventCallbacks()
    {
        uiController.RegisterEventCallback(UIElement.LeftArrowButton, UIElementEvent.ButtonHold, new UI_EVENT_CALLBACK(OnLeftButtonHold));
        uiController.RegisterEventCallback(UIElement.LeftArrowButton, UIElementEvent.ButtonReleased, new UI_EVENT_CALLBACK(OnLeftButtonReleased));
        uiController.RegisterEventCallback(UIElement.RightArrowButton, UIElementEvent.ButtonHold, new UI_EVENT_CALLBACK(OnRightButtonHold));
        uiController.RegisterEventCallback(UIElement.RightArrowButton, UIElementEvent.ButtonReleased, new UI_EVENT_CALLBACK(OnRightButtonReleased));
        uiController.RegisterEventCallback(UIElement.Exploder, UIElementEvent.ButtonPressed, new UI_EVENT_CALLBACK(OnExploderButtonReleased));
        uiController.RegisterEventCallback(UIElement.Pause, UIElementEvent.ButtonPressed, new UI_EVENT_CALLBACK(OnPauseButtonPressed));
        uiController.RegisterEventCallback(UIElement.AndroidBackButton, UIElementEvent.ButtonPressed, new UI_EVENT_CALLBACK(OnAndroidBackButtonPressed));
    }

    /// <summary>
    /// Maps each option of the pause, coin converter and purchase coins menus to a handler, and
    /// sets the two store menus to refresh their numbers through their init callbacks.
    /// </summary>
    public void RegisterMenuCallbacks()
    {
        menuController.RegisterMenuOptionCallback(MenuType.PauseMenu, (int)PauseMenuOptions.Resume, new MENU_SELECTION_CALLBACK(OnPauseMenuResumeSelected));
        menuController.RegisterMenuOptionCallback(MenuType.PauseMenu, (int)PauseMenuOptions.Store, new MENU_SELECTION_CALLBACK(OnPauseMenuStoreSelected));
        menuController.RegisterMenuOptionCallback(MenuType.PauseMenu, (int)PauseMenuOptions.EndGame, new MENU_SELECTION_CALLBACK(OnPauseMenuEndGameSelected));
        
        menuController.RegisterMenuOptionCallback(MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.Shield, new MENU_SELECTION_CALLBACK(OnCoinConverterMenuShieldSelected));
        menuController.RegisterMenuOptionCallback(MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.Exploder, new MENU_SELECTION_CALLBACK(OnCoinConverterMenuExploderSelected));
        menuController.RegisterMenuOptionCallback(MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.OkButton, new MENU_SELECTION_CALLBACK(OnCoinConverterMenuOkSelected));
        menuController.RegisterMenuOptionCallback(MenuType.CoinConverterMenu, (int)CoinConverterMenuOptions.PurchaseCoinsButton, new MENU_SELECTION_CALLBACK(OnCoinConverterMenuPurchaseCoinSelected));

        // The as cast gives null if the menu returned is not a CoinConverterMenu, and the next
        // line would then throw.
        CoinConverterMenu coinConverterMenu = menuController.GetMenu(MenuType.CoinConverterMenu) as CoinConverterMenu;
        coinConverterMenu.RegisterInitCallback(new MENU_SELECTION_CALLBACK(UpdateCoinConverterMenu));
        
        menuController.RegisterMenuOptionCallback(MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag1, new MENU_SELECTION_CALLBACK(OnPurchaseCoinsMenuCoinBag1Selected));
        menuController.RegisterMenuOptionCallback(MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag2, new MENU_SELECTION_CALLBACK(OnPurchaseCoinsMenuCoinBag2Selected));
        menuController.RegisterMenuOptionCallback(MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag3, new MENU_SELECTION_CALLBACK(OnPurchaseCoinsMenuCoinBag3Selected));
        menuController.RegisterMenuOptionCallback(MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.CoinBag4, new MENU_SELECTION_CALLBACK(OnPurchaseCoinsMenuCoinBag4Selected));
        menuController.RegisterMenuOptionCallback(MenuType.PurchaseCoinsMenu, (int)PurchaseCoinsMenuOptions.OkButton, new MENU_SELECTION_CALLBACK(OnPurchaseCoinsMenuOkSelected));

        PurchaseCoinsMenu purchaseCoinsMenu = menuController.GetMenu(MenuType.PurchaseCoinsMenu) as PurchaseCoinsMenu;
        purchaseCoinsMenu.RegisterInitCallback(new MENU_SELECTION_CALLBACK(UpdatePurchaseCoinsMenu));
    }

    /// <summary>
    /// Turns input back on and sets GameStarted, which restarts the music fade-in and scoring in
    /// Update.
    /// </summary>
    public void OnPauseMenuResumeSelected()
    {
        //Resume the game.
        uiController.SetEnabled(true);
        SetGameState(GameState.GameStarted);
    }

    public void OnPauseMenuStoreSelected()
    {
        //Show store item list.
        menuController.ShowMenu(MenuType.CoinConverterMenu);
    }
    
    /// <summary>
    /// Hides the pause menu first; the move to GameOver then shows the score board and saves.
    /// </summary>
    public void OnPauseMenuEndGameSelected()
    {
        //Show score board.
        menuController.ShowCurrentMenu(false);
        SetGameState(GameState.GameOver);
    }

    /// <summary>
    /// When a menu is showing, back hides it and then runs that menu's own resume or OK handler;
    /// with no menu and a running game, it pauses. Back does nothing in any other state.
    /// </summary>
    public void OnAndroidBackButtonPressed()
    {
        if(menuController.IsMenuDisplayed())
        {
            Menu currentMenu = menuController.GetCurrentMenu();
            menuController.ShowCurrentMenu(false);
            if(currentMenu != null)
            {
                switch (currentMenu.GetMenuType())
                {
                    case MenuType.PauseMenu :
                        OnPauseMenuResumeSelected();
                        break;
                    case MenuType.CoinConverterMenu :
                        OnCoinConverterMenuOkSelected();
                        break;
                    case MenuType.PurchaseCoinsMenu :
                        OnPurchaseCoinsMenuOkSelected();
                        break;
                }
                
            }
        }
        else if(gameState == GameState.GameStarted)
        {
            OnPauseButtonPressed();
        }
    }

    /// <summary>
    /// Fills the converter menu with the current UI counts of coins, shields and exploders, then
    /// with each pack's size and coin cost; the four-argument calls pass true, false for the size
    /// and true, true for the cost.
    /// </summary>
    public void UpdateCoinConverterMenu()
    {
        CoinConverterMenu coinConverterMenu = menuController.GetMenu(MenuType.CoinConverterMenu) as CoinConverterMenu;
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Coins, uiController.GetElementCount(UIElement.Coins));
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Shield, uiController.GetElementCount(UIElement.Shield));
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Exploder, uiController.GetElementCount(UIElement.Exploder));
        
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Shield, settings.ShieldsPerPack, true, false);
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Shield, settings.CoinsPerShieldPack, true, true);
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Exploder, settings.ExplodersPerPack, true, false);
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Exploder, settings.CoinsPerExploderPack, true, true);

    }
    
    /// <summary>
    /// Sends the player back to the score board after a game over or to the pause menu while
    /// paused, then saves both vehicle and player data so the conversions made in the menu are
    /// kept.
    /// </summary>
    public void OnCoinConverterMenuOkSelected()
    {
        if(gameState == GameState.GameOver)
        {
            instance.scoreController.ShowScoreBoard(true);
        }
        else if (gameState == GameState.GamePaused) 
        {
            menuController.ShowMenu(MenuType.PauseMenu);
        }
        
        instance.SaveVehicleData();
        instance.SavePlayerData();
    }
    
    /// <summary>
    /// Trades one shield pack for its coin cost. For example, 100 coins, cost 50, 2 shields and 3
    /// per pack become 50 coins and 5 shields. Having 0 coins, or fewer coins than the cost, opens
    /// the purchase coins menu instead. The new counts go into both the menu and the UI, and the
    /// shield is switched on.
    /// </summary>
    public void OnCoinConverterMenuShieldSelected()
    {
        
        CoinConverterMenu coinConverterMenu = menuController.GetMenu(MenuType.CoinConverterMenu) as CoinConverterMenu;
        int noOfCoins = coinConverterMenu.GetCount(CoinConverterMenuOptions.Coins);
        int noOfCoinsToBurn = coinConverterMenu.GetCount(CoinConverterMenuOptions.Shield, true, true);
        if(noOfCoins <= 0 || noOfCoins - noOfCoinsToBurn < 0)
        {
            menuController.ShowMenu(MenuType.PurchaseCoinsMenu);
            return;
        }
        
        int availableCoins = noOfCoins - noOfCoinsToBurn;
        int noOfShields = coinConverterMenu.GetCount(CoinConverterMenuOptions.Shield) + 
            coinConverterMenu.GetCount(CoinConverterMenuOptions.Shield, true, false);
        
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Coins,availableCoins);
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Shield,noOfShields);
        uiController.SetElementCount(UIElement.Coins,availableCoins);
        uiController.SetElementCount(UIElement.Shield, noOfShields);

        playerVehicleController.ActivateShield(true);
    }

    /// <summary>
    /// Same trade for exploders: with 60 coins, cost 40, 1 exploder and 2 per pack, the result is
    /// 20 coins and 3 exploders; too few coins opens the purchase coins menu.
    /// </summary>
    public void OnCoinConverterMenuExploderSelected()
    {
        CoinConverterMenu coinConverterMenu = menuController.GetMenu(MenuType.CoinConverterMenu) as CoinConverterMenu;
        int noOfCoins = coinConverterMenu.GetCount(CoinConverterMenuOptions.Coins);
        int noOfCoinsToBurn = coinConverterMenu.GetCount(CoinConverterMenuOptions.Exploder, true, true);
        if(noOfCoins <= 0 || noOfCoins - noOfCoinsToBurn < 0)
        {
            menuController.ShowMenu(MenuType.PurchaseCoinsMenu);
            return;
        }
        
        int availableCoins = noOfCoins - noOfCoinsToBurn;
        int noOfExploders = coinConverterMenu.GetCount(CoinConverterMenuOptions.Exploder) + 
            coinConverterMenu.GetCount(CoinConverterMenuOptions.Exploder, true, false);
        
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Coins, availableCoins);
        coinConverterMenu.SetCount(CoinConverterMenuOptions.Exploder, noOfExploders);
        uiController.SetElementCount(UIElement.Coins, availableCoins);
        uiController.SetElementCount(UIElement.Exploder, noOfExploders);
    }
    
    public void OnCoinConverterMenuPurchaseCoinSelected()
    {
        menuController.ShowMenu(MenuType.PurchaseCoinsMenu);
    }

    private void RegisterCoinsPurchaseControllerCallbacks()
    {
        // Coin bag purchases report back through CoinsPurchaseSucceededCallback.
        coinsPurchaseController.RegisterPurchaseCoinsCallback(new PURCHASE_COINS_SUCCEEDED_CALLBACK(CoinsPurchaseSucceededCallback));
    }

    /// <summary>
    /// Adds the bought coins to the count shown in the purchase menu, not the one in the UI, then
    /// writes the sum to the UI and saves at once. For example, 40 shown and 100 bought give 140 in
    /// both places.
    /// </summary>
    public void CoinsPurchaseSucceededCallback(int coins)
    {
        
        PurchaseCoinsMenu purchaseCoinsMenu = menuController.GetMenu(MenuType.PurchaseCoinsMenu) as PurchaseCoinsMenu;
        int noOfCoins = purchaseCoinsMenu.GetCount(PurchaseCoinsMenuOptions.Coins, false);
        purchaseCoinsMenu.SetCount(PurchaseCoinsMenuOptions.Coins, noOfCoins + coins, false);
        uiController.SetElementCount(UIElement.Coins, noOfCoins + coins);
        SavePlayerData();
        Debug.Log("Coins purchased successfully!!");
    }

    /// <summary>
    /// Shows the current coins, the coins in each of the four bags from Settings, and each bag's
    /// text read from PlayerPrefs under the keys defined by CoinsPurchaseController.
    /// </summary>
    public void UpdatePurchaseCoinsMenu()
    {
        PurchaseCoinsMenu purchaseCoinsMenu = menuController.GetMenu(MenuType.PurchaseCoinsMenu) as PurchaseCoinsMenu;
        purchaseCoinsMenu.SetCount(PurchaseCoinsMenuOptions.Coins, uiController.GetElementCount(UIElement.Coins), false);
        
        purchaseCoinsMenu.SetCount(PurchaseCoinsMenuOptions.CoinBag1, settings.Coinbag1Coins, false);
        purchaseCoinsMenu.SetText(PurchaseCoinsMenuOptions.CoinBag1, PlayerPrefs.GetString(CoinsPurchaseController.COIN_BAG_1), true);
        
        purchaseCoinsMenu.SetCount(PurchaseCoinsMenuOptions.CoinBag2, settings.Coinbag2Coins,false);
        purchaseCoinsMenu.SetText(PurchaseCoinsMenuOptions.CoinBag2, PlayerPrefs.GetString(CoinsPurchaseController.COIN_BAG_2), true);
        
        purchaseCoinsMenu.SetCount(PurchaseCoinsMenuOptions.CoinBag3, settings.Coinbag3Coins,false);
        purchaseCoinsMenu.SetText(PurchaseCoinsMenuOptions.CoinBag3, PlayerPrefs.GetString(CoinsPurchaseController.COIN_BAG_3), true);
        
        purchaseCoinsMenu.SetCount(PurchaseCoinsMenuOptions.CoinBag4, settings.Coinbag4Coins,false);
        purchaseCoinsMenu.SetText(PurchaseCoinsMenuOptions.CoinBag4, PlayerPrefs.GetString(CoinsPurchaseController.COIN_BAG_4), true);
    }
    
    /// <summary>
    /// The four bag handlers pass their item ids to coinsPurchaseController; the result comes back
    /// through CoinsPurchaseSucceededCallback.
    /// </summary>
    public void OnPurchaseCoinsMenuCoinBag1Selected()
    {
        coinsPurchaseController.BuyCoins("coins_1");
    }

    public void OnPurchaseCoinsMenuCoinBag2Selected()
    {
        coinsPurchaseController.BuyCoins("coins_2");
    }

    public void OnPurchaseCoinsMenuCoinBag3Selected()
    {
        coinsPurchaseController.BuyCoins("coins_3");
    }

    public void OnPurchaseCoinsMenuCoinBag4Selected()
    {
        coinsPurchaseController.BuyCoins("coins_4");
    }

    /// <summary>
    /// OK in the purchase menu goes back to the coin converter menu, not back into the game.
    /// </summary>
    public void OnPurchaseCoinsMenuOkSelected()
    {
        menuController.ShowMenu(MenuType.CoinConverterMenu);
    }

    /// <summary>
    /// Registered as the score board's init callback. It fills each collectible row from the score
    /// counter and point value of that type; the indexers throw if the ground's collectible list
    /// did not give a value for coin, shield or exploder.
    /// </summary>
    public void UpdateScoreBoard()
    {
        scoreController.UpdateItemMultipleValue(ScoreItemType.Coin, collectibleMultiplesList[CollectibleType.Coin], collectibleValuesList[CollectibleType.Coin]);
        scoreController.UpdateItemMultipleValue(ScoreItemType.Shield, collectibleMultiplesList[CollectibleType.Shield], collectibleValuesList[CollectibleType.Shield]);
        scoreController.UpdateItemMultipleValue(ScoreItemType.Exploder, collectibleMultiplesList[CollectibleType.Exploder], collectibleValuesList[CollectibleType.Exploder]);

        string text = string.Empty;
        // Up to exactly 60 seconds the time shows in seconds, above that in minutes with one
        // decimal; for example, 90 seconds shows "1.5 mins" and 45.2 seconds shows "45.2 secs".
        if((Time.time - startGameTime) > 60) {
            text = ((Time.time - startGameTime)/60).ToString("0.0")+" mins";
        } else {
            text = (Time.time - startGameTime).ToString("0.0")+" secs";
        }

        scoreController.SetText(ScoreItemType.Time, text); 

        int currentScore = uiController.GetElementCount(UIElement.Score);

        scoreController.UpdateItemCount(ScoreItemType.CurrentScore, currentScore);
        
        // A new best raises highScore here, and SaveVehicleData stores it on the next save.
        if(currentScore > highScore)
        {
            scoreController.ShowHighScore(true);
            highScore = currentScore;
        }
        else{
            scoreController.ShowHighScore(false);
        }
        scoreController.UpdateItemCount(ScoreItemType.HighScore, highScore);
        // The vehicle image is chosen by the name on the spawned clone.
        scoreController.SetVehicleImage(ScoreItemType.VehicleImage, player.GetComponent<Vehicle> ().GetVehicleName() );
    }
    
    private void RegisterScoreItemCallbacks()
    {
        scoreController.RegisterEventCallback(ScoreItemType.EndGame, ScoreItemEvent.ButtonReleased, new SCORE_EVENT_CALLBACK(EndGameSelected));
        scoreController.RegisterEventCallback(ScoreItemType.PlayAgain, ScoreItemEvent.ButtonReleased, new SCORE_EVENT_CALLBACK(PlayAgainSelected));
        scoreController.RegisterInitCallback(new SCORE_EVENT_CALLBACK(UpdateScoreBoard));
    }
    
    /// <summary>
    /// Both score board buttons leave this scene through levelLoader: End Game goes to the first
    /// scene and Play Again reloads the main scene, whose Start sets the static state back to
    /// GameNotStarted.
    /// </summary>
    public void EndGameSelected()
    {
        levelLoader.LoadLevel(Level.FirstScene, true);
    }
    
    public void PlayAgainSelected()
    {
        levelLoader.LoadLevel(Level.MainScene, true);
    }
}
