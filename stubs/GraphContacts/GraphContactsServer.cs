// Stand-in for the Microsoft Graph contacts calls (https://graph.microsoft.com/v1.0/me/contacts), an outside
// service not to be had here. A small HTTP host (HttpListener) on this machine keeps one mailbox's contacts in
// memory and serves the calls that part 007's ImportToOffice365 makes:
//   GET   /v1.0/me/contacts[?$filter=emailAddresses/any(a:a/address eq '...')][&$top=n][&$skip=n]
//         pages of 10 (or $top), with "@odata.nextLink" while more follow;
//   POST  /v1.0/me/contacts          creates a contact (a new id), answers 201 with it;
//   PATCH /v1.0/me/contacts/{id}     replaces the properties sent, answers 200 with the contact (404 if none).
// A call without a bearer token is answered 401 Unauthorized. Tokens are not checked further: the sign-in
// stand-in (stubs/AdalSignIn) hands them out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GraphContacts
{
    public sealed class GraphContactsServer : IDisposable
    {
        const string ContactsPath = "/v1.0/me/contacts";
        const int PageSize = 10;

        readonly HttpListener _listener = new HttpListener();
        readonly List<JObject> _contacts = new List<JObject>();
        readonly object _lock = new object();
        Thread _thread;

        /// <param name="prefix">e.g. http://127.0.0.1:5095/</param>
        public GraphContactsServer(string prefix)
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _listener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; private set; }

        /// <summary>The mailbox's contacts as stored (copies).</summary>
        public List<JObject> Contacts
        {
            get { lock (_lock) return _contacts.Select(c => (JObject)c.DeepClone()).ToList(); }
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "GraphContacts" };
            _thread.Start();
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch (ObjectDisposedException) { }
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                int status;
                JToken body;
                var auth = request.Headers["Authorization"];
                if (auth == null || !auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || auth.Length <= 7)
                {
                    status = 401;
                    body = Error("InvalidAuthenticationToken", "Access token is empty.");
                }
                else
                {
                    string text;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        text = reader.ReadToEnd();
                    body = Route(request.HttpMethod, request.Url, text, out status);
                }
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                response.StatusCode = status;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                try { response.StatusCode = 500; Console.Error.WriteLine(ex); } catch { }
            }
            finally
            {
                try { response.Close(); } catch { }
            }
        }

        JToken Route(string method, Uri url, string text, out int status)
        {
            var path = url.AbsolutePath.TrimEnd('/');
            status = 200;
            if (string.Equals(path, ContactsPath, StringComparison.OrdinalIgnoreCase))
            {
                if (method == "GET")
                    return List(url);
                if (method == "POST")
                {
                    var contact = ParseObject(text);
                    if (contact == null)
                    {
                        status = 400;
                        return Error("BadRequest", "The body is not a JSON object.");
                    }
                    contact["id"] = Guid.NewGuid().ToString("N");
                    lock (_lock) _contacts.Add((JObject)contact.DeepClone());
                    status = 201;
                    return contact;
                }
            }
            else if (path.StartsWith(ContactsPath + "/", StringComparison.OrdinalIgnoreCase))
            {
                var id = Uri.UnescapeDataString(path.Substring(ContactsPath.Length + 1));
                lock (_lock)
                {
                    var stored = _contacts.FirstOrDefault(c => (string)c["id"] == id);
                    if (stored == null)
                    {
                        status = 404;
                        return Error("ErrorItemNotFound", "The specified object was not found in the store.");
                    }
                    if (method == "GET")
                        return stored.DeepClone();
                    if (method == "PATCH")
                    {
                        var changes = ParseObject(text);
                        if (changes == null)
                        {
                            status = 400;
                            return Error("BadRequest", "The body is not a JSON object.");
                        }
                        foreach (var property in changes.Properties())
                        {
                            if (property.Name != "id")
                                stored[property.Name] = property.Value.DeepClone();
                        }
                        return stored.DeepClone();
                    }
                }
            }
            else
            {
                status = 404;
                return Error("BadRequest", "Resource not found for the segment '" + path + "'.");
            }
            status = 405;
            return Error("BadRequest", "The method " + method + " is not supported here.");
        }

        JObject List(Uri url)
        {
            var query = ParseQuery(url.Query);
            string filter;
            List<JObject> found;
            lock (_lock)
            {
                found = _contacts.Select(c => (JObject)c.DeepClone()).ToList();
            }
            if (query.TryGetValue("$filter", out filter))
            {
                // The one filter the callers send: emailAddresses/any(a:a/address eq '<address>')
                var match = Regex.Match(filter, @"^\s*emailAddresses/any\(\s*(\w+)\s*:\s*\1/address\s+eq\s+'((?:[^']|'')*)'\s*\)\s*$");
                if (!match.Success)
                    return Error("ErrorInvalidUrlQueryFilter", "The query filter '" + filter + "' is not supported.");
                var address = match.Groups[2].Value.Replace("''", "'");
                found = found.Where(c => c["emailAddresses"] is JArray emails
                    && emails.OfType<JObject>().Any(e => string.Equals((string)e["address"], address, StringComparison.OrdinalIgnoreCase))).ToList();
            }
            int top = PageSize, skip = 0;
            string value;
            if (query.TryGetValue("$top", out value)) int.TryParse(value, out top);
            if (query.TryGetValue("$skip", out value)) int.TryParse(value, out skip);

            var result = new JObject();
            result["@odata.context"] = Prefix + "v1.0/$metadata#users('me')/contacts";
            result["value"] = new JArray(found.Skip(skip).Take(top));
            if (skip + top < found.Count)
            {
                var next = new List<string>();
                foreach (var pair in query)
                {
                    if (pair.Key != "$skip" && pair.Key != "$top")
                        next.Add(pair.Key + "=" + Uri.EscapeDataString(pair.Value));
                }
                next.Add("$top=" + top);
                next.Add("$skip=" + (skip + top));
                result["@odata.nextLink"] = Prefix.TrimEnd('/') + ContactsPath + "?" + string.Join("&", next);
            }
            return result;
        }

        static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var part in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = part.IndexOf('=');
                var key = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                var val = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' '));
                result[key] = val;
            }
            return result;
        }

        static JObject ParseObject(string text)
        {
            try { return JToken.Parse(text) as JObject; }
            catch (JsonException) { return null; }
        }

        static JObject Error(string code, string message)
        {
            return new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } };
        }

        /// <summary>
        /// GraphContacts.exe [prefix] [contacts.json]: serves the contacts calls at the prefix (default
        /// http://127.0.0.1:5095/) until stopped; the optional file (a JSON array of contacts) fills the mailbox first.
        /// </summary>
        static void Main(string[] args)
        {
            var server = new GraphContactsServer(args.Length > 0 ? args[0] : "http://127.0.0.1:5095/");
            if (args.Length > 1)
            {
                foreach (var contact in JArray.Parse(File.ReadAllText(args[1])).OfType<JObject>())
                {
                    contact["id"] = Guid.NewGuid().ToString("N");
                    server._contacts.Add(contact);
                }
            }
            server.Start();
            Console.WriteLine("Graph contacts stand-in at " + server.Prefix + "v1.0/me/contacts (" + server._contacts.Count + " contacts)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
