/*
 * Animates menus as radial fills of a UI Image over transitionSpeed seconds of unscaled time, so
 * the animation runs even when timeScale is 0. It plays a swoop sound and raises inputBlock while
 * it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuTransition : MonoBehaviour {

	public float transitionSpeed;
	bool transitioning;
	[HideInInspector]
	public int currentMenu;

	public AudioSource swoopSound;

	public GameObject inputBlock;

	public IEnumerator ChangeMenus(Image fromMenu,Image toMenu){
		// currentMenu counts the ChangeMenus calls in flight. They run one at a time through
		// transitioning, and only the last to finish lowers inputBlock.
		currentMenu++;
		inputBlock.SetActive(true);
		while(transitioning){
			yield return null;
		}
		swoopSound.Play();
		transitioning = true;
		float transition = 0;
		toMenu.gameObject.SetActive(true);
		toMenu.fillClockwise = true;
		// Opposite fill directions make the incoming menu sweep in as the outgoing one sweeps out.
		fromMenu.fillClockwise = false;
		while(transition < 1){
			transition += Time.unscaledDeltaTime/transitionSpeed;
			fromMenu.fillAmount = 1-transition;
			toMenu.fillAmount = transition;
			yield return null;
		}
		fromMenu.gameObject.SetActive(false);
		transitioning = false;
		currentMenu--;
		if(currentMenu == 0) inputBlock.SetActive(false);
	}
	/// <summary>
	/// Not queued behind other transitions, and it lowers inputBlock when done whatever else is
	/// still running.
	/// </summary>
	public IEnumerator MenuSetActive(bool active, Image menu){
		inputBlock.SetActive(true);
		swoopSound.Play();
		float transition = 0;
		menu.gameObject.SetActive(true);
		menu.fillClockwise = active;
		while(transition < 1){
			transition += Time.unscaledDeltaTime/transitionSpeed;
			if(!active){
				menu.fillAmount = 1-transition;
			}else{
				menu.fillAmount = transition;
			}
			yield return null;
		}
		if(!active){
			menu.gameObject.SetActive(false);
		}
		inputBlock.SetActive(false);
	}
}
