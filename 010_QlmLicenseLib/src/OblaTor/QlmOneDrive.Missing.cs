// Written for the build: the members the OneDrive provider (QlmOneDrive.cs) calls and no file of the code base
// holds, written from its calls. OblaTorSchemeId/OblaTorSchemeFolderId: the share address prefix that GetFileUrl puts before
// an encoded share id ("u!..."), and the folder marker a data source of a drive folder holds besides it (the values are
// OneDrive's public API addresses, settable so that a run can point them at this machine). QlmCultures: the status texts
// of its progress events (the words 012's QlmGoogleDrive gives its own). DelegateAuthenticationProvider: Microsoft Graph 4's
// provider that hands each request to a delegate; the library builds with Graph 6 (parts/006.props), which dropped it,
// so this one hands the Authorization header the delegate sets on to Graph 6's request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Kiota.Abstractions;

namespace OblaTor
{
    public partial class QlmOneDrive
    {
        public static string OblaTorSchemeId = "https://api.onedrive.com/v1.0/shares/";
        public static string OblaTorSchemeFolderId = "/drives/";

        /// <summary>Reports the bytes read so far after each chunk (the last offset asked for).</summary>
        public event Action<long> CloudDriveEventKB;

        /// <summary>The media type of a Content-Type header, without its parameters ("text/html; charset=utf-8" gives "text/html").</summary>
        private static string ContentType(string header)
        {
            int i = header.IndexOf(';');
            return (i < 0 ? header : header.Substring(0, i)).Trim();
        }
    }

    public static class QlmCultures
    {
        public const string TransferProgress = "Downloaded";
        public const string TransferWithProgress = "Downloading";
    }

    public class DelegateAuthenticationProvider : Microsoft.Kiota.Abstractions.Authentication.IAuthenticationProvider
    {
        private readonly Func<HttpRequestMessage, Task> authenticateRequestAsyncDelegate;

        public DelegateAuthenticationProvider(Func<HttpRequestMessage, Task> authenticateRequestAsyncDelegate)
        {
            this.authenticateRequestAsyncDelegate = authenticateRequestAsyncDelegate;
        }

        public async Task AuthenticateRequestAsync(RequestInformation request, Dictionary<string, object> additionalAuthenticationContext = null, CancellationToken cancellationToken = default)
        {
            using (HttpRequestMessage message = new HttpRequestMessage())
            {
                await authenticateRequestAsyncDelegate(message);
                if (message.Headers.Authorization != null)
                    request.Headers.Add("Authorization", message.Headers.Authorization.ToString());
            }
        }
    }
}
