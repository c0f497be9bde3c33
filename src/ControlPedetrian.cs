/*
 * Loops over its children each frame without acting on them.
 */
using UnityEngine;

public class ControlPedetrian : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
        }
    }
}
