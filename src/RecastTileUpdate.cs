/*
 * Publishes the world bounds this object occupies through a static event when it starts and again
 * when it is destroyed.
 */
using UnityEngine;

[AddComponentMenu("Pathfinding/Navmesh/RecastTileUpdate")]
public class RecastTileUpdate : MonoBehaviour
{
    public static event System.Action<Bounds> OnNeedUpdates;

    private void Start()
    {
        ScheduleUpdate();
    }

    private void OnDestroy()
    {
        ScheduleUpdate();
    }

    public void ScheduleUpdate()
    {
        Collider collider = GetComponent<Collider>();

        // Make sure we only request a single update
        if (collider != null)
        {
            OnNeedUpdates?.Invoke(collider.bounds);
        }
        else
        {
            // Without a collider, a zero-size box at the object's position is sent.
            OnNeedUpdates?.Invoke(new Bounds(transform.position, Vector3.zero));
        }
    }
}
