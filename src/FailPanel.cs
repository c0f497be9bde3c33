/*
 * When enabled, it hides the game panel and calls Manager's InterstitialPlay(1) if ggType is 1, 2
 * or 3; any other value shows nothing.
 */
using UnityEngine;

public class FailPanel : MonoBehaviour
{
    public GameObject gamePanel;
    private void OnEnable()
    {
        gamePanel.SetActive(false);
        if (Manager._instance.ggType == 1 || Manager._instance.ggType == 2)
        {
            Manager._instance.InterstitialPlay(1);
        }
        else if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(1);
        }
    }
}
