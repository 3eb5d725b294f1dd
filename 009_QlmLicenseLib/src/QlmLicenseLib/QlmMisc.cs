/*
 * Static helpers grouped in one class: Windows routines that grant or check an account's access on
 * the machine key store folder, an XML attribute reader, a country name list, and deactivation
 * codes. FixRSAPermissions and AreRSAPermissionsOk build the same folder path and delegate to
 * AddDirectorySecurity and CheckDirectorySecurity, which report failures through a ref
 * errorMessage instead of throwing. A deactivation code is the MD5 hex digest of the activation
 * key, computer ID, ckey and a date joined by bars. Verification recomputes it for today,
 * yesterday and tomorrow in UTC and compares the bytes in fixed time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// General utilities class.
    /// </summary>
    public class QlmMisc
    {
        /// <summary>
        /// Fix RSA file permissions after SetRootFolder(@"ProgramData\RSAKeys") is used.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static void FixRSAPermissions()
        {
            // The same path is built in AreRSAPermissionsOk, so a change to the folder location
            // must be made in both places.
            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, @"Microsoft\Crypto\RSA\MachineKeys");

            if (Directory.Exists(path))
            {
                DirectoryInfo dInfo = new DirectoryInfo(path);
                // The rights let the account list the folder, create entries and read or write
                // attributes; Delete, ChangePermissions and TakeOwnership are not included.
                FileSystemRights rights = FileSystemRights.ListDirectory |
                    FileSystemRights.CreateFiles |
                    FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes |
                    FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.ReadAttributes |
                    FileSystemRights.WriteAttributes |
                    FileSystemRights.ReadPermissions;

                string errorMessage = string.Empty;

                // InheritanceFlags.None makes the rule apply to the folder itself only, not to the
                // key files inside it. On failure the error text is printed and the success line
                // is skipped.
                if (!AddDirectorySecurity(dInfo, "Everyone", rights, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow, ref errorMessage))
                {
                    Console.WriteLine(errorMessage);
                    return;
                }

                Console.WriteLine("Successfully completed.");
            }
            else
            {
                Console.WriteLine(string.Format("The directory {0} does not exist.", path));
            }
        }
        /// <summary>
        /// Check RSA file permissions after SetRootFolder(@"ProgramData\RSAKeys") is used.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool AreRSAPermissionsOk()
        {
            // Stays false when the folder does not exist or the check throws.
            bool ok = false;
            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, @"Microsoft\Crypto\RSA\MachineKeys");

            if (Directory.Exists(path))
            {
                DirectoryInfo dInfo = new DirectoryInfo(path);
                string errorMessage = string.Empty;

                // Only proves that some non-deny rule names the account; the rights that rule
                // grants are not examined.
                ok = CheckDirectorySecurity(dInfo, "Everyone", ref errorMessage);
            }
            else
            {
                Console.WriteLine(string.Format("The directory {0} does not exist.", path));
            }

            return ok;
        }

        /// <summary>
        /// Returns strDefault when the node is null, the attribute is missing or reading it throws;
        /// an attribute that is present but empty yields an empty string, not the default.
        /// </summary>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string value = strDefault;

            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                    value = xmlNode.Attributes[strAttribute].Value;
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Return a sorted list of country names.
        /// </summary>
        public static List<string> GetCountries()
        {
            List<string> countryNameList = new List<string>();

            try
            {
                // Specific cultures include several per region (for example two languages in one
                // country), so the Contains check keeps each English region name once.
                foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                {
                    try
                    {
                        // Some culture names cannot build a RegionInfo; the inner catch skips only
                        // that culture and the loop continues.
                        RegionInfo region = new RegionInfo(ci.Name);
                        if (!countryNameList.Contains(region.EnglishName)) countryNameList.Add(region.EnglishName);
                    }
                    catch { }
                }

                // An extra entry is added only if its exact spelling is not already present; a
                // differently spelled name for the same country would appear twice.
                foreach (string extraCountry in CountryNotIncludedInCultureLibrary)
                {
                    if (!countryNameList.Contains(extraCountry)) countryNameList.Add(extraCountry);
                }
                // Sort uses the current culture's string comparison.
                countryNameList.Sort();

                foreach (string country in countryNameList)
                {
                    Console.WriteLine(country);
                }
            }
            catch { }

            // If the outer block throws, the names gathered so far are returned, possibly
            // unsorted.
            return countryNameList;
        }

        #region Security

        /// <summary>
        /// Add directory security permissions.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account,
            FileSystemRights rights, InheritanceFlags inheritanceFlags,
            PropagationFlags propagationFlags, AccessControlType controlType,
            ref string errorMessage)
        {
            // Stays false unless SetAccessControl completes without an exception.
            bool ok = false;

            try
            {
                // Get a DirectorySecurity object that represents the 
                // current security settings.
                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings.
                dSecurity.AddAccessRule(new FileSystemAccessRule(account,
                    rights, inheritanceFlags,
                    propagationFlags, controlType));

                // Set the new access settings.
                dInfo.SetAccessControl(dSecurity);
                ok = true;
            }
            catch (Exception e)
            {
                // The message is appended, so callers should start with an empty string to get
                // only this failure's text.
                errorMessage += e.Message;
            }

            return ok;
        }
        /// <summary>
        /// Check directory security permissions.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
        {
            bool ok = false;

            try
            {
                // Get a DirectorySecurity object that represents the 
                // current security settings.
                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                var accessRules = dSecurity.GetAccessRules(true, true, typeof(NTAccount));

                // Look for a rule of the specified account.
                var ed = dSecurity.GetAccessRules(true, true, typeof(NTAccount));
                // Both explicit and inherited rules are read, with identities translated to
                // account names.
                foreach (FileSystemAccessRule x in ed)
                {
                    // Case-insensitive comparison against the full translated name; a rule shown
                    // as "BUILTIN\Users" would not match the account "Users".
                    if (string.Compare(x.IdentityReference.Value, account, true) == 0)
                    {
                        if (x.AccessControlType == AccessControlType.Deny)
                        {
                            // A deny rule for the account wins regardless of where it appears
                            // relative to allow rules.
                            return false;
                        }
                        // Set once any allow rule for the account is seen; later allow rules do
                        // not change the result.
                        ok = true;
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage += e.Message;
            }

            return ok;
        }

        /// <summary>
        /// Add file security to a specific file. Example:
        /// AddFileSecurity("c:\\Data.zip", "Everyone", FileSystemRights.FullControl, AccessControlType.Allow);
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool AddFileSecurity(string FileName, string Account,
            FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage)
        {
            // Unlike AddDirectorySecurity, the rule here carries no inheritance or propagation
            // flags.
            bool ok = false;

            try
            {
                // Create a new FileInfo object.
                FileInfo fInfo = new FileInfo(FileName);

                // Get a FileSecurity object that represents the
                // current security settings.
                FileSecurity fSecurity = fInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings.
                fSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));

                // Set the new access settings.
                fInfo.SetAccessControl(fSecurity);
                ok = true;
            }
            catch (Exception e)
            {
                // Appended like the other security helpers, so earlier text in errorMessage is
                // kept.
                errorMessage += e.Message;
            }

            return ok;
        }

        /// <summary>
        /// Create deactivation code based on activation key, computer ID, key and date.
        /// </summary>
        /// <returns>MD5 string</returns>
        public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
        {
            // Dashes are stripped and only the date part of dt is used, so key "AB-CD", computer
            // "PC1" and ckey "k" give "ABCD|PC1|k|" followed by dt as yyyy-MM-dd; any time of day
            // gives the same code. A null activationKey throws here.
            string data = string.Format("{0}|{1}|{2}|{3}",
                activationKey.Replace("-", ""),
                computerID,
                ckey,
                dt.ToString("yyyy-MM-dd"));

            // The result is 32 lowercase hex characters.
            return CalculateMd5Hash(data);
        }

        /// <summary>
        /// Verify that a deactivation code matches.
        /// </summary>
        /// <returns>True if ok; else false</returns>
        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
        {
            // Starts true so a match on the first or second date leaves it true; only the third
            // attempt assigns it.
            bool ok = true;

            try
            {
                // Tries today, then yesterday, then tomorrow in UTC, so a code made on an adjacent
                // UTC day still verifies.
                if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow))
                {
                    if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow.AddDays(-1)))
                    {
                        ok = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow.AddDays(1));
                    }
                }
            }
            catch
            {
                // Any exception, such as a null activationKey, is reported as a failed match.
                ok = false;
            }

            return ok;
        }
        /// <summary>
        /// Verify that a deactivation code matches.
        /// </summary>
        /// <returns>True if ok; else false</returns>
        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode, DateTime dt)
        {
            // The expected code is built before the null check, so a null activationKey throws
            // even when deactivationCode is null.
            string expected = CreateDeactivationCode(activationKey, computerID, ckey, dt);
            if (deactivationCode == null)
                return false;

            // The comparison is exact and case-sensitive, so an uppercase hex code does not match;
            // inputs of different length return false.
            return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(deactivationCode));
        }

        /// <summary>
        /// Calculates the MD5 hash for the given input string.
        /// </summary>
        /// <param name="input">the input string.</param>
        /// <returns>the input string's MD5 hash.</returns>
        public static string CalculateMd5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            using MD5 md5 = new MD5CryptoServiceProvider();
            // ASCIIEncoding.UTF8 is the standard UTF-8 encoding, so non-ASCII characters in the
            // input are hashed as multi-byte UTF-8.
            byte[] inputBytes = ASCIIEncoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            foreach (byte bt in hash)
            {
                // Each byte becomes exactly two lowercase hex digits, giving 32 characters for the
                // 16-byte MD5 hash.
                sb.Append(bt.ToString("x2").ToLower());
            }

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Read only by GetCountries, which merges these names with those from the culture data.
        /// </summary>
        private static string[] CountryNotIncludedInCultureLibrary = new string[]
        {
        "Andorra",
        "Angola",
        "Antigua and Barbuda",
        "Barbados",
        "Benin",
        "Burkina Faso",
        "Burundi",
        "Cabo Verde",
        "Central African Republic",
        "Chad",
        "Comoros",
        "Cyprus",
        "Dominica",
        "Fiji",
        "Gabon",
        "Gambia",
        "Ghana",
        "Grenada",
        "Guinea",
        "Guinea-Bissau",
        "Guyana",
        "Kiribati",
        "Lesotho",
        "Liberia",
        "Madagascar",
        "Malawi",
        "Marshall Islands",
        "Mauritania",
        "Mauritius",
        "Micronesia",
        "Mozambique",
        "Namibia",
        "Nauru",
        "Niger",
        "Palau",
        "Papua New Guinea",
        "Saint Kitts and Nevis",
        "Saint Lucia",
        "Saint Vincent and the Grenadines",
        "Samoa",
        "San Marino",
        "Sao Tome and Principe",
        "Seychelles",
        "Sierra Leone",
        "Solomon Islands",
        "Sudan",
        "Suriname",
        "Swaziland",
        "Tanzania",
        "Togo",
        "Tuvalu",
        "Uganda",
        "Vanuatu",
        "Vatican City",
        "Zambia"
    };
    }
}
