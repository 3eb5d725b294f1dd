/*
 * Holds static helpers for licensing code. They check and grant access for the LOCAL SERVICE
 * account on the machine-wide RSA key folder, read XML attributes with a fallback, build a sorted
 * country list, and create or verify deactivation codes as uppercase MD5 hex of a formatted
 * string. FixRSAPermissions works through AddDirectorySecurity, and AreRSAPermissionsOk through
 * CheckDirectorySecurity. The four-argument VerifyDeactivationCode tries up to three timestamps
 * through its five-argument overload, which rebuilds the code with CreateDeactivationCode and
 * CalculateMd5Hash. The only shared state is the static countryNames array, which is only read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using System.IO;
using System.DirectoryServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public class QlmMisc
    {
        /// <summary>
        /// Merged into the names the runtime reports, so these entries appear even when no
        /// installed culture yields them; GetCountries skips exact duplicates.
        /// </summary>
        private static string[] countryNames = {
            "Albania", "Algeria", "Argentina", "Australia", "Austria", "Azerbaijan", "Bahrain", "Bangladesh", "Barbados", "Belarus",
            "Belgium", "Belize", "Bermuda", "Bhutan", "Bolivia", "Bosnia and Herzegovina", "Brazil", "Brunei Darussalam", "Bulgaria", "Cambodia",
            "Canada", "Caribbean", "Chile", "China", "Colombia", "Costa Rica", "Croatia", "Czech Republic", "Denmark", "Dominican Republic",
            "Ecuador", "Egypt", "Estonia", "Finland", "France", "Germany", "Ghana", "Greece", "Guadeloupe", "Guatemala",
            "Guinea", "Guyana", "Honduras", "Horn of Africa", "Hungary", "India", "Indonesia", "Ireland", "Isle of Man", "Israel",
            "Italy", "Ivory Coast", "Kazakhstan", "Kenya", "Kuwait", "Lao People's Democratic Republic", "Latin America", "Latvia", "Lebanon", "Libya",
            "Lithuania", "Luxembourg", "Macedonia", "Malaysia", "Mali", "Malta", "Marshall Islands", "Martinique", "Mexico", "Moldova",
            "Monaco", "Montenegro", "Morocco", "Namibia", "Nepal", "Netherlands", "Netherlands Antilles", "New Zealand", "Nicaragua", "Nigeria",
            "Norway", "Oman", "Pakistan", "Panama", "Paraguay", "People's Republic Of Korea", "Peru", "Philippines", "Poland", "Portugal",
            "Puerto Rico", "Qatar", "Romania", "Russia", "Saudi Arabia", "Senegal", "Serbia", "Seychelles", "Singapore", "Slovakia",
            "Slovenia", "South Africa", "Spain", "Sri Lanka", "Suriname", "Swaziland", "Sweden", "Switzerland", "Taiwan", "Tanzania",
            "Thailand", "Trinidad and Tobago", "Tunisia", "Türkiye", "Uganda", "Ukraine", "United Arab Emirates", "United Kingdom", "United Republic Of Tanzania", "United States",
            "Uruguay", "USA", "Venezuela", "Vietnam", "Yemen", "Zimbabwe"
        };

        /// <summary>
        /// Shows its outcome in a message box instead of returning it. With InheritanceFlags.None
        /// the new rule covers the RSA folder itself, not the files or subfolders inside it.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static void FixRSAPermissions()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, "Microsoft\\Crypto\\RSA");
            if (Directory.Exists(path))
            {
                string errorMessage = string.Empty;
                bool ret = QlmMisc.AddDirectorySecurity(
                    new DirectoryInfo(path),
                    "NT Authority\\LOCAL SERVICE",
                    FileSystemRights.Read | FileSystemRights.CreateFiles | FileSystemRights.CreateDirectories | FileSystemRights.WriteExtendedAttributes | FileSystemRights.WriteAttributes,
                    System.Security.AccessControl.InheritanceFlags.None,
                    System.Security.AccessControl.PropagationFlags.None,
                    System.Security.AccessControl.AccessControlType.Allow,
                    ref errorMessage);
                // On failure, errorMessage holds the exception text that AddDirectorySecurity
                // appended.
                if (ret)
                    System.Windows.Forms.MessageBox.Show("Added local service Read & CreateDirectories access.");
                else
                    System.Windows.Forms.MessageBox.Show(errorMessage);
            }
            else
                System.Windows.Forms.MessageBox.Show(string.Concat("Directory does not exist:\n", path));
        }


        /// <summary>
        /// Returns true if any explicit or inherited rule on the folder names LOCAL SERVICE,
        /// whatever rights it grants and whether it allows or denies. A missing folder shows a
        /// message box and returns false.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool AreRSAPermissionsOk()
        {
            bool perms_ok = false;
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, "Microsoft\\Crypto\\RSA");
            if (Directory.Exists(path))
            {
                string errorMessage = string.Empty;
                DirectoryInfo dInfo = new DirectoryInfo(path);
                perms_ok = QlmMisc.CheckDirectorySecurity(dInfo, "NT Authority\\LOCAL SERVICE", ref errorMessage);
            }
            else
                System.Windows.Forms.MessageBox.Show(string.Concat("Directory does not exist:\n", path));

            return perms_ok;
        }

        /// <summary>
        /// Returns strDefault when the node is null, the attribute is absent, or any exception
        /// occurs, for example on a node type whose Attributes is null.
        /// </summary>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string strAttr = strDefault;
            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                    strAttr = xmlNode.Attributes[strAttribute].Value;
            }
            catch
            {
            }
            return strAttr;
        }

        public static List<string> GetCountries()
        {
            CultureInfo[] cultures;
            int i;
            CultureInfo ci = null;
            List<string> countries = new List<string>();

            try
            {
                cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                for (i = 0; i < cultures.Length; i++)
                {
                    ci = cultures[i];
                    try
                    {
                        // The inner catch skips a culture whose RegionInfo cannot be built, so one
                        // bad entry does not end the loop.
                        RegionInfo region = new RegionInfo(ci.Name);
                        // Contains is exact and case-sensitive, so "USA" and "United States" both
                        // stay in the list.
                        if (!countries.Contains(region.EnglishName))
                            countries.Add(region.EnglishName);
                    }
                    catch { }
                }
                foreach (string name in countryNames)
                {
                    if (!countries.Contains(name))
                        countries.Add(name);
                }
                // List.Sort with no comparer uses the default string comparer, so the order
                // follows the current culture.
                countries.Sort();
            }
            catch 
            { 
            }
            // If the outer try fails, the names gathered so far come back, possibly unsorted or
            // empty.
            return countries;
        }

        /// <summary>
        /// Reads the ACL, adds one rule and writes the ACL back. Exception text is appended to
        /// errorMessage and never reset, so messages pile up across calls with the same variable.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account, FileSystemRights rights, System.Security.AccessControl.InheritanceFlags inheritanceFlags,
                                                System.Security.AccessControl.PropagationFlags propagationFlags, System.Security.AccessControl.AccessControlType controlType, ref string errorMessage)
        {
            bool ret = false;
            try
            {
                // Get a DirectorySecurity object that represents the
                // current security settings.
                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings.
                dSecurity.AddAccessRule(new FileSystemAccessRule(account,
                                                                rights,
                                                                inheritanceFlags,
                                                                propagationFlags,
                                                                controlType));

                // Set the new access settings.
                dInfo.SetAccessControl(dSecurity);
                ret = true;
            }
            catch (System.Exception ex)
            {
                // Concatenating onto a null errorMessage leaves just the exception text.
                errorMessage += ex.ToString();
            }

            return ret;
        }

        /// <summary>
        /// Unlike AddDirectorySecurity, clears errorMessage first, so it only ever holds this
        /// call's exception.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;

            try
            {
                // Get a DirectorySecurity object that represents the
                // current security settings.
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // The two true arguments include explicit and inherited rules. Identities come
                // back as account names and not SIDs, so they can be compared with the account
                // string. Any exception in this block gives false plus the exception text.
                AuthorizationRuleCollection rules = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));

                foreach (FileSystemAccessRule rule in rules)
                {
                    string str;

                    str = rule.IdentityReference.ToString();

                    // The third argument makes the match case-insensitive, so "NT Authority\LOCAL
                    // SERVICE" matches an identity written "NT AUTHORITY\LOCAL SERVICE".
                    if (System.String.Compare(str, account, true) == 0)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = ex.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Same read-modify-write pattern as AddDirectorySecurity, but for one file and with a rule
        /// that has no inheritance or propagation flags. Errors are appended to errorMessage.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool AddFileSecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage)
        {
            bool ret = false;

            try
            {
                FileInfo fInfo = new FileInfo(FileName);
                FileSecurity fSecurity = fInfo.GetAccessControl();
                fSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
                fInfo.SetAccessControl(fSecurity);
                ret = true;
            }
            catch (System.Exception ex)
            {
                errorMessage += ex.ToString();
            }

            return ret;

        }

        /// <summary>
        /// Builds the prefix, then the key, computer ID, ckey and timestamp joined by "|", and
        /// hashes the result. In the custom format, "/" and ":" become the current culture's date
        /// and time separators, so creator and verifier need matching culture settings to get the
        /// same code.
        /// </summary>
        public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
        {
            // Every occurrence of the marker is stripped from the key, so keys that differ only by
            // that marker give the same code. A null key throws here.
            string activationText = string.Format("DEACTIVATION_SALT_PLACEHOLDER{0}|{1}|{2}|{3}", activationKey.Replace("#$Sec%^", ""), computerID, ckey, dt.ToString("dd/MM/yyyy HH:mm:ss"));
            return CalculateMd5Hash(activationText);
        }

        /// <summary>
        /// Checks against now, then one day earlier, then one day later, stopping at the first
        /// match. Each try keeps the current time of day to the second. Any exception, such as a
        /// null key, returns false.
        /// </summary>
        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
        {
            bool ret = true;
            try
            {
                if (!QlmMisc.VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now))
                {
                    if (!QlmMisc.VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(-1)))
                        ret = QlmMisc.VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(1));
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode, DateTime dt)
        {
            string expectedActivationCode = QlmMisc.CreateDeactivationCode(activationKey, computerID, ckey, dt);
            // Plain string equality is ordinal and case-sensitive, so a lowercase hex code never
            // matches.
            bool ret = deactivationCode == expectedActivationCode;
            return ret;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes into a 16-byte digest and writes each byte as two uppercase hex
        /// digits, giving 32 characters; a byte of 10 becomes "0A".
        /// </summary>
        public static string CalculateMd5Hash(string input)
        {
            // Use input string to calculate MD5 hash
            byte[] hash;
            // The using block disposes the provider once the hash is computed.
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                hash = md5.ComputeHash(inputBytes);
            }
            // Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }
    }
}
