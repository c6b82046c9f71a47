/*
 * Lets the player resize the two on-screen control groups with a slider and mirror them between
 * screen sides, saving both choices in PlayerPrefs as ButtonScale and ButtonSide. SetSettings
 * restores the saved state, and SwapSides exchanges the groups and moves the gear changer.
 * ChangeScale swaps back before rescaling and swaps again afterwards, because the swap offset
 * depends on the stored scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditControls : MonoBehaviour
{
    public float minSize;
    public float maxSize;
    public RectTransform rightControls;
    public RectTransform leftControls;
    public RectTransform gearChanger;
    public Slider scaleSlider;
    /// <summary>
    /// 0 while the groups are in their default places, 1 while swapped; only SwapSides flips it.
    /// </summary>
    int side;
    // Start is called before the first frame update
    void Start()
    {
        scaleSlider.minValue = minSize;
        scaleSlider.maxValue = maxSize;
    }

    public void SetSettings()
    {
        // An unset key reads as 0, so a fresh install starts at scale 1.
        if(PlayerPrefs.GetFloat("ButtonScale") == 0){
            PlayerPrefs.SetFloat("ButtonScale", 1);
        }
        float value = PlayerPrefs.GetFloat("ButtonScale");
        rightControls.localScale = Vector3.one * value;
        leftControls.localScale = Vector3.one * value;

        if(PlayerPrefs.GetInt("ButtonSide") == 1){
            SwapSides();
        }
    }

    public void ChangeScale()
    {
        // Swapping back here uses the old stored scale, so it exactly undoes the earlier offset;
        // the second swap then applies the offset for the new scale.
        bool switched = false;
        if(side == 1)
        {
            SwapSides();
            switched = true;
        }
        PlayerPrefs.SetFloat("ButtonScale", scaleSlider.value);
        rightControls.localScale = Vector3.one * scaleSlider.value;
        leftControls.localScale = Vector3.one * scaleSlider.value;
        if(switched){
            SwapSides();
        }
    }

    public void SwapSides()
    {
        // The offset is the group's scaled width, e.g. a width of 200 at scale 1.5 gives 300, so
        // each group lands in the other's place shifted by one scaled width.
        float movement = (rightControls.sizeDelta.x * PlayerPrefs.GetFloat("ButtonScale"));
        Vector3 temp = rightControls.localPosition;
        rightControls.localPosition = leftControls.localPosition + (Vector3.right * movement);
        leftControls.localPosition = temp + (Vector3.left * movement);
        if(side == 0)
        {
            side = 1;
            gearChanger.localPosition = new Vector3(-185, 150,0);
        }
        else
        {
            side = 0;
            gearChanger.localPosition = new Vector3(0, 150,0);
        }
        PlayerPrefs.SetInt("ButtonSide", side);
    }
}
