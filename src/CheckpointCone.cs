/*
 * Charges a LevelPlay penalty once if this cone ends up farther than sensitivity from its starting
 * position.
 */
using UnityEngine;

public class CheckpointCone : MonoBehaviour {

    public LevelPlay levelStuff;
    public bool hit;
    public LineRenderer line;
    public GameObject celebration;
    public float sensitivity;
    Vector3 startPos;
    bool canHit;
    // Use this for initialization
    void Start () {
        startPos = transform.position;
        // Penalties become possible only 0.5 seconds after start.
        Invoke("SetHit", 0.5f);

    }

    void SetHit() {
        canHit = true;
    }
	// Update is called once per frame
	void Update () {
        if(levelStuff != null && !hit) {
            if (Vector3.Distance(startPos, transform.position) > sensitivity && canHit) {
                levelStuff.Penalty(0);
                // Setting hit stops repeated penalties, and this class never clears it.
                hit = true;
            }
        }
	}
    
}
