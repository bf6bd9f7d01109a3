/*
 * A Unity UI component that switches between a buy view showing a coin count and a score view, by
 * playing one of two Animator states named in serialized strings. Other code registers
 * parameterless callbacks per event, and the purchase button handler runs every callback
 * registered for the button-pressed event, in registration order. Awake must run before
 * ShowBuyButton or ShowScore, because both play on the Animator cached there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VehiclePurchaseController : MonoBehaviour {

	Dictionary <VehiclePurchaseControllerEvents, List<VEHICLE_PURCHASE_CALLBACK>> callbacks;

	public delegate void VEHICLE_PURCHASE_CALLBACK();

	public enum VehiclePurchaseControllerEvents
	{
		VehiclePurchaseButtonPressed,
	};

	public Text coinsText;
	public Text scoreText;

	[SerializeField] string showBuyStr;
	[SerializeField] string showScoreStr;

	Animator animator;
	
	/// <summary>
	/// Write-only property: false plays showBuyStr, true plays showScoreStr, and the value itself
	/// is never stored.
	/// </summary>
	private bool IsPurchased {
		set {
			if(value == false) {
				Debug.Log("showing buy");
				animator.Play(showBuyStr);
			}
			else {
				Debug.Log("showing score");
				animator.Play(showScoreStr);
			}
		}
	}

	public virtual void Awake() {
		animator = GetComponent<Animator>();
	}

	public void ShowBuyButton(int coins) {
		coinsText.text = string.Empty + coins;
		Debug.Log("setting coins : " + coinsText.text);
		IsPurchased = false;
	}

	public void ShowScore(int score) {
		scoreText.text = string.Empty + score;
		Debug.Log("setting score : " + scoreText.text);
		IsPurchased = true;
	}

	/// <summary>
	/// The dictionary is created on first registration. Registering the same callback twice adds it
	/// twice, so it then runs twice.
	/// </summary>
	public void RegisterCallback(VehiclePurchaseControllerEvents vpcEvent, VEHICLE_PURCHASE_CALLBACK callback) {
		if(this.callbacks == null)
			this.callbacks = new Dictionary<VehiclePurchaseControllerEvents, List<VEHICLE_PURCHASE_CALLBACK>>();

		List <VEHICLE_PURCHASE_CALLBACK> callbacksList;

		if(this.callbacks.ContainsKey(vpcEvent)) {
			callbacksList = this.callbacks[vpcEvent];
		}
		else {
			callbacksList = new List <VEHICLE_PURCHASE_CALLBACK> ();
			this.callbacks.Add(vpcEvent, callbacksList);
		}
		callbacksList.Add(callback);
	}
	
	/// <summary>
	/// Does nothing when no callback was ever registered for the event.
	/// </summary>
	public void CallCallbacks(VehiclePurchaseControllerEvents vpcEvent) {
		List <VEHICLE_PURCHASE_CALLBACK> callbacksList = GetCallbackList(vpcEvent);
		if(callbacksList != null) {
			foreach(VEHICLE_PURCHASE_CALLBACK callback in callbacksList) {
				callback();
			}
		}
	}
	
	/// <summary>
	/// Returns the stored list itself, or null when the event has no entry.
	/// </summary>
	public List <VEHICLE_PURCHASE_CALLBACK> GetCallbackList(VehiclePurchaseControllerEvents vpcEvent) {
		if(callbacks != null && callbacks.ContainsKey (vpcEvent))
			return callbacks[vpcEvent];
		return null;
	}

	public void OnPurchaseButtonPressed() {
		CallCallbacks(VehiclePurchaseControllerEvents.VehiclePurchaseButtonPressed);
	}
}
