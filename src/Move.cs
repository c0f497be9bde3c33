using UnityEngine;
using UnityEngine.UI;

public class Move : MonoBehaviour
{
    CharacterController _cha;

    // Start is called before the first frame update
    void Start()
    {
        _cha = transform.GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Turning 10 degrees per second while moving forward completes a circle every 36 seconds.
        _cha.Move(transform.forward * Time.deltaTime * 3f);
        transform.Rotate(0.0f, Time.deltaTime * 10.0f, 0.0f);
    }
}
