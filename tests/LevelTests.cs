/*
 * Tests of level play: swatting, points and their floating effects, multipliers, the spawner, the
 * timer and pause, the end panel, and the results with the posted highscore. Most tests go through
 * StartLevel, which resets the static scores, loads a level and tunes its Spawner so that only a
 * known number of normal mosquitoes, or one ladybug, appears at start and none later. A test moves
 * a mosquito to a known point and hits it with Game.Touch at that point. The keypad Enter key ends
 * a level at once, and NextButton moves on to the next level or, after the last, back to the menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>A level with only normal mosquitoes (or ladybugs), none spawned later.</summary>
    private static Score StartLevel(string level, int count, bool ladybugs = false)
    {
        // Static scores survive between tests, so they are reset before the level loads.
        Score.Reset();
        Game.Start(level);
        Moskitospawner spawner = Game.Find<Moskitospawner>("Spawner");
        // Fatties and gold mosquitoes are turned off so the start spawns hold only the kind chosen
        // below.
        spawner.maxNumberOfFattys = spawner.maxNumberOfGoldMoskitos = 0;
        spawner.maxNumberOfLadybugs = ladybugs ? 1 : 0;
        spawner.maxNumberOfNormalMoskitos = ladybugs ? 0 : 1;
        spawner.startNumber = count;
        // Chance 0 stops all spawning after the start.
        spawner.chance = 0;
        // Gives the spawner frames to place its start mosquitoes.
        Game.Run(0.1f);
        return Game.Find<Score>("Score");
    }

    private static void EndLevel()
    {
        // Keypad Enter ends the running level at once; the frames that follow show the end panel.
        Engine.PressKey(KeyCode.KeypadEnter);
        Game.Run(0.1f);
    }

    private static void NextLevel()
    {
        Game.Tap("NextButton");
        Game.Run(0.1f);
    }

    private static MoskitoBehaviour[] Moskitos()
    {
        return (MoskitoBehaviour[])Object.FindObjectsOfType(typeof(MoskitoBehaviour));
    }

    [Fact]
    public void SwatTurnsMoskitoIntoPoints()
    {
        StartLevel("level1", 1);
        MoskitoBehaviour moskito = Game.Find<MoskitoBehaviour>("Moskito(Clone)");
        // A known point, so the Touch below lands on it.
        moskito.transform.position = new Vector3(0, 0, 1);

        Game.Touch(moskito.transform.position);

        Assert.Equal("Punkte: 300", Game.Text("ScoreLabel"));
        // Unity's == treats a destroyed object as null.
        Assert.True(moskito == null);
        Assert.True(Game.Find<AudioSource>("SoundEffect(Clone)").isPlaying);
    }

    [Fact]
    public void ScoreEffectRisesFadesAndGoes()
    {
        StartLevel("level1", 1);
        Moskitos()[0].transform.position = new Vector3(0, 0, 1);
        Game.Touch(new Vector3(0, 0, 1));
        SpriteText effect = Game.Find<SpriteText>("ScoreEffect(Clone)");
        Assert.Equal("+ 300", effect.Text);

        Game.Run(1f);
        // After one second the effect has risen above y 25 and is about half faded; after 2.1
        // seconds in all it is gone.
        Assert.True(effect.transform.position.y > 25);
        Assert.InRange(effect.GetComponent<Renderer>().material.color.a, 0.4f, 0.6f);
        Game.Run(1.1f);
        Assert.True(effect == null);
    }

    [Fact]
    public void TwoMoskitosAtOnceScoreDouble()
    {
        StartLevel("level1", 2);
        foreach (MoskitoBehaviour m in Moskitos())
            m.transform.position = new Vector3(0, 0, 1);

        Game.Touch(new Vector3(0, 0, 1));

        // 1200 is four times the 300 a single hit gives; the x 2 label shows the double hit.
        Assert.Equal("Punkte: 1200", Game.Text("ScoreLabel"));
        Assert.Contains(Object.FindObjectsOfType(typeof(SpriteText)), t => ((SpriteText)t).Text == "x 2");
    }

    [Fact]
    public void SwattedLadybugCostsPoints()
    {
        StartLevel("level1", 1, true);
        MoskitoBehaviour ladybug = Game.Find<MoskitoBehaviour>("LadyBug(Clone)");
        ladybug.transform.position = new Vector3(0, 0, 1);

        Game.Touch(ladybug.transform.position);

        Assert.Equal("Punkte: -800", Game.Text("ScoreLabel"));
        // A green of 0 marks the lost points.
        Assert.Contains(Object.FindObjectsOfType(typeof(SpriteText)), t => ((SpriteText)t).Text == "- 800" && ((SpriteText)t).color.g == 0);
    }

    [Fact]
    public void MultipliersAddUpAndRunOut()
    {
        Score score = StartLevel("level1", 1);
        MoskitoBehaviour moskito = Moskitos()[0];
        score.RegisterMultiplier(2);
        score.RegisterMultiplier(3);

        // Calls MoskitoKilled directly, six times in a row, without any touch.
        int[] points = Enumerable.Range(0, 6).Select(i => score.MoskitoKilled(moskito)).ToArray();

        // The first five kills give 1200, four times the plain 300 that the sixth gets once the
        // multipliers have run out.
        Assert.Equal(new[] { 1200, 1200, 1200, 1200, 1200, 300 }, points);
    }

    [Fact]
    public void MissShoosMoskitosAway()
    {
        StartLevel("level1", 1);
        MoskitoBehaviour moskito = Moskitos()[0];
        // Agility 0, so the mosquito's only movement comes from the miss.
        moskito.xAgility = moskito.yAgility = 0;
        moskito.transform.position = new Vector3(0, 0, 1);

        // A miss 50 units to the right of the mosquito must push it left past x -5 within half a
        // second and score nothing.
        Game.Touch(new Vector3(50, 0, 1));
        Game.Run(0.5f);

        Assert.Equal("Punkte: 0", Game.Text("ScoreLabel"));
        Assert.True(moskito.transform.position.x < -5);
    }

    [Fact]
    public void BrokenVaseCostsItsPointsOnce()
    {
        StartLevel("level1", 0);
        Vector3 vase = Game.Find<Vase>("Vase").transform.position;

        Game.Touch(vase);
        // The second touch hits the broken vase and costs nothing more: the total stays at -500.
        Game.Touch(vase);

        Assert.Equal("Punkte: -500", Game.Text("ScoreLabel"));
    }

    [Fact]
    public void SpawnerStartsOnScreenByWeightAndLaterOffScreen()
    {
        Game.Start("level1");
        Moskitospawner spawner = Game.Find<Moskitospawner>("Spawner");
        // Fatties are left as the scene sets them: all 10 start spawns must be Fatty and lie on
        // screen.
        spawner.maxNumberOfGoldMoskitos = spawner.maxNumberOfLadybugs = spawner.maxNumberOfNormalMoskitos = 0;
        spawner.chance = 0;
        // Positions are read in the frame of the spawn: a mosquito is first updated in the next.
        Engine.Frame(Game.Frame);
        List<MoskitoBehaviour> seen = Moskitos().ToList();
        Assert.Equal(10, seen.Count);
        Assert.All(seen, m => Assert.True(m.myType == MoskitoBehaviour.MoskitoType.Fatty && !OffScreen(m)));

        // Chance 1 lets the spawner add mosquitoes while the level runs; each one new in a frame
        // must appear off screen.
        spawner.chance = 1;
        for (int i = 0; i < 6; i++)
        {
            Engine.Frame(Game.Frame);
            MoskitoBehaviour[] later = Moskitos().Where(m => !seen.Contains(m)).ToArray();
            Assert.All(later, m => Assert.True(OffScreen(m)));
            seen.AddRange(later);
        }
        // At least one mosquito was added during the six frames.
        Assert.True(seen.Count > 10);
    }

    private static bool OffScreen(MoskitoBehaviour m)
    {
        Vector3 p = m.transform.position;
        // Off screen means outside x -240 to 240 and y -160 to 160.
        return p.x < -240 || p.x > 240 || p.y < -160 || p.y > 160;
    }

    [Fact]
    public void TimerCountsDownPausesAndEndsLevel()
    {
        StartLevel("level1", 0);
        Game.Run(1.4f);
        // 1.5 seconds in, counting StartLevel's 0.1, the label shows 0:58, whole seconds only,
        // just as 67.5 seconds shows 1:07 below.
        Assert.Equal("0:58", Game.Text("TimeLabel"));

        Game.Tap("PauseButton");
        Game.Run(2f);
        // While paused, the time stands and the game music stops.
        Assert.Equal("0:58", Game.Text("TimeLabel"));
        Assert.False(Game.Find<MusicPlayer>("GameMusic").audio.isPlaying);
        Game.Tap("PauseButton");
        Game.Run(1f);
        Assert.Equal("0:57", Game.Text("TimeLabel"));

        EndLevel();
        Assert.Equal("EndPanel", UIPanelManager.instance.CurrentPanel.gameObject.name);
        Assert.Equal("0", Game.Text("LevelOneScore"));
        // A level not yet played shows a dash.
        Assert.Equal("-", Game.Text("LevelTwoScore"));
        Assert.Equal("VorhangZu", Game.Find<Animation>("Nets").playing);
        // The end also closes the nets and turns off the touch sensor.
        Assert.False(Game.Find<TouchKill>("TouchSensor").enabled);
    }

    [Fact]
    public void TimerLabelShowsMinutesAndPaddedSeconds()
    {
        Game.Start("level1");
        Game.Find<LevelTimer>("Timer").secondsTime = 67.5f;
        Game.Run(0.1f);
        // 67.5 seconds are 1 minute and 7 whole seconds, padded to two digits.
        Assert.Equal("1:07", Game.Text("TimeLabel"));
    }

    [Fact]
    public void BulbBrokenOnLastLifeKeepsScreenDark()
    {
        StartLevel("level1", 0);
        Game.Tap("Bulb");
        for (int i = 0; i < 6; i++)
        {
            Game.Run(1f);
            // The darkness stays on in each of the six seconds after the bulb is tapped.
            Assert.NotNull(Game.Find<Sprite>("Darkness"));
        }
    }

    [Fact]
    public void ResultsShowLevelScoresTotalRankAndPostHighscore()
    {
        StartLevel("level1", 1);
        // Started after the level, so the highscore post at the end goes to this server.
        string server = Game.StartServer();
        Moskitos()[0].transform.position = new Vector3(0, 0, 1);
        Game.Touch(new Vector3(0, 0, 1));
        EndLevel();
        NextLevel();
        EndLevel();
        Assert.Equal("300", Game.Text("LevelOneScore"));
        Assert.Equal("0", Game.Text("LevelTwoScore"));

        NextLevel();
        EndLevel();
        // The total over three levels is 300 + 0 + 0 = 300.
        Assert.Equal("300", Game.Text("TotalScore"));
        Assert.Equal("Moskito-Kuschler", Game.Text("Comment"));
        // 300 is below the 75000 that RankFollowsTotalScore gives for the middle rank.
        Assert.Equal("Bad", Game.Find<Sprite>("RankSprite").GetCurAnim().name);
        // Waits for at least one logged post.
        Assert.Contains("/api/highscore.php product=moskito&score=300", Game.Posts(server, 1));
        Assert.Equal(300, PlayerPrefs.GetInt("PERSONAL_HISCORE", 0));

        NextLevel();
        // Next after the final results goes back to the menu.
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void LowerScoreKeepsPersonalHighscore()
    {
        // After level3 ends, the game shows the totals and updates the personal highscore.
        StartLevel("level3", 0);
        // Set after the level starts; a total of 0 must keep 1000 in place.
        PlayerPrefs.SetInt("PERSONAL_HISCORE", 1000);
        EndLevel();
        Assert.Equal(1000, PlayerPrefs.GetInt("PERSONAL_HISCORE", 0));
    }

    [Theory]
    [InlineData(74999, "SCORESCREEN_BAD")]
    [InlineData(75000, "SCORESCREEN_MIDDLE")]
    [InlineData(150000, "SCORESCREEN_AWESOME")]
    public void RankFollowsTotalScore(int total, string rank)
    {
        Score score = StartLevel("level3", 0);
        // A vase with a negative cost adds points, so the total becomes exactly the given value.
        score.VaseBroken(Vector3.up, -total);
        EndLevel();
        Assert.Equal(Localization.GetText(rank), Game.Text("Comment"));
    }
}
