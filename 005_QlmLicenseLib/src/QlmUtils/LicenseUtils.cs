/*
 * Static helpers with no shared state that format license keys into dash-separated groups, convert
 * between plain strings and SecureString through an unmanaged BSTR, and insert a number into a
 * file name ahead of its extension. Each method stands alone, so callers may use them in any
 * order.
 */
namespace QlmUtils
{
    using System;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Security;

    #region Other

    public class LicenseUtils
    {
        public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
        {
            string result = string.Empty;

            try
            {
                // A key that already contains a dash is taken as formatted and returned unchanged,
                // whatever the group sizes.
                if (strKey.Contains("-"))
                {
                    return strKey;
                }
                else if (licenseKeyFormatGroupSize == 0)
                {
                    // if group size is 0 then remove any '-' that might have been included
                    strKey = strKey.Replace("-", "");
                    return strKey;
                }
                else
                {
                    // Add group-breaking dashes for readability
                    int strKeyLen = strKey.Length;
                    int rem = strKeyLen % licenseKeyFormatGroupSize;
                    // When the max group size exceeds the group size, the last full group absorbs
                    // the leftover characters instead of forming a short group.
                    bool addRemainder = licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize;
                    int stopIndex;

                    // Example with a 10-character key and group size 4: with max 4, stopIndex is 8
                    // and the result is ABCD-EFGH-IJ; with max 6, stopIndex is 4 and the result is
                    // ABCD-EFGHIJ.
                    if (addRemainder)
                    {
                        stopIndex = strKeyLen - licenseKeyFormatGroupSize - rem;
                    }
                    else
                    {
                        stopIndex = strKeyLen - rem;
                    }

                    for (int index = 0; index < strKeyLen; index = index + licenseKeyFormatGroupSize)
                    {
                        string group;

                        if (index >= stopIndex)
                        {
                            group = strKey.Substring(index);
                            // Pushes the index past the end so the loop stops after taking the
                            // tail.
                            index = index + licenseKeyFormatGroupSize;
                        }
                        else
                        {
                            group = strKey.Substring(index, licenseKeyFormatGroupSize);
                            group = group + "-";
                        }

                        result = result + group;
                    }

                    // Removes the trailing dash left when the key length is an exact multiple of
                    // the group size.
                    result = result.TrimEnd('-');

                }
            }
            catch
            {

            }

            // Any exception, such as from a null key, is swallowed, so this returns whatever was
            // built so far, which is empty if the failure came before the loop.
            return result;
        }

        public static SecureString StringToSecureString(string s)
        {

            SecureString result = new SecureString();
            char[] chars = s.ToCharArray();
            int index = 0;

            while (index < chars.Length)
            {
                char c = chars[index];
                result.AppendChar(c);
                index++;
            }

            // Locks the secure string so callers can no longer change it.
            result.MakeReadOnly();

            return result;
        }

        public static string SecureStringToString(SecureString value)
        {
            IntPtr bstr = IntPtr.Zero;

            try
            {
                bstr = Marshal.SecureStringToBSTR(value);
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                // Zeroes the unmanaged copy before freeing it, and runs even when the conversion
                // throws.
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

        public static string InsertIndexBeforeExtension(string filePath, int index)
        {
            string directory = Path.GetDirectoryName(filePath);
            string extension = Path.GetExtension(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);

            // The separator and the index format both come from resource lookups; the directory,
            // name and extension are recombined around them.
            string result = Path.Combine(directory, fileName + ResourceStrings.kol(57075) + index.ToString(ResourceStrings.kol(57077)) + extension);
            return result;
        }

        #endregion

    }

}
