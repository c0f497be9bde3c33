// Stand-in for the A* path-finding package's AIPath: walks its object through its
// CharacterController at `speed` toward wander points it picks on the ground, while it exists.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public float speed = 3;
        Vector3? target;
        float stuckFor;

        void Update()
        {
            CharacterController cc = GetComponent<CharacterController>();
            if (cc == null) return;
            if (target == null || Vector3.Distance(Flat(transform.position), Flat(target.Value)) < 1 || stuckFor > 1) Pick();
            if (target == null) return;
            transform.LookAt(new Vector3(target.Value.x, transform.position.y, target.Value.z));
            Vector3 before = transform.position;
            cc.Move(transform.forward * speed * Time.deltaTime);
            stuckFor = Vector3.Distance(before, transform.position) < speed * Time.deltaTime / 4 ? stuckFor + Time.deltaTime : 0;
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        /// <summary>A point up to 15 units away whose ground (a solid collider not tagged "Build") a ray from above meets.</summary>
        void Pick()
        {
            stuckFor = 0;
            for (int i = 0; i < 10; i++)
            {
                Vector3 p = transform.position + new Vector3(Random.Range(-15f, 15f), 0, Random.Range(-15f, 15f));
                if (Physics.Raycast(new Vector3(p.x, 50, p.z), Vector3.down, out RaycastHit hit, 100) && !hit.collider.isTrigger && hit.transform.tag != "Build"
                    && hit.collider.GetComponent<CharacterController>() == null)
                {
                    target = hit.point;
                    return;
                }
            }
        }
    }
}
