/*
 * Wraps Windows registry reads, writes and deletes in helpers that log failures and fall back to a
 * value. It also converts registry value objects to text and back, provides a resource manager
 * that unescapes line breaks, and describes an RSA PKCS#1 SHA-256 signature. Registry methods come
 * in pairs: the overload taking a parent key and subkey path opens the subkey through IsRegistry,
 * hands it to the overload taking an open key, and disposes it afterwards. The typed getters build
 * on GetValue. Each registry method checks IsRegistry.IsSupported, directly or through the
 * overload it calls, and returns its default without touching the registry when that check is
 * false. Exceptions raised inside their try blocks go to AppLogger.LogError with a distinct number
 * instead of propagating.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace IsUtils
{
    public class IsRegistryKey
    {
        /// <summary>
        /// Prefix for the method names written into log messages.
        /// </summary>
        private const string csClassName = "IsRegistryKey";
        private const string csEntityPrefix = "&#";

        public IsRegistryKey()
        {
        }

        /// <summary>
        /// Opens the subkey with write access and disposes it when done. If IsRegistry.OpenSubKey
        /// gives null, nothing is written and no error is logged.
        /// </summary>
        public static void SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            if (!IsRegistry.IsSupported())
                return;

            using RegistryKey key = IsRegistry.OpenSubKey(topkey, subkey, true);
            if (key != null)
                SetValue(key, name, keyValue);
        }

        /// <summary>
        /// A null keyValue is skipped, so this method never writes or clears a value for null. Each
        /// catch logs with its own number, from 5 to 30, so a log entry shows which exception type
        /// stopped the write.
        /// </summary>
        public static void SetValue(RegistryKey key, string name, object keyValue)
        {
            if (!IsRegistry.IsSupported())
                return;

            try
            {
                object oValue = keyValue;
                if (oValue != null)
                {
                    key.SetValue(name, oValue);
                }
            }
            catch (ArgumentNullException ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".SetValue: RegistryKey = {0}\\{1}", key.Name, name), 5, IsErrorDetails.GetSourceFileName());
            }
            catch (ArgumentException ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".SetValue: RegistryKey = {0}\\{1}", key.Name, name), 10, IsErrorDetails.GetSourceFileName());
            }
            catch (ObjectDisposedException ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".SetValue: RegistryKey = {0}\\{1}", key.Name, name), 15, IsErrorDetails.GetSourceFileName());
            }
            catch (UnauthorizedAccessException ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".SetValue: RegistryKey = {0}\\{1}", key.Name, name), 20, IsErrorDetails.GetSourceFileName());
            }
            catch (System.Security.SecurityException ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".SetValue: RegistryKey = {0}\\{1}", key.Name, name), 25, IsErrorDetails.GetSourceFileName());
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".SetValue: RegistryKey = {0}\\{1}", key.Name, name), 30, IsErrorDetails.GetSourceFileName());
            }
        }

        /// <summary>
        /// Returns the subkey opened read-only and does not dispose it, so the caller owns the key
        /// and must dispose it. On failure the exception is logged with number 120 and null is
        /// returned.
        /// </summary>
        public static RegistryKey GetKey(RegistryKey topkey, string subkey)
        {
            if (!IsRegistry.IsSupported())
                return null;

            RegistryKey key = null;
            try
            {
                key = IsRegistry.OpenSubKey(topkey, subkey, false);
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".GetKey: {0}", subkey), 120, IsErrorDetails.GetSourceFileName());
            }
            return key;
        }

        /// <summary>
        /// Opens the subkey read-only, reads through the open-key overload, and disposes the key
        /// before returning. A missing subkey or any exception yields null.
        /// </summary>
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            object oValue = null;

            if (!IsRegistry.IsSupported())
                return null;

            try
            {
                using RegistryKey key = IsRegistry.OpenSubKey(topkey, subkey, false);
                if (key != null)
                    oValue = GetValue(key, name);
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".GetValue: RegistryKey = {0}\\{1}", subkey, name), 35, IsErrorDetails.GetSourceFileName());
            }
            return oValue;
        }

        /// <summary>
        /// Returns whatever object the registry holds for name, or null when it is absent or
        /// reading fails. A DWORD comes back boxed as int, a multi-string as string[] and binary
        /// data as byte[].
        /// </summary>
        public static object GetValue(RegistryKey key, string name)
        {
            object oValue = null;

            if (!IsRegistry.IsSupported())
                return null;

            try
            {
                oValue = key.GetValue(name);
            }
            catch (ArgumentException ex)
            {
                AppLogger.LogError(ex, csClassName + ".GetValue", 40, IsErrorDetails.GetSourceFileName());
            }
            catch (ObjectDisposedException ex)
            {
                AppLogger.LogError(ex, csClassName + ".GetValue", 45, IsErrorDetails.GetSourceFileName());
            }
            catch (System.Security.SecurityException ex)
            {
                AppLogger.LogError(ex, csClassName + ".GetValue", 50, IsErrorDetails.GetSourceFileName());
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, csClassName + ".GetValue", 55, IsErrorDetails.GetSourceFileName());
            }
            return oValue;
        }

        /// <summary>
        /// Opens the subkey through IsRegistry.GetKey and disposes it after the read. The result is
        /// never null: a missing subkey or an exception gives String.Empty.
        /// </summary>
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            string strValue = String.Empty;

            if (!IsRegistry.IsSupported())
                return String.Empty;

            try
            {
                using RegistryKey key = IsRegistry.GetKey(topkey, subkey);
                if (key != null)
                    strValue = GetStringValue(key, name);
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".GetStringValue: RegistryKey = {0}\\{1}\\{2}", topkey.Name, subkey, name), 60, IsErrorDetails.GetSourceFileName());
            }
            return strValue;
        }

        public static string GetStringValue(RegistryKey key, string name)
        {
            string strValue = String.Empty;

            if (!IsRegistry.IsSupported())
                return String.Empty;

            try
            {
                // The direct cast only succeeds for string values. For example, a DWORD holding 7
                // throws InvalidCastException, which is logged with number 65, and the method
                // returns String.Empty.
                strValue = (string)GetValue(key, name);
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".GetStringValue: RegistryKey = {0}\\{1}", key.Name, name), 65, IsErrorDetails.GetSourceFileName());
            }

            // Maps an absent value, which GetValue reports as null, to String.Empty so callers
            // never receive null.
            if (strValue == null)
                strValue = String.Empty;

            return strValue;
        }

        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            if (!IsRegistry.IsSupported())
                return nDefault;

            // Returns the inner result as soon as the subkey opens; the using declaration still
            // disposes the key on that return. A missing subkey or an exception falls through to
            // nDefault.
            try
            {
                using RegistryKey key = IsRegistry.GetKey(topkey, subkey);
                if (key != null)
                    return GetIntValue(key, name, nDefault);
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".GetIntValue: RegistryKey = {0}\\{1}\\{2}", topkey.Name, subkey, name), 70, IsErrorDetails.GetSourceFileName());
            }
            return nDefault;
        }

        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nValue = nDefault;

            if (!IsRegistry.IsSupported())
                return nDefault;

            try
            {
                object oValue = GetValue(key, name);
                // Unboxing succeeds only when the stored object is an int, as for a DWORD. A
                // string value such as "5" throws, is logged with number 75, and nValue keeps
                // nDefault.
                if (oValue != null)
                    nValue = (int)oValue;
                else
                    nValue = nDefault;
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, csClassName + ".GetIntValue", 75, IsErrorDetails.GetSourceFileName());
            }
            return nValue;
        }

        /// <summary>
        /// Same as the three-argument overload with 0 as the default.
        /// </summary>
        public static int GetIntValue(RegistryKey key, string name)
        {
            return GetIntValue(key, name, 0);
        }

        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            if (!IsRegistry.IsSupported())
                return bDefault;

            try
            {
                using RegistryKey key = IsRegistry.GetKey(topkey, subkey);
                // As with GetIntValue, the early return still disposes the opened key. Otherwise
                // bDefault is returned.
                if (key != null)
                    return GetBoolValue(key, name, bDefault);
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".GetBoolValue: RegistryKey = {0}\\{1}\\{2}", topkey.Name, subkey, name), 80, IsErrorDetails.GetSourceFileName());
            }
            return bDefault;
        }

        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bValue = bDefault;

            if (!IsRegistry.IsSupported())
                return bDefault;

            try
            {
                // Only a non-null value is converted with ConvertToBool. An absent value or a
                // conversion exception leaves bDefault.
                object oValue = GetValue(key, name);
                if (oValue != null)
                    bValue = oValue.ConvertToBool();
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, String.Format(csClassName + ".GetBoolValue: RegistryKey = {0}\\{1}", key.Name, name), 85, IsErrorDetails.GetSourceFileName());
            }
            return bValue;
        }

        /// <summary>
        /// Opens the subkey with write access. If the subkey is missing, nothing happens. If the
        /// named value does not exist, RegistryKey.DeleteValue(string) throws ArgumentException,
        /// which is logged with number 90 rather than passed to the caller.
        /// </summary>
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            if (!IsRegistry.IsSupported())
                return;

            try
            {
                using RegistryKey key = IsRegistry.OpenSubKey(topkey, subkey, true);
                if (key != null)
                    key.DeleteValue(name);
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, csClassName + ".Delete", 90, IsErrorDetails.GetSourceFileName());
            }
        }

        /// <summary>
        /// Chooses a conversion by the runtime type name of the registry object. Types other than
        /// string[], int, string and byte[], for example a long read from a QWORD, give
        /// String.Empty, and so does null, whose name stays "NULL".
        /// </summary>
        public static string ConvertToString(object oValue)
        {
            string strValue = String.Empty;
            string strType = "NULL";

            try
            {
                if (oValue != null)
                    strType = Convert.ToString(oValue.GetType());

                if (strType.Equals("System.String[]"))
                {
                    strType = "MultiString";
                    strValue = ConvertMultiStringToString(oValue);
                }
                else if (strType.Equals("System.Int32"))
                {
                    // An int is written as decimal text, so 42 becomes "42".
                    strType = "Decimal";
                    if (oValue != null)
                        strValue = Convert.ToString(oValue);
                }
                else if (strType.Equals("System.String"))
                {
                    strType = "String";
                    if (oValue != null)
                        strValue = oValue.ToString();
                }
                else if (strType.Equals("System.Byte[]"))
                {
                    strType = "Binary";
                    strValue = ConvertBinaryToString(oValue);
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, "IsRegistryKey.ConvertToString", 95, IsErrorDetails.GetSourceFileName());
            }
            return strValue;
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} becomes "0AFF". The string
        /// argument to String.Format is already formatted by ToString("X2"). A value that is not a
        /// byte[] fails the cast; the failure is logged with number 100 and String.Empty is
        /// returned.
        /// </summary>
        public static string ConvertBinaryToString(object oValue)
        {
            string strValue = String.Empty;

            try
            {
                byte[] btValue = (byte[])oValue;
                int nLength = btValue.GetLength(0);
                int i = 0;
                for (i = 0; i < nLength; i++)
                {
                    string strTemp = String.Format("{0:X2}", btValue[i].ToString("X2"));
                    strValue += strTemp;
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, 100, "IsRegistryKey:ConvertBinaryToString");
            }
            return strValue;
        }

        /// <summary>
        /// Reverses ConvertBinaryToString by reading two hex characters per byte; for example,
        /// "0AFF" produces a 2-byte array {0x0A, 0xFF}. Strings shorter than two characters return
        /// null.
        /// </summary>
        public static byte[] ConvertStringToBinary(string strValue)
        {
            int nLength = strValue.Length;
            if (nLength < 2)
                return null;
            // The array is sized to half the character count before parsing starts. If a pair is
            // not valid hex, the exception is logged with number 105 and the array is returned
            // with its remaining bytes left at zero.
            byte[] btValue = new byte[nLength / 2];
            try
            {
                int nSrc = 0;
                for (int nDst = 0; nSrc < nLength; nDst++)
                {
                    int nTemp = int.Parse(strValue.Substring(nSrc, 2), NumberStyles.AllowHexSpecifier);
                    btValue[nDst] = Convert.ToByte(nTemp);
                    nSrc += 2;
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, 105, "IsRegistryKey:ConvertStringToBinary");
            }
            return btValue;
        }

        /// <summary>
        /// Appends "\n" after every element, including the last, so {"a", "b"} becomes "a\nb\n". A
        /// null or non-array input is logged with number 110 and gives String.Empty.
        /// </summary>
        public static string ConvertMultiStringToString(object oValue)
        {
            string strValue = String.Empty;
            try
            {
                Array ayValue = (Array)oValue;
                for (int i = 0; i < ayValue.GetLength(0); i++)
                {
                    strValue = strValue + Convert.ToString(ayValue.GetValue(i));
                    strValue = strValue + "\n";
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, 110, "IsRegistryKey:ConvertMultiStringToString");
            }
            return strValue;
        }

        /// <summary>
        /// Parses text in the shape ConvertMultiStringToString produces: each item ends with "\n",
        /// and any text after the last "\n" is not included.
        /// </summary>
        public static object ConvertStringToMultiString(string strValue)
        {
            object strValues = null;
            try
            {
                int nPos = 0;
                int nCount = 0;
                // The first pass counts "\n" characters to size the array, because
                // Array.CreateInstance needs the length up front. The second pass then fills it.
                while ((nPos = strValue.IndexOf("\n", nPos)) != -1)
                {
                    nCount++;
                    nPos++;
                }
                Array ayValue = Array.CreateInstance(typeof(string), nCount);
                int nStart = 0;
                string strItem = null;
                nPos = 0;
                nCount = 0;
                while ((nPos = strValue.IndexOf("\n", nPos)) != -1)
                {
                    strItem = strValue.Substring(nStart, nPos - nStart);
                    // Empty segments from consecutive newlines are skipped without using a slot.
                    // For example, "a\n\nb\n" counts 3 newlines and yields {"a", "b", null}.
                    if (Convert.ToString(strItem).Length > 0)
                    {
                        ayValue.SetValue(strItem, nCount);
                        nCount++;
                    }
                    nPos++;
                    nStart = nPos;
                }
                // Only assigned after both passes finish; a null strValue throws in the first
                // IndexOf, which is logged with number 115, and null is returned.
                strValues = ayValue;
            }
            catch (Exception ex)
            {
                AppLogger.LogError(ex, 115, "IsRegistryKey:convertStringToMultiString");
            }
            return strValues;
        }
    }

    public class IsResourceManager : ResourceManager
    {
        public IsResourceManager()
        {
        }

        public IsResourceManager(Type type) : base(type)
        {
        }

        public IsResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
        {
        }

        public IsResourceManager(string baseName, Assembly assembly, Type type) : base(baseName, assembly, type)
        {
        }

        /// <summary>
        /// Turns literal backslash-r and backslash-n sequences in resource text into real carriage
        /// returns and line feeds. For example, "Line1\\nLine2" becomes two lines. A missing
        /// resource makes base.GetString return null, and the resulting exception from Replace is
        /// swallowed, so the method returns String.Empty instead of null.
        /// </summary>
        public override string GetString(string strResource)
        {
            string strValue = String.Empty;
            try
            {
                strValue = base.GetString(strResource).Replace("\\r", "\r");
                strValue = strValue.Replace("\\n", "\n");
            }
            catch { }
            return strValue;
        }
    }

    /// <summary>
    /// Names the RSA key, SHA-256 digest and PKCS#1 formatter and deformatter types for an RSA
    /// PKCS#1 v1.5 signature with SHA-256, so that CryptoConfig can create each of them by name.
    /// </summary>
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        public RsaPkCs1Sha256SignatureDescription()
        {
            KeyAlgorithm = "System.Security.Cryptography.RSACryptoServiceProvider";
            DigestAlgorithm = typeof(SHA256Managed).FullName;
            FormatterAlgorithm = typeof(RSAPKCS1SignatureFormatter).FullName;
            DeformatterAlgorithm = typeof(RSAPKCS1SignatureDeformatter).FullName;
        }

        /// <summary>
        /// Creates the deformatter by name through CryptoConfig, binds the verification key, and
        /// sets the hash to SHA-256, so signatures are checked against a SHA-256 digest. The key
        /// must be set before the deformatter is used to verify.
        /// </summary>
        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            AsymmetricSignatureDeformatter asymmetricSignatureDeformatter = (AsymmetricSignatureDeformatter)
                CryptoConfig.CreateFromName(DeformatterAlgorithm);
            asymmetricSignatureDeformatter.SetKey(key);
            asymmetricSignatureDeformatter.SetHashAlgorithm("SHA256");
            return asymmetricSignatureDeformatter;
        }
    }
}
