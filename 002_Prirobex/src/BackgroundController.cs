/*
 * Moves the object by -0.007 on x and y each frame, resetting it to (64, 64) past x = -64.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    void Update ()
    {
        transform.Translate (-0.007f, -0.007f, 0);

        if (this.transform.localPosition.x < -64)
        {
            this.transform.localPosition = new Vector3 (64, 64, 0);
        }
    }
}
