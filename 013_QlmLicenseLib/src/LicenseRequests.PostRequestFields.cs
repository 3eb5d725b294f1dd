/*
 * Holds the settings of one POST request as public fields: token, target, content type, license,
 * headers and body, filled by callers after construction.
 */
using System.Collections.Generic;
using System.Threading;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
    internal sealed partial class PostRequest
    {
        public CancellationToken CancellationToken;
        public string Uri;
        public string ContentType;
        public QlmLicense License;
        public IDictionary<string, string> Headers;
        public string Body;

        public PostRequest()
            : base()
        {
        }
    }
}
