/*
 * Parses a semicolon-separated proxy list into IsUrl entries, each holding a host, a port string
 * and a protocol. An entry with '=' takes the protocol from the name before it and the address
 * from the text after it, read as a full URI when it contains "://", or else split at the first
 * colon. An entry without '=' gets Protocol.All and is split at its first colon. Any exception is
 * logged and ends parsing, and the array is returned with the unparsed slots left null.
 */
using System;

namespace IsUtils
{
    public class IsUrl
    {
        // Constants
        private const string ClassName = "IsUrl";

        // Types for ParseValue

        public enum Protocol { Http = 0, Https, Ftp, Gopher, Socks, All };

        // Fields
        public string strAddress;
        /// <summary>
        /// Port as text: the URI's port, the text after the colon, an empty string in the form
        /// without '=', or null when a '=' entry has no colon.
        /// </summary>
        public string strPort;

        public Protocol eProtocol;

        // Functions
        
        public static IsUrl[] ParseValue(string strValue)
        {
            Uri uUri;
            IsUrl[] pProxies;


            // An empty string yields null, not an empty array.
            if (strValue.Length == 0)
                return (IsUrl[]) null;

            // Split everything into ";"
            char[] achTokenSeperators ={ ';'};
            // RemoveEmptyEntries drops empty tokens, so "a;;b" gives two tokens and two array
            // slots.
            string[] astrRaw = strValue.Split(achTokenSeperators, StringSplitOptions.RemoveEmptyEntries);


            string strProtocol = string.Empty;

            uUri = null;

            // There is one slot per token, filled by index, so a slot stays null if an exception
            // stops the loop before reaching it.
            pProxies = new IsUrl[astrRaw.Length];

            // A malformed URI in any token throws here and stops parsing of that token and every
            // later one.
            try
            {
                for (int i = 0; i < astrRaw.Length; i++)
                {
                    string strRaw = astrRaw[i];
                    string strPort = string.Empty;

                    if (strRaw.Length == 0)
                        continue;

                    IsUrl pNewProxy = new();

                    int iPos;

                    // The entry is split at its first '=': "https=proxy:8080" gives protocol text
                    // "https", address "proxy" and port "8080".
                    if ((iPos = strRaw.IndexOf('=')) != -1)
                    {
                        //New Version

                        string strProt = strRaw.Substring(iPos + 1);

                        if (strProt.IndexOf("://") != -1)
                        {
                            uUri = new Uri(strProt);

                            pNewProxy.strAddress = uUri.Host;
                            pNewProxy.strPort = uUri.Port.ToString();
                        }
                        else
                        {
                            int iPortPos;

                            // Only the first colon splits, so "h:1:2" gives address "h" and port
                            // "1:2"; with no colon the port stays null.
                            if ((iPortPos = strProt.IndexOf(':')) != -1)
                            {
                                pNewProxy.strAddress = strProt.Substring(0, iPortPos);
                                pNewProxy.strPort = strProt.Substring(iPortPos + 1);
                            }
                            else
                            {
                                pNewProxy.strAddress = strProt;
                            }
                        }

                        strProtocol = strRaw.Substring(0, iPos);


                        // The match ignores case, so "HTTP" maps to Http; any unrecognised name,
                        // including an empty one, maps to All.
                        if (strProtocol.ToLower() == "http")
                        {
                            pNewProxy.eProtocol = Protocol.Http;
                        }
                        else if (strProtocol.ToLower() == "https")
                        {
                            pNewProxy.eProtocol = Protocol.Https;
                        }
                        else if (strProtocol.ToLower() == "ftp")
                        {
                            pNewProxy.eProtocol = Protocol.Ftp;
                        }
                        else if (strProtocol.ToLower() == "gopher")
                        {
                            pNewProxy.eProtocol = Protocol.Gopher;
                        }
                        else if (strProtocol.ToLower() == "socks")
                        {
                            pNewProxy.eProtocol = Protocol.Socks;
                        }
                        else
                        {
                            pNewProxy.eProtocol = Protocol.All;
                        }
                    }
                    else
                    {
                        //Old Version

                        if ((iPos = strRaw.IndexOf(':')) != -1)
                        {
                            // "host:3128" becomes address "host" and port "3128"; with no colon
                            // the port stays an empty string.
                            strPort = strRaw.Substring(iPos + 1);
                            strRaw = strRaw.Substring(0, iPos);
                        }

                        pNewProxy.eProtocol = Protocol.All;

                        pNewProxy.strAddress = strRaw;
                        pNewProxy.strPort = strPort;
                    }

                    pProxies[i] = pNewProxy;
                }
            }
            catch (Exception e)
            {
                QlmLicenseLib.LOG.AR(e, 5, "ParseValue");
            }
            return (pProxies);
        }
    }
}
