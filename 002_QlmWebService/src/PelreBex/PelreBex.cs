/*
 * Reads and writes Windows registry values through static helpers that log failures through IsApp
 * and return null, an empty string or a caller-supplied default instead of throwing. It also turns
 * registry data into text and back. Most registry helpers come in pairs: the overload taking a top
 * key and a subkey path opens the subkey, passes it to the overload taking an open key, and
 * disposes the subkey when that returns. No state is shared between calls, and every helper that
 * touches the registry checks for Windows first and does nothing on other platforms. A
 * ResourceManager subclass changes line breaks in looked-up strings, and a SignatureDescription
 * subclass describes RSA PKCS#1 v1.5 signatures over SHA-256 digests.
 */
using System;
using System.Resources;
using System.Text;
using System.Runtime.Loader;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace PelreBex
{
    /// <summary>
    /// Holds no instance state: every member is static and works only on the keys passed in.
    /// </summary>
    public class IsRegistryKey
    {
        const string lmk = "IsRegistryKey"; // Standard message catagory
        const string lml = "&#";            // Standard msg string delimiter

        /// <summary>
        /// Sets a value in the registry
        /// </summary>
        /// <param name="topkey">a top key</param>
        /// <param name="subkey">a sub key</param>
        /// <param name="name">the value name</param>
        /// <param name="keyValue">the value to set</param>
        public static void SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            // Opens the subkey writable because setting a value needs write access. A missing
            // subkey is a silent no-op, since the subkey is not created. OpenSubKey sits outside
            // any try here, so its exceptions reach the caller.
            if (!System.OperatingSystem.IsWindows()) return;

            using RegistryKey key = topkey.OpenSubKey(subkey, true);
            if (key != null)
                SetValue(key, name, keyValue);
        }
          
        /// <summary>
        /// Sets a value in a registry key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="keyValue"></param>
        public static void SetValue(RegistryKey key, string name, object keyValue)
        {
            // The Windows check keeps the Microsoft.Win32 registry calls off other platforms and
            // ends the call without writing.
            if (!System.OperatingSystem.IsWindows()) return;
            try
            {
                // A null value writes nothing and logs nothing.
                if (keyValue != null)
                {
                    // Booleans become 1 or 0 through Convert.ToInt32, so they are stored as a
                    // number. GetBoolValue reads them back with Convert.ToBoolean, where any
                    // nonzero number is true.
                    if (keyValue.GetType().ToString() == "System.Boolean")
                    {
                        int nValue = Convert.ToInt32(keyValue);
                        key.SetValue(name, nValue);
                    }
                    else
                        key.SetValue(name, keyValue);
                }
            }
            catch (ArgumentNullException ex)
            {
                // Each exception type is logged with its own number plus the key and value name,
                // and then swallowed, so callers get no sign that the write failed.
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}, name={1}", key.Name, name), 5, "IsRegistryKey");
            }
            catch (ArgumentException ex)
            {
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}, name={1}", key.Name, name), 10, "IsRegistryKey");
            }
            catch (ObjectDisposedException ex)
            {
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}, name={1}", key.Name, name), 15, "IsRegistryKey");
            }
            catch (System.UnauthorizedAccessException ex)
            {
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}, name={1}", key.Name, name), 20, "IsRegistryKey");
            }
            catch (System.Security.SecurityException ex)
            {
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}, name={1}", key.Name, name), 25, "IsRegistryKey");
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}, name={1}", key.Name, name), 30, "IsRegistryKey");
            }
        }

        /// <summary>
        /// Gets a registry key.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static RegistryKey GetKey(RegistryKey topkey, string subkey)
        {
            // The key opens read-only and is returned undisposed, so the caller owns it and must
            // dispose it. Null means non-Windows, a missing subkey or a logged failure.
            if (!System.OperatingSystem.IsWindows()) return null;
            try
            {
                return topkey.OpenSubKey(subkey, false);
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}", subkey), 120, "IsRegistryKey");
            }
            return null;
        }

        /// <summary>
        /// Gets the value associated with the specified name in the registry.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <param name="name">name of value to retrieve</param>
        /// <returns></returns>
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            if (!System.OperatingSystem.IsWindows()) return null;
            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey, false);
                // The value is read before the using disposes the key. A missing subkey falls
                // through to null, the same result as a missing value name.
                if (key != null)
                    return GetValue(key, name);
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, String.Format("key={0}, name={1}", subkey, name), 35, "IsRegistryKey");
            }
            return null;
        }

        /// <summary>
        /// Gets the value associated with the specified name.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="name">name of value to retrieve</param>
        /// <returns></returns>
        public static object GetValue(RegistryKey key, string name)
        {
            // Starts null so that any caught exception yields null. RegistryKey.GetValue also
            // returns null when the name is absent, so callers cannot tell a missing value from a
            // failed read.
            object objValue = null;
            if (!System.OperatingSystem.IsWindows()) return null;
            try
            {
                objValue = key.GetValue(name);
            }
            catch (ArgumentException ex)
            {
                // Read failures are logged as information rather than as exceptions, each type
                // with its own number.
                PelreBex.IsApp.WriteInformation(ex, "IsRegistryKey.GetValue()", 40, "IsRegistryKey");
            }
            catch (ObjectDisposedException ex)
            {
                PelreBex.IsApp.WriteInformation(ex, "IsRegistryKey.GetValue()", 45, "IsRegistryKey");
            }
            catch (System.Security.SecurityException ex)
            {
                PelreBex.IsApp.WriteInformation(ex, "IsRegistryKey.GetValue()", 50, "IsRegistryKey");
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, "IsRegistryKey.GetValue()", 55, "IsRegistryKey");
            }
            return objValue;
        }

        /// <summary>
        /// Opens the subkey read-only. The result is an empty string, never null, when not on
        /// Windows, when the subkey or value is absent, or when reading fails.
        /// </summary>
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            if (!System.OperatingSystem.IsWindows()) return string.Empty;
            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                    return GetStringValue(key, name);
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, String.Format("Exception getting value of {0}\\{1}, {2}", topkey.Name, subkey, name), 60, "IsRegistryKey");
            }
            return string.Empty;
        }
        public static string GetStringValue(RegistryKey key, string name)
        {
            string strValue = string.Empty;
            if (!System.OperatingSystem.IsWindows()) return string.Empty;

            try
            {
                // The cast throws for any non-string value, such as a number read back as Int32.
                // That exception is caught and logged, and the empty string is kept.
                strValue = (string)GetValue(key, name);
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, String.Format("Exception getting value of {0}, {1}", key.Name, name), 65, "IsRegistryKey");
            }
            // Turns a missing value, which GetValue reports as null, into an empty string.
            if (strValue == null)
                strValue = String.Empty;

            return strValue;
        }

        /// <summary>
        /// Returns nDefault when the subkey cannot be opened, as well as on non-Windows or on
        /// failure.
        /// </summary>
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            if (!System.OperatingSystem.IsWindows()) return nDefault;
            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    return GetIntValue(key, name, nDefault);
                }
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, String.Format("Exception getting value of {0}\\{1}, {2}", topkey.Name, subkey, name), 70, "IsRegistryKey");
            }
            return nDefault;
        }
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nValue = nDefault;
            if (!System.OperatingSystem.IsWindows()) return nDefault;

            try
            {
                // The unboxing cast succeeds only for a boxed Int32, which is how a DWORD comes
                // back. A string value such as "5" throws InvalidCastException, which is logged,
                // and nValue keeps the default it was given at the start.
                object objValue = GetValue(key, name);
                if (objValue != null)
                    nValue = (int)objValue;
                else
                    nValue = nDefault;
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, "GetIntValue", 75, "IsRegistryKey");
            }
            return nValue;
        }
        /// <summary>
        /// Shorthand that uses 0 as the default.
        /// </summary>
        public static int GetIntValue(RegistryKey key, string name)
        {
            return IsRegistryKey.GetIntValue(key, name, 0);
        }

        /// <summary>
        /// Follows the same pattern as GetIntValue: a missing subkey, a failure or non-Windows
        /// returns bDefault.
        /// </summary>
        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            if (!System.OperatingSystem.IsWindows()) return bDefault;
            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                    return GetBoolValue(key, name, bDefault);
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, String.Format("Exception getting value of {0}\\{1}, {2}", topkey.Name, subkey, name), 80, "IsRegistryKey");
            }
            return bDefault;
        }
        /// <summary>
        /// Gets boolean value. The default value is returned on error.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bValue = bDefault;
            if (!System.OperatingSystem.IsWindows()) return bDefault;
            try
            {
                object objValue = GetValue(key, name);
                // Convert.ToBoolean maps numbers by zero or nonzero, so a stored 1 gives true. It
                // parses strings only as "True" or "False", ignoring case. A string like "1"
                // throws FormatException, which is logged and leaves bDefault.
                if (objValue != null)
                    bValue = System.Convert.ToBoolean(objValue);
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, String.Format("Exception getting value of {0}, {1}", key.Name, name), 85, "IsRegistryKey");
            }
            return bValue;
        }

        /// <summary>
        /// Deletes a value.
        /// </summary>
        /// <param name="topkey"></param>
        /// <param name="subkey"></param>
        /// <param name="name">the value name</param>
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            if (!System.OperatingSystem.IsWindows()) return;
            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey, true);
                // DeleteValue throws when the name does not exist. That lands in the catch and is
                // only logged as information, so deleting an absent value acts as a no-op.
                if (key != null)
                    key.DeleteValue(name);
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteInformation(ex, "Delete", 90, "IsRegistryKey");
            }
        }

        /// <summary>
        /// Converts an object value to a string.
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string ConvertToString(object oValue)
        {
            // Stays empty for null input and for types outside the System namespace, because
            // neither enters the branches below.
            string strValue = string.Empty;

            // Null input keeps "error" as the type name, which fails the System. prefix test and
            // every comparison below.
            string strType = "error";
            try
            {
                if (oValue != null)
                   strType = oValue.GetType().ToString();

                // Any System type first gets an "Unrecognized data type" message, and the checks
                // below overwrite it for String, Int32, Byte[] and String[]. For example, an Int64
                // of 5 yields Unrecognized data type "5".
                if (strType.StartsWith("System."))
                {
                    strType = strType.Substring("System.".Length);
                    if (oValue != null)
                        strValue = String.Format("Unrecognized data type \"{0}\"", oValue);
                }
                if (String.Compare(strType, "String") == 0)
                {
                    // The REG_ type names go only into strType; the method returns just the
                    // converted text.
                    strType = "REG_SZ";
                    strValue = (string)oValue;
                }
                else if (String.Compare(strType, "Int32") == 0)
                {
                    // A number read back as Int32 becomes decimal text, so 255 gives "255".
                    strType = "REG_DWORD";
                    if (oValue != null)
                        strValue = System.Convert.ToString(oValue);
                }
                else if (String.Compare(strType, "Byte[]") == 0)
                {
                    strType = "REG_BINARY";
                    strValue = IsRegistryKey.ConvertBinaryToString(oValue);
                }
                else if (String.Compare(strType, "String[]") == 0)
                {
                    strType = "REG_MULTI_SZ";
                    strValue = IsRegistryKey.ConvertMultiStringToString(oValue);
                }
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, "ConvertToString", 95, "IsRegistryKey");
            }
            return strValue;
        }

        /// <summary>
        /// Converts binary data to a string.
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string ConvertBinaryToString(object oValue)
        {
            // Each byte becomes two lowercase hex digits with no separator. For example, {0x0A,
            // 0xFF} gives "0aff", which ConvertStringToBinary turns back into the same bytes.
            string strValue = string.Empty;
            try
            {
                // A null or non-byte[] argument throws here, is logged, and leaves the empty
                // string.
                byte[] arValue = (byte[])oValue;
                int nLen = arValue.Length;
                string strWork;
                int i = 0;
                while (i < nLen)
                {
                    // ToString("x2") already yields the two digits; the outer format only passes
                    // that string through unchanged.
                    strWork = String.Format("{0:x2}", arValue[i].ToString("x2"));
                    strValue += strWork;
                    ++i;
                }
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, 100, "IsRegistryKey");
            }
            return strValue;
        }

        /// <summary>
        /// Converts a string to binary data.
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static byte[] ConvertStringToBinary(string strValue)
        {
            // The string is read two hex characters per byte, and anything under two characters
            // returns null. A null argument throws at this Length read, which is outside the try.
            int pos = strValue.Length;
            if (pos < 2)
                return null;
            // The array is sized by pos / 2, so "0aff" fills two bytes, 10 and 255. With an odd
            // length, the last two-character Substring runs past the end and throws. The catch
            // logs it, and the bytes parsed so far are returned with the rest left zero.
            byte[] arValue = new byte[pos / 2];
            try
            {
                int i = 0;
                int j = 0;
                while (i < pos)
                {
                    int value = Int32.Parse(strValue.Substring(i, 2), NumberStyles.AllowHexSpecifier);
                    arValue[j] = Convert.ToByte(value);
                    i += 2;
                    ++j;
                }
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, 105, "IsRegistryKey");
            }
            return arValue;
        }

        /// <summary>
        /// Converts REG_MULTI_SZ data to a string.
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string ConvertMultiStringToString(object oValue)
        {
            // Each element is followed by CRLF, so {"a","b"} gives a, CRLF, b, CRLF. An empty
            // array gives an empty string, and a null element adds only the CRLF.
            string strValue = string.Empty;
            try
            {
                System.Array ar = (System.Array)oValue;
                int i = 0;
                while (i < ar.Length)
                {
                    object oItem = ar.GetValue(i);
                    strValue += (oItem == null ? null : oItem.ToString());
                    strValue += "\r\n";
                    ++i;
                }
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, 110, "IsRegistryKey");
            }
            return strValue;
        }

        /// <summary>
        /// Converts a string to REG_MULTI_SZ data.
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static object ConvertStringToMultiString(string strValue)
        {
            // Stays null when the input is null, because IndexOf then throws inside the try and
            // the catch logs it.
            object oValue = null;
            try
            {
                // This first pass only counts CRLF pairs to size the array. Stepping by one is
                // enough because a CRLF cannot start inside another CRLF.
                int pos = 0;
                int nCount = 0;
                while ((pos = strValue.IndexOf("\r\n", pos)) != -1)
                {
                    nCount++;
                    pos++;
                }
                System.Array ar = Array.CreateInstance(typeof(string), nCount);
                // Text after the last CRLF never becomes a slot, so a, CRLF, b yields only "a".
                // Output of ConvertMultiStringToString always ends with CRLF, so the two methods
                // round-trip arrays without null elements.
                int start = 0;
                int j = 0;
                pos = 0;
                while ((pos = strValue.IndexOf("\r\n", pos)) != -1)
                {
                    string str = strValue.Substring(start, pos - start);
                    // Every segment, including an empty one, fills the next slot. For example,
                    // "a\r\n\r\nb\r\n" gives three slots: "a", "", "b".
                    ar.SetValue(str, j);
                    ++j;
                    start = pos + 2;
                    pos += 2;
                }
                oValue = ar;
            }
            catch (Exception ex)
            {
                PelreBex.IsApp.WriteException(ex, 115, "IsRegistryKey");
            }
            return oValue;
        }
    }//class IsRegistryKey




    /// <summary>
    /// The constructors only pass their arguments to the base; the one change is how GetString
    /// treats line breaks.
    /// </summary>
    public class IsResourceManager : System.Resources.ResourceManager
    {
        public IsResourceManager()
        {
        }

        public IsResourceManager(Type type)
            : base(type)
        {
        }

        public IsResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        public IsResourceManager(string baseName, Assembly assembly, Type type)
            : base(baseName, assembly, type)
        {
        }

        // GetString() override that replaces the carriage return - line feed (CRLF)
        //  sequence with just line feed

        public override string GetString(string strResource) {
            // Real CRLF pairs are first collapsed to LF, and then each two-character backslash-n
            // sequence becomes CRLF. For example, a, CRLF, b, backslash-n, c comes back as a, LF,
            // b, CRLF, c. Reversing the two steps would turn the new CRLFs back into LF.
            string str = string.Empty;
            try {
                str = (base.GetString(strResource)).Replace("\r\n", "\n");
                str = str.Replace("\\n", "\r\n");
            }
            catch {}

            // The bare catch swallows every failure, including the null that base.GetString
            // returns for an unknown name, so the caller gets an empty string.
            return str;
        }
    }


    /// <summary>
    /// Names the key, formatter, deformatter and digest types for RSA signatures with PKCS#1 v1.5
    /// padding over SHA-256, so CryptoConfig can create each one by name.
    /// </summary>
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        public RsaPkCs1Sha256SignatureDescription()
        {
            base.KeyAlgorithm = "System.Security.Cryptography.RSACryptoServiceProvider";
            base.FormatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureFormatter";
            base.DeformatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureDeformatter";
            // The digest is named by the type's full name rather than by a literal, so it always
            // matches the SHA256CryptoServiceProvider type.
            base.DigestAlgorithm = typeof(System.Security.Cryptography.SHA256CryptoServiceProvider).FullName;
        }

        /// <summary>
        /// Only the deformatter path is overridden. It creates the deformatter by name from
        /// DeformatterAlgorithm, binds it to the given key and sets the hash to SHA256, so
        /// verification checks a SHA-256 digest against that key.
        /// </summary>
        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            AsymmetricSignatureDeformatter item = (AsymmetricSignatureDeformatter)CryptoConfig.CreateFromName(base.DeformatterAlgorithm);
            item.SetKey(key);
            item.SetHashAlgorithm("SHA256");
            return item;
        }
    }

} //namespace PelreBex
