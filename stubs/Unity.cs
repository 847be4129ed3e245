// Stand-in for the Unity engine: only what the game's scripts call, and Engine, which plays the
// engine's frame loop and the Inspector. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class HeaderAttribute(string header) : Attribute { public readonly string header = header; }
public class RangeAttribute(float min, float max) : Attribute { public readonly float min = min, max = max; }
public class CreateAssetMenuAttribute : Attribute { public string menuName; }

public class Object
{
    public string name;

    /// <summary>
    /// Removes the whole GameObject at once, even when given a component; Unity removes only that
    /// component, and only at the end of the frame.
    /// </summary>
    public static void Destroy(Object obj) => GameObject.Scene.Remove(obj as GameObject ?? ((Component)obj).gameObject);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.components.Clear();
        foreach (var component in original.components)
        {
            // Shallow copies, so array and list fields stay shared with the original; Unity copies
            // serialized fields instead.
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
            if (clone is Transform t) copy.transform = t;
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.components.ForEach(c => Engine.Call(c, "Awake"));
        return copy;
    }

    public static T FindFirstObjectByType<T>() where T : Object =>
        GameObject.Scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

    public static T FindObjectOfType<T>() where T : Object => FindFirstObjectByType<T>();
}

public class GameObject : Object
{
    internal static readonly List<GameObject> Scene = new();
    internal readonly List<Component> components = new();
    public string tag = "Untagged";
    public Transform transform;
    public bool activeSelf { get; private set; } = true;
    public GameObject gameObject => this;

    public GameObject(string name)
    {
        this.name = name;
        components.Add(transform = new Transform { gameObject = this });
        Scene.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        // Unity's serializer fills Wwise fields; here each gets the event or state named like it.
        foreach (var f in typeof(T).GetFields(Engine.Fields))
            if (f.GetValue(component) == null && (f.FieldType == typeof(AK.Wwise.Event) || f.FieldType == typeof(AK.Wwise.State)))
                f.SetValue(component, Activator.CreateInstance(f.FieldType, f.Name));
        components.Add(component);
        // Awake runs even when the GameObject is inactive; Unity waits until the object is first
        // activated.
        Engine.Call(component, "Awake");
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    public static void print(object message) => Debug.Log(message);
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new(1, 1, 1);
    public Vector3 up => rotation * Vector3.up;
}

public record struct Vector2(float x, float y)
{
    public float sqrMagnitude => x * x + y * y;
    public Vector2 normalized => sqrMagnitude > 0 ? new(x / MathF.Sqrt(sqrMagnitude), y / MathF.Sqrt(sqrMagnitude)) : default;

    public static float Angle(Vector2 from, Vector2 to)
    {
        float lengths = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
        return lengths == 0 ? 0 : MathF.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1f, 1f)) * 180 / MathF.PI;
    }

    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
    {
        // The exact step of a critically damped spring with frequency 2 / smoothTime.
        float omega = 2f / smoothTime, decay = MathF.Exp(-omega * Time.deltaTime);
        Vector3 change = current - target, push = (velocity + change * omega) * Time.deltaTime;
        velocity = (velocity - push * omega) * decay;
        return target + (change + push) * decay;
    }
}

public record struct Quaternion(float x, float y, float z, float w)
{
    public static Quaternion identity => new(0, 0, 0, 1);

    // Unity turns about z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

    static Quaternion Axis(float ax, float ay, float az, float degrees)
    {
        float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
        return new(ax * s, ay * s, az * s, MathF.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new(r.x, r.y, r.z);
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        if (dot < 0) { b = new(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
        float angle = MathF.Acos(Math.Min(dot, 1f)), sin = MathF.Sin(angle);
        float wa = sin < 1e-4f ? 1 - t : MathF.Sin((1 - t) * angle) / sin, wb = sin < 1e-4f ? t : MathF.Sin(t * angle) / sin;
        return new(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
    }
}

public static class Mathf
{
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1;
}

public static class Screen
{
    /// <summary>
    /// Writable here, and fixed until a test changes them; in Unity these are read-only and follow
    /// the real window.
    /// </summary>
    public static int width = 1920, height = 1080;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class Camera : Behaviour
{
    public float orthographicSize = 5;
    /// <summary>
    /// The first camera on an active object, with its tag ignored; Unity's main camera must be
    /// tagged MainCamera.
    /// </summary>
    public static Camera main => FindFirstObjectByType<Camera>();
    float height => 2 * orthographicSize;
    float width => height * Screen.width / Screen.height;

    public Vector3 WorldToViewportPoint(Vector3 p)
    {
        var c = transform.position;
        return new((p.x - c.x) / width + 0.5f, (p.y - c.y) / height + 0.5f, p.z - c.z);
    }

    public Vector3 ViewportToWorldPoint(Vector3 p)
    {
        var c = transform.position;
        return new(c.x + (p.x - 0.5f) * width, c.y + (p.y - 0.5f) * height, c.z + p.z);
    }
}

public struct AnimatorStateInfo { public float normalizedTime; }

/// Plays one state of `length` seconds from when it is added.
public class Animator : Behaviour
{
    public float length = 1;
    float played;

    void Update() => played += Time.deltaTime;
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new() { normalizedTime = played / length };
    /// <summary>
    /// Always false; Unity reports true while a state blends into another.
    /// </summary>
    public bool IsInTransition(int layer) => false;
}

public class Rigidbody2D : Component { public Vector2 linearVelocity; }
public class Collider2D : Component { }

/// The engine's loop and the Inspector.
public static class Engine
{
    internal const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly HashSet<Component> started = new();

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        var live = GameObject.Scene.SelectMany(g => g.components).ToList();
        foreach (var step in new[] { "Start", "Update", "LateUpdate" })
            foreach (var c in live)
                if (c.gameObject.activeSelf && GameObject.Scene.Contains(c.gameObject) && (step == "Start" ? started.Add(c) : started.Contains(c)))
                    Call(c, step);
    }

    public static void Set(object target, string field, object value) => target.GetType().GetField(field, Fields).SetValue(target, value);

    internal static void Call(object target, string method) =>
        target.GetType().GetMethod(method, Fields)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
}
