/*
 * Shows two tutorial panels in turn while the level timer runs, and slows time to 0.001 while each
 * panel is open. The show field steps 0, 101, 1, 102, 2: adding 100 marks a panel as shown, and
 * the delayed ShowNext subtracts 100 to allow the next one. Reaching the second panel stores
 * GameTut = 1, which makes later runs deactivate this object at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTutorial : MonoBehaviour
{
    public LevelPlay level;
    public GameObject[] tutorials;

    int show = 0;
    GameObject currentlyShowing;
    bool canClose = false;
    public MainMenuHandler menuHandle;
    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.GetInt("GameTut") == 1)
        {
            gameObject.SetActive(false);
        }
        Invoke("SetClose", 2);
        
    }

    // Update is called once per frame
    void Update()
    {
        if(level.runTimer && show == 0)
        {
            canClose = false;
            tutorials[0].SetActive(true);
            show = 101;
            // Invoke counts scaled time, so at the 0.001 scale these delays run far longer in real
            // time.
            Invoke("ShowNext", 3);
            currentlyShowing = tutorials[0];
            Time.timeScale = 0.001f;
            // At the 0.001 scale this 0.005 delay is about five real seconds before DisableTut
            // will close the panel.
            Invoke("SetClose", 0.005f);
            
        }
        if(level.runTimer && show == 1){
            canClose = false;
            tutorials[1].SetActive(true);
            show = 102;
            Invoke("ShowNext", 3);
            currentlyShowing = tutorials[1];
            Time.timeScale = 0.001f;
            Invoke("SetClose", 0.005f);
            PlayerPrefs.SetInt("GameTut", 1);
            
        }

        // Normal speed returns only once the shown panel has been deactivated and the scale is
        // still the tutorial's exact value.
        if(currentlyShowing && !currentlyShowing.activeSelf && Time.timeScale == 0.001f){
            Time.timeScale = 1;
            
        }
    }

    void SetClose(){
        canClose = true;
    }
    public void DisableTut(Image menu){
        if(canClose)
        {
            menuHandle.CloseMenu(menu);
        }
    }

    void ShowNext()
    {
        show -= 100;
    }
}
