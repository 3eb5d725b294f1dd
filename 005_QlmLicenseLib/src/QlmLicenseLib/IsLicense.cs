/*
 * Holds two separate helpers. ExtractKey pulls the license code, user details and error text out
 * of a License XML document. GetResponseFromURL downloads the body of a URL as UTF-8 text,
 * optionally through the system proxy with explicit credentials. Both catch exceptions rather than
 * throwing them to the caller.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel;

namespace QlmLicenseLib
{
	public class IsLicense
	{
       
		/// <summary>
		/// Returns the /License/Code text, or an empty string. Each ref field is overwritten only
		/// when its element exists; otherwise the caller's value is kept. Error text is appended,
		/// not replaced.
		/// </summary>
		public static string ExtractKey(string strXmlFragment, 
										ref string userCompany, 
										ref string userFullName, 
										ref string userEmail,
                                        ref string strErrors)
		{
			string retVal = string.Empty;
     
			try
			{
                XmlDocument doc = new XmlDocument(); // Retrieve the license key
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the XML.
                doc.XmlResolver = null;
                doc.LoadXml(strXmlFragment);

                System.Xml.XmlNode keyNode = doc.SelectSingleNode("/License/Code");

				bool bFound = keyNode != null;
				if (bFound)
				{
					retVal = keyNode.InnerText;
				}
                

				keyNode = doc.SelectSingleNode("/License/UserCompany");
				bFound = keyNode != null;
				if (bFound)
				{
					userCompany = keyNode.InnerText;
				}
                

				keyNode = doc.SelectSingleNode("/License/UserFullName");
				bFound = keyNode != null;
				if (bFound)
				{
					userFullName = keyNode.InnerText;
				}
                


				keyNode = doc.SelectSingleNode("/License/UserEmail");
				bFound = keyNode != null;
				if (bFound)
				{
					userEmail = keyNode.InnerText;
				}
                

                // Every /License/Errors element is appended in document order with no separator.
                // For example, "A" and "B" become "AB".
                XmlNodeList keyErrors = doc.SelectNodes("/License/Errors");
                

                foreach (XmlNode node in keyErrors)
                {
                    strErrors+= node.InnerText;
                }
                
			}
            catch (System.Exception)
            {
                
            }
		
			// Any parse or query exception is swallowed, so the result holds whatever was read
			// before the failure.
			return retVal;
		}

        public static string GetResponseFromURL(string strURL, out string strError)
        {
            string strResult = null;

            // Empty user, password and domain mean no proxy credentials are set in the full
            // overload.
            strResult = QlmLicenseLib.IsLicense.GetResponseFromURL(strURL, string.Empty, string.Empty, string.Empty, out strError);

        return strResult;
        }
        

        /// <summary>
        /// Returns the body text, or an empty string on failure; in that case strError holds the
        /// exception's full text. user must not be null, because its Length is read.
        /// </summary>
        public static string GetResponseFromURL(string strURL, string user, string pwd, string domain, out string strError)
		{
			string retVal = string.Empty;
            strError = string.Empty;
            HttpWebResponse myHttpWebResponse = null;
            try
            {
                System.Net.HttpWebRequest HttpWReq = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(strURL); 

                // The system proxy is attached to the request only when a user name is given.
                // Otherwise the request keeps its own proxy setting.
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                HttpWReq.Credentials = CredentialCache.DefaultCredentials;

                if (user.Length > 0)
				{
                    NetworkCredential proxyCredential = new NetworkCredential(user, pwd, domain);
                    proxy.Credentials = proxyCredential;
                    HttpWReq.Proxy = proxy;
				}
               
                myHttpWebResponse = (HttpWebResponse)HttpWReq.GetResponse();
                if (myHttpWebResponse != null)
                {
                    // The body is always decoded as UTF-8, whatever charset the response declares.
                    StreamReader strReader = new StreamReader(myHttpWebResponse.GetResponseStream(), Encoding.UTF8);
                    retVal = strReader.ReadToEnd();
                    strReader.Close();		 
                }
              


            }
            catch (System.Net.WebException e)
            {
                strError = e.ToString();
            }
            catch (System.Exception e)
            {
                strError = e.ToString();
            }
            finally
            {
                if (myHttpWebResponse != null)
                {
                    // Closes the response whether reading succeeded or an exception was caught.
                    myHttpWebResponse.Close();
                }
            }
            return retVal;
		}



	}
}
