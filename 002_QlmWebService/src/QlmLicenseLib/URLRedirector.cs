/*
 * Works out which web service URL to call by downloading an XML document from a redirector URL and
 * reading its /LocationTask/LocationURL element, falling back to a default URL. Results can be
 * kept in a process-wide cache keyed by the lower-cased redirector URL.
 */
using System;

namespace QlmLicenseLib
{
    [Serializable]
    public class URLRedirector
    {
        /// <summary>
        /// Static, so it is shared by all instances and threads; keys are lower-cased so lookups
        /// ignore case.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> cacheActiveUrls = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching)
        {
            string UrlResponse, ActiveUrl = string.Empty;

            if (string.IsNullOrEmpty(redirectorUrl))
            {
                return defaultWebServiceUrl;
            }
            // A cached empty value is not returned, so the redirector is queried again.
            if (!reload && useCaching)
            {
                if (cacheActiveUrls.TryGetValue(redirectorUrl.ToLower(), out ActiveUrl))
                {
                    if (string.IsNullOrEmpty(ActiveUrl) == false)
                    {
                        return ActiveUrl;
                    }
                }
            }
            try
            {
                using (HttpRequestSettings client = new HttpRequestSettings())
                {
                    client.Timeout = 5000;
                    client.Proxy = null;

                    UrlResponse = client.DownloadString(redirectorUrl);

                    System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                    // A null resolver stops external DTDs or entities from being fetched during
                    // parsing.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(UrlResponse);
                    System.Xml.XmlNode xmlNode = xmlDocument.SelectSingleNode("/LocationTask/LocationURL");
                    if (xmlNode != null)
                    {
                        ActiveUrl = xmlNode.InnerText;
                        if (!string.IsNullOrEmpty(ActiveUrl) && useCaching)
                        {
                            cacheActiveUrls[redirectorUrl.ToLower()] = ActiveUrl;
                        }
                    }
                }
            }
            catch
            {
                // On any failure, such as a network error or malformed XML, a non-empty default is
                // cached, so later cached calls skip the redirector until reload is true.
                if (useCaching)
                {
                    if (string.IsNullOrEmpty(defaultWebServiceUrl) == false)
                    {
                        cacheActiveUrls[redirectorUrl.ToLower()] = defaultWebServiceUrl;
                    }
                }
            }

            // Also covers a response with no LocationURL element or with empty text in it.
            if (string.IsNullOrEmpty(ActiveUrl))
            {
                ActiveUrl = defaultWebServiceUrl;
            }

            return ActiveUrl;
        }
    }
}
