using UnityEngine;

//tagged for any specific objects that the level manager might need information about and uses the collideSounds script
public class ObjectInfo : MonoBehaviour
{
    //"Block", "Washer", "Punch", "Nut", "Ring", "Pacifier", "Phone", "Round Block","Piece","Piece Phone", "Toilet"
    public int pieceType;
    //default weight of the object used to calculate score
    public float weight;
    public Vector3 originPosition;
    public Vector3 originRotation;
    public int isDynamic;
    //the level's sound script
    public WorldCollideSounds soundPlayer;
    public AudioClip collideSound;

    //ask the level sound script to play a sound at a certain position, with a certain volume based on the collision velocity
    void OnCollisionEnter(Collision collider)
    {
        // The impact speed is passed on so harder hits can sound louder; every collision triggers
        // a sound.
        soundPlayer.playSound(collideSound, transform.position, collider.relativeVelocity.magnitude);
    }
}
