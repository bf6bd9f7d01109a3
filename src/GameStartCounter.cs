/*
 * Plays a countdown animation and invokes the caller's callback once layer 0 of the Animator
 * reaches the state named "Go".
 */
using UnityEngine;
using System.Collections;

public class GameStartCounter : MonoBehaviour {

	private Animator animator;

	[SerializeField]
	private string showCountState;

	[SerializeField]
	private string finishedState;

	// Use this for initialization
	public virtual void Awake () {		
		// StartCount depends on this lookup, so Awake must run first.
		animator = GetComponent<Animator>();		
	}

	public void StartCount(GAME_START_COUNT_CALLBACK callback) {
		Debug.Log("Animator count started");
		animator.Play(showCountState);		
		StartCoroutine(WaitForFinish(callback));

	}

	private IEnumerator WaitForFinish(GAME_START_COUNT_CALLBACK callback) {
		// Polls once per frame, so if "Go" is never reached the callback never runs.
		while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Go")) {
			yield return null;
		}

		Debug.Log("Animator start count finished!!");

		callback();
	}
}
