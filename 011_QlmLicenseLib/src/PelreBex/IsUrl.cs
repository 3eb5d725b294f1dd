/*
 * Parses a semicolon-separated list of addresses into IsUrl records holding host, port and
 * protocol. ParseValue is the only entry point. Each entry is either 'scheme=target' or a bare
 * 'host:port'. Each result sits at the same index as its entry in the split list.
 */
using System;

namespace PelreBex
{
    public class IsUrl
    {
        #region Internal Members

        const string cModule = "IsUrl";

        #endregion

        #region Internal Types

        /// <summary>
        /// All marks an entry with no scheme, or with a scheme name that none of the comparisons in
        /// ParseValue match.
        /// </summary>
        public enum Protocol
        {
            Http,
            Https,
            Ftp,
            Gopher,
            Socks,
            All
        };


        #endregion

        #region External Members

        public string strAddress;
        public string strPort;
        public Protocol eProtocol;
        #endregion

        public IsUrl() { }

        #region Static Methods


        /// <summary>
        /// Returns null for an empty string. If parsing fails, the error is logged and the array
        /// comes back with the failed entry and every later one left null.
        /// </summary>
        public static IsUrl[] ParseValue(string strValue)
        {
            if (strValue.Length == 0)
                return null;
            // Empty pieces, as in 'a;;b', are dropped, so the output length counts only non-empty
            // entries.
            string[] urls = strValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            IsUrl[] urlsOut = new IsUrl[urls.Length];

            try
            {
                string strUrl = string.Empty;
                IsUrl url;
                int i;
                int delimIdx;
                Uri uri = null;
                string strPort = string.Empty;
                string strAddr = string.Empty;
                string strSemi = string.Empty;
                for (i = 0; i < urls.Length; i++)
                {
                    strUrl = urls[i];
                    strPort = string.Empty;
                    if (strUrl.Length != 0)
                    {
                        url = new IsUrl();
                        
                        // For example, 'http=proxy:8080' splits into strAddr 'http' and strSemi
                        // 'proxy:8080'.
                        if( (delimIdx=strUrl.IndexOf('='))!=-1)
                        {
                            strSemi = strUrl.Substring(delimIdx + 1, strUrl.Length - delimIdx - 1);
                            strAddr=strUrl.Substring(0,delimIdx);
                            // Without '//' the target is read as host[:port]. When no colon
                            // follows, url.strPort stays null rather than empty.
                            if (strSemi.IndexOf("//") == -1)
                            {
                                if ((delimIdx = strSemi.IndexOf(':')) != -1)
                                {
                                    url.strAddress = strSemi.Substring(0, delimIdx);
                                    url.strPort = strSemi.Substring(delimIdx + 1);
                                }
                                else
                                {
                                    url.strAddress = strSemi;
                                }

                            }
                            else
                            {
                                uri = new Uri(strSemi);
                                url.strAddress = uri.Host;
                                int lPort = uri.Port;
                                url.strPort = lPort.ToString();
                            }

                            // Scheme names compare case-insensitively, so 'HTTPS' matches Https,
                            // while an unknown name like 'socks5' falls through to All.
                            if (string.Compare(strAddr,"http", true) == 0)
                            {
                                url.eProtocol = Protocol.Http;
                            }
                            else if (string.Compare(strAddr, "https", true) == 0)
                            {
                                url.eProtocol = Protocol.Https;
                            }
                            else if (string.Compare(strAddr, "ftp", true) == 0)
                            {
                                url.eProtocol = Protocol.Ftp;
                            }
                            else if (string.Compare(strAddr, "gopher", true) == 0)
                            {
                                url.eProtocol = Protocol.Gopher;
                            }
                            else if (string.Compare(strAddr, "socks", true) == 0)
                            {
                                url.eProtocol = Protocol.Socks;
                            }
                            else
                            {
                                url.eProtocol = Protocol.All;
                            }
                       
                        }
                        else
                        {
                            // A bare entry like 'proxy:3128' gives address 'proxy' and port
                            // '3128'. Without a colon the port is the empty string.
                            if ((delimIdx = strUrl.IndexOf(':')) != -1)
                            {
                                strPort = strUrl.Substring(delimIdx + 1);
                                strUrl = strUrl.Substring(0, delimIdx);
                            }

                            url.eProtocol = Protocol.All;
                            url.strAddress = strUrl;
                            url.strPort = strPort;
                        }
                        urlsOut[i] = url;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, 5, "Error parsing string value");
            }

            return urlsOut;

        }

        #endregion

    }

}
