/*
 * Builds a scrollable online high-score board for the selected level, or for the endless mode in
 * scene index 3. On enable it uploads the player's stored result if it differs from the last
 * uploaded one, then, once that upload ends, asks HandleOnlineScores for the player's rank and the
 * score list. Update waits for the scores object's finished flag before cloning one tile per
 * entry, then drives drag scrolling with coasting and bounds. The noReload flag keeps a built
 * board across disable and enable for the same level, while a user search clears it so that it is
 * rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GenerateLeaderboard : MonoBehaviour
{
    public GameObject tileBase;
    public float tileSeperation;
    public HandleOnlineScores onlineScores;
    public GenerateLevelSelection selectionGen;
    public LevelSelectionHandler levelSelect;
    /// <summary>
    /// Set once the tiles for the current results exist; it stops repeated builds and gates
    /// scrolling.
    /// </summary>
    bool generated = false;
    /// <summary>
    /// True once a normal board has been requested; a user search sets it back to false so that
    /// OnDisable clears the search results.
    /// </summary>
    bool noReload = false;
    public Text titleText;
    public Text rankText;
    public GameObject loadingGraphic;
    public Transform tileParent;
    public List<GameObject> tiles = new List<GameObject>();

    public float swipeSpeed;
    public float coastSpeed;
    public float resetSpeed;

    bool waitForScore = false;
    Coroutine upload;
    string levelName;

    private void OnEnable() {
        // Reopening for the same level, or in the endless scene, keeps the existing board and its
        // rank without fetching again.
        if(noReload && (Application.loadedLevel == 3 || levelName == selectionGen.AddSuffix(selectionGen.levels[levelSelect.GetCurrent()].name)))
        {
            return;
        }
        if (noReload)
        {
            ClearBoard();
        }

        noReload = true;
        if (Application.loadedLevel != 3)
        {
            levelSelect.LockMovement(true);
            levelName = selectionGen.AddSuffix(selectionGen.levels[levelSelect.GetCurrent()].name);
            
            titleText.text = levelName + " High Scores";

            #region uploadscore
            // A stored time of 0 means no finished run; an equal Uploaded Time means this result
            // was already sent.
            if (PlayerPrefs.GetFloat(levelName + "Time") != 0 && PlayerPrefs.GetFloat(levelName + "Time") != PlayerPrefs.GetFloat(levelName + "Uploaded Time"))
            {
                print("Uploading Score");
                string user = PlayerPrefs.GetString("UserName");
                string truck = PlayerPrefs.GetString(levelName + "Truck");
                float time = PlayerPrefs.GetFloat(levelName + "Time");
                upload = StartCoroutine(onlineScores.UploadScore(user, levelName, time, truck));
                waitForScore = true;
            }
            #endregion

            
        }
        else{
            titleText.text = "Endless High Scores";
            levelName = "MoabEndless";
            // The endless score is an int compared with a float key, so an int score of 1200
            // matches a stored 1200.0.
            if (PlayerPrefs.GetInt("MoabEndlessScore") != 0 && PlayerPrefs.GetInt("MoabEndlessScore") != PlayerPrefs.GetFloat("MoabEndlessUploaded Time"))
            {
                print("Uploading Score");
                string user = PlayerPrefs.GetString("UserName");
                string truck = PlayerPrefs.GetString("MoabEndlessTruck");
                float time = PlayerPrefs.GetInt("MoabEndlessScore");
                upload = StartCoroutine(onlineScores.UploadScore(user, levelName, time, truck));
                waitForScore = true;
            }
        }
        StartStuff();
    }

    void StartStuff()
    {
        // Scores are fetched only once any pending upload has ended, so the list includes the new
        // result when it succeeded.
        if (!waitForScore || waitForScore && onlineScores.scoreSuccess)
        {
            print("Getting Online Scores");
            if (Application.loadedLevel != 3)
            {
                // A rank is requested only when the player has a result for this board.
                if (PlayerPrefs.GetFloat(levelName + "Time") != 0)
                {
                    StartCoroutine(onlineScores.GetRank(PlayerPrefs.GetString("UserName"), levelName));
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("MoabEndlessScore") != 0)
                {
                    StartCoroutine(onlineScores.GetEndlessRank(PlayerPrefs.GetString("UserName"), levelName));
                }
            }

            if (Application.loadedLevel != 3)
            {
                // The mode string picks the query: GetAll for a level, GetEndless for the endless
                // board, GetUser for a search.
                StartCoroutine(onlineScores.GetHighScores(levelName, "GetAll",String.Empty));
            }
            else
            {
                StartCoroutine(onlineScores.GetHighScores(levelName, "GetEndless", String.Empty));
            }
        }
        else
        {
            print("Waiting For Finished Score Upload");
            StartCoroutine(WaitForUpload());
        }
    }

    /// <summary>
    /// Waits for the upload to end; the scores are fetched whether or not it succeeded.
    /// </summary>
    IEnumerator WaitForUpload()
    {
        yield return upload;
        // Clearing the flag makes the following StartStuff call take the fetch branch instead of
        // waiting again.
        waitForScore = false;
        
        StartStuff();

    }

    private void OnDisable()
    {
        
        // A normal board is kept for reuse; search results are discarded.
        if(!noReload){
            ClearBoard();
        }
        if(levelSelect){
            levelSelect.LockMovement(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Built once per fetch; ClearBoard and ClearJustBoard reset both flags so that the next
        // result set builds again.
        if (onlineScores.finished && !generated)
        {
            generated = true;
            CreateBoard();
            loadingGraphic.SetActive(false);
        }

        // Empty or single-space rank text leaves the previous text in place.
        if (onlineScores.rank != string.Empty && onlineScores.rank != " ")
        {
            rankText.text = onlineScores.rank;
        }

        if (Input.GetMouseButtonDown(0))
        {
            mPos = Input.mousePosition.y;
        }

        // The pointer's y change since last frame; e.g. 500 last frame and 480 now gives 20.
        float movement = (mPos - Input.mousePosition.y);
        if (generated)
        {
            if (Input.GetMouseButton(0))
            {
                //Moving
                coast = movement * swipeSpeed;
            }
            else
            {
                //Get Bounds
                coast = Mathf.MoveTowards(coast, 0, Time.unscaledDeltaTime * coastSpeed);
                // Each bound pushes back by resetSpeed per frame rather than snapping, so
                // overshoot eases back.
                if (tileParent.localPosition.y < 0)
                {
                    tileParent.localPosition += Vector3.up * resetSpeed;
                }
                if(tiles.Count > 4){
                    // Tiles run downwards from the first, so this limit lets the list scroll until
                    // the third-to-last tile reaches the top.
                    if (tileParent.localPosition.y > -tiles[tiles.Count-3].transform.localPosition.y)
                    {
                        tileParent.localPosition -= Vector3.up * resetSpeed;
                    }
                }else if(tiles.Count <= 4)
                {
                    if(tileParent.localPosition.y > 1){
                        tileParent.localPosition -= Vector3.up * resetSpeed;
                    }
                }
            }

            tileParent.localPosition += Vector3.up * coast;
        }
        // Storing the pointer every frame keeps movement a per-frame delta rather than a total
        // since the press.
        mPos = Input.mousePosition.y;
    }

    private void CreateBoard()
    {
        // The template tile sets the first position; each clone is placed tileSeperation lower.
        Vector3 currentTilePosition = tileBase.transform.localPosition;
        for (int i = 0; i < onlineScores.UserNames.Length; i++)
        {
            GameObject tile = Instantiate(tileBase, Vector3.zero, Quaternion.identity, tileBase.transform.parent);
            tile.transform.localPosition = currentTilePosition;
            tile.SetActive(true);

            Text number = null;
            // Child texts are found by object name, and the last match wins, so every tile prefab
            // needs texts named Number, Username, Score and Truck.
            foreach (Text t in tile.GetComponentsInChildren<Text>())
            {
                if (t.name == "Number")
                {
                    number = t;
                }
            }
            number.text = (i + 1) + ".";

            Text user = null;
            foreach (Text t in tile.GetComponentsInChildren<Text>())
            {
                if (t.name == "Username")
                {
                    user = t;
                }
            }
            user.text = onlineScores.UserNames[i];

            Text scoreText = null;
            foreach (Text t in tile.GetComponentsInChildren<Text>())
            {
                if (t.name == "Score")
                {
                    scoreText = t;
                }
            }
            if(Application.loadedLevel != 3)
            {
                // Level scores are seconds in invariant format; e.g. "83.456" shows as 1:23:456,
                // and 63.05 as 1:3:050, because seconds are not zero-padded.
                TimeSpan timeSpan = TimeSpan.FromSeconds(float.Parse(onlineScores.Scores[i], System.Globalization.CultureInfo.InvariantCulture));
                scoreText.text = string.Format("{0}:{1}:{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
            }
            else
            {
                scoreText.text = onlineScores.Scores[i] + "m";
            }
            Text truck = null;
            foreach (Text t in tile.GetComponentsInChildren<Text>())
            {
                if (t.name == "Truck")
                {
                    truck = t;
                }
            }
            // Scores and Trucks are read at the same index as UserNames, so they must be at least
            // as long.
            truck.text = onlineScores.Trucks[i];

            tiles.Add(tile);

            currentTilePosition -= Vector3.up * tileSeperation;
        }
        // The template is hidden so that only the clones show.
        tileBase.SetActive(false);

    }

    private void ClearBoard()
    {
        foreach (GameObject tile in tiles)
        {
            Destroy(tile);
        }
        tiles = new List<GameObject>();
        loadingGraphic.SetActive(true);
        if(levelSelect)
        {
            levelSelect.LockMovement(false);
        }
        onlineScores.finished = false;
        onlineScores.scoreSuccess = false;
        waitForScore = false;
        rankText.text = "-";
        onlineScores.rank = string.Empty;
        tileParent.localPosition = Vector3.zero;
        currentSearch = string.Empty;
        generated = false;
    }

    /// <summary>
    /// Unlike ClearBoard, this keeps the shown rank and currentSearch, so a search keeps the
    /// player's rank and repeating the same query does nothing.
    /// </summary>
    private void ClearJustBoard()
    {
        foreach (GameObject tile in tiles)
        {
            Destroy(tile);
        }
        tiles = new List<GameObject>();
        loadingGraphic.SetActive(true);
        if(levelSelect)
        {
            levelSelect.LockMovement(false);
        }
        onlineScores.finished = false;
        onlineScores.scoreSuccess = false;
        waitForScore = false;
        tileParent.localPosition = Vector3.zero;
        generated = false;
    }

    public InputField searchBox;
    string currentSearch;
    public void SearchForUser()
    {
        // Empty text or the query already shown is ignored.
        if (searchBox.text != currentSearch && searchBox.text != string.Empty)
        {
            currentSearch = searchBox.text;
            ClearJustBoard();
            generated = false;
            noReload = false;

            if (Application.loadedLevel != 3)
            {
                StartCoroutine(onlineScores.GetHighScores(levelName, "GetUser", searchBox.text));
            }
            else
            {
                StartCoroutine(onlineScores.GetHighScores(levelName, "GetUser", searchBox.text));
            }
        }
    }

    /// <summary>
    /// Pointer y at the end of the previous frame.
    /// </summary>
    float mPos;
    /// <summary>
    /// Vertical offset added to the tile parent each frame: set while dragging, decaying after
    /// release.
    /// </summary>
    float coast;
}
