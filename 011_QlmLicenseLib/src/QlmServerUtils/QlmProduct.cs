/*
 * Holds one product's definition: name, numeric ID, major.minor version, encryption and key-pair
 * data, and a single list of features grouped by feature set. Features are parsed from a text list
 * by InitializeFeatures. Their selection comes from per-set bitmasks (SelectFeatures, the static
 * GetSelectedFeatures) or from a validated license (ValidateLicense, then
 * InitializeSelectedFeatures). Selections are written back out as text through BuildFeatureString
 * and GetSelectedFeaturesBitmaskString. Equality uses ID, version and UniqueID, while sorting uses
 * name and then version. Every string property setter except UniqueID trims its input and never
 * stores null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using QlmLicenseLib;
namespace QlmServerUtils;
/// <summary>
/// This class is for storing product information.
/// </summary>
public partial class QlmProduct : System.IComparable
{
	private const string ClassName = "QlmProduct";
	//sorted by?calling IComparable native localised compare
	public int CompareTo_Old(object other)
	{
		// Orders by the text that ToString builds, using Comparer.Default, which compares strings
		// with the current culture; a null other throws here because nothing catches it.
		return Comparer.Default.Compare(this.ToString(), other.ToString());
	}
	//more intelligent compare
	public int CompareTo(object other)
	{
		// Orders by Name first, then by major.minor as a System.Version, so for equal names 1.5
		// sorts before 1.10 because minors 5 and 10 are compared as numbers. Any failure returns
		// 0: an argument that is not a QlmProduct, or is null, fails in the cast or at
		// product.Name and is logged by the outer catch.
		int retVal = 0;
		try
		{
			QlmProduct product = (QlmProduct)other;
			retVal = Comparer.Default.Compare(this.Name, product.Name);
			if (retVal == 0)
			{
				try
				{
					// System.Version rejects negative parts, so a product with a negative version
					// lands in the inner catch, is logged, and keeps the 0 from the equal names.
					System.Version thisVersion = new System.Version(this.MajorVersion, this.MinorVersion);
					System.Version otherVersion = new System.Version(product.MajorVersion, product.MinorVersion);
					retVal = thisVersion.CompareTo(otherVersion);
				}
				catch (System.Exception ex)
				{
					NotificationLogger.Log(ex.Message, 25, StringDecryptor.Get(141457));
				}
			}
		}
		catch (System.Exception ex)
		{
			NotificationLogger.Log(ex.Message, 30, StringDecryptor.Get(141457));
		}
		return retVal;
	}
	private System.String name = "";
	/// <summary>
	/// -1 marks a product with no ID yet; the static GetEnabledFeatures refuses -1 values before
	/// looking a product up.
	/// </summary>
	private System.Int32 id = -1;
	private System.Int32 majorVersion;
	private System.Int32 minorVersion;
	private System.String encryptionKey = "";
	private System.String guid = "";
	/// <summary>
	/// The default engine version comes from StringDecryptor.Get; the EngineVersion setter replaces
	/// it, storing "" for null or empty input.
	/// </summary>
	private System.String engineVersion = StringDecryptor.Get(142162);
	/// <summary>
	/// The three latest-version fields start as null and only become non-null once their setters
	/// run, since those setters never store null.
	/// </summary>
	private System.String latestVersion;
	private System.String latestVersionUrl;
	private System.String latestVersionNotes;
	private System.String productData;
	private System.Boolean selected;
	private System.Boolean includeInCheckForUpdates = true;
	private System.Boolean includeOnCustomerSite = true;
	/// <summary>
	/// Defaults to EProductStatus.Valid, the enum's 0 value.
	/// </summary>
	private QlmProduct.EProductStatus status;
	private System.String uniqueID = "";
	private System.DateTime releaseDate = System.DateTime.MinValue;
	private System.DateTime modifiedDate = System.DateTime.MinValue;
	/// <summary>
	/// Features of every feature set live in this one list; FeatureSet on each entry tells the sets
	/// apart, and selection is kept per entry in IsSelected.
	/// </summary>
	private System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo> productFeatures = new System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo>();
	private System.String vendorID = StringDecryptor.Get(142121);
	private System.String vendorProductID = "";
	/// <summary>
	/// Not taken from the source in the copying constructor, so a copy keeps the key pair created
	/// here.
	/// </summary>
	private QlmKeyPair activeKeyPair = new QlmKeyPair();
	private QlmLicenseLib.QlmProductProperties productProperties = new QlmLicenseLib.QlmProductProperties();
	/// <summary>
	/// Holds the Win32 and mobile key pairs and the previous key lists that the key properties
	/// below read and write through.
	/// </summary>
	private QlmKeysManager keysManager = new QlmKeysManager();
	public QlmProduct()
	{
	}
	/// <summary>
	/// Value equality through AreEqual rather than reference identity, so two separate objects with
	/// the same ID, version and UniqueID compare equal.
	/// </summary>
	public static System.Boolean operator ==(QlmProduct lhs, QlmProduct rhs)
	{
		return AreEqual(lhs, rhs);
	}
	public System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo> CloneFeatures()
	{
		// Each feature is cloned with Clone, so changing selection on the returned list leaves
		// this product's features untouched; the list is presized to the current count.
		System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo> clonedFeatures = new System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo>(this.productFeatures.Count);
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			clonedFeatures.Add((QlmLicenseLib.QlmFeatureInfo)feature.Clone());
		}
		return clonedFeatures;
	}
	public static System.Boolean operator !=(QlmProduct lhs, QlmProduct rhs)
	{
		return !AreEqual(lhs, rhs);
	}
	private static System.Boolean AreEqual(QlmProduct a, QlmProduct b)
	{
		// Two nulls are equal and a null never equals a non-null product, so the operators never
		// dereference null.
		if (a is null)
		{
			return b is null;
		}
		if (b is null)
		{
			return false;
		}
		// Name, keys and features play no part: two products with ID 1002, version 3.50 and the
		// same UniqueID are equal even if their names differ. UniqueID is compared ordinally, and
		// two null UniqueIDs count as equal.
		if (a.ID == b.ID && a.MajorVersion == b.MajorVersion && a.MinorVersion == b.MinorVersion)
		{
			return string.Equals(a.UniqueID, b.UniqueID);
		}
		return false;
	}
	public override System.String ToString()
	{
		// Formats the name, major and minor version; CompareTo_Old sorts on this text.
		return string.Format(StringDecryptor.Get(142216), this.name, this.majorVersion, this.minorVersion);
	}
	public System.String UniqueName()
	{
		// Passes the numeric ID, not the name, to its format, together with the two version
		// numbers.
		return string.Format(StringDecryptor.Get(142236), this.ID, this.majorVersion, this.minorVersion);
	}
	public QlmProduct(System.String name, System.Int32 productID, System.Int32 majorVersion, System.Int32 minorVersion, System.String encryptionKey, System.String guid, System.String featureList, System.DateTime releaseDate, System.DateTime modifiedDate, System.String uniqueID)
	{
		// Fields are written directly, bypassing the trimming setters, so name, key and GUID keep
		// any surrounding spaces and may be null.
		this.name = name;
		this.id = productID;
		this.majorVersion = majorVersion;
		this.minorVersion = minorVersion;
		this.encryptionKey = encryptionKey;
		this.guid = guid;
		this.releaseDate = releaseDate;
		// Replaces the feature list with unselected features parsed from featureList, and throws
		// if featureList is null.
		this.InitializeFeatures(featureList);
		this.modifiedDate = modifiedDate;
		this.uniqueID = uniqueID;
	}
	//used when setting up a new product
	public QlmProduct(QlmProduct product, System.Boolean deselectFeatures)
	{
		// Copies every scalar field of the source; features are cloned one by one, and
		// deselectFeatures clears IsSelected on each clone so the copy starts with none chosen.
		this.name = product.Name;
		this.minorVersion = product.MinorVersion;
		this.encryptionKey = product.EncryptionKey;
		this.id = product.ID;
		this.majorVersion = product.MajorVersion;
		this.guid = product.GUID;
		this.engineVersion = product.EngineVersion;
		this.latestVersion = product.LatestVersion;
		this.latestVersionNotes = product.LatestVersionNotes;
		this.latestVersionUrl = product.LatestVersionUrl;
		this.releaseDate = product.ReleaseDate;
		this.modifiedDate = product.ModifiedDate;
		this.productData = product.ProductData;
		this.productProperties = product.ProductProperties;
		this.vendorID = product.VendorID;
		this.selected = product.Selected;
		this.uniqueID = product.UniqueID;
		this.vendorProductID = product.VendorProductID;
		this.status = product.status;
		this.includeInCheckForUpdates = product.includeInCheckForUpdates;
		this.includeOnCustomerSite = product.includeOnCustomerSite;
		// This object's own keysManager, created by the field initializer, receives only the four
		// key strings; the source's key pair objects are not taken.
		this.keysManager.MobileKeyPair.PrivateKey = product.KeysManager.MobileKeyPair.PrivateKey;
		this.keysManager.MobileKeyPair.PublicKey = product.KeysManager.MobileKeyPair.PublicKey;
		this.keysManager.Win32KeyPair.PrivateKey = product.KeysManager.Win32KeyPair.PrivateKey;
		this.keysManager.Win32KeyPair.PublicKey = product.KeysManager.Win32KeyPair.PublicKey;
		this.productFeatures = new System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo>();
		foreach (QlmLicenseLib.QlmFeatureInfo feature in product.Features)
		{
			QlmLicenseLib.QlmFeatureInfo clonedFeature = (QlmLicenseLib.QlmFeatureInfo)feature.Clone();
			if (deselectFeatures)
			{
				clonedFeature.IsSelected = false;
			}
			this.productFeatures.Add(clonedFeature);
		}
		// The source's previous keys are appended to this keysManager's lists in their original
		// order.
		foreach (QlmKeyPair keyPair in product.KeysManager.PreviousEncryptionKeys)
		{
			this.KeysManager.PreviousEncryptionKeys.Add(keyPair);
		}
		foreach (QlmKeyPair keyPair in product.KeysManager.PreviousMEncryptionKeys)
		{
			this.KeysManager.PreviousMEncryptionKeys.Add(keyPair);
		}
	}
	//features selection options - initial client versions had to match all selected server features
	public System.Boolean IsFeatureEnabled(System.Int32 featureID, System.Int32 selectedFeatures)
	{
		// A feature counts as enabled only when all of its bits are in the mask: ID 4 with mask 6
		// gives 6 & 4 = 4, true; ID 3 with mask 1 gives 1, false; ID 0 is enabled for every mask.
		return (selectedFeatures & featureID) == featureID;
	}
	public void AddFeature(QlmLicenseLib.QlmFeatureInfo feature)
	{
		// Adds through the Features property, so the feature goes into whatever list was last
		// assigned there.
		this.Features.Add(feature);
	}
	public QlmLicenseLib.QlmFeatureInfo[] GetSelectedFeatures(System.Int32 featureSet)
	{
		// Two passes: the first counts matches to size the array and the second fills it in list
		// order; with no matches an empty array comes back.
		System.Int32 count = 0;
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			if (feature.IsSelected && featureSet == feature.FeatureSet)
			{
				count++;
			}
		}
		var features = new QlmLicenseLib.QlmFeatureInfo[count];
		System.Int32 index = 0;
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			if (feature.IsSelected && featureSet == feature.FeatureSet)
			{
				features[index] = feature;
				index++;
			}
		}
		return features;
	}
	public QlmLicenseLib.QlmFeatureInfo GetFeatureInfo(System.Int32 featureSet, System.Int32 featureID)
	{
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			// Null entries are skipped; the first entry matching both set and ID is returned, or
			// null when none matches.
			if (feature != null && feature.FeatureSet == featureSet && featureID == feature.FeatureID)
			{
				return feature;
			}
		}
		return null;
	}
	//features selection options - support a mix of server feature sets
	public System.Int32 GetNumFeatureSets()
	{
		// Counts distinct FeatureSet values by using them as Hashtable keys, so features in sets
		// 0, 0 and 2 give 2, and an empty list gives 0.
		System.Collections.Hashtable featureSets = new System.Collections.Hashtable();
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			if (!featureSets.Contains(feature.FeatureSet))
			{
				featureSets.Add(feature.FeatureSet, feature);
			}
		}
		return featureSets.Count;
	}
	public System.String GetAllSelectedFeatures()
	{
		// Names are included.
		return this.GetAllSelectedFeatures(true);
	}
	public System.String GetAllSelectedFeatures(System.Boolean includeName)
	{
		// Each selected feature adds one BuildFeatureString piece in list order; with includeName
		// false the name is passed as empty, so BuildFeatureString leaves it out.
		System.String retVal = "";
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			if (feature.IsSelected)
			{
				System.String name = "";
				if (includeName)
				{
					name = feature.FeatureName;
				}
				retVal += BuildFeatureString(feature.FeatureSet.ToString(), feature.FeatureID.ToString(), name);
			}
		}
		return retVal;
	}
	public System.String GetAllFeatures()
	{
		// Same piece format as GetAllSelectedFeatures, but every feature is written with its name
		// regardless of selection.
		System.String retVal = "";
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			retVal += BuildFeatureString(feature.FeatureSet.ToString(), feature.FeatureID.ToString(), feature.FeatureName);
		}
		return retVal;
	}
	//get all selected features of the product, in all feature sets.
	public QlmLicenseLib.QlmFeatureInfo[] SelectedFeatures
	{
		get
		{
			// Counts selected features across all sets to size the array, then fills it; the array
			// holds the product's own feature objects, so setting IsSelected through it changes
			// this product.
			System.Int32 count = 0;
			foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
			{
				if (feature.IsSelected)
				{
					count++;
				}
			}
			var features = new QlmLicenseLib.QlmFeatureInfo[count];
			System.Int32 index = 0;
			foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
			{
				if (feature.IsSelected)
				{
					features[index] = feature;
					index++;
				}
			}
			return features;
		}
	}
	//select features
	public void SelectFeatures(System.Int32 featureSet, System.Int32 selectedFeatures)
	{
		// Only features in the given set change, each becoming selected or not by
		// IsFeatureEnabled; selecting set 1 with mask 5 selects IDs 0, 1, 4 and 5 there and clears
		// the rest of set 1.
		foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
		{
			if (feature.FeatureSet == featureSet)
			{
				feature.IsSelected = this.IsFeatureEnabled(feature.FeatureID, selectedFeatures);
			}
		}
	}
	private System.String GetFeatureNames(System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo> features)
	{
		// Names are joined with a separator from StringDecryptor.Get, placed only between names;
		// an empty list gives an empty string.
		System.String retVal = "";
		foreach (QlmLicenseLib.QlmFeatureInfo feature in features)
		{
			if (!string.IsNullOrEmpty(retVal))
			{
				retVal += StringDecryptor.Get(138042);
			}
			retVal += feature.FeatureName;
		}
		return retVal;
	}
	/// <summary>
	/// Turns a bitmask list such as "0:3;1:1" into feature names: for set 0 it picks features whose
	/// IDs fit in mask 3, for set 1 those fitting mask 1, and joins each set's names with
	/// GetFeatureNames.
	/// </summary>
	public System.String ConvertToFeatureNames(System.String featureList, System.String featureSetSeparator)
	{
		System.String retVal = "";
		System.Char[] featureArr = new System.Char[] { ',', ';' };
		System.Char[] featureSetSeparatorArr = new System.Char[] { ':', '|' };
		// A null featureList throws here; an empty or blank one yields no entries and an empty
		// result.
		var featureListArr = featureList.Trim().Split(featureArr, System.StringSplitOptions.RemoveEmptyEntries);
		for (System.Int32 i = 0; i < featureListArr.Length; i++)
		{
			System.String[] parts = featureListArr[i].Split(featureSetSeparatorArr, System.StringSplitOptions.RemoveEmptyEntries);
			// Entries missing a mask or holding non-numbers throw out of the method, since nothing
			// catches them here.
			System.Int32 featureSet = Convert.ToInt32(parts[0]);
			System.Int32 selectedFeatures = Convert.ToInt32(parts[1]);
			System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo> features = new System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo>();
			foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
			{
				if (feature.FeatureSet == featureSet && this.IsFeatureEnabled(feature.FeatureID, selectedFeatures))
				{
					features.Add(feature);
				}
			}
			retVal += this.GetFeatureNames(features);
			// The caller's separator is appended after every set and trimmed from the end
			// afterwards, whatever the separator.
			retVal += featureSetSeparator;
		}
		// All repeated trailing separators are removed, so sets at the end with no matching names
		// leave nothing, while an empty set in the middle still leaves two separators side by
		// side; an empty separator skips the loop.
		while (!string.IsNullOrEmpty(featureSetSeparator) && retVal.EndsWith(featureSetSeparator, StringComparison.Ordinal))
		{
			retVal = retVal.Remove(retVal.Length - featureSetSeparator.Length);
		}
		return retVal;
	}
	//try and validate the license client-side
	public System.Boolean ValidateLicense(QlmLicenseLib.QlmLicense license, System.String licenseKey, System.String computerID, ref System.String errorMessage, out QlmLicenseLib.ELicenseStatus status)
	{
		// This product's ID, name, version, encryption key, GUID, public key and engine version
		// are loaded into the license before validation, so the key is checked against this
		// product's definition.
		System.Boolean retVal = false;
		// errorMessage and status are reset first, so a throw from the license calls leaves them
		// at these values rather than the caller's old ones.
		errorMessage = string.Empty;
		status = QlmLicenseLib.ELicenseStatus.EKeyNotSet;
		license.DefineProduct(this.ID, this.Name, this.MajorVersion, this.MinorVersion, this.EncryptionKey, this.GUID);
		license.PublicKey = this.PublicKey;
		license.EngineVersion = this.EngineVersion;
		errorMessage = license.ValidateLicenseEx(licenseKey, computerID);
		status = (QlmLicenseLib.ELicenseStatus)license.GetStatus();
		System.Int32 statusValue = (System.Int32)status;
		// The key counts as valid only when none of the status bits 8, 16, 32, 128 and 256 is set;
		// only then are features selected from the license and true returned, otherwise the
		// current selection is left as it was.
		if ((statusValue & 8) != 8
			&& (statusValue & 16) != 16
			&& (statusValue & 32) != 32
			&& (statusValue & 256) != 256
			&& (statusValue & 128) != 128)
		{
			this.InitializeSelectedFeatures(license);
			retVal = true;
		}
		return retVal;
	}
	public static System.String ConstructSimpleProductString(System.String productName, System.Int32 productID, System.Int32 majorVersion, System.Int32 minorVersion)
	{
		// format: [ProductID]:[MajorVersion].[MinorVersion]
		if (string.IsNullOrEmpty(productName))
		{
			// A null or empty product name switches to the format that is given the product ID
			// instead of the name.
			return string.Format(StringDecryptor.Get(139007), productID, majorVersion, minorVersion);
		}
		else
		{
			return string.Format(StringDecryptor.Get(138969), productName, majorVersion, minorVersion);
		}
	}
	public static System.String ConstructProductString(System.String productName, System.Int32 productID, System.Int32 majorVersion, System.Int32 minorVersion)
	{
		// [ProductName]:[MajorVersion].[MinorVersion]:[ProductID]
		return string.Format(StringDecryptor.Get(135474), productName, majorVersion, minorVersion, productID);
	}
	public static System.String ConstructProductString(System.String productName, System.Int32 productID, System.String majorVersion, System.String minorVersion)
	{
		// [ProductName]:[MajorVersion].[MinorVersion]:[ProductID]
		return string.Format(StringDecryptor.Get(135619), productName, majorVersion, minorVersion, productID);
	}
	//static veresion of GetEnabledFeatures for use in CommonUtils
	//static version means we are unable to use Linq
	public static System.String GetEnabledFeatures(System.Int32 productID, System.Int32 majorVersion, System.Int32 minorVersion, System.String features, System.String featureSetSeparator)
	{
		// Returns an empty string when any of the three numbers is -1, when the product manager
		// has no matching product, or when anything throws; each case is logged and nothing
		// reaches the caller.
		System.String retVal = System.String.Empty;
		try
		{
			if (productID != -1 && majorVersion != -1 && minorVersion != -1)
			{
				QlmProduct product = QlmApp.productMgr.GetProduct(productID, majorVersion, minorVersion);
				if (product != null)
				{
					// The looked-up product's instance GetEnabledFeatures, given the same feature
					// list and separator, supplies the result.
					retVal = product.GetEnabledFeatures(features, featureSetSeparator);
				}
				else
				{
					NotificationLogger.Log(string.Format(StringDecryptor.Get(135614), productID, majorVersion, minorVersion), 10, StringDecryptor.Get(135289));
				}
			}
			else
			{
				NotificationLogger.Log(string.Format(StringDecryptor.Get(135210), productID, majorVersion, minorVersion), 15, StringDecryptor.Get(135289));
			}
		}
		catch (System.Exception ex)
		{
			ErrorLogger.Log(ex, 5, StringDecryptor.Get(135289));
		}
		return retVal;
	}
	//product name
	public System.String Name
	{
		get
		{
			return this.name;
		}
		// Null, empty or whitespace-only input is stored as "" and other text is trimmed, so Name
		// never returns null after a set; the trimmed string properties below follow the same
		// rule.
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.name = value.Trim();
				return;
			}
			this.name = "";
		}
	}
	public System.String FullName
	{
		get
		{
			// Combines Name with the two version numbers through a StringDecryptor format;
			// FullVersion formats only the version numbers.
			return string.Format(StringDecryptor.Get(135344), this.Name, this.MajorVersion, this.MinorVersion);
		}
	}
	public System.String FullVersion
	{
		get
		{
			return string.Format(StringDecryptor.Get(135958), this.MajorVersion, this.MinorVersion);
		}
	}
	//product ID e.g. 1002
	public System.Int32 ID
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}
	//major version number e.g. 3.50 is 3
	public System.Int32 MajorVersion
	{
		get
		{
			return this.majorVersion;
		}
		set
		{
			this.majorVersion = value;
		}
	}
	//minor version number e.g. 3.50 is 50
	public System.Int32 MinorVersion
	{
		get
		{
			return this.minorVersion;
		}
		set
		{
			this.minorVersion = value;
		}
	}
	//encryption key that corresponds to major.minor versions
	public System.String EncryptionKey
	{
		get
		{
			return this.encryptionKey;
		}
		// This key is handed to the license in ValidateLicense and copied by the copying
		// constructor.
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.encryptionKey = value.Trim();
				return;
			}
			this.encryptionKey = "";
		}
	}
	//not used in the desktop version of the server, but should contain the product engine version
	//needed to validate a product on a local computer.
	public System.String EngineVersion
	{
		// ValidateLicense sets this value as the license's EngineVersion.
		get
		{
			return this.engineVersion;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.engineVersion = value.Trim();
				return;
			}
			this.engineVersion = "";
		}
	}
	//the unique guid of the product binaries
	public System.String GUID
	{
		get
		{
			return this.guid;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.guid = value.Trim();
				return;
			}
			this.guid = "";
		}
	}
	//details of latest version
	public System.String LatestVersion
	{
		get
		{
			return this.latestVersion;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.latestVersion = value.Trim();
				return;
			}
			this.latestVersion = "";
		}
	}
	public System.String LatestVersionUrl
	{
		get
		{
			return this.latestVersionUrl;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.latestVersionUrl = value.Trim();
				return;
			}
			this.latestVersionUrl = "";
		}
	}
	public System.String LatestVersionNotes
	{
		get
		{
			return this.latestVersionNotes;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.latestVersionNotes = value.Trim();
				return;
			}
			this.latestVersionNotes = "";
		}
	}
	public System.String ProductData
	{
		get
		{
			return this.productData;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.productData = value.Trim();
				return;
			}
			this.productData = "";
		}
	}
	//include a limited number of product properties in the generated license file
	public QlmLicenseLib.QlmProductProperties ProductProperties
	{
		// The copying constructor assigns the source's value directly instead of building a new
		// one.
		get
		{
			return this.productProperties;
		}
		set
		{
			this.productProperties = value;
		}
	}
	/// <summary>
	/// The getter returns the live list, so callers that add or remove through it change this
	/// product; assigning, like InitializeFeatures, replaces the whole list.
	/// </summary>
	public System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo> Features
	{
		get
		{
			return this.productFeatures;
		}
		set
		{
			this.productFeatures = value;
		}
	}
	//version release date
	public System.DateTime ReleaseDate
	{
		get
		{
			return this.releaseDate;
		}
		set
		{
			this.releaseDate = value;
		}
	}
	//date item was created or last modified
	public System.DateTime ModifiedDate
	{
		get
		{
			return this.modifiedDate;
		}
		set
		{
			this.modifiedDate = value;
		}
	}
	//private key for WIN32 used by QLM Manager to create activation keys with expiry date for this feature
	public System.String PrivateKey
	{
		// Reads and writes the Win32 pair inside keysManager, so assigning a different KeysManager
		// changes what PrivateKey and PublicKey return.
		get
		{
			return this.keysManager.Win32KeyPair.PrivateKey;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.keysManager.Win32KeyPair.PrivateKey = value.Trim();
				return;
			}
			this.keysManager.Win32KeyPair.PrivateKey = "";
		}
	}
	//public key for WIN32 used by desktop products to validate this feature
	public System.String PublicKey
	{
		// ValidateLicense hands this key to the license as its PublicKey.
		get
		{
			return this.keysManager.Win32KeyPair.PublicKey;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.keysManager.Win32KeyPair.PublicKey = value.Trim();
				return;
			}
			this.keysManager.Win32KeyPair.PublicKey = "";
		}
	}
	//vendor ID for this product
	public System.String VendorID
	{
		get
		{
			return this.vendorID;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.vendorID = value.Trim();
				return;
			}
			this.vendorID = "";
		}
	}
	//vendor product ID for this product
	public System.String VendorProductID
	{
		get
		{
			return this.vendorProductID;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.vendorProductID = value.Trim();
				return;
			}
			this.vendorProductID = "";
		}
	}
	public System.String MobilePrivateKey
	{
		// Same trimming rule as PrivateKey, applied to the mobile key pair of keysManager.
		get
		{
			return this.keysManager.MobileKeyPair.PrivateKey;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.keysManager.MobileKeyPair.PrivateKey = value.Trim();
				return;
			}
			this.keysManager.MobileKeyPair.PrivateKey = "";
		}
	}
	public System.String MobilePublicKey
	{
		get
		{
			return this.keysManager.MobileKeyPair.PublicKey;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				this.keysManager.MobileKeyPair.PublicKey = value.Trim();
				return;
			}
			this.keysManager.MobileKeyPair.PublicKey = "";
		}
	}
	public System.Boolean IncludeInCheckForUpdates
	{
		get
		{
			return this.includeInCheckForUpdates;
		}
		set
		{
			this.includeInCheckForUpdates = value;
		}
	}
	public System.Boolean IncludeOnCustomerSite
	{
		get
		{
			return this.includeOnCustomerSite;
		}
		set
		{
			this.includeOnCustomerSite = value;
		}
	}
	//used by the GUI.
	public System.Boolean Selected
	{
		get
		{
			return this.selected;
		}
		set
		{
			this.selected = value;
		}
	}
	//used by portal server
	public System.String UniqueID
	{
		get
		{
			return this.uniqueID;
		}
		// Unlike the other string properties, stored as given without trimming and may hold null,
		// which matters because AreEqual compares it exactly.
		set
		{
			this.uniqueID = value;
		}
	}
	//version status
	public QlmProduct.EProductStatus Status
	{
		get
		{
			return this.status;
		}
		set
		{
			this.status = value;
		}
	}
	//previous encryption keys used to enciper license keys before major
	//version upgrade. These keys are used by the server portal to create 
	//activation keys in V1 version format for legacy clients.
	public System.Collections.Generic.List<QlmKeyPair> PreviousEncryptionKeys
	{
		// Delegates to keysManager, so replacing KeysManager swaps these lists as well.
		get
		{
			return this.keysManager.PreviousEncryptionKeys;
		}
		set
		{
			this.keysManager.PreviousEncryptionKeys = value;
		}
	}
	//previous MEncryption keys used to mencipher activation keys before major
	//version upgrade.
	public System.Collections.Generic.List<QlmKeyPair> PreviousMEncryptionKeys
	{
		get
		{
			return this.keysManager.PreviousMEncryptionKeys;
		}
		set
		{
			this.keysManager.PreviousMEncryptionKeys = value;
		}
	}
	//QlmKeys management
	public QlmKeysManager KeysManager
	{
		get
		{
			return this.keysManager;
		}
		set
		{
			this.keysManager = value;
		}
	}
	//Key information
	public QlmKeyPair ActiveKeyPair
	{
		get
		{
			return this.activeKeyPair;
		}
		set
		{
			this.activeKeyPair = value;
		}
	}
	/// <summary>
	/// Held in the status field and copied by the copying constructor; Valid, value 0, is the
	/// default.
	/// </summary>
	public enum EProductStatus : System.Int32
	{
		Valid = 0,
		Deleted = 1,
		DeletedUploaded = 2,
	}
	/// <summary>
	/// ProductPropertyMatchOptions enumeration
	/// </summary>
	public enum ProductPropertyMatchOptions : System.Int32
	{
		[System.ComponentModel.Description("MatchOne: Match at least one selected product property")]
		MatchOne = 0,
		[System.ComponentModel.Description("MatchAll: Match all selected product properties ")]
		MatchAll = 1,
	}
	/// <summary>
	/// MergeResultsOptions enumeration
	/// </summary>
	public enum MergeResultsOptions : System.Int32
	{
		[System.ComponentModel.Description("Union: Include all records")]
		Union = 0,
		[System.ComponentModel.Description("Intersect: Include records that intersect")]
		Intersect = 1,
	}
	/// <summary>
	/// FeatureMatchOptions enumeration
	/// </summary>
	public enum FeatureMatchOptions : System.Int32
	{
		[System.ComponentModel.Description("MatchOne: Match at least one selected feature")]
		MatchOne = 0,
		[System.ComponentModel.Description("MatchAll: Match all selected features ")]
		MatchAll = 1,
		[System.ComponentModel.Description("MatchAllExclusive: Match selected features exclusively")]
		MatchAllExclusive = 2,
	}
	//static veresion of GetSelectedFeatures for use in CommonUtils
	//static version means we are unable to use Linq
	public static System.Int32[] GetSelectedFeatures(System.String featureList)
	{
		// Builds one OR-ed mask per feature set, indexed by set: "0:3;0:4;2:1" gives [7, 0, 1, 0],
		// and a null or empty list gives four zeros.
		var selectedFeatures = new System.Int32[MAX_FEATURE_SET];
		if (!string.IsNullOrEmpty(featureList))
		{
			System.Char[] featureArr = new System.Char[] { ',', ';' };
			System.Char[] featureSetSeparatorArr = new System.Char[] { ':', '|' };
			var selectedFeatureListArr = featureList.Split(featureArr, System.StringSplitOptions.RemoveEmptyEntries);
			for (System.Int32 i = 0; i < selectedFeatureListArr.Length; i++)
			{
				System.Int32 a = 0;
				System.Int32 b = 0;
				System.String x = selectedFeatureListArr[i];
				try
				{
					// The empty catch skips bad entries: a missing mask, a non-number, or a set
					// outside 0 to MAX_FEATURE_SET - 1 that overruns the array.
					var aValue = x.Split(featureSetSeparatorArr, System.StringSplitOptions.RemoveEmptyEntries);
					a = Convert.ToInt32(aValue[0]);
					b = Convert.ToInt32(aValue[1]);
					selectedFeatures[a] = selectedFeatures[a] | b;
				}
				catch
				{
					// Ignore any exceptions
				}
			}
		}
		return selectedFeatures;
	}
	public static System.String BuildFeatureString(System.String featureSet, System.String featureID, System.String featureName)
	{
		// Set and ID are joined by a separator from StringDecryptor.Get; a non-empty name follows
		// after the same separator, and each piece ends with a second StringDecryptor string, so
		// pieces can be concatenated directly as GetAllFeatures does.
		System.String retVal = featureSet + StringDecryptor.Get(136113) + featureID;
		if (!string.IsNullOrEmpty(featureName))
		{
			retVal = retVal + StringDecryptor.Get(136113) + featureName + StringDecryptor.Get(135801);
		}
		else
		{
			retVal = retVal + StringDecryptor.Get(135801);
		}
		return retVal;
	}
	/// <summary>
	/// Initialize features from a string with entries "featureID:featureName" or "featureSet:featureID:featureName",
	/// separated by ',' or ';'. Entries without a feature set are placed in the first feature set, with bitmask index 0.
	/// </summary>
	public void InitializeFeatures(System.String featureList)
	{
		// Parses "1:Basic;2:4:Pro" into set 0 ID 1 named Basic and set 2 ID 4 named Pro, all
		// unselected; only ':' separates parts here, unlike the ':' or '|' accepted by the bitmask
		// parsers.
		System.Char[] featureArr = new[] { ',', ';' };
		// A null list throws here, outside the try, so the constructor that calls this fails on
		// null.
		featureList = featureList.Trim();
		System.String[] featureListArr = featureList.Split(featureArr, System.StringSplitOptions.RemoveEmptyEntries);
		this.productFeatures = new System.Collections.Generic.List<QlmLicenseLib.QlmFeatureInfo>();
		System.Char[] featureSetSeparatorArr = new[] { ':' };
		for (System.Int32 i = 0; i < featureListArr.Length; i++)
		{
			System.String entry = featureListArr[i];
			try
			{
				System.String n = entry.Trim();
				if (n.Length > 0)
				{
					// Parts are not trimmed individually, so a name keeps spaces next to its
					// colon; entries with more than three parts use the first three.
					System.String[] b = n.Split(featureSetSeparatorArr);
					QlmLicenseLib.QlmFeatureInfo newFeature = new QlmLicenseLib.QlmFeatureInfo();
					if (b.Length == 2)
					{
						newFeature.FeatureSet = 0;
						newFeature.FeatureID = Convert.ToInt32(b[0]);
						newFeature.FeatureName = b[1];
					}
					else
					{
						// A single-part entry reaches this branch and fails on b[1], and like
						// entries with non-numeric numbers it is logged and skipped.
						newFeature.FeatureSet = Convert.ToInt32(b[0]);
						newFeature.FeatureID = Convert.ToInt32(b[1]);
						newFeature.FeatureName = b[2];
					}
					newFeature.IsSelected = false;
					this.productFeatures.Add(newFeature);
				}
			}
			catch (System.Exception ex)
			{
				InstanceHolder420.Log(ex, StringDecryptor.Get(136558), 5, StringDecryptor.Get(134673));
			}
		}
	}
	/// <summary>
	/// Overwrites every feature's IsSelected with what the license reports for its set and ID, so
	/// selections the license lacks are cleared; a null list is left alone.
	/// </summary>
	public void InitializeSelectedFeatures(QlmLicenseLib.QlmLicense license)
	{
		if (this.productFeatures != null)
		{
			foreach (QlmLicenseLib.QlmFeatureInfo feature in this.productFeatures)
			{
				if (license.IsFeatureEnabledEx(feature.FeatureSet, feature.FeatureID))
				{
					feature.IsSelected = true;
				}
				else
				{
					feature.IsSelected = false;
				}
			}
		}
	}
	/// <summary>
	/// Builds a bitmask string representation of selected product features.
	/// Example: 0:7;1:1;2:2 represents the selected feature bitmasks 7, 1 and 2 in feature sets 0, 1 and 2.
	/// </summary>
	/// <param name="featuresInfo">Feature information object.</param>
	/// <returns>The string representation of selected product features.</returns>
	public static System.String GetSelectedFeaturesBitmaskString(System.ComponentModel.BindingList<QlmLicenseLib.QlmFeatureInfo> featuresInfo)
	{
		// Only selected features in sets 0 to 3 count, matching MAX_FEATURE_SET; IDs within a set
		// are OR-ed, so IDs 1, 2 and 4 selected in set 0 give 7.
		var featureSetBitmask = new int[4];
		foreach (QlmLicenseLib.QlmFeatureInfo info in featuresInfo)
		{
			if (info.IsSelected && info.FeatureSet >= 0 && info.FeatureSet < 4)
			{
				featureSetBitmask[info.FeatureSet] = featureSetBitmask[info.FeatureSet] | info.FeatureID;
			}
		}
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < 4; i++)
		{
			// Sets with no selected bits are omitted, and ';' goes only between written sets, so
			// an empty list gives an empty string.
			if (featureSetBitmask[i] != 0)
			{
				if (sb.Length > 0)
				{
					sb.Append(';');
				}
				sb.Append(i);
				sb.Append(StringDecryptor.Get(131430));
				sb.Append(featureSetBitmask[i]);
			}
		}
		return sb.ToString();
	}
	public const System.Int32 MAX_FEATURES = 8;
	/// <summary>
	/// Sizes the array returned by the static GetSelectedFeatures, so feature set indexes there run
	/// from 0 to 3.
	/// </summary>
	public const System.Int32 MAX_FEATURE_SET = 4;
}
