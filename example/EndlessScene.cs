using UnityEngine;

public static class EndlessScene {
	public static void Build() {
	}
}
