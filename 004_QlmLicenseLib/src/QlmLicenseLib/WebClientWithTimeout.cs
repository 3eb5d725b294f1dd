// The web client with a request timeout that URLRedirector uses (no copy of it stands in the
// repository under this name; other parts call the same helper TimeoutWebClient). Written from its caller.
using System;
using System.Net;

namespace QlmLicenseLib
{
    internal class WebClientWithTimeout : WebClient
    {
        /// <summary>Timeout of each request, in milliseconds.</summary>
        public int Timeout { get; set; } = 100000;

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request != null)
                request.Timeout = Timeout;
            return request;
        }
    }
}
