/*
 * Reads a key, the user's company, name and email, and error texts out of an XML fragment, and
 * downloads the body of a URL as a string with optional proxy credentials. Both methods report
 * failure through their outputs instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DorveTo
{
    public class IsLicense
    {
        /// <summary>
        /// Nodes are chosen by XPath strings from StringResources, and a missing node leaves its
        /// ref argument unchanged. Each error node's text is appended to what strErrors already
        /// holds, followed by a separator string. Any exception, including malformed XML, is
        /// swallowed, and the method returns the key found so far or an empty string.
        /// </summary>
        public static string ExtractKey(string strXmlFragment, ref string userCompany, ref string userFullName, ref string userEmail, ref string strErrors)
        {
            string empty = string.Empty;
            try
            {
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                // A null XmlResolver stops the document from resolving external resources while it
                // loads.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(strXmlFragment);
                System.Xml.XmlNode xmlNode = xmlDocument.SelectSingleNode(StringResources.GetString(1967));
                if (xmlNode != null)
                {
                    empty = xmlNode.InnerText;
                }
                xmlNode = xmlDocument.SelectSingleNode(StringResources.GetString(1865));
                if (xmlNode != null)
                {
                    userCompany = xmlNode.InnerText;
                }
                xmlNode = xmlDocument.SelectSingleNode(StringResources.GetString(1893));
                if (xmlNode != null)
                {
                    userFullName = xmlNode.InnerText;
                }
                xmlNode = xmlDocument.SelectSingleNode(StringResources.GetString(15990));
                if (xmlNode != null)
                {
                    userEmail = xmlNode.InnerText;
                }
                foreach (System.Xml.XmlNode errorNode in xmlDocument.SelectNodes(StringResources.GetString(15892)))
                {
                    strErrors = string.Concat(strErrors, errorNode.InnerText);
                    strErrors = string.Concat(strErrors, StringResources.GetString(15934));
                }
            }
            catch (Exception)
            {
            }
            return empty;
        }

        public static string GetResponseFromURL(string strURL, out string strError)
        {
            // This overload passes empty credentials, so no proxy is assigned to the request.
            return GetResponseFromURL(strURL, string.Empty, string.Empty, string.Empty, out strError);
        }

        public static string GetResponseFromURL(string strURL, string user, string pwd, string domain, out string strError)
        {
            IWebProxy proxy = null;
            NetworkCredential nc = null;
            string text = string.Empty;
            strError = string.Empty;
            HttpWebResponse httpWebResponse = null;
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strURL);
                proxy = WebRequest.GetSystemWebProxy();
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                // A null user throws here and is reported through strError; with no user the
                // request keeps its default proxy, and DefaultCredentials go to the target either
                // way.
                if (user.Length > 0)
                {
                    nc = new NetworkCredential(user, pwd, domain);
                    proxy.Credentials = nc;
                    httpWebRequest.Proxy = proxy;
                }
                // HTTP error statuses make GetResponse throw a WebException, so strError gets its
                // message and an empty string is returned.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                if (httpWebResponse != null)
                {
                    // The body is always decoded as UTF-8, whatever charset the response declares.
                    StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                    text = streamReader.ReadToEnd();
                    streamReader.Close();
                }
            }
            catch (global::System.Net.WebException ex)
            {
                strError = ex.Message;
            }
            catch (Exception ex2)
            {
                strError = ex2.Message;
            }
            finally
            {
                // Closing the response in finally releases the connection on both success and
                // failure.
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }
            return text;
        }
    }
}
