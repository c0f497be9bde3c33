// Stand-in for the on-screen joystick package: while enabled and active it turns the transform it
// drives to the heading the host's `stick` gives (0 = +z, 90 = +x).
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
    /// <summary>The heading the player pushes toward, or null when the stick is let go.</summary>
    public static float? Heading;

    public Transform axisTarget;

    void Update()
    {
        if (Heading.HasValue && axisTarget != null)
            axisTarget.rotation = Quaternion.Euler(0, Heading.Value, 0);
    }
}
