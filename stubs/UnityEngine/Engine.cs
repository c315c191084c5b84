// Stand-in only: the engine's player loop, which Unity runs by itself and these machines lack.
// The example and the tests step it one frame at a time with Engine.Tick(dt). It keeps the scene,
// sends the messages by name (Awake, Start, Update, OnGUI, OnDestroy, OnLevelWasLoaded, pause and
// quit), runs coroutines and Invoke, destroys at the end of the frame and loads levels there. An
// exception thrown by a message or a coroutine step is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public object wait;
            public float until;
            public int frame;
            public bool done;
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<Routine> _routines = new List<Routine>();
        private static readonly List<Invocation> _invocations = new List<Invocation>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static int? _pendingLevel;
        private static string _pendingLevelName;

        /// <summary>Every line given to Debug.Log/LogError since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Also print each log line to the console (the example sets it).</summary>
        public static bool Echo;

        /// <summary>Set once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        public static int FrameCount { get; private set; }

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
        public static void Tick(float dt)
        {
            FrameCount++;
            Time.Advance(dt);
            GameObject[] scene = objects.ToArray();
            foreach (MonoBehaviour mb in Behaviours(scene))
            {
                if (!mb.started && mb.awoken && IsLive(mb))
                {
                    mb.started = true;
                    Send(mb, "Start", new object[0]);
                }
            }
            // Only Start, Update and OnGUI run each frame here. Unity also sends FixedUpdate and
            // LateUpdate, which no script receives in this loop.
            foreach (MonoBehaviour mb in Behaviours(scene))
            {
                if (mb.started && IsLive(mb))
                {
                    Send(mb, "Update", new object[0]);
                }
            }
            foreach (Invocation inv in _invocations.ToArray())
            {
                if (Time.time >= inv.time && !inv.owner.destroyed)
                {
                    _invocations.Remove(inv);
                    Send(inv.owner, inv.method, new object[0]);
                }
            }
            foreach (Routine r in _routines.ToArray())
            {
                if (r.done || r.owner.destroyed)
                {
                    r.done = true;
                    _routines.Remove(r);
                }
                else if (r.owner.gameObject.activeSelf && Ready(r))
                {
                    Step(r);
                    if (r.done)
                    {
                        _routines.Remove(r);
                    }
                }
            }
            foreach (MonoBehaviour mb in Behaviours(objects.ToArray()))
            {
                if (mb.started && IsLive(mb))
                {
                    Send(mb, "OnGUI", new object[0]);
                }
            }
            EndOfFrame();
        }

        /// <summary>A fresh scene: every object, routine and pending load dropped, time at zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            _destroyQueue.Clear();
            _routines.Clear();
            _invocations.Clear();
            _pendingLevel = null;
            Log.Clear();
            QuitRequested = false;
            FrameCount = 0;
            Time.ResetClock();
            Input.EndFrame();
            Application.loadedLevel = 0;
            Application.loadedLevelName = Application.LevelName(0);
            AssetDatabase.Clear();
            AndroidJavaObject.Calls.Clear();
            PlayerPrefs.Forget();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script, as the device does.</summary>
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", new object[] { paused });
        }

        /// <summary>Sends OnApplicationQuit to every live script, as the device does on exit.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", new object[0]);
        }

        private static void Broadcast(string message, object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours(objects.ToArray()))
            {
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeSelf)
                {
                    Send(mb, message, args);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject[] scene)
        {
            foreach (GameObject go in scene)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        yield return mb;
                    }
                }
            }
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeSelf;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Awake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", new object[0]);
            }
        }

        internal static void AwakePending(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Awake(c);
            }
        }

        /// <summary>Calls a method by name on a script; false when it has none.</summary>
        internal static bool Send(MonoBehaviour target, string method, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(target, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            _methods[key] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.body = body;
            string typeName = body.GetType().Name;
            int open = typeName.IndexOf('<');
            int close = typeName.IndexOf('>');
            r.method = open >= 0 && close > open ? typeName.Substring(open + 1, close - open - 1) : typeName;
            Coroutine handle = new Coroutine(() => r.done);
            Step(r);
            if (!r.done)
            {
                _routines.Add(r);
            }
            return handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, string method)
        {
            foreach (Routine r in _routines.ToArray())
            {
                // Any routine of the owner whose iterator method has this name is stopped. Unity's
                // StopCoroutine by name stops only coroutines that were started by name.
                if (r.owner == owner && r.method == method)
                {
                    r.done = true;
                    _routines.Remove(r);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            Invocation inv = new Invocation();
            inv.owner = owner;
            inv.method = method;
            inv.time = Time.time + delay;
            _invocations.Add(inv);
        }

        private static bool Ready(Routine r)
        {
            WaitForSeconds seconds = r.wait as WaitForSeconds;
            if (seconds != null)
            {
                return Time.time >= r.until;
            }
            AsyncOperation operation = r.wait as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            Coroutine inner = r.wait as Coroutine;
            if (inner != null)
            {
                return inner.finished();
            }
            return FrameCount > r.frame;
        }

        private static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                r.done = true;
                return;
            }
            r.wait = r.body.Current;
            r.frame = FrameCount;
            WaitForSeconds seconds = r.wait as WaitForSeconds;
            if (seconds != null)
            {
                r.until = Time.time + seconds.seconds;
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if ((object)obj != null && !_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                if (go.transform._parent != null)
                {
                    go.transform._parent.children.Remove(go.transform);
                }
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (component != null && !(component is Transform))
            {
                DestroyComponent(component);
                component.go.components.Remove(component);
            }
            else if (component == null)
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                // Unity sends OnDisable before OnDestroy. This loop never sends OnEnable or
                // OnDisable.
                Send(mb, "OnDestroy", new object[0]);
            }
            c.destroyed = true;
        }

        private static void EndOfFrame()
        {
            while (_destroyQueue.Count > 0)
            {
                Object obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (_pendingLevel.HasValue)
            {
                int level = _pendingLevel.Value;
                _pendingLevel = null;
                Application.loadedLevel = level;
                Application.loadedLevelName = _pendingLevelName;
                // No objects of the new level are built. The level change only destroys root
                // objects not kept on load and sends OnLevelWasLoaded to what remains, while Unity
                // loads the scene's contents.
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform._parent == null && !go.keepOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
                GameObject[] survivors = objects.ToArray();
                foreach (MonoBehaviour mb in Behaviours(survivors))
                {
                    if (mb.awoken && !mb.destroyed)
                    {
                        Send(mb, "OnLevelWasLoaded", new object[] { level });
                    }
                }
            }
            Input.EndFrame();
        }

        internal static void RequestLevel(int index, string name)
        {
            _pendingLevel = index;
            _pendingLevelName = name;
            Debug.Log("LoadLevel(" + name + ")");
        }

        internal static GameObject FindByName(string name)
        {
            foreach (GameObject go in objects)
            {
                // Only the object's own active flag and its exact name count. An active child of
                // an inactive parent is found, which Unity would skip, and a "Parent/Child" path
                // never matches.
                if (go.activeSelf && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        internal static Object[] FindObjects(Type type, bool first)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                // Only activeSelf is checked, so objects under an inactive parent are still found.
                // Unity skips objects that are inactive in the hierarchy.
                if (!go.activeSelf)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
                if (first && found.Count > 0)
                {
                    break;
                }
            }
            Array typed = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                typed.SetValue(found[i], i);
            }
            return (Object[])typed;
        }

        /// <summary>Clones an object; a GameObject with its children and components, field by field.</summary>
        internal static Object Instantiate(Object original)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            AwakeTree(clone);
            return component != null ? (Object)map[component] : clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelf = source.activeSelf;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform._parent = parent;
            if (parent != null)
            {
                parent.children.Add(go.transform);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = go;
                    go.components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static void AwakeTree(GameObject go)
        {
            // Children are visited even under an inactive parent, so an active child there gets
            // Awake. Unity holds that back until the parent is activated.
            if (go.activeSelf)
            {
                AwakePending(go);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                // Every instance field is copied, private and unserialized ones too, where Unity
                // copies only serialized fields and leaves the rest at their defaults. Arrays and
                // List fields get new containers, and other references stay shared unless they
                // point into the cloned tree.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(target, MapValue(f.GetValue(source), map));
                }
            }
        }

        private static object MapValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
