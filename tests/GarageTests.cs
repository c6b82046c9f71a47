/*
 * Drives the garage, dealer, vehicle editor and photo booth through typed command lines, then
 * checks coins, the stored selection and the texts on screen. Each test builds its state with the
 * Game helpers, mostly BuyTruck, and then uses the short wrappers below. Each wrapper presses a
 * method on a named menu object and waits a fixed time, so the menu animations end before the
 * asserts read the UI. Money and Selected read PlayerPrefs, and Parts reads the truck's upgrade
 * list, so the checks look at stored values and not only at the screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 5, 6, 7 and 19: garage, dealer, vehicle editor, sharing and the photo booth. The player starts with 10000
// coins; the dealer shows the Scout (5000) first; part prices are MainScene's.
public class GarageTests : Game {
	/// <summary>
	/// upgrades is indexed by garage slot: the tests read upgrades[0] and upgrades[1] once one or
	/// two trucks are bought.
	/// </summary>
	static GetTruckParts Parts => Find<GetTruckParts>("Truck");
	static int Money => PlayerPrefs.GetInt("Money");
	/// <summary>
	/// -1 means the purchase slot is showing and no owned truck is selected, as the first test
	/// shows after its only truck is sold.
	/// </summary>
	static int Selected => PlayerPrefs.GetInt("SelectedVehicle");
	/// <summary>
	/// activeSelf ignores the parents, so an object under a hidden parent still counts as shown.
	/// </summary>
	static bool Shown(string name) => Find(name).activeSelf;

	static void Menu(string name) => Run($"press Canvas MainMenuHandler.SwitchMenus \"@{name}\"", "wait 2");
	/// <summary>
	/// arg is appended as typed, so text and object arguments must carry their own quotes, as in
	/// the calls below.
	/// </summary>
	static void Garage(string call, string arg = "") => Run($"press \"Vehicle Select\" Garage.{call} {arg}", "wait 1");
	static void Dealer(string call, string arg = "") => Run($"press \"Vehicle Purchase\" PurchaseVehicle.{call} {arg}", "wait 0.7");
	static void Edit(string call, string arg = "") => Run($"press \"Vehicle Edit\" EditVehicle.{call} {arg}", "wait 0.6");
	/// <summary>
	/// The method name is spelled as the game spells it, and each category is picked through its
	/// button, named after it plus " Button".
	/// </summary>
	static void Category(string name) => Edit("SelectCatagory", $"\"@{name} Button\"");

	[Fact]
	public void GarageBrowsesOwnedTrucksAndThePurchaseSlotAndSellsAtSeventyPercent() {
		BuyTruck();
		Assert.Equal("Dunmore Scout", Text("Garage Make") + " " + Text("Garage Model"));
		Assert.InRange(Find<Image>("Garage Power").rectTransform.sizeDelta.x, 99.5f, 100.5f);  // power 400 / 4
		Assert.InRange(Find<Image>("Garage Speed").rectTransform.sizeDelta.x, 19.5f, 20.5f);   // speed 30 / 1.5
		// One step past the only truck lands on the purchase slot, which shows the dealer icon and
		// "Purchase" in place of a make.
		Garage("SelectVehicle", "1");
		Assert.Equal("Purchase", Text("Garage Make"));
		Assert.True(Shown("Dealer Icon"));
		Garage("SelectVehicle", "-1");
		Assert.Equal("Scout", Text("Garage Model"));
		// A bare Scout sells for 5000 * 0.7 = 3500.
		Garage("EnableSellMenu", "1");
		Assert.Equal("3500", Text("Sell Price"));
		Garage("SellYes");
		// 10000 - 5000 for the truck + 3500 from the sale = 8500.
		Assert.Equal(8500, Money);
		Assert.Equal(-1, Selected);
		Assert.Equal("Purchase", Text("Garage Make"));
	}

	[Fact]
	public void DealerSellsForCoinsAndTooFewCoinsOpensBuyMoreCoins() {
		Menu("Vehicle Purchase");
		Assert.Equal("Scout 5000", Text("Dealer Model") + " " + Text("Dealer Cost"));
		// Stepping back from the first truck wraps to the dearest, which also shows a real-money
		// price.
		Dealer("ChangeTruck", "-1");
		Assert.Equal("Goliath 85000 3.99", Text("Dealer Model") + " " + Text("Dealer Cost") + " " + Text("Dealer Real Cost"));
		// 85000 is more than the 10000 coins, so the purchase is refused, the coins stay as they
		// were and Buy More Coins opens.
		Dealer("PurchaseTruck");
		Assert.True(Shown("Buy More Coins"));
		Assert.Equal(10000, Money);
		Dealer("ChangeTruck", "1");
		Dealer("PurchaseTruck");
		Run("wait 2");
		Assert.Equal(5000, Money);
		Assert.True(Shown("Vehicle Select"));
		Assert.Equal("Scout", Text("Garage Model"));
		// vehicleType 0 is the first body, the Scout.
		Assert.Equal(0, Parts.upgrades.Single().vehicleType);
	}

	[Fact]
	public void EditorInstallsAnEngineForItsPriceAndTheEngineSoundChanges() {
		BuyTruck();
		Menu("Vehicle Edit");
		Category("Engine");
		Edit("ChangePart", "1");
		Assert.Equal("1500", Text("Part Price"));
		Edit("InstallPart");
		// 10000 - 5000 for the Scout - 1500 for engine 1 = 3500.
		Assert.Equal(3500, Money);
		Assert.True(Shown("Installed Display"));
		MotorSounds motor = Find<MotorSounds>("Engine");
		// The engine clip is picked by engine index, so engine 1 plays engineSounds[1].
		Assert.Same(motor.engineSounds[1], motor.sounds.clip);
		Menu("Vehicle Select");
		// A bought part makes the garage show the share prompt; the refused purchases in the last
		// test leave it hidden.
		Assert.True(Shown("Share Message"));
		Assert.Equal(1, Parts.upgrades[0].engine);
	}

	[Fact]
	public void PhotoBoothZoomsSteersTakesAPictureAndKSavesScreenshots() {
		BuyTruck();
		Menu("Photo Booth");
		Run("press Zoom Slider.set_value 0.5", "press \"Photo Booth\" ShareTruck.CamZoom");
		Assert.Equal(40, Find<Camera>("Photo Camera").fieldOfView, 3);  // 20 + (60 - 20) * 0.5
		Assert.Equal(40, Find<Camera>("Picture Camera").fieldOfView, 3);
		Run("press Steering Slider.set_value 1", "press \"Photo Booth\" ShareTruck.SetSteering");
		// Full steering turns both front hubs about 35 degrees.
		Assert.Equal(35, Find<ConfigurableJoint>("Hub L").targetRotation.eulerAngles.x, 1);
		Assert.Equal(35, Find<ConfigurableJoint>("Hub R").targetRotation.eulerAngles.x, 1);
		Run("press \"Photo Booth\" ShareTruck.TakePicture");
		Assert.True(Shown("Picture Border") && Find<Camera>("Picture Camera").enabled && !Shown("Photo UI"));
		Wait(0.1f);
		// The picture state lasts under 0.1 s, after which the border and the picture camera are
		// off again.
		Assert.False(Shown("Picture Border") || Find<Camera>("Picture Camera").enabled);
		// Two presses of k give two screenshots, numbered from 0.
		Run("key k down", "key k up", "key k down", "key k up");
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Screenshot0.png")));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Screenshot1.png")));
		Run("press \"Photo Booth\" ShareTruck.Back", "wait 2");
		// Back sets the steering straight again before returning to the garage.
		Assert.Equal(0, Find<ConfigurableJoint>("Hub L").targetRotation.eulerAngles.x, 1);
		Assert.True(Shown("Vehicle Select") && Shown("Barn"));
	}

	[Fact]
	public void ScoreAndImageSharesReachTheAndroidStandIn() {
		BuyTruck();
		// 20 units a second for 5 s gives a score above zero; the long wait after stopping lets
		// MoabEndlessScore be stored before it is read.
		Run("press \"Mode Select\" ModeSelect.LaunchEndless \"@Mode Select\"", "wait 3", "press \"Endless Stuff\" EndlessStuff.StartGame",
			"velocity \"Truck Frame\" 0 0 20", "wait 5", "velocity \"Truck Frame\" 0 0 0", "wait 10");
		int best = PlayerPrefs.GetInt("MoabEndlessScore");
		Assert.True(best > 0);
		// Output collects what the Android calls print while both shares are made.
		string shares = Output(() => Run("press \"Endless Stuff\" EndlessStuff.ShareScore", "press \"Endless Stuff\" SharingSystem.ShareImageWithText", "wait 0.1"));
		string image = Path.Combine(Application.persistentDataPath, "ShareImage.png");
		Assert.Contains("[android] new android.content.Intent().putExtra(null, I made it " + best + "m on the Endless Trails!", shares);
		Assert.Contains("[android] new android.content.Intent().putExtra(null, Check out my custom truck in Truck Trials 2.5! http://www.truckgame.example/)", shares);
		Assert.Contains("getUriForFile(", shares);
		Assert.Contains("new java.io.File(" + image + ")", shares);
		// Each share starts one activity, two in all.
		Assert.Equal(2, shares.Split("startActivity(").Length - 1);
		Assert.True(File.Exists(image));
	}

	[Fact]
	public void DealerListsTrucksByPriceAndLeavingDropsTheUnboughtSlot() {
		BuyTruck();
		Menu("Vehicle Purchase");
		var prices = new List<int>();
		// One step per body walks the whole list once and collects each price, ending back on the
		// Scout.
		for (int i = 0; i < Parts.Bodies.Length; i++) {
			prices.Add(int.Parse(Text("Dealer Cost")));
			Dealer("ChangeTruck", "1");
		}
		// The list equals its sorted, distinct copy only if the prices rise strictly from the
		// Scout.
		Assert.Equal(prices.OrderBy(p => p).Distinct(), prices);
		Assert.Equal("Scout", Text("Dealer Model"));
		// Leaving the dealer without buying drops the unbought slot, so only the bought Scout
		// remains, still selected.
		Dealer("Back");
		Run("wait 2");
		Assert.Equal(0, Parts.upgrades.Single().vehicleType);
		Assert.Equal(0, Selected);
		Assert.Equal("Scout", Text("Garage Model"));
		Assert.Equal(5000, Money);
	}

	[Fact]
	public void SellingCountsFittedPartsAndKeepsTheSelectionInsideTheList() {
		BuyTruck();
		// A second Scout costs the 5000 left after the first.
		BuyTruck();  // exactly the coins left
		Assert.Equal(0, Money);
		// The new truck is selected, at index 1.
		Assert.Equal(1, Selected);
		Garage("EnableSellMenu", "1");
		Garage("SellYes");
		Assert.Equal(3500, Money);
		// Selling the truck at index 1 moves the selection back onto the list, to index 0.
		Assert.Equal(0, Selected);
		Assert.Single(Parts.upgrades);
		Assert.True(Shown("Truck Frame"));
		Menu("Vehicle Edit");
		Category("Engine");
		Edit("ChangePart", "1");
		Edit("InstallPart");
		Menu("Vehicle Select");
		Garage("EnableSellMenu", "1");
		Assert.Equal("4550", Text("Sell Price"));  // (5000 + 1500) * 0.7
		Garage("SellYes");
		// 3500 from the first sale - 1500 for the engine leaves 2000, and the second sale adds
		// 4550.
		Assert.Equal(2000 + 4550, Money);
		Assert.Equal(-1, Selected);
		Assert.Equal("Purchase", Text("Garage Make"));
		Relaunch();
		// The sold trucks are not saved, so a relaunch finds none.
		Assert.Empty(Parts.upgrades);
	}

	[Fact]
	public void TrucksKeepTheirPartsAndPaintAcrossARestart() {
		Run("press \"Username Input\" InputField.set_text Tom", "press \"Enter Username\" EnterUsername.Save");  // else a restart is a first run
		BuyTruck();
		Menu("Vehicle Edit");
		Category("Engine");
		Edit("ChangePart", "2");
		Edit("InstallPart");
		Edit("EnableColor");
		Run("press \"Car Color\" Slider.set_value 0.3");
		Edit("ChangeCarColor");
		Edit("SetPaintType", "1");
		Edit("BuyPaint");
		Color paint = Parts.mainMaterial.color;
		Relaunch();
		TruckUpgrades truck = Parts.upgrades.Single();
		// vehicleColor.t holds the paint type, here 1.
		Assert.Equal((2, 1), (truck.engine, truck.vehicleColor.t));
		Color loaded = Parts.mainMaterial.color;
		Assert.Equal((paint.r, paint.g, paint.b), (loaded.r, loaded.g, loaded.b));
		Assert.NotEqual(Color.white, loaded);
		Assert.Equal(0.01f, Parts.mainMaterial.GetFloat("_Glossiness"));  // matte
		// 400 base force plus 200 for engine 2.
		Assert.Equal(400 + 200, Find<TruckControls>("Truck Frame").motorForce);
		MotorSounds motor = Find<MotorSounds>("Engine");
		Assert.Same(motor.engineSounds[2], motor.sounds.clip);
		// 5000 for the Scout, 3000 for engine 2, and 800 for paint: 500 for the body colour plus
		// 300 for type 1.
		Assert.Equal(10000 - 5000 - 3000 - 800, Money);
	}

	[Fact]
	public void PartPricesFollowTheTablesAndAPartBoughtBeforeCostsTheReinstallPrice() {
		BuyTruck();
		Menu("Vehicle Edit");
		Category("Rims");
		Edit("ChangePart", "3");
		Assert.Equal("300", Text("Part Price"));
		Edit("ChangePart", "1");
		Assert.Equal("800", Text("Part Price"));  // rim 4, the first nice rim
		Category("Tires");
		Edit("ChangePart", "1");
		Assert.Equal("600", Text("Part Price"));
		Category("Suspension");
		Edit("ChangePart", "1");
		Assert.Equal("800", Text("Part Price"));
		// Suspension 1 is installed for 800, then suspension 0 is installed free, because the
		// truck came with it.
		Edit("InstallPart");
		Edit("ChangePart", "-1");
		Edit("InstallPart");
		Edit("ChangePart", "1");
		// Suspension 1, bought before, now costs only the 100 reinstall price.
		Assert.Equal("100", Text("Part Price"));
		Edit("InstallPart");
		Menu("Vehicle Select");
		Assert.Equal(5000 - 800 - 100, Money);
		TruckUpgrades truck = Parts.upgrades[0];
		// Rims and tires were only viewed, never installed, so they stay at 0.
		Assert.Equal((0, 0, 1), (truck.rims, truck.tires, truck.suspension));
	}

	[Fact]
	public void PaintChargesBodyRimAndTypeAndTheSavedTypeIsFree() {
		BuyTruck();
		Menu("Vehicle Edit");
		Edit("EnableColor");
		Run("press \"Car Color\" Slider.set_value 0.3");
		Edit("ChangeCarColor");
		Assert.Equal("500", Text("Paint Cost"));
		Edit("ChangeRimColor");
		// The rim colour adds another 500.
		Assert.Equal("1000", Text("Paint Cost"));
		Edit("SetPaintType", "2");
		// Type 2 adds 300, and type 0 adds nothing, as the next step shows.
		Assert.Equal("1300", Text("Paint Cost"));
		Edit("SetPaintType", "0");
		Assert.Equal("1000", Text("Paint Cost"));
		Edit("SetPaintType", "2");
		Edit("BuyPaint");
		Assert.Equal(5000 - 1300, Money);
		Menu("Vehicle Select");
		Assert.Equal(2, Parts.upgrades[0].vehicleColor.t);
	}

	[Fact]
	public void BodyPartsBeadlocksAndDiffLocksAreChargedAndSaved() {
		BuyTruck();
		Menu("Vehicle Edit");
		Edit("EnableBodyKit");
		Edit("ToggleBodyPart", "0");
		Assert.Equal("400", Text("Body Part Cost"));
		Edit("ToggleBodyPart", "1");
		Assert.Equal("800", Text("Body Part Cost"));
		Edit("ToggleBodyPart", "1");
		// Toggling the second part again takes its 400 back off the bill, leaving only the first
		// part's 400.
		Assert.Equal("400", Text("Body Part Cost"));  // toggled back: free
		Edit("BuyBodyPart");
		Edit("EnableBeadlock");
		Edit("ChangeBeedlock");
		Assert.True(Shown("Beadlock Install"));
		Edit("BuyBeedlock");
		Edit("EnableDiff");
		Edit("BuyDiffLock");
		// 400 for one body part, 600 for beadlocks and 2500 for the diff lock.
		Assert.Equal(5000 - 400 - 600 - 2500, Money);
		Menu("Vehicle Select");
		TruckUpgrades truck = Parts.upgrades[0];
		Assert.Equal((1, 0, 1, 1), (truck.alternateMeshes[0], truck.alternateMeshes[1], truck.beeds, truck.lockedDiffs));
		Rigidbody left = Parts.leftTires[0].GetComponent<Rigidbody>();
		// The diff lock adds a joint from the right front tire to the left tire's rigidbody.
		Assert.Contains(Parts.rightTires[0].GetComponents<ConfigurableJoint>(), j => j.connectedBody == left);
		Garage("SelectVehicle", "1");
		Garage("SelectVehicle", "-1");
		// Reselecting the truck rebuilds it with one such joint, not a second one.
		Assert.Single(Parts.rightTires[0].GetComponents<ConfigurableJoint>(), j => j.connectedBody == left);
	}

	// The Scout, then the Goliath (85000, power 950), which the garage shows.
	static void BuyScoutAndGoliath() {
		// Coins are set straight in PlayerPrefs so both trucks can be afforded.
		PlayerPrefs.SetInt("Money", 100000);
		BuyTruck();
		Menu("Vehicle Purchase");
		Dealer("ChangeTruck", "-1");
		Dealer("PurchaseTruck");
		Run("wait 2");
	}

	[Fact]
	public void SellingTheFirstOfTwoTrucksSelectsAndShowsTheOther() {
		BuyScoutAndGoliath();
		// Back to the Scout at index 0 before selling it.
		Garage("SelectVehicle", "-1");
		Garage("EnableSellMenu", "1");
		Garage("SellYes");
		// The Goliath moves to index 0 and is shown.
		Assert.Equal(0, Selected);
		Assert.Equal("Goliath", Text("Garage Model"));
		Garage("EnableSellMenu", "1");
		Assert.Equal("59500", Text("Sell Price"));  // 85000 * 0.7
	}

	[Fact]
	public void GarageMetersMoveAgainAfterTheMenuClosedMidAnimation() {
		BuyScoutAndGoliath();
		// The menu switch is pressed before the meter animation of the new selection ends.
		Run("press \"Vehicle Select\" Garage.SelectVehicle -1", "press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Edit\"", "wait 2");
		Menu("Vehicle Select");
		Garage("SelectVehicle", "1");
		Assert.Equal(237.5f, Find<Image>("Garage Power").rectTransform.sizeDelta.x, 0);  // 950 / 4
	}

	[Fact]
	public void EditorMetersMoveAgainAfterTheMenuClosedMidAnimation() {
		BuyTruck();
		Menu("Vehicle Edit");
		Category("Engine");
		// The part change comes 0.2 s into the switch away from the editor, while the menu is
		// closing.
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Select\"", "wait 0.2", "press \"Vehicle Edit\" EditVehicle.ChangePart 4", "wait 2");
		Menu("Vehicle Edit");
		Category("Engine");
		Edit("ChangePart", "1");
		Assert.Equal(125, Find<Image>("Edit Power Upgrade").rectTransform.sizeDelta.x, 0);  // (400 + 100) / 4
	}

	[Fact]
	public void PaintBoughtAfterAnUnboughtTyreAndBodyPartLeavesThem() {
		BuyTruck();
		Menu("Vehicle Edit");
		Category("Tires");
		Edit("ChangePart", "3");
		Edit("EnableBodyKit");
		Edit("ToggleBodyPart", "0");
		Edit("EnableColor");
		Edit("ChangeCarColor");
		Edit("BuyPaint");
		Menu("Vehicle Select");
		// Only the 500 body colour is charged; the viewed tyre and the toggled body part are left
		// at 0.
		Assert.Equal((0, 0, 5000 - 500), (Parts.upgrades[0].tires, Parts.upgrades[0].alternateMeshes[0], Money));
	}

	[Fact]
	public void UnboughtBodyPartsGoWhenTheNextCategoryFollowsOneAtPartOne() {
		BuyTruck();
		Menu("Vehicle Edit");
		Category("Suspension");
		Edit("ChangePart", "1");
		Edit("InstallPart");
		Edit("EnableBodyKit");
		// The body part is toggled but never bought before the category changes.
		Edit("ToggleBodyPart", "0");
		Category("Engine");
		Edit("ChangePart", "1");
		Edit("InstallPart");
		Menu("Vehicle Select");
		Assert.Equal(0, Parts.upgrades[0].alternateMeshes[0]);
	}

	[Fact]
	public void PurchasesWithTooFewCoinsAreRefusedAndChangeNothing() {
		BuyTruck();
		// The second Scout uses the last 5000, so every purchase below finds 0 coins.
		BuyTruck();
		Menu("Vehicle Edit");
		Category("Engine");
		Edit("ChangePart", "1");
		Refused("InstallPart");
		Edit("EnableColor");
		Edit("ChangeCarColor");
		Refused("BuyPaint");
		Edit("EnableBodyKit");
		Edit("ToggleBodyPart", "0");
		Refused("BuyBodyPart");
		Edit("EnableBeadlock");
		Edit("ChangeBeedlock");
		Refused("BuyBeedlock");
		Edit("EnableDiff");
		Refused("BuyDiffLock");
		Menu("Vehicle Select");
		Assert.Equal(0, Money);
		Assert.False(Shown("Share Message"));
		TruckUpgrades truck = Parts.upgrades[1];
		// alternateMeshes may be null when no body part was ever set, hence the ?? 0.
		Assert.Equal((0, 0, 0, 0), (truck.engine, truck.alternateMeshes?[0] ?? 0, truck.beeds, truck.lockedDiffs));
		// The colour stays white, (1, 1, 1).
		Assert.Equal((1f, 1f, 1f), (truck.vehicleColor.r, truck.vehicleColor.g, truck.vehicleColor.b));
	}

	static void Refused(string call) {
		Edit(call);
		Assert.True(Shown("Buy More Coins"));
		// The coin menu is closed after each refusal, so the next call sees it open because of its
		// own refusal, not an earlier one.
		Run("press Canvas MainMenuHandler.CloseMenu \"@Buy More Coins\"", "wait 0.6");
	}
}
