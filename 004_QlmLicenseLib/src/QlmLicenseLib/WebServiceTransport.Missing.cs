// Members of WebServiceTransport that its pieces call and that no copy holds (the SOAP piece
// WebServiceTransport.SoapCalls.cs and the WCF piece WebServiceTransport.WcfCalls.cs stay out of the build, see
// build/QlmLicenseLib/parts/004.props). Written from their callers.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class WebServiceTransport
    {
        internal sealed partial class RestJsonTransport
        {
            // The operations the server answers with an empty result; their names are not in the
            // repository, so the set is empty.
            private static readonly HashSet<string> sj = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // The operations the server routes as GET (Ping, PingHttp, ValidateLicenseHttp...) take their
            // arguments in the query string; every other call posts its arguments as a JSON object. The list
            // is the REST transport's (TransportGateway.RestTransport, 009 TransportGateway.cs).
            private static bool UseHttpGet(string operationTokenOrName)
            {
                return global::TransportGateway.RestTransport.IsHttpMethod(operationTokenOrName);
            }

            private static string EscapeJson(string value)
            {
                return JsonEncodedText.Encode(value ?? string.Empty).ToString();
            }

            private static string ToJson(object value)
            {
                return value == null ? "null" : JsonSerializer.Serialize(value, value.GetType());
            }
        }

        internal sealed partial class SoapTransport
        {
            public Task<string> CallAsync(string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken ct)
            {
                if (_license == null) throw new InvalidOperationException("[SOAP] Missing QlmLicense context");
                return CallAsync(_license, webServiceUrl, methodName, parameters, ct);
            }

            // The SOAP action of an operation of the service contract (QlmAspService.QlmServiceSoap).
            private static string ResolveSoapAction(string methodName, IDictionary<string, object> parameters)
            {
                return "http://www.licensing-vendor.example/qlmweb/" + methodName;
            }

            // The operation as a SOAP 1.1 envelope posted to the address.
            private static Task<string> TryCallSoapCoreAsync(QlmLicense owner, string url, string methodName, IDictionary<string, object> parameters, CancellationToken ct)
            {
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                headers["SOAPAction"] = "\"" + ResolveSoapAction(methodName, parameters) + "\"";
                return PerformPostWebRequestAsync(url, BuildSoapEnvelope(methodName, parameters), "text/xml; charset=utf-8", headers, owner, ct);
            }

            // The operation's plain HTTP route (the server's web service routes also answer GET).
            private static Task<string> TryCallDeferredSoapAsync(string url, string action, string methodName, IDictionary<string, string> headers, QlmLicense owner, CancellationToken ct)
            {
                return PerformGetWebRequestAsync(url.TrimEnd('/') + "/" + methodName, headers, owner, ct);
            }
        }
    }
}
