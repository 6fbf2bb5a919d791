// Stand-in for the game's servers: one request as the routes see it, and the reply they give.
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Call
    {
        public Call(string method, string path, NameValueCollection query, string authorization, string body)
        {
            Method = method;
            Path = path;
            Query = query ?? new NameValueCollection();
            Authorization = authorization;
            Body = body ?? string.Empty;
        }

        public string Method { get; }
        public string Path { get; }
        public NameValueCollection Query { get; }
        public string Authorization { get; }
        public string Body { get; }

        /// <summary>The body as JSON, or an empty object when there is none.</summary>
        public JToken Json
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Body)) return new JObject();
                try { return JToken.Parse(Body); }
                catch (JsonReaderException) { return new JObject(); }
            }
        }

        /// <summary>
        /// The access token, from "token abc" (the data handler) or "Token token=\"abc\"" (the game handler).
        /// </summary>
        public string Token
        {
            get
            {
                if (string.IsNullOrEmpty(Authorization)) return null;
                string value = Authorization.Trim();
                int eq = value.IndexOf('=');
                if (eq >= 0) value = value.Substring(eq + 1);
                else if (value.StartsWith("token ", System.StringComparison.OrdinalIgnoreCase)) value = value.Substring(6);
                return value.Trim().Trim('"');
            }
        }
    }

    public class Reply
    {
        public Reply(int status, JToken body)
        {
            Status = status;
            Body = body ?? new JObject();
        }

        public int Status { get; }
        public JToken Body { get; }

        public static Reply Ok(JToken body) => new Reply(200, body);

        public static Reply Error(int status, string message) => new Reply(status, new JObject { ["error"] = message });
    }
}
