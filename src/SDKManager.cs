/*
 * Holds persisted settings behind a static _instance: vibration, the skin unlock strings, a
 * seconds counter for ad pacing and a name pool. Awake and Start restore these from PlayerPrefs.
 * Each frame it finds the Canvas again and toggles or creates a ReturnPanel on Escape. Methods
 * ending in Call apply results such as a raised catch chance, a skin unlock or a reset ad timer.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class SDKManager : MonoBehaviour
{
    public static SDKManager _instance;

    Transform canvas;
    GameObject startButton;
    MainPanel mainPanel;
    ResultPanel resultPanel;
    [HideInInspector]
    public int isShake = 1;

    [HideInInspector]
    public string playerName = "游客";

    [HideInInspector]
    public int skinLockNum;

    /// <summary>
    /// Each character is one slot, and j marks it unlocked; in the defaults every other character
    /// appears once, which unLockSkinCall relies on.
    /// </summary>
    [HideInInspector]
    public string skinUnLockStr = "j123456789ABC";
    [HideInInspector]
    public string textureUnLockStr = "j123456789";

    [HideInInspector]
    public bool isShowAd;

    //切换场景间隔多久展示视频广告，单位秒
    [HideInInspector]
    public int adInterval = 60;

    /// <summary>
    /// SetIsShowAd ticks this once per second. IsShowAd turns true once it reaches adInterval, so
    /// after 60 ticks with the default, and ResetAdShowTimerCall sets it back to 0.
    /// </summary>
    [HideInInspector]
    public int timerNum;

    [HideInInspector]
    public string[] enemyNameArray = new string[] { "-----", "大王叫我来挤挤", "挤挤更健康", "拥挤大神多多", "华丽的挤爆", "低调", "一挤有你", "最爱贝闲哥", "卡布奇诺", "小布丁", "奈落",
     "牛奶不加糖", "小学生朵朵", "打个的", "米开朗基罗", "舒服死了", "碰碰我最多", "五颜六色", "可爱的色块", "强力传染源",
     "额外传递", "金坷垃","完美走位", "草莓小姐姐", "活色生香", "糊涂蛋蛋", "C位出道", "人多多", "九儿九歌", "来加入呀", "碰碰你我他",
   "噜啦噜啦也", "每天带队撸", "跑起来", "心病游戏医", "戒不掉的倔强", "花开若相惜", "若水依蓝", "只剰沉默", "苦妄", "喜爱纠缠",
     "桃酥萝莉", "娇女薄笑", "余厌", "苹果你爱泡泡", "撩心不撩汉", "抱猫软卧", "奶气", "樱桃奶球", "魔法唧唧",
    "酸甜透明夹心", "月亮邮递员", "桃扇骨", "吃兔兔", "萤火眠眠", "可爱对对碰", "深海少女心", "自由天空", "我要爆炸啦",
    "时光深巷少女", "叫我冷场王", "佩奇与恐龙", "花开花落", "至屎方休", "一库一库", "哈里波特大","取名字真难", "菊花朵朵开",
    "麦女孩的小火柴", "裤裆响叮当","三岁就会撩汉", "别碰我心", "顽皮别赛脸","无名氏", "安好", "短命", "久伴你", "适可而止", "如眉如唇",
     "执伞人", "十八闲客", "余生无你", "再见如陌", "很理智", "老人与海", "愤怒的少年", "花季", "雨水冰花", "全服最叼", "我怕帅哭你",
     "沙漠骆驼", "而沃尔", "Happy", "GTA100", "123ABc", "elephant", "KOYOU", "IamOne", "最强挤爆", "钞票太多怎么办", "拥挤王", "王者挤挤",
     "小挤达人", "带队呼呼呼~", "带头大哥", "风雨雷电", "扮猪吃老虎", "专挑多的挤", "城市鸿门宴", "吞噬大餐", "同化博士", "护输宝ADC", "nihao",
     "KeyKey!!", "Ok", "eye", "StartGame", "传染源", "横行天下", "今天我人多", "多色人", "古惑籽", "横扫街市", "吞并九州", "专吃小姐姐", "来吧小哥哥",
     "万人迷姐姐", "超厉害小姐姐", "李逍遥", "天天想你", "点对点", ".....", "007", "1997", "天天吃泡馍", "天狗吃日", "`-`", "守护大中华", "我们一起学猫叫",
     "喵喵喵", "英雄本色", "隔壁老王", "李白收割", "小鲁班七号", "跑步达人", "寻路者", "我只是个孩子", "暴力犁头", "站住，别跑", "追你九条街", "以德服人",
     "正己化人", "冥王", "九星斗圣", "神符师", "永夜", "凤凰于飞", "江江66", "追我是魔鬼", "睚眦必报者", "虽远必诛", "影", "白", "甜心守护者", "张无忌",
     "莱格", "杰克森", "我是你赵哥", "广场舞张大妈", "夫子", "排山倒海", "有来无回", "拜托2019", "永远2018", "新月", "愚公移山", "强者自强", "街头围堵", "众志成城", "在你家楼下", "出头鸟", "我是大哥", "隔壁村大佬", "翠花女神", "翠花", "花无缺"};

    private void Awake()
    {
        _instance = this;
        // Loaded in Awake so scripts that read it in their Start, such as ResultPanel, see the
        // saved value; Start reads it again.
        if (PlayerPrefs.HasKey("textureUnLockStr"))
        {
            textureUnLockStr = PlayerPrefs.GetString("textureUnLockStr");
        }
    }


    void Start()
    {
        if (PlayerPrefs.HasKey("isShake"))
        {
            isShake = PlayerPrefs.GetInt("isShake");
        }

        if (PlayerPrefs.HasKey("skinUnLockStr"))
        {
            skinUnLockStr = PlayerPrefs.GetString("skinUnLockStr");
        }
        if (PlayerPrefs.HasKey("textureUnLockStr"))
        {
            textureUnLockStr = PlayerPrefs.GetString("textureUnLockStr");
        }


        // Start needs a Canvas with a mainPanel child holding MainPanel, whose startButton and
        // resultPanel are used later.
        canvas = GameObject.Find("Canvas").transform;
        mainPanel = canvas.Find("mainPanel").GetComponent<MainPanel>();
        startButton = mainPanel.startButton;
        resultPanel = mainPanel.resultPanel;
        Invoke("Ad", 0.5f);
        StartAdTimer();
    }
     public bool isDie;
    void Update()
    {
        AndroidReturnButtonClick();
    }

    //开始0.5秒后向安卓请求广告类型（回调 Manager.setGGtype）
    void Ad()
    {
        Manager._instance.getGG();
    }
    public void SetIsShowAd()
    {
        timerNum++;
    }

    public void StartAdTimer()
    {
        InvokeRepeating("SetIsShowAd", 1f, 1f);
    }

    public bool IsShowAd()
    {
        return timerNum >= adInterval;
    }

    public void ResetAdShowTimerCall(string str)
    {
        timerNum = 0;
    }


    public void AndroidReturnButtonClick()
    {
        // These lookups repeat every frame, so every scene this runs in needs the same Canvas
        // layout.
        canvas = GameObject.Find("Canvas").transform;
        mainPanel = canvas.Find("mainPanel").GetComponent<MainPanel>();
        startButton = mainPanel.startButton;
        resultPanel = mainPanel.resultPanel;

        // Escape, which Unity also reports for the Android back key, is ignored while the start
        // button is shown.
        if (Input.GetKeyDown(KeyCode.Escape) && !startButton.gameObject.activeInHierarchy)
        {

            if (canvas.Find("ReturnPanel") != null)
            {
                if (canvas.Find("ReturnPanel").gameObject.activeInHierarchy)
                {
                    canvas.Find("ReturnPanel").gameObject.SetActive(false);
                }
                else
                {
                    canvas.Find("ReturnPanel").gameObject.SetActive(true);
                }
            }
            else
            {
                // The first press loads UI/ReturnPanel from Resources and renames the instance to
                // the prefab name, dropping the (Clone) suffix, so later presses find it by name
                // and toggle it.
                GameObject returnPanelPre = Resources.Load("UI/ReturnPanel") as GameObject;
                GameObject returnPanel = Instantiate(returnPanelPre, canvas);

                returnPanel.name = returnPanelPre.name;
            }
        }
    }

    public void AddLevelCall(string str)
    {
        Manager._instance.playerCs.hitProbability = 11;
        print("增加捕捉概率领取成功");
    }
    public void unLockSkinCall(string str)
    {
        // Replace swaps every occurrence of that character for j; because slot characters are
        // unique, only slot skinLockNum changes. For example, "j123456789" with index 1 becomes
        // "jj23456789". The result is saved, the reward panel hidden and the play scene reloaded 3
        // s later.
        textureUnLockStr = textureUnLockStr.Replace(textureUnLockStr[skinLockNum], 'j');

        PlayerPrefs.SetString("textureUnLockStr", textureUnLockStr);
        resultPanel.jlPanel.SetActive(false);
        print(textureUnLockStr + "号皮肤解锁成功");
        Invoke("DelayReturnStart", 3f);
    }

    void DelayReturnStart()
    {
        SceneManager.LoadScene("play");
    }

    public void Shake()
    {
        // Vibrates only when isShake is 1, a value restored from PlayerPrefs in Start.
        if (isShake == 1)
        {
            Handheld.Vibrate();
        }
    }
}
