// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: no real service is reached.
// Only the members GameData calls; the host sets the account that the service would sign in, and
// each reply comes on the next engine frame.
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        string Error { get; }
    }

    public interface ILoginResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    record Result(IDictionary<string, object> ResultDictionary = null, string Error = null, bool Cancelled = false)
        : IGraphResult, ILoginResult;

    public static class FB
    {
        /// <summary>The profile (id, first_name, optionally email) that a login signs in; null: the
        /// player cancels the login dialog.</summary>
        public static Dictionary<string, object> Account;
        /// <summary>App activations, the analytics event that the real service logs.</summary>
        public static int Activations;
        static Action<bool> hideUnity;

        /// <summary>Set by a successful login, or by the host for a player signed in on an earlier run.</summary>
        public static bool IsLoggedIn { get; set; }
        public static bool IsInitialized { get; internal set; }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            hideUnity = onHideUnity;
            Engine.NextFrame(onInitComplete);
        }

        public static void ActivateApp() => Activations++;

        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            var parts = query.Split('?', '&');
            var fields = parts.Where(p => p.StartsWith("fields=")).SelectMany(p => p[7..].Split(','));
            Engine.NextFrame(() => callback(IsLoggedIn && parts[0] == "/me"
                ? new Result(fields.Where(Account.ContainsKey).ToDictionary(f => f, f => Account[f]))
                : new Result(Error: "Not logged in, or not /me")));
        }

        /// <summary>The dialog hides the game at once; the answer comes on the next frame.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            hideUnity(false);
            Engine.NextFrame(() =>
            {
                IsLoggedIn |= Account != null;
                hideUnity(true);
                callback(new Result(Cancelled: Account == null));
            });
        }
    }
}
