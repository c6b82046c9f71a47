/*
 * Switches the scene to a rainy night look when game mode is 0 and night mode is 1. It swaps the
 * day and night object groups, turns on rain and headlights, and uses a solid-colour sky, denser
 * fog, black ambient light and a dim white light. It also gives the wheel colliders the rain
 * physics material.
 */
using UnityEngine;

public class NightMode : MonoBehaviour
{
    public GameObject mainStuff;
    public GameObject nightStuff;
    public GameObject ambientSounds;
    public GameObject sun;
    public GameObject headLights;
    public GameObject rain;
    public Camera mainCam;
    public Light light;
    public Color fogColor;
    public Color skyColor;
    public Material terraianMat;
    public Material objectsMat;
    public MeshCollider[] wheels;
    public PhysicMaterial rainMat;

    void Start()
    {
        // Both materials are set back to matte first, so a wet look from an earlier night run
        // doesn't carry into a day run.
        terraianMat.SetFloat("_Glossiness", 0);
        objectsMat.SetFloat("_Smoothness", 0);
        if (PlayerPrefs.GetInt("GameMode") == 0 && PlayerPrefs.GetInt("NightMode") == 1)
        {
            terraianMat.SetFloat("_Glossiness", 0.95f);
            objectsMat.SetFloat("_Smoothness", 0.95f);
            rain.SetActive(true);
            headLights.SetActive(true);
            mainStuff.SetActive(false);
            nightStuff.SetActive(true);
            ambientSounds.SetActive(false);
            sun.SetActive(false);
            mainCam.clearFlags = CameraClearFlags.SolidColor;
            mainCam.backgroundColor = skyColor;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogDensity = 0.04f;
            RenderSettings.ambientLight = Color.black;
            light.color = Color.white;
            light.intensity = 0.3f;
            foreach (MeshCollider wheel in wheels)
            {
                wheel.material = rainMat;
            }
        }
    }
    private void OnDestroy()
    {        
        // Material edits are shared by every object using them, so they are reset again when this
        // component goes away.
        terraianMat.SetFloat("_Glossiness", 0);
        objectsMat.SetFloat("_Smoothness", 0);
    }
}
