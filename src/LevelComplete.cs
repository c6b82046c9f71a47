/*
 * Runs the end-of-level screen. When enabled, it records the next level for the current weather
 * mode, credits the run's coins, updates the level's stored best time and penalty count, and
 * reveals the results one line at a time with sound and a scale punch. The reveal waits in real
 * time, and a click cuts short the remaining waits. The button handlers leave for the menu scene,
 * the level selection or a reload of the scene, and the level selection may show an ad first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelComplete : MonoBehaviour {

	public GetTruckParts truckParts;
	public MainMenuHandler menuHandler;
	public LevelSelectionHandler selectionHandler;
	public GenerateLevelSelection selectionGen;
	public LevelPlay levelStats;
	public SharingSystem shareScore;

	public Text timeText;
	public Text conesText;
	public Text baseCoinsText;
	public Text bonusCoinsText;
	public Text damageCoinsText;
	public Text totalCoinsText;

	public GameObject goldenGear;

	public Image levelSelection;
	public Image thisMenu;

	public float textAnimDelay;
	public float punchOutTime;
	public float punchInTime;
	public float punchScale;

	public AudioSource sounds;
	public AudioClip popIn;
	public AudioClip getGear;
	public AudioClip coinCount;

	/// <summary>
	/// Base coins for the first completion of a level; later completions pay winAgainCoins instead.
	/// </summary>
	public int winCoins;
	public int winAgainCoins;

	public float goldGearBonusMult;
	public float damageMult;

	/// <summary>
	/// Money from before this run's coins were added; the coin counter animates from this value up
	/// to the new total.
	/// </summary>
	private int startCoins;
	private float startDelay;

	public Image messageBox;
	public Text messageText;
	public GameObject messageBoxTitle;

	public GameObject highScoreMessage;
	public Analytics analytics;
	private bool earnedGear;


	public Ads ads;

	private int baseCoins;
	private int bonusCoins;
	private int damageCoins;
	private int totalCoins;

	public void ToMenu()
	{
		PlayerPrefs.SetInt ("FromGame", 1);
		Time.timeScale = 1f;
		Application.LoadLevel (1);
	}

	void OnEnable()
	{
		// A click during an earlier reveal zeroed the delay; each end screen starts from the one set.
		if(startDelay == 0) startDelay = textAnimDelay;
		textAnimDelay = startDelay;
		// This is the next level index, clamped to the last one. With 10 levels, finishing index 9
		// stores 9 again. It is saved under the key for the current weather mode.
		int curr = selectionHandler.GetCurrent()+1;
		curr = Mathf.Clamp(curr, 0, selectionGen.levels.Length - 1);



		if(PlayerPrefs.GetInt ("SnowMode") == 1)
		{
			PlayerPrefs.SetInt("CurrentSnow", curr);
		}
		else if(PlayerPrefs.GetInt ("NightMode") == 1)
		{
			PlayerPrefs.SetInt("CurrentNight", curr);
		}
		else
		{
			PlayerPrefs.SetInt("CurrentClear", curr);
		}


		// This must be read before StartCoroutine. StartCoroutine runs EndLevelDisplay up to its
		// first wait, and that already adds the coins to Money before it returns.
		startCoins = PlayerPrefs.GetInt("Money");
		StartCoroutine(EndLevelDisplay());
		PlayerPrefs.SetInt ("SnowComplete", 0);
		if(PlayerPrefs.GetInt("SnowMode") == 1 && selectionHandler.GetCurrent() == selectionGen.levels.Length - 1 && PlayerPrefs.GetInt("SnowComplete") != 1)
		{
			analytics.UpdateValue("Completed Snow Levels");
			PlayerPrefs.SetInt ("SnowComplete", 1);
		}
		else if(PlayerPrefs.GetInt("NightMode") == 1 && selectionHandler.GetCurrent() == selectionGen.levels.Length - 1  && PlayerPrefs.GetInt ("NightComplete") != 1)
		{
			// Night completion is recorded only while NightComplete is not yet 1, and the flag is
			// set afterward. The clear branch below works the same way.
			analytics.UpdateValue("Completed Night Levels");
			PlayerPrefs.SetInt ("NightComplete", 1);
		}
		else if(PlayerPrefs.GetInt("NightMode") != 1 && PlayerPrefs.GetInt("SnowMode") != 1 && selectionHandler.GetCurrent() == selectionGen.levels.Length - 1  && PlayerPrefs.GetInt ("ClearComplete") != 1)
		{
			analytics.UpdateValue("Completed Clear Levels");
			PlayerPrefs.SetInt ("ClearComplete", 1);
		}
	}

	void Update()
	{
		// A click zeroes the delay, so every later wait of this EndLevelDisplay finishes at once; the
		// two 0.1 s coin steps are fixed.
		if(Input.GetMouseButtonDown(0))
		{
			textAnimDelay = 0f;
		}
	}

	/// <summary>
	/// A missing best time reads as 0, which counts as no record, so the first finish always stores
	/// its penalties and time. A zero-penalty run earns a gear only when it lowers the stored
	/// penalty count or is the first finish. A level already stored at 0 penalties cannot pass the
	/// first test again.
	/// </summary>
	void UpdateScore()
	{
		string level = selectionHandler.currentLevelName;
		float bestScore = PlayerPrefs.GetFloat(level + "Time");
		if(levelStats.penalties < PlayerPrefs.GetInt(level + "Penalties") || bestScore == 0)
		{
			PlayerPrefs.SetInt(level + "Penalties", levelStats.penalties);
			if(levelStats.penalties == 0)
			{
				earnedGear = true;
				PlayerPrefs.SetInt ("EarnedGears", PlayerPrefs.GetInt("EarnedGears") + 1);
			}
		}
		if(levelStats.finalTime < bestScore || bestScore == 0)
		{
			PlayerPrefs.SetFloat(level + "Time", levelStats.finalTime);
			PlayerPrefs.SetString(level + "Truck", truckParts.truckStats.manufacturer + " " + truckParts.truckStats.name);
			highScoreMessage.SetActive(true);
		}
	}

	/// <summary>
	/// Only GameMode 0 shows a time. For example, 75.5 s is shown as "1:15:500", and hours are
	/// dropped.
	/// </summary>
	void UpdateTime()
	{
		if(PlayerPrefs.GetInt ("GameMode") == 0)
		{
			System.TimeSpan t = System.TimeSpan.FromSeconds( levelStats.finalTime );
			string answer = string.Format("{0}:{1}:{2:000}",
			                              t.Minutes, 
			                              t.Seconds, 
			                              t.Milliseconds);
			timeText.text = answer;
		}
	}

	/// <summary>
	/// This must run before UpdateScore. It reads the level's stored time and penalties from before
	/// this run to tell a first completion, and a first gear, from repeats.
	/// </summary>
	void CalculateCash()
	{
		string level = selectionHandler.currentLevelName;
		if(PlayerPrefs.GetFloat(level + "Time") > 0)
		{
			baseCoins = winAgainCoins;
		}
		else
		{
			baseCoins = winCoins;
		}
		bonusCoins = 0;
		if(levelStats.penalties == 0)
		{

			// The bonus based on winCoins goes to the first zero-penalty finish of a level, when
			// the stored penalties are absent or nonzero. Repeats get the bonus based on
			// winAgainCoins. With winCoins 100 and goldGearBonusMult 0.5, the bonus is 50.
			if(PlayerPrefs.GetInt(level + "Penalties") != 0 || PlayerPrefs.HasKey(level+"Penalties") == false)
			{
				bonusCoins = Mathf.RoundToInt(winCoins * goldGearBonusMult);
			}
			else
			{
				bonusCoins = Mathf.RoundToInt(winAgainCoins * goldGearBonusMult);
			}
		}

		damageCoins = -Mathf.RoundToInt(levelStats.damage * damageMult);

		// Example: base 100, bonus 50, and damage 30 with damageMult 2 give 100 + 50 - 60 = 90. A
		// larger damage cut clamps the total at 0, so Money never drops.
		totalCoins = baseCoins + bonusCoins + damageCoins;
		totalCoins = Mathf.RoundToInt(Mathf.Clamp(totalCoins, 0, Mathf.Infinity));

		int currentMoney = PlayerPrefs.GetInt("Money");
		PlayerPrefs.SetInt("Money", currentMoney + totalCoins);
	}
	
	IEnumerator EndLevelDisplay()
	{
		totalCoinsText.text = startCoins.ToString();

		CalculateCash();
		UpdateScore();

		// WaitForSecondsRealtime keeps the reveal moving whatever Time.timeScale is, and
		// textAnimDelay is read fresh at each wait.
		yield return new WaitForSecondsRealtime(textAnimDelay);
		UpdateTime();
		StartCoroutine(PunchObject(timeText.transform));
		sounds.PlayOneShot(popIn);

		yield return new WaitForSecondsRealtime(textAnimDelay);
		conesText.text = levelStats.penalties.ToString();
		if(levelStats.penalties == 0)
		{
			goldenGear.SetActive(true);
			StartCoroutine(PunchObject(goldenGear.transform));
			sounds.PlayOneShot(getGear);
		}
		else
		{
			conesText.color = Color.red;
		}
		StartCoroutine(PunchObject(conesText.transform));
		sounds.PlayOneShot(popIn);

		yield return new WaitForSecondsRealtime(textAnimDelay);
		baseCoinsText.text = "+" + baseCoins.ToString();
		StartCoroutine(PunchObject(baseCoinsText.transform));
		sounds.PlayOneShot(popIn);

		yield return new WaitForSecondsRealtime(textAnimDelay/2f);
		bonusCoinsText.text = "+" + bonusCoins.ToString();
		if(bonusCoins > 0)
		{
			bonusCoinsText.color = Color.green;
		}
		StartCoroutine(PunchObject(bonusCoinsText.transform));
		sounds.PlayOneShot(popIn);

		yield return new WaitForSecondsRealtime(textAnimDelay/2f);
		damageCoinsText.text = damageCoins.ToString();
		if(damageCoins < 0)
		{
			damageCoinsText.color = Color.red;
		}
		StartCoroutine(PunchObject(damageCoinsText.transform));
		sounds.PlayOneShot(popIn);

		yield return new WaitForSecondsRealtime(textAnimDelay/2f);
		sounds.PlayOneShot(coinCount);
		sounds.PlayOneShot(popIn);
		StartCoroutine(PunchObject(totalCoinsText.transform));
		// The counter shows a third, then about two thirds, then all of the gain. For 90 coins it
		// adds 30, then 59, then 90.
		int coins = startCoins + (totalCoins/3);
		totalCoinsText.text = coins.ToString();

		yield return new WaitForSecondsRealtime(0.1f);
		coins = startCoins + Mathf.RoundToInt(totalCoins * 0.66f);
		totalCoinsText.text = coins.ToString();

		yield return new WaitForSecondsRealtime(0.1f);
		coins = startCoins + totalCoins;
		totalCoinsText.text = coins.ToString();

		// Messages appear only after the full count has been shown.
		ShowMessage();
	}

	/// <summary>
	/// Does nothing unless this run earned a gear. Exactly 5, 10, 20 or 40 gears each open an
	/// unlock message. Otherwise, with at least 1000 money, Random.Range(0, 4) picks 0 to 3, so the
	/// upgrade hint shows one time in four.
	/// </summary>
	void ShowMessage()
	{
		if(earnedGear == false)
		{
			return;
		}
		if(PlayerPrefs.GetInt ("EarnedGears") == 5)
		{
			messageBoxTitle.SetActive(true);
			messageText.text = "You've unlocked ENDLESS TRAILS mode! Head back to the garage to try it out now!";
			menuHandler.OpenMenu(messageBox);
		}
		else if(PlayerPrefs.GetInt ("EarnedGears") == 10)
		{
			messageBoxTitle.SetActive(true);
			messageText.text = "You've unlocked THE FARM free roam map! Head back to the garage to try it out now!";
			menuHandler.OpenMenu(messageBox);
		}
		else if(PlayerPrefs.GetInt ("EarnedGears") == 20)
		{
			messageBoxTitle.SetActive(true);
			messageText.text = "You've unlocked SNOWY weather! Head back to the garage to try it out now!";
			menuHandler.OpenMenu(messageBox);
		}
		else if(PlayerPrefs.GetInt ("EarnedGears") == 40)
		{
			messageBoxTitle.SetActive(true);
			messageText.text = "You've unlocked RAINY NIGHT weather! Head back to the garage to try it out now!";
			menuHandler.OpenMenu(messageBox);
		}
		else if(PlayerPrefs.GetInt ("Money") >= 1000)
		{
			int rand = Random.Range(0, 4);
			if(rand == 2)
			{
				messageText.text = "You have earned enough money for some new parts! Head back to the garage and upgrade your vehicle!";
				menuHandler.OpenMenu(messageBox);
			}
		}

	}

	public void ShareScore()
	{
		string level = selectionHandler.currentLevelName;
		// Shares the level's stored best time, not this run's, and only in GameMode 0 once a best
		// exists.
		if(PlayerPrefs.GetFloat(level + "Time") > 0 && PlayerPrefs.GetInt ("GameMode") == 0)
		{
			System.TimeSpan t = System.TimeSpan.FromSeconds( PlayerPrefs.GetFloat(level + "Time") );
			string answer = string.Format("{0}:{1}:{2:000}",
			                              t.Minutes, 
			                              t.Seconds, 
			                              t.Milliseconds);
			shareScore.Share(answer, level);
		}
	}

	public void NextLevel()
	{
		int level = selectionHandler.GetCurrent();

		// Ads apply only when no purchase has been made and the level index is above 1.
		if(PlayerPrefs.GetInt("MadePurchase") != 1 && level > 1)
		{
			// Time.time counts from 0 in each session, so a stored LastAdTime above it is left
			// from an earlier session. With LastAdTime 500 and Time.time 100, no ad shows and the
			// else branch stores 100. The next ad then comes once Time.time passes 460.
			if(Time.time - PlayerPrefs.GetFloat("LastAdTime") > (60f * 6f) || (Time.time > (60f * 6f) && Time.time < PlayerPrefs.GetFloat("LastAdTime")))
			{
				ads.ShowAd();
				PlayerPrefs.SetFloat("LastAdTime", Time.time);
				// After an ad, this press opens nothing else; this screen stays open.
				return;
			}
			else if(PlayerPrefs.GetFloat("LastAdTime") == 0 || Time.time < PlayerPrefs.GetFloat("LastAdTime"))
			{
				PlayerPrefs.SetFloat("LastAdTime", Time.time);
			}
		}
		menuHandler.OpenMenu(levelSelection);
		menuHandler.CloseMenu(thisMenu);

		// On the last level there is nothing to advance to. The back button is hidden and the tile
		// for the stored CurrentLevel is refreshed instead.
		if(selectionHandler.GetCurrent() != selectionGen.levels.Length-1)
		{
			selectionHandler.AdvanceLevel();
		}
		else
		{
			selectionHandler.backButton.SetActive(false);
			selectionGen.UpdateTile(PlayerPrefs.GetInt ("CurrentLevel"));
		}
	}

	/// <summary>
	/// Scales the target from 1 up to 1 + punchScale over punchOutTime, then back down over
	/// punchInTime, using unscaled time. With punchScale 0.3 the peak scale is 1.3.
	/// </summary>
	IEnumerator PunchObject (Transform punch)
	{
		float startTime = Time.unscaledTime;
		float currentTime = Time.unscaledTime;
		float diff = 0;

		while (diff < punchOutTime) {
			currentTime = Time.unscaledTime;
			diff = currentTime - startTime;
			float div = diff / punchOutTime;
			punch.localScale = Vector3.one + (Vector3.one * punchScale * div);
			yield return new WaitForEndOfFrame();
		}

		startTime = Time.unscaledTime;
		currentTime = Time.unscaledTime;
		diff = 0;

		while (diff < punchInTime) {
			currentTime = Time.unscaledTime;
			diff = currentTime - startTime;
			float div = diff / punchInTime;
			punch.localScale = Vector3.one + (Vector3.one * punchScale) - (Vector3.one * punchScale * div);
			yield return new WaitForEndOfFrame();
		}

		yield return null;
	}

	/// <summary>
	/// Clears CurrentLongHaul before reloading the current scene.
	/// </summary>
	public void ReTry()
	{
		Time.timeScale = 1f;
		PlayerPrefs.SetInt("CurrentLongHaul", 0);
		Application.LoadLevel(Application.loadedLevel);
	}
}
