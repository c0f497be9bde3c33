/*
 * Counts result-screen openings in the static UIManager.inResultTimes and may show an interstitial
 * ad on every second one. UIManager's ggVal picks which ad path runs, and each path is gated by
 * its own AdsManager flag. A coroutine sets that flag back to true after 80 s, after 30 s or at
 * once. The continue button saves a raised InCityMainScene count and reloads MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameBedPanel : MonoBehaviour
{
    private void Start()
    {
        UIManager.inResultTimes++;

        // The count is static, so it carries across panel instances: the first Start leaves it at
        // 1, and the second reaches 2, may show an ad and resets it to 0 whether or not an ad was
        // shown.
        if (UIManager.inResultTimes >= 2)
        {
            if (UIManager._instance.ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_1 = false;

                // The coroutine runs on this object, so the flag only returns to true if the
                // object stays active for the full 80 s.
                StartCoroutine("ResetTimeGG1");
            }

            if (UIManager._instance.ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_2 = false;

                StartCoroutine("ResetTimeGG2");
            }

            if (UIManager._instance.ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_3 = false;

                StartCoroutine("ResetTime");
            }

            UIManager.inResultTimes = 0;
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
    public void OnContinueButton()
    {
        int inMainSceneTimes = PlayerPrefs.GetInt("InCityMainScene");

        inMainSceneTimes++;
        PlayerPrefs.SetInt("InCityMainScene", inMainSceneTimes);
        SceneManager.LoadScene("MainScene");
    }

    
}
