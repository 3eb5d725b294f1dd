/*
 * Models one licensed product version for the license server: its identity (name, ID, major and
 * minor version, unique ID), its update and vendor fields, its signing keys held in a keys
 * manager, and a list of features, each tagged with a feature set number and an ID used as a bit
 * in that set's mask. Feature text moves through the class in two forms: a named list such as
 * "1:4:Pro;" that InitializeFeatures turns into feature objects, and a mask list such as "0:5;1:2"
 * that GetSelectedFeatures, ConvertToFeatureNames and GetSelectedFeaturesBitmaskString parse or
 * produce. The features' Selected flags are the shared state: SelectFeatures and
 * InitializeSelectedFeatures set them, and the selected-feature getters and string builders read
 * them. Products order by name and then version, and count as equal by ID, version and unique ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Linq;
using System.Runtime.CompilerServices;

using QlmLicenseLib;

using QLicenseLib;

namespace QlmServerUtils
{
    // PRODUCT CLASS
    // =================================================================================================
	public partial class QlmProduct : IComparable
	{
        private const string THIS_FILE = "QlmProduct";
		public const int MAX_FEATURES = 8;
		/// <summary>
		/// The static mask helpers below size their per-set arrays with a literal 4, the same value
		/// as MAX_FEATURE_SET.
		/// </summary>
		public const int MAX_FEATURE_SET = 4;
        /// <summary>
        /// Explicit numbers fix each status's integer value regardless of the order the members are
        /// declared in.
        /// </summary>
        public enum EProductStatus
        {
            Valid = 0,
            Deleted = 1,
            DeletedUploaded = 2
        }
        public enum MergeResultsOptions
        {
            [Description("Union: Include all records")] Union,
            [Description("Intersect: Include records that intersect")] Intersect
        }
        /// <summary>
        /// The Description text on each option is display text that can be read back through the
        /// ComponentModel attribute.
        /// </summary>
        public enum FeatureMatchOptions
        {
            [Description("MatchOne: Match at least one selected feature")]
            MatchOne,
            [Description("MatchAll: Match all selected features ")]
            MatchAll,
            [Description("MatchAllExclusive: Match selected features exclusively")]
            MatchAllExclusive
        }
        public enum ProductPropertyMatchOptions
        {
            [Description("MatchOne: Match at least one selected product property")]
            MatchOne,
            [Description("MatchAll: Match all selected product properties ")]
            MatchAll
        }
        /// <summary>
        /// Orders by the ToString text "Name Major.Minor", so versions compare as text: "App 10.0"
        /// sorts before "App 9.0" because '1' comes before '9'.
        /// </summary>
        public int CompareTo_Old(object other)
        {
            return Comparer.Default.Compare(this.ToString(), other.ToString());
        }

        /// <summary>
        /// Orders by Name first, then by a Version built from major and minor, so App 9.0 now comes
        /// before App 10.0. If other is not a QlmProduct, is null (its Name throws), or has a
        /// negative version part that the Version constructor rejects, the exception is logged and
        /// 0 is returned, since either the name comparison never ran or it had already returned 0.
        /// </summary>
        public int CompareTo(object other)
        {
            int result = 0;
            try
            {
                QlmProduct product = (QlmProduct)other;
                // Comparer.Default compares strings with the current culture's rules, so the order
                // of names can differ between cultures.
                result = Comparer.Default.Compare(Name, product.Name);
                if (result == 0)
                {
                    try
                    {
                        Version thisVersion = new Version(MajorVersion, MinorVersion);
                        Version otherVersion = new Version(product.MajorVersion, product.MinorVersion);
                        result = thisVersion.CompareTo(otherVersion);
                    }
                    catch (Exception e)
                    {
                        DebugLogger.LogWarning(e.Message, 25, "FundamentalsTypes/Initializations/All_MAM");
                    }

                }
            }
            catch (Exception e)
            {
                DebugLogger.LogWarning(e.Message, 30, "FundamentalsTypes/Initializations/All_MAM");

            }
            return result;
        }
		private string productName = string.Empty;
		/// <summary>
		/// -1 is the unset ID; GetEnabledFeatures treats -1 as unusable.
		/// </summary>
		private int productID = -1;
		private int majorVersion = 0;
		private int minorVersion = 0;
		/// <summary>
		/// These four fields have no initializer and read as null until their trimming setters run,
		/// unlike the other string fields, which start empty.
		/// </summary>
		private string latestVersion;
		private string latestVersionUrl;
		private string latestVersionNotes;
		private string productData;
		private string encryptionKey = string.Empty;
		private string productGUID = string.Empty;
		private string engineVersion = "5.0";
		private List<QlmFeatureInfo> productFeatures = new List<QlmFeatureInfo>();
		private DateTime releaseDate = DateTime.MinValue;
		private DateTime modifiedTime = DateTime.MinValue;
		private string vendorID = "IxraRix";
		private string vendorProductID = string.Empty;
		/// <summary>
		/// The active key pair lives in its own field, apart from the server and mobile pairs
		/// inside keysManager.
		/// </summary>
		private QlmKeyPair activeKeys = new QlmKeyPair();	
        /// <summary>
        /// PrivateKey, PublicKey, the two Mobile key properties and both previous-key list
        /// properties all read and write through this manager, so replacing it through KeysManager
        /// changes what all of them return.
        /// </summary>
        private QlmKeysManager keysManager = new QlmKeysManager();
        private bool includeInCheckForUpdates = true;
        private bool includeOnCustomerSite = true;
		private bool selected = false;
        private string uniqueID = string.Empty;
        private EProductStatus status = EProductStatus.Valid;
		/// <summary>
		/// Constructor: Empty
		/// </summary>	
		public QlmProduct()
		{

		}
        // operations
        /// <summary>
        /// Lefthand Equal operator overload
        /// </summary>
        public static bool operator ==(QlmProduct lhs, QlmProduct rhs)
        {
            // Equality is by value as decided by IsEqual, not by reference. Because == is
            // overloaded, IsEqual casts to object for its null tests; a plain a == null there
            // would call this operator again and recurse.
            return IsEqual(lhs, rhs);
        }
        /// <summary>
        /// CloneFeatures
        /// </summary>
        public List<QlmFeatureInfo> CloneFeatures()
        {
            // Fills a new list, presized to the feature count, with a new QlmFeatureInfo made from
            // each feature, so adding to or removing from the returned list leaves Features
            // untouched.
            List<QlmFeatureInfo> tempInfoes = new List<QlmFeatureInfo>(Features.Count);
            foreach (QlmFeatureInfo info in Features)
            {
                // create a new feature info object and initialize
                QlmFeatureInfo temp = new QlmFeatureInfo(info);
                // add the new feature info
                tempInfoes.Add(temp);
            }
            // return the list of features
            return tempInfoes;
        }

        /// <summary>
        /// RightHand Not Equal operator overload
        /// </summary>
        public static bool operator !=(QlmProduct lhs, QlmProduct rhs) => !IsEqual(lhs, rhs);
        /// <summary>
        /// IsEqual
        /// </summary>
        private static bool IsEqual(QlmProduct a, QlmProduct b)
        {
            // check if a is null
            if ((object)a == null)
            {
                // return true if both are null
                return ((object)b == null);
            }

            // check for null 
            if ((object)b == null)
            {
                // return true if both are null
                return ((object)a == null);
            }

            // compare products
            if (a.ID == b.ID)
            {
                // Products with the same ID match only if both version parts and the unique ID
                // also match; Name and all other fields are ignored, so ID 7 v2.1 named A and ID 7
                // v2.1 named B with equivalent unique IDs are equal.
                if (a.MajorVersion != b.MajorVersion)
                    return false;
                if (a.MinorVersion != b.MinorVersion)
                    return false;
                if (!StringCompare.IsEquivalent(a.UniqueID, b.UniqueID))
                    return false;
                else
                    return true;
            }
            // Different IDs are never equal, whatever the versions.
            return false;
        }

		/// <summary>
		/// Overriden version of the ToString class.
		/// </summary>
		public override string ToString()
		{
			// Built from the raw fields, e.g. "Widget 2.1".
			return string.Format("{0} {1}.{2}", productName, majorVersion, minorVersion);
		}
        public string UniqueName()
        {
            // Uses the ID instead of the name: ID 12 at version 2.1 gives "12-2.1".
            return string.Format("{0}-{1}.{2}", ID, majorVersion, minorVersion);
        }
		/// <summary>
		/// Constructor: Initialization
		/// </summary>
		public QlmProduct(string name, int productID, int majorVersion, int minorVersion, string encryptionKey, string guid, string featureList, DateTime releaseDate,
            DateTime modifiedDate, string uniqueID)
        {
            // Assigns the backing fields directly, so unlike the property setters nothing is
            // trimmed and a null name or key is stored as null.
            productName = name;
			this.productID = productID;
			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;
			this.encryptionKey = encryptionKey;
			this.productGUID = guid;
            this.releaseDate = releaseDate;
            this.modifiedTime = modifiedDate;
			// InitializeFeatures replaces the feature list with one parsed from featureList, every
			// feature deselected; a null featureList throws from its Trim call.
			this.InitializeFeatures(featureList);
            this.uniqueID = uniqueID;
		}
	    
		/// <summary>
		/// Constructor: Initialization
		/// </summary>
		public QlmProduct(QlmProduct product, bool deselectFeatures)
		{
            // Fields are copied through the property setters, so strings are trimmed and nulls
            // become empty in the copy.
            Name = product.Name;
			this.ID = product.ID;
			this.MajorVersion = product.MajorVersion;
			this.MinorVersion = product.MinorVersion;
			this.EncryptionKey = product.EncryptionKey;
			this.GUID = product.GUID;
            this.UniqueID = product.UniqueID;
			this.EngineVersion = product.EngineVersion;
            this.ReleaseDate = product.ReleaseDate;
            this.ModifiedDate = product.ModifiedDate;
            LatestVersion = product.LatestVersion;
            LatestVersionUrl = product.LatestVersionUrl;
            LatestVersionNotes = product.LatestVersionNotes;
            this.ProductProperties = product.ProductProperties;
            this.IncludeInCheckForUpdates = product.IncludeInCheckForUpdates;
            this.IncludeOnCustomerSite = product.IncludeOnCustomerSite;
            this.Status = product.Status;
            this.Selected = product.Selected;
			this.VendorID = product.VendorID;
			this.VendorProductID = product.VendorProductID;
			this.ProductData = product.ProductData;

            // The copy gets its own list filled with new QlmFeatureInfo objects built from the
            // source's features; with deselectFeatures each is then marked unselected, otherwise
            // it keeps the Selected value it was built with.
            this.productFeatures = new List<QlmFeatureInfo>();
            // store a copy of the feature list
			foreach (QlmFeatureInfo info in product.Features)
			{
                QlmFeatureInfo copy = new QlmFeatureInfo(info);
                // decide whether to select new feature
                if (deselectFeatures)
                    copy.Selected = false;   // deselect

				this.productFeatures.Add(copy);
            }
            // copy keys manager
            this.PrivateKey = product.PrivateKey;
            // Like PrivateKey, these write into the keys manager this object created for itself
            // rather than taking over the source's manager.
            this.PublicKey = product.PublicKey;
            this.MobilePrivateKey = product.MobilePrivateKey;
            this.MobilePublicKey = product.MobilePublicKey;
            // encryption keys
            foreach (QlmKeyPair keyPair in product.PreviousEncryptionKeys)
            {
                // Appends each of the source's previous key pairs to this object's own manager
                // lists rather than assigning the source's list objects.
                this.PreviousEncryptionKeys.Add(keyPair);
            }
            foreach (QlmKeyPair keyPair in product.PreviousMEncryptionKeys)
            {
                this.PreviousMEncryptionKeys.Add(keyPair);
            }
        }
        /// <summary>
        /// True only when every bit of featureID is set in selectedFeatures: with mask 5 (binary
        /// 101), ID 4 is enabled and ID 2 is not. An ID of 0 always counts as enabled, and an ID
        /// with several bits needs all of them.
        /// </summary>
        public bool IsFeatureEnabled(int featureID, int selectedFeatures)
        {
            return ((selectedFeatures & featureID) == featureID);
        }
        /// <summary>
        /// AddFeature
        /// </summary>
        public void AddFeature(QlmFeatureInfo feature)
        {
            // Appends without looking for an existing feature with the same set and ID, so a
            // duplicate stays and appears twice in the selected-feature arrays.
            this.productFeatures.Add(feature);
        }
        /// <summary>
        /// GetSelectedFeatures
        /// </summary>
        public QlmFeatureInfo[] GetSelectedFeatures(int featureSet)
        {
            // Two passes: the first counts the selected features in the set to size the array
            // exactly, and the second fills it in list order. Both must apply the same test, or
            // the fill would overrun or leave null slots. With (set 0, ID 1, selected), (set 1, ID
            // 2, selected) and (set 0, ID 4, unselected), featureSet 0 yields a one-element array.
            int selected = 0;
            foreach (QlmFeatureInfo info in productFeatures)
            {
                if (info.Selected == true && info.FeatureSet == featureSet)
                {
                    selected++;
                }
            }
            QlmFeatureInfo[] list = new QlmFeatureInfo[selected];
            int n = 0;
            foreach (QlmFeatureInfo info in productFeatures)
            {
                if (info.Selected == true)
                {
                    // check feature set
                    if (featureSet != info.FeatureSet)
                        // continue
                        continue;
                    // store new QlmFeatureInfo
                    list[n] = info;
                    // increment n
                    n ++;
                }
            }
            return list;
        }
        // return the feature info value associated with featureID
        /// <summary>
        /// GetFeatureInfo
        /// </summary>
        public QlmFeatureInfo GetFeatureInfo(int featureSet, int featureID)
        {
            // Linear search returning the first feature whose set and ID both match, skipping null
            // entries; null comes back when nothing matches, so callers must check.
            QlmFeatureInfo info = null;
            foreach (QlmFeatureInfo feature in productFeatures)
            {
                if (feature != null)
                {
                    if (feature.FeatureSet == featureSet)
                    {
                        // check ID
                        if (featureID == feature.FeatureID)
                        {
                            // store feature
                            info = feature;
                            break;
                        }
                    }
                }
            }
            // return the feature
            return info;
        }
        /// <summary>
        /// GetNumFeatureSets
        /// </summary>
        public int GetNumFeatureSets()
        {
            // Counts distinct FeatureSet values by using them as hashtable keys: features in sets
            // 0, 0 and 2 give 2, and an empty list gives 0. Sets need not be contiguous, so the
            // count is not the highest set number plus one.
            Hashtable table = new Hashtable();
            foreach (QlmFeatureInfo feature in productFeatures)
            {
                if ((false == table.ContainsKey(feature.FeatureSet)))
                {
                    table[feature.FeatureSet] = feature;
                }
            }
            return table.Keys.Count;
        }
        /// <summary>
        /// GetAllSelectedFeatures
        /// </summary>
        public string GetAllSelectedFeatures()
        {
            // Defaults to including each feature's name.
            return GetAllSelectedFeatures(true);
        }
        /// <summary>
        /// GetAllSelectedFeatures
        /// </summary>
        public string GetAllSelectedFeatures(bool includeName)
        {
            // Concatenates the set, the ID and optionally the name of each selected feature with
            // no separators anywhere: set 0 ID 4 named Pro and set 1 ID 2 named Lite give
            // "04Pro12Lite", or "0412" without names. An empty list or no selection gives an empty
            // string.
            string list = string.Empty;
            foreach (QlmFeatureInfo info in productFeatures)
            {
                if (info.Selected == true)
                {
                    string name = string.Empty;
                    if (includeName == true)
                        name = info.Name;
                    list += string.Format("{0}{1}{2}", info.FeatureSet.ToString(), info.FeatureID.ToString(), name);
                }
            }
            return list;
        }
        /// <summary>
        /// GetAllFeatures
        /// </summary>
        public string GetAllFeatures()
        {
            // Same layout as GetAllSelectedFeatures, but it covers every feature regardless of
            // selection and always includes names.
            string list = string.Empty;
            foreach (QlmFeatureInfo info in productFeatures)
            {
                list += string.Format("{0}{1}{2}", info.FeatureSet.ToString(), info.FeatureID.ToString(), info.Name);
            }
            return list;
        }
        public QlmFeatureInfo[] SelectedFeatures
        {
            get
            {
                // Same count-then-fill as GetSelectedFeatures(int) but across all feature sets.
                // Each call builds a fresh array holding this product's own feature objects, so
                // setting Selected on an element changes the product.
                int selected = 0;
                foreach (QlmFeatureInfo info in productFeatures)
                {
                    if (info.Selected == true)
                    {
                        selected++;
                    }
                }
                QlmFeatureInfo[] list = new QlmFeatureInfo[selected];
                int n = 0;
                foreach (QlmFeatureInfo info in productFeatures)
                {
                    if (info.Selected == true)
                    {
                        list[n] = info;
                        n++;
                    }
                }
                return list;
            }
        }
        // Select/Deselect feature according to selectedFeatures
        /// <summary>
        /// SelectFeatures
        /// </summary>
        public void SelectFeatures(int featureSet, int selectedFeatures)
        {
            // Only features in featureSet change, each becoming selected exactly when
            // IsFeatureEnabled finds its ID's bits in the mask: SelectFeatures(1, 6) selects IDs 2
            // and 4 in set 1, deselects ID 1 there, and leaves set 0 alone.
            foreach (QlmFeatureInfo info in this.productFeatures)
            {
                if (info.FeatureSet == featureSet)
                {
                    info.Selected = IsFeatureEnabled(info.FeatureID, selectedFeatures);
                }
            }
        }
        /// <summary>
        /// GetFeaturesNames
        /// </summary>
        private string GetFeaturesNames(List<QlmFeatureInfo> features)
        {
            // Joins names with ", ", e.g. "A, B". The comma is added only once result is
            // non-empty, so an empty first name produces no leading comma.
            string result = string.Empty;

            foreach (QlmFeatureInfo info in features)
            {
                if (string.IsNullOrEmpty(result) == false)
                    result += ", ";

                result += info.Name;
            }
            return result;
        }

        /// <summary>
        /// ConvertToFeatureNames
        /// </summary>
        public string ConvertToFeatureNames(string featureList, string featureSetSeparator)
        {
            // Turns a mask list into feature names. Entries are split on ',' or ';', and each
            // entry is split on ':' or '|' into a set number and a mask, so "0:5;1:2" means set 0
            // with mask 5 and set 1 with mask 2. For each entry, the names of the features
            // returned for that set and mask are joined with ", " and followed by
            // featureSetSeparator.
            string result = String.Empty;
            char[] delimiters = { ',', ';' };

            // A null featureList throws on Trim, and an entry with a non-number or only one part
            // throws from Convert or the index. Nothing here catches these, so the catch in
            // GetEnabledFeatures is what turns such input into an empty result.
            string[] sets = featureList.Trim().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < sets.Length; i++)
            {
                char[] half_delimiters = { ':', '|' };
                string[] half_sets = sets[i].Split(half_delimiters, StringSplitOptions.RemoveEmptyEntries);
                int feature_set = Convert.ToInt32(half_sets[0]);
                int feature_value = Convert.ToInt32(half_sets[1]);

                List<QlmFeatureInfo> selected_features = GetSelectedFeatures(this.productFeatures, feature_set, (feature_value));
                // When null comes back, the entry adds neither names nor a separator.
                if ((selected_features != null))
                {
                    result += GetFeaturesNames(selected_features);
                    result += featureSetSeparator;
                }
            }

            // Trailing featureSetSeparators are trimmed, whatever the separator.
            while (!string.IsNullOrEmpty(featureSetSeparator) && result.EndsWith(featureSetSeparator, StringComparison.Ordinal))
            {
                // Removes every trailing separator: with " / ", "A / B / " becomes "A / B". The
                // null-or-empty test guards the loop, because every string ends with the empty
                // string and the loop would never stop.
                result = result.Remove(result.Length - featureSetSeparator.Length);
            }
            return result;
        }
        /// <summary>
        /// ValidateLicense
        /// </summary>
        public bool ValidateLicense(QlmLicense license, string licenseKey, string computerID, ref string errorMessage, out ELicenseStatus status)
        {
            // default code
            bool valid = false;
            
            // errorMessage is passed in as ref but filled through out by the library call, so its
            // incoming value is always overwritten. The key is accepted only if the library
            // validates it and none of the three tested status bits is set. Only then is the
            // license tied to this product's name, ID, version and keys manager and given
            // licenseKey as its string. status carries the library's flags back even when this
            // returns false.
            if ((license.ValidateLicense(licenseKey, computerID, out errorMessage, out status)) == true)
            {
                // Bits are tested with & because the status combines several flags; any one of the
                // three bits is enough to reject the key.
                if ((status & ELicenseStatus.ETimeExpired) != 0)
                    valid = false;
                else if ((status & ELicenseStatus.EUpgradeExpired) != 0)
                    valid = false;
                else if ((status & ELicenseStatus.EProductNameMatched) != 0)
                    valid = false;
                else
                {
                    // fix the licensed product ID in the license
                    license.SetLicensedProductID(Name, ID, MajorVersion, MinorVersion, keysManager);
                    // license string
                    license.LicenseString = licenseKey;
                    // return valid
                    valid = true;
                }
            }

            // return result
            return valid;
        }
        
#region FactoryMethods

        /// <summary>
        /// Construct a simple product string
        /// </summary>
        public static string ConstructSimpleProductString(string productName, int productID, int majorVersion, int minorVersion)
        {
            // Falls back to the ID when the name is null or empty: ("Widget", 12, 2, 1) gives
            // "Widget (2.1)", and ("", 12, 2, 1) gives "12 (2.1)".
            if (!string.IsNullOrEmpty(productName))
                return string.Format("{0} ({1}.{2})", productName, majorVersion, minorVersion);
            else
                return string.Format("{0} ({1}.{2})", productID, majorVersion, minorVersion);
        }

        /// <summary>
        /// Construct a toplevel product string
        /// </summary>
        public static string ConstructProductString(string productName, int productID, int majorVersion, int minorVersion)
        {
            // Name, version and then ID in brackets, e.g. "Widget 2.1 [12]". Unlike the simple
            // form it keeps an empty name, giving " 2.1 [12]".
            return string.Format("{0} {1}.{2} [{3}]", productName, majorVersion, minorVersion, productID);
        }

        /// <summary>
        /// Construct a toplevel product string
        /// </summary>
        public static string ConstructProductString(string productName, int productID, string majorVersion, string minorVersion)
        {
            // Same layout, with the version parts inserted as given without parsing.
            return string.Format("{0} {1}.{2} [{3}]", productName, majorVersion, minorVersion, productID);
        }
 
        /// <summary>
        /// Get the names of the enabled features
        /// </summary>
        public static string GetEnabledFeatures(int productID, int majorVersion, int minorVersion, string features, string featureSetSeparator)
        {
            string result = string.Empty;
            try
            {
                // -1 in any of ID, major or minor counts as missing and only logs a warning.
                // Otherwise the product is looked up in QlmApp.productMgr, and its
                // ConvertToFeatureNames turns the mask list into names. Every failure, including
                // parse errors thrown by ConvertToFeatureNames, is logged and yields an empty
                // string.
                if (productID != -1 && majorVersion != -1 && minorVersion != -1)
                {
                    QlmProduct product = QlmApp.productMgr.FindProduct(productID, majorVersion, minorVersion);
                    if (product != null)
                    {
                        result = product.ConvertToFeatureNames(features, featureSetSeparator);
                    }
                    else
                    {
                        DebugLogger.LogWarning(string.Format("Error: no product with id = {0}, version {1}.{2}", productID, majorVersion, minorVersion), 10);
                    }
                }
                else
                {
                    DebugLogger.LogWarning(string.Format("Error: no product with id = {0}, version {1}.{2}", productID, majorVersion, minorVersion), 15);
                }
            }
            catch (Exception e)
            {
                DebugLogger.LogException(e, 5);
            }
            return result;
        }
#endregion

        #region Properties
        /// <summary>
        /// Starts as a new instance, so ProductProperties stays non-null unless a caller assigns
        /// null.
        /// </summary>
        private QlmProductProperties productProperties = new QlmProductProperties();
		/// <summary>
		/// Name property
		/// </summary>
		public string Name
		{
			// The setter trims and turns null into empty, so Name is never null after a set; the
			// initializing constructor assigns the field directly and skips this rule.
			get { return productName; }
			set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    productName = value.Trim();
                else
                    productName = string.Empty; 
            }
		}

        /// <summary>
        /// FullName property
        /// </summary>
        public string FullName
        {
            get
            {
                // Same "Name Major.Minor" text as ToString, read through the properties.
                return string.Format("{0} {1}.{2}", Name, MajorVersion, MinorVersion);
            }
        }

        /// <summary>
        /// FullVersion property
        /// </summary>
        public string FullVersion
        {
            get
            {
                // Version alone, e.g. "2.1".
                return string.Format("{0}.{1}", MajorVersion, MinorVersion);
            }
        }
        /// <summary>
        /// ID property
        /// </summary>
        public int ID
		{
			// No validation; -1 is the unset default.
			get { return productID; }
			set { productID = value; }
		}
        /// <summary>
        /// MajorVersion property
        /// </summary>
		public int MajorVersion
		{
			// Any int is accepted, but a negative value makes the Version construction in
			// CompareTo throw, so such products compare as equal to any product with the same
			// name.
			get { return majorVersion; }
			set { majorVersion = value; } 
		}
        /// <summary>
        /// MinorVersion property
        /// </summary>
		public int MinorVersion
		{
			get { return minorVersion; }
			set { minorVersion = value; } 
		}
        /// <summary>
        /// EncryptionKey property
        /// </summary>
		public string EncryptionKey
		{
			get { return encryptionKey; }
			set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    encryptionKey = value.Trim();
                else
                    encryptionKey = string.Empty; 
            }
		}
        /// <summary>
        /// EngineVersion property
        /// </summary>
		public string EngineVersion
		{
			get { return engineVersion; }
			set 
            { 
                // Defaults to "5.0"; setting null or empty stores an empty string, not the
                // default.
                if (string.IsNullOrEmpty(value) == false)
                    engineVersion = value.Trim();
                else
                    engineVersion = string.Empty; 
            }
		}
        /// <summary>
        /// GUID property
        /// </summary>
		public string GUID
		{
			get { return productGUID; }
			set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    productGUID = value.Trim();
                else
                    productGUID = string.Empty; 
            }
		}

        /// <summary>
        /// LatestVersion property
        /// </summary>
        public string LatestVersion
        {
            // Reads null until the setter runs; after any set, even with null, it holds at least
            // an empty string.
            get { return latestVersion; }
            set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    latestVersion = value.Trim();
                else
                    latestVersion = string.Empty; 
            }
        }
        /// <summary>
        /// LatestVersionUrl property
        /// </summary>
        public string LatestVersionUrl
        {
            get { return latestVersionUrl; }
            set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    latestVersionUrl = value.Trim();
                else
                    latestVersionUrl = string.Empty; 
            }
        }
        /// <summary>
        /// LatestVersionNotes property
        /// </summary>
        public string LatestVersionNotes
        {
            get { return latestVersionNotes; }
            set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    latestVersionNotes = value.Trim();
                else
                    latestVersionNotes = string.Empty; 
            }
        }

        /// <summary>
        /// ProductData property
        /// </summary>
		public string ProductData
		{
			get { return productData; }
			set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    productData = value.Trim();
                else
                    productData = string.Empty; 
            }
		}

        /// <summary>
        /// ProductProperties property
        /// </summary>
        public QlmProductProperties ProductProperties
        {
            // Stores whatever is assigned, null included.
            get { return productProperties; }
            set { productProperties = value; }
        }
        /// <summary>
        /// Features property
        /// </summary>
        public List<QlmFeatureInfo> Features
        {
            // The getter returns the live list that every feature method works on, and assigning
            // replaces it for all of them.
            get { return productFeatures; }
            set { productFeatures = value; }
        }

        
        /// <summary>
        /// ReleaseDate property
        /// </summary>
        public DateTime ReleaseDate
        {
            // DateTime.MinValue is the default when no date is given.
            get { return releaseDate; }
            set { releaseDate = value; }
        }
        /// <summary>
        /// ModifiedDate property
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return modifiedTime; }
            set { modifiedTime = value; }
        }

        /// <summary>
        /// PrivateKey property
        /// </summary>
        public string PrivateKey
        {
            // Reads and writes the server pair inside keysManager, with the same trim-or-empty
            // rule as the other string setters.
            get { return keysManager.ServerKeys.PrivateKey; }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                    keysManager.ServerKeys.PrivateKey = value.Trim();
                else
                    keysManager.ServerKeys.PrivateKey = string.Empty;
            }
        }

        /// <summary>
        /// PublicKey property
        /// </summary>
        public string PublicKey
        {
            get { return keysManager.ServerKeys.PublicKey; }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                    keysManager.ServerKeys.PublicKey = value.Trim();
                else
                    keysManager.ServerKeys.PublicKey = string.Empty;
            }
        }

        /// <summary>
        /// VendorID property
        /// </summary>
        public string VendorID
        {
            get { return vendorID; }
            set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    vendorID = value.Trim();
                else
                    vendorID = string.Empty; 
            }
        }
        /// <summary>
        /// VendorProductID property
        /// </summary>
        public string VendorProductID
        {
            get { return vendorProductID; }
            set 
            { 
                if (string.IsNullOrEmpty(value) == false)
                    vendorProductID = value.Trim();
                else
                    vendorProductID = string.Empty; 
            }
        }
        /// <summary>
        /// MobilePrivateKey property
        /// </summary>
        public string MobilePrivateKey
        {
            // Mobile counterpart of PrivateKey, also stored in keysManager.
            get { return keysManager.MobileKeys.PrivateKey; }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                    keysManager.MobileKeys.PrivateKey = value.Trim();
                else
                    keysManager.MobileKeys.PrivateKey = string.Empty;
            }
        }

        /// <summary>
        /// MobilePublicKey property
        /// </summary>
        public string MobilePublicKey
        {
            get { return keysManager.MobileKeys.PublicKey; }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                    keysManager.MobileKeys.PublicKey = value.Trim();
                else
                    keysManager.MobileKeys.PublicKey = string.Empty;
            }
        }
        /// <summary>
        /// IncludeInCheckForUpdates property
        /// </summary>
        public bool IncludeInCheckForUpdates
        {
            get { return includeInCheckForUpdates; }
            set { includeInCheckForUpdates = value; }
        }
        /// <summary>
        /// IncludeOnCustomerSite property
        /// </summary>
        public bool IncludeOnCustomerSite
        {
            get { return includeOnCustomerSite; }
            set { includeOnCustomerSite = value; }
        }
        /// <summary>
        /// Selected property
        /// </summary>
        public bool Selected
        {
            // Product-level flag, separate from each feature's Selected flag.
            get { return selected; }
            set { selected = value; }
        }
        /// <summary>
        /// UniqueID property
        /// </summary>
        public string UniqueID
        {
            // Unlike the other string properties, stored untrimmed and possibly null; IsEqual
            // compares it through StringCompare.IsEquivalent.
            get { return uniqueID; }
            set { uniqueID = value; }
        }
        /// <summary>
        /// Status property
        /// </summary>
        public EProductStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// PreviousEncryptionKeys property
        /// </summary>
        public List<QlmKeyPair> PreviousEncryptionKeys
        {
            // Forwards to the current keysManager, so assigning a different manager changes which
            // list this returns.
            get { return keysManager.PreviousEncryptionKeys; }
            set { keysManager.PreviousEncryptionKeys = value; }
        }

        /// <summary>
        /// PreviousMEncryptionKeys property
        /// </summary>
        public List<QlmKeyPair> PreviousMEncryptionKeys
        {
            get { return keysManager.PreviousMEncryptionKeys; }
            set { keysManager.PreviousMEncryptionKeys = value; }
        }

        /// <summary>
        /// KeysManager property
        /// </summary>
        public QlmKeysManager KeysManager
        {
            // Replacing the manager switches the server keys, mobile keys and previous-key lists
            // returned by the forwarding properties all at once.
            get { return keysManager; }
            set { keysManager = value; }
        }

        /// <summary>
        /// ActiveKeyPair property
        /// </summary>
        public QlmKeyPair ActiveKeyPair
        {
            // Held in its own field, so it does not change when keysManager is replaced.
            get { return activeKeys; }
            set { activeKeys = value; }
        }
        #endregion
		#region StaticMethods
  
        /// <summary>
        /// Parse features list and return array of feature bitmasks
        /// </summary>
        public static int[] GetSelectedFeatures(string featureList)
        {
            // Builds one mask per feature set, with the set number as the index: "0:3;0:4;1:1"
            // gives {7, 1, 0, 0}, because entries for the same set are ORed together. A null or
            // empty list gives four zeros.
            int[] features = new int[4];
            if (string.IsNullOrEmpty(featureList) == false)
            {
                char[] delimiters = { ',', ';' };
                char[] half_delimiters = { ':', '|' };
                string[] sets = featureList.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < sets.Length; i++)
                {
                    string feature = sets[i];
                    // An entry with a non-numeric part, a missing part, or a set outside 0 to 3
                    // throws inside the try and is skipped silently, so entries like "5:1" or "x"
                    // leave the array unchanged.
                    try
                    {
                        string[] half_sets = feature.Split(half_delimiters, StringSplitOptions.RemoveEmptyEntries);
                        int index = Convert.ToInt32(half_sets[0]);
                        int value = Convert.ToInt32(half_sets[1]);
                        features[index] = features[index] | value;
                    }
                    catch { }
                }
            }
            return features;
        }

        ///<summary>
        /// BuildFeatureString
        ///</summary>
        public static string BuildFeatureString(string featureSet, string featureID, string featureName)
        {
            // ("1", "4", "Pro") gives "1:4:Pro;", the three-part form InitializeFeatures parses,
            // and with no name the result is "1:4;".
            string feature = string.Concat(featureSet, ":", featureID);
            // add feature
            if (string.IsNullOrEmpty(featureName) == false)
            {
                feature = string.Concat(feature, ":", featureName, ";");
            }
            else
                // append ';'
                feature += ";";

            return feature;
        }
        /// <summary>
        /// InitializeFeatures
        /// </summary>
        public void InitializeFeatures(string featureList)
        {
            // A null featureList throws here, outside the try, and the existing feature list
            // survives because it is only replaced below.
            featureList = featureList.Trim();
            char[] delimiters = { ',', ';' };
            char[] half_delimiters = { ':' };
            string[] sets = featureList.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            // The whole list is replaced before parsing, so entries that fail to parse are dropped
            // rather than kept from before.
            productFeatures = new List<QlmFeatureInfo>();
            int i = 0;
            foreach (string feature in sets)
            {
                try
                {
                    string half_string = feature.Trim();

                    if (half_string.Length > 0)
                    {
                        // The split is on ':' only. Two parts mean an ID and a name in set 0
                        // ("4:Pro"); otherwise the parts are set, ID and name ("1:4:Pro"), and any
                        // parts beyond the third are ignored. A one-part entry or a non-number
                        // throws, is logged, and loses only that entry.
                        string[] half_sets = half_string.Split(half_delimiters);
                        QlmFeatureInfo info = new QlmFeatureInfo();
                        if (half_sets.Length == 2)
                        {
                            info.FeatureSet = 0;
                            info.FeatureID = Convert.ToInt32(half_sets[0]);
                            info.Name = half_sets[1];
                        }
                        else
                        {
                            info.FeatureSet = Convert.ToInt32(half_sets[0]);
                            info.FeatureID = Convert.ToInt32(half_sets[1]);
                            info.Name = half_sets[2];
                        }
                        // Every parsed feature starts deselected; SelectFeatures or
                        // InitializeSelectedFeatures set the flags afterwards.
                        info.Selected = false;
                        productFeatures.Add(info);
                        i++;
                    }
                }
                catch (Exception e)
                {
                    DebugLogger.LogException(e, 5, "InitializeFeatures");
                }
            }
        }
        /// <summary>
        /// InitializeSelectedFeatures
        /// </summary>
        public void InitializeSelectedFeatures(QlmLicense license)
        {
            // check product features
            if (productFeatures != null)
            {
                // go through all features
                foreach (QlmFeatureInfo info in productFeatures)
                {
                    // check if feature is enabled
                    if (license.IsFeatureEnabled(info.FeatureSet, info.FeatureID))
                        // select the feature
                        info.Selected = true;
                    else
                        // deselect it
                        info.Selected = false;
                }
            }

        }
        /// <summary>
        /// Reverse of GetSelectedFeatures(string): selected features are ORed into one mask per
        /// set, and each set with a nonzero mask is written as set:mask joined by ';'. Selected
        /// (set 0, ID 1), (set 0, ID 4) and (set 2, ID 2) give "0:5;2:2", and no selection gives an
        /// empty string.
        /// </summary>
        public static string GetSelectedFeaturesBitmaskString(BindingList<QlmFeatureInfo> featuresInfo)
        {
            // Only four slots exist, so selected features in sets outside 0 to 3 are skipped
            // below.
            int[] result = new int[4];
            foreach (QlmFeatureInfo info in featuresInfo)
            {
                // check if feature selected
                if (info.Selected == true)
                {
                    // prevent crash
                    if (info.FeatureSet >= 0 && info.FeatureSet < 4)
                    {
                        // set bit
                        result[info.FeatureSet] = result[info.FeatureSet] | info.FeatureID;
                    }
                }
            }
            // build string
            StringBuilder builder = new StringBuilder();
            // go through all featureSets
            for (int featureSet = 0; featureSet < 4; featureSet++)
            {
                // check if nonzero value
                if (result[featureSet] != 0)
                {
                    // check for initial entries
                    if (builder.Length > 0)
                    {
                        // The ';' is written before every entry but the first, so the result has
                        // no trailing separator.
                        builder.Append(';');
                    }
                    // append set:feature
                    builder.Append($"{featureSet}:{result[featureSet]}");
                }
            }
            return builder.ToString();
        }
        #endregion
    }
}
