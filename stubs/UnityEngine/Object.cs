// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. A destroyed object equals null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// Casts to GameObject, so passing a component throws InvalidCastException here, while
        /// Unity's Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float delay = 0f) { Engine.Destroy((GameObject)obj, delay); }
        public static GameObject Instantiate(GameObject original) { return Engine.Instantiate(original); }
        /// <summary>
        /// Also casts to GameObject, where Unity accepts a component and keeps that component's
        /// object on load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keptOnLoad = true; }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        /// <summary>Components of active scene objects, in creation order; prefabs are not found.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad, prefab;
        bool active = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        /// <summary>A RectTransform among the types makes it the object's transform, as in the engine.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Of the listed types only RectTransform is acted on; Unity also adds each other
            // listed component, which this stub never does.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Engine.Attach(this, transform);
            Engine.Register(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>An inactive object runs no Start or Update and its coroutines stop.</summary>
        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent, which Unity sends to enabled behaviours when the
            // object's active state changes.
            active = value;
            if (value) Engine.Wake(this);
            else Engine.StopCoroutines(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Engine.Attach(this, component);
            if (!Engine.building && !prefab) Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public bool CompareTag(string value) { return tag == value; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>This object first, then its active children depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Subtree().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        /// <summary>
        /// Setting it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, scale = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public Transform parent { get; private set; }
        public Transform GetChild(int index) { return children[index]; }

        internal IEnumerable<Transform> Subtree()
        {
            return new[] { this }.Concat(children.SelectMany(c => c.Subtree()));
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, lossy = lossyScale;
            Quaternion rot = rotation;
            if (!(parent is null)) parent.children.Remove(this);
            parent = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = newParent is null ? lossy : Vector3.Scale(lossy, Vector3.Inverse(newParent.lossyScale));
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 lossyScale { get { return parent is null ? scale : Vector3.Scale(parent.lossyScale, scale); } }

        public Vector3 position
        {
            get { return parent is null ? localPos : parent.TransformPoint(localPos); }
            set { localPos = parent is null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent is null ? localRot : parent.rotation * localRot; }
            set { localRot = parent is null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation) { position += rotation * translation; }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPos + localRot * Vector3.Scale(scale, point);
            return parent is null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = parent is null ? point : parent.InverseTransformPoint(point);
            return Vector3.Scale(Vector3.Inverse(scale), Quaternion.Inverse(localRot) * (local - localPos));
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }
}
