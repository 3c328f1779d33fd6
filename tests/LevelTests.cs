using UnityEngine;
using Xunit;

public class LevelTests
{
    private static Moskitospawner OnlyNormalMoskitos(int count)
    {
        Moskitospawner spawner = Game.Find<Moskitospawner>("Spawner");
        spawner.maxNumberOfFattys = spawner.maxNumberOfGoldMoskitos = spawner.maxNumberOfLadybugs = 0;
        spawner.startNumber = count;
        spawner.chance = 0;
        return spawner;
    }

    [Fact]
    public void SwatTurnsMoskitoIntoPoints()
    {
        Game.Start("level1");
        OnlyNormalMoskitos(1);
        Game.Run(0.1f);
        MoskitoBehaviour moskito = Game.Find<MoskitoBehaviour>("Moskito(Clone)");
        moskito.transform.position = new Vector3(0, 0, 1);

        Game.Touch(moskito.transform.position);

        Assert.Equal("Punkte: 300", Game.Text("ScoreLabel"));
        Assert.True(moskito == null);
    }
}
