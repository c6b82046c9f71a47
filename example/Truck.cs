/*
 * Builds the player's truck as a tree of GameObjects and wires every component to its neighbours,
 * returning the root. One GetTruckParts on the root is filled first with the part meshes and
 * levels, then passed to the helpers, which read its arrays, so those must be set before any tyre
 * is made. Below the frame (rigidbody, controls, damage, sounds) a chassis carries the collider,
 * two running gears, axles, hubs, four tyres and their shocks, and one inactive body per models
 * entry. Bodies 8, 11 and 14 then get extra components, and last of all every object is given its
 * layer.
 */
using System;
using System.Linq;
using UnityEngine;

// The player's truck, the same in every scene, as its prefab holds it. The frame has y up and z forward;
// the chassis under it keeps the model's axes (z up, y towards the rear), along which GetTruckParts
// moves the axles. The body and chassis are on layer 8, the tyres (tagged "Tire") on layer 10.
public static class Truck {
	// One body for each truck the dealer sells: make, model, price (all different; body 0, which the dealer shows
	// first, the cheapest), real-money price (0: none), engine speed and power, rear axle position.
	static readonly (string make, string model, int price, float realCost, int speed, int power, float rearAxle)[] models = {
		("Dunmore", "Scout", 5000, 0, 30, 400, 3.3f),
		("Dunmore", "Ranger", 7500, 0, 31, 450, 3.4f),
		("Halvard", "Trail 2", 10000, 0, 32, 480, 3.2f),
		("Halvard", "Trail 4", 14000, 0.99f, 33, 520, 3.5f),
		("Brackett", "Mule", 18000, 0, 30, 600, 3.6f),
		("Brackett", "Ox", 22000, 0.99f, 29, 680, 3.7f),
		("Kestrel", "Dash", 26000, 0, 38, 500, 3.1f),
		("Kestrel", "Crawler", 30000, 1.99f, 28, 700, 3.3f),
		("Vantor", "Hauler 6x6", 36000, 1.99f, 30, 800, 3.8f),
		("Vantor", "Roamer", 42000, 0, 36, 640, 3.4f),
		("Ostrow", "Ridge", 50000, 2.99f, 37, 720, 3.5f),
		("Ostrow", "Tracker", 60000, 2.99f, 26, 900, 3.3f),
		("Marlow", "Summit", 70000, 0, 40, 760, 3.6f),
		("Marlow", "Goliath", 85000, 3.99f, 34, 950, 3.8f),
		("Pocket", "RC Buggy", 12000, 0, 45, 300, 3.3f),
	};
	// Body 8 has a third axle, body 11 runs on tracks, body 14 is the radio controlled car (GetTruckParts and RCCar name 14).
	const int SixWheeler = 8, Tank = 11, RcCar = 14;
	// The tag of the parts that dent: a part that breaks off touches the body, which must not count as an impact.
	const string PartTag = "Truck Part";
	/// <summary>
	/// bodyCenter and bodySize shape both the chassis collider and each body's main mesh, so the
	/// two match. wheelPos is a tyre's offset from its axle centre, negated for left tyres and for
	/// the left tyre fixer.
	/// </summary>
	static readonly Vector3 bodyCenter = new Vector3(0, 1.5f, 1.3f), bodySize = new Vector3(1.6f, 5, 1.2f), wheelPos = new Vector3(1.1f, 0, 0);

	/// <summary>
	/// The caller supplies the parent. Order matters inside: Tire reads parts.tireMeshes,
	/// leftTireMeshes, tireColliders, rimMeshes and truckScript, all set above the first Tire call.
	/// </summary>
	public static GameObject Build(Transform parent) {
		GameObject root = Make.Obj("Truck", parent);
		GetTruckParts parts = root.AddComponent<GetTruckParts>();
		// Part levels that EditVehicle can install: 8 rims, 10 tyres (9: monster), 5 suspensions, 5 engines, 4 beadlocks.
		parts.rimMeshes = Make.Meshes(8, "Rim");
		// Ten box sizes that grow by 0.04 in y and z per level: level 0 is 0.5 by 1 by 1, level 9
		// is 0.5 by 1.36 by 1.36. Tyres, left tyres and colliders share the sizes, so each level's
		// collider matches its mesh.
		parts.tireMeshes = Levels("Tire", 10, TireSize);
		parts.leftTireMeshes = Levels("Left Tire", 10, TireSize);
		parts.tireColliders = Levels("Tire Collider", 10, TireSize);
		// Five lengths, one per suspension level, matching the five shock and spring meshes.
		parts.suspensionLengths = new[] { 0.2f, 0.35f, 0.5f, 0.65f, 0.8f };
		parts.shockTopMeshes = Make.Meshes(5, "Shock Top");
		parts.shockBottomMeshes = Make.Meshes(5, "Shock Bottom");
		parts.springMeshes = Make.Meshes(5, "Spring");
		parts.axleLimit = 0.4f;
		// Five engine levels; speeds and forces are read by the same index, and motor.engineSounds
		// takes its count from this array.
		parts.engineSpeeds = new[] { 0, 4, 8, 12, 16 };
		parts.engineForces = new[] { 0, 100, 200, 300, 400 };
		parts.tireSizePowerMultiplyer = 20;
		parts.beedTypes = Make.Meshes(4, "Beadlock");
		parts.beedMaterials = Enumerable.Range(0, 4).Select(i => Make.Material("Beadlock " + i)).ToArray();
		// Both fields hold one Material instance; controls.mainMat and every body's renderer get
		// the same reference.
		parts.mainMaterial = parts.mainMat = Make.Material("Truck Paint");
		parts.rimMaterial = Make.Material("Rim Paint");
		parts.paintChipMaterial = Make.Material("Paint Chips");

		GameObject frame = Make.Obj("Truck Frame", root.transform);
		frame.tag = "Player";
		parts.frame = frame.transform;
		Rigidbody body = frame.AddComponent<Rigidbody>();
		body.mass = 1000;
		frame.AddComponent<ChangeSolverIterationCount>().solverCount = 12;
		TruckControls controls = frame.AddComponent<TruckControls>();
		// One TruckControls serves as both fields; Tire copies truckScript into each tyre's dust,
		// so this precedes the tyres.
		parts.truckScript = parts.controlScript = controls;
		ImpactMeshDeform damage = frame.AddComponent<ImpactMeshDeform>();
		CollisionSounds sounds = frame.AddComponent<CollisionSounds>();
		sounds.source = frame.AddComponent<AudioSource>();
		sounds.sounds = new[] { Make.Clip("Impact 0"), Make.Clip("Impact 1"), Make.Clip("Impact 2") };
		sounds.pitchRange = new Vector2(0.8f, 1.2f);
		sounds.volumeMultiplier = 0.1f;
		// Impacts from objects tagged PartTag are skipped both here and by the damage component
		// below, since Deformable gives that tag to every body part.
		sounds.ignoreTag = PartTag;

		// The headlights start inactive.
		GameObject headLights = Obj("Headlights", frame.transform, new Vector3(0, 1.6f, 2.5f), false);
		damage.rigidBody = body;
		// Left empty: each body's DeformMesh parts are listed in that body's SetMeshes instead,
		// which points back at this damage component.
		damage.meshes = new DeformMesh[0];
		damage.jointSepStrength = 1;
		damage.ignoreTag = PartTag;
		damage.useParticles = true;
		damage.particles = new[] { Make.Add<ParticleSystem>("Sparks", frame.transform) };
		damage.pMult = 5;
		damage.deformSize = 1.5f;
		damage.damageThreshold = 2;
		damage.headLight = headLights.AddComponent<Light>();
		damage.headlightBreakDistance = 1.5f;
		damage.headlightDamage = 0.05f;

		GameObject engine = Obj("Engine", frame.transform, new Vector3(0, 1, 1.5f));
		MotorSounds motor = engine.AddComponent<MotorSounds>();
		motor.sounds = engine.AddComponent<AudioSource>();
		// Only the index is used, giving one clip per engine level: "Engine 0" to "Engine 4".
		motor.engineSounds = parts.engineSpeeds.Select((s, i) => Make.Clip("Engine " + i)).ToArray();
		motor.parts = parts;

		controls.mainRigidbody = body;
		controls.damageScript = damage;
		controls.motorSounds = motor;
		controls.mainMat = parts.mainMat;
		controls.headLights = headLights;
		// No wheelie torque nor downforce: the stand-in has no gravity to hold the truck down against them.
		controls.brakeForce = 5;
		controls.maxSteeringAngle = 30;
		controls.baseAnalogSpeed = 5;
		controls.lowerCenterOfMass = 0.3f;
		controls.damageSmokeThreshold = 15;
		controls.fireThreshold = 40;
		controls.damageSmoke = Make.Add<ParticleSystem>("Damage Smoke", frame.transform);
		controls.fire = Obj("Fire", frame.transform, new Vector3(0, 1.8f, 2), false);
		controls.fire.AddComponent<ParticleSystem>();
		// Each call makes a separate texture, so the seven light states each get their own.
		controls.brakeEmis = Lights("Brake Lights");
		controls.reverseEmis = Lights("Reverse Lights");
		controls.bothEmis = Lights("Brake And Reverse Lights");
		controls.lightsOnEmis = Lights("Night Lights");
		controls.lightsOnBrake = Lights("Night Brake Lights");
		controls.lightsOnReverse = Lights("Night Reverse Lights");
		controls.lightsOnBoth = Lights("Night Brake And Reverse Lights");
		// At z -2.7 on the frame, whose z is forward, so the hitch sits behind the truck.
		Obj("TrailerHitch", frame.transform, new Vector3(0, 0.8f, -2.7f));
		// Outside the frame, which is off while no truck is owned, so that PcMode and ScreenshotCam still find it.
		GameObject shadow = Obj("Blob Shadow Projector", root.transform, new Vector3(0, 4, 0));
		// Both components take the frame as target, and the offset repeats the projector's
		// starting position 4 above it.
		shadow.AddComponent<BlobShadow>().target = frame.transform;
		Position follow = shadow.AddComponent<Position>();
		follow.target = frame.transform;
		follow.offset = new Vector3(0, 4, 0);

		// The chassis holds the colliding box of the body, the bodies and the running gear.
		GameObject chassis = Obj("Chassis", frame.transform, new Vector3(0, 0.5f, 1.5f));
		// A turn of -90 about x maps the chassis' y onto the frame's -z and its z onto up. So
		// bodyCenter (0, 1.5, 1.3) lies 1.5 behind and 1.3 above the chassis origin, and
		// bodySize's 5 is the body's length.
		chassis.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		BoxCollider box = chassis.AddComponent<BoxCollider>();
		box.center = bodyCenter;
		box.size = bodySize;
		// The front gear sits at the chassis origin; the rear gear, 3.3 along chassis y, is
		// therefore 3.3 behind it.
		parts.frontRunningGear = Obj("Front Running Gear", chassis.transform, Vector3.zero).transform;
		parts.frontAxleJoint = Obj("Front Axle", parts.frontRunningGear, Vector3.zero).AddComponent<ConfigurableJoint>();
		Transform frontAxle = parts.frontAxleJoint.transform;
		// A turn about x leaves the axle's x as the chassis' x, along which hubs (±0.7), tyres
		// (±1.1) and shock bottoms (±0.9) are offset.
		frontAxle.localEulerAngles = Vector3.right * 90;
		parts.rearRunningGear = Obj("Rear Running Gear", chassis.transform, Vector3.up * 3.3f).transform;
		parts.rearAxleJoint = Obj("Rear Axle", parts.rearRunningGear, Vector3.zero).AddComponent<ConfigurableJoint>();
		Transform rearAxle = parts.rearAxleJoint.transform;
		ConfigurableJoint hubR = Obj("Hub R", frontAxle, new Vector3(0.7f, 0, 0)).AddComponent<ConfigurableJoint>();
		ConfigurableJoint hubL = Obj("Hub L", frontAxle, new Vector3(-0.7f, 0, 0)).AddComponent<ConfigurableJoint>();
		// parts.hub is the left hub, rHub the right; steeringHubs lists right before left.
		parts.hub = hubL.transform;
		parts.rHub = hubR.transform;
		controls.steeringHubs = new[] { hubR, hubL };
		GameObject steeringRod = Obj("SteeringRod", frontAxle, Vector3.zero);
		// Fixers only on the front axle, at the same offsets the front tyres get.
		parts.tirePhysicsFixers = new[] { Obj("Tire Fixer R", frontAxle, wheelPos), Obj("Tire Fixer L", frontAxle, -wheelPos) };
		// 1.98 along chassis y (towards the rear) and 0.4 up, mirrored in x.
		parts.rLink = Obj("Link R", chassis.transform, new Vector3(0.5f, 1.98f, 0.4f)).transform;
		parts.lLink = Obj("Link L", chassis.transform, new Vector3(-0.5f, 1.98f, 0.4f)).transform;

		// Tyres: right and left of the rear and front axles, as GetTruckParts indexes them (0 rear, 1 front).
		GameObject tireFR = Tire("Tire FR", frontAxle, false, parts, body), tireFL = Tire("Tire FL", frontAxle, true, parts, body);
		GameObject tireRR = Tire("Tire RR", rearAxle, false, parts, body), tireRL = Tire("Tire RL", rearAxle, true, parts, body);
		// These two arrays are indexed 0 rear, 1 front, while tires below runs FR, FL, RR, RL.
		// rims, beeds and monsterRims follow that second order.
		parts.rightTires = new[] { tireRR, tireFR };
		parts.leftTires = new[] { tireRL, tireFL };
		GameObject[] tires = { tireFR, tireFL, tireRR, tireRL };
		// Find relies on Tire naming its rim child "Rim".
		parts.rims = tires.Select(t => t.transform.Find("Rim").GetComponent<MeshFilter>()).ToArray();
		// Beadlocks start on the level 0 mesh; Filter adds no renderer, so the loop adds one and
		// hides the beadlock.
		parts.beeds = tires.Select(t => Filter("Beadlock", t.transform, Vector3.zero, parts.beedTypes[0])).ToArray();
		foreach (MeshFilter beed in parts.beeds) {
			beed.gameObject.AddComponent<MeshRenderer>();
			beed.gameObject.SetActive(false);
		}
		parts.monsterRims = tires.Select(t => Obj("Monster Rim", t.transform, Vector3.zero, false)).ToArray();
		// along places the tops and springs at chassis y 0 for the front and 3.3 for the rear, the
		// running gears' positions. The out arguments fill the parts arrays directly.
		Shocks(new[] { "FR", "FL", "RR", "RL" }, new[] { frontAxle, frontAxle, rearAxle, rearAxle }, new[] { 0, 0, 3.3f, 3.3f }, chassis.transform, out parts.shockTops, out parts.shockBottoms, out parts.Springs);

		// A body's index in this array is its index in models, which SixWheeler, Tank and RcCar
		// refer to.
		GameObject[] bodies = new GameObject[models.Length];
		// These three meshes are made once and shared by every body's hood and bumper and by each
		// alternateMeshes entry.
		Mesh hood = Box("Hood", new Vector3(0, -0.3f, 1.95f), new Vector3(1.4f, 1.2f, 0.1f));
		Mesh hoodScoop = Box("Hood Scoop", new Vector3(0, -0.3f, 2), new Vector3(1.4f, 1.2f, 0.2f));
		Mesh bumper = Box("Bumper", new Vector3(0, -1.05f, 0.9f), new Vector3(1.6f, 0.3f, 0.4f));
		for (int i = 0; i < models.Length; i++) {
			var m = models[i];
			// Every body starts inactive.
			GameObject go = bodies[i] = Obj("Body " + i, chassis.transform, Vector3.zero, false);
			TruckStats stats = go.AddComponent<TruckStats>();
			stats.manufacturer = m.make;
			stats.name = m.model;
			stats.price = m.price;
			stats.realCost = m.realCost;
			stats.engineSpeed = m.speed;
			stats.enginePower = m.power;
			stats.rearAxlePosition = m.rearAxle;
			// Each body gets its own main mesh; the offroad one is 0.1, 0.3 and 0.1 bigger, giving
			// 1.7 by 5.3 by 1.3.
			stats.mainMesh = Box("Body " + i, bodyCenter, bodySize);
			stats.offroadMesh = Box("Body " + i + " Offroad", bodyCenter, bodySize + new Vector3(0.1f, 0.3f, 0.1f));
			go.AddComponent<MeshRenderer>().sharedMaterial = parts.mainMaterial;
			// Deformable also gives the body itself PartTag and a disabled collider.
			DeformMesh main = Deformable(go, stats.mainMesh);
			DeformMesh hoodPart = Deformable(Obj("Hood", go.transform, Vector3.zero), hood);
			hoodPart.joint = hoodPart.hasLights = hoodPart.bend = true;
			DeformMesh bumperPart = Deformable(Obj("Bumper", go.transform, Vector3.zero), bumper);
			bumperPart.joint = true;
			stats.meshFilters = go.AddComponent<SetMeshes>();
			stats.meshFilters.meshes = new[] { main, hoodPart, bumperPart };
			stats.meshFilters.mainDeformScipt = damage;
			// Body parts the editor toggles: 0 the hood (or a scooped one), 1 the bumper (or none).
			stats.alternateMeshes = new[] {
				new TruckStats.alternateMesh { meshes = new[] { hood, hoodScoop } },
				new TruckStats.alternateMesh { meshes = new[] { bumper, null } } };
			Obj("SteeringWheel", go.transform, new Vector3(0.4f, 0.6f, 1.6f));
		}
		parts.Bodies = bodies;

		// Only body 8 gets a middle axle. Its gear and tyres are children of that body, so they
		// are inactive with it.
		Get6x6Parts six = bodies[SixWheeler].AddComponent<Get6x6Parts>();
		six.partsScript = parts;
		six.axlePosition = -1.5f;
		six.runningGear = Obj("Middle Running Gear", bodies[SixWheeler].transform, Vector3.zero).transform;
		six.axleJoint = Obj("Middle Axle", six.runningGear, Vector3.zero).AddComponent<ConfigurableJoint>();
		// The middle tyres go through Tire too, so they carry the same rigidbody, dust and tracks
		// as the other four.
		six.rightTire = Tire("Tire MR", six.axleJoint.transform, false, parts, body);
		six.leftTire = Tire("Tire ML", six.axleJoint.transform, true, parts, body);
		six.rims = new[] { six.rightTire, six.leftTire }.Select(t => t.transform.Find("Rim").GetComponent<MeshFilter>()).ToArray();
		Shocks(new[] { "MR", "ML" }, new[] { six.axleJoint.transform, six.axleJoint.transform }, new[] { 1.8f, 1.8f }, bodies[SixWheeler].transform, out six.shockTops, out six.shockBottoms, out six.Springs);
		parts.sixParts = new[] { six };

		// Wheel order is FR, FL, RR, RL, MR, ML. Every entry has the Rigidbody and
		// CollisionParticles that Tire adds.
		GameObject[] wheels = tires.Concat(new[] { six.rightTire, six.leftTire }).ToArray();
		controls.wheels = wheels.Select(w => w.GetComponent<Rigidbody>()).ToArray();
		controls.wheelsCollision = wheels.Select(w => w.GetComponent<CollisionParticles>()).ToArray();

		// Tank steering splits the four tyres by side: FL and RL left, FR and RR right.
		TankControls tank = bodies[Tank].AddComponent<TankControls>();
		tank.rHub = hubR;
		tank.lHub = hubL;
		tank.leftTires = new[] { tireFL.GetComponent<Rigidbody>(), tireRL.GetComponent<Rigidbody>() };
		tank.rightTires = new[] { tireFR.GetComponent<Rigidbody>(), tireRR.GetComponent<Rigidbody>() };
		tank.steeringForce = 300;
		tank.mainController = controls;
		tank.steeringRod = steeringRod;
		tank.barFL = Obj("Track Bar FL", bodies[Tank].transform, Vector3.zero).transform;
		tank.barFR = Obj("Track Bar FR", bodies[Tank].transform, Vector3.zero).transform;
		tank.barRL = Obj("Track Bar RL", bodies[Tank].transform, Vector3.zero).transform;
		tank.barRR = Obj("Track Bar RR", bodies[Tank].transform, Vector3.zero).transform;
		tank.flPos = tireFL.transform;
		tank.frPos = tireFR.transform;
		tank.rlPos = tireRL.transform;
		tank.rrPos = tireRR.transform;
		tank.damage = damage;
		// ImpactMeshDeform.Start negates its strength; this replaces it later, so it is negative to dent inwards too.
		tank.damageStrength = -0.2f;
		tank.frontAxle = parts.frontAxleJoint;
		tank.rearAxle = parts.rearAxleJoint;
		tank.raiseMiddle = 0.1f;
		// A new PhysicMaterial with default friction, only named.
		tank.wheelMat = new PhysicMaterial { name = "Tracks" };

		// wheel1 to wheel4 are FR, RR, FL, RL. lWheelScale equals the scale Tire gives left tyres.
		RCCar rc = bodies[RcCar].AddComponent<RCCar>();
		rc.mainChassis = chassis.transform;
		rc.frontAxle = parts.frontRunningGear;
		rc.rearAxle = parts.rearRunningGear;
		rc.wheel1 = tireFR.transform;
		rc.wheel2 = tireRR.transform;
		rc.wheel3 = tireFL.transform;
		rc.wheel4 = tireRL.transform;
		rc.smallScale = Vector3.one * 0.3f;
		rc.axleScale = rc.wheelScale = Vector3.one;
		rc.lWheelScale = new Vector3(-1, -1, 1);
		rc.controller = controls;
		rc.parts = parts;

		// Runs last and includes inactive objects, so every object above gets a layer. Only tyre
		// roots are tagged "Tire"; their rims, dust and beadlocks go to layer 8.
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = t.CompareTag("Tire") ? 10 : 8;
		return root;
	}

	// A tyre with its rim, dust and snow tracks; left tyres are turned round by their scale, as RCCar restores them.
	static GameObject Tire(string name, Transform axle, bool left, GetTruckParts parts, Rigidbody frame) {
		// A left tyre sits at (-1.1, 0, 0). Its scale (-1, -1, 1) equals a half turn about z, so
		// the mesh is turned round, not mirrored.
		GameObject tire = Obj(name, axle, left ? -wheelPos : wheelPos);
		tire.tag = "Tire";
		if (left) tire.transform.localScale = new Vector3(-1, -1, 1);
		// New tyres start on level 0 meshes.
		tire.AddComponent<MeshFilter>().sharedMesh = (left ? parts.leftTireMeshes : parts.tireMeshes)[0];
		tire.AddComponent<MeshCollider>().sharedMesh = parts.tireColliders[0];
		tire.AddComponent<Rigidbody>().mass = 20;
		tire.AddComponent<ConfigurableJoint>();
		CollisionParticles dust = tire.AddComponent<CollisionParticles>();
		dust.particles = Make.Add<ParticleSystem>("Dust", tire.transform);
		dust.emissionDistance = 0.5f;
		dust.speedThreshold = 5;
		dust.brakeThreshold = 2;
		// Reads truckScript, so Build must have set it first.
		dust.controls = parts.truckScript;
		NewTracks tracks = tire.AddComponent<NewTracks>();
		tracks.pos = tire.transform;
		// The tracks get the frame's rigidbody, passed in as frame, not the tyre's own.
		tracks.rigid = frame;
		// Named "Rim" so Build and the 6x6 setup can find it.
		Filter("Rim", tire.transform, Vector3.zero, parts.rimMeshes[0]);
		return tire;
	}

	// A shock top on the chassis looking at its bottom on the axle, and its spring, for each corner.
	static void Shocks(string[] corners, Transform[] axles, float[] along, Transform chassis, out MeshFilter[] tops, out MeshFilter[] bottoms, out SkinnedMeshRenderer[] springs) {
		tops = new MeshFilter[corners.Length];
		bottoms = new MeshFilter[corners.Length];
		springs = new SkinnedMeshRenderer[corners.Length];
		for (int i = 0; i < corners.Length; i++) {
			// A corner name ending in "R" (FR, RR, MR) puts the shock on the right at x 0.9; any
			// other goes to -0.9.
			float x = corners[i].EndsWith("R") ? 0.9f : -0.9f;
			bottoms[i] = Filter("Shock Bottom " + corners[i], axles[i], new Vector3(x, 0, 0), null);
			// Bottoms hang on the axle, tops on the given parent 1 up, springs 0.6 up; all start
			// with no mesh.
			tops[i] = Filter("Shock Top " + corners[i], chassis, new Vector3(x, along[i], 1), null);
			ShockLookAt look = tops[i].gameObject.AddComponent<ShockLookAt>();
			look.target = bottoms[i].transform;
			look.selectiveLook = Vector3.one;
			springs[i] = Obj("Spring " + corners[i], chassis, new Vector3(x, along[i], 0.6f)).AddComponent<SkinnedMeshRenderer>();
		}
	}

	// A part that dents: its collider stays off until it breaks away.
	static DeformMesh Deformable(GameObject go, Mesh mesh) {
		go.tag = PartTag;
		MeshFilter filter = go.AddComponent<MeshFilter>();
		filter.sharedMesh = mesh;
		MeshCollider collider = go.AddComponent<MeshCollider>();
		collider.sharedMesh = mesh;
		// Disabled so the part doesn't collide with the body it belongs to while attached.
		collider.enabled = false;
		DeformMesh deform = go.AddComponent<DeformMesh>();
		deform.deformMesh = filter;
		deform.useVertexShader = true;
		return deform;
	}

	/// <summary>
	/// The position is local to the parent, set after Make.Obj creates the object.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 position, bool active = true) {
		GameObject go = Make.Obj(name, parent, active);
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// Adds only a MeshFilter; callers that need the mesh drawn add a renderer.
	/// </summary>
	static MeshFilter Filter(string name, Transform parent, Vector3 position, Mesh mesh) {
		MeshFilter filter = Obj(name, parent, position).AddComponent<MeshFilter>();
		filter.sharedMesh = mesh;
		return filter;
	}

	static Texture2D Lights(string name) {
		Texture2D texture = Make.Texture();
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// Level n is 1 + 0.04n across; for example level 5 gives 0.5 by 1.2 by 1.2.
	/// </summary>
	static Vector3 TireSize(int level) => new Vector3(0.5f, 1 + 0.04f * level, 1 + 0.04f * level);

	/// <summary>
	/// Names run "name 0" to "name count-1".
	/// </summary>
	static Mesh[] Levels(string name, int count, Func<int, Vector3> size) =>
		Enumerable.Range(0, count).Select(i => Box(name + " " + i, Vector3.zero, size(i))).ToArray();

	// A placeholder box of the given size, white so that dents can darken it.
	static Mesh Box(string name, Vector3 center, Vector3 size) {
		// Each vertex is scaled per axis by size, then moved by center: a vertex at (0.5, 0.5,
		// 0.5) with bodySize and bodyCenter lands at (0.8, 4.0, 1.9). The colours get one entry
		// per vertex, and the bounds are recomputed to fit the moved vertices.
		Mesh mesh = Make.Mesh(name);
		mesh.vertices = mesh.vertices.Select(v => center + Vector3.Scale(v, size)).ToArray();
		mesh.colors = Enumerable.Repeat(Color.white, mesh.vertices.Length).ToArray();
		mesh.RecalculateBounds();
		return mesh;
	}
}
