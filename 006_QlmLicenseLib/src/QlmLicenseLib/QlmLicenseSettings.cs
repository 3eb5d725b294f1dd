/*
 * Holds license-settings templates and a set of static helpers for the rest of the library.
 * QlmLicenseSettingsTemplate is a plain record of an id, a name, a category and a license-info XML
 * string. QlmMisc covers several separate jobs. It grants and checks Windows ACL rights for the
 * machine-wide RSA MachineKeys folder. It reads XML attributes with a default, and builds a sorted
 * country list from .NET region data plus a fixed list. It also derives and verifies deactivation
 * codes as MD5 hex digests of a pipe-joined string keyed to a UTC calendar day.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Security.AccessControl;
using System.Text;

namespace QlmLicenseLib
{
    /// <summary>
    /// Template record; the property setters and the constructors are two separate ways to fill it,
    /// and only the setters run Validate.
    /// </summary>
    public class QlmLicenseSettingsTemplate
    {
        #region Private Members
        private int m_templateID;
        private string m_templateName;
        private string m_templateCategory;
        /// <summary>
        /// Holds the license-info XML exactly as passed in; nothing here parses or checks it.
        /// </summary>
        private string m_licenseInfo;
        #endregion

        #region Public Properties
        /// <summary>
        /// Each setter assigns first and then calls Validate, so Validate always sees the new
        /// value.
        /// </summary>
        public int TemplateID
        {
            get { return m_templateID; }
            set
            {
                m_templateID=value;
                Validate();
            }
        }
        public string TemplateName
        {
            get { return m_templateName; }
            set
            {
                m_templateName = value;
                Validate();
            }
        }
        public string TemplateCategory
        {
            get { return m_templateCategory; }
            set
            {
                m_templateCategory = value;
                Validate();
            }
        }
        public string LicenseInfo
        {
            get { return m_licenseInfo; }
            set
            {
                m_licenseInfo = value;
                Validate();
            }
        }
        #endregion

        #region Constructor
        public QlmLicenseSettingsTemplate()
        {
        }
        /// <summary>
        /// Assigns the fields directly, so Validate is not called for constructor input.
        /// </summary>
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            m_templateID = id;
            m_templateName = name;
            m_templateCategory = category;
            m_licenseInfo = licenseInfoXml;
        }
        /// <summary>
        /// Copies through the public getters; a null src throws NullReferenceException.
        /// </summary>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            m_templateID = src.TemplateID;
            m_templateName = src.TemplateName;
            m_templateCategory = src.TemplateCategory;
            m_licenseInfo = src.LicenseInfo;
        }
        /// <summary>
        /// Category "Pro" with name "Std" gives "Pro.Std"; a null or empty category returns the
        /// name alone, which may itself be null.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(m_templateCategory))
                return m_templateName;
            else
                return string.Format("{0}.{1}", m_templateCategory, m_templateName);
        }
        #endregion

        #region Comparison
        /// <summary>
        /// Orders by TemplateName against the property's Name using the culture-sensitive
        /// string.CompareTo; a null TemplateName or null obj throws.
        /// </summary>
        public int CompareTo(IQlmProductProperty obj)
        {
            int result=this.TemplateName.CompareTo(obj.Name);
            return result;
        }
        #endregion

        #region Validation
        private void Validate()
        {
        }
        #endregion
    }

    /// <summary>
    /// Stateless static helpers; the ACL methods are marked Windows-only and the rest are
    /// platform-neutral.
    /// </summary>
    public class QlmMisc
    {
        /// <summary>
        /// Method used to restore folder permissions that may have become corrupted as a result of a reinstall of the .Net framework
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void FixRSAPermissions()
        {
            // Resolves the machine-wide application data folder and appends the RSA MachineKeys
            // subpath with Windows separators.
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            folder = Path.Combine(folder, "Microsoft\\Crypto\\RSA\\MachineKeys");
            if (Directory.Exists(folder))
            {
                var info = new DirectoryInfo(folder);
                // This exact set is what CheckDirectorySecurity demands, so a change here must be
                // mirrored there or the check will disagree with the fix.
                var rights = FileSystemRights.ListDirectory
                           | FileSystemRights.CreateFiles
                           | FileSystemRights.AppendData
                           | FileSystemRights.ReadExtendedAttributes
                           | FileSystemRights.WriteExtendedAttributes
                           | FileSystemRights.ReadAttributes
                           | FileSystemRights.WriteAttributes
                           | FileSystemRights.ReadPermissions;
                string errorMessage = string.Empty;
                // InheritanceFlags.None makes the rule apply to the folder only, not to key files
                // inside it; the outcome is reported only on the console, since the method returns
                // nothing.
                if (!AddDirectorySecurity(info, "Everyone", rights, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow, ref errorMessage))
                    Console.WriteLine(errorMessage);
                else
                    Console.WriteLine("Successfully completed.");
            }
            else
                Console.WriteLine(string.Format("The directory {0} does not exist.", folder));
        }

        /// <summary>
        /// Method used to verify the permissions of the crypto folder within the ApplicationData folder
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool AreRSAPermissionsOk()
        {
            // Stays false when the folder is missing; the error text from the check is collected
            // but not surfaced to the caller.
            bool ok = false;
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            folder = Path.Combine(folder, "Microsoft\\Crypto\\RSA\\MachineKeys");
            if (Directory.Exists(folder))
            {
                var info = new DirectoryInfo(folder);
                string errorMessage = string.Empty;
                ok = CheckDirectorySecurity(info, "Everyone", ref errorMessage);
            }
            else
                Console.WriteLine(string.Format("The directory {0} does not exist.", folder));
            return ok;
        }

        /// <summary>
        /// Get the value of an xml attribute
        /// </summary>
        /// <param name="xmlNode">xml node containing the attributes</param>
        /// <param name="strAttribute">name of the attribute to return the value of</param>
        /// <param name="strDefault">default value</param>
        /// <returns>value of the attribute</returns>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            // The default is returned for a null node, a missing attribute, or any exception, such
            // as a node whose Attributes collection is null.
            string value = strDefault;
            try
            {
                if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
                {
                    value = xmlNode.Attributes[strAttribute].Value;
                }
            }
            catch { }
            return value;
        }



        /// <summary>
        /// Queries a list of countries
        /// </summary>
        /// <returns>Sorted list of country names</returns>
        public static List<string> GetCountries()
        {
            List<string> countries = new List<string>();
            try
            {
                // Several specific cultures share one region (for example two languages of the
                // same country), so the Contains test keeps one English name per region.
                CultureInfo[] cultureInfo = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                foreach (var info in cultureInfo)
                {
                    try
                    {
                        // Some culture names may not map to a region; the inner catch skips that
                        // culture and keeps the loop going.
                        RegionInfo regInfo = new RegionInfo(info.Name);
                        if (!countries.Contains(regInfo.EnglishName))
                            countries.Add(regInfo.EnglishName);
                    }
                    catch { }
                }
                // Except adds only fixed names not already found and also drops duplicates within
                // the fixed list; Sort then uses the default culture-sensitive comparer.
                countries.AddRange(System.Linq.Enumerable.Except(m_missingCountries, countries));
                countries.Sort();
                foreach (var s in countries)
                    Console.WriteLine(s);

            }
            catch { }
            // If the outer catch fires, the partly built list is returned rather than an empty
            // one.
            return countries;
        }

        /// <summary>
        /// Add security permissions to a directory
        /// </summary>
        /// <param name="dInfo">Directory to add permissions to</param>
        /// <param name="account">Account</param> 
        /// <param name="rights">FileSystemRights</param> 
        /// <param name="inheritanceFlags">InheritanceFlags</param> 
        /// <param name="propagationFlags">PropagationFlags</param> 
        /// <param name="controlType">AccessControlType</param> 
        /// <param name="errorMessage">Any error message</param>
        /// <returns>true if added succesfully</returns>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account,
                                                                                        FileSystemRights rights,
                                                                                        InheritanceFlags inheritanceFlags,
                                                                                        PropagationFlags propagationFlags,
                                                                                        AccessControlType controlType,
                                                                                        ref string errorMessage)
        {
            // AddAccessRule merges the rule into the existing ACL rather than replacing it, and
            // SetAccessControl writes it back.
            bool result = false;
            try
            {
                var dSecurity = dInfo.GetAccessControl();
                dSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, inheritanceFlags, propagationFlags, controlType));
                dInfo.SetAccessControl(dSecurity);
                result = true;
            }
            catch (Exception ex)
            {
                // Appends to errorMessage instead of overwriting it, so text already held by the
                // caller is kept.
                errorMessage += ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Check security permissions to a directory
        /// </summary>
        /// <param name="dInfo">Directory to check permissions of</param>
        /// <param name="account">Account</param> 
        /// <returns>true if the account has no deny rule and is allowed the rights that FixRSAPermissions grants</returns>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
        {
            bool result = false;
            try
            {
                var dSecurity = dInfo.GetAccessControl();

                var retVal = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                // Includes explicit and inherited rules translated to account names, so they can
                // be matched against a name such as "Everyone".
                var authRules = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                var needed = FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes
                           | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions;
                // Accumulates the union of every allow rule for the account, so rights spread over
                // several rules still count.
                FileSystemRights allowed = 0;
                foreach (FileSystemAccessRule authRule in authRules)
                {
                    if (string.Compare(authRule.IdentityReference.Value, account, true) == 0)
                    {
                        // Any deny rule for the account fails the check at once, whichever rights
                        // it denies.
                        if (authRule.AccessControlType == AccessControlType.Deny)
                            return false;
                        allowed |= authRule.FileSystemRights;
                    }
                }
                // Every needed bit must be present. For example, rules granting all needed rights
                // except WriteAttributes leave that bit clear and yield false. Extra rights beyond
                // needed do not matter.
                result = (allowed & needed) == needed;
            }
            catch (Exception ex)
            {
                // On an exception result stays false and the message is appended.
                errorMessage += ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Add security permissions to a file
        /// </summary>
        /// <param name="FileName">File to add permissions to</param>
        /// <param name="Account">Account</param>
        /// <param name="Rights">FileSystemRights</param>
        /// <param name="ControlType">AccessControlType</param>
        /// <param name="errorMessage">Any error message</param>
        /// <returns>true if added succesfully</returns>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool AddFileSecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage)
        {
            // Uses the FileSystemAccessRule overload without inheritance or propagation flags,
            // with the same append-on-error pattern as the directory version.
            bool result = false;
            try
            {
                FileInfo fInfo = new FileInfo(FileName);
                var fSecurity = fInfo.GetAccessControl();
                fSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
                fInfo.SetAccessControl(fSecurity);
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Builds a deactivation code 
        /// </summary>
        /// <param name="activationKey">activation key (must contain the dashes)</param>
        /// <param name="computerID">the computer ID</param>
        /// <param name="ckey">the ckey</param>
        /// <param name="dt">the date</param>
        /// <returns>a deactivation code</returns>
        public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
        {
            // Fields are joined with '|' so the key, computer ID, ckey and date stay distinct in
            // the hashed text.
            string tmp = "{0}|{1}|{2}|{3}";
            // Dashes are removed, so "AB-CD" and "ABCD" give the same code. The date is written
            // invariantly as yyyy-MM-dd, so only the calendar day of dt matters. A null
            // activationKey throws, while null computerID or ckey format as empty.
            string input = string.Format(tmp, activationKey.Replace("-", ""), computerID, ckey, dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            // The hex digest itself is the code, so codes are always 32 lowercase hex characters.
            string code = CalculateMd5Hash(input);
            return code;
        }

        /// <summary>
        /// Verifies a deactivation code, allowing it for today, yesterday and tomorrow - in other words a 3 day window
        /// </summary>
        /// <param name="activationKey">activation key (should contain dashes)</param>
        /// <param name="computerID">the computer ID</param>
        /// <param name="ckey">the ckey</param>
        /// <param name="deactivationCode">the deactivation code</param>
        /// <returns>true if the deactivation code was correct</returns>
        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
        {
            // Tries the UTC day of now, then the day before, then the day after, stopping at the
            // first match. A code made on a clock already past UTC midnight still passes. Any
            // exception gives false.
            bool ok = true;
            try
            {
                if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow))
                    if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow.AddDays(-1)))
                        ok = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow.AddDays(1));
            }
            catch { ok = false; }
            return ok;
        }

        /// <summary>
        /// Verifies a deactivation code
        /// </summary>
        /// <param name="activationKey">activation key (should contain dashes)</param>
        /// <param name="computerID">the computer ID</param>
        /// <param name="ckey">the ckey</param>
        /// <param name="deactivationCode">the deactivation code</param>
        /// <param name="dt">the date</param>
        /// <returns>true if the deactivation code matches</returns>
        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode, DateTime dt)
        {
            // Recomputes the expected code for that day and compares it rather than decoding the
            // supplied one.
            string code = CreateDeactivationCode(activationKey, computerID, ckey, dt);
            // A null code fails before hashing. FixedTimeEquals returns false on a length
            // mismatch, and because the expected code is lowercase, an uppercase submission fails.
            bool result = deactivationCode != null
                          && System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(code), Encoding.UTF8.GetBytes(deactivationCode));
            return result;
        }

        /// <summary>
        /// Calculates the md5 hash of a string
        /// </summary>
        /// <param name="input">the string to hash</param>
        /// <returns>the hash as a lowercase hex string</returns>
        public static string CalculateMd5Hash(string input)
        {
            using System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Hashes the UTF-8 bytes, so the digest depends on exact characters, including case
            // and spaces.
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();
            // Each of the 16 hash bytes becomes two hex digits; byte 0x0A becomes "0a".
            foreach (byte b in hash)
                sb.Append(b.ToString("x2").ToLower());
            string code = sb.ToString();
            return code;
        }

        /// <summary>
        /// Country names appended by GetCountries when the culture-derived list lacks them;
        /// GetCountries is its only reader.
        /// </summary>
        static string[] m_missingCountries={"Andorra",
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
