/*
 * Splits a semicolon-separated proxy setting into IsUrl objects, one array slot per entry, each
 * holding a host, a port string and a protocol. A protocol=value entry picks its protocol by
 * case-insensitive name, and a bare host or host:port entry gets Protocol.All. Values containing
 * "://" go through Uri, and other values are split at their first colon.
 */
using System;

namespace IsUtils
{
    /// <summary>
    /// 解析字符串，识别出URL的协议、服务器地址和端口号。
    /// </summary>
    public class IsUrl
    {
        #region 构造函数

        public IsUrl()
        {
        }
        #endregion //构造函数

        #region 类变量
        private const string TName = "IsUrl";

        //属性
        public string strAddress;
        /// <summary>
        /// Port is kept as text: digits from the input, Uri.Port converted to a string, an empty
        /// string for a bare host, or null when a protocol=host entry has no colon.
        /// </summary>
        public string strPort;
        public Protocol eProtocol;
        /// <summary>
        /// All marks an entry with no protocol prefix, or with a prefix that matches none of the
        /// five names.
        /// </summary>
        public enum Protocol
        {
            Http,
            Https,
            Ftp,
            Gopher,
            Socks,
            All
        }
        #endregion // 类变量

        #region 主函数

        /// <summary>
        /// 解析代理服务器字符串
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns>代理服务器数组</returns>
        public static IsUrl[] ParseValue(string strValue)
        {
            // Empty input returns null, while input made only of semicolons such as ";;" returns a
            // zero-length array.
            if ("" == strValue)
            {
                return null;
            }

            char[] cSplitChar = { ';' };
            String[] strServerArray = strValue.Split(cSplitChar,
                StringSplitOptions.RemoveEmptyEntries);

            //声明返回值
            IsUrl[] isvReturnProxyValue = new IsUrl[strServerArray.Length];

            /*将每个元素解析为URL对象*/

            //声明临时变量
            int i;
            //声明分隔后的字符串
            String strSplitedServer;

            // Any exception, for example a UriFormatException from new Uri, ends the loop. Slots
            // not yet filled stay null, and the partly filled array is still returned.
            try
            {
                for (int nIndex = 0; nIndex < strServerArray.Length; nIndex++)
                {
                    strSplitedServer = strServerArray[nIndex];//赋值到分隔后的字符串
                    String strKey = string.Empty;
                    Uri URI = null;
                    //若长度不是0
                    if ("" != strSplitedServer)
                    {
                        IsUrl url = new IsUrl();
                        //若有协议=地址的键值对
                        if ((i = strSplitedServer.IndexOf('=')) != -1)
                        {
                            // Everything after the first '=' is the value and everything before it
                            // is the protocol name, so "http=host:8080" gives "host:8080" and
                            // "http".
                            strKey = strSplitedServer.Substring(i + 1,
                                strSplitedServer.Length - i - 1);
                            String strProtocol = strSplitedServer.Substring(0, i);
                            // Only values containing a scheme prefix ("://") go through Uri, which
                            // takes the host and the numeric port from it.
                            if (strKey.IndexOf("://") != -1)
                            {
                                URI = new Uri(strKey);
                                url.strAddress = URI.Host;
                                url.strPort = System.Convert.ToString(URI.Port);
                            }
                            else
                            {
                                // Without a scheme the value is split at its first colon, so
                                // "host:8080" becomes address "host" and port "8080". With no
                                // colon, strPort is left null.
                                if ((i = strKey.IndexOf(':')) != -1)
                                {
                                    url.strAddress = strKey.Substring(0, i);
                                    url.strPort = strKey.Substring(i + 1);
                                }
                                else
                                    url.strAddress = strKey;
                            }
                            //若是http协议
                            if (string.Compare(strProtocol, "HTTP", true) == 0)
                            {
                                url.eProtocol = Protocol.Http;
                            }
                            //若是https协议
                            else if (string.Compare(strProtocol, "HTTPS", true) == 0)
                            {
                                url.eProtocol = Protocol.Https;
                            }
                            //若是Ftp协议
                            else if (string.Compare(strProtocol, "FTP", true) == 0)
                            {
                                url.eProtocol = Protocol.Ftp;
                            }
                            //若是Gopher协议
                            else if (string.Compare(strProtocol, "GOPHER", true) == 0)
                            {
                                url.eProtocol = Protocol.Gopher;
                            }
                            //若是socks协议
                            else if (string.Compare(strProtocol, "SOCKS", true) == 0)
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
                            //若有地址:端口
                            if ((i = strSplitedServer.IndexOf(':')) != -1)
                            {
                                //获取端口
                                strKey = strSplitedServer.Substring(i + 1);
                                //获取地址
                                strSplitedServer = strSplitedServer.Substring(0, i);
                            }
                            //没有指定协议就是全协议
                            url.eProtocol = Protocol.All;

                            // A bare "host:3128" yields address "host" and port "3128". A plain
                            // "host" keeps the per-entry empty strKey as its port.
                            url.strAddress = strSplitedServer;
                            url.strPort = strKey;
                        }

                        //设置相应数据并添加
                        isvReturnProxyValue[nIndex] = url;
                    }
                }
            }
            catch (Exception Ex)
            {
                Logger.GetInstance().WriteMsg(5, "解析代理服务器网址出错。");
            }

            //返回
            return isvReturnProxyValue;
        }

        #endregion // 主函数

    }
}
