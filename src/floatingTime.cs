/*
 * Keeps this object positioned next to a camera transform and copies the camera's rotation every
 * frame.
 */
using UnityEngine;

public class floatingTime : MonoBehaviour
{
    public Transform camera;
    public Vector3 offset;
    void Start()
    {
        offset = new Vector3(-22f, -9f, 20.5f);
        transform.position = camera.position + offset;
        transform.eulerAngles = camera.eulerAngles;
    }

    void Update()
    {
        // This assignment is replaced below.
        transform.position = camera.position;
        transform.eulerAngles = camera.eulerAngles;
        // Forward plus left plus up is (-1, 1, 1), which replaces Start's offset from the first
        // frame onward.
        transform.position = camera.position + Vector3.forward + Vector3.left + Vector3.up;
    }
}
