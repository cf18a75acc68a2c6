// Stand-in for the Unity engine (UnityEngine): Object, GameObject, components, scripts and their attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        public virtual string name { get; set; }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null ? b is null || b.dead : b is null ? a.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;
        public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object o) { if (!(o is null)) Host.doomed.Add(o); }
        public static void DestroyObject(Object o) => Destroy(o);

        public static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        // Deep copy of the hierarchy: serialized fields copied, references into the copy pointed at the copy.
        public static Object Instantiate(Object original)
        {
            var g = original as GameObject ?? (original as Component)?.gameObject;
            if (g is null)
            {
                // An object outside a hierarchy is copied member by member, so its lists, arrays
                // and other reference fields are shared with the original, whereas Unity's
                // Instantiate copies the serialized data into new ones.
                var o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = Copy(g, null, map);
            root.name = g.name + "(Clone)";
            root.transform.localPosition = g.transform.position;
            root.transform.localRotation = g.transform.rotation;
            foreach (var (s, d) in map.ToArray())
                if (s is Component c) CopyFields(c, d, c is Transform ? typeof(Transform) : typeof(Component), map);
            Host.Wake(root);
            return map[original];
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            map[s] = d;
            foreach (var c in s.comps)
                map[c] = c is Transform ? d.AddComponent(c.GetType()) : d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            var t = d.transform;
            t.SetParent(parent, false);
            t.localPosition = s.transform.localPosition;
            t.localRotation = s.transform.localRotation;
            t.localScale = s.transform.localScale;
            d.selfActive = s.selfActive;
            foreach (var k in s.transform.kids) Copy(k.gameObject, t, map);
            return d;
        }

        static void CopyFields(object s, object d, Type stop, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != stop && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))
                        f.SetValue(d, CopyValue(f.GetValue(s), f.FieldType, map));
        }

        static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Serialized(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]))
            || (t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || t.IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Array a)
            {
                var e = t.GetElementType();
                var b = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), e, map), i);
                return b;
            }
            var c = Activator.CreateInstance(v.GetType(), true);
            if (v is IList l) foreach (var x in l) ((IList)c).Add(CopyValue(x, t.GetGenericArguments()[0], map));
            else CopyFields(v, c, null, map);
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, keep, prefab;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.scene.Add(this);
        }

        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !prefab && selfActive && (transform.parentRef is null || transform.parentRef.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) Host.Switch(this, !was);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour b && !prefab) Host.scripts.Add(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (transform.GetType() != type) transform = transform.Become(type);
                return transform;
            }
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour b) Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var k in transform.kids) { c = k.gameObject.GetComponentInChildren<T>(); if (c != null) return c; }
            return default;
        }

        // Reaches every script on an active object, private methods too; 0-parameter methods ignore the value.
        public void SendMessage(string methodName, object value = null)
        {
            bool answered = false;
            if (activeInHierarchy)
                foreach (var c in comps.ToArray())
                    if (c is MonoBehaviour b) answered |= Host.Send(b, methodName, value);
            // A message with no receiver only logs a plain message here; in Unity, with the
            // default RequireReceiver option, it is logged as an error.
            if (!answered) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        // "a/b" finds b under an object named a.
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            return Host.scene.Where(g => !g.dead && g.activeInHierarchy && g.name == path[0])
                .Select(g => path.Length == 1 ? g : g.transform.FindChild(path[1])?.gameObject).FirstOrDefault(g => g != null && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) => Host.scene.FirstOrDefault(g => !g.dead && g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) Host.Toggle(b, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);
        public void StopAllCoroutines() { foreach (var r in Host.routines) if (r.owner == this) r.done = true; }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.now + time, rate = repeatRate });
        public void CancelInvoke() { foreach (var i in Host.invokes) if (i.owner == this) i.off = true; }
        public void CancelInvoke(string methodName) { foreach (var i in Host.invokes) if (i.owner == this && i.method == methodName) i.off = true; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the instance: no Awake or OnEnable is sent, unlike Unity, which calls
        /// them when the object is created.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
