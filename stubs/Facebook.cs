// Stand-in for the Facebook SDK (Facebook.Unity and Facebook.MiniJSON), the sign-in service. The
// person signed in comes from the environment setting FACEBOOK_USER, a JSON object with id, name and
// email; without it a login is cancelled. Callbacks answer at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Fakes Facebook sign-in and Graph queries around one shared static user:
    /// LogInWithReadPermissions fills it from the setting through MiniJSON, IsLoggedIn and API read
    /// it, and LogOut clears it. Every result is a single Result object whose RawResult holds JSON
    /// written by System.Text.Json.
    /// </summary>
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string RawResult { get; }
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IShareResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string RawResult { get; set; } = string.Empty;
        public string Error { get; set; }
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        static Dictionary<string, object> user;

        public static bool IsLoggedIn { get { return user != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string setting = Environment.GetEnvironmentVariable("FACEBOOK_USER");
            user = string.IsNullOrEmpty(setting) ? null : MiniJSON.Json.Deserialize(setting) as Dictionary<string, object>;
            var result = user == null
                ? new Result { Cancelled = true }
                : new Result { RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { { "user_id", user["id"] }, { "granted_permissions", permissions } }) };
            callback?.Invoke(result);
        }

        public static void LogOut() { user = null; }

        /// <summary>Answers "me?fields=..." with those fields of the signed-in person.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            var result = new Result();
            if (user == null || !query.StartsWith("me"))
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else
            {
                int at = query.IndexOf("fields=");
                string[] fields = at < 0 ? new[] { "id", "name" } : query.Substring(at + 7).Split(',');
                result.RawResult = JsonSerializer.Serialize(fields.Where(user.ContainsKey).ToDictionary(f => f, f => user[f]));
            }
            callback?.Invoke(result);
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Console.WriteLine("facebook app request: " + message);
            callback?.Invoke(new Result { RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { { "request", DateTime.UtcNow.Ticks.ToString() }, { "title", title } }) });
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects to Dictionary&lt;string, object&gt;, arrays to List&lt;object&gt;, numbers to long or double.</summary>
        public static object Deserialize(string json)
        {
            // A null string makes JsonDocument.Parse throw here, while MiniJSON's Deserialize
            // returns null for it.
            using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
