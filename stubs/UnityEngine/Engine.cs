// Stand-in for the Unity engine, which can't run here: the frame loop, scenes, destroys, trigger
// messages, time and input (shared/ENGINE.md). Engine holds the few calls the host makes: register
// scenes, make prefabs, set animator state lengths and step a frame with the keys held.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60;
        public static bool QuitRequested;
        public static string DefaultState = "Idle";
        public static readonly Dictionary<string, float> StateLengths = new Dictionary<string, float>();

        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<(MonoBehaviour Owner, IEnumerator Routine)> Coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static double Now;
        internal static int? PendingScene;
        internal static string SceneName;
        static readonly Dictionary<int, (string Name, Action Build)> BuildList = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<Object, double> Due = new Dictionary<Object, double>();
        static HashSet<(int, int)> Touching = new HashSet<(int, int)>();

        public static void AddScene(int index, string name, Action build) => BuildList[index] = (name, build);

        // A prefab is made outside every scene: never found, updated or touched, and kept across loads.
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            Roots.Remove(prefab);
            return prefab;
        }

        // Runs one frame in which the keys are newly pressed.
        public static void Press(params KeyCode[] keys)
        {
            Input.Held.Clear();
            Step(keys);
        }

        // Runs one frame with these keys held.
        public static void Step(params KeyCode[] keys)
        {
            Input.Before = Input.Held;
            Input.Held = new HashSet<KeyCode>(keys);
            Now += FrameTime;
            Time.deltaTime = FrameTime;
            Time.time = (float)Now;
            // A coroutine started during this frame takes its next step on the next frame.
            var running = Coroutines.ToArray();
            foreach (var script in Scripts())
                if (!script.Started && script.enabled)
                {
                    script.Started = true;
                    Call(script, "Start");
                }
            // Physics runs once per frame with the frame time, before Update; Unity steps physics
            // on its own fixed timestep.
            Physics();
            foreach (var script in Scripts())
                if (script.Started && script.enabled && script != null && script.gameObject.activeInHierarchy)
                    Call(script, "Update");
            foreach (var (owner, routine) in running)
                if (owner == null || !Resume(owner, routine))
                    Coroutines.Remove((owner, routine));
            foreach (var due in Due.Where(d => d.Value <= Now + 1e-6).ToArray())
            {
                Due.Remove(due.Key);
                DestroyNow(due.Key);
            }
            if (PendingScene is int index)
            {
                PendingScene = null;
                foreach (var root in Roots.ToArray())
                    DestroyNow(root);
                SceneName = BuildList[index].Name;
                BuildList[index].Build();
            }
        }

        internal static IEnumerable<GameObject> ActiveObjects() => Roots.ToArray().SelectMany(Active);

        static IEnumerable<GameObject> Active(GameObject target) => target.activeSelf
            ? new[] { target }.Concat(target.transform.Children.ToArray().SelectMany(c => Active(c.gameObject)))
            : Enumerable.Empty<GameObject>();

        static List<MonoBehaviour> Scripts() => ActiveObjects().SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();

        static void Physics()
        {
            var colliders = new List<Collider>();
            foreach (var part in ActiveObjects().SelectMany(o => o.Components).ToList())
            {
                if (part is Rigidbody body)
                    body.Move(FrameTime);
                if (part is Collider collider && collider.enabled)
                    colliders.Add(collider);
            }
            var touching = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlapping pair where either side has a Rigidbody gets trigger
                    // messages, as this stub has no isTrigger; Unity sends trigger messages only
                    // when one of the colliders is a trigger.
                    if (a == null || b == null || a.attachedRigidbody == null && b.attachedRigidbody == null
                        || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                        continue;
                    var pair = (a.Id, b.Id);
                    touching.Add(pair);
                    var message = Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                    Tell(a, b, message);
                    Tell(b, a, message);
                }
            // Pairs that stopped touching are simply dropped; this stub never sends OnTriggerExit,
            // which Unity does.
            Touching = touching;
        }

        // The message goes to the collider's object and to the parent that holds its Rigidbody.
        static void Tell(Collider self, Collider other, string message)
        {
            if (self == null || other == null)
                return;
            var body = self.attachedRigidbody;
            Send(self.gameObject, message, other);
            if (body != null && body.gameObject != self.gameObject)
                Send(body.gameObject, message, other);
        }

        static void Send(GameObject target, string message, Collider other)
        {
            foreach (var script in target.Components.OfType<MonoBehaviour>().ToArray())
                if (script.enabled && script != null)
                    Call(script, message, other);
        }

        static void Call(MonoBehaviour script, string method, params object[] args)
        {
            try
            {
                script.GetType().GetMethod(method, Members)?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, script);
            }
        }

        internal static bool Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, owner);
                return false;
            }
        }

        // A later call for an object already due keeps the earlier time.
        internal static void DestroyLater(Object target, float delay)
        {
            if (target == null)
                return;
            var time = Now + delay;
            Due[target] = Due.TryGetValue(target, out var earlier) ? Math.Min(earlier, time) : time;
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null)
                return;
            if (target is GameObject gone)
            {
                foreach (var child in gone.transform.Children.ToArray())
                    DestroyNow(child.gameObject);
                if (gone.transform.parent is null)
                    Roots.Remove(gone);
                else
                    gone.transform.parent.Children.Remove(gone.transform);
                foreach (var part in gone.Components)
                    part.Destroyed = true;
            }
            else if (target is Component part)
                part.gameObject.Components.Remove(part);
            target.Destroyed = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        A, B, C, D, H, M, N, S, W, X, Z, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        internal static HashSet<KeyCode> Held = new HashSet<KeyCode>(), Before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Held.Contains(key) && !Before.Contains(key);

        /// <summary>
        /// Keys give -1, 0 or 1 at once and an unknown axis name gives 0; Unity smooths keyboard
        /// axes over time and throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : axisName == "Vertical" ? Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow) : 0;

        static float Axis(KeyCode key, KeyCode arrow) => GetKey(key) || GetKey(arrow) ? 1 : 0;
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        // Written to standard error with the script's name; the frame goes on.
        public static void LogException(Exception exception, Object context) =>
            Console.Error.WriteLine($"{exception.GetType().Name}: {exception.Message} (in {context?.GetType().Name})");
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // Loads take effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.PendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName };
    }
}
