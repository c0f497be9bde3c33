/*
 * Forwards every bounds that RecastTileUpdate.OnNeedUpdates raises to the active A* object as a
 * graph update, listening only while this component is enabled.
 */
using Pathfinding;
using UnityEngine;

/// <summary>
/// 监听 RecastTileUpdate：物体放下或移除时，把它通知的范围交给寻路图更新
/// </summary>
public class RecastTileUpdateHandler : MonoBehaviour
{
    void OnEnable()
    {
        RecastTileUpdate.OnNeedUpdates += ScheduleUpdate;
    }

    void OnDisable()
    {
        RecastTileUpdate.OnNeedUpdates -= ScheduleUpdate;
    }

    void ScheduleUpdate(Bounds bounds)
    {
        AstarPath.active.UpdateGraphs(new GraphUpdateObject(bounds));
    }
}
