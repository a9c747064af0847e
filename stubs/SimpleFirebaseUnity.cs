// Stand-in for SimpleFirebaseUnity and the game's Firebase server: an in-memory JSON tree for each
// host name, for the life of the process. Writes land at once and each writes one line,
// "firebase VERB PATH JSON", as a server's log would; every event fires on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using UnityEngine;
using Json = Facebook.MiniJSON.Json;

namespace SimpleFirebaseUnity
{
    /// <summary>
    /// Every Firebase handle shares the static servers map. FullKey joins the parents' keys into a
    /// slash path, and Node walks or builds nested dictionaries along that path. Write logs each
    /// value and round-trips it through JSON, so the stored data holds MiniJSON types. Fire then
    /// queues the success handler for the next Update of FirebaseEvents.
    /// </summary>
    public class FirebaseError : Exception
    {
        public HttpStatusCode Status { get; }
    }

    public class DataSnapshot
    {
        readonly object value;

        internal DataSnapshot(object value) { this.value = value; RawJson = JsonSerializer.Serialize(value); }

        public string RawJson { get; }
        public T Value<T>() { return value is T t ? t : value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T)); }
    }

    public class FirebaseParam
    {
        internal string orderBy;
        internal double? startAt, endAt;
        internal int? limitToLast;

        public static FirebaseParam Empty { get { return new FirebaseParam(); } }

        public FirebaseParam OrderByChild(string key) { orderBy = key; return this; }
        public FirebaseParam StartAt(double value) { startAt = value; return this; }
        public FirebaseParam EndAt(double value) { endAt = value; return this; }
        public FirebaseParam LimitToLast(int count) { limitToLast = count; return this; }
    }

    /// <summary>Fires the events queued before this frame.</summary>
    class FirebaseEvents : MonoBehaviour
    {
        internal static readonly List<Action> queue = new List<Action>();
        static FirebaseEvents driver;

        internal static void Later(Action action)
        {
            if (!driver)
            {
                driver = new GameObject("~Firebase").AddComponent<FirebaseEvents>();
                DontDestroyOnLoad(driver);
            }
            queue.Add(action);
        }

        void Update()
        {
            Action[] due = queue.ToArray();
            queue.Clear();
            foreach (Action action in due) action();
        }
    }

    public class Firebase
    {
        static readonly Dictionary<string, Dictionary<string, object>> servers = new Dictionary<string, Dictionary<string, object>>();
        static long lastPushTime;
        static int pushCount;

        readonly string host;
        readonly Firebase parent;

        public Action<Firebase, DataSnapshot> OnGetSuccess, OnSetSuccess, OnUpdateSuccess, OnPushSuccess, OnDeleteSuccess;
        /// <summary>
        /// No Failed handler is ever called in this stub, whereas SimpleFirebaseUnity calls them
        /// when a request fails.
        /// </summary>
        public Action<Firebase, FirebaseError> OnGetFailed, OnSetFailed, OnUpdateFailed, OnPushFailed, OnDeleteFailed;

        Firebase(string host, Firebase parent, string key)
        {
            this.host = host;
            this.parent = parent;
            Key = key;
            if (!servers.ContainsKey(host)) servers[host] = new Dictionary<string, object>();
        }

        public string Key { get; }
        public string FullKey { get { return parent == null ? Key : (parent.FullKey.Length > 0 ? parent.FullKey + "/" : "") + Key; } }

        /// <summary>
        /// The credential is ignored here, whereas SimpleFirebaseUnity sends it as auth with each
        /// request.
        /// </summary>
        public static Firebase CreateNew(string host, string credential = "") { return new Firebase(host.TrimEnd('/'), null, string.Empty); }

        /// <summary>With inheritCallbacks, the child fires its parent's handlers.</summary>
        public Firebase Child(string key, bool inheritCallbacks = false)
        {
            var child = new Firebase(host, this, key);
            if (inheritCallbacks)
            {
                child.OnGetSuccess = OnGetSuccess; child.OnGetFailed = OnGetFailed;
                child.OnSetSuccess = OnSetSuccess; child.OnSetFailed = OnSetFailed;
                child.OnUpdateSuccess = OnUpdateSuccess; child.OnUpdateFailed = OnUpdateFailed;
                child.OnPushSuccess = OnPushSuccess; child.OnPushFailed = OnPushFailed;
                child.OnDeleteSuccess = OnDeleteSuccess; child.OnDeleteFailed = OnDeleteFailed;
            }
            return child;
        }

        Dictionary<string, object> Node(bool create)
        {
            Dictionary<string, object> node = servers[host];
            foreach (string part in FullKey.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!(node.TryGetValue(part, out object next) && next is Dictionary<string, object> child))
                {
                    if (!create) return null;
                    node[part] = child = new Dictionary<string, object>();
                }
                node = child;
            }
            return node;
        }

        object Write(string verb, object value)
        {
            string json = JsonSerializer.Serialize(value);
            Console.WriteLine("firebase " + verb + " /" + FullKey + " " + json);
            return Json.Deserialize(json);
        }

        void Fire(Action<Firebase, DataSnapshot> handler, object value)
        {
            var snapshot = new DataSnapshot(value);
            FirebaseEvents.Later(() => handler?.Invoke(this, snapshot));
        }

        public void UpdateValue(Dictionary<string, object> values)
        {
            var data = (Dictionary<string, object>)Write("PATCH", values);
            Dictionary<string, object> node = Node(true);
            foreach (var pair in data) node[pair.Key] = pair.Value;
            Fire(OnUpdateSuccess, data);
        }

        /// <summary>Adds the value under a new key that sorts after every earlier one.</summary>
        public void Push(Dictionary<string, object> value)
        {
            long now = DateTimeToTimeStamp(DateTime.UtcNow);
            pushCount = now == lastPushTime ? pushCount + 1 : 0;
            lastPushTime = now;
            // The key is a dash, 13 digits of milliseconds and a 4-digit counter; for example, a
            // time of 1000 gives -00000000010000000. Firebase instead makes 20-character push IDs,
            // but both kinds sort in the order they were made.
            string key = "-" + now.ToString("D13") + pushCount.ToString("D4");
            object data = Write("POST", value);
            Node(true)[key] = data;
            Fire(OnPushSuccess, new Dictionary<string, object> { { "name", key } });
        }

        /// <summary>Writes the time now, in ms since 1970 UTC, under the key.</summary>
        public void SetTimeStamp(string key)
        {
            // The time here is this machine's clock, whereas SimpleFirebaseUnity asks the server
            // to write its own timestamp.
            long now = DateTimeToTimeStamp(DateTime.UtcNow);
            Child(key).Write("PUT", now);
            Node(true)[key] = now;
            Fire(OnSetSuccess, now);
        }

        /// <summary>Children ordered by a child's value, within StartAt and EndAt, the last LimitToLast of them.</summary>
        public void GetValue(FirebaseParam query)
        {
            Dictionary<string, object> node = Node(false);
            object result = node;
            if (node != null && query.orderBy != null)
            {
                var rows = node.Where(p => p.Value is Dictionary<string, object>)
                    .Select(p => (p.Key, p.Value, order: ((Dictionary<string, object>)p.Value).TryGetValue(query.orderBy, out object v) && !(v is string) && !(v is Dictionary<string, object>) ? Convert.ToDouble(v) : (double?)null))
                    .Where(r => (query.startAt == null || r.order >= query.startAt) && (query.endAt == null || r.order <= query.endAt))
                    .OrderBy(r => r.order ?? double.MinValue).ThenBy(r => r.Key).ToList();
                if (query.limitToLast != null) rows = rows.Skip(Math.Max(0, rows.Count - query.limitToLast.Value)).ToList();
                result = rows.ToDictionary(r => r.Key, r => r.Value);
            }
            Fire(OnGetSuccess, result);
        }

        public static long DateTimeToTimeStamp(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public static DateTime TimeStampToDateTime(long timeStamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timeStamp).ToLocalTime();
        }
    }
}
