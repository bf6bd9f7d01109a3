using UnityEngine;

/// <summary>
/// Vehicle.
/// </summary>
public class Vehicle : MonoBehaviour {

	/// <summary>
	/// The name of the vehicle.
	/// </summary>
	[SerializeField]
	VehicleName vehicleName;

	/// <summary>
	/// Gets the name of the vehicle.
	/// </summary>
	/// <returns>The vehicle name.</returns>
	public VehicleName GetVehicleName(){
		// Set in the Inspector; nothing in this class changes it.
		return vehicleName;
	}

	/// <summary>
	/// Sets if the element is enabled or not.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetEnabled(bool enable){
		gameObject.SetActive (enable);
	}
}
