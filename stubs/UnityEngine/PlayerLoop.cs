// Stands in for the Unity engine: the player loop, coroutines, time, keys, quitting and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side: one call runs one frame with the keys held in it.</summary>
    public static class PlayerLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        internal static readonly List<Object> destroying = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static bool inFrame;

        public static void RunFrame(IEnumerable<KeyCode> held)
        {
            Input.Hold(held);
            inFrame = true;
            Wake();
            foreach (var b in Behaviours().Where(b => Live(b) && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            foreach (var r in routines.ToArray())
            {
                // A routine stops only when its owner is destroyed, whereas Unity also stops
                // coroutines when the owner's object is deactivated.
                if (!r.owner) routines.Remove(r);
                else if (r.frame < Time.frameCount && Time.time >= r.until) Resume(r);
            }
            Broadcast("LateUpdate");
            // Animators advance after LateUpdate here, while Unity evaluates them before
            // LateUpdate.
            foreach (var animator in Object.FindObjectsOfType<Animator>()) animator.Advance();
            // Only GameObjects are destroyed, so Destroy called on a component has no effect here,
            // unlike Unity.
            foreach (var go in destroying.OfType<GameObject>().ToArray()) go.DestroyNow();
            destroying.Clear();
            inFrame = false;
            SceneManager.LoadPending();
            Time.frameCount++;
        }

        /// <summary>Destroys every object and sets time, keys and quitting back to the start.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) go.DestroyNow();
            routines.Clear();
            destroying.Clear();
            Time.frameCount = 0;
            // No key held, now or in the last frame.
            Input.Hold(new KeyCode[0]);
            Input.Hold(new KeyCode[0]);
            Application.HasQuit = false;
        }

        static List<MonoBehaviour> Behaviours() =>
            GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(MonoBehaviour b) => b.awoken && b.enabled && b.gameObject.activeInHierarchy && !b.IsDestroyed;

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours())
                if (Live(b) && b.started) b.Send(message);
        }

        /// <summary>Awake, once, for each behaviour whose object is active.</summary>
        internal static void Wake()
        {
            if (SceneManager.loading) return;
            foreach (var b in Behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy && !b.IsDestroyed))
            {
                b.awoken = true;
                b.Send("Awake");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) => Resume(new Routine { owner = owner, body = body });

        static void Resume(Routine r)
        {
            routines.Remove(r);
            try
            {
                if (!r.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Log(e);
                return;
            }
            r.frame = Time.frameCount;
            r.until = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            routines.Add(r);
        }

        internal static void Log(Exception e) =>
            Console.WriteLine($"[exception] {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
    }

    public static class Time
    {
        /// <summary>
        /// Each frame takes a fixed 0.02 s, so Time.time is frameCount times 0.02, while Unity
        /// measures real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * deltaTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { None, Return, Escape, Space, Q, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();

        internal static void Hold(IEnumerable<KeyCode> keys)
        {
            last = held;
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);

        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0) : 0;
    }

    public static class Application
    {
        public static bool HasQuit { get; internal set; }

        public static void Quit()
        {
            if (!HasQuit) Console.WriteLine("[quit]");
            HasQuit = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's scene builders, by build index.</summary>
        public static Action[] sceneBuilders = new Action[0];
        static int? pending;
        internal static bool loading;

        /// <summary>At the end of the frame every object is destroyed and the scene is built.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
            if (!PlayerLoop.inFrame) LoadPending();
        }

        /// <summary>
        /// Loads the same way as LoadScene, at the end of the frame, whereas Unity loads over later
        /// frames in the background.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex) => LoadScene(sceneBuildIndex);

        internal static void LoadPending()
        {
            if (pending == null) return;
            int index = pending.Value;
            pending = null;
            Console.WriteLine($"[scene] {index}");
            foreach (var go in GameObject.all.ToArray()) go.DestroyNow();
            loading = true;
            sceneBuilders[index]();
            loading = false;
            PlayerLoop.Wake();
        }
    }
}
