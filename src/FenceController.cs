/*
 * Moves the fence pair along z to stay level with the player while a game is running, and tells
 * callers whether a point lies close to either fence.
 */
using UnityEngine;

public class FenceController : MonoBehaviour {
	
	private GameObject player;
	private Vector3 tempVector;
	public GameObject leftFence;
	public GameObject rightFence;
	
	private GameController gameController;
	
	/// <summary>
	/// Requires an object tagged GameController that has a GameController component; if none is
	/// found, this line throws.
	/// </summary>
	void Start() {
		tempVector = Vector3.zero;
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		player = gameController.GetPlayer();
	}
	
	void Update () {
		switch(GameController.GetGameState()){
			case GameState.GameNotStarted:
			case GameState.GameOver: break;
			default:
				tempVector.Set(transform.position.x, transform.position.y, player.transform.position.z);
				transform.position = tempVector;
				break;
		}
	}
	
	/// <summary>
	/// Returns -1 when the point is near the left fence, 1 when near the right, and 0 otherwise,
	/// with left checked first; squared distances are compared, e.g. gap 2 gives 4, so a point 1.5
	/// away (2.25) counts as near.
	/// </summary>
	public int IsNearFence(float gap, Vector3 objPos){
		float  sqrGap = gap * gap;
		if(Vector3.SqrMagnitude(leftFence.transform.position - objPos) < sqrGap) {
			return -1;
		}
		else if(Vector3.SqrMagnitude(rightFence.transform.position - objPos) < sqrGap){
			return 1;
		}
		return 0;
	}
}
