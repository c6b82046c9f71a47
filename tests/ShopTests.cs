using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Game {
	// Job 8: the billing stand-in answers unpaid: no coins, rewinds, map or truck, no "MadePurchase", the cover gone.
	[Fact]
	public void PurchasesTheStoreRefusesGiveNothing() {
		Run("press Canvas InApps.BuyConsumable 0", "press Canvas InApps.BuyNonConsumable 2", "press Canvas InApps.BuyTruck 3",
			"press Canvas InApps.RestorePurchases", "wait 0.5");
		Assert.Equal(10000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(0, PlayerPrefs.GetInt("Rewinds"));
		Assert.Equal(0, PlayerPrefs.GetInt("MadePurchase"));
		Assert.Equal(0, PlayerPrefs.GetInt("PurchasedMap2"));
		Assert.True(Find("Map 2 Cover").activeSelf);
		Assert.Equal(-1, PlayerPrefs.GetInt("SelectedVehicle"));
		Assert.Equal(0, PlayerPrefs.GetInt("PurchasedTruck3"));
		Assert.False(Find("Purchasing Cover").activeSelf);
	}

	// Job 8, paid: pack 3 gives its 5 rewinds (and no coins) each time it is bought, and no more ads.
	[Fact]
	public void PaidRewindPackGivesItsRewindsAndStopsAds() {
		Billing.BillingService.MarkPaid("consumable3");
		Run("press Canvas InApps.BuyConsumable 3");
		Assert.Equal(5, PlayerPrefs.GetInt("Rewinds"));
		Assert.Equal(10000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(1, PlayerPrefs.GetInt("MadePurchase"));
		Assert.False(Find("Purchasing Cover").activeSelf);
		Run("press Canvas InApps.BuyConsumable 3");
		Assert.Equal(10, PlayerPrefs.GetInt("Rewinds"));
	}

	// Job 8, paid truck: the dealer's real-money button puts the truck in the garage, selected, for no coins.
	[Fact]
	public void PaidTruckFromTheDealerJoinsTheGarageForNoCoins() {
		Billing.BillingService.MarkPaid("truck13");
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Purchase\"", "wait 2", "press \"Vehicle Purchase\" PurchaseVehicle.ChangeTruck -1",
			"wait 1");
		Assert.Equal("Goliath", Find<Text>("Dealer Model").text);
		Run("press \"Vehicle Purchase\" PurchaseVehicle.CallInAppPurchase", "wait 2");
		Assert.Equal(10000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(1, PlayerPrefs.GetInt("PurchasedTruck13"));
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedVehicle"));
		Assert.True(Find("Vehicle Select").activeSelf);
		Assert.Equal("Goliath", Find<Text>("Garage Model").text);
	}

	// Job 9: codes come from the server; a code rewards once (its type is the reward), a used one is refused.
	[Fact]
	public void CoinCodeRewardsOnceAndRefusesAUsedCode() {
		StartServer();
		SaveName();
		Run("press Canvas MainMenuHandler.OpenMenu \"@Enter Username\"", "wait 1", "press \"Enter Username\" CoinCode.Toggle");
		Assert.Equal("Enter Code", Find<Text>("Username Title").text);
		EnterCode("WELCOME");
		Assert.Equal(15000, PlayerPrefs.GetInt("Money"));
		Assert.Equal("Create Username", Find<Text>("Username Title").text);
		Assert.Equal("Tom", Find<InputField>("Username Input").text);
		Run("press \"Enter Username\" CoinCode.Toggle");
		Assert.Contains("Code already used", Output(() => EnterCode("WELCOME")));
		Assert.Equal(15000, PlayerPrefs.GetInt("Money"));
		EnterCode("THANKYOU");
		Assert.Equal(30000, PlayerPrefs.GetInt("Money"));
	}

	// Job 9 without a name or a server: no code box before a name is saved; with no server the error is printed and
	// the box opens; the codes are fetched when it opens again with the server up.
	[Fact]
	public void CodesNeedANameAndAreFetchedAgainAfterAFailure() {
		Run("press \"Enter Username\" CoinCode.Toggle");
		Assert.Equal("Create Username", Find<Text>("Username Title").text);
		SaveName();
		Run("press Canvas MainMenuHandler.OpenMenu \"@Enter Username\"", "wait 1");
		Assert.Contains("No Codes: ", Output(() => Run("press \"Enter Username\" CoinCode.Toggle", "wait 0.1")));
		Assert.True(Find("Code Button").activeSelf);
		Run("press \"Enter Username\" CoinCode.Toggle");
		StartServer();
		Run("press \"Enter Username\" CoinCode.Toggle");
		EnterCode("WELCOME");
		Assert.Equal(15000, PlayerPrefs.GetInt("Money"));
	}

	// Job 10: a finished rewarded video gives its 500 coins; taps are ignored for 15 s, then another pays again.
	[Fact]
	public void RewardedAdGivesCoinsAndBlocksTapsFor15Seconds() {
		Run("press Canvas MainMenuHandler.OpenMenu \"@Buy More Coins\"", "wait 1", "press \"Watch Ad\" Ads.ShowVideoAd", "press \"Watch Ad\" Ads.ShowVideoAd");
		Assert.Equal(10500, PlayerPrefs.GetInt("Money"));
		Run("wait 14.5", "press \"Watch Ad\" Ads.ShowVideoAd");
		Assert.Equal(10500, PlayerPrefs.GetInt("Money"));
		Run("wait 0.6", "press \"Watch Ad\" Ads.ShowVideoAd");
		Assert.Equal(11000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(0, PlayerPrefs.GetInt("Rewinds"));
	}

	// Job 11: with no truck the modes show their gear counts and Play shows the warning and loads nothing.
	[Fact]
	public void PlayWithNoTruckShowsTheWarning() {
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Mode Select\"", "wait 1");
		Assert.Equal("0/5", Find<Text>("Endless Gears").text);
		Assert.Equal("0/10", Find<Text>("Free Roam Gears").text);
		Run("press \"Main Camera\" PlayGame.StartGame \"@Mode Select\"", "wait 3");
		Assert.Equal(1, Find<Image>("No Vehicle Warning").fillAmount, 3);
		Assert.True(Find("No Vehicle Warning").activeSelf);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Find("Mode Select").activeSelf);
	}

	// Job 11 thresholds: each mode's cover goes at its gear count (endless 5, free roam 10, winter 20, night 40).
	[Fact]
	public void ModesUnlockAtTheirGearCounts() {
		foreach (int gears in new[] { 4, 5, 9, 10, 19, 20, 39, 40 }) {
			PlayerPrefs.SetInt("EarnedGears", gears);
			Relaunch();
			Run("press Canvas MainMenuHandler.OpenMenu \"@Mode Select\"", "press Canvas MainMenuHandler.OpenMenu \"@Weather Select\"", "wait 0.1");
			Assert.Equal(gears < 5, Find("Endless Cover").activeSelf);
			Assert.Equal(gears < 10, Find("Free Roam Cover").activeSelf);
			Assert.Equal(gears < 20, Find("Winter Cover").activeSelf);
			Assert.Equal(gears < 40, Find("Night Cover").activeSelf);
			Assert.Equal(gears + "/40", Find<Text>("Night Gears").text);
		}
	}

	// Job 11 with a truck: after the 2.1 s fly-in, Play loads the levels (2), endless (3) or the free roam map (4-7).
	[Fact]
	public void PlayLoadsTheChosenModeAfterTheFlyIn() {
		SaveName();
		BuyTruck();
		Run("press \"Weather Select\" SelectWeather.SetMode 1", "press \"Main Camera\" PlayGame.StartGame \"@Weather Select\"", "wait 2");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Find("Coins").activeSelf);
		Run("wait 0.2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("SnowMode"));
		Relaunch();
		Run("press \"Mode Select\" ModeSelect.LaunchEndless \"@Mode Select\"", "wait 2.2");
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("SnowMode"));
		for (int map = 0; map < 4; map++) {
			Relaunch();
			Run("press \"Mode Select\" ModeSelect.SetFreeRoam " + map, "press \"Mode Select\" ModeSelect.LaunchFreeRoam \"@Mode Select\"", "wait 2.2");
			Assert.Equal(4 + map, Application.loadedLevel);
			Assert.Equal(map == 2 ? 1 : 0, PlayerPrefs.GetInt("NightMode"));
		}
	}

	static void EnterCode(string code) => Run("press \"Username Input\" InputField.set_text " + code, "press \"Enter Username\" CoinCode.CheckCode");
}
