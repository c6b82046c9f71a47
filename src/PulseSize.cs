/*
 * Makes a UI element throb by growing its size or scale by up to pulsePercent and back on real
 * time, which ignores time scale. It can also hide itself disableTime seconds after each enable.
 */
using UnityEngine;

//used for flashing UI elements
public class PulseSize : MonoBehaviour
{
    public float pulsePercent;
    public float pulseSpeed;
    public RectTransform target;
    Vector2 startSize;
    float ratio;
    public bool useScale;

    public bool disable;
    public float disableTime;

    void Start()
    {
        startSize = target.sizeDelta;
        ratio = startSize.y / startSize.x;
    }
    private void OnEnable()
    {
        if (disable)
        {
            Invoke("Disable", disableTime);
        }
    }
    float pulse;
    void Update()
    {
        pulse = Mathf.PingPong(Time.realtimeSinceStartup * pulseSpeed, 1 * pulsePercent);
        if (!useScale)
        {
            // Both sides grow by the same absolute amount: a 200x50 rect has ratio 0.25, so at
            // pulse 0.1 each side gains 5.
            target.sizeDelta = new Vector2(startSize.x + startSize.x * pulse * ratio, startSize.y + startSize.y * pulse);
        } else
        {
            target.localScale=new Vector2(1 + pulse * ratio, 1 + pulse);
        }
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }
}
