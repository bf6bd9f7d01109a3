using UnityEngine;

/// <summary>
/// Traffic: drives forward while the game runs, and bursts into box parts when exploded.
/// </summary>
public class CivilianVehicleController : MonoBehaviour, Spawnable
{
	public static string TAG = "CivilianVehicle";
	private static bool playVehicleSounds = true;

	[SerializeField] private int spawnLimitPerSequence = -1;
	[SerializeField] private int spawnSequenceLimit = -1;
	/// <summary>
	/// Distance per frame along its own forward, like GroundController's speed; below the player's
	/// speed the player overtakes it.
	/// </summary>
	[SerializeField] private float speed = 0.5f;
	[SerializeField] private float explosionForce = 300f;
	[SerializeField] private GameObject boxModel;
	private AudioSource audioSource;
	private bool seen;

	public int SpawnLimitPerSequence
	{
		get { return spawnLimitPerSequence; }
		set { spawnLimitPerSequence = value; }
	}
	public int SpawnSequenceLimit
	{
		get { return spawnSequenceLimit; }
		set { spawnSequenceLimit = value; }
	}

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	void Update()
	{
		// Its own sound, if it has one, follows the shared setting.
		if (audioSource != null)
		{
			audioSource.enabled = playVehicleSounds;
		}
		if (GameController.GetGameState() == GameState.GameStarted)
		{
			transform.Translate(Vector3.forward * speed);
			// As with a road section, one that was seen and then left the view has been passed.
			if (Utility.IsWithinCameraBounds(GetComponent<Collider>()))
			{
				seen = true;
			}
			else if (seen)
			{
				Destroy(gameObject);
			}
		}
	}

	public static void EnableSounds(bool enable)
	{
		playVehicleSounds = enable;
	}

	/// <summary>
	/// Swaps the vehicle for its box-part model, left on the same road section, with each part
	/// pushed away from the vehicle's centre.
	/// </summary>
	public void Explode()
	{
		GameObject boxModelDuplicate = Instantiate(boxModel, transform.position, transform.rotation) as GameObject;
		boxModelDuplicate.transform.parent = transform.parent;
		foreach (Transform part in boxModelDuplicate.transform)
		{
			foreach (Transform subPart in part)
			{
				subPart.GetComponent<Rigidbody>().AddForce((subPart.position - transform.position).normalized * explosionForce);
			}
		}
		if (playVehicleSounds)
		{
			AudioSource src = boxModelDuplicate.AddComponent<AudioSource>();
			src.clip = (AudioClip)Resources.Load("SFX/vehicle_crash");
			src.Play();
		}
		Destroy(gameObject);
	}
}
