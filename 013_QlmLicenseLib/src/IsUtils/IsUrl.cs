/*
 * Parses a semicolon-separated list of address entries into IsUrl objects, each holding a host, a
 * port string and a protocol. ParseValue splits the input and checks each entry for a "protocol="
 * prefix. With a prefix, the right side is read either as a full URI or as host[:port], and the
 * prefix is matched to a Protocol. Without one, the entry becomes host[:port] with Protocol.All.
 */
using System;

namespace IsUtils
{
    /// <summary>
    /// Holds info regarding URL
    /// </summary>
    public class IsUrl
    {
        /// <summary>
        /// All is the fallback for entries with no prefix or with an unrecognised one.
        /// </summary>
        public enum Protocol { Http, Https, Ftp, Gopher, Socks, All };

        const string cs_file = "IsUrl";

        public string strAddress;
        /// <summary>
        /// Kept as text; it stays null when a prefixed entry has no port, but is empty for an
        /// unprefixed entry with no port.
        /// </summary>
        public string strPort;
        public Protocol  eProtocol;

        /// <summary>
        /// Takes a string representing an URL and parses it creating IsUrl
        /// </summary>
        /// <param name="strValue">string multiple URLs seperated by ';'
        /// Example of what the URL parser can handle:
        /// "HTTP=127.0.0.1:1000;FTP=FTP://host.example//203.0.113.7:4551;203.0.113.33:78;notes1:9999;http=203.0.113.255"
        /// Each of the ';' are seperate URLs
        /// </param>
        /// <returns>IsUrl[] which is an Array of the Urls parsed out of the string</returns>
        public static IsUrl[] ParseValue(string strValue)
        {
            // An empty input yields null rather than an empty array.
            if (strValue.Length == 0)
                return null;

            // Empty pieces from ";;" or a trailing ';' are dropped, so the array length equals the
            // number of non-empty pieces.
            string[] strUrlList = strValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            IsUrl[] Urls = new IsUrl[strUrlList.Length];

            try
            {
                for (int i = 0; i < strUrlList.Length; i++)
                {
                    string sourceUrl = strUrlList[i];
                    string strPortValue = string.Empty;

                    if (!string.IsNullOrEmpty(sourceUrl))
                    {
                        IsUrl Url = new IsUrl();

                        int nEqualPosition = 0;
                        if ((nEqualPosition = sourceUrl.IndexOf('=')) != -1)
                        {
                            Uri uri = null;

                            string strLeftPart = sourceUrl.Substring(0, nEqualPosition);

                            string strRightPart = sourceUrl.Substring(nEqualPosition + 1, sourceUrl.Length - nEqualPosition - 1);

                            // When the right side contains the StringTable marker string, it is
                            // parsed with Uri, which supplies the host and the effective port; a
                            // malformed value throws and ends the loop through the catch.
                            if (strRightPart.IndexOf(StringTable.Get(6567)) != -1)
                            {
                                uri = new Uri(strRightPart);

                                Url.strAddress = uri.DnsSafeHost;
                                Url.strPort = uri.Port.ToString();
                            }
                            else if ((nEqualPosition = strRightPart.IndexOf(':')) != -1)
                            {
                                Url.strAddress = strRightPart.Substring(0, nEqualPosition);
                                Url.strPort = strRightPart.Substring(nEqualPosition + 1);
                            }
                            else
                            {
                                Url.strAddress = strRightPart;
                            }

                            // The true argument makes the match case-insensitive, so "HTTP" and
                            // "http" both map to Protocol.Http.
                            if (string.Compare(strLeftPart, "http", true) == 0)
                                Url.eProtocol = Protocol.Http;
                            else if (string.Compare(strLeftPart, "https", true) == 0)
                                Url.eProtocol = Protocol.Https;   
                            else if (string.Compare(strLeftPart, "ftp", true) == 0)
                                Url.eProtocol = Protocol.Ftp;
                            else if (string.Compare(strLeftPart, "gopher", true) == 0)
                                Url.eProtocol = Protocol.Gopher;
                            else if (string.Compare(strLeftPart, "socks", true) == 0)
                                Url.eProtocol = Protocol.Socks;
                            else
                                Url.eProtocol = Protocol.All;
                        }
                        else
                        {
                            // "notes1:9999" gives address "notes1" and port "9999"; an entry with
                            // no ':' keeps strPort as an empty string.
                            if ((nEqualPosition = sourceUrl.IndexOf(':')) != -1)
                            {
                                strPortValue = sourceUrl.Substring(nEqualPosition + 1);
                                sourceUrl = sourceUrl.Substring(0, nEqualPosition);
                            }

                            Url.eProtocol = Protocol.All;
                            Url.strAddress = sourceUrl;
                            Url.strPort = strPortValue;
                        }
                        Urls[i] = Url;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Entries after the failing one stay null in the returned array.
                ErrorLogger.Log(Ex, 5, StringTable.Get(7613));
            }

            return Urls;
        }
    }
}
