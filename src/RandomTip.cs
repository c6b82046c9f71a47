using UnityEngine;

//gives a random tip to the user chosen from a list of tips
public class RandomTip : MonoBehaviour
{
    public string[] tips;
    public UILabel text;
    void Awake()
    {
        // Chosen once on Awake; an empty tips array throws.
        text.text = tips[Random.Range(0, tips.Length)];
    }
}
