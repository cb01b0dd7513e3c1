// The host's part: builds the race scene in code, as the editor's scene file and inspector would,
// and plays its frames as the engine and ML-Agents order them.
using System;
using System.Collections.Generic;
using System.Globalization;
using Unity.MLAgents.Sensors;
using UnityEngine;
using UnityEngine.UI;

// Makes a race scene: a car with four wheel colliders and their visuals, a goal, obstacles,
// ground, a chase camera, a label, a three-node path, a timer and an academy. It then runs the
// scene for 60 frames. The car's Initialize and OnEpisodeBegin run first, then Start goes to every
// object. Each frame advances Time, fills a fresh sensor, lets Heuristic fill the actions and
// applies them, then sends Update to every object. The invariant culture keeps parsed and printed
// numbers on '.' decimals.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Optional arguments set the Horizontal and Vertical axes, such as "0.5 1"; an axis left unset
// reads 0.
if (args.Length > 0) Input.axes["Horizontal"] = float.Parse(args[0]);
if (args.Length > 1) Input.axes["Vertical"] = float.Parse(args[1]);

// Make adds every object here, so Start and Update later reach each one in creation order.
List<GameObject> scene = new List<GameObject>();
GameObject Make(string name, Vector3 position, Transform parent = null)
{
    GameObject o = new GameObject(name);
    o.transform.position = position;
    o.transform.parent = parent;
    scene.Add(o);
    return o;
}
GameObject Box(string name, Vector3 position, string tag)
{
    GameObject o = Make(name, position);
    o.tag = tag;
    o.AddComponent<BoxCollider>();
    return o;
}

PlayerController car = Make("Car", Vector3.zero).AddComponent<PlayerController>();
car.timerText = Make("CarTimerText", Vector3.zero).AddComponent<Text>();
car.goalObject = Box("Goal", new Vector3(0, 0, 30), "Finish");
WheelCollider Wheel(string name, float x, float z)
{
    WheelCollider wheel = Make(name, new Vector3(x, 0, z), car.transform).AddComponent<WheelCollider>();
    // Nothing in this engine turns the wheels, so rpm stays 100 all run; each visual is a
    // separate, unparented object tied to its collider.
    wheel.rpm = 100;
    Make(name + "_visual", wheel.transform.position).AddComponent<CarWheel>().targetWheel = wheel;
    return wheel;
}
car.Wheel_fl = Wheel("Wheel_fl", -1, 1);
car.Wheel_fr = Wheel("Wheel_fr", 1, 1);
car.Wheel_rl = Wheel("Wheel_rl", -1, -1);
car.Wheel_rr = Wheel("Wheel_rr", 1, -1);
Box("RightObstacle", new Vector3(1, 0, 6), "Untagged");
Box("LeftObstacle", new Vector3(-1, 0, 10), "Untagged");
Box("Ground", new Vector3(0, 0, 4), "Terrain");

FollowPlayer follow = Make("Camera", new Vector3(0, 10, -20)).AddComponent<FollowPlayer>();
follow.cameraTarget = follow.lookTarget = car.transform;
follow.dist = new Vector3(0, 5, -7);
floatingTime label = Make("Label", Vector3.zero).AddComponent<floatingTime>();
label.camera = follow.transform;
Path path = Make("Path", Vector3.zero).AddComponent<Path>();
// The nodes land at (0,0,0), (10,0,10) and (20,0,0), since i % 2 * 10 alternates z between 0 and
// 10.
for (int i = 0; i < 3; i++) Make("Node" + i, new Vector3(i * 10, 0, i % 2 * 10), path.transform);
Timer timer = Make("Timer", Vector3.zero).AddComponent<Timer>();
timer.timerText = Make("TimerText", Vector3.zero).AddComponent<Text>();
Make("Academy", Vector3.zero).AddComponent<CarAcademy>();

car.Initialize();
car.OnEpisodeBegin();
foreach (GameObject o in scene) o.SendMessage("Start");
VectorSensor sensor = null;
for (int frame = 0; frame < 60; frame++)
{
    // Once timeScale is 0, deltaTime is 0 and Time.time stops advancing.
    Time.deltaTime = 1 / 60f * Time.timeScale;
    Time.time += Time.deltaTime;
    // Each frame gets a new sensor, so the printout after the loop shows only the last frame's
    // observations.
    sensor = new VectorSensor();
    car.CollectObservations(sensor);
    float[] actions = new float[3];
    car.Heuristic(actions);
    car.OnActionReceived(actions);
    foreach (GameObject o in scene) o.SendMessage("Update");
}
path.gameObject.SendMessage("OnDrawGizmos");

Console.WriteLine("Observations: " + string.Join(", ", sensor.observations));
Console.WriteLine($"Front wheels: steering {car.Wheel_fl.steerAngle} and {car.Wheel_fr.steerAngle}, torque {car.Wheel_fl.motorTorque} and {car.Wheel_fr.motorTorque}");
Transform visual = scene.Find(o => o.name == "Wheel_fl_visual").transform;
Console.WriteLine($"Wheel_fl visual: position {visual.position}, angles {visual.eulerAngles}");
Console.WriteLine($"Camera: position {follow.transform.position}, angles {follow.transform.eulerAngles}");
Console.WriteLine($"Label: position {label.transform.position}");
Console.WriteLine($"Timers: car {car.timerText.text}, Timer {timer.timerText.text}");
// The contact is handed over directly, with the goal's Finish tag, and the printed time scale
// shows its effect.
car.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = car.goalObject });
Console.WriteLine($"After contact with the goal: {car.timerText.text}, time scale {Time.timeScale}");
