/*
 * Picks the web service URL to call by downloading an XML document from a redirector URL and
 * reading the text of one node from it. If the redirector URL is empty, or no usable text is
 * found, the default URL is returned instead. Resolved URLs are stored in a static dictionary
 * keyed by the ComputeHash value of the redirector URL. All instances share it, so later calls can
 * skip the download unless reload is set. The download goes through TimeoutWebClient with a 5000
 * ms limit and no proxy.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Security;
using System.ServiceModel;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    [Serializable]
    public class URLRedirector
    {
        /// <summary>
        /// Static and concurrent so that every instance and thread reads and writes one shared
        /// cache.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = new ConcurrentDictionary<string, string>();

        public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching)
        {
            string activeUrl = string.Empty;
            bool flag = redirectorUrl.IsEmptyString();
            if (flag)
            {
                return defaultWebServiceUrl;
            }

            // A cached entry is read only when reload is false and useCaching is true; an entry
            // holding an empty string still falls through to a fresh download.
            bool flag2 = !reload && useCaching && cacheActiveUrls.TryGetValue(redirectorUrl.ComputeHash(), out activeUrl);
            if (flag2 && !activeUrl.IsEmptyString())
            {
                return activeUrl;
            }

            try
            {
                TimeoutWebClient webClient = new TimeoutWebClient();
                try
                {
                    webClient.TimeoutMs = 5000;
                    // Setting Proxy to null sends the request without going through a proxy.
                    webClient.Proxy = null;
                    string text2 = webClient.DownloadString(redirectorUrl);
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, external resources referenced by the downloaded XML are
                    // not fetched while it loads.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(text2);
                    XmlNode xmlNode = xmlDocument.SelectSingleNode(StringResourceLookup.GetString(40770));
                    bool flag4 = xmlNode != null;
                    if (flag4)
                    {
                        activeUrl = xmlNode.InnerText;
                        if (!activeUrl.IsEmptyString() && useCaching)
                        {
                            cacheActiveUrls[redirectorUrl.ComputeHash()] = activeUrl;
                        }
                    }
                }
                finally
                {
                    if (webClient != null)
                    {
                        ((IDisposable)webClient).Dispose();
                    }
                }
            }
            catch
            {
                // Any download or parse failure caches the default, so later cached calls return
                // it without retrying until reload is true.
                if (useCaching && !defaultWebServiceUrl.IsEmptyString())
                {
                    cacheActiveUrls[redirectorUrl.ComputeHash()] = defaultWebServiceUrl;
                }
            }

            // activeUrl is still empty here when the node is missing, its text is empty, or an
            // exception was caught; for example, a missing node returns the default without
            // caching anything.
            if (activeUrl.IsEmptyString())
            {
                activeUrl = defaultWebServiceUrl;
            }
            return activeUrl;
        }
    }
}
