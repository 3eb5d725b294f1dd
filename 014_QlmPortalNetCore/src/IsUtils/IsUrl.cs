/*
 * Turns a semicolon-separated setting such as "https@proxy:8080;host2:21" into IsUrl entries
 * holding host, port and protocol. A "name@" prefix picks the protocol, and the rest is either a
 * full URI or "host[:port]". Without the prefix, or with an unknown name, the protocol is All.
 */
using System;

namespace IsUtils
{
	public class IsUrl
	{
		public enum Protocol
		{
			Http,
			Https,
			Ftp,
			Gopher,
			Socks,
			All
		}


		private const string TRACE_API = "IsUrl";

		public string strAddress;
		public string strPort;
		public Protocol eProtocol;
		public IsUrl()
		{
			
		}

		/// <summary>
		/// 옵션 설정값을 구분자 (;) 를 이용하여 Array 로 반환한다
		/// strValue 값이 빈 문자열이면 null 를 반환한다
		/// </summary>
		static public IsUrl[] ParseValue(string strValue)
		{
			if (strValue.Length == 0) return null;

			char[]		Seperator	= { ';' };
			// Empty tokens from ";;" or a trailing ";" are dropped, so the array has one slot per
			// real entry.
			string[]	ArrayResult	= strValue.Split(Seperator, StringSplitOptions.RemoveEmptyEntries);	
			IsUrl[]		isNewUrl	= new IsUrl[ArrayResult.GetLength(0)];

			try
			{
				for (int nIndex=0; nIndex<ArrayResult.GetLength(0); nIndex++)
				{
					string strValue1 = ArrayResult[nIndex];
					if (strValue1.Length > 0)
					{
						Uri		uri = null;
						int		Pos = 0;
						string	strPort = string.Empty;
						IsUrl	isURL = new IsUrl();
						
						if ((Pos = (int) strValue1.IndexOf('@')) != -1)
						{
							// For "https@proxy:8080", strG is "https" and strValue2 is
							// "proxy:8080".
							string strValue2	= strValue1.Substring(Pos+1,strValue1.Length-Pos-1);
							string strG			= strValue1.Substring(0,Pos);

							if (strValue2.IndexOf("://") != -1)
							{
								uri				= new Uri(strValue2);
								isURL.strAddress= uri.Host;
								isURL.strPort	= uri.Port.ToString();
							}
							else if ((Pos = strValue2.IndexOf(':')) != -1)
							{
								isURL.strAddress = strValue2.Substring(0, Pos);
								isURL.strPort = strValue2.Substring(Pos + 1);
							}
							else
							{
								// Here strPort stays null, while the branch without '@' sets it to
								// an empty string.
								isURL.strAddress = strValue2;
							}

							//프로토콜 데이터
							if (String.Compare(strG, "http", true) == 0)
							{
								isURL.eProtocol = Protocol.Http;
							}
							else if (String.Compare(strG, "https", true) == 0)
							{
								isURL.eProtocol = Protocol.Https;
							}
							else if (String.Compare(strG, "ftp", true) == 0)
							{
								isURL.eProtocol = Protocol.Ftp;
							}
							else if (String.Compare(strG, "gopher", true) == 0)
							{
								isURL.eProtocol = Protocol.Gopher;
							}
							else if (String.Compare(strG, "socks", true) == 0)
							{
								isURL.eProtocol = Protocol.Socks;
							}
							else 
							{
								isURL.eProtocol = Protocol.All;
							}
						}	
						else 
						{
							if ((Pos = strValue1.IndexOf(':')) != -1)
							{
								strPort = strValue1.Substring(Pos + 1);
								strValue1 = strValue1.Substring(0, Pos);
							}
							isURL.eProtocol = Protocol.All;
							isURL.strAddress = strValue1;
							isURL.strPort = strPort;
						}

						isNewUrl[nIndex] = isURL; 
					}
				}
			}
			catch (Exception e)
			{
				// After an exception the array is still returned, and any slots not yet filled
				// stay null.
				IsApp.WriteException(e, (int) LOGLEVEL.LOG_ATTN, "ISApp");
			}

			return(isNewUrl);
		}
	}
}
