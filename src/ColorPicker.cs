using UnityEngine;

/// <summary>
/// Samples the colour of pickerTex under the pointer while the left mouse button is held over the
/// pickerCollision object.
/// </summary>
public class ColorPicker : MonoBehaviour {

    //Move the picker marker
    public Transform picker;
    public Camera UICam;
    public GameObject pickerCollision;

    //Get the pixel color
    public Color pickerColor;
    public Vector2 pickerSize;
    public Texture2D pickerTex;

	void Start () {
	    
	}
	

	void Update () {

        if (Input.GetMouseButton(0))
        {
            Ray ray = UICam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // The ray only reaches 100 units from UICam.
            if (Physics.Raycast(ray, out hit, 100))
            {
                if (hit.collider.gameObject == pickerCollision)
                {
                    picker.position = hit.point;

                    // localPoint is taken after moving the marker so it is in the picker's local
                    // space, which pickerSize is measured in.
                    Vector3 localPoint = picker.localPosition;

                    //Find the position in the UI normalized ui image
                    Vector2 ImagePos = new Vector2((localPoint.x + pickerSize.x / 2)/ pickerSize.x, (localPoint.y + pickerSize.y / 2) / pickerSize.y);

                    //Get the size of the texture
                    Vector2 TexSize = new Vector2(pickerTex.width, pickerTex.height);

                    //Based on the normalized ui image, and the texture size, find the point inside the texture that you want to get the color from
                    pickerColor = pickerTex.GetPixel(Mathf.RoundToInt(TexSize.x * ImagePos.x), Mathf.RoundToInt(TexSize.y * ImagePos.y));
                }
            }
        }
    }
}
