/*
 * Drives the garage's truck picker. SelectVehicle steps through the owned trucks in
 * trucks.upgrades plus one extra purchase slot at index Count. It stores the pick in the
 * SelectedVehicle pref and updates the labels, arrows and dealer icon. SetStats is a coroutine
 * that grows the bar widths toward the selected truck's stats. EnableSellMenu prices the selected
 * truck, and SellYes pays that price out, removes the truck, saves and runs the picker again. The
 * make label doubles as state: while it reads "Purchase", the picker treats the purchase slot as
 * current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Garage : MonoBehaviour {

	public MenuTransition transition;
	public GameObject truckBase;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject buttonBlocker;
	public Image dealerIcon;

	public Image powerMeter;
	public Image speedMeter;
	public Image powerUpgradeMeter;
	public Image speedUpgradeMeter;
	public Image sellMenu;

	public GetTruckParts trucks;
	public Text make;
	public Text model;
	public Text sellPrice;
	public EditVehicle editVehicle;

	public float statAnimSpeed;

	public PurchaseVehicle dealer;

	bool disabling;

	bool canChange = true;

	float priceToSell;
	/// <summary>
	/// Reopening on the purchase slot steps left onto the last truck, or stays on the slot if none
	/// are owned; otherwise direction 0 only redraws the current pick. The blocker covers the
	/// buttons only while no trucks are owned.
	/// </summary>
	void OnEnable(){
		disabling = false;
		if(make.text == "Purchase"){
			SelectVehicle(-1);
		}else{
			SelectVehicle(0);
		}
		if(trucks.upgrades.Count == 0){
			buttonBlocker.SetActive(true);
		}else{
			buttonBlocker.SetActive(false);
		}
	}
	/// <summary>
	/// disabling tells SelectVehicle not to start coroutines or transitions while the object goes
	/// inactive. If the purchase slot was showing, the icon is hidden directly and the picker steps
	/// back one.
	/// </summary>
	void OnDisable(){
		disabling = true;
		// Going inactive stops a running stat animation, so the next SetStats may start afresh.
		animating = false;
		if(buttonBlocker.activeSelf){
			dealerIcon.gameObject.SetActive(false);
			SelectVehicle(-1);
		}
	}
	public void EnableSellMenu(bool sell){
		StartCoroutine(transition.MenuSetActive(sell,sellMenu));
		// Example: a base price of 1000 plus a 200 shock upgrade gives 1200, and 1200 times 0.7 is
		// 840 offered. The base is afterInAppCost for trucks bought in-app, and rims add one flat
		// price at any level.
		if(sell){
			int selected = PlayerPrefs.GetInt("SelectedVehicle");
			TruckUpgrades temp = trucks.upgrades[selected];
			if(PlayerPrefs.GetInt("PurchasedTruck"+temp.vehicleType) == 1){
				priceToSell = dealer.afterInAppCost;
			}else{
				priceToSell = trucks.Bodies[temp.vehicleType].GetComponent<TruckStats>().price;
			}
			if(temp.suspension > 0){
				priceToSell += editVehicle.shockPrices[temp.suspension];
			}
			if(temp.tires > 0){
				priceToSell += editVehicle.tirePrices[temp.tires];
			}
			if(temp.rims > 0){
				priceToSell += editVehicle.cheapRimPrice;
			}
			if(temp.engine > 0){
				priceToSell += editVehicle.enginePrices[temp.engine];
			}
			priceToSell *= 0.7f;
			priceToSell = Mathf.RoundToInt(priceToSell);
			sellPrice.text = priceToSell.ToString();
		}
	}
	public void SellYes(){
		// priceToSell is already rounded, so CeilToInt adds it unchanged.
		PlayerPrefs.SetInt("Money",PlayerPrefs.GetInt("Money") + Mathf.CeilToInt(priceToSell));
		StartCoroutine(transition.MenuSetActive(false,sellMenu));
		int selected = PlayerPrefs.GetInt("SelectedVehicle");

		// SelectedVehicle is moved back one so it still points inside the shortened list; selling
		// truck 0 keeps 0 while trucks remain, and gives -1 when none are left.
		trucks.upgrades.RemoveAt(selected);
		PlayerPrefs.SetInt("SelectedVehicle",selected == 0 && trucks.upgrades.Count > 0 ? 0 : selected-1);
		if(trucks.upgrades.Count == 0){
			truckBase.SetActive(false);
		}else{
			trucks.GetParts();
		}
		trucks.saveTrucks();
		StartCoroutine(SetStats());
		// With nothing left, stepping right clamps to the purchase slot and shows the dealer icon;
		// else the labels show the truck now selected.
		if(trucks.upgrades.Count == 0){
			SelectVehicle(1);
		}else{
			SelectVehicle(0);
		}
	}

	/// <summary>
	/// direction is -1, 0 or +1. Calls are ignored while canChange is false, which lasts 0.6 s
	/// after each change.
	/// </summary>
	public void SelectVehicle(int direction){
		if(canChange){
			int numVehicle = PlayerPrefs.GetInt("SelectedVehicle");
			if(make.text == "Purchase"){
				numVehicle = trucks.upgrades.Count;
			}
			numVehicle += direction;
			// Clamping to Count lets index Count act as the purchase slot. Example: with 3 trucks
			// and 2 selected, direction +1 gives 3, the purchase slot, and SelectedVehicle is left
			// at 2.
			numVehicle = Mathf.Clamp(numVehicle,0,trucks.upgrades.Count);

			if(numVehicle <= 0){
				leftButton.SetActive(false);
			}else{
				leftButton.SetActive(true);
			}
			if(numVehicle == trucks.upgrades.Count){
				rightButton.SetActive(false);
				if(numVehicle != 0){
					leftButton.SetActive(true);
				}
				truckBase.SetActive(false);
				if(!disabling){
					StartCoroutine(transition.MenuSetActive(true,dealerIcon));
				}
				make.text = "Purchase";
				model.text = "Vehicle";
				buttonBlocker.SetActive(true);
			}else{
				PlayerPrefs.SetInt("SelectedVehicle",numVehicle);
				truckBase.SetActive(true);
				if(dealerIcon.gameObject.activeSelf && !disabling){
					StartCoroutine(transition.MenuSetActive(false,dealerIcon));
				}
				rightButton.SetActive(true);
				int truck = trucks.upgrades[numVehicle].vehicleType;
				make.text = trucks.Bodies[truck].GetComponent<TruckStats>().manufacturer;
				model.text = trucks.Bodies[truck].GetComponent<TruckStats>().name;
				// Direction 0 redraws the current truck, whose parts are taken as already loaded.
				if(direction!=0){
					trucks.GetParts();
				}
				if(!disabling){
					StartCoroutine(SetStats());
					buttonBlocker.SetActive(false);
					canChange = false;
					Invoke("SetChange",0.6f);
				}
			}
		}
	}
	float speed;
	float power;

	float speedU;
	float powerU;

	bool animating;
	void SetChange(){
		canChange = true;
	}
	/// <summary>
	/// A call made while a run is active does nothing, but the running loop rereads the trucks'
	/// stats every frame, so it retargets to the new truck. The fields keep their values between
	/// runs, so the bars grow or shrink from their last widths.
	/// </summary>
	IEnumerator SetStats(){
		if(animating){
			yield break;
		}
		animating = true;
		Vector2 speedDelta = speedMeter.rectTransform.sizeDelta;
		Vector2 powerDelta = powerMeter.rectTransform.sizeDelta;
		// The targets are baseSpeed/1.5 and baseForce/4 wide; for example, baseSpeed 150 gives a
		// bar 100 wide. The loop ends once all four values are within 0.5 of their targets.
		while(Mathf.Abs(speed - trucks.baseSpeed/1.5f) > 0.5f || Mathf.Abs(speedU - trucks.upgradeSpeed/1.5f) > 0.5f || Mathf.Abs(power - trucks.baseForce/4f) > 0.5f || Mathf.Abs(powerU - trucks.upgradeForce/4f) > 0.5f){
			speed = Mathf.MoveTowards(speed,trucks.baseSpeed/1.5f,Time.deltaTime * (statAnimSpeed));
			power = Mathf.MoveTowards(power,trucks.baseForce/4f,Time.deltaTime * (statAnimSpeed));
			speedU = Mathf.MoveTowards(speedU,trucks.upgradeSpeed/1.5f,Time.deltaTime * (statAnimSpeed));
			powerU = Mathf.MoveTowards(powerU,trucks.upgradeForce/4f,Time.deltaTime * (statAnimSpeed));
			
			powerMeter.rectTransform.sizeDelta = new Vector2(power,powerDelta.y);
			speedMeter.rectTransform.sizeDelta = new Vector2(speed,speedDelta.y);
			// Upgrade bars are drawn base plus upgrade wide, so they reach past the base bar by
			// the upgrade amount.
			powerUpgradeMeter.rectTransform.sizeDelta = new Vector2(power+powerU,powerDelta.y);
			speedUpgradeMeter.rectTransform.sizeDelta = new Vector2(speed+speedU,speedDelta.y);
			yield return null;
		}
		animating = false;
	}
}
