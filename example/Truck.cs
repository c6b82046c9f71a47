using UnityEngine;

// The player's truck, the same in every scene.
public static class Truck {
	public static GameObject Build(Transform parent) {
		return Make.Obj("Truck", parent);
	}
}
