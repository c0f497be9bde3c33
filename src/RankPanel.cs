/*
 * Writes scores and names into the rank rows under this panel. Awake publishes the instance, and
 * Start looks up the Player_Control on the object named "Waimai" and fills the rows once if
 * GoManager already has characters; UpdateRankPanel can be called again with a new list and rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RankPanel : MonoBehaviour
{
    public static RankPanel _instance;
    private Player_Control player;
   
    void Awake ()
    {
        _instance = this;
    }

	void Start () 
	{
        player = GameObject.Find("Waimai").GetComponent<Player_Control>();
        if (GoManager._instance.playerList.Count > 0)
        {
            _instance.UpdateRankPanel(GoManager._instance.playerList,1);
        }
    }
    /// <summary>
    /// 更新角色排序
    /// </summary>
    /// <param name="list">角色列表</param>
    /// <param name="thisRank">传入分数对应的名次指定玩家即isthis</param>
    public void UpdateRankPanel(List<Transform> list,int thisRank)
    {
       
        // Children are matched to list by the same index i, so list needs an entry at every index
        // that is not the "this" row. The "this" row ignores list and shows thisRank with the
        // local player's count and name; Start passes rank 1.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name.Equals("this"))
            {
                
                transform.GetChild(i).Find("ranking").GetComponent<Text>().text = thisRank.ToString();
                transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = player.takeCount.ToString();
                transform.GetChild(i).Find("name").GetComponent<Text>().text = AllManager.playerName;
            }
            else
            {
                if (list[i].GetComponent<Player_Control>() != null)
                {
                    transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = list[i].GetComponent<Player_Control>().takeCount.ToString();
                    transform.GetChild(i).Find("name").GetComponent<Text>().text = AllManager.playerName;
                }
                else
                {
                    transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = list[i].GetComponent<EnemyAI_Control>().takeCount.ToString();
                    transform.GetChild(i).Find("name").GetComponent<Text>().text = list[i].GetComponent<EnemyAI_Control>().enemyName;
                }
            }
            
        }

    }
}
