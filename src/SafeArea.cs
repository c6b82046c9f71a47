using UnityEngine;
using UnityEngine.UI;

//on devices with cutouts, the display will make sure any UI content will be placed in their safe area where cutouts can't affect them
public class SafeArea : MonoBehaviour
{
    public RectTransform safeArea;
    public CanvasScaler scaler;
    void Start()
    {
        // Skipped in the Windows editor, where the layout keeps its authored anchors.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        ApplySafeArea();
    }
    void ApplySafeArea()
    {
        //resolution issues
        int setting = PlayerPrefs.GetInt("GraphicsSettings");

        Rect screenArea = Screen.safeArea;
        Vector2 bottomLeft = screenArea.position;
        Vector2 topRight = screenArea.position + screenArea.size;

        //if the UI is not aware of the aspect ratio change when changing setting, it places the UI in the wrong fullscreen safe areas
        if (setting == 1 || setting == 2)
        {
            // When the current resolution is half the saved best width, the safe area is reported
            // in full-resolution pixels, so it is halved to match; Android is excluded from this.
            if (Screen.currentResolution.width == Mathf.RoundToInt(PlayerPrefs.GetInt("BestResX")/2) && Application.platform != RuntimePlatform.Android)
            {
                topRight = topRight / 2;
                bottomLeft = bottomLeft / 2;
            }
        }

        // Pixel corners become 0 to 1 anchor fractions of the current resolution.
        bottomLeft.x /= Screen.currentResolution.width;
        bottomLeft.y /= Screen.currentResolution.height;

        topRight.x /= Screen.currentResolution.width;
        topRight.y /= Screen.currentResolution.height;

        safeArea.anchorMin = bottomLeft;
        safeArea.anchorMax = topRight;

        // The reference height is divided by the safe height fraction, e.g. a safe area covering
        // 0.9 of the height gives 600/0.9, about 667.
        scaler.referenceResolution = new Vector2(800, 600/(topRight.y - bottomLeft.y));
    }
}
