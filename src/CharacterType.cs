/// <summary>
/// 人物类型：玩家 0，路人 1（NONE 即未被带走的路人），敌人 2 到 10
/// </summary>
public enum CharacterType
{
    PLAYER = 0,
    PEDESTRIAN = 1,
    NONE = PEDESTRIAN
}
