// The stand-in engine's frame loop and host API (not Unity's): Engine.Reset, Engine.Step, Engine.Run.
// It sends the script messages in Unity's order, runs Invoke and coroutines, destroys objects at the
// end of the frame and loads the scene that Application.LoadLevel asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static bool creatingAsset;
        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Clears scenes, objects, time, input, PlayerPrefs and the host settings.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            building = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Application.Reset();
            Screen.width = 1024;
            Screen.height = 768;
            SceneManagement.SceneManager.Reset();
            Resources.cache.Clear();
            Physics2D.contacts.Clear();
            Random.InitState(0);
            Purchasing.UnityPurchasing.approve = false;
        }

        /// <summary>
        /// Runs one frame of dt seconds (before timeScale).
        /// </summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.NextFrame();
            // Scripts added during the frame start on the next one, so this frame's list serves it all.
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // FixedUpdate and the physics step run once per frame with the scaled deltaTime. Unity
            // instead runs them on a fixed timestep, zero or more times a frame.
            if (Time.timeScale > 0)
            {
                Send(live, "FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
            }
            Send(live, "Update");
            RunInvokes();
            RunCoroutines();
            Send(live, "LateUpdate");
            EndOfFrame();
        }

        /// <summary>
        /// Steps frames until that much simulated time has passed.
        /// </summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            float end = Time.realtimeSinceStartup + seconds - dt / 2;
            while (Time.realtimeSinceStartup < end)
            {
                Step(dt);
            }
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        list.Add((MonoBehaviour)c);
                    }
                }
            }
            return list;
        }

        static void Send(List<MonoBehaviour> live, string message)
        {
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    Call(b, message, null);
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo found;
            if (!methodCache.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                }
                methodCache[key] = found;
            }
            return found;
        }

        /// <summary>
        /// Calls a message by name, private ones too. An exception is logged and the frame goes on.
        /// </summary>
        internal static void Call(Component target, string name, object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator && target is MonoBehaviour)
                {
                    ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Awake(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            // Awake here needs the script enabled. Unity wakes a disabled script too, as long as
            // its GameObject is active.
            if (b != null && !b.awoken && b.enabled && !b.destroyed)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Awake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        /// <summary>
        /// Runs code that builds objects, then wakes them all, so scripts see the whole scene in Awake.
        /// </summary>
        internal static void Build(Action build)
        {
            int first = objects.Count;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).ToArray())
            {
                if (go.transform.parent == null)
                {
                    AwakeTree(go);
                }
            }
        }

        internal static void StopCoroutinesTree(GameObject go)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner.gameObject == go)
                {
                    co.done = true;
                }
            }
            foreach (Transform child in go.transform.children)
            {
                StopCoroutinesTree(child.gameObject);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (!invocation.owner)
                {
                    invokes.Remove(invocation);
                }
                else if (invocation.due <= Time.time + 1e-5f && invocation.owner.gameObject.activeInHierarchy)
                {
                    if (invocation.repeat > 0)
                    {
                        invocation.due += invocation.repeat;
                    }
                    else
                    {
                        invokes.Remove(invocation);
                    }
                    Call(invocation.owner, invocation.method, null);
                }
            }
        }

        internal static void Resume(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            co.waitingOn = co.routine.Current;
            if (co.waitingOn is WaitForSeconds)
            {
                co.resumeAt = Time.time + ((WaitForSeconds)co.waitingOn).seconds;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.waitingOn is WaitForSeconds && Time.time + 1e-5f < co.resumeAt)
                {
                    continue;
                }
                // Only WaitForSeconds and an unfinished WWW hold a coroutine back. Any other
                // yielded value, a nested coroutine included, resumes it on the next frame,
                // whereas Unity waits for a yielded coroutine to finish.
                if (co.waitingOn is WWW && !((WWW)co.waitingOn).isDone)
                {
                    continue;
                }
                Resume(co);
            }
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> pending in pendingDestroy.ToArray())
            {
                if (pending.Value <= Time.time + 1e-5f)
                {
                    pendingDestroy.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            SceneManagement.SceneManager.LoadPending();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                {
                    Call(c, "OnDestroy", null);
                }
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                {
                    Call(c, "OnDestroy", null);
                }
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            objects.Remove(go);
        }

        /// <summary>
        /// Copies a whole GameObject tree with its components' fields; references inside the tree point
        /// to the copies.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            AwakeTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
            if (source.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                Component clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentValue = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones too, unless marked
                    // NonSerialized. Unity's Instantiate copies only serialized fields (public or
                    // SerializeField) and leaves the rest as a new instance would have them.
                    if (!f.IsNotSerialized && t != typeof(Transform))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null) && map.ContainsKey(o))
            {
                return map[o];
            }
            if (value is Events.UnityEvent || value is IDictionary)
            {
                // Runtime listeners and animator parameters belong to the original alone.
                return Activator.CreateInstance(value.GetType());
            }
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Other values, such as an instance of a plain serializable class or the items of a
            // copied list, are shared by reference with the original. Unity's Instantiate gives
            // the copy its own instances of serializable classes.
            return value;
        }

        /// <summary>
        /// Host API: takes an object out of the scene so it serves as a prefab, as an asset would.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
            return go;
        }
    }
}
