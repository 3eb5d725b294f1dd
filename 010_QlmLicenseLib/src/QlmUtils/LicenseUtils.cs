/*
 * Static helpers for license handling: they group a raw key into dash-separated blocks, move text
 * into and out of read-only SecureString instances, and build a numbered sibling file path. The
 * methods keep no shared state, so they can be called in any order.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace QlmUtils {
    public class LicenseUtils {
        
        
        
        /// <summary>
        /// A key that already has a dash is returned as is. Otherwise the key is cut into
        /// fixed-size groups, and when the max size is larger the last group takes the remainder.
        /// For a 12-character key with group 5, max 5 gives ABCDE-FGHIJ-KL and max 7 gives
        /// ABCDE-FGHIJKL. A null key throws inside the try, so an empty string comes back.
        /// </summary>
        public static String FormatLicenseKey(String strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize) {
            int numRemainder = 0;
            int numLoop = 0;
            String result = String.Empty;
            try {
                if (strKey.Contains("-")) return strKey;
                if (licenseKeyFormatGroupSize == 0)	{
                    // The key has no dash here, so Replace changes nothing. Returning early also
                    // avoids the modulo by zero below.
                    return strKey = strKey.Replace("-","");
                }

                int numLengthKey = strKey.Length;
                numRemainder	= numLengthKey % licenseKeyFormatGroupSize;

                // If group format larger than 1, remove more from end to find last full size group
                if (licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize)
                    numLoop = numLengthKey - licenseKeyFormatGroupSize - numRemainder;
                else
                    numLoop = numLengthKey - numRemainder;

                String groupPart;
                for(int i=0; i < numLengthKey; i+=licenseKeyFormatGroupSize)
                {
                    if(i < numLoop)
                    {
                        groupPart = strKey.Substring(i, licenseKeyFormatGroupSize);
                        groupPart = groupPart + "-"; // Add trailing dash
                    }
                    else
                    {
                        groupPart = strKey.Substring(i);
                        // The tail is taken whole, and the extra step pushes i past the length so
                        // the loop ends.
                        i += licenseKeyFormatGroupSize;
                    }
                    result = result + groupPart;
                }
                result = result.TrimEnd(new char[]{'-'});
            }
            catch { }
            return result;
        }
        

        public static SecureString StringToSecureString(String s) {
            char[] origChars = s.ToCharArray();
            SecureString secureString = new SecureString();
            for(int i=0; i < origChars.Length; i++) {
                secureString.AppendChar(origChars[i]);
            }
            secureString.MakeReadOnly();
            return secureString;
        }

        public static String SecureStringToString(SecureString value) {
            IntPtr pValue = IntPtr.Zero;
            try  {
                pValue = Marshal.SecureStringToBSTR(value);
                return Marshal.PtrToStringBSTR(pValue);
            } finally {
                // Zeroes the unmanaged BSTR copy before freeing it, so the plain text does not
                // stay in native memory.
                Marshal.ZeroFreeBSTR(pValue);
            }
        }

        /// <summary>
        /// Joins directory, filename, "_" plus the index, then the extension, so index 2 puts "_2"
        /// just before the extension.
        /// </summary>
        public static string InsertIndexBeforeExtension(string filePath, int index) {

            string dir = IsUtils.IsPath.GetDirectory(filePath);
            string ext = IsUtils.IsPath.GetFileExtension(filePath);
            string filename = IsUtils.IsPath.GetFilename(filePath);
            string inserted = "_" + index.ToString();
            string newfilename = filename + inserted + ext;
            string newpath = IsUtils.IsPath.Combine(dir, newfilename);

            return newpath;
        }

    }
}
