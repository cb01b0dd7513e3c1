/*
 * Camera follow: each frame it eases toward the target plus dist, then aims at lookTarget.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public Transform cameraTarget;
    public float sSpeed = 10.0f;
    private Vector3 offset = new Vector3(0.0f, 5.0f, -7.0f);
    public Vector3 dist;
    public Transform lookTarget;

    void Start()
    {
    }

    void Update()
    {
        Vector3 pos = cameraTarget.position + dist;
        // For example, sSpeed 10 with 0.02 s frames gives t = 0.2, closing a fifth of the gap each
        // frame.
        transform.position = Vector3.Lerp(
            transform.position,
            pos,
            sSpeed * Time.deltaTime
        );
        transform.LookAt(lookTarget.position);
    }
}
