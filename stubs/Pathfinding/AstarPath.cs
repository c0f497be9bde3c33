// Stand-in for the A* path-finding package's graph holder: updates are queued and applied, at the
// end of each frame or when flushed, by printing the bounds they cover.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    readonly List<GraphUpdateObject> queued = new List<GraphUpdateObject>();

    void Awake() { active = this; }

    void LateUpdate() => FlushGraphUpdates();

    public void UpdateGraphs(GraphUpdateObject guo) => queued.Add(guo);

    public void UpdateGraphs(GraphUpdateObject guo, float delay) => queued.Add(guo);

    public void FlushGraphUpdates()
    {
        foreach (GraphUpdateObject guo in queued) Debug.Log("[astar] graph updated over " + guo.bounds);
        queued.Clear();
    }
}

namespace Pathfinding
{
    public class GraphUpdateObject
    {
        public Bounds bounds;
        public GraphUpdateObject(Bounds b) { bounds = b; }
    }

    public class Seeker : MonoBehaviour { }
}
