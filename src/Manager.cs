/*
 * Controls the scene that uses PlayerControler and UIControler. Awake makes sure an SDKManager
 * object exists and registers the singleton. Start finds the player and, through InvokeRepeating
 * by name, calls setBanner at once and then every 120 seconds. setGGtype turns a numeric string
 * into an ad type and sets SDKManager's interval and timer. Returning to the foreground after at
 * least 10 seconds away can show an interstitial, limited per type by the same flag and coroutine
 * scheme as GoManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Manager : MonoBehaviour
{
    //   全局变量
    public static Manager _instance;    //  单例
    private UIControler uiControler;
    public bool isPlay;   // 判断游戏的状态
    public int enemyNum;
    public int ggType;//广告类型

    private float startHitTime;//进入后台的时间

    public PlayerControler a;
    [HideInInspector]
    public PlayerControler playerCs;
    public AudioSource audioSource;                   //音频组件
    [HideInInspector]
    public Vector3[] enemyPosList1 = new Vector3[8];  //填充附近位置的小矩形的坐标

    public Transform resultPanel;   //总结面板生成的位置    


    void Awake()
    {
        //场景中没有SDKManager时，从Resources动态实例化挂有SDKManager的预置体
        if (GameObject.Find("SDKManager") == null)
        {
            GameObject obj = Resources.Load("SDKManager") as GameObject;
            // The instance keeps the prefab's name, so the Find above sees it from then on and no
            // second copy is created.
            Instantiate(obj).name = obj.name;
        }
        audioSource = GetComponent<AudioSource>();
        _instance = this;  //建立单例
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Debug.Log("进入前台");
            if (Time.realtimeSinceStartup - startHitTime >= 10)
            {
                // This version reads UIControler.instance.ggVal instead of AdsManager's ggval; the
                // cooldowns are 80, 30 and zero seconds as in GoManager.
                if (UIControler.instance.ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_1 = false;
                    StartCoroutine("ResetTimeGG1");
                }
                if (UIControler.instance.ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_2 = false;
                    StartCoroutine("ResetTimeGG2");
                }
                if (UIControler.instance.ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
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
    public void getGG()
    {
        // Calls getGtp on the current Android activity. Unlike AudioManager.Shake there is no
        // try/catch, so a Java exception reaches the caller.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("getGtp");
            }
        }
    }

    //===========================   方法    ========================================
    void Start()
    {
        uiControler = GetComponent<UIControler>();
        // Always 8, the fixed length of enemyPosList1.
        enemyNum = enemyPosList1.Length;// 填充敌人的长度

        //每两分钟保证有刷新一次BANNER
        InvokeRepeating("setBanner", 0, 120);

        //获取playerControler脚本 
        playerCs = GameObject.Find("player").GetComponent<PlayerControler>();
    }

    public void setBanner()
    {
        if (UIControler.instance.ggVal != 0)
        {
            AdsManager.instance.BannerShow();
        }
    }

    //设置广告类型 并展示 
    public void setGGtype(string id)
    {
        // int.Parse throws on non-numeric text, and then nothing below runs.
        ggType = int.Parse(id);
        UIControler.instance.SetJlButton();
        Debug.Log("Unity取到参数：" + ggType);
        // For example, "1" sets adInterval to 60, then ggType becomes 2 and timerNum 60; "3" gives
        // 10 and 10. Any other number keeps the previous adInterval and restarts timerNum from it.
        if (ggType == 1)
        {
            SDKManager._instance.adInterval = 60;
        }
        else if (ggType == 2)
        {
            SDKManager._instance.adInterval = 30;
        }
        else if (ggType == 3)
        {
            SDKManager._instance.adInterval = 10;
        }
        if (ggType == 1) { ggType = 2; }
        SDKManager._instance.timerNum = SDKManager._instance.adInterval;
    }

    //  弹出文本消息，与城市中的 GoManager.ShowHnit 相同，3秒后消失
    public void ShowPopupHint(string Msg)
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        if (canvas.Find("hint") != null)
        {
            return;
        }
        GameObject hintPre = Resources.Load("hint") as GameObject;
        // Instantiate with a parent keeps the prefab's local position and scale, so no reset
        // follows as in GoManager.ShowHnit; Canvas is found by name on every call.
        GameObject hint = Instantiate(hintPre, canvas);
        hint.name = hintPre.name;
        hint.transform.GetChild(0).GetComponent<Text>().text = Msg;
        Destroy(hint, 3);
    }

    public void InterstitialPlay(int ggtp)
    {
        // ggtp is ignored, and the interstitial is shown regardless of ad type.
        AdsManager.instance.CommonInsertAdsShow();
    }
    public void videoAd(int ggTP)
    {
    }
    public void BunnerPlay()
    {
    }

    public void exitGame()
    {
    }
}
