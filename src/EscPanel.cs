/*
 * Confirm dialog: cancel only hides the panel, while OK raises the saved InCityMainScene count by
 * one, stores it, then loads MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class EscPanel : MonoBehaviour
{
    public void OnCancelButton()
    {
        this.gameObject.SetActive(false);
    }

    public void OnOkButton()
    {
        int inMainSceneTimes = PlayerPrefs.GetInt("InCityMainScene");

        inMainSceneTimes++;
        PlayerPrefs.SetInt("InCityMainScene", inMainSceneTimes);
        
        SceneManager.LoadScene("MainScene");
    }

}
