using UnityEngine;

public class Score : MonoBehaviour
{
    public SpriteText scoreLabel;
    public UIManager uiManager;

    // 2nd box
    public SpriteText levelOneScore;
    public SpriteText levelTwoScore;
    public SpriteText gameEndTotalScore;
    public SpriteText commentTextField;
    public static int level1Score = -1;
    public static int level2Score = -1;
    public Sprite rankSymbolSprite;
    public static HighscoreServer hsServer;

    // Audio
    public AudioClip badResultSound;
    public AudioClip mediumResultSound;
    public AudioClip goodResultSound;

    private const int okayScoreLevel = 75000;
    private const int epicScoreLevel = 150000;

    private int pLevelScore = 0;
    private int numberOfBonusKills = 0;

    public static int lastAchievedScore;
    private static int totalScore;
    private int bonusFactor = 1;
    private int place = -1;

    public int levelScore { get { return pLevelScore; } set { pLevelScore = value; } }

    // Use this for initialization
    private void Start()
    {
        // if its the first level reset score from 1st Level
        if (Application.loadedLevelName.Equals("level1"))
            totalScore = 0;

        scoreLabel.Text = Localization.GetText("SCORE") + ": 0";
    }

    public static void Reset()
    {
        totalScore = 0;
        level1Score = -1;
        level2Score = -1;
    }

    /// <summary>
    /// Monster killed, make score effects
    /// </summary>
    /// <param name="moskito"></param>
    /// <returns>The number of points for the killed monster</returns>
    public int MoskitoKilled(MoskitoBehaviour moskito)
    {
        int score = 0;
        switch (moskito.myType)
        {
            case MoskitoBehaviour.MoskitoType.Normal:
                score = 300;
                break;
            case MoskitoBehaviour.MoskitoType.Fatty:
                score = 100;
                break;
            case MoskitoBehaviour.MoskitoType.Gold:
                score = 1000;
                break;
            case MoskitoBehaviour.MoskitoType.LadyBug:
                score = -800;
                break;
        }

        // Each bonus kill uses up one count; the factor returns to 1 when the count reaches zero.
        if (numberOfBonusKills > 0)
        {
            numberOfBonusKills--;
            // The multiplier also scales the ladybug penalty, so it grows more negative.
            score *= bonusFactor;
            if (numberOfBonusKills == 0)
                bonusFactor = 1;
        }

        totalScore += score;
        levelScore += score;

        string s = "" + (score >= 0 ? ("+ " + score) : ("- " + Mathf.Abs(score)));

        if (score >= 0)
            Effects.MakeScoreEffect(s, moskito.myTransform.position);
        else
            Effects.MakeScoreEffect(s, moskito.myTransform.position, Color.red);

        scoreLabel.Text = Localization.GetText("SCORE")  + ": " + levelScore.ToString();

        return score;
    }

    /// <summary>
    /// Deducting points if pot is crashed
    /// </summary>
    /// <param name="vasePos">Coordinates</param>
    public void VaseBroken(Vector3 vasePos, int vaseScoreMalus)
    {
        totalScore -= vaseScoreMalus;
        levelScore -= vaseScoreMalus;
        string s = "- " + Mathf.Abs(vaseScoreMalus);
        Effects.MakeScoreEffect(s, vasePos, Color.red);

        scoreLabel.Text = Localization.GetText("SCORE")  + ": " + levelScore.ToString();
    }

    /// <summary>
    /// Register a new multiplier with a specified factor
    /// </summary>
    /// <param name="factor">The factor of the multiplier.</param>
    public void RegisterMultiplier(int factor)
    {
        // Add it to the current value
        numberOfBonusKills += factor;

        // If our current bonusFactor is 1 (not set)
        // we can simply use the newly registered bonus factor from here on,
        // if we have already one multiplier that hasn't been 
        // completed yet, we add the difference of the new multiplier.
        if (bonusFactor == 1)
            bonusFactor = factor;
        else
            bonusFactor += factor - 1;
    }

    /// <summary>
    /// The end boxes :-)
    /// </summary>
    public void StageComplete()
    {
        // A level without a total field is treated as intermediate; the first such level fills
        // level1Score, any later one fills level2Score.
        if (gameEndTotalScore == null) // intermediate level
        {
            if (level1Score == -1)
                level1Score = levelScore;
            else
                level2Score = levelScore;

            levelOneScore.Text = level1Score.ToString();
            levelTwoScore.Text = level2Score == -1 ? "-" : level2Score.ToString();
        }
        else
        {
            if(gameEndTotalScore != null)
                gameEndTotalScore.Text = totalScore.ToString();

            if(commentTextField != null)
                commentTextField.Text = MakeGameEndRank(totalScore);

            lastAchievedScore = totalScore;
            // Clears the per-level values so the next game starts from level one.
            level1Score = -1;
            level2Score = -1;

            if(hsServer == null)
                hsServer = new HighscoreServer();

            StartCoroutine(hsServer.UploadHighscore(lastAchievedScore));

            // Stored only when it beats the saved best.
            if (lastAchievedScore > PlayerPrefs.GetInt("PERSONAL_HISCORE", int.MinValue))
                PlayerPrefs.SetInt("PERSONAL_HISCORE", lastAchievedScore);
        }
    }

    private string MakeGameEndRank(int achievedScore)
    {
        if(rankSymbolSprite != null)
            rankSymbolSprite.gameObject.active = true;

        // Without an AudioSource the rank text stays empty, although the rank sprite was already
        // shown.
        if(audio == null)
        {
            Debug.LogError("No Audio Component to play rank sound on " + gameObject.name);
            return string.Empty;
        }

        string szMessage = string.Empty;
        // Below 75000 is bad, 75000 to 149999 okay, 150000 or more awesome.
        if (achievedScore < okayScoreLevel)
        {
            szMessage = Localization.GetText(Localization.SCORE_BADGE_BAD);

            if (Data.Config.SFXEnabled)
                audio.PlayOneShot(badResultSound);

            if(rankSymbolSprite != null)
                rankSymbolSprite.PlayAnim(0);
        }
        else if (achievedScore < epicScoreLevel)
        {
            szMessage = Localization.GetText(Localization.SCORE_BADGE_OKAY);

            if (Data.Config.SFXEnabled)
                audio.PlayOneShot(mediumResultSound);

            if(rankSymbolSprite != null)
                rankSymbolSprite.PlayAnim(1);
        }
        else
        {
            szMessage = Localization.GetText(Localization.SCORE_BADGE_AWESOME);

            if (Data.Config.SFXEnabled)
                audio.PlayOneShot(goodResultSound);

            if(rankSymbolSprite != null)
                rankSymbolSprite.PlayAnim(2);
        }

        return szMessage;
    }
}
