/*
 * Stores which vehicle the player has selected, plus a list holding each vehicle's purchase flag
 * and score, in a class marked serializable. The nested details type fixes its values at
 * construction and forces the score to zero for a vehicle not yet purchased. The two lookup
 * methods flatten the stored list into dictionaries keyed by vehicle name, one for purchase status
 * and one for score.
 */
using System.Collections.Generic;

[System.Serializable]
public class VehicleData
{
    [System.Serializable]
    public class VehicleDetails
    {
        private VehicleName vehicleName;

        //purchased or not
        private bool status;

        private int score;

        public VehicleDetails(VehicleName vehicleName, bool status, int score)
        {
            this.vehicleName = vehicleName;
            this.status = status;

            // Only a purchased vehicle keeps its score, so (name, false, 50) stores a score of 0
            // while (name, true, 50) stores 50.
            if(this.status == true)
            {
                this.score = score;
            }
            else
            {
                this.score = 0;
            }
                
        }

        public VehicleName GetVehicleName()
        {
            return vehicleName;
        }

        public bool GetStatus()
        {
            return status;
        }

        public int GetScore()
        {
            return score;
        }
    }

    //which one is selected by player
    private VehicleName selectedVehicle;

    //details of all vehicle (purchase status and score)
    private List<VehicleDetails> vehicleDetailsList;

    /// <summary>
    /// The list stays null after this constructor, so both lookup methods return null until
    /// SetVehicleDetailsList is called.
    /// </summary>
    public VehicleData() { }

    public void SetSelectedVehicle(VehicleName vehicleName)
    {
        this.selectedVehicle = vehicleName;
    }

    public VehicleName GetSelectedVehicle()
    {
        return this.selectedVehicle;
    }

    /// <summary>
    /// The list reference is stored as given, so later changes the caller makes to that list show
    /// up in both lookups.
    /// </summary>
    public void SetVehicleDetailsList(List<VehicleDetails> vehicleDetailsList)
    {
        this.vehicleDetailsList = vehicleDetailsList;
    }

    public List<VehicleDetails> GetVehicleDetailsList()
    {
        return this.vehicleDetailsList;
    }

    /// <summary>
    /// Each vehicle name must appear once in the list, because Dictionary.Add throws
    /// ArgumentException on a repeated key.
    /// </summary>
    public Dictionary<VehicleName, bool> GetVehiclePurchaseStatus()
    {
        if(vehicleDetailsList == null)
        {
            return null;
        }

        Dictionary<VehicleName, bool> purchase_status = new Dictionary<VehicleName, bool>();

        foreach (VehicleDetails vd in vehicleDetailsList)
        {
            purchase_status.Add(vd.GetVehicleName(), vd.GetStatus());
        }

        return purchase_status;
    }

    /// <summary>
    /// Built the same way as the purchase-status lookup, with null for a missing list and an
    /// exception for a repeated vehicle name.
    /// </summary>
    public Dictionary<VehicleName, int> GetVehicleScores()
    {
        if (vehicleDetailsList == null)
        {
            return null;
        }

        Dictionary<VehicleName, int> vehicle_scores = new Dictionary<VehicleName, int>();

        foreach (VehicleDetails vd in vehicleDetailsList)
        {
            vehicle_scores.Add(vd.GetVehicleName(), vd.GetScore());
        }

        return vehicle_scores;
    }
}
