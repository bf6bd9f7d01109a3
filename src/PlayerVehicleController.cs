/*
 * Drives the player's vehicle each frame. Update checks the game state, plays or fades the engine
 * sounds, eases speed toward a target that timed gear shifts raise, slides the rigidbody sideways
 * by smoothed steering input, tilts the body and wheels, and reports civilian proximity to the
 * GameController. Collisions either end the game by swapping the vehicle for a box model pushed
 * apart by force, report a vehicle hit while the shield is up, or freeze sideways motion while
 * touching a non-discarded layer. BuildPlayerVehicle is a coroutine that hides the vehicle,
 * reveals box-model parts one at a time, blinks the model, then restores the vehicle and calls
 * back. Awake must run before Start, because Start uses the GameController and audio sources that
 * Awake sets up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerVehicleController : MonoBehaviour 
{
	/// <summary>
	/// Reach of each side ray; a civilian hit inside this distance counts as close.
	/// </summary>
	private const float CLOSE_RANGE = 1.5f;
	/// <summary>
	/// Civilian hits nearer than this count as too close rather than just close.
	/// </summary>
	private const float TOO_CLOSE_RANGE = 0.5f;
    public static string TAG = "Player";
    /// <summary>
    /// Static, so EnableSounds affects every instance; VehicleSounds ANDs it into its flag, and
    /// Update checks it before playing the start clip.
    /// </summary>
    private static bool playVehicleSounds = true;
    private Vehicle vehicle;
    private CollisionLayers collisionLayer;
    private GameController gameController;
	private GroundController groundController;
    public float initialSpeed = 1.2f;
    /// <summary>
    /// Current speed, moved 1% toward nextSpeed each GameStarted frame; it also scales engine pitch
    /// and the crash push force.
    /// </summary>
    private float speed;
    private float nextSpeed;
    /// <summary>
    /// Pitch added per unit of speed each frame; Start sets it to 0.0007, and UpdateEngineSound
    /// drops it to 0.00001 once pitch passes 0.5.
    /// </summary>
    private float speedInc;
    [SerializeField]
    private float turnSpeed = 10f;
    private bool shieldActive;
	[SerializeField]
	private GameObject boxModel;

    //speed control
    [SerializeField]
    private float speedStep = 1f;
    [SerializeField]
    private List<float> speedShiftInSeconds;
    [SerializeField]
    private int _speedPointer; 
    /// <summary>
    /// Accumulates deltaTime only on frames that reach the movement code, and is reset by Start and
    /// Reset.
    /// </summary>
    private float timeElapsed;
    private float inputValue;

    //tilting and wheel rotation
    private float steeringSpeed = 0.8f;
    [SerializeField]
    private float bodyTiltAngle = 8f;
    private float maxSteerAngle = 5f;
    private float wheelTurnBackSpeed = 0.1f;
    [SerializeField]
    private float maxWheelTurnAngle = 16f;
    public Transform frontLeftWheel;
    public Transform frontRightWheel;
    [SerializeField]
    private Transform vehicleBody;
    private Vector3 tempVector;

	//collision
	[SerializeField]
	private LayerMask collisionDiscard;
	/// <summary>
	/// True after touching a collider whose layer is not Vehicle and not in collisionDiscard; it
	/// stops sideways movement unless turning is allowed.
	/// </summary>
	private bool collided;

    //dimensions
    private float vehicleWidth;
    private float vehicleHeight;
    private float vehicleLength;

	//input smoothing
	private float pastInputValue;
    /// <summary>
    /// Blend factor for SmoothStep, climbing from 0 toward 1 while the input stays unchanged.
    /// </summary>
    private float smoothValue;
    private float smoothStep = 0.5f;
    private float pastSmoothValue;

    /// <summary>
    /// The gear-shift tilt first pitches down to downTiltAngleMax, then pitches up until
    /// upTiltAngle reaches -(0.8 + 0.5) = -1.3, and then both reset.
    /// </summary>
    private float downTiltAngle;
    private float downTiltAngleMax = 0.5f;
    private float downTiltSpeed = 10f;
    private float upTiltAngle;
    private float upTiltAngleMax = 0.8f;
    private float upTiltSpeed = 15f;
    private FenceController fenceController;
    private Rigidbody rigidBody;
    /// <summary>
    /// Set by ShiftSpeed and cleared once the tilt sequence ends; while it is set, every
    /// UpdateEngineSound call scales the pitch by 0.9.
    /// </summary>
    private bool gearShifting;
    private Settings settings;
    private bool vehicleStarted;
    #region Audio
    private AudioSource engineStartAudioSource;
    private AudioSource engineRunningAudioSource;
    private AudioSource collectibleAudioSource;
    private float engineVolumePreset = 1.5f;
    private float collectiblesVolumePreset = 1f;
    #endregion
    
    #region Propeties
    /// <summary>
    /// The setter ignores values outside 0..Count-1, and all values when the list is null or empty,
    /// so the pointer stays a valid index; with Count 3, assigning 3 leaves it at 2.
    /// </summary>
    private int speedPointer{
        get {
            return _speedPointer;
        }
        set {      
            if (speedShiftInSeconds == null || speedShiftInSeconds.Count < 1)
            {
                return;
            }
            if (value >= speedShiftInSeconds.Count)
            {
                return;
            }
            if (value < 0)
            {
                return;
            }       
            _speedPointer = value;
        }
    }
    #endregion

    #region Monobehaviour
	void Awake()
	{
        // Needs an object tagged GameController that carries a GameController component.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        this.settings = new Settings();
        rigidBody = transform.GetComponent<Rigidbody>();
        // The audio sources must exist before Start, because Start calls UpdateEngineSound on the
        // running-engine source.
        LoadAudios();
    }
	void Start () {

		groundController = gameController.GetGroundController();		
		fenceController = groundController.GetFenceController();

		speedInc = 0.0007f;
		// Speed starts equal to its target, so there is no initial ramp.
		nextSpeed = speed = initialSpeed;
        UpdateEngineSound(true);

		vehicle = GetComponent<Vehicle>();
		timeElapsed = 0f;
        // Goes through the property, so on an empty list the assignment is ignored.
        speedPointer = 0;
		tempVector = Vector3.zero;
		collided = false;

		//calculate dimensions
        vehicleWidth = transform.GetComponent<Collider>().bounds.size.x;
        vehicleHeight = transform.GetComponent<Collider>().bounds.size.y;
        vehicleLength = transform.GetComponent<Collider>().bounds.size.z;
	}

	#region Vehicle Control
	/// <summary>
	/// Casts the right ray first, then the left ray, from the side edges at mid height. It returns
	/// a distance only when the first thing hit is tagged as a civilian. Any other hit on the right
	/// returns 0 without trying the left, and 0 means no civilian.
	/// </summary>
	private float DistanceToCivilian()
	{
		RaycastHit hit;
		float distance = 0;
        Vector3 rightRayStart = new Vector3(transform.position.x + vehicleWidth * 0.5f, transform.position.y + vehicleHeight * 0.5f, transform.position.z);
        Debug.DrawRay(rightRayStart, transform.right * CLOSE_RANGE, Color.green);
		if (Physics.Raycast (rightRayStart, transform.right, out hit, CLOSE_RANGE))
		{
			if (hit.collider.gameObject.tag == CivilianVehicleController.TAG)
			{
				distance = hit.distance;
			}
			return distance;
		}
        Vector3 leftRayStart = new Vector3(transform.position.x - vehicleWidth * 0.5f, transform.position.y + vehicleHeight * 0.5f, transform.position.z);
        Debug.DrawRay(leftRayStart, -transform.right * CLOSE_RANGE, Color.blue);
		if (Physics.Raycast (leftRayStart, -transform.right, out hit, CLOSE_RANGE))
		{
			if (hit.collider.gameObject.tag == CivilianVehicleController.TAG)
			{
				distance = hit.distance;
			}
			return distance;
		}

		return 0;
	}

	public void SetInputValue(float value)
	{
		// Input is kept within -1..1, which bounds steering, tilt and wheel angles.
		inputValue = Mathf.Clamp(value, -1f, 1f);
	}


    private void SmoothInputReset()
    {
        pastSmoothValue = 0;
    }

    /// <summary>
    /// Update calls this several times per frame. Only the first call can see a changed input and
    /// reset the blend; the later calls each add deltaTime * 0.5 again. The output is eased from
    /// its last value toward inputValue, so with steady input it converges rather than snapping.
    /// </summary>
    private float SmoothInput()
    {
        if (inputValue != pastInputValue)
        {
            smoothValue = 0;
        }
        else
        {
            smoothValue += Time.deltaTime * smoothStep;
        }

        smoothValue = Mathf.Clamp(smoothValue, 0f, 1f);

        // Example: after input jumps from 0 to 1, the first call gives SmoothStep(0, 1, 0) = 0, so
        // steering starts from rest.
        pastSmoothValue = Mathf.SmoothStep(pastSmoothValue, inputValue, smoothValue);
        pastInputValue = inputValue;
        return pastSmoothValue;
    }

    public void ActivateShield(bool activate)
    {
        shieldActive = activate;
    }

    /// <summary>
    /// Takes one volume step per call, so fades run over many frames. Disabling lowers the engine
    /// by 0.01 and collectibles by 0.1; enabling raises them by 0.005 and 0.1 up to 1.5 and 1.
    /// </summary>
    private void VehicleSounds(bool enable)
    {
        enable &= playVehicleSounds;
        if(!enable)
        {
            if(engineRunningAudioSource.volume>0)
            {
                engineRunningAudioSource.volume -= 0.01f;
            }
            if (collectibleAudioSource.volume > 0)
            {
                collectibleAudioSource.volume -= 0.1f;
            }
        }
        else
        {
            if (engineRunningAudioSource.volume < engineVolumePreset)
            {
                engineRunningAudioSource.volume += 0.005f;
            }
            if (collectibleAudioSource.volume < collectiblesVolumePreset)
            {
                collectibleAudioSource.volume += 0.1f;
            }
        }
        
    }

    public static void EnableSounds(bool enable)
    {
        playVehicleSounds = enable;
    }

    /// <summary>
    /// reset restarts the pitch at 0.05. Each call then adds speed * speedInc; at speed 1.2 and
    /// 0.0007 that is 0.00084 per frame. Once pitch exceeds 0.5 the increment stays tiny until
    /// Start runs again.
    /// </summary>
    private void UpdateEngineSound(bool reset)
    {
        if (reset)
        {
            engineRunningAudioSource.pitch = 0.05f;
        }
        if (gearShifting)
        {
            engineRunningAudioSource.pitch *= 0.9f;
        }        
        engineRunningAudioSource.pitch += speed * speedInc;

        if (engineRunningAudioSource.pitch > 0.5f)
        {
            speedInc = 0.00001f;
        }
    }
    #endregion

    void Update()
    {
		// Only GameStarted falls through to movement; every other listed state returns early.
		switch (GameController.GetGameState()) {
		case GameState.GameNotStarted:
			return;
		case GameState.GameReady:
                // vehicleStarted keeps the start clip to a single play.
                if(playVehicleSounds && !vehicleStarted)
                {
                    Debug.Log("Playing vehicle sTART");
                    engineStartAudioSource.volume = 1;
                    engineStartAudioSource.Play();
                    vehicleStarted = true;
                }
			return;
		case GameState.GameOver:
            case GameState.GamePaused:
                VehicleSounds(false);
			return;
		case GameState.GameStarted:
                if (vehicleStarted)
                {
                    engineStartAudioSource.Stop();
                    if (!engineRunningAudioSource.isPlaying)
                    {
                        engineRunningAudioSource.Play();
                    }
                }
                VehicleSounds(true);
			break;
		}

        // This 1% step happens per frame, so how fast speed converges depends on frame rate.
        speed = Mathf.Lerp(speed, nextSpeed, 0.01f);
        UpdateEngineSound(false);
        timeElapsed += Time.deltaTime;

		// False only near a fence while steering toward it; see CanVehicleTurn.
		bool changingLanes = CanVehicleTurn ();

		//update position and rotation
        if (!collided || changingLanes)
        {
			// Moves along world x by smoothed input times turnSpeed each frame; at input 1 and
			// turnSpeed 10 that is 10 units.
			tempVector.Set(SmoothInput() * turnSpeed, 0f, 0f);
			rigidBody.MovePosition (transform.position + tempVector);

			// Gears only advance on frames where sideways movement runs, so they stall while
			// collided and unable to turn.
			ShiftSpeed (1);
        }
        else{
            // Zeroing the output makes steering ease in again from rest once movement resumes.
            SmoothInputReset();
        }
  
		if(!collided)
		{
            //update body tilt angle
            if (gearShifting)
            {
                if (downTiltAngle < downTiltAngleMax)
                {
                    downTiltAngle += downTiltAngleMax * Time.deltaTime * downTiltSpeed;
                    tempVector.Set(downTiltAngle, 0f, SmoothInput() * bodyTiltAngle);
                }
                else if (upTiltAngle > -(upTiltAngleMax + downTiltAngleMax))
                {
                    upTiltAngle -= upTiltAngleMax * Time.deltaTime * upTiltSpeed;
                    tempVector.Set(upTiltAngle, 0f, SmoothInput() * bodyTiltAngle);
                }
                else
                {
                    upTiltAngle = 0f;
                    downTiltAngle = 0f;
                    gearShifting = false;
                }
            }
            else
            {
                // Normal tilt rolls the body by up to ±8 degrees with steering and adds a pitch of
                // 2% of that; input 1 gives x = 0.16 and z = 8.
                tempVector.Set(Mathf.Abs(SmoothInput() * bodyTiltAngle*0.02f), 0f, SmoothInput() * bodyTiltAngle);
            }
			vehicleBody.localEulerAngles = tempVector;
		}
        

        if (changingLanes)
        {
            // Yaws toward input * 5 * 0.8, which is 4 degrees at full input, so the ±5 clamp is
            // never reached.
            tempVector.Set(0f, Mathf.Clamp(SmoothInput() * maxSteerAngle * steeringSpeed, -maxSteerAngle, maxSteerAngle), 0f);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(tempVector), Time.deltaTime * 7.5f);
        }
        else
        {
            // Without a lane change, yaw eases back to straight.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, Time.deltaTime);
        }


		UpdateWheel();

		//update distance to civilian proximity
		float distance = DistanceToCivilian();
		// A distance of 0 means no civilian was found, so it falls to the not-close branch.
		if (distance > 0 && distance < CLOSE_RANGE)
		{
			//player is too close
			if (distance <  TOO_CLOSE_RANGE)
			{
                gameController.PlayerTooCloseToCivilian = true;
			}
			else //player is just close
			{
                gameController.PlayerCloseToCivilian = true;
            }

		}
		else //player is not close
		{
            gameController.PlayerCloseToCivilian = false;
            gameController.PlayerTooCloseToCivilian = false;
        }
	}
	#endregion

	//Build player vehicle
	public IEnumerator BuildPlayerVehicle(PLAYER_READY_CALLBACK callback)
	{
		// Because the vehicle's own GameObject is deactivated here, this coroutine keeps running
		// only if a MonoBehaviour on another active object started it.
		transform.gameObject.SetActive (false);
		yield return new WaitForSeconds(1.0f);

		GameObject boxModelDuplicate = Instantiate (boxModel, transform.position, transform.rotation) as GameObject;

		// Parts are made kinematic and their DestroyTime is removed, so the assembly stays put and
		// is not removed early.
		foreach (Transform part in boxModelDuplicate.transform.GetChild(0)){
			part.gameObject.GetComponent<Rigidbody> ().isKinematic = true;
			Destroy (part.gameObject.GetComponent<DestroyTime> ());
			part.gameObject.SetActive (false);

		}

        AudioClip brick = (AudioClip)Resources.Load("SFX/brick");

        foreach (Transform part in boxModelDuplicate.transform.GetChild (0)){
            if (playVehicleSounds)
            {
                AudioSource.PlayClipAtPoint(brick, part.position);
            }

            part.gameObject.SetActive (true);
			yield return new WaitForSeconds (0.02f);
		}

		// Twelve toggles is an even number, so the model is active again just before it is
		// destroyed; the blinking lasts 1.2 s.
		for (int i = 0; i < 12; i++) {
			if (boxModelDuplicate.activeSelf) {
				boxModelDuplicate.SetActive (false);
			} else {
				boxModelDuplicate.SetActive (true);
			}

			yield return new WaitForSeconds (0.1f);
		}

		Destroy (boxModelDuplicate);
		transform.gameObject.SetActive (true);

		//call call back
		if (null != callback) {
			callback ();
		}
	}

	/// <summary>
	/// Counts as visible only when both front wheels and the body are active.
	/// </summary>
	public bool IsVehicleVisible()
	{
		return frontLeftWheel.gameObject.activeSelf && 
		frontRightWheel.gameObject.activeSelf && 
		vehicleBody.gameObject.activeSelf;
	}

	public void ShowVehicle(bool show)
	{
		frontLeftWheel.gameObject.SetActive (show);
		frontRightWheel.gameObject.SetActive (show);
		vehicleBody.gameObject.SetActive (show);
	}

	/// <summary>
	/// A result of -1 blocks negative input and 1 blocks positive input; any other result, or zero
	/// input, allows turning.
	/// </summary>
	private bool CanVehicleTurn()
	{
		switch (fenceController.IsNearFence (15f, transform.position)) {
		case -1:
			if (inputValue < 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		case 1:
			if (inputValue > 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		default:
			return true;
		}
	}

	/// <summary>
	/// Update always passes 1, so the gear moves at most one step per frame. Example: thresholds
	/// [10, 20, 30] with speedStep 1 shift at just past 10 s and 20 s, raising nextSpeed by 2 in
	/// total.
	/// </summary>
	private void ShiftSpeed(int shift) {
        // The last slot in speedShiftInSeconds is never passed, so the number of shifts is Count -
        // 1; each adds speedStep to nextSpeed. An empty list gives no shifts.
        if (speedPointer < speedShiftInSeconds.Count - 1 && timeElapsed > speedShiftInSeconds[speedPointer])
        {
            speedPointer += shift;
            nextSpeed += (shift * speedStep);
            gearShifting = true;
        }
	}

    /// <summary>
    /// Uses raw inputValue rather than the smoothed value; full input sets the wheel yaw to 16 *
    /// 0.8 = 12.8 degrees. Zero input lerps the wheels back 10% per frame.
    /// </summary>
    private void UpdateWheel()
    {
        if (frontLeftWheel)
        {
            if (inputValue != 0)
            {
                frontLeftWheel.parent.localEulerAngles = new Vector3(0, Mathf.Clamp(inputValue * maxWheelTurnAngle * steeringSpeed, -maxWheelTurnAngle, maxWheelTurnAngle), 0);
            }
            else
            {
                frontLeftWheel.parent.rotation = Quaternion.Lerp(frontLeftWheel.parent.rotation, Quaternion.identity, wheelTurnBackSpeed);
            }
        }

        if (frontRightWheel)
        {
            if (inputValue != 0)
            {
                frontRightWheel.parent.localEulerAngles = new Vector3(0,Mathf.Clamp(inputValue * maxWheelTurnAngle * steeringSpeed, -maxWheelTurnAngle, maxWheelTurnAngle), 0);
            }
            else
            {
                frontRightWheel.parent.rotation = Quaternion.Lerp(frontRightWheel.parent.rotation, Quaternion.identity, wheelTurnBackSpeed);
            }
        }
    }

    public bool IsShieldActive()
    {
        return shieldActive;
    }

    /// <summary>
    /// Without the shield, a Vehicle or Obstacle hit ends the game and returns. All other cases
    /// continue below.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (!shieldActive)
        {
			if (LayerMask.LayerToName (collision.gameObject.layer) == "Vehicle" || LayerMask.LayerToName (collision.gameObject.layer) == "Obstacle") 
			{
				Debug.Log ("player vehicle collided with:" + LayerMask.LayerToName (collision.gameObject.layer));
                GameController.SetGameState(GameState.GameOver);
                transform.gameObject.SetActive (false);
				GameObject boxModelDuplicate = Instantiate (boxModel, transform.position, transform.rotation) as GameObject;

				foreach (Transform part in boxModelDuplicate.transform)
				{
					foreach (Transform subPart in part)
					{
						// The push scales with speed; at speed 2 each subpart gets 600 along the
						// forward axis.
						subPart.GetComponent<Rigidbody>().AddForce(transform.forward * 300f * speed);

					}
				}
                if (playVehicleSounds)
                {
                    // The crash sound is attached to the duplicate, since this object was just
                    // deactivated.
                    AudioSource src = boxModelDuplicate.AddComponent<AudioSource>();
                    src.clip = (AudioClip)Resources.Load("SFX/vehicle_crash");
                    src.Play();
                }
                return;
			}
        }

        // Reached for Vehicle hits only while the shield is up, or for any other layer.
        if (LayerMask.LayerToName(collision.gameObject.layer) == "Vehicle")
        {
     
            //Start checking for the game over
            gameController.PlayerVehicleHit();
        }
        else if (!Utility.IsInLayer(collision.gameObject.layer, collisionDiscard))
		{
			//1. store the layer this vehicle collided with
			Utility.SetCollisionLayer(collision.gameObject.layer, ref collisionLayer);
			//2. set collided to true so it won't update position. Otherwise it will keep moving and never stop because of this
			collided = true;

		}
		


    }

	private void OnCollisionExit(Collision collision)
	{
		// Leaving any non-discarded collider clears collided.
		if (!Utility.IsInLayer (collision.gameObject.layer, collisionDiscard))
		{
			collided = false;
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
	    if (collider.gameObject.tag == CollectibleController.TAG)
	    {
	        // The type is read before Destroy and the count after it.
	        CollectibleController controller = collider.gameObject.GetComponent<CollectibleController> ();
	        CollectibleType type = controller.GetCollectibleType ();
	        controller.Destroy ();
            gameController.UpdateCollectible (type, controller.GetCount (), true, true);
            // The collectible sound does not restart while it is already playing; its volume
            // starts at 0 and is raised by VehicleSounds.
            if (!collectibleAudioSource.isPlaying)
            {
                collectibleAudioSource.Play();
            }
		}
	}

    /// <summary>
    /// Adds three sources: the start and collectible sources begin silent, and the running-engine
    /// source loops at the 1.5 preset.
    /// </summary>
    private void LoadAudios()
    {
        engineStartAudioSource = gameObject.AddComponent<AudioSource>();
        engineStartAudioSource.clip = (AudioClip)Resources.Load("SFX/engine_start");
        engineStartAudioSource.volume = 0;
        engineRunningAudioSource = gameObject.AddComponent<AudioSource>();
        engineRunningAudioSource.clip = (AudioClip)Resources.Load("SFX/engine_running");
        engineRunningAudioSource.loop = true;
        engineRunningAudioSource.volume = engineVolumePreset;
        collectibleAudioSource = gameObject.AddComponent<AudioSource>();
        collectibleAudioSource.clip = (AudioClip)Resources.Load("SFX/collect");
        collectibleAudioSource.volume = 0;
    }

    public void Reset()
    {
        // Reruns Start, which resets speed, timer, gear pointer and pitch; gearShifting, the tilt
        // angles, collided and vehicleStarted keep their values.
        Start();
    }

    public float GetSpeed()
    {
        return speed;
    }

    public void SetSpeed(float value)
    {
        speed = value;
    }
}
