// Stand-in for the game engine's built-in components and services: Camera, Animator, audio,
// physics (no simulation: bodies keep a velocity that forces change), renderers and materials,
// particles, text meshes, sprites, Input, Application, Debug, Random and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    /// <summary>Plays states by name; a state's clip events, which the host gives as clip data, are
    /// sent to this object's scripts at their times.</summary>
    public class Animator : Behaviour
    {
        readonly List<(double at, string method)> pending = new List<(double, string)>();

        public void Play(string stateName)
        {
            if (!enabled) return;
            pending.Clear();
            Engine.Report("anim " + name + " " + stateName);
            if (Engine.clips.TryGetValue(stateName, out var events))
                pending.AddRange(events.Select(e => (Engine.time + e.time, e.method)));
        }

        internal void Tick()
        {
            while (enabled && !destroyed && gameObject.activeInHierarchy && pending.Count > 0 && pending[0].at <= Engine.time + 1e-6)
            {
                string method = pending[0].method;
                pending.RemoveAt(0);
                Engine.SendMessage(gameObject, method);
            }
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        double endsAt, remaining;
        bool paused;

        /// <summary>True until the clip's length has passed, unless paused or stopped.</summary>
        public bool isPlaying { get { return !paused && !(clip is null) && Engine.time < endsAt; } }

        public void Play()
        {
            paused = false;
            endsAt = Engine.time + (clip is null ? 0 : clip.length);
            Engine.Report("sound " + name + " " + clip);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { Engine.Report("sound " + name + " " + oneShot); }
        public void Stop() { endsAt = 0; paused = false; }

        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            remaining = endsAt - Engine.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            endsAt = Engine.time + remaining;
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    /// <summary>Keeps a velocity; forces change it over one fixed step, as ForceMode.Force does.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        public float mass = 1f;

        public void AddForce(Vector3 force)
        {
            if (constraints != RigidbodyConstraints.FreezeAll) velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>Pushes away from the centre, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            if (away.magnitude <= explosionRadius)
                AddForce(away.normalized * explosionForce * (1 - away.magnitude / explosionRadius));
        }
    }

    /// <summary>A box of the object's position and scale.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
        public readonly Collider collider;
        public Collision(Collider other) { collider = other; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        /// <summary>Enabled colliders of active objects whose box reaches the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && Reaches(c.transform, position, radius)).ToArray();
        }

        static bool Reaches(Transform box, Vector3 point, float radius)
        {
            Vector3 centre = box.position, half = box.lossyScale / 2, d = point - centre;
            var outside = new Vector3(Math.Max(0, Math.Abs(d.x) - Math.Abs(half.x)), Math.Max(0, Math.Abs(d.y) - Math.Abs(half.y)),
                Math.Max(0, Math.Abs(d.z) - Math.Abs(half.z)));
            return outside.magnitude <= radius;
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Behaviour
    {
        Material shared, own;

        /// <summary>This renderer's own copy of its material, made at the first use.</summary>
        public Material material
        {
            get { return own ?? (own = shared is null ? null : new Material(shared)); }
            set { shared = value; own = null; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public void Play() { Engine.Report("particles " + name); }
    }

    public class TextMesh : Component
    {
        string content;
        public Color color = new Color(1, 1, 1);
        public string text { get { return content; } set { content = value; Engine.Report("text " + name + ": " + value); } }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public enum KeyCode
    {
        None, RightShift, JoystickButton0, Joystick1Button0, Joystick2Button0, Joystick3Button0,
        Joystick4Button0, Joystick5Button0, Joystick6Button0, Joystick7Button0, Joystick8Button0
    }

    /// <summary>What the host sets: keys pressed this frame, buttons held or released, axes.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<string> held = new HashSet<string>(), released = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetButton(string button) { return held.Contains(button); }
        public static bool GetButtonUp(string button) { return released.Contains(button); }
        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float value) ? value : 0f; }

        /// <summary>The key counts as pressed in the next frame only.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        /// <summary>Holds the button, or releases it: then GetButtonUp is true for the next frame.</summary>
        public static void SetButton(string button, bool hold)
        {
            if (hold) held.Add(button);
            else if (held.Remove(button)) released.Add(button);
        }

        public static void SetAxis(string axis, float value) { axes[axis] = value; }

        internal static void EndFrame()
        {
            down.Clear();
            released.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            axes.Clear();
        }
    }

    public static class Application
    {
        /// <summary>A folder the host sets for saved files.</summary>
        public static string persistentDataPath { get; set; }
        /// <summary>The folder that holds assets/.</summary>
        public static string dataPath { get; set; }

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Report("quit");
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) { Engine.Report("warning " + message); }
        public static void LogError(object message) { Engine.Report("error " + message); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random(0);

        public static void InitState(int seed) { generator = new System.Random(seed); }
        /// <summary>From min to max, max excluded.</summary>
        public static int Range(int min, int max) { return min < max ? generator.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    /// <summary>Reads the file that the URL names; jar:file://DIR!/assets/X is DIR/assets/X.</summary>
    public class WWW : IDisposable
    {
        public readonly byte[] bytes;

        public WWW(string url)
        {
            bytes = File.ReadAllBytes(url.Replace("jar:file://", "").Replace("file://", "").Replace("!/", "/"));
        }

        public void Dispose() { }
    }
}
