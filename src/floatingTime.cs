using UnityEngine;

public class floatingTime : MonoBehaviour
{
    public Transform camera;
    public Vector3 offset;
    void Start()
    {
        // This offset only applies to the first frame; Update overwrites the position.
        offset = new Vector3(-22f, -9f, 20.5f);
        Vector3 pos1 = camera.position + offset;
        transform.position = pos1;
        transform.eulerAngles = camera.eulerAngles;
    }

    void Update()
    {
        // This assignment is replaced two lines later.
        transform.position = camera.position;
        transform.eulerAngles = camera.eulerAngles;
        // Uses world axes, not the camera's, so the label sits one unit forward, left and up in
        // world space.
        Vector3 pos = camera.position + Vector3.forward + Vector3.left + Vector3.up; ;
        transform.position = pos;
    }
}
