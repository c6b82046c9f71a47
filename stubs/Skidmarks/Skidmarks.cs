// Stands in for the Skidmarks component: keeps the tyre marks in a ring of fixed size, and draws nothing.
using UnityEngine;

public class Skidmarks : MonoBehaviour {
	struct Mark {
		public Vector3 position, normal;
		public float intensity;
		public int lastIndex;
	}

	readonly Mark[] marks = new Mark[1024];
	int next;

	// lastIndex is the mark this one joins to, -1 to start a new strip; the new mark's index is returned.
	public int AddSkidMark (Vector3 position, Vector3 normal, float intensity, int lastIndex) {
		int index = next;
		marks[index] = new Mark { position = position, normal = normal, intensity = intensity, lastIndex = lastIndex };
		next = (next + 1) % marks.Length;
		return index;
	}
}
