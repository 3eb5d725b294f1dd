// Stand-in for the Facebook SDK's client (Facebook.FacebookClient), written from the calls of part 010's Facebook
// sign-in: the login dialog's address, reading the OAuth callback address, the logout address and Graph API reads.
// The addresses come from the settings FACEBOOK_WWW_URL and FACEBOOK_GRAPH_URL (environment), by default a port of
// this machine (http://127.0.0.1:9/): no call leaves the machine.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Facebook
{
    public class FacebookClient
    {
        public FacebookClient()
        {
        }

        public FacebookClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; set; }

        public static string WwwUrl => Setting("FACEBOOK_WWW_URL");
        public static string GraphUrl => Setting("FACEBOOK_GRAPH_URL");

        private static string Setting(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return (string.IsNullOrEmpty(value) ? "http://127.0.0.1:9/" : value).TrimEnd('/') + "/";
        }

        /// <summary>The OAuth login dialog's address with the given parameters (an object's properties or a
        /// dictionary, such as an ExpandoObject).</summary>
        public virtual Uri GetLoginUrl(object parameters)
        {
            return new Uri(WwwUrl + "dialog/oauth?" + Query(parameters));
        }

        /// <summary>The logout address: the given address (or the parameters) as the page to go to next.</summary>
        public virtual Uri GetLogoutUrl(object parameters)
        {
            string query = parameters is string next ? "next=" + Uri.EscapeDataString(next) : Query(parameters);
            if (!string.IsNullOrEmpty(AccessToken))
                query += "&access_token=" + Uri.EscapeDataString(AccessToken);
            return new Uri(WwwUrl + "logout.php?" + query);
        }

        /// <summary>Reads the result of the login dialog from the address it returned to: the access token (in the
        /// fragment or the query) or the error. Any other address is no callback.</summary>
        public virtual bool TryParseOAuthCallbackUrl(Uri url, out FacebookOAuthResult result)
        {
            result = null;
            var values = new Dictionary<string, string>();
            foreach (string part in new[] { url.Query, url.Fragment })
            {
                foreach (string pair in part.TrimStart('?', '#').Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                        values[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            }
            if (!values.ContainsKey("access_token") && !values.ContainsKey("error") && !values.ContainsKey("code"))
                return false;
            result = new FacebookOAuthResult(values);
            return true;
        }

        /// <summary>Reads a Graph API path (e.g. "me?fields=id,email"). The answer's JSON object comes back as a
        /// dynamic object (members and indexer); an error answer or a failed call raises FacebookApiException.</summary>
        public virtual object Get(string path)
        {
            string url = GraphUrl + path.TrimStart('/');
            if (!string.IsNullOrEmpty(AccessToken))
                url += (url.Contains("?") ? "&" : "?") + "access_token=" + Uri.EscapeDataString(AccessToken);
            string body;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 30000;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    body = reader.ReadToEnd();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                    body = reader.ReadToEnd();
            }
            catch (WebException ex)
            {
                throw new FacebookApiException(ex.Message, ex);
            }
            JObject json = JObject.Parse(body);
            if (json["error"] is JObject error)
                throw new FacebookApiException((string)error["message"] ?? error.ToString());
            return new JsonObject(json);
        }

        private static string Query(object parameters)
        {
            IEnumerable<KeyValuePair<string, object>> pairs = parameters as IDictionary<string, object>;
            if (pairs == null && parameters != null)
                pairs = parameters.GetType().GetProperties().Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(parameters, null)));
            return string.Join("&", (pairs ?? Enumerable.Empty<KeyValuePair<string, object>>())
                .Where(p => p.Value != null)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value.ToString())));
        }
    }

    /// <summary>The result of the OAuth login dialog.</summary>
    public class FacebookOAuthResult
    {
        internal FacebookOAuthResult(IDictionary<string, string> values)
        {
            values.TryGetValue("access_token", out string accessToken);
            values.TryGetValue("code", out string code);
            values.TryGetValue("state", out string state);
            values.TryGetValue("error", out string error);
            values.TryGetValue("error_reason", out string errorReason);
            values.TryGetValue("error_description", out string errorDescription);
            AccessToken = accessToken;
            Code = code;
            State = state;
            Error = error;
            ErrorReason = errorReason;
            ErrorDescription = errorDescription;
            if (values.TryGetValue("expires_in", out string expiresIn) && long.TryParse(expiresIn, out long seconds))
                Expires = DateTime.UtcNow.AddSeconds(seconds);
        }

        public string AccessToken { get; }
        public string Code { get; }
        public string State { get; }
        public string Error { get; }
        public string ErrorReason { get; }
        public string ErrorDescription { get; }
        public DateTime Expires { get; }
        public bool IsSuccess => string.IsNullOrEmpty(Error) && (!string.IsNullOrEmpty(AccessToken) || !string.IsNullOrEmpty(Code));
    }

    /// <summary>An error answer of the Graph API, or a call that did not reach it.</summary>
    public class FacebookApiException : Exception
    {
        public FacebookApiException(string message) : base(message)
        {
        }

        public FacebookApiException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>A JSON object of a Graph API answer, read as members (res.id) or by name (res["first_name"]).</summary>
    public class JsonObject : DynamicObject
    {
        private readonly JObject json;

        public JsonObject(JObject json)
        {
            this.json = json;
        }

        public object this[string name] => Value(json[name]);

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = Value(json[binder.Name]);
            return true;
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = indexes.Length == 1 && indexes[0] is string name ? Value(json[name]) : null;
            return true;
        }

        private static object Value(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            if (token is JObject obj)
                return new JsonObject(obj);
            if (token is JValue value)
                return value.Type == JTokenType.String ? (string)value : value.Value;
            return token.ToString();
        }
    }
}
