// Stands in for NGUI's UITweener, the base of the tweens: Play runs the tween once from its start to its end over duration.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;

	float elapsed = -1f;

	public void Play () {
		elapsed = 0f;
		enabled = true;
	}

	// As in NGUI, the tweens ignore the time scale.
	void Update () {
		if (elapsed < 0f)
			return;
		elapsed += Time.unscaledDeltaTime;
		float factor = duration > 0f ? Mathf.Clamp01 (elapsed / duration) : 1f;
		Sample (factor);
		if (factor >= 1f)
			elapsed = -1f;
	}

	protected abstract void Sample (float factor);
}
