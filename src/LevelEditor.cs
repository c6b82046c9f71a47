using UnityEngine;

/// <summary>
/// The level editor's component on "Level Handler"; it is disabled everywhere outside the editor,
/// which is all ExtendingPole reads.
/// </summary>
public class LevelEditor : MonoBehaviour {
}
