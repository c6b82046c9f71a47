// Stands in for NGUI's UIAnchor: holds the offset, relative to the screen, at which the widget is anchored.
using UnityEngine;

public class UIAnchor : MonoBehaviour {
	public Vector2 relativeOffset;
}
