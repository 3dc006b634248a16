// Stand-in for Unity's platform side: Screen, Application, Resources, TextAsset, PlayerPrefs, JsonUtility, WWW,
// AndroidJavaClass (the device: prints each call), Social and SocialPlatforms.GameCenter.GameCenterPlatform
// (sign-in refuses). Files and settings as in the README: UNITY_DATA_PATH, UNITY_PERSISTENT_DATA_PATH,
// UNITY_WWW_ROOT.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    // What Engine.Reset puts back: the static state of these stand-ins (saved PlayerPrefs are read again from disk;
    // the settings Screen, Application.*Path and WWW.Root are kept).
    internal static class Peripherals
    {
        internal static void Reset()
        {
            EventSystems.EventSystem.current = null;
            RenderSettings.skybox = null;
            GUI.color = Color.white;
            PlayerPrefs.Forget();
            Advertisements.Advertisement.Reset();
            AdColony.OnVideoFinished = null;
            TapjoyUnity.Tapjoy.Reset();
            NendUnityPlugin.AD.Native.Utils.NendAdLogger.LogLevel = NendUnityPlugin.AD.Native.Utils.NendAdLogger.NendAdLogLevel.None;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here; in Unity Screen.width and Screen.height are read-only and report the
        /// actual screen.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        // The script multiplies a size in dp by this, so it is the density (pixels per dp).
        public static float dpi { get; set; } = 3f;
    }

    public static class Application
    {
        private static string dataPathValue;
        private static string persistentDataPathValue;

        public static int targetFrameRate { get; set; } = -1;

        // The folder holding Resources (Unity's Assets): UNITY_DATA_PATH, else the nearest src/ with a
        // Resources folder, looking up from the current folder and from the program's folder.
        public static string dataPath
        {
            get => dataPathValue ??= Environment.GetEnvironmentVariable("UNITY_DATA_PATH") is string env && env != ""
                ? env
                : FindDataPath(Directory.GetCurrentDirectory()) ?? FindDataPath(AppContext.BaseDirectory)
                    ?? Path.Combine(Directory.GetCurrentDirectory(), "src");
            // The setter exists only in this stub; Unity's Application.dataPath is read-only.
            set => dataPathValue = value;
        }

        // Where saved data goes: UNITY_PERSISTENT_DATA_PATH, else <temp>/gakeneko-data. Made if missing.
        public static string persistentDataPath
        {
            get
            {
                persistentDataPathValue ??= Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") is string env && env != ""
                    ? env
                    : Path.Combine(Path.GetTempPath(), "gakeneko-data");
                Directory.CreateDirectory(persistentDataPathValue);
                return persistentDataPathValue;
            }
            // The setter exists only in this stub; Unity's Application.persistentDataPath is
            // read-only.
            set => persistentDataPathValue = value;
        }

        private static string FindDataPath(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (dir.Name == "src" && Directory.Exists(Path.Combine(dir.FullName, "Resources")))
                {
                    return dir.FullName;
                }
                string src = Path.Combine(dir.FullName, "src");
                if (Directory.Exists(Path.Combine(src, "Resources")))
                {
                    return src;
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes" };
        private static readonly string[] TextureExtensions = { ".png", ".jpg" };

        // path has no extension, relative to <dataPath>/Resources; missing → null.
        public static Object Load(string path)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            foreach (var ext in TextExtensions)
            {
                if (File.Exists(basePath + ext))
                {
                    return new TextAsset(name, File.ReadAllBytes(basePath + ext));
                }
            }
            foreach (var ext in TextureExtensions)
            {
                if (File.Exists(basePath + ext))
                {
                    return LoadTexture(name, File.ReadAllBytes(basePath + ext));
                }
            }
            return null;
        }

        // Nothing is held, so nothing to unload.
        public static void UnloadUnusedAssets()
        {
        }

        private static Texture2D LoadTexture(string name, byte[] data)
        {
            // A PNG gives its size in its header (IHDR); other images are kept at 0 x 0.
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            // A JPG keeps a size of 0 x 0 here, where Unity gives the loaded image its real size.
            int width = png ? (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19] : 0;
            int height = png ? (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23] : 0;
            return new Texture2D(width, height) { name = name };
        }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.json, written on every change, read again when the path changes.
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        internal static void Forget() => values = null;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                    loadedFrom = file;
                }
                return values;
            }
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void SetString(string key, string value) => Set(key, JsonSerializer.SerializeToElement(value));

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;

        public static void SetInt(string key, int value) => Set(key, JsonSerializer.SerializeToElement(value));

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save() =>
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));

        private static void Set(string key, JsonElement value)
        {
            // Each set writes the file at once; Unity writes PlayerPrefs only on Save or when the
            // application quits.
            Values[key] = value;
            Save();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields, public fields are read, and public properties are read too, which
        /// Unity's JsonUtility does not do.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        // Null or empty text gives default(T); text that is not JSON for T throws ArgumentException.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            try
            {
                return JsonSerializer.Deserialize<T>(json, Options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    // A GET whose scheme and host are replaced by WWW.Root: a folder (the file under it), or an
    // http://127.0.0.1:port base (a real GET). Without a Root nothing is reached.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private static string rootValue;
        private static bool rootSet;

        private volatile bool done;
        private byte[] data = new byte[0];
        private string errorValue;

        public static string Root
        {
            get => rootSet ? rootValue : Environment.GetEnvironmentVariable("UNITY_WWW_ROOT");
            set
            {
                rootValue = value;
                rootSet = true;
            }
        }

        public WWW(string url)
        {
            this.url = url;
            string root = Root;
            if (string.IsNullOrEmpty(root))
            {
                Finish(null, "host unreachable");
            }
            else if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                Finish(null, "malformed URL");
            }
            else if (root.StartsWith("http://") || root.StartsWith("https://"))
            {
                string target = root.TrimEnd('/') + uri.PathAndQuery;
                Task.Run(() => Get(target));
            }
            else
            {
                string file = Path.Combine(root, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
                if (File.Exists(file))
                {
                    Finish(File.ReadAllBytes(file), null);
                }
                else
                {
                    Finish(null, "404 Not Found");
                }
            }
        }

        public string url { get; }

        public bool isDone => done;

        public string error => done ? errorValue : null;

        public byte[] bytes => done ? data : new byte[0];

        public string text => done ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : "";

        public override bool keepWaiting => !done;

        /// <summary>
        /// Does nothing, so a GET that is still running is not stopped; Unity's Dispose aborts the
        /// request.
        /// </summary>
        public void Dispose()
        {
        }

        private async Task Get(string target)
        {
            try
            {
                using var response = await Client.GetAsync(target);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private void Finish(byte[] body, string error)
        {
            data = body ?? new byte[0];
            errorValue = error;
            done = true;
        }
    }

    // The device side: every call is printed; a call that answers gives default(T).
    public class AndroidJavaClass : IDisposable
    {
        private readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        public void CallStatic(string methodName, params object[] args) =>
            Engine.Print("device: " + className + "." + methodName + "(" + string.Join(", ", args.Select(Format)) + ")");

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return default;
        }

        public void Dispose()
        {
        }

        private static string Format(object arg) => arg switch
        {
            null => "null",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => arg.ToString(),
        };
    }

    public static class Social
    {
        public static ILocalUser localUser { get; } = new RefusingLocalUser();

        // No score service: every report fails.
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Print("social: ReportScore(" + score + ", " + board + ") refused");
            callback?.Invoke(false);
        }

        private sealed class RefusingLocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Engine.Print("social: sign-in refused");
                callback?.Invoke(false);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        // There is no Game Center here: no banners to show.
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}
