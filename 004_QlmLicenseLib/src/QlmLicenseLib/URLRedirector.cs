/*
 * Picks the web service address to call by downloading an XML document from a redirector address
 * and reading its root active element, falling back to the given default. A static cache keyed by
 * lowercased redirector address lets later calls skip the download unless reload is true.
 */
using System;
using System.Collections.Concurrent;
using System.Xml;

namespace QlmLicenseLib {
    [Serializable]
    public class URLRedirector {
        /// <summary>
        /// Static, so shared by every instance and thread.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls =
            new ConcurrentDictionary<string, string>();

        public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching) {
            XmlNode node = null;
            var activeUrl = string.Empty;
            if (string.IsNullOrEmpty(redirectorUrl)) return defaultWebServiceUrl;
            if (!reload && useCaching) {
                string cacheActiveUrl;
                // An empty cached value counts as a miss and triggers a download.
                if (cacheActiveUrls.TryGetValue(redirectorUrl.ToLower(), out cacheActiveUrl) &&
                    !string.IsNullOrEmpty(cacheActiveUrl)) return cacheActiveUrl;
            }

            try {
                using (var client = new WebClientWithTimeout()) {
                    client.Timeout = 5000;
                    client.Proxy = null;
                    var xmlPage = client.DownloadString(redirectorUrl);
                    var xmlDoc = new XmlDocument {
                        XmlResolver = null
                    };
                    xmlDoc.LoadXml(xmlPage);
                    // Any other root element leaves activeUrl empty, so the default is returned.
                    node = xmlDoc.SelectSingleNode("/active");
                    if (node != null) {
                        activeUrl = node.InnerText;
                        // A fresh address replaces any existing entry, including a cached default.
                        if (!string.IsNullOrEmpty(activeUrl) && useCaching)
                            cacheActiveUrls[redirectorUrl.ToLower()] = activeUrl;
                    }
                }
            } catch {
                // TryAdd never overwrites, so on failure an earlier cached address survives rather
                // than being replaced by the default.
                if (useCaching)
                    if (!string.IsNullOrEmpty(defaultWebServiceUrl))
                        cacheActiveUrls.TryAdd(redirectorUrl.ToLower(), defaultWebServiceUrl);
            }

            if (!string.IsNullOrEmpty(activeUrl)) defaultWebServiceUrl = activeUrl;
            return defaultWebServiceUrl;
        }
    }
}
