using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts copies of randomly chosen prefabs on a road section's spawn points, honouring each
/// prefab's Spawnable limits for the run's current sequence.
/// </summary>
public class Spawner
{
	private List<GameObject> prefabs;
	private SpawnType spawnType;
	private int sequence;
	/// <summary>
	/// Copies of each prefab spawned since the last UpdateSequence.
	/// </summary>
	private Dictionary<GameObject, int> sequenceCounts = new Dictionary<GameObject, int>();

	public Spawner(List<GameObject> prefabs, SpawnType spawnType)
	{
		this.prefabs = prefabs;
		this.spawnType = spawnType;
	}

	/// <summary>
	/// Records the run's sequence and starts new per-sequence counts.
	/// </summary>
	public void UpdateSequence(int sequence)
	{
		this.sequence = sequence;
		sequenceCounts.Clear();
	}

	/// <summary>
	/// Spawns up to the section's most objects of this type, each on its own spawn point chosen at
	/// random, parented to the section. Stops early when no prefab is allowed.
	/// </summary>
	public void SpawnObjects(GameObject ground)
	{
		Ground section = ground.GetComponent<Ground>();
		List<int> freePoints = new List<int>();
		for (int n = 1; n <= section.GetMaxSpawnPosCount(spawnType); n++)
		{
			freePoints.Add(n);
		}

		for (int i = 0; i < section.GetMaxSpawnCount(spawnType) && freePoints.Count > 0; i++)
		{
			List<GameObject> allowed = prefabs.FindAll(IsAllowed);
			if (allowed.Count == 0)
			{
				return;
			}
			GameObject prefab = allowed[Random.Range(0, allowed.Count)];
			int point = Random.Range(0, freePoints.Count);
			Transform spawnTransform = section.GetSpawnTransform(freePoints[point], spawnType);
			freePoints.RemoveAt(point);

			GameObject spawned = Object.Instantiate(prefab, spawnTransform.position, spawnTransform.rotation) as GameObject;
			spawned.transform.parent = ground.transform;
			sequenceCounts[prefab] = GetSequenceCount(prefab) + 1;
		}
	}

	/// <summary>
	/// A limit of -1 is none. SpawnSequenceLimit is the first sequence the prefab may spawn in;
	/// SpawnLimitPerSequence the most copies of it in one sequence.
	/// </summary>
	private bool IsAllowed(GameObject prefab)
	{
		Spawnable spawnable = prefab.GetComponent<Spawnable>();
		return (spawnable.SpawnSequenceLimit == -1 || sequence >= spawnable.SpawnSequenceLimit)
			&& (spawnable.SpawnLimitPerSequence == -1 || GetSequenceCount(prefab) < spawnable.SpawnLimitPerSequence);
	}

	private int GetSequenceCount(GameObject prefab)
	{
		int count;
		sequenceCounts.TryGetValue(prefab, out count);
		return count;
	}
}
