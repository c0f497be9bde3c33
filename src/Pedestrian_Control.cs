/*
 * Moves one crowd member either as a wandering pedestrian or as a follower trailing a leader, and
 * resolves bumps between followers of rival groups. Without a leader it steers by side and front
 * flags. With a leader it faces that leader and walks until within 1.5 units. SetFollow is where a
 * body changes group: it recounts the group being left, reparents the body under the new leader's
 * childsStore, recomputes that leader's takeCount and starts a 0.5-second cooldown on the instance
 * it is called on. Bodies tagged Player at start stay parked under the player until the player
 * moves.
 */
using UnityEngine;

public class Pedestrian_Control : MonoBehaviour
{
    /// <summary>
    /// Wandering speed. Following switches it between 0 and 6 in SetEndPositionMove.
    /// </summary>
    public float moveSpeed = 3;  //未碰撞移动速度
    /// <summary>
    /// Degrees per second in every Rotate call, because it is multiplied by Time.deltaTime.
    /// </summary>
    private float rotateSpeed = 100;  //碰撞旋转速度


    public CharacterType characterType = CharacterType.PEDESTRIAN;//人物类型

    private float AngleView = 220;//视野角度   *避障方式
    /// <summary>
    /// Either 1 or 2 for the life of the body. 1 turns by +rotateSpeed and 2 turns the other way.
    /// </summary>
    private int randomRotateNum;  //随机旋转达到状态
    private Vector3 central = Vector3.zero;
    /// <summary>
    /// How long the timed spin from AvoidObstacles lasts, drawn in 0.8..2 seconds.
    /// </summary>
    private float randomRotateSeconds;  //随机旋转时间

    [HideInInspector]
    public Transform lead_Transform;//领导者，跟随对象
    public Transform character;//表皮
    public Transform head;//头部
    /// <summary>
    /// Parent for bodies that start tagged Player.
    /// </summary>
    public Transform players;
    [HideInInspector]
    public Animator atr;//动作

    [HideInInspector]
    public Material pedestrianMaterial;//表皮材质

    private CharacterController characterController;
    [HideInInspector]
    public bool isRight;//视野右侧检测
    [HideInInspector]
    public bool isLeft;//视野左侧检测
    [HideInInspector]
    public bool isCollider;//视野正面
    /// <summary>
    /// While true, IsWallRotate spins the body every frame. RandomRotateTime clears it.
    /// </summary>
    public bool isRandomTimeRotate = false;//是否正在竖直旋转


    /// <summary>
    /// Parked state. It blocks collisions and SetEndPositionMove's following branch until the
    /// player starts moving.
    /// </summary>
    bool isPlayerChild = false;

    /// <summary>
    /// False for 0.5 seconds after this instance runs SetFollow, and collisions are ignored
    /// meanwhile.
    /// </summary>
    bool isDelay = true;
    private int followTimesInterval = 0;//跟随延迟时间

    float followLeadValue;//跟随速度

    private void Awake()
    {
        //初始化
        pedestrianMaterial = character.GetComponent<SkinnedMeshRenderer>().material;
        // Resets the type to PEDESTRIAN whatever value the inspector holds.
        characterType = CharacterType.PEDESTRIAN;
        atr = this.GetComponent<Animator>();
        characterController = this.GetComponent<CharacterController>();
        // The integer Random.Range excludes the max, so this is 1 or 2.
        randomRotateNum = Random.Range(1, 3);
        randomRotateSeconds = Random.Range(0.8f, 2f);
    }


    private void Start()
    {
        // Found by object names "Followers" and "Players".
        players = GameObject.Find("Followers").transform.Find("Players");
        // Runs after players is found, because PlayerChild parents the body under it.
        PlayerChild();
    }

    void LateUpdate()
    {

        SetEndPositionMove();  //角色朝向跟随

        IsWallRotate();//角色竖直转法

        // While parked, the player is looked up each frame. The first frame the player's moveSpeed
        // is non-zero, the controller is re-enabled and parking ends.
        if (isPlayerChild && GameObject.Find("Waimai").GetComponent<Player_Control>().moveSpeed != 0)
        {
            characterController.enabled = true;
            moveSpeed = 6;
            isPlayerChild = false;
        }

    }

    //角色作为玩家的子节点
    void PlayerChild()
    {
        // Only a body tagged Player when Start runs is parked: it joins the player, copies the
        // skin on the player's first child, stops, and turns off its controller.
        if (this.transform.tag.Equals("Player"))
        {
            this.transform.SetParent(players);
            characterType = CharacterType.PLAYER;
            Transform playerTransform = GameObject.Find("Waimai").transform;
            moveSpeed = 0;
            lead_Transform = playerTransform;
            character.GetComponent<SkinnedMeshRenderer>().material = playerTransform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
            pedestrianMaterial = playerTransform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
            characterController.enabled = false;
            isPlayerChild = true;
            GoManager._instance.CerateCharacterEffect(this.transform);

        }
    }


    /// <summary>
    /// Only active followers that are not parked and not on cooldown resolve hits here.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit o)
    {
        //撞到路人
        if (lead_Transform != null && isPlayerChild == false && isDelay == true)
        {
            // The hit must carry Pedestrian_Control and be on a different layer. Followers sit at
            // leader layer + 1, so one group's members pass each other untouched.
            if (o.transform.GetComponent<Pedestrian_Control>() != null)
            {
                //撞到的对象在另一个阵营当中
                if (o.gameObject.layer != this.gameObject.layer)
                {
                    //撞到的是非玩家和非敌人
                    if ((o.transform.GetComponent<Player_Control>() == null || o.transform.GetComponent<Player_Control>().enabled == false))
                    {
                        // Active leaders are skipped here, because their own scripts handle their
                        // hits.
                        if ((o.transform.GetComponent<EnemyAI_Control>() == null || o.transform.GetComponent<EnemyAI_Control>().enabled == false))
                        {


                            //碰撞的情况
                            //case1:角色将路人接受
                            if (o.transform.GetComponent<Pedestrian_Control>().characterType == CharacterType.PEDESTRIAN)
                            {
                                Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                // The pedestrian joins our leader. SetFollow is called on this
                                // instance, so the cooldown lands on this body, not on pc.
                                SetFollow(pc, pedestrianMaterial, characterType, lead_Transform);  //设置充当尾巴

                                GoManager._instance.CerateCharacterEffect(o.transform);

                                if (this.lead_Transform.tag.Equals("Player"))
                                {
                                    // Sound and shake play only for the player's group.
                                    AudioManager._instance.InfectMusic_Play();
                                    AudioManager._instance.Shake();
                                }
                            }
                            //case2 ,所属的是玩家
                            //case3：路人与玩家碰撞
                            else if (this.characterType == CharacterType.PLAYER || o.transform.tag.Equals("Player"))
                            {      //当前自己类型为玩家
                                // This body follows the player, so the hit follower's leader is
                                // read as an enemy.
                                if (this.transform.tag.Equals("Player"))
                                {
                                    //跟随玩家宿主为空
                                    if (this.lead_Transform.GetComponent<Player_Control>() == null)
                                    {
                                        Debug.LogError("取得玩家路人父类脚本异常，为NULL");
                                        return;
                                    }

                                    //如果击中的对象携带数量少于玩家,交给玩家
                                    if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<EnemyAI_Control>().takeCount < this.lead_Transform.GetComponent<Player_Control>().takeCount)
                                    {
                                        // Example: enemy count 2, player count 5, so the hit
                                        // follower joins the player.
                                        Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                        pc.SetFollow(pc, pedestrianMaterial, characterType, lead_Transform);
                                        GoManager._instance.CerateCharacterEffect(o.transform);

                                        if (this.lead_Transform.tag.Equals("Player"))
                                        {
                                            AudioManager._instance.InfectMusic_Play();
                                            AudioManager._instance.Shake();
                                        }

                                    }
                                    //如果击中的对象携带数量大于自己，接受对方的对象
                                    else if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<EnemyAI_Control>().takeCount > this.lead_Transform.GetComponent<Player_Control>().takeCount)
                                    {

                                        // The enemy group is bigger, so this body moves to the
                                        // enemy leader. Equal counts run neither branch.
                                        Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                        SetFollow(this, pc.pedestrianMaterial, pc.characterType, pc.lead_Transform);
                                        GoManager._instance.CerateCharacterEffect(this.transform);


                                    }
                                }
                                else
                                {
                                    // This body follows an enemy and the hit one belongs to the
                                    // player.
                                    if (this.lead_Transform.GetComponent<EnemyAI_Control>() == null)
                                    {
                                        Debug.LogError("取得路人父类脚本异常，为NULL");
                                        return;
                                    }
                                    //如果击中的对象携带数量少于玩家,交给敌人
                                    if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount < this.lead_Transform.GetComponent<EnemyAI_Control>().takeCount)
                                    {
                                        Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                        // pc joins our enemy leader. The cooldown again lands on
                                        // this instance.
                                        SetFollow(pc, pedestrianMaterial, characterType, lead_Transform);
                                        GoManager._instance.CerateCharacterEffect(o.transform);

                                    }
                                    //如果击中的对象携带数量大于自己，接受对方的对象
                                    else if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount > this.lead_Transform.GetComponent<EnemyAI_Control>().takeCount)
                                    {
                                        Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                        SetFollow(this, pc.pedestrianMaterial, pc.characterType, pc.lead_Transform);
                                        GoManager._instance.CerateCharacterEffect(this.transform);

                                        // After switching, our leader is the player, so this
                                        // feedback plays.
                                        if (this.lead_Transform.tag.Equals("Player"))
                                        {
                                            AudioManager._instance.InfectMusic_Play();
                                            AudioManager._instance.Shake();
                                        }
                                    }
                                }


                            }
                            //case4:路人A与路人B触碰，且皆与敌人为一个阵营
                            else
                            {
                                // A GetComponent that returns null here (for example a leader
                                // without EnemyAI_Control) throws, and the exception is logged
                                // instead of escaping the physics callback.
                                try
                                {
                                    //被感染者的宿主带人数
                                    Pedestrian_Control pc = o.transform.GetComponent<Pedestrian_Control>();
                                    // Strictly smaller loses. Example: theirs 2, ours 5 means they
                                    // join us. At 5 against 5 or more, this body joins them.
                                    if (pc.lead_Transform.GetComponent<EnemyAI_Control>().takeCount < this.lead_Transform.GetComponent<EnemyAI_Control>().takeCount)
                                    {
                                        SetFollow(pc, pedestrianMaterial, characterType, lead_Transform);
                                        GoManager._instance.CerateCharacterEffect(o.transform);
                                    }
                                    else
                                    {
                                        SetFollow(this, pc.pedestrianMaterial, pc.characterType, pc.lead_Transform);
                                        GoManager._instance.CerateCharacterEffect(this.transform);
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    Debug.LogError("组件获取异常:" + e.Message);
                                }

                            }

                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 移动指向
    /// </summary>
    private void SetEndPositionMove()
    {
        // A body with a leader that is not parked follows. Any other body wanders.
        if (this.lead_Transform != null && isPlayerChild == false)
        {
            if (Vector3.Distance(this.transform.position, lead_Transform.position) < 1.5f)  //当距离小于某个值得时候停止移动
            {
                moveSpeed = 0;
            }
            else
            {
                moveSpeed = 6;
            }
            // Unlike the enemy version, this faces the full 3D direction, so a height difference
            // tilts the body.
            Quaternion rotation = Quaternion.LookRotation(lead_Transform.position - this.gameObject.transform.position);
            this.transform.rotation = rotation;  //角色朝向跟随
        }
        else
        {
            AvoidObstacles();  //避障方式
        }
        // Runs every frame in both modes. A parked body has moveSpeed 0.
        characterController.Move(this.transform.forward * Time.deltaTime * moveSpeed);
    }

    /// <summary>
    /// pControl is the body that changes group. The isDelay cooldown and the Invoke act on the
    /// instance this is called on, which may differ.
    /// </summary>
    public void SetFollow(Pedestrian_Control pControl, Material pMaterial, CharacterType type, Transform lead)
    {

        //如果销毁的对象非玩家身体
        if (pControl.lead_Transform != null)
        {
            if (pControl.lead_Transform.GetComponent<Player_Control>() != null)
            {
                // pControl is still parented in the old store, so childCount includes it. 1 + n -
                // 1 equals the leader plus the n - 1 who remain. Example: 3 in the store gives a
                // new count of 3.
                pControl.lead_Transform.GetComponent<Player_Control>().takeCount = 1 + pControl.lead_Transform.GetComponent<Player_Control>().childsStore.childCount - 1;
                pControl.lead_Transform.GetComponent<Player_Control>().takeCountLabel.text = pControl.lead_Transform.GetComponent<Player_Control>().takeCount.ToString();
            }
            else
            {
                // Any old leader without Player_Control is assumed to have EnemyAI_Control.
                pControl.lead_Transform.GetComponent<EnemyAI_Control>().takeCount = 1 + pControl.lead_Transform.GetComponent<EnemyAI_Control>().childsStore.childCount - 1;
                pControl.lead_Transform.GetComponent<EnemyAI_Control>().takeCountLabel.text = pControl.lead_Transform.GetComponent<EnemyAI_Control>().takeCount.ToString();
            }

        }
        else
        {
            // On a first recruitment, a body tagged "Pedestrian" turns on a fixed descendant of
            // its own hierarchy.
            if (pControl.gameObject.tag=="Pedestrian")
            {
                pControl.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
            }
           
        }

        // Same-group followers share this layer, and that is what the collision handler's layer
        // check relies on.
        pControl.gameObject.layer = lead.gameObject.layer + 1;  //层级+1


        // Assigns the leader's material reference to the body's first child renderer and stores it
        // for later recruits.
        pControl.gameObject.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = pMaterial;
        pControl.pedestrianMaterial = pMaterial;



        pControl.characterType = type;
        pControl.lead_Transform = lead;
        // Copying the leader's tag lets collision code tell the player's group from an enemy's.
        pControl.tag = lead.tag;

        isDelay = false;
        // RecoverDelay is called by name after 0.5 seconds.
        Invoke("RecoverDelay", 0.5f);

        //如果撞击对象为玩家
        if (lead.tag.Equals("Player"))
        {


            // Parenting comes first so that childCount includes the newcomer. Example: 2 followers
            // before, 3 after, takeCount 4.
            pControl.transform.SetParent(lead.GetComponent<Player_Control>().childsStore);//设置角色的父类为玩家存储文件夹对象
            lead.GetComponent<Player_Control>().takeCount = lead.GetComponent<Player_Control>().childsStore.childCount + 1;
            lead.GetComponent<Player_Control>().takeCountLabel.text = lead.GetComponent<Player_Control>().takeCount.ToString();  //携带人数UI+1
        }
        //如果撞击的对象为敌人
        else if (lead.GetComponent<EnemyAI_Control>() == null)
        {
            // A leader with neither script only gets this log, and the body is not reparented or
            // counted.
            Debug.LogError("父类异常,没有合理的控制脚本!!");
        }
        else
        {
            pControl.transform.SetParent(lead.GetComponent<EnemyAI_Control>().childsStore);
            lead.GetComponent<EnemyAI_Control>().takeCount = lead.GetComponent<EnemyAI_Control>().childsStore.childCount + 1;
            lead.GetComponent<EnemyAI_Control>().takeCountLabel.text = lead.GetComponent<EnemyAI_Control>().takeCount.ToString();
        }

        // Runs after every group change, once counts are final.
        GoManager._instance.TakeCountSort();



    }

    void RecoverDelay()
    {
        // Ends the cooldown, so collisions are handled again.
        isDelay = true;
    }
    /// <summary>
    /// 避障方式
    /// </summary>
    private void AvoidObstacles()
    {
        // Only the right flag set turns the body one way and only the left flag turns it the
        // other. Other mixes, such as the front flag alone, leave it walking straight.
        if (isRight && !isLeft && !isCollider)
        {
            this.transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * rotateSpeed);
        }
        else if (isLeft && !isRight && !isCollider)
        {
            this.transform.Rotate(new Vector3(0, -1, 0) * Time.deltaTime * rotateSpeed);
        }
        else if (isLeft && isRight && !isCollider)
        {

            // With both sides blocked and the front clear, the body turns in its fixed random
            // direction.
            if (randomRotateNum == 1)
            {
                this.transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * rotateSpeed);
            }
            else
            {
                this.transform.Rotate(new Vector3(0, -1, 0) * Time.deltaTime * rotateSpeed);
            }

        }
        else if (isLeft && isRight && isCollider)
        {
            // With everything blocked, the flags are cleared and a timed spin begins, which
            // IsWallRotate carries out.
            isRandomTimeRotate = true;
            isLeft = false;
            isRight = false;
            isCollider = false;
            // Clears the spin after this body's own randomRotateSeconds.
            Invoke("RandomRotateTime", randomRotateSeconds);

        }
    }

    void RandomRotateTime()
    {
        isRandomTimeRotate = false;
    }





    /// <summary>
    /// Spins at rotateSpeed while the timed turn is on. Example: 100°/s for 1.5 seconds turns about
    /// 150°, in the direction chosen by randomRotateNum.
    /// </summary>
    private void IsWallRotate()
    {
        if (isRandomTimeRotate)
        {
            if (randomRotateNum == 1)
            {
                this.transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * rotateSpeed);

            }
            else
            {
                this.transform.Rotate(new Vector3(0, -1, 0) * Time.deltaTime * rotateSpeed);
            }
        }
    }
}
