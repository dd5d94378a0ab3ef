// Stand-in for Unity's assets and loading (Resources, AssetBundle, WWW, TextAsset, textures, sprites, the prefab builder); written from the game's calls, not from Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityStandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string textValue = "";
        internal byte[] bytesValue = new byte[0];

        internal TextAsset() { }

        public string text { get { return textValue; } }
    }

    public class Texture : Object
    {
        internal int w;
        internal int h;

        internal Texture() { }

        public int width { get { return w; } }

        public int height { get { return h; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
        }

        // There is no screen to read: the texture stays a flat mid grey.
        public void ReadPixels(Rect source, int destX, int destY) { }

        // A real baseline JPEG of the texture's size, flat mid grey (every block is DC 0, EOB).
        public byte[] EncodeToJPG(int quality)
        {
            // The quality argument is ignored, so every call gives the same bytes for the same
            // size; Unity's EncodeToJPG uses quality, from 1 to 100, to trade file size against
            // detail.
            List<byte> o = new List<byte>();
            Action<int[]> put = b => { foreach (int x in b) o.Add((byte)x); };
            put(new[] { 0xFF, 0xD8 });
            put(new[] { 0xFF, 0xDB, 0x00, 0x43, 0x00 });
            for (int i = 0; i < 64; i++) o.Add(1);
            put(new[] { 0xFF, 0xC0, 0x00, 0x0B, 0x08, h >> 8, h & 0xFF, w >> 8, w & 0xFF, 0x01, 0x01, 0x11, 0x00 });
            foreach (int table in new[] { 0x00, 0x10 })
            {
                put(new[] { 0xFF, 0xC4, 0x00, 0x14, table, 1 });
                for (int i = 0; i < 15; i++) o.Add(0);
                o.Add(0);
            }
            put(new[] { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00 });
            long bits = 2L * ((w + 7) / 8) * ((h + 7) / 8);
            for (long i = 0; i < bits / 8; i++) o.Add(0);
            if (bits % 8 != 0) o.Add((byte)(0xFF >> (int)(bits % 8)));
            put(new[] { 0xFF, 0xD9 });
            return o.ToArray();
        }

        // A blank texture; the size is read from a PNG header when there is one.
        internal static Texture2D FromBytes(byte[] b)
        {
            if (b != null && b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                int pw = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                int ph = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                if (pw > 0 && ph > 0) return new Texture2D(pw, ph);
            }
            // Any image that is not a PNG with a positive size in its header comes out 8 by 8,
            // whatever its real size; a JPEG is one such image. Unity decodes the image and
            // reports its true width and height.
            return new Texture2D(8, 8);
        }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D texture;
        Rect spriteRect;

        internal Sprite() { }

        /// <summary>
        /// The pivot argument is ignored and not stored, while Unity's sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.spriteRect = rect;
            s.objName = ReferenceEquals(texture, null) ? "" : texture.objName;
            return s;
        }

        public Rect rect { get { return spriteRect; } }
    }

    public struct WebCamDevice
    {
        string deviceName;

        internal WebCamDevice(string name) { deviceName = name; }

        public string name { get { return deviceName; } }
    }

    // A camera device that is there but shows nothing.
    public sealed class WebCamTexture : Texture
    {
        internal readonly string deviceName;
        internal bool playing;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            // The requested size is taken as the actual size, and requestedFPS is ignored; Unity
            // treats these values only as a request and may pick another mode the camera supports.
            w = requestedWidth;
            h = requestedHeight;
        }

        /// <summary>
        /// There is always exactly one device, with a fixed name, and a new array on each read;
        /// Unity lists the cameras actually present, which may be none.
        /// </summary>
        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice("Stand-in Camera") }; } }

        public void Play() { playing = true; }

        public void Stop() { playing = false; }

        public void Pause() { playing = false; }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public sealed class Mesh : Object
    {
        Color[] meshColors = new Color[0];

        // A blank mesh has no vertices.
        public int vertexCount { get { return 0; } }

        public Color[] colors { get { return meshColors; } set { meshColors = value; } }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        // A blank clip lasts no time.
        public float length { get { return 0f; } }
    }

    public class Motion : Object
    {
        internal Motion() { }
    }

    public sealed class AnimationClip : Motion
    {
        internal float clipLength;

        /// <summary>
        /// An AnimationClip made from an .anim file stays at length 0, because nothing here reads
        /// the clip's keys; only clips listed in a .controller file get a length. Unity reports the
        /// real duration of the clip.
        /// </summary>
        public float length { get { return clipLength; } }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] clips = new AnimationClip[0];

        internal RuntimeAnimatorController() { }

        public AnimationClip[] animationClips { get { return clips; } }
    }

    public static class Resources
    {
        static string indexedFolder;
        static Dictionary<string, string> index = new Dictionary<string, string>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Key(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }

        static void EnsureIndex()
        {
            string folder = Engine.ResourcesFolder;
            if (folder == indexedFolder) return;
            indexedFolder = folder;
            index = new Dictionary<string, string>();
            cache.Clear();
            if (folder == null || !Directory.Exists(folder)) return;
            List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string rel = Path.GetRelativePath(folder, f);
                string dir = Path.GetDirectoryName(rel);
                string key = Key(string.IsNullOrEmpty(dir) ? Path.GetFileNameWithoutExtension(rel) : Path.Combine(dir, Path.GetFileNameWithoutExtension(rel)));
                if (!index.ContainsKey(key)) index[key] = f;
            }
        }

        // Case-insensitive, as the game asks "prefab/Model/NetPost" for Prefab/Model/NetPost.prefab.
        public static Object Load(string path)
        {
            if (path == null) return null;
            EnsureIndex();
            string key = Key(path);
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached) return cached;
            string file;
            if (!index.TryGetValue(key, out file)) return null;
            Object asset = AssetFactory.Make(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), file);
            if (asset is GameObject) Debug.Log("Resources " + path);
            if (!ReferenceEquals(asset, null)) cache[key] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, and the operation is already finished when it is returned.
            // Unity runs this step asynchronously and frees assets that nothing references any
            // more.
            AsyncOperation op = new AsyncOperation();
            op.done = true;
            return op;
        }
    }

    // A bundle file is a zip: each entry is an asset named by its file name without extension.
    public sealed class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        AssetBundle() { }

        public Object mainAsset { get { return assets.Count > 0 ? assets[0] : null; } }

        public Object LoadAsset(string name)
        {
            if (name == null) return null;
            string wanted = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
            foreach (Object a in assets)
                if (string.Equals(a.objName, wanted, StringComparison.OrdinalIgnoreCase) && !a.destroyed) return a;
            return null;
        }

        public Object[] LoadAllAssets() { return assets.ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object a in assets) Runtime.DestroyAsset(a);
            destroyed = true;
        }

        // Null when the bytes are not a zip, as Unity gives null for data that is not a bundle.
        internal static AssetBundle FromBytes(byte[] bytes, string source)
        {
            if (bytes == null || bytes.Length < 4 || bytes[0] != 'P' || bytes[1] != 'K') return null;
            AssetBundle ab = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/") || e.Name.Length == 0) continue;
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        Object a = AssetFactory.Make(Path.GetFileNameWithoutExtension(e.Name), Path.GetExtension(e.Name), ms.ToArray(), source + ":" + e.FullName);
                        if (!ReferenceEquals(a, null)) ab.assets.Add(a);
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            ab.objName = Path.GetFileNameWithoutExtension(source ?? "");
            return ab;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    // http(s) through one HttpClient; file:// (any number of slashes) or a plain path from disk.
    // The frame loop waits for every request in flight at the start of each frame, and only then is it done.
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> inFlight = new List<WWW>();

        sealed class Result
        {
            public byte[] data = new byte[0];
            public string error;
        }

        readonly string url;
        readonly Task<Result> task;
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        bool done;
        byte[] data = new byte[0];
        string err;
        bool bundleMade;
        AssetBundle bundle;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url ?? "";
            string lower = this.url.ToLowerInvariant();
            if (lower.StartsWith("http://") || lower.StartsWith("https://"))
            {
                if (this.url.Contains("203.0.113.10"))
                {
                    Debug.LogError("WWW: the stand-in never calls 203.0.113.10 (" + this.url + ")");
                    task = Task.FromResult(new Result { error = "Cannot connect to destination host" });
                }
                else task = Task.Run(() => Fetch(this.url, form, cts.Token));
            }
            else task = Task.FromResult(ReadFile(this.url));
            inFlight.Add(this);
        }

        static async Task<Result> Fetch(string url, WWWForm form, CancellationToken token)
        {
            Result r = new Result();
            try
            {
                HttpResponseMessage resp;
                if (form == null) resp = await http.GetAsync(url, token).ConfigureAwait(false);
                else resp = await http.PostAsync(url, new FormUrlEncodedContent(form.fields), token).ConfigureAwait(false);
                using (resp)
                {
                    r.data = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                r.error = e.Message;
            }
            return r;
        }

        static Result ReadFile(string url)
        {
            string path = url;
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string rest = path.Substring(5).TrimStart('/');
                path = rest.Length > 1 && rest[1] == ':' ? rest : "/" + rest;
            }
            Result r = new Result();
            try { r.data = File.ReadAllBytes(path); }
            catch (Exception) { r.error = "Couldn't open file " + path; }
            return r;
        }

        internal static void WaitInFlight()
        {
            if (inFlight.Count == 0) return;
            DateTime deadline = DateTime.UtcNow.AddSeconds(31);
            foreach (WWW w in inFlight.ToArray())
            {
                TimeSpan left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) break;
                try { w.task.Wait(left); } catch (Exception) { }
            }
            foreach (WWW w in inFlight.ToArray())
            {
                if (!w.task.IsCompleted) continue;
                inFlight.Remove(w);
                Result r = w.task.IsCompletedSuccessfully ? w.task.Result : new Result { error = "Request failed" };
                w.data = r.data ?? new byte[0];
                w.err = r.error;
                w.done = true;
            }
        }

        public bool isDone { get { return done; } }

        public string error { get { return done ? err : null; } }

        public byte[] bytes { get { return data; } }

        public string text { get { return AssetFactory.Decode(data); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleMade)
                {
                    bundleMade = true;
                    bundle = AssetBundle.FromBytes(data, url);
                }
                return bundle;
            }
        }

        public Texture2D texture { get { return Texture2D.FromBytes(data); } }

        public void Dispose()
        {
            // Only a request that is still running is cancelled, and the object stays in the
            // in-flight list until the next frame's wait picks it up. Unity's Dispose also
            // releases the request's resources at once.
            if (!done) cts.Cancel();
        }
    }
}

namespace UnityStandIn
{
    using UnityEngine;
    using Object = UnityEngine.Object;

    // The kind of an asset comes from its file extension, for Resources and for bundle entries.
    internal static class AssetFactory
    {
        static readonly string[] TextExts = { ".txt", ".bytes", ".json", ".xml", ".csv" };
        static readonly string[] ImageExts = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif" };
        static readonly string[] AudioExts = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        internal static string Decode(byte[] b)
        {
            if (b == null) return "";
            int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, start, b.Length - start);
        }

        internal static Object Make(string name, string ext, byte[] bytes, string source)
        {
            ext = (ext ?? "").ToLowerInvariant();
            Object a;
            if (Array.IndexOf(TextExts, ext) >= 0)
            {
                TextAsset t = new TextAsset();
                t.bytesValue = bytes;
                t.textValue = Decode(bytes);
                a = t;
            }
            else if (ext == ".prefab") a = PrefabBuilder.Build(name, Decode(bytes), true, source);
            else if (Array.IndexOf(ImageExts, ext) >= 0) a = Texture2D.FromBytes(bytes);
            else if (Array.IndexOf(AudioExts, ext) >= 0) a = new AudioClip();
            else if (ext == ".controller" || ext == ".overridecontroller") a = Controller(Decode(bytes));
            else if (ext == ".mat") a = new Material();
            else if (ext == ".anim") a = new AnimationClip();
            else return null;
            a.objName = name;
            a.isAsset = true;
            return a;
        }

        // A .controller file may list its clips, one "ClipName length" a line; a blank file has none.
        static RuntimeAnimatorController Controller(string text)
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController();
            List<AnimationClip> clips = new List<AnimationClip>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                AnimationClip clip = new AnimationClip();
                clip.objName = parts[0];
                clip.isAsset = true;
                float len;
                if (parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out len)) clip.clipLength = len;
                clips.Add(clip);
            }
            c.clips = clips.ToArray();
            return c;
        }

        internal static Object Blank(Type t, string name)
        {
            Object a = null;
            if (t == typeof(Sprite)) a = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f));
            else if (t == typeof(Texture2D) || t == typeof(Texture)) a = new Texture2D(8, 8);
            else if (t == typeof(AudioClip)) a = new AudioClip();
            else if (t == typeof(Material)) a = new Material();
            else if (t == typeof(Mesh)) a = new Mesh();
            else if (t == typeof(RuntimeAnimatorController)) a = new RuntimeAnimatorController();
            else if (t == typeof(AnimationClip)) a = new AnimationClip();
            else if (t == typeof(TextAsset)) a = new TextAsset();
            if (!ReferenceEquals(a, null)) a.objName = name;
            return a;
        }
    }

    // The .prefab text format: one component a line, "TypeName field=value ...", "@inactive" for an
    // inactive root; then null Unity-object fields get placeholders. "field.event=Method" binds the
    // event of the object in that field (a slider's onValueChanged) to a method of the line's component.
    internal static class PrefabBuilder
    {
        sealed class Pending
        {
            public readonly Dictionary<string, int> counts = new Dictionary<string, int>();
            public readonly HashSet<string> off = new HashSet<string>();
            public readonly HashSet<string> none = new HashSet<string>();
            public readonly List<string[]> binds = new List<string[]>();
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static bool loadedReferences;

        internal static GameObject Build(string name, string text, bool asset, string source)
        {
            GameObject root = new GameObject(name, asset);
            List<Component> built = new List<Component>();
            Dictionary<Component, Pending> pending = new Dictionary<Component, Pending>(ReferenceEqualityComparer.Instance);
            bool inactive = false;
            int lineNo = 0;
            foreach (string raw in (text ?? "").Split('\n'))
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "@inactive") { inactive = true; continue; }
                List<string> tokens = Tokenize(line);
                Type t = ResolveType(tokens[0]);
                string where = (source ?? name) + ":" + lineNo;
                if (t == null || t.IsAbstract)
                {
                    Debug.LogError("Prefab " + where + ": no component type '" + tokens[0] + "'");
                    continue;
                }
                Component c = typeof(Transform).IsAssignableFrom(t) ? root.tr : Runtime.CreateComponent(root, t);
                if (!(c is Transform)) built.Add(c);
                Pending p = new Pending();
                pending[c] = p;
                for (int i = 1; i < tokens.Count; i++)
                {
                    int eq = tokens[i].IndexOf('=');
                    if (eq <= 0)
                    {
                        Debug.LogError("Prefab " + where + ": expected field=value, got '" + tokens[i] + "'");
                        continue;
                    }
                    SetMember(c, tokens[i].Substring(0, eq), tokens[i].Substring(eq + 1), p, where);
                }
            }
            for (int i = 0; i < built.Count; i++)
            {
                Pending p;
                pending.TryGetValue(built[i], out p);
                Fill(built[i], built, p);
            }
            foreach (KeyValuePair<Component, Pending> pair in pending)
                foreach (string[] bind in pair.Value.binds) Bind(pair.Key, bind);
            root.activeSelfField = !inactive;
            if (!asset)
            {
                Runtime.roots.Add(root);
                if (root.activeInHierarchy) Runtime.Activate(root);
            }
            return root;
        }

        static List<string> Tokenize(string line)
        {
            List<string> tokens = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (c == '\\' && quoted && i + 1 < line.Length) { cur.Append(line[++i]); continue; }
                if (!quoted && char.IsWhiteSpace(c))
                {
                    if (any || cur.Length > 0) tokens.Add(cur.ToString());
                    cur.Clear();
                    any = false;
                    continue;
                }
                cur.Append(c);
            }
            if (any || cur.Length > 0) tokens.Add(cur.ToString());
            return tokens;
        }

        static bool IsEngineObject(Type t) { return typeof(Object).IsAssignableFrom(t); }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static void SetMember(Component c, string key, string value, Pending p, string where)
        {
            int dot = key.IndexOf('.');
            if (dot > 0)
            {
                p.binds.Add(new[] { key.Substring(0, dot), key.Substring(dot + 1), value, where });
                return;
            }
            FieldInfo f = c.GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo prop = f == null ? c.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance) : null;
            Type mt = f != null ? f.FieldType : prop != null && prop.CanWrite ? prop.PropertyType : null;
            if (mt == null)
            {
                Debug.LogError("Prefab " + where + ": " + c.GetType().Name + " has no public field '" + key + "'");
                return;
            }
            try
            {
                Type elem = ElementType(mt);
                if (IsEngineObject(mt))
                {
                    if ((value != "off" && value != "null") || f == null) throw new FormatException("only 'off' or 'null' is allowed");
                    (value == "off" ? p.off : p.none).Add(key);
                    return;
                }
                if (elem != null && IsEngineObject(elem))
                {
                    p.counts[key] = int.Parse(value, CultureInfo.InvariantCulture);
                    return;
                }
                object v;
                if (mt == typeof(string)) v = value;
                else if (mt.IsEnum) v = Enum.Parse(mt, value, true);
                else if (mt == typeof(bool)) v = value == "1" || bool.Parse(value);
                else v = Convert.ChangeType(value, mt, CultureInfo.InvariantCulture);
                if (f != null) f.SetValue(c, v); else prop.SetValue(c, v);
            }
            catch (Exception e)
            {
                Debug.LogError("Prefab " + where + ": can't set " + c.GetType().Name + "." + key + " = " + value + " (" + e.Message + ")");
            }
        }

        static void Bind(Component c, string[] bind)
        {
            FieldInfo f = c.GetType().GetField(bind[0], BindingFlags.Public | BindingFlags.Instance);
            object holder = f == null ? null : f.GetValue(c);
            PropertyInfo e = holder == null ? null : holder.GetType().GetProperty(bind[1], BindingFlags.Public | BindingFlags.Instance);
            MethodInfo m = c.GetType().GetMethod(bind[2], BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            UnityEngine.Events.UnityEvent ev = e == null ? null : e.GetValue(holder) as UnityEngine.Events.UnityEvent;
            if (ev == null || m == null) Debug.LogError("Prefab " + bind[3] + ": can't bind " + bind[0] + "." + bind[1] + " to " + c.GetType().Name + "." + bind[2]);
            else ev.persistent.Add(new KeyValuePair<Object, MethodInfo>(c, m));
        }

        // Unity-object fields still null get placeholders; strings, arrays/lists of serialisable
        // elements and AnimationCurves still null get Unity's deserialised defaults ("", empty, empty).
        static void Fill(Component c, List<Component> built, Pending p)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly || f.GetValue(c) != null || (p != null && p.none.Contains(f.Name))) continue;
                Type ft = f.FieldType;
                Type elem = ElementType(ft);
                if (IsEngineObject(ft))
                {
                    bool off = p != null && p.off.Contains(f.Name);
                    f.SetValue(c, Placeholder(c.go, built, ft, f.Name, off, !off));
                }
                else if (elem != null && (IsEngineObject(elem) || IsSerialisable(elem)))
                {
                    int n = 0;
                    if (p != null && IsEngineObject(elem)) p.counts.TryGetValue(f.Name, out n);
                    IList list = ft.IsArray ? (IList)Array.CreateInstance(elem, n) : (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < n; i++)
                    {
                        object e = Placeholder(c.go, built, elem, f.Name + i, false, false);
                        if (ft.IsArray) list[i] = e; else list.Add(e);
                    }
                    f.SetValue(c, list);
                }
                else if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve());
            }
        }

        static bool IsSerialisable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object Placeholder(GameObject owner, List<Component> built, Type t, string name, bool off, bool reuse)
        {
            bool isGo = t == typeof(GameObject);
            bool isTransform = typeof(Transform).IsAssignableFrom(t);
            if (!isGo && !isTransform && typeof(Component).IsAssignableFrom(t))
            {
                // A listed component, or a game script already in the tree, is shared; an engine
                // component (InputField, Image, ...) gets one placeholder per field.
                if (reuse)
                    foreach (Component b in built)
                        if (t.IsInstanceOfType(b) && (b.go == built[0].go || t.Assembly != typeof(Component).Assembly)) return b;
                if (t.IsAbstract) return null;
            }
            else if (!isGo && !isTransform) return AssetFactory.Blank(t, name);

            GameObject child = new GameObject(name, owner.isAsset);
            child.tr.parentField = owner.tr;
            owner.tr.children.Add(child.tr);
            child.activeSelfField = !off;
            if (isGo) return child;
            if (isTransform) return child.tr;
            Component nc = Runtime.CreateComponent(child, t);
            built.Add(nc);
            return nc;
        }

        // By name (or full name) among the component types of every loaded assembly that uses the engine.
        internal static Type ResolveType(string name)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            t = Search(name);
            if (t == null && !loadedReferences)
            {
                loadedReferences = true;
                LoadReferences();
                t = Search(name);
            }
            if (t != null) typeCache[name] = t;
            return t;
        }

        static Type Search(string name)
        {
            Type found = null;
            Assembly engine = typeof(Component).Assembly;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                bool uses = a == engine;
                if (!uses)
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        if (r.Name == "UnityEngine") { uses = true; break; }
                if (!uses) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type x in types)
                {
                    if (x == null || !typeof(Component).IsAssignableFrom(x)) continue;
                    if (x.FullName == name) return x;
                    if (x.Name == name && found == null) found = x;
                }
            }
            return found;
        }

        static void LoadReferences()
        {
            HashSet<string> seen = new HashSet<string>();
            Action<Assembly> walk = null;
            walk = a =>
            {
                if (a == null) return;
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
                    if (!seen.Add(r.Name)) continue;
                    try { walk(Assembly.Load(r)); } catch (Exception) { }
                }
            };
            walk(Assembly.GetEntryAssembly());
            foreach (string n in new[] { "Game", "Plugins", "DOTween" })
            {
                if (seen.Contains(n)) continue;
                try { Assembly.Load(new AssemblyName(n)); } catch (Exception) { }
            }
        }
    }
}
