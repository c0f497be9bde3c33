using UnityEngine;

/// <summary>
/// Pauses the parent's Animator while this renderer is off every camera.
/// </summary>
public class InQuitVisisable : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    void OnBecameInvisible()
    {
        Debug.Log("不可见");
        gameObject.transform.parent.GetComponent<Animator>().enabled = false;
    }

    void OnBecameVisible()
    {
        Debug.Log("可见");
        gameObject.transform.parent.GetComponent<Animator>().enabled = true;
    }
}
