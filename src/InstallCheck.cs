/*
 * Stores an install flag on first launch, reports it to analytics once, and on each launch shows
 * piracyMenu while that flag is 1.
 */
using UnityEngine;

public class InstallCheck : MonoBehaviour
{
	public GameObject piracyMenu;

	public Analytics analytics;
	
	private void Start()
	{
		if (PlayerPrefs.GetInt("LegitDownload") == 1)
		{
			// A FromGame value of 1 hides the menu for one launch only, because it is reset to 0
			// here.
			if (PlayerPrefs.GetInt("FromGame") == 1)
			{
				piracyMenu.SetActive(false);
				PlayerPrefs.SetInt("FromGame", 0);
			}
			else
			{
				piracyMenu.SetActive(true);
			}
		}
		
		if (PlayerPrefs.GetInt("NewPlayer") != 1)
		{
			if (Application.installerName == "com.android.vending" && Application.genuine)
			{
				PlayerPrefs.SetInt("LegitDownload", 0);
			}
			else
			{
				PlayerPrefs.SetInt("LegitDownload", 1);
				piracyMenu.SetActive(true);
			}

			if (PlayerPrefs.GetInt("LegitDownload") == 1)
			{
				analytics.UpdateValue("Pirated Users");
			}
			else
			{
				analytics.UpdateValue("Users");
			}
			
			PlayerPrefs.SetInt("NewPlayer", 1);
		}
	}
}
