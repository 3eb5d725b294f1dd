/*
 * Picks the web service URL to use: the default, a value cached in a static dictionary shared by
 * all instances and threads, or a value read from an XML node in the response fetched from the
 * redirector URL. A fetch happens only when reload is set, caching is off, or no usable cached
 * entry exists. If the fetch fails, the default is returned and, with caching on, may be cached.
 */
using System;
using System.Collections.Concurrent;
using System.Xml;

namespace QlmLicenseLib
{
    [Serializable]
    public class URLRedirector
    {
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = DictionaryFactory.amjh();

        public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching)
        {
            string cachedUrl = string.Empty;
            string activeUrl;

            bool noRedirector = StringHelper.tcg(redirectorUrl);
            if (noRedirector)
            {
                activeUrl = defaultWebServiceUrl;
            }
            else
            {
                // The redirector URL is lower-cased for the key, so URLs that differ only in case
                // share one entry; a cached value for which tcg holds counts as a miss and
                // triggers a fetch.
                if (!reload && useCaching && CacheReader.amht(cacheActiveUrls, StringNormalizer.ToLower(redirectorUrl), ref cachedUrl) && !StringHelper.tcg(cachedUrl))
                {
                    activeUrl = cachedUrl;
                }
                else
                {
                    try
                    {
                        TimeoutWebClient client = ServiceClientFactory2.ampf();
                        try
                        {
                            ServiceTimeouts.amph(client, 5000);
                            ServiceAuthenticator.ampj(client, null);

                            string response = ServiceConnector.ampl(client, redirectorUrl);

                            XmlDocument xmlDocument = SelfHolder4802.yhe();
                            XmlDocumentInitializer.abod(xmlDocument, null);
                            XmlDocumentLoader.abof(xmlDocument, response);

                            XmlNode node = SelfHolder5192.yke(xmlDocument, StringTable.Resolve(10656));
                            bool nodeAvailable = node != null;
                            if (nodeAvailable)
                            {
                                cachedUrl = SelfHolder5512.ymq(node);

                                if (!StringHelper.tcg(cachedUrl) && useCaching)
                                    CacheWriter.amib(cacheActiveUrls, StringNormalizer.ToLower(redirectorUrl), cachedUrl);
                            }
                        }
                        finally
                        {
                            if (client != null)
                                StreamDisposer.Dispose(client);
                        }
                    }
                    catch
                    {
                        // Any failure while fetching, parsing or looking up the node is swallowed
                        // here; the default is stored under the redirector key, so later calls
                        // with caching on reuse it without another request.
                        if (useCaching && !StringHelper.tcg(defaultWebServiceUrl))
                            CacheWriter.amib(cacheActiveUrls, StringNormalizer.ToLower(redirectorUrl), defaultWebServiceUrl);
                    }

                    // Covers a missing node, a node value for which tcg holds, and a failed fetch;
                    // each of these falls back to defaultWebServiceUrl.
                    if (StringHelper.tcg(cachedUrl))
                        cachedUrl = defaultWebServiceUrl;

                    activeUrl = cachedUrl;
                }
            }
            return activeUrl;
        }
    }
}
