// Stands in for iTween: Hash, RotateTo and RotateAdd turn an object about x over "time" after "delay", then send "OnComplete".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	Hashtable args;
	bool add;
	float elapsed;
	bool started;
	Vector3 start;
	Quaternion startRotation;

	// Keys are read case-insensitively, as iTween reads them.
	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable (StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	// Turns to the angle "x", in local angles when "isLocal" is true; y and z stay.
	public static void RotateTo (GameObject target, Hashtable args) {
		Launch (target, args, false);
	}

	// Turns by "x" degrees about the object's own x axis.
	public static void RotateAdd (GameObject target, Hashtable args) {
		Launch (target, args, true);
	}

	// A new rotation replaces the one still running on the object, as in iTween.
	static void Launch (GameObject target, Hashtable args, bool add) {
		foreach (iTween running in target.GetComponents<iTween> ())
			Destroy (running);
		iTween tween = target.AddComponent<iTween> ();
		tween.args = args;
		tween.add = add;
	}

	float Number (string key) => args.Contains (key) ? Convert.ToSingle (args[key]) : 0f;

	bool Local => args.Contains ("islocal") && (bool)args["islocal"];

	void Update () {
		elapsed += Time.deltaTime;
		float t = elapsed - Number ("delay");
		if (t < 0f)
			return;
		if (!started) {
			started = true;
			startRotation = transform.localRotation;
			start = Local ? transform.localEulerAngles : transform.eulerAngles;
		}
		float time = Number ("time");
		float done = time > 0f ? Mathf.Clamp01 (t / time) : 1f;
		float eased = Ease (done);
		if (add) {
			transform.localRotation = startRotation * Quaternion.Euler (Number ("x") * eased, 0f, 0f);
		} else {
			Vector3 angles = new Vector3 (start.x + Mathf.DeltaAngle (start.x, Number ("x")) * eased, start.y, start.z);
			if (Local)
				transform.localEulerAngles = angles;
			else
				transform.eulerAngles = angles;
		}
		if (done < 1f)
			return;
		Destroy (this);
		if (args.Contains ("oncomplete"))
			((GameObject)args["oncompletetarget"]).SendMessage ((string)args["oncomplete"]);
	}

	// The two ease types the callers pass: "easeOutBounce", else "easeOutSine".
	float Ease (float t) {
		if ((string)args["easetype"] != "easeOutBounce")
			return Mathf.Sin (t * Mathf.PI / 2f);
		if (t < 1f / 2.75f)
			return 7.5625f * t * t;
		if (t < 2f / 2.75f) {
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
