using System;
using System.IO;
using UnityEngine;
using welroRo;
using Xunit;

public class BillboardTests
{
    [Fact]
    public void BillboardShowsTheAdBookedForItsSlotAndCountsOnlyVisibleFrames()
    {
        string hermes = Game.NewDevice() + "/g1/torlara/hermes/";
        Directory.CreateDirectory(hermes);
        PlayerPrefs.SetString("TORLARA_GAME_ID", "g1");
        File.WriteAllBytes(hermes + "1_0_4102444800000_0_5.png", Game.Png(1));
        File.WriteAllBytes(hermes + "2_0_4102444800000_0_5.png", Game.Png(2));
        torlaraAdObject billboard = Game.Billboard(2, true);
        torlaraAdObject unbooked = Game.Billboard(3, true);

        PlayerLoop.Run(1f);
        billboard.GetComponent<Renderer>().isVisible = false;
        PlayerLoop.Run(1f);

        Assert.Equal("2_0_4102444800000_0_5.png", billboard.adCampaignImageName);
        Assert.Equal(2, billboard.GetComponent<Renderer>().material.mainTexture.width);
        Assert.Equal(1f, billboard.T, 3);
        Assert.Equal("", unbooked.adCampaignImageName);
        Assert.Null(unbooked.GetComponent<Renderer>().material.mainTexture);
        Assert.Equal(2f, unbooked.T, 3);
    }

    [Fact]
    public void AdDateWindowReadsMillisecondsAndIsStartInclusiveEndExclusive()
    {
        DateTime start = torlara.ToHumanTime("1767225600000");
        DateTime end = start.AddDays(1);

        Assert.Equal(new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc), start);
        Assert.True(torlara.CheckDate(start, start, end));
        Assert.False(torlara.CheckDate(start.AddTicks(-1), start, end));
        Assert.False(torlara.CheckDate(end, start, end));
    }
}
