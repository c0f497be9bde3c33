using UnityEngine;

public class CameraManager : MonoBehaviour
{
    Transform cameraPoint;
    public Transform player;
    Animator atr;
    bool isStart;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named "player".
        player = GameObject.Find("player").transform;
        atr = GetComponent<Animator>();
        //看坐标点
        cameraPoint = this.transform.parent;
        cameraPoint.position = player.position;
        isStart = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Follows only after PlayStartAnim, and stops while SDKManager reports death.
        if (!isStart || SDKManager._instance.isDie)
        {
            return;
        }
        cameraPoint.position=player.position;
    }

    /// <summary>
    /// 开始
    /// </summary>
    public void PlayStartAnim()
    {
        isStart = true;
        atr.SetInteger("CameraAnim", 1);
    }
}
