// A plain stand-in for the Unity engine, which no registry serves: only the members that the
// project's scripts and its example call. No physics simulation and no rendering; the host sets
// Time.deltaTime and the Input keys and axes, and sends the engine's messages with SendMessage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
    }

    public enum KeyCode { Space, LeftShift, LeftControl }

    /// <summary>
    /// The host fills keysHeld and axes for as long as they are held, and keysDown for the frame
    /// in which a key is pressed.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public enum ForceMode { Impulse, VelocityChange }

    public class Component
    {
        Transform _transform;
        public Transform transform => this as Transform ?? (_transform ??= new Transform());

        /// <summary>Calls the method of that name on this component, as the engine sends its messages.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new MissingMethodException(GetType().Name, methodName);
            method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Transform : Component
    {
        public Vector3 position, localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        // Nothing is rotated here, so a direction stays as it is.
        public Vector3 TransformDirection(Vector3 direction) => direction;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force / mass : force;
        public void AddForce(float x, float y, float z, ForceMode mode) => AddForce(new Vector3(x, y, z), mode);
    }

    public class Camera : Component
    {
        public float fieldOfView = 60f;
    }

    public class CanvasGroup : Component
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp(value, 0f, 1f); }
    }

    public class Collider : Component { }
    public class CapsuleCollider : Collider { }
    public class MonoBehaviour : Component { }

    public class ScriptableObject
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class HideInInspectorAttribute : Attribute { }

    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type requiredComponent) { }
    }
}
