/*
 * Runs a timed reward cycle. The reward's coin amount and countdown come from a JSON list fetched
 * from rewardURL, a repeating one-second counter runs the countdown down, and the player is then
 * offered a claim. Progress lives in PlayerPrefs, where a status value switches between Pending (a
 * countdown or claim is outstanding) and Completed (new details must be fetched). OnDestroy saves
 * the remaining time with a Unix timestamp, and Start subtracts the wall time that passed
 * meanwhile. Screens are shown through the window controller, mostly via SetCurrentDisplay, and
 * the caller hears of show, hide and claim through the registered callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine.UI;

public class RewardController : MonoBehaviour {

	/// <summary>
	/// PlayerPrefs keys: the status key holds a RewardStatus value, and the others hold the saved
	/// countdown, the coins and the save time.
	/// </summary>
	private const string REWARD_STATUS_STR = "RewardStatus";
	private const string REWARD_COINS_STR = "RewardCoins";
	private const string REWARD_DAYS_STR = "RewardDays";
	private const string REWARD_HOURS_STR = "RewardHours";
	private const string REWARD_MINUTES_STR = "RewardMinutes";
	private const string REWARD_SECONDS_STR = "RewardSeconds";
	private const string REWARD_EPOCH_STR = "RewardEpoch";

	private const string JSON_COINS = "coins";
	private const string JSON_DAYS = "days";
	private const string JSON_HOURS = "hours";
	private const string JSON_MINUTES = "minutes";
	private const string JSON_SECONDS = "seconds";

	private const string JSON_REWARD_TYPE = "type";
	private const string JSON_REWARD_TYPE_VALUE = "TIMELY_REWARD";

	private const string JSON_REWARD_AVAILABLE = "available";
	private const string JSON_REWARD_AVAILABLE_VALUE = "true";

	enum RewardStatus {
		Pending=0,
		Completed=1
	}

	enum CurrentDisplay{		
		ClaimReward,
		TimeToReward,
		RewardNotAvailable,
		Loading
	}

	[SerializeField] string rewardURL;
	[SerializeField] RewardWindowController rewardWindowController;

	Animator animator;
	[SerializeField] string showRewardWindowStr;
	[SerializeField] string hideRewardWindowStr;
	[SerializeField] string showRewardButtonStr;
	[SerializeField] string hideRewardButtonStr;

	//Reward Parameters
	int days=0,hours=0,minutes=0,seconds=0;
	/// <summary>
	/// Set by the first counter tick and cleared when the countdown ends; FetchRewardDetails checks
	/// it so that it does not start a second repeating counter.
	/// </summary>
	bool timeRunning=false;
	int rewardCoins=0;

	//CALLBACKS
	REWARD_SHOW_CALLBACK showCallback;
	REWARD_HIDE_CALLBACK hideCallback;
	REWARD_CLAIM_CALLBACK claimCallback;

	/// <summary>
	/// Last display chosen; ShowReward reapplies it, so a state set while the window was closed
	/// appears when it opens.
	/// </summary>
	CurrentDisplay currentDisplay;

	public void RegisterCallbacks(REWARD_SHOW_CALLBACK showCallback, REWARD_HIDE_CALLBACK hideCallback, REWARD_CLAIM_CALLBACK claimCallback)
	{
		this.showCallback=showCallback;
		this.hideCallback=hideCallback;
		this.claimCallback=claimCallback;
	}

	/// <summary>
	/// A missing status key counts as Completed, so the first Start goes to FetchRewardDetails
	/// instead of into a countdown.
	/// </summary>
	void Awake()
	{
		animator=GetComponent<Animator>();
		if(!PlayerPrefs.HasKey(REWARD_STATUS_STR))
		{
			Debug.Log("Reward status not found!");
			PlayerPrefs.SetInt(REWARD_STATUS_STR,(int)RewardStatus.Completed);
		}
	}

	/// <summary>
	/// Coroutine that, when the status is Completed, downloads and parses the reward list and marks
	/// the reward Pending if its entry says it is available. A failed download or parse shows the
	/// not-available screen and ends the coroutine. If the status is Pending at the end, the
	/// countdown screen is shown and the one-second counter is started unless it is already
	/// running.
	/// </summary>
	IEnumerator FetchRewardDetails()
	{
		SetCurrentDisplay(CurrentDisplay.Loading);
		if(PlayerPrefs.GetInt(REWARD_STATUS_STR)==(int)RewardStatus.Completed)
		{
			Debug.Log("Fetching reward details..");
			WWW rewardWWW=new WWW(rewardURL);
			yield return rewardWWW;
			if(rewardWWW.error==null)
			{
				Debug.Log("Loaded following JSON string"+rewardWWW.text);
				try
				{
					JSONNode rewardsJSON=JSONNode.Parse(rewardWWW.text);

					int rewardIndex=0;
					// If no entry has the wanted type, the loop leaves rewardIndex equal to Count,
					// and the reads below fail on that index, which the catch shows as not available.
					for(;rewardIndex<rewardsJSON.Count;rewardIndex++)
					{
						if(rewardsJSON[rewardIndex][JSON_REWARD_TYPE].Value==JSON_REWARD_TYPE_VALUE)
							break;
					}

					// int.Parse throws on a non-numeric field, which lands in the catch below.
					rewardCoins=int.Parse(rewardsJSON[rewardIndex][JSON_COINS].Value);
					days=int.Parse(rewardsJSON[rewardIndex][JSON_DAYS].Value);
					hours=int.Parse(rewardsJSON[rewardIndex][JSON_HOURS].Value);
					minutes=int.Parse(rewardsJSON[rewardIndex][JSON_MINUTES].Value);
					seconds=int.Parse(rewardsJSON[rewardIndex][JSON_SECONDS].Value);

					// Only the exact string "true" makes the reward Pending; any other value ends
					// the cycle here.
					if(rewardsJSON[rewardIndex][JSON_REWARD_AVAILABLE].Value==JSON_REWARD_AVAILABLE_VALUE)
					{
						PlayerPrefs.SetInt(REWARD_STATUS_STR,(int)RewardStatus.Pending);
					}
					else
					{
						PlayerPrefs.SetInt(REWARD_STATUS_STR,(int)RewardStatus.Completed);
						SetCurrentDisplay(CurrentDisplay.RewardNotAvailable);
					}
				}
				catch(Exception e)
				{
					Debug.LogError("Error occured while parsing Offers list JSON:"+e);
					SetCurrentDisplay(CurrentDisplay.RewardNotAvailable);
					yield break;
				}
			}
			else
			{
				Debug.Log("Unable to fetch offers list! ERROR: "+rewardWWW.error);
				SetCurrentDisplay(CurrentDisplay.RewardNotAvailable);
				yield break;
			}
		}
		// Reached after a successful fetch, or when the coroutine starts with the status already
		// Pending; a Completed status left by the else branch above skips the countdown.
		if(PlayerPrefs.GetInt(REWARD_STATUS_STR)==(int)RewardStatus.Pending)
		{
			SetCurrentDisplay(CurrentDisplay.TimeToReward);
			PlayerPrefs.SetInt(REWARD_STATUS_STR,(int)RewardStatus.Pending);
			if(!timeRunning)
				InvokeRepeating("TimeToRewardCounter",1,1);
		}

		//DEBUG RESULTS
		Debug.Log("Reward :-");
		Debug.Log("coins:"+rewardCoins);
		Debug.Log("days:"+days);
		Debug.Log("hours:"+hours);
		Debug.Log("minutes:"+minutes);
		Debug.Log("seconds:"+seconds);
	}

	/// <summary>
	/// Records the state and pushes it to the window. The countdown screen gets the time values as
	/// they stand at this call, and the counter does not call this again until the countdown ends.
	/// </summary>
	void SetCurrentDisplay(CurrentDisplay currentDisplay)
	{
		this.currentDisplay=currentDisplay;
		switch(this.currentDisplay)
		{
		case CurrentDisplay.TimeToReward:
			rewardWindowController.ShowTimeToReward(days,hours,minutes,seconds,
			                                        new REWARD_CALLBACK(TimeToRewardOkCallback));
			break;
		case CurrentDisplay.ClaimReward:
			rewardWindowController.ShowClaimReward(rewardCoins,
			                                       new REWARD_CALLBACK(ClaimRewardCallback));
			break;
		case CurrentDisplay.RewardNotAvailable:
			rewardWindowController.ShowRewardNotAvailable(new REWARD_CALLBACK(RewardNotAvailableCallback));
			break;
		case CurrentDisplay.Loading:
			rewardWindowController.ShowLoading();
			break;
		}
	}

	public void ShowReward()
	{
		ShowRewardWindow(true);
		if(showCallback!=null)
		{
			showCallback();
		}
		SetCurrentDisplay(currentDisplay);
	}

	// Use this for initialization
	void Start () {
		rewardCoins=PlayerPrefs.GetInt(REWARD_COINS_STR);
		days=PlayerPrefs.GetInt(REWARD_DAYS_STR);hours=PlayerPrefs.GetInt(REWARD_HOURS_STR);
		minutes=PlayerPrefs.GetInt(REWARD_MINUTES_STR);seconds=PlayerPrefs.GetInt(REWARD_SECONDS_STR);
		// The saved time must be loaded before this call, because RewardTimeElapse measures the
		// elapsed time against these fields.
		int skipSeconds=RewardTimeElapse();
		if(PlayerPrefs.GetInt(REWARD_STATUS_STR)==(int)RewardStatus.Pending)
		{
			// A negative value covers both "no timestamp saved" and "the stored time has already run
			// out", so either case offers the claim straight away; no time passed carries on.
			if(skipSeconds<0){
				days=hours=minutes=seconds=0;
				SetCurrentDisplay(CurrentDisplay.ClaimReward);
			}else{
				SkipSeconds(skipSeconds);
				SetCurrentDisplay(CurrentDisplay.TimeToReward);
				PlayerPrefs.SetInt(REWARD_STATUS_STR,(int)RewardStatus.Pending);
				InvokeRepeating("TimeToRewardCounter",1,1);
			}
		}else{
			StartCoroutine(FetchRewardDetails());
		}
		animator.CrossFade(showRewardButtonStr,0);
	}

	void ShowRewardWindow(bool show)
	{
		if(show)
		{
			animator.CrossFade(hideRewardButtonStr,0);
			animator.CrossFade(showRewardWindowStr,0);
		}
		else
		{
			animator.CrossFade(hideRewardWindowStr,0);
			animator.CrossFade(showRewardButtonStr,0);
		}
	}

	void TimeToRewardOkCallback()
	{
		Debug.Log("time to reward ok");
		ShowRewardWindow(false);
		hideCallback();
	}

	void ClaimRewardCallback()
	{
		Debug.Log("Claiming reward..");
		// The status goes to Completed before the fetch starts, because FetchRewardDetails only
		// downloads when it sees Completed.
		PlayerPrefs.SetInt(REWARD_STATUS_STR,(int)RewardStatus.Completed);

		ShowRewardWindow(false);
		if(claimCallback!=null)
		{
			// Coins are reported before the fetch can overwrite rewardCoins with the next reward's
			// amount.
			claimCallback(rewardCoins);
		}
		StartCoroutine(FetchRewardDetails());
	}

	void RewardNotAvailableCallback()
	{
		ShowRewardWindow(false);
		if(hideCallback!=null)
		{
			hideCallback();
		}
	}

	/// <summary>
	/// Called once a second by InvokeRepeating. Removes one second with borrowing, so 0d 1h 0m 0s
	/// becomes 0d 0h 59m 59s. From all zeros the next tick borrows down to days = -1, which resets
	/// the fields, stops the repeat and offers the claim, so the claim appears one tick after the
	/// display reads zero.
	/// </summary>
	void TimeToRewardCounter()
	{
		timeRunning=true;
		seconds--;
		if(seconds<0)
		{
			seconds=59;
			minutes--;
			if(minutes<0)
			{
				minutes=59;
				hours--;
				if(hours<0)
				{
					hours=23;
					days--;
					if(days<0)
					{
						seconds=minutes=hours=days=0;
						timeRunning=false;
						CancelInvoke("TimeToRewardCounter");
						SetCurrentDisplay(CurrentDisplay.ClaimReward);
						rewardWindowController.ShowClaimReward(rewardCoins,
						                                       new REWARD_CALLBACK(ClaimRewardCallback));
					}
				}
			}
		}
	}

	int CurrentEPOCH()
	{
		// Whole seconds since the Unix epoch in UTC, truncated to int.
		DateTime epochStartDate=new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		return (int)(DateTime.UtcNow-epochStartDate).TotalSeconds;
	}

	/// <summary>
	/// Returns the seconds elapsed since the last save when that is less than the remaining reward
	/// time, and -1 when there is no saved timestamp or the time has run out.
	/// </summary>
	int RewardTimeElapse()
	{
		if(!PlayerPrefs.HasKey(REWARD_EPOCH_STR))
			return -1;
		int timeElapsed=CurrentEPOCH()-PlayerPrefs.GetInt(REWARD_EPOCH_STR);
		// Example: 1h 0m 0s left gives 3600. With 600 s elapsed, skip is -3000 and 600 is
		// returned; with 3600 or more elapsed, the result is -1.
		int rewardSeconds=(days*24*60*60 + hours*60*60 + minutes*60 + seconds);
		Debug.Log("elapsed:"+timeElapsed+" reward time remaining:"+rewardSeconds);
		int skip=timeElapsed-rewardSeconds;
		if(skip<0)
			return timeElapsed;
		return -1;
	}

	/// <summary>
	/// Applies the offline time one second per loop pass, using the same borrow rules as
	/// TimeToRewardCounter, and stops at all zeros. The parameter hides the field, hence
	/// this.seconds.
	/// </summary>
	void SkipSeconds(int seconds)
	{
		for(int sec=0;sec<seconds;sec++)
		{
			this.seconds--;
			if(this.seconds<0)
			{
				this.seconds=59;
				minutes--;
				if(minutes<0)
				{
					minutes=59;
					hours--;
					if(hours<0)
					{
						hours=23;
						days--;
						if(days<0)
						{
							this.seconds=minutes=hours=days=0;
							return;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Saves the countdown and the current time whatever the status, so the next Start can subtract
	/// the time spent away.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetInt(REWARD_COINS_STR,rewardCoins);
		PlayerPrefs.SetInt(REWARD_DAYS_STR,days);
		PlayerPrefs.SetInt(REWARD_HOURS_STR,hours);		
		PlayerPrefs.SetInt(REWARD_MINUTES_STR,minutes);		
		PlayerPrefs.SetInt(REWARD_SECONDS_STR,seconds);
		PlayerPrefs.SetInt(REWARD_EPOCH_STR,CurrentEPOCH());
		PlayerPrefs.Save();
	}
}
