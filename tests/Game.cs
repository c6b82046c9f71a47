using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, from the main scene, with empty PlayerPrefs in a folder of its own.
public abstract class Game : IDisposable {
	GameServer.Server server;

	protected Game() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Environment.SetEnvironmentVariable("TRUCK_SERVER", "http://127.0.0.1:9");
		Scenes.Start(Path.Combine(Path.GetTempPath(), "truck-tests", Guid.NewGuid().ToString()));
		EngineHost.Run(0.1f);
	}

	// The game server stand-in on a free port of this machine, where the game's requests go.
	protected GameServer.Server StartServer() {
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServer.Server(port);
		Environment.SetEnvironmentVariable("TRUCK_SERVER", "http://127.0.0.1:" + port);
		return server;
	}

	public void Dispose() => server?.Stop();

	// Typed commands of the start, one a line (see the README).
	protected static void Run(params string[] lines) {
		foreach (string line in lines) Program.Run(line);
	}
	protected static GameObject Find(string name) => Program.Find(name);
	protected static T Find<T>(string name) where T : Component => Program.Find(name).GetComponent<T>();
	protected static void Wait(float seconds) => EngineHost.Run(seconds);
	protected static string Text(string name) => Find<UnityEngine.UI.Text>(name).text;

	// What the game prints meanwhile, its errors included.
	protected static string Output(Action action) {
		TextWriter console = Console.Out, errors = Console.Error;
		var output = new StringWriter();
		Console.SetOut(output);
		Console.SetError(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
			Console.SetError(errors);
		}
		return output.ToString();
	}

	protected static void SaveName() => Run("press \"Username Input\" InputField.set_text Tom", "press \"Enter Username\" EnterUsername.Save", "wait 1");

	// The dealer's first truck, bought from the menu.
	protected static void BuyTruck() => Run("press Canvas MainMenuHandler.SwitchMenus \"@Vehicle Purchase\"", "wait 2",
		"press \"Vehicle Purchase\" PurchaseVehicle.PurchaseTruck", "wait 2");

	// A tap on the level tile in the middle and its Play, which loads the race afresh.
	protected static void PlayTile() =>
		Run("key \"mouse 0\" down", "key \"mouse 0\" up", "press \"Level Selection\" LevelSelectionHandler.Play", "wait 1");

	// The game started again on the same PlayerPrefs.
	protected static void Relaunch() {
		Scenes.Start(Application.persistentDataPath);
		Wait(0.1f);
	}
}
