using UnityEngine;
using UnityEngine.UI;

//used with the camera when trying to takes photos of your truck
public class ShareTruck : MonoBehaviour
{
    public MainMenuHandler mainHandler;
    public MenuTransition transition;
    public Image fadeToBlack;
    public Image vehicleSelect;
    public GameObject picBoarder;
    public GameObject mainUI;
    public GameObject dealer;
    public GameObject barn;
    public GameObject coins;
    public GameObject mainCam;
    public Camera pictureCam;
    public Camera realTimeCam;

    public float minZoom;
    public float maxZoom;
    public Slider slider;
    public Slider rampSlider;
    public ScreenshotCam camControls;
    public ConfigurableJoint rSteer;
    public ConfigurableJoint lSteer;

    private int startResX;
    private int startResY;

    private void OnEnable()
    {
        // Fades to black first; the dealer room is swapped in only after the fade has had time to
        // finish, with a 0.2 second margin.
        StartCoroutine(transition.MenuSetActive(true, fadeToBlack));
        Invoke("EnableDealer", transition.transitionSpeed + 0.2f);
    }
    private void OnDisable()
    {
    }
    //enable the dealer room for adjusting the camera
    private void EnableDealer()
    {
        // The current resolution is stored so DisableCam can restore it after the photo session.
        startResX = Screen.width;
        startResY = Screen.height;
        // If "BestResX" or "BestResY" was never saved, GetInt returns 0 and that is passed to
        // SetResolution unchecked.
        int resX = PlayerPrefs.GetInt("BestResX");
        int resY = PlayerPrefs.GetInt("BestResY");
        //set the resolution to a saved good resolution
        Screen.SetResolution(resX, resY, true);

        // Fog, the barn and the coins are turned off while the dealer room is shown; DisableCam
        // reverses each of these steps.
        RenderSettings.fog = false;
        barn.SetActive(false);
        dealer.SetActive(true);
        coins.SetActive(false);
        StartCoroutine(transition.MenuSetActive(false, fadeToBlack));
        // The main camera is switched off last, once the fade back in has been started.
        mainCam.SetActive(false);
    }
    //back to the vehicle select which is in the barn scene
    public void Back()
    {
        StartCoroutine(transition.MenuSetActive(true, fadeToBlack));
        // DisableCam runs only after the fade to black, so the scene swap is hidden.
        Invoke("DisableCam", transition.transitionSpeed + 0.2f);
        // Both steering joints are reset to straight so the truck leaves the photo booth with
        // level wheels.
        lSteer.targetRotation = Quaternion.Euler(Vector3.zero);
        rSteer.targetRotation = Quaternion.Euler(Vector3.zero);
    }
    //turning on the general gameplay scene which is in the barn scene
    void DisableCam()
    {
        // Restores the resolution saved in EnableDealer, so EnableDealer must have run before
        // this.
        Screen.SetResolution(startResX, startResY, true);
        RenderSettings.fog = true;
        barn.SetActive(true);
        dealer.SetActive(false);
        coins.SetActive(true);
        StartCoroutine(transition.MenuSetActive(false, fadeToBlack));
        mainHandler.SwitchMenus(vehicleSelect);
        mainCam.SetActive(true);
    }
    //zooms into the truck using the camera by locking their input until the slider stops moving
    public void CamZoom()
    {
        // Cancelling the pending unlock keeps rotation locked while the slider is still being
        // dragged; rotation returns 0.1 seconds after the last change.
        CancelInvoke("AllowCamMove");
        camControls.canRotate = false;

        float sliderAmount = slider.value;

        //sets the zoom between a start and end point
        float zoomDifference = maxZoom - minZoom;
        // The slider value lerps the field of view linearly, e.g. minZoom 30, maxZoom 60, slider
        // 0.5 gives 45; both cameras get the same value so the preview matches the photo.
        pictureCam.fieldOfView = minZoom + zoomDifference * sliderAmount;
        realTimeCam.fieldOfView = minZoom + zoomDifference * sliderAmount;
        Invoke("AllowCamMove", 0.1f);
    }
    //this is to test what the ramp would look like with full steering capabilities
    public void SetSteering()
    {
        // Uses the same lock-and-delay pattern as CamZoom, so dragging this slider does not also
        // rotate the camera.
        CancelInvoke("AllowCamMove");
        camControls.canRotate = false;

        // A slider value of 0 to 1 becomes 0 to 35 degrees of steering about the x axis.
        float amount = rampSlider.value * 35;

        lSteer.targetRotation = Quaternion.Euler(Vector3.right * amount);
        rSteer.targetRotation = Quaternion.Euler(Vector3.right * amount);
        Invoke("AllowCamMove", 0.1f);
    }
    //called when the camZoom ends
    void AllowCamMove()
    {
        camControls.canRotate = true;
    }
    //given to a buttonon the UI to display the picture border and update the cameras before taking the real screenshot
    public void TakePicture()
    {
        mainUI.SetActive(false);
        picBoarder.SetActive(true);
        // Swaps to the picture camera and shows the border for 0.05 seconds; the capture has to
        // happen inside that window.
        realTimeCam.enabled = false;
        pictureCam.enabled = true;
        Invoke("DisableBorder", 0.05f);
    }
    //disables everything that was turned on for taking picture and turns on the main menu
    void DisableBorder()
    {
        mainUI.SetActive(true);
        picBoarder.SetActive(false);
        realTimeCam.enabled = true;
        pictureCam.enabled = false;
    }
}
