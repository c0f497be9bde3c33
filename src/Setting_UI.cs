/*
 * Binds the sound and vibration toggles to AllManager's isAudio and isShake flags. Start requests
 * an ad and copies the saved flags into the toggles, icons and background music. Each toggle
 * handler plays the click sound, updates its flag and the music or vibration, then persists
 * through GoManager.SaveJson.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_UI : MonoBehaviour 
{
    public AudioSource bgAudioSoure;
    public Toggle audioToggle;
    public Toggle ShakeToggle;
    public GameObject music1;
    public GameObject music2;

	void Start () 
    {
        GoManager._instance.ShowInertAd(1);
        InitAudioAndShake();
	}
    /// <summary>
    /// 音效事件监听
    /// </summary>
    /// <param name="ison">是否选中</param>
    public void OnAudioToggle(bool ison)
    {
        AudioManager._instance.ButtonAudio_Play();
        if (ison)
        {
            AllManager.isAudio = true;
            bgAudioSoure.Play();

        }
        else
        {
            AllManager.isAudio = false;
            bgAudioSoure.Pause();
            
        }
        GoManager._instance.SaveJson();
    }
    /// <summary>
    /// 震动事件监听
    /// </summary>
    /// <param name="ison">是否选中</param>
    public void OnShakeToggle(bool ison)
    {
        AudioManager._instance.ButtonAudio_Play();
        if (ison)
        {
            AllManager.isShake = true;
            // Vibrates once as feedback that vibration is now on.
            Handheld.Vibrate();
        }

        else
        {
            AllManager.isShake = false;
        }
        GoManager._instance.SaveJson();

    }
	
    public void OnColsePanelButton()
    {
        AudioManager._instance.ButtonAudio_Play();
        this.gameObject.SetActive(false);
    }
    private void InitAudioAndShake()
    {
        // music1 is shown while sound is on and music2 while it is off; the two are always set
        // opposite.
        if (AllManager.isAudio)
        {
            audioToggle.isOn = true;
            music1.SetActive(true);
            music2.SetActive(false);
            bgAudioSoure.Play();
        }
        else
        {
            audioToggle.isOn = false;
            music1.SetActive(false);
            music2.SetActive(true);
            bgAudioSoure.Pause();
            
        }

        if (AllManager.isShake)
            ShakeToggle.isOn = true;
        else
            ShakeToggle.isOn = false;
    }
}
