using QlmLicenseLib;
using IsUtils;
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Runtime.CompilerServices;

namespace QlmServerUtils
{
   public partial class QlmProduct : IComparable
   {
      const string Source = "QlmProduct";
      public const int MAX_FEATURES = 8;
      public const int MAX_FEATURE_SET = 4;

      public QlmProduct()
      {
      }

      public int CompareTo_Old( object other )
      {
         return Comparer.Default.Compare ( this.ToString (), other.ToString () );
      }

      /// <summary>
      /// Orders by Name first and then by major and minor version. Any exception is logged and
      /// leads to a result of 0.
      /// </summary>
      public int CompareTo( object other )
      {
          int result = 0;
          try
          {
              // A non-QlmProduct argument throws here, which is caught below.
              var p = (QlmProduct)other;
              result = Comparer.Default.Compare(this.Name, p.Name);
              if (result == 0)
              {
                  try
                  {
                      var myVer = new Version(this.MajorVersion, this.MinorVersion);
                      var targetVer = new Version(p.MajorVersion, p.MinorVersion);
                      result = myVer.CompareTo(targetVer);
                  }
                  catch (Exception ex1)
                  {
                      IsApp.WriteError(ex1.ToString(), 25, Source);
                  }
              }
          }
          catch (Exception ex0)
          {
              IsApp.WriteError(ex0.ToString(), 30, Source);
          }
          return result;
      }

      //***************************** static methods **********************************************

      public static bool operator ==( QlmProduct lhs, QlmProduct rhs )
      {
         return CheckEquality ( lhs, rhs );
      }

      /// <summary>
      /// Each feature is copied, so changing the result does not alter this product's features.
      /// </summary>
      public List<QlmLicenseLib.QlmFeatureInfo> CloneFeatures()
      {
          List<QlmLicenseLib.QlmFeatureInfo> result = new List<QlmFeatureInfo>(features.Count);
          foreach (var f in features)
          {
             QlmFeatureInfo newf = new QlmFeatureInfo(f);
             result.Add ( newf );
          }
          return result;
      }

      public static bool operator !=( QlmProduct lhs, QlmProduct rhs )
      {
         return !CheckEquality ( lhs, rhs );
      }

      /// <summary>
      /// Equality uses ID, both version numbers and UniqueID. The name, keys and features are not
      /// compared. The casts to object keep the null checks from calling operator == again.
      /// </summary>
      private static bool CheckEquality( QlmProduct a, QlmProduct b )
      {
          if ((object)a == null)
          {
              return ((object)b == null);
          }
          if ((object)b == null)
          {
              return ((object)a == null);
          }
          if ((a.ID == b.ID)) 
          {
            if ( a.MajorVersion != b.MajorVersion ) return false;
            if ( a.MinorVersion != b.MinorVersion ) return false;
            if ( a.UniqueID != b.UniqueID ) return false;
            return true;
         }
         return false;
      }

      public override string ToString()
      {
         return String.Format ( "{0}: {1}v{2}", name, MajorVersion, MinorVersion );
      }

      /// <summary>
      /// The ID is written in hexadecimal. For example, ID 255 at version 2.5 gives "FFv2_5".
      /// </summary>
      public string UniqueName()
      {
         return String.Format ( "{0:X}v{1}_{2}", ID, MajorVersion, MinorVersion );
      }

      public QlmProduct( string name, int productID, int majorVersion, int minorVersion, string encryptionKey, string guid,
                         string featureList, DateTime releaseDate, DateTime modifiedDate, string uniqueID )
      {
         this.name = name;
         this.ID = productID;
         this.MinorVersion = minorVersion;
         this.guid = guid;
         this.MajorVersion = majorVersion;
         this.ReleaseDate = releaseDate;
         this.ModifiedDate = modifiedDate;
         this.encryptionKey = encryptionKey;
         this.UniqueID = uniqueID;
         this.InitializeFeatures ( featureList );
      }

      /// <summary>
      /// Copies the product. Features are new QlmFeatureInfo instances, optionally cleared of their
      /// selection. The previous-key lists are new lists, but they hold the same QlmKeyPair items.
      /// ProductProperties is the same shared instance.
      /// </summary>
      public QlmProduct( QlmProduct product, bool deselectFeatures )
      {
         name = product.Name;
         this.ID = product.ID;
         this.MajorVersion = product.MajorVersion;
         this.MinorVersion = product.MinorVersion;
         this.encryptionKey = product.EncryptionKey;
         this.guid = product.GUID;
         this.UniqueID = product.UniqueID;
         this.latestVersion = product.LatestVersion;
         this.latestVersionUrl = product.LatestVersionUrl;
         this.latestVersionNotes = product.LatestVersionNotes;
         this.engineVersion = product.EngineVersion;
         this.Status = product.Status;
         this.vendorID = product.VendorID;
         this.vendorProductID = product.VendorProductID;
         ProductProperties = product.ProductProperties;
         productData = product.ProductData;
         Selected = product.Selected;
         ReleaseDate = product.ReleaseDate;
         ModifiedDate = product.ModifiedDate;
         IncludeInCheckForUpdates = product.IncludeInCheckForUpdates;
         IncludeOnCustomerSite = product.IncludeOnCustomerSite;
         features = new List<QlmFeatureInfo> ();
         foreach ( var f in product.Features )
         {
            var newf = new QlmFeatureInfo ( f );
            if ( deselectFeatures ) newf.Selected = false;
            features.Add ( newf );
         }
         // Entries are added to this instance's own KeysManager, so later changes to these lists
         // do not affect the source product.
         foreach ( var p in product.KeysManager.PreviousEccKeys )
         {
            this.KeysManager.PreviousEccKeys.Add ( p );
         }
         foreach ( var p in product.KeysManager.PreviousRSAKeys )
         {
            this.KeysManager.PreviousRSAKeys.Add ( p );
         }
         // The current key strings are copied into this instance's key pairs instead of sharing
         // the source's pair objects.
         this.KeysManager.EccKey.Prk = product.KeysManager.EccKey.Prk;
         this.KeysManager.EccKey.Puk = product.KeysManager.EccKey.Puk;
         this.KeysManager.RsaKey.Prk = product.KeysManager.RsaKey.Prk;
         this.KeysManager.RsaKey.Puk = product.KeysManager.RsaKey.Puk;
      }

      /// <summary>
      /// True only when every bit of featureID is present in selectedFeatures. For example, id 8
      /// with mask 12 is true, and id 12 with mask 8 is false. An id of 0 is always enabled.
      /// </summary>
      public bool IsFeatureEnabled( int featureID, int selectedFeatures )
      {
         return ( selectedFeatures & featureID ) == featureID;
      }

      public void AddFeature( QlmFeatureInfo feature )
      {
         features.Add ( feature );
      }

      /// <summary>
      /// Counts first and then fills, so the array is exactly the size of the selected features in
      /// this set.
      /// </summary>
      public QlmFeatureInfo [ ] GetSelectedFeatures( int featureSet )
      {
         int count = 0;
         foreach ( var feature in this.features )
         {
            if ( feature.Selected && featureSet == feature.Set )
            {
               count++;
            }
         }
         var result = new QlmFeatureInfo [ count ];
         int index = 0;
         foreach ( var feature in this.features )
         {
            if ( feature.Selected )
            {
               if ( featureSet == feature.Set )
               {
                  result [ index ] = feature;
                  index++;
               }
            }
         }
         return result;
      }

      /// <summary>
      /// Search the current product's feature list to find the one that matches the specified feature set and feature id
      /// and return the corresponding instance of QlmFeatureInfo.
      /// </summary>
      /// <param name="featureSet">Unique feature set ID <see cref="QlmFeatureInfo"/>. For applications with up to 32 features, use set ID 0.</param>
      /// <param name="featureID"> Unique feature ID <see cref="QlmFeatureInfo"/>. Example: 1, 2, 4, 8, ...128</param>
      public QlmFeatureInfo GetFeatureInfo( int featureSet, int featureID )
      {
         QlmFeatureInfo result = null;
         foreach ( QlmFeatureInfo feature in features )
         {
            if ( feature != null )
            {
               if ( feature.Set == featureSet && featureID == feature.Id )
               {
                  result = feature;
                  break;
               }
            }
         }
         return result;
      }

      /// <summary>
      /// Counts distinct Set values. For example, features in sets 0, 0 and 2 give 2.
      /// </summary>
      public int GetNumFeatureSets()
      {
         Hashtable ht = new Hashtable ();
         foreach ( var feature in this.features )
         {
            if ( !ht.Contains ( feature.Set ) )
            {
               ht.Add ( feature.Set, feature );
            }
         }
         return ht.Count;
      }

      public String GetAllSelectedFeatures()
      {
         return GetAllSelectedFeatures ( true );
      }

      /// <summary>
      /// Produces the BuildFeatureString form for each selected feature, such as "0:8:Pro;1:2;".
      /// </summary>
      public String GetAllSelectedFeatures( bool includeName )
      {
         String result = String.Empty;
         foreach ( var feature in this.features )
         {
            if ( feature.Selected )
            {
               string featureName = String.Empty;
               if ( includeName == true )
               {
                  featureName = feature.Name;
               }
               result += BuildFeatureString ( feature.Set.ToString (),
                                              feature.Id.ToString (),
                                              featureName );
            }
         }
         return result;
      }

      public String GetAllFeatures()
      {
         String result = String.Empty;
         foreach ( var feature in this.features )
         {
            result += BuildFeatureString ( feature.Set.ToString (),
                                           feature.Id.ToString (),
                                           feature.Name );
         }
         return result;
      }

      /// <summary>
      /// Returns selected features from all sets in list order, in an array sized to fit.
      /// </summary>
      public QlmFeatureInfo [ ] SelectedFeatures
      {
         get
         {
            int count = 0;
            foreach ( var feature in this.features )
            {
               if ( feature.Selected )
               {
                  count++;
               }
            }
            var result = new QlmFeatureInfo [ count ];
            int index = 0;
            foreach ( var feature in this.features )
            {
               if ( feature.Selected )
               {
                  result [ index ] = feature;
                  index++;
               }
            }
            return result;
         }
      }

      /// <summary>
      /// Selects all features belonging to the specified feature set that have a feature id that matches the flags set in selectedFeatures
      /// </summary>
      public void SelectFeatures( int featureSet, int selectedFeatures )
      {
         foreach ( var feature in this.features )
         {
            if ( feature.Set == featureSet )
            {
               feature.Selected = IsFeatureEnabled ( feature.Id, selectedFeatures );
            }
         }
      }

      string FeatureListToString( List<QlmFeatureInfo> fiList )
      {
         string result = string.Empty;
         foreach ( var fi in fiList )
         {
            if ( string.IsNullOrWhiteSpace ( result ) == false ) result += " | ";
            result += fi.Name;
         }
         return result;
      }

      public string ConvertToFeatureNames( string featureList, string featureSetSeparator )
      {
         string result = string.Empty;

         char[] delimChars = { ',', ';' };
         char [] delimChars2 = { ':', '|' };

         var tokens = featureList.Trim ().Split ( delimChars, StringSplitOptions.RemoveEmptyEntries );

         for ( int i = 0; i < tokens.Length; i++ )
         {
            var token = tokens [ i ];
            var features = token.Split ( delimChars2, StringSplitOptions.RemoveEmptyEntries );
            int set = int.Parse ( features [ 0 ] );
            int flags = int.Parse ( features [ 1 ] );

            // Each feature in the given set whose bits are in flags contributes its name. Names
            // within a set are joined with " | ", and each set group is followed by
            // featureSetSeparator.
            var featuresInfo = QlmFeatureInfo.FindFeaturesInfo ( this.features, set, flags );
            if ( featuresInfo != null )
            {
               result += FeatureListToString ( featuresInfo );
               result += featureSetSeparator;
            }
         }
         // The trailing featureSetSeparator is trimmed, whatever the separator.
         while ( string.IsNullOrWhiteSpace ( result ) == false && string.IsNullOrEmpty ( featureSetSeparator ) == false && result.EndsWith ( featureSetSeparator, StringComparison.Ordinal ) )
         {
            result = result.Remove ( result.Length - featureSetSeparator.Length, featureSetSeparator.Length );
         }
         return result;
      }

      /// <summary>
      /// Validates a license, makes sure it belongs to the current product and that it is running on a valid computer.
      /// If the license is valid, the features enabled by the license are selected.
      /// </summary>
      /// <param name="license">A <see cref="QlmLicense"/> object holding a license</param>
      /// <param name="licenseKey">A string specifying a production license key</param>
      /// <param name="computerID">The current computer id</param>
      /// <param name="errorMessage">Returns the license details reported while processing the license</param>
      /// <returns>Returns true if the license is valid, false otherwise</returns>
      public bool ValidateLicense( QlmLicense license, String licenseKey, String computerID, ref String errorMessage, out ELicenseStatus status )
      {
         bool result = false;

         errorMessage = string.Empty;
         status = ELicenseStatus.EKeyNotFound;
         license.DefineProduct ( ID, Name, MajorVersion, MinorVersion, EncryptionKey, GUID );
         license.PublicKey = PublicKey;
         license.PrivateKey = PrivateKey;
         errorMessage = license.GetLicenseDetails ( licenseKey, computerID );

         // The status is a flag combination, so each rejecting condition is tested as a separate
         // bit rather than by equality.
         status = license.GetStatus ();
         // Verify the license status. If it has any of the following flags, then this license is not valid
         if ( IsMiscPT.CompareFlag ( (int)status, (int)ELicenseStatus.EKeyNotFound ) == false )
         {
            if ( IsMiscPT.CompareFlag ( (int)status, (int)ELicenseStatus.EKeyInvalid ) == false )
            {
               if ( IsMiscPT.CompareFlag ( (int)status, (int)ELicenseStatus.EKeyTampered ) == false )
               {
                  if ( IsMiscPT.CompareFlag ( (int)status, (int)ELicenseStatus.EKeyRevoked ) == false )
                  {
                     if ( IsMiscPT.CompareFlag ( (int)status, (int)ELicenseStatus.EKeyExpired ) == false )
                     {
                        InitializeSelectedFeatures ( license );
                        result = true;
                     }
                  }
               }
            }
         }
         return result;
      }

      //***************************** static methods **********************************************

      /// <summary>
      /// Constructs a string containing the product with the supplied parameters using the following naming convention:
      /// [Name] [MajorVersion]v[MinorVersion], or [ProductID] [MajorVersion]v[MinorVersion] when no name is given
      /// </summary>
      public static string ConstructSimpleProductString ( string productName, int productID, int majorVersion, int minorVersion )
      {
         return string.IsNullOrWhiteSpace ( productName )
            ? $"{productID} {majorVersion}v{minorVersion}"
            : $"{productName} {majorVersion}v{minorVersion}";
      }

      /// <summary>
      /// Constructs a string containing the product with the supplied parameters using the following naming convention:
      /// [Name] [MajorVersion]v[MinorVersion] (#[ProductID])
      /// </summary>
      public static string ConstructProductString ( string productName, int productID, int majorVersion, int minorVersion )
      {
         string result = $"{productName} {majorVersion}v{minorVersion} (#{productID})";
         return result;
      }

      /// <summary>
      /// Constructs a string containing the product with the supplied parameters using the following naming convention:
      /// [Name] [MajorVersion]v[MinorVersion] (#[ProductID])
      /// </summary>
      public static string ConstructProductString ( string productName, int productID, string majorVersion, string minorVersion )
      {
         string result = $"{productName} {majorVersion}v{minorVersion} (#{productID})";
         return result;
      }


      /// <summary>
      /// A value of -1 in any argument marks an unset product and is rejected. Lookup and parse
      /// failures are logged, and an empty string is returned.
      /// </summary>
      public static string GetEnabledFeatures( int productID, int majorVersion, int minorVersion, string features, string featureSetSeparator )
      {
         QlmProduct product = null;
         var result = string.Empty;
         try
         {
            if ( productID != -1 && majorVersion != -1 && minorVersion != -1 )
            {
               product = QlmApp.productMgr.FindProduct ( productID, majorVersion, minorVersion );
               if ( product != null )
               {
                  result = product.ConvertToFeatureNames ( features, featureSetSeparator );
               }
               else
               {
                  IsApp.WriteError ( $"ProductID: {productID} ({majorVersion}v{minorVersion}) could not be found.", 10, Source );
               }
            }
            else
            {
               IsApp.WriteError ( $"ProductID: {productID} ({majorVersion}v{minorVersion}) - the product id or version has an invalid value of -1"
                     , 15
                     , Source );
            }
         }
         catch ( Exception ex )
         {
            IsApp.WriteException ( ex, 5, Source );
         }
         return result;
      }
      //**********************************************************************

      public string Name
      {
         get { return name; }
         // A null or whitespace value is stored as an empty string, and other values are trimmed.
         // The string setters below follow the same rule.
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) name = value.Trim (); else name = string.Empty; }
      }

      public string FullName
      {
         get { return $"{Name} {MajorVersion.ToString()}v{MinorVersion.ToString()}"; }
      }

      public string FullVersion
      {
         get { return $"{MajorVersion}v{MinorVersion}"; }
      }

      public int ID
      {
         get { return productID; }
         set { productID = value; }
      }

      /// <summary>
      /// The Major Version number of this product, in
      /// the case of the product name MyProduct 2.5, the
      /// Major version number is 2
      /// </summary>
      public int MajorVersion
      {
         get { return majorVersion; }
         set { majorVersion = value; }
      } // Major Version of the product

      /// <summary>
      /// The Minor Version number of this product, in
      /// the case of the product name MyProduct 2.5, the
      /// Minor version number is 5
      /// </summary>
      public int MinorVersion
      {
         get { return minorVersion; }
         set { minorVersion = value; }
      } // Minor Version of the product

      public string EncryptionKey
      {
         get { return encryptionKey; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) encryptionKey = value.Trim (); else encryptionKey = string.Empty; }
      }

      public string EngineVersion
      {
         get { return engineVersion; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) engineVersion = value.Trim (); else engineVersion = string.Empty; }
      }

      /// <summary>
      /// Globally Unique Identifier for this product
      /// </summary>
      public string GUID
      {
         get { return guid; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) guid = value.Trim (); else guid = string.Empty; }
      }

      public string LatestVersion
      {
         get { return latestVersion; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) latestVersion = value.Trim (); else latestVersion = string.Empty; }
      }

      public string LatestVersionUrl
      {
         get { return latestVersionUrl; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) latestVersionUrl = value.Trim (); else latestVersionUrl = string.Empty; }
      }

      public string LatestVersionNotes
      {
         get { return latestVersionNotes; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) latestVersionNotes = value.Trim (); else latestVersionNotes = string.Empty; }
      }

      public string ProductData
      {
         get { return productData; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) productData = value.Trim (); else productData = string.Empty; }
      }

      public QlmProductProperties ProductProperties
      {
         get { return productProperties; }
         set { productProperties = value; }
      }

      public List<QlmFeatureInfo> Features
      {
         get { return features; }
         set { features = value; }
      }

      public DateTime ReleaseDate
      {
         get { return releaseDate; }
         set { releaseDate = value; }
      }

      public DateTime ModifiedDate
      {
         get { return modifiedDate; }
         set { modifiedDate = value; }
      }

      /// <summary>
      /// Private key of the product's ECC key pair.
      /// </summary>
      public string PrivateKey
      {
         get { return KeysManager.EccKey.Prk; }
         // This reads and writes the ECC pair held by KeysManager, so replacing KeysManager
         // changes what this property returns.
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) KeysManager.EccKey.Prk = value.Trim (); else KeysManager.EccKey.Prk = string.Empty; }
      }

      /// <summary>
      /// Public key of the product's ECC key pair.
      /// </summary>
      public string PublicKey
      {
         get { return KeysManager.EccKey.Puk; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) KeysManager.EccKey.Puk = value.Trim (); else KeysManager.EccKey.Puk = string.Empty; }
      }

      /// <summary>
      /// The Vendor's ID
      /// </summary>
      public string VendorID
      {
         get { return vendorID; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) vendorID = value.Trim (); else vendorID = string.Empty; }
      }

      /// <summary>
      /// A text value defined by the vendor for this product.
      /// </summary>
      public string VendorProductID
      {
         get { return vendorProductID; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) vendorProductID = value.Trim (); else vendorProductID = string.Empty; }
      }

      /// <summary>
      /// Private key of the product's RSA key pair, used for mobile devices.
      /// </summary>
      public string MobilePrivateKey
      {
         // This reads and writes the RSA pair held by KeysManager.
         get { return KeysManager.RsaKey.Prk; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) KeysManager.RsaKey.Prk = value.Trim (); else KeysManager.RsaKey.Prk = string.Empty; }
      }

      /// <summary>
      /// Public key of the product's RSA key pair, used for mobile devices.
      /// </summary>
      public string MobilePublicKey
      {
         get { return KeysManager.RsaKey.Puk; }
         set { if ( string.IsNullOrWhiteSpace ( value ) == false ) KeysManager.RsaKey.Puk = value.Trim (); else KeysManager.RsaKey.Puk = string.Empty; }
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
         get { return selected; }
         set { selected = value; }
      }

      public string UniqueID
      {
         get { return uniqueID; }
         set { uniqueID = value; }
      }

      public enum EProductStatus { Valid = 0, Deleted = 1, DeletedUploaded = 2 }

      public EProductStatus Status
      {
         get { return status; }
         set { status = value; }
      }

      /// <summary>
      /// List of ECC key pairs that were previously used for this product.
      /// </summary>
      public List<QlmKeyPair> PreviousEncryptionKeys
      {
         get { return KeysManager.PreviousEccKeys; }
         set { KeysManager.PreviousEccKeys = value; }
      }

      /// <summary>
      /// List of RSA key pairs that were previously used for this product.
      /// </summary>
      public List<QlmKeyPair> PreviousMEncryptionKeys
      {
         get { return KeysManager.PreviousRSAKeys; }
         set { KeysManager.PreviousRSAKeys = value; }
      }

      /// <summary>
      /// Manage the collection of keys for this product, each 
      /// of them split in a public and private keys pair.
      /// </summary>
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

      /// <summary>
      /// Parses "set:mask" tokens into one OR-ed mask per set. For example, "0:8;2:56;0:1" gives
      /// [9, 0, 56, 0].
      /// </summary>
      public static int [ ] GetSelectedFeatures( string featureList )
      {
         char[] delimChars2 = { ':', '|' };
         int [ ] result = new int [ MAX_FEATURE_SET ];
         if ( string.IsNullOrWhiteSpace ( featureList ) == false )
         {
            char[] delimChars = { ',', ';' };
            var tokens = featureList.Split ( delimChars, StringSplitOptions.RemoveEmptyEntries );
            for ( int i = 0; i < tokens.Length; i++ )
            {
               // A bad token is skipped without stopping the loop. That covers non-numeric text, a
               // missing mask, and a set outside 0 to MAX_FEATURE_SET - 1, which overflows the
               // index.
               try
               {
                  var token = tokens [ i ];
                  var features = token.Split ( delimChars2, StringSplitOptions.RemoveEmptyEntries ); // Feature = "SetId:Mask"
                  int set = int.Parse ( features [ 0 ] );
                  int mask = int.Parse ( features [ 1 ] );
                  // A repeated set merges its bits rather than replacing them, so "0:1;0:4" yields
                  // 5 for set 0.
                  result [ set ] |= mask;
               }
               catch { }
            }
         }
         return result;
      }

      /// <summary>
      /// Builds a feature string as used by the Server's feature string for parsing, for example: 0:8;2:56;3:9
      /// </summary>
      public static string BuildFeatureString( string featureSet, string featureID, string featureName )
      {
         string result = featureSet + ":" + featureID;
         if ( String.IsNullOrWhiteSpace ( featureName ) == false )
         {
            result = result + ":" + featureName + ";";
         }
         else
         {
            result = result + ";";
         }
         return result;
      }

      /// <summary>
      /// Replaces the whole feature list. Every parsed feature starts unselected.
      /// </summary>
      public void InitializeFeatures( string featureList )
      {
         // featureList format: <set>:<feature_id>:<name> or <feature_id>:<name>, separated by ',' or ';'
         char[] delimChars = { ',', ';' };
         string[] subTokens;
         string[] tokens = featureList.Trim ().Split ( delimChars, StringSplitOptions.RemoveEmptyEntries );
         features = new List<QlmFeatureInfo> ();
         int index = 0;
         foreach ( string token in tokens )
         {
            try
            {
               string feature = token.Trim ();

               if ( feature.Length > 0 )
               {
                  // A token with a single part has no name and throws on the index, which is then
                  // logged and skipped. Parts after the third are ignored.
                  subTokens = feature.Split ( ':' );
                  var fi = new QlmFeatureInfo ();
                  // Two parts mean "id:name" in set 0. Three or more mean "set:id:name".
                  if ( subTokens.Length == 2 )
                  {
                     // only one set available
                     fi.Set = 0;
                     fi.Id = Convert.ToInt32 ( subTokens [ 0 ] );
                     fi.Name = subTokens [ 1 ];
                  }
                  else
                  {
                     fi.Set = Convert.ToInt32 ( subTokens [ 0 ] );
                     fi.Id = Convert.ToInt32 ( subTokens [ 1 ] );
                     fi.Name = subTokens [ 2 ];
                  }
                  fi.Selected = false;
                  features.Add ( fi );
                  index++;
               }
            }
            catch ( System.Exception ex )
            {
               IsApp.WriteException ( ex, "Token processing ignored. Continuing...", 5, Source );
            }
         }
      }

      /// <summary>
      /// Sets the features that are selected AND legit for the specified license
      /// </summary>
      /// <param name="license"></param>
      public void InitializeSelectedFeatures( QlmLicense license )
      {
         if ( features != null )
         {
            foreach ( var feature in features )
            {
               if ( license.IsFeatureEnabledEx ( feature.Set, feature.Id ) == true )
               {
                  feature.Selected = true;
               }
               else
               {
                  feature.Selected = false;
               }
            }
         }
      }

      /// <summary>
      /// Gets the selected features as a parseable string of feature sets and their bitmasks
      /// </summary>
      public static string GetSelectedFeaturesBitmaskString( BindingList<QlmFeatureInfo> featuresInfo )
      {
         int[] features = new int[4];

         // build a feature Bitflag set
         foreach ( var f in featuresInfo )
         {
            if ( f.Selected == true )
            {
               if ( f.Set >= 0 )
               {
                  if ( f.Set < 4 )
                  {
                     features[ f.Set ] |= f.Id;
                  }
               }
            }
         }

         var features_selected = new StringBuilder ( 4 * 8 );
         // Compose the string with the feature sets and their bit-flags
         for ( int i = 0; i < 4; i++ )
         {
            if ( features [ i ] != 0 )
            {
               if ( features_selected.Length > 0 )
               {
                  features_selected.Append ( ";" );
               }
               features_selected.Append ( $"{i}:{features [ i ]}" );
            }
         }
         return features_selected.ToString ();
      }

      private string name = string.Empty;
      /// <summary>
      /// A value of -1 marks a product that has no ID assigned yet.
      /// </summary>
      private int productID = -1;
      private int majorVersion;
      private int minorVersion;
      private string encryptionKey = string.Empty;
      private string guid = string.Empty;
      private string latestVersion;
      private string latestVersionUrl;
      private string latestVersionNotes;
      private string engineVersion = @"4.9";
      private string productData;
      private DateTime releaseDate = DateTime.MinValue;
      private DateTime modifiedDate = DateTime.MinValue;
      private List<QlmFeatureInfo> features = new List<QlmFeatureInfo> ();
      private string vendorID = @"0";
      private string vendorProductID = string.Empty;
      private bool includeInCheckForUpdates = true;
      private bool includeOnCustomerSite = true;
      private bool selected = false;
      private string uniqueID = String.Empty;
      private QlmProduct.EProductStatus status;
      private QlmKeyPair activeKeyPair = new QlmKeyPair ();
      private QlmProductProperties productProperties = new QlmProductProperties ();
      private QlmKeysManager keysManager = new QlmKeysManager ();

      /// <summary>
      /// The Feature Match each option specifies how to validate licenses that use a combination of features. 
      /// E.g. For a product with an Advanced and a Premium version where Premium includes Advanced ("has all" relationship)
      /// </summary>
      public enum FeatureMatchOptions
      {
         /// <summary>
         /// MatchOne: Match at least one selected feature
         /// </summary>
         [Description("MatchOne: Match at least one selected feature")]
         MatchOne = 0,
         /// <summary>
         /// MatchAll: Match all selected features 
         /// </summary>
         [Description("MatchAll: Match all selected features ")]
         MatchAll = 1,
         /// <summary>
         /// MatchAllExclusive: Match selected features exclusively
         /// </summary>
         [Description("MatchAllExclusive: Match selected features exclusively")]
         MatchAllExclusive = 2
      }

      /// <summary>
      /// The Product Property Match options specifies how to validate licenses that use a combination of product properties
      /// </summary>
      public enum ProductPropertyMatchOptions
      {
         /// <summary>
         /// MatchOne: Match at least one selected product property
         /// </summary>
         [Description("MatchOne: Match at least one selected product property")]
         MatchOne = 0,
         /// <summary>
         /// MatchAll: Match all selected product properties 
         /// </summary>
         [Description("MatchAll: Match all selected product properties ")]
         MatchAll = 1,
      }

      /// <summary>
      /// The Merge Results allow you to specify whether export data should include the union or the intersection of multiple sets
      /// </summary>
      public enum MergeResultsOptions
      {
         /// <summary>
         /// Union: Include all records
         /// </summary>
         [Description("Union: Include all records")]
         Union = 0,
         /// <summary>
         /// Intersect: Include records that intersect
         /// </summary>
         [Description("Intersect: Include records that intersect")]
         Intersect = 1,
      }
   }
}
