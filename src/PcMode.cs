/*
 * Toggles optional graphics between a full setup and a reduced setup. In full mode it enables the
 * selected behaviours on the screen-effects object, activates the listed objects, uses soft
 * shadows and hides the blob shadow projector; reduced mode does the reverse. Start applies the
 * setting once. Update applies it again whenever pcMode differs from the last applied value, so
 * changing the flag at runtime takes effect on the next frame. Update relies on the behaviours and
 * projector that Start caches.
 */
using UnityEngine;

//switches the optional screen effects, objects and shadows on or off depending on the pc mode setting
public class PcMode : MonoBehaviour
{
    //turn off all the screen effects and certain important objects
    public GameObject screenEffects;
    /// <summary>
    /// Positions in the GetComponents order of the Behaviour components on screenEffects; an index
    /// outside that range never matches and is ignored.
    /// </summary>
    public int[] scriptIndex;
    Behaviour[] scripts;
    public GameObject[] objects;

    //only change the light's shadow settings instead of turning the light off entirely
    public new Light light;
    public bool pcMode;
    /// <summary>
    /// The pcMode value that was last applied, compared every frame to detect a change.
    /// </summary>
    bool current;
    GameObject projector;
    private void Start()
    {
        // Looked up once by exact name; both branches below call SetActive on it.
        projector = GameObject.Find("Blob Shadow Projector");
        scripts = screenEffects.GetComponents<Behaviour>();
        //if pc mode is off
        if (!pcMode)
        {
            for (int i = 0; i < scripts.Length; i++)
            {
                // Only behaviours whose position appears in scriptIndex are changed and the rest
                // keep their state; for example, {0,2} changes the first and third.
                foreach (int cat in scriptIndex)
                {
                    if (cat == i)
                    {
                        scripts[i].enabled = false;
                    }
                }
            }
            foreach (GameObject obje in objects)
            {
                obje.SetActive(false);
            }
            light.shadows = LightShadows.None;
            projector.SetActive(true);
        }
        //turn everything on, using proper shadows instead of a blob shadow
        else
        {
            for (int i = 0; i < scripts.Length; i++)
            {
                foreach (int cat in scriptIndex)
                {
                    if (cat == i)
                    {
                        scripts[i].enabled = true;
                    }
                }
            }
            foreach (GameObject obje in objects)
            {
                obje.SetActive(true);
            }
            light.shadows = LightShadows.Soft;
            projector.SetActive(false);
        }
        current = pcMode;
    }
    private void Update()
    {
        if (current != pcMode)
        {
            if (!pcMode)
            {
                for (int i = 0; i < scripts.Length; i++)
                {
                    foreach (int cat in scriptIndex)
                    {
                        if (cat == i)
                        {
                            scripts[i].enabled = false;
                        }
                    }
                }
                foreach (GameObject obje in objects)
                {
                    obje.SetActive(false);
                }
                light.shadows = LightShadows.None;
                projector.SetActive(true);
            }
            else
            {
                for (int i = 0; i < scripts.Length; i++)
                {
                    foreach (int cat in scriptIndex)
                    {
                        if (cat == i)
                        {
                            scripts[i].enabled = true;
                        }
                    }
                }
                foreach (GameObject obje in objects)
                {
                    obje.SetActive(true);
                }
                light.shadows = LightShadows.Soft;
                projector.SetActive(false);
            }
            current = pcMode;
        }
    }
}
