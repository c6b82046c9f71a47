/*
 * Asks for a player name once. If a name is saved, the menu hides itself; otherwise Start seeds
 * the first-run prefs and Save stores the typed name.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterUsername : MonoBehaviour {
    public MenuTransition transition;
    public Image thisMenu;
    public InputField textInput;

	private void Start () {
        if (PlayerPrefs.GetString("UserName") != string.Empty) {
            print("Welcome " + PlayerPrefs.GetString("UserName"));
            textInput.text = PlayerPrefs.GetString("UserName");
            gameObject.SetActive(false);
        } else {
            // First run sets starting money of 10000, no selected vehicle (-1) and a new GUID
            // string.
            PlayerPrefs.SetInt("Money", 10000);
            PlayerPrefs.SetInt("SelectedVehicle", -1);
            PlayerPrefs.SetString("GUID", System.Guid.NewGuid().ToString());
        }
    }
	
	public void Save () {
        // Empty input and "ReservedPlayer" are refused, and the menu stays open.
        if (textInput.text == "ReservedPlayer" || textInput.text == string.Empty) { 
            return;
        }
        PlayerPrefs.SetString("UserName", textInput.text);
        StartCoroutine(transition.MenuSetActive(false, thisMenu));
    }
}
