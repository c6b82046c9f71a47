// Stands in for NGUI's TweenRotation: turns the local rotation from the euler angles "from" to "to".
using UnityEngine;

public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float factor) {
		transform.localRotation = Quaternion.Euler (Vector3.Lerp (from, to, factor));
	}
}
