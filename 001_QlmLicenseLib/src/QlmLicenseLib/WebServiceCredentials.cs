/*
 * Defines COM-visible data holders used by the license library: web service credentials, product
 * details, named database fields, feature records and organization records. Most are plain
 * property bags with copy constructors that clone another instance field by field. QlmFeatureInfo
 * also carries the feature-string logic. ParseFeatureString turns a delimited list into selected
 * records. SelectFeatures clears every record's Selected flag and then sets it on the records that
 * FindFeaturesInfo matches by feature set and by overlapping id bits through FlagsMatch.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// Registered for COM under a fixed GUID and ProgId, so COM clients can create the class by
    /// that name; changing either identifier breaks clients registered against the old one.
    /// </summary>
    [ComVisible(true)]
    [Guid("c3a48e00-a743-44a3-a78b-b972ea40cc2d")]
    [ProgId("Bratelor.WebServiceCredentials")]
    public class WebServiceCredentials : IWebServiceCredentials
    {
        private string? user;
        private string? password;
        private string? domain;
        /// <summary>
        /// Forms authentication is the default until a caller or a copy sets another value; the
        /// three strings start as null.
        /// </summary>
        private EWebAuthentication authenticationType = EWebAuthentication.EForms;
        public WebServiceCredentials()
        {
        }

        /// <summary>
        /// Copies all four values from src; a null src leaves the defaults (null strings and forms
        /// authentication) in place.
        /// </summary>
        public WebServiceCredentials(WebServiceCredentials src)
        {
            if (src != null)
            {
                user = src.User;
                password = src.Password;
                domain = src.Domain;
                authenticationType = src.authenticationType;
            }
        }

        /// <summary>
        /// Web Autentication user name (user@domain) or just user.
        /// </summary>
        public string? User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// Web authentication password.
        /// </summary>
        public string? Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Web authentication domain.
        /// </summary>
        public string? Domain
        {
            get { return domain; }
            set { domain = value; }
        }

        public EWebAuthentication Authentication
        {
            get { return authenticationType; }
            set { authenticationType = value; }
        }
    }

    /// <summary>
    /// Holds one product's identity and release details, plus optional text about its features, the
    /// latest available version and extra product data; every property is a direct read and write
    /// of its field.
    /// </summary>
    [ComVisible(true)]
    [Guid("afae6599-cc35-41b1-8b92-32b2ed222f10")]
    [ProgId("Bratelor.QlmProductInfo")]
    [ToolboxItem(false)]
    public class QlmProductInfo : IQlmProductInfo
    {
        private string productName;
        private int productID;
        private int majorVersion;
        private int minorVersion;
        private DateTime releaseDate;
        private string? features;
        private string? latestVersion;
        private string? latestVersionUrl;
        private string? latestVersionNotes;
        private string? productData;

        /// <summary>
        /// Leaves the name and the optional strings null, the id and both versions 0, and the
        /// release date at DateTime.MinValue.
        /// </summary>
        public QlmProductInfo()
        {
        }

        /// <summary>
        /// Sets only the identity and version fields; the release date and all text details keep
        /// their defaults until they are assigned through the properties.
        /// </summary>
        public QlmProductInfo(string productName, int productID, int majorVersion,
            int minorVersion)
        {
            this.productName = productName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }

        public string ProductName
        {
            set
            {
                productName = value;
            }
            get
            {
                return productName;
            }
        }

        public int ProductID
        {
            set
            {
                productID = value;
            }
            get
            {
                return productID;
            }
        }

        public int MajorVersion
        {
            set
            {
                majorVersion = value;
            }
            get
            {
                return majorVersion;
            }
        }

        public int MinorVersion
        {
            set
            {
                minorVersion = value;
            }
            get
            {
                return minorVersion;
            }
        }

        public DateTime ReleaseDate
        {
            set
            {
                releaseDate = value;
            }
            get
            {
                return releaseDate;
            }
        }

        public string? Features
        {
            set
            {
                features = value;
            }
            get
            {
                return features;
            }
        }

        public string? LatestVersion
        {
            set
            {
                latestVersion = value;
            }
            get
            {
                return latestVersion;
            }
        }

        public string? LatestVersionUrl
        {
            set
            {
                latestVersionUrl = value;
            }
            get
            {
                return latestVersionUrl;
            }
        }

        public string? LatestVersionNotes
        {
            set
            {
                latestVersionNotes = value;
            }
            get
            {
                return latestVersionNotes;
            }
        }

        public string? ProductData
        {
            set
            {
                productData = value;
            }
            get
            {
                return productData;
            }
        }
    }

    /// <summary>
    /// A name, database type and value triple, each kept as a string; ToString returns the name, so
    /// anything that displays the object as text shows the name.
    /// </summary>
    [ComVisible(true)]
    [Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
    [ProgId("Bratelor.QlmField")]
    [ToolboxItem(false)]
    public class QlmField
    {
        private string name;
        private string dbtype;
        private string value;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string DbType
        {
            get { return dbtype; }
            set { dbtype = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
        public QlmField(string name, string dbtype, string value)
        {
            this.name = name;
            this.dbtype = dbtype;
            this.value = value;
        }
        /// <summary>
        /// Copies the three strings from fi; a null fi throws NullReferenceException when its Name
        /// is read.
        /// </summary>
        public QlmField(QlmField fi)
        {
            this.name = fi.Name;
            this.dbtype = fi.DbType;
            this.value = fi.Value;
        }
        public override string ToString()
        {
            return name;
        }
    };


    /// <summary>
    /// One feature record: the feature set it belongs to, the feature id within that set, an
    /// optional name, and whether it is currently selected.
    /// </summary>
    [ComVisible(true)]
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
    [ProgId("Bratelor.QlmFeatureInfo")]
    [ToolboxItem(false)]
    public class QlmFeatureInfo
    {
        private int set;
        private int id;
        private string name;
        private bool selected;

        public QlmFeatureInfo()
        {
        }
        /// <summary>
        /// Clones every field of fi, including the Selected flag; fi must not be null.
        /// </summary>
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            this.id = fi.Id;
            this.name = fi.Name;
            this.selected = fi.Selected;
            this.set = fi.Set;
        }
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Parse the feature list string that represents which features are enabled for each license.
        /// The encoding is similar to the CSV format. Each record is encoded like this:
        ///
        /// SetId:FeatureId:Name
        ///
        /// Where SetId= the ID of the feature set generally used by a multi-feature product. For products
        /// using a single feature this will commonly be 0.
        /// FeatureId= the ID of the feature associated with the record.
        /// Name= the name of the feature.
        ///
        /// Each record is separated with a comma (,), semi-colon (;) or both.
        /// For example:
        /// 0:0:1,0:2:5 User (s)
        /// 
        /// In the above example 2 records were encoded. In each record the Name of the feature was included.
        /// Name is not mandatory and be omitted, simply pass SetId:FeatureId.
        ///
        /// </summary>
        /// <param name="featureList">The list of features</param>
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            // Records are split on commas and semicolons with empty pieces dropped, so "0:1;;0:2,"
            // yields two records; each record is then split on colons only.
            char[] delimiters = new char[] { ',', ';' };
            char[] delimiters2 = new char[] { ':' };
            string[] features = featureList.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            List<QlmFeatureInfo> featureInfo = new List<QlmFeatureInfo>();
            int index = 0;
            foreach (string s in features)
            {
                string[] featuresInfo = s.Split(delimiters2, StringSplitOptions.RemoveEmptyEntries);

                QlmFeatureInfo fi = new QlmFeatureInfo();
                // Convert.ToInt32 throws FormatException when a part is not an integer, and a
                // record without a second colon part throws IndexOutOfRangeException, so one
                // malformed record aborts the whole parse.
                fi.Set = Convert.ToInt32(featuresInfo[0]);
                fi.Id = Convert.ToInt32(featuresInfo[1]);

                // Only the third part becomes the name. "0:2:5 User (s)" gives Set 0, Id 2, Name
                // "5 User (s)", while a name holding its own colon, as in "0:3:a:b", keeps just
                // "a". Without a third part the name stays null.
                if (featuresInfo.Length>2)
                    fi.Name = featuresInfo[2];
                // Every parsed record starts selected; SelectFeatures can narrow this later.
                fi.Selected = true;

                featureInfo.Add(fi);
                index++;
            }
            return featureInfo;
        }

        public static void SelectFeatures(List<QlmFeatureInfo> features, string? featureList)
        {
            // Clearing first means features left out of featureList end unselected, and a null or
            // empty list clears every selection.
            UnselectAllFeatures(features);

            if (!string.IsNullOrEmpty(featureList))
            {
                char[] delimiters = new char[] { ',', ';' };
                // Entries accept either ':' or '|' between set and id, so "0|4" and "0:4" select
                // the same records.
                char[] delimiters2 = new char[] { ':', '|' };

                string[] selectedFeatures = featureList.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                foreach (string s in selectedFeatures)
                {
                    string str = s.Trim();
                    if (!string.IsNullOrEmpty(str))
                    {

                        // A third part, such as a name, is ignored here; only set and id are
                        // converted, with the same exceptions as in ParseFeatureString for a
                        // non-numeric or missing id.
                        string[] featuresInfo = str.Split(delimiters2, StringSplitOptions.RemoveEmptyEntries);
                        int fsid = Convert.ToInt32(featuresInfo[0]);
                        int fid = Convert.ToInt32(featuresInfo[1]);
                        // One entry can select several records, because ids are matched by bits
                        // rather than by equality.
                        List<QlmFeatureInfo> selectedFeatureInfo = FindFeaturesInfo(features, fsid, fid);

                        if (selectedFeatureInfo != null)
                        {
                            foreach (QlmFeatureInfo fi in selectedFeatureInfo)
                            {
                                fi.Selected = true;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns a new list, empty when nothing matches, of the records in exactly featureSet
        /// whose Id overlaps featureID by the rule in FlagsMatch; the records in it are the same
        /// objects as in features.
        /// </summary>
        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            List<QlmFeatureInfo> selectedFeatures = new List<QlmFeatureInfo>();
            foreach (QlmFeatureInfo fi in features)
            {
                if (fi.Set == featureSet)
                {
                    if (FlagsMatch(fi.Id, featureID))
                    {
                        selectedFeatures.Add(fi);
                    }
                }
            }
            return selectedFeatures;
        }

        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo fi in features)
            {
                fi.Selected = false;
            }
        }

        /// <summary>
        /// Treats ids as bit flags and matches when either id's bits are all contained in the
        /// other's. 6 and 2 match because 6 &amp; 2 is 2, and 2 and 6 match the same way. 1 and 2
        /// give 0, and 3 and 5 give 1, neither equal to an operand. Zero would be a subset of
        /// everything, so it is handled first and matches only another zero.
        /// </summary>
        static bool FlagsMatch(int Set1, int Set2)
        {
            if (Set1 == 0 || Set2 == 0)
                return (Set1 == Set2);

            if ((Set1 & Set2) == Set2)
                return true;
            if ((Set1 & Set2) == Set1)
                return true;
            return false;
        }
        public int Set
        {
            get { return set; }
            set { set = value; }
        }
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }
    };

    /// <summary>
    /// Serializable organization record holding its id, name, notes, domain list, two contact ids,
    /// a user group id, and whether its users may acquire licenses.
    /// </summary>
    [ComVisible(true)]
    [Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2")]
    [ProgId("Bratelor.QlmOrganizationInfo")]
    [ToolboxItem(false)]
    [Serializable]
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {
        private int organizationID;
        private string organizationName;
        private string organizationNotes;
        private string domains;
        private int primaryContactID;
        private int secondaryContactID;
        private string userGroupID;
        private bool allowOrganizationUsersToAcquireLicenses;

        /// <summary>
        /// An OrganizationID of -1 marks a record with no organization yet; both constructors use
        /// it when there is nothing to copy.
        /// </summary>
        public QlmOrganizationInfo()
        {
            organizationID = -1;
        }
        /// <summary>
        /// Copies all eight values through the IQlmOrganizationInfo interface, so any
        /// implementation can be cloned into this concrete type; a null source gives the same state
        /// as the default constructor.
        /// </summary>
        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            if (source == null)
            {
                organizationID = -1;
            }
            else
            {
                organizationID = source.OrganizationID;
                organizationName = source.OrganizationName;
                organizationNotes = source.OrganizationNotes;
                domains = source.Domains;
                primaryContactID = source.PrimaryContactID;
                secondaryContactID = source.SecondaryContactID;
                userGroupID = source.UserGroupID;
                allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
            }
        }

        public int OrganizationID
        {
            get { return organizationID; }
            set { organizationID = value; }
        }

        public string? OrganizationName
        {
            get { return organizationName; }
            set { organizationName = value; }
        }

        public string? OrganizationNotes
        {
            get { return organizationNotes; }
            set { organizationNotes = value; }
        }

        public int PrimaryContactID
        {
            get { return primaryContactID; }
            set { primaryContactID = value; }
        }

        public int SecondaryContactID
        {
            get { return secondaryContactID; }
            set { secondaryContactID = value; }
        }

        public string? UserGroupID
        {
            get { return userGroupID; }
            set { userGroupID = value; }
        }

        public string? Domains
        {
            get { return domains; }
            set { domains = value; }
        }

        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get { return allowOrganizationUsersToAcquireLicenses; }
            set { allowOrganizationUsersToAcquireLicenses = value; }
        }
    }
}
