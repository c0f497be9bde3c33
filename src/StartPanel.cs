/*
 * Runs the pre-game menu: name, top score, skin and hat selection, and the start button. Start
 * assigns a random name from AllManager.enemyNameArray and, in ggVal mode 0, hides the ad-related
 * UI and unlocks every capLockList entry. The arrow buttons step playerCapNum through 1 to 10 and
 * let SwitchTheHat show or hide the lock; in skin mode they also swap the preview material, save
 * the index and, on even numbers, may show an interstitial using the same cooldown flags as
 * GameOverPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartPanel : MonoBehaviour
{
    public static StartPanel _instance;
    public GameObject settingPanel;
	public Transform player;
    private Player_Control playerCs;
    public InputField nameInputFile;
    public Text nameText;
	public GameObject AdButton;
	public GameObject toggles;
	public GameObject stimulateUIs;
	public GameObject startAddPeo;
	public GameObject unLockSkin;

    public List<int> enemySkinIndexArr = new List<int>();
    /// <summary>
    /// GameOverPanel destroys these objects and clears the list when the round ends.
    /// </summary>
    public List<GameObject> arrIndicationArr = new List<GameObject>();

    [HideInInspector]
    public bool isStartGame = false;

    /// <summary>
    /// 1-based selection: 1 to 10 while choosing skins or hats.
    /// </summary>
    private int playerCapNum = 1;
    public Text topScoreLabel;
    public Toggle colorTogglel;
    public Toggle capToggle;
    public Image lockimg;
    public Button ulockButton;

    /// <summary>
    /// Indexed by playerCapNum - 1, so it needs at least 10 materials.
    /// </summary>
    public Material[] skinMaterialArr;

	public bool isGameOver = false;

    void Awake()
    {
        _instance = this;
		Debug.Log("小弟人数" + player.transform.Find("PlayerChlidrens").childCount);
    }

	void Start () 
    {
        int index = Random.Range(0, AllManager.enemyNameArray.Length);
        // Random.Range with ints excludes the upper bound, so index runs from 0 to Length - 1; the
        // chosen name is saved at once.
        if (AllManager.enemyNameArray[index] != null)
        {
            AllManager.playerName = AllManager.enemyNameArray[index];
            GoManager._instance.SaveJson();
        }
        nameInputFile.text = AllManager.playerName;
        nameText.text = AllManager.playerName;
        playerCs = player.GetComponent<Player_Control>();
        topScoreLabel.text = AllManager.topScore.ToString();

        if (UIManager._instance.ggVal == 0) {//没有广告玩家可以直接解锁皮肤

			startAddPeo.SetActive (false);
			unLockSkin.SetActive (false);
			stimulateUIs.SetActive (false);
			for (int i = 0; i < AllManager.capLockList.Count; i++) {
				if (AllManager.capLockList [i] == true) {
					AllManager.capLockList [i] = false;
				}
			}
		}
		// The unlock button is only useful with the lock image up, so it is hidden whenever the
		// lock is hidden.
		if (lockimg.gameObject.activeSelf == false) {
			unLockSkin.SetActive (false);
		}
    }
    /// <summary>
    /// 设置事件监听
    /// </summary>
    public void OnSettingButton()
    {
        AudioManager._instance.ButtonAudio_Play();
        settingPanel.SetActive(true);
    }

    /// <summary>
    /// 开始游戏事件监听
    /// </summary>
    public void OnStartGameButton()
    {
        AudioManager._instance.ButtonAudio_Play();

        enemySkinIndexArr.Clear();
        //添加玩家自己的演示
        int playerSkinIndex = PlayerPrefs.GetInt("SkinMaterIndex");
        Debug.Log("玩家皮肤ID"+playerSkinIndex);
        enemySkinIndexArr.Add(playerSkinIndex);

        // A visible lock image marks the current selection as locked; the hint is shown and
        // nothing else changes.
        if (lockimg.gameObject.activeInHierarchy)
        {
            GoManager._instance.ShowHnit("该道具还未解锁！");
            return;
        }

        // The chosen number is copied to AllManager.selectCapNum and the round timer started
        // before the player starts, then the menu hides and state is saved.
        isStartGame = true;
        AllManager.isGetCap = true;
        AllManager.selectCapNum = playerCapNum;
        UIManager._instance.timer.SetActive(true);
        UIManager._instance.StartTimer();
        playerCs.nameLabel.text = AllManager.playerName;
        player.GetComponent<Player_Control>().PalyerStart();
        this.gameObject.SetActive(false);
        GoManager._instance.SaveJson();
    }
    /// <summary>
    /// 切换帽子
    /// </summary>
    /// <param name="index">帽子序号</param>
    private void SwitchTheHat(int index)
    {
		// index is 1-based, so entry index - 1 is checked, and unlockingCapNum keeps that 0-based
		// form. A locked entry with ggVal 0 changes neither image, so the previous lock state
		// stays on screen.
		if (AllManager.capLockList [index - 1] == false) {
			lockimg.gameObject.SetActive(false);
			unLockSkin.SetActive(false);
		}
		else {
			if (UIManager._instance.ggVal != 0) {
				//帽子是上锁的
				GoManager._instance.unlockingCapNum = index - 1;
				lockimg.gameObject.SetActive(true);
				unLockSkin.SetActive (true);
			}
		}
    }
    /// <summary>
    /// 向左选帽子
    /// </summary>
    public void OnLeftSelectColorButton()
    {
        AudioManager._instance.ButtonAudio_Play();
		if (colorTogglel.isOn)
        {
            // Skin mode wraps 1 back to 10; at 1 a left press gives 10, which is even, so the ad
            // check below runs.
            if (playerCapNum == 1)
            {
                playerCapNum = 10;
            }
            else
            {
                playerCapNum -= 1;
            }
			// Only even numbers reach the ad check, and each mode shows an ad only while its
			// cooldown flag is true.
			if (playerCapNum % 2 == 0) {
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
			}

            SwitchTheHat(playerCapNum);
            // The preview always wears the selected material, but only an unlocked choice is kept;
            // a locked one falls back to material 0 in playerMaterial and SkinMaterIndex. Choosing
            // locked skin 4 previews material 3 and saves 0.
            player.gameObject.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = skinMaterialArr[playerCapNum-1];
            if(!AllManager.capLockList[playerCapNum-1])
            {
                
                playerCs.playerMaterial = skinMaterialArr[playerCapNum - 1];
                PlayerPrefs.SetInt("SkinMaterIndex",playerCapNum-1);
            }
            else
            {
                playerCs.playerMaterial = skinMaterialArr[0];
                PlayerPrefs.SetInt("SkinMaterIndex",0);
            }
        }
        else
        {
            // Hats wrap from 1 to 10; hats only update the lock state, not the material.
            if (playerCapNum == 1)
            {
				playerCapNum = 10;
            }
            else
            {
                playerCapNum -= 1;
            }
            SwitchTheHat(playerCapNum);
        }


    }
	/// <summary>
	/// Same waits as GameOverPanel: mode 3 after zero seconds, mode 1 after 80, mode 2 after 30.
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

    /// <summary>
    /// 向右选帽子
    /// </summary>
    public void OnRightSelectColorButton()
    {
        AudioManager._instance.ButtonAudio_Play();
        if (colorTogglel.isOn)
        {
            // Skin mode wraps 10 back to 1; the ad check and material handling then match the left
            // button.
            if (playerCapNum == 10)
            {
                playerCapNum = 1;
            }
            else
            {
                playerCapNum += 1;
            }
			if (playerCapNum % 2 == 0) {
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
			}

			SwitchTheHat(playerCapNum);
			player.gameObject.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = skinMaterialArr[playerCapNum-1];
			if(!AllManager.capLockList[playerCapNum-1])
			{
				
				playerCs.playerMaterial = skinMaterialArr[playerCapNum - 1];
				PlayerPrefs.SetInt("SkinMaterIndex",playerCapNum-1);
			}
			else
			{
				playerCs.playerMaterial = skinMaterialArr[0];
				PlayerPrefs.SetInt("SkinMaterIndex",0);
			}
        }
        else
        {
            // Going right from hat 10 wraps to 1.
            if (playerCapNum == 10)
            {
                playerCapNum = 1;
            }
            else
            {
                playerCapNum += 1;
            }
            SwitchTheHat(playerCapNum);
        }
    }

	public void ShowAdButton()
	{
	}

	public void OnReturnMainScene()
	{
		SceneManager.LoadScene ("play1");
	}
}
