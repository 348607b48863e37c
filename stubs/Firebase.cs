// Stand-in for the Firebase Realtime Database (Firebase, Firebase.Database, Firebase.Unity.Editor):
// a small working replacement whose database is a JSON file, named by the setting
// FIREBASE_DATABASE_URL (a path or file:// URL), which becomes Options.DatabaseUrl. Without a
// readable file, GetValueAsync faults and ValueChanged carries a DatabaseError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public class AppOptions
    {
        public string DatabaseUrl;
    }

    public class FirebaseApp
    {
        internal static FirebaseApp instance;
        internal string databaseUrl;
        public AppOptions Options;

        public static FirebaseApp DefaultInstance
        {
            get { return instance ?? (instance = new FirebaseApp { Options = new AppOptions { DatabaseUrl = Environment.GetEnvironmentVariable("FIREBASE_DATABASE_URL") } }); }
        }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            // Gives Available at once without checking anything, unlike Firebase, which first
            // checks the device's required services and may report another status.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
        {
            app.databaseUrl = url;
        }
    }
}

namespace Firebase.Database
{
    public class DatabaseError
    {
    }

    public class DataSnapshot
    {
        public object Value;
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public DataSnapshot Snapshot;
        public DatabaseError DatabaseError;
    }

    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance
        {
            get { return new FirebaseDatabase(); }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(new[] { path });
        }
    }

    public class DatabaseReference
    {
        readonly string[] path;

        internal DatabaseReference(string[] path)
        {
            this.path = path;
        }

        public DatabaseReference Child(string name)
        {
            return new DatabaseReference(path.Append(name).ToArray());
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                return Task.FromResult(new DataSnapshot { Value = Read(File.ReadAllText(DatabaseFile())) });
            }
            catch (Exception ex)
            {
                return Task.FromException<DataSnapshot>(ex);
            }
        }

        /// <summary>
        /// Raised with the current value when subscribed, then at the frame after each change of
        /// the file.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                string last = null;
                Action check = () =>
                {
                    string text;
                    try
                    {
                        text = File.ReadAllText(DatabaseFile());
                    }
                    catch (Exception)
                    {
                        text = string.Empty;
                        if (last == null)
                        {
                            value(this, new ValueChangedEventArgs { DatabaseError = new DatabaseError() });
                        }
                    }
                    if (text.Length > 0 && text != last)
                    {
                        value(this, new ValueChangedEventArgs { Snapshot = new DataSnapshot { Value = Read(text) } });
                    }
                    last = text;
                };
                check();
                Engine.Post(() => Engine.frameHooks.Add(check));
            }
            // Removing a handler does nothing here, so its check keeps running every frame until
            // Engine.Launch clears frameHooks, unlike Firebase, which stops calling a removed
            // handler.
            remove
            {
            }
        }

        static string DatabaseFile()
        {
            // The file comes only from the URL given to SetEditorDatabaseUrl, not from
            // Options.DatabaseUrl, and an http or https URL throws below, unlike Firebase, which
            // connects to that server.
            string url = FirebaseApp.DefaultInstance.databaseUrl ?? string.Empty;
            if (url.StartsWith("file://"))
            {
                return new Uri(url).LocalPath;
            }
            if (url.Contains("://"))
            {
                throw new IOException("Only a local database file can be read: " + url);
            }
            return url;
        }

        object Read(string json)
        {
            JsonElement node = JsonDocument.Parse(json).RootElement;
            foreach (string key in path)
            {
                if (node.ValueKind != JsonValueKind.Object || !node.TryGetProperty(key, out node))
                {
                    return null;
                }
            }
            return Convert(node);
        }

        static object Convert(JsonElement node)
        {
            switch (node.ValueKind)
            {
                case JsonValueKind.Object:
                    return node.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array:
                    return node.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return node.GetString();
                case JsonValueKind.Number:
                    return node.TryGetInt64(out long n) ? n : (object)node.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return node.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
