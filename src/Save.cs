using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 储存内容
/// </summary>
[System.Serializable]
public class Save
{

    /// <summary>
    /// Player name stored with the save.
    /// </summary>
    public string save_playerName;

    /// <summary>
    /// 玩家最高分
    /// </summary>
    public int save_topScore;

    /// <summary>
    /// 音乐开关状态
    /// </summary>
    public bool save_isAudio;

    /// <summary>
    /// 震动开关状态
    /// </summary>
    public bool save_isShake;

    /// <summary>
    /// 被选中的帽子编号
    /// </summary>
    public int save_selectCapNum;

    /// <summary>
    /// 记录登入天数
    /// </summary>
    public int save_day;

    /// <summary>
    /// 记录现有帽子
    /// </summary>
    public int save_capGetCount;

    /// <summary>
    /// 记录各个物体锁定状态
    /// </summary>
    public List<bool> save_capLockList = new List<bool>();
}
