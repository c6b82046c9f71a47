using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Loads a level file: one piece a line, "pieceType x y z rx ry rz isDynamic", pieceType indexing
/// pieces and the rotation in euler degrees.
/// </summary>
public class LevelReadAndWrite : MonoBehaviour {

	// The level pieces, indexed by pieceType; each root is tagged "EditorPiece".
	public GameObject[] pieces;

	// Scene objects the placed pieces report to. Free roam has no LevelPlay, so nothing counts
	// there.
	public LevelPlay levelPlay;
	public WorldCollideSounds soundPlayer;

	[HideInInspector]
	public bool loading;

	public void LoadBuiltInLevel(TextAsset level) {
		loading = true;
		StartCoroutine(Load(level.text));
	}

	IEnumerator Load(string level) {
		// The last level's pieces and the crates that fell off its trailer carry this tag.
		foreach (GameObject piece in GameObject.FindGameObjectsWithTag("EditorPiece")) {
			Destroy(piece);
		}
		// Destroyed objects go at the end of the frame, so the new pieces are never found beside
		// the old ones.
		yield return null;

		string[] v = level.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i + 7 < v.Length; i += 8) {
			Vector3 position = new Vector3(Number(v[i + 1]), Number(v[i + 2]), Number(v[i + 3]));
			Vector3 rotation = new Vector3(Number(v[i + 4]), Number(v[i + 5]), Number(v[i + 6]));
			GameObject piece = Instantiate(pieces[int.Parse(v[i])], position, Quaternion.Euler(rotation));

			Rigidbody body = piece.GetComponent<Rigidbody>();
			if (body) {
				body.isKinematic = v[i + 7] == "0";
			}
			// A prefab can't hold scene objects, so the clone gets them here, inactive children
			// (a trailer's load) included.
			foreach (Checkpoint c in piece.GetComponentsInChildren<Checkpoint>(true)) {
				c.levelStuff = levelPlay;
			}
			foreach (CheckpointCone c in piece.GetComponentsInChildren<CheckpointCone>(true)) {
				c.levelStuff = levelPlay;
			}
			foreach (TrailerCrate c in piece.GetComponentsInChildren<TrailerCrate>(true)) {
				c.levelScript = levelPlay;
			}
			foreach (TrailerConnector c in piece.GetComponentsInChildren<TrailerConnector>(true)) {
				c.levelLoader = this;
			}
			foreach (ObjectInfo o in piece.GetComponentsInChildren<ObjectInfo>(true)) {
				o.soundPlayer = soundPlayer;
			}
		}
		loading = false;
	}

	float Number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
