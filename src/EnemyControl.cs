/*
 * Drives one enemy that wanders the arena, grabs the player or another enemy in front of it,
 * carries them and throws them. Update walks toward a random point held by pointTran, turns the
 * label canvas toward the camera and calls RayDetection, which rolls a chance to grab. Scoop
 * parents the victim under this enemy, DelayThorw waits two to five seconds, then Thorw and
 * ThrowComplete fling the victim and OverThrow resets the flags. The child count marks the state:
 * grabbing needs exactly two children, and three or more means a victim is being carried. Dropping
 * below the water height removes the enemy and lowers Manager's enemy count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyControl : MonoBehaviour
{

    UIControler uiControler;
    /// <summary>
    /// 对象的动画组件
    /// </summary>
    public Animator ani;

    /// <summary>
    /// 目标物体点
    /// </summary>
    private Vector3 point;
    /// <summary>
    /// 目标物点的信息
    /// </summary>
    public Transform pointTran;
    /// <summary>
    /// 标记物体走的状态
    /// </summary>
    public bool isRun = true;
    /// <summary>
    /// 物体是否抱起
    /// </summary>
    private bool isEmbrace = true;
    /// <summary>
    /// 正在扔的状态
    /// </summary>
    public bool flag = true;
    /// <summary>
    /// 抛出状态
    /// </summary>
    bool isThrow;

    /// <summary>
    /// 目标物体
    /// </summary>
    [HideInInspector]
    public Transform terget;

    /// <summary>
    /// 扔状态动画是否执行
    /// </summary>
    bool isEnemyAnim;

    /// <summary>
    /// 角色的移动组件
    /// </summary>
    public ETCJoystick etc;

    /// <summary>
    /// 敌人父对象
    /// </summary>
    public Transform enemys;

    /// <summary>
    /// 玩家的位置
    /// </summary>
    Transform player;
    /// <summary>
    /// 头的父对象
    /// </summary>
    public Transform headParent;
    /// <summary>
    /// 子菜单
    /// </summary>
    public Transform enemyCanvas;

    /// <summary>
    /// 摄像机
    /// </summary>
    Transform cameras;

    /// <summary>
    /// 人物名称
    /// </summary>
    public Text nameLabel;

    /// <summary>
    /// Whole seconds the carry lasts before the throw, drawn from 2 to 5 in DelayThorw; Update also
    /// uses it for the escape deadline.
    /// </summary>
    int waitThrowTimes;
    /// <summary>
    /// Set while a throw is pending so Update adds to increaseTimes; BreakFree and OverThrow clear
    /// it.
    /// </summary>
    bool isCanStartConTimes;
    /// <summary>
    /// Seconds since the grab, reset to zero whenever the hold ends.
    /// </summary>
    float increaseTimes;
    float increaseTimes1;


    void Start()
    {
        uiControler = GameObject.Find("manager").GetComponent<UIControler>();
        cameras = GameObject.Find("GamePoint").transform.Find("Main Camera");
        enemys = GameObject.Find("Enemys").transform;
        // Starts the run state; enemyAnim sets enemy2 after a random 0 to 2.2 second delay, so
        // each enemy switches at its own moment.
        ani.SetInteger("enemy", 1);
        player = GameObject.Find("player").transform;
        Invoke("enemyAnim", Random.Range(0f, 2.2f));
        // First destination: x in [-11, 11], z in [-5, 5], on the ground plane; pointTran holds it
        // so LookAt in Update can aim at it.
        point = new Vector3(Random.Range(-11f, 11f), 0, Random.Range(-5f, 5f));
        pointTran.position = point;
        // Adds an event at the very end of the third clip in the controller, so PlayRun is called
        // on this object each time that clip finishes; PlayRun then re-enables grabbing through
        // reRun.
        AnimationClip run = ani.runtimeAnimatorController.animationClips[2];
        AnimationEvent playRunEvent = new AnimationEvent();
        playRunEvent.functionName = "PlayRun";
        playRunEvent.time = run.length;
        run.AddEvent(playRunEvent);
        //随机头
        if (headParent.childCount > 0)
        {
            // The head is replaced only when one is already present; Random.Range with ints
            // excludes the maximum, so headIndex is 1 to 13 and loads Resources/head/head_1 to
            // head_13.
            Destroy(headParent.GetChild(0).gameObject);
            int headIndex = Random.Range(1, 14);
            GameObject head = GameObject.Instantiate(Resources.Load("head/head_" + headIndex) as GameObject);
            // Parent first, then zero the local position and rotation so the new head sits exactly
            // where the old one did.
            head.transform.SetParent(headParent);
            head.transform.localPosition = Vector3.zero;
            head.transform.localEulerAngles = Vector3.zero;
        }

    }
    void enemyAnim()
    {
        ani.SetInteger("enemy2", 1);
    }
    void Update()
    {

        // Using the canvas's own y instead of the camera's keeps the label upright, turning it
        // only around the vertical axis.
        enemyCanvas.LookAt(new Vector3(cameras.position.x, enemyCanvas.position.y, cameras.position.z));
        //敌人动画
        EnemyAnim(terget, new Vector3(0.965f, 1.252f, -0.745f));
        //开始记录时间
        if (isCanStartConTimes && transform.childCount >= 3 && terget.transform.tag.Equals("enemy"))
        {
            // The timer runs only while carrying someone tagged enemy; a carried player escapes
            // through the isMustGetOut branch below instead.
            increaseTimes += Time.deltaTime;
            Debug.Log("时间进度" + increaseTimes);
            // Example: waitThrowTimes 3 means the throw starts at 3 s; if this enemy is still
            // holding the victim at 4 s, the victim breaks free.
            if (increaseTimes >= waitThrowTimes + 1)
            {
                Debug.Log("敌人挣脱");
                BreakFree();
            }
        }
        //挣扎
        if (transform.childCount >= 3 && !isThrow)
        {
            // A held victim switches this enemy from running to the carry animation; isThrow keeps
            // the throw animation from being overwritten.
            ani.SetInteger("enemy3", 2);
            ani.SetInteger("enemy2", 0);
        }
        else if (isEmbrace && !isThrow && transform.childCount == 2)
        {
            // Back to running once empty-handed, ready to grab again and not mid-throw.
            ani.SetInteger("enemy3", 0);
            ani.SetInteger("enemy2", 1);
        }
        //玩家是可挣脱的
        if (transform.childCount >= 3 && terget == player && player.GetComponent<PlayerControler>().isMustGetOut)
        {
            // The flag is cleared first so this branch runs once; StopCoroutine by name works
            // because DelayThorw was started by name, and it cancels the pending throw.
            player.GetComponent<PlayerControler>().isMustGetOut = false;
            player.GetComponent<PlayerControler>().BreakFree();
            PlayRun();
            terget = null;
            StopCoroutine("DelayThorw");
            print("玩家挣脱");
        }
        //敌人前行
        if (isRun)
        {
            // LookAt comes before Translate so forward points at the destination; the speed is 2
            // units per second in world space.
            transform.LookAt(pointTran);
            transform.Translate(transform.forward * Time.deltaTime * 2, Space.World);
        }
        //随机目标点
        if (Vector3.Distance(transform.position, pointTran.position) <= 1)
        {
            // Within one unit of the destination a new one is chosen, so the enemy keeps moving
            // while isRun holds.
            setPoint();
        }
        //跳下水
        if (isActive && transform.position.y <= -2)
        {
            // isActive stops a second decrement, since Destroy only takes effect at the end of the
            // frame; the destination marker is destroyed separately.
            isActive = false;
            Manager._instance.enemyNum -= 1;
            Destroy(this.gameObject);
            Destroy(pointTran.gameObject);
        }

        RayDetection();
    }

    bool isActive = true;

    void RayDetection()
    {
        RaycastHit hit;
        // Two rays from different heights: the upper one looks for someone to grab, the lower one
        // for the arena edge.
        Vector3 source = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
        Vector3 edgeSource = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
        // Only hits within one unit count, and hits on this enemy itself are skipped.
        if (Physics.Raycast(source, transform.forward * 1.2f, out hit, 1))
        {
            if (hit.transform != transform)
            {
                if (hit.transform.tag.Equals("Player") || hit.transform.tag.Equals("enemy"))
                {
                    // Both sides must be empty-handed, and this enemy must be ready to grab and
                    // not mid-throw.
                    if (transform.childCount == 2 && isEmbrace && hit.transform.childCount == 2 && !isThrow)
                    {
                        // Cleared before the roll, so one contact gives one attempt until reRun or
                        // OverThrow re-arms it; Random.Range(0, 11) yields 0 to 10, so values
                        // below 6 give a 6 in 11 chance to grab.
                        isEmbrace = false;
                        //概率
                        if (Random.Range(0, 11) < 6)
                        {
                            //若玩家有护盾
                            if (player.GetComponent<PlayerControler>().isInvincible)
                            {
                                //躲
                                ani.SetInteger("enemy3", 1);
                                // The shield check reads the player's component, not the hit
                                // object, so while the player is shielded every successful roll
                                // ends in a dodge; returning also skips the edge check this frame.
                                return;
                            }
                            else
                            {
                                //若击中的是玩家
                                if (hit.transform.tag.Equals("Player") && !player.GetComponent<PlayerControler>().isInvincible)
                                {
                                    // Grabbing the player takes away joystick control and shows
                                    // the struggle prompt.
                                    player.GetComponent<PlayerControler>().etc.enabled = false;
                                    UIControler.instance.stuggleImg.SetActive(true);
                                }
                                //挣扎
                                ani.SetInteger("enemy3", 2);
                                //执行抱起操作
                                Scoop(hit.transform);
                                // Started by name so Update can stop it by name when the player
                                // escapes.
                                StartCoroutine("DelayThorw");
                            }
                        }
                        else
                        {
                            //躲
                            ani.SetInteger("enemy3", 1);
                        }
                    }
                }
            }
        }
        Debug.DrawRay(source, transform.forward * 1.2f, Color.red);

        //检测是否走到边缘
        if (Physics.Raycast(edgeSource, transform.forward * 0.3f, out hit, 1))
        {
            // Hitting an object tagged collider near the feet means the edge is ahead, so a new
            // destination is picked.
            if (hit.transform.tag.Equals("collider"))
            {
                setPoint();
                Debug.Log("碰到边缘 从新匹配位置");
            }
        }
        Debug.DrawRay(edgeSource, transform.forward * 0.3f, Color.black);
    }


    IEnumerator DelayThorw()
    {
        Debug.Log("抛出前等待");
        // Arms the escape timer in Update for the length of this wait.
        isCanStartConTimes = true;
        // The integer range excludes 6, so the wait is 2, 3, 4 or 5 seconds.
        waitThrowTimes = Random.Range(2, 6);
        Debug.Log("等待时间" + waitThrowTimes);
        yield return new WaitForSeconds(waitThrowTimes);
        Debug.Log("抛出前准备");
        Thorw();
    }

    /// <summary>
    /// 抱起执行
    /// </summary>
    /// <param name="t"></param>
    void Scoop(Transform t)
    {
        // Parenting adds a child, which flips the child-count checks in Update and RayDetection to
        // the carrying state.
        t.SetParent(transform);
        terget = t;
        // Starts EnemyAnim, which slides the victim to its carry position over the following
        // frames.
        isEnemyAnim = true;
        t.transform.localEulerAngles = new Vector3(-110.71f, -46, 141.6f);
        // The victim's collider is disabled and its Rigidbody removed so physics does not pull it
        // away from the parent; BreakFree and ThrowComplete add a Rigidbody back.
        t.transform.GetComponent<CapsuleCollider>().enabled = false;
        Destroy(t.transform.GetComponent<Rigidbody>());
        if (t.GetComponent<EnemyControl>() != null)
        {
            t.transform.GetComponent<EnemyControl>().setAnim();
            t.transform.GetComponent<EnemyControl>().isRun = false;
        }
        else if (t.GetComponent<PlayerControler>() != null)
        {
            // The device shakes only when the player is the one grabbed.
            SDKManager._instance.Shake();
            t.transform.GetComponent<PlayerControler>().setAnim();
            t.transform.GetComponent<PlayerControler>().isRun = false;
        }
        else
        {
            Debug.LogError("组件异常！！");
        }
    }
    /// <summary>
    /// 角色挣脱
    /// </summary>
    void BreakFree()
    {
        // Moving the victim back under the enemies container lowers this enemy's child count,
        // which ends the carry in Update.
        terget.transform.SetParent(enemys.transform);
        if (terget.GetComponent<Rigidbody>() == null)
        {
            terget.gameObject.AddComponent<Rigidbody>();
        }
        Rigidbody r = terget.GetComponent<Rigidbody>();
        // The first assignment replaces any old constraints and the second adds Z, leaving only X
        // and Z rotation frozen so the body can fall but not tip over.
        r.constraints = RigidbodyConstraints.FreezeRotationX;
        r.constraints |= RigidbodyConstraints.FreezeRotationZ;
        terget.transform.GetComponent<CapsuleCollider>().enabled = true;
        if (terget.GetComponent<EnemyControl>() != null)
        {
            // A freed enemy stands up and runs again after the delay in RecoverRun.
            terget.GetComponent<EnemyControl>().RecoverRun();
        }
        terget = null;
        isCanStartConTimes = false;
        increaseTimes = 0;
        // The grab flags come back 0.4 s later through OverThrow.
        Invoke("OverThrow", 0.4f);
    }
    /// <summary>
    /// 敌人动画
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="posEnd"></param>
    void EnemyAnim(Transform enemy, Vector3 posEnd)
    {
        if (isEnemyAnim)
        {
            // A null target ends the slide, which covers a victim that escaped mid-slide.
            if (enemy == null)
            {
                isEnemyAnim = false;
                return;
            }
            // Moves at most 0.1 units per frame; from the local origin the carry offset, about
            // 1.75 units away, takes 18 frames. MoveTowards lands exactly on the target, so the
            // equality check below ends the slide.
            enemy.transform.localPosition = Vector3.MoveTowards(enemy.transform.localPosition, posEnd, 0.1f);
            if (enemy.transform.localPosition == posEnd)
            {
                isEnemyAnim = false;
            }
        }
    }
    /// <summary>
    /// 准备抛出
    /// </summary>
    void Thorw()
    {
        Debug.Log("抛出");
        // isThrow stops Update from switching back to the carry animation while the throw plays.
        isThrow = true;
        ani.SetInteger("enemy3", 8);
        // The actual fling happens 0.2 s later in ThrowComplete.
        Invoke("ThrowComplete", 0.2f);
    }
    /// <summary>
    /// 随机目的点
    /// </summary>
    void setPoint()
    {
        if (UIControler.customsNum == 0)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = Random.Range(-17, -18);
                float z = Random.Range(-9, 15);
                point = new Vector3(x, 0, z);
            }
        }
        else if (UIControler.customsNum == 1)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = Random.Range(-12, 8);
                float z = Random.Range(-12f, 13f);
                point = new Vector3(x, 0, z);
            }
        }
        else if (UIControler.customsNum == 2)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = Random.Range(-15, 16);
                float z = Random.Range(-7f, 8);
                point = new Vector3(x, 0, z);
            }
        }
        // The destination written to pointTran is drawn from x in [-11, 11] and z in [-5, 5], the
        // same area used in Start.
        point = new Vector3(Random.Range(-11f, 11f), 0, Random.Range(-5f, 5f));
        pointTran.position = point;
    }
    /// <summary>
    /// 挣扎状态
    /// </summary>
    public void setAnim()
    {
        Debug.Log("挣扎");
        // Called on an enemy that has just been grabbed; it switches that enemy to the held
        // animation.
        ani.SetInteger("enemy", 2);
        ani.SetInteger("enemy2", 0);
        ani.SetInteger("enemy3", 0);
    }

    /// <summary>
    /// 放下人物欢呼
    /// </summary>
    void fan()
    {

    }

    /// <summary>
    /// 敌人开始跑步状态
    /// </summary>
    public void PlayRun()
    {
        // Also called by the end event of the run clip added in Start; reRun restores grabbing
        // half a second later.
        ani.SetInteger("enemy3", 0);
        ani.SetInteger("enemy2", 1);
        ani.SetInteger("enemy", 1);
        Invoke("reRun", 0.5f);
    }
    /// <summary>
    /// 判断目标物体是否存在，来决定是否执行抛出操作
    /// </summary>
    public void ThrowComplete()
    {
        // Throws only if this enemy still holds someone; a victim that escaped leaves terget null,
        // and then only the reset below runs.
        if (terget != null && (transform.childCount >= 3 || transform.Find("enemy(Clone)") != null))
        {
            Debug.Log("抱起人物异常");
            // Scoop destroyed the Rigidbody, so one is added back before the impulse.
            if (terget.GetComponent<Rigidbody>() == null)
            {
                terget.gameObject.AddComponent<Rigidbody>();
            }
            Rigidbody r = terget.GetComponent<Rigidbody>();
            //敌人抛出玩家
            if (terget.GetComponent<PlayerControler>() != null)
            {

                if (terget == null || r == null)
                {
                    return;
                }
                terget.parent = enemys;
                // The impulse points forward and up; with a level forward of length one it has a
                // size of about 14.1 (10 times the square root of 2).
                r.AddForce((transform.forward + Vector3.up) * 10, ForceMode.Impulse);
                // Throwing the player sets SDKManager's death flag.
                SDKManager._instance.isDie = true;
            }
            //敌人抛出敌人
            else if (terget.GetComponent<EnemyControl>() != null)
            {
                // Releasing an enemy uses the same reparenting and impulse.
                terget.parent = enemys;
                r.AddForce((transform.forward + Vector3.up) * 10, ForceMode.Impulse);
            }
            else
            {
                Debug.LogError("组件为null");
            }
            Invoke("OverThrow", 0.4f);
        }
        else
        {
            Debug.Log("目标物体为空,人物可能逃脱成功");
            Invoke("OverThrow", 0.4f);
        }
    }
    /// <summary>
    /// 抛出执行完毕
    /// </summary>
    public void OverThrow()
    {
        // Re-arms grabbing, clears the throw state and the escape timer, and leaves the carry
        // animation.
        isEmbrace = true;
        isThrow = false;
        ani.SetInteger("enemy3", 0);
        isCanStartConTimes = false;
        increaseTimes = 0;
    }
    public void reRun()
    {
        // Only re-enables grabbing; the animation was already reset by PlayRun.
        isEmbrace = true;
    }

    private void OnDestroy()
    {
        // Update lowers Manager's counter before the Destroy, so the result screen opens once the
        // last enemy is gone.
        if (Manager._instance.enemyNum == 0)
        {
            UIControler.instance.setResult();
        }
    }

    /// <summary>
    /// 敌人恢复跑步状态
    /// </summary>
    public void RecoverRun()
    {
        // Gives the freed enemy three seconds on the ground before it runs again.
        Invoke("Stand", 3f);
    }

    void Stand()
    {
        // Keeps the yaw but zeroes pitch and roll, undoing the tilted pose set in Scoop.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        ani.SetInteger("enemy", 1);
        ani.SetInteger("enemy2", 1);
        isRun = true;
    }
}
