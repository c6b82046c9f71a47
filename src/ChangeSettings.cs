/*
 * Applies one of four graphics presets, stored as an integer under the "GraphicsSettings"
 * PlayerPrefs key, once at start and again whenever ToggleSettings is called. Each preset sets the
 * screen resolution as a fraction of a stored base resolution, switches color correction and
 * ambient occlusion, picks a Unity quality level and updates an optional label. ToggleSettings
 * cycles the index 0, 1, 2, 3 and back to 0 (High, Mid, Low, Max) and saves it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ChangeSettings : MonoBehaviour {

    public MonoBehaviour colorCorrection;
    private float frameRate = 60.0f;   // Desired target fps.
    private int frameStep = 30;
    public Text qualitySetting;
    public ScreenSpaceAmbientOcclusion AO;
    private float frameCalc;
    private float frameAverage;
    private float currentTime;
    private int currentFrame;

    public GameObject camMode;
    // Use this for initialization
    void Start () {
        // GetInt returns 0 when the key has never been saved, so a first run starts on the High
        // preset.
        int currentSetting = PlayerPrefs.GetInt("GraphicsSettings");
        SetToCurrent(currentSetting);
    }
	
	// Update is called once per frame
	void Update () {
 
        
    }

    /// <summary>
    /// Maps the stored index to a preset: 0 is High, 1 Mid, 2 Min (labelled "Low") and 3 Max; any
    /// other value changes nothing.
    /// </summary>
    void SetToCurrent(int setting) {
        if(setting == 0) {
            HighSettings();
        } else if (setting == 1) {
            MidSettings();
        } else if (setting == 2) {
            MinSettings();
        } else if (setting == 3) {
            MaxSettings();
        }
    }

    public void ToggleSettings() {

        int currentSetting = PlayerPrefs.GetInt("GraphicsSettings");
        currentSetting += 1;
        // Wraps after the last preset: from Max, 3 + 1 = 4 becomes 0, which is High.
        if(currentSetting == 4) {
            currentSetting = 0;
        }
        SetToCurrent(currentSetting);
        PlayerPrefs.SetInt("GraphicsSettings", currentSetting);
        PlayerPrefs.SetInt("ManualGraphics", 1);
    }

    void MaxSettings() {
        ChangeResolution(1.0f);
        colorCorrection.enabled = true;
        QualitySettings.SetQualityLevel(2);
        // The label is optional, so presets still apply when no Text is assigned.
        if (qualitySetting)
        {
            qualitySetting.text = "Max";
        }
        AO.enabled = true;
        
    }

    void HighSettings() {
        ChangeResolution(1.0f);
        colorCorrection.enabled = true;
        QualitySettings.SetQualityLevel(0);
        if (qualitySetting)
        {
            qualitySetting.text = "High";
        }
        AO.enabled = false;
    }
    void MidSettings() {
        ChangeResolution(0.5f);
        colorCorrection.enabled = true;
        QualitySettings.SetQualityLevel(0);
        if (qualitySetting)
        {
            qualitySetting.text = "Mid";
        }
        AO.enabled = false;
    }

    void MinSettings() {
        ChangeResolution(0.5f);
        colorCorrection.enabled = false;
        QualitySettings.SetQualityLevel(1);
        if (qualitySetting)
        {
            qualitySetting.text = "Low";
        }
        AO.enabled = false;
    }

    /// <summary>
    /// Scales the stored base resolution and applies it fullscreen; for example, 1920x1080 at 0.5
    /// gives 960x540. If the BestRes keys were never saved, GetInt yields 0 for both.
    /// </summary>
    void ChangeResolution(float Scale) {
        int x = PlayerPrefs.GetInt("BestResX");
        int y = PlayerPrefs.GetInt("BestResY");
        Screen.SetResolution(Mathf.RoundToInt(x * Scale), Mathf.RoundToInt(y*Scale), true);
    }
}
