/*
 * Closes itself, or for a return may show an interstitial and then loads build index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class ReturnPanel : MonoBehaviour
{

	public void OnClose()
	{
		this.gameObject.SetActive(false);
	}

    public void OnReturnMainPanel()
    {
		if (Manager._instance.ggType == 2) {
			Manager._instance.InterstitialPlay(1);
		}
		if (Manager._instance.ggType == 3) {
			Manager._instance.InterstitialPlay(1);
		}
		// Counts returns in PlayerPrefs; a missing key reads as 0.
		int inMainSceneTimes = PlayerPrefs.GetInt("InRunMainScene");
		inMainSceneTimes = inMainSceneTimes + 1;
		PlayerPrefs.SetInt ("InRunMainScene",inMainSceneTimes);
        SceneManager.LoadScene(1);
    }
}
