/*
 * Resolves the URL to use by downloading XML from a redirector address and reading its root
 * honored_url element, falling back to the default URL when it is absent or fails. Results go into
 * a static cache keyed by the lowercased redirector URL.
 */
using System;
using System.Collections.Concurrent;
using System.Xml;

namespace QlmLicenseLib
{
    [Serializable]
	public class URLRedirector
	{

		public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching)
		{



			string text = "";
			XmlNode xmlNode = null;
			string empty = string.Empty;
			if (string.IsNullOrEmpty(redirectorUrl))
			{
				return defaultWebServiceUrl;
			}
			// The cache is read only when reload is false and caching is on; an empty cached value
			// still triggers a download.
			if (!reload && useCaching)
			{
				string text2;
				if (cacheActiveUrls.TryGetValue(redirectorUrl.ToLower(), out text2))
				{
					if (!string.IsNullOrEmpty(text2))
					{
						return text2;
					}
				}
			}
			try
			{
				ServiceHandle webClient = new ServiceHandle();
				try
				{
					webClient.Timeout = 5000;
					webClient.Proxy = null;
					text = webClient.DownloadString(redirectorUrl);
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.XmlResolver = null;
					xmlDocument.LoadXml(text);
					// Only a root element named honored_url matches; otherwise empty stays blank
					// and the default is returned.
					xmlNode = xmlDocument.SelectSingleNode("honored_url");
					if (xmlNode != null)
					{
						empty = xmlNode.InnerText;
						if (!string.IsNullOrEmpty(empty) && useCaching)
						{
							cacheActiveUrls[redirectorUrl.ToLower()] = empty;
						}
					}
				}
				finally
				{
					webClient?.Dispose();
				}
			}
			catch
			{
				if (useCaching && !string.IsNullOrEmpty(defaultWebServiceUrl))
				{
					cacheActiveUrls[redirectorUrl.ToLower()] = defaultWebServiceUrl;
				}
			}
			if (string.IsNullOrEmpty(empty))
			{
				empty = defaultWebServiceUrl;
			}
			return empty;
		}


        /// <summary>
        /// Shared by all instances and threads; lowercased keys make URLs differing only in case
        /// share one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = new ConcurrentDictionary<string, string>();
	}
}
