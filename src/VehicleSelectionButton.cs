/*
 * Shows or hides the left and right vehicle-selection buttons and keeps, for each selection event,
 * a list of callbacks to notify. The callback table is created only on the first registration.
 * Each press handler maps its side to an event and runs that event's callbacks in the order they
 * were registered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelectionButton : MonoBehaviour
{
    [SerializeField]
    private ButtonBlink leftButton; 

    [SerializeField]
    private ButtonBlink rightButton;

    /// <summary>
    /// Stays null until the first RegisterCallback call, so lookups must handle a missing table.
    /// </summary>
    private Dictionary<VehicleSelectionButtonEvents, List<VEHICLE_SELECTION_CALLBACK>> callbacks;

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void ShowVehicleSelectionButtons(bool show)
    {
        this.leftButton.Show(show);
        this.rightButton.Show(show);
    }

    /// <summary>
    /// The sign of buttonValue picks the side: -1 targets the left button, while 0 or 1 targets the
    /// right.
    /// </summary>
    public void ShowVehicleSelectionButtons(int buttonValue, bool show)
    {
        if(buttonValue < 0)
        {
            this.leftButton.Show(show);
        }
        else
        {
            this.rightButton.Show(show);
        }
    }

    /// <summary>
    /// Each call appends to the list, so a callback registered twice for one event runs twice.
    /// </summary>
    public void RegisterCallback(VehicleSelectionButtonEvents vsEvent, VEHICLE_SELECTION_CALLBACK callback)
    {
        if (this.callbacks == null)
        {
            this.callbacks = new Dictionary<VehicleSelectionButtonEvents, List<VEHICLE_SELECTION_CALLBACK>>();
        }
            
        List<VEHICLE_SELECTION_CALLBACK> callback_list;

        if (this.callbacks.ContainsKey(vsEvent))
        {
            callback_list = this.callbacks[vsEvent];
        }
        else
        {
            callback_list = new List<VEHICLE_SELECTION_CALLBACK>();
            this.callbacks.Add(vsEvent, callback_list);
        }

        callback_list.Add(callback);
    }

    /// <summary>
    /// An event with no registrations runs nothing, because GetCallbackList returns null for it.
    /// </summary>
    public void CallCallbacks(VehicleSelectionButtonEvents vsEvent)
    {
        List<VEHICLE_SELECTION_CALLBACK> callback_list = GetCallbackList(vsEvent);

        if (callback_list != null)
        {
            foreach (VEHICLE_SELECTION_CALLBACK vs_callback in callback_list)
            {
                vs_callback();
            }
        }
    }

    /// <summary>
    /// The stored list itself is returned, so changes a caller makes to it affect later
    /// CallCallbacks runs.
    /// </summary>
    public List<VEHICLE_SELECTION_CALLBACK> GetCallbackList(VehicleSelectionButtonEvents vsEvent)
    {
        if (this.callbacks != null && this.callbacks.ContainsKey(vsEvent))
        {
            return this.callbacks[vsEvent];
        }

        return null;
    }

    public void OnLeftButtonPressed()
    {
        this.CallCallbacks(VehicleSelectionButtonEvents.VehicleSelectLeftButtonPressed);
    }

    public void OnRightButtonPressed()
    {
        this.CallCallbacks(VehicleSelectionButtonEvents.VehicleSelectRightButtonPressed);
    }
}
