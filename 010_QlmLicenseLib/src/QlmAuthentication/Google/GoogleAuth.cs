// Written for part 010: the Google sign-in that the sign-in popup DorleNor.v10.QlmAuthenticationFrm calls
// (GoogleAuth.Authorize, GoogleAuth.outputResult) and no file holds, written from its call: the OAuth 2.0 sign-in of an
// installed application. The browser opens the authorization endpoint given, the answer comes back to a loopback address
// of this machine, the code is exchanged at TokenEndpoint (settable, so a run points it at this machine) and the ID
// token's e-mail address and subject are read from its payload. outputResult gathers the steps' details for the popup's
// error message.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace QlmAuthentication.Google
{
    public static class GoogleAuth
    {
        public static StringBuilder outputResult = new StringBuilder();

        public static string TokenEndpoint = "https://oauth2.googleapis.com/token";

        public static async Task<GoogleResponse> Authorize(string clientID, SecureString clientSecret, string authorizationEndpoint)
        {
            outputResult.Clear();
            string redirectUri = string.Format("http://127.0.0.1:{0}/", FreePort());
            string state = Guid.NewGuid().ToString("N");
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(redirectUri);
                listener.Start();
                Process.Start(string.Format("{0}?response_type=code&scope=openid%20email&redirect_uri={1}&client_id={2}&state={3}",
                    authorizationEndpoint, Uri.EscapeDataString(redirectUri), Uri.EscapeDataString(clientID), state));
                HttpListenerContext context = await listener.GetContextAsync();
                string code = context.Request.QueryString.Get("code");
                string error = context.Request.QueryString.Get("error");
                byte[] page = Encoding.UTF8.GetBytes("<html><body>You can close this window.</body></html>");
                context.Response.OutputStream.Write(page, 0, page.Length);
                context.Response.Close();
                if (error != null || code == null || context.Request.QueryString.Get("state") != state)
                {
                    outputResult.AppendLine(" Sign-in refused: " + (error ?? "no code"));
                    return null;
                }

                using (var client = new HttpClient())
                {
                    var form = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        ["code"] = code,
                        ["redirect_uri"] = redirectUri,
                        ["client_id"] = clientID,
                        ["client_secret"] = Plain(clientSecret),
                        ["grant_type"] = "authorization_code"
                    });
                    HttpResponseMessage reply = await client.PostAsync(TokenEndpoint, form);
                    string body = await reply.Content.ReadAsStringAsync();
                    if (!reply.IsSuccessStatusCode)
                    {
                        outputResult.AppendLine(" Token exchange: " + body);
                        return null;
                    }

                    JObject tokens = JObject.Parse(body);
                    string idToken = (string)tokens["id_token"];
                    JObject claims = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(idToken.Split('.')[1])));
                    return new GoogleResponse
                    {
                        IDToken = idToken,
                        access_token = (string)tokens["access_token"],
                        email = (string)claims["email"],
                        sub = (string)claims["sub"],
                        email_verified = string.Equals((string)claims["email_verified"], "true", StringComparison.OrdinalIgnoreCase)
                    };
                }
            }
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private static string Plain(SecureString value)
        {
            if (value == null)
                return string.Empty;
            IntPtr pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
            try { return Marshal.PtrToStringUni(pointer); }
            finally { Marshal.ZeroFreeGlobalAllocUnicode(pointer); }
        }

        private static byte[] FromBase64Url(string text)
        {
            string padded = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(padded.PadRight(padded.Length + (4 - padded.Length % 4) % 4, '='));
        }
    }
}
