using UnityEngine;
using UnityEngine.UI;

//indicators that fade between so you can know if there are more shapes above or below you, like the car shapes
public class ScrollIndicators : MonoBehaviour
{
    public Image firstIndicator;
    public Image f2;
    public Image lastIndicator;
    public Image l2;
    public Color baseColor;
    public Scrollbar scroll;

    public void SetIndicators()
    {
        // Scrollbar value 1 is the top, so the top indicator is fully shown there and fades out
        // toward the bottom; the bottom indicator does the reverse.
        firstIndicator.color = new Color(baseColor.r, baseColor.g, baseColor.b, scroll.value);
        // The second indicators are optional and are skipped when unassigned.
        if (f2)
        {
            f2.color = new Color(baseColor.r, baseColor.g, baseColor.b, scroll.value);
        }
        lastIndicator.color = new Color(baseColor.r, baseColor.g, baseColor.b, 1 - scroll.value);
        if (l2)
        {
            l2.color = new Color(baseColor.r, baseColor.g, baseColor.b, 1 - scroll.value);
        }
    }
}
