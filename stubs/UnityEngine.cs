// A plain stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which can't be had here:
// own code with only the members that the scripts, the tests and the example use. The host
// (example/Program.cs or a test) builds the scene, advances Time and calls the scripts' methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
        public static Vector3 operator -(Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
        public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Mathf.Clamp(t, 0, 1));
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        N.Quaternion Q => new N.Quaternion(x, y, z, w);
        static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        const float Rad = Mathf.PI / 180;
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        // Turns about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => From(N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));
        public static Quaternion AngleAxis(float angle, Vector3 axis) => From(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * Rad));
        public static Vector3 operator *(Quaternion q, Vector3 v) => N.Vector3.Transform(v, q.Q);
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Q * b.Q);

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
                return new Vector3(Degrees(MathF.Asin(Mathf.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
            }
        }

        internal static float Degrees(float radians) => (radians / Rad + 360) % 360;
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Time
    {
        /// <summary>
        /// These are plain settable fields, advanced by the host; in Unity, time and deltaTime are
        /// read-only and the engine advances them each frame.
        /// </summary>
        public static float time, deltaTime, timeScale = 1;
    }

    public struct Color { }

    public class GameObject
    {
        public string name, tag = "Untagged";
        public Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is Collider collider) Physics.colliders.Add(collider);
            return component;
        }

        internal IEnumerable<T> Components<T>()
        {
            foreach (Component c in components) if (c is T t) yield return t;
        }

        // Calls the method of that name, of any visibility, on each of the object's components.
        public void SendMessage(string methodName, object value = null)
        {
            // A component without the method is skipped silently here; Unity by default logs an
            // error when nothing on the object receives the message.
            foreach (Component c in components.ToArray())
                c.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    ?.Invoke(c, value == null ? null : new[] { value });
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        // Its own object's components first, then each child's, depth first.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(gameObject.Components<T>());
            foreach (Transform child in transform.children) found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class MonoBehaviour : Component { }

    // World pose only: a child keeps its own world pose when its parent moves.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public void LookAt(Vector3 point)
        {
            Vector3 d = point - position;
            float pitch = MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), yaw = MathF.Atan2(d.x, d.z);
            rotation = Quaternion.Euler(Quaternion.Degrees(pitch), Quaternion.Degrees(yaw), 0);
        }
    }

    public class Collider : Component
    {
        // The distance at which a ray of unit direction enters this collider, or null.
        internal virtual float? Enter(N.Vector3 origin, N.Vector3 direction) => null;
    }

    // A box along the world axes, centred on its transform.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override float? Enter(N.Vector3 origin, N.Vector3 direction)
        {
            // Only position and size count here, whereas a Unity BoxCollider also turns and scales
            // with its transform.
            N.Vector3 half = (N.Vector3)size / 2, centre = transform.position;
            N.Vector3 t1 = (centre - half - origin) / direction, t2 = (centre + half - origin) / direction;
            N.Vector3 near = N.Vector3.Min(t1, t2), far = N.Vector3.Max(t1, t2);
            float enter = Math.Max(near.X, Math.Max(near.Y, near.Z)), exit = Math.Min(far.X, Math.Min(far.Y, far.Z));
            return enter > 0 && enter <= exit ? enter : null;
        }
    }

    // Wheel physics is the engine's: the host sets rpm. A ray does not hit it.
    public class WheelCollider : Collider
    {
        public float motorTorque, steerAngle, radius = 0.5f, rpm;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            // Only steerAngle about the transform's up turns this pose; Unity's pose also rolls
            // with the wheel's spin and moves with suspension travel.
            quat = Quaternion.AngleAxis(steerAngle, transform.up) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();

        // The nearest collider that the ray enters within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            N.Vector3 d = N.Vector3.Normalize(direction);
            foreach (Collider c in colliders)
            {
                float? t = c.Enter(origin, d);
                if (t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = t.Value, point = (N.Vector3)origin + d * t.Value };
            }
            return hitInfo.collider != null;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    // The renderer's stand-in: each call is one line on standard output.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmos.DrawLine {from} {to}");
        public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine($"Gizmos.DrawWireSphere {center} {radius}");
    }

    public static class Debug
    {
        /// <summary>
        /// Unity draws this line in the Scene view instead of writing text.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) => Console.WriteLine($"Debug.DrawLine {start} {end}");
    }

    // The keyboard's stand-in: the host sets each axis's value.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis the host never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
