/*
 * Provides static helpers over Microsoft.Win32 registry keys that read, write and delete values,
 * log any exception and return a fallback instead (null, String.Empty or a caller's default). The
 * topkey/subkey overloads open the subkey (read-only for reads, writable for SetValue and Delete),
 * dispose it with using, and hand it to the key overloads. The typed getters all read through
 * GetValue(key, name), so they share its null-on-missing behaviour. Every registry method first
 * calls InstanceHolder410.HasTrustLevel() and returns its fallback when that is false. The
 * remaining methods turn values into display strings and back: DWORDs as hex, byte arrays as
 * "0x"-prefixed pipe-separated bytes, and multi-strings joined by the "<&#>" separator that
 * ConvertStringToMultiString splits again.
 */
using System;
using System.Resources;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ComponentModel;

namespace IsUtils
{
    public class IsRegistryKey
    {
        const string sad = "IsRegistryKey";
        const string sae = "&#";

        public IsRegistryKey()
        { }

        /// <summary>
        /// Opens the subkey writable and delegates to SetValue(key, name, keyValue). When the
        /// subkey does not exist, OpenSubKey returns null and nothing is written; no subkey is
        /// created. The OpenSubKey call sits outside any try, so its exceptions reach the caller
        /// rather than being logged.
        /// </summary>
        public static void SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            if (!InstanceHolder410.HasTrustLevel()) { return; }

            RegistryKey nkey = topkey.OpenSubKey(subkey, true);
            if (nkey != null)
            {
                // Disposing here closes only the subkey opened above; the caller's topkey stays
                // open.
                using (nkey)
                {
                    IsRegistryKey.SetValue(nkey, name, keyValue);
                }
            }

            return;
        }

        public static void SetValue(RegistryKey key, string name, object keyValue)
        {
            if (!InstanceHolder410.HasTrustLevel()) { return; }

            // Each catch passes its own code (5 to 30) so the log shows which exception type
            // occurred. ArgumentNullException must precede ArgumentException because it derives
            // from it.
            try
            {
                // A null keyValue is ignored without a write or a log entry.
                if (keyValue != null)
                {
                    // Matches on the runtime type name, so only an exact string[] is passed
                    // through IsToolkit.StringConverter first. Other objects go straight to
                    // RegistryKey.SetValue, which picks the value kind from the type, for example
                    // int as DWord and byte[] as Binary.
                    if (keyValue.GetType().ToString().CompareTo("System.String[]") == 0)
                    {
                        key.SetValue(name, (object)IsToolkit.StringConverter(keyValue));
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                    }
                }
            }
            catch (System.ArgumentNullException Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.SetValue:" + key.ToString() + ":" + name, 5, "IsRegistryKey");
            }
            catch (System.ArgumentException Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.SetValue:" + key.ToString() + ":" + name, 10, "IsRegistryKey");
            }
            catch (System.ObjectDisposedException Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.SetValue:" + key.ToString() + ":" + name, 15, "IsRegistryKey");
            }
            catch (System.UnauthorizedAccessException Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.SetValue:" + key.ToString() + ":" + name, 20, "IsRegistryKey");
            }
            catch (System.Security.SecurityException Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.SetValue:" + key.ToString() + ":" + name, 25, "IsRegistryKey");
            }
            catch (System.Exception Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.SetValue:" + key.ToString() + ":" + name, 30, "IsRegistryKey");
            }
        }

        /// <summary>
        /// Gets a sub key.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static RegistryKey GetKey(RegistryKey topkey, string subkey)
        {
            // Returns a read-only key that the caller owns and must dispose. Null means the subkey
            // is missing, the trust check failed, or OpenSubKey threw (logged with code 120).
            if (!InstanceHolder410.HasTrustLevel()) { return null; }

            try
            {
                return topkey.OpenSubKey(subkey, false);
            }
            catch (System.Exception Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.GetKey:" + subkey, 120, "IsRegistryKey");
            }

            return null;
        }

        /// <summary>
        /// Gets a value from the subkey.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            if (!InstanceHolder410.HasTrustLevel()) { return null; }

            try
            {
                // A missing subkey and a missing value both end in null, so callers cannot tell
                // them apart.
                RegistryKey key = topkey.OpenSubKey(subkey, false);
                if (key != null)
                {
                    using (key)
                    {
                        return IsRegistryKey.GetValue(key, name);
                    }
                }
            }
            catch (System.Exception Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.GetValue:" + subkey + ":" + name, 35, "IsRegistryKey");
            }

            return null;
        }

        /// <summary>
        /// Gets a value from the key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static object GetValue(RegistryKey key, string name)
        {
            object oValue = null;
            if (!InstanceHolder410.HasTrustLevel()) { return null; }

            try
            {
                // RegistryKey.GetValue returns null for a name that does not exist. Exceptions are
                // logged with codes 40 to 55 and also yield null.
                oValue = key.GetValue(name);
            }
            catch (System.ArgumentException Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetValue", 40, "IsRegistryKey");
            }
            catch (System.ObjectDisposedException Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetValue", 45, "IsRegistryKey");
            }
            catch (System.Security.SecurityException Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetValue", 50, "IsRegistryKey");
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetValue", 55, "IsRegistryKey");
            }

            return oValue;
        }

        /// <summary>
        /// Gets a string value from the subkey.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            if (!InstanceHolder410.HasTrustLevel()) { return String.Empty; }

            try
            {
                // Goes through GetKey, so an error opening the subkey is logged there as code 120
                // and comes back as null, which leads to String.Empty below.
                RegistryKey hSubKey = IsRegistryKey.GetKey(topkey, subkey);
                if (hSubKey != null)
                {
                    using (hSubKey)
                    {
                        return IsRegistryKey.GetStringValue(hSubKey, name);
                    }
                }
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetStringValue:" + topkey.ToString() + ":" + subkey + ":" + name, 60, "IsRegistryKey");
            }

            return String.Empty;
        }

        /// <summary>
        /// Gets a string value from the key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetStringValue(RegistryKey key, string name)
        {
            string val = String.Empty;
            if (!InstanceHolder410.HasTrustLevel()) { return String.Empty; }

            try
            {
                // The cast fails for anything but a string. A DWORD of 5 throws
                // InvalidCastException, is logged with code 65, and the method returns
                // String.Empty rather than "5".
                val = (string)IsRegistryKey.GetValue(key, name);
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetStringValue:" + key.ToString() + ":" + name, 65, "IsRegistryKey");
            }

            // A missing value arrives as null and becomes String.Empty, so these methods never
            // return null.
            if (val == null)
            {
                val = String.Empty;
            }

            return val;
        }

        /// <summary>
        /// Gets an int value from the name's registry value.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <param name="name"></param>
        /// <param name="nDefault"></param>
        /// <returns></returns>
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            if (!InstanceHolder410.HasTrustLevel()) { return nDefault; }

            try
            {
                RegistryKey key = IsRegistryKey.GetKey(topkey, subkey);
                if (key != null)
                {
                    using (key)
                    {
                        return IsRegistryKey.GetIntValue(key, name, nDefault);
                    }
                }
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetIntValue:" + topkey.ToString() + ":" + subkey + ":" + name, 70, "IsRegistryKey");
            }

            return nDefault;
        }

        /// <summary>
        /// Gets an int value from the name's registry value.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="nDefault"></param>
        /// <returns></returns>
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            // Starting from nDefault means any failure in the try falls back to the caller's
            // default.
            int n = nDefault;
            if (!InstanceHolder410.HasTrustLevel()) { return nDefault; }

            try
            {
                Object val = IsRegistryKey.GetValue(key, name);
                if (val != null)
                {
                    // Unboxing requires the stored object to be exactly an int. A string "5" or a
                    // long from a QWORD throws InvalidCastException, is logged with code 75, and
                    // nDefault is returned.
                    n = (int)val;
                }
                else
                {
                    n = nDefault;
                }
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetIntValue", 75, "IsRegistryKey");
            }

            return n;
        }

        /// <summary>
        /// Gets int value from the name's registry value.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetIntValue(RegistryKey key, string name)
        {
            // Uses 0 as the default, so a missing value and a stored 0 both return 0.
            return IsRegistryKey.GetIntValue(key, name, 0);
        }

        /// <summary>
        /// Gets a boolean value from the name's registry value.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <param name="name"></param>
        /// <param name="bDefault"></param>
        /// <returns></returns>
        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            if (!InstanceHolder410.HasTrustLevel()) { return bDefault; }

            try
            {
                RegistryKey key = IsRegistryKey.GetKey(topkey, subkey);
                if (key != null)
                {
                    using (key)
                    {
                        return IsRegistryKey.GetBoolValue(key, name, bDefault);
                    }
                }
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetBoolValue:" + topkey.ToString() + ":" + subkey + ":" + name, 80, "IsRegistryKey");
            }

            return bDefault;
        }

        /// <summary>
        /// Gets a bool value from the name's registry value.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="bDefault"></param>
        /// <returns></returns>
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool b = bDefault;
            if (!InstanceHolder410.HasTrustLevel()) { return bDefault; }

            try
            {
                Object val = IsRegistryKey.GetValue(key, name);
                if (val != null)
                {
                    // Convert.ToBoolean turns a DWORD 0 into false and any other number into true.
                    // It parses strings "True" or "false" regardless of case, but a string "1"
                    // throws FormatException; that is logged with code 85 and bDefault is kept.
                    b = Convert.ToBoolean(val);
                }
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.GetBoolValue:" + key.ToString() + ":" + name, 85, "IsRegistryKey");
            }

            return b;
        }

        /// <summary>
        /// Deletes the registry value from the key's subkey.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <param name="name"></param>
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            if (!InstanceHolder410.HasTrustLevel()) { return; }

            try
            {
                // Writable access is needed to delete. A missing subkey makes this a silent no-op.
                RegistryKey key = topkey.OpenSubKey(subkey, true);
                if (key != null)
                {
                    using (key)
                    {
                        // DeleteValue(name) throws ArgumentException when the value does not
                        // exist. That is logged with code 90, so deleting an absent value changes
                        // nothing.
                        key.DeleteValue(name);
                    }
                }
            }
            catch (System.Exception Ex)
            {
                PropertyErrorLogger.IsLogException(Ex, "RegistryKey.Delete", 90, "IsRegistryKey");
            }
        }

        /// <summary>
        /// Returns a string representation of a registry value.
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string ConvertToString(object oValue)
        {
            string strLine = String.Empty;
            // The starting label matches no branch below, so a null oValue returns String.Empty.
            // Only strLine is returned; strType serves to pick the branch.
            string strType = "RegistryValueKind.Unknown";

            try
            {
                if (oValue != null)
                {
                    strType = oValue.GetType().ToString();
                }

                if (strType.CompareTo("System.Int32") == 0)
                {
                    strType = "RegistryValueKind.DWord";
                    if (oValue != null)
                    {
                        // Pads to eight lowercase hex digits: 255 gives "0x000000ff" and -1 gives
                        // "0xffffffff".
                        strLine = "0x" + String.Format("{0,8:x8}", oValue);
                    }
                }
                else if (strType.CompareTo("System.String[]") == 0)
                {
                    strType = "RegistryValueKind.MultiString";
                    if (oValue != null)
                    {
                        strLine = IsRegistryKey.ConvertMultiStringToString(oValue);
                    }
                }
                else if (strType.CompareTo("System.String") == 0)
                {
                    strType = "RegistryValueKind.String";
                    if (oValue != null)
                    {
                        strLine = oValue.ToString();
                    }
                }
                else if (strType.CompareTo("System.Byte[]") == 0)
                {
                    strType = "RegistryValueKind.Binary";
                    // Byte arrays are formatted by ConvertBinaryToString. Any other type, such as
                    // a boxed long, matches no branch and yields String.Empty.
                    strLine = IsRegistryKey.ConvertBinaryToString(oValue);
                }
            }
            catch (System.Exception Ex)
            {
                XmlErrorLogger.IsLogException(Ex, "RegistryKey.ConvertToString", 95, "IsRegistryKey");
            }

            return strLine;
        }

        /// <summary>
        /// Converts a Byte[] to a string that we can store in the registry as a string.
        /// </summary>
        /// <param name="oValue">The Byte[] stored in a Registry value.</param>
        /// <returns></returns>
        public static string ConvertBinaryToString(object oValue)
        {
            int l, j = 0;
            string strChunk;
            string strLine = String.Empty;

            try
            {
                // A non-byte[] argument fails this cast; the failure is logged with code 100 and
                // the empty string is returned.
                Byte[] bChunk = (Byte[])oValue;
                l = bChunk.Length;
                while (j < l)
                {
                    // Each byte is written as eight hex digits with "0x" in front and "|" after
                    // it. For example, {0x01, 0xAB} becomes "0x00000001|0x000000ab|", and an empty
                    // array gives "".
                    strChunk = "0x" + bChunk[j].ToString("x8") + "|";
                    strLine += strChunk;
                    j++;
                }
            }
            catch (System.Exception Ex)
            {
                XPathErrorLogger.IsLogException(Ex, 100, "RegistryKey.ConvertBinaryToString");
            }

            return strLine;
        }

        /// <summary>
        /// Converts a string representation of a Byte[] into a Byte[].
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static Byte[] ConvertStringToBinary(string strValue)
        {
            // Expects bare pairs of hex digits with no prefix or separator, for example "01ab"
            // gives {0x01, 0xab}. Inputs shorter than two characters return null.
            int nLen = strValue.Length;
            if (nLen < 2)
            {
                return null;
            }

            // The array has nLen / 2 slots, and a trailing odd character is not counted. For "abc"
            // the slot fills with 0xab, then Substring(2, 2) throws; that is logged with code 105
            // and {0xab} is returned.
            Byte[] bValues = new Byte[nLen / 2];

            try
            {
                int nPos = 0;
                int j = 0;

                while (nPos < nLen)
                {
                    string strHexValue = strValue.Substring(nPos, 2);
                    // A pair that is not hex throws FormatException. Bytes already parsed are
                    // kept, and the rest of the array stays zero.
                    int nHexValue = int.Parse(strHexValue, System.Globalization.NumberStyles.AllowHexSpecifier);
                    bValues[j] = Convert.ToByte(nHexValue);
                    nPos += 2;
                    j++;
                }
            }
            catch (System.Exception Ex)
            {
                XPathErrorLogger.IsLogException(Ex, 105, "RegistryKey.ConvertStringToBinary");
            }

            return bValues;
        }

        /// <summary>
        /// Returns a String representation of a Multi-String value.
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string ConvertMultiStringToString(object oValue)
        {
            string strLine = String.Empty;

            try
            {
                // A non-array argument fails this cast, is logged with code 110, and the empty
                // string is returned.
                Array values = (Array)oValue;
                for (int i = 0; i < values.Length; i++)
                {
                    object value = values.GetValue(i);
                    // Every element, including the last, is followed by "<&#>", so {"a", "b"}
                    // gives "a<&#>b<&#>". A null element adds only the separator, and an empty
                    // array gives "".
                    strLine += ((value == null) ? null : value.ToString()) + "<&#>";
                }
            }
            catch (System.Exception Ex)
            {
                XPathErrorLogger.IsLogException(Ex, 110, "RegistryKey.ConvertMultiStringToString");
            }

            return strLine;
        }

        /// <summary>
        /// Converts a string representation of of multiple strings to an array of strings to store
        /// as a Multi-String registry value
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns>A string[] if successful, otherwise null.</returns>
        public static object ConvertStringToMultiString(string strValue)
        {
            string strLine;
            int start = 0;
            int end = 0;
            object oValue = null;

            try
            {
                int n = 0;
                int nCount = 0;
                // The first pass counts separators to size the array. Because each element ends
                // with one separator, the count equals the element count. The n++ moves the search
                // past the current match so the loop ends.
                while ((n = strValue.IndexOf("<&#>", n)) != -1)
                {
                    nCount++;
                    n++;
                }

                string[] vals = new string[nCount];
                int nCnt = 0;

                // The second pass takes the text between start and each separator, then jumps past
                // the four-character separator. Text after the last separator is dropped, so
                // "a<&#>b" yields {"a"}.
                while ((end = strValue.IndexOf("<&#>", end)) != -1)
                {
                    strLine = strValue.Substring(start, end - start);
                    // An empty segment leaves its slot null, so the string from {"a", "", "b"}
                    // splits back into {"a", null, "b"}.
                    if (strLine.Length > 0)
                    {
                        vals[nCnt] = strLine;
                    }

                    nCnt++;
                    end += "<&#>".Length;
                    start = end;
                }

                // Only a finished split is returned. A null strValue throws inside the try, is
                // logged with code 115, and the method returns null.
                oValue = vals;
            }
            catch (System.Exception Ex)
            {
                XPathErrorLogger.IsLogException(Ex, 115, "RegistryKey.ConvertStringToInt");
            }

            return oValue;
        }
    }
}
