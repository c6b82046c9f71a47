/*
 * Counts this checkpoint once when a collider on layer 8, 10 or 19 enters its trigger. It then
 * hides both cones' lines and destroys itself.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public LevelPlay levelStuff;
    bool hit;
    public CheckpointCone cone1;
    public CheckpointCone cone2;
    public Transform lookAtObject;
	// Use this for initialization
	void Start () {
	}

    void OnTriggerEnter(Collider collider)
    {
        if (!hit)
        {
            if (collider.gameObject.layer == 8 || collider.gameObject.layer == 10 || collider.gameObject.layer == 19)
            {
                // Without a LevelPlay reference nothing is counted and the checkpoint stays
                // active, so a later entry can still count it.
                if (levelStuff)
                {
                    levelStuff.checkpointsHit += 1;
                    levelStuff.checkpointsTotalHit += 1;
                    cone1.line.enabled = false;
                    cone2.line.enabled = false;
                    hit = true;
                    Destroy(gameObject);
                }
            }
        }
    }
}
