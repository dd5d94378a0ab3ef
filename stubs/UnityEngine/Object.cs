// Stand-in for Unity's engine API: object model, messages, coroutines, Invoke and scenes; written from the game's calls, not from Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;
        internal bool isAsset;

        public string name
        {
            get
            {
                Component c = this as Component;
                return ReferenceEquals(c, null) ? objName : c.go.objName;
            }
            set
            {
                Component c = this as Component;
                if (ReferenceEquals(c, null)) objName = value; else c.go.objName = value;
            }
        }

        public static void Destroy(Object obj) { Runtime.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target) { Runtime.DontDestroyOnLoad(target); }

        public static Object Instantiate(Object original) { return Runtime.Instantiate(original); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return base.Equals(other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.tr; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (!ReferenceEquals(mb, null)) Runtime.EnabledChanged(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onState;   // OnEnable sent and no OnDisable since
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Runtime.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try { routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogError(e); return null; }
            return Runtime.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, routine); }

        public void StopAllCoroutines() { Runtime.StopCoroutines(this, null); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Runtime.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) { Runtime.CancelInvokes(this, methodName); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform tr;
        internal bool activeSelfField = true;
        internal bool ddol;

        public GameObject(string name) : this(name, false)
        {
            Runtime.roots.Add(this);
        }

        // Not placed anywhere: the caller parents it or adds it to the roots.
        internal GameObject(string name, bool asset)
        {
            objName = name;
            isAsset = asset;
            // Every object, scene or asset, gets a RectTransform as its transform, unlike Unity,
            // where a plain new GameObject has a Transform and only UI objects have a
            // RectTransform.
            tr = new RectTransform();
            tr.go = this;
            tr.isAsset = asset;
            components.Add(tr);
        }

        public Transform transform { get { return tr; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfField; } }

        internal bool activeInHierarchy
        {
            get
            {
                if (isAsset || destroyed || !activeSelfField) return false;
                Transform p = tr.parentField;
                return ReferenceEquals(p, null) || p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value) { Runtime.SetActive(this, value); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Runtime.AddComponent(this, typeof(T));
        }
    }

    public enum Space
    {
        Self = 1
    }

    public class Transform : Component
    {
        internal Vector3 localPositionField = Vector3.zero;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }

        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }

        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

        public Vector3 position
        {
            get { return ReferenceEquals(parentField, null) ? localPositionField : parentField.ToWorld(localPositionField); }
            set { localPositionField = ReferenceEquals(parentField, null) ? value : parentField.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get
            {
                return ReferenceEquals(parentField, null) ? localRotationField : Quaternion.Mul(parentField.rotation, localRotationField);
            }
            set
            {
                localRotationField = ReferenceEquals(parentField, null) ? value : Quaternion.Mul(Quaternion.Inverse(parentField.rotation), value);
            }
        }

        public Transform parent
        {
            get { return parentField; }
            set { Runtime.SetParent(this, value); }
        }

        public Vector3 right { get { return Quaternion.Rotate(rotation, Vector3.right); } }

        public Vector3 up { get { return Quaternion.Rotate(rotation, Vector3.up); } }

        public void SetParent(Transform parent) { Runtime.SetParent(this, parent); }

        public Transform GetChild(int index) { return children[index]; }

        public void Rotate(Vector3 eulers)
        {
            localRotationField = Quaternion.Mul(localRotationField, Quaternion.Euler(eulers));
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                localRotationField = Quaternion.Mul(localRotationField, Quaternion.AngleAxis(angle, axis));
            else
                rotation = Quaternion.Mul(Quaternion.AngleAxis(angle, axis), rotation);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + Quaternion.Rotate(q, position - point);
            rotation = Quaternion.Mul(q, rotation);
        }

        public void Translate(Vector3 translation)
        {
            position = position + Quaternion.Rotate(rotation, translation);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }

        // A point in this transform's local space, in world space.
        internal Vector3 ToWorld(Vector3 p)
        {
            Vector3 v = Quaternion.Rotate(localRotationField, Vector3.Scale(localScaleField, p)) + localPositionField;
            return ReferenceEquals(parentField, null) ? v : parentField.ToWorld(v);
        }

        // A world point, in this transform's local space.
        internal Vector3 ToLocal(Vector3 w)
        {
            Vector3 v = ReferenceEquals(parentField, null) ? w : parentField.ToLocal(w);
            v = Quaternion.Rotate(Quaternion.Inverse(localRotationField), v - localPositionField);
            return new Vector3(Div(v.x, localScaleField.x), Div(v.y, localScaleField.y), Div(v.z, localScaleField.z));
        }

        internal Vector3 LossyScale
        {
            get { return ReferenceEquals(parentField, null) ? localScaleField : Vector3.Scale(parentField.LossyScale, localScaleField); }
        }

        internal static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0
        }

        internal float width = 100f;
        internal float height = 100f;
        internal float inset;

        internal RectTransform() { }

        /// <summary>
        /// Reads and writes localPosition directly, whereas in Unity the anchored position is
        /// measured from the anchors and pivot and generally differs from localPosition.
        /// </summary>
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) width = size; else height = size;
        }

        /// <summary>
        /// Only stores the inset and the width, and ignores the edge; Unity also sets the anchors
        /// and the anchored position from the parent's edge, which this stub leaves unchanged.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            this.inset = inset;
            width = size;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal double resumeAt;
        internal int stepFrame;
        internal bool done;

        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        internal AsyncOperation() { }
    }
}

namespace UnityStandIn
{
    using UnityEngine;
    using Object = UnityEngine.Object;

    // The engine's loop and bookkeeping, shared by Unity's surface and the host API.
    internal static class Runtime
    {
        internal const double Eps = 1e-4;

        internal static double now;
        internal static float delta;
        internal static int frame;
        internal static bool inFrame;
        internal static bool quit;

        internal static string persistentDataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData");
        internal static string streamingAssetsPath = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        internal static string dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();

        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string loadedScene;
        static string pendingScene;
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double at;
            public double rate;
            public bool cancelled;
        }

        // ---------- messages ----------

        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        }

        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

        static Messages M(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            Messages m;
            if (messageCache.TryGetValue(t, out m)) return m;
            m = new Messages
            {
                Awake = FindMethod(t, "Awake"),
                OnEnable = FindMethod(t, "OnEnable"),
                Start = FindMethod(t, "Start"),
                Update = FindMethod(t, "Update"),
                FixedUpdate = FindMethod(t, "FixedUpdate"),
                LateUpdate = FindMethod(t, "LateUpdate"),
                OnDisable = FindMethod(t, "OnDisable"),
                OnDestroy = FindMethod(t, "OnDestroy"),
                OnApplicationQuit = FindMethod(t, "OnApplicationQuit"),
            };
            messageCache[t] = m;
            return m;
        }

        // An instance method without parameters, public or not, declared on the script or a base below MonoBehaviour.
        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0) return m;
            }
            return null;
        }

        static void Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return;
            try { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogError(e); }
        }

        // ---------- components and activation ----------

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            c.isAsset = go.isAsset;
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (!go.isAsset && !ReferenceEquals(mb, null)) behaviours.Add(mb);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.tr;
            Component c = CreateComponent(go, type);
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null) && go.activeInHierarchy) Wake(mb);
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, M(mb).Awake);
            }
            if (mb.enabledField && !mb.onState && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onState = true;
                Call(mb, M(mb).OnEnable);
            }
        }

        // The object has just become active in the hierarchy: Awake/OnEnable down the tree.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null) && !mb.destroyed) Wake(mb);
            }
            foreach (Transform child in go.tr.children.ToArray())
                if (child.go.activeInHierarchy) Activate(child.go);
        }

        // The object has just left the active hierarchy: coroutines stop, OnDisable down the tree.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (ReferenceEquals(mb, null)) continue;
                StopCoroutines(mb, null);
                if (mb.onState)
                {
                    mb.onState = false;
                    Call(mb, M(mb).OnDisable);
                }
            }
            foreach (Transform child in go.tr.children.ToArray())
                if (child.go.activeSelfField) Deactivate(child.go);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfField = value;
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (mb.enabledField) Wake(mb);
            else if (mb.onState)
            {
                mb.onState = false;
                Call(mb, M(mb).OnDisable);
            }
        }

        internal static void SetParent(Transform t, Transform p)
        {
            if (ReferenceEquals(t.parentField, p)) return;
            for (Transform k = p; !ReferenceEquals(k, null); k = k.parentField)
            {
                if (ReferenceEquals(k, t))
                {
                    Debug.LogError("SetParent: a transform can't be parented to itself or its own child.");
                    return;
                }
            }
            GameObject go = t.go;
            bool was = go.activeInHierarchy;
            Vector3 wp = t.position;
            Quaternion wr = t.rotation;
            Vector3 ws = t.LossyScale;
            if (ReferenceEquals(t.parentField, null)) roots.Remove(go); else t.parentField.children.Remove(t);
            t.parentField = p;
            if (ReferenceEquals(p, null))
            {
                if (!go.isAsset && !go.destroyed) roots.Add(go);
            }
            else
            {
                p.children.Add(t);
                go.ddol = false;
            }
            // Keeps the world position, rotation and scale, as Unity's SetParent(parent) does.
            t.position = wp;
            t.rotation = wr;
            Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.LossyScale;
            t.localScaleField = new Vector3(Transform.Div(ws.x, ps.x), Transform.Div(ws.y, ps.y), Transform.Div(ws.z, ps.z));
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        // ---------- destroy, DontDestroyOnLoad, Instantiate ----------

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (!ReferenceEquals(go, null))
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                Transform p = go.tr.parentField;
                if (ReferenceEquals(p, null)) roots.Remove(go); else p.children.Remove(go.tr);
            }
            else if (!ReferenceEquals(comp, null))
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (!ReferenceEquals(mb, null)) EndBehaviour(mb);
                comp.destroyed = true;
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null)) EndBehaviour(mb);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.tr.children.ToArray()) DestroyTree(child.go);
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            CancelInvokes(mb, null);
            if (mb.onState)
            {
                mb.onState = false;
                Call(mb, M(mb).OnDisable);
            }
            if (mb.awoken) Call(mb, M(mb).OnDestroy);
        }

        // Marks an asset tree (prefab) as gone, without messages.
        internal static void DestroyAsset(Object obj)
        {
            GameObject go = obj as GameObject;
            if (ReferenceEquals(go, null)) { obj.destroyed = true; return; }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            foreach (Transform child in go.tr.children) DestroyAsset(child.go);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.cancelled || i.owner.destroyed);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).go;
            if (ReferenceEquals(go, null) || go.isAsset) return;
            if (!ReferenceEquals(go.tr.parentField, null))
            {
                Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.ddol = true;
        }

        internal static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (ReferenceEquals(src, null) && original is Component) src = ((Component)original).go;
            if (ReferenceEquals(src, null))
            {
                // MemberwiseClone shares every reference field with the original, whereas Unity's
                // Instantiate gives the copy its own copy of the serialized data.
                Object copy = original.ShallowCopy();
                copy.isAsset = false;
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, null, map);
            clone.objName = src.objName + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            roots.Add(clone);
            if (clone.activeInHierarchy) Activate(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.objName, false);
            map[src] = g;
            map[src.tr] = g.tr;
            g.activeSelfField = src.activeSelfField;
            g.tr.localPositionField = src.tr.localPositionField;
            g.tr.localRotationField = src.tr.localRotationField;
            g.tr.localScaleField = src.tr.localScaleField;
            g.tr.width = src.tr.width;
            g.tr.height = src.tr.height;
            g.tr.inset = src.tr.inset;
            if (!ReferenceEquals(parent, null))
            {
                g.tr.parentField = parent.tr;
                parent.tr.children.Add(g.tr);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                map[c] = CreateComponent(g, c.GetType());
            }
            foreach (Transform child in src.tr.children) CloneTree(child.go, g, map);
            return g;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
        }

        // Field values of the original go to the clone: engine objects inside the cloned tree are remapped,
        // arrays and List<> are copied (elements remapped), other collections stay the clone's own
        // (as its constructor made them), and every other value or reference is copied as is.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Every instance field is copied, including private fields that are not serialized,
            // whereas Unity's Instantiate copies only serialized fields and leaves the rest as the
            // new instance's constructor and initializers set them.
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(src);
                    object nv;
                    if (CopyValue(v, map, out nv)) f.SetValue(dst, nv);
                }
            }
            Behaviour b = src as Behaviour;
            if (!ReferenceEquals(b, null)) ((Behaviour)dst).enabledField = b.enabledField;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object m;
            return v != null && map.TryGetValue(v, out m) ? m : v;
        }

        static bool CopyValue(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return true;
            if (v is Object) { result = Remap(v, map); return true; }
            Array arr = v as Array;
            if (arr != null)
            {
                Array na = (Array)arr.Clone();
                if (!arr.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                result = na;
                return true;
            }
            Type vt = v.GetType();
            UnityEngine.Events.UnityEvent ev = v as UnityEngine.Events.UnityEvent;
            if (ev != null)
            {
                UnityEngine.Events.UnityEvent ne = new UnityEngine.Events.UnityEvent();
                foreach (KeyValuePair<Object, MethodInfo> call in ev.persistent)
                    ne.persistent.Add(new KeyValuePair<Object, MethodInfo>((Object)Remap(call.Key, map), call.Value));
                result = ne;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in src) nl.Add(Remap(e, map));
                result = nl;
                return true;
            }
            if (v is IEnumerable) return false;
            // References to plain class instances stay shared between the original and the clone,
            // whereas Unity gives the clone its own copy of serializable class fields.
            return true;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.go.objName + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = mb;
            co.root = routine;
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.stepFrame = frame;
            co.waitFor = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) co.resumeAt = now + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object y = co.waitFor;
            if (y == null) return true;
            if (y is WaitForSeconds) return now + Eps >= co.resumeAt;
            if (y is WWW) return ((WWW)y).isDone;
            if (y is AsyncOperation) return ((AsyncOperation)y).done;
            if (y is Coroutine) return ((Coroutine)y).done;
            return true;
        }

        internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, mb) && (routine == null || ReferenceEquals(co.root, routine))) co.done = true;
        }

        // ---------- Invoke ----------

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.owner = mb;
            e.name = name;
            e.method = m;
            e.at = now + time;
            e.rate = rate;
            invokes.Add(e);
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, mb) && (name == null || e.name == name)) e.cancelled = true;
        }

        // ---------- scenes ----------

        internal static AsyncOperation RequestScene(string name)
        {
            AsyncOperation op = new AsyncOperation();
            pendingScene = name;
            pendingOps.Add(op);
            return op;
        }

        internal static void LoadSceneNow(string name)
        {
            Action build;
            if (name == null || !scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            ProcessDestroys();
            foreach (GameObject r in roots.ToArray())
                if (!r.ddol) DestroyNow(r);
            ProcessDestroys();
            loadedScene = name;
            Debug.Log("Scene " + name);
            try { build(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, M(mb).OnApplicationQuit);
        }

        // ---------- the frame ----------

        internal static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame was called inside a frame.");
            inFrame = true;
            try
            {
                WWW.WaitInFlight();
                frame++;
                // Every frame advances virtual time by the same fixed FrameTime step, however much
                // wall-clock time has passed, whereas Unity measures its frame delta.
                delta = Engine.FrameTime;
                now += delta;
                Input.BeginFrame();

                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.destroyed || !mb.onState || mb.started) continue;
                    mb.started = true;
                    Call(mb, M(mb).Start);
                }
                // FixedUpdate runs exactly once per frame, after Start and before Update; Unity
                // runs it on its own fixed timestep, so zero, one or several times in a frame.
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.onState && mb.started) Call(mb, M(mb).FixedUpdate);
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.onState && mb.started) Call(mb, M(mb).Update);

                foreach (InvokeEntry e in invokes.ToArray())
                {
                    if (e.cancelled || e.owner.destroyed || now + Eps < e.at) continue;
                    e.at += Math.Max(e.rate, 1e-5);
                    Call(e.owner, e.method);
                }

                foreach (Coroutine co in coroutines.ToArray())
                    if (!co.done && co.stepFrame != frame && !co.owner.destroyed && Ready(co)) Step(co);

                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.onState && mb.started) Call(mb, M(mb).LateUpdate);

                ProcessDestroys();
                if (pendingScene != null)
                {
                    string s = pendingScene;
                    AsyncOperation[] ops = pendingOps.ToArray();
                    pendingScene = null;
                    pendingOps.Clear();
                    LoadSceneNow(s);
                    foreach (AsyncOperation op in ops) op.done = true;
                }
                ProcessDestroys();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        // ---------- looking around ----------

        internal static void Collect<T>(GameObject go, List<T> into)
        {
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) into.Add(t);
            foreach (Transform child in go.tr.children) Collect(child.go, into);
        }

        internal static Camera MainCamera()
        {
            List<Camera> cams = new List<Camera>();
            foreach (GameObject r in roots) Collect(r, cams);
            foreach (Camera c in cams)
                if (c.enabledField && c.go.activeInHierarchy) return c;
            return null;
        }
    }
}
