/*
 * Treats a crate's first touch with anything outside layers 8, 10 and 18 as a drop: it raises the
 * trailer's hitGround, calls Penalty(1), detaches and retags the crate.
 */
using UnityEngine;

public class TrailerCrate : MonoBehaviour {
    public TrailerConnector trailerScript;

    public LevelPlay levelScript;

    bool hit;

    void Start()
    {
        // Without a LevelPlay there is nothing to penalize, so the component removes itself.
        if (levelScript == null)
            Destroy(this);
    }
    void OnCollisionEnter(Collision collider)
    {
        if (collider.gameObject.layer != 8 && collider.gameObject.layer != 10 && collider.gameObject.layer != 18 && !hit)
        {
            trailerScript.hitGround++;
            levelScript.Penalty(1);
            hit = true;
            transform.parent = null;
            transform.tag = "EditorPiece";
        }
    }
}
