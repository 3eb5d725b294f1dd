/*
 * Reads, writes and deletes Windows registry values and converts them to and from printable
 * strings. Nearly every registry method has two overloads: one takes a parent key and a subkey
 * path, opens or creates that subkey, and hands it to the overload that works on an open key.
 * Every registry access is gated on BuildOptions.DEBUG and otherwise returns a neutral value, and
 * failures are logged through IsMessageLogger instead of being thrown. The string converters turn
 * binary and multi-string values into hex or separator-joined text and back again. A resource
 * manager that rewrites marker sequences in strings, and an RSA PKCS#1 SHA-256 signature
 * description, are also defined here.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Security;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace IsUtils
{
    /// <summary>
    /// Static registry helpers. On failure the getters hand back null, an empty string or the
    /// caller's default, and the setters do nothing, so callers never see a registry exception.
    /// </summary>
    public class IsRegistryKey
    {
        //-------------------------------------------------------
        // Module Scope Variables:
        //-------------------------------------------------------
        private const string c_ModuleName = "IsRegistryKey";
        /// <summary>
        /// Prefix of the separator that the multi-string converters write after each element and
        /// search for when splitting.
        /// </summary>
        private const string c_strHTMLEncodingString = "&#";

        //-------------------------------------------------------
        // Public functions:
        //-------------------------------------------------------

        public static void SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            // Each registry method starts with this gate. When BuildOptions.DEBUG is false it
            // returns at once (void, null, empty string or the supplied default) and never touches
            // the registry.
            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return;

            RegistryKey key;

            //-------------------------------------------------------
            // Open/create sub-key, if it does not exist:
            //-------------------------------------------------------
            key = topkey.CreateSubKey(subkey, true);
            // CreateSubKey with writable true opens the subkey, creating it first if it is
            // missing, so the value can be written even on first use.
            if (key != null)
            {
                SetValue(key, name, keyValue);
                // Close runs after a failed write too, because the inner SetValue catches and logs
                // its own exceptions.
                key.Close();
            }
        }

        /// <summary>
        /// Writes one value to an already open key; the key must have been opened writable. A null
        /// keyValue is skipped, so no value is written or removed.
        /// </summary>
        public static void SetValue(RegistryKey key, string name, object keyValue)
        {
            string sType = string.Empty;

            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return;
            try
            {
                if (keyValue != null)
                {
                    //-------------------------------------------------------
                    // Determine type:
                    //-------------------------------------------------------
                    sType = keyValue.GetType().FullName.ToString();
                    // An Int32 is unboxed and passed on as an int, which RegistryKey stores as a
                    // DWORD.
                    if (sType.Equals("System.Int32"))
                    {
                        //-------------------------------------------------------
                        // SetValue Integer:
                        //-------------------------------------------------------
                        int nValue = (int)keyValue;
                        key.SetValue(name, nValue);
                    }
                    else
                    {
                        // For other types RegistryKey.SetValue infers the registry kind: a string
                        // becomes a string value, a string[] a multi-string and a byte[] a binary
                        // value.
                        key.SetValue(name, keyValue);
                    }
                }
            }
            catch (ArgumentNullException exc)
            {
                //-------------------------------------------------------
                // ArgumentNullException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 5, c_ModuleName);
            }
            catch (ArgumentException exc)
            {
                //-------------------------------------------------------
                // ArgumentException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 10, c_ModuleName);
            }
            catch (ObjectDisposedException exc)
            {
                //-------------------------------------------------------
                // ObjectDisposedException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 15, c_ModuleName);
            }
            catch (UnauthorizedAccessException exc)
            {
                //-------------------------------------------------------
                // UnauthorizedAccessException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 20, c_ModuleName);
            }
            catch (SecurityException exc)
            {
                //-------------------------------------------------------
                // SecurityException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 25, c_ModuleName);
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 30, c_ModuleName);
            }
        }

        /// <summary>
        /// Returns a read-only handle to the subkey, creating the subkey if it does not exist. The
        /// caller owns the returned key and must close or dispose it. Returns null when the DEBUG
        /// gate is off or the call fails.
        /// </summary>
        public static RegistryKey GetKey(RegistryKey topkey, string subkey)
        {
            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return null;
            try
            {
                //-------------------------------------------------------
                // Open/create sub-key, if it does not exist:
                //-------------------------------------------------------
                return topkey.CreateSubKey(subkey, false);
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("S_OPENSUBKEY_FMT", subkey), 120, c_ModuleName);
            }
            return null;
        }

        /// <summary>
        /// Opens the subkey (creating it if missing, read-only) and returns its raw value object.
        /// The using block disposes the key before the value is returned. Returns null when the
        /// value is absent or an error is logged.
        /// </summary>
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return null;
            try
            {
                //-------------------------------------------------------
                // Open/create sub-key, if it does not exist:
                //-------------------------------------------------------
                using (RegistryKey key = topkey.CreateSubKey(subkey, false))
                if (key != null)
                {
                    return key.GetValue(name);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", subkey, name), 35, c_ModuleName);
            }
            return null;
        }

        /// <summary>
        /// Returns the raw value from an open key, or null when the name is absent. Each catch
        /// passes its own number so the log shows which kind of failure happened.
        /// </summary>
        public static object GetValue(RegistryKey key, string name)
        {
            object oValue = null;

            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return null;
            try
            {
                oValue = key.GetValue(name);
            }
            catch (ArgumentException exc)
            {
                //-------------------------------------------------------
                // ArgumentException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, "Registry GetValue", 40, c_ModuleName);
            }
            catch (ObjectDisposedException exc)
            {
                //-------------------------------------------------------
                // ObjectDisposedException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, "Registry GetValue", 45, c_ModuleName);
            }
            catch (SecurityException exc)
            {
                //-------------------------------------------------------
                // SecurityException Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, "Registry GetValue", 50, c_ModuleName);
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, "Registry GetValue", 55, c_ModuleName);
            }
            return oValue;
        }

        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return string.Empty;
            try
            {
                // OpenSubKey, unlike CreateSubKey, never creates the key: a missing subkey gives
                // null here and the method falls through to return an empty string.
                using (RegistryKey key = topkey.OpenSubKey(subkey))
                if (key != null)
                {
                    return IsRegistryKey.GetStringValue(key, name);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry Operation: {0}, key: '{1}', Name: '{2}'", topkey.Name, subkey, name), 60, c_ModuleName);
            }
            return string.Empty;
        }

        public static string GetStringValue(RegistryKey key, string name)
        {
            string sValue = string.Empty;

            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return string.Empty;
            try
            {
                // The direct cast throws for non-string values such as a DWORD. The failure is
                // logged and sValue stays empty.
                sValue = (string)key.GetValue(name);
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 65, c_ModuleName);
            }
            // A missing value gives null from GetValue. It is turned into an empty string so that
            // callers never receive null.
            if (sValue == null)
            {
                sValue = string.Empty;
            }
            return sValue;
        }

        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return nDefault;

            try
            {
                // A missing subkey yields null, so nDefault is returned without creating anything.
                using (RegistryKey key = topkey.OpenSubKey(subkey))
                if (key != null)
                {
                    return GetIntValue(key, name, nDefault);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}\\{1}', Name: '{2}'", topkey.Name, subkey, name), 70, c_ModuleName);
            }
            return nDefault;
        }

        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nValue = nDefault;

            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return nDefault;

            try
            {
                object oValue = key.GetValue(name);
                if (oValue != null)
                {
                    // Unboxing succeeds only for a value stored as a DWORD. A string or QWORD
                    // value throws InvalidCastException, which is logged, and nValue keeps
                    // nDefault.
                    nValue = (int)oValue;
                }
                else
                {
                    nValue = nDefault;
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, "IsRegistryKey::GetIntValue()", 75, c_ModuleName);
            }
            return nValue;
        }

        public static int GetIntValue(RegistryKey key, string name)
        {
            // Same as the three-argument overload, with 0 as the default.
            return GetIntValue(key, name, 0);
        }

        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return bDefault;

            try
            {
                // As in GetIntValue, a missing subkey returns bDefault and nothing is created.
                using (RegistryKey key = topkey.OpenSubKey(subkey))
                if (key != null)
                {
                    return GetBoolValue(key, name, bDefault);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}\\{1}', Name: '{2}'", topkey.Name, subkey, name), 80, c_ModuleName);
            }
            return bDefault;
        }

        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bValue = bDefault;

            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return bDefault;

            try
            {
                object oValue = key.GetValue(name);
                if (oValue != null)
                {
                    // Convert.ToBoolean maps a DWORD 0 to false and any other number to true, and
                    // it parses strings such as "True" or "false". A string like "1" throws
                    // FormatException, which is logged, and the result stays bDefault.
                    bValue = Convert.ToBoolean(oValue);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, string.Format("Registry key: '{0}', Name: '{1}'", key.Name, name), 85, c_ModuleName);
            }
            return bValue;
        }

        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            Debug.Assert(BuildOptions.DEBUG);
            if (!BuildOptions.DEBUG)
                return;
            try
            {
                // Opens the subkey writable, creating it if absent, because DeleteValue needs
                // write access.
                using (RegistryKey key = topkey.CreateSubKey(subkey, true))
                if (key != null)
                {
                    // DeleteValue throws ArgumentException when the name does not exist; that
                    // exception is caught and logged like any other failure.
                    key.DeleteValue(name);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, "IsRegistryKey::Delete()", 90, c_ModuleName);
            }
        }

        // Convert the object value to a printable string value:
        public static string ConvertToString(object oValue)
        {
            string sConvertedValue = string.Empty;
            string sType = "None";
            try
            {
                // sType stays "None" for a null value, so none of the branches below match and the
                // result is empty.
                if (oValue != null)
                {
                    sType = (string)oValue.GetType().FullName.ToString();
                }
                // Dispatches on the runtime type name. For example, 42 gives "42", a byte[] {0x0A,
                // 0xFF} gives "0aff" and a string[] gives separator-joined text. Any other type,
                // such as a long, falls through and yields an empty string.
                if (sType != null && sType.Equals("System.Int32"))
                {
                    sType = "Integer";
                    if (oValue != null)
                    {
                        sConvertedValue = string.Format("{0}", oValue);
                    }
                }
                else if (sType != null && sType.Equals("System.String"))
                {
                    sType = "String";
                    if (oValue != null)
                    {
                        sConvertedValue = oValue.ToString();
                    }
                }
                else if (sType != null && sType.Equals("System.Byte[]"))
                {
                    sType = "Binary";
                    // Binary values are rendered as hex so that ConvertStringToBinary can restore
                    // them.
                    sConvertedValue = IsRegistryKey.ConvertBinaryToString(oValue);
                }
                else if (sType != null && sType.Equals("System.String[]"))
                {
                    sType = "MultiString";
                    // Multi-strings are rendered with a trailing separator on each element so that
                    // ConvertStringToMultiString can restore them.
                    sConvertedValue = IsRegistryKey.ConvertMultiStringToString(oValue);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsMessageLogger.MsgError(exc, "ConvertToString", 95, c_ModuleName);
            }
            return sConvertedValue;
        }

        // Convert a binary registry value to a printable string value:
        public static string ConvertBinaryToString(object oValue)
        {
            string sValue = string.Empty;

            try
            {
                // The cast throws for anything other than a byte[]; that failure is logged and the
                // result is an empty string.
                byte[] binData = (byte[])oValue;
                int nLength = binData.Length;
                for (int i = 0; i < nLength; ++i)
                {
                    // Each byte becomes exactly two lowercase hex digits, so {0x0A, 0xFF} gives
                    // "0aff" and an empty array gives "". The fixed width is what lets
                    // ConvertStringToBinary split the text every two characters.
                    sValue += string.Format("{0:x2}", binData[i]);
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsUtils.IsMessageLogger.MsgError(exc, 100, c_ModuleName);
            }
            return sValue;
        }

        // Convert a registry value to a binary value:
        public static byte[] ConvertStringToBinary(string strValue)
        {
            int nLength = strValue.Length;

            // Strings shorter than one hex pair return null rather than an empty array.
            if (nLength < 2)
            {
                return null;
            }

            // Allocates one byte per pair of characters. For example, "0aff" gives length 4 and a
            // 2-byte array.
            byte[] res = new byte[nLength / 2];
            try
            {
                int nPos = 0;
                int nByte = 0;
                while (nPos < nLength)
                {
                    // Each pair is parsed as hex, so "0a" gives 10 and "ff" gives 255. A pair that
                    // is not valid hex throws; the error is logged and the array is returned
                    // holding the bytes parsed so far, with zeros after them.
                    int nValue = int.Parse(strValue.Substring(nPos, 2), NumberStyles.AllowHexSpecifier);
                    res[nByte] = Convert.ToByte(nValue);
                    nPos += 2;
                    nByte++;
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsUtils.IsMessageLogger.MsgError(exc, 105, c_ModuleName);
            }
            return res;
        }

        // Convert a multi-string registry value to a printable string value:
        public static string ConvertMultiStringToString(object oValue)
        {
            string sValue = string.Empty;

            try
            {
                // Casts to the general Array type, so any array can be joined here; each element
                // is turned into text with ToString.
                Array registryData = (Array)oValue;
                int len = registryData.Length;
                for (int i = 0; i < len; ++i)
                {
                    string MultiStr = registryData.GetValue(i) == null ? null : registryData.GetValue(i).ToString();
                    sValue = sValue + MultiStr;
                    // Every element, including the last, is followed by the separator.
                    // ConvertStringToMultiString relies on this trailing separator to recover the
                    // final element, so {"a","b"} becomes "a&#0229;b&#0229;". A null element
                    // contributes only the separator and comes back as a null slot.
                    sValue = sValue + c_strHTMLEncodingString + "0229;";
                }
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsUtils.IsMessageLogger.MsgError(exc, 110, c_ModuleName);
            }
            return sValue;
        }

        // Convert a registry value to a multi-string value:
        public static object ConvertStringToMultiString(string strValue)
        {
            object multi = null;

            try
            {
                // Count the number of strings (count the separators):
                int posCurrent = 0;
                int nStrings = 0;
                // First pass: counts the separators in order to size the array. Moving on by one
                // character is enough, because the separator begins with "&#" and a later match
                // cannot start inside an earlier one.
                while ((posCurrent = strValue.IndexOf(c_strHTMLEncodingString + "0229;", posCurrent)) != -1)
                {
                    ++nStrings;

                    // Advance search position:
                    ++posCurrent;
                }

                // Create the multi-string array:
                Array newMultiString = Array.CreateInstance(typeof(string), nStrings);

                // Store each string in the array:
                int nCurrentString = 0;
                // posStart marks where the current element begins; it moves to just past each
                // separator.
                int posStart = 0;
                posCurrent = 0;
                // Second pass over the same separators, so nCurrentString never exceeds nStrings.
                // Text after the last separator is dropped; "a&#0229;b" yields one slot holding
                // "a" and loses "b".
                while ((posCurrent = strValue.IndexOf(c_strHTMLEncodingString + "0229;", posCurrent)) != -1)
                {
                    // Get the next string:
                    string sCurrent = strValue.Substring(posStart, posCurrent - posStart);

                    // Advance search position:
                    posCurrent += (c_strHTMLEncodingString + "0229;").Length;
                    // After each separator both positions point to the start of the next element.
                    posStart = posCurrent;

                    // An empty piece between two adjacent separators leaves its slot null rather
                    // than "", so the element count still matches the separator count.
                    // "&#0229;&#0229;" gives a two-element array of nulls.
                    if (sCurrent.Length > 0)
                    {
                        newMultiString.SetValue(sCurrent, nCurrentString);
                    }
                    nCurrentString++;
                }

                // Array.CreateInstance(typeof(string), n) produces a real string[], so the result
                // can be passed to IsRegistryKey.SetValue and stored as a multi-string. Text with
                // no separator, including "", yields an empty array.
                multi = newMultiString;
            }
            catch (Exception exc)
            {
                //-------------------------------------------------------
                // General Exception
                //-------------------------------------------------------
                IsUtils.IsMessageLogger.MsgError(exc, 115, c_ModuleName);
            }

            // Null only when an exception was logged, for example when strValue is null.
            return multi;
        }
    }

    /// <summary>
    /// ResourceManager whose GetString(string) overload rewrites marker sequences in the resource
    /// text; the other base methods are inherited unchanged.
    /// </summary>
    public class IsResourceManager : ResourceManager
    {
        // Ctor:
        public IsResourceManager()
            : base()
        {
        }

        // Ctor:
        public IsResourceManager(Type type)
            : base(type)
        {
        }

        // Ctor:
        public IsResourceManager(string baseName, System.Reflection.Assembly assembly)
            : base(baseName, assembly)
        {
        }

        // Ctor:
        public IsResourceManager(string baseName, System.Reflection.Assembly assembly, System.Type usingResourceSet)
            : base(baseName, assembly, usingResourceSet)
        {
        }

        // Get the string resource and display any special characters needed:
        public override string GetString(string strResource)
        {
            string sResourceString = string.Empty;

            try
            {
                // GetObject returns null for an unknown name, and the Replace call below then
                // throws. That exception is swallowed and null is returned. A resource that is not
                // a string fails the cast, and an empty string is returned.
                sResourceString = (string)GetObject(strResource);
                // Each "#019" becomes a single backslash, and each "#227" on the next line becomes
                // the character \x07. The two replacements cannot feed into each other.
                sResourceString = sResourceString.Replace("#019", "\\");
                sResourceString = sResourceString.Replace("#227", "\x07");
            }
            catch
            {
            }
            return sResourceString;
        }
    }

    /// <summary>
    /// Signature description that ties an RSA key to SHA-256 hashing with PKCS#1 formatting, naming
    /// each algorithm by its type name so CryptoConfig can create it.
    /// </summary>
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        public RsaPkCs1Sha256SignatureDescription()
        {
            // These four names are resolved by CryptoConfig.CreateFromName when the base class or
            // CreateDeformatter needs an instance.
            KeyAlgorithm = "System.Security.Cryptography.RSACryptoServiceProvider";
            DigestAlgorithm = "System.Security.Cryptography.SHA256Managed";
            FormatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureFormatter";
            DeformatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureDeformatter";
        }

        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            // Builds the deformatter named in DeformatterAlgorithm, binds it to the given public
            // key and sets its hash algorithm.
            AsymmetricSignatureDeformatter deFormatter = (AsymmetricSignatureDeformatter)CryptoConfig.CreateFromName(DeformatterAlgorithm);
            deFormatter.SetKey(key);
            // Sets the hash name to SHA256 so that signatures are checked against SHA-256 digests,
            // matching DigestAlgorithm.
            deFormatter.SetHashAlgorithm("SHA256");
            return deFormatter;
        }
    }

} // IsUtils
