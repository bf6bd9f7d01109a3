/*
 * Runs on one road section: while a run is in progress it watches whether the road collider is
 * inside the camera view, and after the section has been seen once and then leaves the view, it
 * hands itself to the GroundController to be recycled. It also looks up named spawn points for
 * vehicles and collectibles, and returns the counts that spawners read for each SpawnType. The
 * GameController reference is looked up by tag in Start, so Update relies on Start having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ground : MonoBehaviour
{
	public const string TAG = "Ground";

	GameController gameController;
	/// <summary>
	/// Set once the road has been inside the camera bounds, so that a section spawned ahead and not
	/// yet seen is not recycled.
	/// </summary>
	bool groundActive;

	[SerializeField] string spawnPositionString = "Spawn";
	[SerializeField] int vehicleSPCount, vehicleSCount, collectibleSPCount, collectibleSCount;
	[SerializeField] Transform vehicleSpawnPositionList, collectibleSpawnPositionList;
	[SerializeField] Collider roadCollider;
	[SerializeField] List<AudioSource> audios;


	// Use this for initialization
	void Start()
	{
		groundActive = false;
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		if (roadCollider == null)
		{
			Debug.LogError("Please set the collider for road!");
		}
	}

	public void EnableSounds(bool enable)
	{
		if (audios != null)
			foreach (var item in audios)
			{
				item.enabled = enable;
			}
	}

	// Update is called once per frame
	void Update()
	{
		switch (GameController.GetGameState())
		{
			case GameState.GameNotStarted:
			case GameState.GameOver:
				return;
			default:
				// Checked first so that a section entering view in this frame is flagged before
				// the leave test runs.
				if (Utility.IsWithinCameraBounds(roadCollider))
					groundActive = true;

				if (!Utility.IsWithinCameraBounds(roadCollider) && groundActive)
				{
					gameController.GetGroundController().Recycle(gameObject);
				}
				break;
		}
	}

	/// <summary>
	/// GroundController calls this on each newly placed section so that it must enter view again
	/// before it can be recycled.
	/// </summary>
	public void Reset()
	{
		groundActive = false;
	}

	/// <summary>
	/// Finds the child named spawnPositionString plus the number, for example "Spawn" and 2 give
	/// "Spawn2"; that child must exist under the list transform.
	/// </summary>
	public Transform GetVehicleSpawnTransform(int number)
	{
		return (vehicleSpawnPositionList.FindChild(spawnPositionString + number)).transform;
	}

	public Transform GetCollectibleSpawnTransform(int number)
	{
		return (collectibleSpawnPositionList.FindChild(spawnPositionString + number)).transform;
	}

	public Transform GetSpawnTransform(int number, SpawnType spawnType)
	{
		switch (spawnType)
		{
			case SpawnType.Vehicle:
				return GetVehicleSpawnTransform(number);
			case SpawnType.Collectible:
				return GetCollectibleSpawnTransform(number);
		}
		// Reached for any SpawnType other than Vehicle or Collectible.
		return null;
	}

	public int GetMaxVehicleSpawnCount()
	{
		return vehicleSCount;
	}

	public int GetMaxCollectibleSpawnCount()
	{
		return collectibleSCount;
	}

	public int GetMaxSpawnCount(SpawnType spawnType)
	{
		switch (spawnType)
		{
			case SpawnType.Vehicle:
				return GetMaxVehicleSpawnCount();
			case SpawnType.Collectible:
				return GetMaxCollectibleSpawnCount();
		}

		// Returns -1 for any SpawnType other than Vehicle or Collectible; GetMaxSpawnPosCount does
		// the same.
		return -1;
	}

	public int GetMaxVehicleSpawnPosCount()
	{
		return vehicleSPCount;
	}

	public int GetMaxCollectibleSpawnPosCount()
	{
		return collectibleSPCount;
	}

	public int GetMaxSpawnPosCount(SpawnType spawnType)
	{
		switch (spawnType)
		{
			case SpawnType.Vehicle:
				return GetMaxVehicleSpawnPosCount();
			case SpawnType.Collectible:
				return GetMaxCollectibleSpawnPosCount();
		}

		return -1;
	}

	public Collider GetRoadCollider()
	{
		return roadCollider;
	}
}
