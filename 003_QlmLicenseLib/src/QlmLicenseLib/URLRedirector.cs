using System;
using System.Collections.Concurrent;
using System.Xml;
using QlmLicenseLib;

namespace QlmLicenseLib {
	/// <summary>
	/// This class automates the logic to find the current QLM URLs to be used by web services.
	/// It is based on a redirector XML file.
	/// </summary>
	[Serializable]
	public class URLRedirector {

		/// <summary>
		/// Static and keyed by redirector URL, so every instance shares one cache and concurrent
		/// callers can write it.
		/// </summary>
		private static readonly ConcurrentDictionary<string, string> cacheActiveUrls = new ConcurrentDictionary<string, string>();

		/// <summary>
		/// This function takes redirector URL and the default URL that we use by default
		/// over Internet, it returns the URL to use.
		/// </summary>
		public string GetActiveUrl(string redirectorUrl, string defaultWebServiceUrl, bool reload, bool useCaching) {
			string cachedUrl = string.Empty;
			if( string.IsNullOrEmpty(redirectorUrl) ) {
				return defaultWebServiceUrl;
				}
			else {
				// A cached empty string is ignored and the file is fetched again.
				if( !reload && useCaching && cacheActiveUrls.TryGetValue(redirectorUrl, out cachedUrl) && !string.IsNullOrEmpty(cachedUrl) ) {
					return cachedUrl;
					}

				try {
					using(TimeoutWebClient cwc = new TimeoutWebClient()) {
						cwc.TimeoutMilliseconds = 5000;
						// No proxy is used, so the download goes straight to the redirector host.
						cwc.Proxy = null;

						// Get redirector file and parse it
						string fileContent = cwc.DownloadString(redirectorUrl);  // Normally we'd want the action to time out so we activate using embedded URL.
						XmlDocument doc = new XmlDocument();
						// With no resolver, external entities and DTDs in the downloaded file are
						// not fetched.
						doc.XmlResolver = null;
						doc.LoadXml(fileContent);
						XmlNode root = doc.SelectSingleNode("/Redirector");
						if(root != null) {
							cachedUrl = root.InnerText;
							bool newUrlCached = !string.IsNullOrEmpty(cachedUrl) && useCaching;
							if( newUrlCached ) {
								cacheActiveUrls[redirectorUrl] = cachedUrl;
								}
							}
						}
					}
				catch {
					// On any failure the default is cached, so later calls skip the network until
					// reload is true.
					bool newUrlCached = useCaching && !string.IsNullOrEmpty(defaultWebServiceUrl);
					if( newUrlCached ) {
						cacheActiveUrls[redirectorUrl] = defaultWebServiceUrl;
						}
					}

				// A missing Redirector root or empty text also falls back to the default, but that
				// default is not cached.
				if(string.IsNullOrEmpty(cachedUrl)){
					cachedUrl = defaultWebServiceUrl;
					}
				return cachedUrl;
				}
			}

		}
	}
