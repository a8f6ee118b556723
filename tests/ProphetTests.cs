using System.Collections.Generic;
using System.IO;
using UnityEngine;
using welroRo;
using Xunit;

public class ProphetTests
{
    [Fact]
    public void ProphetRecordsEachSessionThenLoadsTheNextSceneOrQuits()
    {
        string data = Game.NewDevice();
        Assert.Equal("success", torlara.InitializeTorlara("g1", true));
        List<torlaraAdObject> seen = new List<torlaraAdObject>();
        for (int level = 1; level <= 2; level++)
        {
            torlaraAdObject one = Game.Billboard(1, true), three = Game.Billboard(3, true);
            PROPHET prophet = new GameObject("prophet").AddComponent<PROPHET>();
            prophet.LevelNumber = level;
            PlayerLoop.Run(0.5f);
            three.GetComponent<Renderer>().isVisible = false;
            PlayerLoop.Run(level);
            one.GetComponent<Renderer>().isVisible = false;

            prophet.ProphetRequest(true, level == 1 ? 2 : -1);
            PlayerLoop.Run(1f);

            Assert.Equal(level == 1, Application.isPlaying);
            Assert.Equal(2, Application.loadedLevel);
            seen.AddRange([one, three]);
        }

        string[] lines = File.ReadAllLines(data + "/g1/torlara/prophet/g1.txt");
        Assert.Equal(2, lines.Length);
        for (int level = 1; level <= 2; level++)
        {
            torlaraAdObject one = seen[2 * level - 2], three = seen[2 * level - 1];
            Assert.Equal(new[] { level.ToString(), one.adCampaignImageName + ">" + one.T, "null", three.adCampaignImageName + ">" + three.T, "null", "null", "null", "null" },
                lines[level - 1].Split('|')[6..14]);
        }
        Assert.Equal(seen[0].T + seen[2].T, PlayerPrefs.GetFloat("t_PO_1"));
        Assert.Equal(seen[1].T + seen[3].T, PlayerPrefs.GetFloat("t_PO_3"));
        Assert.NotEqual(seen[0].T, seen[1].T);
    }

    [Fact]
    public void NonLevelBasedGameAfterALevelBasedOneResetsTheLevelNumber()
    {
        Game.NewDevice();
        torlara.InitializeTorlara("g1", true);
        torlara.InitializeTorlara("g1", false);
        PROPHET prophet = new GameObject("prophet").AddComponent<PROPHET>();
        prophet.LevelNumber = 4;

        PlayerLoop.Frame();

        Assert.Equal(0, prophet.LevelNumber);
    }
}
