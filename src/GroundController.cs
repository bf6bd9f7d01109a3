/*
 * Keeps a chain of road sections as children of a single parent transform and moves that parent
 * backward each frame while the game is started. When a section reports that it has left the view,
 * Recycle moves its civilian vehicles onto the next section, destroys it, and appends a randomly
 * chosen prefab at the far end. It then spawns vehicles and collectibles on the new section and
 * recomputes the z limits. The current, next and last accessors depend on child order, which
 * follows the order of parenting. Each full round of recycles across the prefab list advances a
 * sequence counter that both spawners receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GroundController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static EnableSounds writes through it, so a GroundController must have
	/// woken first.
	/// </summary>
	private static GroundController instance;
	static string TAG = "GroundController:";

	public bool moveGround = true;
	public bool spawnCivilianVehicles = true;
	public bool spawnPlayerCollectibles = true;
	public float speed;

	[SerializeField] Settings settings;
	[SerializeField] int displayGrounds = 3;
	[SerializeField] int sequenceCount;
	Transform mainGround;
	[SerializeField] List<GameObject> groundsList;
	Vector2 limits;
	/// <summary>
	/// Applied to every section placed by Recycle; sections placed in Start always start with
	/// sounds off.
	/// </summary>
	bool soundEnabled;

	public FenceController fenceController;
	public List<GameObject> vehiclesList, collectiblesList;

	Spawner vehicleSpawner, collectibleSpawner;
	public GameController gameController;
	int groundsCount;

	void Awake()
	{
		vehicleSpawner = new Spawner(vehiclesList, SpawnType.Vehicle);
		collectibleSpawner = new Spawner(collectiblesList, SpawnType.Collectible);
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		instance = this;
	}

	public void DisableCollectibles(List<CollectibleType> disabledCollectiblesList)
	{
		List<GameObject> enabledCollectiblesList = new List<GameObject>();
		foreach (GameObject collectible in collectiblesList)
		{
			CollectibleType collectibleType = collectible.GetComponent<CollectibleController>().GetCollectibleType();
			if (!disabledCollectiblesList.Contains(collectibleType))
			{
				enabledCollectiblesList.Add(collectible);
			}
			else
			{
				Debug.Log("Collectible disabled:" + collectibleType);
			}
		}

		// Filters by CollectibleType and rebuilds the collectible spawner from the remaining
		// prefabs.
		collectiblesList = enabledCollectiblesList;
		collectibleSpawner = new Spawner(collectiblesList, SpawnType.Collectible);
	}

	void UpdateSequenceCount()
	{
		groundsCount++;
		// The sequence advances once per groundsList.Count recycles; with 4 prefabs it rises on
		// the 4th, 8th and later recycles.
		if (groundsCount % groundsList.Count == 0)
		{
			sequenceCount++;
			collectibleSpawner.UpdateSequence(sequenceCount);
			vehicleSpawner.UpdateSequence(sequenceCount);
		}
	}

	// Use this for initialization
	void Start()
	{
		if (groundsList.Count < displayGrounds)
		{
			// Logs the mismatch but carries on; prefabs are picked at random with repeats.
			Debug.LogError("Display grounds count is larger than available grounds!!");
		}

		groundsCount = 0;
		sequenceCount = 0;
		collectibleSpawner.UpdateSequence(sequenceCount);
		vehicleSpawner.UpdateSequence(sequenceCount);
		mainGround = new GameObject().transform;
		Vector3 position = Vector3.zero;
		int newIndex = 0;
		for (int i = 1; i <= displayGrounds; i++)
		{
			newIndex = GetRandomGroundIndex();
			GameObject ground = Instantiate(groundsList[newIndex], position, Quaternion.identity) as GameObject;
			ground.GetComponent<Ground>().EnableSounds(false);
			if (i > 1)
			{
				// Places the section directly after the previous one with their road edges
				// touching: a 20-unit road followed by a 30-unit road is moved 10 + 15 = 25 units
				// along z from the previous position.
				ground.transform.Translate(0, 0, (GetLastGround().GetComponent<Ground>().GetRoadCollider().bounds.size.z * 0.5f + ground.GetComponent<Ground>().GetRoadCollider().bounds.size.z * 0.5f));
			}
			// Parenting in order keeps child 0 as the nearest section and the last child as the
			// farthest.
			ground.transform.parent = mainGround;
			position = ground.transform.position;
		}
	}

	int GetRandomGroundIndex()
	{
		return UnityEngine.Random.Range(0, groundsList.Count);

	}

	public void ResetGame()
	{
		Start();
	}

	// Update is called once per frame
	void Update()
	{
		if (GameController.GetGameState() == GameState.GameStarted && moveGround)
		{
			// Speed is applied once per frame and is not scaled by the frame time.
			mainGround.transform.Translate(-mainGround.transform.forward * speed);
		}
	}

	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}

	public float GetSpeed()
	{
		return speed;
	}

	public void Recycle(GameObject ground)
	{
		// Civilian vehicles on the outgoing section are reparented to the next section so that
		// they are not destroyed with it.
		Utility.SetParentToChilds((from Transform c in ground.transform where c.gameObject.tag == CivilianVehicleController.TAG select c).ToArray(), GetNextGround());
		Destroy(ground);
		// Destroy takes effect at the end of the frame, so the old section is still child 0 here,
		// and the last child is the farthest existing section.
		GameObject newGround = Instantiate(groundsList[GetRandomGroundIndex()], GetLastGround().position, Quaternion.identity) as GameObject;
		newGround.transform.Translate(0, 0, (GetLastGround().GetComponent<Ground>().GetRoadCollider().bounds.size.z * 0.5f + newGround.GetComponent<Ground>().GetRoadCollider().bounds.size.z * 0.5f));
		newGround.transform.parent = mainGround;
		newGround.GetComponent<Ground>().Reset();
		newGround.GetComponent<Ground>().EnableSounds(instance.soundEnabled);
		if (spawnCivilianVehicles && vehicleSpawner != null)
			vehicleSpawner.SpawnObjects(newGround);

		if (spawnPlayerCollectibles && collectibleSpawner != null)
			collectibleSpawner.SpawnObjects(newGround);
		UpdateSequenceCount();

		// Limits span from the rear edge of the next section, current once the recycled one is
		// gone at the end of the frame, to the front edge of the last one along z.
		float limitMin = GetNextGround().position.z - GetNextGround().GetComponent<Ground>().GetRoadCollider().bounds.size.z * 0.5f;
		float limitMax = GetLastGround().position.z + GetLastGround().GetComponent<Ground>().GetRoadCollider().bounds.size.z * 0.5f;
		limits = new Vector2(limitMin, limitMax);
	}

	public List<GameObject> GetCollectiblesList()
	{
		return collectiblesList;
	}

	public FenceController GetFenceController()
	{
		return fenceController;
	}

	public Transform GetCurrentGround()
	{
		return mainGround.GetChild(0);
	}

	public Transform GetNextGround()
	{
		return mainGround.GetChild(1);
	}

	public Transform GetLastGround()
	{
		return mainGround.GetChild(mainGround.transform.childCount - 1);
	}

	public static void EnableSounds(bool enable)
	{
		instance.soundEnabled = enable;
		CivilianVehicleController.EnableSounds(enable);
	}

	public Transform GetMainGround()
	{
		return mainGround;
	}

	public void ExplodeVehicles()
	{
		// Only the nearest two sections are searched, so vehicles on farther sections are left
		// alone.
		foreach (var ground in new List<Transform> { GetCurrentGround(), GetNextGround() })
		{
			foreach (Transform child in ground)
			{
				if (child.tag == CivilianVehicleController.TAG)
				{
					child.GetComponent<CivilianVehicleController>().Explode();
				}
			}
		}
	}

	public Vector2 GetLimits()
	{
		return limits;
	}
}
