/*
 * Resolves which web service URL to use by downloading an XML document from a redirector URL and
 * taking the text of one node. It falls back to the default URL when the redirector is empty, the
 * download or parse fails, or no text is found. Results go in a static cache keyed by the
 * normalized redirector URL, and TimeoutWebClient bounds each download.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Xml;

class TimeoutWebClient : WebClient
{
    // Timeout in milliseconds
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int timeout = 5000;
    public int Timeout
    {
        get
        {
            return this.timeout;
        }
        set
        {
            this.timeout = value;
        }
    }
    /// <summary>
    /// Copies Timeout onto each request the base class creates, so a download through this client
    /// gives up after that many milliseconds.
    /// </summary>
    protected override WebRequest GetWebRequest(Uri address)
    {
        WebRequest webRequest = base.GetWebRequest(address);
        if (webRequest != null)
        {
            webRequest.Timeout = this.Timeout;
        }
        return webRequest;
    }
}

namespace QlmLicenseLib
{
    [Serializable]
    public class URLRedirector
    {
        /// <summary>
        /// Static, so entries are shared by all instances and kept across calls.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = new ConcurrentDictionary<string, string>();

        public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload = false, bool useCaching = true)
        {
            string activeUrl = string.Empty;
            if (string.IsNullOrEmpty(redirectorUrl))
            {
                return defaultWebServiceUrl;
            }

            // Passing reload skips the cache read but still stores the fresh result when
            // useCaching is true.
            bool readFromCache = !reload && useCaching;
            // An empty cached value is ignored, so a fresh download is tried.
            if (readFromCache && cacheActiveUrls.TryGetValue(FilterNormalizer.Normalize(redirectorUrl), out activeUrl))
            {
                if (!string.IsNullOrEmpty(activeUrl))
                {
                    return activeUrl;
                }
            }

            try
            {
                using (TimeoutWebClient webClient = new TimeoutWebClient())
                {
                    webClient.Timeout = 5000;
                    webClient.Proxy = null;
                    string xml = webClient.DownloadString(redirectorUrl);

                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.LoadXml(xml);

                    // The node is selected with an XPath expression from the string table. If it
                    // is missing, activeUrl stays empty and the default is returned.
                    XmlNode serverNode = document.SelectSingleNode(StringTable.Get(27989));
                    if (serverNode != null)
                    {
                        activeUrl = serverNode.InnerText;
                        if (!string.IsNullOrEmpty(activeUrl) && useCaching)
                        {
                            cacheActiveUrls[FilterNormalizer.Normalize(redirectorUrl)] = activeUrl;
                        }
                    }
                }
            }
            catch
            {
                // Storing the default after a failure makes later cached calls return it without
                // retrying until reload is true.
                if (useCaching && !string.IsNullOrEmpty(defaultWebServiceUrl))
                {
                    cacheActiveUrls[FilterNormalizer.Normalize(redirectorUrl)] = defaultWebServiceUrl;
                }
            }

            if (string.IsNullOrEmpty(activeUrl))
            {
                activeUrl = defaultWebServiceUrl;
            }
            return activeUrl;
        }
    }
}
