/*
 * At scene start, when game mode is 0 and snow mode is 1 in player prefs, swaps the normal
 * scenery, clouds, sun and sounds for snowy versions and restyles the camera, fog, light, dust and
 * wheel friction.
 */
using UnityEngine;

public class SnowMode : MonoBehaviour {

	public GameObject mainMesh;
	public GameObject trees;
	public GameObject snowyMainMesh;
	public GameObject snowyGround;
	public GameObject snowTrees;
	public GameObject snowParticles;
	public GameObject ambientSounds;
	public GameObject snowSounds;
	public GameObject sun;
	public GameObject clouds;
	public GameObject clouds2;
	public GameObject clouds3;
	public MeshRenderer ground;
	public Camera mainCam;
	public new Light light;
	public ParticleSystem[] dustParticles;
	public Color particleColor;
	public MeshCollider[] wheels;
	public PhysicMaterial snow;

	void Start ()
	{
		// Unset prefs read as 0, so an unset game mode counts as mode 0.
		if(PlayerPrefs.GetInt("GameMode") == 0)
		{
			if(PlayerPrefs.GetInt("SnowMode") == 1)
			{
				mainMesh.SetActive(false);
				trees.SetActive(false);
				ambientSounds.SetActive(false);
				clouds.SetActive(false);
				clouds2.SetActive(false);
				clouds3.SetActive(false);
				
				
				snowSounds.SetActive(true);
				snowyMainMesh.SetActive(true);
				snowTrees.SetActive(true);
				snowyGround.SetActive(true);
				snowParticles.SetActive(true);
				sun.SetActive(false);
				ground.enabled = false;
				
				// Solid color clearing drops the skybox to match the gray fog.
				mainCam.clearFlags = CameraClearFlags.SolidColor;
				RenderSettings.fogColor = Color.gray;
				RenderSettings.fogDensity = 0.02f;
				light.color = Color.gray;
				light.intensity = 1.0f;
				light.shadows = LightShadows.None;
				
				foreach(ParticleSystem a in dustParticles)
				{
					a.startColor = particleColor;
				}
				
				// The wheel colliders take the snow physic material, which changes their friction
				// on the snowy ground.
				foreach(MeshCollider s in wheels)
				{
					s.material = snow;
				}
			}
		}
	}
}
