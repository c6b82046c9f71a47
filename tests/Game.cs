using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, with empty PlayerPrefs in a folder of its own.
public abstract class Game {
	protected Game() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string folder = Path.Combine(Path.GetTempPath(), "truck-tests", Guid.NewGuid().ToString());
		Scenes.Start(folder);
		EngineHost.Run(0.1f);
	}

	protected static GameObject Find(string name) => Program.Find(name);
	protected static T Find<T>(string name) where T : Component => Program.Find(name).GetComponent<T>();
	protected static void Press(string objectName, string call, string argument = null) {
		Program.Press(objectName, call, argument);
		EngineHost.Frame();
	}
	protected static void Wait(float seconds) => EngineHost.Run(seconds);
}
