using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Scene 3, "Endless": the truck on a track that is generated ahead of it with its obstacles, scenery and trail;
// the run ends once the truck has stood still and pays coins for the distance. Amounts are this scene's data.
public static class EndlessScene {
	public static void Build() {
		// The track's bounds hold the truck, so the camera is kept out of nothing.
		Rigidbody frame = Drive("MainControls", 0, out MainMenuHandler menus, out Image controls).target.GetComponent<Rigidbody>();
		GameObject truck = frame.transform.root.gameObject;
		truck.transform.position = new Vector3(0, 0, 5);
		GameObject Prefab(string name) => Make.Prefab(Make.Obj(name));

		// Two track meshes leapfrog: a road's cross-section swept along the rings.
		var track = Make.Add<EndlessMesh>("Endless Track");
		track.baseMesh = new Mesh { name = "Track Profile" };
		track.baseMesh.vertices = new[] { new Vector3(-5, 0, 0), new Vector3(5, 0, 0), new Vector3(5, -1, 0), new Vector3(-5, -1, 0) };
		track.baseMesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		var filters = new MeshFilter[2];
		var colliders = new MeshCollider[2];
		for (int i = 0; i < 2; i++) {
			GameObject part = Make.Obj("Track " + (i + 1), track.transform);
			filters[i] = part.AddComponent<MeshFilter>();
			filters[i].sharedMesh = new Mesh { name = part.name };
			colliders[i] = part.AddComponent<MeshCollider>();
		}
		track.extrudedMesh1 = filters[0];
		track.extrudedMesh2 = filters[1];
		track.mCollider1 = colliders[0];
		track.mCollider2 = colliders[1];
		track.extrusions = 40;
		track.extrusionsPerSection = 10;
		track.extrusionLength = 5;
		track.bumpiness = 0.05f;
		track.hillSteepness = 0.1f;
		track.scalyness = 1.5f;
		track.hillGain = 0.01f;
		track.bumpGain = 0.005f;
		track.minDirection = new Vector3(-0.2f, 0, 1);
		track.maxDirection = new Vector3(0.2f, 0, 1);
		// Under one mesh's length (40 rings of 5 m), so the mesh under the truck is never the one moved ahead.
		track.regenDistance = 150;
		track.truck = frame.transform;
		track.sceneryFrequency = 6;
		track.obstacleFrequency = 15;
		track.obstacleGain = 0.5f;
		track.plantChance = 3;
		EndlessObstacle Obstacle(string name, bool linkScale, Vector3 minScale, Vector3 maxScale, bool canMirror) {
			var o = Prefab(name).AddComponent<EndlessObstacle>();
			o.thisTransform = o.transform;
			o.linkScale = linkScale;
			o.minScale = minScale;
			o.maxScale = maxScale;
			o.maxRotation = new Vector3(0, 0, 360);
			o.minHeight = -0.2f;
			o.trackWidth = 4;
			o.canMirror = canMirror;
			o.mirrorAxis = new Vector3(-1, 1, 1);
			return o;
		}
		track.obstacles = new[] {
			Obstacle("Rock", true, Vector3.one * 0.5f, Vector3.one * 1.5f, false).gameObject,
			Obstacle("Log", false, new Vector3(0.8f, 0.8f, 2), new Vector3(1, 1, 4), true).gameObject };
		track.scenery = new[] { Prefab("Tree"), Prefab("Boulder") };
		track.plants = new[] { Prefab("Bush"), Prefab("Cactus") };
		track.reflectionProbe = Make.Obj("Reflection Probe").transform;
		track.clouds = Make.Obj("Clouds").transform;
		track.startArea = Make.Obj("Start Area").transform;

		// The trail laid ahead: pieces in the model's axes (z up, y to the rear), each with its exit as child 0.
		var trail = Make.Add<EndlessTrail>("Endless Trail");
		trail.truck = frame.transform;
		trail.distAheadToSpawn = 100;
		trail.spawnedPieces = new List<GameObject>(new GameObject[8]);
		GameObject[] Pieces(string name) => new[] { 20, 30 }.Select(length => {
			GameObject piece = Prefab(name + " " + length);
			Make.Obj("Exit", piece.transform).transform.localPosition = Vector3.down * length;
			return piece;
		}).ToArray();
		trail.trailGroups = new[] {
			new EndlessTrail.trailGroup { distance = 500, trailPieces = Pieces("Easy Trail") },
			new EndlessTrail.trailGroup { distance = 1000000, trailPieces = Pieces("Rough Trail") } };

		// The run: the start screen, the distance and countdown on the controls, the results.
		var endless = Make.Add<EndlessStuff>("Endless Stuff");
		endless.truck = frame;
		endless.parts = truck.GetComponentInChildren<GetTruckParts>();
		endless.damage = truck.GetComponentInChildren<ImpactMeshDeform>();
		endless.transition = menus;
		endless.mainControls = controls.gameObject;
		endless.share = endless.gameObject.AddComponent<SharingSystem>();
		endless.ads = endless.gameObject.AddComponent<Ads>();
		endless.endBuzzer = endless.gameObject.AddComponent<AudioSource>();
		endless.sounds = endless.gameObject.AddComponent<AudioSource>();
		endless.popIn = Make.Clip("Pop");
		endless.coinCount = Make.Clip("Coins");
		endless.damageCoinReduction = 0.5f;
		endless.punchOutTime = 0.1f;
		endless.punchInTime = 0.1f;
		endless.punchScale = 0.3f;
		endless.textAnimDelay = 0.3f;
		Transform canvas = controls.transform.parent;
		Image start = Make.Image("Start Screen", canvas);
		endless.startScreen = start.gameObject;
		endless.startDistance = Make.Text("Best Distance", start.transform);
		endless.DistanceText = Make.Text("Distance", controls.transform);
		endless.endCountdown = Make.Text("End Countdown", controls.transform);
		endless.endScreen = Make.Image("End Screen", canvas, false);
		Text Result(string name) => Make.Text(name, endless.endScreen.transform);
		endless.finalDistance = Result("Final Distance");
		endless.earnedCoins = Result("Earned Coins");
		endless.damageCoins = Result("Damage Coins");
		endless.totalCoins = Result("Total Coins");
		endless.newScoreMessage = Make.Text("New Best", endless.endScreen.transform, "New best distance!", false).gameObject;
		LevelScene.Leaderboard(canvas);
	}

	// What the driving scenes hold: the truck, the race camera behind its frame (kept out of the layers of
	// cameraMask), and the canvas with the menu transitions and the driving controls with the gear lever.
	// Returns the camera, whose target is the truck's frame.
	internal static CameraFollowCollision Drive(string controlsName, int cameraMask, out MainMenuHandler menus, out Image controls) {
		GameObject truck = Truck.Build(null);
		Rigidbody frame = truck.GetComponentsInChildren<Rigidbody>(true).First(r => r.CompareTag("Player"));
		var cam = Make.Add<CameraFollowCollision>("Main Camera");
		cam.gameObject.AddComponent<Camera>();
		cam.target = frame.transform;
		cam.distance = 8;
		cam.height = 3;
		cam.damping = 4;
		cam.mask = cameraMask;
		cam.shakeAmount = 0.05f;
		cam.shakeDecay = 2;
		foreach (ImpactMeshDeform d in truck.GetComponentsInChildren<ImpactMeshDeform>(true)) d.cam = cam;

		Transform canvas = Make.Ui("Canvas", null).transform;
		menus = canvas.gameObject.AddComponent<MainMenuHandler>();
		menus.transition = canvas.gameObject.AddComponent<MenuTransition>();
		menus.transition.transitionSpeed = 0.3f;
		menus.transition.swoopSound = canvas.gameObject.AddComponent<AudioSource>();
		menus.transition.inputBlock = Make.Ui("Input Block", canvas, false);
		controls = Make.Image(controlsName, canvas);
		Transform gear = Make.Ui("Gear", controls.transform).transform;
		gear.localPosition = new Vector3(0, 150, 0);
		TruckControls truckControls = truck.GetComponentInChildren<TruckControls>();
		truckControls.gearPosition = Make.Ui("Gear Lever", gear).transform;
		truckControls.gearPosition.localPosition = Vector3.up * 40;
		return cam;
	}
}
