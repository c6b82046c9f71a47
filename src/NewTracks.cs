/*
 * Draws a continuous snow track under a wheel point while it touches level geometry, but only when
 * game mode is 0 and snow mode is 1. Collision callbacks record the contact height and a grounded
 * flag. FixedUpdate then either breaks the trail or adds a mark at that height.
 */
using UnityEngine;

public class NewTracks : MonoBehaviour
{
    public Skidmarks skidM;
    public Transform pos;
    public Rigidbody rigid;

    float height;
    Vector3 lastPos;
    int track = 0;
    bool inAir = true;

    void Start()
    {        
        if (PlayerPrefs.GetInt("GameMode") != 0 || PlayerPrefs.GetInt("SnowMode") != 1)
        {
            if (skidM != null)
            {
                Destroy(skidM);
            }            
            Destroy(this);
        }
    }
    private void OnCollisionEnter(Collision collider)
    {
        CancelInvoke("SetAir");
    }
    private void OnCollisionStay(Collision collider)
    {
        height = collider.contacts[0].point.y;
        if (collider.gameObject.tag == "Level")
        {
            inAir = false;
        } else
        {
            inAir = true;
        }
    }
    private void OnCollisionExit(Collision collider)
    {
        // Waits 0.2 seconds before counting as airborne, so a short bounce doesn't split the
        // track; a new contact cancels the wait.
        Invoke("SetAir", 0.2f);
    }
    void SetAir()
    {
        inAir = true;
    }
    void FixedUpdate()
    { 
        // A jump of more than 2 units between physics steps also breaks the trail, so no mark
        // bridges the gap.
        if (inAir || Vector3.Distance(lastPos,pos.position) > 2)
        {
            track = -1;
        }
        else
        {            
            Vector3 pPos = new Vector3(pos.position.x, height, pos.position.z);
            // The returned value is passed back next step to continue the same trail.
            track = skidM.AddSkidMark(pPos, Vector3.up + (rigid.velocity.normalized*1.2f), 1, track);
        }
        lastPos = pos.position;           
    }
}
