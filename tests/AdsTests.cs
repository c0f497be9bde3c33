/*
 * Checks when interstitial ads appear under each ad policy, in the launcher play1, the city
 * MainScene and the scene play. Play.Start loads a scene with the policy number passed as ads. It
 * takes data to reuse an earlier run's save folder when counters must carry across loads. Play.Do
 * runs timed host commands in order and returns what they printed, and Interstitials counts the
 * ShowAdsGG activity lines in that text. Each assertion therefore covers the ads shown during one
 * batch of commands.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The launcher and the ads across all scenes, played through the host.</summary>
public class AdsTests
{
    /// <summary>
    /// The brackets are escaped so they match literally. Each printed ShowAdsGG activity line
    /// counts as one interstitial, and text without any gives 0.
    /// </summary>
    static int Interstitials(string printed) => Regex.Matches(printed, @"\[activity\] ShowAdsGG").Count;

    [Theory]
    [InlineData("OnOpenCityGame", "MainScene")]
    [InlineData("OnOpenRunGame", "play")]
    public void TheLauncherLoadsAGameBehindTheSlider(string button, string scene)
    {
        // Each launcher button shows the loading slider, fills it over the next frames and, within
        // about 0.1 s, loads the chosen scene and removes the slider.
        Play.Start("play1", ads: 1);
        Play.Do("wait 0.1", "send MainScene " + button);
        Slider slider = Play.Get<Slider>("MainScene/loading_Silder");
        Assert.True(slider.gameObject.activeSelf);
        Play.Do("wait 0.02");
        float first = slider.value;
        Play.Do("wait 0.02");
        // Two readings 0.02 s apart must differ, so the slider advances over time rather than
        // jumping straight to full.
        Assert.True(slider.value > first);
        Assert.Contains("[scene] " + scene, Play.Do("wait 0.1"));
        Assert.Null(Play.Find("MainScene/loading_Silder"));
    }

    [Fact]
    public void ThePolicyComesFromTheCloudAndPolicyFourShowsEveryThirtySeconds()
    {
        // Policy 4 comes from the cloud value. It lands in ggval and the isAds_GG4 flag and is
        // saved under GGValSave.
        Play.Start("play1", ads: 4);
        AdsManager ads = Play.Get<AdsManager>("AdsManager");
        Assert.Equal(4, ads.ggval);
        Assert.True(ads.isAds_GG4);
        Assert.Equal(4, PlayerPrefs.GetInt("GGValSave"));
        // 29.9 s shows nothing. The next 0.2 s crosses the 30 s mark and shows one, and a further
        // 30 s shows exactly one more.
        Assert.Equal(0, Interstitials(Play.Do("wait 29.9")));
        Assert.Equal(1, Interstitials(Play.Do("wait 0.2")));
        Assert.Equal(1, Interstitials(Play.Do("wait 30")));

        // A cloud answer of "7" is expected to switch ads off, giving policy 0 both in memory and
        // in the saved value.
        ads.GetJudgmentNumberAds("7");
        Assert.Equal(0, ads.ggval);
        Assert.True(ads.isAds_GG0);
        Assert.Equal(0, PlayerPrefs.GetInt("GGValSave"));
    }

    [Theory]
    [InlineData(1, 80)]
    [InlineData(2, 30)]
    [InlineData(3, 0.02)]
    public void EscapeInTheCityShowsAnInterstitialByPolicyThenAsksToExit(int policy, float wait)
    {
        // Under each policy, a second Escape right after the first shows no ad. After the policy's
        // wait (80 s for 1, 30 s for 2, 0.02 s for 3), the next Escape shows one again.
        Play.Start("MainScene", ads: policy);
        Play.Do("wait 0.1", "send StartPanel OnStartGameButton");
        string printed = Play.Do("key Escape", "wait 0.02");
        Assert.Equal(1, Interstitials(printed));
        Assert.Contains("[activity] ExitGame", printed);
        Assert.Equal(0, Interstitials(Play.Do("send EscPanel OnCancelButton", "key Escape", "wait 0.02")));
        Play.Do($"wait {wait}");
        Assert.Equal(1, Interstitials(Play.Do("send EscPanel OnCancelButton", "key Escape", "wait 0.02")));
        // Confirming the exit quits the app, and afterwards the shell takes no more commands, so
        // Execute returns false.
        Assert.Contains("[app] quit", Play.Do("send AdsManager SureExitGame true"));
        Assert.False(Shell.Execute("wait 1"));
    }

    [Fact]
    public void EveryThirdEntryAndEverySecondResultShowOneInterstitial()
    {
        // The first run's save folder is reused for every later load, so entry and result counters
        // carry across scene loads.
        string data = Play.Start("play1", ads: 2);
        int[] entries = Enumerable.Range(0, 3).Select(i => { Play.Start("MainScene", ads: 2, data: data); return Interstitials(Play.Do("wait 0.1")); }).ToArray();
        // Three entries give 0, 0, 1, so only every third entry shows an ad.
        Assert.Equal(new[] { 0, 0, 1 }, entries);
        // Leaving through the pause panel's OK shows an ad on every second leave.
        Assert.Equal(0, Interstitials(Play.Do("send EscPanel OnOkButton", "wait 0.1")));
        Assert.Equal(1, Interstitials(Play.Do("send EscPanel OnOkButton", "wait 0.1")));

        // Results and the skin arrows, each with the 30 s wait of policy 2 between them.
        Play.Do("wait 30", "send GameBedPanel SetActive true");
        // After the 30 s wait, the defeat panel shows no ad and the game-over panel that follows
        // shows one: one ad per two results.
        Assert.Equal(0, Interstitials(Play.Do("wait 0.1")));
        Play.Do("send GameBedPanel SetActive false", "send GameOverPanel SetActive true");
        Assert.Equal(1, Interstitials(Play.Do("wait 0.1")));
        Play.Do("wait 30");
        // The first skin arrow after the 30 s wait shows an ad. Further arrows within the policy's
        // gap show none.
        Assert.Equal(1, Interstitials(Play.Do("send StartPanel OnRightSelectColorButton")));
        Assert.Equal(0, Interstitials(Play.Do("send StartPanel OnRightSelectColorButton", "send StartPanel OnLeftSelectColorButton")));

        Play.Start("play", ads: 2, data: data);
        Play.Do("wait 0.1");
        // In scene play, three skin changes in a row give a single ad, because the others fall
        // within the 30 s gap.
        Assert.Equal(1, Interstitials(Play.Do("send manager setPlayerSkin 1", "send manager setPlayerSkin 1", "send manager setPlayerSkin 1")));
        Play.Do("wait 30");
        // After the wait, the first result shown counts without an ad. Hiding and showing the
        // panel again gives the second result, which shows one.
        Assert.Equal(0, Interstitials(Play.Do("send manager setResult", "wait 0.1")));
        Assert.Equal(1, Interstitials(Play.Do("send resultPanel SetActive false", "send resultPanel SetActive true")));
        // Entries into play are counted too: three of them show one ad between them.
        entries = Enumerable.Range(0, 3).Select(i => { Play.Start("play", ads: 2, data: data); return Interstitials(Play.Do("wait 0.1")); }).ToArray();
        Assert.Equal(1, entries.Sum());
    }

    [Theory]
    [InlineData("play1")]
    [InlineData("MainScene")]
    [InlineData("play")]
    public void ComingBackAfterTenSecondsShowsOneInterstitial(string scene)
    {
        // Leaving focus for 9 s shows nothing on return, while 10 s shows one, in each of the
        // three scenes.
        Play.Start(scene, ads: 3);
        Play.Do("wait 0.1");
        Assert.Equal(0, Interstitials(Play.Do("focus off", "wait 9", "focus on")));
        Assert.Equal(1, Interstitials(Play.Do("focus off", "wait 10", "focus on")));
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    public void TheCitySettingsShowAnInterstitialOnlyWithAds(int ads, int shown)
    {
        // The settings button shows an ad only when the policy is not 0.
        Play.Start("MainScene", ads: ads);
        Assert.Equal(shown, Interstitials(Play.Do("wait 0.1", "send StartPanel OnSettingButton", "wait 0.02")));
    }

    [Fact]
    public void SetAdNumKeepsTheCountAndReportsText()
    {
        Play.Start("MainScene");
        // SetAdNum parses its text argument into AllManager.adNum.
        Play.Do("wait 0.1", "send GoManager SetAdNum 3");
        Assert.Equal(3, AllManager.adNum);
        // Text that is not a number prints a FormatException and leaves the count at 3, and the
        // host keeps running afterwards.
        Assert.Contains("[error] FormatException", Play.Do("send GoManager SetAdNum many"));
        Assert.Equal(3, AllManager.adNum);
        Assert.True(Shell.Execute("wait 0.1"));
    }
}
