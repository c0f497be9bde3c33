/*
 * Runs a tap-to-escape meter on an Image's fillAmount. Each enable resets the bar to 0.7 and
 * starts a loop that drains 0.08 every 0.2 seconds, while each mouse press adds 0.15 unless the
 * player has failed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Struggle : MonoBehaviour
{
    private PlayerControler player;
    private Image struggleImg;

    void OnEnable()
    {
        player = GameObject.Find("player").GetComponent<PlayerControler>();
        struggleImg = GetComponent<Image>();
        struggleImg.fillAmount = 0.7f;
        StartCoroutine("StruggCd");
    }

    IEnumerator StruggCd()
    {
        while (true)
        {
            struggleImg.fillAmount -= 0.08f;
            yield return new WaitForSeconds(0.2f);
            // An empty bar sets player.isFail and closes the panel; reaching 1 leaves the loop,
            // sets isMustGetOut and closes it. With no presses, nine drains, about 1.8 seconds,
            // empty it from 0.7.
            if (struggleImg.fillAmount <= 0)
            {
                player.isFail = true;
                StopCoroutine("StruggCd");
                ClosePanel();
            }
            else if (struggleImg.fillAmount >= 1)
                break;
        }
        player.isMustGetOut = true;
        StopCoroutine("StruggCd");
        ClosePanel();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!player.isFail)
            {
                struggleImg.fillAmount += 0.15f;
            }
                
        }

    }

    void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }
}
