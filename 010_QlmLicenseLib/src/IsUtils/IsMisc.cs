namespace IsUtils {
//**i
using System;
using System.Collections.Generic;
using System.Management;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft;
using Microsoft.Win32;

/// <summary>
/// Miscellaneous helper functions.
/// </summary>
public class IsMisc {

    /// <summary>
    /// Used in debug messages
    /// </summary>
    const string FILENAME = "IsMisc";

    /// <summary>
    /// Constructor for IsMisc
    /// </summary>
    public IsMisc() {
    }

    //**f IsIPAddress =================================================================
    /// <summary>
    /// Check if a string is an IP address.
    /// </summary>
    /// <param name="strIP">string to be tested.</param>
    /// <returns>true if the input string is an IP address, false otherwise.</returns>
    public static bool IsIPAddress(string strIP) {
        bool retVal = false;
        try {
            // Any parse failure, including null input, yields false. Parse also accepts IPv6 text
            // and short IPv4 forms such as "1".
            IPAddress.Parse(strIP);
            retVal = true;
        }
        catch {
        }
        return (retVal);
    }

    /// <summary>
    /// Compare two version strings. This function is created to handle
    /// the version string of .NET File version.
    /// </summary>
    /// <param name="ver1">First version string.</param>
    /// <param name="ver2">Second version string.</param>
    /// <param name="sep">Separator between the version items.</param>
    /// <returns>Difference of the first differing item (major, minor, build), 0 if equal.</returns>
    public static int CompareFileVersion(string ver1, string ver2, char sep) {
        // Only the first three items (major, minor, build) are compared, and any fourth item is
        // ignored. A missing item counts as 0. So "1.2.3" against "1.2" returns 3, and "1.2"
        // against "1.2.0" returns 0. A non-numeric item makes Convert.ToInt32 throw a
        // FormatException.
        char[] seps = { sep };
        string[] verItems1 = ver1.Split(seps);
        string[] verItems2 = ver2.Split(seps);

        int cnt1 = (verItems1 == null) ? 0 : verItems1.Length;
        int cnt2 = (verItems2 == null) ? 0 : verItems2.Length;
        int maj1 = 0, min1 = 0, bld1 = 0;
        int maj2 = 0, min2 = 0, bld2 = 0;

        if (cnt1 > 0) {
            maj1 = Convert.ToInt32(verItems1[0]);
        }
        if (cnt2 > 0) {
            maj2 = Convert.ToInt32(verItems2[0]);
        }
        // Each item is compared before the next one is parsed. A bad build item is therefore never
        // parsed when the major or minor items already differ.
        if (maj1 != maj2)
            return (maj1 - maj2);

        if (cnt1 > 1) {
            min1 = Convert.ToInt32(verItems1[1]);
        }
        if (cnt2 > 1) {
            min2 = Convert.ToInt32(verItems2[1]);
        }
        if (min1 != min2)
            return (min1 - min2);

        if (cnt1 > 2) {
            bld1 = Convert.ToInt32(verItems1[2]);
        }
        if (cnt2 > 2) {
            bld2 = Convert.ToInt32(verItems2[2]);
        }
        return (bld1 - bld2);
    } // CompareFileVersion

    //**f IsTrue ======================================================================
    /// <summary>
    /// Evaluate two numeric constants to see if they are heuristically equal.
    /// 
    /// We first test for case where one value is 0 and the other is not. (This should
    /// return false, but some C code may have sloppy code).
    /// 
    /// Then we test to see if the two values have any bits in common, e.g. nVal1 = 4 (100 binary)
    /// and nVal2 = 5 (101 binary). This allows us to test for status bits being on.
    /// </summary>
    /// <param name="nVal1">First value to test.</param>
    /// <param name="nVal2">Second value to test.</param>
    /// <returns>
    /// false if they are not equivalent, true if they are equivalent.
    /// NOTE: a return value of false does NOT indicate a failure mode.
    /// </returns>
    public static bool IsTrue(int nVal1, int nVal2) {
        // A zero paired with a non-zero value is always false. When both are zero, the bit test
        // below returns true, because 0 & 0 == 0.
        if ((nVal1 == 0 && nVal2 != 0) || (nVal1 != 0 && nVal2 == 0)) {
            if (nVal1 != nVal2)
                return (false);
        }

        // The result is true when one value's bits are a subset of the other's. For 4 and 5, 4 & 5
        // = 4, which equals the first value, so the result is true. For 4 and 2, 4 & 2 = 0, which
        // matches neither, so the result is false.
        if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2)) {
            return (true);
        }

        return (false);
    } // IsTrue

    //**f StoreWindowPosition ==========================================================
    /// <summary>
    /// Wrapper function to store a form position.
    /// </summary>
    /// <param name="strKey">Registry key (under HKCU)</param>
    /// <param name="strNamePrefix">Prefix used for window positions. We suffix
    /// left, top, width and height.</param>
    /// <param name="nLeft">Left positon.</param>
    /// <param name="nTop">Top position.</param>
    /// <param name="nWidth">Width.</param>
    /// <param name="nHeight">Height.</param>
    public static void StoreWindowPosition(string strKey, string strNamePrefix, int nLeft, int nTop, int nWidth, int nHeight) {
        // The values are written under HKEY_CURRENT_USER, and SetValue creates the key if needed.
        // Integers are stored as DWORD values, which LoadWindowPosition casts back to int.
        Registry.SetValue(Microsoft.Win32.Registry.CurrentUser, strKey, strNamePrefix + "Left", nLeft);
        Registry.SetValue(Microsoft.Win32.Registry.CurrentUser, strKey, strNamePrefix + "Top", nTop);
        Registry.SetValue(Microsoft.Win32.Registry.CurrentUser, strKey, strNamePrefix + "Width", nWidth);
        Registry.SetValue(Microsoft.Win32.Registry.CurrentUser, strKey, strNamePrefix + "Height", nHeight);
    } // StoreWindowPosition

    //**f LoadWindowPosition =======================================================
    /// <summary>Wrapper function to load a form position.
    /// </summary>
    /// <param name="topKey">Top level registry key.</param>
    /// <param name="strKey">Registry key (under HKCU)</param>
    /// <param name="strNamePrefix">Prefix used for window positions. We suffix
    /// left, top, width and height.</param>
    /// <param name="nLeft">Left positon (by reference).</param>
    /// <param name="nTop">Top position (by reference).</param>
    /// <param name="nWidth">Width (by reference).</param>
    /// <param name="nHeight">Height (by reference).</param>
    public static void LoadWindowPosition(RegistryKey topKey, string strKey, string strNamePrefix, 
        ref int nLeft, ref int nTop, ref int nWidth, ref int nHeight) {
        // Registry.GetValue returns the passed-in current value when the named value is missing,
        // so callers should preset defaults in the ref arguments.
        nLeft = (int)Registry.GetValue(topKey, strKey, strNamePrefix + "Left", nLeft);
        nTop = (int)Registry.GetValue(topKey, strKey, strNamePrefix + "Top", nTop);
        nWidth = (int)Registry.GetValue(topKey, strKey, strNamePrefix + "Width", nWidth);
        nHeight = (int)Registry.GetValue(topKey, strKey, strNamePrefix + "Height", nHeight);
    } // LoadWindowPosition

    public static void SetWorkingSet(int lnMinSize, int lnMaxSize) {
        try {
            Process curProcess = Process.GetCurrentProcess();

            LogFile.WriteDebug(string.Format("SetWorkingSet: process {0}", curProcess.Id), 5, FILENAME);
            // Sizes are in bytes. Zero or a negative size leaves that limit unchanged.
            if (lnMinSize > 0) {
                curProcess.MinWorkingSet = (IntPtr)lnMinSize;
            }
            if (lnMaxSize > 0) {
                curProcess.MaxWorkingSet = (IntPtr)lnMaxSize;
            }
            LogFile.WriteDebug(string.Format("SetWorkingSet: done, process {0}", curProcess.Id), 10, FILENAME);
        } 
        catch (System.PlatformNotSupportedException exc) {
            LogFile.WriteException(exc, 15, FILENAME);
        }
        catch (System.NotSupportedException exc) {
            LogFile.WriteException(exc, 20, FILENAME);
        }
        catch (System.InvalidOperationException exc) {
            LogFile.WriteException(exc, 25, FILENAME);
        }
        catch (Exception exc) {
            LogFile.WriteException(exc, 30, FILENAME);
        }
    } // SetWorkingSet

    /// <summary>
    /// Only the first exact, case-sensitive "Password=" is masked. Text like "password=" or a
    /// second password entry is returned as is. Every character of the value becomes '*', so the
    /// output keeps the input's length. For "Server=a;Password=xyz;", that gives
    /// "Server=a;Password=***;".
    /// </summary>
    public static string HideConnectionStringPassword(string connectionString) {
        string hidePwdLookFor = "Password=";
        int pwdStartPos = connectionString.IndexOf(hidePwdLookFor);

        if (pwdStartPos == -1) {
            return (connectionString);
        }

        // The search for the end starts at the keyword, so semicolons earlier in the string are
        // skipped. With no semicolon after it, the value runs to the end of the string.
        int pwdEndPos = connectionString.IndexOf(';', pwdStartPos);
        int pwdValueStartPos, pwdValueLength;

        if (pwdEndPos == -1) {
            pwdValueStartPos = pwdStartPos + hidePwdLookFor.Length;
            pwdValueLength = connectionString.Length - pwdValueStartPos;
        }
        else {
            pwdValueStartPos = pwdStartPos + hidePwdLookFor.Length;
            pwdValueLength = pwdEndPos - pwdValueStartPos;
        }
        //
        // Create a new string that hides the password.
        //
        StringBuilder newString = new StringBuilder(connectionString);

        for (int i = pwdValueStartPos; i < pwdValueStartPos + pwdValueLength; i++) {
            newString[i] = '*';
        }
        return (newString.ToString());
    } // HideConnectionStringPassword

    public static void RecursiveDelete(DirectoryInfo baseDir) {
        int i;

        try {
            if (!baseDir.Exists)
                return;

            // Subfolders and files are removed before the folder itself, because
            // DirectoryInfo.Delete without recursion throws on a non-empty folder.
            foreach (var dir in baseDir.EnumerateDirectories()) {
                RecursiveDelete(dir);
            }
            var files = baseDir.GetFiles();

            for (i = 0; i < files.Length; i++) {
                var file = files[i];
                try {
                    // Read-only files cannot be deleted until the attribute is cleared.
                    file.IsReadOnly = false;
                    file.Delete();
                }
                catch {
                }
            }
            baseDir.Delete();
        }
        catch {
        }
    } // RecursiveDelete

    //**f CalculateMd5Hash ---------------------------------------------------------
    /// <summary>
    /// Calculate a MD5 hash for an input string.
    /// </summary>
    /// <param name="input">Input string.</param>
    /// <returns>Calculated MD5 hash.</returns>
    public static string CalculateMd5Hash(string input) {
        using MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        // ASCII encoding turns every non-ASCII character into '?', so different inputs can give
        // the same hash.
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        // Each byte becomes two lowercase hex digits, giving 32 characters for the 16-byte MD5
        // result.
        for (int i = 0; i < hash.Length; i++) {
            sb.Append(hash[i].ToString("X2").ToLower());
        }
        return sb.ToString();
    }

#region AntiVirus

    public static bool IsAntivirusInstalled(List<string> filters) {
        return DetectAntivirusApps(filters).Count > 0;
    }

    public static List<string> DetectAntivirusApps(List<string> filters) {
        var foundApps = new List<string>();
        // The UNC path targets the SecurityCenter WMI namespace on the local machine.
        string securityCenterV1Path = "\\\\" + Environment.MachineName + "\\root\\SecurityCenter";
        // All three queries share one try block, so a failure in an earlier query skips the later
        // ones. Whatever was found before the failure is still returned.
        try {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(securityCenterV1Path, "SELECT * FROM AntiVirusProduct"))
            using (ManagementObjectCollection results = searcher.Get()) {
                foreach (ManagementObject manObj in results) {
                    AddAntivirusApp(foundApps, "Antivirus", manObj, filters);
                }
            }
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(securityCenterV1Path, "SELECT * FROM AntiSpywareProduct"))
            using (ManagementObjectCollection results = searcher.Get()) {
                foreach (ManagementObject manObj in results) {
                    AddAntivirusApp(foundApps, "AntiSpyware", manObj, filters);
                }
            }
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(securityCenterV1Path, "SELECT * FROM FirewallProduct"))
            using (ManagementObjectCollection results = searcher.Get()) {
                foreach (ManagementObject manObj in results) {
                    AddAntivirusApp(foundApps, "AntiFirewall", manObj, filters);
                }
            }
        }
        catch (Exception ex) {
            LogFile.WriteLine(ex.Message);
        }
        return foundApps;
    }

    private static void AddAntivirusApp(List<string> foundApps, string productType, ManagementObject manObj, List<string> filters) {
        string name = string.Empty;
        object objName = manObj["displayName"];
        if (objName != null) {
            name = (string)objName;
        }

        bool include = true;
        // An empty or null filter list includes every product. Otherwise, a product is kept when
        // its name contains any filter, compared case-insensitively. A product without a
        // displayName has an empty name.
        if (filters != null && filters.Count > 0) {
            include = false;
            foreach (string filter in filters) {
                if (name.ToLower().Contains(filter.ToLower())) {
                    include = true;
                    break;
                }
            }
        }
        if (include == false)
            return;

        string appPath = FormatProductState((uint)manObj["productState"]);
        string foundApp = IsStrUtil.FormatStr("Found {0} app: {1} {2}", productType, name, appPath);
        foundApps.Add(foundApp);
    }

    /// <summary>
    /// The value is split into three ranges first, and then matched exactly within its range.
    /// Because the tests use strict "&gt;", 393232 falls in the middle range and 266240 in the
    /// last. A value not listed leaves both parts empty, but the raw number is still shown in hex.
    /// For example, 397328 formats as "Status: ON-text, UPDATED-text (0x61010)", using whatever the
    /// constants hold.
    /// </summary>
    private static string FormatProductState(uint productState) {
        string stateInner = string.Empty;
        uint state = productState;

        string stateOuter = string.Empty;
        if (state > 393232) {
            switch (state) {
                case 393488: // 0x60110
                    stateOuter = IsUtilsConstants.ON;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
                case 397312: // 0x61000
                    stateOuter = IsUtilsConstants.OFF;
                    stateInner = IsUtilsConstants.UPDATED;
                    break;
                case 397328: // 0x61010
                    stateOuter = IsUtilsConstants.ON;
                    stateInner = IsUtilsConstants.UPDATED;
                    break;
                case 397584: // 0x61110
                    stateOuter = IsUtilsConstants.ON;
                    stateInner = IsUtilsConstants.UPDATED;
                    break;
                case 397568: // 0x61100
                    stateOuter = IsUtilsConstants.OFF;
                    stateInner = IsUtilsConstants.UPDATED;
                    break;
                case 462848: // 0x71000
                    stateOuter = IsUtilsConstants.ON;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
                case 393472: // 0x60100
                    stateOuter = IsUtilsConstants.OFF;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
            }
        }
        else if (state > 266240) {
            switch (state) {
                case 266256: // 0x41010
                    stateOuter = IsUtilsConstants.ON;
                    stateInner = IsUtilsConstants.UPDATED;
                    break;
                case 393216: // 0x60000
                    stateOuter = IsUtilsConstants.OFF;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
                case 393232: // 0x60010
                    stateOuter = IsUtilsConstants.ON;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
                case 270336: // 0x42000
                    stateOuter = IsUtilsConstants.OFF;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
            }
        }
        else {
            switch (state) {
                case 262144: // 0x40000
                    stateOuter = IsUtilsConstants.OFF;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
                case 262160: // 0x40010
                    stateOuter = IsUtilsConstants.ON;
                    stateInner = IsUtilsConstants.EXPIRED;
                    break;
                case 266240: // 0x41000
                    stateOuter = IsUtilsConstants.OFF;
                    stateInner = IsUtilsConstants.UPDATED;
                    break;
            }
        }
        return IsStrUtil.FormatStr("Status: {0}, {1} (0x{2:x})", stateOuter, stateInner, productState);
    }
#endregion
} // IsMisc
}
