/*
 * Sets the animator's IsOpen flag, polls each frame until layer 0 reaches the Finished state, then
 * clears the flag and invokes the ShowMenu callback.
 */
using System.Collections;
using UnityEngine;


public class ShowHideController : MonoBehaviour {

	public bool IsOpen { 
		get { return animator.GetBool("IsOpen"); } 
		set { animator.SetBool("IsOpen", value); }
	}

	SHOWHIDE_CALLBACK callback;
	Animator animator;

	public virtual void Awake() {
		animator = GetComponent<Animator>();
	}

	public void ShowMenu(SHOWHIDE_CALLBACK callback) {
		IsOpen = true;
		StartCoroutine(WaitForAnimation("Finished"));

		// The coroutine yields before it reads callback, so assigning it after StartCoroutine
		// still sets it in time.
		this.callback = callback;
	}

	IEnumerator WaitForAnimation(string finishedStateStr) {
		AnimatorStateInfo stateInfo;
		do {
			yield return null;

			stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		} while (!stateInfo.IsName(finishedStateStr));

		IsOpen = false;

		callback();
	}
}
