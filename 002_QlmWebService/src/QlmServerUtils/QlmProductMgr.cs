/*
 * Caches license products in a SortedList keyed by FullName. Load fills it from an XML products
 * file, LoadFromDataSet and DownloadProduct fill it from a serialized dataset, and Save writes it
 * back. The load, lookup, save and removal methods take ProductsLock around the list, so a reload
 * from one request can run beside lookups from others; GetProduct copies the list under the lock
 * and validates outside it. Load decrypts stored private keys and repairs missing keys and unique
 * IDs, saving again when it did. Save encrypts the keys and raises the static OnProductsUpdated
 * event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using IsUtils;
using QlmLicenseLib;

/*
* QlmProductMgr
* ----------------
* Maintains a cache of the QLM products in-memory for faster response time on license validations.
*/
namespace QlmServerUtils
{
   /// <summary>
   /// Instances start empty and are filled by Load or LoadFromDataSet, or built by the copy
   /// constructor from another manager. The list key is each product's FullName, so two products
   /// with the same FullName cannot coexist: SortedList.Add throws on the second, and each adding
   /// path handles that throw in its own way (log and skip, log and return false, or log and
   /// rethrow).
   /// </summary>
   public class QlmProductMgr
   {
      /// <summary>
      /// Chooses the markup FormatX and FormatProp produce. SimplifiedHtml and Html differ only in
      /// the indent width of value-only lines in FormatProp.
      /// </summary>
      public enum DisplayFormat { PlainText, SimplifiedHtml, Html };

      /// <summary>
      /// Selects which static fallback pair GetProductKeys hands out when a product's stored keys
      /// are incomplete: Desktop uses the ObvaRa generator, Mobile a 1024-bit RSA key.
      /// </summary>
      private enum KeySource { Desktop = 0, Mobile = 1 };

      const string ClassName = "QlmProductMgr";

      /// <summary>
      /// These names are shared by Load, both Save overloads and LoadFromDataSet; the dataset paths
      /// also use them as column names. Renaming one changes the file format and the expected
      /// dataset columns together.
      /// </summary>
      public const string XML_PRODUCT = "PRODUCT";
      public const string XML_PRODUCTS = "PRODUCTS";
      public const string XML_ATT_ID = "ID";
      public const string XML_ATT_NAME = "Name";
      public const string XML_ATT_MAJOR = "Major";
      public const string XML_ATT_MINOR = "Minor";
      public const string XML_ATT_LATEST_VERSION = "LatestVersion";
      public const string XML_ATT_LATEST_VERSION_URL = "LatestVersionUrl";
      public const string XML_ATT_LATEST_VERSION_NOTES = "LatestVersionNotes";
      public const string XML_ATT_VENDOR_ID = "VendorID";
      public const string XML_ATT_VENDOR_PRODUCT_ID = "VendorProductID";
      public const string XML_ATT_KEY = "Key"; // for backwards compatibility
      public const string XML_ATT_GUID = "GUID";
      public const string XML_ATT_FEATURES = "Features";
      public const string XML_ATT_RELEASEDATE = "ReleaseDate";
      public const string XML_ATT_MODIFIEDDATE = "ModifiedDate";
      public const string XML_ATT_PRODUCTDATA = "ProductData";
      public const string XML_ATT_PRODUCTPROPERTIES = "ProductProperties";
      /// <summary>
      /// Save writes only the encrypted form (EPrivateKey). GetProductKeys reads the plain
      /// PrivateKey attribute only when EPrivateKey is absent, and a key found there marks the file
      /// for re-saving.
      /// </summary>
      public const string XML_ATT_PRIVATE_KEY = "PrivateKey";
      public const string XML_ATT_EPRIVATE_KEY = "EPrivateKey";
      public const string XML_ATT_PUBLIC_KEY = "PublicKey";
      public const string XML_ATT_MOBILE_PRIVATE_KEY = "MobilePrivateKey";
      public const string XML_ATT_MOBILE_EPRIVATE_KEY = "MobileEPrivateKey";
      public const string XML_ATT_MOBILE_PUBLIC_KEY = "MobilePublicKey";
      public const string XML_ATT_AVAILABLE_TO_CUSTOMERS = "IncludeInCheckForUpdates";
      public const string XML_ATT_INCLUDE_ON_CUSTOMER_SITE = "IncludeOnCustomerSite";
      /// <summary>
      /// Hold serialized lists of earlier key pairs; GetProduct retries a license key against the
      /// desktop list (PreviousEncryptionKeys) when a product's active keys fail.
      /// </summary>
      public const string XML_ATT_PREVIOUS_ENCRYPTIONKEYS = "PreviousEncryptionKeys";
      public const string XML_ATT_PREVIOUS_MENCRYPTIONKEYS = "PreviousMEncryptionKeys";
      public const string XML_ATT_UNIQUE_ID = "UniqueID";
      public const string XML_ATT_STATUS = "Status";
      public const string XML_ATT_UPLOADED_DATE = "UploadedDate";

      /// <summary>
      /// Load sets this from the PRODUCTS Version attribute ("1.0" when absent). UpgradeProductMgr
      /// parses it with System.Version, so it has to stay a dotted numeric string.
      /// </summary>
      private string m_strProductVersion = "1.0.0.0";
      /// <summary>
      /// Static fallback key pairs, shared by every instance. Each is generated the first time a
      /// product needs it while the field is still empty, then handed to every later product whose
      /// stored pair is incomplete. Example: two products loaded without desktop keys both receive
      /// the identical desktop pair.
      /// </summary>
      private static string ms_strPublicKey = string.Empty;
      private static string ms_strPrivateKey = string.Empty;
      private static string ms_strMobilePublicKey = string.Empty;
      private static string ms_strMobilePrivateKey = string.Empty;
      /// <summary>
      /// Empty means the application setting is used; see SqlDateValueFormat.
      /// </summary>
      private string m_strSqlDateValueFormat = string.Empty;
      /// <summary>
      /// Read by Load from the MASTERRECORD Status attribute, 0 when absent.
      /// </summary>
      private QlmProduct.EProductStatus m_dbInstanceStatus;
      /// <summary>
      /// Load sets this from the MASTERRECORD UploadedDate attribute, and TestInstanceStatus
      /// compares product dates against it.
      /// </summary>
      private DateTime m_dtLatestFileVersionUploadedDateUtc = DateTime.MinValue;

      /// <summary>
      /// Keyed and ordered by QlmProduct.FullName. Enumerate or change it only while holding
      /// ProductsLock, because Load clears and refills it under that lock.
      /// </summary>
      private SortedList<string, QlmProduct> m_products = new SortedList<string, QlmProduct>();
      /// <summary>
      /// Set by Load only after a successful load, to the path with the internal extension applied.
      /// </summary>
      private string m_strFilename = string.Empty;
      /// <summary>
      /// Public so that outside callers, and another instance's copy constructor, can lock the same
      /// object while they read Products directly.
      /// </summary>
      public readonly object ProductsLock = new object();

      /*
   * event ProductsUpdated
   * ---------------------
   * Identify subscribers of the event.
   */
      public delegate void ProductsUpdatedEventHandler(string productsFilename, string queriesFilename, string vendorID, string initiator);
      /// <summary>
      /// Static, so one subscriber list serves every QlmProductMgr instance; ProductsUpdated raises
      /// it.
      /// </summary>
      public static event ProductsUpdatedEventHandler OnProductsUpdated;


      public QlmProductMgr()
      {
      }


      /// <summary>
      /// Copies the products while holding productMgr's lock, so that list cannot be cleared or
      /// refilled mid-copy. The new list is not yet visible to other threads, so it is filled
      /// without this instance's own lock.
      /// </summary>
      public QlmProductMgr(QlmProductMgr productMgr, bool deselectFeatures)
      {
         lock (productMgr.ProductsLock)
         {
            foreach (QlmProduct productToClone in productMgr.Products.Values)
            {
               // deselectFeatures is passed on to each QlmProduct clone.
               QlmProduct product = new QlmProduct(productToClone, deselectFeatures);
               // Reuses the source product's FullName, the same key the source list holds it
               // under, so the copy keeps the same order.
               m_products.Add(productToClone.FullName, product);
            }
         }
      }




      /*
   * DefaultProducts
   * ---------------
   * Returns true if this is the default set of products that are installed with QLM. This
   * routine is simple based on the assumption that if it has all four products then it
   * is the default set. If not then the user must have renamed the default products or added
   * other products.
   */
      public bool DefaultProducts
      {
         get
         {
            // Any exception while probing the list leaves the result false.
            bool bDefaultProductMgr = false;
            try
            {
               // Exactly four entries are required: a fifth product of any name makes the result
               // false, even when the four names below are present.
               if (Products.Count == 4)
               {
                  // The four names are matched against the FullName keys with the list's default
                  // string comparer.
                  bDefaultProductMgr =
                             Products.ContainsKey("HomeStyle") &&
                             Products.ContainsKey("ComponentArt") &&
                             Products.ContainsKey("Infragistics") &&
                             Products.ContainsKey("Syncfusion");
               }
            }
            catch (Exception) { }
            return bDefaultProductMgr;
         }
      }




      /*
   * SqlDateValueFormat
   * ------------------
   * Returns the SQL date value format for the current database connection. If it is not
   * defined then the default is used.
   */
      public string SqlDateValueFormat
      {
         get
         {
            // Null and empty both fall back to the sqlDateValueFormat application setting, so
            // assigning an empty string restores the default.
            if (string.IsNullOrEmpty(m_strSqlDateValueFormat))
               return QlmWebService.Properties.Settings.Default.sqlDateValueFormat;

            return m_strSqlDateValueFormat;
         }

         set
         {
            m_strSqlDateValueFormat = value;
         }
      }




      /*
   * Products
   * --------
   * Returns the Products property that identifies all of the QLM products.
   */
      public SortedList<string, QlmProduct> Products
      {
         // Returns the live list, not a copy. Callers who enumerate or change it must hold
         // ProductsLock themselves.
         get
         {
            return m_products;
         }
      }




      /*
   * ProductVersion
   * --------------
   * Returns the version of the products file that was loaded.
   */
      public string ProductVersion
      {
         get
         {
            return m_strProductVersion;
         }
      }




      /*
   * Filename
   * --------
   * Returns the filename of the product manager XML file.
   */
      public string Filename
      {
         get
         {
            return m_strFilename;
         }

         set
         {
            m_strFilename = value;
         }
      }




      /*
   * UpgradeProductMgr
   * -----------------
   * Reads the legacy private key of the master record and repairs the key pair
   * of the built-in product.
   */
      private void UpgradeProductMgr(XmlDocument doc, ref bool mustSave)
      {
         // The whole repair is skipped when the document has no MASTERRECORD element at any depth.
         XmlNode xmlRoot = doc.SelectSingleNode("//MASTERRECORD");
         if (xmlRoot != null)
         {
            string strEncPrivateKey = IsXmlUtils.GetStringAttribute(xmlRoot, "Prk", string.Empty);
            // An empty Prk means the key is read from Penc instead, which needs decryption.
            // Example: with ProductVersion "2.0" the Penc value is decrypted twice, with "1.0"
            // only once. A ProductVersion that System.Version cannot parse throws at this point.
            if (strEncPrivateKey.Length == 0)
            {
               // The new encrypted prk has a different key
               strEncPrivateKey = IsXmlUtils.GetStringAttribute(xmlRoot, "Penc", string.Empty);
               if (new System.Version(ProductVersion).Major >= 2)
                  strEncPrivateKey = IsCrypt.Decrypt(strEncPrivateKey, QlmLicenseLib.Misc.GetCombinedNumberString());

               strEncPrivateKey = IsCrypt.Decrypt(strEncPrivateKey, QlmLicenseLib.Misc.GetCombinedNumberString());
            }

            IsXmlUtils.GetStringAttribute(xmlRoot, "Prk2", string.Empty);
            // Looks up product ID 1, version 1.0, deleted entries included. Its keys are repaired
            // only when the name (case-sensitive), the GUID and the EncryptionKey all equal the
            // fixed values, so a renamed or rekeyed product is left alone.
            QlmProduct product = FindProduct(1, 1, 0);
            if (product != null
               && string.Compare(product.Name, "VendorApprovingOwnRequests", false) == 0
               && product.GUID == QlmLicenseLib.Constants.EmailManagementID
               && product.EncryptionKey == "forced")
            {
               // Fix EMS product
               product.PublicKey = "<RSAKeyValue><Modulus>wiNHP6DCo0hnW3UCAYS2iIWBsk6DUPP9nyKAxkayRLDvuAepsCb/tcFNenKwv77MepetfQ5mHD9BVrXd+KcAWCFFdSp5/GfhQJny1g8IrBQwZqp6bLK0M8TOWRlNyA0YnzMyOlt9jZ39CoVQspdrleT4H5lK+NUsDi96POYs92U=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
               // Sets the public key to the fixed RSA XML value and the private key to the
               // decryption of a fixed string, using the same Misc.GetCombinedNumberString key
               // that Save encrypts private keys with.
               product.PrivateKey = IsCrypt.Decrypt("<ENCRYPTED_PRIVATE_KEY>", Misc.GetCombinedNumberString());
               // Tells the caller the document changed and must be written back.
               mustSave = true;
            }
         }
      }




      /*
   * GetProductKeys
   * ------------
   * Reads the private and public key of a product node. If a key is missing then a
   * generated pair is used that is shared by all products of the same key source.
   */
      void GetProductKeys(XmlNode productNode, string privateKeyxmlTag, string ePrivateKeyXmlTag, string publicKeyXmlTag, KeySource keySource, out string prk, out string puk, ref bool mustSave)
      {
         // Both outputs are assigned up front, as out parameters must be. An exception caught
         // below leaves whatever was read up to that point.
         prk = string.Empty;
         puk = string.Empty;

         try
         {
            // The encrypted attribute is preferred. The plain attribute is only a fallback, and a
            // key found there sets mustSave so that Save rewrites it in encrypted form.
            prk = IsXmlUtils.GetStringAttribute(productNode, ePrivateKeyXmlTag, "");
            if (string.IsNullOrEmpty(prk))
            {
               // Backwards compatability - unencrypted private key
               prk = IsXmlUtils.GetStringAttribute(productNode, privateKeyxmlTag, "");
               if (!string.IsNullOrEmpty(prk))
                  mustSave = true;
            }
            else
            {
               IsApp.WriteInformation("Generating new keys for the masther product record", 85, ClassName);

               prk = IsCrypt.Decrypt(prk, Misc.GetCombinedNumberString());
               IsApp.WriteInformation("Decrypted the private key of the product", 90, ClassName);

               // A decrypted key of 13 or 14 characters is cut to its first 12 and the file marked
               // for saving; every other length is kept. Example: a 14-character value becomes its
               // 12-character prefix, while a 15-character value passes unchanged.
               if (prk.Length > 12 && prk.Length <= 14)
               {
                  prk = prk.Substring(0, 12);
                  mustSave = true;
               }
            }

            // A missing public key on its own is enough to replace the private key too, so the two
            // always come from one pair. The stored private key is then discarded for the shared
            // fallback.
            puk = IsXmlUtils.GetStringAttribute(productNode, publicKeyXmlTag, "");
            if (string.IsNullOrEmpty(prk) || string.IsNullOrEmpty(puk))
            {
               mustSave = true;
               IsApp.WriteInformation("Generating new keys (prk,puk) for active server communication", 95, ClassName);

               // Desktop and mobile fallbacks are separate static pairs, so a product missing both
               // gets two different pairs.
               if (keySource == KeySource.Desktop)
               {
                  if (string.IsNullOrEmpty(ms_strPrivateKey))
                  {
                     // These pauses happen only when the desktop pair is first generated; later
                     // products reuse the stored pair without waiting.
                     Thread.Sleep(256);
                     Thread.Sleep(256);

                     IsApp.WriteInformation("Calling ObvaRa.GenerateKeyPair", 100, ClassName);
                     // GenerateKeyPair writes straight into the static fields. Later calls reuse
                     // those values for as long as the private key field stays non-empty.
                     EvmeVia.ObvaRa obvaRa = new EvmeVia.ObvaRa(5);
                     obvaRa.GenerateKeyPair(out ms_strPrivateKey, out ms_strPublicKey);

                     IsApp.WriteInformation("Completed generating new prk,puk keys", 105, ClassName);
                  }

                  prk = ms_strPrivateKey;
                  puk = ms_strPublicKey;
               }
               else
               {
                  if (string.IsNullOrEmpty(ms_strMobilePrivateKey))
                  {
                     IsApp.WriteInformation("Calling ObvaRa.GenerateKeyPair", 110, ClassName);

                     // ToXmlString(true) includes the private RSA parameters and
                     // ToXmlString(false) only the modulus and exponent, so the two strings form
                     // the mobile private/public pair.
                     RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);

                     ms_strMobilePrivateKey = rsa.ToXmlString(true);
                     ms_strMobilePublicKey = rsa.ToXmlString(false);

                     IsApp.WriteInformation("Completed generating new prk,puk keys", 115, ClassName);
                  }

                  prk = ms_strMobilePrivateKey;
                  puk = ms_strMobilePublicKey;
               }
            }
         }
         catch (Exception ex)
         {
            // Failures are logged rather than thrown, so Load carries on with whatever keys were
            // assigned.
            IsApp.WriteException(ex, "Unable to read the product keys", 60, ClassName);
         }
      }




      /*
   * LoadFromDataSet
   * ---------------
   * Returns true if the products are successfully loaded from a generic dataSet object
   */
      public bool LoadFromDataSet(string dataSet)
      {
         bool bSuccess = false;

         try
         {
            // Parses the dataset from an XML string and reads only its first table. A null
            // dataset, or one with no tables, loads nothing but still reports success.
            DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0)
            {
               // Rows are added to the current list without clearing it first. A row whose
               // FullName is already present makes SortedList.Add throw; the catch below logs and
               // rethrows, and the rows added before it stay in the list.
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  // Each optional column gets its own try, so a missing column or a DBNull value
                  // keeps the default instead of rejecting the row. Example: a DBNull ReleaseDate
                  // fails the cast and stays DateTime.MinValue.
                  DateTime dtReleaseDate = DateTime.MinValue;
                  try
                  {
                     dtReleaseDate = (DateTime)row[XML_ATT_RELEASEDATE];
                  }
                  catch { }

                  DateTime dtModifiedDate = DateTime.MinValue;
                  try
                  {
                     dtModifiedDate = (DateTime)row[XML_ATT_MODIFIEDDATE];
                  }
                  catch { }

                  int id = -1;
                  try
                  {
                     // ProductID is read as text and trimmed before conversion, so " 12 " becomes
                     // 12. An unparsable value leaves -1, and unlike in Load the row is still
                     // added.
                     id = Convert.ToInt32(Convert.ToString(row["ProductID"]).Trim());
                  }
                  catch { }
                  
                  int major = 1;
                  try
                  {
                     major = Convert.ToInt32(Convert.ToString(row[XML_ATT_MAJOR]).Trim());
                  }
                  catch { }

                  // Defaults differ from Load: an unreadable Minor becomes 1 here but 0 there.
                  int minor = 1;
                  try
                  {
                     minor = Convert.ToInt32(Convert.ToString(row[XML_ATT_MINOR]).Trim());
                  }
                  catch { }

                  string uniqueID = string.Empty;
                  try
                  {
                     uniqueID = Convert.ToString(row[XML_ATT_UNIQUE_ID]).Trim();
                  }
                  catch { }

                  // Name, EncryptionKey, GUID and Features are read outside any try, so a dataset
                  // lacking one of these columns throws and fails the whole call.
                  QlmProduct product = new QlmProduct(
                       Convert.ToString(row[XML_ATT_NAME]),
                       id,
                       major,
                       minor,
                       Convert.ToString(row["EncryptionKey"]).Trim(),
                       Convert.ToString(row[XML_ATT_GUID]).Trim(),
                       Convert.ToString(row[XML_ATT_FEATURES]).Trim(),
                       dtReleaseDate,
                       dtModifiedDate,
                       uniqueID);

                  // LatestVersion, LatestVersionUrl and LatestVersionNotes are required columns as
                  // well.
                  product.LatestVersion = Convert.ToString(row[XML_ATT_LATEST_VERSION]).Trim();
                  product.LatestVersionUrl = Convert.ToString(row[XML_ATT_LATEST_VERSION_URL]).Trim();
                  product.LatestVersionNotes = Convert.ToString(row[XML_ATT_LATEST_VERSION_NOTES]).Trim();
                  // Replaces IsXmlUtils.XML_LINEFEED with IsXmlUtils.XML_RETURN, the same
                  // conversion Load applies to these attributes.
                  product.LatestVersionNotes = product.LatestVersionNotes.Replace(IsXmlUtils.XML_LINEFEED, IsXmlUtils.XML_RETURN);

                  try
                  {
                     product.ProductData = Convert.ToString(row[XML_ATT_PRODUCTDATA]).Trim();
                     product.ProductData = product.ProductData.Replace(IsXmlUtils.XML_LINEFEED, IsXmlUtils.XML_RETURN);
                  }
                  catch { }

                  try
                  {
                     product.ProductProperties = new QlmProductProperties(Convert.ToString(row[XML_ATT_PRODUCTPROPERTIES]).Trim());
                  }
                  catch { }

                  try
                  {
                     // Keys are taken as stored in the row, without the decryption Load applies to
                     // EPrivateKey. If the PublicKey column is missing, the private key is not
                     // read either, because both share one try.
                     product.PublicKey = Convert.ToString(row[XML_ATT_PUBLIC_KEY]).Trim();
                     product.PrivateKey = Convert.ToString(row[XML_ATT_PRIVATE_KEY]).Trim();
                  }
                  catch { }

                  try
                  {
                     product.VendorID = Convert.ToString(row[XML_ATT_VENDOR_ID]).Trim();
                  }
                  catch { }

                  try
                  {
                     product.VendorProductID = Convert.ToString(row[XML_ATT_VENDOR_PRODUCT_ID]).Trim();
                  }
                  catch { }

                  try
                  {
                     product.MobilePublicKey = Convert.ToString(row[XML_ATT_MOBILE_PUBLIC_KEY]).Trim();
                     product.MobilePrivateKey = Convert.ToString(row[XML_ATT_MOBILE_PRIVATE_KEY]).Trim();
                  }
                  catch { }

                  try
                  {
                     product.IncludeInCheckForUpdates = Convert.ToBoolean(row[XML_ATT_AVAILABLE_TO_CUSTOMERS]);
                  }
                  catch { }

                  try
                  {
                     product.IncludeOnCustomerSite = Convert.ToBoolean(row[XML_ATT_INCLUDE_ON_CUSTOMER_SITE]);
                  }
                  catch { }

                  try
                  {
                     product.UniqueID = Convert.ToString(row[XML_ATT_UNIQUE_ID]);
                  }
                  catch { }

                  // This update might be for a lot of products - lock only this one added
                  lock (ProductsLock)
                  {
                     m_products.Add(product.FullName, product);
                  }
               }
            }

            // Reported even when no rows were read.
            bSuccess = true;
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.Error_InformationRetrieved), 25, "SqlDataMgr.LoadFromDataSet");
            // The error is logged and rethrown, so callers such as DownloadProduct get an
            // exception rather than a false result.
            throw ex;
         }

         return bSuccess;
      }




      /*
   * GetStringAttribute
   * ------------------
   * Descr:    Returns the value of a string attribute
   *
   * Entry
   *    node              The node containing the attribute
   *    attribute         The name of the attribute
   *
   * Returns
   *    strVal            The attribute value or string.Empty if it does not exist
   */
      string GetStringAttribute(XmlNode node, string attribute)
      {
         // Any failure, including a null node or a null attributes collection, yields an empty
         // string instead of an exception.
         string strVal = string.Empty;

         try
         {
            XmlAttribute att = node.Attributes.GetNamedItem(attribute) as XmlAttribute;
            if (att != null)
               strVal = Convert.ToString(att.Value);
         }
         catch { }

         return strVal;
      }




      /*
   * TestInstanceStatus
   * ------------------
   * Descr:    Returns true if the product status is deleted and the modified date
   *           differs from the uploaded date of the latest products file.
   *
   * Entry
   *    dtModified        The modified date of the product
   *    status            The status of the product
   */
      bool TestInstanceStatus(DateTime dtModified, QlmProduct.EProductStatus status)
      {
         // Example: a Deleted product whose modified date equals the file's UploadedDate gives
         // false, and the same product with any other date gives true. Any status other than
         // Deleted gives false.
         if (status == QlmProduct.EProductStatus.Deleted && m_dtLatestFileVersionUploadedDateUtc != dtModified)
            return true;

         return false;
      }




      /*
   * GetProductFileVersion
   * ---------------------
   * Descr:    To save processing overhead this routine opens the file, loads
   *           the version attribute and closes it. Essentially a LoadFromFile
   *           that only loads the PRODUCTS "Version" attribute.
   *
   * Entry
   *    filename       The name of a file
   *
   * Returns
   *    System.Version    A System.Version is returned that represents the
   *                      "Version" attribute in the PRODUCTS node of the
   *                      products file. If it is missing then version 1.0
   *                      is returned.
   */
      public System.Version GetProductFileVersion(string filename)
      {
         // Version 1.0 is returned when the file is missing or unreadable, or has no PRODUCTS
         // root, because the attribute string then stays empty.
         System.Version ver = new System.Version(1, 0);
         string strVersionAttribute = string.Empty;

         try
         {
            // Adds the internal file extension exactly as Load does, so both methods open the same
            // file for a given name.
            filename = FileUtils.GetPathWithInternalFileExt(filename);
            if (File.Exists(filename))
            {
               XmlDocument doc = new XmlDocument();
               doc.Load(filename);

               // Without a leading "//" this matches only a root element named PRODUCTS, whereas
               // Load searches for PRODUCTS at any depth.
               XmlNode xmlRoot = doc.SelectSingleNode(XML_PRODUCTS);
               if (xmlRoot != null)
               {
                  try
                  {
                     XmlAttribute xmlAtt = xmlRoot.Attributes.GetNamedItem("Version") as XmlAttribute;
                     if (xmlAtt != null)
                        strVersionAttribute = Convert.ToString(xmlAtt.Value);
                     else
                        strVersionAttribute = "1.0";
                  }
                  catch
                  {
                     strVersionAttribute = "1.0";
                  }
               }
            }
         }
         catch { }

         // The parse runs outside the try, so a Version attribute such as "abc" throws out of this
         // method instead of returning 1.0.
         if (!string.IsNullOrEmpty(strVersionAttribute))
            ver = new System.Version(strVersionAttribute);

         return ver;
      }




      /*
   * LoadFromFile
   * ------------
   * This routine will populate the objects of an instance from the contents of an
   * XML file.
   */
      public bool Load(string filename)
      {
         // Loads with upgrading on, so a file that needs repair is rewritten at once.
         return Load(filename, true);
      }

      /// <summary>
      /// Replaces the whole list with the file's contents. upgradeIfNeeded does two things:
      /// products without an UploadedDate take the file's last-modified time, and a repaired
      /// document is saved back. Returns false (after logging) when the file is missing or anything
      /// outside the per-attribute catches throws; the list may then be already cleared or only
      /// partly refilled.
      /// </summary>
      public bool Load(string filename, bool upgradeIfNeeded)
      {
         bool bSuccess = false;

         try
         {
            filename = FileUtils.GetPathWithInternalFileExt(filename);
            if (!File.Exists(filename))
               return false;

            // Captured before parsing so it can stand in for absent UploadedDate attributes below.
            DateTime fileLastModifiedUtc = FileUtils.GetFileLastModifiedUtc(filename);
            XmlDocument doc = new XmlDocument();
            doc.Load(filename);

            // Clearing happens under ProductsLock, so readers that hold the lock do not see the
            // list change beneath them.
            lock (ProductsLock) m_products.Clear();

            // Any repair below sets this: a generated unique ID, a key moved to encrypted form, a
            // shortened key or a replaced key pair. It is acted on after the loop.
            bool mustSave = false;
            // An absent or unreadable Version attribute means "1.0". When there is no PRODUCTS
            // element at all, the previous value is kept.
            XmlNode xmlRoot = doc.SelectSingleNode("//" + XML_PRODUCTS);
            if (xmlRoot != null)
            {
               try
               {
                  XmlAttribute xmlAtt = xmlRoot.Attributes.GetNamedItem("Version") as XmlAttribute;
                  if (xmlAtt != null)
                     m_strProductVersion = Convert.ToString(xmlAtt.Value);
                  else
                     m_strProductVersion = "1.0";
               }
               catch
               {
                  m_strProductVersion = "1.0";
               }
            }

            // Instance status and uploaded date come from attributes on the MASTERRECORD element
            // itself; Save writes neither of them.
            XmlNode xmlRoot2 = doc.SelectSingleNode("//MASTERRECORD");
            m_dbInstanceStatus = (QlmProduct.EProductStatus)IsXmlUtils.GetUInt32Attribute(xmlRoot2, XML_ATT_STATUS, 0);
            m_dtLatestFileVersionUploadedDateUtc = IsXmlUtils.GetDateAttribute(xmlRoot2, XML_ATT_UPLOADED_DATE, Constants.SQL_DATEVALUEFMT);

            // Products are found at any depth, which covers Save's layout, where PRODUCT elements
            // sit inside MASTERRECORD.
            XmlNodeList productNodes = doc.SelectNodes("//" + XML_PRODUCT);
            foreach (XmlNode productNode in productNodes)
            {
               QlmProduct.EProductStatus productStatus = QlmProduct.EProductStatus.Valid;
               string strStatus = IsXmlUtils.GetStringAttribute(productNode, XML_ATT_STATUS, "");
               // The text must parse as an EProductStatus (Save writes the member name via
               // ToString). Any other text throws and ends the whole load.
               if (!string.IsNullOrEmpty(strStatus))
                  productStatus = (QlmProduct.EProductStatus)Enum.Parse(typeof(QlmProduct.EProductStatus), strStatus);

               DateTime dtUploaded = DateTime.MinValue;
               string uploaded = IsXmlUtils.GetStringAttribute(productNode, XML_ATT_UPLOADED_DATE, string.Empty);
               // Order of choice: a parsable attribute wins and an unparsable one leaves MinValue.
               // An absent one becomes the file's modified time only when upgrading, otherwise
               // MinValue. The result is passed to the product as its modified date.
               if (uploaded.Length > 0)
               {
                  try
                  {
                     dtUploaded = IsDate.ParseDate(uploaded, Constants.SQL_DATEVALUEFMT);
                  }
                  catch { }
               }
               else if (upgradeIfNeeded)
               {
                  dtUploaded = fileLastModifiedUtc;
               }

               // EncryptionKey, ID, Name, GUID, Major and Minor are read without null checks. A
               // PRODUCT element missing any of them throws out of the loop and fails the load.
               string strEncryptionKey = productNode.Attributes.GetNamedItem("EncryptionKey").Value;
               string strID = productNode.Attributes.GetNamedItem(XML_ATT_ID).Value;

               int id = -1;
               try
               {
                  id = int.Parse(strID);
               }
               catch { }

               // A non-numeric ID leaves -1, and that element is skipped silently without setting
               // mustSave.
               if (id != -1)
               {
                  string strProductName = productNode.Attributes.GetNamedItem(XML_ATT_NAME).Value;
                  string strProductGUID = productNode.Attributes.GetNamedItem(XML_ATT_GUID).Value;

                  int major = 1;
                  string strMajor = productNode.Attributes.GetNamedItem(XML_ATT_MAJOR).Value;
                  try
                  {
                     major = int.Parse(strMajor);
                  }
                  catch { }

                  int minor = 0;
                  string strMinor = productNode.Attributes.GetNamedItem(XML_ATT_MINOR).Value;
                  try
                  {
                     minor = int.Parse(strMinor);
                  }
                  catch { }

                  // The release date defaults to the current local time when the attribute is
                  // absent or unparsable.
                  DateTime dtReleaseDate = DateTime.Now;
                  string releaseDate = IsXmlUtils.GetStringAttribute(productNode, XML_ATT_RELEASEDATE, string.Empty);
                  if (releaseDate.Length > 0)
                  {
                     try
                     {
                        dtReleaseDate = IsDate.ParseDate(releaseDate, Constants.SQL_DATEVALUEFMT);
                     }
                     catch { }
                  }

                  // A product without a UniqueID gets a new GUID string and the file is marked for
                  // saving, so the ID stays the same across reloads once saved. With
                  // upgradeIfNeeded false nothing is saved, so every load generates a different
                  // ID.
                  string uniqueID = GetStringAttribute(productNode, XML_ATT_UNIQUE_ID);
                  if (string.IsNullOrEmpty(uniqueID))
                  {
                     uniqueID = Guid.NewGuid().ToString();
                     mustSave = true;
                  }

                  string strFeatures = string.Empty;
                  XmlAttribute xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_FEATURES) as XmlAttribute;
                  if (xmlAtt != null)
                     strFeatures = xmlAtt.Value;

                  QlmProduct product = new QlmProduct(strProductName, id, major, minor, strProductGUID, strEncryptionKey, strFeatures, dtReleaseDate, dtUploaded, uniqueID);
                  product.Status = productStatus;

                  xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_LATEST_VERSION) as XmlAttribute;
                  if (xmlAtt != null)
                     product.LatestVersion = xmlAtt.Value;

                  xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_LATEST_VERSION_URL) as XmlAttribute;
                  if (xmlAtt != null)
                     product.LatestVersionUrl = xmlAtt.Value;

                  xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_LATEST_VERSION_NOTES) as XmlAttribute;
                  if (xmlAtt != null)
                  {
                     product.LatestVersionNotes = xmlAtt.Value;
                     product.LatestVersionNotes = product.LatestVersionNotes.Replace(IsXmlUtils.XML_LINEFEED, IsXmlUtils.XML_RETURN);
                  }

                  try
                  {
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_PRODUCTDATA) as XmlAttribute;
                     if (xmlAtt != null)
                     {
                        product.ProductData = xmlAtt.Value;
                        product.ProductData = product.ProductData.Replace(IsXmlUtils.XML_LINEFEED, IsXmlUtils.XML_RETURN);
                     }
                  }
                  catch { }

                  try
                  {
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_PRODUCTPROPERTIES) as XmlAttribute;
                     if (xmlAtt != null)
                        product.ProductProperties = new QlmProductProperties(xmlAtt.Value);
                  }
                  catch { }

                  try
                  {
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_VENDOR_ID) as XmlAttribute;
                     if (xmlAtt != null)
                        product.VendorID = xmlAtt.Value;
                  }
                  catch { }

                  try
                  {
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_VENDOR_PRODUCT_ID) as XmlAttribute;
                     if (xmlAtt != null)
                        product.VendorProductID = xmlAtt.Value;
                  }
                  catch { }

                  string privateKey = string.Empty;
                  string publicKey = string.Empty;
                  // Desktop and mobile keys go through the same reader with different attribute
                  // names and key sources; both calls can set the shared mustSave flag.
                  GetProductKeys(productNode, XML_ATT_PRIVATE_KEY, XML_ATT_EPRIVATE_KEY, XML_ATT_PUBLIC_KEY, KeySource.Desktop, out privateKey, out publicKey, ref mustSave);
                  product.PublicKey = publicKey;
                  product.PrivateKey = privateKey;

                  GetProductKeys(productNode, XML_ATT_MOBILE_PRIVATE_KEY, XML_ATT_MOBILE_EPRIVATE_KEY, XML_ATT_MOBILE_PUBLIC_KEY, KeySource.Mobile, out privateKey, out publicKey, ref mustSave);
                  product.MobilePublicKey = publicKey;
                  product.MobilePrivateKey = privateKey;

                  try
                  {
                     // Convert.ToBoolean accepts "True" and "False" in any letter case, which is
                     // what Save writes via Convert.ToString. Empty or unparsable text keeps the
                     // product's default.
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_AVAILABLE_TO_CUSTOMERS) as XmlAttribute;
                     if (xmlAtt != null)
                     {
                        if (xmlAtt.Value != null)
                        {
                           if (!string.IsNullOrEmpty(xmlAtt.Value))
                           {
                              try
                              {
                                 product.IncludeInCheckForUpdates = Convert.ToBoolean(xmlAtt.Value);
                              }
                              catch { }
                           }
                        }
                     }
                  }
                  catch { }

                  try
                  {
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_INCLUDE_ON_CUSTOMER_SITE) as XmlAttribute;
                     if (xmlAtt != null)
                     {
                        if (xmlAtt.Value != null)
                        {
                           if (!string.IsNullOrEmpty(xmlAtt.Value))
                           {
                              try
                              {
                                 product.IncludeOnCustomerSite = Convert.ToBoolean(xmlAtt.Value);
                              }
                              catch { }
                           }
                        }
                     }
                  }
                  catch { }

                  try
                  {
                     // The product's own KeysManager deserializes this value. A value that fails
                     // to deserialize is ignored, and the list stays as the constructor left it.
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_PREVIOUS_ENCRYPTIONKEYS) as XmlAttribute;
                     if (xmlAtt != null && xmlAtt.Value != null)
                     {
                        if (!string.IsNullOrEmpty(xmlAtt.Value))
                        {
                           try
                           {
                              product.PreviousEncryptionKeys = product.KeysManager.DeserializePreviousEncryptionKeys(xmlAtt.Value);
                           }
                           catch { }
                        }
                     }
                  }
                  catch { }

                  try
                  {
                     xmlAtt = productNode.Attributes.GetNamedItem(XML_ATT_PREVIOUS_MENCRYPTIONKEYS) as XmlAttribute;
                     if (xmlAtt != null && xmlAtt.Value != null)
                     {
                        if (!string.IsNullOrEmpty(xmlAtt.Value))
                        {
                           try
                           {
                              product.PreviousMEncryptionKeys = product.KeysManager.DeserializePreviousEncryptionKeys(xmlAtt.Value);
                           }
                           catch { }
                        }
                     }
                  }
                  catch { }

                  // A duplicate FullName is logged and that product dropped; loading continues
                  // with the next element.
                  try
                  {
                     // This update might be for a lot of products - lock only this one added
                     lock (ProductsLock)
                        m_products.Add(product.FullName, product);
                  }
                  catch (Exception ex)
                  {
                     IsApp.WriteException(ex, product.FullName, 70, "QlmProductMgr.Load");
                  }
               }
            }

            // Goes through Save, which also backs up the old file and raises OnProductsUpdated
            // with an empty initiator.
            if (mustSave && upgradeIfNeeded)
               Save(filename, string.Empty);

            bSuccess = true;
            // Recorded only when the load reaches the end, as the path with the internal
            // extension.
            m_strFilename = filename;
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, 15, "QlmProductMgr.Load");
         }

         return bSuccess;
      }




      /*
   * UpdateLocalProducts
   * -------------------
   * Descr:    Removes the products that are flagged as deleted from the product manager.
   *           If any product was removed then the products file is saved, its last
   *           modified time is restored and the subscribers are notified.
   */
      public bool UpdateLocalProducts(string filename, QlmApp.EProductOverwriteOptions overwrite, DateTime dtFileLastModifiedUtc)
      {
         // Returns false only when the file is missing or an error was logged. Finding nothing to
         // prune still returns true and leaves the file untouched.
         bool bSuccess = false;

         try
         {
            filename = FileUtils.GetPathWithInternalFileExt(filename);
            if (!File.Exists(filename))
               return false;

            bool bProductsDeleted = false;
            List<QlmProduct> deletedProducts = new List<QlmProduct>();
            lock (ProductsLock)
            {
               // Matching products are gathered first and removed in a second pass, because
               // removing from a SortedList while enumerating its Values invalidates the
               // enumerator.
               foreach (QlmProduct product in m_products.Values)
               {
                  // Both Deleted and DeletedUploaded products are pruned.
                  if (product.Status == QlmProduct.EProductStatus.DeletedUploaded || product.Status == QlmProduct.EProductStatus.Deleted)
                  {
                     deletedProducts.Add(product);
                     bProductsDeleted = true;
                  }
               }

               foreach (QlmProduct deletedProduct in deletedProducts)
               {
                  m_products.Remove(deletedProduct.FullName);
               }
            }

            if (bProductsDeleted)
            {
               // Save itself raises OnProductsUpdated with initiator E150, and a second
               // notification with E160 follows below, so subscribers hear of this update twice.
               Save(filename, Properties.Resources.E150);
               // Sets the saved file's timestamp back to the caller's value, so it does not carry
               // the time of this save.
               FileUtils.SetFileLastModifiedUtc(filename, dtFileLastModifiedUtc);

               // Notify the subscribers that the products file was updated
               ProductsUpdated(filename, string.Empty, string.Empty, Properties.Resources.E160);
            }

            bSuccess = true;
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, 15, "QlmProductMgr.UpdateLocalProducts");
         }

         return bSuccess;
      }




      /*
   * Save
   * ----
   * Saves the product manager formatted as XML after backing up the existing file.
   */
      public bool Save(string filename, string initiator)
      {
         // Writes every cached product to filename as XML, after copying the existing file to a
         // .bak backup. Returns true on success; on failure it logs and rethrows, and by then the
         // file may already have been replaced by a partial one.
         bool bSuccess = false;

         try
         {
            IsApp.m_evtLog.WriteInformation(string.Format(Properties.Resources.Saving, filename), 140, "QlmProductMgr.Save");

            string backupFilename;
            // The backup is taken before XmlWriter.Create overwrites the file.
            IsPath.BackupFile(filename, ".bak", out backupFilename);

            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            // Line breaks inside attribute values are written as character references. Raw ones
            // would become spaces under XML attribute-value normalization when Load reads them
            // back.
            xmlSettings.NewLineHandling = NewLineHandling.Entitize;
            xmlSettings.Indent = true;
            xmlSettings.Encoding = Encoding.UTF8;
            using XmlWriter xmlWriter = XmlWriter.Create(filename, xmlSettings);

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(XML_PRODUCTS);
            // This version is what Load later stores in ProductVersion.
            xmlWriter.WriteAttributeString("Version", Constants.QLM_VERSION);
            xmlWriter.WriteStartElement("MASTERRECORD");

            // The lock is held for the whole product loop, so a reload cannot change the list
            // while it is being written.
            lock (ProductsLock)
            {
               foreach (QlmProduct product in m_products.Values)
               {
                  xmlWriter.WriteStartElement(XML_PRODUCT);
                  xmlWriter.WriteAttributeString(XML_ATT_NAME, product.Name);
                  xmlWriter.WriteAttributeString(XML_ATT_ID, Convert.ToString(product.ID));
                  xmlWriter.WriteAttributeString(XML_ATT_MAJOR, Convert.ToString(product.MajorVersion));
                  xmlWriter.WriteAttributeString(XML_ATT_MINOR, Convert.ToString(product.MinorVersion));
                  xmlWriter.WriteAttributeString("EncryptionKey", product.EncryptionKey);
                  xmlWriter.WriteAttributeString(XML_ATT_GUID, product.GUID);
                  xmlWriter.WriteAttributeString(XML_ATT_UNIQUE_ID, product.UniqueID);

                  // ModifiedDate and ReleaseDate use different final flags of
                  // IsDate.GetFormattedDate. UploadedDate is not written, so the next upgrading
                  // Load gives each product the file's last-modified time as its modified date.
                  string strModifiedDateUtc = IsDate.GetFormattedDate(product.ModifiedDate, Constants.SQL_DATEVALUEFMT, false);
                  xmlWriter.WriteAttributeString(XML_ATT_MODIFIEDDATE, strModifiedDateUtc);

                  string strReleaseDateUtc = IsDate.GetFormattedDate(product.ReleaseDate, Constants.SQL_DATEVALUEFMT, true);
                  xmlWriter.WriteAttributeString(XML_ATT_RELEASEDATE, strReleaseDateUtc);

                  xmlWriter.WriteAttributeString(XML_ATT_FEATURES, product.GetAllFeatures());
                  xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION, product.LatestVersion);
                  xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION_URL, product.LatestVersionUrl);
                  xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION_NOTES, product.LatestVersionNotes);
                  xmlWriter.WriteAttributeString(XML_ATT_PRODUCTDATA, product.ProductData);
                  xmlWriter.WriteAttributeString(XML_ATT_PRODUCTPROPERTIES, product.ProductProperties.XmlValue);

                  // Private keys are encrypted with the same Misc.GetCombinedNumberString key that
                  // GetProductKeys decrypts EPrivateKey with, so they round-trip through Load. The
                  // plain PrivateKey attribute is never written.
                  string strEncPrK = IsCrypt.Encrypt(product.PrivateKey, Misc.GetCombinedNumberString());
                  xmlWriter.WriteAttributeString(XML_ATT_EPRIVATE_KEY, strEncPrK);

                  xmlWriter.WriteAttributeString(XML_ATT_PUBLIC_KEY, product.PublicKey);
                  xmlWriter.WriteAttributeString(XML_ATT_VENDOR_ID, product.VendorID);
                  xmlWriter.WriteAttributeString(XML_ATT_VENDOR_PRODUCT_ID, product.VendorProductID);

                  strEncPrK = IsCrypt.Encrypt(product.MobilePrivateKey, Misc.GetCombinedNumberString());
                  xmlWriter.WriteAttributeString(XML_ATT_MOBILE_EPRIVATE_KEY, strEncPrK);
                  xmlWriter.WriteAttributeString(XML_ATT_MOBILE_PUBLIC_KEY, product.MobilePublicKey);

                  xmlWriter.WriteAttributeString(XML_ATT_AVAILABLE_TO_CUSTOMERS, Convert.ToString(product.IncludeInCheckForUpdates));
                  xmlWriter.WriteAttributeString(XML_ATT_INCLUDE_ON_CUSTOMER_SITE, Convert.ToString(product.IncludeOnCustomerSite));
                  // Written as the enum member name, which Load's Enum.Parse reads back.
                  xmlWriter.WriteAttributeString(XML_ATT_STATUS, product.Status.ToString());
                  xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_ENCRYPTIONKEYS, product.KeysManager.SerializePreviousEncryptionKeys(true, true, true));
                  xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_MENCRYPTIONKEYS, product.KeysManager.SerializePreviousMEncryptionKeys(true, true, true));
                  xmlWriter.WriteFullEndElement();
               }
            }

            xmlWriter.WriteEndElement();
            xmlWriter.Close();

            bSuccess = true;
            // Subscribers are notified only after the writer has closed the file.
            ProductsUpdated(filename, string.Empty, string.Empty, initiator);
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.Saving, filename), 10, "QlmProductMgr.Save");
            // Errors are logged and rethrown; Load and UpdateLocalProducts catch them in their own
            // handlers and return false.
            throw ex;
         }

         return bSuccess;
      }




      /*
   * Save
   * ----
   * Description:   Saves the contents of a dataset into the specified product manager's file.
   */
      public bool Save(string filename, string dataSet, string initiator)
      {
         // Writes a products file straight from a serialized dataset's first table, without
         // touching the in-memory list or raising OnProductsUpdated. ProductID, Name, GUID, Major,
         // Minor, Status, EncryptionKey, Features, LatestVersion and VendorID are required
         // columns. A missing one throws, which is logged and rethrown after the old file is
         // already overwritten; the backup in .bak is kept.
         bool bSuccess = false;

         try
         {
            IsApp.m_evtLog.WriteInformation(string.Format(Properties.Resources.UpdatingSchemaCompleted, filename), 145, "QlmProductMgr.Save");

            string backupFilename;
            IsPath.BackupFile(filename, ".bak", out backupFilename);

            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.NewLineHandling = NewLineHandling.Entitize;
            xmlSettings.Indent = true;
            xmlSettings.Encoding = Encoding.UTF8;
            using XmlWriter xmlWriter = XmlWriter.Create(filename, xmlSettings);
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(XML_PRODUCTS);
            xmlWriter.WriteAttributeString("Version", Constants.QLM_VERSION);
            xmlWriter.WriteStartElement("MASTERRECORD");

            // A null dataset or one without tables writes an empty MASTERRECORD.
            DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  string strProductID = Convert.ToString(row["ProductID"]);
                  xmlWriter.WriteStartElement(XML_PRODUCT);
                  xmlWriter.WriteAttributeString(XML_ATT_ID, strProductID.Trim());
                  xmlWriter.WriteAttributeString(XML_ATT_NAME, Convert.ToString(row[XML_ATT_NAME]).Trim());
                  xmlWriter.WriteAttributeString(XML_ATT_GUID, Convert.ToString(row[XML_ATT_GUID]).Trim());
                  xmlWriter.WriteAttributeString(XML_ATT_MAJOR, Convert.ToString(row[XML_ATT_MAJOR]).Trim());
                  xmlWriter.WriteAttributeString(XML_ATT_MINOR, Convert.ToString(row[XML_ATT_MINOR]).Trim());
                  // Status is copied as text, so the row has to hold an EProductStatus name or
                  // value for Load to parse it.
                  xmlWriter.WriteAttributeString(XML_ATT_STATUS, Convert.ToString(row[XML_ATT_STATUS]).Trim());

                  if (row.Table.Columns.Contains(XML_ATT_UNIQUE_ID))
                     xmlWriter.WriteAttributeString(XML_ATT_UNIQUE_ID, Convert.ToString(row[XML_ATT_UNIQUE_ID]).Trim());

                  // UploadedDate defaults to the current UTC time. The row's value replaces it
                  // when that column exists and holds a DateTime.
                  string strUploadedDateUtc = IsDate.GetFormattedDate(DateTime.UtcNow, Constants.SQL_DATEVALUEFMT, false);
                  if (row.Table.Columns.Contains(XML_ATT_UPLOADED_DATE))
                  {
                     try
                     {
                        strUploadedDateUtc = IsDate.GetFormattedDate((DateTime)row[XML_ATT_UPLOADED_DATE], Constants.SQL_DATEVALUEFMT, false);
                     }
                     catch { }
                  }

                  xmlWriter.WriteAttributeString(XML_ATT_UPLOADED_DATE, strUploadedDateUtc);

                  // A missing or DBNull ReleaseDate fails the cast and falls back to the current
                  // local time.
                  string strReleaseDateUtc = "";
                  try
                  {
                     strReleaseDateUtc = IsDate.GetFormattedDate((DateTime)row[XML_ATT_RELEASEDATE], Constants.SQL_DATEVALUEFMT, true);
                  }
                  catch
                  {
                     strReleaseDateUtc = IsDate.GetFormattedDate(DateTime.Now, Constants.SQL_DATEVALUEFMT, true);
                  }

                  xmlWriter.WriteAttributeString(XML_ATT_RELEASEDATE, strReleaseDateUtc);

                  xmlWriter.WriteAttributeString("EncryptionKey", Convert.ToString(row["EncryptionKey"]).Trim());
                  xmlWriter.WriteAttributeString(XML_ATT_FEATURES, Convert.ToString(row[XML_ATT_FEATURES]).Trim());
                  xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION, Convert.ToString(row[XML_ATT_LATEST_VERSION]).Trim());
                  xmlWriter.WriteAttributeString(XML_ATT_VENDOR_ID, Convert.ToString(row[XML_ATT_VENDOR_ID]).Trim());

                  // Optional columns are skipped when the dataset does not provide them
                  try
                  {
                     xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION_URL, Convert.ToString(row[XML_ATT_LATEST_VERSION_URL]).Trim());
                  }
                  catch { }

                  try
                  {
                     xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION_NOTES, Convert.ToString(row[XML_ATT_LATEST_VERSION_NOTES]).Trim());
                  }
                  catch { }

                  try
                  {
                     // The PrivateKey column goes into the EPrivateKey attribute as it stands, and
                     // Load decrypts that attribute, so the column must hold the encrypted form.
                     // If PublicKeyValue is missing, only the private attribute is written.
                     xmlWriter.WriteAttributeString(XML_ATT_EPRIVATE_KEY, Convert.ToString(row[XML_ATT_PRIVATE_KEY]).Trim());
                     xmlWriter.WriteAttributeString(XML_ATT_PUBLIC_KEY, Convert.ToString(row["PublicKeyValue"]).Trim());
                  }
                  catch { }

                  try
                  {
                     xmlWriter.WriteAttributeString(XML_ATT_VENDOR_PRODUCT_ID, Convert.ToString(row[XML_ATT_VENDOR_PRODUCT_ID]).Trim());
                  }
                  catch { }

                  try
                  {
                     xmlWriter.WriteAttributeString(XML_ATT_PRODUCTDATA, Convert.ToString(row[XML_ATT_PRODUCTDATA]).Trim());
                  }
                  catch { }

                  try
                  {
                     xmlWriter.WriteAttributeString(XML_ATT_MOBILE_EPRIVATE_KEY, Convert.ToString(row[XML_ATT_MOBILE_PRIVATE_KEY]).Trim());
                     xmlWriter.WriteAttributeString(XML_ATT_MOBILE_PUBLIC_KEY, Convert.ToString(row["MobilePublicKeyValue"]).Trim());
                  }
                  catch { }

                  try
                  {
                     // Empty flag values are left out, so Load keeps the product's default.
                     string strIncludeInCheckForUpdates = Convert.ToString(row[XML_ATT_AVAILABLE_TO_CUSTOMERS]).Trim();
                     if (!string.IsNullOrEmpty(strIncludeInCheckForUpdates))
                        xmlWriter.WriteAttributeString(XML_ATT_AVAILABLE_TO_CUSTOMERS, strIncludeInCheckForUpdates);
                  }
                  catch { }

                  try
                  {
                     string strIncludeOnCustomerSite = Convert.ToString(row[XML_ATT_INCLUDE_ON_CUSTOMER_SITE]).Trim();
                     if (!string.IsNullOrEmpty(strIncludeOnCustomerSite))
                        xmlWriter.WriteAttributeString(XML_ATT_INCLUDE_ON_CUSTOMER_SITE, strIncludeOnCustomerSite);
                  }
                  catch { }

                  try
                  {
                     // If PreviousKeys exists but PreviousMKeys does not, only the first attribute
                     // is written.
                     xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_ENCRYPTIONKEYS, Convert.ToString(row["PreviousKeys"]).Trim());
                     xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_MENCRYPTIONKEYS, Convert.ToString(row["PreviousMKeys"]).Trim());
                  }
                  catch { }

                  xmlWriter.WriteFullEndElement();
               }
            }

            // The two end calls close MASTERRECORD and then PRODUCTS.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.Close();

            bSuccess = true;
         }
         catch (System.Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.UpdatingSchemaCompleted, filename), 25, "QlmProductMgr.Save");
            throw ex;
         }

         return bSuccess;
      }




      /*
   * ProductsUpdated
   * --------------
   * Notify anyone subscribing to the ProductsUpdated event
   */
      public static void ProductsUpdated(string filename, string queriesFilename, string vendorID, string initiator)
      {
         // Invoking an event that has no subscribers would throw NullReferenceException, hence the
         // check.
         if (OnProductsUpdated != null)
            OnProductsUpdated(filename, queriesFilename, vendorID, initiator);
      }




      /*
   * Clear
   * -----
   * Clears the product manager hashtable of products
   */
      public bool Clear()
      {
         // Returns false only if clearing throws; the exception is logged.
         bool bSuccess = false;

         try
         {
            lock (ProductsLock)
            {
               if (m_products != null)
                  m_products.Clear();
            }

            bSuccess = true;
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, Properties.Resources.Error_ClearingProductsList, 80, "QlmProductMgr.Clear");
         }

         return bSuccess;
      }




      /*
   * AddProduct
   * ----------
   * Adds a product object to the product manager.
   */
      public bool AddProduct(QlmProduct product)
      {
         // Returns false (after logging) when product is null or its FullName is already in the
         // list, since SortedList.Add throws for a duplicate key.
         bool bSuccess = false;

         try
         {
            lock (ProductsLock)
            {
               m_products.Add(product.FullName, product);
            }

            bSuccess = true;
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, Properties.Resources.E170, 5, "QlmProductMgr.AddProduct");
         }

         return bSuccess;
      }




      /*
   * FindProduct
   * -----------
   * Finds a product in the product manager by its ID, major and minor version.
   */
      public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion)
      {
         // Deleted products are included; callers that want only live products use the
         // four-argument overload with false.
         return FindProduct(productID, majorVersion, minorVersion, true);
      }


      public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion, bool includeDeleted)
      {
         try
         {
            lock (ProductsLock)
            {
               // Linear scan in FullName order; the first product matching ID, major and minor
               // wins.
               foreach (QlmProduct product in m_products.Values)
               {
                  if (product.ID != productID)
                     continue;

                  if (majorVersion != product.MajorVersion)
                     continue;

                  if (minorVersion != product.MinorVersion)
                     continue;

                  // Only the Deleted status is skipped, so DeletedUploaded products are still
                  // returned when includeDeleted is false.
                  if (includeDeleted == false && product.Status == QlmProduct.EProductStatus.Deleted)
                     continue;

                  return product;
               }
            }
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.UnableToFindProduct, productID), 30, "QlmProductMgr.FindProduct(productID,major,minor)");
         }

         return null;
      }




      /*
   * FindProduct
   * -----------
   * Finds a product in the product manager by its name, major and minor version.
   */
      public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion)
      {
         return FindProduct(productName, majorVersion, minorVersion, true);
      }

      public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion, bool includeDeleted)
      {
         try
         {
            lock (ProductsLock)
            {
               foreach (QlmProduct product in m_products.Values)
               {
                  // The name must match exactly, case included, unlike the display-text overload
                  // below.
                  if (product.Name != productName)
                     continue;

                  if (majorVersion != product.MajorVersion)
                     continue;

                  if (minorVersion != product.MinorVersion)
                     continue;

                  if (includeDeleted == false && product.Status == QlmProduct.EProductStatus.Deleted)
                     continue;

                  return product;
               }
            }
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.UnableToFindProduct, productName), 40, "QlmProductMgr.FindProduct(string productName,int major,int minor)");
         }

         return null;
      }




      /*
   * FindProduct
   * -----------
   * Finds a product in the product manager by its display text "name major.minor".
   */
      public QlmProduct FindProduct(string productText)
      {
         try
         {
            lock (ProductsLock)
            {
               foreach (QlmProduct product in m_products.Values)
               {
                  if (product != null)
                  {
                     // Example: a product named Editor at version 2.1 matches "editor 2.1" or
                     // "EDITOR 2.1", because the comparison ignores case. Status is not checked
                     // here.
                     string productString = string.Format("{0} {1}.{2}", product.Name, product.MajorVersion, product.MinorVersion);
                     if (string.Compare(productText, productString, true) == 0)
                        return product;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.Error_FindingProduct, productText), 65, "QlmProductMgr.FindProduct(string productText)");
         }

         return null;
      }




      /*
   * FindProductByUniqueID
   * -----------
   * Finds a product in the product manager by its unique ID.
   */
      public QlmProduct FindProductByUniqueID(string id)
      {
         try
         {
            lock (ProductsLock)
            {
               foreach (QlmProduct product in m_products.Values)
               {
                  if (product != null)
                  {
                     // Exact, case-sensitive comparison; a null id matches only a product whose
                     // UniqueID is null.
                     if (product.UniqueID == id)
                        return product;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.Error_FindingProductByUID, id), 66, "QlmProductMgr.FindProductByUniqueID(string id)");
         }

         return null;
      }




      /*
   * FindLatestProductVersion
   * ------------------------
   * Finds the latest product across major and minor version numbers.
   * The maintenanceRenewalDate is used as a filter when selecting
   * the latest version of a product.
   */
      public QlmProduct FindLatestProductVersion(int productID, DateTime maintenanceRenewalDate)
      {
         // Returns null when no product passes the filters. Example: for product 7 with eligible
         // versions 1.5, 2.0 and 2.3, where 2.3's ReleaseDate is after maintenanceRenewalDate, 2.3
         // is skipped and 2.0 is returned.
         QlmProduct productMatch = null;

         try
         {
            int latestMajor = -1;
            int latestMinor = -1;

            // The list is enumerated here under ProductsLock.
            lock (ProductsLock)
            foreach (QlmProduct product in m_products.Values)
            {
               // Products not offered for update checks are never candidates, however new they
               // are.
               if (!product.IncludeInCheckForUpdates)
                  continue;

               if (product.ID != productID)
                  continue;

               // A release on the renewal date itself is still allowed; only a strictly later date
               // excludes the product.
               if (product.ReleaseDate > maintenanceRenewalDate)
                  continue;

               // With strict comparisons, the first product seen in FullName order is kept when
               // two share the same major and minor.
               if (product.MajorVersion > latestMajor)
               {
                  latestMajor = product.MajorVersion;
                  productMatch = product;
                  latestMinor = product.MinorVersion;
               }
               else if (product.MajorVersion == latestMajor && product.MinorVersion > latestMinor)
               {
                  latestMinor = product.MinorVersion;
                  productMatch = product;
               }
            }
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, string.Format(Properties.Resources.UnableToFindProduct, productID), 30, "QlmProductMgr.FindLatestProductVersion");
         }

         return productMatch;
      }




      /*
   * ProductExists
   * -------------
   * Returns true if the specified product exists in the Products list
   */
      public bool ProductExists(QlmProduct productToFind)
      {
         try
         {
            // Compares each stored product with == and returns true on the first hit.
            foreach (QlmProduct product in m_products.Values)
            {
               if (productToFind == product)
                  return true;
            }
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, 45, "QlmProductMgr.ProductExists");
         }

         return false;
      }




      /*
   * RemoveProduct
   * -------------
   * Removes a product object from the product manager.
   */
      public bool RemoveProduct(QlmProduct productToRemove)
      {
         bool bSuccess = false;

         try
         {
            lock (ProductsLock)
            foreach (QlmProduct product in m_products.Values)
            {
               if (productToRemove == product)
               {
                  // The loop stops right after Remove, because enumerating further over a
                  // SortedList changed under it would throw.
                  m_products.Remove(product.FullName);
                  bSuccess = true;
                  break;
               }
            }
         }
         catch (Exception ex)
         {
            IsApp.WriteException(ex, Properties.Resources.Error_RemovingProduct, 50, "QlmProductMgr.RemoveProduct");
         }

         return bSuccess;
      }




      /*
   * DownloadProduct
   * ---------------
   * Description:   Downloads the products from the server and loads them.
   */
      public bool DownloadProduct(string webServiceUrl, string adminEncryptionKey, WebServiceCredentials ws, ref string errorMessage)
      {
         // Fetches the products dataset through a fresh QlmLicense and adds it to the current list
         // only when ParseResults accepts the server reply. Otherwise errorMessage gets the parse
         // error and false is returned. Any exception, including one rethrown by LoadFromDataSet
         // for a duplicate product, is logged and rethrown as a new Exception carrying the
         // formatted message.
         bool bSuccess = false;

         string dataSet = string.Empty;
         string results = string.Empty;

         try
         {
            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.AdminEncryptionKey = adminEncryptionKey;
            license.WSCredentials = ws;

            DateTime dtFileLastModifiedUtc = DateTime.MinValue;
            // The last-modified time passed back by the download is not used further here.
            license.DownloadProducts(webServiceUrl, ref dtFileLastModifiedUtc, ref dataSet, out results);

            ILicenseInfo licenseInfo = new LicenseInfo();
            string innerExMsg = string.Empty;

            if (license.ParseResults(results, ref licenseInfo, ref innerExMsg))
            {
               // The list is not cleared first, so downloading into a manager that already holds
               // the same products throws from LoadFromDataSet.
               LoadFromDataSet(dataSet);
               bSuccess = true;
            }
            else
               errorMessage = innerExMsg;
         }
         catch (Exception ex)
         {
            // errorMessage is filled before the rethrow, so a caller that catches the exception
            // can still read it.
            errorMessage = string.Format(Properties.Resources.Error_DownloadingProductFromServer, ex.Message, "<omitted>", results);
            IsApp.WriteException(ex, errorMessage, 20, "QlmProductMgr.DownloadProduct");
            throw new Exception(errorMessage);
         }

         return bSuccess;
      }




      /*
   * FormatX
   * -------
   * Formats a license string element in either plain text, html or simplified html.
   */
      string FormatX(string label, DisplayFormat format)
      {
         // Both HTML styles use resource X4 and plain text uses X5; the label is the only format
         // argument.
         if (format == DisplayFormat.SimplifiedHtml)
            return string.Format(Properties.Resources.X4, label);
         else if (format == DisplayFormat.Html)
            return string.Format(Properties.Resources.X4, label);

         // DisplayFormat.PlainText
         return string.Format(Properties.Resources.X5, label);
      }




      /*
   * FormatProp
   * ----------
   * Formats a license string element in either plain text, html or simplified html.
   * Without a property name the value is indented.
   */
      string FormatProp(string prop, string val, DisplayFormat format)
      {
         // An empty prop produces an indented, value-only line. The length is 0 here, so the
         // indent is the full width: SimplifiedHtml gets 30 "&nbsp;" entities, Html 20, and plain
         // text passes a single "&nbsp;" to resource X1. Example: ("", "Alpha", Html) gives 20
         // "&nbsp;" followed by "Alpha".
         if (prop.Length == 0)
         {
            if (format == DisplayFormat.SimplifiedHtml)
            {
               int spaces = 30;
               int length = prop.Length;
               string str = string.Empty;
               int num = spaces - length;

               for (int m = 0; m < num; m++)
               {
                  str = str + "&nbsp;";
               }
               return string.Format("{0}{1}", str, val);
            }
            else if (format == DisplayFormat.Html)
            {
               int spaces = 20;
               int length = prop.Length;
               string str = string.Empty;
               int num = spaces - length;

               for (int m = 0; m < num; m++)
               {
                  str = str + "&nbsp;";
               }
               return string.Format("{0}{1}", str, val);
            }
            return string.Format(Properties.Resources.X1, "&nbsp;", val);
         }
         else if (format == DisplayFormat.SimplifiedHtml)
            return string.Format(Properties.Resources.X2, prop, val);
         else if (format == DisplayFormat.Html)
            return string.Format(Properties.Resources.X2, prop, val);
         // In plain text a non-empty prop gets ">" appended before being passed to X1, so
         // "Computer ID" becomes "Computer ID>".
         string res = prop + ">";
         return string.Format(Properties.Resources.X1, res, val);
      }




      /*
   * GetProduct
   * ----------
   * Finds the product whose keys validate the license key. The previous key pairs
   * of a product are tried when its active keys do not match.
   */
      public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID)
      {
         // -1 as productID means no ID filter, so every product is tried.
         return GetProduct(license, licenseKey, computerID, -1);
      }

      /// <summary>
      /// Uses a fresh QlmLicense, so the caller cannot read the matched license details afterwards.
      /// The other overloads leave those details on the caller's license.
      /// </summary>
      public QlmProduct GetProduct(string licenseKey, string computerID, int productID)
      {
         QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
         return GetProduct(license, licenseKey, computerID, productID);
      }

      /// <summary>
      /// Returns the first product whose active or previous desktop key pair makes the license key
      /// pass, or null. The passed license is reused for every attempt, so on return its product
      /// definition, keys and decoded details belong to the match. GetLicenseDetails relies on this
      /// when it reads counts and features afterwards.
      /// </summary>
      public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID, int productID)
      {
         // A null list, a null license or an empty key returns null without trying any product.
         if (m_products == null || license == null || m_products.Values == null || string.IsNullOrEmpty(licenseKey))
            return null;

         // The products are taken under ProductsLock, as the other finders read them: a reload (another request's) clears
         // and fills the list under it, and a key checked meanwhile was refused (product not found, or the list changed).
         QlmProduct[] products;
         lock (ProductsLock) products = m_products.Values.ToArray();
         // Iterating the copy outside the lock lets the decoding work run without blocking loads
         // or other lookups; a product removed in the meantime may still be tried.
         foreach (QlmProduct product in products)
         {
            try
            {
               // With a productID other than -1, products with other IDs are skipped before any
               // decoding work.
               if (product == null || (productID != -1 && product.ID != productID))
                  continue;

               // Each candidate sets the product definition and both keys on the shared license
               // before GetLicenseDetails decodes the key against them.
               license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
               license.PublicKey = product.PublicKey;
               license.PrivateKey = product.PrivateKey;
               license.GetLicenseDetails(licenseKey, computerID);
               int status = (int)license.GetStatus();

               // A match is any of the status bits 4, 512, 64 or 2 being set, tested with
               // IsMiscPT.CompareFlag. Any other status moves on to the previous keys.
               if (IsMiscPT.CompareFlag(status, 4) ||
                        IsMiscPT.CompareFlag(status, 512) ||
                        IsMiscPT.CompareFlag(status, 64) ||
                        IsMiscPT.CompareFlag(status, 2))
               {
                  product.InitializeSelectedFeatures(license);
                  return product;
               }

               // If the active keys do not match then try one of the previous ones
               foreach (QlmKeyPair keyPair in product.PreviousEncryptionKeys)
               {
                  // Only PreviousEncryptionKeys are tried, not the mobile list. The first previous
                  // pair that matches becomes the product's ActiveKeyPair, dated
                  // DateTime.MinValue.
                  license.PublicKey = keyPair.Puk;
                  license.PrivateKey = keyPair.Prk;
                  license.GetLicenseDetails(licenseKey, computerID);
                  status = (int)license.GetStatus();

                  if (IsMiscPT.CompareFlag(status, 4) ||
                           IsMiscPT.CompareFlag(status, 512) ||
                           IsMiscPT.CompareFlag(status, 64) ||
                           IsMiscPT.CompareFlag(status, 2))
                  {
                     product.ActiveKeyPair = new QlmKeyPair(keyPair.Puk, keyPair.Prk, DateTime.MinValue);
                     product.InitializeSelectedFeatures(license);
                     return product;
                  }
               }
            }
            catch (Exception ex)
            {
               // An exception for one candidate is logged, and the search continues with the next
               // product.
               IsApp.WriteException(ex, 120, "QlmProductMgr.License.GetProduct");
            }
         }

         return null;
      }




      /*
   * GetLicenseDetailsWithoutValidation
   * ----------------------------------
   * Lists the license parameters without validating the license key.
   */
      public bool GetLicenseDetailsWithoutValidation(
               string activationKey,
               string computerID,
               int numLicenses,
               int availableLicenses,
               int floatingSeats,
               DisplayFormat displayFormat,
               int productID,
               int majorVersion,
               int minorVersion,
               bool masterRecordView,
               DateTime subscriptionExpiryDate,
               bool displayAnalyticsData,
               ELicenseModel licenseModel,
               out string licenseResults)
      {
         // Appends seven formatted lines to licenseResults without decoding any key: activation
         // key, computer ID, three license counts, subscription expiry and license model. The
         // product, version, view and analytics parameters are not read.
         bool bSuccess = false;
         licenseResults = string.Empty;

         try
         {
            licenseResults += FormatProp("Activation Key", activationKey, displayFormat);
            licenseResults += FormatProp("Computer ID", computerID, displayFormat);
            licenseResults += FormatProp("Number of Licenses", Convert.ToString(numLicenses), displayFormat);
            licenseResults += FormatProp("Available Licenses", Convert.ToString(availableLicenses), displayFormat);
            licenseResults += FormatProp("Floating Seats", Convert.ToString(floatingSeats), displayFormat);
            // Formatted with DateTime.ToString, so the current culture's default pattern applies.
            licenseResults += FormatProp("Subscription Expiry Date", subscriptionExpiryDate.ToString(), displayFormat);
            licenseResults += FormatProp("License Model", licenseModel.ToString(), displayFormat);
         }
         catch
         {
         }

         return bSuccess;
      }




      /// <summary>
      /// Validates licenseKey against the cached products and, on success, fills licenseResults
      /// with formatted product, count, version, expiry, model and feature lines, plus
      /// analyticsResults when requested. Returns true only when a product is found and its
      /// ValidateLicense succeeds; every exception is swallowed and yields false. AllowGenericKeys
      /// is forced on for the duration and restored in finally whatever happens.
      /// </summary>
      public bool GetLicenseDetails(
               QlmLicense license,
               string licenseKey,
               string activationKey,
               string computerID,
               int numLicenses,
               int availableLicenses,
               int floatingSeats,
               DisplayFormat displayFormat,
               int productID,
               int majorVersion,
               int minorVersion,
               bool masterRecordView,
               DateTime subscriptionExpiryDate,
               bool displayAnalyticsData,
               ELicenseModel licenseModel,
               out string licenseResults,
               out string analyticsResults)
      {
         bool bSuccess = false;
         licenseResults = string.Empty;
         analyticsResults = string.Empty;

         bool allowGenericKeys = license.AllowGenericKeys;
         try
         {
            license.AllowGenericKeys = true;

            QlmAnalytics analytics = new QlmAnalytics(license);
            AnalyticsInfo analyticsInfo = null;
            if (displayAnalyticsData && !string.IsNullOrEmpty(computerID) && !string.IsNullOrEmpty(activationKey))
            {
               // Analytics are fetched only when requested and when both computerID and
               // activationKey are non-empty.
               analytics.AnalyticsGetInfo(activationKey, computerID, out analyticsInfo, out string innerExMsg);
               if (analyticsInfo != null)
               {
                  if (!string.IsNullOrEmpty(analyticsInfo.ActivationKey))
                  {
                     analyticsResults += FormatProp(Properties.Resources.X17, analyticsInfo.ComputerID, displayFormat);
                     analyticsResults += FormatProp(Properties.Resources.X18, analyticsInfo.ComputerName, displayFormat);
                     analyticsResults += FormatProp(Properties.Resources.X19, analyticsInfo.SwVersion, displayFormat);

                     string strLastLicenseCheckDate;

                     // Early installations did not record the last license check, so
                     // the date is empty. In this case we do not report it
                     if (analyticsInfo.LastAccessedDate != DateTime.MinValue)
                     {
                        // Converted to local time and formatted with the current culture's full
                        // date/time pattern "F".
                        DateTime dt = analyticsInfo.LastAccessedDate;
                        dt = dt.ToLocalTime();
                        strLastLicenseCheckDate = dt.ToString("F");
                     }
                     else
                        strLastLicenseCheckDate = String.Empty;

                     analyticsResults += FormatProp(Properties.Resources.X20, strLastLicenseCheckDate, displayFormat);
                  }

                  // When analytics carry license info, its counts and expiry date replace the
                  // values passed in. These then drive the master-record lines and the expiry
                  // comparison below.
                  if (analyticsInfo.LicenseInfo != null && !string.IsNullOrEmpty(analyticsInfo.LicenseInfo.ActivationKey))
                  {
                     numLicenses = analyticsInfo.LicenseInfo.NumLicenses;
                     availableLicenses = analyticsInfo.LicenseInfo.AvailableLicenses;
                     floatingSeats = analyticsInfo.LicenseInfo.FloatingSeats;
                     subscriptionExpiryDate = analyticsInfo.LicenseInfo.ExpiryDate;
                  }
               }
            }

            license.EnableMultibyte = QlmApp.EnableMultiByte;
            // GetProduct leaves the matching product's state on license, which the checks below
            // read.
            QlmProduct product = GetProduct(license, licenseKey, computerID, productID);

            if (product != null)
            {
               ELicenseStatus status;
               // ValidateLicense may append to licenseResults, but the next line assigns rather
               // than appends, so the report starts with the product line.
               if (product.ValidateLicense(license, licenseKey, computerID, ref licenseResults, out status))
               {
                  licenseResults = FormatProp(QlmServerUtilsResources.Res_Product, string.Format("{0} {1}.{2}", product.Name, product.MajorVersion, product.MinorVersion), displayFormat);

                  if (masterRecordView)
                  {
                     licenseResults += FormatProp(QlmServerUtilsResources.Res_NumLicensesInKey, Convert.ToString(license.NumberOfLicenses), displayFormat);
                     // The database count is listed only when it is known (not -1) and differs
                     // from the key's count. Example: key 5 and database 8 gives both lines;
                     // database 5 gives only the key line.
                     if (numLicenses != -1 && numLicenses != license.NumberOfLicenses)
                        licenseResults += FormatProp(QlmServerUtilsResources.Res_NumLicensesInDB, Convert.ToString(numLicenses), displayFormat);

                     licenseResults += FormatProp(QlmServerUtilsResources.Res_AvailableLicenses, Convert.ToString(availableLicenses), displayFormat);
                     // Floating seats are listed only when there are more than 1.
                     if (floatingSeats > 1)
                        licenseResults += FormatProp(QlmServerUtilsResources.Res_NumFloatingSeats, Convert.ToString(floatingSeats), displayFormat);
                  }
                  else if (!license.IsActivationLicense(license.LicenseType) && license.NumberOfLicenses > 1)
                     licenseResults += FormatProp(QlmServerUtilsResources.Res_NumFloatingSeats, Convert.ToString(license.NumberOfLicenses), displayFormat);

                  // An empty engine version is replaced on the license itself with resource E100
                  // before display.
                  if (license.Version.Length == 0)
                     license.Version = Properties.Resources.E100;
                  licenseResults += FormatProp(QlmServerUtilsResources.Res_EngineVersion, license.Version, displayFormat);

                  string strLicenseType = license.LicenseType.ToString();
                  if (license.IsEvaluation())
                  {
                     if (license.Duration > 0)
                        licenseResults += FormatProp(QlmServerUtilsResources.Res_Duration, Convert.ToString(license.Duration), displayFormat);

                     DateTime dtExpiryDate = license.ExpiryDate;
                     if (dtExpiryDate != IsDate.MinAspValue)
                     {
                        // When a subscription date is known and differs from the key's expiry,
                        // both the original and current dates are shown; otherwise only the key's
                        // expiry date is listed. IsDate.MinAspValue marks an unset date on both
                        // sides.
                        if (subscriptionExpiryDate != IsDate.MinAspValue && dtExpiryDate != subscriptionExpiryDate)
                        {
                           licenseResults += FormatProp(QlmServerUtilsResources.Res_OriginalExpiryDate, dtExpiryDate.ToShortDateString(), displayFormat);
                           licenseResults += FormatProp(QlmServerUtilsResources.Res_CurrentExpiryDate, subscriptionExpiryDate.ToShortDateString(), displayFormat);
                        }
                        else
                           licenseResults += FormatProp(QlmServerUtilsResources.Res_ExpiryDate, dtExpiryDate.ToShortDateString(), displayFormat);
                     }
                  }

                  // The model line is left out when licenseModel is none.
                  if (licenseModel != ELicenseModel.none)
                     licenseResults += FormatProp(QlmServerUtilsResources.Res_LicenseModel, licenseModel.ToString(), displayFormat);

                  bool bFirst = true;
                  // Features are listed for the four feature sets 0 to 3. The Features heading is
                  // emitted once, before the first set that has selected features.
                  for (int t = 0; t < 4; t++)
                  {
                     int numFeatures = license.GetFeatures(t);

                     // SelectFeatures updates the cached product's selection from the license's
                     // value for set t, so the product keeps this selection after the call.
                     product.SelectFeatures(t, numFeatures);
                     QlmFeatureInfo[] aSelectedFeatures = product.GetSelectedFeatures(t);

                     if (aSelectedFeatures.Length > 0)
                     {
                        if (bFirst)
                        {
                           licenseResults += FormatProp(QlmServerUtilsResources.Res_Features, string.Empty, displayFormat);
                           bFirst = false;
                        }

                        int retval = 0;
                        foreach (QlmFeatureInfo feature in aSelectedFeatures)
                        {
                           // Each feature is a value-only line (empty prop, so indented) built
                           // from the set number, Constants.QLM_Pn, the feature ID in decimal,
                           // Constants.QLM_Pnb and the feature name.
                           licenseResults += FormatProp(string.Empty, string.Concat(Convert.ToString(t), Constants.QLM_Pn, feature.Id.ToString("D"), Constants.QLM_Pnb, feature.Name), displayFormat);

                           retval++;
                        }
                     }
                  }

                  // Reached only after ValidateLicense succeeded for a found product.
                  bSuccess = true;
               }
            }
         }
         catch { }
         finally
         {
            // Runs on every path, so the caller's license always gets back its original
            // AllowGenericKeys value.
            license.AllowGenericKeys = allowGenericKeys;
         }

         return bSuccess;
      }




      /*
   * GetModifiedProducts
   * -------------------
   * Removes from pmgr the products that were not modified after the matching
   * products of this product manager.
   */
      public QlmProductMgr GetModifiedProducts(QlmProductMgr pmgr)
      {
         // Changes and returns pmgr itself. For each local product, the pmgr product with the same
         // ID, major and minor (deleted ones included) is removed when its ModifiedDate is not
         // later than the local one. Products newer than, or absent from, this manager remain.
         // Example: local 3.1 modified on day 10; pmgr's 3.1 from day 10 is removed, one from day
         // 11 is kept. Returns null when this list is null.
         if (m_products == null || m_products.Values == null)
            return null;

         foreach (QlmProduct product2 in m_products.Values)
         {
            try
            {
               QlmProduct product1 = pmgr.FindProduct(product2.ID, product2.MajorVersion, product2.MinorVersion);
               if (product1 != null)
               {
                  if (product1.ModifiedDate <= product2.ModifiedDate)
                     pmgr.RemoveProduct(product1);
               }
            }
            catch (Exception ex)
            {
               // A failure for one product is logged as information, and the comparison moves on
               // to the next.
               IsApp.m_evtLog.WriteInformation(string.Format(Properties.Resources.ExceptionMsg, ex.Message), 150, "(QlmProductMgr)GetModifiedProducts");
            }
         }

         return pmgr;
      }
   }
}
