// Stand-in for the Unity engine, which can't run here: objects, components and transforms with
// only the members the scripts and the host call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static int LastId;
        internal int Id = ++LastId;
        internal bool Destroyed;
        string ObjectName;

        public virtual string name { get => ObjectName; set => ObjectName = value; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed, bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => Id;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(source, null, copies);
            // Only fields holding a single Object are pointed at the copies. A list or array of
            // references stays shared with the original, whereas Unity copies serialized
            // collections and remaps the references in them.
            foreach (var part in copies.Values.OfType<Component>())
                for (var type = part.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(part) is Object target && copies.TryGetValue(target, out var mapped))
                            field.SetValue(part, mapped);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)copies[original];
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name);
            copy.transform.SetParent(parent);
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var part in original.Components.Skip(1))
            {
                var clone = part.Copy();
                copy.Components.Add(clone);
                copies[part] = clone;
            }
            foreach (var child in original.transform.Children)
                Copy(child.gameObject, copy.transform, copies);
            return copy;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.ActiveObjects().SelectMany(o => o.Components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // A new object joins the loaded scene as a root.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Roots.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var part = new T { gameObject = this };
            Components.Add(part);
            return part;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => Components.FirstOrDefault(c => c.GetType().Name == type);
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.Id = ++LastId;
            return copy;
        }
    }

    // Positions and rotations are kept relative to the parent; SetParent keeps the local values.
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Parent scale is not applied here, unlike Unity, where a parent's scale also scales
            // the child's world position.
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value.normalized : Quaternion.Inverse(parent.rotation) * value.normalized;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
        /// <summary>
        /// Only direct children are matched by exact name. Unity's Transform.Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name) => Children.FirstOrDefault(c => c.name == name);
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>
        /// Unity's one-argument SetParent keeps the world position and rotation by recomputing the
        /// local values, so the two differ whenever the new parent is not at the origin with no
        /// rotation.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent is null) Engine.Roots.Remove(gameObject); else parent.Children.Remove(this);
            parent = newParent;
            if (parent is null) Engine.Roots.Add(gameObject); else parent.Children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        public void StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)GetType().GetMethod(methodName, Engine.Members).Invoke(this, null);
            if (Engine.Resume(this, routine))
                Engine.Coroutines.Add((this, routine));
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.Started = false;
            return copy;
        }
    }
}
