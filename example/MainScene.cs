/*
 * Builds the main scene's whole object graph in one pass: a store object kept across scenes, the
 * barn with a show truck, the menu camera with its effects and orbit path, and a canvas of menus
 * wired to the components that open, fill and link them. Objects are made first and referenced
 * later, so the order of steps matters. The truck must exist before the edit menu's prices are
 * sized from its part arrays, and components that point at each other are joined only after both
 * exist. Of the menus made by the local Menu helper, only the main menu, username entry and
 * settings start active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;

// Scene 1, "Main": the menus on one canvas, the menu camera, the barn with the player's truck, the dealer room and
// its photo booth. Part prices and rewards are this scene's data (the trucks' prices come with the truck).
public static class MainScene {
	/// <summary>
	/// Returns nothing; every object it creates is reachable only through the references it stores
	/// on components, so a reference dropped here leaves that component with nothing to work on.
	/// </summary>
	public static void Build() {
		// Kept across scenes: a copy that a reload brings removes itself in Awake, so its SetMaxRes runs once a launch,
		// before any resolution change.
		GameObject store = Make.Obj("In App Purchases");
		store.tag = "InApps";
		InAppPurchases purchases = store.AddComponent<InAppPurchases>();
		// The two arrays are set side by side with five entries each, so index 2 pairs type 0 with
		// 50000 and index 4 pairs type 1 with 20.
		purchases.rewardTypes = new[] { 0, 0, 0, 1, 1 };
		purchases.rewardAmounts = new[] { 5000, 15000, 50000, 5, 20 };
		store.AddComponent<SetMaxRes>();

		Light sun = Make.Add<Light>("Directional Light");
		GameObject barn = Make.Obj("Barn");
		GameObject details = Make.Obj("Barn Details", barn.transform);
		// Made inactive, so everything later parented under it, including the picture camera,
		// stays hidden until the room is activated.
		GameObject dealerRoom = Make.Obj("Dealer Room", null, false);

		Camera cam = Make.Add<Camera>("Main Camera");
		GameObject camObject = cam.gameObject;
		ScreenSpaceAmbientOcclusion ao = camObject.AddComponent<ScreenSpaceAmbientOcclusion>();
		MonoBehaviour colorCorrection = camObject.AddComponent<MonoBehaviour>(); // the colour correction effect
		camObject.AddComponent<targetFrameRate>().frameRateTarget = 60;
		// On a phone the ambient occlusion (behaviour 1) and the barn details are off, the blob shadow on; on a PC all
		// are the other way. The graphics setting, applied next, may turn the occlusion on again.
		PcMode pcMode = camObject.AddComponent<PcMode>();
		// True on any platform other than Android and iPhone, so a desktop run gets the PC layout.
		pcMode.pcMode = Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer;
		pcMode.screenEffects = camObject;
		pcMode.scriptIndex = new[] { 1 };
		// The barn details are the object group PcMode switches, built as a child of the barn
		// before the camera exists.
		pcMode.objects = new[] { details };
		pcMode.light = sun;
		ChangeSettings graphics = camObject.AddComponent<ChangeSettings>();
		graphics.AO = ao;
		graphics.colorCorrection = colorCorrection;
		PointSplinePathFollow path = camObject.AddComponent<PointSplinePathFollow>();
		path.points = new Transform[4];
		for (int i = 0; i < 4; i++) {
			path.points[i] = Make.Obj("Camera Point " + i).transform;
			// Each point sits on a circle of radius 9 at height 3, turned about the vertical axis
			// in 60 degree steps from 150 to 330 degrees; point 0 lands at about (4.5, 3, -7.79),
			// since sin 150 is 0.5 and 9 × cos 150 is about -7.79.
			path.points[i].position = Quaternion.Euler(0, 150 + 60 * i, 0) * new Vector3(0, 3, 9);
		}
		path.mouseSensitivity = 0.02f;
		path.moveLerpSpeed = 5;
		path.mouseMovement = new Vector2(1, 0);
		LookAtWithOffset look = camObject.AddComponent<LookAtWithOffset>();
		look.offset = Vector3.up;
		PlayGame play = camObject.AddComponent<PlayGame>();
		play.camTransform = cam.transform;
		// PlayGame gets both camera drivers, the spline follow and the look-at, so it can hold or
		// hand over the menu camera when play starts.
		play.mainCamMove = path;
		play.mainCamLook = look;
		play.moveSpeed = 10;

		// After the camera, whose PcMode finds the truck's blob shadow before GetTruckParts hides an empty frame.
		GameObject truckBase = Make.Obj("Truck Base");
		GameObject truck = Truck.Build(truckBase.transform);
		// Both lookups search the whole truck hierarchy that Truck.Build returned, so the parts
		// and controls may sit on any child.
		GetTruckParts parts = truck.GetComponentInChildren<GetTruckParts>();
		TruckControls controls = truck.GetComponentInChildren<TruckControls>();
		// The barn's truck is for show: its controls stay off, so they don't straighten the wheels the photo booth steers.
		controls.enabled = false;
		// The camera looks at the truck base, not the truck itself, raised one unit by the offset
		// above.
		look.target = truckBase.transform;
		play.truckPartsScript = parts;

		AudioSource music = Make.Add<AudioSource>("Music");
		music.loop = true;
		music.gameObject.AddComponent<SoundSetting>().music = music;
		Analytics analytics = Make.Add<Analytics>("Analytics");
		Screenshots screenshots = Make.Add<Screenshots>("Screenshots");
		screenshots.supersize = 1;
		screenshots.filePath = Application.persistentDataPath;
		Camera uiCam = Make.Add<Camera>("UI Camera");
		// Ten units back from the canvas and at its height; a new camera faces +z, so the canvas
		// at z 0 is in front of it.
		uiCam.transform.position = new Vector3(0, 100, -10);

		// The UI: each menu a child of the canvas, with the Image that the transitions fill. The canvas and its camera
		// stand apart from the barn, so that the colour picker's ray meets only the UI.
		GameObject canvasObject = Make.Ui("Canvas", null);
		Transform canvas = canvasObject.transform;
		canvas.position = new Vector3(0, 100, 0);
		SafeArea safeArea = canvasObject.AddComponent<SafeArea>();
		// The cast holds because Make.Ui always gives its object a RectTransform.
		safeArea.safeArea = (RectTransform)canvas;
		safeArea.scaler = canvasObject.AddComponent<CanvasScaler>();
		MenuTransition transition = canvasObject.AddComponent<MenuTransition>();
		transition.transitionSpeed = 0.5f;
		transition.swoopSound = canvasObject.AddComponent<AudioSource>();
		MainMenuHandler handler = canvasObject.AddComponent<MainMenuHandler>();
		handler.transition = transition;
		InApps inApps = canvasObject.AddComponent<InApps>();
		// The canvas carries two AudioSources, the swoop and this one; each is kept as its own
		// reference because a type lookup on the canvas would return only the first.
		inApps.source = canvasObject.AddComponent<AudioSource>();
		play.transition = transition;

		Image Menu(string name, bool active = false) => Make.Image(name, canvas, active);
		// Lets the helpers take either a GameObject or a Component as parent; any other Object
		// fails the cast.
		Transform Of(Object o) => o is GameObject go ? go.transform : ((Component)o).transform;
		// Unlike Menu, these helpers default to active, so a child shows whenever its menu does.
		GameObject Obj(string name, Object parent, bool active = true) => Make.Ui(name, Of(parent), active);
		Image Img(string name, Object parent, bool active = true) => Make.Image(name, Of(parent), active);
		Text Txt(string name, Object parent, string text = "") => Make.Text(name, Of(parent), text);
		Slider Slide(string name, Object parent, float max = 1, float value = 0) {
			Slider s = Obj(name, parent).AddComponent<Slider>();
			s.maxValue = max;
			s.value = value;
			return s;
		}
		// Meters come back in a fixed order: power, speed, power upgrade, speed upgrade; callers
		// index them as 0 to 3.
		Image[] Meters(Object menu, string prefix) {
			var meters = new Image[4];
			string[] names = { "Power", "Speed", "Power Upgrade", "Speed Upgrade" };
			for (int i = 0; i < 4; i++) meters[i] = Img(prefix + " " + names[i], menu);
			return meters;
		}
		// Part prices by level, level 0 being the stock part.
		int[] Prices(int levels, int step) {
			var prices = new int[levels];
			// Linear steps from zero: 4 levels at step 1500 give 0, 1500, 3000, 4500.
			for (int i = 0; i < levels; i++) prices[i] = step * i;
			return prices;
		}

		Image mainMenu = Menu("Main Menu", true);
		// The handler starts on the main menu, the one menu made active here besides username
		// entry and settings.
		handler.currentMenu = mainMenu;
		GameObject coins = Obj("Coins", canvas);
		play.coins = coins;
		displayTut firstTuts = mainMenu.gameObject.AddComponent<displayTut>();
		firstTuts.firstTut = Menu("Welcome Tutorial").gameObject;
		firstTuts.firstTut2 = Menu("Mode Tutorial").gameObject;
		foreach (GameObject card in new[] { firstTuts.firstTut, firstTuts.firstTut2 }) card.AddComponent<ClickDisable>();

		Image enterName = Menu("Enter Username", true);
		EnterUsername username = enterName.gameObject.AddComponent<EnterUsername>();
		username.transition = transition;
		username.thisMenu = enterName;
		username.textInput = Obj("Username Input", enterName).AddComponent<InputField>();
		CoinCode coinCode = enterName.gameObject.AddComponent<CoinCode>();
		coinCode.titleText = Txt("Username Title", enterName, "Create Username");
		coinCode.inputBoxText = username.textInput;
		// The code button starts hidden under the username menu.
		coinCode.codeButton = Obj("Code Button", enterName, false);
		coinCode.inApps = inApps;

		// Settings hides itself once it has applied the saved switches.
		Image settingsMenu = Menu("Settings", true);
		Settings settings = settingsMenu.gameObject.AddComponent<Settings>();
		settings.music = music;
		GameObject list = Obj("Settings List", settingsMenu);
		list.AddComponent<VerticalLayoutGroup>();
		list.AddComponent<ContentSizeFitter>();
		list.AddComponent<ToggleGroup>();
		list.AddComponent<Accordion>();
		Transform Switch(string name, float x, float y) {
			Transform t = Obj(name, list).transform;
			// Music switches sit on the row y 50 and sound switches on y -50, with the check at x
			// 40, the X at -40 and the cover centred.
			t.localPosition = new Vector3(x, y, 0);
			return t;
		}
		settings.musicCheck = Switch("Music Check", 40, 50);
		settings.musicX = Switch("Music X", -40, 50);
		settings.musicCover = Switch("Music Cover", 0, 50);
		settings.soundCheck = Switch("Sound Check", 40, -50);
		settings.soundX = Switch("Sound X", -40, -50);
		settings.soundCover = Switch("Sound Cover", 0, -50);
		settings.restorePurchases = Obj("Restore Purchases", list);
		graphics.qualitySetting = Txt("Quality", list);

		Image fade = Menu("Fade To Black");
		transition.inputBlock = Menu("Input Block").gameObject;
		Image buyCoins = Menu("Buy More Coins");
		// Make.Add parents the ad under the coin menu, which starts inactive, so the ad object is
		// inactive in the hierarchy until that menu opens.
		Ads ad = Make.Add<Ads>("Watch Ad", buyCoins.transform);
		ad.rewardType = 0;
		ad.rewardAmount = 500;
		inApps.purchasingCover = Menu("Purchasing Cover").gameObject;
		play.noVehicleWarning = Menu("No Vehicle Warning");
		Txt("No Vehicle Text", play.noVehicleWarning, "Buy a truck at the dealer first");
		Image piracy = Menu("Piracy Menu");
		Txt("Piracy Text", piracy, "Please download the game from the store");
		OpenURL storeLink = Obj("Store Button", piracy).AddComponent<OpenURL>();
		storeLink.deviceType = true;
		storeLink.androidURL = "http://play.truckgame.example/";
		storeLink.iosURL = "http://apps.truckgame.example/";
		// The install check sits on the analytics object and gets both the piracy menu and the
		// analytics reference it works with.
		InstallCheck install = analytics.gameObject.AddComponent<InstallCheck>();
		install.piracyMenu = piracy.gameObject;
		install.analytics = analytics;

		Image modes = Menu("Mode Select");
		ModeSelect modeSelect = modes.gameObject.AddComponent<ModeSelect>();
		modeSelect.endlessUnlock = 5;
		modeSelect.freeRoamUnlock = 10;
		modeSelect.endlessText = Txt("Endless Gears", modes);
		modeSelect.freeRoamText = Txt("Free Roam Gears", modes);
		modeSelect.endlessCover = Obj("Endless Cover", modes);
		modeSelect.freeRoamCover = Obj("Free Roam Cover", modes);
		modeSelect.playAnim = play;
		Img("Gear Icon", modes).gameObject.AddComponent<RotateAnim>().rotation = new Vector3(0, 0, -90);
		Image weather = Menu("Weather Select");
		SelectWeather selectWeather = weather.gameObject.AddComponent<SelectWeather>();
		selectWeather.winterUnlock = 20;
		selectWeather.nightUnlock = 40;
		selectWeather.winterText = Txt("Winter Gears", weather);
		selectWeather.nightText = Txt("Night Gears", weather);
		selectWeather.winterCover = Obj("Winter Cover", weather);
		selectWeather.nightCover = Obj("Night Cover", weather);
		Image maps = Menu("Free Roam Select");
		FreeRoamSelect freeRoam = maps.gameObject.AddComponent<FreeRoamSelect>();
		freeRoam.purchaseCovers = new GameObject[4];
		// The loop starts at 1, so slot 0 of the four stays null and map 0 gets no purchase cover.
		for (int i = 1; i < 4; i++) freeRoam.purchaseCovers[i] = Obj("Map " + i + " Cover", maps);
		inApps.freeRoam = freeRoam;

		Image garageMenu = Menu("Vehicle Select");
		Garage garage = garageMenu.gameObject.AddComponent<Garage>();
		garage.transition = transition;
		garage.truckBase = truckBase;
		garage.leftButton = Obj("Left", garageMenu);
		garage.rightButton = Obj("Right", garageMenu);
		garage.buttonBlocker = Obj("Button Blocker", garageMenu);
		garage.dealerIcon = Img("Dealer Icon", garageMenu, false);
		PulseSize pulse = garage.dealerIcon.gameObject.AddComponent<PulseSize>();
		pulse.target = garage.dealerIcon.rectTransform;
		pulse.pulsePercent = 0.1f;
		pulse.pulseSpeed = 0.5f;
		pulse.useScale = true;
		// The garage takes all four meters; the dealer below builds its own set and uses the first
		// two.
		Image[] meters = Meters(garageMenu, "Garage");
		garage.powerMeter = meters[0];
		garage.speedMeter = meters[1];
		garage.powerUpgradeMeter = meters[2];
		garage.speedUpgradeMeter = meters[3];
		garage.sellMenu = Img("Sell Menu", garageMenu, false);
		garage.sellPrice = Txt("Sell Price", garage.sellMenu);
		// Garage, dealer and edit menu all receive the same GetTruckParts from the barn truck.
		garage.trucks = parts;
		garage.make = Txt("Garage Make", garageMenu);
		garage.model = Txt("Garage Model", garageMenu);
		garage.statAnimSpeed = 200;

		Image dealerMenu = Menu("Vehicle Purchase");
		PurchaseVehicle dealer = dealerMenu.gameObject.AddComponent<PurchaseVehicle>();
		dealer.transition = transition;
		dealer.mainHandler = handler;
		dealer.fadeToBlack = fade;
		dealer.vehicleSelect = garageMenu;
		dealer.buyMoreCoins = buyCoins;
		dealer.barn = barn;
		dealer.dealer = dealerRoom;
		dealer.truckBase = truckBase;
		dealer.trucks = parts;
		dealer.model = Txt("Dealer Model", dealerMenu);
		dealer.brand = Txt("Dealer Brand", dealerMenu);
		dealer.cost = Txt("Dealer Cost", dealerMenu);
		dealer.realCost = Txt("Dealer Real Cost", dealerMenu);
		dealer.inAppButton = Obj("In App Button", dealerMenu);
		dealer.inApps = inApps;
		dealer.afterInAppCost = 0;
		dealer.garageScript = garage;
		meters = Meters(dealerMenu, "Dealer");
		dealer.powerMeter = meters[0];
		dealer.speedMeter = meters[1];
		// Garage and dealer reference each other, so this link can only be made once both exist.
		garage.dealer = dealer;
		inApps.vehicleDealer = dealer;
		// Names of any length fit their boxes.
		foreach (Text name in new[] { garage.make, garage.model, dealer.brand, dealer.model }) {
			name.fontSize = 30;
			name.rectTransform.sizeDelta = new Vector2(120, 40);
			// Each text is its own fitting target, with size 30 as the start inside a 120 by 40
			// box.
			name.gameObject.AddComponent<TextAutoFit>().target = name;
		}

		Image editMenu = Menu("Vehicle Edit");
		EditVehicle edit = editMenu.gameObject.AddComponent<EditVehicle>();
		edit.transition = transition;
		// The chained assignment gives both fields the same sprite object; the same holds for the
		// selected sprite below.
		edit.buttonBase = edit.mainButton = Make.Sprite("Button");
		edit.buttonSelected = edit.selectedButton = Make.Sprite("Button Selected");
		edit.partCountParent = Img("Part Count", editMenu, false);
		edit.partCount = Img("Part Count Bar", edit.partCountParent);
		edit.partIndicator = Img("Part Indicator", edit.partCountParent);
		edit.partCountWidth = 30;
		edit.partCountHeight = 10;
		edit.navigationButtons = Img("Part Arrows", editMenu, false);
		edit.buyMoreCoins = buyCoins;
		edit.parts = parts;
		edit.catagories = new Image[4];
		string[] categories = { "Rims", "Tires", "Suspension", "Engine" };
		// Button order follows the names array, so category 0 is rims and category 3 is engine.
		for (int i = 0; i < 4; i++) edit.catagories[i] = Img(categories[i] + " Button", editMenu);
		edit.currentPrice = Txt("Part Price", editMenu);
		edit.priceDisplay = Img("Price Display", editMenu, false);
		edit.installedDisplay = Img("Installed Display", editMenu, false);
		Txt("Installed Text", edit.installedDisplay, "Installed");
		// Price counts come from the built truck's part arrays, which is why the truck is made
		// before this menu.
		edit.enginePrices = Prices(parts.engineSpeeds.Length, 1500);
		edit.shockPrices = Prices(parts.suspensionLengths.Length, 800);
		// At least nine tire levels are priced even with fewer meshes: three meshes still give 0,
		// 600, up to 4800.
		edit.tirePrices = Prices(System.Math.Max(parts.tireMeshes.Length, 9), 600);
		edit.cheapRimPrice = 300;
		edit.niceRimPrice = 800;
		// Integer division, so 7 rim meshes give 3 and 8 give 4.
		edit.niceRimStart = parts.rimMeshes.Length / 2;
		edit.paintPrice = 500;
		edit.paintTypePrice = 300;
		edit.bodyPartCost = 400;
		edit.beadlockCost = 600;
		edit.diffLockCost = 2500;
		edit.reinstallPrice = 100;
		edit.installSound = editMenu.gameObject.AddComponent<AudioSource>();
		edit.paintSound = editMenu.gameObject.AddComponent<AudioSource>();
		edit.motorSounds = truck.GetComponentInChildren<MotorSounds>();
		edit.shareMessage = Menu("Share Message").gameObject;
		edit.garageScript = garage;
		// Set after the edit menu exists, joining garage and edit both ways.
		garage.editVehicle = edit;
		meters = Meters(editMenu, "Edit");
		edit.powerMeter = meters[0];
		edit.speedMeter = meters[1];
		edit.powerUpgradeMeter = meters[2];
		edit.speedUpgradeMeter = meters[3];

		// Paint: the hue is read along a colour strip, which the colour picker samples too.
		edit.colorChanger = Img("Paint Menu", editMenu, false);
		var strip = new Texture2D(129, 16);
		var hues = new Color[129 * 16];
		for (int i = 0; i < hues.Length; i++) {
			// The column is i mod 129, mapped onto h from 0 to 6; h 0 gives red (1, 0, 0), h 2
			// green, h 3 at column 64 cyan, and column 128 red again, so both ends of the strip
			// match.
			float h = i % 129 / 128f * 6;
			hues[i] = new Color(Mathf.Clamp01(Mathf.Abs(h - 3) - 1), Mathf.Clamp01(2 - Mathf.Abs(h - 2)), Mathf.Clamp01(2 - Mathf.Abs(h - 4)));
		}
		strip.SetPixels(hues);
		edit.colorTex = strip;
		edit.carColor = Slide("Car Color", edit.colorChanger);
		// Brightness sliders run 0 to 2 and start at 1.2, while colour sliders run 0 to 1 and
		// start at 0.
		edit.carBrightness = Slide("Car Brightness", edit.colorChanger, 2, 1.2f);
		edit.rimColor = Slide("Rim Color", edit.colorChanger);
		edit.rimBrightness = Slide("Rim Brightness", edit.colorChanger, 2, 1.2f);
		edit.carMat = parts.mainMaterial;
		edit.rimMat = parts.rimMaterial;
		edit.paintInstall = Img("Paint Install", edit.colorChanger, false);
		edit.paintCost = Txt("Paint Cost", edit.paintInstall);
		ColorPicker picker = edit.colorChanger.gameObject.AddComponent<ColorPicker>();
		picker.UICam = uiCam;
		picker.pickerCollision = Obj("Color Wheel", edit.colorChanger);
		// The collider's 100 by 100 face matches the picker size set below, so a hit on the box
		// maps onto the strip's area.
		picker.pickerCollision.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		picker.picker = Obj("Color Marker", picker.pickerCollision).transform;
		picker.pickerSize = new Vector2(100, 100);
		// The same texture instance as the edit menu's colour strip, so picker and sliders read
		// identical hues.
		picker.pickerTex = strip;

		edit.bodyKitSelection = Img("Body Parts Menu", editMenu, false);
		edit.kitButtons = new Image[2];
		// One entry per kit button, mapping body part 0 to button 0 and 1 to 1; its length must
		// match kitButtons.
		edit.mapPartsToButtons = new[] { 0, 1 };
		for (int i = 0; i < 2; i++) edit.kitButtons[i] = Img("Body Part " + i, edit.bodyKitSelection);
		edit.bodyPartInstall = Img("Body Part Install", edit.bodyKitSelection, false);
		edit.bodyPartCostText = Txt("Body Part Cost", edit.bodyPartInstall);
		ScrollIndicators indicators = edit.bodyKitSelection.gameObject.AddComponent<ScrollIndicators>();
		indicators.firstIndicator = Img("Top Indicator", edit.bodyKitSelection);
		indicators.lastIndicator = Img("Bottom Indicator", edit.bodyKitSelection);
		indicators.baseColor = Color.white;
		indicators.scroll = Obj("Body Parts Scrollbar", edit.bodyKitSelection).AddComponent<Scrollbar>();
		edit.beadMenu = Img("Beadlock Menu", editMenu, false);
		edit.beadInstall = Img("Beadlock Install", edit.beadMenu, false);
		edit.diffMenu = Img("Diff Menu", editMenu, false);
		edit.diffInstall = Img("Diff Install", edit.diffMenu, false);

		// The photo booth shows the dealer room through its own orbiting camera, which centres on the truck's shadow
		// when the scene wakes, before an empty garage hides the truck.
		Image booth = Menu("Photo Booth");
		ShareTruck share = booth.gameObject.AddComponent<ShareTruck>();
		share.mainHandler = handler;
		share.transition = transition;
		share.fadeToBlack = fade;
		share.vehicleSelect = garageMenu;
		share.picBoarder = Obj("Picture Border", booth, false);
		share.mainUI = Obj("Photo UI", booth);
		share.dealer = dealerRoom;
		share.barn = barn;
		share.coins = coins;
		share.mainCam = camObject;
		// Parented under the inactive dealer room and disabled too, so it renders nothing until
		// switched on.
		share.pictureCam = Make.Add<Camera>("Picture Camera", dealerRoom.transform);
		share.pictureCam.enabled = false;
		share.realTimeCam = Make.Add<Camera>("Photo Camera");
		// The orbit camera starts 7 units back and 2 up from the origin, aimed at a target one
		// unit above it; the target has no parent, so its local position is its world position.
		share.realTimeCam.transform.position = new Vector3(0, 2, -7);
		share.minZoom = 20;
		share.maxZoom = 60;
		share.slider = Slide("Zoom", share.mainUI);
		share.rampSlider = Slide("Steering", share.mainUI);
		ScreenshotCam orbit = share.realTimeCam.gameObject.AddComponent<ScreenshotCam>();
		orbit.target = Make.Obj("Photo Target").transform;
		orbit.target.localPosition = Vector3.up;
		orbit.rotateSpeed = 0.2f;
		orbit.heightSpeed = 0.01f;
		orbit.rotationLookOffset = 1;
		share.camControls = orbit;
		// The picture button both takes the picture and shares it, inside the border's moment.
		booth.gameObject.AddComponent<SharingSystem>();
		// Hub 0 goes to the right steer and hub 1 to the left, taken from the disabled controls so
		// the booth alone turns them.
		share.rSteer = controls.steeringHubs[0];
		share.lSteer = controls.steeringHubs[1];

		// One card for each menu, shown the first time it opens; the edit card (3) waits for a truck.
		GameObject tutorial = Obj("Tutorial", canvas);
		MenuTutorial tutorials = tutorial.AddComponent<MenuTutorial>();
		// The five menus line up by index with the five tips below, and the seen flags take the
		// same length, so adding a menu means adding a tip at the same index.
		tutorials.correspondingMenus = new[] { mainMenu.gameObject, garageMenu.gameObject, modes.gameObject, editMenu.gameObject, dealerMenu.gameObject };
		string[] tips = { "Drag to look around the barn", "Browse your trucks, or buy one at the dealer", "Earn gears in the levels to unlock more modes",
			"Upgrade parts and paint your truck", "Pick a truck and buy it with coins" };
		tutorials.tutorials = new Image[tips.Length];
		for (int i = 0; i < tips.Length; i++) {
			tutorials.tutorials[i] = Img("Tutorial Card " + i, tutorial, false);
			Txt("Tutorial Text " + i, tutorials.tutorials[i], tips[i]);
		}
		tutorials.seen = new bool[tips.Length];
		// This field takes the main menu handler, not the MenuTransition.
		tutorials.transition = handler;
		tutorials.trucks = parts;
	}
}
