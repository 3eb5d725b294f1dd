/*
 * Static helpers for adding and checking file-system access rules (mainly on the machine
 * certificate folder), reading XML attributes with a fallback, building a sorted country list, and
 * creating and checking deactivation codes tied to a day. The access-rule helpers share one
 * pattern: read the current security descriptor, then add a rule or scan the rules. On failure
 * they return false and append the exception text to a ref string instead of throwing. Verifying a
 * deactivation code rebuilds it with CreateDeactivationCode for a given day and compares the
 * strings, so both sides must supply the same inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Globalization;

namespace QlmLicenseLib
{
    public class QlmMisc
    {
        public static void FixRSAPermissions()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The path sits under the all-users application data folder, so the change is
            // machine-wide; if the folder does not exist nothing is changed and only a console
            // message is written.
            path = Path.Combine(path, @"Microsoft\Windows\SystemCertificates\My\Certificates");
            if (Directory.Exists(path))
            {
                DirectoryInfo dInfo = new DirectoryInfo(path);
                // Grants read, write and attribute rights but no delete or change-permission
                // rights; InheritanceFlags.None means the rule covers the directory itself and is
                // not inherited by the files inside it.
                FileSystemRights rights = FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData
                    | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes
                    | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions;
                string str = string.Empty;
                if (!AddDirectorySecurity(dInfo, "Everyone", rights, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow, ref str))
                {
                    Console.WriteLine(str);
                }
                else
                {
                    Console.WriteLine("Security update OK.");
                }
            }
            else
            {
                Console.WriteLine($"Directory {path} does not exist! MachineKey feature not supported.");
            }
        }

        public static bool AreRSAPermissionsOk()
        {
            string path;
            bool OK = false;

            path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, @"Microsoft\Windows\SystemCertificates\My\Certificates");
            if (Directory.Exists(path))
            {
                DirectoryInfo dInfo = new DirectoryInfo(path);
                string str = string.Empty;
                // Passes if any rule names Everyone, using the loose match in
                // CheckDirectorySecurity; a missing folder or a failed read both give false.
                OK = CheckDirectorySecurity(dInfo, "Everyone", ref str);
            }
            else
            {
                Console.WriteLine($"Directory {path} does not exist! MachineKey feature not supported.");
            }

            return OK;
        }

        public static string GetStringAttribute(System.Xml.XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string strVal = strDefault;

            try
            {
                if (xmlNode != null)
                {
                    // XmlNode.Attributes is null for non-element nodes, so indexing it can throw;
                    // the empty catch turns that case into the default value too.
                    if (xmlNode.Attributes[strAttribute] != null)
                        strVal = xmlNode.Attributes[strAttribute].Value;
                }
            }
            catch
            {
            }

            return strVal;
        }

        public static List<string> GetCountries()
        {
            CultureInfo[] CInfoList = null;
            List<string> Countries = new List<string>();

            try
            {
                CInfoList = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                int cnt = 0;
                while (cnt < CInfoList.Length)
                {
                    CultureInfo CInfo = CInfoList[cnt];
                    // RegionInfo construction can throw for some culture names, and such cultures
                    // are skipped without stopping the loop; several cultures can map to one
                    // region, so the Contains check keeps each English name only once.
                    try
                    {
                        RegionInfo rInfo = new RegionInfo(CInfo.Name);
                        if (!Countries.Contains(rInfo.EnglishName))
                            Countries.Add(rInfo.EnglishName);
                    }
                    catch
                    {
                    }
                    cnt++;
                }

                // The extra codes are appended without any duplicate check, so the sorted result
                // mixes full English names with two-letter codes.
                Countries.AddRange(strSystemCodes);
                Countries.Sort();

                foreach (string str in Countries)
                    Console.WriteLine(str);
            }
            catch
            {
            }

            return Countries;
        }

        static string[] strSystemCodes =
        {
            "TG","IM","FX","CX","CC","CK","FK","HM","HK","FO","PF","GF", 
            "TF","YD","BQ","IO","TC","VG","VI","MO","MP","AN","YU","CS", 
            "SU","UM","GB","US","WF","PS","ZR","SO","ST","AX","GP","SX", 
            "CW","RS","EH","ME","AQ","GG","MF","TP","PM","KN","LC","VC", 
            "MQ","YE","EU","JE","ML" 
        };

        public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account, FileSystemRights rights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType controlType, ref string errorMessage)
        {
            bool retVal = false;

            try
            {
                // Read-modify-write: the new rule is added to the existing descriptor and written
                // back, so the rules already there stay in place.
                DirectorySecurity sec = dInfo.GetAccessControl();
                sec.AddAccessRule(new FileSystemAccessRule(account, rights, inheritanceFlags, propagationFlags, controlType));
                dInfo.SetAccessControl(sec);
                retVal = true;
            }
            catch (Exception ex)
            {
                // errorMessage is appended to, not replaced, so a caller that reuses one string
                // across calls gathers every message in order.
                errorMessage += ex.Message;
            }

            return retVal;
        }

        public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
        {
            bool retVal = false;

            try
            {
                DirectorySecurity sec = dInfo.GetAccessControl();
                // Includes both explicit and inherited rules, translated to account names so they
                // can be matched as text.
                AuthorizationRuleCollection arc = sec.GetAccessRules(true, true, typeof(NTAccount));
                foreach (FileSystemAccessRule rule in arc)
                {
                    // Any rule counts, whether allow or deny and whatever its rights; the test is
                    // a case-insensitive substring search, so "Everyone" also matches a longer
                    // identity that contains that word.
                    if(rule.IdentityReference.Value.IndexOf(account, StringComparison.CurrentCultureIgnoreCase) != -1)
                        return true;
                }
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }

            return retVal;
        }

        public static bool AddFileSecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage)
        {
            bool retVal = false;

            try
            {
                FileInfo fileInfo = new FileInfo(FileName);
                FileSecurity fSecurity = fileInfo.GetAccessControl();
                // Uses the constructor without inheritance flags, since a file has no child
                // objects.
                fSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
                fileInfo.SetAccessControl(fSecurity);
                retVal = true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }

            return retVal;
        }

        public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
        {
            // Spaces are stripped from the activation key, so spaced and unspaced forms give the
            // same code. Only dt.Date is used, formatted with the current culture's day and month
            // names, so any time on the same day gives the same code, while a different culture
            // setting changes it.
            string strD8 = QlmLicense.GetCodD10(String.Format("{0}codQ8x{1}codQ9x{2}codQ9a@codQ9xtodayCode={3}", activationKey.Replace(" ", ""), computerID, ckey, dt.Date.ToString("dddd, dd MMM yyyy")));
            return strD8;
        }

        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
        {
            bool ok = true;

            try
            {
                // Accepts codes built for today, yesterday or tomorrow: a code made late one
                // evening and checked after midnight fails this first comparison but matches on
                // the AddDays(-1) try. Any exception, such as a null activation key reaching
                // Replace, makes the result false.
                if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now))
                {
                    DateTime dt = DateTime.Now;
                    if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, dt.AddDays(-1.0)))
                    {
                        dt = DateTime.Now;
                        ok = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, dt.AddDays(1.0));
                    }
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
            string codd8 = CreateDeactivationCode(activationKey, computerID, ckey, dt);

            // Case-sensitive comparison of the whole strings, so a code that differs only in
            // letter case is rejected.
            return string.Compare(codd8, deactivationCode) == 0;
        }

        public static string CalculateMd5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x8"));
            return sb.ToString();
        }
    }
}
