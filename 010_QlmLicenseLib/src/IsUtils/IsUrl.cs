/*
 * Turns a semicolon-separated list of proxy-style entries into an array of IsUrl objects, each
 * with an address, an optional port and a protocol. ParseValue creates one object per entry: text
 * before the first '=' picks the protocol, and the text after it gives the address and port.
 * Entries with no '=' get Protocol.All. A parse error is logged and stops the loop, so later array
 * slots stay null.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace IsUtils
{
    /// <summary>
    /// Structure to hold URL data. Use the static ParseValue method to parse a string 
    /// value of the format 'prot:name=address:port; prot:name=address:port'.
    /// </summary>
    public class IsUrl
    {
        private const string rel = "IsUrl";
        /// <summary>
        /// All also serves as the fallback when an entry's protocol text matches none of the known
        /// names.
        /// </summary>
        public enum Protocol
        {
            /// <summary>http:</summary>
            Http,
            /// <summary>https:</summary>
            Https,
            /// <summary>ftp:</summary>
            Ftp,
            /// <summary>gopher:</summary>
            Gopher,
            /// <summary>socks:</summary>
            Socks,
            /// <summary>*:    - any protocol.</summary>
            All
        }
        /// <summary>
        /// An IP address (host name) or the hostname.domain
        /// </summary>
        public string strAddress;
        /// <summary>
        /// Port address as string
        /// </summary>
        public string strPort;
        /// <summary>
        /// Protocol for this URL
        /// </summary>
        public Protocol eProtocol;
        /// <summary>
        /// Standard constructor
        /// </summary>
        public IsUrl()
        {
        }

        /// <summary>
        /// Parse a string to convert it into multiple IsURL structures.
        /// Static method, use to create this object, not the constructor
        /// Format of strValue is "prot:name=address:port; prot:name=address:port"
        /// </summary>
        public static IsUrl[] ParseValue(string strValue)
        {
            // An empty string returns null rather than an empty array; a null argument throws
            // here, before the try block can catch it.
            if ((uint)strValue.Length < 1U) return null;
            // Empty segments are dropped, so "a;;b" yields two entries, but spaces are not
            // trimmed: "a; b" gives the second address a leading space.
            string[] astrURLs = strValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // One slot per entry; any slot not reached because of an exception stays null.
            IsUrl[] aURLs = new IsUrl[astrURLs.Length];

            try
            {
                for (int i = 0; i < astrURLs.Length; i++)
                {
                    // must deconstruct the URL string into the IsURL structure
                    int nIndex = 0;
                    string strPort = string.Empty;
                    Uri sUri = null;

                    string strURL = astrURLs[i];
                    if (strURL.Length > 0)
                    {
                        IsUrl u = new IsUrl();
                        nIndex = 0;

                        // The split is at the first '='; for example "x=host:8080" gives protocol
                        // text "x" and target "host:8080".
                        if ((nIndex = strURL.IndexOf('=')) != -1)
                        {
                            string strTarget = strURL.Substring(nIndex + 1, strURL.Length - nIndex - 1);
                            string strProtocol = strURL.Substring(0, nIndex);

                            // Targets containing this resource string are parsed as a full Uri, so
                            // host and port come from Uri; an invalid Uri throws and ends the loop
                            // through the catch.
                            if (strTarget.IndexOf(StringResources.GetString(43248)) != -1)
                            {
                                sUri = new Uri(strTarget);
                                u.strAddress = sUri.Host;
                                u.strPort = sUri.Port.ToString();
                            }
                            else if ((nIndex = strTarget.IndexOf(':')) != -1)
                            {
                                u.strAddress = strTarget.Substring(0, nIndex);
                                u.strPort = strTarget.Substring(nIndex + 1);
                            }
                            else
                            {
                                // With no ':' the port field is left null, unlike the no-'='
                                // branch below, which sets an empty string.
                                u.strAddress = strTarget;
                            }

                            // Protocol names are matched case-insensitively against resource
                            // strings, and the first match wins.
                            if (string.Compare(strProtocol, StringResources.GetString(43242), true) == 0)
                                u.eProtocol = Protocol.Http;
                            else if (string.Compare(strProtocol, StringResources.GetString(43163), true) == 0)
                                u.eProtocol = Protocol.Https;
                            else if (string.Compare(strProtocol, StringResources.GetString(43123), true) == 0)
                                u.eProtocol = Protocol.Ftp;
                            else if (string.Compare(strProtocol, StringResources.GetString(43127), true) == 0)
                                u.eProtocol = Protocol.Gopher;
                            else if (string.Compare(strProtocol, StringResources.GetString(43118), true) == 0)
                                u.eProtocol = Protocol.Socks;
                            else
                                u.eProtocol = Protocol.All;
                        }
                        else
                        {
                            // Entries with no '=' are taken as a bare address with an optional
                            // port, so "host:80" gives "host" and "80".
                            if ((nIndex = strURL.IndexOf(':')) != -1)
                            {
                                strPort = strURL.Substring(nIndex + 1);
                                strURL = strURL.Substring(0, nIndex);
                            }
                            u.eProtocol = Protocol.All;
                            u.strAddress = strURL;
                            u.strPort = strPort;
                        }

                        aURLs[i] = u;
                    }
                }
            }
            catch (Exception e)
            {
                // After logging, the method still returns the partly filled array rather than
                // null.
                ExceptionLogger.LogException(e, 5, StringResources.GetString(43108));
            }
            return aURLs;
        }
    }
}
