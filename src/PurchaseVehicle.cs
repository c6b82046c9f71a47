/*
 * Runs the dealer. Entering fades to black, swaps the barn for the dealer and appends a
 * placeholder entry to trucks.upgrades at index dealerVehicle. ChangeTruck then cycles the
 * placeholder's vehicle type through the bodies in price order. Buying with coins or in-app sets
 * SelectedVehicle to dealerVehicle. Leaving through Back or CheckDealer removes the placeholder
 * unless it was bought, saves, and restores the barn, so SelectedVehicle doubles as the bought
 * marker. canChange and SetChange debounce input as in Garage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PurchaseVehicle : MonoBehaviour {

	public MenuTransition transition;
	public MainMenuHandler mainHandler;

	public Image fadeToBlack;
	public Image vehiclePurchase;
	public Image vehicleSelect;
	public Image buyMoreCoins;

	public GameObject barn;
	public GameObject dealer;
	public GameObject truckBase;

	public GetTruckParts trucks;

	public Text model;
	public Text brand;
	public Text cost;
	public Text realCost;
	public GameObject inAppButton;

	public int[] vehicleOrder;

	int currentSelection;
	int dealerVehicle;

	public InApps inApps;
	public int afterInAppCost;

	public Garage garageScript;

	public Image powerMeter;
	public Image speedMeter;

	float speed;
	float power;

	bool canChange = true;

	/// <summary>
	/// Orders body indices by ascending price: each pass picks the cheapest body priced above the
	/// previous pick. Example: prices 500, 100 and 300 give the order 1, 2, 0.
	/// </summary>
	void Start(){
		vehicleOrder = new int[trucks.Bodies.Length];
		for(int i = 0; i < vehicleOrder.Length;i++){
			vehicleOrder[i] = i;
		}
		int lastPrice = 0;
		for(int i = 0;i < vehicleOrder.Length;i++){
			int price = 1000000000;
			for(int j = 0;j < vehicleOrder.Length;j++){
				TruckStats stats = trucks.Bodies[j].GetComponent<TruckStats>();
				if(stats.price < price && stats.price > lastPrice){
					vehicleOrder[i] = j;
					price = stats.price;
				}
			}
			lastPrice = price;
		}
	}
	/// <summary>
	/// The dealer appears 0.2 s after the fade to black's set duration.
	/// </summary>
	void OnEnable(){
		StartCoroutine(transition.MenuSetActive(true,fadeToBlack));
		Invoke("EnableDealer",transition.transitionSpeed+0.2f);
	}
	void EnableDealer(){
		barn.SetActive(false);
		dealer.SetActive(true);
		LoadTruck();
		StartCoroutine(transition.MenuSetActive(false,fadeToBlack));
		canChange = true;
	}
	public void Back(){
		canChange = false;
		StartCoroutine(transition.MenuSetActive(true,fadeToBlack));
		Invoke("DisableDealer",transition.transitionSpeed+0.2f);
	}
	/// <summary>
	/// A placeholder the player did not buy is removed; a bought one stays as the newest owned
	/// truck.
	/// </summary>
	void DisableDealer(){
		int selectedTruck = PlayerPrefs.GetInt("SelectedVehicle");
		if(selectedTruck != dealerVehicle){
			trucks.upgrades.RemoveAt(dealerVehicle);
		}
		trucks.saveTrucks();
		trucks.dealer = false;
		if(trucks.upgrades.Count>0){
			trucks.GetParts();
		}
		barn.SetActive(true);
		dealer.SetActive(false);
		vehicleSelect.gameObject.SetActive(true);
		StartCoroutine(transition.MenuSetActive(false,fadeToBlack));
		mainHandler.SwitchMenus(vehicleSelect);
	}


	void LoadTruck(){
		currentSelection = 0;
		// The placeholder goes at the end, so its index is the old Count and the owned indices
		// below it are unchanged.
		dealerVehicle = trucks.upgrades.Count;
		trucks.upgrades.Add(new TruckUpgrades());
		truckBase.SetActive(true);
		SetInfo(trucks.upgrades[dealerVehicle].vehicleType);
		trucks.selectTruck = dealerVehicle;
		trucks.dealer = true;
		trucks.GetParts();
		StartCoroutine(SetStats());
	}
	public void CallInAppPurchase(){
		inApps.BuyTruck(trucks.upgrades[dealerVehicle].vehicleType);
	}
	public void InAppPurchaseTruck(int truckToBuy){
		// When called with the dealer closed there is no placeholder, so one is appended here and
		// kept as an owned truck.
		if(!gameObject.activeSelf){//First time buy, call it from main menu script
			dealerVehicle = trucks.upgrades.Count;
			trucks.upgrades.Add(new TruckUpgrades());
			truckBase.SetActive(true);
			trucks.upgrades[dealerVehicle] = new TruckUpgrades();
		}
		trucks.selectTruck = dealerVehicle;
		trucks.upgrades[dealerVehicle].vehicleType = truckToBuy;
		if(gameObject.activeSelf){
			trucks.GetParts();
		}
		canChange = false;
		PlayerPrefs.SetInt("SelectedVehicle",dealerVehicle);
		// With the dealer open, Back removes nothing because SelectedVehicle now equals
		// dealerVehicle; with it closed, the trucks are saved at once.
		if(gameObject.activeSelf){
			Back();//calls the switch menus
		}else{//Returning to vehicle select at first time purchase insert in there
			trucks.saveTrucks();
			trucks.GetParts();
		}
		// This flag makes the dealer and the sell menu price this body at afterInAppCost from then
		// on.
		PlayerPrefs.SetInt("PurchasedTruck"+truckToBuy,1);
	}

	/// <summary>
	/// Wraps around both ends of the price order; for example, moving left from 0 goes to the
	/// dearest body.
	/// </summary>
	public void ChangeTruck(int move){
		if(canChange){
			currentSelection+= move;
			if(currentSelection < 0){
				currentSelection = trucks.Bodies.Length-1;
			}else if(currentSelection > trucks.Bodies.Length-1){
				currentSelection = 0;
			}
			// A fresh TruckUpgrades drops any upgrades left from the previous body.
			trucks.upgrades[dealerVehicle] = new TruckUpgrades();
			trucks.upgrades[dealerVehicle].vehicleType = vehicleOrder[currentSelection];
			SetInfo(vehicleOrder[currentSelection]);
			trucks.GetParts();
			StartCoroutine(SetStats());
			canChange = false;
			Invoke("SetChange",0.6f);
		}
	}
	void SetChange(){
		canChange = true;
	}
	public void PurchaseTruck(){
		int temp = trucks.upgrades[dealerVehicle].vehicleType;
		int priceToPay = trucks.Bodies[temp].GetComponent<TruckStats>().price;
		if(PlayerPrefs.GetInt("PurchasedTruck"+temp) == 1){
			priceToPay = afterInAppCost;
		}
		if(PlayerPrefs.GetInt("Money") >= priceToPay){
			// A pending SetChange would otherwise re-enable the buttons during the fade out.
			CancelInvoke("SetChange");
			canChange = false;
			PlayerPrefs.SetInt("Money",PlayerPrefs.GetInt("Money")-priceToPay);
			PlayerPrefs.SetInt("SelectedVehicle",dealerVehicle);
			Back();
		}else{
			NotEnoughMoneys();
		}
	}
	/// <summary>
	/// The in-app button shows only for bodies that have a real-money cost and were not yet bought
	/// that way.
	/// </summary>
	void SetInfo(int temp){
		brand.text = trucks.Bodies[temp].GetComponent<TruckStats>().manufacturer;
		model.text = trucks.Bodies[temp].GetComponent<TruckStats>().name;
		realCost.text = trucks.Bodies[temp].GetComponent<TruckStats>().realCost.ToString();
		if(trucks.Bodies[temp].GetComponent<TruckStats>().realCost == 0){
			inAppButton.SetActive(false);
		}else{
			inAppButton.SetActive(true);
		}
		if(PlayerPrefs.GetInt("PurchasedTruck"+temp) == 1){
			cost.text = afterInAppCost.ToString();
			inAppButton.SetActive(false);
		}else{
			cost.text = trucks.Bodies[temp].GetComponent<TruckStats>().price.ToString();
		}
	}
	bool animating;
	/// <summary>
	/// The same guarded, retargeting bar animation as Garage.SetStats, without the upgrade bars and
	/// using Garage's speed.
	/// </summary>
	IEnumerator SetStats(){
		if(animating){
			yield break;
		}
		animating = true;
		Vector2 speedDelta = speedMeter.rectTransform.sizeDelta;
		Vector2 powerDelta = powerMeter.rectTransform.sizeDelta;
		while(Mathf.Abs(speed - trucks.baseSpeed/1.5f) > 0.5f || Mathf.Abs(power - trucks.baseForce/4f) > 0.5f){
			speed = Mathf.MoveTowards(speed,trucks.baseSpeed/1.5f,Time.deltaTime * (garageScript.statAnimSpeed));
			power = Mathf.MoveTowards(power,trucks.baseForce/4f,Time.deltaTime * (garageScript.statAnimSpeed));
			
			powerMeter.rectTransform.sizeDelta = new Vector2(power,powerDelta.y);
			speedMeter.rectTransform.sizeDelta = new Vector2(speed,speedDelta.y);
			yield return null;
		}
		animating = false;
	}
	void NotEnoughMoneys(){
		StartCoroutine(transition.MenuSetActive(true,buyMoreCoins));
	}

	/// <summary>
	/// Leaves the dealer at once, without first fading to black, and leaves the vehicle select menu
	/// hidden.
	/// </summary>
	public void CheckDealer(){//Disables the dealer ONLY when the dealer is active
		if(gameObject.activeSelf){
			DisableDealerCoins();
		}
	}
	void DisableDealerCoins(){
		// Uses the same keep-or-remove rule as DisableDealer.
		int selectedTruck = PlayerPrefs.GetInt("SelectedVehicle");
		print(selectedTruck + " : "+ dealerVehicle);
		if(selectedTruck != dealerVehicle){//Check if purchased at first purchase
			trucks.upgrades.RemoveAt(dealerVehicle);
		}
		trucks.saveTrucks();
		trucks.dealer = false;
		trucks.GetParts();
		barn.SetActive(true);
		dealer.SetActive(false);
		vehicleSelect.gameObject.SetActive(false);
		StartCoroutine(transition.MenuSetActive(false,fadeToBlack));
	}
}
