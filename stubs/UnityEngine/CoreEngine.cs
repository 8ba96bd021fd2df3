// Stand-in for the Unity player loop (Unity engine): the host runs frames of a given length; each frame
// starts new behaviours, runs FixedUpdate, the trigger contacts, Update, the coroutines, LateUpdate, the
// end-of-frame coroutines, and destroys what was destroyed during it. Also Time, Screen and SleepTimeout.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> ToDestroy = new List<KeyValuePair<Object, float>>();

        internal static void ScheduleDestroy(Object obj, float time)
        {
            ToDestroy.Add(new KeyValuePair<Object, float>(obj, time));
        }

        /// <summary>Runs one frame that lasts deltaTime seconds.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            foreach (var behaviour in Behaviours.ToArray())
            {
                if (behaviour.EnabledApplied && !behaviour.Started)
                {
                    behaviour.Started = true;
                    Messages.Send(behaviour, "Start", null);
                }
            }
            // FixedUpdate is sent once per frame with the frame's deltaTime. Unity runs it on its
            // fixed timestep, zero or more times per frame, and reports fixedDeltaTime inside it.
            SendToRunning("FixedUpdate");
            Physics.UpdateTriggers();
            SendToRunning("Update");
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine.Finished && coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
            SendToRunning("LateUpdate");
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine.Finished && coroutine.AtEndOfFrame)
                {
                    coroutine.AtEndOfFrame = false;
                    coroutine.Step();
                }
            }
            foreach (var pair in ToDestroy.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    ToDestroy.Remove(pair);
                    pair.Key.DestroyNow();
                }
            }
            Coroutines.RemoveAll(coroutine => coroutine.Finished);
            Objects.RemoveAll(gameObject => gameObject.IsDestroyed);
            Input.EndFrame();
        }

        /// <summary>Runs frames of step seconds until seconds have passed.</summary>
        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float passed = 0f; passed < seconds - 1e-4f; passed += step)
            {
                RunFrame(step);
            }
        }

        /// <summary>Destroys every object and starts time, input and the assets anew.</summary>
        public static void Reset()
        {
            foreach (var gameObject in Objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    gameObject.DestroyNow();
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            ToDestroy.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.EndFrame();
            Input.SetMouse(Vector3.zero, false);
            Input.EndFrame();
            Resources.Clear();
            AudioSource.Played.Clear();
        }

        private static void SendToRunning(string message)
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (behaviour.EnabledApplied && behaviour.Started)
                {
                    Messages.Send(behaviour, message, null);
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts at a fixed 2048 by 1536 instead of the real display's size, and
        /// SetResolution below ignores its fullscreen argument.
        /// </summary>
        public static int width { get; private set; } = 2048;
        public static int height { get; private set; } = 1536;
        /// <summary>
        /// The value is only stored here, while Unity applies it to the device's screen dimming.
        /// </summary>
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
