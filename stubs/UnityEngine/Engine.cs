// Stand-in for the Unity engine's player loop, Time, Debug, Application and PlayerPrefs. The host
// (the example program or a test) runs the frames; Engine is not part of Unity's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int frameCount;
        internal static bool atEndOfFrame;

        internal static float frameStep = 0.02f;
        public static readonly List<Exception> errors = new List<Exception>();

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        /// <summary>
        /// One frame: Start for new scripts, Update, coroutines, Invoke, end of frame, then the
        /// objects destroyed during the frame go.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = frameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live)
                if (!b.started && b.Alive)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (MonoBehaviour b in live)
                if (b.Alive)
                    b.Send("Update");
            foreach (Coroutine c in Routines())
                if (!(c.wait is WaitForEndOfFrame) && c.frame < frameCount && (!(c.wait is WaitForSeconds) || Time.time >= c.resumeAt))
                    c.Step();
            foreach (var i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner)
                    i.owner.Send(i.method);
            }
            atEndOfFrame = true;
            foreach (Coroutine c in Routines())
                if (c.wait is WaitForEndOfFrame && (c.frame < frameCount || !c.atEndOfFrame))
                    c.Step();
            atEndOfFrame = false;
            foreach (Object o in destroyQueue.ToList())
                o.DestroyNow();
            destroyQueue.Clear();
        }

        static List<Coroutine> Routines()
        {
            return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).SelectMany(b => b.routines).ToList();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / frameStep); i > 0; i--)
                Frame();
        }

        /// <summary>
        /// The player closes the game: OnApplicationQuit and OnDisable everywhere, then the scene
        /// and the clock are cleared.
        /// </summary>
        public static void Quit()
        {
            var roots = objects.Where(g => g.transform.parent == null).ToList();
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                b.Send("OnApplicationQuit");
            foreach (GameObject g in roots)
                g.DestroyNow();
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        internal static float time { get; set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error here, while Unity writes them to its console and log.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Always true here, while in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>
        /// The folder named by UNITY_PERSISTENT_DATA_PATH, else a folder under the user's local
        /// application data.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                // Unity picks this folder per platform; here it comes from an environment variable
                // or a fixed folder.
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TruckGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, while Unity hands it to the system.
            Console.WriteLine("Opening " + url);
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in persistentDataPath, one "key=value" a line, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file;

        static Dictionary<string, string> Prefs()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (path != file)
            {
                file = path;
                prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return prefs;
        }

        static void Set(string key, string value)
        {
            Prefs()[key] = value;
            // The whole file is rewritten on every set here, while Unity keeps changes in memory
            // until PlayerPrefs.Save or quitting.
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key)
        {
            return Prefs().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        }
    }
}
