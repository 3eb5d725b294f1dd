/*
 * Probes a license server address for an HTTP redirect and holds the proxy and culture settings
 * used when talking to a server. RedirectUrl appends a fixed resource suffix to the URL and sends
 * the request either through the given proxy or with default credentials. It then reports the
 * final response URI when that URI differs from the one requested.
 */
using IsUtils;
using QlmGeneratedCode.QlmTypes;
using System;
using System.Net;

namespace QlmLicenseLib
{
    public class QlmCommunication
    {
        /// <summary>
        /// Returns true and sets redirectUrl only when the response URI differs, ignoring case,
        /// from the suffixed request URL; on false, redirectUrl is left as it was. Web exceptions
        /// go to diagnostics, other exceptions are swallowed, and both cases yield false.
        /// </summary>
        public static bool RedirectUrl(
          string url,
          IWebProxy webProxy,
          ref string redirectUrl)
        {
            bool flag = false;
            HttpWebResponse httpWebResponse = (HttpWebResponse)null;
            try
            {
                // The suffix is added before both the request and the comparison, so a server that
                // answers at the same URI gives false.
                url = url + StringResources.GetString(22858);
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                // Default credentials are set only when no proxy is given; with a proxy, the
                // request's credentials are not touched.
                if (webProxy == null)
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                else
                    webRequest.Proxy = webProxy;
                httpWebResponse = (HttpWebResponse)webRequest.GetResponse();
                if (httpWebResponse != null && string.Compare(httpWebResponse.ResponseUri.ToString(), url, true) != 0)
                {
                    // Every occurrence of a resource string is removed from the response URI
                    // before it is handed back.
                    redirectUrl = httpWebResponse.ResponseUri.ToString().Replace(StringResources.GetString(22852), "");
                    flag = true;
                }
            }
            catch (WebException ex)
            {
                QlmDiagnostics.ExceptionMessage((Exception)ex);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closing here releases the response on every path, including after an exception.
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return flag;
        }

        public string CultureName
        {
            get => this.cultureName;
            set => this.cultureName = value;
        }

        public string ProxyUser
        {
            get => this.proxyUser;
            set => this.proxyUser = value;
        }

        public string ProxyPwd
        {
            get => this.proxyPwd;
            set => this.proxyPwd = value;
        }

        public string ProxyDomain
        {
            get => this.proxyDomain;
            set => this.proxyDomain = value;
        }

        public string ProxyHost
        {
            get => this.proxyHost;
            set => this.proxyHost = value;
        }

        public int ProxyPort
        {
            get => this.proxyPort;
            set => this.proxyPort = value;
        }

        private string proxyHost = string.Empty;
        /// <summary>
        /// The port defaults to 8080, while the host, user, password, domain and culture start
        /// empty.
        /// </summary>
        private int proxyPort = 8080;
        private string proxyUser = string.Empty;
        private string proxyPwd = string.Empty;
        private string proxyDomain = string.Empty;
        private string cultureName = string.Empty;
    }
}
