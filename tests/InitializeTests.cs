using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using welroRo;
using Xunit;

public class InitializeTests : IClassFixture<AdServer>
{
    const string InWindow = "_1767225600000_4102444800000_0_5.png", Over = "_0_1000_0_5.png";
    readonly AdServer server;

    public InitializeTests(AdServer server) => this.server = server;

    static string[] Booked(string data, string gameId) =>
        Directory.GetFiles(data + "/" + gameId + "/torlara/hermes/").Select(Path.GetFileName).Order().ToArray();

    [Fact]
    public void FirstStartFetchesTheAdsInTheirWindowAndNotOneWhoseWindowIsOver()
    {
        string data = Game.NewDevice();
        server.Start();
        Assert.Equal("success", torlara.InitializeTorlara("fetch", true));
        Assert.Empty(Booked(data, "fetch"));

        server.Start("1" + InWindow, "2" + InWindow, "3" + Over);
        Assert.Equal("success", torlara.InitializeTorlara("fetch", true));

        Assert.Equal(new[] { "1" + InWindow, "2" + InWindow }, Booked(data, "fetch"));
    }

    [Fact]
    public void WhileOnlyTheAdServerIsUnreachableTheStartBooksNothingAndReturnsSuccess()
    {
        string data = Game.NewDevice();
        server.Start("1" + InWindow);
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8200", false, ["ads-server"]);
        try
        {
            Assert.Equal("success", torlara.InitializeTorlara("unreachable", true));
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
        }
        Assert.Empty(Booked(data, "unreachable"));
    }

    [Fact]
    public void StoredSessionsStayWhileTheServerIsDownThenArePostedLineByLineWithTheLocationAndDeleted()
    {
        string sessions = Game.NewDevice() + "/post/torlara/prophet/post.txt";
        server.Stop();
        torlara.InitializeTorlara("post", true);
        File.WriteAllText(sessions, "100|Desktop|id|vm|os|3|1|a>1|null|null|null|null|null|null|f|f|\n200|Desktop|id|vm|os|4|2|a>2|null|null|null|null|null|null|f|f|\n");

        Assert.Equal("success", torlara.InitializeTorlara("post", true));
        Assert.True(File.Exists(sessions));

        server.Start();
        Assert.Equal("success", torlara.InitializeTorlara("post", true));
        foreach (string stamp in new[] { "100", "200" })
        {
            string post = server.Next("oracle: Game_ID=post;");
            Assert.StartsWith("oracle: Game_ID=post; DT_Stamp=" + stamp + ";", post);
            Assert.EndsWith("; IP=127.0.0.1; Country=NL; StateProv=NH; City=Amsterdam; Latitude=52.3740; Longitude=4.8897", post);
        }
        Assert.False(File.Exists(sessions));
    }

    [Fact]
    public void BookedAdsPastTheirEndOrAtTheirCapAreDroppedWhileOneUnderItsCapIsKeptWithoutAFetch()
    {
        string data = Game.NewDevice();
        server.Start();
        torlara.InitializeTorlara("booked", true);
        foreach (string ad in new[] { "1" + Over, "2" + InWindow, "3" + InWindow })
        {
            File.WriteAllBytes(data + "/booked/torlara/hermes/" + ad, Game.Png(1));
        }
        PlayerPrefs.SetFloat("t_PO_1", 0f);
        PlayerPrefs.SetFloat("t_PO_2", 50f);
        PlayerPrefs.SetFloat("t_PO_3", 49.9f);
        server.Start("4" + InWindow);

        Assert.Equal("success", torlara.InitializeTorlara("booked", true));

        Assert.Equal(new[] { "3" + InWindow }, Booked(data, "booked"));
    }

    [Fact]
    public void AfterAFetchTheInstalledAppsArePostedToApollon()
    {
        Game.NewDevice();
        server.Start("1" + InWindow);
        Environment.SetEnvironmentVariable("ANDROID_INSTALLED_APPS", "a,b,c");
        torlara.InitializeTorlara("apps", true);
        Environment.SetEnvironmentVariable("ANDROID_INSTALLED_APPS", null);

        Assert.EndsWith("; InstalledApps=a,b,c", server.Next("apollon: Game_ID=apps;"));
    }
}
