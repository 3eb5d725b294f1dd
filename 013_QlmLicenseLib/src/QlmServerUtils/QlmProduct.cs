using System;
using System.ComponentModel;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmProduct : IComparable
    {
        private const string ClassName = "QlmProduct";
        public const int MAX_FEATURES = 8;
        public const int MAX_FEATURE_SET = 4;

        private string name = string.Empty;
        private int productId = -1;
        private int majorVersion;
        private int minorVersion;
        private string encryptionKey = string.Empty;
        private string guid = string.Empty;
        private string engineVersion = StringTable.uza(52860);
        private DateTime releaseDate = DateTime.MinValue;
        private DateTime modifiedDate = DateTime.MinValue;
        private List<QlmFeatureInfo> features = new List<QlmFeatureInfo>();
        private string vendorId = StringTable.uza(52796);
        private string vendorProductId = string.Empty;
        private string latestVersion;
        private string latestVersionUrl;
        private string latestVersionNotes;
        private QlmKeyPair activeKeyPair = new QlmKeyPair();
        private string productData;
        private QlmProductProperties productProperties = new QlmProductProperties();
        private QlmKeysManager keysManager = new QlmKeysManager();
        private bool selected;
        private bool includeInCheckForUpdates = true;
        private bool includeOnCustomerSite = true;
        private string uniqueId = string.Empty;
        private EProductStatus productStatus;

        public QlmProduct()
        {
        }

        public int CompareTo_Old(object other)
        {
            return Comparer.Default.Compare(this.ToString(), other.ToString());
        }

        /// <summary>
        /// Products are ordered by Name first and then by major.minor version. Equal names and
        /// versions return 0, which matters to sorts and searches that depend on a consistent 0.
        /// </summary>
        public int CompareTo(object other)
        {
            int result = 0;
            try
            {
                // A non-QlmProduct argument makes the cast throw; the exception is logged and 0 is
                // returned, so mixed collections compare as equal instead of failing.
                QlmProduct otherProduct = (QlmProduct)other;
                result = Comparer.Default.Compare(this.Name, otherProduct.Name);
                if (result == 0)
                {
                    try
                    {
                        Version thisVersion = new Version(this.MajorVersion, this.MinorVersion);
                        Version otherVersion = new Version(otherProduct.MajorVersion, otherProduct.MinorVersion);
                        result = thisVersion.CompareTo(otherVersion);
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog(ex.Message, 25, StringTable.uza(53121));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message, 30, StringTable.uza(53121));
            }
            return result;
        }

        /// <summary>
        /// Overloaded equality operators. Used to determine equality based on the
        /// ProductID, UniqueID, MajorVersion & MinorVersion.
        /// </summary>
        /// <param name="lhs">Left hand side to use in comparison.</param>
        /// <param name="rhs">Left hand side to use in comparison.</param>
        /// <returns>bool - Return true if the products are equal, false otherwise.</returns>
        public static bool operator ==(QlmProduct lhs, QlmProduct rhs)
        {
            return QlmProduct.DoEqual(lhs, rhs);
        }

        public List<QlmFeatureInfo> CloneFeatures()
        {
            List<QlmFeatureInfo> Copy = new List<QlmFeatureInfo>(this.features.Count);
            foreach (QlmFeatureInfo feature in this.features)
                Copy.Add(new QlmFeatureInfo(feature));

            return Copy;
        }

        /// <summary>
        /// Overloaded inequality operators. Used to determine inequality based on the
        /// ProductID, UniqueID, MajorVersion & MinorVersion.
        /// </summary>
        /// <param name="lhs">Left hand side to use in comparison.</param>
        /// <param name="rhs">Left hand side to use in comparison.</param>
        /// <returns>bool - Return true if the products are NOT equal, false otherwise.</returns>
        public static bool operator !=(QlmProduct lhs, QlmProduct rhs)
        {
            return !(DoEqual(lhs, rhs));
        }

        /// <summary>
        /// Used to check if the supplied products are equal based on the ProductID,
        /// UniqueID, MajorVersion & MinorVersion.
        /// </summary>
        /// <param name="a">Left hand side to use in comparison.</param>
        /// <param name="b">Left hand side to use in comparison.</param>
        /// <returns></returns>
        private static bool DoEqual(QlmProduct a, QlmProduct b)
        {
            // Use identity to check for nulls
            if (((object)a == null))
            {
                return ((object)b == null);
            }
            if (((object)b == null))
            {
                return ((object)a == null);
            }
            // Equality uses only ID, UniqueID, MajorVersion and MinorVersion; Name, keys and
            // features are ignored, so a copy with an edited name still compares equal. Equals and
            // GetHashCode are not overridden here, so collections that rely on them still compare
            // references.
            if (((a.ID == b.ID) && (a.UniqueID == b.UniqueID))
                        && ((a.MajorVersion == b.MajorVersion) && (a.MinorVersion == b.MinorVersion)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Used to return the string representation of the QlmProduct.
        /// </summary>
        /// <returns>string - The product string</returns>
        public override string ToString()
        {
            return String.Format("{0}(MajorVersion:{1}, MinorVersion:{2})", this.name, this.majorVersion, this.minorVersion);
        }

        /// <summary>
        /// Used to get the unique identity for the QlmProduct.
        /// </summary>
        /// <returns>string - The unique product name</returns>
        public string UniqueName()
        {
            // The unique name combines ID and version only, with no UniqueID or name. For example,
            // ID 7 at version 2.1 gives "7_2_1".
            return String.Format("{0}_{1}_{2}", this.ID, this.majorVersion, this.minorVersion);
        }

        public QlmProduct(string name, int productID, int majorVersion, int minorVersion, string encryptionKey,
               string guid, string featureList, DateTime releaseDate, DateTime modifiedDate, string uniqueID)
        {
            this.name = name;
            this.productId = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.releaseDate = releaseDate;
            this.encryptionKey = encryptionKey;
            this.guid = guid;
            this.modifiedDate = modifiedDate;
            // Features are parsed from featureList here, and all of them start unselected,
            // whatever the list contains.
            this.InitializeFeatures(featureList);
            this.uniqueId = uniqueID;
        }

        /// <summary>
        /// The identity, keys, previous keys and features are copied field by field.
        /// ProductProperties is assigned by reference, so both products share that one properties
        /// object, and activeKeyPair is not copied.
        /// </summary>
        public QlmProduct(QlmProduct product, bool deselectFeatures)
        {
            this.name = product.Name;
            this.productId = product.ID;
            this.majorVersion = product.MajorVersion;
            this.minorVersion = product.MinorVersion;
            this.releaseDate = product.ReleaseDate;
            this.encryptionKey = product.EncryptionKey;
            this.guid = product.GUID;
            this.modifiedDate = product.ModifiedDate;
            this.engineVersion = product.EngineVersion;
            this.vendorId = product.VendorID;
            this.vendorProductId = product.VendorProductID;
            this.latestVersion = product.LatestVersion;
            this.latestVersionUrl = product.LatestVersionUrl;
            this.latestVersionNotes = product.LatestVersionNotes;
            this.productProperties = product.ProductProperties;
            this.productData = product.ProductData;
            this.keysManager.LocalMKeyPair.PrivateKey = product.KeysManager.LocalMKeyPair.PrivateKey;
            this.keysManager.LocalMKeyPair.PublicKey = product.KeysManager.LocalMKeyPair.PublicKey;
            this.keysManager.LocalKeyPair.PrivateKey = product.KeysManager.LocalKeyPair.PrivateKey;
            this.keysManager.LocalKeyPair.PublicKey = product.KeysManager.LocalKeyPair.PublicKey;
            this.includeInCheckForUpdates = product.includeInCheckForUpdates;
            this.includeOnCustomerSite = product.includeOnCustomerSite;
            this.selected = product.Selected;
            this.productStatus = product.productStatus;
            this.uniqueId = product.UniqueID;
            foreach (QlmKeyPair prevPair in product.PreviousEncryptionKeys)
                this.PreviousEncryptionKeys.Add(prevPair);

            foreach (QlmKeyPair prevPair in product.PreviousMEncryptionKeys)
                this.PreviousMEncryptionKeys.Add(prevPair);

            // Each feature is copied into a new QlmFeatureInfo, so deselecting or editing features
            // on the copy does not affect the source product.
            this.features = new List<QlmFeatureInfo>();
            foreach (QlmFeatureInfo productFeature in product.Features)
            {
                QlmFeatureInfo feature = new QlmFeatureInfo(productFeature);
                if (deselectFeatures == true)
                    feature.Selected = false;

                this.features.Add(feature);
            }
        }

        /// <summary>
        /// Indicates whether a specific feature within the product is enabled or not based
        /// on the selected features.
        /// </summary>
        /// <param name="featureID">The ID of the feature to be checked.</param>
        /// <param name="selectedFeatures">The selected features (bitmask).</param>
        /// <returns>bool - Returns true if the feature is enabled, false otherwise.</returns>
        public bool IsFeatureEnabled(int featureID, int selectedFeatures)
        {
            // All bits of featureID must be present in the mask. For example, featureID 6 against
            // mask 4 is false and against mask 7 is true; a featureID of 0 is always true.
            return ((selectedFeatures & featureID) == featureID);
        }

        /// <summary>
        /// Used to add a feature to the products current collection of features.
        /// </summary>
        /// <param name="feature">The feature to be added in the product.</param>
        public void AddFeature(QlmFeatureInfo feature)
        {
            this.Features.Add(feature);
        }

        /// <summary>
        /// Returns all selected features for tht specified feature set.
        /// </summary>
        /// <param name="featureSet">The feature set for which to return selected features.</param>
        /// <returns>QlmFeatureInfo[] - Returns the selected features as an array.</returns>
        public QlmFeatureInfo[] GetSelectedFeatures(int featureSet)
        {
            // Find out how many selected features there are.
            int iSelected = 0;
            foreach (QlmFeatureInfo info in this.features)
                if (info.Selected && (featureSet == info.FeatureSet))
                    ++iSelected;

            // Copy them
            QlmFeatureInfo[] infoSelected = new QlmFeatureInfo[iSelected];
            int i = 0;
            foreach (QlmFeatureInfo info in this.features)
            {
                if (info.Selected)
                {
                    if (featureSet == info.FeatureSet)
                        infoSelected[i++] = info;
                }
            }

            return infoSelected;
        }

        /// <summary>
        /// Returns the feature that matches the supplied feature set & feature ID.
        /// </summary>
        /// <param name="featureSet">The feature set of the feature.</param>
        /// <param name="featureID">The feature ID of the feature.</param>
        /// <returns>QlmFeatureInfo - The feature with the matching feature set & ID.</returns>
        public QlmFeatureInfo GetFeatureInfo(int featureSet, int featureID)
        {
            QlmFeatureInfo retFeature = null;
            foreach (QlmFeatureInfo info in this.features)
            {
                // The first match is returned; the null check skips null entries, and the method
                // returns null when nothing matches.
                if ((info != null) && (info.FeatureSet == featureSet))
                {
                    if (featureID == info.FeatureID)
                    {
                        retFeature = info;
                        break;
                    }
                }
            }
            return retFeature;
        }

        /// <summary>
        /// Returns the number of feature sets for the stored features.
        /// </summary>
        /// <returns>The number of feature sets.</returns>
        public int GetNumFeatureSets()
        {
            // Only the distinct FeatureSet values are counted, not the highest set number. For
            // example, sets {0, 0, 2} count as 2.
            Hashtable htSets = new Hashtable();
            foreach (QlmFeatureInfo info in this.features)
                if (!htSets.ContainsKey(info.FeatureSet))
                    htSets.Add(info.FeatureSet, info);

            return htSets.Count;
        }

        /// <summary>
        /// Returns the selected features for this product.
        /// </summary>
        /// <returns>string - A string containing the selected features.</returns>
        public string GetAllSelectedFeatures()
        {
            return GetAllSelectedFeatures(true);
        }

        /// <summary>
        /// Returns the selected features for this product.
        /// </summary>
        /// <param name="includeName">Flag whether to include the feature name or not.</param>
        /// <returns>string - A string with the selected features.</returns>
        public string GetAllSelectedFeatures(bool includeName)
        {
            string allSelected = string.Empty;
            foreach (QlmFeatureInfo info in this.features)
            {
                if (info.Selected)
                {
                    string name = string.Empty;
                    if (includeName == true)
                        name = info.FeatureName;

                    // Every entry ends with a trailing ',', so the result either is empty or ends
                    // in ','. With includeName false the name part is left empty, as in "0:4:,".
                    allSelected += String.Format("{0}:{1}:{2},", info.FeatureSet, info.FeatureID, name);
                }
            }
            return allSelected;
        }

        /// <summary>
        /// Returns all available features for this product.
        /// </summary>
        /// <returns>string - A string with the available features.</returns>
        public string GetAllFeatures()
        {
            string allFeatures = string.Empty;
            foreach (QlmFeatureInfo info in this.features)
                allFeatures += String.Format("{0}:{1}:{2},", info.FeatureSet, info.FeatureID, info.FeatureName);

            return allFeatures;
        }

        /// <summary>
        /// Gets all the selected features for this product.
        /// </summary>
        public QlmFeatureInfo[] SelectedFeatures
        {
            get
            {
                // Find out how many selected features there are.
                int iSelected = 0;
                foreach (QlmFeatureInfo info in this.features)
                    if (info.Selected)
                        ++iSelected;

                // Copy them
                QlmFeatureInfo[] infoSelected = new QlmFeatureInfo[iSelected];
                int i = 0;
                foreach (QlmFeatureInfo info in this.features)
                {
                    if (info.Selected)
                        infoSelected[i++] = info;
                }

                return infoSelected;
            }
        }

        /// <summary>
        /// Used to select features based on the supplied feature set & selected features.
        /// </summary>
        /// <param name="featureSet">The feature set that the features belong to.</param>
        /// <param name="selectedFeatures">The selected features.</param>
        public void SelectFeatures(int featureSet, int selectedFeatures)
        {
            // Only features of the given set are changed; features in other sets keep their
            // current Selected state.
            foreach (QlmFeatureInfo feature in this.features)
                if (feature.FeatureSet == featureSet)
                    feature.Selected = IsFeatureEnabled(feature.FeatureID, selectedFeatures);
        }

        private string JoinFeatureNames(List<QlmFeatureInfo> featureInfos)
        {
            string names = string.Empty;
            foreach (QlmFeatureInfo info in featureInfos)
            {
                if (names.Length != 0)
                    names += ",";

                names += info.FeatureName;
            }
            return names;
        }

        public string ConvertToFeatureNames(string featureList, string featureSetSeparator)
        {
            string convertedStr = string.Empty;

            char[] featureSeparators = { ',', ';' };
            string[] featureSets = featureList.Trim().Split(featureSeparators, StringSplitOptions.RemoveEmptyEntries);

            char[] featureIdSeparators = { ':', '|' };
            int featureSet = 0;
            int feature = 0;

            // Parse the feature list in the product string
            for (int n = 0; n < featureSets.Length; ++n)
            {
                // featureSet:featureID
                string[] featureFlags = featureSets[n].Split(featureIdSeparators, StringSplitOptions.RemoveEmptyEntries);
                featureSet = int.Parse(featureFlags[0]);
                feature = int.Parse(featureFlags[1]);

                List<QlmFeatureInfo> infoSelected = this.Features.FindAll(delegate (QlmFeatureInfo info)
                                                    { return info.FeatureSet == featureSet && info.FeatureID == feature; });

                // FindAll never returns null, so when nothing matches, the separator is still
                // appended after an empty name list.
                if (infoSelected != null)
                {
                    convertedStr += JoinFeatureNames(infoSelected);
                    convertedStr += featureSetSeparator;
                }
            }

            // Remove any unwanted separators from the end
            while (!string.IsNullOrEmpty(featureSetSeparator) && convertedStr.EndsWith(featureSetSeparator, StringComparison.Ordinal))
                convertedStr = convertedStr.Remove(convertedStr.Length - featureSetSeparator.Length);

            return convertedStr;
        }

        /// <summary>
        /// Used to validate the supplied license instance based on the stored product information.
        /// </summary>
        /// <param name="license">The license to be validated.</param>
        /// <param name="licenseKey">The license key that was supplied.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="errorMessage">The error message (if invalid)</param>
        /// <returns>bool - Returns true if success, false otherwise.</returns>
        public bool ValidateLicense(QlmLicense license, string licenseKey, string computerID,
                                            ref string errorMessage, out ELicenseStatus status)
        {
            bool bValid = false;
            errorMessage = string.Empty;
            status = ELicenseStatus.EKeyNotSet;

            // The license must be given this product's identity, public key and the mobile setting
            // before ValidateLicenseEx runs, since validation is checked against whatever product
            // the license currently holds.
            license.DefineProduct(this.ID, this.Name, this.MajorVersion, this.MinorVersion, this.EncryptionKey, this.GUID);
            license.PublicKey = this.PublicKey;
            license.SetMobileVersion(this.IncludeInCheckForUpdates);

            errorMessage = license.ValidateLicenseEx(licenseKey, computerID);
            status = license.Status;
            // The license counts as valid only when none of the status bits 8, 16, 32, 128 or 256
            // are set; any one of them leaves bValid false and the feature selections untouched.
            // The status and error message are still returned in every case.
            if ((((int)status & 8) == 8) == false)
            {
                if ((((int)status & 16) == 16) == false)
                {
                    if ((((int)status & 32) == 32) == false
                        && (((int)status & 256) == 256) == false
                        && (((int)status & 128) == 128) == false)
                    {
                        // Feature selection is refreshed from the license only after the status
                        // checks pass, so a rejected key leaves the previous Selected flags in
                        // place.
                        this.InitializeSelectedFeatures(license);
                        bValid = true;
                    }
                }
            }
            return bValid;
        }

        public static string ConstructSimpleProductString(string productName, int productID,
                                                            int majorVersion, int minorVersion)
        {
            if (string.IsNullOrEmpty(productName))
                return String.Format("ProductID:{0},MajorVersion:{1},MinorVersion:{2}",
                    productID, majorVersion, minorVersion);
            else
                return String.Format("{0}(MajorVersion:{1}, MinorVersion:{2})",
                    productName, majorVersion, minorVersion);
        }

        public static string ConstructProductString(string productName, int productID,
                                                    int majorVersion, int minorVersion)
        {
            // The product string is ordered name-major-minor-ID, with the ID last. For example,
            // ("App", 7, 2, 1) gives "App-2-1-7".
            return String.Format("{0}-{1}-{2}-{3}", productName, majorVersion, minorVersion, productID);
        }

        public static string ConstructProductString(string productName, int productID, string majorVersion, string minorVersion)
        {
            return String.Format("{0}-{1}-{2}-{3}", productName, majorVersion, minorVersion, productID);
        }

        public static string GetEnabledFeatures(int productID, int majorVersion, int minorVersion,
                                                    string features, string featureSetSeparator)
        {
            string enabledFeatures = string.Empty;
            try
            {
                // -1 serves as the "unset" value for all three identifiers, matching the default
                // productId, so any -1 is rejected before the product lookup.
                if (productID != -1 && majorVersion != -1 && minorVersion != -1)
                {
                    QlmProduct qProduct = QlmApp.productMgr.GetProductInfo(productID, majorVersion, minorVersion);
                    if (qProduct != null)
                    {
                        enabledFeatures = qProduct.ConvertToFeatureNames(features, featureSetSeparator);
                    }
                    else
                    {
                        string message = String.Format("QlmProduct with productID [{0}] majorVersion [{1}] and minorVersion [{2}] not found",
                                                        productID, majorVersion, minorVersion);
                        Logger.WriteLog(message, 10, "GetEnabledFeatures()");
                    }
                }
                else
                {
                    // ProductID or major or minor is -1
                    string message = String.Format("Illegal parameters productID[{0}], majorVersion[{1}], minorVersion[{2}]",
                                                    productID, majorVersion, minorVersion);
                    Logger.WriteLog(message, 15, "GetEnabledFeatures()");
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex, 5, "GetEnabledFeatures()");
            }
            return enabledFeatures;
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                // Like the other string setters, this one trims the value and turns null or empty
                // into string.Empty, so the getter never returns null after a set.
                if (!string.IsNullOrEmpty(value))
                    this.name = value.Trim();
                else
                    this.name = string.Empty;
            }
        }

        /// <summary>
        /// The product's full name.
        /// </summary>
        public string FullName
        {
            get { return String.Format("{0}({1}.{2})", this.Name, this.majorVersion, this.minorVersion); }
        }

        /// <summary>
        /// The product's full version.
        /// </summary>
        public string FullVersion
        {
            get { return String.Format("{0}.{1}", this.majorVersion, this.minorVersion); }
        }

        /// <summary>
        /// Gets/sets the unique product ID.
        /// </summary>
        public int ID
        {
            get { return this.productId; }
            set { this.productId = value; }
        }

        /// <summary>
        /// Gets/sets the product's major version number.
        /// </summary>
        public int MajorVersion
        {
            get { return this.majorVersion; }
            set { this.majorVersion = value; }
        }

        /// <summary>
        /// Gets/sets the product's minor version number.
        /// </summary>
        public int MinorVersion
        {
            get { return this.minorVersion; }
            set { this.minorVersion = value; }
        }

        /// <summary>
        /// Gets/sets the product's encryption key.
        /// </summary>
        public string EncryptionKey
        {
            get { return this.encryptionKey; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.encryptionKey = value.Trim();
                else
                    this.encryptionKey = string.Empty;
            }
        }

        /// <summary>
        /// Gets/sets the product's engine version.
        /// </summary>
        public string EngineVersion
        {
            get { return this.engineVersion; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.engineVersion = value.Trim();
                else
                    this.engineVersion = string.Empty;
            }
        }

        /// <summary>
        /// The product's GUID.
        /// </summary>
        public string GUID
        {
            get { return this.guid; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.guid = value.Trim();
                else
                    this.guid = string.Empty;
            }
        }

        /// <summary>
        /// The product's Latest Version.
        /// </summary>
        public string LatestVersion
        {
            get { return this.latestVersion; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.latestVersion = value.Trim();
                else
                    this.latestVersion = string.Empty;
            }
        }

        /// <summary>
        /// The product's Latest Version URL.
        /// </summary>
        public string LatestVersionUrl
        {
            get { return this.latestVersionUrl; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.latestVersionUrl = value.Trim();
                else
                    this.latestVersionUrl = string.Empty;
            }
        }

        /// <summary>
        /// The product's Latest Version Notes.
        /// </summary>
        public string LatestVersionNotes
        {
            get { return this.latestVersionNotes; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.latestVersionNotes = value.Trim();
                else
                    this.latestVersionNotes = string.Empty;
            }
        }

        /// <summary>
        /// The product's product data.
        /// </summary>
        public string ProductData
        {
            get { return this.productData; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.productData = value.Trim();
                else
                    this.productData = string.Empty;
            }
        }

        /// <summary>
        /// Gets/sets the product's properties.
        /// </summary>
        public QlmProductProperties ProductProperties
        {
            get { return this.productProperties; }
            set { this.productProperties = value; }
        }

        /// <summary>
        /// Returns a generic list of the features to be supported
        /// by this product.
        /// </summary>
        public List<QlmFeatureInfo> Features
        {
            get { return this.features; }
            set { this.features = value; }
        }

        /// <summary>
        /// Gets the product release date.
        /// </summary>
        public DateTime ReleaseDate
        {
            get { return this.releaseDate; }
            set { this.releaseDate = value; }
        }

        /// <summary>
        /// Gets the product modified date.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return this.modifiedDate; }
            set { this.modifiedDate = value; }
        }

        /// <summary>
        /// Gets/sets the public/private key values for the product.
        /// </summary>
        public string PrivateKey
        {
            get { return this.keysManager.LocalKeyPair.PrivateKey; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.keysManager.LocalKeyPair.PrivateKey = value.Trim();
                else
                    this.keysManager.LocalKeyPair.PrivateKey = String.Empty;
            }
        }

        public string PublicKey
        {
            get { return this.keysManager.LocalKeyPair.PublicKey; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.keysManager.LocalKeyPair.PublicKey = value.Trim();
                else
                    this.keysManager.LocalKeyPair.PublicKey = String.Empty;
            }
        }

        public string VendorID
        {
            get { return this.vendorId; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.vendorId = value.Trim();
                else
                    this.vendorId = string.Empty;
            }
        }

        public string VendorProductID
        {
            get { return this.vendorProductId; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.vendorProductId = value.Trim();
                else
                    this.vendorProductId = string.Empty;
            }
        }

        /// <summary>
        /// Gets/sets the public/private key values for the product.
        /// </summary>
        public string MobilePrivateKey
        {
            get { return this.keysManager.LocalMKeyPair.PrivateKey; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.keysManager.LocalMKeyPair.PrivateKey = value.Trim();
                else
                    this.keysManager.LocalMKeyPair.PrivateKey = String.Empty;
            }
        }

        public string MobilePublicKey
        {
            get { return this.keysManager.LocalMKeyPair.PublicKey; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.keysManager.LocalMKeyPair.PublicKey = value.Trim();
                else
                    this.keysManager.LocalMKeyPair.PublicKey = String.Empty;
            }
        }

        public bool IncludeInCheckForUpdates
        {
            get { return includeInCheckForUpdates; }
            set { includeInCheckForUpdates = value; }
        }

        public bool IncludeOnCustomerSite
        {
            get { return includeOnCustomerSite; }
            set { includeOnCustomerSite = value; }
        }

        public bool Selected
        {
            get { return this.selected; }
            set { this.selected = value; }
        }

        public string UniqueID
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }

        public EProductStatus Status
        {
            get { return this.productStatus; }
            set { this.productStatus = value; }
        }

        public List<QlmKeyPair> PreviousEncryptionKeys
        {
            get { return this.keysManager.GetPreviousLocalProtectionKeys(); }
            set { this.keysManager.SetPreviousLocalProtectionKeys(value); }
        }

        public List<QlmKeyPair> PreviousMEncryptionKeys
        {
            get { return this.keysManager.GetMPreviousLocalProtectionKeys(); }
            set { this.keysManager.SetMPreviousLocalProtectionKeys(value); }
        }

        public QlmKeysManager KeysManager
        {
            get { return keysManager; }
            set { keysManager = value; }
        }

        public QlmKeyPair ActiveKeyPair
        {
            get { return activeKeyPair; }
            set { activeKeyPair = value; }
        }

        public enum ProductPropertyMatchOptions
        {
            [Description("MatchOne: Match at least one selected product property")]
            MatchOne,

            [Description("MatchAll: Match all selected product properties ")]
            MatchAll
        }

        public enum FeatureMatchOptions
        {
            [Description("MatchOne: Match at least one selected feature")]
            MatchOne,

            [Description("MatchAll: Match all selected features ")]
            MatchAll,

            [Description("MatchAllExclusive: Match selected features exclusively")]
            MatchAllExclusive
        }

        public enum MergeResultsOptions
        {
            [Description("Union: Include all records")]
            Union,

            [Description("Intersect: Include records that intersect")]
            Intersect
        }

        public enum EProductStatus
        {
            Valid,
            Deleted,
            DeletedUploaded
        }

        public static int[] GetSelectedFeatures(string featureList)
        {
            // The result always has MAX_FEATURE_SET slots, each holding the OR of the IDs listed
            // for that set; with a null or empty list every slot stays 0.
            int[] selectedFeatures = new int[QlmProduct.MAX_FEATURE_SET];

            if (!string.IsNullOrEmpty(featureList))
            {
                char[] featureSeparators = { ',', ';' };
                string[] featureSets = featureList.Split(featureSeparators, StringSplitOptions.RemoveEmptyEntries);

                char[] featureIdSeparators = { ':', '|' };

                // Parse the feature list in the product string
                for (int n = 0; n < featureSets.Length; ++n)
                {
                    // featureSet:featureID
                    string featureSetID = featureSets[n];
                    // An entry that is not numeric, lacks an ID part, or names a set outside 0..3
                    // throws here and is silently dropped, so a bad entry never aborts the rest of
                    // the list. For example, "0:1,0:2;5:1" gives slot 0 = 3 and ignores the set-5
                    // entry.
                    try
                    {
                        string[] featureFlags = featureSetID.Split(featureIdSeparators, StringSplitOptions.RemoveEmptyEntries);
                        int featureSet = int.Parse(featureFlags[0]);
                        int featureID = int.Parse(featureFlags[1]);

                        selectedFeatures[featureSet] |= featureID;
                    }
                    catch
                    {
                    }
                }
            }

            return selectedFeatures;
        }

        /// <summary>
        /// Used to Build a feature string.
        /// </summary>
        /// <param name="featureSet">The feature set.</param>
        /// <param name="featureID">The feature ID.</param>
        /// <param name="featureName">The feature name.</param>
        public static string BuildFeatureString(string featureSet, string featureID, string featureName)
        {
            // The result is "set: id: name, " (or "set: id, " when no name is given), with spaces
            // after each ':' and always a trailing ", ". That spacing differs from the compact
            // "set:id:name," produced by GetAllFeatures.
            string strFeature = featureSet + ": " + featureID;

            if (!string.IsNullOrEmpty(featureName))
                strFeature = strFeature + ": " + featureName + ", ";
            else
                strFeature += ", ";

            return strFeature;
        }

        /// <summary>
        /// Initializes the feature collection with the supplied feature list.
        /// </summary>
        /// <param name="featureList">The features to be added.</param>
        public void InitializeFeatures(string featureList)
        {
            // Only ':' divides the parts of an entry here, unlike ConvertToFeatureNames and
            // GetSelectedFeatures, which also accept '|'. Entries are split on ',' or ';', and
            // empty entries are dropped.
            char[] featureSeparators = { ',', ';' };
            string[] featureSets = featureList.Trim().Split(featureSeparators, StringSplitOptions.RemoveEmptyEntries);
            // The feature list is replaced rather than appended to, so calling this again discards
            // all earlier features and their selections. A null featureList throws before this
            // point.
            features = new List<QlmLicenseLib.QlmFeatureInfo>();

            char[] featureIdSeparators = { ':' };

            // Parse the feature list in the product string
            for (int n = 0; n < featureSets.Length; ++n)
            {
                // featureID:featureName or featureSet:featureID:featureName
                string featureSetID = featureSets[n];
                try
                {
                    string trimFeatureSetID = featureSetID.Trim();
                    if (trimFeatureSetID.Length > 0)
                    {
                        string[] featureSetIDs = trimFeatureSetID.Split(featureIdSeparators);
                        QlmFeatureInfo info = new QlmFeatureInfo();
                        // Two parts are read as "featureID:featureName" and placed in set 0;
                        // anything else is read as "featureSet:featureID:featureName". For
                        // example, "3:Reports" becomes set 0, ID 3, and "1:2:Export" becomes set
                        // 1, ID 2. Any parts after the third are ignored.
                        if (featureSetIDs.Length == 2)
                        {
                            info.FeatureSet = 0;
                            info.FeatureID = int.Parse(featureSetIDs[0]);
                            info.FeatureName = featureSetIDs[1];
                        }
                        else
                        {
                            info.FeatureSet = int.Parse(featureSetIDs[0]);
                            info.FeatureID = int.Parse(featureSetIDs[1]);
                            info.FeatureName = featureSetIDs[2];
                        }

                        // Feature selection handled outside the product class now (driven by the license)
                        info.Selected = false;
                        this.features.Add(info);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(ex, StringTable.uza(58012), 5, "");
                }
            }
        }

        /// <summary>
        /// Used to initialize the features collection with any features that are selected in
        /// the supplied license.
        /// </summary>
        /// <param name="license"></param>
        public void InitializeSelectedFeatures(QlmLicense license)
        {
            if (this.features != null)
            {
                foreach (QlmFeatureInfo info in this.features)
                {
                    if (license.IsFeatureSelected(info.FeatureSet, info.FeatureID))
                        info.Selected = true;
                    else
                        info.Selected = false;
                }
            }
        }

        public static string GetSelectedFeaturesBitmaskString(BindingList<QlmFeatureInfo> featuresInfo)
        {
            // The four-slot array matches MAX_FEATURE_SET; FeatureSet values outside 0..3 are
            // skipped, and each slot ORs together the FeatureIDs selected in that set, so IDs are
            // treated as bit flags. For example, selected features 0:1, 0:4 and 2:8 give slots {5,
            // 0, 8, 0} and the string "0:5;2:8".
            int[] iFeatureBinding = new int[4];
            foreach (QlmFeatureInfo info in featuresInfo)
                if (info.Selected && info.FeatureSet >= 0)
                    if (info.FeatureSet < QlmProduct.MAX_FEATURE_SET)
                        iFeatureBinding[info.FeatureSet] |= info.FeatureID;

            StringBuilder sb = new StringBuilder();
            for (int n = 0; n < 4; ++n)
            {
                // Sets with no selected bits are left out entirely, so an empty selection yields
                // an empty string rather than "0:0".
                if (iFeatureBinding[n] != 0)
                {
                    if (sb.Length > 0)
                        sb.Append(';');

                    sb.Append($"{n}:{iFeatureBinding[n]}");
                }
            }

            return sb.ToString();
        }
    }
}
