// Stand-in for the game engine's player loop, which a host program drives: it keeps the scene's
// objects, sends messages by name, runs frames (Start, Update, coroutines, animation clip events,
// delayed destroys, scene loads) with one fixed step of 0.02 s each, and sends what a player would
// see or hear as lines through one report hook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Receives each report line.</summary>
        public static Action<string> Report = line => { };
        /// <summary>Builds the scene of the given name, as the engine loads a scene file.</summary>
        public static Action<string> SceneSetup = name => { };
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, (float time, string method)[]> clips = new Dictionary<string, (float, string)[]>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<GameObject, double>> destroys = new List<KeyValuePair<GameObject, double>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static bool building, buildingPrefab;
        internal static double time;
        internal static int frame;
        internal static string activeScene = "", sceneToLoad;

        /// <summary>Clears every object, timer and input, and seeds Random, for a new run.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            time = frame = 0;
            activeScene = "";
            sceneToLoad = null;
            QuitRequested = false;
            Input.Clear();
            Random.InitState(0);
            GvrPointerInputModule.target = null;
        }

        /// <summary>An animation clip's events: the methods they call and their times into the clip.</summary>
        public static void AddClip(string state, params (float time, string method)[] events)
        {
            clips[state] = events;
        }

        /// <summary>Builds an object outside the scene: no Awake or Start, not found, kept on scene changes.</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            buildingPrefab = true;
            try { return build(); }
            finally { buildingPrefab = false; }
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent is null && !o.keptOnLoad).ToList())
                DestroyNow(root, false);
            activeScene = name;
            sceneToLoad = null;
            Report("scene " + name);
            building = true;
            try { SceneSetup(name); }
            finally { building = false; }
            foreach (GameObject go in objects.ToList()) Wake(go);
        }

        /// <summary>The newest active scene object of that name, else the newest inactive one.</summary>
        public static GameObject Find(string name)
        {
            return objects.Where(o => o.name == name).OrderBy(o => o.activeInHierarchy).LastOrDefault();
        }

        internal static void Register(GameObject go)
        {
            if (buildingPrefab) go.prefab = true;
            else objects.Add(go);
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.gameObject = go;
            go.components.Add(component);
        }

        /// <summary>Awake, in creation order, for the behaviours of an active scene object that have not woken.</summary>
        internal static void Wake(GameObject go)
        {
            // Only Awake is sent, never OnEnable, which Unity sends to each enabled behaviour
            // right after its Awake.
            if (building || go.prefab || go.destroyed || !go.activeInHierarchy) return;
            foreach (Transform t in go.transform.Subtree().ToList())
                foreach (MonoBehaviour behaviour in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (!behaviour.awoken && t.gameObject.activeInHierarchy)
                    {
                        behaviour.awoken = true;
                        Send(behaviour, "Awake");
                    }
        }

        /// <summary>A live copy of the hierarchy in the scene, its components' fields copied and their
        /// references into the hierarchy pointed at the copy.</summary>
        internal static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject clone = Copy(original, copies);
            building = wasBuilding;
            clone.name = original.name + "(Clone)";
            // Every instance field from the component's own type up to Component is copied,
            // private and unserialized ones too, while Unity's Instantiate copies only serialized
            // fields.
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type == typeof(MonoBehaviour) ? new FieldInfo[0] :
                        type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(pair.Key);
                        if (value is Object reference && copies.TryGetValue(reference, out Object copy)) value = copy;
                        field.SetValue(pair.Value, value);
                    }
            Wake(clone);
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var go = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, layer = original.layer };
            go.SetActive(original.activeSelf);
            copies[original] = go;
            copies[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                Attach(go, copy);
                copies[component] = copy;
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copies).transform.SetParent(go.transform, false);
            return go;
        }

        internal static void Destroy(GameObject go, float delay)
        {
            destroys.Add(new KeyValuePair<GameObject, double>(go, time + delay));
        }

        /// <summary>
        /// The destroyed behaviours get no OnDestroy message, unlike Unity, which sends OnDestroy
        /// to each one.
        /// </summary>
        static void DestroyNow(GameObject go, bool report = true)
        {
            if (go.destroyed) return;
            if (report) Report("destroyed " + go.name);
            StopCoroutines(go);
            foreach (Transform t in go.transform.Subtree().ToList())
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
            }
            if (!(go.transform.parent is null)) go.transform.parent.children.Remove(go.transform);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());
        }

        static bool Running(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>One frame: Start for new behaviours, fixed-step coroutines, Update, coroutines,
        /// animation events, due destroys, end-of-frame coroutines, then a requested scene load.</summary>
        public static void Frame()
        {
            // Exactly one fixed step runs per frame, and no FixedUpdate or LateUpdate message is
            // sent; Unity may run none or several fixed steps in a frame and sends both messages.
            frame++;
            time += Time.fixedDeltaTime;
            bool started;
            do
            {
                started = false;
                foreach (MonoBehaviour b in Behaviours())
                    if (b.awoken && !b.started && Running(b))
                    {
                        b.started = started = true;
                        Send(b, "Start");
                    }
            } while (started);
            Resume(Phase.FixedStep);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Running(b)) Send(b, "Update");
            Resume(Phase.Update);
            foreach (Animator animator in objects.ToList().SelectMany(o => o.components.OfType<Animator>()).ToList())
                animator.Tick();
            foreach (var due in destroys.Where(d => d.Value <= time + 1e-6).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.Key);
            }
            Resume(Phase.EndOfFrame);
            Input.EndFrame();
            if (sceneToLoad != null) LoadScene(sceneToLoad);
        }

        /// <summary>Calls the most derived declaration of the named method on one component.</summary>
        internal static bool Send(Component target, string method, object argument = null)
        {
            var key = Tuple.Create(target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                for (Type type = target.GetType(); info == null && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                    info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method);
                methods[key] = info;
            }
            if (info == null) return false;
            try { info.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { ReportException(e.InnerException); }
            return true;
        }

        /// <summary>Sends the named method to every script on the object; false when none has it.</summary>
        public static bool SendMessage(GameObject go, string method, object argument = null)
        {
            // Returns false without logging when no script has the method; Unity's SendMessage
            // returns nothing and, by default, logs an error when there is no receiver.
            return go.components.OfType<MonoBehaviour>().ToList().Count(behaviour => Send(behaviour, method, argument)) > 0;
        }

        static void ReportException(Exception e)
        {
            Report("exception " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
                return coroutine;
            }
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && c.routine == routine).ToList()) End(c);
        }

        internal static void StopCoroutines(GameObject go)
        {
            var subtree = new HashSet<Transform>(go.transform.Subtree());
            foreach (Coroutine c in coroutines.Where(c => subtree.Contains(c.owner.transform)).ToList()) End(c);
        }

        static void End(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frame;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { ReportException(e); more = false; }
            if (!more || c.done)
            {
                End(c);
                return;
            }
            object current = c.routine.Current;
            c.phase = current is WaitForFixedUpdate ? Phase.FixedStep : current is WaitForEndOfFrame ? Phase.EndOfFrame : Phase.Update;
            c.resumeAt = current is WaitForSeconds wait ? time + wait.seconds : 0;
            c.inner = current is IEnumerator nested ? StartCoroutine(c.owner, nested) : current as Coroutine;
        }

        static void Resume(Phase phase)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.phase == phase && (phase == Phase.EndOfFrame || c.steppedFrame < frame) &&
                    time + 1e-6 >= c.resumeAt && (c.inner == null || c.inner.done))
                    Step(c);
        }
    }

    enum Phase { FixedStep, Update, EndOfFrame }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Coroutine inner;
        internal Phase phase;
        internal double resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate { }
    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s for every frame, where Unity measures each frame's actual duration.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        /// <summary>
        /// Read-only here, while Unity lets scripts set it; 0.02 s is Unity's default value.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }
}
