/*
 * Drives a reward popup through named Animator states. Each public Show method stops or starts the
 * countdown and stores the callback for its screen. It then snaps any other visible panel to its
 * hide state and cross-fades into its own show state. Button handlers move the claim flow forward
 * or run the stored callback. The countdown fields are set by ShowTimeToReward, then ticked down
 * once per second by TimeToReward through InvokeRepeating and written into rewardTimerText.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class RewardWindowController : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Text rewardClaimText;

    [SerializeField]
    UnityEngine.UI.Text rewardTimerText;

    /// <summary>
    /// Fetched in Awake, so Awake must have run before any Show or button method is called.
    /// </summary>
    Animator animator;

    /// <summary>
    /// State names on layer 0; each show/hide pair must match a state in the attached Animator
    /// controller, because IsName and CrossFade look states up by these strings.
    /// </summary>
    [SerializeField]
    string showClaimRewardStr;

    [SerializeField]
    string hideClaimRewardStr;

    [SerializeField]
    string showClaimSuccessStr;

    [SerializeField]
    string hideClaimSuccessStr;

    [SerializeField]
    string showTimeToRewardStr;

    [SerializeField]
    string hideTimeToRewardStr;

    [SerializeField]
    string showRewardNotAvailableStr;

    [SerializeField]
    string hideRewardNotAvailableStr;

    [SerializeField]
    string showRefreshStr;

    [SerializeField]
    string hideRefreshStr;

    /// <summary>
    /// Countdown remaining, set by ShowTimeToReward and decremented with borrowing by TimeToReward.
    /// </summary>
    int days;
    int hours;
    int minutes;
    int seconds;

    REWARD_CALLBACK claimRewardCallback;
    REWARD_CALLBACK timeToRewardOkCallback;
    REWARD_CALLBACK rewardNotAvailableOkCallback;

    /// <summary>
    /// Guards StartTimer so repeated ShowTimeToReward calls schedule a single repeating invoke; a
    /// second schedule would tick the countdown twice per second.
    /// </summary>
    bool timeRunning = false;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void ShowClaimReward(int coins, REWARD_CALLBACK callback)
    {
        // Stops the countdown so TimeToReward no longer rewrites the timer text while this panel
        // is shown.
        CancelTimer();

        rewardClaimText.text = "Congratulations\n You got <color=yellow>" + coins + "</color> coins reward!";
        claimRewardCallback = callback;

        // A panel is snapped to hide (duration 0) only if it is currently in its show state on
        // layer 0; the new panel then fades in with duration 1.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showTimeToRewardStr))
            animator.CrossFade(hideTimeToRewardStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimSuccessStr))
            animator.CrossFade(hideClaimSuccessStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showRewardNotAvailableStr))
            animator.CrossFade(hideRewardNotAvailableStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showRefreshStr))
            animator.CrossFade(hideRefreshStr, 0);

        animator.CrossFade(showClaimRewardStr, 1);
    }

    public void ShowTimeToReward(int days, int hours, int minutes, int seconds, REWARD_CALLBACK callback)
    {
        this.days = days;
        this.hours = hours;
        this.minutes = minutes;
        this.seconds = seconds;

        rewardTimerText.text = "NEXT REWARD";

        // If the countdown is already running, it keeps going with the values stored above.
        StartTimer();

        timeToRewardOkCallback = callback;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimRewardStr))
            animator.CrossFade(hideClaimRewardStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimSuccessStr))
            animator.CrossFade(hideClaimSuccessStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showRewardNotAvailableStr))
            animator.CrossFade(hideRewardNotAvailableStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showRefreshStr))
            animator.CrossFade(hideRefreshStr, 0);

        animator.CrossFade(showTimeToRewardStr, 1);
    }

    public void ShowRewardNotAvailable(REWARD_CALLBACK callback)
    {
        CancelTimer();

        rewardNotAvailableOkCallback = callback;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimRewardStr))
            animator.CrossFade(hideClaimRewardStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimSuccessStr))
            animator.CrossFade(hideClaimSuccessStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showTimeToRewardStr))
            animator.CrossFade(hideTimeToRewardStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showRefreshStr))
            animator.CrossFade(hideRefreshStr, 0);

        animator.CrossFade(showRewardNotAvailableStr, 1);
    }

    void StartTimer()
    {
        // InvokeRepeating refers to TimeToReward by name, so renaming that method stops the
        // countdown without a compile error; the first tick comes one second after this call.
        if (!timeRunning)
        {
            InvokeRepeating("TimeToReward", 1.0f, 1.0f);
            timeRunning = true;
        }
    }

    void CancelTimer()
    {
        CancelInvoke("TimeToReward");
        timeRunning = false;
    }

    public void ShowLoading()
    {
        CancelTimer();

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimRewardStr))
            animator.CrossFade(hideClaimRewardStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimSuccessStr))
            animator.CrossFade(hideClaimSuccessStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showTimeToRewardStr))
            animator.CrossFade(hideTimeToRewardStr, 0);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showRewardNotAvailableStr))
            animator.CrossFade(hideRewardNotAvailableStr, 0);

        animator.CrossFade(showRefreshStr, 1);
    }

    /// <summary>
    /// Moves from the claim panel to the success panel without running claimRewardCallback, which
    /// runs later in OnClaimSuccessSelected.
    /// </summary>
    public void OnClaimRewardSelected()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName(showClaimRewardStr))
            animator.CrossFade(hideClaimRewardStr, 0);

        animator.CrossFade(showClaimSuccessStr, 1);
    }

    public void OnClaimSuccessSelected()
    {
        // Hides the success panel whichever state is current, before handing control to the
        // callback.
        animator.CrossFade(hideClaimSuccessStr, 0);

        if (claimRewardCallback != null)
            claimRewardCallback();
    }

    public void OnTimeToRewardOkSelected()
    {
        // The countdown is stopped before the callback runs, whatever the callback then shows.
        CancelTimer();

        if (timeToRewardOkCallback != null)
            timeToRewardOkCallback();
    }

    public void RewardNotAvailableOkSelected()
    {
        if (rewardNotAvailableOkCallback != null)
            rewardNotAvailableOkCallback();
    }

    void TimeToReward()
    {
        // Borrowing cascades: from 0 days 1:00:00 one tick gives 0:59:59. From 0 days 0:00:00
        // every unit underflows and days reaches -1, so the countdown stops with days, minutes and
        // seconds set to 0 and the text left unchanged.
        timeRunning = true;

        seconds--;
        if (seconds < 0)
        {
            seconds = 59;
            minutes--;
            if (minutes < 0)
            {
                minutes = 59;
                hours--;
                if (hours < 0)
                {
                    hours = 23;
                    days--;
                    if (days < 0)
                    {
                        days = minutes = seconds = 0;
                        CancelTimer();
                        return;
                    }
                }
            }
        }

        // Days appear only when above zero, and fields are not zero-padded, so 0 days 1:05:09
        // renders as 1:5:9 in yellow under NEXT REWARD.
        string s = "NEXT REWARD\n<color=yellow>";
        if (days > 0)
            s += days + " days ";
        s += hours + ":" + minutes + ":" + seconds + "</color>";
        rewardTimerText.text = s;
    }
}
