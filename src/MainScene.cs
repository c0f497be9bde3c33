/*
 * Runs the start menu. On start it creates two PlayerPrefs counters at 0 if they are missing, and
 * it shows a banner when any of the four AdsManager ad flags is set. The buttons reveal a loading
 * slider and load a scene asynchronously. Focus changes measure how long the app stayed in the
 * background, and a return after 10 seconds or more shows an interstitial for the mode chosen by
 * ggval. It then closes that mode's gate and starts a coroutine that reopens it later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainScene : MonoBehaviour
{

    public Slider loading_Silder;
    public GameObject moreGamesBtn;
    private string moreGamesURL = "https://app.cdo.oppomobile.com/home/game/simple";

    private int inRunMainSceneTimes = 0;
    private int inCityMainSceneTimes = 0;

    /// <summary>
    /// This is set when focus is lost and read when focus returns. It starts at 0, so a first focus
    /// event 10 or more seconds after launch also qualifies.
    /// </summary>
    private float startHitTime;
    private float time;

    void Start()
    {
        //第一次进入游戏
        if (!PlayerPrefs.HasKey("InRunMainScene"))
        {
            //存储进入Run主场景的次数
            PlayerPrefs.SetInt("InRunMainScene", 0);
        }
        // These keys are written only when absent, so counts already saved survive a restart.
        if (!PlayerPrefs.HasKey("InCityMainScene"))
        {
            //存储进入城市主场景的次数
            PlayerPrefs.SetInt("InCityMainScene", 0);
        }

        //小游戏Banner广告
        if(AdsManager.instance.isAds_GG1 || AdsManager.instance.isAds_GG2 || AdsManager.instance.isAds_GG3 || AdsManager.instance.isAds_GG4)
            AdsManager.instance.BannerShow();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
    }

    IEnumerator scaleBtn()
    {
        // The button shrinks to 80% for one second and then returns to full size.
        moreGamesBtn.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        yield return new WaitForSeconds(1f);
        moreGamesBtn.transform.localScale = new Vector3(1f, 1f, 1f);
    }


    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Debug.Log("进入前台");
            //进入后台超过10秒，强插
            if ((Time.realtimeSinceStartup - startHitTime) >= 10f)
            {
                if (AdsManager.instance.ggval == 1 && AdsManager.instance.isCanShowInsert_1)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_1 = false;
                    // The coroutine is started by its name string, so this text must match the
                    // method name exactly.
                    StartCoroutine("ResetTimeGG1");    //1分20s一次
                }

                if (AdsManager.instance.ggval == 2 && AdsManager.instance.isCanShowInsert_2)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_2 = false;
                    StartCoroutine("ResetTimeGG2"); //30s一次 
                }

                if (AdsManager.instance.ggval == 3 && AdsManager.instance.isCanShowInsert_3)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_3 = false;
                    // ResetTime waits zero seconds, so mode 3's gate reopens after one frame and
                    // every qualifying return can show an ad.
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

    //下一帧填充
    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0f);
        AdsManager.instance.isCanShowInsert_3 = true;
    }

    //一分20秒填充一次
    IEnumerator ResetTimeGG1()
    {
        yield return new WaitForSeconds(80f);
        AdsManager.instance.isCanShowInsert_1 = true;
    }

    //30s填充一次
    IEnumerator ResetTimeGG2()
    {
        yield return new WaitForSeconds(30f);
        AdsManager.instance.isCanShowInsert_2 = true;
    }

    //进入Run
    public void OnOpenRunGame()
    {
        if (!loading_Silder.gameObject.activeSelf)
        {
            loading_Silder.gameObject.SetActive(true);
        }
        StartCoroutine(Loading_CR("Play"));
    }

    //进入城市
    public void OnOpenCityGame()
    {
        if (!loading_Silder.gameObject.activeSelf)
        {
            loading_Silder.gameObject.SetActive(true);
        }
        StartCoroutine(Loading_CR("MainScene"));
    }

    //更多游戏
    public void OnMoreGames()
    {
        AdsManager.instance.MoreGame();
    }

    IEnumerator Loading_CR(string sceneName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        while (!async.isDone)
        {
            // The slider receives the operation's progress fraction each frame until the load
            // completes.
            loading_Silder.value = async.progress;
            yield return null;
        }

    }

}
