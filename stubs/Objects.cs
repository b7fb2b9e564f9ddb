// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines, attributes): not Unity's code, a plain host for the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string nameField = "";
        internal bool destroyed;
        public virtual string name { get => nameField; set => nameField = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) { bool x = a, y = b; return x || y ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) => !(a == b);
        internal Object Copy() { var c = (Object)MemberwiseClone(); c.name = name + "(Clone)"; return c; }

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
        /// <summary>
        /// Marks the whole root hierarchy even when the target is a child, unlike Unity, which
        /// warns and keeps nothing unless the target is on a root object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? (target as Component)?.gameObject).transform.root.gameObject.kept = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.components.Where(c => c && c.gameObject.activeInHierarchy && !c.gameObject.IsPrefab).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, prefabRoot;
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c) { c.owner = this; components.Add(c); Engine.components.Add(c); }
        internal bool IsPrefab => prefabRoot || transform.parent != null && transform.parent.gameObject.IsPrefab;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Subtree().SelectMany(g => g.components).Where(c => c.gameObject.activeInHierarchy).ToList();
            active = value;
            if (Engine.building || IsPrefab) return;
            foreach (var c in Subtree().SelectMany(g => g.components).ToList())
            {
                bool now = c.gameObject.activeInHierarchy, was = before.Contains(c);
                if (now && !was) Engine.Wake(c);
                else if (!now && was && c is Behaviour b && b.enabledField) Engine.Send(c, "OnDisable");
            }
        }

        internal IEnumerable<GameObject> Subtree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Subtree()));

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Networking.NetworkBehaviour).IsAssignableFrom(type) && GetComponent<Networking.NetworkIdentity>() == null)
                AddComponent(typeof(Networking.NetworkIdentity));
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.InitSerialized(c);
            Attach(c);
            if (!Engine.building && !IsPrefab && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        IEnumerable<Component> Live => components.Where(c => !c.destroyed);
        public T GetComponent<T>() => Live.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => Live.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            Subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.Live).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            // Collects from every ancestor whether active or not, unlike Unity's default, which
            // skips inactive objects.
            for (var t = transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true, started;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (awoken && gameObject.activeInHierarchy && !Engine.building) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set
            {
                if (parentField == null) { localPosition = value; return; }
                Vector3 l = Quaternion.Inverse(parentField.rotation) * (value - parentField.position), s = parentField.lossyScale;
                localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
            }
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        internal Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        public Transform parent
        {
            get => parentField;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParentRaw(value);
                position = p;
                rotation = r;
            }
        }
        internal void SetParentRaw(Transform value)
        {
            parentField?.children.Remove(this);
            parentField = value;
            value?.children.Add(this);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The bounds are discarded here, unlike Unity, which keeps them in the attribute's min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
