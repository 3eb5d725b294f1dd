/*
 * Resolves which web-service address to use. A redirector address is fetched as XML whose root Qlm
 * element holds the active address. The supplied default is used whenever the redirector address,
 * the fetched text or the download fails. Valid results can be cached per redirector key in a
 * process-wide dictionary, and reload forces a fresh fetch.
 */
using Microsoft.VisualBasic;
using QlmLicenseLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Xml;
using System.Runtime.Versioning;

namespace QlmLicenseLib
{
    [Serializable()]
    public class URLRedirector
    {
        /// <summary>
        /// Static, so cached addresses are shared by all instances and persist for the process
        /// lifetime; a newly fetched address replaces an existing entry, the default never does.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = new ConcurrentDictionary<string, string>();

        public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching)
        {
            string trueurl = string.Empty;
            bool urlValid = redirectorUrl.IsAValidUrl();
            string rtnurl;

            // An invalid redirector address skips both the cache and the network and returns the
            // default unchecked.
            if (!urlValid)
            {
                rtnurl = defaultWebServiceUrl;

            }

            else
            {
                // reload bypasses the cache read; a newly fetched valid address replaces the
                // stored address.
                if (reload == false && useCaching == true && cacheActiveUrls.TryGetValue(redirectorUrl.Key(), out trueurl) == true && trueurl.IsAValidUrl())
                {
                    rtnurl = trueurl;
                    return rtnurl;

                }

                try
                {
                    // A five-second timeout and no proxy, so an unreachable redirector falls back
                    // to the default quickly.
                    using (var client = new TimeoutWebClient())
                    {
                        client.Timeout = 5000;
                        client.Proxy = null;
                        string? xml = client.DownloadString(redirectorUrl);

                        var doc = new System.Xml.XmlDocument();
                        // With no resolver, external entities and DTD references in the fetched
                        // XML are not resolved.
                        doc.XmlResolver = null;
                        doc.LoadXml(xml);

                        // Matches only a root element named Qlm; any other root leaves trueurl
                        // unchanged, so the check below decides.
                        var qlmNode = doc.SelectSingleNode("Qlm");

                        bool isValid;
                        if (qlmNode != null)
                        {
                            isValid = true;
                        }
                        else
                        {
                            isValid = false;
                        }

                        if (!string.IsNullOrEmpty(xml) && isValid == true)
                        {
                            trueurl = qlmNode.InnerText;

                            if (useCaching == true && trueurl.IsAValidUrl())
                            {
                                cacheActiveUrls[redirectorUrl.Key()] = trueurl;

                            }

                        }

                    }

                }
                catch
                {
                    // TryAdd keeps any address already cached; otherwise later cached calls get
                    // the default without refetching until reload is set.
                    if (useCaching == true && defaultWebServiceUrl.IsAValidUrl())
                    {
                        cacheActiveUrls.TryAdd(redirectorUrl.Key(), defaultWebServiceUrl);

                    }

                }
                // Catches a cache miss, a failed fetch, or fetched text that is not an address,
                // such as a Qlm element holding plain words.
                bool trueurlvalid = trueurl.IsAValidUrl();

                if (!trueurlvalid)
                {
                    trueurl = defaultWebServiceUrl;

                }

                rtnurl = trueurl;

            }

            return rtnurl;

        }

    }

}
