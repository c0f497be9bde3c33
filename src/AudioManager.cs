/*
 * Plays the background track and one-shot sound effects, and asks the Android activity to vibrate
 * the device. Each effect loads a prefab from Resources, instantiates it and destroys it after a
 * fixed delay. Every method checks the AllManager switches at call time, so changing a switch
 * affects only later calls.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    //  全局变量
    public static AudioManager _instance;                //  单例
    [HideInInspector]
    public AudioSource audioSource;                      //  音频组件
  /// <summary>
  /// Each Awake overwrites _instance, so other scripts reach the AudioManager that woke last.
  /// </summary>
  private void Awake()
    {
        //建立单例
        _instance = this;
    }
    //  游戏开始时加载音效
    void Start()
    {
        //获取音频组件
        audioSource = GetComponent<AudioSource>();

        // The sound switch is read once here; changing AllManager.isAudio later does not play or
        // pause the background track.
        if (AllManager.isAudio)
            audioSource.Play();
        else
            audioSource.Pause();
    }

    /// <summary>
    /// The copies live 1, 2 and 7 seconds for the button, infection and win effects.
    /// </summary>
    public void ButtonAudio_Play()
    {
        if (AllManager.isAudio)
        {
            //生成指定位置
            Destroy(Instantiate(Resources.Load("Audio/ButtonMusic") as GameObject), 1);
        }
    }
    public void InfectMusic_Play()
    {
        if (AllManager.isAudio)
        {
            Debug.Log("生成音乐");
            //生成指定位置
            Destroy(Instantiate(Resources.Load("Audio/InfectMusic") as GameObject), 2);
        }
    }
    public void GameWinMusic_Play()
    {
        if (AllManager.isAudio)
        {
            //生成指定位置
            Destroy(Instantiate(Resources.Load("Audio/GameWinMusic") as GameObject), 7);
        }
    }

    public void Shake()
    {
        if (!AllManager.isShake)
            return;
        try
        {
            // Calls DeviceShake on the current Android activity. Any exception from the Java
            // bridge is caught and printed, so a failed call never reaches the caller.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("DeviceShake");
                }
            }
        }
        catch (System.Exception e)
        {
            print("Unity调用安卓异常：" + e.Message);
        }
    }

}
