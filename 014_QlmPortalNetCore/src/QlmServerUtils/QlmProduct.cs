/*
 * Holds one licensed product's identity (name, numeric ID, major/minor version, unique ID), its
 * encryption keys and its feature list, and converts features between objects, text and bitmasks.
 * Features are grouped by a set number and identified by a bit value, so a set's selection is an
 * integer mask whose bits are tested with AND. The text form is one "set/id" or "set/id/name"
 * entry per line. InitializeFeatures builds the feature list from text; SelectFeatures,
 * InitializeSelectedFeatures or ValidateLicense then set each feature's Selected flag, and the
 * query and string methods read those flags. The key properties read and write key objects inside
 * KeysManager rather than fields of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace QlmServerUtils
{
    /// <summary>
    /// Sort order comes from CompareTo, while equality through == and != follows a separate rule
    /// based on ID, version and unique ID, with the name ignored.
    /// </summary>
    public class QlmProduct : IComparable
    {
        /// <summary>
        /// Orders by the ToString text "name:vMajor.Minor", so versions compare as characters:
        /// "App:v1.10" sorts before "App:v1.2" because '1' precedes '2' at the first differing
        /// position.
        /// </summary>
        public int CompareTo_Old(object other)
        {
            return System.Collections.Comparer.Default.Compare(ToString(), other.ToString());
        }

        /// <summary>
        /// Orders by Name first, then by a System.Version built from major and minor, so "App" v1.2
        /// comes before "App" v1.10 because 2 &lt; 10 numerically. Any failure is logged and the
        /// method returns whatever retVal held at that point, which is 0 in every failing case.
        /// </summary>
        public int CompareTo(Object other)
        {
            int retVal = 0;

            try
            {
                // A non-QlmProduct argument throws InvalidCastException here, and a null one
                // throws NullReferenceException on the next line; both land in the outer catch and
                // the result is 0.
                QlmProduct otherProduct = (QlmProduct)other;
                // Comparer.Default compares strings using the current culture, so the order of
                // names can depend on the thread's culture.
                retVal = System.Collections.Comparer.Default.Compare(Name, otherProduct.Name);

                if (retVal == 0)
                {
                    // same product name but different version 

                    try
                    {
                        // Version throws ArgumentOutOfRangeException for a negative major or minor
                        // number, which lands in the catch below and leaves retVal at 0 from the
                        // equal names.
                        Version thisVersion = new Version(MajorVersion, MinorVersion);
                        Version otherVersion = new Version(otherProduct.MajorVersion, otherProduct.MinorVersion);

                        retVal = thisVersion.CompareTo(otherVersion);
                    }
                    catch (Exception ex)
                    {
                        IsUtils.IsApp.WriteError(ex.Message, 45, "144948");
                    }
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteError(ex.Message, 45, "144948");
            }

            return retVal;
        }

        /// <summary>
        /// Gives every reference field that the feature and key methods use a non-null default. The
        /// version numbers stay 0 and the status stays Valid, while LatestVersion,
        /// LatestVersionUrl, LatestVersionNotes and ProductData stay null because they are not
        /// assigned here.
        /// </summary>
        public QlmProduct()
        {
            _name = string.Empty;

            _id = -1;
            _encryptionKey = string.Empty;
            _guid = string.Empty;
            _engineVersion = "unknown";
            _releaseDate = DateTime.MinValue;
            _modifiedDate = DateTime.MinValue;
            _features = new List<QlmLicenseLib.QlmFeatureInfo>();
            _vendorID = "unknown";
            _vendorProductID = string.Empty;
            _activeKeyPair = new QlmKeyPair();
            _productProperties = new QlmLicenseLib.QlmProductProperties();
            _keysManager = new QlmKeysManager();
            _includeInCheckForUpdates = true;
            _includeOnCustomerSite = true;
            _uniqueID = string.Empty;
        }

        /// <summary>
        /// Two products match when ID, major version, minor version and UniqueID all agree, and two
        /// null references are equal; Name and the keys play no part.
        /// </summary>
        public static bool operator == (QlmProduct lhs, QlmProduct rhs)
        {
            return ProductsEqual(lhs, rhs);
        }

        /// <summary>
        /// Returns a new list whose entries are built with QlmFeatureInfo's copying constructor, so
        /// adding to or removing from the result leaves _features unchanged.
        /// </summary>
        public List<QlmLicenseLib.QlmFeatureInfo> CloneFeatures()
        {
            List<QlmLicenseLib.QlmFeatureInfo> features = new List<QlmLicenseLib.QlmFeatureInfo>(_features.Count);

            foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
            {
                QlmLicenseLib.QlmFeatureInfo newFeature = new QlmLicenseLib.QlmFeatureInfo(feature);
                features.Add(newFeature);
            }

            return features;
        }

        public static bool operator != (QlmProduct lhs, QlmProduct rhs)
        {
            return ProductsEqual(lhs, rhs) == false;
        }

        private static bool ProductsEqual(QlmProduct lhs, QlmProduct rhs)
        {
            // The cast to object makes this a reference test; comparing two QlmProduct values with
            // == here would call this operator again and recurse without end.
            if ((object)lhs == null)
            {
                return (object)rhs == null;
            }

            if ((object)rhs == null)
            {
                return false;
            }

            if (lhs.ID == rhs.ID)
            {
                if (lhs.MajorVersion != rhs.MajorVersion)
                    return false;

                if (lhs.MinorVersion != rhs.MinorVersion)
                    return false;

                // String != compares by value, so null and an empty UniqueID count as different,
                // and the UniqueID setter stores null as given.
                if (lhs.UniqueID != rhs.UniqueID)
                    return false;

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // Example: name "App" at version 2.5 gives "App:v2.5"; CompareTo_Old sorts by this
            // text.
            return string.Format("{0}:v{1}.{2}", _name, _majorVersion, _minorVersion);
        }

        public string UniqueName()
        {
            // Uses the ID in place of the name, so ID 7 at version 2.5 gives "ID#7:v2.5", which
            // stays distinct for products that share a name.
            return string.Format("ID#{0}:v{1}.{2}", ID, _majorVersion, _minorVersion);
        }

        /// <summary>
        /// Writes the arguments straight to the fields, bypassing the property setters, so the
        /// name, key and GUID are not trimmed and may be stored as null. InitializeFeatures then
        /// parses featureList into unselected features; a null featureList leaves the empty list
        /// created above.
        /// </summary>
        public QlmProduct(string name, int productID, int majorVersion, int minorVersion, string encryptionKey, string guid, string featureList, DateTime releaseDate, DateTime modifiedDate, string uniqueID)
        {
            _name = string.Empty;
            _id = -1;
            _encryptionKey = string.Empty;
            _guid = string.Empty;
            _engineVersion = "unknown";
            _releaseDate = DateTime.MinValue;
            _modifiedDate = DateTime.MinValue;
            _features = new List<QlmLicenseLib.QlmFeatureInfo>();
            _vendorID = "unknown";
            _vendorProductID = string.Empty;
            _activeKeyPair = new QlmKeyPair();
            _productProperties = new QlmLicenseLib.QlmProductProperties();
            _keysManager = new QlmKeysManager();
            _includeInCheckForUpdates = true;
            _includeOnCustomerSite = true;
            _uniqueID = string.Empty;

            _name = name;
            _id = productID;
            _majorVersion = majorVersion;
            _minorVersion = minorVersion;
            _encryptionKey = encryptionKey;
            _guid = guid;
            _releaseDate = releaseDate;
            _modifiedDate = modifiedDate;
            _uniqueID = uniqueID;
            InitializeFeatures(featureList);
        }

        /// <summary>
        /// Copies a product's identity, settings and key strings into fresh containers: a new
        /// KeysManager, a new feature list and this object's own previous-key lists. ActiveKeyPair
        /// is not taken from the source and stays the new empty pair. A null product throws
        /// NullReferenceException.
        /// </summary>
        public QlmProduct(QlmProduct product, bool deselectFeatures)
        {
            _name = string.Empty;
            _id = -1;
            _encryptionKey = string.Empty;
            _guid = string.Empty;
            _engineVersion = "unknown";
            _releaseDate = DateTime.MinValue;
            _modifiedDate = DateTime.MinValue;
            _features = new List<QlmLicenseLib.QlmFeatureInfo>();
            _vendorID = "unknown";
            _vendorProductID = string.Empty;
            _activeKeyPair = new QlmKeyPair();
            _productProperties = new QlmLicenseLib.QlmProductProperties();
            _keysManager = new QlmKeysManager();
            _includeInCheckForUpdates = true;
            _includeOnCustomerSite = true;
            _uniqueID = string.Empty;

            _name = product.Name;
            _id = product.ID;
            _majorVersion = product.MajorVersion;
            _minorVersion = product.MinorVersion;
            _encryptionKey = product.EncryptionKey;
            _guid = product.GUID;
            _uniqueID = product.UniqueID;
            _releaseDate = product.ReleaseDate;
            _modifiedDate = product.ModifiedDate;
            _engineVersion = product.EngineVersion;
            _latestVersion = product.LatestVersion;
            _latestVersionNotes = product.LatestVersionNotes;
            _latestVersionUrl = product.LatestVersionUrl;
            // The key strings are assigned into the key objects of the KeysManager created above
            // instead of taking over the source's KeysManager.
            _keysManager.RsaKey.Prk = product.KeysManager.RsaKey.Prk;
            _keysManager.RsaKey.Puk = product.KeysManager.RsaKey.Puk;
            _keysManager.EccKey.Prk = product.KeysManager.EccKey.Prk;
            _keysManager.EccKey.Puk = product.KeysManager.EccKey.Puk;
            _selected = product.Selected;
            _vendorID = product.VendorID;
            _vendorProductID = product.VendorProductID;
            _productData = product.ProductData;
            _productProperties = product.ProductProperties;
            _includeInCheckForUpdates = product._includeInCheckForUpdates;
            _includeOnCustomerSite = product._includeOnCustomerSite;
            _status = product._status;

            _features = new List<QlmLicenseLib.QlmFeatureInfo>();

            foreach (QlmLicenseLib.QlmFeatureInfo allFeature in product.Features)
            {
                QlmLicenseLib.QlmFeatureInfo feature = new QlmLicenseLib.QlmFeatureInfo(allFeature);
                // When deselectFeatures is true, every copied feature starts unselected, giving a
                // product with the same feature catalogue but no choices made; the source's
                // features keep their flags.
                if (deselectFeatures)
                    feature.Selected = false;
                _features.Add(feature);
            }

            // Entries are appended to the lists of this object's own KeysManager, so adding a key
            // to one product's list later does not change the other's list.
            foreach (var previousKey in product.KeysManager.PreviousEccKeys)
                KeysManager.PreviousEccKeys.Add(previousKey);

            foreach (var previousKey in product.KeysManager.PreviousRSAKeys)
                KeysManager.PreviousRSAKeys.Add(previousKey);
        }

        /// <summary>
        /// Treats selectedFeatures as a bitmask and requires every bit of featureID. ID 4 with mask
        /// 6 gives 6 &amp; 4 = 4, so true; ID 4 with mask 3 gives 0, so false. An ID of 0 always
        /// passes.
        /// </summary>
        public bool IsFeatureEnabled(int featureID, int selectedFeatures)
        {
            return (selectedFeatures & featureID) == featureID;
        }

        public void AddFeature(QlmLicenseLib.QlmFeatureInfo feature)
        {
            // Adds to whatever list Features currently holds, with no check for an existing
            // feature with the same set and ID.
            Features.Add(feature);
        }

        // this method returns the selected features given featureSet code
        public QlmLicenseLib.QlmFeatureInfo[] GetSelectedFeatures(int featureSet)
        {
            // Counts the matching features first so the array can be sized exactly, then fills it
            // in list order on a second pass. Both passes must apply the same test, or the array
            // would come out too short or with null slots. When nothing matches, the result is an
            // empty array, not null.
            int count = 0;
            QlmLicenseLib.QlmFeatureInfo[] features;
            int nextIndex;

            foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
            {
                if (feature.Selected && featureSet == feature.Set)
                {
                    count++;
                }
            }

            features = new QlmLicenseLib.QlmFeatureInfo[count];
            nextIndex = 0;

            foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
            {
                if (feature.Selected)
                {
                    if (featureSet != feature.Set)
                    {
                        continue;
                    }

                    features[nextIndex] = feature;
                    nextIndex++;
                }
            }
            return features;
        }

        /// <summary>
        /// Returns the first non-null feature whose set and ID both match, or null when none does;
        /// the ID is compared as a whole value, not bit by bit.
        /// </summary>
        public QlmLicenseLib.QlmFeatureInfo GetFeatureInfo(int featureSet, int featureID)
        {
            QlmLicenseLib.QlmFeatureInfo info = null;

            foreach (QlmLicenseLib.QlmFeatureInfo wrapper in _features)
            {
                if (wrapper != null && wrapper.Set == featureSet)
                {
                    if (featureID != wrapper.Id)
                    {
                        continue;
                    }

                    info = wrapper;
                    break;
                }
            }
            return info;
        }

        /// <summary>
        /// Counts distinct Set values, so features in sets 0, 0 and 2 give 2, and an empty list
        /// gives 0.
        /// </summary>
        public int GetNumFeatureSets()
        {
            Hashtable featureSets = new Hashtable();

            foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
            {
                if (featureSets.Contains(feature.Set) == false)
                {
                    featureSets.Add(feature.Set, feature);
                }
            }

            return featureSets.Count;
        }

        public string GetAllSelectedFeatures()
        {
            return GetAllSelectedFeatures(true);
        }

        /// <summary>
        /// Builds one line per selected feature through BuildFeatureString, in list order. Set 1,
        /// ID 4, name "Pro" gives "1/4/Pro\r\n", or "1/4\r\n" when includeName is false. With no
        /// selected features the result is an empty string.
        /// </summary>
        public string GetAllSelectedFeatures(bool includeName)
        {
            string features = string.Empty;

            foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
            {
                if (feature.Selected)
                {
                    string featureName = string.Empty;

                    if (includeName)
                    {
                        featureName = feature.Name;
                    }

                    features += BuildFeatureString(feature.Set.ToString(), feature.Id.ToString(), featureName);
                }
            }

            return features;
        }

        /// <summary>
        /// Lists every feature whatever its Selected flag, using the same "set/id/name\r\n" lines,
        /// which InitializeFeatures can parse back when the names are non-empty.
        /// </summary>
        public string GetAllFeatures()
        {
            string features = string.Empty;

            foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
            {
                features += BuildFeatureString(feature.Set.ToString(), feature.Id.ToString(), feature.Name);
            }

            return features;
        }

        /// <summary>
        /// Uses the same count-then-fill method as GetSelectedFeatures(int) but across all sets;
        /// the array is rebuilt on every read, costing two scans each time.
        /// </summary>
        public QlmLicenseLib.QlmFeatureInfo[] SelectedFeatures
        {
            get
            {
                int selectedCount = 0;
                QlmLicenseLib.QlmFeatureInfo[] features;
                int nextIndex;

                foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
                {
                    if (feature.Selected)
                    {
                        selectedCount++;
                    }
                }

                features = new QlmLicenseLib.QlmFeatureInfo[selectedCount];
                nextIndex = 0;

                foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
                {
                    if (feature.Selected)
                    {
                        features[nextIndex] = feature;
                        nextIndex++;
                    }
                }

                return features;
            }
        }

        /// <summary>
        /// For each feature in the given set, Selected becomes whether all of its ID bits are in
        /// selectedFeatures, and features in other sets keep their flags. Example: set 1 with IDs
        /// 1, 2 and 4 and mask 5 selects IDs 1 and 4 and clears ID 2.
        /// </summary>
        public void SelectFeatures(int featureSet, int selectedFeatures)
        {
            foreach (QlmLicenseLib.QlmFeatureInfo feature in _features)
            {
                if (feature.Set == featureSet)
                {
                    feature.Selected = IsFeatureEnabled(feature.Id, selectedFeatures);
                }
            }
        }

        // return the features given pairs of the format featureset/featureID,
        // one pair per line (example, featureList equals "1/128\r\n2/64" where
        // "1" and "2" are feature Set IDs and 128 and 64 are feature IDs).
        public string ConvertToFeatureNames(string featureList, string featureSetSeparator)
        {
            string[] entries;
            char[] sep = { '\r', '\n' };
            char[] sep1 = { '/', '|' };
            int i;
            string temp = string.Empty;
            List<QlmLicenseLib.QlmFeatureInfo> featureList1;

            // Blank lines are dropped by RemoveEmptyEntries; a null featureList throws
            // NullReferenceException at Trim.
            entries = featureList.Trim().Split(sep, StringSplitOptions.RemoveEmptyEntries);

            for (i = 0; i < entries.Length; i++)
            {
                int set;
                int id;
                // Each entry is split on '/' or '|', so "1|128" reads like "1/128". A non-number
                // throws FormatException and a one-part entry throws IndexOutOfRangeException;
                // neither is caught here, so one bad line aborts the whole conversion.
                string[] entry = entries[i].Split(sep1, StringSplitOptions.RemoveEmptyEntries);

                set = Convert.ToInt32(entry[0]);
                id = Convert.ToInt32(entry[1]);

                // When FindFeaturesInfo returns null, the pair is skipped and adds no separator.
                featureList1 = QlmLicenseLib.QlmFeatureInfo.FindFeaturesInfo(_features, set, id);
                if (featureList1 != null)
                {
                    temp += FeaturesString(featureList1);

                    temp += featureSetSeparator;
                }
            }

            // discard any trailing featureSetSeparators
            while (string.IsNullOrEmpty(featureSetSeparator) == false && temp.EndsWith(featureSetSeparator, StringComparison.Ordinal))
            {
                // Removes one separator per pass, so with ", " the text "Pro, Lite, " becomes
                // "Pro, Lite". The loop guard on an empty separator matters because every string
                // ends with "" and removing zero characters would never end the loop.
                temp = temp.Remove(temp.Length - featureSetSeparator.Length);
            }

            return temp;
        }

        /// <summary>
        /// Joins the Name of each feature in fiList in order; a single feature gives just its name,
        /// and an empty list gives an empty string.
        /// </summary>
        private string FeaturesString(List<QlmLicenseLib.QlmFeatureInfo> fiList)
        {
            string retVal = string.Empty;

            foreach (var fi in fiList)
            {
                if (string.IsNullOrEmpty(retVal) == false)
                {
                    retVal += "[";
                }

                retVal += fi.Name;
            }

            return retVal;
        }

        /// <summary>
        /// Loads this product's ID, name, version, encryption key, GUID and ECC key pair into the
        /// license, then has it read licenseKey for computerID. errorMessage and status are
        /// overwritten with the license's results in every case. Only when none of the five
        /// CompareFlag checks matches are the features' Selected flags refreshed from the license
        /// and true returned; otherwise the features keep their old flags and false is returned.
        /// </summary>
        public bool ValidateLicense(QlmLicenseLib.QlmLicense license, string licenseKey, string computerID, ref string errorMessage, out QlmLicenseLib.ELicenseStatus status)
        {
            bool continuation = false;

            errorMessage = string.Empty;
            // These assignments come before GetLicenseDetails so that the license holds this
            // product's values when it reads the key.
            license.DefineProduct(ID, Name, MajorVersion, MinorVersion, EncryptionKey, GUID);
            license.PublicKey = PublicKey;
            license.PrivateKey = PrivateKey;
            errorMessage = license.GetLicenseDetails(licenseKey, computerID);
            status = license.GetStatus();

            if (!IsUtils.IsMiscPT.CompareFlag((int)status, 8) &&
                !IsUtils.IsMiscPT.CompareFlag((int)status, 705) &&
                !IsUtils.IsMiscPT.CompareFlag((int)status, 29) &&
                !IsUtils.IsMiscPT.CompareFlag((int)status, 1119) &&
                !IsUtils.IsMiscPT.CompareFlag((int)status, 144))
            {
                InitializeSelectedFeatures(license);
                continuation = true;
            }

            return continuation;
        }

        // remove trailing semi-colon as it is not required.
        public static string ConstructSimpleProductString(string productName, int productID, int majorVersion, int minorVersion)
        {
            // A non-empty name wins over the ID: ("", 5, 1, 0) gives "ID:5ver:1.0", while ("App",
            // 5, 1, 0) gives "name:Appver:1.0", with no separator before "ver".
            if (string.IsNullOrEmpty(productName) == true)
            {
                return string.Format("ID:{0}ver:{1}.{2}", productID, majorVersion, minorVersion);
            }
            else
            {
                return string.Format("name:{0}ver:{1}.{2}", productName, majorVersion, minorVersion);
            }
        }

        /// <summary>
        /// Looks the product up through the application's product manager and turns a "set/id" list
        /// into feature names with ConvertToFeatureNames. Every failure is logged and yields an
        /// empty string: a -1 in any of the three numbers, an unknown product or a parse error in
        /// features. Callers therefore cannot tell "no features" from an error.
        /// </summary>
        public static string GetEnabledFeatures(int productID, int majorVersion, int minorVersion, string features, string featureSetSeparator)
        {
            QlmProduct product = null;
            string temp = string.Empty;

            try
            {
                if (productID != -1 && majorVersion != -1 && minorVersion != -1)
                {
                    product = QlmApp.productMgr.FindProduct(productID, majorVersion, minorVersion);

                    if (product != null)
                    {
                        temp = product.ConvertToFeatureNames(features, featureSetSeparator);
                    }
                    else
                    {
                        // This is an error, but the upstream invokers do not do anything if the funciton returns an empty string.
                        IsUtils.IsApp.WriteError(string.Format("Could not find product with ID: {0}:v{1}.{2}", productID, majorVersion, minorVersion), 10, "153342");
                    }
                }
                else
                {
                    IsUtils.IsApp.WriteError(string.Format("Invalid product ID specified: {0}:{1}:{2}", productID, majorVersion, minorVersion), 15, "153342");
                }
            }
            catch (Exception ex)
            {
                // Also catches the FormatException and IndexOutOfRangeException that
                // ConvertToFeatureNames lets through.
                IsUtils.IsApp.WriteException(ex, 5, "153342");
            }

            return temp;
        }

        // Properties
        public string Name
        {
            get
            {
                return _name;
            }
            // Trims surrounding whitespace and turns null into an empty string, so Name never
            // returns null once set. The other string setters below follow the same rule, except
            // UniqueID.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _name = value.Trim();
                }
                else
                {
                    _name = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gives the same text as ToString but reads through the properties.
        /// </summary>
        public string FullName
        {
            get
            {
                return string.Format("{0}:v{1}.{2}", Name, MajorVersion, MinorVersion);
            }
        }

        public string FullVersion
        {
            get
            {
                // Version 3.0 gives "v3.0".
                return string.Format("v{0}.{1}", MajorVersion, MinorVersion);
            }
        }

        /// <summary>
        /// The default and parameterless constructors leave this at -1 until it is assigned.
        /// </summary>
        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public int MajorVersion
        {
            get
            {
                return _majorVersion;
            }
            set
            {
                _majorVersion = value;
            }
        }

        public int MinorVersion
        {
            get
            {
                return _minorVersion;
            }
            set
            {
                _minorVersion = value;
            }
        }

        public string EncryptionKey
        {
            get
            {
                return _encryptionKey;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _encryptionKey = value.Trim();
                }
                else
                {
                    _encryptionKey = string.Empty;
                }
            }
        }

        public string EngineVersion
        {
            get
            {
                return _engineVersion;
            }
            // Assigning null or an empty string stores an empty string, not the "unknown" default
            // set by the constructors.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _engineVersion = value.Trim();
                }
                else
                {
                    _engineVersion = string.Empty;
                }
            }
        }

        public string GUID
        {
            get
            {
                return _guid;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _guid = value.Trim();
                }
                else
                {
                    _guid = string.Empty;
                }
            }
        }

        public string LatestVersion
        {
            get
            {
                return _latestVersion;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _latestVersion = value.Trim();
                }
                else
                {
                    _latestVersion = string.Empty;
                }
            }
        }

        public string LatestVersionUrl
        {
            get
            {
                return _latestVersionUrl;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _latestVersionUrl = value.Trim();
                }
                else
                {
                    _latestVersionUrl = string.Empty;
                }
            }
        }

        public string LatestVersionNotes
        {
            get
            {
                return _latestVersionNotes;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _latestVersionNotes = value.Trim();
                }
                else
                {
                    _latestVersionNotes = string.Empty;
                }
            }
        }

        public string ProductData
        {
            get
            {
                return _productData;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _productData = value.Trim();
                }
                else
                {
                    _productData = string.Empty;
                }
            }
        }

        public QlmLicenseLib.QlmProductProperties ProductProperties
        {
            get
            {
                return _productProperties;
            }
            set
            {
                _productProperties = value;
            }
        }

        /// <summary>
        /// The getter hands out the live list, so callers' changes alter this product directly. The
        /// setter accepts null, after which most feature methods throw, while
        /// InitializeSelectedFeatures skips its work.
        /// </summary>
        public List<QlmLicenseLib.QlmFeatureInfo> Features
        {
            get
            {
                return _features;
            }
            set
            {
                _features = value;
            }
        }

        public DateTime ReleaseDate
        {
            get
            {
                return _releaseDate;
            }
            set
            {
                _releaseDate = value;
            }
        }

        public DateTime ModifiedDate
        {
            get
            {
                return _modifiedDate;
            }
            set
            {
                _modifiedDate = value;
            }
        }

        /// <summary>
        /// Reads and writes the ECC key pair inside KeysManager; ValidateLicense passes this pair
        /// to the license.
        /// </summary>
        public string PrivateKey
        {
            get
            {
                return KeysManager.EccKey.Prk;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    KeysManager.EccKey.Prk = value.Trim();
                }
                else
                {
                    KeysManager.EccKey.Prk = string.Empty;
                }
            }
        }

        public string PublicKey
        {
            get
            {
                return KeysManager.EccKey.Puk;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    KeysManager.EccKey.Puk = value.Trim();
                }
                else
                {
                    KeysManager.EccKey.Puk = string.Empty;
                }
            }
        }

        public string VendorID
        {
            get
            {
                return _vendorID;
            }
            // As with EngineVersion, an empty assignment replaces the "unknown" default with an
            // empty string.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _vendorID = value.Trim();
                }
                else
                {
                    _vendorID = string.Empty;
                }
            }
        }

        public string VendorProductID
        {
            get
            {
                return _vendorProductID;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _vendorProductID = value.Trim();
                }
                else
                {
                    _vendorProductID = string.Empty;
                }
            }
        }

        /// <summary>
        /// Stored in KeysManager's RSA key, separate from the ECC pair behind PrivateKey and
        /// PublicKey.
        /// </summary>
        public string MobilePrivateKey
        {
            get
            {
                return KeysManager.RsaKey.Prk;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    KeysManager.RsaKey.Prk = value.Trim();
                }
                else
                {
                    KeysManager.RsaKey.Prk = string.Empty;
                }
            }
        }

        public string MobilePublicKey
        {
            get
            {
                return KeysManager.RsaKey.Puk;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    KeysManager.RsaKey.Puk = value.Trim();
                }
                else
                {
                    KeysManager.RsaKey.Puk = string.Empty;
                }
            }
        }

        public bool IncludeInCheckForUpdates
        {
            get
            {
                return _includeInCheckForUpdates;
            }
            set
            {
                _includeInCheckForUpdates = value;
            }
        }

        public bool IncludeOnCustomerSite
        {
            get
            {
                return _includeOnCustomerSite;
            }
            set
            {
                _includeOnCustomerSite = value;
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
            }
        }

        public string UniqueID
        {
            get
            {
                return _uniqueID;
            }
            // Stored exactly as given, with no trimming or null replacement, and ProductsEqual
            // compares it exactly.
            set
            {
                _uniqueID = value;
            }
        }

        public EProductStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Exposes KeysManager's list of earlier ECC key pairs; assigning replaces that list inside
        /// the manager.
        /// </summary>
        public List<QlmKeyPair> PreviousEncryptionKeys
        {
            get
            {
                return KeysManager.PreviousEccKeys;
            }
            set
            {
                KeysManager.PreviousEccKeys = value;
            }
        }

        /// <summary>
        /// Same as PreviousEncryptionKeys, but for the RSA key pairs.
        /// </summary>
        public List<QlmKeyPair> PreviousMEncryptionKeys
        {
            get
            {
                return KeysManager.PreviousRSAKeys;
            }
            set
            {
                KeysManager.PreviousRSAKeys = value;
            }
        }

        /// <summary>
        /// Backs the four key properties and both previous-key lists, so assigning a new manager
        /// swaps them all at once, and assigning null makes them throw.
        /// </summary>
        public QlmKeysManager KeysManager
        {
            get
            {
                return _keysManager;
            }
            set
            {
                _keysManager = value;
            }
        }

        /// <summary>
        /// Kept apart from KeysManager, and the copying constructor does not carry it over.
        /// </summary>
        public QlmKeyPair ActiveKeyPair
        {
            get
            {
                return _activeKeyPair;
            }
            set
            {
                _activeKeyPair = value;
            }
        }

        /// <summary>
        /// Parses "set/id" lines into four per-set bitmasks, OR-ing IDs that share a set, so
        /// "1/4\n1/2\n3/8" gives [0, 6, 0, 8]. An entry that is not numeric, has only one part or
        /// names a set outside 0 to 3 throws inside the try and is skipped silently. A null or
        /// empty list gives all zeros.
        /// </summary>
        public static int[] GetSelectedFeatures(string featureList)
        {
            int[] retVal = new int[4];
            char[] sep = { '\r', '\n' };
            char[] sep1 = { '/', '|' };

            if (!string.IsNullOrEmpty(featureList))
            {
                string[] entries = featureList.Split(sep, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < entries.Length; i++)
                {
                    string entry = entries[i];

                    try
                    {
                        string[] pair = entry.Split(sep1, StringSplitOptions.RemoveEmptyEntries);
                        int set = Convert.ToInt32(pair[0]);
                        int id = Convert.ToInt32(pair[1]);
                        retVal[set] |= id;
                    }

                    catch
                    {
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// ("1", "4", "Pro") gives "1/4/Pro\r\n" and ("1", "4", "") gives "1/4\r\n"; every result
        /// ends with a line break, so concatenated results form one entry per line.
        /// </summary>
        public static string BuildFeatureString(string featureSet, string featureID, string featureName)
        {
            string retVal = featureSet + "/" + featureID;

            if (string.IsNullOrEmpty(featureName) == false)
            {
                retVal = retVal + "/" + featureName + "\r\n";
            }
            else
            {
                retVal += "\r\n";
            }
            return retVal;
        }

        /// <summary>
        /// Rebuilds _features from text, one unselected feature per line. A null list leaves the
        /// current features untouched, while an empty string clears them. Lines that fail to parse
        /// are logged and skipped, so the remaining lines still load.
        /// </summary>
        public void InitializeFeatures(string featureList)
        {
            char[] sep = { '\r', '\n' };
            char[] sep1 = { '/' };

            if (featureList != null)
            {
                string[] entries;

                featureList = featureList.Trim();
                entries = featureList.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                _features = new List<QlmLicenseLib.QlmFeatureInfo>();

                for (int i = 0; i < entries.Length; i++)
                {
                    string entry = entries[i];

                    try
                    {
                        string[] features;
                        entry = entry.Trim();
                        if (entry.Length > 0)
                        {
                            // The split keeps empty parts and only the first three parts are read,
                            // so a name containing '/' is cut at its first slash, and a one-part
                            // line such as "16" throws on features[1] and is logged.
                            features = entry.Split(sep1);

                            QlmLicenseLib.QlmFeatureInfo feature = new QlmLicenseLib.QlmFeatureInfo();

                            // feature format may be:
                            //    featureID/featureName
                            //   or featuresetID/featureID/featureName

                            if (features.Length == 2)
                            {
                                // Example: "16/Export" gives set 0, ID 16, name "Export".
                                feature.Set = 0;
                                feature.Id = Convert.ToInt32(features[0]);
                                feature.Name = features[1];
                            }
                            else
                            {
                                // Example: "2/16/Export" gives set 2, ID 16, name "Export".
                                feature.Set = Convert.ToInt32(features[0]);
                                feature.Id = Convert.ToInt32(features[1]);
                                feature.Name = features[2];
                            }

                            feature.Selected = false;
                            _features.Add(feature);
                        }
                    }
                    catch (Exception ex)
                    {
                        IsUtils.IsApp.WriteException(ex, "Feature initialization, featureList", 5, "150621");
                    }
                }
            }
        }

        // check every bit
        public void InitializeSelectedFeatures(QlmLicenseLib.QlmLicense license)
        {
            // Sets every feature's flag both on and off, so selections made earlier with
            // SelectFeatures are replaced by what the license reports.
            if (_features != null)
            {
                foreach (QlmLicenseLib.QlmFeatureInfo featureInfo in _features)
                {
                    if (license.IsFeatureEnabledEx(featureInfo.Set, featureInfo.Id))
                    {
                        featureInfo.Selected = true;
                    }
                    else
                    {
                        featureInfo.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the static GetSelectedFeatures(string): selected features are OR-ed into
        /// per-set masks and written as "set/mask" lines. Example: selected set 0 IDs 1 and 2 plus
        /// set 2 ID 8 give "0/3\n2/8". Sets whose mask is 0 are left out, features with a set
        /// outside 0 to 3 are ignored, and nothing selected gives an empty string.
        /// </summary>
        public static string GetSelectedFeaturesBitmaskString(BindingList<QlmLicenseLib.QlmFeatureInfo> featuresInfo)
        {
            int[] features = new int[4];

            foreach (QlmLicenseLib.QlmFeatureInfo feature in featuresInfo)
            {
                if (feature.Selected && feature.Set >= 0 && feature.Set < 4)
                {
                    features[feature.Set] |= feature.Id;
                }
            }

            StringBuilder result = new StringBuilder();

            for (int i = 0; i < 4; i++)
            {
                // ignore if not selected
                if (features[i] != 0)
                {
                    // The line break goes only between entries, so the string has none at its
                    // start or end.
                    if (result.Length > 0)
                        result.Append('\n');

                    result.Append($"{i}/{features[i]}");
                }
            }
            return result.ToString();
        }

        // these need not have the exact same values as the multi-key SDK.
        public enum EProductStatus
        {
            Valid = 0,
            Deleted = 1,
            DeletedUploaded = 2
        }

        public enum FeatureMatchOptions
        {
            [Description("MatchOne: Match at least one selected feature")] MatchOne,
            [Description("MatchAll: Match all selected features ")] MatchAll,        // Match exact
            [Description("MatchAllExclusive: Match selected features exclusively")] MatchAllExclusive // match features exactly wth no extra ones set
        }

        public enum MergeResultsOptions
        {
            [Description("Union: Include all records")] Union,
            [Description("Intersect: Include records that intersect")] Intersect    // Mattch property and Match exact
        }

        public enum ProductPropertyMatchOptions
        {
            [Description("MatchOne: Match at least one selected product property")] MatchOne,
            [Description("MatchAll: Match all selected product properties ")] MatchAll        // Match exact
        }

        private const string ClassName = "QlmProduct";
        public const int MAX_FEATURES = 8;
        /// <summary>
        /// The per-set arrays in GetSelectedFeatures(string) and GetSelectedFeaturesBitmaskString
        /// are sized with a literal 4, the same value as this constant.
        /// </summary>
        public const int MAX_FEATURE_SET = 4;
        private string _name;
        private int _id;
        private int _majorVersion;
        private int _minorVersion;
        private string _encryptionKey;
        private string _guid;

        private string _engineVersion; // engine version
        private DateTime _releaseDate;
        private DateTime _modifiedDate;
        /// <summary>
        /// Non-null after any constructor; it becomes null only if Features is assigned null.
        /// </summary>
        private List<QlmLicenseLib.QlmFeatureInfo> _features;

        // vendor id
        private string _vendorID;
        private string _vendorProductID;
        private string _latestVersion;
        private string _latestVersionUrl;
        private string _latestVersionNotes;
        private QlmKeyPair _activeKeyPair;
        private string _productData;
        private QlmLicenseLib.QlmProductProperties _productProperties;
        private QlmKeysManager _keysManager;
        private bool _selected;   // don't save to database; this is a field used by pcode generator (only).
        private bool _includeInCheckForUpdates;
        private bool _includeOnCustomerSite;
        private string _uniqueID;
        /// <summary>
        /// Starts as Valid (0) except in the copying constructor, which takes the source's value.
        /// </summary>
        private EProductStatus _status;
    }
}
