/*
 * Resolves which web service URL to call by downloading an XML redirection document and reading
 * its QlmRedirection/activeNetCoreUrl element, falling back to the default URL. Results can be
 * kept in a static cache shared by all instances and threads, keyed by the lower-cased redirector
 * URL.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml;

namespace QlmLicenseLib
{
    [Serializable()]
    public class URLRedirector
    {
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = new ConcurrentDictionary<string, string>();

        public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching)
        {
            string activeUrl = String.Empty;

            // Without a redirector, the default is returned and the cache is left untouched.
            if (String.IsNullOrEmpty(redirectorUrl))
                return defaultWebServiceUrl;

            // A cached value is used only when reload is false and caching is on; reload forces a
            // fresh download.
            if (!reload && useCaching && cacheActiveUrls.TryGetValue(redirectorUrl.ToLower(), out activeUrl) && !String.IsNullOrEmpty(activeUrl))
                return activeUrl;

            try {
                using (TimeoutWebClient webClient = new TimeoutWebClient()) {
                    webClient.TimeoutMilliseconds = 5000;
                    // A null proxy makes the request go directly, with a 5-second limit.
                    webClient.Proxy = null;
                    string xml = webClient.DownloadString(redirectorUrl);

                    // A null resolver stops the parser from fetching external DTDs or entities.
                    XmlDocument xdoc = new XmlDocument { XmlResolver = null };
                    xdoc.LoadXml(xml);

                    XmlNode node = xdoc.SelectSingleNode("QlmRedirection/activeNetCoreUrl");
                    if (node != null) {
                        activeUrl = node.InnerText;
                        // The fresh URL replaces any existing entry, so a reload refreshes the cache.
                        if (!String.IsNullOrEmpty(activeUrl) && useCaching)
                            cacheActiveUrls[redirectorUrl.ToLower()] = activeUrl;
                    }
                }
            } catch {
                // On any failure (network, timeout, bad XML), TryAdd caches the default only if no
                // entry exists, so an earlier fetched URL survives; later non-reload calls then
                // skip the network.
                if(useCaching && !String.IsNullOrEmpty(defaultWebServiceUrl))
                    cacheActiveUrls.TryAdd(redirectorUrl.ToLower(), defaultWebServiceUrl);
            }
            // A missing or empty element also yields the default, but unlike a failure this is not
            // cached.
            if (String.IsNullOrEmpty(activeUrl))
                activeUrl = defaultWebServiceUrl;
            return activeUrl;
        }
    }
}
