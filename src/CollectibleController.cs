/*
 * A spawnable scene object that carries a collectible type and an amount, plus two spawn limits
 * that can be set in the Inspector or through properties, and that removes its own GameObject on
 * request.
 */
using UnityEngine;

public class CollectibleController : MonoBehaviour, Spawnable {

	public static string TAG = "Collectible";
	
	[SerializeField] private CollectibleType collectibleType;
	[SerializeField] private int count;
	/// <summary>
	/// Both spawn limits start at -1 unless changed in the Inspector or through the properties
	/// below.
	/// </summary>
	[SerializeField] private int spawnLimitPerSequence = -1;
	[SerializeField] private int spawnSequenceLimit = -1;
	
	public int SpawnLimitPerSequence{
		get { return spawnLimitPerSequence; }
		set { spawnLimitPerSequence = value; }
	}
	public int SpawnSequenceLimit{
		get { return spawnSequenceLimit; }
       	set { spawnSequenceLimit = value; }
	}
	
	public void SetCollectibleType(CollectibleType collectibleType) { this.collectibleType = collectibleType; }
	public CollectibleType GetCollectibleType() { return this.collectibleType; }
	public int GetCount() { return this.count; }
	
	/// <summary>
	/// Destroys the whole GameObject, not just this component.
	/// </summary>
	public void Destroy(){
		GameObject.Destroy(this.gameObject);
	}
}
