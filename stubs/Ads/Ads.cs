// Stand-in for the ad SDKs' example scripts (an interstitial ad network and a mobile banner ad
// network). Written for this project, from the game's calls only; it shows no ads.
using System.Collections;
using UnityEngine;

public class ChartboostExample : MonoBehaviour {
	public IEnumerator ShowInterstitial() {
		Debug.Log("Ads stand-in: an interstitial ad would show now");
		yield break;
	}
}

public class GoogleMobileAdsDemoScript : MonoBehaviour {
}
