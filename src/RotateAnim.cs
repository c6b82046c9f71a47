using UnityEngine;

public class RotateAnim : MonoBehaviour
{
    public Vector3 rotation;
	
	void Update ()
    {
        // Uses unscaled time, so the spin continues while the game is paused.
        this.transform.localEulerAngles += rotation*Time.unscaledDeltaTime;		
	}
}
