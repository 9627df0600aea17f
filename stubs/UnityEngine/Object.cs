// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour
// and MonoBehaviour, with Unity's activation, message and destruction rules. It renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        /// <summary>
        /// Only DontSave is defined here; Unity's HideFlags has other members as well.
        /// </summary>
        DontSave = 52,
    }

    public class Object
    {
        static int s_nextId;

        readonly int mId = ++s_nextId;
        string mName = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public HideFlags hideFlags { get; set; }

        // As in Unity: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.m_Destroyed; }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_Destroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return mId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        // Deferred to the end of the frame, or to t seconds of game time later.
        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                PlayerLoop.ScheduleDestroy(obj, t);
            }
        }

        /// <summary>
        /// Does nothing here; in Unity it keeps the target's root object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject root in PlayerLoop.roots.ToArray())
            {
                Object found = root.FindActive(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Component> list = new List<Component>();
            foreach (GameObject root in PlayerLoop.roots.ToArray())
            {
                root.CollectInChildren(list, true);
            }
            return list.OfType<T>().ToArray();
        }

        public static Object Instantiate(Object original) { return Resources.Instantiate(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Resources.Instantiate(original, position, rotation);
        }

        internal virtual void DestroyNow() { m_Destroyed = true; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal readonly Func<GameObject> mRecipe;
        readonly Transform mTransform;

        public GameObject(string name)
        {
            this.name = name;
            mTransform = (Transform)AddComponent(typeof(Transform));
            PlayerLoop.roots.Add(this);
        }

        // A prefab: held by Resources, not part of the scene.
        internal GameObject(string name, Func<GameObject> recipe)
        {
            this.name = name;
            mRecipe = recipe;
            mTransform = (Transform)AddComponent(typeof(Transform));
        }

        internal bool isPrefab { get { return mRecipe != null; } }

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
        /// defined is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public Transform transform { get { return mTransform; } }

        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !mActiveSelf || isPrefab)
                {
                    return false;
                }
                Transform p = mTransform.mParent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            mActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                Activate(this);
            }
            else if (was && !now)
            {
                Deactivate(this);
            }
        }

        // Awake then OnEnable on each component, parent before children.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    mb.EngineEnable();
                }
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (child.mParent == go.mTransform && child.gameObject.mActiveSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.EngineDisable();
                }
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray())
            {
                if (child.gameObject.mActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first required type is added here; Unity's RequireComponent can name up
                // to three types and adds each missing one.
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            GameObject previous = Component.s_owner;
            Component.s_owner = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Component.s_owner = previous;
            }
            c.m_GameObject = this;
            mComponents.Add(c);
            PlayerLoop.Register(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.EngineEnable();
            }
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>() where T : Component
        {
            return mComponents.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        }

        // Self first, then the children depth first; active objects only.
        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)FindActive(typeof(T));
        }

        internal Component FindActive(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            Component c = GetComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in mTransform.mChildren)
            {
                c = child.gameObject.FindActive(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        internal void CollectInChildren<T>(List<T> list, bool activeOnly) where T : Component
        {
            if (activeOnly && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in mTransform.mChildren)
            {
                child.gameObject.CollectInChildren(list, activeOnly);
            }
        }

        // Calls the method on every MonoBehaviour of an active object that has it, whatever its access.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in mComponents.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    // When no component has the method, nothing happens here, whereas Unity's
                    // SendMessage with its default RequireReceiver option logs an error.
                    Messages.Send(mb, methodName, value, value != null);
                }
            }
        }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        // Deactivates, runs OnDestroy on the whole hierarchy, and takes it out of the scene.
        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Deactivate(this);
            }
            RunOnDestroy(this);
            if (mTransform.mParent != null)
            {
                mTransform.mParent.mChildren.Remove(mTransform);
                mTransform.mParent = null;
            }
            PlayerLoop.roots.Remove(this);
            MarkDestroyed(this);
        }

        static void RunOnDestroy(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                {
                    Messages.Send(mb, "OnDestroy", null, false);
                }
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray())
            {
                RunOnDestroy(child.gameObject);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.mComponents)
            {
                c.m_Destroyed = true;
                PlayerLoop.Unregister(c);
            }
            foreach (Transform child in go.mTransform.mChildren)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }

    public class Component : Object
    {
        [ThreadStatic]
        internal static GameObject s_owner;

        internal GameObject m_GameObject;

        public Component() { m_GameObject = s_owner; }

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }

        public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }
        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Camera camera { get { return m_GameObject.camera; } }

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored here, whereas Unity logs an error saying
            // the Transform can't be destroyed.
            if (m_Destroyed || this is Transform)
            {
                return;
            }
            if (this is MonoBehaviour mb)
            {
                mb.EngineDisable();
                if (mb.m_Awoken)
                {
                    Messages.Send(mb, "OnDestroy", null, false);
                }
            }
            m_Destroyed = true;
            m_GameObject.mComponents.Remove(this);
            PlayerLoop.Unregister(this);
        }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (this is MonoBehaviour mb && mb.m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        mb.EngineEnable();
                    }
                    else
                    {
                        mb.EngineDisable();
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledState;

        internal void EngineEnable()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake", null, false);
            }
            if (!m_Destroyed && enabled && !m_EnabledState && gameObject.activeInHierarchy)
            {
                m_EnabledState = true;
                Messages.Send(this, "OnEnable", null, false);
            }
        }

        internal void EngineDisable()
        {
            if (m_EnabledState)
            {
                m_EnabledState = false;
                Messages.Send(this, "OnDisable", null, false);
            }
        }

        public void Invoke(string methodName, float time) { PlayerLoop.AddTimer(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddTimer(this, methodName, time, repeatRate); }

        public void CancelInvoke() { PlayerLoop.CancelTimers(this, null); }

        public void CancelInvoke(string methodName) { PlayerLoop.CancelTimers(this, methodName); }

        public bool IsInvoking(string methodName) { return PlayerLoop.HasTimer(this, methodName); }
    }

    // Finds Unity messages by name, whatever their access, on the most-derived type that declares them.
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            if (s_cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            found = Array.Empty<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
            {
                found = t.GetMethods(Flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
            }
            s_cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name).Length > 0; }

        // With an argument, prefers a one-parameter method that takes it, then a parameterless one.
        internal static bool Send(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo[] methods = Find(mb.GetType(), name);
            MethodInfo pick = !hasArg ? null : methods.FirstOrDefault(m => m.GetParameters().Length == 1
                && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
            object[] args = pick == null ? null : new[] { arg };
            pick = pick ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (pick == null)
            {
                return false;
            }
            try
            {
                pick.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.Report(e.InnerException ?? e, mb.GetType().Name + "." + name);
            }
            return true;
        }
    }
}
