/*
 * Shows each tutorial popup once, the first time its menu is open. Update watches the main
 * handler's current menu, and 0.51 s after a change SwitchTutorial opens the first unseen tutorial
 * whose menu is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTutorial : MonoBehaviour {

	public GameObject[] correspondingMenus;
	public Image[] tutorials;
	public bool[] seen;
	public MainMenuHandler transition;
	int current;
	public Image currentOpenMenu;
	public GetTruckParts trucks;

	void Start(){
		if(PlayerPrefs.GetInt("ViewedTut") == 1){
			gameObject.SetActive(false);
		}
		currentOpenMenu = transition.currentMenu;
	}
	void Update(){
		if(transition.currentMenu != currentOpenMenu){
			currentOpenMenu = transition.currentMenu;
			Invoke("SwitchTutorial",0.51f);
		}
	}
	void SwitchTutorial(){		
		bool finish = true;
		for(int i = 0;i < tutorials.Length;i++){
			if(correspondingMenus[i].activeSelf && !tutorials[i].IsActive() && !seen[i]){
				if(current != i){
					transition.CloseMenu(tutorials[current]);
				}
				current = i;
				// Tutorial 3 waits until a truck is owned; returning before seen is set lets it
				// show later.
				if(current == 3 && trucks.upgrades.Count == 0){
					return;
				}
				transition.OpenMenu(tutorials[i]);
				seen[i] = true;
				finish = false;
				// Reaching the second-to-last tutorial marks the whole tutorial as viewed.
				if(i == tutorials.Length-2){
					PlayerPrefs.SetInt("ViewedTut",1);
				}
				break;
			}
		}
		// With nothing new to show, the last tutorial is closed and unmarked, so it may appear
		// again.
		if(finish){
			seen[current] = false;
			if(tutorials[current].IsActive()){
				transition.CloseMenu(tutorials[current]);
			}
		}
	}
}
