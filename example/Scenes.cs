using UnityEngine;

// The scenes that the game loads, each with its builder.
public static class Scenes {
	public static void Register() {
		EngineHost.RegisterScene(1, "Main", MainScene.Build);
		EngineHost.RegisterScene(2, "Levels", LevelScene.Build);
		EngineHost.RegisterScene(3, "Endless", EndlessScene.Build);
		for (int map = 4; map <= 7; map++) EngineHost.RegisterScene(map, "Free Roam " + (map - 3), FreeRoamScene.Build);
	}

	// Starts the game afresh with its PlayerPrefs in the given folder and loads the main scene.
	public static void Start(string dataFolder) {
		EngineHost.Reset(dataFolder);
		Register();
		EngineHost.LoadScene(1);
	}
}
