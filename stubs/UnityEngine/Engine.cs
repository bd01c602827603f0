// Stand-in for the Unity engine: the player loop that the start program drives. Scenes come from
// registered builders; a frame runs the pending scene load, FixedUpdate, one physics step, Update,
// coroutines, LateUpdate, then destroys, on simulated time (Time.deltaTime each frame).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal bool done;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly FrameContext context = new FrameContext();
        static string pendingScene;
        static int deferDepth;

        internal static string activeScene = "";
        public static int frameCount { get; private set; }

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        internal static void RequestScene(string name) => pendingScene = name;

        // Forgets every object, coroutine, scene listener and input state, as a fresh start does.
        public static void Reset()
        {
            foreach (var go in LiveObjects().ToList()) MarkDestroyed(go);
            roots.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            SceneManager.ClearListeners();
            Input.Clear();
            pendingScene = null;
            activeScene = "";
            frameCount = 0;
        }

        // Templates: never sent messages, found by Find or unloaded.
        public static void MakeAsset(GameObject go)
        {
            roots.Remove(go);
            foreach (var obj in Subtree(go)) obj.isAsset = true;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
        }

        // One frame; input, when given, is handled at the start of the Update phase.
        public static void Frame(Action input = null)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frameCount++;
            if (pendingScene != null) LoadPendingScene();
            context.RunPosted();
            RunStarts();
            // FixedUpdate and the physics step run exactly once per frame, whatever Time.deltaTime
            // is, whereas Unity runs them once per fixed timestep, so zero or several times in a
            // frame.
            Broadcast("FixedUpdate");
            Rigidbody2D.Step(ActiveObjects().ToList());
            RunStarts();
            if (input != null) Guard(input);
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            foreach (var go in toDestroy.ToList()) DestroyNow(go);
            toDestroy.Clear();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in roots.Where(go => !go.keepOnLoad).ToList()) DestroyNow(go);
            activeScene = name;
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            foreach (var go in roots.ToList()) Activate(go);
            SceneManager.RaiseSceneLoaded(new Scene { name = name });
        }

        // Every live (not asset, not destroyed) object, parents before children, in sibling order.
        public static IEnumerable<GameObject> LiveObjects() => roots.ToList().SelectMany(Subtree);

        // The live objects active in the hierarchy, in the same order.
        public static IEnumerable<GameObject> ActiveObjects() => LiveObjects().Where(go => go.activeInHierarchy);

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var obj in Subtree(child.gameObject)) yield return obj;
        }

        internal static bool IsLive(GameObject go) => !go.isAsset && !go.destroyed;

        // Awake then OnEnable for each component that becomes active; held back while a scene or a
        // copy is still being built.
        internal static void Activate(GameObject go)
        {
            if (deferDepth > 0 || !IsLive(go) || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Wake(c);
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Added(Component c)
        {
            if (deferDepth == 0 && IsLive(c.gameObject) && c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && c.gameObject.activeInHierarchy)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Deactivate(List<GameObject> objects)
        {
            coroutines.RemoveAll(co => objects.Contains(co.owner.gameObject));
            foreach (var c in objects.SelectMany(go => go.components).Where(c => c.enabledCalled).ToList())
            {
                c.enabledCalled = false;
                Send(c, "OnDisable");
            }
        }

        internal static void Destroy(GameObject go)
        {
            if (!toDestroy.Contains(go)) toDestroy.Add(go);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (IsLive(go)) Deactivate(Subtree(go).Where(o => o.activeInHierarchy).ToList());
            foreach (var c in Subtree(go).SelectMany(o => o.components).Where(c => c.awoken).ToList()) Send(c, "OnDestroy");
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var obj in Subtree(go).ToList())
            {
                obj.destroyed = true;
                foreach (var c in obj.components) c.destroyed = true;
            }
            coroutines.RemoveAll(co => co.owner.destroyed);
        }

        // Copies the whole hierarchy: new component instances, then their public and
        // [SerializeField] fields, references into the copy pointing at the copies.
        internal static GameObject Instantiate(GameObject original, Transform parent, Vector3? position)
        {
            var map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CopyObjects(original, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
                copy.objectName = original.objectName + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
            }
            finally { deferDepth--; }
            Activate(copy);
            return copy;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.objectName, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.activeFlag = original.activeFlag;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children)
                CopyObjects(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked [NonSerialized] are copied too, and a field of a type
                    // Unity does not serialize, such as a Dictionary, still points at the
                    // original's instance in the clone, whereas Unity leaves it as the new
                    // instance's constructor set it.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var copy):
                    return copy;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                default:
                    return value;
            }
        }

        static void RunStarts()
        {
            foreach (var c in LiveObjects().SelectMany(go => go.components).ToList())
            {
                if (c.awoken && !c.started && !c.destroyed && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var c in LiveObjects().SelectMany(go => go.components).ToList())
            {
                if (c.started && !c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Send(c, message);
            }
        }

        static void Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = c.GetType(); method == null && type != typeof(Object); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            // A Start or other message that returns IEnumerator is called but its result is
            // dropped, so an iterator's body never runs; Unity runs such a Start as a coroutine.
            if (method != null) Guard(() => method.Invoke(c, null));
        }

        // An exception is logged as an error and the frame goes on, as in Unity.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                var at = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
                Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            co.done = !more;
            if (!more) return;
            // Only WaitForSeconds waits more than one frame. Null, any other yield instruction,
            // and a yielded Coroutine or IEnumerator each resume on the next frame, whereas Unity
            // waits for a yielded coroutine to finish.
            int frames = co.routine.Current is WaitForSeconds w ? (int)Math.Ceiling(w.seconds / Time.deltaTime - 1e-3) : 1;
            co.resumeFrame = frameCount + Math.Max(1, frames);
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.resumeFrame <= frameCount && coroutines.Contains(co)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // Runs the continuations and async void exceptions posted by scripts in the frame loop.
        sealed class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));

            internal void RunPosted()
            {
                for (int n = posted.Count; n > 0 && posted.TryDequeue(out var work); n--) Guard(() => work.Item1(work.Item2));
            }
        }
    }
}
