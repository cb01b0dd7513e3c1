/*
 * Checks the race scripts against the stub engine, with each test building a small scene of bare
 * objects. Tests drive the scene as the engine would: SendMessage for Start, Update and
 * collisions, and direct calls for the agent's hooks. The car helper gives the agent only front
 * wheels, a timer text and an untagged goal at z 30, already through Initialize and
 * OnEpisodeBegin. Results are compared with numbers worked out by hand, vectors to three decimals.
 */
using System;
using System.Globalization;
using Unity.MLAgents.Sensors;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Time, Input and the scene's colliders are static, so the tests stay in one class and run in turn.
public class JobTests
{
    /// <summary>
    /// xUnit makes a fresh instance for each test, so this resets statics that other tests change,
    /// such as the zero time scale a race end leaves.
    /// </summary>
    public JobTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Time.time = 0;
        Time.timeScale = 1;
    }

    static Transform At(Vector3 position)
    {
        Transform transform = new GameObject("Object").transform;
        transform.position = position;
        return transform;
    }

    static T Make<T>(Vector3 position) where T : Component, new() => At(position).gameObject.AddComponent<T>();

    static PlayerController Car()
    {
        PlayerController car = Make<PlayerController>(Vector3.zero);
        car.Wheel_fl = Make<WheelCollider>(new Vector3(-1, 0, 1));
        car.Wheel_fr = Make<WheelCollider>(new Vector3(1, 0, 1));
        car.timerText = Make<Text>(Vector3.zero);
        car.goalObject = new GameObject("Goal");
        car.goalObject.transform.position = new Vector3(0, 0, 30);
        car.Initialize();
        car.OnEpisodeBegin();
        return car;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Three decimals absorb the float error of the quaternion and trigonometric math.
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }

    [Fact]
    public void SensingMeasuresEachRayIgnoresTerrainAndReportsSpeed()
    {
        PlayerController car = Car();
        car.Wheel_fl.rpm = 100;
        Make<BoxCollider>(new Vector3(3.5f, 0.2f, 5));      // in the right ray angled 30 degrees out
        Make<BoxCollider>(new Vector3(-1, 0, 10.3f));       // in the left straight ray
        Make<BoxCollider>(new Vector3(0, 0, 3)).gameObject.tag = "Terrain"; // in the centre ray
        VectorSensor sensor = new VectorSensor();
        car.CollectObservations(sensor);
        // The 20s are rays with no counted hit, the one through the Terrain box among them. The
        // two hits put the ray origins at z 0.3: the left box's near face at z 9.8 gives 9.5, and
        // the right box's face at z 4.5 gives 4.2, divided by cos 30° for the slant, about 4.85.
        // The speed is circumference × rpm × 60 / 1000, so 2π·0.5·100·0.06 ≈ 18.85.
        float[] expected = { 0, 0, 0, 0, 0, 30, 20, 4.2f / MathF.Cos(MathF.PI / 6), 9.5f, 20, 20, 2 * MathF.PI * 0.5f * 100 * 60 / 1000, 0, 0 };
        Assert.Equal(expected.Length, sensor.observations.Count);
        for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], sensor.observations[i], 3);
    }

    [Fact]
    public void DrivingSteersBothFrontWheelsAndClampsTorques()
    {
        PlayerController car = Car();
        Input.axes["Horizontal"] = 0.5f;
        Input.axes["Vertical"] = 1;
        float[] actions = new float[3];
        car.Heuristic(actions);
        car.OnActionReceived(actions);
        // Horizontal 0.5 becomes 22.5° on both front wheels, a factor of 45, and Vertical 1
        // becomes a torque of 150 on each.
        Assert.Equal(new[] { 22.5f, 22.5f, 150, 150 }, new[] { car.Wheel_fl.steerAngle, car.Wheel_fr.steerAngle, car.Wheel_fl.motorTorque, car.Wheel_fr.motorTorque });
        car.OnActionReceived(new[] { -3f, 400, -400 });
        // Steering −3 settles at −45, and the second and third actions, +400 and −400, reach the
        // left and right front wheels clamped to ±150.
        Assert.Equal(new[] { -45f, -45, 150, -150 }, new[] { car.Wheel_fl.steerAngle, car.Wheel_fr.steerAngle, car.Wheel_fl.motorTorque, car.Wheel_fr.motorTorque });
    }

    [Fact]
    public void EpisodeBeginReturnsToSpawnFacingForward()
    {
        PlayerController car = Car();
        car.transform.position = new Vector3(5, 0, 5);
        car.transform.rotation = Quaternion.Euler(0, 90, 0);
        car.Wheel_fl.motorTorque = car.Wheel_fr.motorTorque = 100;
        car.c_distance = 3;
        car.OnEpisodeBegin();
        Near(Vector3.zero, car.transform.position);
        Near(Vector3.forward, car.transform.forward);
        // Every value was put off first, so the reset must zero both torques and set c_distance
        // back to 20.
        Assert.Equal(new[] { 0f, 0, 20 }, new[] { car.Wheel_fl.motorTorque, car.Wheel_fr.motorTorque, car.c_distance });
    }

    [Fact]
    public void RaceEndMarksFinishOrCrashAndStopsTime()
    {
        PlayerController car = Car();
        GameObject finish = new GameObject("Goal") { tag = "Finish" };
        car.timerText.text = "0:01.00";
        // Any tag other than Finish, such as the untagged Wall below, counts as a crash.
        car.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = finish });
        Assert.Equal("Finished: 0:01.00", car.timerText.text);
        Assert.Equal(0, Time.timeScale);
        Time.timeScale = 1;
        car.timerText.text = "0:02.00";
        car.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Wall") });
        Assert.Equal("Crashed!!! : 0:02.00", car.timerText.text);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TimersShowMinutesAndTwoDigitSeconds()
    {
        // Start sees Time.time at 10 and Update sees 135.4, so the 125.4 s that elapse show as
        // 2:05.40; the car, built at 10 and sent no Start, must show the same.
        Time.time = 10;
        PlayerController car = Car();
        Timer timer = Make<Timer>(Vector3.zero);
        timer.timerText = Make<Text>(Vector3.zero);
        timer.gameObject.SendMessage("Start");
        Time.time = 135.4f;
        timer.gameObject.SendMessage("Update");
        car.gameObject.SendMessage("Update");
        Assert.Equal("2:05.40", timer.timerText.text);
        Assert.Equal("2:05.40", car.timerText.text);
    }

    [Fact]
    public void WheelVisualTakesTheColliderPose()
    {
        WheelCollider wheel = Make<WheelCollider>(new Vector3(1, 0, 1));
        // Yaw 90 plus a 30° steer should give the visual a yaw of 120.
        wheel.transform.rotation = Quaternion.Euler(0, 90, 0);
        wheel.steerAngle = 30;
        CarWheel visual = Make<CarWheel>(Vector3.zero);
        visual.targetWheel = wheel;
        visual.gameObject.SendMessage("Update");
        Near(new Vector3(1, 0, 1), visual.transform.position);
        Near(new Vector3(0, 120, 0), visual.transform.eulerAngles);
    }

    [Fact]
    public void ChaseCameraMovesTowardTheTargetAndLooksAtIt()
    {
        FollowPlayer camera = Make<FollowPlayer>(Vector3.zero);
        camera.cameraTarget = camera.lookTarget = At(new Vector3(0, 0, 10));
        camera.dist = new Vector3(0, 5, -7);
        Time.deltaTime = 0.05f;
        camera.gameObject.SendMessage("Update");
        // The camera's goal is the target plus dist, (0, 5, 3); halfway from the origin is (0,
        // 2.5, 1.5), and from there the target lies along (0, −2.5, 8.5).
        Near(new Vector3(0, 2.5f, 1.5f), camera.transform.position);
        Near(new Vector3(0, -2.5f, 8.5f) * (1 / MathF.Sqrt(2.5f * 2.5f + 8.5f * 8.5f)), camera.transform.forward);
    }

    [Fact]
    public void PathDrawsALoopThroughItsNodes()
    {
        Path path = Make<Path>(new Vector3(9, 9, 9));
        System.IO.StringWriter output = new System.IO.StringWriter();
        Console.SetOut(output);
        Transform node = At(new Vector3(1, 0, 0));
        node.parent = path.transform;
        path.gameObject.SendMessage("OnDrawGizmos");
        // The second draw is a three-node loop, and its first line runs from the last node back to
        // the first; the single-node draw before it starts its line at the origin.
        for (int i = 2; i <= 3; i++) At(new Vector3(i, 0, 0)).parent = path.transform;
        path.gameObject.SendMessage("OnDrawGizmos");
        // The path's own (9, 9, 9) appears nowhere, and the trailing empty string comes from
        // output that ends with a newline.
        Assert.Equal(new[] {
            "Gizmos.DrawLine (0.00, 0.00, 0.00) (1.00, 0.00, 0.00)", "Gizmos.DrawWireSphere (1.00, 0.00, 0.00) 0.3",
            "Gizmos.DrawLine (3.00, 0.00, 0.00) (1.00, 0.00, 0.00)", "Gizmos.DrawWireSphere (1.00, 0.00, 0.00) 0.3",
            "Gizmos.DrawLine (1.00, 0.00, 0.00) (2.00, 0.00, 0.00)", "Gizmos.DrawWireSphere (2.00, 0.00, 0.00) 0.3",
            "Gizmos.DrawLine (2.00, 0.00, 0.00) (3.00, 0.00, 0.00)", "Gizmos.DrawWireSphere (3.00, 0.00, 0.00) 0.3", "" },
            output.ToString().Split(Environment.NewLine));
    }

    [Fact]
    public void FloatingLabelSitsBesideTheCameraTurnedAsItIs()
    {
        Transform camera = At(new Vector3(1, 2, 3));
        camera.rotation = Quaternion.Euler(10, 20, 0);
        floatingTime label = Make<floatingTime>(Vector3.zero);
        label.camera = camera;
        label.gameObject.SendMessage("Start");
        label.gameObject.SendMessage("Update");
        // The label is expected at the camera's position shifted by (−1, 1, 1) along world axes,
        // despite the camera's turn, and with the camera's angles (10, 20, 0).
        Near(new Vector3(0, 3, 4), label.transform.position);
        Near(new Vector3(10, 20, 0), label.transform.eulerAngles);
    }
}
