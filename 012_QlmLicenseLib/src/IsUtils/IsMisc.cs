/*
 * Static helpers for unrelated jobs: checking IP address text, comparing separator-delimited
 * version strings, testing bit overlap, saving and loading window bounds in the registry, resizing
 * the process working set, masking a connection-string password, deleting a directory tree,
 * hashing text with MD5, and listing security products through WMI. Only the WMI methods form a
 * chain. DetectAntivirusApps passes one result list to DetectAntivirusClass for each of three
 * SecurityCenter classes. That method hands each instance to DetectAntiVirusApp, which filters by
 * display name and appends to the shared list. StoreWindowPosition and LoadWindowPosition match
 * when given the same key and prefix, since both derive value names as prefix plus Left, Top,
 * Width or Height.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace IsUtils
{
    /// <summary>
    /// Purpose:   Utitlity rountines
    /// </summary>
    public class IsMisc
    {
        private const string rop = "IsMisc";
        public IsMisc()
        {
        }

        // broke into functions so we can test each routine
        public static bool IsIPAddress(string strIP)
        {
            // Stays false unless IPAddress.Parse succeeds; null input also makes Parse throw and
            // so yields false.
            bool bRetVal = false;
            try
            {
                IPAddress address = IPAddress.Parse(strIP);
                bRetVal = true;
            }
            catch
            {
                // invalid IP address format
            }

            return bRetVal;     // handle error
        }

        /// <summary>
        /// Compares up to three numeric fields in order and returns the first nonzero difference,
        /// so the sign gives the order. A missing field counts as 0. Example with '.': "1.2.3" vs
        /// "1.10.0" has equal first fields, then 2 - 10 gives -8; "2" vs "2.0.0" gives 0.
        /// </summary>
        public static int CompareFileVersion(string ver1, string ver2, char sep)
        {
            int d1 = 0;
            int d2 = 0;
            int m1 = 0;
            int m2 = 0;
            int y1 = 0;
            int y2 = 0;

            char[] charSeparators = new char[] { sep };

            string[] date1 = ver1.Split(charSeparators);
            int date1len = date1.GetLength(0);

            string[] date2 = ver2.Split(charSeparators);
            int date2len = date2.GetLength(0);

            if (date1len > 0)
            {
                // Convert.ToInt32 throws on non-numeric text or values outside the Int32 range; an
                // empty field from a doubled separator converts to 0.
                d1 = Convert.ToInt32(date1[0]);  // set date
            }

            if (date2len > 0)
            {
                d2 = Convert.ToInt32(date2[0]);  // set date
            }

            if (d1 != d2)
            {
                return (d1 - d2);
            }

            if (date1len > 1)
            {
                m1 = Convert.ToInt32(date1[1]);  // set date
            }

            if (date2len > 1)
            {
                m2 = Convert.ToInt32(date2[1]);  // set date
            }

            if (m1 != m2)
            {
                return (m1 - m2);
            }

            if (date1len > 2)
            {
                y1 = Convert.ToInt32(date1[2]);  // set date
            }

            if (date2len > 2)
            {
                y2 = Convert.ToInt32(date2[2]);  // set date
            }

            return (y1 - y2);
        }

        // performs logical IsTrue operation with error checking
        public static bool IsTrue(int nVal1, int nVal2)
        {
            // a zero value only matches another zero value
            if (nVal1 == 0 || nVal2 == 0)
            {
                if (nVal1 != nVal2)
                {
                    return false;
                }
            }

            // make sure we've still got a valid resut
            if ((nVal1 & nVal2) != nVal1 && (nVal1 & nVal2) != nVal2)
            {
                return false;
            }

            return true;
        }

        // save window positions to the registry
        public static void StoreWindowPosition(
            string strKey, string strNamePrefix,
            int nLeft, int nTop, int nWidth, int nHeight)
        {
            // The path is the hive's name with strKey appended directly, so strKey must start with
            // its own backslash. Registry.SetValue creates the key if it is missing, and each int
            // is stored as a DWORD.
            Microsoft.Win32.Registry.SetValue(
                Microsoft.Win32.Registry.CurrentUser.ToString() + strKey,
                strNamePrefix + "Left", nLeft);
            Microsoft.Win32.Registry.SetValue(
                Microsoft.Win32.Registry.CurrentUser.ToString() + strKey,
                strNamePrefix + "Top", nTop);
            Microsoft.Win32.Registry.SetValue(
                Microsoft.Win32.Registry.CurrentUser.ToString() + strKey,
                strNamePrefix + "Width", nWidth);
            Microsoft.Win32.Registry.SetValue(
                Microsoft.Win32.Registry.CurrentUser.ToString() + strKey,
                strNamePrefix + "Height", nHeight);
        }

        // load window positions from the registry
        public static void LoadWindowPosition(
            Microsoft.Win32.RegistryKey topKey, string strKey, string strNamePrefix,
            ref int nLeft, ref int nTop, ref int nWidth, ref int nHeight)
        {
            // The incoming ref values act as defaults. GetValue returns that default when the
            // value name is absent and null when the key is absent, and the ?? keeps the old
            // value. A stored value that is not an int makes the cast throw.
            nLeft = (int)(Microsoft.Win32.Registry.GetValue(topKey.ToString() + strKey, strNamePrefix + "Left", nLeft) ?? nLeft);
            nTop = (int)(Microsoft.Win32.Registry.GetValue(topKey.ToString() + strKey, strNamePrefix + "Top", nTop) ?? nTop);
            nWidth = (int)(Microsoft.Win32.Registry.GetValue(topKey.ToString() + strKey, strNamePrefix + "Width", nWidth) ?? nWidth);
            nHeight = (int)(Microsoft.Win32.Registry.GetValue(topKey.ToString() + strKey, strNamePrefix + "Height", nHeight) ?? nHeight);
        }

        // Sets the current MinWorkingSet and MaxWorkingSet for this
        // process to the specified values.
        public static void SetWorkingSet(int lnMinSize, int lnMaxSize)
        {
            try
            {
                // The working set is logged before and after the change at different levels, so
                // the effect can be compared in the log.
                Process hCurrProc = Process.GetCurrentProcess();
                Log.Dump("WorkingSet:" + hCurrProc.WorkingSet64, 5, "IsMisc:SetWorkingSet()");
                if (lnMinSize > 0)
                {
                    // Zero or negative leaves the minimum unchanged.
                    hCurrProc.MinWorkingSet = new IntPtr(lnMinSize);         // bytes
                }
                if (lnMaxSize > 0)
                {
                    // The value is taken as bytes; zero or negative leaves the maximum unchanged.
                    hCurrProc.MaxWorkingSet = new IntPtr(lnMaxSize);         // bytes
                }

                Log.Dump("WorkingSet:" + hCurrProc.WorkingSet64, 10, "IsMisc:SetWorkingSet()");
            }
            catch (PlatformNotSupportedException e)
            {
                // Each exception type is logged with its own level; the last catch logs any other
                // exception, so none leaves the method.
                Log.Dump(e, 15, "IsMisc:SetWorkingSet()");
            }
            catch (NotSupportedException e)
            {
                Log.Dump(e, 20, "IsMisc:SetWorkingSet()");
            }
            catch (InvalidOperationException e)
            {
                Log.Dump(e, 25, "IsMisc:SetWorkingSet()");
            }
            catch (Exception e)
            {
                Log.Dump(e, 30, "IsMisc:SetWorkingSet()");
            }
        }

        public static string HideConnectionStringPassword(string connectionString)
        {
            // Replaces each character of the first password value with '*' and keeps the string
            // length. Example: "User=a;Password=abc;X=1" becomes "User=a;Password=***;X=1". A null
            // argument throws.
            string PWD = "password=";
            int pos1;
            int pos2;
            int len;

            // The match ignores case and finds only the first "password=", so a second
            // occurrence stays visible.
            if ((pos1 = connectionString.IndexOf(PWD, StringComparison.OrdinalIgnoreCase)) == -1)
            {
                return connectionString;
            }

            // The value ends at the first ';' after the key, or at the end of the string if there
            // is none.
            if ((pos2 = connectionString.IndexOf(';', pos1)) == -1)
            {
                pos1 = pos1 + PWD.Length;
                len = connectionString.Length - pos1;
            }
            else
            {
                pos1 = pos1 + PWD.Length;
                len = pos2 - pos1;
            }
            StringBuilder sb = new StringBuilder(connectionString);

            for (int index = pos1; index < pos1 + len; index++)
            {
                sb[index] = '*';
            }

            return sb.ToString();
        }

        /// <summary>
        /// Deletes depth-first, because DirectoryInfo.Delete without the recursive flag needs an
        /// empty directory. Every failure is swallowed, so a directory that still holds anything is
        /// quietly left in place.
        /// </summary>
        public static void RecursiveDelete(System.IO.DirectoryInfo baseDir)
        {
            int cf;
            try
            {
                if (baseDir.Exists != true)
                    return;

                foreach (var childDir in baseDir.GetDirectories())
                    RecursiveDelete(childDir);

                var files = baseDir.GetFiles();
                for (cf = 0; cf < files.Length; cf++)
                {
                    System.IO.FileInfo file = files[cf];
                    try
                    {
                        // The read-only flag is cleared first because deleting a read-only file
                        // fails. A failure on one file does not stop the others.
                        file.IsReadOnly = false;
                        file.Delete();
                    }
                    catch { }
                }
                baseDir.Delete();
            }
            catch
            {
            }
        }

        // calculate a MD5 on the string passed in
        // return the hash as a hex string
        public static string CalculateMd5Hash(string input)
        {
            StringBuilder sb;

            using MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

            // ASCII encoding turns each non-ASCII character into '?', so such inputs can share a
            // hash. The result is 32 uppercase hex characters, two per byte.
            byte[] hash = System.Text.Encoding.ASCII.GetBytes(input);
            hash = md5Hasher.ComputeHash(hash);

            sb = new StringBuilder();
            foreach (byte tmp in hash)
            {
                sb.Append(tmp.ToString("X2"));
            }
            return sb.ToString();
        }

        // Detect whether a specific antivirus software is installed on Windows
        public static bool IsAntivirusInstalled(List<string> filters)
        {
            // Null or empty filters count any product found.
            var apps = DetectAntivirusApps(filters);
            return (apps.Count > 0);
        }
        public static List<string> DetectAntivirusApps(List<string> filters)
        {
            List<string> res = new List<string>();

            // SecurityCenter is queried on the local machine. If one class is missing, its query
            // is skipped and the remaining queries still run.
            string scope = @"\\" + Environment.MachineName + @"\root\SecurityCenter";
            try
            {
                DetectAntivirusClass(res, scope, "AntiVirusProduct", filters);

                DetectAntivirusClass(res, scope, "AntiVirusSoftware", filters);

                DetectAntivirusClass(res, scope, "FirewallProduct", filters);
            }
            catch (Exception e)
            {
                Log.Dump(e.StackTrace);
            }

            return res;
        }
        private static void DetectAntivirusClass(List<string> res, string scope, string className, List<string> filters)
        {
            try
            {
                // The class, the collection and each instance are disposed as the loop goes. An
                // exception ends this class's loop, but entries already added stay in the list.
                using (ManagementClass mc = new ManagementClass(scope, className, null))
                using (ManagementObjectCollection instances = mc.GetInstances())
                {
                    foreach (ManagementObject instance in instances)
                    {
                        using (instance)
                        {
                            DetectAntiVirusApp(res, className, instance, filters);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Dump(e.StackTrace);
            }
        }
        private static void DetectAntiVirusApp(List<string> ls, string className, ManagementObject instance, List<string> filters)
        {
            string productNameProperty = "displayName";
            string productStateProperty = "productState";

            string name = string.Empty;
            // A missing or null displayName leaves the name empty, so that product matches only an
            // empty filter.
            object tmp = instance.Properties[productNameProperty]?.Value;
            if (tmp != null)
            {
                name = (string)tmp;
            }

            bool dump = true;
            // Check if filters is not null and contains at least one item
            if (filters != null && filters.Count > 0)
            {
                dump = false;
                foreach (var filter in filters)
                {
                    // The match is exact and case-sensitive.
                    if (name.Equals(filter))
                    {
                        dump = true;
                        break;
                    }
                }
            }

            if (dump == false)
            {
                return;
            }

            // The cast requires productState to be present and stored as an unsigned 32-bit value.
            // Otherwise it throws, and DetectAntivirusClass catches the exception.
            string productState = FindSecurityProduct(((uint)instance.Properties[productStateProperty].Value));
            ls.Add(string.Format("{0}={1}   ", className, name, productState));
            return;
        }

        private static string FindSecurityProduct(uint state)
        {
            string definitionState = string.Empty;
            string productState = string.Empty;

            // Codes not listed leave both parts empty, so only the hex value is informative in
            // that case.
            switch (state)
            {
                case 0x040000:
                case 0x042000:
                case 0x060000:
                case 0x060100:
                    definitionState = "UP-TO-DATE";
                    productState = "DISABLED";
                    break;
                case 0x040010:
                case 0x060010:
                case 0x060110:
                case 0x071000:
                    definitionState = "OUT-OF-DATE";
                    productState = "DISABLED";
                    break;
                case 0x041000:
                case 0x061000:
                case 0x061100:
                    definitionState = "UP-TO-DATE";
                    productState = "ENABLED";
                    break;
                case 0x041010:
                case 0x061010:
                case 0x061110:
                    definitionState = "OUT-OF-DATE";
                    productState = "ENABLED";
                    break;
            }

            // Example: 0x061100 gives "DEF=UP-TO-DATE ,ENABLED ,0x061100". The code always prints
            // at least six hex digits.
            return string.Format("DEF={0} ,{1} ,0x{2:X6}", definitionState, productState, state);
        }
    }
}
