// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: it logs in only the account the host or a
// test sets up for it (else the login is cancelled), and answers the graph requests for that account's name and
// friends from what was set up; nothing leaves this machine. Facebook.MiniJSON.Json hands on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);
    public enum HttpMethod { GET, POST }

    public interface IResult { string Error { get; } bool Cancelled { get; } string RawResult { get; } }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public class AccessToken
    {
        public string UserId { get; private set; }
        public static AccessToken CurrentAccessToken { get; internal set; }
        internal AccessToken(string userId) { UserId = userId; }
    }

    /// <summary>A Facebook account as the host or a test sets it up: its id, name and friends (id, name).</summary>
    public class FacebookAccount
    {
        public string id, name;
        public List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
    }

    public static class FB
    {
        /// <summary>The account this device logs in with; null: every login is cancelled.</summary>
        public static FacebookAccount account;
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(Action onInitComplete)
        {
            // A device that logged in before keeps its token.
            AccessToken.CurrentAccessToken = account == null ? null : new AccessToken(account.id);
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = account == null ? null : new AccessToken(account.id);
            callback(new Result { Cancelled = account == null, RawResult = account == null ? "{}" : "{\"user_id\":\"" + account.id + "\"}" });
        }

        // "me?fields=name" and "me/friends": the logged-in account's name and friends.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (!IsLoggedIn) { callback(new Result { Error = "Not logged in" }); return; }
            object body = query.StartsWith("me/friends")
                ? (object)new { data = account.friends.Select(f => new { name = f.Value, id = f.Key }).ToArray() }
                : new { name = account.name, id = account.id };
            callback(new Result { RawResult = JsonSerializer.Serialize(body) });
        }

        public static void AppRequest(string message, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            callback?.Invoke(new Result { Cancelled = !IsLoggedIn, RawResult = "{}" });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) { }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Objects as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
        public static object Deserialize(string json)
        {
            try { using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement); }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
