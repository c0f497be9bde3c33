/*
 * Controls the player's character: once the game has started it moves forward at moveSpeed through
 * a CharacterController, and each frame it fades out the building between the camera and the
 * player. Collisions reported by the controller reach Conclude, which pulls pedestrians and weaker
 * enemy groups into the player's group or, when the player is alone and outnumbered, hands the
 * player to an enemy group through SetFollow. SetFollow shows the end panel, passes control to the
 * object's Pedestrian_Control and disables this component. PalyerStart begins play by calling
 * PlayerPrepare after 0.6 s, which sets the speed to 6.
 */
using UnityEngine;
using Pathfinding;
using UnityEngine.UI;

/// <summary>
/// 角色操作
/// </summary>
public class Player_Control : MonoBehaviour
{
    /// <summary>
    /// 类型
    /// </summary>
    public CharacterType characterType;

    /// <summary>
    /// 是否包养到人物
    /// </summary>
    public bool isPlayerBeing = true;

    /// <summary>
    /// 移动摇杆
    /// </summary>
    public GameObject joystick;

    /// <summary>
    /// 射线检测的起点
    /// </summary>
    private Transform rayPoint;
    /// <summary>
    /// 射线检测到的建筑
    /// </summary>
    private Transform rayGameObject;
    /// <summary>
    /// 角色本体
    /// </summary>
    public Transform character;
    /// <summary>
    /// 透明材质
    /// </summary>
    public Material doubleLucencyMaterial;

    /// <summary>
    /// 领头者Transform
    /// </summary>
    [HideInInspector]
    public Transform lead_Transform;

    /// <summary>
    /// 领头人物名字
    /// </summary>
    [HideInInspector]
    public string leadName;

    /// <summary>
    /// 当前编号
    /// </summary>
    [HideInInspector]
    public int takeCount = 1;

    /// <summary>
    /// 头顶
    /// </summary>
    public Transform head;

    /// <summary>
    /// 存放跟随在自己头顶的角色的Transform
    /// </summary>
    public Transform childsStore;

    /// <summary>
    /// 人物移动速度
    /// </summary>
    [HideInInspector]
    public float moveSpeed = 0f;
    /// <summary>
    /// 人物unity内的下标
    /// </summary>
    [HideInInspector]
    public int colorIndex;

    /// <summary>
    /// Asset name of the building material currently swapped out, used to reload it from
    /// Resources/Material when that building is restored.
    /// </summary>
    string beforeMaterialName;

    /// <summary>
    /// 角色身上的Animator
    /// </summary>
    Animator atr;
    /// <summary>
    /// 玩家材质
    /// </summary>
    [HideInInspector]
    public Material playerMaterial;

    /// <summary>
    /// 角色组件
    /// </summary>
    CharacterController characterController;

    /// <summary>
    /// 数量lable
    /// </summary>
    public Text takeCountLabel;

    /// <summary>
    /// 名字lable
    /// </summary>
    public Text nameLabel;

    /// <summary>
    /// 玩家当前头像组件
    /// </summary>
    public GameObject playerMsguUIPanel;

    /// <summary>
    /// 结束面板
    /// </summary>
    public GameObject overPanel;

    /// <summary>
    /// 结束面板Lable
    /// </summary>
    public Text overMsgLabel;

    [HideInInspector]
    public int childLayer = 11;

    public GameObject playingPanel;

    private void Awake()
    {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so the first skin is used by
        // default.
        int index = PlayerPrefs.GetInt("SkinMaterIndex");
        transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = StartPanel._instance.skinMaterialArr[index];

        // Reading .material gives this renderer its own material instance, so color changes made
        // in SetFollow affect only this character.
        playerMaterial = character.GetComponent<SkinnedMeshRenderer>().material;
    }

    // Use this for initialization
    void Start()
    {
        characterType = CharacterType.PLAYER;
        characterController = transform.GetComponent<CharacterController>();
        // Layer 8 until PlayerPrepare moves it to 10; SetFollow later puts it one layer above its
        // new leader.
        gameObject.layer = 8;
        rayPoint = transform.Find("RayPoint");
        atr = GetComponent<Animator>();

        nameLabel.text = AllManager.playerName + "";

        // The player leads its own group, so followers recruited in Conclude get this transform as
        // their leader.
        lead_Transform = transform;

        childsStore.transform.localPosition = new Vector3(0, 0.1f, 10);

    }

    // Update is called once per frame
    void Update()
    {
        Move();

        PerspectiveBuilding();
    }

    /// <summary>
    /// 人物移动
    /// </summary>
    void Move()
    {
        if (StartPanel._instance.isStartGame)
        {
            // moveSpeed is 0 until PlayerPrepare sets it to 6, so the character stays put through
            // the start delay even after isStartGame is set.
            characterController.Move(transform.forward * Time.deltaTime * moveSpeed);
        }
    }

    /// <summary>
    /// 射线检测建筑
    /// </summary>
    void PerspectiveBuilding()
    {
        RaycastHit hit;
        // The ray starts behind the camera, mirrored from rayPoint, and points at rayPoint.
        // Example: camera at (0, 10, -10) and rayPoint at (0, 1, 0) give an origin of (0, 19,
        // -20). Only the first hit within 100 units counts, and it must be a building not named
        // collider.
        if (Physics.Raycast(Camera.main.transform.position + (Camera.main.transform.position - rayPoint.position), rayPoint.position - Camera.main.transform.position, out hit, 100) && hit.transform.tag.Equals("Build") && !hit.transform.name.Equals("collider"))
        {
            // A different building now blocks the view, so the previous one gets its material back
            // first.
            if (rayGameObject != null && rayGameObject != hit.transform)
            {
                Material go = Resources.Load<Material>("Material/" + beforeMaterialName);
                rayGameObject.GetComponent<MeshRenderer>().material = go;
                rayGameObject = null;
            }
            if (rayGameObject == null)
            {
                // An instanced material's name carries a suffix after a space; cutting at the
                // first space yields the asset name for the later reload.
                beforeMaterialName = hit.transform.GetComponent<MeshRenderer>().material.name;
                // The instance is destroyed before the swap so it does not stay alive unused.
                Destroy(hit.transform.GetComponent<MeshRenderer>().material);
                int splitIndex = beforeMaterialName.IndexOf(' ', 0);
                beforeMaterialName = beforeMaterialName.Substring(0, splitIndex);
                hit.transform.GetComponent<MeshRenderer>().material = doubleLucencyMaterial;
                rayGameObject = hit.transform;
            }
        }
        else
        {
            // Nothing blocks the view, so the last faded building, if any, is restored.
            if (rayGameObject != null)
            {
                Material go = Resources.Load<Material>("Material/" + beforeMaterialName);
                rayGameObject.transform.GetComponent<MeshRenderer>().material = go;
                rayGameObject = null;
            }
        }
        Debug.DrawLine(Camera.main.transform.position + (Camera.main.transform.position - rayPoint.position), rayPoint.position + (rayPoint.position - Camera.main.transform.position), Color.red);
    }

    /// <summary>
    /// 包养碰到的东西
    /// </summary>
    /// <param name="o"></param>
    void Conclude(Transform o)
    {
        Debug.Log("传染路人开始" + o);
        // Once the player has joined another group, isPlayerBeing is false and contacts do
        // nothing.
        if (isPlayerBeing)
        {
            if (o.transform.GetComponent<Pedestrian_Control>() != null)
            {
                // Treated as a bystander only if neither the player script nor the enemy AI script
                // is active on it.
                if (o.transform.GetComponent<Player_Control>() == null || o.transform.GetComponent<Player_Control>().enabled == false)
                {
                    if (o.transform.GetComponent<EnemyAI_Control>() == null || o.transform.GetComponent<EnemyAI_Control>().enabled == false)
                    {
                        Debug.Log("传染一个路人");
                        // A neutral pedestrian joins the player's group with the player's material
                        // and type.
                        if (o.GetComponent<Pedestrian_Control>().characterType == CharacterType.NONE && o.transform.tag == "Pedestrian")
                        {
                            AudioManager._instance.InfectMusic_Play();
                            AudioManager._instance.Shake();

                            Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                            Debug.Log("玩家材质" + playerMaterial.name);
                            pc.SetFollow(pc, playerMaterial, characterType, lead_Transform);

                            GoManager._instance.CerateCharacterEffect(o.transform);
                        }


                        //若碰到的是敌人
                        else if (o.transform.tag == "Enemy")
                        {
                            AudioManager._instance.InfectMusic_Play();
                            AudioManager._instance.Shake();
                            //若敌人Lead跟随是玩家
                            Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                            // Followers whose leader has no enemy AI script are left alone.
                            if (pc.lead_Transform.GetComponent<EnemyAI_Control>() == null)
                            {
                                return;
                            }
                            EnemyAI_Control enemyLead = pc.lead_Transform.GetComponent<EnemyAI_Control>();
                            //若编号小于玩家编号
                            if (enemyLead.takeCount < takeCount)
                            {

                                // Example: an enemy leader with 3 against a player count of 5
                                // loses this follower to the player; against a player count of 1
                                // the player joins that enemy instead.
                                pc.SetFollow(pc, playerMaterial, characterType, lead_Transform);

                                GoManager._instance.CerateCharacterEffect(o.transform);
                            }
                            //若编号大于玩家编号并且玩家编号是1，玩家变为此敌人的跟随角色
                            else if (takeCount <= 1)
                            {

                                SetFollow(this, enemyLead.EnemyMaterial, enemyLead.characterType, enemyLead.transform);
                            }
                        }
                        // Returning here keeps a bystander from also being handled as an enemy
                        // leader below.
                        return;
                    }
                }
            }

            //碰到敌人
            if (o.transform.GetComponent<EnemyAI_Control>() != null && o.transform.GetComponent<EnemyAI_Control>().enabled == true)
            {
                EnemyAI_Control e = o.transform.GetComponent<EnemyAI_Control>();
                // An active enemy leader is taken over only while its count is exactly 1 and below
                // the player's.
                if (e.takeCount < takeCount && e.takeCount == 1)
                {

                    e.SetFollow(e, playerMaterial, characterType, lead_Transform);

                    GoManager._instance.CerateCharacterEffect(o.transform);
                }
            }
        }
    }


    private void OnControllerColliderHit(ControllerColliderHit o)
    {
        // OnControllerColliderHit fires when the controller touches a collider during Move;
        // buildings are ignored so only characters reach Conclude.
        if (o.transform.tag == "Build")
        {
            return;
        }

        Conclude(o.transform);
    }

    /// <summary>
    /// 设置角色跟随
    /// </summary>
    /// <param name="playerCs">角色本体</param>
    /// <param name="pMaterial">父类材质</param>
    /// <param name="type">父类类型</param>
    /// <param name="lead">父类Transform</param>
    public void SetFollow(Player_Control playerCs, Material pMaterial, CharacterType type, Transform lead)
    {
        //取当前角色的领导者
        Transform oldLead = playerCs.lead_Transform;

        //删除当前角色头顶的小怪兽
        Destroy(head.GetChild(0).gameObject);
        // One layer above the new leader's layer.
        playerCs.gameObject.layer = lead.gameObject.layer + 1;
        // Copies only the color into this character's material instance.
        playerCs.playerMaterial.color = pMaterial.color;
        playerCs.characterType = type;
        playerCs.lead_Transform = lead;
        playerCs.tag = lead.tag;
        playerCs.playerMsguUIPanel.gameObject.SetActive(false);

        //若父类没有EnemyAI_Control组件报以提示
        if (lead.GetComponent<EnemyAI_Control>() == null)
        {
            Debug.LogError("父类异常,没有合理的控制脚本!!");
        }
        else
        {
            //角色数量递增
            lead.GetComponent<EnemyAI_Control>().takeCount++;
            // The leader's count and its label grow by one for the absorbed player.
            lead.GetComponent<EnemyAI_Control>().takeCountLabel.text = lead.GetComponent<EnemyAI_Control>().takeCount + "";
        }

        if (lead.GetComponent<EnemyAI_Control>() != null)
        {
            leadName = lead.GetComponent<EnemyAI_Control>().enemyName;
        }
        //玩家碰撞不显示
        if (!UIManager._instance.isTimeOut)
        {
            // The end message names the new leader; it is skipped once UIManager reports a
            // timeout.
            overMsgLabel.text = "你被“" + leadName + "”除草了";
            overPanel.SetActive(true);
        }
        //角色数量变化刷新
        GoManager._instance.TakeCountSort();

        //玩家还原成NPC
        Pedestrian_Control p = playerCs.GetComponent<Pedestrian_Control>();
        // Control passes to the pedestrian script, which gets the old leader before its own
        // SetFollow joins the new group; disabling this component stops Move and the building
        // fade.
        p.enabled = true;
        p.lead_Transform = oldLead;
        p.SetFollow(p, pMaterial, type, lead);
        isPlayerBeing = false;
        playerCs.enabled = false;
    }

    /// <summary>
    /// 玩家准备状态
    /// </summary>
    void PlayerPrepare()
    {
        atr.SetInteger("PlayerAtr", 1);
        gameObject.layer = 10;

        playingPanel.SetActive(true);
        // Reactivates every inactive entry in GoManager's player list when play begins.
        for (int i = 0; i < GoManager._instance.playerList.Count; i++)
        {
            if (GoManager._instance.playerList[i].gameObject.activeInHierarchy == false)
            {
                GoManager._instance.playerList[i].gameObject.SetActive(true);
            }
        }
        moveSpeed = 6;
    }

    /// <summary>
    /// 等待开始后开始
    /// </summary>
    public void PalyerStart()
    {
        // PlayerPrepare runs 0.6 s later and sets the starting animation, layer and speed.
        Invoke("PlayerPrepare", 0.6f);
    }
}
