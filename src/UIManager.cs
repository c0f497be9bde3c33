/*
 * Awake restores ggVal and preloads a video ad when it is nonzero, and Start counts one more scene
 * entry in the saved InCityMainScene key. Update shows an interstitial once that count reaches 3.
 * After two one-second delays, StartTimer begins a 1:59 countdown drawn as minute, tens and units
 * digits. At 0:00 the round ends: a beaten top score is saved and the game-over panel replaces the
 * playing panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager _instance;
    int timeMinute = 2;
    Player_Control playerCs;

    public GameObject gameOverPanel;
    public GameObject playingPanel;

    public GameObject timer;
    public UnityEngine.UI.Text timeSecond_Text;
    public UnityEngine.UI.Text timeSScond_Text;
    public UnityEngine.UI.Text timeMinute_Text;

    int timeSecond;

    private void Awake()
    {
        _instance = this;
        ggVal = PlayerPrefs.GetInt("GGValSave");

        if(ggVal != 0)
        {
            AdsManager.instance.PreLoadVideo();
        }
       
    }


    void Start()
    {
        // Start needs an object named Waimai with Player_Control; its takeCount, playerMsguUIPanel
        // and joystick are used when time runs out.
        playerCs = GameObject.Find("Waimai").transform.GetComponent<Player_Control>();
        
        //------------------------------穿插广告------------------------------//
        inMainSceneTimes = PlayerPrefs.GetInt("InCityMainScene");

        inMainSceneTimes++;
        PlayerPrefs.SetInt("InCityMainScene", inMainSceneTimes);

       
    }


    public int inMainSceneTimes;

    public int ggVal;

    public static int inResultTimes;

    void Update()
    {
        // Once the count reaches 3 it is cleared and saved even when ggVal is 0 or a flag blocks
        // the ad, so this check acts only once per threshold crossing.
        if (inMainSceneTimes >= 3)
        {
            if (ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_1 = false;

                StartCoroutine("ResetTimeGG1");

                inMainSceneTimes = 0;
                PlayerPrefs.SetInt("InCityMainScene", inMainSceneTimes);
            }

            if (ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_2 = false;
               
                StartCoroutine("ResetTimeGG2");

                inMainSceneTimes = 0;
                PlayerPrefs.SetInt("InCityMainScene", inMainSceneTimes);
            }

            if (ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_3 = false;

                // WaitForSeconds(0) resumes on a following frame, so isCanShowInsert_3 is re-armed
                // almost at once.
                StartCoroutine("ResetTime");

            }

            inMainSceneTimes = 0;
            PlayerPrefs.SetInt("InCityMainScene", inMainSceneTimes);
        }
    }
    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0);
        AdsManager.instance.isCanShowInsert_3 = true;
    }

    IEnumerator ResetTimeGG1()
    {
        yield return new WaitForSeconds(80f);
        AdsManager.instance.isCanShowInsert_1 = true;
    }

    IEnumerator ResetTimeGG2()
    {
        yield return new WaitForSeconds(30f);
        AdsManager.instance.isCanShowInsert_2 = true;
    }

    /// <summary>
    /// Starts at 1:59: for 59 the units digit is 59 % 10 = 9 and the tens digit is 59 / 10 = 5.
    /// </summary>
    void SetSecond()
    {
        timeMinute = 1;
        timeSecond = 59;
        timeSecond_Text.text = (timeSecond % 10).ToString();
        timeSScond_Text.text = (timeSecond / 10).ToString();
        timeMinute_Text.text = timeMinute.ToString();
        InvokeRepeating("CountDownSecond", 1f, 1f);
    }

    void CountDownSecond()
    {
        // Once both values reach zero, later repeating calls return at once, because nothing
        // cancels the InvokeRepeating.
        if(timeMinute == 0 && timeSecond == 0)
        {
            return;
        }
        timeSecond--;

        if (timeSecond == 0)
        {
            if (timeMinute == 0)
            {
                timeSecond_Text.text = "0";
                timeSScond_Text.text = "0";
                print("时间到");
                GoManager._instance.ShowInertAd(1);
                // The top score is stored and saved only when this round's takeCount beats it.
                if (playerCs.takeCount>AllManager.topScore)
                {
                    AllManager.topScore = playerCs.takeCount;
                    GoManager._instance.SaveJson();
                }
                isTimeOut = true;
                playingPanel.SetActive(false);
                gameOverPanel.SetActive(true);
                playerCs.playerMsguUIPanel.SetActive(false);
                playerCs.joystick.SetActive(false);
                GoManager._instance.StopAllCoroutines();//时间到协成关闭
                AudioManager._instance.GameWinMusic_Play();
            }
            else
            {
                // With minutes left, 1:01 ticks to 0: the minute drops to 0, the seconds show 00,
                // and timeSecond becomes 60 so the next tick shows 59. The minute label updates
                // one second later.
                timeMinute--;
                Invoke("SubTimeMinute", 1f);
                timeSecond_Text.text = "0";
                timeSScond_Text.text = "0";
                timeSecond = 60;
            }
        }
        else
        {
            timeSecond_Text.text = (timeSecond % 10).ToString();
            timeSScond_Text.text = (timeSecond / 10).ToString();
        }
    }
    void SubTimeMinute()
    {
        timeMinute_Text.text = timeMinute.ToString();
    }
    public bool isTimeOut;

    public void StartTimer()
    {
        Invoke("SetSecond", 1f);
    }

    
}
