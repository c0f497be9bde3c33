/*
 * Each physics step turns this object toward a target and moves it along its new forward direction
 * at 6 units per second. The target depends on the object: with any child, it is the
 * lead_Transform from the first child's Pedestrian_Control; when named "Players", it is the player
 * object; otherwise it is each enemy whose EnemyAI_Control childsStore refers to this object.
 */
using UnityEngine;

public class FollowLead : MonoBehaviour
{
    public GameObject player;
    public GameObject enemyList;
    CharacterController _characterCon;

    // Start is called before the first frame update
    void Start()
    {
        // The controller is fetched once here, and only the "Players" branch uses it, so it
        // collides instead of passing through geometry.
        _characterCon = transform.GetComponent<CharacterController>();
    }

    void FixedUpdate()
    {
        //如果是士兵
        if (transform.childCount != 0)
        {
            Debug.Log("移动");

            transform.LookAt(transform.GetChild(0).GetComponent<Pedestrian_Control>().lead_Transform);
            // forward is a unit vector, so scaling by deltaTime times 6 gives 6 units per second;
            // Space.World stops the already-world direction from being rotated again.
            transform.Translate(transform.forward * Time.deltaTime * 6f, Space.World);
        }
        //如果是玩家
        else if (gameObject.name == "Players")
        {
            transform.LookAt(player.transform);
            _characterCon.Move(transform.forward * Time.deltaTime * 6f);
        }
        else//为怪风
        {
            //遍历怪集列表
            for (int i = 0; i < enemyList.transform.childCount; i++)
            {
                //查看是否为怪兵 list父物体
                if (gameObject == enemyList.transform.GetChild(i).GetComponent<EnemyAI_Control>().childsStore.gameObject) //如果是父物体
                {
                    transform.LookAt(enemyList.transform.GetChild(i));
                    transform.Translate(transform.forward * Time.deltaTime * 6f, Space.World);
                }
            }
        }
    }
}
