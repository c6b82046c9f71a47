/*
 * Drives a horizontally swiped strip of level tiles. A mouse drag moves the tile parent, and on
 * release it coasts, then snaps to the nearest tile, whose index is stored in PlayerPrefs. Awake
 * reads the saved level and weather mode, records the strip's starting x and jumps to the saved
 * level. Update shares closest and locked with the other methods: Advance sets locked while
 * pushing the strip until closest changes, and Play and FreePlay act only when the tile at closest
 * is unlocked.
 */
using UnityEngine;

using System.Collections;


public class LevelSelectionHandler : MonoBehaviour {

    public GenerateLevelSelection selectionGen;

    public Transform tileParent;

    public float swipeSpeed;
    public float coastSpeed;
    public float centerSpeed;
    public float levelAdvance;


    public SharingSystem shareScore;


    float xPos;
    float coast;
    float startPos;

    [HideInInspector]
    public int closest;


    public GameObject backButton;

    bool locked = false;

    public string currentLevelName;

    public LevelReadAndWrite levelLoader;

    float startXPos;

    bool thisPaused = false;


    void Awake() {
        currentLevelName = selectionGen.levels[PlayerPrefs.GetInt("CurrentLevel")].name;
        if (PlayerPrefs.GetInt("SnowMode") == 1) {
            currentLevelName += " Winter";
        }
        else if (PlayerPrefs.GetInt("NightMode") == 1) {
            currentLevelName += " Night";
        }

        startPos = tileParent.localPosition.x;

        GoToCurrentLevel();
    }


    void GoToCurrentLevel() {
        int current = PlayerPrefs.GetInt("CurrentLevel");

        tileParent.localPosition = new Vector3(selectionGen.tileSeperation * current, tileParent.localPosition.y, tileParent.localPosition.z);

        closest = current;
    }

    public void AdvanceLevel() {
        backButton.SetActive(false);
        selectionGen.UpdateTile(PlayerPrefs.GetInt("CurrentLevel"));
        StartCoroutine(Advance());
    }

    IEnumerator Advance() {
        coast = 0;
        locked = true;

        // Remembered so the loop below knows when the strip has moved onto another tile.
        int startLevel = closest;

        yield return new WaitForSecondsRealtime(.5f);
        CheckUnlock(PlayerPrefs.GetInt("CurrentLevel") + 1);

        // closest changes only in Update's snapping branch; coast was zeroed and drags are ignored
        // while locked, so that branch runs every frame while the strip is pushed.
        while (closest == startLevel) {
            tileParent.localPosition += (Vector3.right * levelAdvance);
            yield return new WaitForEndOfFrame();
        }

        locked = false;
    }

    void CheckUnlock(int level) {
        if (level < selectionGen.levels.Length && selectionGen.levelLocked[level]) {
            selectionGen.levelLocked[level] = false;
            selectionGen.levelButtons[level].GetComponent<UnlockAnimation>().Unlock();
        }
    }



    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            xPos = Input.mousePosition.x;
            startXPos = Input.mousePosition.x;
        }

        // Pixel movement since the last frame, because xPos is reset at the end of every Update.
        float change = xPos - Input.mousePosition.x;

        if (Input.GetMouseButton(0) && !locked) coast = change * swipeSpeed;
        else {
            // Unscaled time keeps coasting and snapping working while FreeRoamPause has set
            // timeScale to 0.
            coast = Mathf.MoveTowards(coast, 0, Time.unscaledDeltaTime * coastSpeed);
        }

        if (coast > 1 || coast < -1 || (Input.GetMouseButton(0) && !locked)) tileParent.localPosition += (Vector3.right * coast);
        else {
            // With a separation of 10 and an offset of 23, 2.3 rounds to tile 2.
            closest = Mathf.RoundToInt((tileParent.localPosition.x - startPos) / selectionGen.tileSeperation);
            closest = Mathf.Clamp(closest, 0, selectionGen.levels.Length - 1);



            Vector3 center = new Vector3(selectionGen.tileSeperation * closest, tileParent.localPosition.y, tileParent.localPosition.z);
            float speed = centerSpeed;
            // Past the first or last tile, the strip snaps back 20 times faster.
            if ((closest == 0 && center.x < tileParent.localPosition.x) || (closest == selectionGen.levels.Length - 1 && center.x > tileParent.localPosition.x)) speed *= 20;
            tileParent.localPosition = Vector3.MoveTowards(tileParent.localPosition, center, Time.unscaledDeltaTime * speed);
        }

        xPos = Input.mousePosition.x;
    }

    public void Play() {
        if (!selectionGen.levelLocked[closest] && coast < 1) {
            // A tap counts only if the pointer moved less than 5% of the screen width since the
            // press, so under 50 pixels on a 1000-pixel screen.
            if (Mathf.Abs(startXPos - Input.mousePosition.x) / Screen.width < 0.05f) {
                print("Level " + closest + " selected");

                PlayerPrefs.SetInt("CurrentLevel", closest);

                if (PlayerPrefs.GetInt("SnowMode") == 1) {
                    PlayerPrefs.SetInt("CurrentSnow", closest);
                }
                else if (PlayerPrefs.GetInt("NightMode") == 1) {
                    PlayerPrefs.SetInt("CurrentNight", closest);
                }
                else {
                    PlayerPrefs.SetInt("CurrentClear", closest);
                }

                // Reloads the current scene so the newly saved level is used.
                Application.LoadLevel(Application.loadedLevel);
            }
        }
    }

    public void FreeRoamPause() {
        // Records whether this call stopped time, so FreePlay resumes only a pause it caused.
        if (Time.timeScale != 0) thisPaused = true;
        else thisPaused = false;
        Time.timeScale = 0;

        
    }

    public void FreePlay() {
        if (!selectionGen.levelLocked[closest]) {
            if (thisPaused) Time.timeScale = 1;
            print("Level " + closest + " selected");

            levelLoader.LoadBuiltInLevel(selectionGen.levels[closest]);
            GameObject.Find("MainControls - Enable").GetComponent<LevelStart>().FreeRoamRestart();
            gameObject.SetActive(false);
        }
    }


    public void ShareScore() {
        string levelName = selectionGen.AddSuffix(selectionGen.levels[closest].name);
        // Shares only when a positive best time is stored and GameMode is 0.
        if (PlayerPrefs.GetFloat(levelName + "Time") > 0 && PlayerPrefs.GetInt("GameMode") == 0) {
            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(PlayerPrefs.GetFloat(levelName + "Time"));
            // For example, 75.5 seconds formats as "1:15:500".
            string theTime = string.Format("{0}:{1}:{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
            shareScore.Share(theTime, levelName);
        }
    }

    public int GetCurrent() {
        return closest;
    }

    public void LockMovement(bool setLock) {
        locked = setLock;
    }
}
