/*
 * Each frame, turns the object to face targetCamera; does nothing while it is unassigned.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    // カメラの座標
    public Transform targetCamera;

    void Update()
    {
        if (null == targetCamera)
        {
            return;
        }
        transform.LookAt(targetCamera.position);
    }
}
