/*
 * Serializable store of collectible counts, kept as a list of type and count pairs and converted
 * to and from a dictionary.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
	List<CollectiblesCount> collectiblesCountList;

	public PlayerData()
	{
	}

	/// <summary>
	/// Rebuilds the list in the declaration order of CollectibleType and keeps only the types that
	/// are present in the dictionary.
	/// </summary>
	public void SetCollectibleCount(Dictionary<CollectibleType, int> collectiblesCount)
	{
		collectiblesCountList = null;
		collectiblesCountList = new List<CollectiblesCount>();
		CollectibleType[] collectibleTypes = (CollectibleType[])Enum.GetValues(typeof(CollectibleType));
		foreach (var item in collectibleTypes)
		{
			if (collectiblesCount.ContainsKey(item))
				collectiblesCountList.Add(new CollectiblesCount(item, collectiblesCount[item]));
		}
	}

	/// <summary>
	/// SetCollectibleCount must have run first, because until then the list is null.
	/// </summary>
	public Dictionary<CollectibleType, int> GetCollectiblesCount()
	{
		Dictionary<CollectibleType, int> list = new Dictionary<CollectibleType, int>();

		foreach (CollectiblesCount count in collectiblesCountList)
		{
			list.Add(count.GetCollectibleType(), count.GetCount());
		}

		return list;
	}

	[Serializable]
	class CollectiblesCount
	{
		CollectibleType collectibleType;
		int count;

		public CollectiblesCount(CollectibleType collectibleType, int count)
		{
			this.collectibleType = collectibleType;
			this.count = count;
		}

		public CollectibleType GetCollectibleType()
		{
			return collectibleType;
		}

		public int GetCount()
		{
			return count;
		}
	}
}
