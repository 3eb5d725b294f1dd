/*
 * Provides static helpers used across the library: IP address and dotted-version parsing, a
 * bit-mask comparison, window geometry saved to and read from the registry, working-set limits for
 * the current process, password masking in connection strings, recursive directory deletion, an
 * MD5 hex digest, and a WMI query for registered security products. The members share no state.
 * DetectAntivirusApps drives the security-product path: it runs three WMI queries and passes each
 * result row to GetAntivirusInfo, which filters by display name and calls GetAntivirusState to
 * format the product state. IsAntivirusInstalled only counts that result.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace IsUtils;

public class IsMisc
{
    private const string ModuleName = "IsMisc";

    public IsMisc()
    {
    }

    /// <summary>
    /// IPAddress.Parse either returns an address or throws, so the flag becomes true exactly when
    /// parsing succeeds. Null or malformed input throws and is swallowed, giving false. Parse also
    /// accepts short numeric forms such as "1".
    /// </summary>
    public static bool IsIPAddress(string strIP)
    {
        bool flag = false;
        try
        {
            if (IPAddress.Parse(strIP) != null)
            {
                flag = true;
            }
        }
        catch
        {
        }
        return flag;
    }

    /// <summary>
    /// Compares at most the first three numeric parts and returns the difference of the first
    /// unequal pair, not -1/0/1. A missing part counts as 0, so "1.2" against "1.2.5" gives 0 - 5 =
    /// -5. A part that is not an integer makes int.Parse throw.
    /// </summary>
    public static int CompareFileVersion(string ver1, string ver2, char sep)
    {
        int res1Val1 = 0;
        int res1Val2 = 0;
        int res1Val3 = 0;
        int res2Val1 = 0;
        int res2Val2 = 0;
        int res2Val3 = 0;
        char[] array = new char[1] { sep };
        string[] array2 = ver1.Split(array);
        int num = array2.Length;
        string[] array3 = ver2.Split(array);
        int num2 = array3.Length;
        if (num > 0)
        {
            res1Val1 = int.Parse(array2[0]);
        }
        if (num2 > 0)
        {
            res2Val1 = int.Parse(array3[0]);
        }
        if (res1Val1 != res2Val1)
        {
            return res1Val1 - res2Val1;
        }
        if (num > 1)
        {
            res1Val2 = int.Parse(array2[1]);
        }
        if (num2 > 1)
        {
            res2Val2 = int.Parse(array3[1]);
        }
        if (res1Val2 != res2Val2)
        {
            return res1Val2 - res2Val2;
        }
        if (num > 2)
        {
            res1Val3 = int.Parse(array2[2]);
        }
        if (num2 > 2)
        {
            res2Val3 = int.Parse(array3[2]);
        }
        return res1Val3 - res2Val3;
    }

    /// <summary>
    /// Returns true when both values are zero, or when both are nonzero and one value's bits are a
    /// subset of the other's. If exactly one value is zero, the result is false. For example, (6,2)
    /// gives 6&amp;2=2, which equals nVal2, so true; (6,3) gives 2, which matches neither value, so
    /// false.
    /// </summary>
    public static bool IsTrue(int nVal1, int nVal2)
    {
        if ((nVal1 == 0 && nVal2 != 0) || (nVal1 != 0 && nVal2 == 0))
        {
            if (nVal1 != nVal2)
            {
                return false;
            }
        }
        else if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
        {
            return true;
        }

        return false;
    }

    public static void StoreWindowPosition(string strKey, string strNamePrefix, int nLeft, int nTop, int nWidth, int nHeight)
    {
        // Always writes under HKEY_CURRENT_USER via the full key-path form of Registry.SetValue,
        // which creates the key if absent. LoadWindowPosition instead reads from the caller's
        // topKey, so the two agree only when topKey is CurrentUser.
        Registry.SetValue(Registry.CurrentUser.ToString() + "\\" + strKey, strNamePrefix + "_Left", nLeft);
        Registry.SetValue(Registry.CurrentUser.ToString() + "\\" + strKey, strNamePrefix + "_Top", nTop);
        Registry.SetValue(Registry.CurrentUser.ToString() + "\\" + strKey, strNamePrefix + "_Width", nWidth);
        Registry.SetValue(Registry.CurrentUser.ToString() + "\\" + strKey, strNamePrefix + "_Height", nHeight);
    }

    public static void LoadWindowPosition(RegistryKey topKey, string strKey, string strNamePrefix, ref int nLeft, ref int nTop, ref int nWidth, ref int nHeight)
    {
        // Each ref value is passed in as the default, so a missing registry entry leaves the
        // caller's value unchanged.
        nLeft = (int)IsRegistry.GetRegistryValue(topKey, strKey, strNamePrefix + "_Left", nLeft);
        nTop = (int)IsRegistry.GetRegistryValue(topKey, strKey, strNamePrefix + "_Top", nTop);
        nWidth = (int)IsRegistry.GetRegistryValue(topKey, strKey, strNamePrefix + "_Width", nWidth);
        nHeight = (int)IsRegistry.GetRegistryValue(topKey, strKey, strNamePrefix + "_Height", nHeight);
    }

    /// <summary>
    /// Zero or negative sizes leave that limit untouched. Each exception type is logged with its
    /// own code (15, 20, 25, 30) and none propagates to the caller.
    /// </summary>
    public static void SetWorkingSet(int lnMinSize, int lnMaxSize)
    {
        try
        {
            Process currentProcess = Process.GetCurrentProcess();
            IsLog.Info(string.Concat("SetWorkingSet: ProcessId: ", currentProcess.Id));

            if (lnMinSize > 0)
            {
                currentProcess.MinWorkingSet = (IntPtr)lnMinSize;
            }
            if (lnMaxSize > 0)
            {
                currentProcess.MaxWorkingSet = (IntPtr)lnMaxSize;
            }
            IsLog.Info(string.Concat("SetWorkingSet: completed for ProcessId: ", currentProcess.Id));
        }
        catch (PlatformNotSupportedException ex)
        {
            IsLog.ErrorAndDebugException(ex, 15, "IsMisc");
        }
        catch (NotSupportedException ex2)
        {
            IsLog.ErrorAndDebugException(ex2, 20, "IsMisc");
        }
        catch (InvalidOperationException ex3)
        {
            IsLog.ErrorAndDebugException(ex3, 25, "IsMisc");
        }
        catch (Exception ex4)
        {
            IsLog.ErrorAndDebugException(ex4, 30, "IsMisc");
        }
    }

    /// <summary>
    /// Masks only the first occurrence of the exact lower-case key "password=". A "Password=" key
    /// does not match and is returned unchanged. The string length is kept, so
    /// "Server=x;password=abc;" becomes "Server=x;password=***;". Null input throws.
    /// </summary>
    public static string HideConnectionStringPassword(string connectionString)
    {
        int num = 0;
        int num2 = 0;
        string text = "password=";
        int num4 = connectionString.IndexOf(text);
        if (num4 == -1)
        {
            return connectionString;
        }
        int num5 = connectionString.IndexOf(';', num4);
        // Without a following ';', the value runs to the end of the string.
        if (num5 != -1)
        {
            num = num4 + text.Length;
            num2 = num5 - num;
        }
        else
        {
            num = num4 + text.Length;
            num2 = connectionString.Length - num;
        }
        StringBuilder stringBuilder = new StringBuilder(connectionString);
        for (int i = num; i < num + num2; i++)
        {
            stringBuilder[i] = '*';
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Subdirectories and files are removed first because DirectoryInfo.Delete() without recursion
    /// fails on a non-empty directory. Any failure is swallowed, so a partly deleted tree can
    /// remain without notice.
    /// </summary>
    public static void RecursiveDelete(DirectoryInfo baseDir)
    {
        try
        {
            if (!baseDir.Exists)
            {
                return;
            }
            DirectoryInfo[] directories = baseDir.GetDirectories();
            foreach (DirectoryInfo recursiveDir in directories)
            {
                RecursiveDelete(recursiveDir);
            }
            FileInfo[] files = baseDir.GetFiles();
            foreach (FileInfo fileInfo in files)
            {
                try
                {
                    // A read-only file cannot be deleted, so the read-only attribute is cleared
                    // first.
                    fileInfo.IsReadOnly = false;
                    fileInfo.Delete();
                }
                catch
                {
                }
            }
            baseDir.Delete();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Encoding.ASCII turns each non-ASCII character into '?', so different non-ASCII inputs can
    /// hash alike. Each of the 16 digest bytes becomes a two-digit hex pair passed through
    /// IsUtilsGlobals.ToUpper.
    /// </summary>
    public static string CalculateMd5Hash(string input)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(input);
        byte[] array;
        using (MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider())
        {
            array = mD5CryptoServiceProvider.ComputeHash(bytes);
        }
        StringBuilder stringBuilder = new StringBuilder();
        byte[] array2 = array;
        foreach (byte b in array2)
        {
            stringBuilder.Append(IsUtilsGlobals.ToUpper(b.ToString("x2")));
        }
        return stringBuilder.ToString();
    }

    public static bool IsAntivirusInstalled(List<string> filters)
    {
        List<string> list = DetectAntivirusApps(filters);
        return list.Count > 0;
    }

    /// <summary>
    /// Queries the local SecurityCenter2 WMI namespace for the AntiVirusProduct, FirewallProduct
    /// and AntiSpyWareProduct classes in that order, tagging rows "Type 1:" to "Type 3:". A failure
    /// in one query skips the queries after it but keeps the rows already collected. On failure the
    /// list may be empty; it is never null.
    /// </summary>
    public static List<string> DetectAntivirusApps(List<string> filters)
    {
        List<string> list = new List<string>();
        string text = "\\\\" + Environment.MachineName + "\\root\\securitycenter2";
        try
        {
            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(text, "SELECT displayName, productState, pathToSignedProductExe FROM AntiVirusProduct"))
            using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
            using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ManagementObject managementObject = (ManagementObject)enumerator.Current;
                    GetAntivirusInfo(list, "Type 1:", managementObject, filters);
                }
            }
            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(text, "SELECT displayName, productState, pathToSignedProductExe FROM FirewallProduct"))
            using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
            using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ManagementObject managementObject2 = (ManagementObject)enumerator.Current;
                    GetAntivirusInfo(list, "Type 2:", managementObject2, filters);
                }
            }
            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(text, "SELECT displayName, productState, pathToSignedProductExe FROM AntiSpyWareProduct"))
            using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
            using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ManagementObject managementObject3 = (ManagementObject)enumerator.Current;
                    GetAntivirusInfo(list, "Type 3:", managementObject3, filters);
                }
            }
        }
        catch (Exception ex)
        {
            IsLog.Error(ex.ToString());
        }
        return list;
    }

    /// <summary>
    /// A null or empty filter list accepts every product. Otherwise the display name must equal one
    /// filter after both are passed through IsUtilsGlobals.ToUpper. A missing displayName is
    /// compared as an empty string.
    /// </summary>
    private static void GetAntivirusInfo(List<string> list, string name, ManagementObject mo, List<string> filters)
    {
        string text = string.Empty;
        object obj = mo["displayName"];
        if (obj != null)
        {
            text = (string)obj;
        }
        bool flag = true;
        if (filters != null && filters.Count > 0)
        {
            flag = false;
            foreach (string item in filters)
            {
                if (string.Equals(IsUtilsGlobals.ToUpper(text), IsUtilsGlobals.ToUpper(item)))
                {
                    flag = true;
                    break;
                }
            }
        }
        if (!flag)
        {
            return;
        }
        // A missing productState, or one not boxed as a uint, becomes 0, which no case in
        // GetAntivirusState matches.
        uint parEffective = mo["productState"] as UInt32? ?? default(UInt32);
        string text2 = GetAntivirusState(parEffective);
        // Produces entries such as "Type 1: - name - <state text>".
        string item2 = IsFormatting.Fmt("{0} - {1} - {2}", name, text, text2);
        list.Add(item2);
    }

    /// <summary>
    /// Looks up the exact productState value in a fixed table of labels. Any value not listed
    /// leaves both labels empty, though the raw value is still appended in hex.
    /// </summary>
    private static string GetAntivirusState(uint productState)
    {
        string definitionStatus = string.Empty;
        string scannerStatus = string.Empty;
        switch (productState)
        {
            case 262144u:
                definitionStatus = "Enabled";
                scannerStatus = "Disabled";
                break;
            case 262160u:
                definitionStatus = "Off";
                scannerStatus = "Disabled";
                break;
            case 266240u:
                definitionStatus = "Enabled";
                scannerStatus = "Enabled";
                break;
            case 266256u:
                definitionStatus = "Off";
                scannerStatus = "Enabled";
                break;
            case 270336u:
                definitionStatus = "Enabled";
                scannerStatus = "Disabled";
                break;
            case 393216u:
                definitionStatus = "Enabled";
                scannerStatus = "Disabled";
                break;
            case 393232u:
                definitionStatus = "Off";
                scannerStatus = "Disabled";
                break;
            case 393472u:
                definitionStatus = "Enabled";
                scannerStatus = "Disabled";
                break;
            case 393488u:
                definitionStatus = "Off";
                scannerStatus = "Disabled";
                break;
            case 397312u:
                definitionStatus = "Enabled";
                scannerStatus = "Enabled";
                break;
            case 397328u:
                definitionStatus = "Off";
                scannerStatus = "Enabled";
                break;
            case 397568u:
                definitionStatus = "Enabled";
                scannerStatus = "Enabled";
                break;
            case 397584u:
                definitionStatus = "Off";
                scannerStatus = "Enabled";
                break;
            case 462848u:
                definitionStatus = "Off";
                scannerStatus = "Disabled";
                break;
        }
        // The {2:X} specifier writes the value as upper-case hex after the literal "0x" prefix.
        return IsFormatting.Fmt("{0} . . . {1} . . . 0x{2:X}", definitionStatus, scannerStatus, productState);
    }
}
