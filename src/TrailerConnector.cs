/*
 * Attaches a trailer to the player's vehicle once the level is ready. Start runs a coroutine that
 * waits while levelLoader reports loading, or 0.3 seconds if there is no loader, then snaps the
 * trailer onto the TrailerHitch object and joins it to the Player-tagged rigidbody.
 */
using UnityEngine;
using System.Collections;

public class TrailerConnector : MonoBehaviour
{

    public float jointDelay;

    public ConfigurableJoint joint;

    public GameObject stuff;

    /// <summary>
    /// Raised by TrailerCrate each time one of its crates first touches a counted layer.
    /// </summary>
    public int hitGround;

    public LevelReadAndWrite levelLoader;

    void Start()
    {
        StartCoroutine(ConnectTrailer());
    }
    public IEnumerator ConnectTrailer()
    {
        if (levelLoader != null)
        {
            while (levelLoader.loading)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
        }
        GetComponent<Collider>().enabled = false;
        Rigidbody frame = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        Transform hitch = GameObject.Find("TrailerHitch").transform;
        transform.position = hitch.position;
        transform.rotation = hitch.rotation;
        joint.connectedBody = frame;
        // Contents and physics are switched on only after the pose and joint are set.
        stuff.SetActive(true);
        GetComponent<Rigidbody>().isKinematic = false;
    }
}
