/*
 * Driving agent for ML-Agents that observes its own position, a goal position, five forward ray
 * distances, wheel speed and front-wheel torques, and turns three actions into steering and
 * front-wheel torque. Initialize captures the spawn point and start time, and OnEpisodeBegin puts
 * the car back there and resets the cached readings. CollectObservations refreshes speed and
 * distances before writing them, and OnActionReceived or Heuristic drives the front wheels. A HUD
 * text shows elapsed time every frame, and when the car touches anything it is prefixed with the
 * outcome and time is frozen.
 */
using System.Collections.Generic;
using Unity.MLAgents;
using Unity.MLAgents.Sensors;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : Agent
{
    public float recv_speed = 20f;
    public float maxSteerAngle = 45f;
    public float maxMotorTorque = 80f;
    /// <summary>
    /// Not read by any method.
    /// </summary>
    public float maxSpeed = 200000f;
    public float sensorLength = 100f;
    private bool running = false;
    public Vector3 frontSensorPosition = new Vector3(0f, 0.2f, 0.3f);
    public float frontSensorAngle = 30f;
    public float currentSpeed;
    public Vector3 centerOfMass;
    public Text timerText;
    public WheelCollider Wheel_fl;
    public WheelCollider Wheel_fr;
    public WheelCollider Wheel_rl;
    public WheelCollider Wheel_rr;

    public List<Transform> nodes;
    public float frontSideSensorPosition;

    public float fr_distance;
    public float fra_distance;
    public float fl_distance;
    public float fla_distance;
    public float c_distance;
    public GameObject goalObject;
    private float startTime;
    private Vector3 spawnPosition;


    private EnvironmentParameters m_ResetParams;

    public override void Initialize()
    {
        // The side rays start one unit to either side of the centre ray.
        frontSideSensorPosition = 1f;
        // Overrides any inspector value, so rays are 20 units long, and 20 is also the value every
        // distance falls back to when nothing is hit.
        sensorLength = 20f;

        currentSpeed = 0f;
        Wheel_fl.motorTorque = 0;
        Wheel_fr.motorTorque = 0;

        fr_distance = sensorLength;
        fra_distance = sensorLength;
        fl_distance = sensorLength;
        fla_distance = sensorLength;
        c_distance = sensorLength;

        spawnPosition = transform.position;

        m_ResetParams = Academy.Instance.EnvironmentParameters;

        // Update measures the displayed time from here, and OnEpisodeBegin does not restart it.
        startTime = Time.time;
    }

    void Update()
    {
        float t = Time.time - startTime;
        // For example, t = 125.5 gives mins "2" by integer division and segm "05.50", shown as
        // "2:05.50".
        string mins = ((int)t / 60).ToString();
        string segm = (t % 60f).ToString("00.00");
        timerText.text = mins + ":" + segm;
    }

    public override void CollectObservations(VectorSensor sensor)
    {
        // Circumference times rpm gives distance per minute, and times 60 over 1000 gives
        // thousands per hour: a radius of 0.5 at 100 rpm gives about 18.85.
        currentSpeed = 2 * Mathf.PI * Wheel_fl.radius * Wheel_fl.rpm * 60 / 1000;

        RaycastHit hit;
        Vector3 position = transform.position;
        position += transform.forward * frontSensorPosition.z;
        position += transform.up * frontSensorPosition.y;
        // The distances are reset on every call, so a ray that misses reports sensorLength rather
        // than a stale value.
        fr_distance = sensorLength;
        fra_distance = sensorLength;
        fl_distance = sensorLength;
        fla_distance = sensorLength;
        c_distance = sensorLength;

        //Right Sensor
        Vector3 rightsensorStartPos = position;
        rightsensorStartPos += transform.right * frontSideSensorPosition;

        if (Physics.Raycast(rightsensorStartPos, transform.forward, out hit, sensorLength))
        {
            // Only the nearest hit is examined, so a Terrain-tagged hit leaves the reading at
            // sensorLength even if another collider lies beyond it.
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(rightsensorStartPos, hit.point);
                fr_distance = hit.distance;
            }
        }

        // Rotating forward by +frontSensorAngle about the car's up axis angles this ray outward to
        // the right, and the left side uses the negative angle.
        if (Physics.Raycast(rightsensorStartPos, Quaternion.AngleAxis(frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(rightsensorStartPos, hit.point);
                fra_distance = hit.distance;
            }
        }

        //Left Sensor
        Vector3 leftsensorStartPos = position;
        leftsensorStartPos -= transform.right * frontSideSensorPosition;

        if (Physics.Raycast(leftsensorStartPos, transform.forward, out hit, sensorLength))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(leftsensorStartPos, hit.point);
                fl_distance = hit.distance;
            }
        }

        if (Physics.Raycast(leftsensorStartPos, Quaternion.AngleAxis(-frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(leftsensorStartPos, hit.point);
                fla_distance = hit.distance;
            }
        }

        //Center Sensor
        Vector3 sensorStartPos = position;
        if (Physics.Raycast(sensorStartPos, transform.forward, out hit, sensorLength))
        {
            if (!hit.collider.CompareTag("Terrain"))
            {
                Debug.DrawLine(sensorStartPos, hit.point);
                c_distance = hit.distance;
            }
        }



        //Car position
        sensor.AddObservation(transform.position.x);
        sensor.AddObservation(transform.position.y);
        sensor.AddObservation(transform.position.z);

        //Target position
        sensor.AddObservation(goalObject.transform.position.x);
        sensor.AddObservation(goalObject.transform.position.y);
        sensor.AddObservation(goalObject.transform.position.z);

        // Fourteen values are written in a fixed order: car position 3, goal position 3, distances
        // 5, speed, and 2 torques. The behavior's observation size and any trained model depend on
        // that order and count.
        sensor.AddObservation(fr_distance);
        sensor.AddObservation(fra_distance);
        sensor.AddObservation(fl_distance);
        sensor.AddObservation(fla_distance);
        sensor.AddObservation(c_distance);

        sensor.AddObservation(currentSpeed);
        sensor.AddObservation(Wheel_fl.motorTorque);
        sensor.AddObservation(Wheel_fr.motorTorque);

    }

    public override void OnActionReceived(float[] vectorAction)
    {
        // Steer is clamped to [-1, 1] and scaled by maxSteerAngle, so 0.5 gives 22.5 degrees with
        // the default of 45.
        float steer = Mathf.Clamp(vectorAction[0], -1f, 1f);
        // The torque actions are clamped to ±150, the same range Heuristic produces from a full
        // axis.
        float forward_wheels = Mathf.Clamp(vectorAction[1], -150, 150);
        float back_wheels = Mathf.Clamp(vectorAction[2], -150, 150);

        /*
            Implements de system of steering on the axle
        */
        Wheel_fl.steerAngle = steer * maxSteerAngle;
        Wheel_fr.steerAngle = steer * maxSteerAngle;

        /*
            Implements de acceleration to each wheel
        */

        Wheel_fl.motorTorque = forward_wheels;
        // Only the two front colliders receive torque and steering, and the rear ones are not
        // touched.
        Wheel_fr.motorTorque = back_wheels;
    }

    void OnCollisionEnter(Collision c)
    {
        // Any collision not tagged Finish counts as a crash, and both branches prefix the current
        // timer text.
        if (c.gameObject.CompareTag("Finish"))
        {
            timerText.text = "Finished: " + timerText.text;
            // Nothing restores timeScale, so the simulation stays paused.
            Time.timeScale = 0;
        }
        else
        {
            timerText.text = "Crashed!!! : " + timerText.text;
            Time.timeScale = 0;
        }
    }

    public override void Heuristic(float[] actionsOut)
    {
        actionsOut[0] = Input.GetAxis("Horizontal");
        // Axis values in [-1, 1] times 150 span the whole clamp range, and both torque slots get
        // the same input.
        actionsOut[1] = Input.GetAxis("Vertical") * 150;
        actionsOut[2] = Input.GetAxis("Vertical") * 150;
    }

    public override void OnEpisodeBegin()
    {
        transform.position = spawnPosition;
        // The car faces the world axes again, whatever rotation it had at spawn.
        transform.rotation = Quaternion.Euler(0, 0, 0);

        currentSpeed = 0f;
        Wheel_fl.motorTorque = 0;
        Wheel_fr.motorTorque = 0;

        // The readings return to the no-hit value.
        fr_distance = sensorLength;
        fra_distance = sensorLength;
        fl_distance = sensorLength;
        fla_distance = sensorLength;
        c_distance = sensorLength;
    }
}
