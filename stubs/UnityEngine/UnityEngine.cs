// A stand-in for the Unity engine, not the engine: only the members that the game's scripts call,
// and Engine, the host's part, which plays a frame as Unity would.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
}

public struct Quaternion
{
    internal Vector3 forward;
    public static Quaternion identity => new Quaternion { forward = new Vector3(0f, 0f, 1f) };
}

public record struct Color(float r, float g, float b)
{
    public static Color red => new Color(1f, 0f, 0f);
}

public record struct Rect(float x, float y, float width, float height);
public struct Ray { public Vector3 origin; }
public struct RaycastHit { public Vector3 point; }
public class Collision { public GameObject gameObject; }
public enum KeyCode { Mouse0 }

public class Object
{
    public string name;
    internal bool destroyed;

    static bool Gone(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        // Unlike Unity, which can clone any Object, this stub casts to GameObject and throws for
        // anything else, copies components shallowly field by field and copies no children.
        var o = (GameObject)original;
        var g = new GameObject(o.name) { tag = o.tag };
        g.transform.position = position;
        g.transform.rotation = rotation;
        foreach (var c in o.components)
        {
            var k = (Component)c.MemberwiseClone();
            k.gameObject = g;
            g.components.Add(k);
        }
        return g;
    }

    // Takes effect at the end of the frame, or after t seconds of game time.
    public static void Destroy(Object obj, float t = 0f)
    {
        if ((object)obj != null) Engine.due.Add((obj, Time.time + t));
    }
}

public class GameObject : Object
{
    public string tag;
    public Transform transform;
    internal List<Component> components = new();

    // An asset (a prefab) takes no part in frames, contacts or FindWithTag.
    public GameObject(string name, bool asset = false)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        if (!asset) Engine.scene.Add(this);
    }

    /// <summary>
    /// Transform is not in the components list here, so GetComponent&lt;Transform&gt;() gives null,
    /// where Unity returns the object's transform.
    /// </summary>
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    public static GameObject FindWithTag(string tag) => Engine.scene.Find(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { internal bool started; }
public class MeshRenderer : Component { public Material sharedMaterial; }

public class Transform : Component
{
    public Transform parent;
    public Vector3 lossyScale = new Vector3(1f, 1f, 1f);
    public Quaternion rotation = Quaternion.identity;
    Vector3 local;

    public Vector3 position
    {
        // Unlike Unity, the parent's rotation and scale are ignored: the world position is only
        // the parent's position plus the local offset.
        get => parent == null ? local : parent.position + local;
        set => local = parent == null ? value : value + parent.position * -1f;
    }
    public Vector3 forward => rotation.forward;

    public void LookAt(Transform target) => LookAt(target.position);
    public void LookAt(Vector3 point)
    {
        Vector3 d = point + position * -1f;
        float l = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        if (l > 0f) rotation.forward = d * (1f / l);
    }
}

/// <summary>
/// Always returns a new Shader, where Unity returns null for a name it cannot find.
/// </summary>
public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
/// <summary>
/// The shader argument is ignored here.
/// </summary>
public class Material : Object { public Color color; public Material(Shader shader) { } }

public static class Random
{
    static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time { public static float deltaTime, time, timeScale = 1f; }

public static class Input
{
    public static Vector3 mousePosition;
    public static HashSet<KeyCode> keys = new();
    public static bool click; // set by the host for one frame
    public static bool GetKey(KeyCode key) => keys.Contains(key);
}

public static class Screen { public static int width = 800, height = 600; }

// A fixed top-down camera over the origin, 20 pixels to the unit; rays hit the ground plane y = 0.
public class Camera
{
    public static Camera main = new();
    public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = new Vector3((p.x - Screen.width / 2) / 20f, 30f, (p.y - Screen.height / 2) / 20f) };
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        // Always reports a hit on the plane y = 0 under the ray's origin, ignoring colliders and
        // direction, where Unity returns false when nothing is hit.
        hit = new RaycastHit { point = ray.origin with { y = 0f } };
        return true;
    }
}

public static class GUI
{
    public static List<string> texts = new(); // drawn in the last frame
    public static void Box(Rect r, string text) => texts.Add(text);
    public static bool Button(Rect r, string text)
    {
        texts.Add(text);
        float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
        return Input.click && x >= r.x && x <= r.x + r.width && y >= r.y && y <= r.y + r.height;
    }
}

public static class Application
{
    public static bool quitCalled;
    /// <summary>
    /// Only records the call, where Unity closes the running player.
    /// </summary>
    public static void Quit() => quitCalled = true;
}

public static class Engine
{
    public static List<GameObject> scene = new();
    internal static List<(Object obj, float at)> due = new();
    static HashSet<(GameObject, GameObject)> touching = new();

    // Start, Update, contacts (every object a ball of diameter 1), OnGUI, then the destroys due (OnDestroy).
    public static void Frame(float step)
    {
        Time.deltaTime = step * Time.timeScale;
        Time.time += Time.deltaTime;
        GUI.texts.Clear();
        var all = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        foreach (var b in all.Where(b => !b.started).ToList())
        {
            b.started = true;
            Send(b, "Start");
        }
        all.ForEach(b => Send(b, "Update"));
        var live = scene.ToList();
        foreach (var a in live)
            foreach (var c in live)
            {
                Vector3 d = a.transform.position + c.transform.position * -1f;
                if (d.x * d.x + d.y * d.y + d.z * d.z >= 1f) touching.Remove((a, c));
                else if (a != c && touching.Add((a, c)))
                    SendAll(a, "OnCollisionEnter", new Collision { gameObject = c });
            }
        all.ForEach(b => Send(b, "OnGUI"));
        foreach (var d in due.Where(d => d.at <= Time.time).ToList())
        {
            due.Remove(d);
            if (d.obj is GameObject g && !g.destroyed) SendAll(g, "OnDestroy");
            d.obj.destroyed = true;
            scene.Remove(d.obj as GameObject);
        }
        Input.click = false;
    }

    static void SendAll(GameObject g, string message, params object[] args) =>
        g.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, args));

    static void Send(MonoBehaviour b, string message, params object[] args) =>
        b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
}
