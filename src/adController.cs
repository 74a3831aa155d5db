/*
 * Drives interstitial and rewarded video ads through the Heyzap SDK, reachable through the static
 * current set in Awake. An interstitial shows only when timeCheck is true, which Invoke sets after
 * a delay: 60 seconds after start and 120 after each interstitial or completed reward. A completed
 * rewarded video restarts the game through GameManager.StartGame(true).
 */
using UnityEngine;
using UnityEngine.UI;

public class adController : MonoBehaviour
{

	[HideInInspector]
	public static adController current;
	int gameStartCounter;

	[HideInInspector]
	public bool timeCheck;
	int startGameDelayTime = 60;
	int ad2adDelayTime = 120;
	int afterIncentivizedDelay = 120;
	int afterIncentivizedDelayForIncentivized = 120;

	[HideInInspector]
	public bool timeCheckForIncentivized = true;
	[HideInInspector]
	public bool showAds = true;

	void Awake()
	{
		current = this;
	}

	// Use this for initialization
	void Start()
	{
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID" , Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
		timeCheckStart (startGameDelayTime);
		// Matches the state strings the SDK reports; completion, an incomplete result and a newly
		// available ad all re-enable the video button, and only completion grants the reward.
		Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
			if (adState.Equals("incentivized_result_complete")) {
				onIncentivizedAdSuccess ();
				GameManager.instance.guiManager.SetVideoButton (true);
			}
			if (adState.Equals("incentivized_result_incomplete")) {
				GameManager.instance.guiManager.SetVideoButton (true);
			}
			if (adState.Equals ("available")) {
				GameManager.instance.guiManager.SetVideoButton (true);
			}
		};
		timeCheckForIncentivized = true;//just in case
		Heyzap.HZIncentivizedAd.SetDisplayListener( listener );

		fetchIncentivizedAd ();
	}

	public void onGameStart()
	{
	}

	public void timeCheckStart(int delayTime)
	{
		timeCheck = false;
		// Cancelling first means only the latest delay counts, so an older pending timer cannot
		// open the window early.
		CancelInvoke("timeCheckActivate");
		Invoke("timeCheckActivate", delayTime);
	}

	public void timeCheckStartForIncentivized(int delayTime)
	{
		timeCheckForIncentivized = true;
	}

	void timeCheckActivate()
	{
		timeCheck = true;
	}

	void timeCheckActivateForIncentivized()
	{
		timeCheckForIncentivized = true;
	}

	public void showAd()
	{
		if (timeCheck)
		{
			Heyzap.HZInterstitialAd.Show();
			timeCheckStart(ad2adDelayTime);
		}
	}

	public void fetchIncentivizedAd()
	{
		// Fetches only when no rewarded ad is ready.
		if (!Heyzap.HZIncentivizedAd.IsAvailable()) {
			Heyzap.HZIncentivizedAd.Fetch();
		}
	}

	public bool isIncentivizedAvailable()
	{
		return Heyzap.HZIncentivizedAd.IsAvailable ();
	}

	public void showIncentivizedAd()
	{
		if (Heyzap.HZIncentivizedAd.IsAvailable())
		{
			// The button stays disabled while the video plays until the listener turns it back on.
			GameManager.instance.guiManager.SetVideoButton (false);
			Heyzap.HZIncentivizedAd.Show();
		}
	}

	public void onIncentivizedAdSuccess()
	{
		timeCheckStart(afterIncentivizedDelay);
		GameManager.instance.StartGame (true);
	}

	public void TestHeyzap(){
		Debug.Log ("test heyzap");
		Heyzap.HeyzapAds.ShowMediationTestSuite (); 
	}
}
