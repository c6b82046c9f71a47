using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The levels from the menu: level selection, race, level complete, rewinds, leaderboards; the level upload.
public class RaceTests : Game {
	static string[] Texts(string name) =>
		EngineHost.Objects().Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<Text>()).Where(t => t != null).Select(t => t.text).ToArray();
	static bool Open(string menu) => Find(menu).activeInHierarchy && Find<Image>(menu).fillAmount > 0;
	static Transform Truck => Find("Truck Frame").transform;
	static int Pref(string key) => PlayerPrefs.GetInt(key);
	static string Clock(float seconds) {
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		return string.Format("{0}:{1}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
	}
	static float Seconds() {
		int[] t = Text("Timer").Split(':').Select(int.Parse).ToArray();
		return t[0] * 60 + t[1] + t[2] / 1000f;
	}
	// A part of level tile i.
	static GameObject Tile(int i, string part) =>
		Find<GenerateLevelSelection>("Level Selection").levelButtons[i].GetComponentsInChildren<Transform>(true).First(t => t.name == part).gameObject;

	// A truck bought, then Play on the main menu: the levels scene opens on its selection.
	static void ToLevels() {
		BuyTruck();
		Run("press \"Main Camera\" PlayGame.StartGame \"@Main Menu\"", "wait 3");
	}

	static void Swipe(int from, int to) => Run($"mouse {from} 500", "key \"mouse 0\" down", $"mouse {to} 500", "wait 0.1", "key \"mouse 0\" up", "wait 1");

	// Sets off slowly; the first race shows the two tutorial cards, closed as the player would.
	static void SetOff() {
		Run("velocity \"Truck Frame\" 0 0 1", "wait 0.2");
		if (Find("Tutorial 1").activeSelf)
			Run("wait 5", "press \"Game Tutorial\" GameTutorial.DisableTut \"@Tutorial 1\"", "wait 3.5",
				"wait 5", "press \"Game Tutorial\" GameTutorial.DisableTut \"@Tutorial 2\"", "wait 0.5");
	}

	// On along the level to z at the speed given, then stopped.
	static void DriveTo(float z, float speed = 10) {
		Run($"velocity \"Truck Frame\" 0 0 {speed}");
		Wait((z - Truck.position.z) / speed);
		Run("velocity \"Truck Frame\" 0 0 0");
	}

	// Past the last gate, stopped, until the result has counted up.
	static void Finish(float z = 85, float speed = 10) {
		DriveTo(z, speed);
		Wait(4);
	}

	static void HitCone() => Run("velocity \"Cone 1\" -2 0 0", "wait 1");

	// Into the left cone of the next gate at the speed given, which dents the truck; then back to the middle.
	static void Crash(float speed) => Run("velocity \"Truck Frame\" -5 0 0", "wait 0.9", $"velocity \"Truck Frame\" 0 0 {speed}", "wait 1",
		"velocity \"Truck Frame\" 5 0 0", "wait 0.9", "velocity \"Truck Frame\" 0 0 0");

	static void StartRewind() => Run("press Rewind CheckpointRestarter.StartRewind", "wait 0.5");
	static void Slide(int value) => Run($"press \"Position Slider\" Slider.set_value {value}", "press Rewind CheckpointRestarter.ChangePosition");
	static void Rewind(int slider) {
		StartRewind();
		Slide(slider);
		Run("press Rewind CheckpointRestarter.StopRewind", "wait 0.5");
	}

	static void Board() => Run("press Canvas MainMenuHandler.OpenMenu @Leaderboard", "wait 1");

	static void Press(string button) => Run($"press \"Level Complete\" LevelComplete.{button}", "wait 2");

	[Fact]
	public void Job14_TilesShowAndPlayStartsTheTile() {
		ToLevels();
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, Texts("Level Title"));
		Assert.Equal("-:-:-", Text("Level Time"));
		PlayTile();
		Assert.Equal(0, Pref("CurrentLevel"));
		Assert.Equal("0/3", Text("Checkpoints"));
	}

	[Fact]
	public void Job15_RaceCountsCheckpointsAndPenaltiesAndFinishes() {
		ToLevels();
		PlayTile();
		SetOff();
		DriveTo(30);
		HitCone();
		Assert.Equal(new[] { "1/3", "1", "+5" }, new[] { Text("Checkpoints"), Text("Penalties"), Text("Time Penalty") });
		Finish();
		Assert.True(Open("Level Complete"));
	}

	[Fact]
	public void Job16_FirstCleanWinPaysCoinsAndGearAndKeepsTheTime() {
		ToLevels();
		PlayTile();
		SetOff();
		Finish();
		float time = PlayerPrefs.GetFloat("LevelTime");
		Assert.Equal(new[] { Clock(time), "+150", "+75" }, new[] { Text("Final Time"), Text("Base Coins"), Text("Bonus Coins") });
		Assert.Equal(5000 + 225, Pref("Money"));
		Assert.Equal(time, PlayerPrefs.GetFloat("Level 1Time"));
		Assert.True(Find("Golden Gear").activeSelf && Find("New Best").activeSelf);
	}

	[Fact]
	public void Job17_RewindTakesBackARecentConeAndSpendsARewind() {
		ToLevels();
		PlayTile();
		SetOff();
		DriveTo(30);
		HitCone();
		float z = Truck.position.z;
		Rewind(20);
		Assert.Equal(new[] { "0", "x14" }, new[] { Text("Penalties"), Text("Rewinds Left") });
		Assert.Equal(14, Pref("Rewinds"));
		Assert.True(Truck.position.z < z);
	}

	[Fact]
	public void Job18_LeaderboardShowsOnlineFeaturesOff() {
		ToLevels();
		Board();
		Assert.Equal("Level 1 High Scores", Text("Board Title"));
		Assert.Equal(new[] { "Online features", "Get from legit" }, Texts("Username"));
		Assert.Equal("disabled for piracy", Texts("Truck")[0]);
	}

	// A level sent from the free-roam scene, where the upload sits.
	static UILabel Upload() {
		BuyTruck();
		Run("press \"Mode Select\" ModeSelect.SetFreeRoam 0", "press \"Mode Select\" ModeSelect.LaunchFreeRoam \"@Mode Select\"", "wait 3");
		var upload = Find<UploadLevel>("Level Upload");
		upload.StartCoroutine(upload.UploadALevel("Tom", "Hill", "0 0 0 0 0 0 0 0"));
		Wait(1);
		return upload.text;
	}

	[Fact]
	public void Job27_LevelUploadReachesTheServer() {
		var server = StartServer();
		Assert.Equal("Upload Complete!", Upload().text);
		Assert.Equal(new[] { "Tom", "Hill", "0 0 0 0 0 0 0 0" }, server.levels.Single());
	}

	[Fact]
	public void UploadWithNoServerShowsItsErrorInRed() {
		UILabel result = Upload();
		Assert.Contains("refused", result.text);
		Assert.Equal(Color.red, result.color);
		Assert.Equal(4, Application.loadedLevel);
	}

	// A locked tile doesn't play; a win shows on its tile, unlocks the next and moves to it; level 2 has
	// four gates; on level 3 a crate fallen off the trailer costs 3 s.
	[Fact]
	public void TilesLockAdvanceAndShowResults() {
		ToLevels();
		Assert.True(Tile(1, "Level Lock").activeSelf);
		Swipe(1000, 400);
		Run("key \"mouse 0\" down", "key \"mouse 0\" up", "press \"Level Selection\" LevelSelectionHandler.Play", "wait 1");
		Assert.Equal(1, Find<LevelSelectionHandler>("Level Selection").closest);
		Assert.Equal(0, Pref("CurrentLevel"));
		Swipe(400, 1000);
		PlayTile();
		SetOff();
		DriveTo(30);
		HitCone();
		Finish();
		Press("NextLevel");
		Assert.True(Open("Level Selection"));
		Assert.Equal(Clock(PlayerPrefs.GetFloat("Level 1Time")), Tile(0, "Level Time").GetComponent<Text>().text);
		Assert.Equal("1", Tile(0, "Level Cones Hit").GetComponent<Text>().text);
		Assert.False(Tile(0, "Level Gear").activeSelf);
		Assert.Equal(Vector3.zero, Tile(1, "Level Lock").transform.localScale);
		Assert.True(Tile(2, "Level Lock").activeSelf);
		PlayTile();
		Assert.Equal(1, Pref("CurrentLevel"));
		Assert.Equal("0/4", Text("Checkpoints"));
		SetOff();
		Finish(90);
		Press("NextLevel");
		Assert.True(Tile(1, "Level Gear").activeSelf);
		PlayTile();
		Assert.Equal(2, Pref("CurrentLevel"));
		SetOff();
		float time = Seconds();
		Run("velocity \"Crate 1\" 0 -3 0", "wait 1");
		Assert.Equal(new[] { "1", "+3" }, new[] { Text("Penalties"), Text("Time Penalty") });
		Assert.Equal(time + 1.02f + 3, Seconds(), 1);
	}

	// Winter and Night levels have their own names, times and locks.
	[Fact]
	public void WinterAndNightLevelsKeepTheirOwnTimes() {
		BuyTruck();
		Run("press \"Weather Select\" SelectWeather.SetMode 1", "press \"Main Camera\" PlayGame.StartGame \"@Weather Select\"", "wait 3");
		Assert.Equal("Level 1 Winter", Text("Level Title"));
		Assert.Equal(32, Find<Text>("Level Title").fontSize);
		PlayTile();
		SetOff();
		Finish();
		Assert.True(PlayerPrefs.GetFloat("Level 1 WinterTime") > 0);
		Assert.Equal(0, PlayerPrefs.GetFloat("Level 1Time"));
		Press("ToMenu");
		Run("press \"Weather Select\" SelectWeather.SetMode 2", "press \"Main Camera\" PlayGame.StartGame \"@Weather Select\"", "wait 3");
		Assert.Equal(new[] { "Level 1 Night", "-:-:-" }, new[] { Text("Level Title"), Text("Level Time") });
		Assert.True(Tile(1, "Level Lock").activeSelf);
	}

	// Settling doesn't start the timer, moving does and turns the barrier; past the last gate the result
	// waits until the truck stops.
	[Fact]
	public void TimerStartsOnMovingAndFinishWaitsForTheStop() {
		ToLevels();
		PlayTile();
		Run("velocity \"Truck Frame\" 0.3 2 0.3", "wait 0.5", "velocity \"Truck Frame\" 0.3 -2 0.3", "wait 0.5");
		Assert.Equal("0:0:000", Text("Timer"));
		SetOff();
		Assert.NotEqual("0:0:000", Text("Timer"));
		Assert.NotEqual(Quaternion.identity, Find("Start Barrier").transform.localRotation);
		Run("velocity \"Truck Frame\" 0 0 10", "wait 9");
		Assert.Equal("3/3", Text("Checkpoints"));
		Assert.False(Open("Level Complete"));
		Assert.False(PlayerPrefs.HasKey("LevelTime"));
		Run("velocity \"Truck Frame\" 0 0 0", "wait 2");
		Assert.True(Open("Level Complete"));
	}

	// A first win with a cone; a slower clean repeat (the gear and its message); a faster repeat with damage
	// (its deduction, the total never below zero); retry, and back to the menu.
	[Fact]
	public void CoinsAndBestTimeOverThreeRuns() {
		ToLevels();
		PlayTile();
		SetOff();
		DriveTo(30);
		HitCone();
		Finish();
		int money = Pref("Money");
		float best = PlayerPrefs.GetFloat("Level 1Time");
		Assert.Equal(new[] { "1", "+150", "+0", "0" }, new[] { Text("Cones"), Text("Base Coins"), Text("Bonus Coins"), Text("Damage Coins") });
		Assert.Equal(5000 + 150, money);
		Assert.True(Find("New Best").activeSelf);
		Assert.False(Find("Golden Gear").activeSelf);
		Assert.Equal("Dunmore Scout", PlayerPrefs.GetString("Level 1Truck"));

		PlayerPrefs.SetInt("EarnedGears", 4);
		Press("ReTry");
		Assert.False(Open("Level Selection"));
		SetOff();
		Finish(85, 4);
		Assert.Equal(new[] { "+30", "+75" }, new[] { Text("Base Coins"), Text("Bonus Coins") });
		Assert.Equal(money += 105, Pref("Money"));
		Assert.Equal(best, PlayerPrefs.GetFloat("Level 1Time"));
		Assert.False(Find("New Best").activeSelf);
		Assert.Equal(5, Pref("EarnedGears"));
		Assert.True(Open("Message Box"));
		Assert.Contains("ENDLESS TRAILS", Text("Message Text"));

		Press("ReTry");
		SetOff();
		Crash(30);
		Finish(85, 20);
		float damage = Find<LevelPlay>("Level Play").damage;
		Assert.True(damage > 20);
		Assert.Equal(new[] { "+30", "+15", (-Mathf.RoundToInt(damage * 2)).ToString() }, new[] { Text("Base Coins"), Text("Bonus Coins"), Text("Damage Coins") });
		Assert.Equal(money, Pref("Money"));
		Assert.True(PlayerPrefs.GetFloat("Level 1Time") < best);
		Assert.Equal(5, Pref("EarnedGears"));

		Press("ToMenu");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Open("Piracy Menu"));
	}

	// The ring holds the positions of the last 6 s of moving (none while still): one slider step is one
	// 0.2 s save back, the slider's start the oldest.
	[Fact]
	public void RewindRingHoldsTheLastPositionsWhileMoving() {
		ToLevels();
		PlayTile();
		SetOff();
		DriveTo(Truck.position.z + 40, 5);
		float z = Truck.position.z;
		Wait(2);
		StartRewind();
		Assert.True(Find("Rewind Controls").activeSelf);
		Assert.Equal(z, Truck.position.z, 0);
		Slide(28);
		Assert.Equal(z - 1, Truck.position.z, 0);
		Slide(0);
		Assert.Equal(z - 29, Truck.position.z, 0);
	}

	// With none left the shop opens; its ad gives 5 and closing it rewinds.
	[Fact]
	public void RewindShopOpensWhenNoneAreLeft() {
		ToLevels();
		PlayTile();
		SetOff();
		DriveTo(Truck.position.z + 35, 5);
		PlayerPrefs.SetInt("Rewinds", 0);
		StartRewind();
		Assert.True(Open("Rewind Shop"));
		Assert.False(Find("Rewind Controls").activeSelf);
		Run("press \"Rewind Shop\" Ads.ShowVideoAd", "wait 0.5");
		Assert.Equal(5, Pref("Rewinds"));
		Run("press Rewind CheckpointRestarter.CloseShop", "wait 1");
		Assert.False(Open("Rewind Shop"));
		Assert.True(Find("Rewind Controls").activeSelf);
	}

	// A cone hit over 6 s before the rewind stays; on fire there is no rewind.
	[Fact]
	public void RewindKeepsAnOldPenaltyAndIsOffOnFire() {
		ToLevels();
		PlayTile();
		SetOff();
		HitCone();
		DriveTo(Truck.position.z + 35, 5);
		Rewind(28);
		Assert.Equal("1", Text("Penalties"));
		Assert.Equal(14, Pref("Rewinds"));
		Crash(45);
		Wait(6);
		Assert.False(Find("Rewind Button").activeSelf);
		StartRewind();
		Assert.False(Find("Rewind Controls").activeSelf);
		Assert.Equal(14, Pref("Rewinds"));
	}

	// Refused where a cone blocks the truck, a rewind spends none; the one then taken spends one.
	[Fact]
	public void RewindRefusedWhereBlockedSpendsNone() {
		ToLevels();
		PlayTile();
		SetOff();
		DriveTo(45, 5);
		Run("velocity \"Cone 1\" 4.5 0 0", "wait 1", "velocity \"Cone 1\" 0 0 0");
		StartRewind();
		Slide(9);
		Run("press Rewind CheckpointRestarter.StopRewind", "press Rewind CheckpointRestarter.StopRewind");
		Assert.True(Find("Rewind Controls").activeSelf);
		Assert.Equal(15, Pref("Rewinds"));
		Slide(29);
		Run("press Rewind CheckpointRestarter.StopRewind");
		Assert.Equal(14, Pref("Rewinds"));
	}

	// Still for most of the last 6 s, the slider's start holds where the race began, not the origin.
	[Fact]
	public void RewindPastThePositionsRecordedKeepsToTheStart() {
		ToLevels();
		PlayTile();
		Vector3 cam = Find("Main Camera").transform.position;
		SetOff();
		Run("velocity \"Truck Frame\" 0 0 0", "wait 6");
		StartRewind();
		Slide(0);
		Assert.Equal(cam, Find("Main Camera").transform.position);
	}

	[Fact]
	public void EndlessBoardShowsDistances() {
		BuyTruck();
		Run("press \"Mode Select\" ModeSelect.LaunchEndless \"@Mode Select\"", "wait 3");
		Board();
		Assert.Equal("Endless High Scores", Text("Board Title"));
		Assert.Equal(new[] { "0m", "0m" }, Texts("Score"));
		// Reopened, it keeps its rows without an error.
		Assert.DoesNotContain("Exception", Output(() => Run("press Canvas MainMenuHandler.CloseMenu @Leaderboard", "wait 1", "press Canvas MainMenuHandler.OpenMenu @Leaderboard", "wait 1")));
		Assert.Equal(new[] { "0m", "0m" }, Texts("Score"));
	}
}
