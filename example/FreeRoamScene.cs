using UnityEngine;

public static class FreeRoamScene {
	public static void Build() {
	}
}
