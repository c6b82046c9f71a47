/*
 * Talks to an online leaderboard through coroutines that post form fields and wait for the reply.
 * Callers start a coroutine and then read the public fields it fills: scoreSuccess after an
 * upload, rank after a rank query, and the parallel UserNames, Scores and Trucks arrays after a
 * high score query, with finished as the signal. When the LegitDownload pref is 1, none of the
 * four coroutines sends a request. All of them share these fields, so two runs of the same kind at
 * once leave whichever reply arrives last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandleOnlineScores : MonoBehaviour {

	/// <summary>
	/// Parallel arrays: index i of UserNames, Scores and Trucks describes one leaderboard entry,
	/// and the sort in GetHighScores swaps all three together to keep them aligned.
	/// </summary>
	public string[] UserNames;
	public string[] Scores;
	public string[] Trucks;
	public string[] Checks;
	/// <summary>
	/// Holds the raw reply text from GetRank or GetEndlessRank. UploadScore clears it first, so an
	/// empty value means no rank has arrived since the last upload.
	/// </summary>
	public string rank;
	/// <summary>
	/// GetHighScores clears this at its start and sets it once the arrays are filled, so a caller
	/// can poll it. A failed request also sets it, with empty arrays.
	/// </summary>
	public bool finished;
	public bool scoreSuccess;

	public IEnumerator UploadScore(string UserName, string Level, float Score, string Truck)
	{
		// With the pref at 1, no request is made and the upload counts as a success.
		if(PlayerPrefs.GetInt("LegitDownload") == 1)
		{
			scoreSuccess = true;
			yield break;
		}

		rank = string.Empty;

		WWWForm form = new WWWForm ();
		form.AddField ("action", "SubmitHighscore");
		form.AddField ("UserName", UserName);
		form.AddField ("UID", PlayerPrefs.GetString ("GUID"));
		form.AddField ("Level", Level);
		// Posted with a '.' decimal separator on every device, as the server sends scores back.
		form.AddField ("Score", Score.ToString (System.Globalization.CultureInfo.InvariantCulture));
		form.AddField ("Truck", Truck);

		string url = "http://scores.example/TruckTrials2_5/SubmitScore.php";
		WWW upload = new WWW (url, form);
		yield return upload;
		if (upload.error != null) {
			print (upload.error);
			print (PlayerPrefs.GetString ("FailedUpload" + Level));
			scoreSuccess = false;
		} else {
			print ("Upload Complete");
			scoreSuccess = true;
			// The uploaded score is kept per level, and a failed upload leaves the earlier value
			// in place.
			PlayerPrefs.SetFloat (Level + "Uploaded Time", Score);
		}
	}

	public IEnumerator GetRank (string UserName, string Level)
	{
		if (PlayerPrefs.GetInt ("LegitDownload") == 1) {
			yield break;
		}
		WWWForm form = new WWWForm ();
		form.AddField ("UID", PlayerPrefs.GetString ("GUID"));
		form.AddField ("Level", Level);

		string url = "http://scores.example/TruckTrials2_5/GetRank.php";
		WWW upload = new WWW (url, form);
		yield return upload;
		if (upload.error != null) {
			print (upload.error);
		} else {
			rank = upload.text;
		}
	}

	public IEnumerator GetEndlessRank (string UserName, string Level)
	{
		if (PlayerPrefs.GetInt ("LegitDownload") == 1) {
			yield break;
		}
		WWWForm form = new WWWForm ();
		form.AddField ("UID", PlayerPrefs.GetString ("GUID"));
		form.AddField ("Level", Level);

		string url = "http://scores.example/TruckTrials2_5/EndlessRank.php";
		WWW upload = new WWW (url, form);
		yield return upload;
		if (upload.error != null) {
			print (upload.error);
		} else {
			rank = upload.text;
		}
	}

	public IEnumerator GetHighScores(string Level, string Action, string User)
	{
		finished = false;

		if(PlayerPrefs.GetInt("LegitDownload") == 1)
		{

				// Two placeholder rows take the place of server data. Their text is in UserNames
				// and Trucks, and each has a score of "0".
				Scores = new string[2];
				Scores[0] = "0";
				Scores[1] = "0";

			UserNames = new string[2];
			Trucks = new string[2];

			UserNames[0] = ("Online features");
			Trucks[0] = ("disabled for piracy");
			UserNames[1] = ("Get from legit");
			Trucks[1] = (" store to enable");

				finished = true;
				yield break;
		}

		string url = "http://scores.example/TruckTrials2_5/RetrieveScores.php";
		WWWForm form = new WWWForm ();
		form.AddField ("level", Level);
		form.AddField ("action", Action);
		form.AddField ("user", User);

		WWW getHighscores = new WWW(url, form);
		yield return getHighscores;

		if(getHighscores.error != null)
		{
			print ("Error: " + getHighscores.error);
			// All three fields now point to one shared empty array.
			UserNames = Scores = Trucks = new string[0];
			finished = true;
		}
		else
		{
			string response = getHighscores.text;
			string[] slabs;
			// The reply is read as colon-separated sections (scores, then trucks, then names),
			// each a semicolon list. For example, "12.5;14:Red;Blue:Ann;Bob" gives Scores
			// {"12.5","14"}, Trucks {"Red","Blue"} and UserNames {"Ann","Bob"}. With fewer than
			// two colons, slabs[2] throws and finished stays false.
			slabs = response.Split(':');

			// For GetUser, the local player's stored best, name and truck are appended as one more
			// entry before the lists are split. Only GetUser results are sorted; other actions
			// keep the server's order.
			if(Action == "GetUser")
			{
				string UserName = PlayerPrefs.GetString("UserName");
				string storedTruck = PlayerPrefs.GetString(Level + "Truck");
				float storedScore = PlayerPrefs.GetFloat(Level + "Time");

				// In scene 3, the integer pref Level + "Score" replaces the stored Level + "Time"
				// value.
				if(Application.loadedLevel == 3)
				{
					storedScore = PlayerPrefs.GetInt(Level + "Score");
				}
				
				slabs[2] +=  ";" + UserName;
				// Invariant formatting keeps the appended score readable by the float.Parse calls
				// in the sort.
				slabs[0] += ";" + storedScore.ToString(System.Globalization.CultureInfo.InvariantCulture);
				slabs[1] +=  ";" + storedTruck;

				print (slabs[2]);
				print (slabs[0]);
				print (slabs[1]);
			}
			
			UserNames = slabs[2].Split (';');
			for(int i = 0; i < UserNames.Length; i++)
			{
				UserNames[i] = UserNames[i].Trim();
			}

			Scores = slabs[0].Split(';');
			for(int j = 0; j < Scores.Length; j++)
			{
				Scores[j] = Scores[j].Trim();
			}
			
			Trucks = slabs[1].Split(';');
			for(int k = 0; k < Trucks.Length; k++)
			{
				Trucks[k] = Trucks[k].Trim();
			}

			// Exchange sort over all pairs, moving names and trucks with their scores. Outside
			// scene 3 it ends with the lowest score (fastest time) first; scene 3 swaps the
			// operands, so the highest score comes first. float.Parse reads '.' decimals on every
			// device and throws on any entry that is not a number.
			if(Action == "GetUser")
			{
				//Do Sorting
				for(int p = 0; p < Scores.Length; p++)
				{

					// For example, scores 3, 1, 2 become 1, 3, 2 during the pass with p = 1, and
					// 1, 2, 3 during the pass with p = 2.
					for(int r = 0; r < Scores.Length; r++)
					{
						float a = float.Parse(Scores[r], System.Globalization.CultureInfo.InvariantCulture);
						float b = float.Parse(Scores[p], System.Globalization.CultureInfo.InvariantCulture);
						
						if(Application.loadedLevel == 3)
						{
							float x = a;
							a = b;
							b = x;
						}
						
						if(a > b)
						{
							string tempScore = Scores[p];
							string tempUserName = UserNames[p];
							string tempTruck = Trucks[p];
						
							Scores[p] = Scores[r];
							Scores[r] = tempScore;
						
							UserNames[p] = UserNames[r];
							UserNames[r] = tempUserName;
						
							Trucks[p] = Trucks[r];
							Trucks[r] = tempTruck;
						}	
					}
				}
			}


			if(UserNames.Length > 0)
			{
				finished = true;
			}
		}

	}
}
