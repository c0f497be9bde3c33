/*
 * Builds the city game mode. Assets registers the shared materials, the pedestrian and enemy
 * prefabs, the effect, hint and sound objects in Resources. Build lays out a walled 120 by 120
 * ground with buildings, the UI canvas and its panels, the player with ten hidden followers, the
 * spawn points and the camera, and it wires each component's fields to the objects it needs.
 * Building loads its material through Resources.Load, so Assets has to have run before Build;
 * Scenes.Register hands Assets to Engine.Build for that.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景 MainScene：城市玩法（两分钟内在城市里聚集人群）
/// </summary>
public static class CityScene
{
    /// <summary>
    /// Each call makes a new material, so every prefab and every skin gets its own instance.
    /// </summary>
    static Material Mat(string name, Color color) => new Material(name) { color = color };

    /// <summary>预制体与材质，放进 Resources</summary>
    public static void Assets()
    {
        Resources.Add("Material/Building", Mat("Building", new Color(0.6f, 0.6f, 0.6f)));
        Resources.Add("Material/Wall", Mat("Wall", new Color(0.4f, 0.4f, 0.4f)));

        // 路人
        GameObject ped = Scenes.Obj("Pedestrian1", tag: "Pedestrian");
        Pedestrian_Control pc = ped.AddComponent<Pedestrian_Control>();
        pc.character = Scenes.Body(ped.transform, Mat("Pedestrian", Color.white)).transform;
        // Each line reassigns bone, which builds the chain Armature, Hips, Spine, Neck. LeftArm
        // and RightArm hang off Spine, while Head and the hidden Crown hang off Neck.
        Transform bone = Scenes.Obj("Armature", ped.transform).transform;
        bone = Scenes.Obj("Hips", bone).transform;
        bone = Scenes.Obj("Spine", bone).transform;
        Scenes.Obj("LeftArm", bone);
        Scenes.Obj("RightArm", bone);
        bone = Scenes.Obj("Neck", bone).transform;
        pc.head = Scenes.Obj("Head", bone).transform;
        Scenes.Obj("Crown", bone, active: false);
        Character(ped);
        // The two trigger sensors sit at x +0.7 and -0.7, each 1.2 ahead of the pedestrian.
        Sensor(pc, "Detection_Right", 0.7f);
        Sensor(pc, "Detection_Left", -0.7f);
        Resources.Add("Pedestrian1", ped);

        // 敌人
        GameObject enemy = Scenes.Obj("Enemy1", tag: "Enemy");
        EnemyAI_Control ec = enemy.AddComponent<EnemyAI_Control>();
        ec.character = Scenes.Body(enemy.transform, Mat("Enemy", Color.white)).transform;
        ec.head = Scenes.Obj("Head", enemy.transform, new Vector3(0, 2, 0)).transform;
        Scenes.Obj("Arrow", ec.head);
        Transform canvas = Scenes.Obj("Canvas", enemy.transform, new Vector3(0, 2.5f, 0)).transform;
        ec.nameLabel = Scenes.Label("name", canvas);
        ec.takeCountLabel = Scenes.Label("takeCount", canvas, "1");
        enemy.AddComponent<AIPath>();
        enemy.AddComponent<Seeker>();
        Character(enemy);
        // The enemy also carries a disabled Pedestrian_Control that shares its body and head
        // transforms.
        Pedestrian_Control epc = enemy.AddComponent<Pedestrian_Control>();
        epc.character = ec.character;
        epc.head = ec.head;
        epc.enabled = false;
        Resources.Add("Enemy1", enemy);

        Resources.Add("CharacterEffect", Scenes.Obj("CharacterEffect"));
        GameObject hint = Scenes.Obj("hint");
        Scenes.Label("Text", hint.transform);
        Resources.Add("hint", hint);
        // Each sound is a separate object with an AudioSource set to play on awake, stored as
        // Audio/NAME.
        foreach (string sound in new[] { "ButtonMusic", "InfectMusic", "GameWinMusic" })
        {
            AudioSource source = Scenes.Add<AudioSource>(sound);
            source.playOnAwake = true;
            Resources.Add("Audio/" + sound, source.gameObject);
        }
    }

    /// <summary>
    /// Gives a character a CharacterController with its center raised to y 1, plus an Animator.
    /// </summary>
    static void Character(GameObject go)
    {
        CharacterController cc = go.AddComponent<CharacterController>();
        cc.center = new Vector3(0, 1, 0);
        go.AddComponent<Animator>();
    }

    static void Sensor(Pedestrian_Control pc, string name, float x)
    {
        // The sensor is a child of the pedestrian at height 1, and its 0.6 by 1 by 1.4 trigger box
        // reports back to pc.
        GameObject sensor = Scenes.Obj(name, pc.transform, new Vector3(x, 1, 1.2f));
        BoxCollider box = sensor.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.6f, 1, 1.4f);
        sensor.AddComponent<Detection>().pedestrian_Control = pc;
    }

    /// <summary>
    /// Buildings are tagged "Build". Their material comes from Resources under "Material/" plus the
    /// given name, so it must already have been added.
    /// </summary>
    static void Building(string name, Vector3 position, Vector3 size, string material)
    {
        GameObject go = Scenes.Obj(name, position: position, tag: "Build");
        go.AddComponent<BoxCollider>().size = size;
        go.AddComponent<MeshRenderer>().material = Resources.Load<Material>("Material/" + material);
    }

    public static void Build()
    {
        // The ads object is named AdsManager, the name that Android.Activity looks up to deliver
        // its answers.
        Scenes.Ads();
        AudioSource music = Scenes.Add<AudioSource>("AudioManager");
        music.gameObject.AddComponent<AudioManager>();
        UIManager ui = Scenes.Add<UIManager>("UIManager");

        // 地面、围墙、建筑
        Scenes.Obj("Ground", position: new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(120, 1, 120);
        // The four walls sit at plus and minus 60 on z and x and enclose the ground. Each is 10
        // high and centered at y 5, so its base rests at 0.
        Building("CubeWall", new Vector3(0, 5, 60), new Vector3(120, 10, 1), "Wall");
        Building("CubeWall", new Vector3(0, 5, -60), new Vector3(120, 10, 1), "Wall");
        Building("CubeWall", new Vector3(60, 5, 0), new Vector3(1, 10, 120), "Wall");
        Building("CubeWall", new Vector3(-60, 5, 0), new Vector3(1, 10, 120), "Wall");
        Building("Building", new Vector3(0, 4, -5), new Vector3(6, 8, 2), "Building");
        // Six blocks at x plus or minus 22 and z -17, 17 and 33, each 8 by 10 by 8.
        foreach (float x in new[] { -22f, 22f })
            foreach (float z in new[] { -17f, 17f, 33f })
                Building("Building", new Vector3(x, 5, z), new Vector3(8, 10, 8), "Building");

        // 画布
        Transform canvas = Scenes.Obj("Canvas").transform;
        Transform playing = Scenes.Obj("PlayingPanel", canvas, active: false).transform;
        Transform rank = Scenes.Add<RankPanel>("RankPanel", playing).transform;
        // The ranking has five rows with rankCount and name labels, plus a "this" row with an
        // extra ranking label.
        for (int i = 1; i <= 5; i++)
        {
            Transform row = Scenes.Obj("Rank" + i, rank).transform;
            Scenes.Label("rankCount", row);
            Scenes.Label("name", row);
        }
        Transform self = Scenes.Obj("this", rank).transform;
        Scenes.Label("ranking", self);
        Scenes.Label("rankCount", self);
        Scenes.Label("name", self);

        ui.playingPanel = playing.gameObject;
        ui.timer = Scenes.Obj("Timer", canvas, active: false);
        // The timer's three labels start at "2", "0" and "0".
        ui.timeMinute_Text = Scenes.Label("Minute", ui.timer.transform, "2");
        ui.timeSScond_Text = Scenes.Label("SecondTens", ui.timer.transform, "0");
        ui.timeSecond_Text = Scenes.Label("SecondOnes", ui.timer.transform, "0");

        GameOverPanel over = Scenes.Add<GameOverPanel>("GameOverPanel", canvas, active: false);
        ui.gameOverPanel = over.gameObject;
        over.itemSprite = new Sprite("PlayerItem");
        over.items = Scenes.Obj("Items", over.transform).transform;
        // The game-over panel gets ten rows. Each holds an Image named "Itme" plus its index, with
        // a picture, labels and a hidden dieImg.
        for (int i = 1; i <= 10; i++)
        {
            Image item = Scenes.Add<Image>("Itme" + i, Scenes.Obj("Row" + i, over.items).transform);
            Scenes.Add<Image>("Image", item.transform);
            Scenes.Label("takeCount", item.transform);
            Scenes.Label("x", item.transform, "x");
            Scenes.Label("name", item.transform);
            Scenes.Obj("dieImg", item.transform, active: false);
        }

        GameBedPanel bed = Scenes.Add<GameBedPanel>("GameBedPanel", canvas, active: false);
        Text overMsg = Scenes.Label("overMsgLabel", bed.transform);
        GameObject esc = Scenes.Add<EscPanel>("EscPanel", canvas, active: false).gameObject;

        Setting_UI setting = Scenes.Add<Setting_UI>("SettingPanel", canvas, active: false);
        setting.bgAudioSoure = music;
        setting.audioToggle = Scenes.Add<Toggle>("audioToggle", setting.transform);
        // The listeners are attached here, so value changes on these toggles call Setting_UI's
        // handlers.
        setting.audioToggle.onValueChanged.AddListener(setting.OnAudioToggle);
        setting.ShakeToggle = Scenes.Add<Toggle>("ShakeToggle", setting.transform);
        setting.ShakeToggle.onValueChanged.AddListener(setting.OnShakeToggle);
        setting.music1 = Scenes.Obj("music1", setting.transform);
        setting.music2 = Scenes.Obj("music2", setting.transform);

        StartPanel start = Scenes.Add<StartPanel>("StartPanel", canvas);
        start.settingPanel = setting.gameObject;
        start.nameInputFile = Scenes.Add<InputField>("nameInputFile", start.transform);
        start.nameText = Scenes.Label("nameText", start.transform);
        start.topScoreLabel = Scenes.Label("topScoreLabel", start.transform);
        start.AdButton = Scenes.Obj("AdButton", start.transform);
        start.toggles = Scenes.Obj("toggles", start.transform);
        start.colorTogglel = Scenes.Add<Toggle>("colorToggle", start.toggles.transform);
        start.capToggle = Scenes.Add<Toggle>("capToggle", start.toggles.transform);
        // capToggle starts off, while colorToggle keeps its default.
        start.capToggle.isOn = false;
        start.stimulateUIs = Scenes.Obj("stimulateUIs", start.transform);
        start.startAddPeo = Scenes.Obj("startAddPeo", start.stimulateUIs.transform);
        start.unLockSkin = Scenes.Obj("unLockSkin", start.stimulateUIs.transform);
        start.lockimg = Scenes.Add<Image>("lockimg", start.transform, active: false);
        start.ulockButton = Scenes.Add<Button>("ulockButton", start.unLockSkin.transform);
        start.skinMaterialArr = new Material[10];
        // Skin1 to Skin10 take colors 0 to 9 of AllManager.colorArr. The player and its followers
        // use Skin1.
        for (int i = 0; i < 10; i++) start.skinMaterialArr[i] = Mat("Skin" + (i + 1), AllManager.colorArr[i]);

        GameObject msgPanel = Scenes.Obj("PlayerMsgPanel", canvas, active: false);
        ETCJoystick joystick = Scenes.Add<ETCJoystick>("Joystick", canvas);

        // 玩家
        GameObject waimai = Scenes.Obj("Waimai", tag: "Player");
        start.player = waimai.transform;
        joystick.axisTarget = waimai.transform;
        Player_Control player = waimai.AddComponent<Player_Control>();
        player.character = Scenes.Body(waimai.transform, start.skinMaterialArr[0]).transform;
        Scenes.Obj("RayPoint", waimai.transform, new Vector3(0, 1, 0));
        player.head = Scenes.Obj("Head", waimai.transform, new Vector3(0, 2, 0)).transform;
        Scenes.Obj("Crown", player.head);
        Transform label = Scenes.Obj("Canvas", waimai.transform, new Vector3(0, 2.5f, 0)).transform;
        player.nameLabel = Scenes.Label("name", label);
        player.takeCountLabel = Scenes.Label("takeCount", label, "1");
        player.joystick = joystick.gameObject;
        player.doubleLucencyMaterial = Mat("DoubleLucency", new Color(1, 1, 1, 0.3f));
        player.playerMsguUIPanel = msgPanel;
        player.overPanel = bed.gameObject;
        player.overMsgLabel = overMsg;
        player.playingPanel = playing.gameObject;
        Character(waimai);
        // Like the enemy, the player carries a disabled Pedestrian_Control that shares its body.
        Pedestrian_Control wpc = waimai.AddComponent<Pedestrian_Control>();
        wpc.character = player.character;
        wpc.enabled = false;
        GameObject bonus = Scenes.Obj("PlayerChlidrens", waimai.transform, active: false);
        for (int i = 0; i < 10; i++)
        {
            // i % 5 - 2 gives x from -2 to 2, and -2 - i / 5 gives z -2 for i from 0 to 4 and z -3
            // for i from 5 to 9. The result is two rows of five behind the player; for example, i
            // = 7 sits at (0,0,-3).
            GameObject f = Scenes.Obj("Follower" + i, bonus.transform, new Vector3(i % 5 - 2, 0, -2 - i / 5), tag: "Player");
            f.layer = 11;  // 与玩家游戏中带走的小弟同层（游戏中玩家层 10 + 1）
            Pedestrian_Control fpc = f.AddComponent<Pedestrian_Control>();
            fpc.character = Scenes.Body(f.transform, start.skinMaterialArr[0]).transform;
            Character(f);
        }

        // Followers holds the player's childsStore ("Players") and the groups Enemy1 to Enemy9.
        // The four list objects are empty roots.
        Transform followers = Scenes.Obj("Followers").transform;
        player.childsStore = Scenes.Obj("Players", followers).transform;
        for (int i = 1; i <= 9; i++) Scenes.Obj("Enemy" + i, followers);
        Scenes.Obj("playerLists");
        Scenes.Obj("PedestrianList");
        Scenes.Obj("InfectedPersonList");
        Scenes.Obj("EnemyList");

        GoManager go = Scenes.Add<GoManager>("GoManager");
        go.playerChlids = bonus;
        go.escPanel = esc;
        go.startPanel = start.gameObject;
        go.genericpPoint = Scenes.Obj("genericpPoint").transform;
        // Spawn points form a 6 by 6 grid over x plus or minus 15, 30 and 45 and z plus or minus
        // 10, 25 and 40. Skipping (45,40) leaves 35 points.
        foreach (float x in new[] { -45f, -30f, -15f, 15f, 30f, 45f })
            foreach (float z in new[] { -40f, -25f, -10f, 10f, 25f, 40f })
                if (x != 45 || z != 40) Scenes.Obj("Point", go.genericpPoint, new Vector3(x, 0, z));

        Transform cameraPoint = Scenes.Obj("CameraPoint").transform;
        // The camera sits under CameraPoint at (0,12,-10), pitched 48 degrees down.
        GameObject cam = Scenes.Obj("Main Camera", cameraPoint, new Vector3(0, 12, -10), "MainCamera");
        cam.transform.localRotation = Quaternion.Euler(48, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<Camera_Manager>();
    }
}
