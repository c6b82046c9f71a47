/*
 * When player prefs mark the device as type 1, enlarges the four touch buttons to tabletScale,
 * moves their anchors to the set offsets and repositions the camera block.
 */
using UnityEngine;

public class TabletControl : MonoBehaviour {

	public Transform gas;
	public Transform brake;
	public Transform left;
	public Transform right;
	public Transform camBlock;
	
	public UIAnchor gasAnchor;
	public UIAnchor brakeAnchor;
	public UIAnchor leftAnchor;
	public UIAnchor rightAnchor;
	
	public Vector2 gasPos;
	public Vector2 brakePos;
	public Vector2 leftPos;
	public Vector2 rightPos;
	
	public Vector3 tabletScale;
	
	void Start ()
	{
		if(PlayerPrefs.GetInt("DeviceType") == 1)
		{
			gas.localScale = tabletScale;
			brake.localScale = tabletScale;
			left.localScale = tabletScale;
			right.localScale = tabletScale;
		
			gasAnchor.relativeOffset = gasPos;
			brakeAnchor.relativeOffset = brakePos;
			leftAnchor.relativeOffset = leftPos;
			rightAnchor.relativeOffset = rightPos;
			
			// This position is fixed in code, not taken from the inspector like the other values.
			camBlock.transform.localPosition = new Vector3(0, -8.4f, 12);
		}
	}
	

}
