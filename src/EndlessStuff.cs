/*
 * Runs an endless distance round. The scene stays frozen until StartGame. Near-stillness starts a
 * countdown coroutine, and renewed movement cancels it. When the countdown ends, EndGame turns
 * distance and damage into coins, stores money and best score in PlayerPrefs, and reveals the
 * results one by one with PunchObject animations. Restart either reloads the scene or shows an ad
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EndlessStuff : MonoBehaviour {

    public Text startDistance;
    public Text DistanceText;
    public Text endCountdown;

    public Text finalDistance;
    public Text earnedCoins;
    public Text damageCoins;
    public Text totalCoins;

    public Rigidbody truck;
    float startPos;
    public GameObject mainControls;
    public GameObject startScreen;
	public GameObject newScoreMessage;

	public Image endScreen;
    bool ending;
    public MainMenuHandler transition;

	public SharingSystem share;
	public GetTruckParts parts;

	public AudioSource endBuzzer;
	public ImpactMeshDeform damage;
	public float damageCoinReduction;
	public float punchOutTime;
	public float punchInTime;
	public float punchScale;
	public float textAnimDelay;
	public AudioSource sounds;
	public AudioClip popIn;
	public AudioClip coinCount;

	bool gameEnded;

	public Ads ads;

	void Start () {
        // Freezes scaled time so the truck waits on the start screen until StartGame sets the time
        // scale back to 1.
        Time.timeScale = 0;
		startDistance.text = PlayerPrefs.GetInt("MoabEndlessScore") + "m";
        startPos = truck.position.z;
        mainControls.SetActive(false);
	}

    public void StartGame() {
        Time.timeScale = 1;
        mainControls.SetActive(true);
        startScreen.SetActive(false);
    }

	void Update () {

        // Distance is measured along the z axis only, so it reads negative if the truck backs past
        // its start.
        DistanceText.text = Mathf.Round(truck.position.z - startPos) + "m";

        // The start and cancel speeds differ, so a truck hovering near one value does not restart
        // the countdown every frame.
        if (Mathf.Abs(truck.velocity.magnitude) < 0.5f && !ending) {
            ending = true;
            StartCoroutine(Countdown());
        }
        if (Mathf.Abs(truck.velocity.magnitude) > 1f && ending) {
            ending = false;
            Invoke("CancelCountdown", 0.1f);
        }

		if (gameEnded && Input.GetMouseButtonUp (0)) {
			// A tap during the results sequence zeroes the delay, so the remaining reveals follow
			// without waiting.
			textAnimDelay = 0;
		}

	}

	public void Restart (bool showAd) {
		//Show an ad for failing
		if (PlayerPrefs.GetInt ("MadePurchase") != 1 && showAd) {
			// An ad is due if more than 360 seconds have passed since the stored ad time. It is
			// also due if the stored time exceeds Time.time, which restarts at zero each launch,
			// once 360 seconds have run.
			if (Time.time - PlayerPrefs.GetFloat ("LastAdTime") > 360 || Time.time > 360 && Time.time < PlayerPrefs.GetFloat ("LastAdTime")) {
				ads.ShowAd ();
				PlayerPrefs.SetFloat ("LastAdTime", Time.time);
				// Returning here skips the scene reload below.
				return;
			} else {
				// With no ad due, a missing or stale stored time is reset to now, so the
				// 360-second interval counts from this point.
				if (PlayerPrefs.GetFloat ("LastAdTime") == 0 || Time.time < PlayerPrefs.GetFloat ("LastAdTime")) {
					PlayerPrefs.SetFloat ("LastAdTime", Time.time);
				}
			}
		}

		Application.LoadLevel(Application.loadedLevel);
	}

	public void ToMenu () {
		PlayerPrefs.SetInt("FromGame", 1);
		Time.timeScale = 1;
		Application.LoadLevel (1);
	}

    /// <summary>
    /// Waits four seconds of stillness, then shows 3, 2 and 1, each with a buzzer and a one-second
    /// fade. Every loop exits as soon as ending turns false.
    /// </summary>
    IEnumerator Countdown() {
        float fade = 4;

        while (fade > 0) {
            if (!ending) {
                yield break;
            }
            fade -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }


        endBuzzer.Play ();
        endCountdown.color = Color.white;
        endCountdown.text = 3.ToString();
        fade = 1;
        while (fade > 0) {
            if (!ending) {
                yield break;
            }
            fade -= Time.deltaTime;
            endCountdown.color = new Color(1, 1, 1, fade);
            yield return new WaitForEndOfFrame();
        }


        endBuzzer.Play ();
        endCountdown.color = Color.white;
        endCountdown.text = 2.ToString();
        fade = 1;
        while (fade > 0) {
            if (!ending) {
                yield break;
            }
            fade -= Time.deltaTime;
            endCountdown.color = new Color(1, 1, 1, fade);
            yield return new WaitForEndOfFrame();
        }

        endBuzzer.Play ();
        endCountdown.color = Color.white;
        endCountdown.text = 1.ToString();
        fade = 1;
        while (fade > 0) {
            if (!ending) {
                yield break;
            }
            fade -= Time.deltaTime;
            endCountdown.color = new Color(1, 1, 1, fade);
            yield return new WaitForEndOfFrame();
        }

        // The gameEnded guard in EndGame keeps a repeated countdown from paying out twice.
        StartCoroutine (EndGame ());

    }

    void CancelCountdown() {
        endCountdown.text = string.Empty;
    }

    IEnumerator EndGame () {
		if (gameEnded) {
			yield break;
		}

		gameEnded = true;

		transition.OpenMenu (endScreen);

		// Example: 300 m gives 300 / 3 = 100 coins. Damage 20 times a reduction of 0.5 takes away
		// 10, leaving 90, and the total never drops below 0.
		int finalDist = Mathf.RoundToInt(truck.position.z - startPos);
		finalDist = Mathf.Clamp (finalDist, 0, 100000);
		int coins = 0;
		coins += finalDist / 3;
		coins -= Mathf.RoundToInt (damage.amountOfDamage * damageCoinReduction);
		coins = Mathf.RoundToInt (Mathf.Clamp (coins, 0, Mathf.Infinity));
		PlayerPrefs.SetInt ("Money", PlayerPrefs.GetInt ("Money") + coins);

		// Only a new best saves the score along with the truck's manufacturer and name.
		if (PlayerPrefs.GetInt ("MoabEndlessScore") < finalDist) {
			PlayerPrefs.SetInt ("MoabEndlessScore", finalDist);
			PlayerPrefs.SetString ("MoabEndlessTruck", (parts.truckStats.manufacturer + " " + parts.truckStats.name));
			newScoreMessage.SetActive (true);
		}


		yield return new WaitForSecondsRealtime (textAnimDelay);
		StartCoroutine (PunchObject (finalDistance.transform));
		sounds.PlayOneShot (popIn);
		finalDistance.text = (finalDist) + "m";

		yield return new WaitForSecondsRealtime (textAnimDelay);
		StartCoroutine (PunchObject (earnedCoins.transform));
		sounds.PlayOneShot (popIn);
		// finalDist / 3 is integer division, so this matches the coins counted before the damage
		// cut.
		earnedCoins.text = Mathf.Round (finalDist / 3).ToString ();

		yield return new WaitForSecondsRealtime (textAnimDelay);
		StartCoroutine (PunchObject (damageCoins.transform));
		sounds.PlayOneShot (popIn);
		damageCoins.text = "-" + Mathf.RoundToInt (damage.amountOfDamage * damageCoinReduction);
		if ((damage.amountOfDamage * damageCoinReduction) > 0) {
			damageCoins.color = Color.red;
		}

		yield return new WaitForSecondsRealtime (textAnimDelay);
		StartCoroutine (PunchObject (totalCoins.transform));
		sounds.PlayOneShot (coinCount);
		sounds.PlayOneShot (popIn);
		totalCoins.text = PlayerPrefs.GetInt ("Money").ToString();
    }

	public void ShareScore () {
		string mode = "MoabEndless";
		// Nothing is shared until a best score above zero exists.
		if (PlayerPrefs.GetInt ("MoabEndlessScore") > 0) {
			string score = PlayerPrefs.GetInt ("MoabEndlessScore") + "m";
			share.Share (score, mode);
		}
	}

	/// <summary>
	/// Grows the object linearly from scale 1 to 1 + punchScale over punchOutTime, then shrinks it
	/// back over punchInTime. With punchScale 0.5 it peaks at 1.5. Unscaled time keeps it animating
	/// even at a time scale of 0.
	/// </summary>
	IEnumerator PunchObject(Transform punch) {
		float startTime = Time.unscaledTime;
		float currentTime = Time.unscaledTime;
		float diff = 0;

		while (diff < punchOutTime) {
			currentTime = Time.unscaledTime;
			diff = currentTime - startTime;

			float div = diff / punchOutTime;
			punch.localScale = Vector3.one + (Vector3.one * punchScale * div);
			yield return new WaitForEndOfFrame ();
		}

		startTime = Time.unscaledTime;
		currentTime = Time.unscaledTime;
		diff = 0;

		while (diff < punchInTime) {
			currentTime = Time.unscaledTime;
			diff = currentTime - startTime;

			float div = diff / punchInTime;
			punch.localScale = (Vector3.one + (Vector3.one * punchScale)) - (Vector3.one * punchScale * div);
			yield return new WaitForEndOfFrame ();
		}

		yield return null;
	}
}
