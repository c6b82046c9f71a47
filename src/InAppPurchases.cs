using UnityEngine;
using Billing;

/// <summary>
/// Asks the store's billing service for purchases and gives what was paid for. Lives on the object
/// tagged "InApps", kept across scenes; the InApps of the scene shown passes the menu buttons on.
/// Products are "consumable"+id, "map"+id and "truck"+id.
/// </summary>
public class InAppPurchases : MonoBehaviour {

	// Reward i: kind (0 coins to "Money", 1 rewinds to "Rewinds", as Ads' rewardType) and amount.
	public int[] rewardTypes;
	public int[] rewardAmounts;

	InApps inApps;

	void Awake () {
		// The menu brings a new copy each time it loads: only the first one stays.
		if (GameObject.FindGameObjectsWithTag ("InApps").Length > 1) {
			DestroyImmediate (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
	}

	public void BuyConsumable (int id) {
		Buy ("consumable" + id, delegate {
			AwardPurchase (id);
		});
	}

	// Non-consumables are the free roam maps.
	public void BuyNonConsumable (int id) {
		Buy ("map" + id, delegate {
			PlayerPrefs.SetInt ("PurchasedMap" + id, 1);
			inApps.freeRoam.UpdateCovers ();
		});
	}

	public void BuyTruck (int truck) {
		Buy ("truck" + truck, delegate {
			inApps.vehicleDealer.InAppPurchaseTruck (truck);
		});
	}

	void Buy (string product, System.Action give) {
		inApps = FindObjectOfType<InApps> ();
		inApps.purchasingCover.SetActive (true);
		BillingService.Purchase (product, delegate (bool paid) {
			inApps.purchasingCover.SetActive (false);
			if (paid) {
				give ();
				// EndlessStuff and LevelComplete show no more ads once this is set.
				PlayerPrefs.SetInt ("MadePurchase", 1);
				inApps.source.Play ();
			}
		});
	}

	public void AwardPurchase (int i) {
		if (rewardTypes [i] == 0) {
			PlayerPrefs.SetInt ("Money", PlayerPrefs.GetInt ("Money") + rewardAmounts [i]);
		} else {
			PlayerPrefs.SetInt ("Rewinds", PlayerPrefs.GetInt ("Rewinds") + rewardAmounts [i]);
		}
	}

	public void RestorePurchases () {
		BillingService.Restore (delegate (string[] owned) {
			foreach (string product in owned) {
				if (product.StartsWith ("map")) {
					PlayerPrefs.SetInt ("PurchasedMap" + product.Substring (3), 1);
				}
			}
			FindObjectOfType<InApps> ().freeRoam.UpdateCovers ();
		});
	}
}
