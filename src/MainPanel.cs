/*
 * Handles the main menu: it saves the vibration toggle to PlayerPrefs and opens the play1 scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainPanel : MonoBehaviour
{
    int startTimes = 0;
    public GameObject startButton;
    public ResultPanel resultPanel;
    GameObject lockImg;

    void Start()
    {
        startTimes++;
        Invoke("MainPanelShowAd", 1.8f);
    }
    void MainPanelShowAd()
    {
    }
    /// <summary>
    /// 震动开关按钮
    /// </summary>
    /// <param name="ison"></param>
    public void OnShakeToggle(bool ison)
    {
        if (ison)
        {
            // The setting is saved as 1 or 0 under isShake, and switching it on shakes the device
            // once.
            SDKManager._instance.isShake = 1;
            PlayerPrefs.SetInt("isShake", SDKManager._instance.isShake);
            SDKManager._instance.Shake();
        }
        else
        {
            SDKManager._instance.isShake = 0;
            PlayerPrefs.SetInt("isShake", SDKManager._instance.isShake);
        }
    }
    /// <summary>
    /// 打开选择关卡场景
    /// </summary>
    public void OnReturnMainScene()
    {
        SceneManager.LoadScene("play1");
    }
}
