using UnityEngine;
using UnityEngine.UI;

//tracks how many times this level is played. Not really necessary and just a fun analytic value
public class PlayAmountCheck : MonoBehaviour
{
    public string playedOnceString;
    public string played100String;
    public string played1000String;
    public Analytics analytics;

    void Start()
    {
        // The counter is incremented before the checks, so the first play reports 1.
        PlayerPrefs.SetInt(playedOnceString, PlayerPrefs.GetInt(playedOnceString)+1);
        // Each milestone fires on exactly one play, since the counter only increases.
        if (PlayerPrefs.GetInt(playedOnceString) == 1)
        {
            analytics.UpdateValue(playedOnceString);
        }
        if (PlayerPrefs.GetInt(playedOnceString) == 100)
        {
            analytics.UpdateValue(played100String);
        }
        if (PlayerPrefs.GetInt(playedOnceString) == 1000)
        {
            analytics.UpdateValue(played1000String);
        }
    }
}
