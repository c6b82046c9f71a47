/*
 * End-to-end tests that steer the game through the Game base class's Run script (press, wait,
 * velocity, mouse, key, axis) and then read scene objects with Find and saved values with
 * PlayerPrefs. The static helpers at the top build the state each test starts from, and the tests
 * chain them in a set order: a mode is launched before driving, a run is driven before FinishRun,
 * and Pause comes before any Level Selection press. Waits are in game seconds, so every timing
 * check depends on the wait placed just before it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The endless run, the free-roam maps with their objects and scenery, and the menus' effects; a truck is bought first.
public class WorldTests : Game {
	/// <summary>
	/// Looked up again on every read rather than cached, so it still finds the frame after a scene
	/// has been reloaded.
	/// </summary>
	static Transform Frame => Find("Truck Frame").transform;

	/// <summary>
	/// The map index goes straight to SetFreeRoam, and the 3 s wait outlasts the 2.1 s fly-in that
	/// the mode select plays before loading the scene.
	/// </summary>
	static void ToFreeRoam(int map = 0) {
		BuyTruck();
		Run($"press \"Mode Select\" ModeSelect.SetFreeRoam {map}", "press \"Mode Select\" ModeSelect.LaunchFreeRoam \"@Mode Select\"", "wait 3");
	}
	/// <summary>
	/// StartGame is pressed only after the load has finished, so the run is live and counting when
	/// Drive is called.
	/// </summary>
	static void ToEndless() {
		BuyTruck();
		Run("press \"Mode Select\" ModeSelect.LaunchEndless \"@Mode Select\"", "wait 3", "press \"Endless Stuff\" EndlessStuff.StartGame");
	}
	// Drives ahead at 20 m/s and stops; FinishRun then waits out the countdown and the results.
	static void Drive(float metres) => Run("velocity \"Truck Frame\" 0 0 20", $"wait {metres / 20}", "velocity \"Truck Frame\" 0 0 0");
	/// <summary>
	/// Nine seconds covers both stages: in the distance test the countdown reads "3" five seconds
	/// after the truck stops, and the end screen is up four seconds after that.
	/// </summary>
	static void FinishRun() => Wait(9);
	/// <summary>
	/// The argument goes to EndlessStuff.Restart as it is; 1 asks for an ad, which is shown instead
	/// of a restart only when enough play time has passed since LastAdTime.
	/// </summary>
	static void Restart(int showAd) => Run($"press \"Endless Stuff\" EndlessStuff.Restart {showAd}", "wait 1");
	// From the start, drives to x 10 and then into the TNT crate ahead.
	static void HitTnt() => Run("velocity \"Truck Frame\" 10 0 0", "wait 1", "velocity \"Truck Frame\" 0 0 10", "wait 2");
	/// <summary>
	/// Opens the level menu and pauses free roam; the tests that follow expect Time.timeScale to be
	/// 0 after this.
	/// </summary>
	static void Pause() => Run("press Canvas MainMenuHandler.OpenMenu \"@Level Selection\"", "press \"Level Selection\" LevelSelectionHandler.FreeRoamPause", "wait 1");
	/// <summary>
	/// Holds the left button down while the mouse moves from one x to the other at height 500, then
	/// releases it; the 0.5 s at the end lets the menu settle before the next press.
	/// </summary>
	static void Swipe(int from, int to) => Run($"mouse {from} 500", "key \"mouse 0\" down", $"mouse {to} 500", "wait 0.1", "key \"mouse 0\" up", "wait 0.5");

	[Fact]
	public void Job24_TntExplodesWhenTheTruckHitsIt() {
		ToFreeRoam();
		TNT tnt = Find<TNT>("TNT");
		HitTnt();
		// The blast is checked on the hit itself: 50 particles emitted, one sound played, the mesh
		// hidden and the collider grown to 6 m.
		Assert.Equal(50, tnt.particles[0].emitted);
		Assert.Equal(1, tnt.audioS.plays);
		Assert.False(tnt.meshRender.enabled);
		Assert.Equal(Vector3.one * 6, tnt.boxCollider.size);
		Wait(1.5f);
		// Unity's overloaded equality treats a destroyed object as null, so this held reference
		// shows the crate was destroyed within 1.5 s of the blast.
		Assert.True(tnt == null);
	}

	[Fact]
	public void MapObjectsMoveAndTheMusicIsKeptAcrossLoads() {
		ToFreeRoam(3);
		// Map 3 places the truck at z -30.
		Assert.Equal(new Vector3(0, 0, -30), Frame.position);
		Assert.Equal(6, Find("Bridge Pole").transform.localScale.z, 2);
		float blades = Find("Windmill Blades").transform.eulerAngles.z;
		Wait(1);
		Assert.NotEqual(blades, Find("Windmill Blades").transform.eulerAngles.z);
		Assert.True(Find("Elevator").transform.position.y < 0.5f);
		Wait(3);
		// The elevator starts below 0.5 and has risen to between 1 and 3.9 three seconds later.
		Assert.InRange(Find("Elevator").transform.position.y, 1, 3.9f);
		Assert.Equal(2, Find<Rigidbody>("Rolling Tube").angularVelocity.magnitude, 1);
		Assert.True(Find<Rigidbody>("Turntable").angularVelocity.y > 0);
		Run("press Canvas MainMenuHandler.OpenMenu \"@Level Selection\"", "wait 1", "key \"mouse 0\" down", "key \"mouse 0\" up",
			"press \"Level Selection\" LevelSelectionHandler.Play", "wait 1");
		// Play reloads the map, and two objects named "Map Music" are expected to exist
		// afterwards.
		Assert.Equal(2, EngineHost.Objects().Count(g => g.name == "Map Music"));
	}

	[Fact]
	public void RutsAndBoundsPushTheTruckBackAndAnOverturnedTruckCanBeFlipped() {
		ToFreeRoam();
		Rigidbody truck = Find<Rigidbody>("Truck Frame");
		// Into the rut, whose walls stand 3 m either side of x 60 from z 40 to 100, a little right of its middle.
		Run("velocity \"Truck Frame\" 30 0 0", "wait 2", "velocity \"Truck Frame\" 0 0 25", "wait 3");
		// Going in right of the middle, the truck meets the right-hand wall and is pushed towards
		// negative x.
		Assert.True(truck.velocity.x < -0.5f);
		// Out of its far end and on to the edge of the map at x 240.
		Run("velocity \"Truck Frame\" 0 0 25", "wait 2.6", "velocity \"Truck Frame\" 30 0 0", "wait 6", "velocity \"Truck Frame\" 5 0 0", "wait 1");
		Assert.True(truck.velocity.x < 0);
		Assert.False(Find("Flip Plane").activeSelf);
		// The truck is lifted for a second, then spun at π rad/s about z for one second, which is
		// half a turn and leaves it upside down; the Flip Plane shows only after that.
		Run("velocity \"Truck Frame\" 0 1 0", "wait 1", "velocity \"Truck Frame\" 0 0 0");
		truck.angularVelocity = new Vector3(0, 0, Mathf.PI);
		Wait(1);
		truck.angularVelocity = Vector3.zero;
		Run("wait 0.1");
		Assert.True(Find("Flip Plane").activeSelf);
		// A large Mouse Y axis value plus a click drives the flip, which must leave the truck
		// spinning faster than 1 rad/s.
		Run("axis \"Mouse Y\" 1080", "press \"Flip Over\" FreeRoamFlipOver.FlipInput", "key \"mouse 0\" down", "wait 0.5", "key \"mouse 0\" up");
		Assert.True(truck.angularVelocity.magnitude > 1);
	}

	[Fact]
	public void Job25_EndlessRunCountsTheDistanceAndPaysWhenStopped() {
		ToEndless();
		int money = PlayerPrefs.GetInt("Money");
		Drive(100);
		Assert.Equal("100m", Text("Distance"));
		Wait(5);
		Assert.Equal("3", Text("End Countdown"));
		Wait(4);
		Assert.True(Find("End Screen").activeSelf);
		Assert.Equal("100m", Text("Final Distance"));
		// A third of the distance, truncated: 100 m gives 33 coins, which are added to the saved
		// money and shown as the total.
		Assert.Equal(money + 33, PlayerPrefs.GetInt("Money"));
		Assert.Equal((money + 33).ToString(), Text("Total Coins"));
		Assert.Equal(100, PlayerPrefs.GetInt("MoabEndlessScore"));
		Assert.Equal("Dunmore Scout", PlayerPrefs.GetString("MoabEndlessTruck"));
		Assert.True(Find("New Best").activeSelf);
	}

	[Fact]
	public void EndlessCoinsShownAreThoseEarnedWithTheDamageTakenOff() {
		ToEndless();
		int money = PlayerPrefs.GetInt("Money");
		Find<ImpactMeshDeform>("Truck Frame").amountOfDamage = 10;
		Drive(100);
		FinishRun();
		// A damage amount of 10 takes 5 coins off, so the 33 earned become 28.
		Assert.Equal(money + 28, PlayerPrefs.GetInt("Money"));
		Assert.Equal("-5", Text("Damage Coins"));
		Assert.Equal(Color.red, Find<Text>("Damage Coins").color);
		// Earned before the damage is taken off: a third of the distance.
		Assert.Equal("33", Text("Earned Coins"));
	}

	[Fact]
	public void ShorterRunKeepsTheBestDistanceMovingStopsTheCountdownAndTheBestIsShared() {
		ToEndless();
		Drive(100);
		FinishRun();
		Restart(0);
		Assert.Equal("100m", Text("Best Distance"));
		Run("press \"Endless Stuff\" EndlessStuff.StartGame");
		Drive(40);
		Wait(5);
		Run("velocity \"Truck Frame\" 0 0 10", "wait 0.5", "velocity \"Truck Frame\" 0 0 0");
		// Moving again clears the countdown, so the run goes on instead of ending.
		Assert.Equal("", Text("End Countdown"));
		FinishRun();
		Assert.Equal("46m", Text("Final Distance"));
		Assert.Equal(100, PlayerPrefs.GetInt("MoabEndlessScore"));
		Assert.False(Find("New Best").activeSelf);
		// The shared text uses the saved best of 100 m, not the 46 m just driven.
		Assert.Contains("I made it 100m on the Endless Trails!", Output(() => Run("press \"Endless Stuff\" EndlessStuff.ShareScore")));
		Run("press \"Endless Stuff\" EndlessStuff.ToMenu", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void RestartShowsAnAdInsteadOnlyAfterSixMinutesOfPlay() {
		ToEndless();
		EndlessStuff run = Find<EndlessStuff>("Endless Stuff");
		Restart(1);
		Assert.NotSame(run, Find<EndlessStuff>("Endless Stuff"));
		float recorded = PlayerPrefs.GetFloat("LastAdTime");
		Assert.True(recorded > 0);
		// 361 s is just past the six-minute (360 s) gap, so the next Restart(1) shows an ad and
		// keeps the same run object.
		Run("press \"Endless Stuff\" EndlessStuff.StartGame", "wait 361");
		run = Find<EndlessStuff>("Endless Stuff");
		Restart(1);
		Assert.Same(run, Find<EndlessStuff>("Endless Stuff"));
		Assert.True(PlayerPrefs.GetFloat("LastAdTime") > recorded + 360);
		Restart(1);
		// LastAdTime was just reset, so a second Restart(1) reloads the scene again.
		Assert.NotSame(run, Find<EndlessStuff>("Endless Stuff"));
	}

	[Fact]
	public void TrackTrailAndObstaclesAreGeneratedAhead() {
		ToEndless();
		Drive(100);
		// The mesh under the truck stays until the truck is on the newer one; then it is moved ahead of that.
		Assert.Equal(0, Find("Track 1").transform.position.z);
		EndlessObstacle[] obstacles = EngineHost.Objects().Select(g => g.GetComponent<EndlessObstacle>()).Where(o => o != null).ToArray();
		Assert.NotEmpty(obstacles);
		Assert.All(obstacles, o => {
			Assert.True(o.gameObject.activeSelf);
			Assert.StartsWith("Container", o.transform.parent.name);
			Assert.InRange(Mathf.Abs(o.transform.localScale.z), o.minScale.x, o.maxScale.z);
		});
		Assert.Contains(obstacles, o => o.transform.position.z > Frame.position.z);
		Assert.Contains(Find("Endless Trail").transform.Cast<Transform>(), t => t.position.z > Frame.position.z);
		Drive(100);
		Drive(100);
		Drive(100);
		// After four 100 m drives, Track 1 has been moved more than 100 m ahead of Track 2.
		Assert.True(Find("Track 1").transform.position.z > Find("Track 2").transform.position.z + 100);
		// The clouds go to the far end of the track, that of the mesh moved ahead.
		Assert.True(Find("Clouds").transform.position.z > Find("Track 1").transform.position.z + 100);
		Transform[] trail = Find("Endless Trail").transform.Cast<Transform>().ToArray();
		// The trail holds 8 pieces, and the one named "0" is no longer among them.
		Assert.Equal(8, trail.Length);
		Assert.DoesNotContain(trail, t => t.name == "0");
	}

	[Fact]
	public void Job26_PausedFreeRoamPlaysTheLevelPickedWithTheTruckRepairedOnItsPlatform() {
		ToFreeRoam();
		HitTnt();
		Assert.True(Find<ImpactMeshDeform>("Truck Frame").amountOfDamage > 0);
		Pause();
		Assert.Equal(0, Time.timeScale);
		Run("press \"Level Selection\" LevelSelectionHandler.FreePlay", "wait 1");
		// FreePlay resumes time, closes the menu, spawns the starting platform and puts the truck
		// back on it at rest.
		Assert.Equal(1, Time.timeScale);
		Assert.False(Find("Level Selection").activeSelf);
		Assert.NotNull(GameObject.Find("StartingPlatform(Clone)"));
		Assert.Equal(new Vector3(0, 0.1f, 0), Frame.position);
		Assert.Equal(Vector3.zero, Find<Rigidbody>("Truck Frame").velocity);
		Assert.Equal(0, Find<ImpactMeshDeform>("Truck Frame").amountOfDamage);
		DeformMesh body = Find<DeformMesh>("Body 0");
		// Repair restores each deformed vertex to its original position, and the bumper is
		// parented back to Body 0.
		Assert.Equal(body.originalVerts, body.meshVerts);
		Assert.Equal("Body 0", Find("Bumper").transform.parent.name);
	}

	[Fact]
	public void FreeRoamLockedLevelIsNotPlayed() {
		ToFreeRoam();
		Pause();
		Swipe(1000, 400);
		Run("press \"Level Selection\" LevelSelectionHandler.FreePlay", "wait 1");
		// On a level FreePlay refuses, the menu stays open, time stays paused and no platform is
		// spawned.
		Assert.True(Find("Level Selection").activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Null(GameObject.Find("StartingPlatform(Clone)"));
	}

	[Fact]
	public void Job28_FreeRoamSceneryIsPlacedAndAnimated() {
		ToFreeRoam();
		Assert.True(Find<Image>("Map Name Fade").color.a < 0.2f);
		GameObject[] shadows = GameObject.FindGameObjectsWithTag("ShadowChunk");
		Assert.Equal(9, shadows.Length);
		// All nine shadow chunks lie on the ground within 3 m of (20, 0, 20).
		Assert.All(shadows, s => Assert.True(s.transform.position.y < 0.1f && Vector3.Distance(s.transform.position, new Vector3(20, 0, 20)) < 3));
		Assert.Equal(9, Find("Block Grid").transform.Cast<Transform>().Count());
		Transform[] rocks = Find("Scattered Rocks").transform.Cast<Transform>().ToArray();
		Assert.Equal(20, rocks.Length);
		Assert.All(rocks, r => Assert.True(r.position.y == 0 && r.localScale.x >= 0.5f && r.localScale.x <= 2));
		Mesh rock = Find<MeshFilter>("Snowy Rock").mesh;
		// Among the first eight vertices of the snowy rock, a vertex is white exactly where its
		// normal points upward.
		Assert.All(Enumerable.Range(0, 8), i => Assert.Equal(rock.normals[i].y > 0, rock.colors[i] == Color.white));
		Material water = Find<WaterMaterial>("Water").waterMat;
		Vector2 flow = water.mainTextureOffset;
		Wait(15);
		Assert.NotEqual(flow, water.mainTextureOffset);
		Assert.InRange(water.GetFloat("_Parallax"), 0, 0.08f);
		Assert.True(Find<GrassAnimation>("Grass").grassMat.GetVector("_WaveAndDistance").x > 0);
		Assert.True(Find<AudioSource>("Ambient Sounds").plays > 0);
		// The map name fade starts almost clear and is fully opaque after the 15 s wait.
		Assert.Equal(1, Find<Image>("Map Name Fade").color.a);
	}

	[Fact]
	public void MenuEffectsPulseSpinFitScrollAndPickColours() {
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Select\"", "wait 1");
		Transform icon = Find("Dealer Icon").transform;
		float size = icon.localScale.y;
		Wait(0.5f);
		Assert.NotEqual(size, icon.localScale.y);
		// The dealer icon's scale pulses between 1 and 1.1.
		Assert.InRange(icon.localScale.y, 1, 1.1f);
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Purchase\"", "wait 2", "press \"Vehicle Purchase\" PurchaseVehicle.ChangeTruck 9", "wait 1");
		Assert.Equal("Hauler 6x6", Text("Dealer Model"));
		// The long model name is shown at font size 24; ChangeTruck -9 afterwards returns to the
		// first truck before buying it.
		Assert.Equal(24, Find<Text>("Dealer Model").fontSize);
		Run("press \"Vehicle Purchase\" PurchaseVehicle.ChangeTruck -9", "wait 1", "press \"Vehicle Purchase\" PurchaseVehicle.PurchaseTruck", "wait 2",
			"press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Edit\"", "wait 1", "press \"Vehicle Edit\" EditVehicle.EnableColor", "wait 1",
			"mouse 960 540", "key \"mouse 0\" down", "key \"mouse 0\" up");
		// A click at the centre of the screen picks cyan.
		Assert.Equal(new Color(0, 1, 1), Find<ColorPicker>("Paint Menu").pickerColor);
		Run("press \"Vehicle Edit\" EditVehicle.EnableBodyKit", "wait 1");
		Find<Scrollbar>("Body Parts Scrollbar").value = 0.25f;
		Run("press \"Body Parts Menu\" ScrollIndicators.SetIndicators");
		Assert.Equal(0.25f, Find<Image>("Top Indicator").color.a);
		// With the scrollbar at 0.25, the top indicator's alpha is 0.25 and the bottom one's is 1
		// minus that, 0.75.
		Assert.Equal(0.75f, Find<Image>("Bottom Indicator").color.a);
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Mode Select\"", "wait 1");
		float gear = Find("Gear Icon").transform.localEulerAngles.z;
		Wait(0.5f);
		// The gear turns 45° in half a second, 90° a second, with its z angle decreasing.
		Assert.Equal(45, Mathf.DeltaAngle(Find("Gear Icon").transform.localEulerAngles.z, gear), 1);
	}
}
