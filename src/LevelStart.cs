using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Loads the current level and starts the race in the levels scene; in free roam it puts the truck
/// on the start of the level picked.
/// </summary>
public class LevelStart : MonoBehaviour {

	public LevelReadAndWrite levelLoader;
	public GenerateLevelSelection selectionGen;
	// Left empty in free roam, which has no race.
	public LevelPlay play;
	public MainMenuHandler menuHandler;
	public Image levelSelection;

	public Rigidbody vehicle;
	public ImpactMeshDeform damageScript;
	// How far above the starting platform the truck is put.
	public float startHeight;

	void Start () {
		if (play == null) {
			return;
		}
		levelLoader.LoadBuiltInLevel(selectionGen.levels[PlayerPrefs.GetInt("CurrentLevel")]);
		// Coming from the menu the level is picked first; its Play reloads this scene, which then
		// starts the race.
		if (PlayerPrefs.GetInt("FromMenu") == 1) {
			PlayerPrefs.SetInt("FromMenu", 0);
			menuHandler.OpenMenu(levelSelection);
		}
		else {
			StartCoroutine(StartRace());
		}
	}

	IEnumerator StartRace () {
		while (levelLoader.loading) {
			yield return null;
		}
		play.StartGame();
	}

	public void FreeRoamRestart () {
		StartCoroutine(Restart());
	}

	IEnumerator Restart () {
		// The platform is found once the level picked has replaced the one before.
		while (levelLoader.loading) {
			yield return null;
		}
		Transform start = GameObject.Find("StartingPlatform(Clone)").transform;
		vehicle.transform.position = start.position + Vector3.up * startHeight;
		vehicle.transform.rotation = start.rotation;
		foreach (Rigidbody part in vehicle.GetComponentsInChildren<Rigidbody>()) {
			part.velocity = Vector3.zero;
			part.angularVelocity = Vector3.zero;
		}
		damageScript.Reset();
	}
}
