/*
 * Models one licensed product version: its identity (name, numeric ID, unique ID, major.minor
 * version), encryption and signing key pairs, update and release metadata, and a list of feature
 * entries grouped into numbered feature sets. Feature lists travel as text, with entries separated
 * by ',' or ';' and fields by ':' (or '|' when parsing selections); the product parses that text
 * into feature objects, renders it back, and turns bitmask selections into per-feature Selected
 * flags. ValidateLicense loads this product's identity and ECC keys into a license object and, for
 * accepted statuses, marks each feature selected or not from that license. Static helpers build
 * the product name strings and a per-set bitmask string used elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using QlmLicenseLib;
using System.ComponentModel;

namespace QlmServerUtils
{
	public class QlmProduct: IComparable
	{
		/// <summary>
		/// Source tag passed with every error written to the application log from this class.
		/// </summary>
		private const string TAG = "QlmProduct";

        public const int MAX_FEATURES = 8;
        /// <summary>
        /// Bounds the per-set bitmask arrays below: valid feature set numbers are 0 to 3.
        /// </summary>
        public const int MAX_FEATURE_SET = 4;

        #region Private Data Members

        private string m_name = string.Empty;
        /// <summary>
        /// -1 marks a product with no ID assigned yet; GetEnabledFeatures treats -1 as "not found".
        /// </summary>
        private int m_iProductID = -1;
        private int m_majorVersion;
        private int m_minorVersion;
        private string m_strEncryptionKey = string.Empty;
        private string m_strGUID = string.Empty;
        private string m_strEngineVersion = string.Empty;
        private DateTime m_dtReleaseDate = DateTime.MinValue;
        private DateTime m_dtModifiedDate = DateTime.MinValue;
        private List<QlmFeatureInfo> m_features = new List<QlmFeatureInfo>();
        private string m_strvendorID = string.Empty;
        private string m_strVendorProductID = string.Empty;
        /// <summary>
        /// The three latest-version fields and m_prodData start null, unlike the other strings, so
        /// their getters return null until a setter runs.
        /// </summary>
        private string m_strLatestVersion;
        private string m_strLatestVersionUrl;
        private string m_strLatestVersionNotes;
        private QlmKeyPair m_activeKeyPair = new QlmKeyPair();
        private string m_prodData;
        private QlmLicenseLib.QlmProductProperties m_prodProperties = new QlmLicenseLib.QlmProductProperties();
        /// <summary>
        /// Holds both the ECC and RSA key pairs plus their previous-key lists; the key properties
        /// below read and write through it.
        /// </summary>
        private QlmKeysManager m_keysManager = new QlmKeysManager();
        private bool m_selected;
        private bool m_includeInCheckForUpdates = true;
        private bool m_includeOnCustomerSite = true;
        private string m_uniqueID = string.Empty;
        private EProductStatus m_status;

        #endregion

        #region Public Enums

		public enum EProductStatus
		{
			Valid = 0,
			Deleted,
			DeletedUploaded,
		};

		public enum FeatureMatchOptions
		{
			[Description("MatchOne: Match at least one selected feature")]
			MatchOne = 0,
			
			[Description("MatchAll: Match all selected features ")]     
			MatchAll,
			
			[Description("MatchAllExclusive: Match selected features exclusively")]
			MatchAllExclusive
		};

		public enum ProductPropertyMatchOptions
		{
			[Description("MatchOne: Match at least one selected product property")]
			MatchOne = 0,

			[Description("MatchAll: Match all selected product properties ")]
			MatchAll
		};

		public enum MergeResultsOptions
		{
			[Description("Union: Include all records")]
			Union = 0,

			[Description("Intersect: Include records that intersect")]
			Intersect,
		};

		#endregion
		#region Public Functions

		/// <summary>
		/// Compares the ToString text, so versions compare as text: "MajorVersion: 10" sorts before
		/// "MajorVersion: 9" because '1' comes before '9'.
		/// </summary>
		public int CompareTo_Old(object other)
		{
			return Comparer.Default.Compare(this.ToString(), other.ToString());
		}

		/// <summary>
		/// Orders first by Name, then by major.minor version. Equal name and version compare as
		/// equal (0).
		/// </summary>
		public int CompareTo(object other)
		{
			int result = 0;

			try
			{
				// A null or non-QlmProduct argument throws here; the outer catch logs it and the
				// method returns 0, so such a value sorts as equal.
				QlmProduct op = (QlmProduct)other;

				// Names compare with the default culture-aware string comparer, so ordering can
				// vary with the current culture.
				result = Comparer.Default.Compare(this.Name, op.Name);

				if (result == 0)
				{
					try
					{
						// System.Version throws for negative components; the inner catch logs it
						// and result stays 0 from the name comparison, so such products rank as
						// equal.
						System.Version myVer = new System.Version(this.MajorVersion, this.MinorVersion);
						System.Version opVer = new System.Version(op.MajorVersion, op.MinorVersion);

						result = myVer.CompareTo(opVer);
					}
                    catch( Exception ex)
                    {
						IsUtils.IsApp.WriteError(ex.Message, 25, TAG);
                    }
				}
			}
			catch( Exception ex)
			{
				IsUtils.IsApp.WriteError(ex.Message, 30, TAG);
			}

			return result;
		}

		#endregion
        #region Public Data Members

        /// <summary>
        /// Equality is by ID, UniqueID and version, not by Name, while CompareTo orders by Name;
        /// two products can therefore compare 0 yet be !=.
        /// </summary>
        public static bool operator == (QlmProduct lhs, QlmProduct rhs)
        {
            return MatchProducts(lhs, rhs);
        }

        /// <summary>
        /// Builds a separate list with a new QlmFeatureInfo made from each entry, so adding to or
        /// removing from the result leaves m_features unchanged.
        /// </summary>
        public List<QlmFeatureInfo> CloneFeatures()
        {
            List<QlmFeatureInfo> features = new List<QlmFeatureInfo>(m_features.Count);

            foreach (QlmFeatureInfo info in m_features)
            {
                QlmFeatureInfo copy = new QlmFeatureInfo(info);
                features.Add(copy);
            }
            return features;
        }

        #endregion

        public static bool operator != (QlmProduct lhs, QlmProduct rhs)
        {
            return !MatchProducts(lhs, rhs);
        }

        /// <summary>
        /// Both null gives true and exactly one null gives false; the casts to object keep these
        /// checks from recursing into the overloaded ==.
        /// </summary>
        static private bool MatchProducts(QlmProduct a, QlmProduct b)
        {
            if ((object)a == null)
                return (object)b == null;


            // Reached only when a is not null, so this returns false whenever b is null.
            if ((object)b == null)
                return (object)a == null;


            if (a.ID == b.ID)
            {
                // UniqueID is compared with string ==, an ordinal, case-sensitive match.
                if (a.UniqueID == b.UniqueID)
                {
                    if (a.MajorVersion == b.MajorVersion)
                    {
                        if (a.MinorVersion == b.MinorVersion)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Name: {0}  MajorVersion: {1}  MinorVersion: {2}",
                m_name, m_majorVersion, m_minorVersion);
        }

        /// <summary>
        /// Always uses the numeric ID, never the name: ID 3, version 1.2 gives "3_v1_v2", the same
        /// as ConstructSimpleProductString with an empty name.
        /// </summary>
        public string UniqueName()
        {
            return String.Format("{0}_v{1}_v{2}", ID, m_majorVersion, m_minorVersion);
        }

        #region Constructors

        public QlmProduct()
        {
        }

        /// <summary>
        /// featureList must not be null: InitializeFeatures trims it before parsing, and a null
        /// list throws out of the constructor.
        /// </summary>
        public QlmProduct(string name, int productID, int majorVersion, int minorVersion,
                          string encryptionKey, string guid, string featureList,
                          DateTime releaseDate, DateTime modifiedDate, string uniqueID)
        {
            m_name = name;
            m_iProductID = productID;
            m_majorVersion = majorVersion;
            m_minorVersion = minorVersion;
            m_strEncryptionKey = encryptionKey;
            m_strGUID = guid;

            m_dtReleaseDate = releaseDate;
            m_dtModifiedDate = modifiedDate;

            InitializeFeatures(featureList);

            m_uniqueID = uniqueID;
        }

        /// <summary>
        /// Copies every identity, key, metadata and state field from an existing product; features
        /// are rebuilt as new QlmFeatureInfo objects, and deselectFeatures clears Selected on each
        /// copy.
        /// </summary>
        public QlmProduct(QlmProduct product, bool deselectFeatures)
        {
            m_name = product.Name;
            
            m_iProductID = product.ID;
            m_majorVersion = product.MajorVersion;
            m_minorVersion = product.MinorVersion;
            m_strEncryptionKey = product.EncryptionKey;
            m_strEngineVersion = product.EngineVersion;
            
            m_strGUID = product.GUID;
            m_uniqueID = product.UniqueID; 
            
            m_strLatestVersion = product.LatestVersion;
            m_strLatestVersionUrl = product.LatestVersionUrl;
            m_strLatestVersionNotes = product.LatestVersionNotes;
            
            m_prodData = product.ProductData;
            m_prodProperties = product.ProductProperties;
            
            m_dtReleaseDate = product.ReleaseDate;
            m_dtModifiedDate = product.ModifiedDate;
            
            m_strvendorID = product.VendorID;
            m_strVendorProductID = product.VendorProductID;
            
            // The key strings are written into this instance's own freshly created keys manager
            // rather than taking over the source's manager.
            m_keysManager.EccKey.Prk = product.KeysManager.EccKey.Prk;
            m_keysManager.EccKey.Puk = product.KeysManager.EccKey.Puk;
            m_keysManager.RsaKey.Prk = product.KeysManager.RsaKey.Prk;
            m_keysManager.RsaKey.Puk = product.KeysManager.RsaKey.Puk;

            m_features = new List<QlmFeatureInfo>();

            foreach (QlmFeatureInfo info in product.Features)
            {
                QlmFeatureInfo copy = new QlmFeatureInfo(info);

                if (deselectFeatures)
                    copy.Selected = false;

                m_features.Add(copy);
            }

            // Previous keys are appended to this product's lists, which start empty for a new
            // instance, so the order of the source lists is kept.
            foreach (QlmKeyPair keys in product.KeysManager.PreviousEccKeys)
            {
                KeysManager.PreviousEccKeys.Add(keys);
            }

            foreach( QlmKeyPair keys in product.KeysManager.PreviousRSAKeys)
            {
                KeysManager.PreviousRSAKeys.Add(keys);
            }

            m_selected = product.Selected;

            m_status = product.m_status;

            m_includeInCheckForUpdates = product.m_includeInCheckForUpdates;

            m_includeOnCustomerSite = product.m_includeOnCustomerSite;
        }
        #endregion
        
        #region Public Functions

        /// <summary>
        /// True only when every bit of featureID is set in the mask: ID 4 with mask 6 gives
        /// 6&amp;4=4, true; ID 3 with mask 1 gives 1, false; ID 0 is always true.
        /// </summary>
        public bool IsFeatureEnabled(int featureID, int selectedFeatures)
        {
            return ((selectedFeatures & featureID) == featureID);
        }

        public void AddFeature(QlmFeatureInfo feature)
        {
            Features.Add(feature);
        }

        /// <summary>
        /// Counts matching entries first, then fills an exactly sized array; the array holds the
        /// same objects as the product's list, so changing one changes the product.
        /// </summary>
        public QlmFeatureInfo[] GetSelectedFeatures(int featureSet)
        {    
            int numSelected = 0;

            foreach (QlmFeatureInfo info in m_features)
            {
                if (info.Selected && featureSet == info.Set)
                    ++numSelected;
            }

            QlmFeatureInfo[] features = new QlmFeatureInfo[numSelected];
            int i = 0;
            foreach (QlmFeatureInfo info in m_features)
            {
                if (info.Selected && featureSet == info.Set)
                {
                    features[i] = info;
                    ++i;
                }
            }
            return features;
        }

        /// <summary>
        /// Returns the first entry matching both set and ID, skipping null entries, or null when
        /// nothing matches.
        /// </summary>
        public QlmFeatureInfo GetFeatureInfo(int featureSet, int featureID)
        {
            QlmFeatureInfo result = null;

            foreach (QlmFeatureInfo info in m_features)
            {
                if (info != null && info.Set == featureSet && featureID == info.Id)
                {
                    result = info;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Counts distinct set numbers: features in sets 0, 0 and 1 give 2. An empty list gives 0.
        /// </summary>
        public int GetNumFeatureSets()
        {
            var hash = new Hashtable();

            foreach (QlmFeatureInfo info in m_features)
            {
                if (!hash.Contains(info.Set))
                {
                    hash.Add(info.Set, info);
                }
            }

            return hash.Count;
        }

        public string GetAllSelectedFeatures()
        {
            return GetAllSelectedFeatures(true);
        }

        /// <summary>
        /// Each selected feature adds "set:id:name," or "set:id," when includeName is false, so a
        /// non-empty result ends in a comma and none selected gives an empty string.
        /// </summary>
        public string GetAllSelectedFeatures(bool includeName)
        {
            string features = string.Empty;

            foreach (QlmFeatureInfo info in m_features)
            {
                if (info.Selected)
                {
                    string name = string.Empty;

                    if (includeName)
                    {
                        name = info.Name;
                    }

                    features = features + BuildFeatureString(info.Set.ToString(), info.Id.ToString(), name);
                }
            }

            return features;
        }

        /// <summary>
        /// Same format as GetAllSelectedFeatures but for every feature, selected or not.
        /// </summary>
        public string GetAllFeatures()
        {
            string features = string.Empty;

            foreach (QlmFeatureInfo info in m_features)
            {
                features = features + BuildFeatureString(info.Set.ToString(), info.Id.ToString(), info.Name);
            }

            return features;
        }

        /// <summary>
        /// Like GetSelectedFeatures(int) but across all sets, using the same count-then-fill pass.
        /// </summary>
        public QlmFeatureInfo[] SelectedFeatures
        {
            get
            {
                int numSelected = 0;

                foreach (QlmFeatureInfo info in m_features)
                {
                    if (info.Selected)
                        ++numSelected;
                }

                QlmFeatureInfo[] features = new QlmFeatureInfo[numSelected];
                int i = 0;
                foreach (QlmFeatureInfo info in m_features)
                {
                    if (info.Selected)
                    {
                        features[i] = info;
                        ++i;
                    }
                }
                return features;
            }
        }

        /// <summary>
        /// Only entries in featureSet change, and each is set to true or false: set 1 with mask 5
        /// selects IDs 1 and 4 and deselects ID 2.
        /// </summary>
        public void SelectFeatures(int featureSet, int selectedFeatures)
        {
            foreach (QlmFeatureInfo info in m_features)
            {
                if (info.Set == featureSet)
                {
                    info.Selected = IsFeatureEnabled(info.Id, selectedFeatures);
                }
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Joins feature names with ':'. The separator is added only once s is non-empty, so a
        /// leading empty name adds no colon before the next name.
        /// </summary>
        string buildFeatureString(List<QlmFeatureInfo> fiList)
        {
            string s = string.Empty;

            foreach (QlmFeatureInfo fi in fiList)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    s += ":";
                }

                s += fi.Name;
            }

            return s;
        }

        /// <summary>
        /// Convert numeric feature IDs into feature names.
        /// </summary>
        /// <returns>Returns feature names delimited by delimiter</returns>
        public string ConvertToFeatureNames(string featureList, string featureSetSeparator)
        {
			char[] delims1 = new char[] { ',', ';' };
			char[] delims2 = new char[] { ':', '|' };
			// Entries split on ',' or ';', and fields on ':' or '|': "0:1,0|2" gives set 0 ID 1
			// and set 0 ID 2.
			string[] feature_set = featureList.Trim().Split(delims1, StringSplitOptions.RemoveEmptyEntries);
            
            string s = string.Empty;
            {
                for (int k = 0; k < feature_set.Length; k++)
                {
					string[] feature = feature_set[k].Split(delims2, StringSplitOptions.RemoveEmptyEntries);
                    // An entry without two numeric fields throws here and the exception leaves
                    // this method; GetEnabledFeatures catches and logs it.
                    int featureSet = Convert.ToInt32(feature[0]);
                    int featureId = Convert.ToInt32(feature[1]);

                    List<QlmFeatureInfo> fiList = QlmFeatureInfo.FindFeaturesInfo(m_features, featureSet, featureId);
                    
                    if (fiList != null)
                    {
                        // Every matched entry adds its names plus the separator; entries with no
                        // matching feature list add nothing.
                        s += buildFeatureString(fiList);
                        s += featureSetSeparator;
                    }
                }

				// Trailing separators are trimmed, whatever the separator.
				while (string.IsNullOrEmpty(featureSetSeparator) == false && s.EndsWith(featureSetSeparator, StringComparison.Ordinal))
				{
					// With separator ", " and names "Pro" and "Lite" the text "Pro, Lite, "
					// becomes "Pro, Lite"; an empty separator skips the loop.
					s = s.Remove(s.Length - featureSetSeparator.Length);
				}
            }
            return s;
        }

        /// <summary>
        /// Validate license.
        /// </summary>
        public bool ValidateLicense(QlmLicense license, string licenseKey, string computerID, ref string errorMessage, out ELicenseStatus status)
        {
            bool bOk = false;

            // The license must know this product's identity and ECC keys before GetStatus and
            // GetLicenseDetails run against it.
            license.DefineProduct(this.ID, this.Name, this.MajorVersion, this.MinorVersion,
                                        this.EncryptionKey, this.GUID);

			license.PrivateKey = this.PrivateKey;
			license.PublicKey = this.PublicKey;

			errorMessage = String.Empty;
            status = license.GetStatus();

            // Key details are read only when the status reports a key is set; their returned text
            // goes to errorMessage, otherwise the status is replaced with EKeyNotSet.
            if (IsUtils.IsMiscPT.CompareFlag((int)status, (int)QlmLicenseLib.ELicenseStatus.EKeySet))
            {
				errorMessage = license.GetLicenseDetails(licenseKey, computerID);
            }
            else
            {
                status = ELicenseStatus.EKeyNotSet;
            }

            // Any one of these four flags counts as an accepted license; only then are the feature
            // Selected flags re-read from the license.
            if (IsUtils.IsMiscPT.CompareFlag((int)status, (int)ELicenseStatus.ELicenseValid) ||
                IsUtils.IsMiscPT.CompareFlag((int)status, (int)ELicenseStatus.ELicenseValidTimeTrial) ||
                IsUtils.IsMiscPT.CompareFlag((int)status, (int)ELicenseStatus.ELicenseKeyTypeTableNotLocked) ||
                IsUtils.IsMiscPT.CompareFlag((int)status, (int)ELicenseStatus.ELicenseKeyTypeTableLocked))
            {
                InitializeSelectedFeatures(license);

                bOk = true;
            }

            return bOk;
        }

		/// <summary>
		/// Uses the name when present, else the ID: ("Pro", 3, 1, 2) gives "Pro_v1_v2"; (null, 3,
		/// 1, 2) gives "3_v1_v2".
		/// </summary>
		public static string ConstructSimpleProductString(string productName, int productID, int majorVersion, int minorVersion)
		{
			if (String.IsNullOrEmpty(productName))
			{
				return String.Format("{0}_v{1}_v{2}", productID, majorVersion, minorVersion);
			}
			else
			{
				return String.Format("{0}_v{1}_v{2}", productName, majorVersion, minorVersion);
			}
		}

		/// <summary>
		/// Puts the ID between name and versions: ("Pro", 3, 1, 2) gives "Pro_3_v1_v2".
		/// </summary>
		public static string ConstructProductString(string productName, int productID, int majorVersion, int minorVersion)
		{
			return String.Format("{0}_{3}_v{1}_v{2}", productName, majorVersion, minorVersion,  productID);
		}

        /// <summary>
        /// String version-argument form of the overload above, with the same layout.
        /// </summary>
        public static string ConstructProductString(string productName, int productID, string majorVersion, string minorVersion)
        {
            return string.Format("{0}_{3}_v{1}_v{2}", productName, majorVersion, minorVersion, productID);
        }

		/// <summary>
		/// Looks up the product by ID and version and converts the feature list to names; any
		/// missing value (-1), unknown product or exception is logged and an empty string is
		/// returned.
		/// </summary>
		public static string GetEnabledFeatures(int productID, int majorVersion, int minorVersion, 
												string features, string featureSetSeparator)
		{
            string s = string.Empty;

			try
			{
				if (productID != -1 && majorVersion != -1 && minorVersion != -1)
				{
					QlmProduct product = QlmApp.productMgr.FindProduct(productID, majorVersion, minorVersion);
					if (product != null)
					{
						s = product.ConvertToFeatureNames(features, featureSetSeparator);
					}
					else
					{
						IsUtils.IsApp.WriteError(
							String.Format("Product ID: {0}  MajorVersion: {1}  MinorVersion: {2}    DOES NOT MATCH ANY PRODUCT.", 
										  productID, majorVersion, minorVersion), 10, TAG);
					}

				}
				else
				{
					IsUtils.IsApp.WriteError(
						String.Format("Product ID: {0}  MajorVersion: {1}  MinorVersion: {2}    NOT FOUND.",
									  productID, majorVersion, minorVersion), 15, TAG);
				}
			}
			catch( Exception ex)
			{
				IsUtils.IsApp.WriteException(ex, 5, TAG);
			}

            return s;    
		}


		#endregion

		#region Public Properties
		public string Name
		{
			get { return m_name; }
			// Null or empty stores an empty string, otherwise the trimmed value, so the getter
			// never returns null after a set; the other trimming setters below follow the same
			// rule.
			set
			{
				//
				// Remove leading and trailing blanks
				//
				if (String.IsNullOrEmpty(value) == false)
					m_name = value.Trim();
				else
					m_name = string.Empty;
			}
		}

		/// <summary>
		/// Name plus version, for example "Pro (v1.2)".
		/// </summary>
		public string FullName
		{
			get { return string.Format( "{0} (v{1}.{2})", this.Name, this.MajorVersion, this.MinorVersion); }
		}

        /// <summary>
        /// Version only, for example "v1.2".
        /// </summary>
        public string FullVersion
        {
            get { return string.Format("v{0}.{1}", this.MajorVersion, this.MinorVersion); }
        }
        
		public int ID
		{                     
			get { return m_iProductID; }  
			set { m_iProductID = value; }
		}

		public int MajorVersion
		{
			get { return m_majorVersion; }  
			set { m_majorVersion = value; }
		}

		public int MinorVersion
		{
			get { return m_minorVersion; }  
			set { m_minorVersion = value; }
		}

		public string EncryptionKey
		{
			get { return m_strEncryptionKey; }  
			set 
			{
				//
				// Remove leading and trailing blanks
				//
				if (String.IsNullOrEmpty(value) == false)
					m_strEncryptionKey = value.Trim();
				else
					m_strEncryptionKey = string.Empty;
			}
		}

		public string EngineVersion
		{
			get { return m_strEngineVersion; }
			set
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_strEngineVersion = value.Trim();
				else
					m_strEngineVersion = string.Empty;
			}

		}

		public string GUID
		{
			get { return m_strGUID; }  
			set  
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_strGUID = value.Trim();
				else
					m_strGUID = string.Empty;
			}
		}


		public string LatestVersion
		{
			get { return m_strLatestVersion; }
			set
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_strLatestVersion = value.Trim();
				else
					m_strLatestVersion = string.Empty;
			}
		}

		public string LatestVersionUrl
		{
			get { return m_strLatestVersionUrl; }
			set
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_strLatestVersionUrl = value.Trim();
				else
					m_strLatestVersionUrl = string.Empty;
			}
		}

		public string LatestVersionNotes
		{
			get { return m_strLatestVersionNotes; }
			set
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_strLatestVersionNotes = value.Trim();
				else
					m_strLatestVersionNotes = string.Empty;
			}
		}

		public string ProductData
		{
			get { return m_prodData; }
			set
			{
				//
				// Remove leading and trailing blanks
				//
				if (String.IsNullOrEmpty(value) == false)
					m_prodData = value.Trim();
				else
					m_prodData = string.Empty;
			}
		}


		public QlmLicenseLib.QlmProductProperties ProductProperties
		{
			get { return m_prodProperties; }
			set { m_prodProperties = value; }

		}

        /// <summary>
        /// The setter replaces the list reference itself; every feature method works on whatever
        /// list is current.
        /// </summary>
        public List<QlmFeatureInfo> Features
		{
			get { return m_features; }
			set { m_features = value; }
		}

		public DateTime ReleaseDate 
		{
			get { return m_dtReleaseDate; }
			set { m_dtReleaseDate = value; }
		}

		public DateTime ModifiedDate 
		{
			get { return m_dtModifiedDate; }
			set { m_dtModifiedDate = value; }
		}

		/// <summary>
		/// Maps onto the ECC key pair; ValidateLicense copies this and PublicKey into the license.
		/// </summary>
		public string PrivateKey
		{
			get { return m_keysManager.EccKey.Prk; }
			set
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_keysManager.EccKey.Prk = value.Trim();
				else
					m_keysManager.EccKey.Prk = string.Empty;
			}
		}


		public string PublicKey
		{
			get { return m_keysManager.EccKey.Puk; }  
			set 
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_keysManager.EccKey.Puk = value.Trim();
				else
					m_keysManager.EccKey.Puk = string.Empty;
			}
		}

		public string VendorID
		{
			get { return m_strvendorID; }  
			set     
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_strvendorID = value.Trim();
				else
					m_strvendorID = string.Empty;
			}
		}
		public string VendorProductID
		{
			get { return m_strVendorProductID; }
			set
			{
				//                        
				// Remove leading and trailing blanks
				//
                if (String.IsNullOrEmpty(value) == false)
					m_strVendorProductID = value.Trim();
				else
					m_strVendorProductID = string.Empty;
			}
		}

		/// <summary>
		/// The Mobile key properties map onto the RSA pair, separate from the ECC pair used by
		/// PrivateKey and PublicKey.
		/// </summary>
		public string MobilePrivateKey
		{
			get { return m_keysManager.RsaKey.Prk; }
			set
			{
				//
				// Remove leading and trailing blanks
				//
				if (String.IsNullOrEmpty(value) == false)
					m_keysManager.RsaKey.Prk = value.Trim();
				else
					m_keysManager.RsaKey.Prk = string.Empty;
			}
		}

		public string MobilePublicKey
		{
			get { return m_keysManager.RsaKey.Puk; }
			set
			{
				//
				// Remove leading and trailing blanks
				//
				if (String.IsNullOrEmpty(value) == false)
					m_keysManager.RsaKey.Puk = value.Trim();
				else
					m_keysManager.RsaKey.Puk = string.Empty;
			}
		}

        public bool IncludeInCheckForUpdates
        {
            get { return m_includeInCheckForUpdates; }
            set { m_includeInCheckForUpdates = value; }
        }

        public bool IncludeOnCustomerSite
        {
            get { return m_includeOnCustomerSite; }
            set { m_includeOnCustomerSite = value; }
        }

		public bool Selected
		{
			get { return m_selected; }
			set { m_selected = value; }
		}

		public string UniqueID
		{
			get { return m_uniqueID; }
			set { m_uniqueID = value; }
		}

        public EProductStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        /// <summary>
        /// Previous ECC keys; PreviousMEncryptionKeys below exposes the previous RSA keys.
        /// </summary>
        public List<QlmKeyPair> PreviousEncryptionKeys
		{
			get { return m_keysManager.PreviousEccKeys; }
			set { m_keysManager.PreviousEccKeys = value; }
		}

		public List<QlmKeyPair> PreviousMEncryptionKeys
		{
			get { return m_keysManager.PreviousRSAKeys; }
			set { m_keysManager.PreviousRSAKeys = value; }
		}

		/// <summary>
		/// Replacing the manager also changes all key properties, since they read through it.
		/// </summary>
		public QlmKeysManager KeysManager
		{
			get { return m_keysManager; }
			set { m_keysManager = value; }
		}

		public QlmKeyPair ActiveKeyPair
		{
			get { return m_activeKeyPair; }
			set { m_activeKeyPair = value; }
		}

        #endregion
        #region Private Functions

        /// <summary>
        /// ORs the IDs into one bitmask per set: "0:1,0:4;1:2" gives [5, 2, 0, 0]. Entries with a
        /// set outside 0 to 3, a missing field or a non-number throw and are skipped silently; null
        /// or empty input gives all zeros.
        /// </summary>
        public static int[] GetSelectedFeatures(string featureList)
        {
            int[] featureArray = new int[MAX_FEATURE_SET];

            if (featureList != null && string.IsNullOrEmpty(featureList) == false)
            {            
                char[] delims1 = new char[] { ',', ';' };
                char[] delims2 = new char[] { ':', '|' };
                string[] feature_set = featureList.Split(delims1, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < feature_set.Length; i++)
                {
                    var feature_set_info = feature_set[i];

                    try
                    {
                        string[] feature = feature_set_info.Split(delims2, StringSplitOptions.RemoveEmptyEntries);

                        var featureSet = Convert.ToInt32(feature[0]);

                        var featureId = Convert.ToInt32(feature[1]);

                        featureArray[featureSet] |= featureId;
                    }
                    catch
                    { }
                }
            }

            return featureArray;
        }

        /// <summary>
        /// ("0", "4", "Pro") gives "0:4:Pro,"; an empty name gives "0:4,". The trailing comma lets
        /// callers concatenate entries directly.
        /// </summary>
        public static string BuildFeatureString(string featureSet, string featureID, string featureName)
        {
            string result = featureSet + ":" + featureID;

            if (string.IsNullOrEmpty(featureName) == false)
            {
                result = result + ":" + featureName + ",";
            }
            else
            {
                result += ",";
            }

            return result;
        }

        /// <summary>
        /// Replaces the whole feature list; every parsed feature starts deselected.
        /// </summary>
        public void InitializeFeatures(string featureList)
        {
            char[] delims = new char[] { ':' };

            featureList = featureList.Trim();

            string[] features = featureList.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            m_features = new List<QlmFeatureInfo>();

            int index = 0;

            for (int j = 0; j < features.Length; j++)
            {
                string feature = features[j];

                try
                {
                    string thisFeature = feature.Trim();

                    if (thisFeature.Length > 0)
                    {
                        var vals = thisFeature.Split(delims);

                        QlmFeatureInfo info = new QlmFeatureInfo();

                        // Two fields mean "id:name" in set 0; three or more mean "set:id:name",
                        // ignoring extra fields. A single field makes vals[1] throw, so that entry
                        // is logged and skipped.
                        if (vals.Length == 2)
                        {
                            info.Set = 0;
                            info.Id = Convert.ToInt32(vals[0]);
                            info.Name = vals[1];
                        }
                        else
                        {
                            info.Set = Convert.ToInt32(vals[0]);
                            info.Id = Convert.ToInt32(vals[1]);
                            info.Name = vals[2];
                        }

                        info.Selected = false;

                        m_features.Add(info);

                        ++index;
                    }
                }
                catch (Exception ex)
                {
                    IsUtils.IsApp.WriteException(ex, "Invalid Feature list", 5, TAG);
                }


            }
        }

        /// <summary>
        /// Sets every feature to exactly what the license reports, so earlier selections are
        /// overwritten, not merged.
        /// </summary>
        public void InitializeSelectedFeatures(QlmLicense license)
        {
            if (m_features != null)
            {
                foreach (QlmFeatureInfo info in m_features)
                {
                    if (license.IsFeatureEnabledEx(info.Set, info.Id))
                    {
                        info.Selected = true;
                    }
                    else
                    {
                        info.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selected features in sets 0 to 3 are ORed per set and empty sets omitted: set 0 IDs 1
        /// and 4 plus set 2 ID 8 give "0:5;2:8". No selection gives an empty string.
        /// </summary>
        public static string GetSelectedFeaturesBitmaskString(BindingList<QlmFeatureInfo> featuresInfo)
        {
            int[] mask = new int[MAX_FEATURE_SET];

            foreach (QlmFeatureInfo info in featuresInfo)
            {
                if (info.Selected && info.Set >= 0)
                {
                    if (info.Set < MAX_FEATURE_SET)
                    {
                        mask[info.Set] |= info.Id;
                    }
                }
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            for (int i = 0; i < MAX_FEATURE_SET; ++i)
            {
                if (mask[i] != 0)
                {
                    // ';' separates sets, matching the delimiters that GetSelectedFeatures(string)
                    // splits on.
                    if (builder.Length > 0)
                        builder.Append(';');

                    builder.Append($"{i}:{mask[i]}");
                }
            }

            return builder.ToString();
        }

        #endregion
    };
}
