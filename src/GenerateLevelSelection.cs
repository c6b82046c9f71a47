/*
 * Builds one level-selection tile per level asset from saved PlayerPrefs results, and the
 * leaderboard uses it to find the current level's full name. AddSuffix adds the Winter or Night
 * mode to each level name, and every saved key is built from that full name plus Time or
 * Penalties. Start fills in each tile's title, best time, penalties, gear badge and lock state.
 * UpdateTile refreshes one tile's time, penalties and gear after a run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class GenerateLevelSelection : MonoBehaviour
{
    public LevelSelectionHandler levelSelect;
    public GameObject levelTileBase;
    public TextAsset[] levels;
    public float tileSeperation;
    /// <summary>
    /// One flag per level, true when the level stays locked; it is rebuilt in Start.
    /// </summary>
    public bool[] levelLocked;

    public List<GameObject> levelButtons = new List<GameObject>();

    public string AddSuffix(string input)
    {
        // Winter takes precedence: with both modes set, "Level" becomes "Level Winter".
        if (PlayerPrefs.GetInt("SnowMode") == 1)
        {
            input = input + " Winter";
        }
        else if (PlayerPrefs.GetInt("NightMode") == 1)
        {
            input = input + " Night";
        }
        return input;
    }

    // Start is called before the first frame update
    void Start()
    {
        levelLocked = new bool[levels.Length];
        Vector3 currentTilePosition = levelTileBase.transform.localPosition;
        // Each new tile sits tileSeperation to the left of the previous one.
        for (int i = 0; i < levels.Length; i++)
        {
            GameObject tile = Instantiate(levelTileBase, Vector3.zero, Quaternion.identity, levelTileBase.transform.parent);
            tile.transform.localPosition = currentTilePosition;

            string inputLevelName = AddSuffix(levels[i].name);

            Text levelName = null;
            foreach (Text t in tile.GetComponentsInChildren<Text>())
            {
                if (t.name == "Level Title")
                {
                    levelName = t;
                }
            }
            levelName.text = inputLevelName;

            // Suffixed titles are longer, so they use a smaller font.
            if (inputLevelName.Contains("Winter") || inputLevelName.Contains("Night"))
            {
                levelName.fontSize = 32;
            }

            Text levelTime = null;
            foreach (Text t in tile.GetComponentsInChildren<Text>())
            {
                if (t.name == "Level Time")
                {
                    levelTime = t;
                }
            }
            // A saved time of 0 means the level has no completed run.
            if (PlayerPrefs.GetFloat(inputLevelName + "Time") != 0)
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(PlayerPrefs.GetFloat(inputLevelName + "Time"));
                levelTime.text = string.Format("{0}:{1}:{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
            }
            else
            {
                levelTime.text = "-:-:-";
            }

            Text conesHit = null;
            foreach (Text t in tile.GetComponentsInChildren<Text>())
            {
                if (t.name == "Level Cones Hit")
                {
                    conesHit = t;
                }
            }
            if(levelTime.text != "-:-:-"){
                conesHit.text = PlayerPrefs.GetInt(inputLevelName + "Penalties").ToString();
            }else{
                conesHit.text = "-";
            }
            if (levelTime.text == "0")
            {
                levelTime.text = "-:-:-";
                conesHit.text = "-";
            }

            // The gear badge stays visible only for a completed run with zero penalties.
            if (PlayerPrefs.GetInt(inputLevelName + "Penalties") != 0 || PlayerPrefs.GetFloat(inputLevelName + "Time") == 0)
            {
                foreach (Image t in tile.GetComponentsInChildren<Image>())
                {
                    if (t.gameObject.name == "Level Gear")
                    {
                        t.gameObject.SetActive(false);
                    }
                }
            }

            #region level lock
            int check = (i - 1);
            // The clamp turns the first level's -1 into 0; that level is unlocked by the i == 0
            // test in any case.
            check = Mathf.Clamp(check, 0, 1000000);
            string levelCheckName = AddSuffix(levels[check].name);
            // A level unlocks when the previous level has a time in the same mode, or when DevMode
            // is 1.
            if (i == 0 || PlayerPrefs.GetFloat(levelCheckName + "Time") != 0 || PlayerPrefs.GetInt("DevMode") == 1)
            {
                //Unlock Level
                foreach (Image t in tile.GetComponentsInChildren<Image>())
                {
                    if (t.gameObject.name == "Level Lock")
                    {
                        t.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                //Keep it lock
                levelLocked[i] = true;
            }
            #endregion
            currentTilePosition -= Vector3.right * tileSeperation;
            levelButtons.Add(tile);
        }
        levelTileBase.SetActive(false);
        // In the Main scene the tiles are built and the object then hidden until it is opened.
        if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName("Main")){
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Expects the index of a tile that Start built; it shows the gear but does not hide it, and
    /// leaves the lock state alone.
    /// </summary>
    public void UpdateTile(int tile)
    {
        GameObject currentLevel = levelButtons[tile];
        string levelNameInput = AddSuffix(levels[tile].name);

        Text levelTime = null;
        foreach (Text t in currentLevel.GetComponentsInChildren<Text>())
        {
            if (t.name == "Level Time")
            {
                levelTime = t;
            }
        }
        if (PlayerPrefs.GetFloat(levelNameInput + "Time") != 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(PlayerPrefs.GetFloat(levelNameInput + "Time"));
            levelTime.text = string.Format("{0}:{1}:{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        }
        else
        {
            levelTime.text = "-:-:-";
        }

        Text conesHit = null;
        foreach (Text t in currentLevel.GetComponentsInChildren<Text>())
        {
            if (t.name == "Level Cones Hit")
            {
                conesHit = t;
            }
        }
        if(levelTime.text != "-:-:-"){
            conesHit.text = PlayerPrefs.GetInt(levelNameInput + "Penalties").ToString();
        }else{
            conesHit.text = "-";
        }

        if (levelTime.text == "0")
        {
            levelTime.text = "-:-:-";
            conesHit.text = "-";
        }

        if (PlayerPrefs.GetInt(levelNameInput + "Penalties") == 0 && PlayerPrefs.GetFloat(levelNameInput + "Time") != 0)
        {
            // The true argument includes inactive children, which is needed because Start
            // deactivates gears it hides.
            foreach (Image t in currentLevel.GetComponentsInChildren<Image>(true))
            {
                if (t.gameObject.name == "Level Gear")
                {
                    t.gameObject.SetActive(true);
                }
            }
        }
    }
}
