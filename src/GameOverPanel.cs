/*
 * Fills the end-of-round ranking board and meters interstitial ads when the panel starts. Start
 * destroys the indicator objects StartPanel keeps, writes one row per GoManager character, marks
 * the round over and counts result visits in UIManager.inResultTimes. On every second visit it may
 * show an ad for the active ggVal, clearing that mode's flag and starting a coroutine that sets it
 * back later. The continue button clears the game-over flag, counts the visit in PlayerPrefs and
 * reloads MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameOverPanel : MonoBehaviour
{
    public static GameOverPanel _instance;
    public Transform items;
    public Sprite itemSprite;


	void Start()
	{
		// Each indicator object is destroyed before Clear, because clearing the list alone would
		// leave the objects in the scene.
		if (StartPanel._instance.arrIndicationArr.Count > 0)
		{
			for (int i = 0; i < StartPanel._instance.arrIndicationArr.Count; i++)
			{
				Destroy(StartPanel._instance.arrIndicationArr[i]);
			}
			StartPanel._instance.arrIndicationArr.Clear();
		}
		RankList();
		StartPanel._instance.isGameOver = true;

		UIManager.inResultTimes++;
		// The counter goes back to 0 here whether or not an ad was shown, so a visit count of 1
		// then 2 means only every second result screen checks for an ad.
		if (UIManager.inResultTimes >= 2) {
			if (UIManager._instance.ggVal == 1 && AdsManager.instance.isCanShowInsert_1 == true) {
				Debug.Log("展示插屏广告");		
				AdsManager.instance.CommonInsertAdsShow();
				AdsManager.instance.isCanShowInsert_1 = false;
				StartCoroutine ("ResetTimeGG1");
			}
			if (UIManager._instance.ggVal == 2 && AdsManager.instance.isCanShowInsert_2 == true) {
				Debug.Log("展示插屏广告");		
				AdsManager.instance.CommonInsertAdsShow();
				AdsManager.instance.isCanShowInsert_2 = false;
				StartCoroutine ("ResetTimeGG2");
			}
			if (UIManager._instance.ggVal == 3 && AdsManager.instance.isCanShowInsert_3 == true) {
				Debug.Log("展示插屏广告");		
				AdsManager.instance.CommonInsertAdsShow();
				AdsManager.instance.isCanShowInsert_3 = false;
				StartCoroutine ("ResetTime");
			}
			UIManager.inResultTimes = 0;
		}

	}
	/// <summary>
	/// Mode 3 is re-enabled after a zero-second wait, against 80 seconds for mode 1 and 30 for mode
	/// 2.
	/// </summary>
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
	void RankList()
	{
		// Row i is child i of items and must contain a node named "Itme" plus i+1, and playerList
		// needs at least items.childCount entries. A Player_Control entry gets itemSprite, white
		// text and the stored player name; any other entry is read as EnemyAI_Control. A dead
		// character shows dieImg.
		for (int i = 0; i < items.childCount; i++)
		{
			Transform item = items.GetChild(i).Find("Itme" + (i+1));
			if (GoManager._instance.playerList[i].GetComponent<Player_Control>() != null)
			{
				item.GetComponent<Image>().sprite = itemSprite;
				item.Find("Image").GetComponent<Image>().color = Color.white;
				item.Find("takeCount").GetComponent<Text>().color = Color.white;
				item.Find("x").GetComponent<Text>().color = Color.white;
				item.Find("name").GetComponent<Text>().color = Color.white;
				item.Find("takeCount").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<Player_Control>().takeCount.ToString();
				item.Find("name").GetComponent<Text>().text = AllManager.playerName;
				if (GoManager._instance.playerList[i].GetComponent<Player_Control>().isPlayerBeing == false)
				{
					item.Find("dieImg").gameObject.SetActive(true);
				}
			}
			else
			{
				item.Find("takeCount").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().takeCount.ToString();
				item.Find("name").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().enemyName;
				if (GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().isEnemyBeing == false)
				{
					item.Find("dieImg").gameObject.SetActive(true);
				}
			}

		}
	}


    public void OnCotinueButton()
    {
        StartPanel._instance.isGameOver = false;
        // GetInt returns 0 when the key is absent, so the first continue stores 1.
        int inMainSceneTimes = PlayerPrefs.GetInt("InCityMainScene");
        inMainSceneTimes = inMainSceneTimes + 1;
        PlayerPrefs.SetInt("InCityMainScene",inMainSceneTimes);
        SceneManager.LoadScene("MainScene");
    }
}
