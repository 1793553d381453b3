// Stand-in for Unity's assets and Resources (UnityEngine). Assets are read from the Resources folder of the build
// output (copied from src/Resources): text assets from .json/.txt/.csv/.bytes files, sprites as blank placeholders for
// the (empty) image files there. A prefab path with no file gives a blank placeholder prefab named after the path's
// last part that carries the MonoBehaviour of that name (and what its view file, if any, sets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Load answers each path and type once and caches the result, trying text files first, then
    /// image files, then a placeholder prefab; LoadAll walks a folder's files in ordinal order and
    /// sends each through Load.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        byte[] png;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Returns the bytes last given to LoadImage, or an empty array, rather than encoding the
        /// texture's pixels as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() => png ?? new byte[0];
        /// <summary>
        /// Keeps the bytes and always returns true, while Unity decodes them, resizes the texture
        /// and returns false on bad data.
        /// </summary>
        public bool LoadImage(byte[] data) { png = data; return true; }
        /// <summary>
        /// Apply and ReadPixels do nothing here; in Unity, Apply uploads pixel changes to the GPU
        /// and ReadPixels copies pixels from the active render target.
        /// </summary>
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        internal static Sprite Blank(string name)
        {
            var tex = new Texture2D(64, 64) { name = name };
            return new Sprite { texture = tex, rect = new Rect(0, 0, 64, 64), pivot = new Vector2(0.5f, 0.5f), name = name };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader, even for an unknown name, where Unity returns null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source.props) props[p.Key] = p.Value; }
        public void SetFloat(string n, float v) => props[n] = v;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0f;
        public void SetColor(string n, Color v) => props[n] = v;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : Color.white;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".csv", ".bytes", ".xml" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };

        /// <summary>The folder the assets are read from: Resources/ beside the build output.</summary>
        public static string root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var key = (path, type);
            if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
            var asset = LoadUncached(path, type);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        static Object LoadUncached(string path, Type type)
        {
            string file = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
            string name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var text = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null) return new TextAsset(File.ReadAllBytes(text)) { name = name };
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                if (!imageExtensions.Any(e => File.Exists(file + e))) return null;
                var sprite = Sprite.Blank(name);
                return type == typeof(Sprite) ? (Object)sprite : sprite.texture;
            }
            // Any GameObject path gives a placeholder prefab, so a prefab that does not exist
            // never yields null here, unlike Unity.
            if (type == typeof(GameObject)) return PlaceholderPrefab(path);
            if (type == typeof(Object)) return Load(path, typeof(GameObject));
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
            if (!Directory.Exists(dir)) return new Object[0];
            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
            var result = new List<Object>();
            foreach (var f in files)
            {
                var rel = Path.GetRelativePath(root, f);
                var assetPath = Path.ChangeExtension(rel, null).Replace(Path.DirectorySeparatorChar, '/');
                bool image = imageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant());
                if (type == typeof(Sprite) || type == typeof(Texture2D)) { if (image) result.Add(Load(assetPath, type)); }
                else if (type == typeof(TextAsset) || (type == typeof(Object) && !image)) { var t = Load(assetPath, typeof(TextAsset)); if (t != null) result.Add(t); }
                else if (type == typeof(Object)) result.Add(Load(assetPath, typeof(Sprite)));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Does nothing and returns nothing here; Unity frees assets no longer referenced and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static GameObject PlaceholderPrefab(string path)
        {
            string name = Path.GetFileName(path);
            string folder = Path.GetFileName(Path.GetDirectoryName(path) ?? "");
            var go = new GameObject(name, true) { isPlaceholder = true };
            var type = ScriptFor(name, folder);
            if (type != null) go.AddComponent(type);
            ApplyView(go, path);
            return go;
        }

        /// <summary>
        /// What a prefab or scene holds that its scripts do not set, from its view file (Resources path + ".view"):
        /// lines "child path: member = value" set a property or field of the child's first component that has it ("text",
        /// "maxValue", an enum by name) or its "active" flag; "child path: add = TypeName" puts that script on the child.
        /// </summary>
        internal static void ApplyView(GameObject go, string path)
        {
            string view = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar)) + ".view";
            foreach (var line in File.Exists(view) ? File.ReadAllLines(view) : new string[0])
            {
                int equals = line.IndexOf(" = "), colon = equals < 0 ? -1 : line.LastIndexOf(": ", equals);
                if (colon < 0) continue;
                var child = go.transform.Find(line.Substring(0, colon)).gameObject;
                string member = line.Substring(colon + 2, equals - colon - 2), value = line.Substring(equals + 3);
                if (member == "active") { child.SetActive(bool.Parse(value)); continue; }
                if (member == "add") { Engine.AddComponent(child, ScriptFor(value, ""), true); continue; }
                foreach (var c in child.GetComponents<Component>())
                {
                    var p = c.GetType().GetProperty(member);
                    var f = p == null ? c.GetType().GetField(member) : null;
                    var type = p != null ? p.PropertyType : f?.FieldType;
                    if (type == null) continue;
                    object v = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                    if (p != null) p.SetValue(c, v); else f.SetValue(c, v);
                    break;
                }
            }
        }

        static List<Type> monoBehaviourTypes;
        static int assemblyCount;

        /// <summary>The one MonoBehaviour named like the prefab; among several, the one whose namespace ends with the folder or its start (Match3hexa for Match3Hexagonal), else the global one.</summary>
        static Type ScriptFor(string name, string folder)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies.Length != assemblyCount) { monoBehaviourTypes = null; assemblyCount = assemblies.Length; }
            monoBehaviourTypes ??= assemblies.Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToList();
            var named = monoBehaviourTypes.Where(t => t.Name == name).ToList();
            if (named.Count <= 1) return named.FirstOrDefault();
            return named.FirstOrDefault(t => t.Namespace != null && folder.StartsWith(t.Namespace.Split('.').Last(), StringComparison.OrdinalIgnoreCase))
                ?? named.FirstOrDefault(t => t.Namespace == null);
        }
    }
}
