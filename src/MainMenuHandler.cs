/*
 * Thin button handlers over MenuTransition: open or close one menu with a fill animation, swap the
 * current menu for another, open a web page or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour {
	
	public MenuTransition transition;
	public Image currentMenu;

	public void OpenMenu(Image menu){
		StartCoroutine(transition.MenuSetActive(true,menu));
	}
	public void CloseMenu(Image menu){
		StartCoroutine(transition.MenuSetActive(false,menu));
	}

	public void SwitchMenus(Image toMenu){
		// A switch is refused once two changes are already running or queued; currentMenu is
		// updated before the animation finishes.
		if(transition.currentMenu < 2){
			StartCoroutine(transition.ChangeMenus(currentMenu,toMenu));
			currentMenu = toMenu;
		}
	}

	public void MoreGames(){
		Application.OpenURL("http://games.example/");
	}

	public void ExitApp(){
		Application.Quit();
	}
}
