using UnityEngine;
using System.Collections;

public class UploadLevel : MonoBehaviour {
    public UILabel text;
    /// <summary>
    /// Posts the three fields as a form and shows the result on text. An error is also printed and
    /// shown in red; a success is shown in white.
    /// </summary>
    public IEnumerator UploadALevel(string UserName, string LevelName, string LevelInfo)
    {
        WWWForm form = new WWWForm();
        form.AddField("UserName", UserName);
        form.AddField("LevelName", LevelName);
        form.AddField("LevelInfo", LevelInfo);

        string url = "http://belvono.com/TruckTrials2/UploadLevel.php";
        WWW upload = new WWW(url, form);

        yield return upload;

        if (upload.error != null)
        {
            print(upload.error);
            text.text = upload.error;
            text.color = Color.red;
        }
        else
        {
            text.text = "Upload Complete!";
            text.color = Color.white;
        }
    }

}
