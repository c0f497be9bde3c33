/*
 * Builds the Run game mode. Assets registers the enemy textures, head objects, the SDK and
 * return-panel objects and the enemy prefab, and it creates the two animator controllers kept in
 * static fields. Build creates the canvas first, then three platforms with trigger edges, the
 * player, the camera rig, and a manager object whose UIControler receives the panels, maps, player
 * parts, sounds and buttons. Assets has to run before Build, because the player's controller and
 * the textures that Model loads come from it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景 play：Run 玩法（抓起对手扔下平台）
/// </summary>
public static class RunScene
{
    /// <summary>
    /// Both are set only by Assets; until it runs they are null.
    /// </summary>
    static RuntimeAnimatorController playerAnim, enemyAnim;

    static AnimationClip Clip(string name, string parameter, int value) => new AnimationClip(name, 0.5f, parameter, value);

    /// <summary>带 Sphere001 的模型，返回第二个子物体（骨骼）</summary>
    static Transform Model(Transform parent, string texture)
    {
        // Each call makes a new material whose texture is loaded by path from Resources. The
        // returned Bip001 transform is where callers attach the head parent, the label canvas and
        // effects.
        Material skin = new Material("man") { mainTexture = Resources.Load<Texture>(texture) };
        Scenes.Add<SkinnedMeshRenderer>("Sphere001", parent).material = skin;
        return Scenes.Obj("Bip001", parent).transform;
    }

    static void Capsule(GameObject go)
    {
        // The capsule's center is raised to y 1, and a Rigidbody goes with it.
        go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        go.AddComponent<Rigidbody>();
    }

    /// <summary>预制体、贴图与动画</summary>
    public static void Assets()
    {
        // Ten textures, man1 to man10, and thirteen head objects, head_1 to head_13, are
        // registered by path.
        for (int i = 1; i <= 10; i++) Resources.Add("Material/enemy/man" + i, new Texture("man" + i));
        for (int i = 1; i <= 13; i++) Resources.Add("head/head_" + i, Scenes.Obj("head_" + i));
        // 玩家第 4 个片段（isrun 为 3）与敌人第 2 个片段（enemy3 为 1）结束时有 PlayRun 事件
        playerAnim = new RuntimeAnimatorController(Clip("idle", "isrun", 0), Clip("run", "isrun", 1), Clip("carry", "isrun", 2),
            Clip("struggle", "isrun", 6), Clip("embrace", "isrun", 3), Clip("throw", "isrun", 8));
        // The enemy clips switch on two parameters, "enemy" and "enemy3", while the player's clips
        // all use "isrun".
        enemyAnim = new RuntimeAnimatorController(Clip("run", "enemy", 1), Clip("struggle", "enemy", 2), Clip("dodge", "enemy3", 1),
            Clip("grab", "enemy3", 2), Clip("throw", "enemy3", 8));

        Resources.Add("SDKManager", Scenes.Add<SDKManager>("SDKManager").gameObject);
        Resources.Add("UI/ReturnPanel", Scenes.Add<ReturnPanel>("ReturnPanel").gameObject);

        GameObject enemy = Scenes.Obj("enemy", tag: "enemy");
        EnemyControl ec = enemy.AddComponent<EnemyControl>();
        ec.ani = enemy.AddComponent<Animator>();
        ec.ani.runtimeAnimatorController = enemyAnim;
        Capsule(enemy);
        Transform bone = Model(enemy.transform, "Material/enemy/man1");
        // The head parent sits 1.8 above the bone and starts with head_1. The name canvas sits at
        // 2.5.
        ec.headParent = Scenes.Obj("headParent", bone, new Vector3(0, 1.8f, 0)).transform;
        Scenes.Obj("head_1", ec.headParent);
        ec.enemyCanvas = Scenes.Obj("Canvas", bone, new Vector3(0, 2.5f, 0)).transform;
        ec.nameLabel = Scenes.Label("name", ec.enemyCanvas);
        Resources.Add("Prefab/Player/enemy/enemy", enemy);
    }

    static void Map(Transform maps, string name, Vector3 center, Vector3 size)
    {
        Transform map = Scenes.Obj(name, maps).transform;
        // The ground is a 1-unit-thick slab lowered by 0.5, so its top lies at the center's
        // height.
        Scenes.Obj("Ground", map, center + new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(size.x, 1, size.z);
        // 平台四周的触发边缘
        for (int side = 0; side < 4; side++)
        {
            // Sides 0 and 1 run along x at z plus or minus half the depth, and sides 2 and 3 run
            // along z at x plus or minus half the width. For map1, centered at (-1,0,-2) with size
            // 40 by 26, the edges land at (-1,1,11), (-1,1,-15), (19,1,-2) and (-21,1,-2).
            bool alongX = side < 2;
            float sign = side % 2 == 0 ? 1 : -1;
            Vector3 at = center + (alongX ? new Vector3(0, 1, sign * size.z / 2) : new Vector3(sign * size.x / 2, 1, 0));
            BoxCollider edge = Scenes.Obj("collider", map, at, "collider").AddComponent<BoxCollider>();
            edge.isTrigger = true;
            // Each edge is 0.5 thick and 2 high and spans its whole side; it is tagged "collider".
            edge.size = alongX ? new Vector3(size.x, 2, 0.5f) : new Vector3(0.5f, 2, size.z);
        }
    }

    public static void Build()
    {
        Scenes.Ads();

        // 画布（在带 Canvas 子物体的角色之前，GameObject.Find("Canvas") 找到的是它）
        Transform canvas = Scenes.Obj("Canvas").transform;
        GameObject gamePanel = Scenes.Obj("gamePanel", canvas, active: false);
        ETCJoystick joystick = Scenes.Add<ETCJoystick>("Joystick", gamePanel.transform);
        MainPanel main = Scenes.Add<MainPanel>("mainPanel", canvas);
        main.startButton = Scenes.Add<Button>("startButton", main.transform).gameObject;

        ResultPanel result = Scenes.Add<ResultPanel>("resultPanel", canvas, active: false);
        main.resultPanel = result;
        result.gamePanel = gamePanel;
        result.jlPanel = Scenes.Obj("jlPanel", result.transform);
        result.showTheContainer = Scenes.Obj("showTheContainer", result.jlPanel.transform);
        // The result panel shows its own model textured man2, and the panel's headParent is that
        // model's Bip001.
        result.headParent = Model(Scenes.Obj("Model", result.showTheContainer.transform).transform, "Material/enemy/man2");

        FailPanel fail = Scenes.Add<FailPanel>("failPanel", canvas, active: false);
        fail.gamePanel = gamePanel;
        GameObject struggle = Scenes.Add<Image>("stuggleImg", canvas, active: false).gameObject;
        struggle.AddComponent<Struggle>();
        // The countdown label starts hidden, showing "3".
        Text timerLabel = Scenes.Label("TimerLabel", canvas, "3", active: false);
        GameObject hint = Scenes.Obj("Hint", canvas, active: false);

        Transform maps = Scenes.Obj("maps").transform;
        Map(maps, "map1", new Vector3(-1, 0, -2), new Vector3(40, 1, 26));
        Map(maps, "map2", new Vector3(-2, 0, 1), new Vector3(26, 1, 28));
        Map(maps, "map3", new Vector3(0, 0, 0), new Vector3(36, 1, 20));
        Transform enemyPoint = Scenes.Obj("enemyPoint").transform;
        GameObject enemys = Scenes.Obj("Enemys");
        GameObject yanwuRight = Scenes.Obj("yanwuRight", position: new Vector3(5, 0, 8));
        GameObject yanwuLeft = Scenes.Obj("yanwuLeft", position: new Vector3(-5, 0, 8));

        // 玩家
        GameObject playerGo = Scenes.Obj("player", position: new Vector3(0, 0, 6), tag: "Player");
        // The player faces -z. The camera, at (0,10,10) under GamePoint and turned 180 degrees and
        // 45 degrees down, looks the same way from behind and above.
        playerGo.transform.localRotation = Quaternion.Euler(0, 180, 0);
        PlayerControler player = playerGo.AddComponent<PlayerControler>();
        player.animator = playerGo.AddComponent<Animator>();
        player.animator.runtimeAnimatorController = playerAnim;
        Capsule(playerGo);
        Transform bone = Model(playerGo.transform, "Material/enemy/man1");
        // This head parent goes to UIControler (ui.headParent), not to PlayerControler.
        Transform headParent = Scenes.Obj("headParent", bone, new Vector3(0, 1.8f, 0)).transform;
        player.nameLabel = Scenes.Label("name", Scenes.Obj("Canvas", bone, new Vector3(0, 2.5f, 0)).transform);
        player.wdEffect = Scenes.Obj("wdEffect", bone, active: false);
        player.etc = joystick;
        joystick.axisTarget = playerGo.transform;

        Transform gamePoint = Scenes.Obj("GamePoint").transform;
        GameObject cam = Scenes.Obj("Main Camera", gamePoint, new Vector3(0, 10, 10), "MainCamera");
        cam.transform.localRotation = Quaternion.Euler(45, 180, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<Animator>();
        CameraManager cameraManager = cam.AddComponent<CameraManager>();

        // manager
        GameObject managerGo = Scenes.Obj("manager");
        managerGo.AddComponent<AudioSource>();
        Manager manager = managerGo.AddComponent<Manager>();
        manager.a = player;
        manager.resultPanel = result.transform;
        UIControler ui = managerGo.AddComponent<UIControler>();
        ui.cameraManager = cameraManager;
        ui.mainPanel = main.gameObject;
        ui.resultPanel = result.gameObject;
        ui.enemyPoint = enemyPoint;
        ui.maps = maps;
        ui.enemys = enemys;
        ui.failPanel = fail.gameObject;
        ui.TimerLabel = timerLabel;
        ui.Hint = hint;
        ui.gamePanel = gamePanel;
        ui.stuggleImg = struggle;
        ui.headParent = headParent;
        ui.yanwuRight = yanwuRight;
        ui.yanwuLeft = yanwuLeft;
        ui.bgm = Scenes.Add<AudioSource>("bgm", managerGo.transform);
        // Only bgm plays on awake; click does not.
        ui.bgm.playOnAwake = true;
        ui.click = Scenes.Add<AudioSource>("click", managerGo.transform);
        ui.startButton = main.startButton.transform;
        ui.sound1 = Scenes.Obj("sound1", main.transform);
        ui.sound2 = Scenes.Obj("sound2", main.transform, active: false);
        ui.jlStartButton = Scenes.Obj("jlStartButton", main.transform);
        ui.jlAddLvButton = Scenes.Obj("jlAddLvButton", main.transform);
        ui.jlcolorButton = Scenes.Obj("jlcolorButton", main.transform);
        ui.jlSkinButton = Scenes.Obj("jlSkinButton", main.transform);
        ui.inputField = Scenes.Add<InputField>("inputField", main.transform);
        ui.nameText = Scenes.Label("nameText", main.transform);
        ui.colorToggle = Scenes.Add<Toggle>("colorToggle", main.transform);
        ui.colorToggle.onValueChanged.AddListener(ui.colorToggleClick);
        ui.skinToggle = Scenes.Add<Toggle>("skinToggle", main.transform);
        // skinToggle starts off; its listener is attached after that.
        ui.skinToggle.isOn = false;
        ui.skinToggle.onValueChanged.AddListener(ui.skinToggleClick);
        ui.lockImg = Scenes.Obj("lockImg", main.transform, active: false);
    }
}
