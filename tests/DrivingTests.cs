/*
 * Plays the game from its menus through Run's scripted steps (presses of a named object's method,
 * waits, set velocities, keys, axes and mouse moves) and then asserts on the fields of the
 * truck's, camera's and level's components. Most tests start with ToRace or Buy, which go through
 * the vehicle purchase screen first. HitCone and Bump give the impact tests a fixed approach, so
 * the speed a test passes is the speed at which the truck meets the cone. A test that switches
 * Application.platform puts it back in a finally block, so a failed assert does not leave later
 * tests on the keyboard path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Driving, damage, cameras and weather: the race of level 1 with the truck bought first, unless a test says otherwise.
public class DrivingTests : Game {
	/// <summary>
	/// Each helper looks the object up again on every read, so it follows whatever truck the
	/// current scene holds.
	/// </summary>
	static TruckControls Controls => Find<TruckControls>("Truck Frame");
	static ImpactMeshDeform Damage => Find<ImpactMeshDeform>("Truck Frame");
	static Transform Frame => Find("Truck Frame").transform;
	/// <summary>
	/// The emission texture of the truck's main material; the tests compare it with the brake,
	/// reverse, both and night textures the controls keep.
	/// </summary>
	static Texture Lights => Controls.mainMat.GetTexture("_EmissionMap");

	// Buys the dealer's truck that many steps along its list (by price, the cheapest first), picks a weather mode
	// and plays level 1, its tutorial cards seen before.
	static void ToRace(int truck = 0, int weather = 0) {
		Buy(truck);
		PlayerPrefs.SetInt("GameTut", 1);
		// The weather mode is pressed before StartGame; Job23 expects the winter mode to show up
		// in the loaded level's name.
		Run($"press \"Weather Select\" SelectWeather.SetMode {weather}", "press \"Main Camera\" PlayGame.StartGame \"@Main Menu\"", "wait 3");
		PlayTile();
	}
	static void Buy(int truck) {
		// Only a truck past the first gets its money set, so buying the first one depends on the
		// money already saved.
		if (truck > 0) PlayerPrefs.SetInt("Money", 100000);
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Purchase\"", "wait 2");
		// ChangeTruck takes the number of steps along the dealer's list, e.g. 12 reaches the
		// "Tracker" and 3 the "RC Buggy".
		if (truck > 0) Run($"press \"Vehicle Purchase\" PurchaseVehicle.ChangeTruck {truck}", "wait 1");
		Run("press \"Vehicle Purchase\" PurchaseVehicle.PurchaseTruck", "wait 2");
	}
	/// <summary>
	/// Each press is followed by a tenth of a second, so one frame of the change has run before the
	/// test reads the result.
	/// </summary>
	static void Press(string call) => Run("press \"Truck Frame\" TruckControls." + call, "wait 0.1");
	/// <summary>
	/// Turns a 0 to 360 Euler angle into -180 to 180, e.g. 327.5 gives -32.5, which is how the
	/// steering hub check below can use a negative range.
	/// </summary>
	static float Angle(float euler) => Mathf.DeltaAngle(0, euler);

	// Lines the truck up with the first cone and drives into it, the last metre at the speed given.
	static float HitCone(float speed) {
		// Sideways at 4.5 m/s for one second lines the truck up with the cone, then 10 m/s for 2.1
		// s carries it 21 m forward, ending about a metre short.
		Run("velocity \"Truck Frame\" -4.5 0 0", "wait 1", "velocity \"Truck Frame\" 0 0 10", "wait 2.1");
		return Bump(speed);
	}
	// Backs off and drives into the cone again; returns how far the camera shook off its height meanwhile.
	static float Bump(float speed) {
		// Backing off at 5 m/s for 0.2 s opens a metre of space again before the set speed is
		// given.
		Run("velocity \"Truck Frame\" 0 0 -5", "wait 0.2", $"velocity \"Truck Frame\" 0 0 {speed}");
		float shake = 0;
		// Watches long enough to cover 2 m at that speed plus half a second: 0.7 s at 10 m/s,
		// about 1.83 s at 1.5 m/s.
		for (float t = 0; t < 2 / speed + 0.5f; t += 0.02f) {
			Wait(0.02f);
			// Measured against an absolute height of 3, so it only reads as shake while the frame
			// sits near height 0 and the race camera rests 3 above it, as Job22 checks.
			shake = Mathf.Max(shake, Mathf.Abs(Find("Main Camera").transform.position.y - 3));
		}
		return shake;
	}

	[Fact]
	public void Job20_ThrottleAndSteeringTurnTheWheelsAndHubs() {
		ToRace();
		Run("press \"Truck Frame\" TruckControls.SetThrottle 1", "press \"Truck Frame\" TruckControls.SetSteering 1", "wait 1");
		Assert.True(Controls.axis1 > 1);
		// A full right steer turns the front hubs to about -32.5 degrees about x.
		Assert.InRange(Angle(Controls.steeringHubs[0].targetRotation.eulerAngles.x), -33.1f, -32);
		// Only wheels active in the hierarchy are checked, since a truck may leave some of its
		// wheels inactive.
		Assert.All(Controls.wheels.Where(w => w.gameObject.activeInHierarchy), w => Assert.True(w.angularVelocity.x > 10));
	}

	[Fact]
	public void KeysDriveSteerBrakeShiftAndSlowTimeOnPc() {
		// The PC platform makes the controls read keys and axes instead of the on-screen buttons.
		Application.platform = RuntimePlatform.WindowsEditor;
		try {
			ToRace();
			// The input manager turns the a and d keys into the Steering axis.
			Run("key w down", "key a down", "axis Steering -1", "wait 1");
			Assert.True(Controls.axis1 > 1);
			Assert.True(Controls.axis2 < -1);
			Run("key w up", "key a up", "axis Steering 0", "key s down", "wait 0.1");
			// Holding s brakes and drops the throttle axis to exactly 0.
			Assert.True(Controls.braking);
			Assert.Equal(0, Controls.axis1);
			Run("key s up", "key r down", "key r up", "axis Throttle 0.5", "wait 0.1");
			// Pressing and releasing r puts the gear into reverse, so half throttle comes out
			// negative.
			Assert.Equal(-1, Controls.reverse);
			Assert.Equal(-0.45f, Controls.axis1, 2);
			Run("key space down");
			Assert.Equal(0.3f, Time.timeScale);
			Run("key space up");
			Assert.Equal(1, Time.timeScale);
		} finally {
			Application.platform = RuntimePlatform.Android;
		}
	}

	[Fact]
	public void BrakeAndReverseGearSwitchTheLights() {
		ToRace();
		// A negative throttle is a brake, which switches the emission keyword on.
		Press("SetThrottle -2");
		Assert.True(Controls.braking);
		Assert.True(Controls.mainMat.IsKeywordEnabled("_EMISSION"));
		Assert.Equal(Controls.brakeEmis, Lights);
		// setGear toggles the gear: the lever goes to -40 in reverse and back to 40 forward, and
		// braking in reverse shows the combined texture.
		Press("setGear");
		Assert.Equal(-40, Find("Gear Lever").transform.localPosition.y);
		Assert.Equal(Controls.bothEmis, Lights);
		Run("press \"Truck Frame\" TruckControls.SetThrottle 1", "wait 1");
		Assert.True(Controls.axis1 < -1);
		Assert.Equal(Controls.reverseEmis, Lights);
		Press("setGear");
		Assert.Equal(40, Find("Gear Lever").transform.localPosition.y);
		// Forward with no brake held leaves no light texture on, so the emission keyword goes off.
		Assert.False(Controls.mainMat.IsKeywordEnabled("_EMISSION"));
	}

	[Fact]
	public void DamagePastItsThresholdsSmokesThenBurnsAndCutsTheEngine() {
		ToRace();
		// 20 damage gives smoke without fire, 50 gives fire with the engine sound off, and 10
		// clears both; the thresholds lie in between.
		Damage.amountOfDamage = 20;
		Press("SetThrottle 1");
		Assert.True(Controls.damageSmoke.isPlaying);
		Assert.False(Controls.fire.activeSelf);
		Damage.amountOfDamage = 50;
		Wait(1);
		Assert.True(Controls.fire.activeSelf);
		Assert.False(Controls.motorSounds.sounds.enabled);
		Assert.True(Controls.axis1 < 0.2f);
		Assert.Equal(0, Controls.axis1);  // the throttle held meanwhile is not passed on
		Damage.amountOfDamage = 10;
		Wait(0.1f);
		Assert.False(Controls.damageSmoke.isPlaying);
		Assert.False(Controls.fire.activeSelf);
		// Dropping back below the fire threshold re-enables the engine sound and starts it playing
		// again.
		Assert.True(Controls.motorSounds.sounds.enabled && Controls.motorSounds.sounds.isPlaying);
	}

	[Fact]
	public void TankTracksTurnTheSidesOppositeWays() {
		// The tracked truck has its hubs locked and its steering rod hidden, so steering spins the
		// left and right tyres opposite ways instead of turning them.
		ToRace(12);
		Assert.Equal("Tracker", Find<GetTruckParts>("Truck").truckStats.name);
		Assert.All(Controls.steeringHubs, h => Assert.Equal(ConfigurableJointMotion.Locked, h.angularXMotion));
		Assert.False(Find("SteeringRod").activeSelf);
		Assert.Equal(-0.2f, Damage.strength);
		Press("SetSteering 1");
		Wait(0.5f);
		Assert.All(new[] { "Tire FL", "Tire RL" }, t => Assert.True(Find<Rigidbody>(t).angularVelocity.x < -1));
		Assert.All(new[] { "Tire FR", "Tire RR" }, t => Assert.True(Find<Rigidbody>(t).angularVelocity.x > 1));
		Assert.Equal("Tracks", Find<MeshCollider>("Tire FL").sharedMaterial.name);
	}

	[Fact]
	public void RcCarIsShrunkAndLighter() {
		ToRace(3);
		Assert.Equal("RC Buggy", Find<GetTruckParts>("Truck").truckStats.name);
		// The RC car's chassis is scaled to 0.3 and its frame weighs 500.
		Assert.Equal(0.3f, Find("Chassis").transform.localScale.x, 3);
		Assert.Equal(500, Find<Rigidbody>("Truck Frame").mass);
	}

	[Fact]
	public void RcCarGivesBackTheCentreOfMassItScaledWhenAnotherTruckIsPicked() {
		Buy(3);
		Buy(0);
		// Read after the first truck is bought back, so the RC car's scaling has already run once
		// before.
		float before = Controls.mainRigidbody.centerOfMass.z;
		Run("press \"Vehicle Select\" Garage.SelectVehicle -1", "wait 1", "press \"Vehicle Select\" Garage.SelectVehicle 1", "wait 1");
		// Each of the two GetParts lowers it by lowerCenterOfMass.
		Assert.Equal(before - 2 * Controls.lowerCenterOfMass, Controls.mainRigidbody.centerOfMass.z, 3);
	}

	[Fact]
	public void ControlsTakeTheTabletLayoutAndKeepTheirSizeAndSide() {
		// The device setting the test's name calls the tablet layout; it is set before the race so
		// the layout is applied when the controls load.
		PlayerPrefs.SetInt("DeviceType", 1);
		ToRace();
		Assert.Equal(1.4f, Find("Gas").transform.localScale.x, 3);
		Assert.Equal(new Vector2(0.42f, -0.3f), Find<UIAnchor>("Gas").relativeOffset);
		Assert.Equal(new Vector3(0, -8.4f, 12), Find("Cam Block").transform.localPosition);
		Run("press Canvas MainMenuHandler.OpenMenu \"@Control Settings\"", "wait 1", "press \"Button Scale\" Slider.set_value 1.5",
			"press \"Control Settings\" EditControls.ChangeScale", "press \"Control Settings\" EditControls.SwapSides");
		// Swapping sides moves the gear button at once, before any level loads.
		Assert.Equal(new Vector3(-185, 150, 0), Find("Gear").transform.localPosition);
		PlayTile();
		// The scale of 1.5 and the swapped sides outlast loading the next tile: the right controls
		// now sit on the left at -100, the left ones at 100.
		Assert.Equal(1.5f, Find("Right Controls").transform.localScale.x, 3);
		Assert.Equal(-100, Find("Right Controls").transform.localPosition.x, 1);
		Assert.Equal(100, Find("Left Controls").transform.localPosition.x, 1);
	}

	[Fact]
	public void DustRisesFromTyresSpinningOnTheGround() {
		ToRace();
		Run("press \"Truck Frame\" TruckControls.SetThrottle 1", "velocity \"Truck Frame\" 0 0 10", "wait 1");
		Assert.True(Find<CollisionParticles>("Tire FR").particles.emitted > 5);
		// The rear tyres stand on the start platform, which is no ground.
		Assert.Equal(0, Find<CollisionParticles>("Tire RR").particles.emitted);
	}

	[Fact]
	public void Job21_DrivingIntoAConeDentsAndDarkensTheTruckAndBreaksPartsOff() {
		ToRace();
		HitCone(10);
		// The damage taken equals the impact speed: 10 here, 2.4 for the bump below and 1.5 for
		// the wrecked car in free roam.
		Assert.Equal(10, Damage.amountOfDamage, 1);
		DeformMesh body = Find<DeformMesh>("Body 0");
		// The largest distance between a vertex and its original place must pass half a metre.
		Assert.True(body.meshVerts.Zip(body.originalVerts, (a, b) => (a - b).magnitude).Max() > 0.5f);
		// Dented vertices are darkened through the mesh's vertex colours, so at least one red
		// channel falls below 0.5.
		Assert.True(Find<MeshFilter>("Body 0").mesh.colors.Min(c => c.r) < 0.5f);
		Assert.All(new[] { "Hood", "Bumper" }, part => Assert.Null(Find(part).transform.parent));
		// The hood holds the headlights.
		Assert.Equal(Color.black, Damage.headLight.color);
	}

	[Fact]
	public void BumpsSoundAndDimTheHeadlightAndAHardHitBreaksTheBumperOffAndShakesTheCamera() {
		ToRace();
		// At 1.5 m/s the hit plays a sound but gives no damage and no shake, so the truck's damage
		// threshold lies between 1.5 and 2.4.
		Assert.Equal(0, HitCone(1.5f));
		Assert.Equal(0, Damage.amountOfDamage);
		AudioSource sound = Find<CollisionSounds>("Truck Frame").source;
		Assert.Equal(1, sound.plays);
		Bump(2.4f);
		Assert.Equal(2.4f, Damage.amountOfDamage, 1);
		// The volume is a tenth of the hit speed: 0.24 at 2.4, and 1 for the hit at 10 below.
		Assert.Equal(0.24f, sound.volume, 2);
		Assert.Equal(0.88f, Damage.headLight.color.r, 2);
		Assert.False(Find<DeformMesh>("Bumper").seperated);
		Wait(1);
		Assert.True(Bump(10) > 0.2f);
		Assert.Null(Find("Bumper").transform.parent);
		Assert.True(Find<MeshCollider>("Bumper").enabled);
		Assert.NotNull(Find<Rigidbody>("Bumper"));
		// The hood's farthest dent passes the joint strength too, whatever vertex comes last: it goes with its headlights.
		Assert.Null(Find("Hood").transform.parent);
		Assert.Equal(Color.black, Damage.headLight.color);
		Assert.Equal(3, sound.plays);
		Assert.Equal(1, sound.volume, 2);
		// The world sound object is moved to the cone the truck struck.
		Assert.Equal(Find("Cone 1").transform.position, Find("World Sounds").transform.position);
	}

	[Fact]
	public void Job21_TheTruckDentsAWreckedCarInFreeRoamAndShakesTheCamera() {
		Buy(0);
		Run("press \"Mode Select\" ModeSelect.LaunchFreeRoam \"@Mode Select\"", "wait 5");
		var wreck = Find<ImpactMeshDeformOld>("Wrecked Car");
		Vector3[] before = (Vector3[])wreck.deformMesh.mesh.vertices.Clone();
		// Slow enough that the truck's own damage stays below its threshold: the shake is the car's.
		Run("velocity \"Truck Frame\" -1.5 0 0");
		float shake = 0;
		for (float t = 0; t < 2.5f; t += 0.02f) {
			Wait(0.02f);
			// Measured from the frame's height plus 3, since in free roam the truck does not sit
			// at height 0.
			shake = Mathf.Max(shake, Mathf.Abs(Find("Main Camera").transform.position.y - Frame.position.y - 3));
		}
		Assert.Equal(1.5f, wreck.amountOfDamage, 1);
		Assert.True(wreck.deformMesh.mesh.vertices.Zip(before, (a, b) => (a - b).magnitude).Max() > 0.05f);
		Assert.True(shake > 0.01f);
	}

	[Fact]
	public void Job21_ResetGivesAWreckWithoutHoodOrVertexColoursItsShapeBack() {
		Buy(0);
		Run("press \"Mode Select\" ModeSelect.LaunchFreeRoam \"@Mode Select\"");
		while (GameObject.Find("Wrecked Car") == null) Wait(0.02f);
		var wreck = Find<ImpactMeshDeformOld>("Wrecked Car");
		wreck.useSeperateHood = wreck.useVertexShader = false;
		Wait(1);
		// The shape is copied after a second has passed, so the reset is compared with the shape
		// the wreck had before the hit, not the mesh as first loaded.
		Vector3[] shape = (Vector3[])wreck.deformMesh.mesh.vertices.Clone();
		Run("velocity \"Truck Frame\" -1.5 0 0", "wait 2.5");
		Assert.NotEqual(shape, wreck.deformMesh.mesh.vertices);
		Run("press \"Wrecked Car\" ImpactMeshDeformOld.Reset");
		// Reset gives the vertices back exactly, not just close to them.
		Assert.Equal(shape, wreck.deformMesh.mesh.vertices);
	}

	[Fact]
	public void Job22_RaceCameraAndArrowFollowTheTruck() {
		ToRace();
		Run("velocity \"Truck Frame\" 0 0 10", "wait 1", "velocity \"Truck Frame\" 0 0 0", "wait 2");
		Transform cam = Find("Main Camera").transform;
		// Two seconds after the truck stops, the race camera rests within 0.1 of 3 above and 8
		// behind the frame, looking at it.
		Assert.True((cam.position - (Frame.position + new Vector3(0, 3, -8))).magnitude < 0.1f);
		Assert.True(Vector3.Angle(cam.forward, Frame.position - cam.position) < 1);
		// The arrow holder sits exactly 4 above the frame.
		Assert.Equal(Frame.position + Vector3.up * 4, Find("Game Stuff").transform.position);
	}

	[Fact]
	public void ShadowAndShocksFollowTheTruck() {
		ToRace();
		Run("velocity \"Truck Frame\" 0 0 10", "wait 1");
		Transform shadow = Find("Blob Shadow Projector").transform;
		Assert.Equal(Frame.position + Vector3.up * 4, shadow.position);
		// The shadow projector sits 4 above the frame and points straight down.
		Assert.Equal(90, shadow.eulerAngles.x, 1);
		Transform top = Find("Shock Top FR").transform;
		// The top of each shock turns to face its bottom part as the suspension moves.
		Assert.True(Vector3.Angle(top.forward, Find("Shock Bottom FR").transform.position - top.position) < 1);
	}

	[Fact]
	public void MenuCameraIsDraggedAlongItsPathLookingAtTheTruck() {
		Transform cam = Find("Main Camera").transform;
		Vector3 start = cam.position;
		// CanMove lets the drag take effect; 300 pixels of drag to the right move the camera more
		// than 3 along its path toward Camera Point 1.
		Run("press \"Main Camera\" PointSplinePathFollow.CanMove 1", "mouse 500 500", "key \"mouse 0\" down", "mouse 600 500", "mouse 700 500",
			"mouse 800 500", "key \"mouse 0\" up", "wait 2");
		Assert.True((cam.position - start).magnitude > 3);
		Assert.True(Vector3.Distance(cam.position, Find("Camera Point 1").transform.position) < Vector3.Distance(start, Find("Camera Point 1").transform.position));
		// The camera looks at a point one unit above the truck base.
		Assert.True(Vector3.Angle(cam.forward, Find("Truck Base").transform.position + Vector3.up - cam.position) < 1);
	}

	[Fact]
	public void FreeRoamOrbitCameraCompassAndSignFollowTheTruck() {
		Buy(0);
		Run("press \"Mode Select\" ModeSelect.LaunchFreeRoam \"@Mode Select\"", "wait 3", "velocity \"Truck Frame\" 0 0 10", "wait 1",
			"velocity \"Truck Frame\" 0 0 0", "wait 3");
		Transform orbit = Find("Orbit Camera").transform;
		// The orbit camera settles within 0.2 of 4 above and 10 behind the frame, and the compass
		// sits 1.5 below it.
		Assert.True((orbit.position - (Frame.position + new Vector3(0, 4, -10))).magnitude < 0.2f);
		Assert.Equal(Frame.position - Vector3.up * 1.5f, Find("Compass").transform.position);
		Transform sign = Find("Turning Sign").transform;
		// The sign's yaw equals the angle between the sign's and the frame's positions taken as
		// vectors from the world origin, not the direction from one to the other.
		Assert.Equal(Vector3.Angle(sign.position, Frame.position), sign.localEulerAngles.y, 1);
		// A 200 pixel drag held half a second swings the pivot to between 40 and 60 degrees, and
		// the orbit camera follows within 2 degrees.
		Run("mouse 960 540", "key \"mouse 0\" down", "mouse 1160 540", "wait 0.5", "key \"mouse 0\" up", "wait 3");
		float yaw = Find("Camera Pivot").transform.eulerAngles.y;
		Assert.InRange(yaw, 40, 60);
		Assert.InRange(orbit.eulerAngles.y, yaw - 2, yaw + 2);
	}

	[Fact]
	public void Job23_WinterSnowsOnTheLevelAndTheTyresLeaveTracks() {
		// Weather mode 1 loads the winter level, with snowy terrain, snowfall, snow tyres and
		// snow-coloured dust.
		ToRace(0, 1);
		Assert.Equal("Level 1 Winter", Find<LevelSelectionHandler>("Level Selection").currentLevelName);
		Assert.True(Find("Snowy Terrain").activeSelf && Find("Snowfall").activeSelf);
		Assert.False(Find("Terrain").activeSelf);
		Assert.Equal(new Color(0.9f, 0.9f, 0.95f), Find<CollisionParticles>("Tire FR").particles.startColor);
		Assert.Equal("Snow", Find<MeshCollider>("Tire FR").sharedMaterial.name);
		Run("velocity \"Truck Frame\" 0 0 10", "wait 1");
		Assert.NotNull(Find<NewTracks>("Tire FR"));
		// The skidmarks' private "next" count, read by reflection, shows more than 10 marks were
		// laid in one second of driving.
		Assert.True((int)typeof(Skidmarks).GetField("next", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find<Skidmarks>("Skidmarks")) > 10);
	}

	[Fact]
	public void NightBringsRainHeadlightsAndNightLights() {
		// Weather mode 2 brings rain, night terrain, headlights and a directional light dimmed to
		// 0.3.
		ToRace(0, 2);
		Assert.True(Find("Rain").activeSelf && Find("Headlights").activeSelf && Find("Night Terrain").activeSelf);
		Assert.False(Find("Terrain").activeSelf);
		Assert.Equal(0.3f, Find<Light>("Directional Light").intensity);
		Assert.Equal("Rain", Find<MeshCollider>("Tire FR").sharedMaterial.name);
		Assert.Equal(Controls.lightsOnEmis, Lights);
		Press("SetThrottle -2");
		// At night the brake swaps the plain lights-on texture for the one with brakes lit.
		Assert.Equal(Controls.lightsOnBrake, Lights);
	}

	[Fact]
	public void ClearWeatherHasTheMapsDustSandTyresAndNoTracks() {
		ToRace();
		Assert.False(Find("Snowy Terrain").activeSelf || Find("Rain").activeSelf);
		Assert.Equal(new Color(0.8f, 0.6f, 0.4f), Find<CollisionParticles>("Tire FR").particles.startColor);
		Assert.Null(Find<NewTracks>("Tire FR"));
		Assert.Null(Find<Skidmarks>("Skidmarks"));
		// In clear weather the tyres' mesh colliders are off and their sphere colliders of radius
		// 0.5 are used instead.
		Assert.False(Find<MeshCollider>("Tire FR").enabled);
		Assert.Equal(0.5f, Find<SphereCollider>("Tire FR").radius);
	}
}
