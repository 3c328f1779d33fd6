using UnityEngine;

/// <summary>
/// Counts participations on the game's server.
/// </summary>
public static class Statistics
{
    private const string PRODUCT_NAME = "moskito";
    private const string statisticsURL = "https://campaign-data.example/api/statistics.php";

    /// <summary>
    /// Posts the kind of participation ("PHONE" or "EMAIL") without waiting for the answer.
    /// </summary>
    public static void Participate(string participation)
    {
        WWWForm form = new WWWForm();
        form.AddField("product", PRODUCT_NAME);
        form.AddField("participate", participation);
        new WWW(statisticsURL, form);
    }
}
