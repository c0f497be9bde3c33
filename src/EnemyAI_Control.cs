/*
 * Controls a rival leader that moves with an AIPath agent, recruits pedestrians it bumps into, and
 * can itself be absorbed into a larger group. Start picks a skin that neither the player nor other
 * enemies use, caches components and makes the enemy its own leader. Collisions reach Conclude
 * through OnControllerColliderHit, and Conclude compares the takeCount of the two groups to decide
 * who joins whom. When this enemy loses, SetFollow retags and relayers it, removes its pathfinding
 * components and hands control to the Pedestrian_Control on the same object, which then moves it
 * as an ordinary follower.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敌人脚本
/// </summary>
public class EnemyAI_Control : MonoBehaviour
{
    /// <summary>
    /// Starts at 1 because the count includes the leader itself. The pedestrian script later sets
    /// it to the childsStore child count plus one. Conclude only lets this enemy be absorbed while
    /// this value is at most 1, so only an enemy with no followers can switch sides.
    /// </summary>
    [HideInInspector]
    public int takeCount = 1;//外卖员携带外卖数量
    public CharacterType characterType;//人物类型
    [HideInInspector]
    public Transform lead_Transform;//领导者，被跟随对象
    public Transform character;//皮肤
    public Transform head;//头顶
    [HideInInspector]
    public Transform canvas;//UI层
    Player_Control playerCs;
    [HideInInspector]
    public Transform childsStore;//跟随的存储对象
    public Text takeCountLabel;//携带数量UI
    public Text nameLabel;//敌人名字
    [HideInInspector]
    public int childLayer;//子类的层级
    [HideInInspector]
    public string enemyName;//敌人名字
    [HideInInspector]
    public GameObject arrowIndication;
    [HideInInspector]
    public GameObject arrowIndicationtexTex;

    [HideInInspector]
    public Animator atr;//人物动画状态机控制器

    [HideInInspector]
    public Material EnemyMaterial;//敌人皮肤材质

    /// <summary>
    /// Copied into aiPath.speed only once, in Start. The later 0/6 changes in SetEndPositionMove
    /// feed only CharacterController.Move.
    /// </summary>
    float moveSpeed = 6;//移动速度

    [HideInInspector]
    public AIPath aiPath;

    [HideInInspector]
    public Seeker seeker;

    private CharacterController characterController;//角色铆钉

    [HideInInspector]
    public bool isEnemyBeing = true;//敌人逻辑脚本是否启用

    Color materialCol;

    private string posDirection;//敌人朝向
    int firstChangeDir;

    int playerSkinIndex;//玩家皮肤索引

    void Start()
    {
        //皮肤处理
        playerSkinIndex = PlayerPrefs.GetInt("SkinMaterIndex");

        //随机颜色赋值
        float red = Random.Range(0f, 1f);
        float green = Random.Range(0f, 1f);
        float blue = Random.Range(0f, 1f);
        // Runs after playerSkinIndex is read, so the player's skin can be excluded. The chosen
        // index is then registered in StartPanel's shared list so that later enemies skip it.
        RandomSkinIndex();
        // Each channel is drawn independently in 0..1.
        materialCol = new Color(red, green, blue);
        // The player is found by the object name "Waimai". Update checks playerCs for null before
        // using it.
        playerCs = GameObject.Find("Waimai").GetComponent<Player_Control>();  //获取到玩家
        canvas = this.transform.Find("Canvas");
        atr = this.GetComponent<Animator>();
        atr.SetInteger("PedestrianAtr", 1);
        aiPath = this.GetComponent<AIPath>();//AI脚本设置
        aiPath.speed = moveSpeed;
        seeker = this.GetComponent<Seeker>();
        characterController = this.GetComponent<CharacterController>();
        // Making the enemy its own leader means SetEndPositionMove does nothing. Conclude passes
        // this value to recruits, so they attach to this enemy.
        lead_Transform = this.transform;
        nameLabel.text = enemyName;
    }

    /// <summary>
    /// Draws an index in 0..9 (the integer Random.Range excludes its max) and rejects both the
    /// player's index and any index already in enemySkinIndexArr. isRep turns false only when the
    /// for loop reaches the last list element without a match. For example, with player 3 and list
    /// {0,5}, a draw of 5 breaks at i=1, while a draw of 7 passes i=1 (the last element), is
    /// accepted, and the list becomes {0,5,7}.
    /// </summary>
    public void RandomSkinIndex()
    {
        while (true)
        {
            bool isRep = true;
            int skinIndex = Random.Range(0, 10);
            if (skinIndex != playerSkinIndex)
            {
                for (int i = 0; i < StartPanel._instance.enemySkinIndexArr.Count; i++)
                {
                    if (skinIndex == StartPanel._instance.enemySkinIndexArr[i])
                    {

                        break;
                    }
                    if (i == StartPanel._instance.enemySkinIndexArr.Count - 1)
                    {
                        isRep = false;
                        Debug.Log("敌人皮肤索引" + skinIndex);
                    }
                }
                if (isRep == false)
                {
                    Debug.Log("敌人皮肤ID" + skinIndex);
                    // The renderer and EnemyMaterial get the same array material, and
                    // EnemyMaterial is what recruits receive.
                    this.character.GetComponent<SkinnedMeshRenderer>().material = StartPanel._instance.skinMaterialArr[skinIndex];
                    EnemyMaterial = StartPanel._instance.skinMaterialArr[skinIndex];
                    StartPanel._instance.enemySkinIndexArr.Add(skinIndex);
                    isRep = true;
                    break;
                }

            }
        }
    }

    void Update()
    {

        SetEndPositionMove();  //角色朝向跟随
        //朝向摄像机
        if (playerCs != null)
        {
            // The name/count canvas is turned toward the camera only within 20 units of the
            // player.
            if (Vector3.Distance(this.transform.position, playerCs.transform.position) < 20)
            {
                canvas.LookAt(Camera_Manager._instance.transform);
            }

        }

    }

    public void CreateArrowIndication()
    {
    }

    /// <summary>
    /// Unity raises this during CharacterController.Move when the controller touches a collider.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit o)
    {

        Conclude(o);
    }


    //碰撞后处理
    void Conclude(ControllerColliderHit o)
    {
        //如果启动
        if (isEnemyBeing)
        {
            //如果撞上路人
            if (o.transform.GetComponent<Pedestrian_Control>() != null)
            {
                // A body counts as a pedestrian or follower only when any Player_Control or
                // EnemyAI_Control on it is disabled. Converted leaders keep their scripts, but
                // disabled.
                if ((o.transform.GetComponent<Player_Control>() == null || o.transform.GetComponent<Player_Control>().enabled == false))
                {
                    if ((o.transform.GetComponent<EnemyAI_Control>() == null || o.transform.GetComponent<EnemyAI_Control>().enabled == false))
                    {
                        // A neutral pedestrian joins directly. While this enemy leads,
                        // lead_Transform is its own transform.
                        if (o.transform.GetComponent<Pedestrian_Control>().characterType == CharacterType.PEDESTRIAN)
                        {
                            Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                            pc.SetFollow(pc, this.EnemyMaterial, this.characterType, lead_Transform);  //设置充当尾巴

                            GoManager._instance.CerateCharacterEffect(o.transform);

                        }
                        else  //撞上敌人
                        {
                            //击中玩家
                            if (o.transform.tag.Equals("Player"))
                            {

                                //击中玩家，发送者玩家跟随数少于接受者时,玩家为跟随者
                                if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount < this.takeCount)
                                {
                                    // The player's group is smaller, so its follower switches to
                                    // this enemy. Example: player 2, enemy 4 gives the follower to
                                    // the enemy.
                                    Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                    pc.SetFollow(pc, this.EnemyMaterial, this.characterType, this.transform);
                                    GoManager._instance.CerateCharacterEffect(o.transform);

                                }
                                //击中玩家，发送者玩家跟随数大于接受者时，反转跟随者
                                else if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount > this.takeCount && this.takeCount <= 1)
                                {
                                    // The player's group is larger and this enemy has no
                                    // followers, so the enemy joins the player. With equal counts,
                                    // neither branch runs and nothing changes.
                                    Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                    SetFollow(this, pc.pedestrianMaterial, pc.characterType, pc.lead_Transform);
                                    GoManager._instance.CerateCharacterEffect(this.transform);
                                    StartPanel._instance.arrIndicationArr.Remove(arrowIndication);

                                }

                            }
                            else if (o.transform.tag.Equals("Enemy") && o.transform.GetComponent<Pedestrian_Control>().lead_Transform != this.transform)
                            {
                                //击中敌人，发送者跟随数少于接受者时,对方为跟随者
                                if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<EnemyAI_Control>().takeCount < this.takeCount)
                                {
                                    // The other enemy's count is strictly smaller, so its follower
                                    // comes to this enemy.
                                    Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                    pc.SetFollow(pc, this.EnemyMaterial, this.characterType, this.transform);
                                    GoManager._instance.CerateCharacterEffect(o.transform);

                                }
                                //击中敌人，发送者跟随数大于接受者时，反转跟随者
                                else if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<EnemyAI_Control>().takeCount >= this.takeCount && this.takeCount <= 1)
                                {
                                    // Uses >= unlike the player branch: two lone leaders (both 1)
                                    // meeting through a follower make this enemy join the other.
                                    Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                    SetFollow(this, pc.pedestrianMaterial, pc.characterType, pc.lead_Transform);
                                    GoManager._instance.CerateCharacterEffect(this.transform);
                                    StartPanel._instance.arrIndicationArr.Remove(arrowIndication);
                                }
                            }
                        }
                    }
                }
            }
            ////撞上敌人
            if (o.transform.GetComponent<EnemyAI_Control>() != null && o.transform != this.transform && o.transform.GetComponent<EnemyAI_Control>().enabled == true)
            {
                // A directly hit active leader is absorbed only if its count is below ours and at
                // most 1. Example: other 1, this 3 absorbs it; other 1, this 1 does nothing.
                EnemyAI_Control e = o.transform.GetComponent<EnemyAI_Control>();
                if (e.takeCount < this.takeCount && e.takeCount <= 1)
                {
                    e.SetFollow(e, this.EnemyMaterial, this.characterType, this.transform);
                    GoManager._instance.CerateCharacterEffect(o.transform);
                }
            }
            ////撞上玩家
            else if (o.transform.GetComponent<Player_Control>() != null && o.transform.GetComponent<Player_Control>().enabled == true)
            {
                // Same rule for the active player, through Player_Control's own SetFollow with
                // this enemy's material.
                Player_Control e = o.transform.GetComponent<Player_Control>();
                if (e.takeCount < this.takeCount && e.takeCount <= 1)
                {
                    e.SetFollow(e, this.EnemyMaterial, this.characterType, this.transform);
                    GoManager._instance.CerateCharacterEffect(o.transform);
                }
            }
        }

    }

    /// <summary>
    /// 移动指向
    /// </summary>
    private void SetEndPositionMove()
    {
        // Following happens only once the leader is someone else.
        if (this.lead_Transform != this.transform)
        {
            if (Vector3.Distance(this.transform.position, lead_Transform.position) < 1.5f)  //当距离小于某个值得时候停止移动
            {
                moveSpeed = 0;
            }
            else
            {
                moveSpeed = 6;
            }
            // Keeping our own y stops the body from tilting toward a leader at another height.
            this.transform.LookAt(new Vector3(lead_Transform.position.x, this.transform.position.y, lead_Transform.position.z));//朝向领导者

            // The speed set above gives a stop inside 1.5 units and speed 6 beyond that.
            characterController.Move(this.transform.forward * Time.deltaTime * moveSpeed);
        }

    }

    /// <summary>
    /// 被击中后寻找跟随目标
    /// </summary>
    public void SetFollow(EnemyAI_Control enemyCs,Material eMaterial, CharacterType type, Transform lead)
    {



        // Keeps the old leader before lead_Transform is overwritten below. It is handed to the
        // pedestrian script so that its SetFollow recounts the group being left.
        Transform oldLead = enemyCs.lead_Transform;

        //如果身上存在箭头销毁它
        if (enemyCs.head.GetChild(0) != null)
        {
            // Removes the first child under head.
            Destroy(enemyCs.head.GetChild(0).gameObject);
        }
        // One layer above the leader. Pedestrian_Control ignores hits between bodies on the same
        // layer, so members of one group do not convert each other.
        enemyCs.gameObject.layer = lead.gameObject.layer + 1;  //层级+1

        // Writes the leader's colour into this enemy's existing material object instead of
        // assigning a new material.
        enemyCs.EnemyMaterial.color = eMaterial.color;


        enemyCs.characterType = type;
        enemyCs.lead_Transform = lead;
        // The tag ("Player" or "Enemy") is what collision code reads to tell groups apart.
        enemyCs.tag = lead.tag;
        // Hides this enemy's own name and count canvas once it follows.
        enemyCs.canvas.gameObject.SetActive(false);




        //如果撞击对象为玩家
        if (lead.tag.Equals("Player"))
        {
            // This increment is overwritten soon after, because the pedestrian SetFollow below
            // recomputes the count from childsStore.
            lead.GetComponent<Player_Control>().takeCount++;//玩家携带的数量UI+1
            lead.GetComponent<Player_Control>().takeCountLabel.text = lead.GetComponent<Player_Control>().takeCount.ToString();
        }
        //如果撞击的对象为敌人
        else if(lead.GetComponent<EnemyAI_Control>() == null)
        {
            Debug.LogError("父类异常,没有合理的控制脚本!!");
        }
        else
        {
            lead.GetComponent<EnemyAI_Control>().takeCount++;
            lead.GetComponent<EnemyAI_Control>().takeCountLabel.text = lead.GetComponent<EnemyAI_Control>().takeCount.ToString();
        }



        // These destroy components of this instance. Every caller in this class passes this same
        // instance as enemyCs.
        Destroy(this.aiPath);//销毁敌人A*寻路脚本
        Destroy(this.seeker);//销毁敌人A*寻路脚本

        GoManager._instance.TakeCountSort();



        //换源

        Pedestrian_Control pedestrianControl = enemyCs.transform.GetComponent<Pedestrian_Control>();


        // Enabling the pedestrian script gives it LateUpdate movement and collision handling from
        // now on.
        pedestrianControl.enabled = true;
        pedestrianControl.lead_Transform = oldLead;
        // oldLead is this enemy itself, so its takeCount becomes its own childsStore count. It is
        // then parented under the new leader, whose count becomes childCount + 1. Example: 2
        // followers already, so 3 after parenting and takeCount 4.
        pedestrianControl.SetFollow(pedestrianControl, eMaterial, type, lead);
        enemyCs.isEnemyBeing = false;

        // Disabling stops Update, and other scripts' enabled == false checks will treat this body
        // as a follower.
        enemyCs.enabled = false;
    }
}
