/*
 * Declares the transport contract for web-service calls. Each method call can be made async with a
 * cancellation token or sync with a millisecond timeout, either with or without a QlmLicense, and
 * always returns the response as a string.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class WebServiceTransport
    {
        internal interface IWebServiceTransport
        {
            Task<string> CallAsync(QlmLicense qlmLicense, string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken ct);
            string CallSync(QlmLicense qlmLicense, string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs);
            Task<string> CallAsync(string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken ct);
            string CallSync(string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs);
        }
    }
}
