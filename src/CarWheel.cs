/*
 * Makes a visual wheel follow its WheelCollider by copying the collider's simulated world position
 * and rotation onto this transform every frame.
 */
using UnityEngine;

public class CarWheel : MonoBehaviour
{
    public WheelCollider targetWheel;

    Vector3 wheelPosition = new Vector3();
    Quaternion wheelRotation = new Quaternion();

    void Start()
    {

    }


    void Update()
    {
        targetWheel.GetWorldPose(out wheelPosition, out wheelRotation);
        transform.position = wheelPosition;
        transform.rotation = wheelRotation;
    }
}
