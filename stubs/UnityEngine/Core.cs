// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components and
// transforms, with only the members that the game's scripts call. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool dropped;
        string _name;
        public virtual string name { get => _name; set => _name = value; }
        internal virtual bool IsAlive => !dropped;

        /// <summary>An object dropped by a scene change compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.IsAlive, bNull = b is null || !b.IsAlive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !IsAlive;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives only the name, whereas Unity's Object.ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Clones the object tree with its components into the loaded scene; Awake runs on the clones at once.</summary>
        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag is set that is not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.Join(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        /// <summary>
        /// A name with '/' starts at an active root object and walks its children, active or not;
        /// a plain name is any active object of that name. Null when none.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.Split('/', 2);
                var root = Engine.scene.Find(g => g.transform.parent is null && g.activeSelf && g.name == parts[0]);
                var t = root is null ? null : root.transform.FindChild(parts[1]);
                return t is null ? null : t.gameObject;
            }
            return Engine.scene.Find(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool IsAlive => gameObject is not null && gameObject.IsAlive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        /// <summary>
        /// Writes straight to standard output, whereas Unity's print goes through Debug.Log to the
        /// engine log.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }

    /// <summary>Position, z rotation and scale, relative to the parent.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal float localAngle;
        internal Vector3 scale = Vector3.one;
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        float worldAngle => (parentT is null ? 0 : parentT.worldAngle) + localAngle;
        public Vector3 lossyScale => parentT is null ? scale : Mul(parentT.lossyScale, scale);

        public Vector3 position
        {
            get => parentT is null ? localPos : parentT.position + Rotate(Mul(parentT.lossyScale, localPos), parentT.worldAngle);
            set => localPos = parentT is null ? value : Div(Rotate(value - parentT.position, -parentT.worldAngle), parentT.lossyScale);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, worldAngle);
            set => localAngle = value.z - (parentT is null ? 0 : parentT.worldAngle);
        }

        public Transform parent { get => parentT; set => SetParent(value); }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position, lossy = lossyScale;
            float angle = worldAngle;
            if (parentT is not null) parentT.children.Remove(this);
            parentT = p;
            if (p is not null) p.children.Add(this);
            position = pos;
            localAngle = angle - (p is null ? 0 : p.worldAngle);
            scale = p is null ? lossy : Div(lossy, p.lossyScale);
        }

        internal void AttachTo(Transform p)
        {
            parentT = p;
            p.children.Add(this);
        }

        /// <summary>Walks the children by name, active or not.</summary>
        public Transform FindChild(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void Translate(Vector3 v) => position += Rotate(v, worldAngle);
        /// <summary>
        /// Only the z angle is used; x and y are ignored, whereas Unity's Rotate turns about all
        /// three axes.
        /// </summary>
        public void Rotate(Vector3 euler) => localAngle += euler.z;

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
