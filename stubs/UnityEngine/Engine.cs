// Stand-in for the Unity engine: the host's side that the engine has no public counterpart for
// (the frame loop, the scene-building hook, the quit flag, the record of sounds, the reset).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds the named scene's objects; called when a scene loads.</summary>
        public static Action<string> BuildScene;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>The clip name of every AudioSource.Play, in order.</summary>
        public static readonly List<string> SoundsPlayed = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene = "";
        internal static string pendingScene;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Clears the world but for DontDestroyOnLoad objects, the clock, the keys, the sound record
        /// and the quit flag, then builds the scene.
        /// </summary>
        public static void Begin(string scene)
        {
            Time.time = 0;
            Input.Hold(new KeyCode[0]);
            QuitRequested = false;
            SoundsPlayed.Clear();
            Load(scene);
        }

        /// <summary>One 0.02 s frame with the given keys held.</summary>
        public static void RunFrame(params KeyCode[] held)
        {
            Input.Hold(held);
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour script in Active<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            SendAll("FixedUpdate");
            Triggers();
            SendAll("Update");
            SendAll("LateUpdate");
            foreach (AudioSource source in objects.SelectMany(o => o.components.OfType<AudioSource>()))
                if (!source.loop)
                    source.isPlaying = false;
            if (pendingScene != null)
                Load(pendingScene);
        }

        static void Load(string scene)
        {
            foreach (GameObject o in objects.Where(o => !o.kept).ToList())
            {
                objects.Remove(o);
                foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>())
                    Send(script, "OnDestroy");
            }
            pendingScene = null;
            activeScene = scene;
            touching.Clear();
            BuildScene?.Invoke(scene);
        }

        internal static List<T> Active<T>()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour script in Active<MonoBehaviour>())
                if (script.gameObject.activeSelf)
                    Send(script, message);
        }

        static void Triggers()
        {
            var now = new HashSet<(Collider, Collider)>();
            List<BoxCollider> triggers = Active<BoxCollider>().Where(b => b.isTrigger).ToList();
            foreach (CharacterController mover in Active<CharacterController>())
                foreach (BoxCollider trigger in triggers)
                {
                    if (trigger.gameObject == mover.gameObject || !mover.Overlaps(trigger))
                        continue;
                    now.Add((mover, trigger));
                    if (!touching.Contains((mover, trigger)))
                        SendBoth(mover, trigger, "OnTriggerEnter");
                    SendBoth(mover, trigger, "OnTriggerStay");
                }
            touching = now;
        }

        static void SendBoth(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (self.gameObject.activeSelf)
                        Send(script, message, other);
        }

        /// <summary>Calls the script's method of that name, private or public, as the engine does.</summary>
        internal static void Send(Component target, string message, object argument = null)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; type != null && method == null; type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                messages[key] = method;
            }
            if (method == null)
                return;
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
