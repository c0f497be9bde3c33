/*
 * Plays the city game in scene MainScene through the host. It covers the start screen with its
 * skin and hat arrows, rounds of about two minutes in which the player Waimai and nine rivals take
 * passers-by as followers, and the results, pause, settings, saving and video rewards. Most tests
 * load the scene and start a round with StartRound. They then move, disable or edit objects
 * directly and let the host run timed commands through Play.Do. Saved state lives in Json.json
 * inside the folder Play.Start returns, and passing that folder back to a later Start reloads it.
 * PasserByAhead and Bump set characters up so that one runs into another.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The City game, scene MainScene, played through the host.</summary>
public class CityTests
{
    /// <summary>
    /// These lookups call Play.Get on every read, so they follow whatever the scene holds at that
    /// moment.
    /// </summary>
    static Player_Control Waimai => Play.Get<Player_Control>("Waimai");
    static GoManager Go => Play.Get<GoManager>("GoManager");
    /// <summary>
    /// playerCapNum is private, so it is read by reflection from the StartPanel instance.
    /// </summary>
    static int PlayerCapNum => (int)typeof(StartPanel).GetField("playerCapNum", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(StartPanel._instance);
    static string Text(string path) => Play.Get<Text>(path).text;

    static EnemyAI_Control Rival(int index) => Play.Find("EnemyList").transform.GetChild(index).GetComponent<EnemyAI_Control>();

    /// <summary>
    /// 0.7 s after the start button the round is under way: the start panel is gone by 0.5 s and
    /// the playing panel appears before 0.7 s.
    /// </summary>
    static void StartRound() => Play.Do("wait 0.1", "send StartPanel OnStartGameButton", "wait 0.7");

    /// <summary>A free passer-by put just ahead of Waimai, walking the same way.</summary>
    static Pedestrian_Control PasserByAhead(float distance = 1.3f)
    {
        // The first passer-by is put 1.3 ahead along Waimai's facing, close enough for the two to
        // meet without any steering.
        Pedestrian_Control p = Play.Find("PedestrianList").transform.GetChild(0).GetComponent<Pedestrian_Control>();
        p.transform.position = Waimai.transform.position + Waimai.transform.forward * distance;
        p.transform.rotation = Waimai.transform.rotation;
        return p;
    }

    [Fact]
    public void StartScreenNamesThePlayerAndSkinArrowsWrap()
    {
        // The player's name is taken from the rivals' name list, shown on the start screen and
        // written to the save file.
        string data = Play.Start("MainScene", ads: 1);
        Play.Do("wait 0.1");
        Assert.Contains(AllManager.playerName, AllManager.enemyNameArray);
        Assert.Equal(AllManager.playerName, Text("Canvas/StartPanel/nameText"));
        Assert.Equal(AllManager.playerName, LitJson.JsonMapper.ToObject<Save>(File.ReadAllText(Path.Combine(data, "Json.json"))).save_playerName);
        Assert.Equal("0", Text("Canvas/StartPanel/topScoreLabel"));

        // Skin arrows wrap. Left from 1 gives 10, which is locked when ads are on, and right from
        // 10 gives back 1, which is open.
        Play.Do("send StartPanel OnLeftSelectColorButton");
        Assert.Equal(10, PlayerCapNum);
        Assert.StartsWith("Skin10", Play.Get<SkinnedMeshRenderer>("Waimai/Body").sharedMaterial.name);
        Assert.True(Play.Find("Canvas/StartPanel/lockimg").activeSelf);
        Play.Do("send StartPanel OnRightSelectColorButton");
        Assert.Equal(1, PlayerCapNum);
        Assert.False(Play.Find("Canvas/StartPanel/lockimg").activeSelf);

        // Hats wrap 1..10 like skins: every hat the arrows reach has its lock.
        Play.Do("send colorToggle set_isOn false", "send StartPanel OnLeftSelectColorButton");
        Assert.Equal(10, PlayerCapNum);
        Play.Do("send StartPanel OnRightSelectColorButton");
        Assert.Equal(1, PlayerCapNum);
        // Thirteen right steps from hat 1 go once round the ten and three more: 1 + 13 = 14, less
        // 10, gives 4. None of the steps prints an error.
        Assert.DoesNotContain("[error]", Play.Do(Enumerable.Repeat("send StartPanel OnRightSelectColorButton", 13).ToArray()));
        Assert.Equal(4, PlayerCapNum);
    }

    [Fact]
    public void WithoutAdsEverySkinIsUnlocked()
    {
        Play.Start("MainScene", ads: 0);
        // With ads off, skin 10 shows no lock. The saved SkinMaterIndex is the arrow number less
        // one, so 10 gives 9.
        Play.Do("wait 0.1", "send StartPanel OnLeftSelectColorButton");
        Assert.False(Play.Find("Canvas/StartPanel/lockimg").activeSelf);
        Assert.Equal(9, PlayerPrefs.GetInt("SkinMaterIndex"));
    }

    [Fact]
    public void StartingARoundShowsTheClockRivalsAndRuns()
    {
        Play.Start("MainScene", ads: 1);
        // Starting on a locked skin shows the hint and keeps the start screen up.
        Play.Do("wait 0.1", "send StartPanel OnLeftSelectColorButton", "send StartPanel OnStartGameButton");
        Assert.Equal("该道具还未解锁！", Text("Canvas/hint/Text"));
        Assert.True(Play.Find("Canvas/StartPanel").activeSelf);

        // Back on skin 1 the round starts. The start panel is gone by 0.5 s, the playing panel
        // appears in the next 0.2 s, and nine rivals are active.
        Play.Do("send StartPanel OnRightSelectColorButton", "send StartPanel OnStartGameButton", "wait 0.5");
        Assert.False(Play.Find("Canvas/StartPanel").activeSelf);
        Assert.False(Play.Find("Canvas/PlayingPanel").activeSelf);
        Play.Do("wait 0.2");
        Assert.True(Play.Find("Canvas/PlayingPanel").activeSelf);
        Assert.Equal(9, Play.Children(Play.Find("EnemyList").transform).Count(t => t.gameObject.activeInHierarchy && t.GetComponent<EnemyAI_Control>() != null));
        Play.Do("wait 0.4");
        // The clock shows minutes, tens of seconds and ones of seconds in three labels, joined
        // here as m:ss.
        Assert.Equal("1:59", Text("Canvas/Timer/Minute") + ":" + Text("Canvas/Timer/SecondTens") + Text("Canvas/Timer/SecondOnes"));

        Vector3 from = Waimai.transform.position;
        // A stick at 90 degrees runs along +x at about 6 units a second with no drift in z. Three
        // seconds later the clock reads three seconds lower.
        Play.Do("stick 90", "wait 1");
        Vector3 moved = Waimai.transform.position - from;
        Assert.InRange(moved.x, 5.8f, 6.1f);
        Assert.InRange(moved.z, -0.2f, 0.2f);
        Play.Do("wait 2");
        Assert.Equal("1:56", Text("Canvas/Timer/Minute") + ":" + Text("Canvas/Timer/SecondTens") + Text("Canvas/Timer/SecondOnes"));
    }

    [Fact]
    public void PassersByComeInFourBatchesThenRefill()
    {
        Play.Start("MainScene");
        Transform list = Play.Find("PedestrianList").transform;
        // Each batch spawns one passer-by per spawn point in mayPointList.
        int points = Go.mayPointList.Count;
        // Batches arrive at the start, after 4 s and by 12 s, four in all with about 140 people,
        // and then stop.
        Play.Do("wait 0.1");
        Assert.Equal(points, list.childCount);
        Play.Do("wait 4");
        Assert.Equal(2 * points, list.childCount);
        Play.Do("wait 8");
        Assert.Equal(4 * points, list.childCount);
        Assert.InRange(list.childCount, 135, 145);
        Play.Do("wait 3.5");
        Assert.Equal(4 * points, list.childCount);
        // Removing five brings back a whole batch, not five: 4p - 5 + p = 5p - 5.
        for (int i = 0; i < 5; i++) Object.Destroy(list.GetChild(i).gameObject);
        Play.Do("wait 0.5");
        Assert.Equal(5 * points - 5, list.childCount);
    }

    [Fact]
    public void NineDistinctRivalsRoamAndTakePassersBy()
    {
        Play.Start("MainScene");
        StartRound();
        // Children without an EnemyAI_Control are left out.
        EnemyAI_Control[] rivals = Play.Children(Play.Find("EnemyList").transform).Select(t => t.GetComponent<EnemyAI_Control>()).Where(e => e != null).ToArray();
        Assert.Equal(9, rivals.Length);
        // Rivals get nine distinct names, none of them the player's, nine distinct start points,
        // and the character types 2 to 10, one each.
        Assert.Equal(9, rivals.Select(r => r.enemyName).Distinct().Count());
        Assert.DoesNotContain(AllManager.playerName, rivals.Select(r => r.enemyName));
        Assert.Equal(9, rivals.Select(r => r.transform.position.ToString()).Distinct().Count());
        Assert.Equal(Enumerable.Range(2, 9), rivals.Select(r => (int)r.characterType).OrderBy(t => t));
        Vector3[] at = rivals.Select(r => r.transform.position).ToArray();
        // Within 15 s every rival has moved, and together they have taken more than nine
        // passers-by.
        Play.Do("wait 15");
        Assert.All(rivals.Zip(at), p => Assert.NotEqual(p.Second, p.First.transform.position));
        Assert.True(rivals.Sum(r => r.takeCount) > 9);
    }

    [Fact]
    public void RunningIntoAPasserByMakesItFollow()
    {
        Play.Start("MainScene");
        StartRound();
        Pedestrian_Control p = PasserByAhead();
        // Within 0.2 s the passer-by is taken: it follows Waimai, moves under childsStore, and
        // gets the crown and the effect. The count, 1 for the player alone, becomes 2 on both
        // labels, and the take plays a sound and shakes the device.
        string printed = Play.Do("wait 0.2");
        Assert.Equal(Waimai.transform, p.lead_Transform);
        Assert.Equal(Waimai.childsStore, p.transform.parent);
        Assert.Equal(2, Waimai.takeCount);
        Assert.Equal("2", Waimai.takeCountLabel.text);
        Assert.Equal("2", Text("Canvas/PlayingPanel/RankPanel/this/rankCount"));
        Assert.True(p.transform.Find("Armature/Hips/Spine/Neck/Crown").gameObject.activeSelf);
        Assert.NotNull(p.transform.Find("CharacterEffect(Clone)"));
        Assert.NotNull(GameObject.Find("InfectMusic(Clone)"));
        Assert.Contains("[activity] DeviceShake", printed);

        // After its half-second pause, the follower takes a passer-by it touches.
        Play.Do("wait 0.6");
        Pedestrian_Control q = Play.Find("PedestrianList").transform.GetChild(0).GetComponent<Pedestrian_Control>();
        // A second passer-by is put 1.1 ahead of the follower, facing the same way, and after a
        // frame the follower is pushed 0.3 into it. The one it takes joins Waimai, not the
        // follower, raising the count to 3.
        q.transform.position = p.transform.position + p.transform.forward * 1.1f;
        q.transform.rotation = p.transform.rotation;
        Play.Do("wait 0.02");
        p.GetComponent<CharacterController>().Move(p.transform.forward * 0.3f);
        Assert.Equal(Waimai.transform, q.lead_Transform);
        Assert.Equal(3, Waimai.takeCount);
    }

    [Fact]
    public void WithVibrationOffTakingPeopleDoesNotShake()
    {
        Play.Start("MainScene");
        StartRound();
        // Vibration is switched off before the take, and the take itself still happens.
        Play.Do("send SettingPanel OnShakeToggle false");
        Pedestrian_Control p = PasserByAhead();
        Assert.DoesNotContain("DeviceShake", Play.Do("wait 0.2"));
        Assert.Equal(Waimai.transform, p.lead_Transform);
    }

    [Fact]
    public void RankingListsRunnersByCount()
    {
        Play.Start("MainScene");
        StartRound();
        EnemyAI_Control rival = Rival(3);
        // Giving one rival 7 and sorting puts it on top. The player's own row shows its place in
        // playerList counting from 1, and its count of 1.
        rival.takeCount = 7;
        Go.TakeCountSort();
        Assert.Equal(rival.enemyName, Text("Canvas/PlayingPanel/RankPanel/Rank1/name"));
        Assert.Equal("7", Text("Canvas/PlayingPanel/RankPanel/Rank1/rankCount"));
        Assert.Equal(Go.playerList.IndexOf(Waimai.transform) + 1, int.Parse(Text("Canvas/PlayingPanel/RankPanel/this/ranking")));
        Assert.Equal("1", Text("Canvas/PlayingPanel/RankPanel/this/rankCount"));
    }

    [Fact]
    public void TimeOutShowsTheResultsAndContinueLoadsTheCityAgain()
    {
        string data = Play.Start("MainScene");
        StartRound();
        // The player ends with 3, which becomes the saved top score, and rival 0 is marked as out
        // of play.
        Waimai.takeCount = 3;
        Rival(0).isEnemyBeing = false;
        // The round is not over at 119 s but is over by 120.5 s after StartRound.
        Play.Do("wait 119");
        Assert.False(Play.Find("Canvas/GameOverPanel").activeSelf);
        Play.Do("wait 1.5");
        Assert.True(Play.Find("Canvas/GameOverPanel").activeSelf);
        Assert.False(Play.Find("Canvas/PlayingPanel").activeSelf);
        Assert.Equal(3, AllManager.topScore);
        Assert.Contains("\"save_topScore\":3", File.ReadAllText(Path.Combine(data, "Json.json")));
        Assert.NotNull(GameObject.Find("GameWinMusic(Clone)"));
        Transform items = Play.Find("Canvas/GameOverPanel/Items").transform;
        // Result rows follow playerList order, so the player's row number is its place there plus
        // one.
        int row = Go.playerList.IndexOf(Waimai.transform) + 1;
        Image mine = items.Find($"Row{row}/Itme{row}").GetComponent<Image>();
        Assert.Equal("PlayerItem", mine.sprite?.name);
        Assert.Equal(AllManager.playerName, mine.transform.Find("name").GetComponent<Text>().text);
        // Rows 1 to 10 cover the player and the nine rivals. The dead mark shows exactly for
        // rivals whose isEnemyBeing is false.
        for (int i = 1; i <= 10; i++)
        {
            EnemyAI_Control rival = Go.playerList[i - 1].GetComponent<EnemyAI_Control>();
            Assert.Equal(rival != null && !rival.isEnemyBeing, items.Find($"Row{i}/Itme{i}/dieImg").gameObject.activeSelf);
        }
        // Continue reloads the city on its start screen.
        Play.Do("send GameOverPanel OnCotinueButton", "wait 0.1");
        Assert.True(Play.Find("Canvas/StartPanel").activeSelf);
    }

    [Fact]
    public void ABiggerRivalTakesTheLonePlayer()
    {
        Play.Start("MainScene");
        StartRound();
        EnemyAI_Control rival = Rival(0);
        // A rival of 4 is set 1.2 to the side of the lone player, who counts 1, facing the player,
        // and is pushed 0.5 into it.
        rival.takeCount = 4;
        rival.transform.position = Waimai.transform.position + new Vector3(1.2f, 0, 0);
        rival.transform.LookAt(Waimai.transform.position);
        rival.GetComponent<CharacterController>().Move(rival.transform.forward * 0.5f);
        // The player is taken at once: its control stops, and the defeat panel names the rival.
        Assert.False(Waimai.enabled);
        Assert.True(Play.Find("Canvas/GameBedPanel").activeSelf);
        Assert.Equal("你被“" + rival.enemyName + "”除草了", Text("Canvas/GameBedPanel/overMsgLabel"));
        // Continue gives a working player again; it is looked up anew rather than through the old
        // reference.
        Play.Do("wait 0.1", "send GameBedPanel OnContinueButton", "wait 0.1");
        Assert.True(Play.Find("Waimai").GetComponent<Player_Control>().enabled);
        Assert.False(Play.Find("Canvas/GameBedPanel").activeSelf);
    }

    [Fact]
    public void EscapePausesAndASecondEscapeLeaves()
    {
        Play.Start("MainScene");
        StartRound();
        // In a round, the first Escape opens the pause panel and cancel closes it. OK returns to
        // the start screen, and Escape there loads the launcher play1.
        Play.Do("key Escape", "wait 0.1");
        Assert.True(Play.Find("Canvas/EscPanel").activeSelf);
        Play.Do("send EscPanel OnCancelButton");
        Assert.False(Play.Find("Canvas/EscPanel").activeSelf);
        Play.Do("key Escape", "wait 0.1", "send EscPanel OnOkButton", "wait 0.1");
        Assert.True(Play.Find("Canvas/StartPanel").activeSelf);
        Assert.Contains("[scene] play1", Play.Do("key Escape", "wait 0.1"));
        Play.Start("MainScene");
        StartRound();
        // From a fresh round, two Escapes in a row also reach play1.
        Assert.Contains("[scene] play1", Play.Do("key Escape", "wait 0.1", "key Escape", "wait 0.1"));
    }

    [Fact]
    public void SettingsSwitchMusicAndVibrationAndSaveThem()
    {
        string data = Play.Start("MainScene");
        Play.Do("wait 0.1", "send StartPanel OnSettingButton", "wait 0.1");
        Assert.True(Play.Find("Canvas/SettingPanel").activeSelf);
        AudioSource music = Play.Get<AudioSource>("AudioManager");
        Assert.True(music.isPlaying);
        // Switching audio off stops the music at once. Switching vibration off then on vibrates
        // the phone, and both choices go straight to the save file.
        Play.Do("send audioToggle set_isOn false");
        Assert.False(music.isPlaying);
        Assert.Contains("[phone] vibrates", Play.Do("send ShakeToggle set_isOn false", "send ShakeToggle set_isOn true"));
        string json = File.ReadAllText(Path.Combine(data, "Json.json"));
        Assert.Contains("\"save_isAudio\":false", json);
        Assert.Contains("\"save_isShake\":true", json);
        Play.Do("send SettingPanel OnColsePanelButton");
        Assert.False(Play.Find("Canvas/SettingPanel").activeSelf);
        // Reloading from the same folder keeps the music off.
        Play.Start("MainScene", data: data);
        Play.Do("wait 0.1");
        Assert.False(Play.Get<AudioSource>("AudioManager").isPlaying);
    }

    [Fact]
    public void SavedDataComesBackAndANewDayResetsTheHatCount()
    {
        string data = Play.Start("MainScene");
        Play.Do("wait 0.1");
        // Values set directly and written with SaveJson come back on the next load from the same
        // folder.
        AllManager.topScore = 42;
        AllManager.capGetCount = 2;
        AllManager.isShake = false;
        Go.SaveJson();
        Play.Start("MainScene", data: data);
        Assert.Equal(42, AllManager.topScore);
        Assert.Equal(2, AllManager.capGetCount);
        Assert.False(AllManager.isShake);

        string file = Path.Combine(data, "Json.json");
        // save_day holds whole days since DateTime.MinValue. Writing 0 there makes the load see an
        // earlier day, which resets the hat count to 0 and writes today's number back.
        File.WriteAllText(file, File.ReadAllText(file).Replace($"\"save_day\":{(System.DateTime.Today - System.DateTime.MinValue).Days}", "\"save_day\":0"));
        Play.Start("MainScene", data: data);
        Assert.Equal(0, AllManager.capGetCount);
        Assert.Contains($"\"save_day\":{(System.DateTime.Today - System.DateTime.MinValue).Days}", File.ReadAllText(file));
    }

    [Fact]
    public void AVideoUnlocksAHatAfterARoundTwiceADay()
    {
        Play.Start("MainScene", ads: 1);
        Play.Do("wait 0.1", "send StartPanel OnRightSelectColorButton");
        // Before any round is played, the hat video is refused with a hint.
        Play.Do("send GoManager OnUnlockingCapButtonClick");
        Assert.Equal("完成一局游戏后才能领取！", Text("Canvas/hint/Text"));

        for (int day = 1; day <= 2; day++)
        {
            // isGetCap is set by hand, and each try plays video 5 and unlocks the hat on show. The
            // first try unlocks hat 2 (index 1); the arrow then moves on, and the second try
            // unlocks hat 3 (index 2).
            AllManager.isGetCap = true;
            string printed = Play.Do("send GoManager OnUnlockingCapButtonClick");
            Assert.Contains("[activity] ShowInsertGG1 5", printed);
            Assert.False(AllManager.capLockList[1 + day - 1]);
            Assert.Equal(day, AllManager.capGetCount);
            Assert.Equal(day, PlayerPrefs.GetInt("SkinMaterIndex"));
            Assert.False(Play.Find("Canvas/StartPanel/lockimg").activeSelf);
            Play.Do("send StartPanel OnRightSelectColorButton");
        }
        // A third try plays no video and shows the daily-limit hint, so two hats can be unlocked a
        // day.
        Play.Do("wait 3.1");
        AllManager.isGetCap = true;
        Assert.DoesNotContain("ShowInsertGG1", Play.Do("send GoManager OnUnlockingCapButtonClick"));
        Assert.Equal("今日领取次数已上限，明天再来吧！", Text("Canvas/hint/Text"));
    }

    [Fact]
    public void AVideoAddsTenFollowersOnce()
    {
        Play.Start("MainScene", ads: 1);
        Play.Do("wait 0.1");
        // Video 4 gives the player ten followers at once: count 1 + 10 = 11, ten children under
        // childsStore, and the ad button hidden.
        Assert.Contains("[activity] ShowInsertGG1 4", Play.Do("send GoManager OnAdButton", "wait 0.1"));
        Assert.Equal(11, Waimai.takeCount);
        Assert.Equal(10, Waimai.childsStore.childCount);
        Assert.False(Play.Find("Canvas/StartPanel/AdButton").activeSelf);
        // A second reward call adds nothing.
        Go.AddPedestrianCall("");
        Assert.Equal(11, Waimai.takeCount);
        // After 3 s of running, every follower is still within 8 units of the player.
        Play.Do("send StartPanel OnStartGameButton", "stick 90", "wait 3");
        Assert.All(Play.Children(Waimai.childsStore),
            f => Assert.InRange(Vector3.Distance(f.position, Waimai.transform.position), 0f, 8f));
    }

    [Fact]
    public void BonusFollowersRunAmongTakenOnesWithoutErrors()
    {
        Play.Start("MainScene", ads: 1, seed: 7);
        Play.Do("wait 0.1", "send GoManager OnAdButton");
        StartRound();
        // Twenty seconds of running with the bonus followers print no error and take more people
        // on top of the eleven.
        Assert.DoesNotContain("[error]", Play.Do("stick 45", "wait 10", "stick 90", "wait 10"));
        Assert.True(Waimai.takeCount > 11);
    }

    [Fact]
    public void ThePlayerSlidesAroundARivalAndRunsThroughItsOwnFollowers()
    {
        Play.Start("MainScene");
        StartRound();
        EnemyAI_Control rival = Rival(0);
        // The rival's pathfinding is off, so it stands still 1.5 to the right and 0.3 ahead of the
        // player.
        rival.GetComponent<Pathfinding.AIPath>().enabled = false;
        // With equal counts of 2 neither takes the other. The player slides past, more than 4
        // along x in a second, and the rival is not pushed.
        rival.takeCount = Waimai.takeCount = 2;
        Vector3 from = Waimai.transform.position;
        rival.transform.position = from + new Vector3(1.5f, 0, 0.3f);
        Play.Do("stick 90", "wait 1");
        Assert.True(Waimai.transform.position.x - from.x > 4);
        Assert.Equal(from + new Vector3(1.5f, 0, 0.3f), rival.transform.position);

        // The player's own follower, put 1.2 ahead in its way, does not stop it: the player covers
        // more than 2.5 in half a second.
        Pedestrian_Control follower = PasserByAhead();
        Play.Do("wait 0.2");
        Assert.Equal(Waimai.transform, follower.lead_Transform);
        follower.transform.position = Waimai.transform.position + Waimai.transform.forward * 1.2f;
        from = Waimai.transform.position;
        Play.Do("wait 0.5");
        Assert.True(Vector3.Distance(from, Waimai.transform.position) > 2.5f);
    }

    [Fact]
    public void CameraFollowsAndBuildingsInTheWayTurnSeeThrough()
    {
        Play.Start("MainScene");
        StartRound();
        // The building at z -5 starts with the see-through material DoubleLucency and has its own
        // material back after a second of play.
        MeshRenderer building = Engine.AllObjects(true).First(g => g.name == "Building" && g.transform.position.z == -5).GetComponent<MeshRenderer>();
        Assert.Equal("DoubleLucency", building.sharedMaterial.name);
        Transform point = Play.Find("CameraPoint").transform;
        Play.Do("wait 1");
        Assert.Equal("Building", building.sharedMaterial.name);
        // The camera point sits on the player at first. Once the player has 25 taken, the point is
        // raised 2 and drawn back 2.
        Assert.Equal(Waimai.transform.position, point.position);
        Waimai.takeCount = 25;
        Play.Do("wait 0.1");
        Assert.Equal(Waimai.transform.position + new Vector3(0, 2, -2), point.position);
    }

    [Fact]
    public void PassersByWanderAndTurnAwayFromWalls()
    {
        Play.Start("MainScene");
        Play.Do("wait 0.1");
        Pedestrian_Control p = Play.Find("PedestrianList").transform.GetChild(0).GetComponent<Pedestrian_Control>();
        Vector3 from = p.transform.position;
        Play.Do("wait 1");
        // A passer-by walks about 3 units a second.
        Assert.InRange(Vector3.Distance(from, p.transform.position), 2.5f, 3.1f);

        // Put at z 57.6 facing +z, the passer-by either reports blocked on left, right and front
        // or has already begun a random turn. A frame later it is turning, and its yaw changes
        // within 0.3 s.
        p.transform.position = new Vector3(0, 0, 57.6f);
        p.transform.rotation = Quaternion.Euler(0, 0, 0);
        Play.Do("wait 0.1");
        Assert.True(p.isLeft && p.isRight && p.isCollider || p.isRandomTimeRotate);
        Play.Do("wait 0.1");
        Assert.True(p.isRandomTimeRotate);
        float yaw = p.transform.eulerAngles.y;
        Play.Do("wait 0.3");
        Assert.NotEqual(yaw, p.transform.eulerAngles.y);
    }

    [Fact]
    public void SoundsPlayWhenSoundIsOn()
    {
        Play.Start("MainScene");
        Play.Do("wait 0.1");
        // The music plays from the start. A button press spawns a click-sound object that plays
        // and is gone within 1.1 s.
        Assert.True(Play.Get<AudioSource>("AudioManager").isPlaying);
        Play.Do("send StartPanel OnSettingButton");
        GameObject click = GameObject.Find("ButtonMusic(Clone)");
        Assert.True(click.GetComponent<AudioSource>().isPlaying);
        Play.Do("wait 1.1");
        Assert.True(click == null);
        // With audio off, no click object is made.
        Play.Do("send SettingPanel OnAudioToggle false", "wait 1.1", "send SettingPanel OnColsePanelButton");
        Assert.Null(GameObject.Find("ButtonMusic(Clone)"));
    }

    /// <summary>Puts mover just behind target, facing it, and moves it into target.</summary>
    static void Bump(Transform mover, Transform target)
    {
        // The mover is put 1.1 behind along -x and faces the target.
        mover.position = target.position - new Vector3(1.1f, 0, 0);
        mover.LookAt(target.position);
        // The frame lets scripts run, and they can move either character. The mover is therefore
        // placed and turned again, so the 0.3 push closes the gap to 0.8.
        Play.Do("wait 0.02");
        mover.position = target.position - new Vector3(1.1f, 0, 0);
        mover.LookAt(target.position);
        mover.GetComponent<CharacterController>().Move(mover.forward * 0.3f);
    }

    [Fact]
    public void WhereGroupsMeetTheBiggerOneTakes()
    {
        Play.Start("MainScene");
        StartRound();
        EnemyAI_Control[] rivals = Play.Children(Play.Find("EnemyList").transform).Select(t => t.GetComponent<EnemyAI_Control>()).ToArray();
        // All rivals' pathfinding is off, so only the bumps move them.
        foreach (EnemyAI_Control r in rivals) r.GetComponent<Pathfinding.AIPath>().enabled = false;

        // A lone rival run into by a bigger player joins the player.
        Waimai.takeCount = 3;
        Bump(Waimai.transform, rivals[0].transform);
        // The taken rival's own AI stops, and its Pedestrian_Control follows the player.
        Assert.False(rivals[0].enabled);
        Assert.Equal(Waimai.transform, rivals[0].GetComponent<Pedestrian_Control>().lead_Transform);

        // A rival of 1 against a rival of 2: the smaller leader is taken.
        rivals[2].takeCount = 2;
        Bump(rivals[2].transform, rivals[1].transform);
        Assert.False(rivals[1].enabled);
        Assert.Equal(rivals[2].transform, rivals[1].GetComponent<Pedestrian_Control>().lead_Transform);

        // Followers of two rivals: the follower of the smaller group changes side.
        Pedestrian_Control small = Play.Find("PedestrianList").transform.GetChild(0).GetComponent<Pedestrian_Control>();
        Pedestrian_Control big = Play.Find("PedestrianList").transform.GetChild(1).GetComponent<Pedestrian_Control>();
        // Each passer-by is made to follow a different rival, with that rival's material and
        // character type.
        small.SetFollow(small, rivals[3].EnemyMaterial, rivals[3].characterType, rivals[3].transform);
        big.SetFollow(big, rivals[4].EnemyMaterial, rivals[4].characterType, rivals[4].transform);
        rivals[4].takeCount = 5;
        // The 0.6 s wait lets the new followers' pause run out before they can take anyone.
        Play.Do("wait 0.6");
        Bump(big.transform, small.transform);
        // The follower of rivals[4], whose group counts 5, takes the follower of rivals[3]'s
        // smaller group.
        Assert.Equal(rivals[4].transform, small.lead_Transform);
    }
}
