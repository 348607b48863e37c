// Stand-in for Unity's platform side (UnityEngine, UnityEngine.Networking): Application,
// PlayerPrefs kept in a file under persistentDataPath, WWW on local files, UnityWebRequest
// through HttpClient (which follows http_proxy), and the Android helper class, a device and
// sign-in stand-in that prints each call and returns empty values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer,
        OSXPlayer
    }

    public enum SystemLanguage
    {
        English,
        Vietnamese
    }

    public enum ThreadPriority
    {
        Low,
        Normal
    }

    public static class Application
    {
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

        public static RuntimePlatform platform
        {
            // Always Android, whatever the host runs on, unlike Unity, which reports the running
            // platform; systemLanguage is likewise always English.
            get { return RuntimePlatform.Android; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        /// <summary>
        /// The folder named by the setting PERSISTENT_DATA_PATH, else "persistent" in the current
        /// folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            // Only prints and sets Engine.quit for the host to read, unlike Unity, whose player
            // closes.
            Engine.quit = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, string[]> pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                        {
                            string v = pair.Value[1];
                            values[pair.Key] = pair.Value[0] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
                                : pair.Value[0] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Dictionary<string, string[]> saved = Values.ToDictionary(p => p.Key, p => new[] { p.Value is int ? "int" : p.Value is float ? "float" : "string", Convert.ToString(p.Value, CultureInfo.InvariantCulture) });
            // Each Set rewrites the whole file at once, unlike Unity, which writes PlayerPrefs to
            // disk only on PlayerPrefs.Save or when the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    /// <summary>
    /// Reads a local path or file:// URL at once.
    /// </summary>
    public class WWW
    {
        public byte[] bytes;

        public WWW(string url)
        {
            // The whole file is read in the constructor and an http URL fails here, unlike Unity's
            // WWW, which downloads any URL in the background.
            bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
        }

        public bool isDone
        {
            get { return true; }
        }
    }

    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            // No Java code runs: a string result is always empty and any other type gets its
            // default.
            return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    /// <summary>
    /// A real HTTP GET, done when sent; the coroutine that waits on it goes on at the next frame.
    /// </summary>
    public class UnityWebRequest
    {
        public string url;
        public bool isNetworkError;
        public bool isHttpError;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest { url = url };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new WebProxy(proxy) };
            try
            {
                using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    isHttpError = !response.IsSuccessStatusCode;
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (Exception)
            {
                isNetworkError = true;
            }
            // The request has already finished when this returns, because the caller is blocked
            // until the response arrives or the ten-second timeout passes, unlike Unity, whose
            // request runs in the background.
            return new UnityWebRequestAsyncOperation { isDone = true, progress = 1 };
        }

        public void Dispose()
        {
            downloadHandler = null;
        }
    }
}
