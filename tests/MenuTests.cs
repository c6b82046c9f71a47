using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class MenuTests : Game {
	[Fact]
	public void FirstRunGivesCoinsAndGuidAndSaveRefusesEmptyName() {
		Assert.Equal(10000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(-1, PlayerPrefs.GetInt("SelectedVehicle"));
		Assert.True(System.Guid.TryParse(PlayerPrefs.GetString("GUID"), out _));
		Run("press \"Username Input\" InputField.set_text \"\"", "press \"Enter Username\" EnterUsername.Save", "wait 2");
		Assert.Equal("", PlayerPrefs.GetString("UserName"));
		Assert.True(Find("Enter Username").activeSelf);
	}

	// Job 2 rules: "ReservedPlayer" is refused; a name is stored, the menu closes, and later launches keep the GUID.
	[Fact]
	public void SaveRefusesReservedPlayerThenStoresANameForLaterLaunches() {
		Run("press \"Username Input\" InputField.set_text ReservedPlayer", "press \"Enter Username\" EnterUsername.Save", "wait 1");
		Assert.Equal("", PlayerPrefs.GetString("UserName"));
		Assert.True(Find("Enter Username").activeSelf);
		SaveName();
		Assert.Equal("Tom", PlayerPrefs.GetString("UserName"));
		Assert.False(Find("Enter Username").activeSelf);
		string guid = PlayerPrefs.GetString("GUID");
		Relaunch();
		Assert.False(Find("Enter Username").activeSelf);
		Assert.Equal(guid, PlayerPrefs.GetString("GUID"));
		Assert.Equal("Tom", Find<InputField>("Username Input").text);
	}

	// Job 1: a swap fills the new menu in behind the input block; overlays open and close; the links.
	[Fact]
	public void MenusSwitchOpenAndCloseBehindTheInputBlock() {
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Mode Select\"", "wait 0.3");
		Assert.True(Find("Input Block").activeSelf);
		Run("wait 1");
		Assert.False(Find("Input Block").activeSelf);
		Assert.False(Find("Main Menu").activeSelf);
		Assert.Equal(1, Find<Image>("Mode Select").fillAmount, 3);
		Run("press Canvas MainMenuHandler.OpenMenu @Settings", "wait 1");
		Assert.Equal(1, Find<Image>("Settings").fillAmount, 3);
		Run("press Canvas MainMenuHandler.CloseMenu @Settings", "wait 1");
		Assert.False(Find("Settings").activeSelf);
		Assert.False(Find("Input Block").activeSelf);

		string printed = Output(() => Run("press Canvas MainMenuHandler.MoreGames", "press Canvas MainMenuHandler.ExitApp"));
		Assert.Contains("[open url] http://games.example/", printed);
		Assert.True(EngineHost.quit);
	}

	// Job 1 queue: two swaps play in turn with input blocked throughout, a third pending one is refused. (The
	// tutorial cards, already seen, open no overlay of their own meanwhile.)
	[Fact]
	public void QueuedSwapsPlayInTurnAndAThirdIsRefused() {
		PlayerPrefs.SetInt("ViewedTut", 1);
		Relaunch();
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Mode Select\"", "press Canvas MainMenuHandler.SwitchMenus \"@Weather Select\"",
			"press Canvas MainMenuHandler.SwitchMenus \"@Main Menu\"", "wait 0.7");
		Assert.True(Find("Weather Select").activeSelf);
		Assert.True(Find("Input Block").activeSelf);
		Run("wait 0.6");
		Assert.False(Find("Input Block").activeSelf);
		Assert.False(Find("Main Menu").activeSelf);
		Assert.False(Find("Mode Select").activeSelf);
		Assert.Same(Find<Image>("Weather Select"), Find<MainMenuHandler>("Canvas").currentMenu);
	}

	// Job 3: the switches store 1 for off, and a later launch applies them at start; pressing again turns them on.
	[Fact]
	public void SoundAndMusicSwitchesAreKeptAcrossLaunches() {
		Run("press Canvas MainMenuHandler.OpenMenu @Settings", "wait 1", "press Settings Settings.SoundSetting", "press Settings Settings.MusicSetting");
		Assert.Equal(1, PlayerPrefs.GetInt("Sounds"));
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.True(AudioListener.pause);
		Relaunch();
		Assert.True(AudioListener.pause);
		Assert.True(Find<AudioSource>("Music").mute);
		Assert.True(Find<AudioSource>("Music").ignoreListenerPause);
		Assert.Equal(Find("Sound Check").transform.localPosition, Find("Sound Cover").transform.localPosition);
		Run("press Canvas MainMenuHandler.OpenMenu @Settings", "wait 1", "press Settings Settings.SoundSetting", "press Settings Settings.MusicSetting");
		Assert.False(AudioListener.pause);
		Assert.False(Find<AudioSource>("Music").mute);
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
	}

	// Job 4: High, Mid, Low, Max, then High again, each at its scale of the best resolution.
	[Fact]
	public void GraphicsCycleSetsQualityAndResolution() {
		Assert.Equal("High", Find<Text>("Quality").text);
		var ao = Find<ScreenSpaceAmbientOcclusion>("Main Camera");
		var graphics = Find<ChangeSettings>("Main Camera");
		string[] names = { "Mid", "Low", "Max", "High" };
		int[] widths = { 960, 960, 1920, 1920 };
		int[] heights = { 540, 540, 1080, 1080 };
		bool[] correction = { true, false, true, true };
		for (int i = 0; i < 4; i++) {
			Run("press \"Main Camera\" ChangeSettings.ToggleSettings");
			Assert.Equal(names[i], Find<Text>("Quality").text);
			Assert.Equal((widths[i], heights[i]), (Screen.width, Screen.height));
			Assert.Equal(names[i] == "Max", ao.enabled);
			Assert.Equal(correction[i], graphics.colorCorrection.enabled);
		}
		Assert.Equal(0, PlayerPrefs.GetInt("GraphicsSettings"));
		Assert.Equal(1, PlayerPrefs.GetInt("ManualGraphics"));
	}

	// Job 4 at start: the saved preset applied, frame rate, phone (not PC) effects, and the UI in the full safe area.
	[Fact]
	public void SavedGraphicsAndPhoneEffectsApplyAtStart() {
		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(Find("Barn Details").activeSelf);
		Assert.Equal(LightShadows.None, Find<Light>("Directional Light").shadows);
		Run("press \"Main Camera\" ChangeSettings.ToggleSettings", "press \"Main Camera\" ChangeSettings.ToggleSettings",
			"press \"Main Camera\" ChangeSettings.ToggleSettings");
		Relaunch();
		Assert.Equal("Max", Find<Text>("Quality").text);
		Assert.True(Find<ScreenSpaceAmbientOcclusion>("Main Camera").enabled);
		Assert.Equal(1920, PlayerPrefs.GetInt("BestResX"));
		var area = (RectTransform)Find("Canvas").transform;
		Assert.Equal((Vector2.zero, new Vector2(1, 1)), (area.anchorMin, area.anchorMax));
		Assert.Equal(new Vector2(800, 600), Find<CanvasScaler>("Canvas").referenceResolution);
	}

	// Job 12: a tap hides the welcome card, each menu's card shows once, and the welcome card not on a later launch.
	[Fact]
	public void TutorialCardsShowOnce() {
		Assert.True(Find("Welcome Tutorial").activeSelf);
		Run("key \"mouse 0\" down", "key \"mouse 0\" up", "wait 0.1");
		Assert.False(Find("Welcome Tutorial").activeSelf);
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Mode Select\"", "wait 1.5");
		Assert.True(Card(2));
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Main Menu\"", "wait 1.5");
		Assert.True(Card(0));
		Assert.False(Card(2));
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Mode Select\"", "wait 1.5");
		Assert.False(Card(2));
		Assert.False(Card(0));
		Relaunch();
		Assert.False(Find("Welcome Tutorial").activeSelf);
	}

	// Job 13: a first run that is no store install posts "Pirated Users" once and shows the piracy menu, at every
	// launch, except once when coming back from a level.
	[Fact]
	public void InstallCheckPostsOnceAndHidesThePiracyMenuOnlyOnReturnFromAGame() {
		GameServer.Server server = StartServer();
		Scenes.Start(Path.Combine(Path.GetTempPath(), "truck-tests", Guid.NewGuid().ToString()));
		Wait(0.1f);
		Assert.Equal(1, server.counts["Pirated Users Android"]);
		Assert.True(Find("Piracy Menu").activeSelf);
		Relaunch();
		Assert.Equal(1, server.counts["Pirated Users Android"]);
		Assert.False(server.counts.ContainsKey("Users Android"));
		Assert.True(Find("Piracy Menu").activeSelf);

		SaveName();
		Run("press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Purchase\"", "wait 2", "press \"Vehicle Purchase\" PurchaseVehicle.PurchaseTruck", "wait 2",
			"press \"Main Camera\" PlayGame.StartGame \"@Main Menu\"", "wait 3");
		Assert.Equal(1, server.counts["Played Levels Android"]);
		Run("press \"Level Complete\" LevelComplete.ToMenu", "wait 0.5");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Find("Piracy Menu").activeSelf);
		Relaunch();
		Assert.True(Find("Piracy Menu").activeSelf);
	}

	bool Card(int i) => Find("Tutorial Card " + i).activeSelf && Find<Image>("Tutorial Card " + i).fillAmount > 0.999f;
}
