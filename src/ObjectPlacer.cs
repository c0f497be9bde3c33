using Pathfinding;
using UnityEngine;

public class ObjectPlacer : MonoBehaviour
{
    public GameObject go;
    public bool issueGUOs = true;
    public bool direct = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("p"))
        {
            PlaceObject();
        }
        if (Input.GetKeyDown("r"))
        {
            RemoveObject();
        }
    }

    public void PlaceObject()
    {

        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
        {
            Vector3 position = hit.point;
            var placedGO = Instantiate(go, position, Quaternion.identity);
            if (issueGUOs)
            {
                // The placed prefab must carry a Collider, since its bounds define the area handed
                // to the graph update.
                GraphUpdateObject guo = new GraphUpdateObject(placedGO.GetComponent<Collider>().bounds);
                AstarPath.active.UpdateGraphs(guo);
                // Flushing applies the queued update at once, so the graph is current this frame.
                if (direct) AstarPath.active.FlushGraphUpdates();
            }
        }
    }

    /// <summary>
    /// Raycasts at the mouse position and deletes the colliders hit.
    /// </summary>
    public void RemoveObject()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
        {
            //Don't delete triggers or the ground
            if (hit.collider.isTrigger || hit.transform.gameObject.name == "Ground") return;

            // Bounds are read before Destroy so the update covers the area the removed object
            // occupied.
            Bounds b = hit.collider.bounds;
            Destroy(hit.collider);
            Destroy(hit.collider.gameObject);

            //Create and issue a new guo
            if (issueGUOs)
            {
                GraphUpdateObject guo = new GraphUpdateObject(b);
                // The 0f delay issues the update immediately instead of waiting to batch it.
                AstarPath.active.UpdateGraphs(guo, 0f);
                if (direct) AstarPath.active.FlushGraphUpdates();
            }

        }
    }
}
