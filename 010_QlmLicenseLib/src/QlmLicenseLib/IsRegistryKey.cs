using System;
using System.Data;
using System.Web;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Management;

using System.Security.AccessControl;

namespace QlmLicenseLib
{
	/// <summary>
	/// IsRegistryKey 的摘要说明。
	/// </summary>
	public class IsRegistryKey
	{
		private const string topicname_						= "IsRegistryKey";
		private const string constPath_						= "&#";

		public IsRegistryKey(){
			//
			// 缺省构造函数
			//
		}

		#region IsRegistryKey-设置子项值

		/// <summary>
		/// 设置子项值
		/// </summary>
		/// <param name="topkey">顶层项</param>
		/// <param name="subkey">指定项</param>
		/// <param name="name">名称</param>
		/// <param name="keyValue">值</param>
		public static bool			SetValue(RegistryKey topkey,string subkey,string name,object keyValue){
			try{
				// The opened key is disposed once the value has been written.
				RegistryKey xKey = topkey.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if ((xKey != null))
				{
					using (xKey) return SetValue(xKey,name,keyValue);
				}//if			 
			}
			catch(System.Security.SecurityException){
				return false;
			}
			catch(System.UnauthorizedAccessException){
				return false;
			}
			catch{
			}

			// A missing subkey and any swallowed exception both end here with false.
			return false;
		}//end(SetValue)

		/// <summary>
		/// 设置子项值
		/// </summary>
		/// <param name="key">子项</param>
		/// <param name="name">名称</param>
		/// <param name="keyValue">值</param>
		public static bool			SetValue(RegistryKey key,string name,object keyValue){
			int		xKeyValueNum = 0;
			bool	xret = false;

			// A null value is never written and returns false; every exception from the write is
			// swallowed and also returns false.
			if(keyValue!=null)
			{
				try
				{
					// Comparing lower-cased type names matches only a boxed int exactly; any other
					// type goes through the general overload, which lets the registry pick the
					// value kind.
					if(keyValue.GetType().ToString().ToLower()==typeof(int).ToString().ToLower())
					{
						xKeyValueNum = (int)keyValue;

						key.SetValue(name,xKeyValueNum);
						xret = true;
					}//end if
					else
					{
						key.SetValue(name,keyValue);
						xret = true;
					}//end if
				}
				catch(System.Security.SecurityException){
				}
				catch(System.UnauthorizedAccessException){
				}
				catch{
				}
			}//end if

			return xret;
		}//end(SetValue)

		#endregion
	
		#region IsRegistryKey-读取子项值

		/// <summary>
		/// 获取子项值
		/// </summary>
		/// <param name="topkey">顶层项</param>
		/// <param name="subkey">指定项</param>
		/// <param name="name">名称</param>
		/// <returns>指定项的value值</returns>
		public static object	GetValue(RegistryKey topkey,string subkey,string name){
			// Unlike the string reader, exceptions from opening the key propagate to the caller.
			RegistryKey xKey = topkey.OpenSubKey(subkey, false);
            if (xKey != null)
			{
				using (xKey) return GetValue(xKey,name);
			}//end if

			return null;
		}//end(GetValue)

		/// <summary>
		/// 获取子项值
		/// </summary>
		/// <param name="key">指定项</param>
		/// <param name="name">名称</param>
		/// <returns>指定项的value值</returns>
		public static object	GetValue(RegistryKey key,string name){
			return key.GetValue(name);
		}//end(GetValue)

		#endregion

		#region IsRegistryKey-读取子项的指定类型值

		#region IsRegistryKey-获取string类型的值

		/// <summary>
		/// 获取指定数据的内容
		/// </summary>
		/// <param name="topkey">顶层项</param>
		/// <param name="subkey">指定项</param>
		/// <param name="name">名称</param>
		/// <returns>指定项的value值</returns>
		public static string	GetStringValue(RegistryKey topkey,string subkey,string name){
			try{
				RegistryKey xKey = topkey.OpenSubKey(subkey);
                if (xKey != null)
					using (xKey) return GetStringValue(xKey,name);
			}
			catch{
			}

			return string.Empty;
		}//end(GetStringValue)

		/// <summary>
		/// 获取指定数据的内容
		/// </summary>
		/// <param name="key">指定项</param>
		/// <param name="name">名称</param>
		/// <returns>指定项的value值</returns>
		public static string		GetStringValue(RegistryKey key,string name){
			string xvalue = string.Empty;
			// A value stored as a non-string type throws InvalidCastException here; only a missing
			// value maps to an empty string.
			xvalue = (string)key.GetValue(name);

            if ((xvalue != null) == false)
				xvalue = string.Empty;
			
			return xvalue;
		}//end(GetStringValue)

		#endregion

		#region IsRegistryKey-获取int类型的值

		/// <summary>
		/// 获取指定数据的内容		
		/// </summary>
		/// <param name="topkey">顶层项</param>
		/// <param name="subkey">指定项</param>
		/// <param name="name">名称</param>
		/// <param name="nDefault">该值不存在时的默认值</param>
		/// <returns>指定项的value值</returns>
		public static int		GetIntValue(RegistryKey topkey,string subkey,string name,int nDefault){
			RegistryKey xKey = topkey.OpenSubKey(subkey);
            if (xKey != null)
				using (xKey) return GetIntValue(xKey,name,nDefault);

			return nDefault;
		}//end(GetIntValue)

		/// <summary>
		/// 获取指定数据的内容		
		/// </summary>
		/// <param name="key">指定项</param>
		/// <param name="name">名称</param>
		/// <param name="nDefault">该值不存在时的默认值</param>
		/// <returns>指定项的value值</returns>
		public static int		GetIntValue(RegistryKey key,string name,int nDefault){
			int xvalue = nDefault;

			object xtemp = key.GetValue(name);            
			if(xtemp != null)
				xvalue = (int)xtemp;
			else
				xvalue = nDefault;
			
			return xvalue;
		}//end(GetIntValue)

		/// <summary>
		/// 获取指定数据的内容		
		/// </summary>
		/// <param name="key">指定项</param>
		/// <param name="name">名称</param>		
		/// <returns>指定项的int值</returns>
		public static int		GetIntValue(RegistryKey key,string name){
			return GetIntValue(key,name,0);			
		}//end(GetIntValue)

		#endregion

		#region IsRegistryKey-获取bool类型的值

		/// <summary>
		/// 获取指定数据的内容		
		/// </summary>
		/// <param name="topkey">顶层项</param>
		/// <param name="subkey">指定项</param>
		/// <param name="name">名称</param>
		/// <param name="bDefault">该值不存在时的默认值</param>
		/// <returns>指定项的bool值</returns>
		public static bool		GetBoolValue(RegistryKey topkey,string subkey,string name,bool bDefault){
			RegistryKey xKey = topkey.OpenSubKey(subkey);
            if (xKey != null)
				using (xKey) return GetBoolValue(xKey,name,bDefault);

			return bDefault;
		}//end(GetBoolValue)

		/// <summary>
		/// 获取指定数据的内容
		/// </summary>
		/// <param name="key">指定项</param>
		/// <param name="name">名称</param>
		/// <param name="bDefault">该值不存在时的默认值</param>
		/// <returns>指定项的bool值</returns>
		public static bool		GetBoolValue(RegistryKey key,string name,bool bDefault){
			bool xvalue = bDefault;

			object xtemp = key.GetValue(name);            
			if(xtemp != null)
				xvalue = Convert.ToBoolean(xtemp);					
			
			return xvalue;
		}//end(GetBoolValue)

		#endregion

		#endregion

		#region IsRegistryKey-删除子项

		/// <summary>
		/// 删除子项
		/// </summary>
		/// <param name="topkey">顶层项</param>
		/// <param name="subkey">指定项</param>
		/// <param name="name">名称</param>
		public static void		Delete(RegistryKey topkey,string subkey,string name){
			using RegistryKey xKey = topkey.OpenSubKey(subkey,true);
            if (xKey != null)
			{
				// DeleteValue throws when the value does not exist; only a missing subkey is
				// skipped quietly.
				using (xKey) xKey.DeleteValue(name);
			}//end if
		}//end(Delete)

		/// <summary>
		/// 删除子项
		/// </summary>
		/// <param name="topkey">顶层项</param>
		/// <param name="subkey">指定项</param>
		public static void		DeleteKey(RegistryKey topkey,string subkey){
			if(topkey!=null)
			{
                // DeleteSubKey throws if the subkey has children of its own.
                RegistryKey xKey = topkey.OpenSubKey(subkey);
                if (xKey != null)
				{
					xKey.Close();
					topkey.DeleteSubKey(subkey);
				}//end if
			}//end if
		}//end(Delete)

		#endregion

		#region IsRegistryKey-转换注册表项名称为文字标识

		/// <summary>
		/// 转换注册表项名称为文字标识
		/// </summary>
		/// <param name="oValue">注册表项名称</param>
		/// <returns>注册表项名称对应的文字标识</returns>
		public static string	ConvertToString(object oValue){
			string xreturn = string.Empty;						
			string xvType = "";

			if(oValue != null)
				xvType = oValue.GetType().ToString();

            // A null value leaves the type name empty, matches no branch, and returns an empty
            // string; other types such as long also return empty.
            if (string.Equals(xvType, "System.Byte[]", StringComparison.OrdinalIgnoreCase))
			{
				xvType = "REG_BINARY";

				if(oValue != null)
					xreturn = string.Format("0x{0}", ConvertBinaryToString(oValue));
			}
			else if(string.Equals(xvType, typeof(int).ToString(), StringComparison.OrdinalIgnoreCase))
			{
				xvType = "REG_DWORD";
				if(oValue != null)
					xreturn = oValue.ToString();
			}
			else if (string.Equals(xvType, "System.String[]", StringComparison.OrdinalIgnoreCase))
			{
				xvType = "REG_MULTI_SZ";
				xreturn = ConvertMultiStringToString(oValue);
			}
			else if(string.Equals(xvType, "System.String", StringComparison.OrdinalIgnoreCase))
			{
				xvType = "REG_SZ";
				xreturn = System.Convert.ToString(oValue);
			}

			return xreturn;
		}//end(ConvertToString)	
	
		#endregion
	
		#region IsRegistryKey-转换二进制文件为字符串
		/// <summary>
		/// 转换二进制文件为字符串
		/// </summary>
		/// <param name="oValue">二进制文件值</param>
		/// <returns>文件对应的字符串</returns>
		public static string	ConvertBinaryToString(object oValue){
			byte[] xValue = null;
			string xreturn = string.Empty;

			xValue = (byte[])oValue;
			
			int xLenth = xValue.Length;
			for(int i = 0; i<xLenth; i++)
			{
				// X2 pads each byte to two upper-case digits, so { 0x0A, 0xFF } gives "0AFF", the
				// form ConvertStringToBinary reads back.
				string xsteptemp = string.Format("{0}", ((byte)xValue[i]).ToString("X2"));

				xreturn+=xsteptemp;
			}//end for(int i = 0; i<xLenth; i++)

			return xreturn;
		}//end(ConvertToString)	

		/// <summary>
		/// 转换字符串为二进制文件
		/// </summary>
		/// <param name="strValue">字符串值</param>
		/// <returns>字符串对应的二进制文件</returns>
		public static byte[]	ConvertStringToBinary(string strValue){
			// An odd length drops the final character, since the array holds i / 2 bytes and the
			// loop reads pairs; "ABC" gives one byte, 0xAB. Text shorter than two chars returns
			// null, not an empty array.
			int i = StringUtils.Length(strValue);
			if(i < 2)
				return null;

			byte[] xreturn = new byte[i / 2];

			int j = 0, k = 0;
			while(true)
			{
				if(j + 1 < i)
				{
					string xsteptemp = strValue.Substring(j, 2);
					// AllowHexSpecifier takes the pair as bare hex with no "0x" prefix; a non-hex
					// pair throws FormatException, which is not caught here.
					int xbyte = int.Parse(xsteptemp, System.Globalization.NumberStyles.AllowHexSpecifier);
					j = j + 2;
					xreturn[k] = Convert.ToByte(xbyte);
					k++;
					continue;
				}//end if
				break;
			}//end while
			
			return xreturn;
		}//end(ConvertToString)	
	
		#endregion

		#region IsRegistryKey-转换注册表项(REG_MULTI_SZ)名称为字符串

		/// <summary>
		/// 转换注册表项名称为文字标识
		/// </summary>
		/// <param name="oValue">注册表项名称</param>
		/// <returns>注册表项名称对应的文字标识</returns>
		public static string	ConvertMultiStringToString(object oValue){
			string xreturn = string.Empty;						

			Array	xMultiStr = (Array)oValue;
			int xLenth = xMultiStr.Length;
			for(int i = 0; i<xLenth; i++)
			{
				xreturn += Convert.ToString(xMultiStr.GetValue(i));
				// Every element, the last included, is followed by the separator, so an empty
				// array gives an empty string and ConvertStringToMultiString gets back the same
				// element count.
				xreturn += constPath_;
			}//end for(int i = 0; i<xLenth; i++)

			return xreturn;	  
		}//end(ConvertToString)	
	
		/// <summary>
		/// 转换注册表项名称为文字标识
		/// </summary>
		/// <param name="strValue">注册表项名称</param>
		/// <returns>注册表项名称对应的文字标识</returns>
		public static object	ConvertStringToMultiString(string strValue){		
			int xBgn = 0, xEnd = 0;

			//统计值的个数			
			xBgn = 0;
			xEnd = 0;
			// The count includes separators that end the text, so "a&#b&#" gives 2 slots; text
			// without a trailing separator drops its last piece.
			int xNum = 0, i = 0;
			// The search moves on by one char, not the separator length, so overlapping matches
			// such as "&#&#" still count each start once; the second loop steps by the full length
			// and must find the same number of hits, or SetValue would index past the array.
			while((xEnd = strValue.IndexOf(constPath_,xEnd)) != -1)
			{
				xNum++;
				xEnd++;
			}//end while

			//转换为全路径字符数组
			Array xreturn = Array.CreateInstance(typeof(string),xNum);
			i = 0;
			xBgn = 0;
			xEnd = 0;
			while((xEnd = strValue.IndexOf(constPath_,xEnd)) != -1)
			{		
				string xsteptemp = strValue.Substring(xBgn,xEnd-xBgn);
				xEnd += constPath_.Length;
				xBgn = xEnd;
                // Empty pieces between two separators leave their slot null rather than holding an
                // empty string, so the array keeps its position count.
                if (StringUtils.Length(xsteptemp) > 0)
					xreturn.SetValue(xsteptemp,i);

				i++;
			}//end while
							
			return xreturn;
		}//end(ConvertStringToMultiString)	
	
		#endregion

	}//end class
}
