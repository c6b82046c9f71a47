/*
 * Starts a game from the menu. StartGame hides the menu and takes the camera off its scripted
 * motion, then Update glides the camera to a fixed pose. LoadLevel, invoked 2.1 s later, picks the
 * scene by gameType. With no trucks owned, a warning is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayGame : MonoBehaviour {

	public Transform camTransform;
	public PointSplinePathFollow mainCamMove;
	public LookAtWithOffset mainCamLook;
	public GetTruckParts truckPartsScript;
	public MenuTransition transition;
	public GameObject coins;

	public float moveSpeed;

	bool moveCam;

	public Image noVehicleWarning;

	float diff;

	public int gameType;//1 Means Endless
	//2 means Free roam
	public void StartGame(Image activeMenu){
		if(truckPartsScript.upgrades.Count > 0){
			coins.SetActive(false);
			StartCoroutine(transition.MenuSetActive(false,activeMenu));
			mainCamLook.enabled = false;
			Invoke("LoadLevel",2.1f);
			mainCamMove.enabled = false;
			moveCam = true;
			// diff is the degrees to turn per unit moved, so turning and moving finish together.
			// Example: a yaw of 90 at 10 units away gives |90-180| = 90, and 90 over 10 is 9
			// degrees per unit of travel.
			diff = Mathf.Abs(camTransform.eulerAngles.y - 180)/Mathf.Abs((camTransform.position - new Vector3(0,13,-11.4f)).magnitude);
			PlayerPrefs.SetInt("FromMenu",1);
		}else{
			StartCoroutine(transition.MenuSetActive(true,noVehicleWarning));
			gameType = 0;
		}
	}
	void Update(){
		if(moveCam){
			camTransform.position = Vector3.MoveTowards(camTransform.position,new Vector3(0,13,-11.4f),Time.deltaTime * moveSpeed);
			camTransform.eulerAngles = Vector3.MoveTowards(camTransform.eulerAngles,new Vector3(0,180,0),Time.deltaTime * moveSpeed * diff);
		}
	}

	void LoadLevel(){
		// gameType 0 loads build index 2. Endless and free roam first clear both weather flags.
		if(gameType == 0){
			SceneManager.LoadScene(2);
		}

		if(gameType == 1){
			PlayerPrefs.SetInt("SnowMode",0);
			PlayerPrefs.SetInt("NightMode",0);
			SceneManager.LoadScene(3);
		}

		// Free-roam maps 0 to 3 load build indices 4 to 7; map 2 also turns NightMode on.
		if(gameType == 2){
			PlayerPrefs.SetInt("SnowMode",0);
			PlayerPrefs.SetInt("NightMode",0);
			if(PlayerPrefs.GetInt("FreeRoamMap") == 0){
				SceneManager.LoadScene(4);
			}
			if(PlayerPrefs.GetInt("FreeRoamMap") == 1){
				SceneManager.LoadScene(5);
			}
			if(PlayerPrefs.GetInt("FreeRoamMap") == 2){
				PlayerPrefs.SetInt("NightMode",1);
				SceneManager.LoadScene(6);
			}
			if(PlayerPrefs.GetInt("FreeRoamMap") == 3){
				SceneManager.LoadScene(7);
			}
		}
	}
}
