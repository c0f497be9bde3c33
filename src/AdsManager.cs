/*
 * Bridges the game to the Android activity: Awake fetches the current activity and asks it for an
 * ad strategy, and every later native request goes through that object by method name.
 * GetJudgmentNumberAds stores the strategy in ggval. That value drives the Escape handler's
 * interstitial cooldowns and, for strategy 4, a repeating interstitial timer. The reward and exit
 * callbacks forward to other managers or quit the app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;
    /// <summary>
    /// Set in Awake; every native call below goes through _jo, so none of them may run before
    /// Awake.
    /// </summary>
    public AndroidJavaClass _jc;
    public AndroidJavaObject _jo;

    public bool isAds_GG0;
    public bool isAds_GG1;
    public bool isAds_GG2;
    public bool isAds_GG3;
    public bool isAds_GG4;
    
    /// <summary>
    /// Active strategy 0 to 4, chosen by GetJudgmentNumberAds; Update acts only on 1, 2 and 3.
    /// </summary>
    public int ggval;
    
    /// <summary>
    /// Cooldown gates for strategies 1, 2 and 3, opened in Start and reopened by their coroutines.
    /// </summary>
    public bool isCanShowInsert_1;
    public bool isCanShowInsert_2;
    public bool isCanShowInsert_3;
    
    public string ggValSave="GGValSave";

    void Awake()
    {
        instance = this;
        _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");

        _jo.Call("GetAdNum");//请求云参数
    }

    void Start()
    {
        isCanShowInsert_1 = true;
        isCanShowInsert_2 = true;
        isCanShowInsert_3 = true;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameObject.Find("UIManager")!=null)
            {
                Debug.Log("是否能战是广告"+isCanShowInsert_3);

                // Strategies 0 and 4 skip the interstitial; ExitAds still runs after the branch
                // for every strategy.
                if (ggval == 1)
                {

                    if (isCanShowInsert_1 == true)
                    {
                        CommonInsertAdsShow();

                        isCanShowInsert_1 = false;
                        // Coroutines are started by name, so the string must match the method;
                        // strategy 1 reopens after 80 s, strategy 2 after 30 s.
                        StartCoroutine("ResetTimeGG1");
                    }
                }
                else if (ggval == 2)
                {

                    if (isCanShowInsert_2 == true)
                    {
                        CommonInsertAdsShow();
                        isCanShowInsert_2 = false;
                        StartCoroutine("ResetTimeGG2");
                    }
                }
                else if (ggval == 3)
                {
                    if (isCanShowInsert_3 == true)
                    {
                        CommonInsertAdsShow();
                        isCanShowInsert_3 = false;
                        // Strategy 3 uses ResetTime, whose zero-second wait reopens the gate on a
                        // later frame.
                        StartCoroutine("ResetTime");
                    }
                }

                ExitAds();
            }

        }
    }



    public void ShowInsertAdGG4()
    {
        // Shows the first ad immediately, then again every 30 s.
        InvokeRepeating("CommonInsertAdsShow", 0f, 30f);
    }

    public void GetJudgmentNumberAds(string adsNum) //判定能否显示广告编号
    {
        Debug.Log("广告策略"+adsNum);

        // Example: "4" sets ggval to 4, and the 30 s Invoke plus the zero initial delay shows the
        // first repeating interstitial 30 s after this call. Any unrecognised string is treated
        // like "0".
        if (adsNum == "0")
        {
            isAds_GG0 = true;
            ggval = 0;
            // Each branch persists ggval under the key held in ggValSave.
            PlayerPrefs.SetInt(ggValSave, ggval);
        }
        else if (adsNum == "1")
        {
            isAds_GG1 = true;
            ggval = 1;
            PlayerPrefs.SetInt(ggValSave, ggval);

        }
        else if (adsNum == "2")
        {
            isAds_GG2 = true;
            ggval = 2;
            PlayerPrefs.SetInt(ggValSave, ggval);

        }
        else if (adsNum == "3")
        {
            isAds_GG3 = true;
            ggval = 3;
            PlayerPrefs.SetInt(ggValSave, ggval);

        }
        else if (adsNum == "4")
        {
            isAds_GG4 = true;
            ggval = 4;
            PlayerPrefs.SetInt(ggValSave, ggval);
            Invoke("ShowInsertAdGG4", 30f);

        }
        else
        {
            isAds_GG0 = true;
            ggval = 0;
            PlayerPrefs.SetInt(ggValSave, ggval);
        }
    }

    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0.0f);
        this.isCanShowInsert_3 = true;
    }

    IEnumerator ResetTimeGG1()
    {
        yield return new WaitForSeconds(80.0f);
        this.isCanShowInsert_1 = true;
    }

    IEnumerator ResetTimeGG2()
    {
        yield return new WaitForSeconds(30f);
        this.isCanShowInsert_2 = true;
    }

    public void PreLoadVideo() //预加载
    {
        _jo.Call("PreLoadVideo");
    }
    public void UnCommonvideoAdsShow(int num)
    {
        _jo.Call("ShowInsertGG1", num);
    }
     //以下为官宣的回调方法，只有播放完广告才会收到回调。
    public void Invinciable(string reward) //无敌道具
    {
        // The reward string is ignored; each callback forwards an empty string to its handler.
        UIControler.instance.InvincivbleCall(""); 

    }
    public void HoisitingCapacity(string reward) //提升本局容量
    {
        SDKManager._instance.AddLevelCall(""); 
    }
    public void SkinUnlock_Run(string reward) //返回APP解锁皮肤
    {
        SDKManager._instance.unLockSkinCall(""); 

    }
    public void AddPeople_City(string reward) //在城市中使用 添加无限人道具
    {
        GoManager._instance.AddPedestrianCall(""); 
    }
    public void SkinUnlock_City(string reward)//在城市中使用 解锁帽子
    {
        GoManager._instance.UnlockingCapCall(""); 
    }

    public void CommonInsertAdsShow()//普通插屏广告
    {
        _jo.Call("ShowAdsGG");
    } 
    public void BannerShow()//普通Banner
    {
        _jo.Call("showBanner");
    } 

    public void ExitAds()
    {
        _jo.Call("ExitGame"); //软件关闭之前调用，非强制广告才会调用回调方法
    }
    public void SureExitGame(bool s)//广告的回调方法
    {
        Debug.Log("确认退出" + s);

        // Quits whatever value s carries.
        Application.Quit(); //退出游戏
    }
    public void MoreGame()
    {
        _jo.Call("MoreGame");//更多游戏按钮
    }
}
