/*
 * Drives one level run. It times the run from the vehicle's first movement, points an arrow at the
 * nearest checkpoint, tracks checkpoint hits and penalties, and opens the level-end menu once
 * every checkpoint is hit and the truck has settled. StartGame comes first; it resets the counters
 * 0.1 s later. checkpointsHit is only reset here, and Update reacts to any change in it each frame
 * to refresh the display and play sounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPlay : MonoBehaviour {

	public MainMenuHandler menuHandler;
	public Text timerDisplay;
	public Text checkpointsDisplay;
	public Text penaltiesDisplay;
	public Text timePenaltyDisplay;
	private Transform timePenaltyTrans;
	private Vector3 timePenaltyStartPos;

	public float timePenaltyMove;
	public float timePenaltyScale;
	public float timePenaltyMaxHeight;
	private bool movePenalty;

	public Transform gameArrow;

	/// <summary>
	/// Set once, when the finish is detected, and saved as LevelTime; LevelComplete reads it for
	/// scoring.
	/// </summary>
	[HideInInspector]
	public float finalTime;
	private float timer;
	[HideInInspector]
	public int checkpointsTotal;
	[HideInInspector]
	public int checkpointsHit;
	[HideInInspector]
	public int checkpointsTotalHit;
	[HideInInspector]
	public int penalties;
	/// <summary>
	/// checkpointsHit as of the previous frame, used to notice a change.
	/// </summary>
	private int lastCheckpoints;

	public int timePenalty;
	public int cratePenalty;

	private bool startedLevel;
	[HideInInspector]
	public bool runTimer;
	[HideInInspector]
	public bool finished;
	private Checkpoint currentCheckpoint;

	public Rigidbody vehicle;
	public float startSens;

	public TruckControls truckStuff;

	public AudioSource audioSource;
	public AudioClip penaltySound;
	public AudioClip checkpointSound;
	public AudioClip finishSound;

	public Image levelEndStuff;
	public Image mainControls;

	private float timerChecker;
	[HideInInspector]
	public float damage;

	public void StartGame()
	{
		timePenaltyTrans = timePenaltyDisplay.transform;
		timePenaltyStartPos = timePenaltyTrans.localPosition;
		// Only the penalty label's position is captured now; every counter is reset 0.1 s later in
		// StartGameDelay.
		Invoke("StartGameDelay", 0.1f);
		
	}
	
	public void StartGameDelay () {
	
		timer = 0;
		timerChecker = 0;
		checkpointsHit = 0;
		checkpointsTotal = 0;
		penalties = 0;
		finished = false;
		runTimer = false;
		startedLevel = false;

		gameArrow.gameObject.SetActive(true);

		foreach(GameObject checkpoints in GameObject.FindGameObjectsWithTag("Checkpoint"))
		{
			checkpointsTotal++;
		}

		// The current checkpoint is whichever one is nearest the vehicle. It is lit green, and the
		// arrow points at it.
		float minDistance = Mathf.Infinity;

		foreach(GameObject checkpoints in GameObject.FindGameObjectsWithTag("Checkpoint"))
		{
			float currentDistance = Vector3.Distance(vehicle.position, checkpoints.transform.position);
			if(currentDistance < minDistance)
			{
				currentCheckpoint = checkpoints.GetComponent<Checkpoint>();
				minDistance = currentDistance;
			}
		}


		currentCheckpoint.cone1.line.SetColors(Color.green, Color.green);
		currentCheckpoint.cone2.line.SetColors(Color.green, Color.green);

		checkpointsDisplay.text = ("0/" + checkpointsTotal);
		penaltiesDisplay.text = "0";
		penaltiesDisplay.color = Color.white;
	}

	public void StartLongHaul()
	{
	}

	// Update is called once per frame
	void Update () {

		if(runTimer && !finished)
		{
			timer += Time.deltaTime;
			timerChecker += Time.deltaTime;

			if(timer != timerChecker)
			{
				print ("timer mismatch");
				timer = timerChecker;
			}
		}

		System.TimeSpan t = System.TimeSpan.FromSeconds( timer );
		string answer = string.Format("{0}:{1}:{2:000}",
		                              t.Minutes, 
		                              t.Seconds, 
		                              t.Milliseconds);
		timerDisplay.text = answer;


		if(currentCheckpoint != null)
		{
			gameArrow.LookAt(currentCheckpoint.lookAtObject);
		}

		if(!startedLevel)
		{
			// Only horizontal speed counts, so vertical motion alone never starts the timer.
			if(Mathf.Abs(vehicle.velocity.x) > startSens || Mathf.Abs(vehicle.velocity.z) > startSens)
			{
				runTimer = true;
				GameObject initPlatform = GameObject.Find("StartingPlatform(Clone)");
				TriggerRotate trigRot = initPlatform.GetComponentInChildren<TriggerRotate>();
				trigRot.rotate();
				
				startedLevel = true;
			}
		}

		// The finish applies only in GameMode 0. The first frame here still has runTimer set, so
		// the sounds play and damage is captured once, then runTimer is cleared. Once linear and
		// angular speed are both under 1.5, finalTime is frozen and Finish is scheduled a second
		// later.
		if(!finished && checkpointsHit == checkpointsTotal && checkpointsHit > 0 && PlayerPrefs.GetInt ("GameMode") == 0)
		{
			//begin finish
			currentCheckpoint.cone1.celebration.SetActive(true);
			currentCheckpoint.cone2.celebration.SetActive(true);

			truckStuff.lockWheels();

			if(runTimer == true)
			{
				audioSource.PlayOneShot(finishSound);
				audioSource.PlayOneShot(checkpointSound);

				checkpointsDisplay.text = (checkpointsTotal  + "/" + checkpointsTotal);
				damage = truckStuff.damageScript.amountOfDamage;
			}
			runTimer = false;
			if(vehicle.velocity.magnitude < 1.5f)
			{
				if(vehicle.angularVelocity.magnitude < 1.5f)
				{
					Invoke("Finish", 1);
					finished = true;
					finalTime = timer;
					PlayerPrefs.SetFloat("LevelTime", finalTime);
				}
			}
		}


		//find a new current checkpoint

		if(currentCheckpoint == null && runTimer == true)
		{
			// A destroyed Unity object compares equal to null. Once the current checkpoint is
			// gone, the nearest remaining one becomes current.
			float minDistance = Mathf.Infinity;
			
			foreach(GameObject checkpoints in GameObject.FindGameObjectsWithTag("Checkpoint"))
			{
				float currentDistance = Vector3.Distance(vehicle.position, checkpoints.transform.position);
				if(currentDistance < minDistance)
				{
					currentCheckpoint = checkpoints.GetComponent<Checkpoint>();
					minDistance = currentDistance;
				}
			}
			
			
			currentCheckpoint.cone1.line.SetColors(Color.green, Color.green);
			currentCheckpoint.cone2.line.SetColors(Color.green, Color.green);
			
			if(checkpointsHit > 0)
			{
				audioSource.PlayOneShot(checkpointSound);
			}
			checkpointsDisplay.text = (checkpointsHit  + "/" + checkpointsTotal);
		}



		// A change since the last frame plays the checkpoint sound and refreshes the counter;
		// lastCheckpoints is updated at the end of Update.
		if(lastCheckpoints != checkpointsHit)
		{
			if(checkpointsHit > 0)
			{
				audioSource.PlayOneShot(checkpointSound);
			}
			checkpointsDisplay.text = (checkpointsHit  + "/" + checkpointsTotal);
		}

		if(PlayerPrefs.GetInt("GameMode") == 1)
		{
			if(!finished)
			{
				// While damage stays above fireThreshold, Penalty is called every frame, and it
				// counts each call while the timer runs.
				if(truckStuff.damageScript.amountOfDamage > truckStuff.fireThreshold)
				{
					Penalty (0);
				}
			}

			if(runTimer && !finished)
			{
				if(vehicle.velocity.magnitude < 0.02f)
				{
					// The check runs 4 s after the truck stops moving, one at a time. Any movement
					// cancels it, so only a continuous stop gets penalized.
					if(!IsInvoking("CheckVelocity"))
					{
						Invoke("CheckVelocity", 4);
					}
				}
				else
				{
					CancelInvoke("CheckVelocity");
				}
			}
			else
			{
				CancelInvoke("CheckVelocity");
			}

		}

		// The label rises until it reaches timePenaltyMaxHeight, and it keeps growing from scale
		// zero for as long as it shows.
		if(movePenalty == true)
		{
			if(timePenaltyTrans.localPosition.y < timePenaltyMaxHeight)
			{
				timePenaltyTrans.localPosition += Vector3.up * timePenaltyMove * Time.deltaTime;
			}
			timePenaltyTrans.localScale += Vector3.one * timePenaltyScale * Time.deltaTime;
		}

		lastCheckpoints = checkpointsHit;

	}

	void CheckVelocity()
	{
		if(!finished)
		{
			if(vehicle.velocity.magnitude < 0.02f)
			{
				Penalty (0);
			}
		}

	}

	/// <summary>
	/// Does nothing unless the timer is running. Only GameMode 0 adds time: type 0 adds timePenalty
	/// seconds and any other type adds cratePenalty, to both timers. Each call restarts the 1 s
	/// hide, so the label stays until a second after the latest penalty.
	/// </summary>
	public void Penalty(int type)
	{
		if(runTimer)
		{
			if(PlayerPrefs.GetInt ("GameMode") == 0)
			{
				if(type == 0)
				{
					timer += timePenalty;
					timerChecker += timePenalty;
					timePenaltyDisplay.text = ("+" + timePenalty);
				}
				else
				{
					timer += cratePenalty;
					timerChecker += cratePenalty;
					timePenaltyDisplay.text = ("+" + cratePenalty);
				}
			}
			
			CancelInvoke("DisablePenalty");
			penalties++;
			penaltiesDisplay.text = penalties.ToString();
			penaltiesDisplay.color = Color.red;
			audioSource.PlayOneShot(penaltySound);
			timePenaltyDisplay.gameObject.SetActive(true);
			Invoke("DisablePenalty", 1f);
			timePenaltyTrans.localPosition = timePenaltyStartPos;
			timePenaltyTrans.localScale = Vector3.zero;
			movePenalty = true;

		}

	}

	/// <summary>
	/// The red color set by Penalty is cleared only when the count is back at 0.
	/// </summary>
	public void CheckPenalties()
	{
		penaltiesDisplay.text = penalties.ToString();
		if(penalties == 0)
		{
			penaltiesDisplay.color = Color.white;
		}
	}

	void DisablePenalty()
	{
		movePenalty = false;
		timePenaltyDisplay.gameObject.SetActive(false);
	}

	/// <summary>
	/// Deactivating this object stops its Update, so nothing in this class runs after the finish.
	/// </summary>
	void Finish()
	{
		menuHandler.OpenMenu(levelEndStuff);
		menuHandler.CloseMenu(mainControls);
		this.gameObject.SetActive(false);
	}
}
