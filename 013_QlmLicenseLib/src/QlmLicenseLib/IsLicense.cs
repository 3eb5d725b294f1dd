/*
 * Fetches a license response over HTTP and pulls the license key and licensee details out of its
 * XML. GetResponseFromURL downloads the body as UTF-8 text, optionally sending proxy credentials,
 * and reports failures through an error string instead of throwing. ExtractKey reads fixed paths
 * under the /xml root and returns the key. It passes the company, name, email and error text back
 * through ref arguments.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using HtmlAgilityPack;

namespace QlmLicenseLib
{
  /// <summary>
  /// Retrieves and parses license web-service responses
  /// </summary>
  public class IsLicense
  {
    #region Public methods
    public IsLicense()
    {
    }

    /// <summary>
    /// Extracts the license key from a web-service response
    /// </summary>
    /// <param name="strXmlFragment">Web-service response</param>
    /// <param name="userCompany"></param>
    /// <param name="userFullName"></param>
    /// <param name="userEmail"></param>
    /// <param name="strErrors"></param>
    ///
    /// <returns>License key</returns>
    public static string ExtractKey(string strXmlFragment,
      ref string userCompany, ref string userFullName, ref string userEmail, ref string strErrors)
    {
      // Stays empty unless a /xml/base64 node is found, so an empty return means no key was
      // present or parsing failed first.
      string strKey = string.Empty;

      // Create the XmlDocument
      XmlDocument doc = null;

      try
      {
        doc = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities that the response
        // refers to.
        doc.XmlResolver = null;
        doc.LoadXml(strXmlFragment);

        XmlNode node = null;
        IEnumerator ienum = null;

        // Extract license key
        node = doc.SelectSingleNode("/xml/base64");
        // Each ref argument is overwritten only when its node exists; otherwise the caller's value
        // is kept.
        if (node != null)
        {
          strKey = QlmLicenseLib.IsSql.GetString(node);
        }

        // Extract license data - license details

        node = doc.SelectSingleNode("/xml/c");
        if (node != null)
        {
          userCompany = QlmLicenseLib.IsSql.GetString(node);
        }

        node = doc.SelectSingleNode("/xml/f");
        if (node != null)
        {
          userFullName = QlmLicenseLib.IsSql.GetString(node);
        }

        node = doc.SelectSingleNode("/xml/m");
        if (node != null)
        {
          userEmail = QlmLicenseLib.IsSql.GetString(node);
        }

        XmlNodeList nodeList = doc.SelectNodes("/xml/EM");
        ienum = nodeList.GetEnumerator();
        ienum.Reset();
        while (ienum.MoveNext())
        {
          node = (XmlNode)ienum.Current;
          // Each /xml/EM node is appended after a newline, so nodes A and B added to an empty
          // string give a newline, A, a newline, then B.
          strErrors += "\n" + QlmLicenseLib.IsSql.GetString(node);
        }
      }
      catch (Exception)
      {
      }

      // Malformed XML exceptions are swallowed, so a key read before the failure, and any ref
      // values already set, are still returned.
      return strKey;
    }
    #endregion
    #region Web requests
    public static string GetResponseFromURL(string strURL, out string strError)
    {
      // An empty user means no proxy credentials are set, so only the default credentials go with
      // the request.
      return GetResponseFromURL(strURL, string.Empty, string.Empty, string.Empty, out strError);
    }

    public static string GetResponseFromURL(string strURL, string user, string pwd, string domain, out string strError)
    {
      strError = string.Empty;
      string strResponse = string.Empty;
      HttpWebResponse webResponse = null;

      try
      {
        HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(strURL);

        IWebProxy px = WebRequest.GetSystemWebProxy();
        webRequest.Credentials = CredentialCache.DefaultCredentials;

        // Only a non-empty user switches the request to the system proxy carrying these
        // credentials; otherwise the request's proxy is left unchanged.
        bool bRequestCredentials = (user != null && user.Length > 0);
        if (bRequestCredentials)
        {
          NetworkCredential nwCredentials = new NetworkCredential(user, pwd, domain);

          px.Credentials = nwCredentials;
          webRequest.Proxy = px;
        }
        // Get the response stream and read it
        webResponse = (HttpWebResponse)webRequest.GetResponse();

        if (webResponse != null)
        {
          StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);

          // We have a response
          strResponse = reader.ReadToEnd();

          // Close the response stream
          reader.Close();
        }
      }
      catch (WebException webExcp)
      {
        // Both exception paths leave strResponse empty, so callers must check strError to tell a
        // failure from an empty body.
        strError = QlmLicenseLib.ExceptionHelper.BuildString(webExcp);
      }
      catch (Exception exp)
      {
        strError = QlmLicenseLib.ExceptionHelper.BuildString(exp);
      }
      finally
      {
        // Closing the response in finally releases it on both the success and error paths.
        if (webResponse != null)
          webResponse.Close();
      }

      return strResponse;
    }
    #endregion
  }
}
