/*
 * Plays the Run scene round by round through the Play host: each test starts fresh, sends waits,
 * taps, keys, stick input and object messages, then reads scene objects, components, PlayerPrefs
 * and the printed activity lines. Helpers set up situations: StartRound waits out the countdown,
 * EnemyAhead parks all enemies but one, EnemyMeetsPlayer turns that one to a standing player, and
 * GrabbedByAnEnemy retries seeds until a grab happens. Outcomes that depend on chance are sampled
 * or retried over the seed passed to Start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Run game, scene play, played through the host.</summary>
public class RunTests
{
    /// <summary>
    /// These lookups run on every access, so after a restart they read the new scene's objects.
    /// </summary>
    static PlayerControler Player => Play.Get<PlayerControler>("player");
    static Texture PlayerTexture => Play.Get<SkinnedMeshRenderer>("player/Sphere001").sharedMaterial.mainTexture;
    /// <summary>
    /// Only children of Enemys that carry an EnemyControl are kept; the array is empty until the
    /// countdown has spawned the enemies.
    /// </summary>
    static EnemyControl[] Enemies => Play.Children(Play.Find("Enemys").transform).Select(t => t.GetComponent<EnemyControl>()).Where(e => e != null).ToArray();

    /// <summary>
    /// The 4.1 second wait covers the four one-second countdown steps (3, 2, 1, 0) checked below,
    /// so enemies exist and the game panel is up afterwards.
    /// </summary>
    static void StartRound() => Play.Do("wait 0.1", "send manager startGame 0", "wait 4.1");

    /// <summary>Lines every enemy up standing still at the far side but one, which stands just ahead of the player.</summary>
    static EnemyControl EnemyAhead(float distance = 0.8f)
    {
        EnemyControl[] enemies = Enemies;
        // Enemies from index 1 stop and stand in a row at x = -18, z = -10, -8, … (i = 1 gives
        // -10), out of the player's reach. Index 0 needs at least one enemy.
        for (int i = 1; i < enemies.Length; i++)
        {
            enemies[i].isRun = false;
            enemies[i].transform.position = new Vector3(-18, 0, -12 + 2 * i);
        }
        EnemyControl one = enemies[0];
        one.isRun = false;
        // With the default distance of 0.8 the enemy stands 0.8 units along the player's forward
        // direction and faces the same way.
        one.transform.position = Player.transform.position + Player.transform.forward * distance;
        one.transform.rotation = Player.transform.rotation;
        return one;
    }

    /// <summary>An enemy just ahead of the standing player turns to it for a frame.</summary>
    static EnemyControl EnemyMeetsPlayer()
    {
        EnemyControl enemy = EnemyAhead(0.9f);
        // Unlike EnemyAhead, the enemy now faces the player, and the player stands still; the 0.02
        // second wait gives it a frame to grab or dodge.
        enemy.transform.LookAt(Player.transform.position);
        Player.isRun = false;
        Play.Do("wait 0.02");
        return enemy;
    }

    [Fact]
    public void MainPanelChoosesColourHeadwearSoundAndMap()
    {
        string data = Play.Start("play", ads: 1);
        // Stepping back from the first colour wraps to man10, which is locked: the lock image
        // shows and SkinIndex stays 0. Stepping forward returns to the unlocked man1.
        Play.Do("wait 0.1", "send manager setPlayerSkin -1");
        Assert.Equal("man10", PlayerTexture.name);
        Assert.True(Play.Find("Canvas/mainPanel/lockImg").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("SkinIndex"));
        Play.Do("send manager setPlayerSkin 1");
        Assert.Equal("man1", PlayerTexture.name);
        Assert.False(Play.Find("Canvas/mainPanel/lockImg").activeSelf);

        Transform headParent = Play.Find("player/Bip001/headParent").transform;
        // With the toggle on, the same step buttons choose headwear: one step back puts a head_13
        // copy under headParent, and stepping forward leaves none.
        Play.Do("send skinToggle set_isOn true", "send manager setPlayerSkin -1", "wait 0.02");
        Assert.Equal("head_13(Clone)", headParent.GetChild(0).name);
        Play.Do("send manager setPlayerSkin 1", "wait 0.02");
        Assert.Equal(0, headParent.childCount);

        Play.Do("send sound1 SetActive false", "send sound2 SetActive true", "wait 0.02");
        Assert.True(Play.Get<AudioSource>("manager/bgm").mute);
        PlayerPrefs.SetInt("customsNum", 2);
        // The restart reuses the save, so the sound choice is restored and customsNum 2 shows only
        // the third map.
        Play.Start("play", ads: 1, data: data);
        Assert.True(Play.Find("Canvas/mainPanel/sound2").activeSelf);
        Assert.Equal(new[] { false, false, true }, Play.Children(Play.Find("maps").transform).Select(m => m.gameObject.activeSelf));
    }

    [Fact]
    public void StartingCountsDownThenPutsEightEnemiesOnTheMap()
    {
        Play.Start("play", ads: 1);
        Play.Do("wait 0.1", "send manager setPlayerSkin 1", "send manager startGame 0");
        // A locked colour blocks the start: a hint is shown and the main panel stays open.
        Assert.Equal("请先解锁该皮肤", Play.Get<Text>("Canvas/hint/Text").text);
        Assert.True(Play.Find("Canvas/mainPanel").activeSelf);

        Play.Do("send manager setPlayerSkin -1", "send manager startGame 0");
        string counted = Play.Get<Text>("Canvas/TimerLabel").text;
        // The comparison only orders each one-second wait before the label is read, so counted
        // collects 3, 2, 1 and 0.
        for (int i = 0; i < 3; i++) counted += Play.Do("wait 1") == null ? "" : Play.Get<Text>("Canvas/TimerLabel").text;
        Assert.Equal("3210", counted);
        Assert.Empty(Enemies);
        Play.Do("wait 1");
        Assert.True(Play.Find("Canvas/gamePanel").activeSelf);
        Assert.Equal(8, Enemies.Length);
        Assert.Equal(8, Manager._instance.enemyNum);
        Assert.All(Enemies, e =>
        {
            Assert.InRange(e.transform.position.x, -17, 16);
            Assert.NotEqual("", e.nameLabel.text);
            Assert.StartsWith("man", e.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().sharedMaterial.mainTexture.name);
        });

        Vector3 from = Player.transform.position;
        // Holding the stick at 90 for one second moves the player about 3 units along +x.
        Play.Do("stick 90", "wait 1");
        Assert.InRange(Player.transform.position.x - from.x, 2.9f, 3.1f);
        Assert.NotEqual(from, Play.Find("GamePoint").transform.position);
    }

    [Fact]
    public void ATapGrabsAnEnemyAheadAndASecondTapThrowsIt()
    {
        Play.Start("play", ads: 1);
        // This bonus raises the player's hitProbability (11, as checked further down), so the grab
        // below does not depend on the seed.
        Play.Do("wait 0.1", "send manager OnAddLevelClick");
        StartRound();
        EnemyControl enemy = EnemyAhead();
        Play.Do("tap", "wait 0.02");
        Assert.Equal(Player.transform, enemy.transform.parent);
        // While the enemy is held, the player has three children.
        Assert.Equal(3, Player.transform.childCount);
        // The second tap throws the held enemy: it leaves the player and flies upward and forward
        // faster than 5.
        Play.Do("tap", "wait 0.1", "tap", "wait 0.3");
        Assert.NotEqual(Player.transform, enemy.transform.parent);
        Rigidbody body = enemy.GetComponent<Rigidbody>();
        Assert.True(body.velocity.y > 0);
        Assert.True(Vector3.Dot(body.velocity, Player.transform.forward) > 5);
        Play.Do("wait 5");
        // Five seconds after the throw the enemy has been destroyed and the count drops from 8 to
        // 7.
        Assert.True(enemy == null);
        Assert.Equal(7, Manager._instance.enemyNum);
    }

    [Fact]
    public void WithoutTheBonusFourGrabsInFiveSucceed()
    {
        int grabbed = 0;
        for (int seed = 1; seed <= 40; seed++)
        {
            Play.Start("play", seed: seed);
            StartRound();
            EnemyControl enemy = EnemyAhead();
            Play.Do("tap", "wait 0.02");
            if (enemy.transform.parent == Player.transform) grabbed++;
        }
        // Forty seeds at four in five would give 32 grabs; the range 24 to 38 allows for chance.
        Assert.InRange(grabbed, 24, 38);
    }

    [Fact]
    public void AnEnemyAheadGrabsOrDodgesAndThrowsWithinFiveSeconds()
    {
        Play.Start("play");
        StartRound();
        EnemyControl enemy = EnemyMeetsPlayer();
        // When the enemy did not grab, it dodged, which shows as 1 in its enemy3 animator
        // parameter.
        if (Player.transform.parent != enemy.transform)
        {
            Assert.Equal(1, enemy.ani.GetInteger("enemy3"));
            return;
        }
        Assert.True(Play.Find("Canvas/stuggleImg").activeSelf);
        Assert.False(Player.etc.enabled);
        // If the player does not struggle, the enemy throws them within 5.5 seconds, the SDK
        // records the death, and the camera point stops following.
        Play.Do("wait 5.5");
        Assert.NotEqual(enemy.transform, Player.transform.parent);
        Assert.True(SDKManager._instance.isDie);
        Vector3 camera = Play.Find("GamePoint").transform.position;
        Play.Do("wait 0.5");
        Assert.Equal(camera, Play.Find("GamePoint").transform.position);
    }

    [Fact]
    public void EnemiesAlwaysDodgeAnInvinciblePlayer()
    {
        Play.Start("play");
        StartRound();
        // The flag is set after the round starts, so it is in force when the enemy meets the
        // player.
        Player.isInvincible = true;
        EnemyControl enemy = EnemyMeetsPlayer();
        Assert.Null(Player.transform.parent);
        Assert.Equal(1, enemy.ani.GetInteger("enemy3"));
    }

    static EnemyControl GrabbedByAnEnemy()
    {
        // Each try restarts the scene with the next seed from 1 upward, with no upper bound, until
        // an enemy holds the player.
        for (int seed = 1; ; seed++)
        {
            Play.Start("play", seed: seed);
            StartRound();
            EnemyControl enemy = EnemyMeetsPlayer();
            if (Player.transform.parent == enemy.transform) return enemy;
        }
    }

    [Fact]
    public void TappingFillsTheStruggleBarAndBreaksFree()
    {
        EnemyControl enemy = GrabbedByAnEnemy();
        Image bar = Play.Get<Image>("Canvas/stuggleImg");
        // The bar starts at 0.7 and has drained by 0.08 by the time control returns; it is
        // compared to two decimals.
        Assert.Equal(0.7f - 0.08f, bar.fillAmount, 2);
        // Taps at once free the player while it is still being lifted, turned, off the ground.
        for (int i = 0; i < 12 && bar.gameObject.activeSelf; i++) Play.Do("tap", "wait 0.02");
        // The bar hides at once, but the player is released only on the next frame and does not
        // run yet.
        Assert.False(bar.gameObject.activeSelf);
        Play.Do("wait 0.02");
        Assert.NotEqual(enemy.transform, Player.transform.parent);
        Assert.False(Player.isRun);
        // After 1.6 seconds the escape hint shows and running and control come back; half a second
        // later the player is on the ground without a fail panel.
        Play.Do("wait 1.6");
        Assert.Equal("你已逃脱！", Play.Get<Text>("Canvas/hint/Text").text);
        Assert.True(Player.isRun && Player.etc.enabled);
        Play.Do("wait 0.5");
        Assert.Equal(0, Player.transform.position.y, 0.05);
        Assert.False(Play.Find("Canvas/failPanel").activeSelf);
    }

    [Fact]
    public void BreakingFreeReleasesOnlyTheEnemyHoldingThePlayer()
    {
        EnemyControl holder = GrabbedByAnEnemy();
        // The holder goes last among the enemies; of two that come before it each frame, one carries the other.
        Transform enemys = holder.transform.parent;
        // Reattaching the holder to Enemys moves it to the last sibling, so it updates after the
        // carrier and the carried enemy.
        holder.transform.SetParent(null);
        holder.transform.SetParent(enemys);
        EnemyControl carrier = Enemies[0], carried = Enemies[1];
        carried.transform.SetParent(carrier.transform);
        carrier.terget = carried.transform;
        string printed = "";
        // Taps come 0.1 seconds apart here, and the printed output is gathered to check for error
        // lines.
        for (int i = 0; i < 12 && Play.Find("Canvas/stuggleImg").activeSelf; i++) printed += Play.Do("tap", "wait 0.1");
        printed += Play.Do("wait 0.1");
        Assert.NotEqual(holder.transform, Player.transform.parent);
        // Only the holder's terget is cleared; the carrier keeps its carried enemy, both as terget
        // and as child.
        Assert.Null(holder.terget);
        Assert.Equal(carried.transform, carrier.terget);
        Assert.Equal(carrier.transform, carried.transform.parent);
        Assert.DoesNotContain("[error]", printed);
    }

    [Fact]
    public void AnEmptyStruggleBarFailsThePlayer()
    {
        GrabbedByAnEnemy();
        // Without taps, the bar empties within two seconds, the player fails and the bar hides.
        Play.Do("wait 2");
        Assert.True(Player.isFail);
        Assert.False(Play.Find("Canvas/stuggleImg").activeSelf);
    }

    [Fact]
    public void FallsCountEnemiesOffAndFailThePlayer()
    {
        Play.Start("play", ads: 2);
        StartRound();
        EnemyControl[] enemies = Enemies;
        // Enemies dropped to y = -3 are counted off within 0.1 seconds; the result panel waits
        // until the last one falls.
        foreach (EnemyControl e in enemies.Skip(1)) e.transform.position = new Vector3(0, -3, 0);
        Play.Do("wait 0.1");
        Assert.Equal(1, Manager._instance.enemyNum);
        Assert.False(Play.Find("Canvas/resultPanel").activeSelf);
        enemies[0].transform.position = new Vector3(0, -3, 0);
        Play.Do("wait 0.1");
        Assert.True(Play.Find("Canvas/resultPanel").activeSelf);

        Play.Start("play", ads: 2);
        StartRound();
        // A player placed at z = -30 falls: within a second the fail panel replaces the game
        // panel, and with ad policy 2 an ad request is printed.
        Player.transform.position = new Vector3(0, 0, -30);
        string printed = Play.Do("wait 1");
        Assert.True(Play.Find("Canvas/failPanel").activeSelf);
        Assert.False(Play.Find("Canvas/gamePanel").activeSelf);
        Assert.Contains("[activity] ShowAdsGG", printed);
    }

    [Fact]
    public void TheResultMovesToTheNextMapAndOffersALockedColour()
    {
        string data = Play.Start("play", ads: 1);
        StartRound();
        // A result advances customsNum to 1 and offers man2 as a locked colour in the reward
        // panel; claiming it asks for ad 3 and saves the unlock string.
        Play.Do("send manager setResult", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("customsNum"));
        Assert.True(Play.Find("Canvas/resultPanel/jlPanel/showTheContainer").activeSelf);
        Assert.Equal("man2", Play.Get<SkinnedMeshRenderer>("Canvas/resultPanel/jlPanel/showTheContainer/Model/Sphere001").sharedMaterial.mainTexture.name);
        Assert.Contains("[activity] ShowInsertGG1 3", Play.Do("send resultPanel OnFreeGetSkin"));
        Assert.Equal("jj23456789", PlayerPrefs.GetString("textureUnLockStr"));
        // About three seconds later the scene reloads with the second map.
        Assert.Contains("[scene] play", Play.Do("wait 3.1"));
        Assert.True(Play.Find("maps/map2").activeSelf);

        Play.Do("send manager setResult", "wait 0.1", "send manager backClick", "wait 0.1");
        Assert.True(Play.Find("maps/map3").activeSelf);
        // The maps cycle: after the third map the next result returns to map1 and resets
        // customsNum to 0.
        Play.Do("send manager setResult", "wait 0.1", "send manager backClick", "wait 0.1");
        Assert.True(Play.Find("maps/map1").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("customsNum"));
    }

    [Fact]
    public void EscapeDuringARoundOpensTheReturnPanel()
    {
        Play.Start("play");
        StartRound();
        // Escape toggles the return panel, and OnClose also hides it. Returning to the main panel
        // adds one to InRunMainScene and reloads the scene.
        Play.Do("key Escape", "wait 0.02");
        GameObject panel = Play.Find("Canvas/ReturnPanel");
        Assert.True(panel.activeSelf);
        Play.Do("key Escape", "wait 0.02");
        Assert.False(panel.activeSelf);
        Play.Do("key Escape", "wait 0.02", "send ReturnPanel OnClose");
        Assert.False(panel.activeSelf);
        int entries = PlayerPrefs.GetInt("InRunMainScene");
        Play.Do("send ReturnPanel OnReturnMainPanel");
        Assert.Equal(entries + 1, PlayerPrefs.GetInt("InRunMainScene"));
        Assert.Contains("[scene] play", Play.Do("wait 0.02"));
    }

    [Fact]
    public void VideoBonusesGiveInvincibilityAndSureGrabs()
    {
        Play.Start("play", ads: 1);
        Play.Do("wait 0.1");
        // Each bonus button prints its ad request with its own number; the level bonus also sets
        // hitProbability to 11.
        Assert.Contains("[activity] ShowInsertGG1 1", Play.Do("send manager OnWdButtonClick"));
        Assert.Contains("[activity] ShowInsertGG1 2", Play.Do("send manager OnAddLevelClick"));
        Assert.Equal(11, Player.hitProbability);
        StartRound();
        Assert.True(Player.isInvincible);
        Assert.True(Play.Find("player/Bip001/wdEffect").activeSelf);
        // Invincibility and its effect last less than 20 seconds from the start of the round.
        Play.Do("wait 20");
        Assert.False(Player.isInvincible);
        Assert.False(Play.Find("player/Bip001/wdEffect").activeSelf);
    }

    [Fact]
    public void AdTypeSetsTheIntervalAndRewardButtons()
    {
        Play.Start("play", ads: 1);
        // The ad type is requested between 0.48 and 0.52 seconds after start. Type 2 gives a 60
        // second interval and shows the reward start button.
        Assert.DoesNotContain("[activity] getGtp", Play.Do("wait 0.48"));
        Assert.Contains("[activity] getGtp", Play.Do("wait 0.04"));
        Assert.Equal(2, Manager._instance.ggType);
        Assert.Equal(60, SDKManager._instance.adInterval);
        Assert.True(Play.Find("Canvas/mainPanel/jlStartButton").activeSelf);
        // After the timer reset, an ad is not due at 59 seconds but is due at 60, and a banner is
        // printed within the next minute.
        SDKManager._instance.ResetAdShowTimerCall("");
        Play.Do("wait 59");
        Assert.False(SDKManager._instance.IsShowAd());
        Play.Do("wait 1");
        Assert.True(SDKManager._instance.IsShowAd());
        Assert.Contains("[activity] showBanner", Play.Do("wait 60"));

        Play.Start("play", ads: 0);
        // With ads off, no banner appears and the reward start button stays hidden.
        Assert.DoesNotContain("showBanner", Play.Do("wait 0.6"));
        Assert.False(Play.Find("Canvas/mainPanel/jlStartButton").activeSelf);
    }

    [Fact]
    public void TheShakeToggleIsKeptAndGrabsVibrate()
    {
        Play.Start("play", ads: 1);
        // Turning the toggle on vibrates at once. Turning it off saves isShake as 0, so a later
        // sure grab does not vibrate.
        Assert.Contains("[phone] vibrates", Play.Do("wait 0.1", "send mainPanel OnShakeToggle true"));
        Play.Do("send mainPanel OnShakeToggle false");
        Assert.Equal(0, PlayerPrefs.GetInt("isShake"));
        Play.Do("send manager OnAddLevelClick");
        StartRound();
        EnemyAhead();
        Assert.DoesNotContain("[phone] vibrates", Play.Do("tap", "wait 0.02"));
    }
}
