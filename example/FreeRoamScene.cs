using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Scenes 4 to 7, the free roam maps: the truck drives a map with its level objects and scenery; the pause menu
// picks a built-in level, which is placed on the map with the truck on its start. Amounts are this scene's data.
public static class FreeRoamScene {
	// Layer masks: the ground is on the default layer, the rocks that cast shadows on 9, the walls of a rut on 11.
	const int Ground = 1, Rocks = 1 << 9, Ruts = 1 << 11;

	public static void Build() {
		CameraFollowCollision cam = EndlessScene.Drive("MainControls - Enable", Ground, out _, out Image controls);
		Rigidbody frame = cam.target.GetComponent<Rigidbody>();
		GameObject truck = frame.transform.root.gameObject;
		var spawn = truck.AddComponent<StartTeleport>();
		spawn.position = new Vector3(0, 0, -30);
		Transform canvas = controls.transform.parent;

		Transform world = Make.Obj("World").transform;
		GameObject Prefab(string name) => Make.Prefab(Make.Obj(name));
		GameObject Obj(string name, Vector3 position = default, Transform parent = null) {
			GameObject go = Make.Obj(name, parent ?? world);
			go.transform.localPosition = position;
			return go;
		}
		BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default) {
			var box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			box.center = center;
			return box;
		}
		Box(Obj("Ground", new Vector3(0, -0.5f, 0)), new Vector3(500, 1, 500));
		var dust = world.gameObject.AddComponent<SetDustColor>();
		dust.dustParticles = truck.GetComponentsInChildren<CollisionParticles>(true).Select(c => c.particles).ToArray();
		dust.maps = new[] { 4, 5, 6, 7 };
		dust.dustColors = new[] { new Color(0.8f, 0.65f, 0.45f), new Color(0.45f, 0.35f, 0.25f), new Color(0.3f, 0.3f, 0.3f), new Color(0.9f, 0.55f, 0.35f) };

		// The level pieces, indexed by pieceType, and the loader that places a level on the map.
		var loader = Make.Add<LevelReadAndWrite>("Level Handler");
		loader.gameObject.AddComponent<LevelEditor>().enabled = false;
		GameObject Piece(string name) {
			GameObject go = Prefab(name);
			go.tag = "EditorPiece";
			return go;
		}
		GameObject platform = Piece("StartingPlatform");
		Box(platform, new Vector3(8, 0.1f, 12), false, new Vector3(0, 0.05f, 0));
		var barrier = Obj("Start Barrier", new Vector3(0, 1, 6), platform.transform).AddComponent<TriggerRotate>();
		Box(barrier.gameObject, new Vector3(8, 2, 1), true);
		barrier.speed = 1;
		barrier.rotation = -90;
		// Free roam has no race: nothing counts the gates, cones and crates.
		GameObject checkpoint = Piece("Checkpoint");
		GameObject gate = Obj("Gate", Vector3.up * 2, checkpoint.transform);
		gate.tag = "Checkpoint";
		gate.AddComponent<Checkpoint>();
		Box(gate, new Vector3(8, 4, 1), true);
		foreach (float x in new[] { -4.5f, 4.5f }) Obj("Cone", new Vector3(x, 0.5f, 0), checkpoint.transform).AddComponent<CheckpointCone>();
		GameObject trailer = Piece("Trailer");
		Box(trailer, new Vector3(2.5f, 0.5f, 4));
		trailer.AddComponent<Rigidbody>().isKinematic = true;
		var connector = trailer.AddComponent<TrailerConnector>();
		connector.joint = trailer.AddComponent<ConfigurableJoint>();
		connector.stuff = Make.Obj("Load", trailer.transform, false);
		for (int i = 0; i < 3; i++) Obj("Crate " + (i + 1), new Vector3(0, 1, i * 1.2f - 1.2f), connector.stuff.transform).AddComponent<TrailerCrate>();
		loader.pieces = new[] { platform, checkpoint, trailer };

		var start = controls.gameObject.AddComponent<LevelStart>();
		start.levelLoader = loader;
		start.vehicle = frame;
		start.damageScript = truck.GetComponentInChildren<ImpactMeshDeform>();
		start.startHeight = 0.1f;

		// The pause menu: the level tiles, swiped and snapped; a tile picked is driven.
		Image selection = Make.Image("Level Selection", canvas, false);
		var generate = selection.gameObject.AddComponent<GenerateLevelSelection>();
		generate.levels = new[] { Make.Level("Level 1"), Make.Level("Level 2"), Make.Level("Level 3") };
		generate.tileSeperation = 600;
		Transform tiles = Make.Ui("Tiles", selection.transform).transform;
		Transform tile = Make.Ui("Level Tile", tiles).transform;
		foreach (string name in new[] { "Level Title", "Level Time", "Level Cones Hit" }) Make.Text(name, tile);
		Make.Image("Level Gear", tile);
		Make.Image("Level Lock", tile);
		generate.levelTileBase = tile.gameObject;
		var select = selection.gameObject.AddComponent<LevelSelectionHandler>();
		select.selectionGen = generate;
		select.tileParent = tiles;
		select.swipeSpeed = 1;
		select.coastSpeed = 2000;
		select.centerSpeed = 2000;
		select.levelLoader = loader;

		// Flipping the truck back over: the swipe area shows while it lies on its roof or side.
		var flip = Make.Add<FreeRoamFlipOver>("Flip Over");
		flip.baseTransform = frame.transform;
		flip.camTransform = cam.transform;
		flip.frame = frame;
		flip.flipStrength = 3000;
		flip.mask = Ground;
		flip.flipPlane = Make.Image("Flip Plane", canvas, false).gameObject;

		// The map's objects.
		var bounds = Obj("Map Bounds").AddComponent<KeepInBounds>();
		bounds.force = 10000;
		foreach (Vector3 side in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
			Box(bounds.gameObject, new Vector3(side.x == 0 ? 500 : 20, 10, side.z == 0 ? 500 : 20), true, side * 240 + Vector3.up * 5);
		GameObject rut = Obj("Rut", new Vector3(60, 0, 70));
		var keepInRut = rut.AddComponent<KeepInRut>();
		keepInRut.truck = frame;
		keepInRut.mask = Ruts;
		keepInRut.centerForce = 5000;
		keepInRut.centerLength = 1;
		foreach (float x in new[] { -3f, 3f }) Box(Obj("Rut Wall", new Vector3(x, 0.5f, 0), rut.transform), new Vector3(1, 1, 60)).gameObject.layer = 11;
		var elevator = Obj("Elevator", new Vector3(-20, 4, 20)).AddComponent<Elevator>();
		elevator.thisTransform = elevator.transform;
		elevator.moveSpeed = 2;
		elevator.stopDelay = 2;
		// Its kinematic body lets its trigger meet the ground, where it turns back up.
		Box(elevator.gameObject, new Vector3(4, 0.5f, 4), true);
		elevator.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		var tnt = Obj("TNT", new Vector3(10, 0.75f, -10)).AddComponent<TNT>();
		tnt.boxCollider = Box(tnt.gameObject, Vector3.one * 1.5f);
		tnt.expandedSize = Vector3.one * 6;
		tnt.moveSpeed = 2;
		tnt.emitAmount = 50;
		tnt.particles = new[] { Obj("Explosion", Vector3.zero, tnt.transform).AddComponent<ParticleSystem>() };
		tnt.meshRender = tnt.gameObject.AddComponent<MeshRenderer>();
		tnt.audioS = tnt.gameObject.AddComponent<AudioSource>();
		tnt.hitThreshold = 3;
		var pole = Obj("Bridge Pole", new Vector3(30, 6, 10)).AddComponent<ExtendingPole>();
		pole.transform.rotation = Quaternion.Euler(-90, 0, 0);
		pole.mask = Ground;
		var blades = Obj("Windmill Blades", new Vector3(-40, 12, 40)).AddComponent<Rotate>();
		blades.rotateSpeedMin = 1;
		blades.rotateSpeedMax = 3;
		blades.rotateDirection = Vector3.forward;
		var tube = Obj("Rolling Tube", new Vector3(40, 1, 40)).AddComponent<RotateTube>();
		tube.rigid = tube.gameObject.AddComponent<Rigidbody>();
		tube.forceDirection = Vector3.right;
		tube.force = 5;
		tube.maxSpeed = 2;
		// A wrecked car parked left of the start, its body and hood dented by what hits it.
		var wreck = Obj("Wrecked Car", new Vector3(-6, 0.8f, -30)).AddComponent<ImpactMeshDeformOld>();
		wreck.transform.localScale = new Vector3(4, 1.5f, 2);
		wreck.gameObject.AddComponent<BoxCollider>();
		wreck.gameObject.AddComponent<Rigidbody>().mass = 800;
		wreck.deformMesh = wreck.gameObject.AddComponent<MeshFilter>();
		wreck.deformMesh.sharedMesh = Make.Mesh("Wreck Body");
		Obj("Hood", new Vector3(0, 0.5f, 0), wreck.transform).AddComponent<MeshFilter>().sharedMesh = Make.Mesh("Wreck Hood");
		wreck.thisTransform = wreck.transform;
		// Negative, so the body is pushed in along the hit.
		wreck.strength = -0.4f;
		wreck.rigidbodyMultiplier = 0.001f;
		wreck.nonRigidbodyMultiplyer = 0.5f;
		wreck.deformSize = 1.5f;
		wreck.useVertexShader = true;
		wreck.useSeperateHood = true;
		wreck.moveAmount = 5;
		wreck.hoodUpMoveDeformSize = 1;
		wreck.minDistanceForUpMove = 0.1f;
		wreck.hoodMoveUpAmount = 0.1f;
		wreck.hoodUpMax = 0.5f;
		wreck.cam = cam;
		// Only the last map has the turntable.
		if (SceneManager.GetActiveScene().buildIndex == 7) {
			var turntable = Obj("Turntable", new Vector3(-40, 0.5f, -40)).AddComponent<TorqueRotation>();
			turntable.target = turntable.gameObject.AddComponent<Rigidbody>();
			turntable.force = 0.5f;
			turntable.wantedRot = 90;
		}
		// Kept across loads, as the map's music plays on.
		Make.Add<DontDestoryOnLoad>("Map Music");

		// The map camera: it orbits a pivot kept on the truck, turned and raised by a drag over its plane before the UI camera.
		var pivot = Obj("Camera Pivot").AddComponent<Position>();
		pivot.target = frame.transform;
		var orbit = Make.Add<smoothCamera>("Orbit Camera");
		orbit.gameObject.AddComponent<Camera>();
		orbit.target = pivot.transform;
		orbit.distance = 10;
		orbit.height = 4;
		orbit.UICam = Make.Add<Camera>("UI Camera");
		orbit.UICam.transform.position = new Vector3(0, 200, -10);
		orbit.cameraPlane = Box(Make.Obj("Camera Plane"), new Vector3(40, 30, 1)).gameObject;
		orbit.cameraPlane.transform.position = new Vector3(0, 200, 0);
		// The compass held below the truck, level, its needle turned to the truck's heading; a sign turns as the truck goes round.
		var compass = Obj("Compass").AddComponent<PositionAverage>();
		compass.posTarget1 = frame.transform;
		compass.posTarget2 = Obj("Compass Drop", Vector3.up * 1.5f).transform;
		compass.rotTarget = world;
		var needle = Obj("Compass Needle", default, compass.transform).AddComponent<Rotation>();
		needle.transform.localEulerAngles = new Vector3(90, 0, 0);
		needle.target = frame.transform;
		var sign = Obj("Turning Sign", new Vector3(30, 2, -30)).AddComponent<customLook>();
		sign.target = frame.transform;
		sign.chooseLook = Vector3.up;
		// The map's name, an object of its own that its fade shows from black and hides again after the delay.
		var fadeIn = Make.Text("Map Name", canvas, SceneManager.GetActiveScene().name).gameObject.AddComponent<SplashFade>();
		fadeIn.fadeImage = Make.Image("Map Name Fade", fadeIn.transform);
		fadeIn.fadeSpeed = 1;
		fadeIn.fadeDelay = 3;
		// A level sent to the game server, with its result shown.
		var upload = Make.Add<UploadLevel>("Level Upload");
		upload.text = Make.Ui("Upload Result", canvas).AddComponent<UILabel>();

		// Scenery effects.
		var water = Obj("Water", new Vector3(-60, -0.3f, -60)).AddComponent<WaterMaterial>();
		water.waterMat = Make.Material("Water");
		water.moveSpeed = new Vector2(0.05f, 0.05f);
		water.changeDirTimeMin = 2;
		water.changeDirTimeMax = 5;
		water.changeDirSpeed = 1;
		water.warpAmount = 0.2f;
		water.heightScalespeed = 0.02f;
		water.useScale = true;
		var grass = Obj("Grass").AddComponent<GrassAnimation>();
		grass.grassMat = Make.Material("Grass");
		grass.maxMove = 0.2f;
		grass.maxZ = 0.1f;
		grass.moveSpeed = 1;
		grass.movetime = 2;
		Box(Obj("Rock Arch", new Vector3(20, 4, 20)), new Vector3(4, 1, 4)).gameObject.layer = 9;
		var sun = Obj("Sun", new Vector3(20, 40, 20)).AddComponent<Light>();
		sun.transform.rotation = Quaternion.Euler(90, 0, 0);
		var shadows = sun.gameObject.AddComponent<raycastShadows>();
		shadows.lightSource = sun.transform;
		shadows.gridX = 3;
		shadows.gridZ = 3;
		shadows.gridSpacing = 0.05f;
		shadows.shadowChunk = Prefab("Shadow Chunk");
		shadows.shadowChunk.tag = "ShadowChunk";
		shadows.mask1 = Rocks;
		shadows.mask2 = Ground;
		var snowyRock = Obj("Snowy Rock", new Vector3(-30, 1, 10)).AddComponent<NormalsColorTest>();
		snowyRock.filter = snowyRock.gameObject.AddComponent<MeshFilter>();
		snowyRock.filter.sharedMesh = Make.Mesh("Rock");
		var blocks = Obj("Block Grid").AddComponent<Grid>();
		blocks.startPos = new Vector3(-30, 0.5f, -10);
		blocks.gridX = 3;
		blocks.gridZ = 3;
		blocks.gridSpacing = 2;
		blocks.cube = Prefab("Block");
		var scatter = Obj("Scattered Rocks").AddComponent<RandomPlaceObjects>();
		scatter.minPos = new Vector2(-200, -200);
		scatter.maxPos = new Vector2(200, 200);
		scatter.minScale = 0.5f;
		scatter.maxScale = 2;
		scatter.rayHeight = 50;
		scatter.amount = 20;
		scatter.layerMask = Ground;
		scatter.objectsToPlace = new[] { Prefab("Rock"), Prefab("Tree") };
		// Placed once as the map starts, as the editor placed them.
		scatter.place = true;
		var ambience = Obj("Ambient Sounds").AddComponent<PlayRandomSound>();
		ambience.sounds = new[] { Make.Clip("Bird 1"), Make.Clip("Bird 2"), Make.Clip("Wind") };
		ambience.pitchRange = new Vector2(0.9f, 1.1f);
		ambience.volumeRange = new Vector2(0.5f, 1);
		ambience.timeRange = new Vector2(5, 15);
		ambience.source = ambience.gameObject.AddComponent<AudioSource>();

		// Map 2 is played at night: its day and night scenery swapped, rain, the headlights on, the sun's disc hidden.
		GetTruckParts parts = truck.GetComponentInChildren<GetTruckParts>();
		MeshCollider[] tires = parts.rightTires.Concat(parts.leftTires).Select(t => t.GetComponent<MeshCollider>()).ToArray();
		NightMode night = LevelScene.Night(world, truck.GetComponentInChildren<TruckControls>(), cam.GetComponent<Camera>(), sun, tires);
		night.mainStuff = Obj("Day Scenery");
		night.ambientSounds = ambience.gameObject;
		night.sun = Obj("Sun Disc", Vector3.zero, sun.transform);
	}
}
