/*
 * Formats license keys into hyphenated groups, converts strings to and from SecureString, and
 * builds indexed file names. FormatLicenseKey slices the key by a fixed group size. The two sizes
 * decide whether a short tail stands as its own group or is merged into the last full group.
 */
using System;
using System.Linq;
using System.IO;

namespace IsUtils
{
    public class LicenseUtils
    {
        /// <summary>
        /// Insert hyphens into license key string after every N characters - the last group takes the remainder when max size allows
        /// </summary>
        public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
        {
            int rmdrR = 0, rmdrL = 0;
            string res = string.Empty;

            try {
                // A key made of one hyphen is returned unchanged, and a group size of 0 strips
                // every hyphen, which also avoids a modulo by zero.
                if (strKey == "-") return strKey;
                if (licenseKeyFormatGroupSize == 0) {
                    strKey = strKey.Replace("-", "");
                    return strKey;
                }

                int len = strKey.Length;
                // rmdrL is where the last group starts. For a key of length 10 and group size 4:
                // with max 4, rmdrL = 8 and the result is ABCD-EFGH-IJ; with max 6, rmdrL = 10 - 4
                // - 2 = 4 and the result is ABCD-EFGHIJ.
                rmdrR = len % licenseKeyFormatGroupSize;
                if (licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize) {
                    rmdrL = len - licenseKeyFormatGroupSize - rmdrR;
                }
                else {
                    rmdrL = len - rmdrR;
                }
                for (int i = 0; i < len; i += licenseKeyFormatGroupSize) {
                    string grp;
                    if (i < rmdrL) {
                        grp = strKey.Substring(i, licenseKeyFormatGroupSize);
                        grp = grp + "-";
                    }
                    else {
                        grp = strKey.Substring(i);
                        // The extra step pushes i past len, so the tail is emitted only once.
                        i += licenseKeyFormatGroupSize;
                    }
                    res += grp;
                }
                // When the length is a multiple of the group size, the last full group still gets
                // a hyphen, which this removes; a null key leaves res empty.
                res = res.TrimEnd('-');
            }
            catch { }

            return res;
        }

        public static System.Security.SecureString StringToSecureString(string s) {
            char[] a = s.ToCharArray();
            System.Security.SecureString ss = new System.Security.SecureString();
            for (int i = 0; i < a.Length; i++) {
                ss.AppendChar(a[i]);
            }
            // The result is read-only, so later appends or Clear throw InvalidOperationException.
            ss.MakeReadOnly();
            return ss;
        }

        public static string SecureStringToString(System.Security.SecureString value) {
            IntPtr valuePtr = IntPtr.Zero;
            try {
                valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(valuePtr);
            }
            finally {
                // The unmanaged copy is zeroed before it is freed, and exceptions reach the
                // caller.
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        public static string InsertIndexBeforeExtension(string filePath, int index) {
            string path = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            // The index has at least two digits, so dir\report.txt with index 3 gives
            // dir\report_03.txt.
            string str = index.ToString("00");
            string newfileName = string.Concat(fileName, "_", str, extension);
            return Path.Combine(path, newfileName);
        }

    }
}
