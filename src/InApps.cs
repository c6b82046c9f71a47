/*
 * Forwards UI purchase calls to the InAppPurchases component on the object tagged InApps, which
 * Start finds. Each method passes its argument straight through, so none can run usefully before
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class InApps : MonoBehaviour {

	public InAppPurchases inAppHandler;
	public PurchaseVehicle vehicleDealer;
	public FreeRoamSelect freeRoam;
	public AudioSource source;	
	public GameObject purchasingCover;

	void Start () {
		inAppHandler = GameObject.FindGameObjectWithTag ("InApps").GetComponent<InAppPurchases>();
	}

	public void BuyConsumable (int id)
	{
		inAppHandler.BuyConsumable (id);
	}
	public void BuyNonConsumable (int id)
	{
		inAppHandler.BuyNonConsumable (id);
	}
	public void BuyTruck (int truck)
	{
		inAppHandler.BuyTruck (truck);
	}

	public void AwardPurchase (int i) {
		inAppHandler.AwardPurchase (i);
	}

	public void RestorePurchases () {
		inAppHandler.RestorePurchases ();
	}
}
