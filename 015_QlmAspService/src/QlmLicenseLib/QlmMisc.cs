using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml;

#if NETCOREAPP
using System.Windows.Forms;
using Microsoft.Win32;
#endif

namespace QlmLicenseLib;

/// <summary>
/// Miscellaneous procedures.
/// </summary>
public class QlmMisc
{
    static string[] notTheseCountries = {
        "Afghanistan", "Albania", "Algeria", "Armenia", "Azerbaijan", "Bahrain",
        "Bangladesh", "Belarus", "Bosnia and Herzegovina", "Bulgaria", "Burma",
        "Cambodia", "Cameroon", "Chad", "China", "Cyprus", "Estonia", "Ghana",
        "Guinea", "Honduras", "Hungary", "India", "Indonesia", "Ist", "Ivory Coast",
        "Jordan", "Kazakhstan", "Kiribati", "Laos", "Latvia", "Lebanon", "Libya",
        "Lithuania", "Macedonia", "Macedonia Former Yugoslav Republic of", "Malaysia",
        "Mali", "Marshall Islands", "Moldova", "Mongolia", "Morocco", "Myanmar",
        "Namibia", "Nepal", "Niger", "Namibia", "Nepal", "Niger", "North Macedonia",
        "Nt L Thlnds", "Oman", "Pakistan", "Paraguay", "Philippines", "Qatar",
        "Romania", "Russia", "Russian Federation", "Russian Fed", "Russian Fedra",
        "Saudi Arabia", "Senegal", "Serbia and Montenegro", "Serbia", "Sn TmAndPrn",
        "Solomon Islands", "South Korea", "South Sudan", "Sudan", "Syrian Arab Republic",
        "Syria", "Tajikistan", "Thailand", "Timor L-Este", "The Gambia", "Tunisia",
        "Turkey", "Turkmenistan", "Uzbekistan", "Ukraine", "Vietnam", "Yemen",
        "Zimbabwe"
    };

    /// <summary>
    /// Fix RSA key file permissions so all users have access to the QLM License Server public/private key files.
    /// Requires Administrator rights.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static void FixRSAPermissions()
    {
        var s = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        s = Path.Combine(s, @"QLM\LicenseServer3\RSA");
        if (Directory.Exists(s))
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(s);
            FileSystemRights fsRights = FileSystemRights.ListDirectory
                    | FileSystemRights.CreateFiles
                    | FileSystemRights.AppendData
                    | FileSystemRights.ReadExtendedAttributes
                    | FileSystemRights.WriteExtendedAttributes
                    | FileSystemRights.ReadAttributes
                    | FileSystemRights.WriteAttributes
                    | FileSystemRights.ReadPermissions;

            var Err = "";
            if (!QlmMisc.AddDirectorySecurity(directoryInfo, @"BUILTIN\users",
                 fsRights,
                InheritanceFlags.None,
                PropagationFlags.None,
                AccessControlType.Allow,
                ref Err))
                Message.showInformation_CB(Err);
            else
                Message.showInformation_CB("Successfully reinitialized key container permission for all users");
        }
        else
            Message.showInformation_CB("Directory '" + s + "' does not exist.");
    }

    /// <summary>
    /// Verify RSA key file permissions so all users have access to the QLM License Server public/private key files.
    /// Requires Administrator rights.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static bool AreRSAPermissionsOk()
    {
        bool ok = false;
        string strDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        strDir = Path.Combine(strDir, @"QLM\LicenseServer3\RSA");
        if (Directory.Exists(strDir))
        {
            var Err = "";
            DirectoryInfo directoryInfo = new DirectoryInfo(strDir);
            ok = CheckDirectorySecurity(directoryInfo, @"BUILTIN\users", ref Err);
        }
        else
            Message.showInformation_CB("Directory '" + strDir + "' does not exist.");

        return ok;
    }

    public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
    {
        var strRes = strDefault;
        try
        {
            if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                strRes = xmlNode.Attributes[strAttribute].Value;
        }
        catch
        {
        }

        return strRes;
    }

    public static List<string> GetCountries()
    {
        var lst = new List<string>() { };
        try
        {
            // Get all of the CultureInfo types
            CultureInfo[] cultures = CultureInfo.
                GetCultures(CultureTypes.SpecificCultures);

            // Loop through all of the cultures
            for (int i = 0; i < cultures.Length; i++)
            {
                var culture = cultures[i];

                try
                {
                    var region = new RegionInfo(culture.Name);
                    if (!lst.Contains(region.EnglishName))
                        lst.Add(region.EnglishName);
                }
                catch
                {
                }
            }

            lst.RemoveAll(c => notTheseCountries.Contains(c));

            // Sort the list
            lst.Sort();

            foreach (var c in lst)
            {
                Message.showInformation_CB(c);
            }
        }
        catch
        {
        }

        return lst;
    }

    [SupportedOSPlatform("windows")]
    public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account,
            FileSystemRights rights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags,
            AccessControlType controlType,
            ref string errorMessage)
    {
        var ret = false;
        try
        {
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            dSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, inheritanceFlags, propagationFlags, controlType));
            dInfo.SetAccessControl(dSecurity);
            ret = true;
        }
        catch (Exception ex)
        {
            errorMessage = errorMessage + ex.Message;
        }

        return ret;
    }

    [SupportedOSPlatform("windows")]
    public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
    {
        var ret = false;

        try
        {
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            dSecurity.GetAccessRules(true, true, typeof(NTAccount));
            foreach (FileSystemAccessRule accessRule in dSecurity.GetAccessRules(true, true, typeof(NTAccount)))
            {
                if (accessRule.AccessControlType == AccessControlType.Allow
                    && accessRule.IdentityReference.Value.IndexOf(account, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }

            }
        }
        catch (Exception ex)
        {
            errorMessage = errorMessage + ex.Message;
        }

        return ret;
    }

    [SupportedOSPlatform("windows")]
    public static bool AddFileSecurity(string FileName, string Account,
        FileSystemRights Rights,
        AccessControlType ControlType,
        ref string errorMessage)
    {
        var ret = false;
        try
        {
            FileInfo dInfo = new FileInfo(FileName);
            FileSecurity dSecurity = dInfo.GetAccessControl();
            dSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
            dInfo.SetAccessControl(dSecurity);
            ret = true;
        }
        catch (Exception ex)
        {
            errorMessage = errorMessage + ex.Message;
        }

        return ret;
    }

    // Deactivation code is case-sensitive!!!
    // Arguments matter also so don't change the order!!!
    public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
    {
        string msg = "re46ujd98Ne45Ft4" + activationKey + "/" + computerID + "/" + ckey + "/" + dt.ToString("yyyyMMdd");
        return CalculateMd5Hash(msg);
    }

    public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
    {
        bool ok = true;

        try
        {
            if (CreateDeactivationCode(activationKey, computerID, ckey, DateTime.Now) != deactivationCode)
            {
                if (CreateDeactivationCode(activationKey, computerID, ckey, DateTime.Now.AddDays(-1)) != deactivationCode)
                    ok = (CreateDeactivationCode(activationKey, computerID, ckey, DateTime.Now.AddDays(1)) == deactivationCode);
            }
        }
        catch
        {
            ok = false;
        }

        return ok;
    }

    public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode, DateTime dt)
    {
        return CreateDeactivationCode(activationKey, computerID, ckey, dt) == deactivationCode;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "MD5 required for legacy license compatibility")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Security", "CA5351:Do Not Use Broken Cryptographic Algorithms", Justification = "MD5 required for legacy license compatibility")]
    public static string CalculateMd5Hash(string input)
    {
        // Step 1, calculate MD5 hash
#pragma warning disable CA5351 // Do Not Use Broken Cryptographic Algorithms
#pragma warning disable CS0618 // SYSLIB0021 - MD5 is obsolete but required for legacy license compatibility
        using var md5 = MD5.Create();
#pragma warning restore CS0618
#pragma warning restore CA5351
        byte[] inputBytes = Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        // Step 2, convert byte array to hex string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();
    }
}
