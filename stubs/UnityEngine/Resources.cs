// Stand-in for the Unity 4 engine: Resources read from the folders the host names (text files give
// TextAssets, audio files AudioClips, font files Fonts, JSON fills a ScriptableObject's public
// fields, prefabs are those the host registered), the yield instructions, and WWW over file:// and
// http:// URLs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".fnt", ".html", ".htm", ".yaml" };
        static readonly string[] AudioExtensions = { ".ogg", ".wav", ".mp3", ".aif", ".aiff" };
        static readonly string[] FontExtensions = { ".ttf", ".otf", ".dfont" };
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// The path names the asset without its file's extension, as the engine has it; an asset
        /// that is not of the type asked for gives null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            Object asset = Host.LoadPrefab(path);
            if (asset == null)
            {
                var key = path + "|" + (typeof(ScriptableObject).IsAssignableFrom(type) ? type.FullName : string.Empty);
                if (!_loaded.TryGetValue(key, out asset))
                {
                    asset = Read(path, type);
                    if (asset != null)
                        _loaded[key] = asset;
                }
            }
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<string, Object>>(_loaded))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                    _loaded.Remove(pair.Key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unity unloads unused assets in the background, and the operation it returns finishes
            // later. This stub frees nothing, and the operation it returns is already done.
            return new AsyncOperation();
        }

        internal static void Reset()
        {
            _loaded.Clear();
        }

        static Object Read(string path, Type type)
        {
            foreach (var folder in Host.resourceFolders)
            {
                var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? string.Empty);
                if (!Directory.Exists(dir))
                    continue;
                foreach (var file in Directory.GetFiles(dir))
                {
                    if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path))
                        continue;
                    var ext = Path.GetExtension(file).ToLowerInvariant();
                    Object asset = null;
                    if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type))
                    {
                        // Unity loads a ScriptableObject from its own asset file. This stub
                        // instead builds one from a JSON file of the same name and sets the public
                        // fields whose names match the JSON keys.
                        asset = ScriptableObject.CreateInstance(type);
                        Fill(asset, JsonDocument.Parse(File.ReadAllText(file)).RootElement);
                    }
                    else if (Array.IndexOf(TextExtensions, ext) >= 0)
                        asset = new TextAsset { text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
                    else if (Array.IndexOf(AudioExtensions, ext) >= 0)
                        asset = new AudioClip();
                    else if (Array.IndexOf(FontExtensions, ext) >= 0)
                        asset = new Font();
                    if (asset == null)
                        continue;
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }

        static void Fill(object target, JsonElement data)
        {
            foreach (var p in data.EnumerateObject())
            {
                var field = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (field != null)
                    field.SetValue(target, Convert(p.Value, field.FieldType));
            }
        }

        static object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return v.GetString();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsPrimitive)
                return System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                var array = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                var i = 0;
                foreach (var item in v.EnumerateArray())
                    array.SetValue(Convert(item, t.GetElementType()), i++);
                return array;
            }
            var o = Activator.CreateInstance(t, true);
            Fill(o, v);
            return o;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Nothing here loads in the background, so an operation is done when made.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }

    /// <summary>
    /// A file:// URL is read at once (a query is not part of the file name); http:// is fetched in
    /// the background.
    /// </summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient _client = new HttpClient();
        readonly Task<byte[]> _fetch;
        byte[] _bytes;
        string _error;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                var path = url.Substring("file://".Length);
                var query = path.IndexOf('?');
                if (query >= 0)
                    path = path.Substring(0, query);
                path = Uri.UnescapeDataString(path);
                while (path.StartsWith("//"))
                    path = path.Substring(1);
                if (File.Exists(path))
                    _bytes = File.ReadAllBytes(path);
                else
                    _error = "Couldn't open file " + path;
            }
            else
            {
                _fetch = _client.GetByteArrayAsync(url);
            }
        }

        public string url { get; private set; }

        public bool isDone { get { return _fetch == null || _fetch.IsCompleted; } }

        public string error
        {
            get
            {
                if (_fetch != null && _fetch.IsCompleted && _fetch.Status != TaskStatus.RanToCompletion)
                    return _fetch.Exception == null ? "Request canceled" : _fetch.Exception.GetBaseException().Message;
                return _error;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (_fetch != null)
                    return _fetch.Status == TaskStatus.RanToCompletion ? _fetch.Result : new byte[0];
                return _bytes ?? new byte[0];
            }
        }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>
        /// Nothing is drawn, so nothing is decoded: the texture has the size a PNG header gives, or
        /// 1x1.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G')
                    return new Texture2D(1, 1);
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }

        public void Dispose()
        {
        }
    }
}
