// A stand-in for Unity's objects, components and their lifecycle, written for this game's scripts:
// not Unity's code. Messages (Awake, Start, Update, ...) are called by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>A destroyed object counts as false, as in Unity.</summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>Copies the object, its children and components to the scene's root, then wakes it.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = Copy(original, null);
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = position;
            clone.transform.localEulerAngles = rotation.eulerAngles;
            if (clone.activeInHierarchy) clone.Wake(true);
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            var from = original.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = from.localPosition;
            copy.transform.localEulerAngles = from.localEulerAngles;
            copy.transform.localScale = from.localScale;
            foreach (var c in original.components.Skip(1)) copy.components.Add(c.CopyTo(copy));
            foreach (var child in from.children) Copy(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>Disables the object, then it and its children leave the scene.</summary>
        public static void Destroy(GameObject obj)
        {
            if (!obj) return;
            if (obj.activeInHierarchy) obj.Disable();
            obj.transform.SetParent(null);
            // Removal is immediate and no OnDestroy is sent, whereas Unity destroys at the end of
            // the current frame and calls OnDestroy.
            Remove(obj);
        }

        static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            Engine.objects.Remove(obj);
            foreach (var child in obj.transform.children) Remove(child.gameObject);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Serialized List fields start empty, as Unity's serializer leaves them.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            // No Awake or OnEnable is sent here. Unity wakes a component added to an active object
            // at once, while this stub waits for a later Wake.
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => components.OfType<T>()
            .Concat(transform.children.Where(c => c.gameObject.activeSelf).Select(c => c.gameObject.GetComponentInChildren<T>()).Where(c => c != null))
            .FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (Engine.loading || was == activeInHierarchy) return;
            if (value) Wake(true); else Disable();
        }

        internal IEnumerable<Behaviour> Behaviours => components.OfType<Behaviour>().ToList();

        /// <summary>Awake once, then OnEnable; deep also walks the active children and re-enables awake ones.</summary>
        internal void Wake(bool deep)
        {
            foreach (var b in Behaviours)
            {
                if (b.awake && !deep) continue;
                if (!b.awake) { b.awake = true; b.Send("Awake"); }
                if (b.enabled) b.Send("OnEnable");
            }
            if (deep) foreach (var c in transform.children.ToList()) if (c.gameObject.activeSelf) c.gameObject.Wake(true);
        }

        internal void Disable()
        {
            foreach (var b in Behaviours) if (b.awake && b.enabled) b.Send("OnDisable");
            foreach (var c in transform.children.ToList()) if (c.gameObject.activeSelf) c.gameObject.Disable();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the message if this component's class has it.</summary>
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var m))
                messages[key] = m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Field values are copied; List fields get a list of their own.</summary>
        internal Component CopyTo(GameObject owner)
        {
            // References to objects inside the copied hierarchy still point at the original;
            // Unity's Instantiate remaps them to the clone's own objects.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            foreach (var f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.GetValue(c) is IList list && f.FieldType.IsGenericType)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType, list));
            return c;
        }
    }

    public class Behaviour : Component
    {
        internal bool awake, started;
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awake && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }

        internal bool live => awake && on && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs at once up to the first yield; Engine.Frame resumes it after Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Coroutine { owner = this, routine = routine };
            if (r.Step()) Engine.coroutines.Add(r);
        }
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        float until;

        /// <summary>False once the routine is over or its object is gone.</summary>
        internal bool Step()
        {
            // Only destruction ends the routine; Unity also stops it when the object is
            // deactivated.
            if (!owner.gameObject) return false;
            if (Time.time < until) return true;
            if (!routine.MoveNext()) return false;
            until = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform p)
        {
            // Local position, rotation and scale are kept as they are; Unity's SetParent keeps the
            // world position by default instead.
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Quaternion rotation => parent == null
            ? Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z)
            : parent.rotation * Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z);

        public Vector3 position
        {
            // Parent scale is left out, unlike Unity, where a child's world position is also
            // scaled by its parents' localScale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse * (value - parent.position);
        }

        public void Rotate(float x, float y, float z) => localEulerAngles += new Vector3(x, y, z);

        public Vector3 TransformDirection(Vector3 v) => rotation * v;
    }
}
