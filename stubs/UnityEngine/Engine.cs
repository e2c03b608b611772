// Stands in for the Unity engine: the player loop that a host (example/, tests/) drives. It loads
// a scene, calls the scripts' Awake, Start, FixedUpdate and Update, runs coroutines and the physics
// step, and carries out Destroy at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static List<GameObject> objects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loading;
        static float fixedTimeLeft;

        /// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
        public static bool quitRequested;

        /// <summary>
        /// Loads a scene: the game assembly's statics start fresh, build sets every object and field,
        /// then every active behaviour gets Awake in creation order.
        /// </summary>
        public static void LoadScene(Assembly gameAssembly, Action build)
        {
            ResetStatics(gameAssembly);
            objects = new List<GameObject>();
            components = new List<Component>();
            coroutines = new List<Coroutine>();
            pendingDestroys = new List<(Object, float)>();
            fixedTimeLeft = 0;
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            PlayerPrefs.Load();
            UnityEngine.Advertisements.Advertisement.Reset();

            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    AwakeTree(go);
        }

        /// <summary>Marks an object built for the scene as a prefab: it stays outside the scene and is only cloned.</summary>
        public static T Prefab<T>(T original) where T : Object
        {
            GameObject go = original as GameObject ?? ((Component)(Object)original).gameObject;
            go.isPrefab = true;
            return original;
        }

        /// <summary>Runs one frame of dt seconds: the fixed steps due, Update, coroutines, then the pending Destroys.</summary>
        public static void Frame(float dt = 0.02f)
        {
            Input.BeginFrame();
            CallStarts();
            fixedTimeLeft += dt * Time.timeScale;
            // Unlike Unity, which stops adding fixed steps once a frame's time passes
            // Time.maximumDeltaTime, this loop runs every step that is due, so one large dt runs
            // that many FixedUpdates in a single frame.
            while (Time.timeScale > 0 && fixedTimeLeft >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.time += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                CallStarts();
            }
            Time.deltaTime = dt * Time.timeScale;
            CallAll("Update");
            RunCoroutines();
            Time.unscaledTime += dt;
            DestroyPending();
        }

        public static void Frames(int count, float dt = 0.02f)
        {
            for (int i = 0; i < count && !quitRequested; i++)
                Frame(dt);
        }

        public static void PressKey(KeyCode key) => Input.Press(key);

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(Component component)
        {
            components.Add(component);
            if (!loading && component is MonoBehaviour b && b.gameObject.inScene && b.gameObject.activeInHierarchy)
                Awake(b);
        }

        internal static IEnumerable<Component> SceneComponents() =>
            components.Where(c => !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy);

        static IEnumerable<MonoBehaviour> Updatable() =>
            SceneComponents().OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToArray();

        /// <summary>A behaviour that an earlier one disables or deactivates in this pass is skipped.</summary>
        static void CallAll(string method)
        {
            foreach (MonoBehaviour b in Updatable())
                if (b.isActiveAndEnabled && !b.destroyed)
                    Call(b, method);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (loading || !go.inScene || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
                Awake(b);
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken)
                return;
            b.awoken = true;
            Call(b, "Awake");
        }

        /// <summary>Calls Start on each behaviour due, including those that other Starts create.</summary>
        static void CallStarts()
        {
            MonoBehaviour[] due;
            while ((due = Updatable().Where(b => !b.started && b.isActiveAndEnabled).ToArray()).Length > 0)
            {
                foreach (MonoBehaviour b in due.Where(b => b.isActiveAndEnabled && !b.started))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            return methods[(type, name, parameterCount)] = found;
        }

        static void Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), method, args.Length);
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator routine)
                    StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Sends a message to every behaviour of an active object, enabled or not, as Unity does.</summary>
        internal static void SendMessage(GameObject go, string method, object arg)
        {
            if (!go.activeInHierarchy)
                return;
            // Unlike Unity, whose SendMessage by default logs an error when no behaviour has the
            // method, a missing receiver is passed over silently here.
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                Call(b, method, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done)
                coroutines.Add(c);
            return c;
        }

        /// <summary>Runs the coroutine to its next wait: a frame, or the end of a coroutine it yielded.</summary>
        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is Coroutine inner && !inner.done)
                {
                    c.stack.Push(WaitFor(inner));
                    return;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                return;
            }
            c.done = true;
        }

        static IEnumerator WaitFor(Coroutine inner)
        {
            while (!inner.done)
                yield return null;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                    c.done = true;
                else
                    Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target)
                pendingDestroys.Add((target, Time.unscaledTime + delay));
        }

        static void DestroyPending()
        {
            foreach (var pending in pendingDestroys.Where(p => p.time <= Time.unscaledTime).ToArray())
            {
                pendingDestroys.Remove(pending);
                if (pending.target is GameObject go)
                {
                    go.transform.parent = null;
                    foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                    {
                        t.gameObject.destroyed = true;
                        t.gameObject.components.ForEach(MarkDestroyed);
                        objects.Remove(t.gameObject);
                    }
                }
                else if (pending.target is Component c)
                {
                    MarkDestroyed(c);
                    c.gameObject.components.Remove(c);
                }
                else
                {
                    pending.target.destroyed = true;
                }
            }
            components.RemoveAll(c => c.destroyed);
        }

        /// <summary>A behaviour that got Awake gets OnDestroy first, as in Unity.</summary>
        static void MarkDestroyed(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
                Call(b, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>
        /// Clones the whole object tree of original with its components. Fields Unity serializes are
        /// copied, and a reference into the cloned tree points at its clone.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            loading = wasLoading;

            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            copy.SetActive(source.activeSelf);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(Members))
                    if (engineType || IsSerialized(f))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
            if (from is MonoBehaviour b)
                ((MonoBehaviour)to).enabled = b.enabled;
        }

        static bool IsSerialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType);

        static bool IsSerializable(Type type)
        {
            if (type.IsArray)
                return IsSerializable(type.GetElementType());
            if (type.IsGenericType)
                return type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == "UnityEngine") || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out Object copy):
                    return copy;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        newList.Add(Remap(item, map));
                    return newList;
                // A [Serializable] class instance is returned as the same reference, so the clone
                // and the original share it, whereas Unity's Instantiate gives the clone its own
                // copy; new lists and arrays still hold those shared items.
                default:
                    return value;
            }
        }

        /// <summary>Gives the game assembly fresh statics, as Unity's reload on entering play does.</summary>
        static void ResetStatics(Assembly gameAssembly)
        {
            foreach (Type type in gameAssembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<')))
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (type.TypeInitializer != null)
                {
                    DynamicMethod rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
                    ILGenerator il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
        }
    }
}
