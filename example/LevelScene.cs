/*
 * Builds the level race scene from code by adding and wiring components on objects made through
 * Make. EndlessScene.Drive runs first and supplies the truck, the follow camera, the canvas with
 * its MainMenuHandler and the controls image; every later step reads its parts from that truck or
 * hangs menus on that canvas. LevelPlay is the shared hub: the loader, the start, the rewind, the
 * level-complete menu and the tutorial all hold the same instance. Night and Leaderboard are kept
 * as separate helpers because the free-roam and endless scenes call them too.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Scene 2 "Levels": the race through a built-in level, with the level selection, level complete,
// rewind and leaderboard menus on one canvas.
public static class LevelScene {
	public static void Build() {
		// Sets both the rewind's save count and its slider's top value (saveAmount - 1), so 30
		// saves map to slider positions 0 to 29.
		const int saveAmount = 30;

		// The truck stands on the starting platform at the origin, its tyres on the ground; levels run along +z.
		CameraFollowCollision cam = EndlessScene.Drive("MainControls - Enable", 1, out MainMenuHandler menus, out Image main);
		Rigidbody frame = cam.target.GetComponent<Rigidbody>();
		GameObject truck = frame.transform.root.gameObject;
		// Searches inactive children too and yields null when the truck has no component of that
		// type.
		T Part<T>() => truck.GetComponentsInChildren<T>(true).FirstOrDefault();
		TruckControls controls = Part<TruckControls>();
		GetTruckParts parts = Part<GetTruckParts>();
		ImpactMeshDeform damage = Part<ImpactMeshDeform>();
		// Right tyres first, then left; the same array goes to the snow mode, the night mode and
		// the rewind's wheel list.
		MeshCollider[] tires = parts.rightTires.Concat(parts.leftTires).Select(t => t.GetComponent<MeshCollider>()).ToArray();
		// Distinct lists a ParticleSystem once even when several CollisionParticles point at it.
		ParticleSystem[] dust = truck.GetComponentsInChildren<CollisionParticles>(true).Select(c => c.particles).Distinct().ToArray();

		// The tag lets Camera.main find this camera.
		cam.tag = "MainCamera";
		Camera camera = cam.GetComponent<Camera>();
		// Starts where the follow settings from Drive put it: 8 behind and 3 above the origin.
		cam.transform.position = new Vector3(0, 3, -8);
		var skidmarks = Make.Add<Skidmarks>("Skidmarks");
		// Every tyre track, active or not, draws into the one shared Skidmarks.
		foreach (NewTracks t in truck.GetComponentsInChildren<NewTracks>(true)) t.skidM = skidmarks;

		// The world, and what the snow and night modes swap in it.
		var light = Make.Add<Light>("Directional Light");
		Transform world = Make.Obj("World").transform;
		// Scenery is created under the world and active unless asked; the snow versions below
		// start hidden.
		GameObject Scenery(string name, bool active = true) => Make.Obj(name, world, active);
		GameObject ground = Scenery("Ground");
		ground.tag = "Level";
		// A box 1 thick centred at y = -0.5 has its top at y = 0; 200 long around z = 60 it spans
		// z = -40 to 160.
		ground.transform.position = new Vector3(0, -0.5f, 60);
		ground.AddComponent<BoxCollider>().size = new Vector3(60, 1, 200);
		// The dust takes this map's colour first; snow then whitens it.
		var dustColor = world.gameObject.AddComponent<SetDustColor>();
		dustColor.dustParticles = dust;
		// One colour and one index: map 2 gets this dust colour.
		dustColor.dustColors = new[] { new Color(0.8f, 0.6f, 0.4f) };
		dustColor.maps = new[] { 2 };
		var snow = world.gameObject.AddComponent<SnowMode>();
		// The ground gets its renderer here so the snow mode has one to change.
		snow.ground = ground.AddComponent<MeshRenderer>();
		snow.mainMesh = Scenery("Terrain");
		snow.trees = Scenery("Trees");
		snow.clouds = Scenery("Clouds 1");
		snow.clouds2 = Scenery("Clouds 2");
		snow.clouds3 = Scenery("Clouds 3");
		snow.sun = Scenery("Sun");
		snow.ambientSounds = Scenery("Ambient Sounds");
		snow.snowyMainMesh = Scenery("Snowy Terrain", false);
		snow.snowyGround = Scenery("Snowy Ground", false);
		snow.snowTrees = Scenery("Snow Trees", false);
		snow.snowParticles = Scenery("Snowfall", false);
		snow.snowSounds = Scenery("Snow Sounds", false);
		snow.mainCam = camera;
		snow.light = light;
		snow.dustParticles = dust;
		snow.particleColor = new Color(0.9f, 0.9f, 0.95f);
		snow.wheels = tires;
		snow.snow = new PhysicMaterial { name = "Snow" };
		// Night reuses the terrain, sounds and sun given to the snow mode, so both modes act on
		// the same day scenery.
		NightMode night = Night(world, controls, camera, light, tires);
		night.mainStuff = snow.mainMesh;
		night.ambientSounds = snow.ambientSounds;
		night.sun = snow.sun;
		world.gameObject.AddComponent<SandTires>();

		// This source is also the loader's soundPlayer.
		var sounds = Make.Add<WorldCollideSounds>("World Sounds");
		sounds.source = sounds.gameObject.AddComponent<AudioSource>();
		sounds.pitchRange = new Vector2(0.8f, 1.2f);
		sounds.volumeSensitivity = 0.1f;

		var play = Make.Add<LevelPlay>("Level Play");
		play.vehicle = frame;
		play.truckStuff = controls;
		play.startSens = 0.5f;
		play.timePenalty = 5;
		play.cratePenalty = 3;
		play.timePenaltyMove = 100;
		play.timePenaltyScale = 2;
		play.timePenaltyMaxHeight = 150;
		play.audioSource = play.gameObject.AddComponent<AudioSource>();
		play.penaltySound = Make.Clip("Penalty");
		play.checkpointSound = Make.Clip("Checkpoint");
		play.finishSound = Make.Clip("Finish");
		// The arrow above the truck points at the next checkpoint; it hides while rewinding.
		var gameStuff = Make.Add<Position>("Game Stuff");
		gameStuff.target = frame.transform;
		gameStuff.offset = Vector3.up * 4;
		play.gameArrow = Make.Obj("Game Arrow", gameStuff.transform, false).transform;

		// The level pieces, indexed by pieceType, and the loader that places them.
		var loader = Make.Add<LevelReadAndWrite>("Level Handler");
		loader.gameObject.AddComponent<LevelEditor>().enabled = false;
		loader.levelPlay = play;
		loader.soundPlayer = sounds;
		AudioClip knock = Make.Clip("Knock");
		// Each piece is tagged EditorPiece before it goes into the loader's list.
		GameObject Prefab(string name) {
			GameObject go = Make.Prefab(Make.Obj(name));
			go.tag = "EditorPiece";
			return go;
		}
		BoxCollider Solid(GameObject go, Vector3 center, Vector3 size) {
			var box = go.AddComponent<BoxCollider>();
			box.center = center;
			box.size = size;
			return box;
		}
		GameObject Child(string name, GameObject parent, Vector3 position) {
			GameObject go = Make.Obj(name, parent.transform);
			go.transform.localPosition = position;
			return go;
		}
		GameObject platform = Prefab("StartingPlatform");
		// Centred 0.1 down with 0.2 height, the platform's top lies at y = 0, level with the
		// ground.
		Solid(platform, Vector3.down * 0.1f, new Vector3(8, 0.2f, 12));
		// At z = 6 the barrier sits on the front edge of the 12-long platform.
		var barrier = Child("Start Barrier", platform, new Vector3(0, 1, 6)).AddComponent<TriggerRotate>();
		barrier.rotation = -90;
		barrier.speed = 1;
		GameObject checkpoint = Prefab("Checkpoint");
		var gate = Child("Gate", checkpoint, Vector3.zero).AddComponent<Checkpoint>();
		// The trigger spans x from -4 to 4 and y from 0 to 4; the cones at ±4.5 stand just outside
		// it.
		Solid(gate.gameObject, Vector3.up * 2, new Vector3(8, 4, 1)).isTrigger = true;
		gate.tag = "Checkpoint";
		gate.lookAtObject = gate.transform;
		CheckpointCone Cone(string name, float x) {
			// Each cone is a separate body: a 1×2×1 box lifted by 1 so its base is at its origin.
			var cone = Child(name, checkpoint, Vector3.right * x).AddComponent<CheckpointCone>();
			Solid(cone.gameObject, Vector3.up, new Vector3(1, 2, 1));
			cone.gameObject.AddComponent<Rigidbody>();
			cone.line = cone.gameObject.AddComponent<LineRenderer>();
			cone.celebration = Make.Obj("Celebration", cone.transform, false);
			cone.sensitivity = 0.5f;
			var info = cone.gameObject.AddComponent<ObjectInfo>();
			// Index 1 in loader.pieces is the checkpoint.
			info.pieceType = 1;
			info.collideSound = knock;
			return cone;
		}
		gate.cone1 = Cone("Cone 1", -4.5f);
		gate.cone2 = Cone("Cone 2", 4.5f);
		GameObject trailer = Prefab("Trailer");
		Solid(trailer, Vector3.zero, new Vector3(2.5f, 0.5f, 4));
		// The trailer and its crates share layer 18.
		trailer.layer = 18;
		trailer.AddComponent<Rigidbody>().isKinematic = true;
		var connector = trailer.AddComponent<TrailerConnector>();
		connector.joint = trailer.AddComponent<ConfigurableJoint>();
		connector.stuff = Child("Load", trailer, Vector3.zero);
		// The load starts inactive.
		connector.stuff.SetActive(false);
		for (int i = 0; i < 3; i++) {
			// z = i × 1.2 - 1.2 gives -1.2, 0 and 1.2, inside the trailer's ±2; at y = 0.75 a 0.8
			// crate's base is 0.1 above the trailer's top at 0.25.
			var crate = Child("Crate " + (i + 1), connector.stuff, new Vector3(0, 0.75f, i * 1.2f - 1.2f)).AddComponent<TrailerCrate>();
			Solid(crate.gameObject, Vector3.zero, Vector3.one * 0.8f);
			crate.gameObject.layer = 18;
			crate.gameObject.AddComponent<Rigidbody>();
			// Each crate holds the connector of its own trailer.
			crate.trailerScript = connector;
		}
		// The array order is the pieceType: 0 platform, 1 checkpoint, 2 trailer.
		loader.pieces = new[] { platform, checkpoint, trailer };

		// The canvas: the menus are its direct children, each with an Image.
		Transform canvas = menus.transform;
		Image Menu(string name, bool active = false) => Make.Image(name, canvas, active);
		Text Label(string name, Component parent, string text = "", bool active = true) => Make.Text(name, parent.transform, text, active);
		play.menuHandler = menus;

		// The race controls, with the start of the race.
		play.mainControls = main;
		play.timerDisplay = Label("Timer", main);
		play.checkpointsDisplay = Label("Checkpoints", main);
		play.penaltiesDisplay = Label("Penalties", main);
		// The time-penalty label starts hidden.
		play.timePenaltyDisplay = Label("Time Penalty", main, "", false);
		var tablet = main.gameObject.AddComponent<TabletControl>();
		// Each cluster is 400×250 and sits 380 below centre, mirrored at x = ±700.
		RectTransform Cluster(string name, float x) {
			var r = (RectTransform)Make.Ui(name, main.transform).transform;
			r.sizeDelta = new Vector2(400, 250);
			r.localPosition = new Vector3(x, -380, 0);
			return r;
		}
		UIAnchor Pad(string name, RectTransform cluster, float x) {
			var pad = Make.Ui(name, cluster).AddComponent<UIAnchor>();
			pad.transform.localPosition = Vector3.right * x;
			return pad;
		}
		RectTransform right = Cluster("Right Controls", 700), left = Cluster("Left Controls", -700);
		// The assignment stores the anchor, and the same expression yields it for its transform.
		tablet.gas = (tablet.gasAnchor = Pad("Gas", right, 100)).transform;
		tablet.brake = (tablet.brakeAnchor = Pad("Brake", right, -100)).transform;
		tablet.left = (tablet.leftAnchor = Pad("Steer Left", left, -100)).transform;
		tablet.right = (tablet.rightAnchor = Pad("Steer Right", left, 100)).transform;
		// The left pair mirrors the right pair in x: 0.42 and 0.3 against -0.42 and -0.3.
		tablet.gasPos = new Vector2(0.42f, -0.3f);
		tablet.brakePos = new Vector2(0.3f, -0.3f);
		tablet.leftPos = new Vector2(-0.42f, -0.3f);
		tablet.rightPos = new Vector2(-0.3f, -0.3f);
		tablet.tabletScale = Vector3.one * 1.4f;
		tablet.camBlock = Make.Ui("Cam Block", main.transform).transform;

		var start = main.gameObject.AddComponent<LevelStart>();
		start.levelLoader = loader;
		start.play = play;
		start.menuHandler = menus;
		start.vehicle = frame;
		start.damageScript = damage;

		// Rewinds: the button on the controls, the slider while rewinding, the shop when none are left.
		var rewind = Make.Add<CheckpointRestarter>("Rewind");
		rewind.saveAmount = saveAmount;
		rewind.saveTimeStep = 0.2f;
		rewind.movingThreshold = 0.5f;
		rewind.saveState = true;
		rewind.mainCam = cam.transform;
		rewind.cam = cam;
		rewind.vehicle = frame;
		rewind.truckScript = controls;
		rewind.deformScript = damage;
		rewind.partsScript = parts;
		rewind.play = play;
		rewind.transitioner = menus;
		rewind.mainControls = main.gameObject;
		rewind.gameStuff = gameStuff.gameObject;
		rewind.rewindButton = Make.Image("Rewind Button", main.transform);
		rewind.rewindIcon = Make.Image("Rewind Icon", rewind.rewindButton.transform);
		rewind.rewindIcon2 = Make.Image("Rewind Icon 2", rewind.rewindButton.transform);
		rewind.amountOfRewinds = Label("Rewinds Left", rewind.rewindButton);
		Image rewinding = Menu("Rewind Controls");
		rewind.rewindControls = rewinding.gameObject;
		rewind.positionSlider = Make.Ui("Position Slider", rewinding.transform).AddComponent<Slider>();
		rewind.positionSlider.maxValue = saveAmount - 1;
		// Overlap checks look at the default layer only.
		rewind.overlapMask = 1;
		// The blocked-respawn marker starts hidden, beside the first body under its parent.
		rewind.canRespawnDisplay = Make.Obj("Respawn Blocked", parts.Bodies[0].transform.parent, false);
		rewind.wheels = tires.Select(t => t.transform).ToArray();
		// Ahead of and behind each tyre, in the axes of the truck model (y towards the rear).
		rewind.wheelCheckPosititions = new[] { Vector3.up, Vector3.down };
		rewind.rewindPurchase = Menu("Rewind Shop");
		Label("Out Of Rewinds", rewind.rewindPurchase, "Out of rewinds");
		// The same Ads component serves the level-complete menu as end.ads.
		var ads = rewind.rewindPurchase.gameObject.AddComponent<Ads>();
		ads.rewardType = 1;
		ads.rewardAmount = 5;

		// The level selection: a tile a level, swiped and snapped, unlocked in turn.
		Image selection = Menu("Level Selection", true);
		// Open but unfilled, as a menu that is closed: its tiles must be built when the scene starts.
		selection.fillAmount = 0;
		start.levelSelection = selection;
		var generate = selection.gameObject.AddComponent<GenerateLevelSelection>();
		generate.levels = new[] { Make.Level("Level 1"), Make.Level("Level 2"), Make.Level("Level 3") };
		// Negative: the tiles run to the right, and the list moves left to the next level.
		generate.tileSeperation = -600;
		start.selectionGen = generate;
		Transform tiles = Make.Ui("Tiles", selection.transform).transform;
		// Only the tweens' end values are set: the lock drops 60, shrinks to zero and its top
		// turns 45°.
		var tile = Make.Ui("Level Tile", tiles).AddComponent<UnlockAnimation>();
		tile.soundfx = tile.gameObject.AddComponent<AudioSource>();
		foreach (string name in new[] { "Level Title", "Level Time", "Level Cones Hit" }) Label(name, tile);
		Make.Image("Level Gear", tile.transform);
		Image padlock = Make.Image("Level Lock", tile.transform);
		tile.lockPos = padlock.gameObject.AddComponent<TweenPosition>();
		tile.lockPos.to = Vector3.down * 60;
		tile.lockScale = padlock.gameObject.AddComponent<TweenScale>();
		tile.lockScale.to = Vector3.zero;
		tile.lockTop = Make.Ui("Lock Top", padlock.transform).AddComponent<TweenRotation>();
		tile.lockTop.to = new Vector3(0, 0, 45);
		tile.chainScale = Make.Ui("Chain", padlock.transform).AddComponent<TweenScale>();
		tile.chainScale.to = Vector3.zero;
		generate.levelTileBase = tile.gameObject;
		var select = selection.gameObject.AddComponent<LevelSelectionHandler>();
		select.selectionGen = generate;
		select.tileParent = tiles;
		// Signed negative like tileSeperation, -600.
		select.swipeSpeed = -1;
		select.coastSpeed = 500;
		select.centerSpeed = 2000;
		select.levelAdvance = -80;
		select.backButton = Make.Ui("Back", selection.transform);
		var tip = Make.Ui("Tip", selection.transform).AddComponent<RandomTip>();
		tip.text = tip.gameObject.AddComponent<UILabel>();
		tip.tips = new[] { "Hit a cone and it costs you time.", "A rewind takes you back a few seconds.", "Finish with no penalties to earn a golden gear." };

		var analytics = Make.Add<Analytics>("Analytics");
		var plays = analytics.gameObject.AddComponent<PlayAmountCheck>();
		plays.analytics = analytics;
		plays.playedOnceString = "Played Levels";
		plays.played100String = "Played Levels 100";
		plays.played1000String = "Played Levels 1000";

		// Level complete: the result counted up, then a message when one is due.
		Image complete = Menu("Level Complete");
		play.levelEndStuff = complete;
		var end = complete.gameObject.AddComponent<LevelComplete>();
		var share = complete.gameObject.AddComponent<SharingSystem>();
		// One SharingSystem serves both the selection and the level-complete menu.
		select.shareScore = end.shareScore = share;
		end.thisMenu = complete;
		end.levelSelection = selection;
		end.menuHandler = menus;
		end.selectionHandler = select;
		end.selectionGen = generate;
		end.levelStats = play;
		end.truckParts = parts;
		end.analytics = analytics;
		end.ads = ads;
		end.timeText = Label("Final Time", complete);
		end.conesText = Label("Cones", complete);
		end.baseCoinsText = Label("Base Coins", complete);
		end.bonusCoinsText = Label("Bonus Coins", complete);
		end.damageCoinsText = Label("Damage Coins", complete);
		end.totalCoinsText = Label("Total Coins", complete);
		end.goldenGear = Label("Golden Gear", complete, "Golden gear!", false).gameObject;
		end.highScoreMessage = Label("New Best", complete, "New best time!", false).gameObject;
		end.textAnimDelay = 0.3f;
		end.punchOutTime = 0.1f;
		end.punchInTime = 0.1f;
		end.punchScale = 0.3f;
		end.sounds = complete.gameObject.AddComponent<AudioSource>();
		end.popIn = Make.Clip("Pop");
		end.getGear = Make.Clip("Gear");
		end.coinCount = Make.Clip("Coins");
		end.winCoins = 150;
		end.winAgainCoins = 30;
		end.goldGearBonusMult = 0.5f;
		end.damageMult = 2;
		end.messageBox = Menu("Message Box");
		end.messageBox.gameObject.AddComponent<EndMessage>();
		end.messageBoxTitle = Label("Message Title", end.messageBox, "Congratulations!", false).gameObject;
		end.messageText = Label("Message Text", end.messageBox);

		// The leaderboard of the level picked, from the game server.
		GenerateLeaderboard leaderboard = Leaderboard(canvas);
		// The board is wired to the selection so it can read the level picked.
		leaderboard.selectionGen = generate;
		leaderboard.levelSelect = select;

		// The two tutorial cards of the first race.
		var tutorial = Make.Add<GameTutorial>("Game Tutorial");
		tutorial.level = play;
		tutorial.menuHandle = menus;
		// Select with an index makes one hidden card per text, named Tutorial 1 and Tutorial 2 in
		// text order.
		tutorial.tutorials = new[] { "Drive between the cones of each checkpoint.", "Hit a cone and it costs time: rewind to take it back." }
			.Select((text, i) => { Image card = Menu("Tutorial " + (i + 1)); Label("Tutorial Text", card, text); return card.gameObject; }).ToArray();

		// The size and side of the touch controls.
		Image settings = Menu("Control Settings");
		var edit = settings.gameObject.AddComponent<EditControls>();
		// The truck's controls keep a link to the settings menu.
		controls.controlSettings = edit;
		edit.minSize = 0.6f;
		edit.maxSize = 1.6f;
		edit.rightControls = right;
		edit.leftControls = left;
		// The gear lever's parent is the Gear object Drive placed under the controls.
		edit.gearChanger = (RectTransform)controls.gearPosition.parent;
		edit.scaleSlider = Make.Ui("Button Scale", settings.transform).AddComponent<Slider>();
	}

	// The night, as the levels and the free-roam maps have it: its terrain and rain, the headlights, a dark sky and fog, and
	// the rain's grip on the tyres. The scene gives what the night hides.
	internal static NightMode Night(Transform world, TruckControls controls, Camera camera, Light light, MeshCollider[] tires) {
		// The night terrain and rain start hidden under the world; the caller sets mainStuff,
		// ambientSounds and sun on the result.
		var night = world.gameObject.AddComponent<NightMode>();
		night.nightStuff = Make.Obj("Night Terrain", world, false);
		night.rain = Make.Obj("Rain", world, false);
		// Read from the controls passed in, so the caller must give the truck's TruckControls.
		night.headLights = controls.headLights;
		night.mainCam = camera;
		night.light = light;
		night.fogColor = new Color(0.1f, 0.1f, 0.15f);
		night.skyColor = new Color(0.05f, 0.05f, 0.1f);
		night.terraianMat = Make.Material("Terrain");
		night.objectsMat = Make.Material("Objects");
		night.wheels = tires;
		night.rainMat = new PhysicMaterial { name = "Rain" };
		return night;
	}

	// The high-score menu, from the game server; the endless scene has one too.
	internal static GenerateLeaderboard Leaderboard(Transform canvas) {
		// The board starts closed.
		Image board = Make.Image("Leaderboard", canvas, false);
		var leaderboard = board.gameObject.AddComponent<GenerateLeaderboard>();
		leaderboard.onlineScores = board.gameObject.AddComponent<HandleOnlineScores>();
		// A string field of a scene object is empty, not null.
		leaderboard.onlineScores.rank = "";
		leaderboard.titleText = Make.Text("Board Title", board.transform);
		// The rank shows "-" until one is set.
		leaderboard.rankText = Make.Text("Rank", board.transform, "-");
		leaderboard.loadingGraphic = Make.Text("Loading", board.transform, "Loading...").gameObject;
		leaderboard.searchBox = Make.Ui("Search Box", board.transform).AddComponent<InputField>();
		leaderboard.tileParent = Make.Ui("Scores", board.transform).transform;
		// The tile base lives under the scores list with four text fields.
		leaderboard.tileBase = Make.Ui("Score Tile", leaderboard.tileParent);
		foreach (string name in new[] { "Number", "Username", "Score", "Truck" }) Make.Text(name, leaderboard.tileBase.transform);
		leaderboard.tileSeperation = 60;
		leaderboard.swipeSpeed = 1;
		leaderboard.coastSpeed = 100;
		leaderboard.resetSpeed = 5;
		return leaderboard;
	}
}
