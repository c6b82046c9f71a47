/*
 * Unlocks game modes by earned gears and launches them through PlayGame. Each counter shows gears
 * over the threshold, and a mode's cover is removed once gears reach it. SetFreeRoam stores the
 * map that PlayGame.LoadLevel reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ModeSelect : MonoBehaviour {

	public int endlessUnlock;
	public int freeRoamUnlock;

	public Text endlessText;
	public Text freeRoamText;

	public GameObject endlessCover;
	public GameObject freeRoamCover;

	public PlayGame playAnim;
	void Start(){
		int gears = PlayerPrefs.GetInt("EarnedGears");
		endlessText.text = gears + "/" + endlessUnlock;
		freeRoamText.text = gears + "/" + freeRoamUnlock;
		if(gears >= endlessUnlock){
			endlessCover.SetActive(false);
		}
		if(gears >= freeRoamUnlock){
			freeRoamCover.SetActive(false);
		}
	}
	/// <summary>
	/// gameType 1 loads the endless scene; 2 loads free roam.
	/// </summary>
	public void LaunchEndless(Image menu){
		playAnim.gameType = 1;
		playAnim.StartGame(menu);
	}
	public void SetFreeRoam(int map){
		PlayerPrefs.SetInt("FreeRoamMap",map);
	}
	public void LaunchFreeRoam(Image menu){
		playAnim.gameType = 2;
		playAnim.StartGame(menu);
	}
}
