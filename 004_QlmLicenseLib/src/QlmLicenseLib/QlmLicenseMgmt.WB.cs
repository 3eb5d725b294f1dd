/*
 * Reads a registration key, user details and error messages out of an XML reply, and fetches such
 * replies over HTTP with optional proxy credentials. Neither helper throws on failure: ExtractKey
 * swallows exceptions and returns an empty key, while GetResponseFromURL returns an empty body and
 * puts the exception message in its out parameter.
 */
using System;
using System.Data.OleDb;
using System.Xml;
using System.Net;
using System.IO;
using System.Text;

namespace QlmLicenseLib
{
	public class IsLicense
	{
		public IsLicense()
		{
		}

		public static string ExtractKey(string strXmlFragment, ref string userCompany, ref string userFullName, ref string userEmail, ref string strErrors)
		{
			string strRegKey = string.Empty;

			try
			{
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops LoadXml from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(strXmlFragment);

				// "//" picks the first element with that name anywhere in the document. Each ref
				// value is overwritten only when its element exists, so the caller's values
				// survive when an element is absent.
				XmlNode myNode = xmlDoc.SelectSingleNode("//Code");
				if (myNode != null)
					strRegKey = myNode.InnerText;

				myNode = xmlDoc.SelectSingleNode("//COMPANY_NAME");
				if (myNode != null)
					userCompany = myNode.InnerText;

				myNode = xmlDoc.SelectSingleNode("//USER_NAME");
				if (myNode != null)
					userFullName = myNode.InnerText;

				myNode = xmlDoc.SelectSingleNode("//EMAIL");
				if (myNode != null)
					userEmail = myNode.InnerText;

				System.Collections.IEnumerator myEnum;
				// Every Error element is appended to whatever strErrors already holds, each
				// followed by the same separator.
				myEnum = xmlDoc.SelectNodes("//Error").GetEnumerator();
				myEnum.Reset();
				while (myEnum.MoveNext())
				{
				  XmlNode node = (XmlNode)myEnum.Current;
				  strErrors = strErrors + node.InnerText;
				  strErrors = strErrors + "/n";
				}
			}
			catch (Exception)
			{
			}

			// The key is empty when the XML fails to parse or has no Code element. Ref values set
			// before a failure keep their new contents.
			return strRegKey;
		}

		public static string GetResponseFromURL(string strURL, out string strError)
		{
			return GetResponseFromURL(strURL, String.Empty,String.Empty,String.Empty, out strError);
		}
    
		public static string GetResponseFromURL(string strURL, string user, string pwd, string domain, out string strError) 
		{
			string strResponse = String.Empty;
			strError = String.Empty;

			HttpWebResponse response = null;
			try 
			{
				// Set the URL to retrieve.
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strURL);

                // A proxy is attached and given these credentials only when a user name is
                // supplied. Otherwise the request keeps its default proxy and only the process's
                // default credentials.
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                request.Credentials = CredentialCache.DefaultCredentials;

                // A null user throws here inside the try, so it comes back as strError with an
                // empty response.
                if (user.Length > 0)
                {
                    NetworkCredential credentials = new NetworkCredential(user, pwd, domain);

                    proxy.Credentials = credentials;

                    request.Proxy = proxy;
                }

				// Retrieve the response headers and body.
				response = (HttpWebResponse)request.GetResponse();

				if (response != null)
				{
					// ASCII decoding replaces each non-ASCII byte in the body with '?'.
					StreamReader readStream = new StreamReader (response.GetResponseStream(), Encoding.ASCII);
					strResponse = readStream.ReadToEnd();
					readStream.Close();
				}
			}
			catch (WebException webexcp) 
			{
                // After any failure strResponse is still the empty string, so callers should check
                // strError to tell a failure from an empty body.
                strError = webexcp.Message;
			}
			catch (Exception exception) 
			{
                strError = exception.Message;
			}
			finally
			{
				if (response != null) 
				{
					// Close the response to free resources.
					response.Close();
				}
			}
        
			return strResponse;
		}
	}
}
