/*
 * Runs a round in the city scene. It spawns pedestrians and enemies, ranks all characters by
 * follower count, handles the back key, and applies ad rewards and hint messages. Awake loads the
 * save into AllManager and resets the daily unlock count on a new day. Start finds the scene
 * objects, queues four pedestrian batches 4 seconds apart, creates the enemies, and then tops up
 * pedestrians every 4 seconds from a coroutine. playerList holds the player and every enemy, and
 * TakeCountSort reorders it before refreshing RankPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoManager : MonoBehaviour
{
    //  单例
    public static GoManager _instance;
    
    //瓦片地图
    public Transform genericpPoint;

    public List<Transform> mayPointList = new List<Transform>();  //  可以生成路人路线的位置

    /// <summary>
    /// Start adds the player at index 0, and CreateEnemys appends the enemies in creation order;
    /// TakeCountSort is the only thing that reorders it.
    /// </summary>
    public List<Transform> playerList = new List<Transform>();    //  每一个角色加到此列表   根据takeCount进行排序

    public GameObject playerChlids;               // 角色子集放到此下

    //面板
    public GameObject escPanel;
    public GameObject startPanel;

    private int batchCount = 1;      // 路人批次（每批生成==mapPointList.Count个路人）
    public Transform pedestrianList;                       //  路人位置
    [HideInInspector]
    public Transform infectedPersonList;                   //  被感染者角色路人位置
    private Transform enemys;
    [HideInInspector]
    public Player_Control playerCs;                        //  玩家脚本
    [HideInInspector]
    public Transform playerChlidGo;                        //  角色子集
    [HideInInspector]
    public Transform followers;
    /// <summary>
    /// With 9 enemies, the layers assigned in CreateEnemys end at 30 and 31.
    /// </summary>
    private int enemyCount = 9;       //  敌人个数
    private int batchNum;            //  生成批次
    /// <summary>
    /// Only InitCeratePedestrian increments this; DetectionCeratePedestrian only reads it.
    /// </summary>
    private int pedCerateCount;      // 生成过的路人批次
    /// <summary>
    /// UnlockingCapCall uses this as the index into AllManager.capLockList and
    /// StartPanel.skinMaterialArr, and stores it as SkinMaterIndex.
    /// </summary>
    [HideInInspector]
    public int unlockingCapNum;     //  解锁的帽子  用来存储SkinMaterIndex

    /// <summary>
    /// Real time at which the app last went to the background, checked when focus returns.
    /// </summary>
    private float startHitTime;
    /// <summary>
    /// Makes AddPedestrianCall grant its reward only once per GoManager instance.
    /// </summary>
    private bool isAdd = true;
    private Transform canvas;

    private void Awake()
    {
        _instance = this;  //  建立单例
        // LoadJson runs first so that the day check below compares today with the saved day, not
        // with the default 0.
        LoadJson();
        // mayPointList follows the child order of genericpPoint. Both pedestrian batches and enemy
        // spawns index into it, so its count is also the batch size.
        for (int i = 0; i < genericpPoint.childCount; i++)
        {
            mayPointList.Add(genericpPoint.GetChild(i));
        }



        // On the first launch of a new calendar day the day counts differ, so the daily unlock
        // counter returns to 0 and is saved at once. For example, a saved day of 738000 against
        // today's 738001 triggers the reset; a second launch on the same day does not.
        if (AllManager.day != (DateTime.Today - DateTime.MinValue).Days)
        {
            AllManager.day = (DateTime.Today - DateTime.MinValue).Days;
            AllManager.capGetCount = 0;
            SaveJson();
            print("新的一天又开始了");
        }


        


    }
    public void SetAdNum(string str)
    {
        // int.Parse throws on text that is not an integer, and in that case the panel is not
        // refreshed.
        AllManager.adNum = int.Parse(str);
        StartPanel._instance.ShowAdButton();
        print("Unity取到参数：" + AllManager.adNum);
    }
    //===========================   方法    ========================================
    void Start()
    {

        //  找到各对象
        playerChlidGo = GameObject.Find("playerLists").transform;
        // These Find calls replace any inspector value and need objects with exactly these names;
        // if one is missing, Find returns null and the .transform access throws.
        pedestrianList = GameObject.Find("PedestrianList").transform;
        infectedPersonList = GameObject.Find("InfectedPersonList").transform;
        enemys = GameObject.Find("EnemyList").transform;
        playerCs = GameObject.Find("Waimai").GetComponent<Player_Control>();
        canvas = GameObject.Find("Canvas").transform;
        // The player goes in before CreateEnemys runs, so it is at index 0 until the first sort.
        playerList.Add(playerCs.transform);

        followers = GameObject.Find("Followers").transform;


        // This check reads UIManager's ggVal, while OnApplicationFocus reads
        // AdsManager.instance.ggval.
        if (UIManager._instance.ggVal != 0)
        {
            AdsManager.instance.BannerShow();
        }

        //  创建路人
        int activeTime = 0;    //   创建时间变量
                               //初始化4批
        for (int i = 0; i < 4; i++)
        {
            // Batches are invoked by name at 0, 4, 8 and 12 seconds, leaving activeTime at 16 for
            // the coroutine. Renaming InitCeratePedestrian would silently stop these calls.
            Invoke("InitCeratePedestrian", activeTime);
            activeTime += 4;
        }

        //  创建敌人
        CreateEnemys();

        //  初始4批之后，路人不够时每4秒补充一批，时间到时随协程一起停止
        StartCoroutine(DetectionCeratePedestrian_CR(activeTime));
    }

    IEnumerator DetectionCeratePedestrian_CR(float delay)
    {
        // The first top-up check comes at 16 seconds, after all four queued batches. By then
        // pedCerateCount is 4, so only the 140 limit decides.
        yield return new WaitForSeconds(delay);
        while (true)
        {
            DetectionCeratePedestrian();
            yield return new WaitForSeconds(4);
        }
    }




    private void Update()
    {
        AndroidReturnButton();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Debug.Log("进入前台");
            // An interstitial is considered only after at least 10 real seconds in the background;
            // realtimeSinceStartup ignores timeScale.
            if (Time.realtimeSinceStartup - startHitTime >= 10)
            {
                // Each ad type value has its own flag, which is cleared when the ad shows and
                // restored by a coroutine: after 80 seconds for 1, 30 for 2 and a zero wait for 3.
                // The coroutines are started by name, so renaming one leaves its flag false for
                // good.
                if (AdsManager.instance.ggval == 1 && AdsManager.instance.isCanShowInsert_1)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_1 = false;
                    StartCoroutine("ResetTimeGG1");
                }
                if (AdsManager.instance.ggval == 2 && AdsManager.instance.isCanShowInsert_2)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_2 = false;
                    StartCoroutine("ResetTimeGG2");
                }
                if (AdsManager.instance.ggval == 3 && AdsManager.instance.isCanShowInsert_3)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_3 = false;
                    StartCoroutine("ResetTime");
                }
            }
        }
        else
        {
            Debug.Log("进入后台");
            startHitTime = Time.realtimeSinceStartup;
        }
    }
    //倒计时方法，重置为true说明可以显示广告
    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0f);
        AdsManager.instance.isCanShowInsert_3 = true;
    }
    IEnumerator ResetTimeGG1()
    {
        yield return new WaitForSeconds(80);
        AdsManager.instance.isCanShowInsert_1 = true;
    }
    IEnumerator ResetTimeGG2()
    {
        yield return new WaitForSeconds(30);
        AdsManager.instance.isCanShowInsert_2 = true;
    }
    private void AndroidReturnButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A press opens escPanel when neither escPanel nor startPanel is showing; a press
            // while either one is open reloads play1.
            if (!escPanel.activeInHierarchy && !startPanel.activeSelf)
                escPanel.SetActive(true);
            else
            {
                SceneManager.LoadScene("play1");
            }
        }
    }

    //  初始化路人列表
    private void InitCeratePedestrian()
    {

        //开始时  根据最基础的个数  mayPointList.Count创建路人列表
        for (int i = 0; i < mayPointList.Count; i++)
        {
            //  生成路人
            GameObject ped = Instantiate(Resources.Load("Pedestrian1") as GameObject, pedestrianList);

            //  生成坐标
            ped.transform.localPosition = mayPointList[i].position;
            // Only these initial batches copy each spawn point's rotation.
            ped.transform.localRotation = mayPointList[i].localRotation;
        }
        // Counts completed initial batches; DetectionCeratePedestrian needs at least 2.
        pedCerateCount++;
    }
    //  创建敌人
    private void CreateEnemys()
    {
        //  产生敌人
        //  生成的路人  以及对应位置坐标
        List<string> usedNames = new List<string>();
        // Holds the points already given to enemies so that no two enemies start on the same
        // point. This needs mayPointList.Count of at least enemyCount, or the retry loop never
        // ends. usedNames starts with the player's name so no enemy can share it.
        List<int> mayPointIndex = new List<int>();

        //  玩家名字
        usedNames.Add(AllManager.playerName);

        for (int i = 0; i < enemyCount; i++)
        {
            bool isUnique = true;
            int random = UnityEngine.Random.Range(0, AllManager.enemyNameArray.Length);
            // Draws again until the name is not in usedNames; after each new draw the scan
            // restarts from the first used name.
            do
            {
                isUnique = true;
                for (int j = 0; j < usedNames.Count; j++)
                {
                    if (usedNames[j].Equals(AllManager.enemyNameArray[random]))
                    {
                        isUnique = false;
                        random = UnityEngine.Random.Range(0, AllManager.enemyNameArray.Length);
                        break;
                    }
                }
            } while (!isUnique);
            usedNames.Add(AllManager.enemyNameArray[random]);



            //  位置
            int randomPoint = UnityEngine.Random.Range(0, mayPointList.Count);
            // Same retry scheme for spawn points, checked against mayPointIndex.
            do
            {
                isUnique = true;
                for (int j = 0; j < mayPointIndex.Count; j++)
                {
                    if (mayPointIndex[j] == randomPoint)
                    {
                        isUnique = false;
                        randomPoint = UnityEngine.Random.Range(0, mayPointList.Count);
                        break;
                    }
                }
            } while (!isUnique);
            mayPointIndex.Add(randomPoint);


            //  生成敌人
            GameObject initEnemy = Resources.Load("Enemy1") as GameObject;
            GameObject enemy = Instantiate(initEnemy, enemys);
            enemy.name = initEnemy.name + i;
            // Each enemy is created inactive, and this method never activates it.
            enemy.SetActive(false);
            EnemyAI_Control enemyScript = enemy.GetComponent<EnemyAI_Control>();
            enemyScript.enemyName = AllManager.enemyNameArray[random];
            // Enemies take CharacterType values from 2 upward, one per enemy.
            enemyScript.characterType = (CharacterType)(i + 2);   //  不是玩家
            // Enemy i gets layer 2i+14 and its followers get 2i+15. For example, i = 0 gives 14
            // and 15, and i = 8 gives 30 and 31, the last of Unity's 32 layers.
            enemyScript.gameObject.layer = i + 14 + i;
            enemyScript.childLayer = i + 15 + i;
            // Enemy i takes child i+1 of Followers, so child 0 is skipped and Followers needs at
            // least enemyCount+1 children.
            enemyScript.childsStore = followers.GetChild(i + 1);
            enemy.transform.localPosition = mayPointList[randomPoint].position;

            //  加到角色列表
            playerList.Add(enemy.transform);
        }
    }

    //  生成位置 检测方法 路人不够时 自动生成路人
    public void DetectionCeratePedestrian()
    {
        // Adds a whole batch of mayPointList.Count pedestrians whenever fewer than 140 remain. The
        // total can therefore pass 140: with 139 pedestrians and 20 points it reaches 159.
        if (pedestrianList.childCount < 140 && pedCerateCount >= 2)
        {
            //开始时  根据最基础的个数  mayPointList.Count创建路人列表
            for (int i = 0; i < mayPointList.Count; i++)
            {
                //  生成路人
                GameObject ped = Instantiate(Resources.Load("Pedestrian1") as GameObject);
                ped.transform.SetParent(pedestrianList);

                //  生成坐标
                ped.transform.localPosition = mayPointList[i].position;
            }
            print("低于100,创建路人");

        }
        Debug.Log("路人人数" + pedestrianList.childCount);
    }
    //  携带人数排序
    public void TakeCountSort()
    {
        int playerRank = 0;   //玩家排名
        // 先进行一次排序
        for (int i = 0; i < playerList.Count - 1; i++)
        {
            // Selection sort by takeCount, highest first: each pass finds the largest remaining
            // count and swaps it into position i. Strict > keeps the earlier character on ties.
            // For example, counts 5, 12, 8 become 12, 5, 8 after pass 0 and 12, 8, 5 after pass 1.
            int maxValue;
            // Every entry must carry Player_Control or EnemyAI_Control; otherwise GetComponent
            // returns null and reading takeCount throws.
            if (playerList[i].GetComponent<Player_Control>() != null)
                maxValue = playerList[i].GetComponent<Player_Control>().takeCount;
            else
                maxValue = playerList[i].GetComponent<EnemyAI_Control>().takeCount;
            int maxKey = i;
            for (int j = i + 1; j < playerList.Count; j++)
            {
                if (playerList[j].GetComponent<EnemyAI_Control>() != null)
                {
                    if (playerList[j].GetComponent<EnemyAI_Control>().takeCount > maxValue)
                    {
                        maxValue = playerList[j].GetComponent<EnemyAI_Control>().takeCount;
                        maxKey = j;
                    }
                }
                else
                {
                    if (playerList[j].GetComponent<Player_Control>().takeCount > maxValue)
                    {
                        maxValue = playerList[j].GetComponent<Player_Control>().takeCount;
                        maxKey = j;
                    }
                }
            }
            if (maxKey != i)
            {
                Transform swap = playerList[i];
                playerList[i] = playerList[maxKey];
                playerList[maxKey] = swap;
            }
        }

        for (int i = 0; i < playerList.Count; i++)
        {
            // Locates the player after sorting; e.g. the player third from the top gives
            // playerRank = 3.
            if (playerList[i].GetComponent<Player_Control>() != null)
            {
                playerRank = i + 1;
            }
        }

        // 然后更新Rank面板
        RankPanel._instance.UpdateRankPanel(playerList, playerRank);
    }

    //  创建角色特效
    public void CerateCharacterEffect(Transform target)
    {
        GameObject effect = Instantiate(Resources.Load("CharacterEffect") as GameObject, target);
        // The effect is parented to target but placed at height 0.15 in world space, and destroyed
        // after 4 seconds.
        effect.transform.position = new Vector3(target.position.x, 0.15f, target.position.z);
        Destroy(effect, 4f);
    }

    //  创建存储数据方法
    private Save SaveData()
    {
        Save save = new Save()
        {
            save_playerName = AllManager.playerName,
            save_topScore = AllManager.topScore,
            save_isAudio = AllManager.isAudio,
            save_isShake = AllManager.isShake,
            save_selectCapNum = AllManager.selectCapNum,
            save_capLockList = AllManager.capLockList,
            save_day = AllManager.day,
            save_capGetCount = AllManager.capGetCount
        };
        return save;
    }
    //  保存到本地
    public void SaveJson()
    {
        Save save = SaveData();
        // Same path as LoadJson, inside the platform's persistent data folder.
        string saveUrl = Application.persistentDataPath + "/Json.json";
        string strJson = LitJson.JsonMapper.ToJson(save);
        // This StreamWriter constructor overwrites any existing file rather than appending to it.
        StreamWriter sw = new StreamWriter(saveUrl);

        sw.Write(strJson);
        sw.Close();
    }
    //  本地读取程序
    public void LoadJson()
    {
        string saveUrl = Application.persistentDataPath + "/Json.json";
        // Without a file, AllManager keeps its initializers and nothing is written until a save
        // happens.
        if (File.Exists(saveUrl))
        {
            StreamReader sr = new StreamReader(saveUrl);
            string strJson = sr.ReadToEnd();
            sr.Close();

            // LitJson matches members by name, so renaming a Save member stops older files from
            // filling it.
            Save save = LitJson.JsonMapper.ToObject<Save>(strJson);
            SetSaveData(save);
            print("读取成功");
        }
        else
        {
            print("没有存储文件");
        }
    }

    //  将加载的数据赋值给相应的变量
    private void SetSaveData(Save save)
    {
        AllManager.playerName = save.save_playerName;
        AllManager.topScore = save.save_topScore;
        AllManager.isAudio = save.save_isAudio;
        AllManager.isShake = save.save_isShake;
        AllManager.selectCapNum = save.save_selectCapNum;
        // The list deserialized from the file replaces the default list object itself.
        AllManager.capLockList = save.save_capLockList;
        AllManager.day = save.save_day;
        AllManager.capGetCount = save.save_capGetCount;
    }

    //==============================   广告类    =========================================
    //  显示横幅
    public void ShowBanner()
    {
        AdsManager.instance.BannerShow();
    }

    //  单个展现互动广告  Android这边调用写法
    public void ShowInertAd(int num)
    {
        // num is not used; any nonzero ggval shows an interstitial.
        if (AdsManager.instance.ggval != 0)
            AdsManager.instance.CommonInsertAdsShow();
    }

    //延迟加载
    public void DelayedShowBanner(string str)
    {
        // Shows the banner 10 seconds after the call; str is ignored.
        Invoke("ShowBanner", 10f);
    }

    //  展现激励视频广告
    public void ShowVideoAd(int num)
    {

    }

    //  点击获取帽子按钮
    public void OnAdButton()
    {
        AdsManager.instance.UnCommonvideoAdsShow(4);
    }
    //  准备的广告获取一次
    public void AddPedestrianCall(string str)
    {
        // Adds 10 followers once, updates the label, and hides both start panel buttons so the
        // offer disappears.
        if (!isAdd) return;
        playerChlids.gameObject.SetActive(true);
        playerCs.takeCount += 10;
        playerCs.takeCountLabel.text = playerCs.takeCount.ToString();

        StartPanel._instance.AdButton.SetActive(false);
        StartPanel._instance.startAddPeo.SetActive(false);

        isAdd = false;
    }

    //  点击解锁帽子按钮
    public void OnUnlockingCapButtonClick()
    {
        if (!AllManager.isGetCap)
        {
            ShowHnit("完成一局游戏后才能领取！");
            return;
        }
        // Allows two unlocks per day: at 2 the video is not started, and Awake resets the count on
        // a new day.
        if (AllManager.capGetCount == 2)
        {
            ShowHnit("今日领取次数已上限，明天再来吧！");
            return;
        }
        AdsManager.instance.UnCommonvideoAdsShow(5);  
    }
    //播放广告成功后用这个回调接口方法解锁人物
    public void UnlockingCapCall(string str)
    {
        // Clearing isGetCap means another round must finish before the next unlock. The new skin
        // is applied and stored in PlayerPrefs, then the counter and save file are updated.
        AllManager.isGetCap = false;
        AllManager.capLockList[_instance.unlockingCapNum] = false;
        playerCs.playerMaterial = StartPanel._instance.skinMaterialArr[_instance.unlockingCapNum];
        PlayerPrefs.SetInt("SkinMaterIndex", _instance.unlockingCapNum);

        StartPanel._instance.lockimg.gameObject.SetActive(false);
        StartPanel._instance.ulockButton.gameObject.SetActive(false);
        StartPanel._instance.unLockSkin.SetActive(false);
        AllManager.capGetCount++;
        _instance.SaveJson();
    }

    //  弹出文本消息
    public void ShowHnit(string text)
    {
        // Only one hint shows at a time: a new message is dropped while the previous hint, named
        // after its prefab, is still under canvas, which lasts at most 3 seconds.
        if (canvas.transform.Find("hint") != null)
        {
            return;
        }
        GameObject hintPre = Resources.Load("hint") as GameObject;
        GameObject hint = Instantiate(hintPre);
        hint.name = hintPre.name;
        hint.transform.GetChild(0).GetComponent<Text>().text = text;
        // SetParent keeps the world position, so the local position and scale are reset next to
        // centre the hint at unit scale.
        hint.transform.SetParent(canvas);
        hint.transform.localPosition = Vector3.zero;
        hint.transform.localScale = Vector3.one;
        Destroy(hint, 3);
    }
}
