using System.Collections;
using UnityEngine;

/// <summary>
/// Posts the score and the competition entry to the game's server; both run as coroutines.
/// </summary>
public class HighscoreServer
{
    private const string PRODUCT_NAME = "moskito";
    private const string highscoreURL = "https://campaign-data.example/api/highscore.php";

    public IEnumerator UploadHighscore(int score)
    {
        WWWForm form = new WWWForm();
        form.AddField("product", PRODUCT_NAME);
        form.AddField("score", score);
        return Post(form);
    }

    /// <summary>
    /// Sends the entry with the stored personal highscore.
    /// </summary>
    public IEnumerator SetNickname(string nickname, string email, string phone)
    {
        WWWForm form = new WWWForm();
        form.AddField("product", PRODUCT_NAME);
        form.AddField("nickname", nickname);
        form.AddField("email", email);
        form.AddField("phone", phone);
        form.AddField("score", PlayerPrefs.GetInt("PERSONAL_HISCORE", 0));
        return Post(form);
    }

    private IEnumerator Post(WWWForm form)
    {
        WWW req = new WWW(highscoreURL, form);
        yield return req;
        if (req.error != null)
            Debug.Log("highscore post failed: " + req.error);
    }
}
