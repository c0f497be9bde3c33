/*
 * Each time it is enabled it hides the game panel and steps the saved customsNum through 0, 1 and
 * 2. On every second enable it may show an interstitial ad chosen by UIControler.ggVal, using the
 * same per-ad flags and re-arm coroutines as GameBedPanel. Start finds the preview model and
 * offers the first still-locked skin in SDKManager.textureUnLockStr. It records that skin's index
 * in skinLockNum, which SDKManager.unLockSkinCall uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour
{

    public GameObject showTheContainer;
    public Transform headParent;
    public GameObject gamePanel;

    public GameObject jlPanel;

    private void OnEnable()
    {
        print(transform.name);
        gamePanel.SetActive(false);

        UIControler.customsNum++;
        // From 2 the increment reaches 3 and wraps to 0, so the saved value stays within 0 to 2.
        if (UIControler.customsNum >= 3)
        {
            UIControler.customsNum = 0;
        }

        PlayerPrefs.SetInt("customsNum", UIControler.customsNum);

        UIControler.inResultPanel++;

        if (UIControler.inResultPanel >= 2)
        {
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

            UIControler.inResultPanel = 0;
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

    private void Start()
    {
        if (UIControler.instance.ggVal == 0)
        {
            jlPanel.SetActive(false);
            showTheContainer.SetActive(false);
        }
        // Needs a child named Model under showTheContainer, with a Sphere001 child carrying a
        // SkinnedMeshRenderer.
        model = showTheContainer.transform.Find("Model").gameObject;

        ShowSkinLock();
    }

    /// <summary>
    /// The letter j marks an unlocked slot, and an empty string counts as all unlocked.
    /// </summary>
    public bool IsAllJ(string str)
    {
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] != 'j')
            {
                return false;
            }
        }
        return true;
    }

    private void ShowSkinLock()
    {
        // The reward preview is hidden when the saved GGValSave is 0 or no locked slot remains.
        if (PlayerPrefs.GetInt("GGValSave") != 0)
        {
            // With the default "j123456789", index 0 is j, so index 1 is picked.
            // Material/enemy/man2 is loaded onto the preview, the container is shown and
            // skinLockNum is set to 1.
            if (!IsAllJ(SDKManager._instance.textureUnLockStr))
            {
                print("成功！！！");
                for (int i = 0; i < SDKManager._instance.textureUnLockStr.Length; i++)
                {
                    if (SDKManager._instance.textureUnLockStr[i] != 'j')
                    {
                        print(model.name + i);
                        model.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + (i + 1));
                        showTheContainer.SetActive(true);
                        SDKManager._instance.skinLockNum = i;
                        break;
                    }
                }
            }
            else
            {
                showTheContainer.SetActive(false);
                jlPanel.SetActive(false);
            }
        }
        else
        {
            showTheContainer.SetActive(false);
            jlPanel.SetActive(false);
        }
    }
    GameObject model;
    public void OnFreeGetSkin()
    {
        AdsManager.instance.UnCommonvideoAdsShow(3);
    }

}
