// Stand-in for Unity's player services (UnityEngine): Debug (to the console), Application (settings from the
// environment), PlayerPrefs (a JSON file in the run's save folder), Input (keys the host presses), Screen, Camera,
// JsonUtility, attributes, Animator/Animation/ParticleSystem/renderers (they keep their values; nothing is drawn),
// and AndroidJavaClass/AndroidJavaObject (a small in-process model of the Java objects the game calls).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Every Debug call ends in Write, which prints to the console and then raises
    /// Application.logMessageReceived, so log listeners see each message. PlayerPrefs keeps its
    /// file under Application.persistentDataPath, so GAME_SAVE_DIR decides where preferences live.
    /// Input keeps pressed keys only until EndFrame clears them. AndroidJavaObject calls are all
    /// answered by AndroidJava.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>False, as in a release player; the environment variable UNITY_DEBUG_BUILD=1 makes it a development build.</summary>
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1";

        static void Write(LogType type, string message, string stack = "")
        {
            var prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.WriteLine(prefix + message);
            Application.RaiseLog(message, stack, type);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        internal static void RaiseLog(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);

        /// <summary>
        /// These are fixed values: the player always reports an Android, non-editor, mobile build
        /// on English with local-network reachability, where Unity reports the real device.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>The build's version: the setting UNITY_APP_VERSION, "1.0" when unset.</summary>
        public static string version => Environment.GetEnvironmentVariable("UNITY_APP_VERSION") ?? "1.0";
        public static string identifier => "com.example.game";
        public static string productName => "Game";
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static bool isPlaying => !Engine.hasQuit;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The run's save folder: the setting GAME_SAVE_DIR, else save/ in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(dir);
                return Path.GetFullPath(dir);
            }
        }
        public static string temporaryCachePath => persistentDataPath;

        /// <summary>Opening an address is the device's part: it is written to the log.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit()
        {
            quitting?.Invoke();
            Engine.RequestQuit();
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                {
                    var raw = JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File));
                    // JSON numbers come back from the file as long or double. They are narrowed to
                    // int and float because GetInt and GetFloat test the stored type; SetFloat 2
                    // is saved as 2.0 and reloads as a float.
                    foreach (var kv in raw) values[kv.Key] = kv.Value is long l ? (int)l : kv.Value is double d ? (float)d : kv.Value;
                }
                return values;
            }
        }
        internal static void Reload() => values = null;

        /// <summary>
        /// Unity writes preferences on Save or on quit; here every set, delete and clear rewrites
        /// the whole file at once.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        /// <summary>Presses a key for the next frame (the host's "key" command).</summary>
        public static void PressKey(KeyCode key) => down.Add(key);
        internal static void EndFrame() => down.Clear();

        /// <summary>
        /// GetKey answers as GetKeyDown does, so a pressed key counts as held only for the frame it
        /// was pressed, while Unity keeps GetKey true until release. Key-up, mouse and touch input
        /// are never reported.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static bool multiTouchEnabled { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 at 320 dpi, whatever the host, where Unity reports the real
        /// display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;
        /// <summary>The camera tagged MainCamera, made in the active scene when there is none.</summary>
        public static Camera main
        {
            get
            {
                // Unity returns null when no camera is tagged MainCamera; this creates one
                // instead, so Camera.main is never null.
                var go = GameObject.FindWithTag("MainCamera");
                if (go == null) { go = new GameObject("Main Camera") { tag = "MainCamera" }; go.AddComponent<Camera>(); }
                return go.GetComponent<Camera>();
            }
        }
        /// <summary>
        /// No projection is done: screen and world points are the same, and a viewport point is the
        /// screen point divided by the fixed screen size, so (960, 540) gives (0.5, 0.5).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };
        class FieldsOnly : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                 .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), true)).Cast<System.Reflection.MemberInfo>().ToList();
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo m, MemberSerialization s)
            { var p = base.CreateProperty(m, s); p.Readable = p.Writable = true; return p; }
        }
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, settings);
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, settings);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException(string message) : base(message) { } }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>Plays nothing: it keeps the state it is asked to play.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string currentState { get; private set; }
        public float speed { get; set; } = 1f;
        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    /// <summary>Legacy animation: a played clip runs for one second of game time.</summary>
    public class Animation : Behaviour
    {
        string clip;
        float endTime;
        public bool isPlaying => clip != null && Time.time < endTime;
        public bool Play() => Play("default");
        public bool Play(string animation) { clip = animation; endTime = Time.time + 1f; return true; }
        public bool IsPlaying(string name) => clip == name && isPlaying;
        public void Stop() => clip = null;
        public void Stop(string name) { if (clip == name) clip = null; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        /// <summary>Text last put on the device's clipboard.</summary>
        public static string clipboardText { get; internal set; }

        /// <summary>
        /// The constructor arguments are ignored and no Java object exists. Fields live in a local
        /// dictionary, and Dispose releases nothing.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Dispose() { }

        public T Get<T>(string fieldName) => fields.TryGetValue(fieldName, out var v) ? (T)v : default;
        public void Set<T>(string fieldName, T value) => fields[fieldName] = value;
        public T GetStatic<T>(string fieldName) => (T)AndroidJava.Static(className, fieldName, typeof(T));
        public void CallStatic(string methodName, params object[] args) => AndroidJava.Call(this, className, methodName, args, typeof(void));
        public T CallStatic<T>(string methodName, params object[] args) => (T)AndroidJava.Call(this, className, methodName, args, typeof(T));
        public void Call(string methodName, params object[] args) => AndroidJava.Call(this, className, methodName, args, typeof(void));
        public T Call<T>(string methodName, params object[] args) => (T)AndroidJava.Call(this, className, methodName, args, typeof(T));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The few Java objects the game reaches: the current activity, its clipboard service and clip data.</summary>
    static class AndroidJava
    {
        internal static object Static(string className, string field, Type t) =>
            t == typeof(AndroidJavaObject) ? new AndroidJavaObject(className + "." + field) : (t.IsValueType ? Activator.CreateInstance(t) : null);

        /// <summary>
        /// For example, newPlainText(label, text) returns a ClipData object holding its last
        /// argument, and setPrimaryClip(clip) copies that text to clipboardText. A later getText or
        /// getPrimaryClip read as a string returns that text. Other calls give a new object named
        /// after the method, an empty string for strings, and the default for value types.
        /// </summary>
        internal static object Call(AndroidJavaObject self, string className, string method, object[] args, Type ret)
        {
            if (method == "newPlainText") { var clip = new AndroidJavaObject("android.content.ClipData"); clip.fields["text"] = args.LastOrDefault()?.ToString(); return clip; }
            if (method == "setPrimaryClip" && args.FirstOrDefault() is AndroidJavaObject c) AndroidJavaObject.clipboardText = c.Get<string>("text");
            if (ret == typeof(AndroidJavaObject)) return new AndroidJavaObject(method);
            if (ret == typeof(string)) return method == "getText" || method == "getPrimaryClip" ? AndroidJavaObject.clipboardText : "";
            return ret == typeof(void) || !ret.IsValueType ? null : Activator.CreateInstance(ret);
        }
    }
}
