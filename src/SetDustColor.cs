/*
 * At startup, recolours the dust particle systems to match the active scene's build index.
 */
using UnityEngine;

public class SetDustColor : MonoBehaviour
{
    public ParticleSystem[] dustParticles;
    public Color[] dustColors;
    public int[] maps;

    private void Start()
    {
        for (int i = 0; i < maps.Length; i++)
        {
            // maps and dustColors pair by index; with duplicate matches the last wins, and with no
            // match the colours stay unchanged.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == maps[i])
            {
                foreach (ParticleSystem _ps in dustParticles)
                {
                    _ps.startColor = dustColors[i];
                }
            }
        }
    }
}
