using UnityEngine;
using UnityEngine.UI;

//fades it's owned gameobject using a ui image to fade out. used for an on off switch for an object so it can be faded in and out when toggled
public class SplashFade : MonoBehaviour
{
    public Image fadeImage;
    public float fadeSpeed;
    public float fadeDelay;
    bool on = true;
    float fade = 1;

    void Start()
    {
        // The overlay stays black for fadeDelay seconds, then fades back in.
        Invoke("Switch", fadeDelay);
    }


    void Update()
    {
        // While on is true, which is the initial state, the image fades toward transparent; after
        // Switch it returns to opaque black.
        if (on)
        {
            fade -= Time.deltaTime * fadeSpeed;
            fade = Mathf.Clamp01(fade);
        } else
        {
            fade += Time.deltaTime * fadeSpeed;
            fade = Mathf.Clamp01(fade);
        }
        fadeImage.color = new Color(0,0,0,fade);
    }
    void Switch()
    {
        on = false;
    }
}
