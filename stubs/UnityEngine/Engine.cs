// A stand-in for the Unity engine: the player loop (life cycle, coroutines, destruction), time and scenes.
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
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> PendingDestroys = new List<Object>();
        static List<Routine> routines = new List<Routine>();
        static List<Routine> endOfFrame = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frameCount;

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public int Frame;
            public double ResumeAt;
        }

        /// <summary>Runs one frame: pending Starts, FixedUpdate, Update, coroutines, end-of-frame coroutines, Destroys and a scene load.</summary>
        public static void RunFrame()
        {
            EndFrame(); // what a host command asked for between frames (a Destroy, a scene load) happens first
            frameCount++;
            List<MonoBehaviour> toStart;
            // Only Awake, Start, FixedUpdate and Update are ever called here. Unity also runs
            // OnEnable, OnDisable and OnDestroy, which never run in this stub.
            while ((toStart = Behaviours.Where(b => IsLive(b) && !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in toStart)
                {
                    behaviour.started = true;
                    if (Call(behaviour, "Start") is IEnumerator routine)
                        StartCoroutine(behaviour, routine);
                }
            }
            List<MonoBehaviour> live = Behaviours.Where(IsLive).ToList();
            foreach (MonoBehaviour behaviour in live)
                Call(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in live.Where(IsLive))
                Call(behaviour, "Update");
            List<Routine> due = routines.Where(r => r.Frame < frameCount && Time.clock >= r.ResumeAt - 1e-6).ToList();
            routines = routines.Except(due).ToList();
            due.ForEach(Resume);
            due = endOfFrame;
            endOfFrame = new List<Routine>();
            due.ForEach(Resume);
            EndFrame();
        }

        static bool IsLive(MonoBehaviour b)
        {
            return !b.Destroyed && b.enabled && !b.gameObject.IsPrefab && b.gameObject.activeInHierarchy;
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (!behaviour.gameObject.IsPrefab && behaviour.gameObject.activeInHierarchy)
                Call(behaviour, "Awake");
        }

        static object Call(MonoBehaviour behaviour, string name)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            try
            {
                return method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Resume(new Routine { Owner = owner, Body = body });
        }

        internal static void StopCoroutine(IEnumerator body)
        {
            routines.RemoveAll(r => r.Body == body);
            endOfFrame.RemoveAll(r => r.Body == body);
        }

        static void Resume(Routine routine)
        {
            if (routine.Owner.Destroyed || !routine.Owner.gameObject.activeInHierarchy)
                return;
            try
            {
                if (!routine.Body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            routine.Frame = frameCount;
            routine.ResumeAt = routine.Body.Current switch
            {
                WaitForSeconds wait => Time.clock + wait.seconds,
                WaitForSecondsRealtime wait => Time.clock + wait.seconds,
                _ => 0
            };
            (routine.Body.Current is WaitForEndOfFrame ? endOfFrame : routines).Add(routine);
        }

        static void EndFrame()
        {
            List<Object> destroys = PendingDestroys.ToList();
            PendingDestroys.Clear();
            destroys.ForEach(Object.DestroyImmediate);
            if (SceneManager.pending != null)
            {
                Scene next = SceneManager.pending.Value;
                SceneManager.pending = null;
                foreach (GameObject obj in Objects.Where(o => !o.IsPrefab).ToList())
                    obj.MarkDestroyed();
                routines.Clear();
                endOfFrame.Clear();
                SceneManager.active = next;
                next.Build();
            }
            Objects.RemoveAll(o => o.Destroyed);
            Behaviours.RemoveAll(b => b.Destroyed);
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second, where Unity measures each frame.
        /// </summary>
        public const float deltaTime = 1f / 60;
        internal static double clock => Engine.frameCount / 60.0;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
        internal Action Build;
    }

    public static class SceneManager
    {
        static readonly List<Scene> scenes = new List<Scene>();
        internal static Scene active;
        internal static Scene? pending;

        /// <summary>Registers a scene by name and build index with the code that builds its objects (the host's part).</summary>
        public static void AddScene(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add(new Scene { name = name, buildIndex = buildIndex, Build = build });
        }

        public static void LoadScene(string name) => Load(scenes.FindIndex(s => s.name == name), name);

        public static void LoadScene(int buildIndex) => Load(scenes.FindIndex(s => s.buildIndex == buildIndex), buildIndex.ToString());

        static void Load(int index, string asked)
        {
            if (index < 0)
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings");
            else
                pending = scenes[index];
        }

        public static Scene GetActiveScene() => active;
    }
}
