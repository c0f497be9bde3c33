/*
 * Runs the player each frame: it moves forward while Manager reports play, raycasts ahead to grab
 * an enemy-tagged object on click, carries it as a child and throws it on a quick second click.
 * The code treats a child count of three as carrying. The Animator integers isrun and isrun2
 * select states, and Invoke timers sequence the throw reset and the grab cooldown. Falling below y
 * = -2 shows the fail panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControler : MonoBehaviour
{
    public Animator animator;

    public static PlayerControler instance;
    private bool isEmbrace = true;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SDKManager._instance.isDie = false;

        // Takes the fifth clip of the controller by index and adds an event at its very end that
        // calls PlayRun, so the result depends on the controller's clip order.
        AnimationClip animPlayRun = animator.runtimeAnimatorController.animationClips[4];
        AnimationEvent playRunEvent = new AnimationEvent();
        playRunEvent.functionName = "PlayRun";
        playRunEvent.time = animPlayRun.length;
        animPlayRun.AddEvent(playRunEvent);
    }

    public void setAnim()
    {
        animator.SetInteger("isrun", 6);
        animator.SetInteger("isrun2", 0);
    }

    [HideInInspector]
    public bool isRun = true;

    void Update()
    {
        if (transform.childCount == 3)
        {
            animator.SetInteger("isrun", 2);
        }

        if (isThrow)
        {
            animator.SetInteger("isrun", 8);
        }
        if(isFail)
        {
            isFail = true;
            UIControler.instance.stuggleImg.SetActive(false);

        }
        EnemyAnim(terget, new Vector3(0.769f, 2.063f, -0.643f));

      
       

        // IsDoubleHit runs before this frame's click check, so a second click can only count from
        // the next frame on.
        if (isTriggerClick)
        {
            IsDoubleHit();
        }

        //实现角色移动
        if (Manager._instance.isPlay && isRun)
        {
            transform.Translate(transform.forward * Time.deltaTime * 3f, Space.World);
        }


        if (transform.childCount == 3)
        {
            // Int Range excludes its upper bound, so this is a 1-in-499 chance per frame. On a hit
            // the enemy moves under the enemies container, gets back a Rigidbody with X and Z
            // rotation frozen and an enabled collider, resumes running, and terget is cleared.
            if (UnityEngine.Random.Range(1, 500) == 1)
            {
                terget.transform.SetParent(UIControler.instance.enemys.transform);
                Rigidbody rig = terget.gameObject.AddComponent<Rigidbody>();
                rig.constraints = RigidbodyConstraints.FreezeRotationX;
                rig.constraints |= RigidbodyConstraints.FreezeRotationZ;
                terget.transform.GetComponent<CapsuleCollider>().enabled = true;

                if (transform.childCount < 3)
                {
                    animator.SetInteger("isrun", 0);
                }
                if (terget.GetComponent<EnemyControl>() != null)
                {
                    terget.GetComponent<EnemyControl>().RecoverRun();
                }
                terget = null;
            }

            // Throw gesture: the first click sets isTriggerClick. A click while
            // isTriggerDoubleClick holds starts the throw animation, calls ThrowComplete 0.2 s
            // later and clears both flags.
            if (Input.GetMouseButtonDown(0))
            {
                if (isTriggerDoubleClick)
                {
                    clickTimer = 0;

                    isThrow = true;
                    //throw animation
                    animator.SetInteger("isrun", 8);
                    animator.SetInteger("isrun2", 1);
                    Invoke("ThrowComplete", 0.2f);
                    isTriggerClick = false;
                    isTriggerDoubleClick = false;
                }
                else
                {
                    isTriggerClick = true;
                }
            }
        }

        //射线检测法实现抓取角色
        RaycastHit hit;
        Vector3 source = new Vector3(transform.position.x,
transform.position.y + 0.8f, transform.position.z);
        // The ray starts 0.8 above the pivot and reaches 1.0 units, its maxDistance; the 1.2
        // factor only lengthens the debug ray drawn at the end of Update.
        if (Physics.Raycast(source, transform.forward * 1.2f, out hit, 1.0f))
        {
            if (hit.transform.tag.Equals("enemy"))
            {
                if (Input.GetMouseButtonDown(0)
                    && transform.childCount < 3
                    && hit.transform.childCount < 3 && !isThrow)
                {
                    // Range(1, 11) gives 1 to 10, so with hitProbability 9 the rolls 1 to 8
                    // succeed, 8 in 10. AddLevelCall sets it to 11, which makes every roll
                    // succeed.
                    if (UnityEngine.Random.Range(1, 11) < hitProbability)
                    {
                        animator.SetInteger("isrun", 2);
                        animator.SetInteger("isrun2", 0);
                        Scoop(hit.transform);
                    }
                }
            }
        }
        else if (Input.GetMouseButtonDown(0) && isEmbrace && transform.childCount < 3 && Manager._instance.isPlay && !isThrow)
        {
            // A miss plays state 3 once; isEmbrace stays false until TomakeplayAttake, invoked 0.5
            // s after PlayRun, sets it back.
            isEmbrace = false;

            animator.SetInteger("isrun", 3);
        }
        if (transform.position.y <= -2f)
        {
            UIControler.instance.failPanel.SetActive(true);
        }
        Debug.DrawRay(source, transform.forward * 1.2f, Color.red);
    }

    /// <summary>
    /// Makes the enemy a child of the player and records it in terget for EnemyAnim. Its collider
    /// is disabled and its Rigidbody removed so physics cannot pull it out of the hold; the drop
    /// and throw paths add a Rigidbody back.
    /// </summary>
    private void Scoop(Transform t)
    {
        SDKManager._instance.Shake();
        //设置父对象相同
        t.transform.parent = transform;
        terget = t.transform;
        isEnemyAnim = true;

        t.transform.localEulerAngles = new Vector3(-138.71f, 88.519f, 0.71f);
        t.transform.GetComponent<CapsuleCollider>().enabled = false;
        Destroy(t.transform.GetComponent<Rigidbody>());
        //关闭敌人run动画
        t.transform.GetComponent<EnemyControl>().setAnim();
        t.transform.GetComponent<EnemyControl>().isRun = false;
    }
    public Transform terget;
    bool isEnemyAnim;
    bool isThrow;
    /// <summary>
    /// MoveTowards moves at most 0.1 local units per call and returns posEnd exactly once within
    /// that step. From 0.5 away the enemy arrives on the fifth frame, and the equality check then
    /// ends the slide.
    /// </summary>
    private void EnemyAnim(Transform enemy,Vector3 posEnd)
    {
        if (isEnemyAnim)
        {
            if (enemy == null)
            {
                isEnemyAnim = false;
                return;
            }
            enemy.transform.localPosition = Vector3.MoveTowards(enemy.transform.localPosition, posEnd, 0.1f);
            if (enemy.transform.localPosition == posEnd)
            {
                isEnemyAnim = false;
            }
        }
    }

   
    //僵直等待
    public void PlayRun()
    {
        animator.SetInteger("isrun", 0);
        Invoke("TomakeplayAttake", 0.5f);
        print("报动画播放完毕");
    }


    //投掷物体
    public void ThrowComplete()
    {
        // Without a throw in progress, a child named enemy(Clone) or a terget, only the reset is
        // scheduled. Otherwise the child gets a Rigidbody, moves to the player's parent and takes
        // an impulse of 10 along forward plus up. For an upright player these are about 14.1 at 45
        // degrees upward.
        if ((isThrow == false) || transform.Find("enemy(Clone)") == null || terget == null)
        {
            Invoke("OverThrow", 0.4f);
            return;
        }

        if (isThrow)
        {

            Rigidbody r = transform.Find("enemy(Clone)").gameObject.AddComponent<Rigidbody>();
            transform.Find("enemy(Clone)").parent = transform.parent;
            r.AddForce((transform.forward + Vector3.up) * 10, ForceMode.Impulse);
        }
        //角色复位
        Invoke("OverThrow", 0.4f);
    }



    public void OverThrow()
    {
        isThrow = false;
        animator.SetInteger("isrun", 0);
    }


    public void TomakeplayAttake()
    {
        isEmbrace = true;
    }


    public void setPlayerAnim()
    {
        animator.SetInteger("isrun", 1);
        animator.SetInteger("isrun2", 1);

    }
    [HideInInspector]
    public bool isFail;

    [HideInInspector]
    public bool isMustGetOut;


    public int hitProbability = 9;

    [HideInInspector]
    bool isTriggerClick;
    bool isTriggerDoubleClick;

    int clickTimer;


    /// <summary>
    /// Called once per frame while isTriggerClick is set: counts 1 to 39 keep the double-click
    /// window open and count 40 closes it, so at 60 frames per second the window lasts about 0.65
    /// s.
    /// </summary>
    public void IsDoubleHit()
    {
        clickTimer++;
        if (clickTimer < 40)
        {
            isTriggerDoubleClick = true;
        }
        else if (clickTimer >= 40)
        {
            clickTimer = 0;
            isTriggerClick = false;
            isTriggerDoubleClick = false;

        }
    }


    public ETCJoystick etc;
   
    [HideInInspector]
    public bool isInvincible;
    public GameObject wdEffect;

    //脱困特效
    public void BreakFree()
    {
        transform.SetParent(transform.root);
        transform.GetComponent<CapsuleCollider>().enabled = true;
        if (transform.GetComponent<Rigidbody>() == null)
        {
            this.gameObject.AddComponent<Rigidbody>();
        }
        Rigidbody r = transform.GetComponent<Rigidbody>();
        r.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        r.mass = 1;
        r.drag = 1;
        r.angularDrag = 1;
        r.isKinematic = true;
        r.isKinematic = false;
        wdEffect.SetActive(true);
        Invoke("ReturnRun", 1.5f);
    }

    private void ReturnRun()
    {
        Manager._instance.ShowPopupHint("你已逃脱！");
        transform.localEulerAngles = new Vector3(0, 180, 0);
        animator.SetInteger("isrun", 1);
        animator.SetInteger("isrun2", 1);
        Manager._instance.isPlay = true;
        isRun = true;
        etc.enabled = true;
        //关闭无敌
        UIControler.instance.CloseInvincible();
    }

    public UnityEngine.UI.Text nameLabel;
}
