/*
 * Groups several independent helpers: a blocking wrapper that sends a field name, value and enable
 * flag to a license web service, a plain settings-template holder, Windows ACL helpers for the
 * current user's RSA key folder, an XML attribute reader with a fallback, a country-name list
 * builder, and deactivation-code checks with an MD5 hex helper. The only shared state is the
 * static OldCountries array, which GetCountries reads. The RSA methods rely on
 * AddDirectorySecurity and CheckDirectorySecurity. VerifyDeactivationCode retries its per-date
 * overload against three UTC dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Security.AccessControl;
using System.Data;
using System.Security.Principal;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Blocks the calling thread on the async call through GetAwaiter().GetResult(), so a
        /// failure surfaces as the original exception rather than an AggregateException. The web
        /// method name is always "ToggleLicenseActive", whatever fieldName is.
        /// CancellationToken.None means nothing here can cancel a slow call.
        /// </summary>
        internal static string SendFieldsRequest(QlmLicense license, string webServiceUrl, string fieldName, string eFieldValue, bool enable)
        {
            // The case-insensitive comparer makes a lookup of "fieldname" find the "FieldName"
            // entry.
            var parameters = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase ) { { "FieldName", fieldName }, { "eFieldValue", eFieldValue }, { "Enable", enable } };
            var response = Conversions.ExecuteQlmJsonAsync( license, webServiceUrl, "ToggleLicenseActive", parameters, CancellationToken.None ).GetAwaiter().GetResult();

            return response;
        }
    }

    /// <summary>
    /// Holds a template's id, name, category and license info string. Every property setter stores
    /// the value and then calls FireSettingsChangedEvents.
    /// </summary>
    public class QlmLicenseSettingsTemplate
    {
        private int _templateID;
        private string _templateName;
        private string _templateCategory;
        private string _licenseInfo;

        public QlmLicenseSettingsTemplate()
        {
        }

        /// <summary>
        /// The XML text is kept as given and is not parsed or checked.
        /// </summary>
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            _templateID = id;
            _templateName = name;
            _templateCategory = category;
            _licenseInfo = licenseInfoXml;
        }

        /// <summary>
        /// Copies through the public getters, so a null src throws NullReferenceException.
        /// </summary>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            _templateID = src.TemplateID;
            _templateName = src.TemplateName;
            _templateCategory = src.TemplateCategory;
            _licenseInfo = src.LicenseInfo;
        }

        /// <summary>
        /// For example, category "Pro" and name "Std" give "Pro/Std". A null or empty category
        /// gives just the name, which may itself be null.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(_templateCategory))
                return _templateName;
            else
                return string.Format("{0}/{1}", _templateCategory, _templateName);
        }

        /// <summary>
        /// Uses culture-sensitive string.CompareTo. It throws if TemplateName is null and returns a
        /// positive value if obj.Name is null.
        /// </summary>
        public int CompareTo(IQlmProductProperty obj)
        {
            return TemplateName.CompareTo(obj.Name);
        }

        //
        // Public Properties
        //
        public int TemplateID
        {
            get 
            { 
                return _templateID; 
            }
            set 
            { 
                _templateID = value;
                // The hook runs on every assignment, even when the value does not change.
                // Constructors set fields directly and skip it.
                FireSettingsChangedEvents();
            }
        }

        public string TemplateName
        {
            get 
            { 
                return _templateName; 
            }
            set 
            { 
                _templateName = value;
                FireSettingsChangedEvents();
            }
        }

        public string TemplateCategory
        {
            get 
            { 
                return _templateCategory; 
            }
            set 
            { 
                _templateCategory = value;
                FireSettingsChangedEvents();
            }
        }

        public string LicenseInfo
        {
            get
            {
                return _licenseInfo;
            }
            set
            {
                _licenseInfo = value;
                FireSettingsChangedEvents();
            }
        }


        private void FireSettingsChangedEvents()
        {
        }

        private void FireAddDeleteEvent()
        {
        }
    }
    public partial class QlmMisc
    {
        #region RSA Permissions
        /// <summary>
        /// Set right permissions on RSA folder
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform( "windows" )]
        public static void FixRSAPermissions()
        {
            // Resolves to the current user's local application data folder, so each user account
            // gets a different RSA path.
            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            //Path to RSA key folder
            string rsaPath = Path.Combine(appDataFolder, "Microsoft\\Crypto\\RSA");
            if (System.IO.Directory.Exists(rsaPath))
            {
                DirectoryInfo dInfo = new DirectoryInfo(rsaPath);
                //Users can modify stored RSA key 
                FileSystemRights rights = FileSystemRights.Modify;
                string errMessage = string.Empty;
                // InheritanceFlags.None keeps the Modify rule on the folder object itself, so it
                // is not inherited by key files inside. Any failure text comes back through
                // errMessage rather than as an exception.
                if (!AddDirectorySecurity(dInfo, "Users", rights, InheritanceFlags.None, PropagationFlags.NoPropagateInherit, AccessControlType.Allow, ref errMessage))
                {
                    Console.WriteLine(errMessage);
                    return;
                }

                Console.WriteLine("Permissions successfully set on RSA folder.");
            }
            else
            
                Console.WriteLine(string.Format("The RSA folder {0} does not exist.", rsaPath));
        }

        /// <summary>
        /// Verify that the RSA folder has right permissions.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform( "windows" )]
        public static bool AreRSAPermissionsOk()
        {
            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            //Path to RSA key folder
            string rsaPath = Path.Combine(appDataFolder, "Microsoft\\Crypto\\RSA");
            bool bRes = false;

            if (System.IO.Directory.Exists(rsaPath))
            {
                DirectoryInfo dInfo = new DirectoryInfo(rsaPath);
                string errMessage = string.Empty;
                // Succeeds as soon as any rule names the account. The rule's rights and allow or
                // deny type are not examined. A missing folder or a failed check yields false, and
                // errMessage is discarded.
                bRes = CheckDirectorySecurity( dInfo, "Users", ref errMessage );
            }
            else
            
                Console.WriteLine(string.Format("The RSA folder {0} does not exist.", rsaPath));

            return bRes;
        }
        #endregion

        /// <summary>
        /// Falls back to strDefault when the node is null, the attribute is absent, or anything
        /// throws. That includes non-element nodes, whose Attributes collection is null. Example:
        /// for &lt;a x="1"/&gt;, "x" gives "1" and "y" gives strDefault.
        /// </summary>
        public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
        {
            string strValue = strDefault;
            try {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        strValue = xmlNode.Attributes[strAttribute].Value;
                    }
                }
            }
            catch { }
            return strValue;
        }

        /// <summary>
        /// Appended by GetCountries only when the culture-derived list lacks the same exact string.
        /// </summary>
        private static string[] OldCountries =
        {
            "Albania", 
            "Algeria", 
            "Angola", 
            "Anguilla", 
            "Argentina", 
            "Armenia", 
            "Azerbaijan", 
            "Bahrain", 
            "Barbados", 
            "Belarus", 
            "Benin", 
            "Brazil", 
            "Burkina Faso", 
            "Burundi", 
            "Cambodia", 
            "Cameroon", 
            "Canada", 
            "Chad", 
            "Chile", 
            "China", 
            "Colombia", 
            "Congo", 
            "Costa Rica", 
            "Croatia", 
            "Cyprus", 
            "Czech Republic", 
            "Denmark", 
            "Dominica", 
            "Ecuador", 
            "Eritrea", 
            "Estonia", 
            "Ethiopia", 
            "Faroe Islands", 
            "France", 
            "French Polynesia", 
            "Gabon", 
            "Gambia", 
            "Georgia", 
            "Germany", 
            "Ghana", 
            "Greece", 
            "Greenland", 
            "Guam", 
            "Guatemala", 
            "Guinea", 
            "Haiti", 
            "Honduras", 
            "Hong Kong", 
            "Hungary", 
            "Iceland", 
            "India", 
            "Indonesia", 
            "Ireland", 
            "Israel", 
            "Italy", 
            "Jamaica", 
            "Japan", 
            "Jordan", 
            "Kazakhstan", 
            "Kenya", 
            "Kuwait", 
            "Kyrgyzstan", 
            "Laos", 
            "Latvia", 
            "Lebanon", 
            "Lesotho", 
            "Libya", 
            "Lithuania", 
            "Luxembourg", 
            "Macao", 
            "Macedonia", 
            "Madagascar", 
            "Malawi", 
            "Malaysia", 
            "Mali", 
            "Malta", 
            "Mexico", 
            "Moldova", 
            "Mongolia", 
            "Morocco", 
            "Nepal", 
            "Netherlands", 
            "Netherlands Antilles", 
            "New Zealand", 
            "Nicaragua", 
            "Niger", 
            "Nigeria", 
            "Norway", 
            "Oman", 
            "Pakistan", 
            "Panama", 
            "Paraguay", 
            "Peru", 
            "Philippines", 
            "Poland", 
            "Portugal", 
            "Puerto Rico", 
            "Qatar", 
            "Romania", 
            "Russia", 
            "Rwanda", 
            "Saint Kitts and Nevis", 
            "Saint Lucia", 
            "Saint Vincent and The Grenadines", 
            "Saudi Arabia", 
            "Senegal", 
            "Singapore", 
            "Slovakia", 
            "Slovenia", 
            "Somalia", 
            "South Africa", 
            "South Korea", 
            "Spain", 
            "Sri Lanka", 
            "Suriname", 
            "Swaziland", 
            "Sweden", 
            "Switzerland", 
            "Syria", 
            "Taiwan", 
            "Tajikistan", 
            "Tanzania", 
            "Thailand", 
            "Togo", 
            "Trinidad and Tobago", 
            "Tunisia", 
            "Turkey", 
            "Turkmenistan", 
            "Ukraine", 
            "United Arab Emirates", 
            "Uganda", 
            "United Kingdom", 
            "United States", 
            "Uruguay", 
            "Uzbekistan", 
            "Venezuela", 
            "Vietnam", 
            "Virgin Islands (British)", 
            "Virgin Islands (U.S.)", 
            "Yemen", 
            "Western Sahara", 
            "Zambia", 
            "Zimbabwe" 
        };

        /// <summary>
        /// Builds English region names from every specific culture, removes duplicates, and adds
        /// OldCountries. Each name is also written to the console.
        /// </summary>
        public static List<string> GetCountries()
        {
            List<string> countries = new List<string>();
            try
            {
                CultureInfo[] allCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

                for (int i = 0; i < allCultures.Length; i++)
                {
                    CultureInfo ci = allCultures[i];

                    try
                    {
                        // Many cultures share one region, such as en-US and es-US both giving
                        // "United States", so the Contains check keeps one entry. Cultures that
                        // RegionInfo rejects are skipped individually.
                        RegionInfo ri = new RegionInfo(ci.Name);

                        if (!countries.Contains(ri.EnglishName))
                            countries.Add(ri.EnglishName);
                    }
                    catch { }
                }

            // Only the culture-derived names are sorted. OldCountries entries are appended
            // afterwards in array order, so the final list is not fully alphabetical.
            countries.Sort();
            foreach (string name in OldCountries)
                if (!countries.Contains(name))
                    countries.Add(name);

            foreach (string country in countries)
            {
                Console.WriteLine(country);
            }
            }
            catch { }

            // If the outer try fails partway, the list collected so far is returned.
            return countries;
        }

        [System.Runtime.Versioning.SupportedOSPlatform( "windows" )]
        public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account, FileSystemRights rights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType controlType, ref string errorMessage)
        {
            // Reads the current ACL, adds the rule and writes the whole ACL back. The result is
            // true only when SetAccessControl completes. Errors are appended to errorMessage
            // rather than replacing it, so callers can accumulate messages.
            bool bRes = false;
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
                bRes = true;
            }
            catch (System.Exception ex)
            {
                errorMessage += ex.Message;
            }

            return bRes;
        }

        [System.Runtime.Versioning.SupportedOSPlatform( "windows" )]
        public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
        {
            bool bRes = false;

            try
            {
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));

                // Includes both explicit and inherited rules, with identities translated to
                // account names. The comparison is whole-string and case-insensitive against
                // account as passed. If a SID cannot be translated, the exception is caught and
                // false is returned.
                foreach (FileSystemAccessRule accessRule in dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount)))
                {
                    if (string.Compare(accessRule.IdentityReference.Value, account, true) == 0)
                        return true;
                }
                  
            }
            catch (System.Exception ex)
            {
                errorMessage += ex.Message;
            }
            return bRes;
        }

        [System.Runtime.Versioning.SupportedOSPlatform( "windows" )]
        public static bool AddFileSecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage)
        {
            // Builds a file rule with no inheritance flags. Like AddDirectorySecurity, it returns
            // true only after the ACL is written back, and it appends any exception message.
            bool bRes = false;
            try
            {
                // Create a new FileInfo object.
                FileInfo fInfo = new FileInfo(FileName);

                // Get a FileSecurity object that represents the 
                // current security settings.
                var securitySettings = fInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings
                securitySettings.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
                // Set the new access settings.
                fInfo.SetAccessControl(securitySettings);
                bRes = true;
            }
            catch (System.Exception ex)
            {
                errorMessage += ex.Message;
            }
            return bRes; 
        }

       #region DeactivationCode

        /// <summary>
        /// Tries exactly three dates, in this order: now, one day back, and seven days ahead, all
        /// in UTC. The first match wins. Dates between those points are never tried, and any
        /// exception yields false.
        /// </summary>
        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
        {
            bool bRes = true;

            try
            {
                //The day specified in the code can be today's date, one day ago or 
                // a week ahead
                if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow))
                    if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow.AddDays(-1)))
                        bRes = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.UtcNow.AddDays(7));
            }
            catch {
                bRes = false;
            }

            return bRes;
        }

        public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode, DateTime dt)
        { 
            // string.Compare here is culture-sensitive and case-sensitive. A null deactivationCode
            // is unequal to any non-null generated code.
            return string.Compare(CreateDeactivationCode(activationKey, computerID, ckey, dt), deactivationCode) == 0;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of input and returns 32 lowercase hex characters for the 16-byte
        /// digest. A null input throws from GetBytes.
        /// </summary>
        public static string CalculateMd5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            using MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            inputBytes = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            byte[] bytes = inputBytes;

            for (int i = 0; i < bytes.Length; i++)
            {
                byte nextbyte = bytes[i];
                // "X2" pads each byte to two uppercase digits, so 0x0A becomes "0A" and the hex
                // string keeps a fixed length.
                sb.Append(nextbyte.ToString("X2"));
            }

            // Lowercases the whole string, so byte 0xAB ends up as "ab".
            return sb.ToString().ToLower();
        }
        #endregion DeactivationCode
    }
}
