using System;
using System.Collections.Concurrent;
using System.Xml; // For XmlDocument/XmlNode

namespace QlmLicenseLib
{
    [System.Serializable()]
    public class URLRedirector
    {
        /// <summary>
        /// Static, so all instances share one cache. Keys are lower-cased, so redirector addresses
        /// differing only in case share an entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = new ConcurrentDictionary<string, string>();

        public String GetActiveUrl(String redirectorUrl, String defaultWebServiceUrl, bool reload, bool useCaching)
        {
            string returnUrl = string.Empty;

            if (String.IsNullOrEmpty(redirectorUrl))
                return defaultWebServiceUrl;

            try
            {
                // Check cache first if reload is false and caching is enabled
                if (!reload && useCaching && cacheActiveUrls.TryGetValue(redirectorUrl.ToLower(), out returnUrl))
                {
                    if (!String.IsNullOrEmpty(returnUrl))
                        return returnUrl;
                }

                using (TimeoutWebClient client = new TimeoutWebClient())
                {
                    // Set the timeout to 9 seconds (9000ms)
                    client.Timeout = 9000;
                    client.Proxy = null;

                    string responseBody = client.DownloadString(redirectorUrl);

                    // Load the XML string into XmlDocument
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    // With no resolver, external DTDs and entities named in the response are never
                    // fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(responseBody);

                    String xPath = "/Common/Settings/ActiveWebServiceConfiguration/Primary/Url";

                    // Use SelectSingleNode to find the node containing the URL
                    XmlNode node = xmlDoc.SelectSingleNode(xPath);

                    if (node != null)
                    {
                        returnUrl = node.InnerText;
                        // The fresh address replaces an existing entry, so a reload also
                        // updates the cached value.
                        if (!String.IsNullOrEmpty(returnUrl) && useCaching)
                            cacheActiveUrls[redirectorUrl.ToLower()] = returnUrl;
                    }
                }
            }
            catch (Exception)
            {
                // A failed read caches the default. Later cached calls for this redirector then
                // return the default without another network read.
                if (useCaching)
                {
                    if (!String.IsNullOrEmpty(defaultWebServiceUrl))
                        cacheActiveUrls.TryAdd(redirectorUrl.ToLower(), defaultWebServiceUrl);
                }
            }

            // If it was not available in the result of redirectorUrl, return the default
            if (String.IsNullOrEmpty(returnUrl))
                returnUrl = defaultWebServiceUrl;

            return returnUrl;
        }
    }
}
