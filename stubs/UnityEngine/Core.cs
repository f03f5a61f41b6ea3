// Stand-in for UnityEngine's Time, Input, Application, Screen, PlayerPrefs, Debug, the script attributes
// and UnityEngine.SceneManagement. Time is simulated; input, Screen and the Application settings are
// set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float timeScale = 1;
        public static float realtimeSinceStartup;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            timeScale = 1;
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist, numbered from 0 in this order. Unity's values follow character
        /// codes (Space is 32, A is 97), so casts to or from int differ.
        /// </summary>
        None, Space, Escape, UpArrow, DownArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// The host sets what is held (mouseHeld, mousePosition, keysHeld, touchesHeld); Down, Up and touch
    /// phases follow from one frame to the next.
    /// </summary>
    public static class Input
    {
        public static bool mouseHeld;
        public static Vector3 mousePosition;
        public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static List<Vector2> touchesHeld = new List<Vector2>();

        static bool mouseNow, mouseBefore;
        static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
        static List<Touch> touches = new List<Touch>();

        internal static void Reset()
        {
            mouseHeld = mouseNow = mouseBefore = false;
            mousePosition = Vector3.zero;
            keysHeld.Clear();
            keysNow.Clear();
            keysBefore.Clear();
            touchesHeld.Clear();
            touches.Clear();
        }

        internal static void NextFrame()
        {
            mouseBefore = mouseNow;
            mouseNow = mouseHeld;
            keysBefore = keysNow;
            keysNow = new HashSet<KeyCode>(keysHeld);
            List<Touch> next = new List<Touch>();
            for (int i = 0; i < touchesHeld.Count; i++)
            {
                // A touch's fingerId is its index in touchesHeld, so removing an earlier entry
                // renumbers the later ones: they read as Moved and the last index as Ended. In
                // Unity a finger keeps its id while it stays down.
                Touch t = new Touch { fingerId = i, position = touchesHeld[i], phase = TouchPhase.Began };
                if (i < touches.Count && touches[i].phase != TouchPhase.Ended)
                {
                    t.phase = touches[i].position == t.position ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                next.Add(t);
            }
            for (int i = touchesHeld.Count; i < touches.Count; i++)
            {
                if (touches[i].phase != TouchPhase.Ended)
                {
                    next.Add(new Touch { fingerId = i, position = touches[i].position, phase = TouchPhase.Ended });
                }
            }
            touches = next;
        }

        /// <summary>
        /// Only button 0 is simulated; any other button reads as never pressed.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseNow && !mouseBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseNow && mouseBefore; }
        public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor
    }

    /// <summary>
    /// identifier, persistentDataPath and platform are host settings; OpenURL logs the address and keeps
    /// it in lastOpenedURL.
    /// </summary>
    public static class Application
    {
        public static string identifier;
        public static string persistentDataPath;
        public static RuntimePlatform platform;
        public static string lastOpenedURL;

        internal static void Reset()
        {
            identifier = "com.example.game";
            persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
            Directory.CreateDirectory(persistentDataPath);
            platform = RuntimePlatform.Android;
            lastOpenedURL = null;
        }

        static Application()
        {
            Reset();
        }

        public static string loadedLevelName { get { return SceneManagement.SceneManager.current == null ? "" : SceneManagement.SceneManager.current.name; } }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            lastOpenedURL = url;
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this process's memory with no saving to disk, unlike Unity, which
        /// keeps them between runs.
        /// </summary>
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        internal Action build;
    }

    /// <summary>
    /// The host registers the build's scenes in order (AddScene); a load happens at the end of the frame,
    /// destroying every object but the DontDestroyOnLoad ones.
    /// </summary>
    public static class SceneManager
    {
        static List<Scene> scenes = new List<Scene>();
        internal static Scene current;
        static Scene pending;

        internal static void Reset()
        {
            scenes.Clear();
            current = pending = null;
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new Scene { name = name, build = build });
        }

        public static void LoadScene(string name) { Request(scenes.FirstOrDefault(s => s.name == name), name); }
        public static void LoadScene(int index) { Request(index >= 0 && index < scenes.Count ? scenes[index] : null, index.ToString()); }

        static void Request(Scene scene, string asked)
        {
            if (scene == null)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = scene;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            Scene scene = pending;
            pending = null;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parent == null && !go.persistent)
                {
                    Engine.DestroyNow(go);
                }
            }
            Engine.invokes.RemoveAll(i => !i.owner);
            Engine.coroutines.RemoveAll(c => !c.owner);
            current = scene;
            Debug.Log("Loaded scene " + scene.name);
            Engine.Build(scene.build);
        }
    }
}
