// Stand-in for Unity's engine, not the engine: the objects, components and player loop that the
// game's scripts, the example and the tests call. Engine.Run plays frames as Unity's player loop does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        private readonly int id = ++lastId;
        public string name;

        public int GetInstanceID() { return id; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf && component is MonoBehaviour behaviour)
                behaviour.enable();
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        // Awake (once) and OnEnable when activated, OnDisable when deactivated.
        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            activeSelf = value;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                if (value) behaviour.enable(); else behaviour.call("OnDisable");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.components.OfType<T>().Concat(transform.children
                .Where(child => includeInactive || child.gameObject.activeSelf)
                .SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent
        {
            get { return parentTransform; }
            // Only the child lists change: position stays a plain world value, so moving a parent
            // does not carry its children along, unlike Unity, where a child's world position
            // follows its parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        private bool awoken, started;
        private readonly List<(IEnumerator routine, int frame)> coroutines = new List<(IEnumerator, int)>();
        private readonly List<(float time, string method)> invokes = new List<(float, string)>();

        // Runs until its first yield; resumed once a frame from the next frame on, or at the end of the frame after a WaitForEndOfFrame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (step(routine))
                coroutines.Add((routine, Engine.frame));
        }

        public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => c.routine == routine); }

        public void Invoke(string methodName, float time) { invokes.Add((Time.time + time, methodName)); }

        internal void enable()
        {
            if (!awoken)
            {
                awoken = true;
                call("Awake");
            }
            call("OnEnable");
        }

        internal void start()
        {
            if (!started)
            {
                started = true;
                call("Start");
            }
        }

        internal void resume()
        {
            resume(coroutines.Where(c => c.frame < Engine.frame && !(c.routine.Current is WaitForEndOfFrame)));
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                call(due.method);
            }
        }

        internal void endOfFrame() { resume(coroutines.Where(c => c.routine.Current is WaitForEndOfFrame)); }

        private void resume(IEnumerable<(IEnumerator routine, int frame)> due)
        {
            foreach (var coroutine in due.ToList())
                if (!step(coroutine.routine))
                    coroutines.Remove(coroutine);
        }

        // The engine calls a script's messages, private ones and those of its base classes too; an exception is printed.
        internal void call(string method)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found == null)
                    continue;
                try { found.Invoke(this, null); }
                catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
                return;
            }
        }

        private static bool step(IEnumerator routine)
        {
            try { return routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); return false; }
        }
    }

    // The stand-in's player loop: one fixed step a frame.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frame;

        /// <summary>
        /// Every frame holds exactly one FixedUpdate and Time.deltaTime always equals
        /// fixedDeltaTime, unlike Unity, where a frame may hold zero or several fixed steps;
        /// LateUpdate is never called.
        /// </summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                Time.time += Time.fixedDeltaTime;
                // Only activeSelf is checked, so an active child of an inactive parent still runs,
                // unlike Unity, which goes by activeInHierarchy.
                var components = objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();
                var behaviours = components.OfType<MonoBehaviour>().ToList();
                behaviours.ForEach(b => b.start());
                behaviours.ForEach(b => b.call("FixedUpdate"));
                // Bodies move by velocity alone, with no gravity and no collisions, unlike Unity's
                // physics.
                foreach (var body in components.OfType<Rigidbody>().Where(b => !b.isKinematic))
                    body.position += body.velocity * Time.fixedDeltaTime;
                behaviours.ForEach(b => b.call("Update"));
                behaviours.ForEach(b => b.resume());
                components.OfType<Animator>().ToList().ForEach(a => a.update());
                behaviours.ForEach(b => b.endOfFrame());
            }
        }

        // Deactivates and drops every object, so that nothing keeps listening, and starts time over.
        public static void Clear()
        {
            objects.ToList().ForEach(o => o.SetActive(false));
            objects.Clear();
            Time.time = 0f;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float deltaTime { get { return fixedDeltaTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
    }
}
