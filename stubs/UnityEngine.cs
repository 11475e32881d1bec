// Stand-in for the Unity engine: what the scripts call, the scene and the frame loop. No rendering
// or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public enum Space { World }
public enum RuntimePlatform { WindowsPlayer, Android, WebGLPlayer }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    internal N.Vector3 n => new(x, y, z);
    internal static Vector3 From(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
    public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
    public static bool operator ==(Vector3 a, Vector3 b) => N.Vector3.Distance(a.n, b.n) < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => From(N.Vector3.Lerp(a.n, b.n, t));

    public static Vector3 MoveTowards(Vector3 a, Vector3 b, float maxDelta)
    {
        float d = N.Vector3.Distance(a.n, b.n);
        return d <= maxDelta ? b : a + (b - a) * (maxDelta / d);
    }
}

public record struct Vector2(float x, float y)
{
    public Vector2 normalized => Vector3.From(N.Vector3.Normalize(((Vector3)this).n));
    public static Vector2 MoveTowards(Vector2 a, Vector2 b, float maxDelta) => Vector3.MoveTowards(a, b, maxDelta);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public record struct Quaternion(N.Quaternion q)
{
    public static Quaternion identity => new(N.Quaternion.Identity);
    public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
    public static Quaternion AngleAxis(float angle, Vector3 axis) => new(N.Quaternion.CreateFromAxisAngle(axis.n, angle * Mathf.Deg2Rad));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, t));
    public static Quaternion Inverse(Quaternion a) => new(N.Quaternion.Inverse(a.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, a.q));

    // Local z along forward, local y toward up.
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) => new(N.Quaternion.CreateFromRotationMatrix(N.Matrix4x4.CreateWorld(default, -forward.n, up.n)));
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI, Deg2Rad = MathF.PI / 180;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
}

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    // Both ends included.
    public static float Range(float min, float max) => min + (max - min) * System.Random.Shared.Next(16777217) / 16777216f;
}

public record struct Color(float r, float g, float b, float a);

public static class ColorUtility
{
    public static bool TryParseHtmlString(string text, out Color color)
    {
        // Only #RRGGBB is read here; Unity also accepts #RGB, #RRGGBBAA and colour names.
        var c = text.Length == 7 && text[0] == '#' && text.Skip(1).All(Uri.IsHexDigit) ? Convert.FromHexString(text[1..]) : null;
        color = c == null ? default : new(c[0] / 255f, c[1] / 255f, c[2] / 255f, 1);
        return c != null;
    }
}

public record struct Bounds(Vector3 min, Vector3 max);

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    public static float deltaTime = 0.02f, time;
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static Vector3 mousePosition;
    public static bool[] pressed = new bool[2];
    public static float GetAxisRaw(string name) => axes.GetValueOrDefault(name);
    public static bool GetMouseButtonDown(int button) => pressed[button];
}

public static class Application
{
    public static RuntimePlatform platform;
    public static bool hasQuit;
    public static void Quit() => hasQuit = true;
}

public class Object
{
    public string name;

    // Copies a childless object, as the prefabs are, component by component.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        // The Transform, the first component, is skipped and the others are copied field by field,
        // so lists and references are shared with the original; Unity instead clones the whole
        // hierarchy.
        copy.components.AddRange(original.components.Skip(1).Select(c => (Component)c.MemberwiseClone()));
        copy.components.ForEach(c => c.gameObject = copy);
        (copy.transform.position, copy.transform.rotation, copy.transform.localScale) = (position, rotation, original.transform.localScale);
        return copy;
    }

    /// <summary>
    /// Removes the object at once; Unity destroys it at the end of the frame.
    /// </summary>
    public static void Destroy(GameObject obj) => Engine.objects.Remove(obj);
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name, bool inScene = true)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        if (inScene)
        {
            Engine.objects.Add(this);
        }
    }

    public bool activeInHierarchy => activeSelf && Engine.objects.Contains(this) && (transform.parent?.gameObject.activeInHierarchy ?? true);
    /// <summary>
    /// Only sets the flag; Unity also calls OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    /// <summary>
    /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

// A child keeps its place and turn relative to its parent, not its size.
public class Transform : Component
{
    public Vector3 localPosition, localScale = new(1, 1, 1);
    public Quaternion localRotation = Quaternion.identity;
    internal List<Transform> children = new();
    Transform up;

    public Transform parent { get => up; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void Translate(Vector3 v, Space space) => position += v;

    public Vector3 position
    {
        get => up == null ? localPosition : up.position + up.rotation * localPosition;
        set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
    }

    public Quaternion rotation
    {
        get => up == null ? localRotation : up.rotation * localRotation;
        set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
    }

    // Read back as the turn about z.
    public Vector3 eulerAngles
    {
        get => new(0, 0, (2 * Mathf.Rad2Deg * MathF.Atan2(rotation.q.Z, rotation.q.W) + 720) % 360);
        set => rotation = Quaternion.Euler(value.x, value.y, value.z);
    }

    public void SetParent(Transform newParent)
    {
        var (p, r) = (position, rotation);
        up?.children.Remove(this);
        up = newParent;
        newParent?.children.Add(this);
        (position, rotation) = (p, r);
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public record WaitForSeconds(float seconds);

public record WaitForSecondsRealtime(float seconds) : WaitForSeconds(seconds);

public class Rigidbody2D : Component { }

public class SpriteRenderer : Component
{
    public Color color;
}

public class Animator : Component
{
    Dictionary<string, bool> bools = new();
    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class AudioSource : Component
{
    public float pitch = 1;
    public bool isPlaying;
    public void Play() => isPlaying = true;
}

// Every collider is a trigger: a box of its size centred on its object.
public class Collider2D : Component
{
    public Vector2 size = new(1, 1);
    internal List<Collider2D> touching = new();
    public Bounds bounds => new(transform.position - (Vector3)size * 0.5f, transform.position + (Vector3)size * 0.5f);
}

public class BoxCollider2D : Collider2D { }

// Orthographic, on an 800 x 600 screen.
public class Camera : Component
{
    public float orthographicSize = 5;
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + new Vector3(s.x - 400, s.y - 300, 0) * (orthographicSize / 300) + new Vector3(0, 0, s.z);
}

// The scene, and the frame loop in the engine's order.
public static class Engine
{
    public static List<GameObject> objects = new();
    static float fixedTime;
    static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();

    public static void Frame(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            Time.time += Time.deltaTime;
            foreach (var b in Behaviours(false))
            {
                b.started = true;
                Send(b, "Start");
            }
            // Fixed steps of 0.02 s, as many as are due.
            for (fixedTime += Time.deltaTime; fixedTime >= 0.02f; fixedTime -= 0.02f)
            {
                Send("FixedUpdate");
                Triggers();
            }
            Send("Update");
            var due = routines.Where(c => Time.time + 1e-4f >= c.at).ToList();
            routines.RemoveAll(due.Contains);
            // A routine whose object is only hidden still resumes here; Unity stops the coroutines
            // of a deactivated object.
            due.Where(c => objects.Contains(c.owner.gameObject)).ToList().ForEach(c => Resume(c.owner, c.routine));
            Array.Clear(Input.pressed);
        }
    }

    // Runs to the next yield, then waits its seconds, a frame at least.
    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, Time.time + Math.Max((routine.Current as WaitForSeconds)?.seconds ?? 0, Time.deltaTime)));
        }
    }

    static List<MonoBehaviour> Behaviours(bool started) => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.started == started && b.gameObject.activeInHierarchy).ToList();

    static void Send(string message) => Behaviours(true).ForEach(b => Send(b, message));

    static void Send(MonoBehaviour b, string message, params object[] args)
    {
        if (b.gameObject.activeInHierarchy)
        {
            // Only non-public methods are found, so a public Update is never called, while Unity
            // sends these messages whatever their access; Awake and OnEnable are never sent.
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(b, args);
        }
    }

    // Enter when two boxes begin to overlap, then Stay.
    static void Triggers()
    {
        var all = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).ToList();
        foreach (var a in all)
        {
            Bounds p = a.bounds;
            var now = all.Where(b => b != a && b.bounds is var q && p.min.x < q.max.x && q.min.x < p.max.x && p.min.y < q.max.y && q.min.y < p.max.y).ToList();
            foreach (var b in now)
            {
                // Neither object needs a Rigidbody2D, and OnTriggerExit2D is never sent; Unity
                // needs a rigidbody on one side and sends Exit when contact ends.
                a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, a.touching.Contains(b) ? "OnTriggerStay2D" : "OnTriggerEnter2D", b));
            }
            a.touching = now;
        }
    }
}
