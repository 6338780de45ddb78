/*
 * Plays rewarded video ads through two SDKs. Heyzap path: Start registers a listener that, when an
 * incentivized ad completes, grants the reward selected by the "RewardVideoReward" PlayerPrefs
 * value through the scene's GameManager. Unity Ads path: the callback overloads store their
 * actions in fields, and Advertisement.Show reports its result to OnVideoCompleted(ShowResult),
 * which calls them.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using Heyzap;

public class VideoAdHandler : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable, so it refers to the most recently enabled handler.
	/// </summary>
	public static VideoAdHandler instance;
	System.Action callBack;
	System.Action failedCallBack;
	// Use this for initialization
	void OnEnable()
	{
		instance = this;
	}
	void Start()
	{
		HZIncentivizedAd.AdDisplayListener listener = (String adState, String adTag) => {

			if (adState.Equals("incentivized_result_complete"))
			{
				Debug.Log("Reward video Completed");

				// The reward kind must be written to PlayerPrefs before the ad is shown; values
				// other than 1, 2 or 3 grant nothing.
				if(PlayerPrefs.GetInt("RewardVideoReward") == 1)//vendingmachineskin
				{
					PlayerPrefs.SetInt("VendingMachineSkin_" + FindObjectOfType<GameManager>().SelectedMaterial + "_Unlocked",1);
					FindObjectOfType<GameManager>().SelectOrUnlockVendingMachineSkin(FindObjectOfType<GameManager>().SelectedMaterial);
					FindObjectOfType<GameManager>().CloseSkinsMenu();

				}
				if(PlayerPrefs.GetInt("RewardVideoReward") == 2)//Money
				{
					FindObjectOfType<GameManager>().AddMoney(9999);
					FindObjectOfType<GameManager>().tutorialint = 0;
					FindObjectOfType<GameManager>().NextTutorial();
				}
				if(PlayerPrefs.GetInt("RewardVideoReward") == 3)//Currency
				{

					PlayerPrefs.SetInt("Currency_" + FindObjectOfType<GameManager>().SelectedCurrency + "_Unlocked",1);
					FindObjectOfType<GameManager>().SelectOrUnlockCurrency(FindObjectOfType<GameManager>().SelectedCurrency);
					FindObjectOfType<GameManager>().CloseCurrencyMenu();

				}
			}

			if (adState.Equals("incentivized_result_incomplete"))
			{

			}
		};

		HZIncentivizedAd.SetDisplayListener(listener);
	}

	public void ShowAdvertisement()
	{
		if (HZIncentivizedAd.IsAvailable())
		{
			HZIncentivizedAd.Show();
		}
		// Fetch runs whether or not an ad was shown, so a later call may find one ready.
		HZIncentivizedAd.Fetch();
	}

	public void ShowAdvertisement(System.Action cb)
	{
		// This overload does not touch failedCallBack, which keeps any value from an earlier
		// two-argument call.
		callBack = cb;
		var options = new ShowOptions
		{
			resultCallback = OnVideoCompleted
		};
		Advertisement.Show("rewardedVideo", options);
	}
	public void ShowAdvertisement(System.Action cb, System.Action failed)
	{
		callBack = cb;
		failedCallBack = failed;
		var options = new ShowOptions
		{
			resultCallback = OnVideoCompleted
		};
		Advertisement.Show("rewardedVideo", options);
	}

	void OnVideoCompleted()
	{
		if (callBack != null)
			callBack.Invoke();
	}
	void OnVideoFailed()
	{
		if (failedCallBack != null)
			failedCallBack.Invoke();
	}

	private void OnVideoCompleted(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Failed:
				OnVideoFailed();
				break;
			// A skipped video invokes neither callback.
			case ShowResult.Skipped:
				break;
			case ShowResult.Finished:
				OnVideoCompleted();
				break;
		}
	}
}
