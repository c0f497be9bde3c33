/*
 * Moves the camera rig onto the player after each frame's movement, and raises and pulls it back
 * as the player's follower count grows.
 */
using UnityEngine;

public class Camera_Manager : MonoBehaviour
{
    public static Camera_Manager _instance;
    private Transform player;
    private Transform cameraPoint;
    private int catchPeople;    //  所带的路人个数

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        cameraPoint = transform.parent;
        player = GameObject.Find("Waimai").transform;
        cameraPoint.position = player.position;
    }
    private void LateUpdate()
    {
        catchPeople = player.GetComponent<Player_Control>().takeCount;
        // Integer division: takeCount 25 gives an offset of (0, 2, -2), so every ten followers add
        // one unit up and one unit back.
        cameraPoint.position = player.position + new Vector3(0, catchPeople / 10, -catchPeople / 10);
    }

}
