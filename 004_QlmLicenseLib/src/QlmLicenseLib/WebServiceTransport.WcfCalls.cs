/*
 * Forwards web-service method calls to WcfClientCache.Invoke. The async form runs the blocking
 * invoke on the thread pool under a cancellation token, and the sync form runs it on the caller's
 * thread without cancellation.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class WebServiceTransport
    {
        // -----------------------------
        // Async
        // -----------------------------
        private static async Task<string> CallWcfAsync(
            QlmLicense qlmLicense,
            string webServiceUrl,
            string methodName,
            IDictionary<string, string> parameters,
            string sessionInfo,
            CancellationToken ct)
        {
            // Task.Run moves the blocking invoke off the caller's thread; the token goes both to
            // Task.Run, so an already-cancelled token stops the call before it starts, and to
            // Invoke itself.
            string response = await Task.Run(() => WcfClientCache.Invoke(qlmLicense, webServiceUrl, methodName, parameters, ct), ct).ConfigureAwait(false);
            return response;
        }

        // -----------------------------
        // Sync
        // -----------------------------
        private static string CallWcfSync(
            QlmLicense qlmLicense,
            string webServiceUrl,
            string methodName,
            IDictionary<string, string> parameters,
            string sessionInfo,
            int timeoutMs)
        {
            // Blocks the calling thread until Invoke returns, with no way to cancel.
            string response = WcfClientCache.Invoke(qlmLicense, webServiceUrl, methodName, parameters, CancellationToken.None);
            return response;
        }
    }
}
