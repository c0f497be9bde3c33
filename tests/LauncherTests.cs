/*
 * Plays the launcher scene play1 through the Play host and checks its objects, the entry counters
 * saved in PlayerPrefs, the banner and more-games activity lines, and the saved ad policy. Passing
 * the returned save folder back to Start restarts on the same save.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void StartShowsTheLauncherAndKeepsTheEntryCounts()
    {
        string data = Play.Start("play1");
        string shown = Play.Do("wait 0.1", "show");
        Assert.Contains("MainScene [active]", shown);
        Assert.Contains("AdsManager [active]", shown);
        Assert.Contains("loading_Silder [inactive]", shown);
        // On the same folder the restart still finds the run counter key, and the city counter
        // stays at zero.
        Play.Start("play1", data: data);
        Assert.True(PlayerPrefs.HasKey("InRunMainScene"));
        Assert.Equal(0, PlayerPrefs.GetInt("InCityMainScene"));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void BannerShowsOnlyWithAds(int ads, bool banner)
    {
        Play.Start("play1", ads);
        Assert.Equal(banner, Play.Do("wait 0.1").Contains("[activity] showBanner"));
        Assert.Contains("[activity] MoreGame", Play.Do("send MainScene OnMoreGames"));
    }

    [Fact]
    public void AdPolicyIsAskedOnWakeAndSaved()
    {
        string data = Play.Start("play1", ads: 2);
        Assert.Equal(2, Play.Get<AdsManager>("AdsManager").ggval);
        Assert.Equal(2, PlayerPrefs.GetInt("GGValSave"));
        Play.Start("play1", ads: 0, data: data);
        Assert.Equal(0, PlayerPrefs.GetInt("GGValSave"));
    }
}
