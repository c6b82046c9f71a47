/*
 * Shows Unity Ads placements on request and blocks further requests for 15 seconds after each
 * show. A finished rewarded video adds rewardAmount to the saved count that rewardType selects.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads : MonoBehaviour {

	public int rewardType;
	public int rewardAmount;

	/// <summary>
	/// Reset by the delayed SetClick, or at once when a rewarded video finishes.
	/// </summary>
	bool canClick = true;

    public void ShowAd()
    {
		if (canClick) {
			if (Advertisement.IsReady ("video")) {
				Advertisement.Show ("video");
				canClick = false;
				Invoke ("SetClick", 15);
			} else {
				print ("ad not ready");
			}
		}
    }

    public void ShowVideoAd()
    {
		if (canClick) {
			if (Advertisement.IsReady ("rewardedVideo")) {
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideo", options);
				canClick = false;
				Invoke ("SetClick", 15);
			} else {
				print ("ad not ready");
			}
		}

    }
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {

			// Any rewardType other than 0 or 1 grants nothing.
			if (rewardType == 0) {
				PlayerPrefs.SetInt ("Money", PlayerPrefs.GetInt ("Money") + rewardAmount);
			} else if (rewardType == 1) {
				PlayerPrefs.SetInt ("Rewinds", PlayerPrefs.GetInt ("Rewinds") + rewardAmount);
			}
			canClick = true;
        }
    }

	void SetClick()
    {
        canClick = true;
    }

}
