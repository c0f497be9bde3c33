/*
 * Drives the main menu and match start for one scene: it restores saved settings, shows only the
 * saved map, and switches the player's texture or head with lock checks. It also runs a one-second
 * countdown that spawns eight named enemies, and shows interstitial ads under per-mode cooldowns.
 * Awake restores the map and sound state, and Start then restores the name and texture. startGame
 * locks the menu and starts the repeating Timer, and Timer calls StartAction when the count runs
 * out. PlayerPrefs keeps the sound flag, map index, skin index and a scene-visit counter between
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControler : MonoBehaviour
{
    public CameraManager cameraManager;
    public GameObject mainPanel;
    public GameObject resultPanel;
    /// <summary>
    /// Set in Awake to the most recent instance, so it points at the component of the currently
    /// loaded scene.
    /// </summary>
    public static UIControler instance;
    public Transform enemyPoint;
    public Material[] arr;
    /// <summary>
    /// Player texture index kept in 0..9; setPlayerSkin loads texture "man" + (colorIndex + 1), so
    /// 0 maps to man1 and 9 to man10.
    /// </summary>
    private int colorIndex;
    public GameObject sound1;
    public GameObject sound2;
    [HideInInspector]
    public PlayerControler player;
    public Text TimerLabel;
    public GameObject Hint;
    [HideInInspector]
    public int sceneType;

    /// <summary>
    /// Counts skin-button presses in both modes; every second press (count divisible by 2) tries to
    /// show an interstitial.
    /// </summary>
    private int skinCountBtCount;
    /// <summary>
    /// Countdown value shown in TimerLabel; startGame and Timer reset it to 3.
    /// </summary>
    int timer = 3;
    [HideInInspector]
    public bool isPause = true;
    /// <summary>
    /// Gates registering the repeating Timer in startGame; backClick clears it.
    /// </summary>
    bool isOne = true;
    [HideInInspector]
    public static int customsNum;
    [HideInInspector]
    public static int inResultPanel;

    public int PlayAudio = 1;
    public Transform maps;
    /// <summary>
    /// Number of maps; a saved customsNum of 3 or more falls back to 0 in Awake.
    /// </summary>
    private int mapCount = 3;
    public GameObject enemys;
    public GameObject failPanel;

    /// <summary>
    /// Selects what setPlayerSkin changes: 1 for the body texture, 2 for the head prefab.
    /// </summary>
    private int skinTypeNum = 1;

    public AudioSource bgm;
    public AudioSource click;

    public GameObject jlStartButton;
    public GameObject jlAddLvButton;
    public GameObject jlcolorButton;
    public GameObject jlSkinButton;

    public Transform startButton;
    public InputField inputField;
    public Text nameText;

    public GameObject gamePanel;

    public GameObject stuggleImg;

    public Transform headParent;

    public GameObject yanwuRight;
    public GameObject yanwuLeft;

    /// <summary>
    /// Head index kept in 0..12; loads prefab head_(headIndex + 1), and index 0 spawns no head.
    /// </summary>
    int headIndex = 0;

    /// <summary>
    /// Scene-entry counter persisted as "InRunMainScene"; Update shows an interstitial once it
    /// reaches 3 and then resets it.
    /// </summary>
    private int inMainSceneTimes = 0;

    public Toggle skinToggle;
    public Toggle colorToggle;

    /// <summary>
    /// Ad mode read from "GGValSave": 0 turns ads off, and 1, 2 and 3 pick which insert flag and
    /// cooldown are used.
    /// </summary>
    public int ggVal;

    private void Awake()
    {
        instance = this;

        ggVal = PlayerPrefs.GetInt("GGValSave");
        if (ggVal != 0)
        {
            // A rewarded video is preloaded only when some ad mode is on.
            AdsManager.instance.PreLoadVideo();
        }

        // With no saved value, sound1 and sound2 keep their scene state, and Update then persists
        // whatever sound1 shows.
        if (PlayerPrefs.HasKey("audioSource"))
        {
            PlayAudio = PlayerPrefs.GetInt("audioSource");
            if (PlayAudio == 1)
            {
                sound1.SetActive(true);
                sound2.SetActive(false);
            }
            else
            {
                sound2.SetActive(true);
                sound1.SetActive(false);
            }
        }

        if (PlayerPrefs.HasKey("customsNum"))
        {
            customsNum = PlayerPrefs.GetInt("customsNum");
        }

        // Example: a saved value of 3 with mapCount 3 resets to map 0.
        if (customsNum >= mapCount)
        {
            customsNum = 0;
        }

        for (int i = 0; i < maps.childCount; i++)
        {
            if (i == customsNum)
            {
                maps.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                maps.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        // Each Start counts one more visit; with the increment in backClick, the counter moves
        // toward the threshold of 3 checked in Update.
        inMainSceneTimes = PlayerPrefs.GetInt("InRunMainScene");
        inMainSceneTimes++;
        PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);

        player = GameObject.Find("player").GetComponent<PlayerControler>();
        SetJlButton();

        // When a name is already saved, it is replaced by a random entry from
        // AllManager.enemyNameArray (skipped if that entry is null), and the saved value is then
        // copied into SDKManager.
        if (PlayerPrefs.HasKey("playerName"))
        {
            int i = Random.Range(0, AllManager.enemyNameArray.Length);
            if (AllManager.enemyNameArray[i] != null)
            {
                PlayerPrefs.SetString("playerName", AllManager.enemyNameArray[i]);
            }
            SDKManager._instance.playerName = PlayerPrefs.GetString("playerName");
        }

        inputField.text = SDKManager._instance.playerName;
        nameText.text = SDKManager._instance.playerName;

        yanwuRight.SetActive(false);
        yanwuLeft.SetActive(false);

        // Reapplies the saved skin index; setPlayerSkin saves 0 instead when the chosen texture is
        // locked, so a locked texture is never restored here.
        colorIndex = PlayerPrefs.GetInt("SkinIndex");
        PlayerControler.instance.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + (colorIndex + 1));

        
    }
    /// <summary>
    /// With ads off, the two reward buttons are hidden and the start button is moved to x = 0; with
    /// ads on, the rewarded buttons are shown and the start button keeps its position.
    /// </summary>
    public void SetJlButton()
    {
        if (PlayerPrefs.GetInt("GGValSave") == 0)
        {
            jlStartButton.SetActive(false);
            jlAddLvButton.SetActive(false);
            Vector3 startButtonPos = startButton.localPosition;
            startButtonPos.x = 0;
            startButton.localPosition = startButtonPos;
            
        }
        else
        {
            jlStartButton.SetActive(true);
            jlAddLvButton.SetActive(true);
        }
        
    }
    void Update()
    {
        // sound1 being active is the sound-on state; the mute flags and the saved "audioSource"
        // value are rewritten on every frame to match it.
        if (sound1.activeSelf)
        {
            bgm.mute = false;
            click.mute = false;
            PlayerPrefs.SetInt("audioSource", 1);
        }
        else
        {
            bgm.mute = true;
            click.mute = true;
            PlayerPrefs.SetInt("audioSource", 0);
        }

        // Each ad mode uses its own flag and coroutine: mode 1 waits 80 s, mode 2 waits 30 s, and
        // mode 3 re-enables right after a zero-second wait.
        if (inMainSceneTimes >= 3)
        {
            if (ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
            {

                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_1 = false;
                StartCoroutine("ResetTimeGG1");

            }

            if (ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
            {

                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_2 = false;
                StartCoroutine("ResetTimeGG2");

            }

            if (ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
            {

                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_3 = false;
                StartCoroutine("ResetTime");

            }
            // The counter resets even when no ad was shown because its flag was still cooling
            // down.
            inMainSceneTimes = 0;
            PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);
        }
        
        if (mainPanel.activeSelf)
        {
            // Escape is handled only while the main panel is visible.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene("play1");
            }
        }
    }

    public void colorToggleClick(bool ison)
    {
        if (ison)
        {
            skinTypeNum = 1;
            // Calling setPlayerSkin still counts as one press toward the every-second-press ad
            // check.
            setPlayerSkin(0); //因为不减加此处刷新ui表现
        }
    }

    public void skinToggleClick(bool ison){

        if (ison)
        {
            skinTypeNum = 2;
            setPlayerSkin(0); //因为不减加此处刷新ui表现

        }
    }

    public GameObject lockImg;
    /// <summary>
    /// i is the step (-1, 0 or +1 from the buttons and toggles) added to the current index before
    /// it wraps; the lock image reflects whether the chosen entry's character in the unlock string
    /// is 'j'.
    /// </summary>
    public void setPlayerSkin(int i)
    {
        if (skinTypeNum == 1)
        {
            var playMaterial = PlayerControler.instance.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0];

            //判定材质穿戴
            colorIndex += i;
            skinCountBtCount++;
            if (skinCountBtCount % 2 == 0)
            {
                if (ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
                {

                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_1 = false;
                    StartCoroutine("ResetTimeGG1");

                }

                if (ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
                {

                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_2 = false;
                    StartCoroutine("ResetTimeGG2");

                }

                if (ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
                {

                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_3 = false;
                    StartCoroutine("ResetTime");

                }

            }

            // Wraps both ends: stepping -1 from 0 gives 9, and stepping +1 from 9 gives 0.
            if (colorIndex < 0)
            {
                colorIndex = 9;
            }

            if (colorIndex > 9)
            {
                colorIndex = 0;
            }

            // A locked texture is still shown as a preview, but 0 is saved so the next Start
            // applies an unlocked texture.
            if (SDKManager._instance.textureUnLockStr[colorIndex]!='j')
            {
                lockImg.SetActive(true);
                PlayerPrefs.SetInt("SkinIndex", 0);

            }
            else {
                lockImg.SetActive(false);
                PlayerPrefs.SetInt("SkinIndex", colorIndex);

            }

            // The texture is set on materials[0], which gives this renderer its own material
            // instance.
            PlayerControler.instance.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + (colorIndex + 1));
        }
        else if (skinTypeNum == 2)
        {
            skinCountBtCount++;
            if (skinCountBtCount % 2 == 0)
            {
                if (ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
                {

                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_1 = false;
                    StartCoroutine("ResetTimeGG1");

                }

                if (ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
                {

                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_2 = false;
                    StartCoroutine("ResetTimeGG2");

                }

                if (ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
                {

                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_3 = false;
                    StartCoroutine("ResetTime");

                }

            }
            //查看皮肤是否解锁 
            headIndex += i;
            // Wraps within 0..12: -1 becomes 12 and 13 becomes 0.
            if (headIndex < 0)
            {
                headIndex = 12;
            }
            if (headIndex > 12)
            {
                headIndex = 0;
            }
            // Unlike color mode, nothing is saved here, so the head choice lasts only for this
            // scene.
            if (SDKManager._instance.skinUnLockStr[headIndex]!='j')
            {
                lockImg.SetActive(true);
            }
            else {
                lockImg.SetActive(false);
            }

            GameObject headprefab = Resources.Load("head/head_" + (headIndex + 1)) as GameObject;

            // Only the first child is destroyed, so the parent is expected to hold at most one
            // head; Destroy takes effect at the end of the frame.
            if (headParent.childCount > 0) {
                Destroy(headParent.GetChild(0).gameObject);
            }
            // Index 0 leaves the parent empty, which shows no head.
            if (headIndex > 0) {
                GameObject head = GameObject.Instantiate(headprefab);
                head.transform.SetParent(headParent);
                head.transform.localPosition = new Vector3(0, 0.25f, 0);
                head.transform.localEulerAngles = Vector3.zero;

            }
        }
    }

    /// <summary>
    /// Zero-second wait: flag 3 comes back on a later frame, so mode 3 shows at most one
    /// interstitial per frame.
    /// </summary>
    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0);
        AdsManager.instance.isCanShowInsert_3 = true;
    }

    IEnumerator ResetTimeGG1()
    {
        yield return new WaitForSeconds(80);
        AdsManager.instance.isCanShowInsert_1 = true;
    }

    IEnumerator ResetTimeGG2()
    {
        yield return new WaitForSeconds(30);
        AdsManager.instance.isCanShowInsert_2 = true;
    }

    /// <summary>
    /// Refuses to start while the lock image is visible, so a locked texture or head preview can't
    /// be taken into a match; i is not read.
    /// </summary>
    public void startGame(int i)
    {
        if (lockImg.activeInHierarchy)
        {
            Manager._instance.ShowPopupHint("请先解锁该皮肤");
            return;
        }
        
        SDKManager._instance.playerName = PlayerPrefs.GetString("playerName");
        player.nameLabel.text = SDKManager._instance.playerName;
        cameraManager.PlayStartAnim();
        mainPanel.SetActive(false);
        TimerLabel.gameObject.SetActive(true);
        Hint.SetActive(true);
        timer = 3;
        TimerLabel.text = timer.ToString();
        // isPause stays true until Timer calls StartAction, and Timer needs it true when the count
        // reaches 0.
        isPause = true;
        if (isOne)
        {
            // First tick after 1 s, then every second; the label goes 3, 2, 1, 0, and the fourth
            // tick starts the match.
            InvokeRepeating("Timer", 1.0f, 1.0f);
        }
    }

    public void OnWdButtonClick()
    {
        AdsManager.instance.UnCommonvideoAdsShow(1);
    }

    /// <summary>
    /// Only sets the flag; the effect and its 20 s timeout start in StartAction, so this must run
    /// before the countdown ends to count.
    /// </summary>
    public void InvincivbleCall(string str)
    {
        player.isInvincible = true;
        print("开启无敌模式");
    }

    public void OnAddLevelClick()
    {
        AdsManager.instance.UnCommonvideoAdsShow(2);
    }

    public void StartAction()
    {
        //开启
        gamePanel.SetActive(true);
        yanwuRight.SetActive(true);
        yanwuLeft.SetActive(true);

        if (player.isInvincible)
        {
            player.wdEffect.SetActive(true);

            Invoke("CloseInvincible", 20);
        }
        isPause = false;
        PlayerControler.instance.setPlayerAnim();

        // Each enemy is a copy of this prefab; all eight are placed from enemyPosList1, which gets
        // a random spawn area per map.
        GameObject enemyIns = Resources.Load<GameObject>("Prefab/Player/enemy/enemy");

        Manager._instance.enemyPosList1 = new Vector3[8];

        if (customsNum== 0)
        {

            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                // The int overload of Random.Range excludes its max, so x falls in -17..16 and z
                // in -8..2; map 1 uses the float overload for z.
                float x = Random.Range(-17, 17);
                float z = Random.Range(-8, 3);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }

        }
        else if (customsNum == 1)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = Random.Range(-7, 8);
                float z = Random.Range(-5.5f, 11f);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }
        else if (customsNum == 2)
        {

            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = Random.Range(-15, 16);
                float z = Random.Range(-7f, 8f);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }

        List<string> tempnameList = new List<string>();
        for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
        {
            GameObject go = Instantiate(enemyIns);
            go.transform.SetParent(enemys.transform);
            // The enemy is placed by localPosition under enemys, while its point instance gets the
            // same vector as a world position.
            go.transform.localPosition = Manager._instance.enemyPosList1[i];
            EnemyControl con = go.GetComponent<EnemyControl>();
            Transform tran = Instantiate(enemyPoint, Manager._instance.enemyPosList1[i], Quaternion.identity);
            con.pointTran = tran.transform;
            // Random.Range(1, 11) yields 1..10, matching the ten texture names man1..man10.
            go.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + Random.Range(1, 11));
            // The name loop below draws again while the name is already in tempnameList, so no two
            // enemies share a name.
            bool isUnique = true;
            int index = Random.Range(0, SDKManager._instance.enemyNameArray.Length);
            do
            {
                isUnique = true;
                for (int j = 0; j < tempnameList.Count; j++)
                {
                    if (tempnameList[j].Equals(SDKManager._instance.enemyNameArray[index]))
                    {
                        isUnique = false;
                        index = Random.Range(0, SDKManager._instance.enemyNameArray.Length);
                        break;
                    }
                }
            } while (!isUnique);
            tempnameList.Add(SDKManager._instance.enemyNameArray[index]);
            con.nameLabel.text = SDKManager._instance.enemyNameArray[index];

        }
        // enemyNum starts at the array length, so eight enemies in every map.
        Manager._instance.isPlay = true;
        Manager._instance.enemyNum = Manager._instance.enemyPosList1.Length;
    }

    public void CloseInvincible()
    {
        player.wdEffect.SetActive(false);
        player.isInvincible = false;
    }

    public void Timer()
    {
        // The match starts on the tick that finds timer already at 0 while paused, so the label
        // shows 0 for one full second first.
        if (timer == 0 && isPause)
        {
            TimerLabel.gameObject.SetActive(false);
            Hint.SetActive(false);
            StartAction();
            // After StartAction clears isPause, later ticks take the else branch and keep counting
            // down.
            timer = 3;
            TimerLabel.text = timer.ToString();
        }
        else
        {
            timer--;
            TimerLabel.text = timer.ToString();
        }
    }

    public void backClick()
    {
        isOne = false;
        // Checked against the current static index before the menu is shown again.
        if (customsNum > mapCount)
        {
            customsNum = 0;
        }
        for (int i = 0; i < maps.childCount; i++)
        {
            if (i == customsNum)
            {
                maps.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                maps.GetChild(i).gameObject.SetActive(false);
            }
        }
        resultPanel.SetActive(false);
        mainPanel.SetActive(true);

        // LoadScene switches scenes on a later frame, so the lines below still run and save the
        // incremented counter from this instance.
        SceneManager.LoadScene("play");


        inMainSceneTimes++;
        PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);
    }

    /// <summary>
    /// Shows the result panel only, without stopping play or changing the animator.
    /// </summary>
    public void setResult1()
    {
        resultPanel.SetActive(true);
    }

    public void setResult()
    {
        resultPanel.SetActive(true);
        Manager._instance.isPlay = false;
        // The integer 10 is written to the animator's "isrun" parameter once play is stopped.
        PlayerControler.instance.animator.SetInteger("isrun", 10);
    }

    public void setSound()
    {
        click.Play();
    }

}
