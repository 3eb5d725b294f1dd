/*
 * Reads fields out of a license-service XML reply and downloads text from a URL. ExtractKey pulls
 * the key and the user's company, name and email from fixed paths under
 * /return/response/retVal/arraysOut, and appends a line to strErrors for each
 * /return/response/errors node. GetResponseFromURL sends an HTTP request through the default or
 * system proxy and returns the body decoded as UTF-8, putting exception text in strError. Neither
 * method throws to its caller, and the two share no state.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{

    public class IsLicense
    {
        public IsLicense()
        {
        }
        
        /// <summary>
        /// Ref arguments whose node is missing keep their incoming values, and any parse error is
        /// swallowed, so the method returns whatever key was found so far, possibly empty.
        /// </summary>
        public static string ExtractKey(string strXmlFragment, ref string userCompany, ref string userFullName, ref string userEmail, ref string strErrors)
        {
            string strKey = string.Empty;

            try
            {
                XmlDocument myXmlDocument = new XmlDocument();
                XmlNode myXmlNode;
                // Without a resolver the parser does not fetch external DTDs or entities named in
                // the fragment.
                myXmlDocument.XmlResolver = null;
                myXmlDocument.LoadXml(strXmlFragment);

                myXmlNode = myXmlDocument.SelectSingleNode("/return/response/retVal/arraysOut/arraysOut1");
                if (myXmlNode != null)
                    strKey = myXmlNode.InnerText;

                myXmlNode = myXmlDocument.SelectSingleNode("/return/response/retVal/arraysOut/arraysOut2");
                if (myXmlNode != null)
                    userCompany = myXmlNode.InnerText;

                myXmlNode = myXmlDocument.SelectSingleNode("/return/response/retVal/arraysOut/arraysOut3");
                if (myXmlNode != null)
                    userFullName = myXmlNode.InnerText;

                myXmlNode = myXmlDocument.SelectSingleNode("/return/response/retVal/arraysOut/arraysOut4");
                if (myXmlNode != null)
                    userEmail = myXmlNode.InnerText;

                System.Xml.XmlNodeList myXmlNodeList = myXmlDocument.SelectNodes("/return/response/errors");
                IEnumerator myEnumerator = myXmlNodeList.GetEnumerator();
                myEnumerator.Reset();
                    while (myEnumerator.MoveNext())
                    {
                        XmlNode aNode = (XmlNode)myEnumerator.Current;
                        // String.Concat treats a null strErrors as empty, so two error nodes "A"
                        // and "B" add two prefixed lines, each ending in CRLF.
                        strErrors = String.Concat(strErrors, "There are errors in key generation: ", aNode.InnerText, "\r\n");
                    }
            }
            catch (System.Exception)
            {
            }
            return strKey;            
        }

        public static string GetResponseFromURL(string strURL, out string strError)
        {
            string strResponse = string.Empty;
            strError = string.Empty;
            // Empty user, password and domain make the other overload skip the credential branch
            // and use the default proxy.
            strResponse = GetResponseFromURL(strURL, string.Empty, string.Empty, string.Empty, out strError);
            return strResponse;  
        }

        public static string GetResponseFromURL(string strURL, string user, string pwd, string domain, out string strError)
        {
            string strResponse = string.Empty;
            strError = string.Empty;

            HttpWebResponse myResponse = null;
            try
                {
                    HttpWebRequest myRequest = default(HttpWebRequest);
                    myRequest = (HttpWebRequest)WebRequest.Create(strURL);
                    System.Net.IWebProxy defaultProxy = WebRequest.GetSystemWebProxy();
                    myRequest.Proxy = WebRequest.DefaultWebProxy;
                    // A null user throws here, and the general catch turns that into strError text
                    // with an empty response.
                    if (user.Length > 0)
                    {
                        NetworkCredential myCredentials = new NetworkCredential(user, pwd, domain);
                        // The credentials are attached to the system proxy, so they authenticate
                        // to the proxy rather than to the target server.
                        defaultProxy.Credentials = myCredentials;
                        myRequest.Proxy = defaultProxy;    
                    }
                    // GetResponse throws WebException for error status codes, so strError then
                    // holds the full exception text and the response stays empty.
                    myResponse = (HttpWebResponse) myRequest.GetResponse();
                    if (myResponse != null)
                    {
                        StreamReader myReader = default(StreamReader);
                        myReader = new StreamReader(myResponse.GetResponseStream(), Encoding.UTF8);
                        strResponse = myReader.ReadToEnd();
                        myReader.Close();
                    }
                }
                catch (WebException e)
                {
                    strError = e.ToString();
                }
                catch (System.Exception e)
                {
                    strError = e.ToString();
                }
                finally
                {
                    // Closing the response in finally releases the connection even when reading
                    // the body throws.
                    if (myResponse != null)
                    {
                        myResponse.Close();
                    }
                }
            return strResponse;            
        }
    }

}
