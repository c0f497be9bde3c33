/*
 * Holds the game's global state in static fields that every scene reads and writes without an
 * instance. GoManager.LoadJson copies the saved player name, top score, sound and vibration
 * switches, chosen cap, cap lock list, day and daily unlock count into these fields during its
 * Awake. GoManager.SaveJson writes the same eight fields back. adNum, isGetCap and the two arrays
 * are not saved, so they start from their initializers on each launch. Readers see whatever the
 * last writer stored, so loading has to happen before the values are used.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AllManager
{
    /// <summary>
    /// Set by GoManager.SetAdNum from a parsed string, just before StartPanel refreshes its ad
    /// button.
    /// </summary>
    public static int adNum;

    /// <summary>
    /// Ten colors, each with alpha 1.
    /// </summary>
    public static Color[] colorArr = {  new Color(1,0.12941177f,0,1), new Color(1,0.6392156862745098f,0,1), new Color(1,0.9725490196078431f,0,1),
                                        new Color(0.2862745098039216f,1,0,1)           , new Color(0,0.4823529411764706f,0.1294117647058824f,1),  new Color(0,1,0.93333334f,1),
                                        new Color( 0, 0.6862745098039216f, 1, 1f)      , new Color(0.1803921568627451f,0.3529411764705882f,0.8431372549019608f,1), new Color( 0.5803921568627451f, 0f, 1, 1f),
                                        new Color( 1f,0f,0.9098039215686275f,1)        };

    /// <summary>
    /// GoManager.CreateEnemys draws enemy names from this pool at random and skips any name already
    /// taken by the player or an earlier enemy. The pool must therefore hold at least as many names
    /// different from the player's as there are enemies, or that draw never ends.
    /// </summary>
    public static string[] enemyNameArray = { "-----","大王叫我来挤挤","挤挤更健康","拥挤大神多多","华丽的挤爆","低调",
                                              "一挤有你","最爱贝闲哥","卡布奇诺","小布丁","奈落","牛奶不加糖",
                                              "小学生朵朵","打个的","米开朗基罗","舒服死了","碰碰我最多","五颜六色",
                                              "可爱的色块","强力传染源","额外传递","金坷垃","完美走位","草莓小姐姐",
                                              "活色生香","糊涂蛋蛋","C位出道","人多多","九儿九歌","来加入呀",
                                              "碰碰你我他","噜啦噜啦也","每天带队撸","跑起来","心病游戏医","戒不掉的倔强",
                                              "花开若相惜","若水依蓝","只剰沉默","苦妄","喜爱纠缠","桃酥萝莉",
                                              "娇女薄笑","余厌","苹果你爱泡泡","撩心不撩汉","抱猫软卧","奶气",
                                              "樱桃奶球","魔法唧唧","酸甜透明夹心","月亮邮递员","桃扇骨","吃兔兔",
                                              "萤火眠眠","可爱对对碰","深海少女心","自由天空","我要爆炸啦","时光深巷少女",
                                              "叫我冷场王","佩奇与恐龙","花开花落","至屎方休","一库一库","哈里波特大",
                                              "取名字真难","菊花朵朵开","麦女孩的小火柴","裤裆响叮当","三岁就会撩汉","别碰我心",
                                              "顽皮别赛脸","无名氏","安好","短命","久伴你","适可而止",
                                              "如眉如唇","执伞人","十八闲客","余生无你","再见如陌","很理智",
                                              "老人与海","愤怒的少年","花季","雨水冰花","全服最叼","我怕帅哭你",
                                              "沙漠骆驼","而沃尔","Happy","GTA100","123ABc","elephant",
                                              "KOYOU","IamOne","最强挤爆","钞票太多怎么办","拥挤王","王者挤挤",
                                              "小挤达人","带队呼呼呼~","带头大哥","风雨雷电","扮猪吃老虎","专挑多的挤",
                                              "城市鸿门宴","吞噬大餐","同化博士","护输宝ADC","nihao","KeyKey!!",
                                              "Ok","eye","StartGame","传染源","横行天下","今天我人多",
                                              "多色人","古惑籽","横扫街市","吞并九州","专吃小姐姐","来吧小哥哥",
                                              "万人迷姐姐","超厉害小姐姐","李逍遥","天天想你","点对点",".....",
                                              "007","1997","天天吃泡馍","天狗吃日","`-`","守护大中华",
                                              "我们一起学猫叫","喵喵喵","英雄本色","隔壁老王","李白收割","小鲁班七号",
                                              "跑步达人","寻路者","我只是个孩子","暴力犁头","站住，别跑","追你九条街",
                                              "以德服人","正己化人","冥王","九星斗圣","神符师","永夜",
                                              "凤凰于飞","江江66","追我是魔鬼","睚眦必报者","虽远必诛","影",
                                              "白","甜心守护者","张无忌","莱格","杰克森","我是你赵哥",
                                              "广场舞张大妈","夫子","排山倒海","有来无回","拜托2019","永远2018",
                                              "新月","愚公移山","强者自强","街头围堵","众志成城","在你家楼下",
                                              "出头鸟","我是大哥","隔壁村大佬","翠花女神","翠花","花无缺"};
    /// <summary>
    /// GoManager.OnUnlockingCapButtonClick starts the unlock video only while this is true.
    /// UnlockingCapCall sets it back to false, so it has to be set true again before each unlock.
    /// </summary>
    public static bool isGetCap = false;

    public static int selectCapNum = 1;  //  玩家选择第几个帽子

    public static bool isAudio = true, isShake = true;   //  音乐、震动是否开启

    /// <summary>
    /// Ten entries with only index 0 false. UnlockingCapCall sets the entry at
    /// GoManager.unlockingCapNum to false. LoadJson replaces the whole list with the saved one, so
    /// after a load its length follows the save file.
    /// </summary>
    public static List<bool> capLockList = new List<bool> { false, true, true, true, true, true, true, true, true, true };  //  帽子是否解锁

    public static string playerName = "游客";   //  玩家名称

    public static int topScore = 0;   //  最高人数

    /// <summary>
    /// Compared with 2 in GoManager.OnUnlockingCapButtonClick. GoManager.Awake resets it to 0 when
    /// day no longer matches today's day count.
    /// </summary>
    public static int capGetCount = 0;   //  帽子解锁次数统计

    /// <summary>
    /// Days since 1 January of year 1, so each date counts as its own day.
    /// </summary>
    public static int day;//指定某一天计算解锁次数
}
