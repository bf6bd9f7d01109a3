/*
 * Drives an animated score board made of score items, one for each item type. Start maps each
 * object in siObjectList to its ScoreItemController by item type. The public setters send values,
 * text and vehicle icons to the matching item and do nothing before Start or for an unmapped type.
 * Listeners register per item and event, and NotifyEvent calls the matching ones. Sharing takes a
 * screenshot and closes the board while the share dialog is up, then reopens it at once when the
 * dialog reports back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour {

	[SerializeField] Sprite blueCarSprite;
	[SerializeField] Sprite busSprite;
	[SerializeField] Sprite containerSprite;
	[SerializeField] Sprite fireEngineSprite;
	[SerializeField] Sprite greenCarSprite;
	[SerializeField] Sprite bullDozarSprite;
	[SerializeField] Sprite orangeCarSprite;
	[SerializeField] Sprite taxiSprite;
	[SerializeField] Sprite jeepSprite;
	[SerializeField] Sprite truckSprite;

	Animator animator,showHighScoreAnimator;
	bool isOpen=false;
	public static string TAG="ScoreController";

	[SerializeField] GameObject fbShareButton;
	[SerializeField] string stateOpenDelayedStr;
	[SerializeField] string stateOpenImmediateStr;
	[SerializeField] string stateCloseStr;

	/// <summary>
	/// Both dictionaries are created in Start; methods that find siControllerList null return
	/// without effect.
	/// </summary>
	Dictionary<ScoreItemType,ScoreItemController> siControllerList;
	Dictionary<ScoreItemType,List<EventCallbackController>> siEventCallbackList;
	[SerializeField] List<GameObject> siObjectList;

	SCORE_EVENT_CALLBACK initCallback;

	#region High Score
	/// <summary>
	/// Backed by the "Show" bool on the Animator of the highScore object.
	/// </summary>
	public bool ShowHighScoreAnimation{
		get{
			return showHighScoreAnimator.GetBool("Show");
		}set{
			showHighScoreAnimator.SetBool("Show",value);
		}
	}
	#endregion

	void Awake()
	{
		animator=GetComponent<Animator>();
		showHighScoreAnimator=highScore.GetComponent<Animator>();
	}

	void Initialize()
	{
		if(initCallback!=null)
		{
			initCallback();
		}
	}

	public void ShowScoreBoard(bool show)
	{
		ShowScoreBoard(show,false);
	}

	/// <summary>
	/// Opening runs the init callback before the open animation. openImmediate picks the state with
	/// no delay, which is used when returning from sharing.
	/// </summary>
	public void ShowScoreBoard(bool show, bool openImmediate)
	{		
		isOpen=show;
		if(isOpen)
		{
			Initialize();
			if(openImmediate)
				animator.CrossFade(stateOpenImmediateStr,0);
			else
				animator.CrossFade(stateOpenDelayedStr,0);
		}
		else
		{
			Debug.Log("Closing score board");
			animator.CrossFade(stateCloseStr,0);
		}
	}

	public void ShowHighScore(bool show)
	{
		ShowHighScoreAnimation=show;
	}

	// Use this for initialization
	void Start () {		
		siEventCallbackList=new Dictionary<ScoreItemType, List<EventCallbackController>>();
		siControllerList=new Dictionary<ScoreItemType, ScoreItemController>();
		foreach(GameObject obj in siObjectList)
		{
			ScoreItemController siController=obj.GetComponent<ScoreItemController>();
			// Dictionary.Add throws if two objects report the same item type.
			siControllerList.Add(siController.GetItemType(),siController);
		}
	}

	public void RegisterEventCallback(ScoreItemType scoreItem, ScoreItemEvent siEvent, SCORE_EVENT_CALLBACK callback)
	{
		// Registrations made before Start are dropped, not queued.
		if(siControllerList==null)
			return;
		List<EventCallbackController> list;
		// Several callbacks may share an item and an event; each one is kept, and they are called
		// in registration order.
		if(siEventCallbackList.ContainsKey(scoreItem))
		{
			list=siEventCallbackList[scoreItem];
			list.Add(new EventCallbackController(siEvent,callback));
		}
		else
		{
			list=new List<EventCallbackController>();
			list.Add(new EventCallbackController(siEvent,callback));
			siEventCallbackList.Add(scoreItem,list);
		}
	}

	public void RegisterInitCallback(SCORE_EVENT_CALLBACK initCallback)
	{
		this.initCallback=initCallback;
	}

	public void UpdateItemMultipleValue(ScoreItemType scoreItem,int multiple,int value)
	{
		if(siControllerList==null)
			return;
		if(siControllerList.ContainsKey(scoreItem))
		{
			siControllerList[scoreItem].SetMultipleValue(multiple,value);
		}
	}

	public void SetText(ScoreItemType scoreItem,string text)
	{
		if(siControllerList==null)
			return;
		if(siControllerList.ContainsKey(scoreItem))
		{
			siControllerList[scoreItem].SetText(text);
		}
	}

	public void UpdateItemCount(ScoreItemType scoreItem,int count)
	{
		if(siControllerList==null)
			return;
		if(siControllerList.ContainsKey(scoreItem))
		{
			siControllerList[scoreItem].SetCount(count);
		}		
	}

	public void ResetItemCount()
	{
		if(siControllerList==null)
			return;
		// Walks every enum value and zeroes only the items that have a controller.
		ScoreItemType[] keys=(ScoreItemType[])System.Enum.GetValues(typeof(ScoreItemType));
		foreach(ScoreItemType key in keys)
		{
			if(siControllerList.ContainsKey(key))
			{
				siControllerList[key].SetMultipleValue(0,0);
			}
		}
	}

	/// <summary>
	/// Runs every callback stored for the item whose event matches; if none match, nothing happens.
	/// </summary>
	public void NotifyEvent(ScoreItemType scoreItem,ScoreItemEvent siEvent)
	{
		if(siEventCallbackList!=null)
		{
			if(siEventCallbackList.ContainsKey(scoreItem))
			{
				List<EventCallbackController> list=siEventCallbackList[scoreItem];
				foreach(EventCallbackController controller in list)
				{
					if(controller.GetEventType()==siEvent)
					{
						controller.GetCallback()();
					}
				}
			}
		}
	}

	public void SetVehicleImage(ScoreItemType scoreItem,VehicleName vehicleName)
	{
		if(siControllerList==null)
			return;
		if(siControllerList.ContainsKey(scoreItem))
		{
			siControllerList[scoreItem].SetIcon(GetSprite(vehicleName));
		}
	}

	[SerializeField] GameObject highScore;
	[SerializeField] FBShareController fbShareController;
	public void OnShareSelected()
	{
		// The screenshot callback continues the share flow once the coroutine has captured the
		// image.
		StartCoroutine(FBShareController.TakeScreenshot(new FB_SHARE_TAKE_SCREENSHOT_CALLBACK(ScreenShotTaken)));
	}

	void ScreenShotTaken(Texture2D image)
	{
		// The board closes while the share dialog is shown, and either outcome reopens it without
		// the delay.
		ShowScoreBoard(false);
		fbShareController.ShowFBShare(new FB_SHARE_CALLBACK(OnFBSharePosted),
		                              new FB_SHARE_CALLBACK(OnFBShareCancelled),
		                              image);
	}

	#region CALLBACKS
	void OnFBSharePosted()
	{
		// After a post the share button stays hidden; a cancel leaves it in place.
		fbShareButton.SetActive(false);
		ShowScoreBoard(true,true);
	}

	void OnFBShareCancelled()
	{
		ShowScoreBoard(true,true);
	}
	#endregion

	#region PRIVATE

	/// <summary>
	/// Vehicles without a case give null, which SetVehicleImage passes on as the icon.
	/// </summary>
	public Sprite GetSprite(VehicleName vehicleName)
	{
		switch (vehicleName) {
		case VehicleName.BlueCar:
			return blueCarSprite;
		case VehicleName.BullDozar:
			return bullDozarSprite;
		case VehicleName.Bus:
			return busSprite;
		case VehicleName.Container:
			return containerSprite;
		case VehicleName.FireEngine:
			return fireEngineSprite;
		case VehicleName.GreenCar:
			return greenCarSprite;
		case VehicleName.Jeep:
			return jeepSprite;
		case VehicleName.OrangeCar:
			return orangeCarSprite;
		case VehicleName.Taxi:
			return taxiSprite;
		case VehicleName.Truck:
			return truckSprite;
		default:
			return null;
		}
	}

	#endregion

	/// <summary>
	/// Pairs one event type with its callback inside the per-item lists.
	/// </summary>
	private class EventCallbackController
	{
		ScoreItemEvent eventType;
		SCORE_EVENT_CALLBACK callback;

		public EventCallbackController(ScoreItemEvent eventType, SCORE_EVENT_CALLBACK callback)
		{
			this.eventType=eventType;
			this.callback=callback;
		}

		public SCORE_EVENT_CALLBACK GetCallback()
		{
			return callback;
		}

		public ScoreItemEvent GetEventType()
		{
			return eventType;
		}
	}
}
