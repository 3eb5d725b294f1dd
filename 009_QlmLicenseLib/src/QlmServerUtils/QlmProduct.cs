/*
 * Describes one licensable product: its name, ID, major and minor version, encryption keys and the
 * features it supports, grouped into numbered sets. Feature lists travel as strings of
 * "set:id[:name]" entries separated by ',' or ';'; InitializeFeatures and the static
 * GetSelectedFeatures read them, while BuildFeatureString, GetAllFeatures and
 * GetSelectedFeaturesBitmaskString write them. Within a set, feature IDs are bit values that are
 * ORed into a mask, and SelectFeatures, IsFeatureEnabled and ValidateLicense turn a mask or a
 * license back into per-feature Selected flags. Keys live in a QlmKeysManager:
 * PrivateKey/PublicKey read and write its ECC pair and the Mobile keys its RSA pair. Equality uses
 * ID, versions and UniqueID, while sorting uses name then version.
 */
using System;
using System.Collections;
using System.Text;
using IsUtils;
using QlmLicenseLib;
using System.Collections.Generic;
using System.ComponentModel;

namespace QlmServerUtils
{
    /// <summary>
 	/// Summary description for QlmProduct.
 	/// </summary>
 	public class QlmProduct : IComparable
 	{
		const string LOG_SRC = nameof(QlmProduct);

		public const int MAX_FEATURES = 8;
		public const int MAX_FEATURE_SET = 4;

 		public enum EProductStatus
		{
			Valid,
			Deleted,
			DeletedUploaded,
		}

		/// <summary>
		/// Results filtering options; defines strictness of matching when the feature filter is applied
		/// </summary>
		public enum FeatureMatchOptions
		{
			[Description( "MatchOne: Match at least one selected feature" )]
			MatchOne = 0,
			[Description( "MatchAll: Match all selected features " )]
			MatchAll,
			[Description( "MatchAllExclusive: Match selected features exclusively" )]
			MatchAllExclusive
		};

		/// <summary>
		/// Merge results options.
		/// </summary>
		public enum MergeResultsOptions
		{
			[Description( "Union: Include all records" )]
			Union = 0,
			[Description( "Intersect: Include records that intersect" )]
			Intersect
		};

		/// <summary>
		/// Results filtering options; defines strictness of matching when the product property filter is applied
		/// </summary>
		public enum ProductPropertyMatchOptions
		{
			[Description( "MatchOne: Match at least one selected product property" )]
			MatchOne = 0,
			[Description( "MatchAll: Match all selected product properties " )]
			MatchAll
		};

		#region Implementation of IComparable
		/// <summary>
		/// Comparison of product names. The sort order is product name then product version.
		/// </summary>
		/// <param name="other">[IN] Product to compare this product to.</param>
		/// <returns>-1, 0, 1</returns>
		public int CompareTo_Old( object other )
		{
			return Comparer.Default.Compare( this.ToString(), other.ToString( ) );
		}

		/// <summary>
		/// Orders by name, then by version numerically: "App" 2.10 sorts after "App" 2.9. A null or
		/// non-product argument throws inside the try; the exception is logged and 0 is returned.
		/// </summary>
		public int CompareTo( object other )
		{
			int res = 0;

			try
			{
				QlmProduct p = (QlmProduct)other;
				res = Comparer.Default.Compare( Name, p.Name );
				if( res == 0 )
				{
					try
					{
						// Version rejects negative parts, so a product with version -1 throws
						// here; the exception is logged and the result stays 0 from the name
						// comparison.
						Version version = new Version( MajorVersion, MinorVersion );
						Version otherVersion = new Version( p.MajorVersion, p.MinorVersion );
						// Equal versions give 0, so two products with the same name and
						// version compare as equal.
						res = version.CompareTo( otherVersion );
					}
					catch( Exception e )
					{
						IsApp.WriteError( e.Message, 25, LOG_SRC );
					}
				}
			}
			catch( Exception e )
			{
				IsApp.WriteError( e.Message, 30, LOG_SRC );
			}

			return res;
		}
		#endregion

 		#region Operator overloads

		/// <summary>
		/// Returns true if two products are the same
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public static bool operator == ( QlmProduct lhs, QlmProduct rhs )
		{
			return IsEqual( lhs, rhs );
		}

		/// <summary>
		/// Returns a list of new QlmFeatureInfo instances made with the copy constructor, so
		/// changing Selected on the copies does not touch this product's own feature objects.
		/// </summary>
		public List<QlmFeatureInfo>	CloneFeatures()
		{
			List<QlmFeatureInfo>	tempFeatures = new List<QlmFeatureInfo>( this.features.Count );

			foreach( QlmFeatureInfo featureInfo in this.features )
			{
				QlmFeatureInfo	newFeatureInfo = new QlmFeatureInfo( featureInfo );
				tempFeatures.Add( newFeatureInfo );
			}

			return tempFeatures;
		}

		public static bool	operator !=( QlmProduct lhs, QlmProduct rhs )
		{
			return !IsEqual( lhs, rhs );
		}

		/// <summary>
		/// Two nulls are equal and one null is unequal. Otherwise ID, major and minor versions and
		/// UniqueID must all match; Name is not compared, so a renamed product still equals its
		/// original.
		/// </summary>
		static bool IsEqual( QlmProduct a, QlmProduct b )
		{
			// check for null on left side and right side
			if( ReferenceEquals( a, null ) )
			{
				return ( ReferenceEquals( b, null )
					     ? true // null == null = true
					     : false ); // a is null and b is not null; false			
			}
			else if( ReferenceEquals( b, null ) )
			{
				return ( ReferenceEquals( a, null )
						 ? true 
						 : false ); // b is null and a is not null; false
			}

			// Check whether the compared objects reference the same data.
			if( a.ID == b.ID &&
				a.MajorVersion == b.MajorVersion &&
				a.MinorVersion == b.MinorVersion &&
				a.UniqueID == b.UniqueID )
			{
				return true;
			}

			return false;
		}

		public override string ToString()
		{
			// For example "Editor 2.1".
			return String.Format( "{0} {1}.{2}", name, majorVersion, minorVersion );
		}

		public string	UniqueName()
		{
			// For example "Product_12_2.1"; unlike ToString it uses the ID rather than the name.
			return String.Format( "Product_{0}_{1}.{2}", ID, majorVersion, minorVersion );
		}

		#endregion

 		#region member Vars

		string name = string.Empty;
		/// <summary>
		/// -1 marks an unset ID; GetEnabledFeatures rejects -1 in any of the ID or version
		/// arguments.
		/// </summary>
		int productID = -1;
		int majorVersion = 0;
		int minorVersion = 0;
		string encryptionKey = string.Empty;
		string guid = string.Empty;
		string engineVersion = "5.0.00";
		DateTime releaseDate = DateTime.MinValue;
		DateTime modifiedDate = DateTime.MinValue;
		List<QlmFeatureInfo> features = new List<QlmFeatureInfo>();
		string vendorID = "<None>";
		string vendorProductID = string.Empty;
		/// <summary>
		/// The three latest-version fields start null, but their setters never store null again:
		/// null or empty input becomes an empty string.
		/// </summary>
		string latestVersion = null;
		string latestVersionNotes = null;
		string latestVersionUrl = null;
		string productData = null;
		/// <summary>
		/// Held apart from keysManager; the copy constructor does not copy it, so a copy starts
		/// with a fresh empty pair.
		/// </summary>
		QlmKeyPair activeKeyPair = new QlmKeyPair();
		QlmProductProperties productProperties = new QlmProductProperties();
		QlmKeysManager keysManager = new QlmKeysManager();
		bool selected = false;
		bool checkForUpdates = true;
		bool onCustomerSite = true;
		string uniqueID = string.Empty;
		EProductStatus status = EProductStatus.Valid;

		public QlmProduct()
		{
		}

		/// <summary>
		/// Every feature parsed from featureList starts unselected. featureList must not be null,
		/// because InitializeFeatures calls Trim on it outside its try block.
		/// </summary>
		public QlmProduct( string name, int productID, int majorVersion, int minorVersion, string encryptionKey, string guid, string featureList, DateTime releaseDate, DateTime modifiedDate, string uniqueID )
		{
			this.name = name;
			this.productID = productID;
			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;
			this.encryptionKey = encryptionKey;
			this.guid = guid;
			this.releaseDate = releaseDate;
			this.modifiedDate = modifiedDate;
			this.uniqueID = uniqueID;

			InitializeFeatures( featureList );
		}

		/// <summary>
		/// Scalar fields and key strings are copied into this instance's own keysManager. Features
		/// become new instances, cleared when deselectFeatures is true. ProductProperties and the
		/// QlmKeyPair objects in the previous-key lists are shared references, so changing one of
		/// them changes both products.
		/// </summary>
		public QlmProduct( QlmProduct product, bool deselectFeatures )
		{
			name = product.Name;
			productID = product.ID;
			majorVersion = product.MajorVersion;
			minorVersion = product.MinorVersion;
			encryptionKey = product.EncryptionKey;
			guid = product.GUID;
			uniqueID = product.UniqueID;
			releaseDate = product.ReleaseDate;
			modifiedDate = product.ModifiedDate;
			engineVersion = product.EngineVersion;
			latestVersion = product.LatestVersion;
			latestVersionNotes = product.LatestVersionNotes;
			latestVersionUrl = product.LatestVersionUrl;

			// clone keys
			keysManager.RsaKey.Prk = product.KeysManager.RsaKey.Prk;
			keysManager.RsaKey.Puk = product.KeysManager.RsaKey.Puk;

			keysManager.EccKey.Prk = product.KeysManager.EccKey.Prk;
			keysManager.EccKey.Puk = product.KeysManager.EccKey.Puk;

			selected = product.Selected;
			vendorID = product.VendorID;
			vendorProductID = product.VendorProductID;
			productData = product.ProductData;
			productProperties = product.ProductProperties;
			checkForUpdates = product.checkForUpdates;
			onCustomerSite = product.onCustomerSite;
			status = product.status;

			features = new List<QlmFeatureInfo>();
			foreach( QlmFeatureInfo fInfo in product.Features )
			{
				QlmFeatureInfo newFInfo = new QlmFeatureInfo( fInfo );
				if( deselectFeatures )
				{
					newFInfo.Selected = false;
				}
				features.Add( newFInfo );
			}

			// clone previous keys
			foreach( QlmKeyPair pk in product.KeysManager.PreviousEccKeys )
			{
				this.KeysManager.PreviousEccKeys.Add( pk );
			}

			// clone previous keys
			foreach( QlmKeyPair pk in product.KeysManager.PreviousRSAKeys )
			{
				this.KeysManager.PreviousRSAKeys.Add( pk );
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// True only when every bit of featureID is set in the mask: ID 4 with mask 6 is true, ID 3
		/// with mask 1 is false, and ID 0 is always true.
		/// </summary>
		public bool IsFeatureEnabled( int featureID, int selectedFeatures )
		{
			return ( ( ( selectedFeatures & featureID ) == featureID ) ? true : false );
		}

		public void AddFeature( QlmFeatureInfo feature )
		{
			Features.Add( feature );
		}
		/// <summary>
		/// Counts the selected features in the set first to size the array exactly, then fills it
		/// in list order. The array holds the product's own feature objects, not copies.
		/// </summary>
		public QlmFeatureInfo[] GetSelectedFeatures( int featureSet )
		{
			int sizeOfArray = 0;
			foreach( QlmFeatureInfo featureInfo in features )
			{
				if( featureInfo.Selected )
				if( featureSet == featureInfo.Set )
				{
					sizeOfArray++;
				}
			}

			QlmFeatureInfo[] tempFeatures = new QlmFeatureInfo[sizeOfArray];
			int i = 0;
			foreach( QlmFeatureInfo featureInfo in features )
			{
				if( featureInfo.Selected )
				if( featureSet == featureInfo.Set )
				{
					tempFeatures[i] = featureInfo;
					i++;
				}
			}

			return tempFeatures;
		}

		/// <summary>
		/// Returns the first entry matching both set and ID, skipping null entries, or null when
		/// none matches.
		/// </summary>
		public QlmFeatureInfo GetFeatureInfo( int featureSet, int featureID )
		{
			QlmFeatureInfo retFInfo = null;

			// Don't check if selected, caller needs to know if any is selected
			foreach( QlmFeatureInfo featureInfo in features )
			{
				if( featureInfo != null && featureInfo.Set == featureSet && featureID == featureInfo.Id )
				{
					retFInfo = featureInfo;
					break;
				}
			}

			return retFInfo;
		}

		/// <summary>
		/// Counts distinct Set values: features in sets 0, 0 and 2 give 2.
		/// </summary>
		public int GetNumFeatureSets()
		{
			Hashtable featureSets = new Hashtable();
			foreach( QlmFeatureInfo set in features )
			{
				if( !featureSets.Contains( set.Set ) )
				{
					featureSets.Add( set.Set, set );
				}
			}

			return featureSets.Count;
		}

		public string GetAllSelectedFeatures()
		{
			return GetAllSelectedFeatures( true );
		}

		/// <summary>
		/// A selected feature in set 0 with ID 1 named "Pro" and one in set 1 with ID 4 give
		/// "0:1:Pro;1:4:…;" with names, or "0:1;1:4;" when includeName is false.
		/// </summary>
		public string GetAllSelectedFeatures( bool includeName )
		{
			string list = string.Empty;

			foreach( QlmFeatureInfo featureInfo in features )
			{
				if( featureInfo.Selected )
				{
					string nm = string.Empty;
					if( includeName )
					{
						nm = featureInfo.Name;
					}
					list += BuildFeatureString( featureInfo.Set.ToString(), featureInfo.Id.ToString(), nm );
				}
			}

			return list;
		}

		/// <summary>
		/// Includes every feature whether selected or not, in the set:id:name form that
		/// InitializeFeatures reads when names are present.
		/// </summary>
		public string GetAllFeatures()
		{
			string list = string.Empty;

			foreach( QlmFeatureInfo featureInfo in features )
			{
				list += BuildFeatureString( featureInfo.Set.ToString(), featureInfo.Id.ToString(), featureInfo.Name );
			}

			return list;
		}

		/// <summary>
		/// Like GetSelectedFeatures(int) but across all sets, using the same count-then-fill
		/// pattern.
		/// </summary>
		public QlmFeatureInfo[] SelectedFeatures
		{
			get
			{
				int sizeOfArray = 0;
				foreach( QlmFeatureInfo featureInfo in features )
				{
					if( featureInfo.Selected )
					{
						sizeOfArray++;
					}
				}

				QlmFeatureInfo[] tempFeatures = new QlmFeatureInfo[sizeOfArray];
				int i = 0;
				foreach( QlmFeatureInfo featureInfo in features )
				{
					if( featureInfo.Selected )
					{
						tempFeatures[i] = featureInfo;
						i++;
					}
				}

				return tempFeatures;
			}
		}


		/// <summary>
		/// Only features in featureSet change. With set 1 and mask 5, IDs 1 and 4 become selected
		/// and ID 2 deselected, while features in other sets keep their flags.
		/// </summary>
		public void SelectFeatures( int featureSet, int selectedFeatures )
		{
			foreach( QlmFeatureInfo featureInfo in features )
			{
				if( featureInfo.Set == featureSet )
				{
					featureInfo.Selected = IsFeatureEnabled( featureInfo.Id, selectedFeatures );
				}
			}
		}

		/// <summary>
		/// Joins names with commas and no spaces.
		/// </summary>
		string CreateFeatureNames( List<QlmFeatureInfo> FilterResult )
		{
			string featureNames = string.Empty;
			foreach( QlmFeatureInfo f in FilterResult )
			{
				if( !String.IsNullOrEmpty( featureNames ) )
				{
					featureNames += ",";
				}
				featureNames += f.Name;
			}
			return featureNames;
		}

		/// <summary>
		///  Converts feature(s) id list into feature(s) names list.
		/// </summary>
		/// <param name="featureList">
		///  Set:[feature ID|feature ID|...]
		///  ex: 0:1|2,1:1|2
		///  
		/// </param>
		/// <returns></returns>
		public string ConvertToFeatureNames( string featureList, string featureSetSeparator )
		{
			// Each ',' or ';' group is "set:id|id…". For the input "0:1|2,1:4" and separator " /
			// ", the names of the matches in set 0 are comma-joined, followed by " / ", then set
			// 1's names. Groups with no registered match add nothing. Non-numeric parts throw
			// FormatException to the caller.
			var featureNames = string.Empty;

			var sepFList = new[] { ',', ';' };
			var sepFeature = new[] { ':', '|' };

			var featureLists = featureList.Trim().Split( sepFList, StringSplitOptions.RemoveEmptyEntries );
			foreach( var fList in featureLists )
			{
				// This local array named features hides the field, so the product's list is
				// reached through this.Features.
				var features = fList.Split( sepFeature, StringSplitOptions.RemoveEmptyEntries );
				var set = Convert.ToInt32( features[0] );
				List<QlmFeatureInfo> qlmFeatureInfo = null;
				for( int i = 1; i < features.Length; i++ )
				{
					var id = Convert.ToInt32( features[i] );

					// Find not necessarily first because a requested feature might not be registered.
					// ex: product has all features, but requested ones are 1:1, and 1:4096.
					// The 1:1 is not available, so things are mixed up with a simple index.
					var found = QlmFeatureInfo.FindFeaturesInfo( this.Features, set, id );
					if( found != null )
					{
						if( qlmFeatureInfo == null )
						{
							qlmFeatureInfo = new List<QlmFeatureInfo>();
						}
						qlmFeatureInfo.AddRange( found );
					}
				}
				if( qlmFeatureInfo != null )
				{
					featureNames += CreateFeatureNames( qlmFeatureInfo );
					featureNames += featureSetSeparator;
				}
			}

			// remove last feature separator
			while( !String.IsNullOrEmpty( featureNames ) && !String.IsNullOrEmpty( featureSetSeparator ) && featureNames.EndsWith( featureSetSeparator, StringComparison.Ordinal ) )
			{
				featureNames = featureNames.Remove( featureNames.Length - featureSetSeparator.Length, featureSetSeparator.Length );
			}

			return featureNames;
		}

		/// <summary>
		/// Loads this product's definition and ECC keys into license, which is changed by the call.
		/// Then it reads the details text into errorMessage and the status. Features are
		/// re-selected from the license only when none of the five listed status values are
		/// flagged; otherwise they keep their earlier selection and false is returned.
		/// </summary>
		public bool ValidateLicense( QlmLicense license, string licenseKey, string computerID, ref string errorMessage, out ELicenseStatus status )
		{
			bool isValid = false;
			errorMessage = string.Empty;
			status = ELicenseStatus.EKeyNotSet;

			license.DefineProduct( ID, Name, MajorVersion, MinorVersion, EncryptionKey, GUID );
			license.PublicKey = PublicKey;
			license.PrivateKey = PrivateKey;

			errorMessage = license.GetLicenseDetails( licenseKey, computerID );
			status = license.GetStatus();

			if( !IsMiscPT.CompareFlag( (int)status, 8 ) &&
				!IsMiscPT.CompareFlag( (int)status, 16 ) &&
				!IsMiscPT.CompareFlag( (int)status, 32 ) &&
				!IsMiscPT.CompareFlag( (int)status, 256 ) &&
				!IsMiscPT.CompareFlag( (int)status, 128 ) )
			{
				InitializeSelectedFeatures( license );
				isValid = true;
			}

			return isValid;
		}

		public static string ConstructSimpleProductString( string productName, int productID, int majorVersion, int minorVersion )
		{
			// With no name the ID is shown instead: "ID: 12 Version: 2.1".
			if( String.IsNullOrEmpty( productName ) )
			{
				return String.Format( "ID: {0} Version: {1}.{2}", productID.ToString( ), majorVersion.ToString( ), minorVersion.ToString( ) );
			}

			return String.Format( "{0} {1}.{2}", productName, majorVersion.ToString( ), minorVersion.ToString( ) );
		}

		public static string ConstructProductString( string productName, int productID, int majorVersion, int minorVersion )
		{
			// For example "Editor 2.1 [product ID:12]".
			return String.Format( "{0} {1}.{2} [product ID:{3}]", productName, majorVersion.ToString(), minorVersion.ToString(), productID.ToString() );
		}

		public static string ConstructProductString( string productName, int productID, string majorVersion, string minorVersion )
		{
			return String.Format( "{0} {1}.{2} [product ID:{3}]", productName, majorVersion, minorVersion, productID.ToString() );
		}

		/// <summary>
		/// Resolves the product through the shared QlmApp.productMgr and converts features with
		/// ConvertToFeatureNames. If any argument is -1, the product is not found or an exception
		/// is thrown, the problem is logged and an empty string is returned.
		/// </summary>
		public static string GetEnabledFeatures( int productID, int majorVersion, int minorVersion, string features, string featureSetSeparator )
		{
			string enabledFeatures = string.Empty;

			try
			{
				if( productID != -1 && majorVersion != -1 && minorVersion != -1 )
				{
					QlmProduct product = QlmApp.productMgr.FindProduct( productID, majorVersion, minorVersion );
					if( product != null )
					{
						enabledFeatures = product.ConvertToFeatureNames( features, featureSetSeparator );
					}
					else
					{
						IsApp.WriteError( string.Format( "GetEnabledFeatures did not find product ID: {0}, major:{1}, minor{2}", productID, majorVersion, minorVersion ), 10, LOG_SRC );
					}
				}
				else
				{
					IsApp.WriteError( string.Format( "GetEnabledFeatures invalid product ID: {0}, major:{1}, minor{2}", productID, majorVersion, minorVersion ), 15, LOG_SRC );
				}
			}
			catch( Exception e )
			{
				IsApp.WriteException( e, 5, LOG_SRC );
			}

			return enabledFeatures;
		}
		#endregion

 		#region Properties

  		/// <summary>
  		/// Product name
  		/// </summary>
  		public string Name
  		{
  			get { return name; }
  			// Like the other string setters here, trims input and stores an empty string for null
  			// or empty, so "  Editor " becomes "Editor" and whitespace-only input becomes "".
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					name = value.Trim(); 
				}
				else
				{
					name = string.Empty;
				}
			}
  		}
		public string	FullName
		{
			get
			{
				return string.Format( "{0} {1}.{2}", Name, MajorVersion, MinorVersion );
			}
		}
		public string FullVersion
		{
			get
			{
				return string.Format( "{0}.{1}", MajorVersion, MinorVersion );
			}
		}

  		/// <summary>
  		/// Product ID as reistered on the server
  		/// </summary>
  		public int ID
  		{
  			get { return productID; }
  			set { productID = value; }
  		}

  		/// <summary>
  		/// Major version number
  		/// </summary>
  		public int MajorVersion
  		{
  			get { return majorVersion; }
  			set { majorVersion = value; }
  		}
  
  		/// <summary>
  		/// Minor version number
  		/// </summary>
  		public int MinorVersion
  		{
  			get { return minorVersion; }
  			set { minorVersion = value; }
  		}

  		/// <summary>
  		/// Product license encryption key
  		/// </summary>
  		public string EncryptionKey
  		{
  			get { return encryptionKey; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					encryptionKey = value.Trim(); 
				}
				else
				{
					encryptionKey = string.Empty;
				}
			}
  		}

  		/// <summary>
  		/// Product engine version
  		/// </summary>
  		public string EngineVersion
  		{
  			get { return engineVersion; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					engineVersion = value.Trim(); 
				}
				else
				{
					engineVersion = string.Empty;
				}
			}
  		}

  		/// <summary>
  		/// Product GUID
  		/// </summary>
  		public string GUID
  		{
  			get { return guid; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					guid = value.Trim(); 
				}
				else
				{
					guid = string.Empty;
				}
			}
  		}

  		/// <summary>
  		/// Latest version avaialble for this product
  		/// </summary>
  		public string LatestVersion 
		{
  			get { return latestVersion; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					latestVersion = value.Trim(); 
				}
				else
				{
					latestVersion = string.Empty;
				}
			}
  		}

  		/// <summary>
  		/// URL for download Latest version avaialble for this product
  		/// </summary>
  		public string LatestVersionUrl 
		{
  			get { return latestVersionUrl; }
  			set 
			{ 
				if( !String.IsNullOrEmpty( value ) )
				{
					latestVersionUrl = value.Trim(); 
				}
				else
				{
					latestVersionUrl = string.Empty;
				}
			}
  		}

  		/// <summary>
  		/// URL describing new features of the latest version avaialble
  		/// </summary>
  		public string LatestVersionNotes 
		{
  			get { return latestVersionNotes; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					latestVersionNotes = value.Trim(); 
				}
				else
				{
					latestVersionNotes = string.Empty;
				}
			}
  		}

  		/// <summary>
  		/// Generic data for the product to use.
  		/// </summary>
  		public string ProductData
  		{
  			get { return productData; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					productData = value.Trim(); 
				}
				else
				{
					productData = string.Empty;
				}
			}
  		}
 
  		/// <summary>
  		/// Generic properties for the product to use.
  		/// </summary>
  		public QlmProductProperties ProductProperties
  		{
  			get { return productProperties; }
  			set { productProperties = value; }
  		}

  		/// <summary>
  		/// Features supported by the product
  		/// </summary>
  		public List<QlmFeatureInfo> Features
  		{
  			get { return features; }
  			// Replaces the list reference without copying it, so later changes by the caller show
  			// up in this product.
  			set { features = value; }
  		}

  		/// <summary>
  		/// Product release date
  		/// </summary>
  		public DateTime ReleaseDate
  		{
  			get { return releaseDate; }
  			set { releaseDate = value; }
  		}
 
  		/// <summary>
  		/// Product modified date
  		/// </summary>
  		public DateTime ModifiedDate
  		{
  			get { return modifiedDate; }
  			set { modifiedDate = value; }
  		}
 
  		/// <summary>
  		/// Product private key
  		/// </summary>
  		public string PrivateKey
  		{
  			// Reads and writes the ECC pair of whatever keysManager is current, so replacing
  			// KeysManager changes what this returns.
  			get { return keysManager.EccKey.Prk; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					keysManager.EccKey.Prk = value.Trim(); 
				}
				else
				{
					keysManager.EccKey.Prk = string.Empty;
				}
			}
  		}
 
  		/// <summary>
  		/// Product publc key
  		/// </summary>
  		public string PublicKey
  		{
  			get { return keysManager.EccKey.Puk; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					keysManager.EccKey.Puk = value.Trim(); 
				}
				else
				{
					keysManager.EccKey.Puk = string.Empty;
				}
			}
  		}
 
  		/// <summary>
  		/// Vendor ID to be used with Licensing factory
  		/// </summary>
  		public string VendorID
  		{
  			get { return vendorID; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					vendorID = value.Trim(); 
				}
				else
				{
					vendorID = string.Empty;
				}
			}
  		}
 
  		/// <summary>
  		/// Product ID to be used with Licensing factory
  		/// </summary>
  		public string VendorProductID
  		{
  			get { return vendorProductID; }
  			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					vendorProductID = value.Trim(); 
				}
				else
				{
					vendorProductID = string.Empty;
				}
			}
  		}
 
		public string MobilePrivateKey
		{
			// Reads and writes the RSA pair of keysManager.
			get { return keysManager.RsaKey.Prk; }
			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					keysManager.RsaKey.Prk = value.Trim(); 
				}
				else
				{
					keysManager.RsaKey.Prk = string.Empty;
				}
			}
		}

		public string MobilePublicKey
		{
			get { return keysManager.RsaKey.Puk; }
			set 
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					keysManager.RsaKey.Puk = value.Trim(); 
				}
				else
				{
					keysManager.RsaKey.Puk = string.Empty;
				}
			}
		}

  		/// <summary>
  		/// If true, this product is checked for updates
  		/// </summary>
  		public bool IncludeInCheckForUpdates 
  		{
  			get { return checkForUpdates; }
  			set { checkForUpdates = value; }
  		}
 
		/// <summary>
		/// Whether this product is available for firing licenses on the customer site for distribution
		/// </summary>
  		public bool IncludeOnCustomerSite
  		{
  			get { return onCustomerSite; }
  			set { onCustomerSite = value; }
  		}
 
  		/// <summary>
  		/// If true, this product is selected
  		/// </summary>
  		public bool Selected 
  		{
  			get { return selected; }
  			set { selected = value; }
  		}



		public string UniqueID
		{
			get { return uniqueID; }
			set { uniqueID = value; }
		}

		public EProductStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Exposes the ECC history list of keysManager directly; PreviousMEncryptionKeys does the
		/// same for the RSA list.
		/// </summary>
		public List<QlmKeyPair> PreviousEncryptionKeys
		{
			get 
			{ 
				return this.keysManager.PreviousEccKeys; 
			}
			set 
			{
				this.keysManager.PreviousEccKeys = value; 
			}
		}

		public List<QlmKeyPair> PreviousMEncryptionKeys
		{
			get 
			{ 
				return this.keysManager.PreviousRSAKeys; 
			}
			set 
			{
				this.keysManager.PreviousRSAKeys = value; 
			}
		}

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

		#endregion

		#region  Helper methods
		
		/// <summary>
		///  All feature sets
		/// </summary>
		/// <param name="featureList">featurelist in this format: 0:1;0:4096,1:1;1:2048,2:1;2:8192</param>
		/// <returns>4 integers where each representing a single feature set</returns>
 		public static int[] GetSelectedFeatures( string featureList )
 		{
 			// One int mask per set 0 to 3: "0:1;0:4096,1:1" yields [4097, 1, 0, 0].
 			int[] featureSets = new int[4];
 			if( !String.IsNullOrEmpty( featureList ) )
 			{
 				// initialize product feature lists
 				char[] sep = new Char[]{ ',', ';' };
 				char[] sepFeatureList = new Char[]{ ':', '|' };
 				string[] fList = featureList.Split( sep, StringSplitOptions.RemoveEmptyEntries );

				foreach( var f in fList )
				{
 					try
 					{
 						var fArray = f.Split( sepFeatureList, StringSplitOptions.RemoveEmptyEntries );
 						var set = Convert.ToInt32( fArray[0] );
 						// Only the first ID after the set is used, so "0:1|2" contributes 1 only.
 						var FKey = Convert.ToInt32( fArray[1] );
 						// A set outside 0 to 3, a missing ID or non-numeric text throws here, and
 						// the empty catch skips that entry without logging it.
 						featureSets[set] |= FKey;
 					}
 					catch
 					{
 					}
 				}
  			}

 			return featureSets;
 		}

		public static string	BuildFeatureString( string featureSet, string featureID, string featureName )
		{
 			// Gives "0:1:Pro;" with a name or "0:1;" without one.
 			string str = featureSet + ":" + featureID;

			if( !String.IsNullOrEmpty( featureName ) )
			{
     			str += ":" + featureName + ";";
			}
			else
			{
				str += ";";
			}

			return str; 
		}

 		/// <summary>
 		/// Replaces the feature list with newly parsed, unselected entries. A two-part entry
 		/// "id:name" goes into set 0, while three or more parts are read as "set:id:name" and any
 		/// extra parts are ignored. A one-part or non-numeric entry throws, is logged and is
 		/// skipped.
 		/// </summary>
 		public void InitializeFeatures( string featureList )
 		{ 
 			// parse featureList to initialize features
 			char[] sepFList = new Char[]{ ',', ';' };
 			char[] sepFeature = new Char[]{ ':' };

 			featureList = featureList.Trim();

 			string[] fList = featureList.Split( sepFList, StringSplitOptions.RemoveEmptyEntries );
 			features = new List<QlmFeatureInfo>();
 			int listSize = 0;
 			foreach( var f in fList )
 			{ 
 				try
 				{
					var fData = f.Trim();
					if( fData.Length > 0 )
					{
						var feature = fData.Split( sepFeature );
 						QlmFeatureInfo fInfo = new QlmFeatureInfo();
 						if( feature.Length == 2 )
 						{
 							fInfo.Set = 0;
 							fInfo.Id = Convert.ToInt32( feature[0] );
 							fInfo.Name = feature[1];
 						}
 						else
 						{   
 							fInfo.Set = Convert.ToInt32( feature[0] );
 							fInfo.Id = Convert.ToInt32( feature[1] );
 							fInfo.Name = feature[2];
 						}
 						fInfo.Selected = false;

 						features.Add( fInfo );
 						listSize++;
 					}
 				}
 				catch( Exception e )
 				{
 					IsApp.WriteException( e, "Error loading products.xml", 5, LOG_SRC );
 				}
 			}
 		}

 		/// <summary>
 		/// Overwrites every feature's Selected flag from the license, clearing features the license
 		/// does not enable.
 		/// </summary>
 		public void InitializeSelectedFeatures( QlmLicense license )
 		{
 			if( features != null )
 			{
 				foreach( QlmFeatureInfo featureInfo in features )
 				{
 					if( license.IsFeatureEnabledEx( featureInfo.Set, featureInfo.Id ) )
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
		/// Builds the features bitmask string of the selected features
		/// </summary>
		/// <param name="featuresInfo">Product Features and Selected Flag</param>
		/// <returns>features bitmask string</returns>
		public static string GetSelectedFeaturesBitmaskString(BindingList<QlmFeatureInfo> featuresInfo)
		{
			// ORs the IDs of selected features in sets 0 to 3 and ignores other sets. Selected
			// (0,1), (0,4) and (2,8) give "0:5;2:8". Sets with a zero mask are left out, and the
			// result reads back through GetSelectedFeatures(string).
			int[] bitmasks = new int[4];
			foreach (QlmFeatureInfo feature in featuresInfo)
			{
				if (feature.Selected && (feature.Set >= 0 && feature.Set < 4))
				{
					bitmasks[feature.Set] |= feature.Id;
				}
			}

			// set
			var bitmaskString = new System.Text.StringBuilder();
			for (int set = 0; set < 4; set++)
			{
				if (bitmasks[set] != 0) // dont append empty values
				{
					if (bitmaskString.Length > 0)
					{
						bitmaskString.Append(";");
					}
					bitmaskString.Append(set + ":" + bitmasks[set]);
				}
			}

			return bitmaskString.ToString();
		}
		#endregion
	}

	/// <summary>
	/// Public and private key pair
	/// </summary>
	public class QlmKeyPair
	{
		/// <summary>
		/// Both key strings start null; the rotation date starts at DateTime.MinValue until it is
		/// set.
		/// </summary>
		string puk = null;
		string prk = null;
		DateTime rotationDate = DateTime.MinValue;

		public QlmKeyPair() {}

		public QlmKeyPair(string puk, string prk, DateTime rotationDate)
		{
			this.Puk = puk;
			this.Prk = prk;
			this.rotationDate = rotationDate;
		}

		public string Puk
		{
			get { return puk; }
			set { puk = value; }
		}

		public string Prk
		{
			get { return prk; }
			set { prk = value; }
		}

		public DateTime RotationDate
		{
			get { return rotationDate; }
			set { rotationDate = value; }
		}
	}
}
