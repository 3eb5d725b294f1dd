/*
 * Keeps a FullName-sorted, in-memory list of QlmProduct entries that mirrors a products XML file.
 * Load turns each LICENSES/PRODUCTS/PRODUCT element into a product, and Save writes the list back
 * with private keys encrypted through EncryptionKeyProvider; a second Save overload copies the
 * rows of an XML data set straight to a file without touching the list. While Load runs, missing
 * key pairs are filled from lazily generated static caches, and any such change triggers a rewrite
 * when upgrading is allowed. GetProduct tries each product's current and previous key pairs
 * against a license key, and GetLicenseDetails formats the match as plain text or HTML. List
 * additions and removals outside the constructors take ProductsLock, and the single-list Save
 * overload and UpdateLocalProducts raise the static OnProductsUpdated event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

using IsUtils;
using EvmeVia;

using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Each instance owns its own list, file name and upload state. The event and the cached
    /// generated key pairs are static, so every instance in the process shares them.
    /// </summary>
    public class QlmProductMgr
    {
        /// <summary>
        /// The display format enumerations
        /// </summary>
        public enum DisplayFormat
            {
                /// <summary>
                /// No formatting - Plain text
                /// </summary>
                PlainText = 0,
                /// <summary>
                /// Simplified HTML
                /// </summary>
                SimplifiedHtml = 1,
                /// <summary>
                /// Full HTML
                /// </summary>
                Html = 2,
            }

        #region String Constants
        /// <summary>
        /// Passed as the source name to every log and exception call in this class, so log entries
        /// from here can be told apart.
        /// </summary>
        private const string ModuleName = "QlmProductMgr";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_PRODUCT = "PRODUCT";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_PRODUCTS = "PRODUCTS";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_ID = "ID";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_NAME = "Name";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_MAJOR = "Major";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_MINOR = "Minor";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_LATEST_VERSION = "LatestVersion";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_LATEST_VERSION_URL = "LatestVersionUrl";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_LATEST_VERSION_NOTES = "LatestVersionNotes";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_VENDOR_ID = "VendorID";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_VENDOR_PRODUCT_ID = "VendorProductID";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_KEY = "Key";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_GUID = "GUID";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_FEATURES = "Features";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_RELEASEDATE = "ReleaseDate";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_MODIFIEDDATE = "ModifiedDate";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_PRODUCTDATA = "ProductData";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_PRODUCTPROPERTIES = "ProductProperties";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_PRIVATE_KEY = "PrivateKey";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_EPRIVATE_KEY = "EPrivateKey";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_PUBLIC_KEY = "PublicKey";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_MOBILE_PRIVATE_KEY = "MobilePrivateKey";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_MOBILE_EPRIVATE_KEY = "MobileEPrivateKey";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_MOBILE_PUBLIC_KEY = "MobilePublicKey";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_AVAILABLE_TO_CUSTOMERS = "IncludeInCheckForUpdates";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_INCLUDE_ON_CUSTOMER_SITE = "IncludeOnCustomerSite";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_PREVIOUS_ENCRYPTIONKEYS = "PreviousEncryptionKeys";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_PREVIOUS_MENCRYPTIONKEYS = "PreviousMEncryptionKeys";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_UNIQUE_ID = "UniqueID";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_STATUS = "Status";
        /// <summary>
        /// XML Public/Private elements and attributes
        /// </summary>
        public const string XML_ATT_UPLOADED_DATE = "UploadedDate";
        #endregion

        /// <summary>
        /// Load replaces this with the file's VERSION attribute, or with "1.0" when the attribute
        /// is missing. CheckForProduct parses it to decide how many decryption passes apply.
        /// </summary>
        private string productVersion = "1";
        /// <summary>
        /// An empty value means SqlDateValueFormat falls back to the application settings default.
        /// </summary>
        private string sSqlDateValueFormat = String.Empty;
        /// <summary>
        /// Set by a successful Load to the expanded path, or directly through the Filename setter.
        /// </summary>
        private string sFilename = String.Empty;
        /// <summary>
        /// Filled by Load from the PRODUCTS UploadedDate attribute and compared by
        /// HasProductBeenDeleted against a product's modified date.
        /// </summary>
        private DateTime dtFileLastModifiedUtc = DateTime.MinValue;
        /// <summary>
        /// Keyed by FullName. SortedList.Add throws on a duplicate key, so two products with the
        /// same FullName can never both be stored. Enumeration follows key order, which is also the
        /// order in which Save writes products.
        /// </summary>
        private SortedList<string, QlmProduct> productList = new SortedList<string, QlmProduct>();
        /// <summary>
        /// Read by Load from the PRODUCTS Status attribute as an unsigned number cast to the enum,
        /// with 0 when the attribute is absent.
        /// </summary>
        private QlmProduct.EProductStatus EProductsStatus;
        /// <summary>
        /// Static backing delegate, so a subscriber is told about saves made by any manager
        /// instance and stays referenced until it unsubscribes.
        /// </summary>
        private static ProductsUpdatedEventHandler OnProductsUpdatedEvent; 

        /// <summary>
        /// The event triggered when the products are updated
        /// </summary>
        public static event ProductsUpdatedEventHandler OnProductsUpdated
        {
            // Custom accessors forward to the static delegate. The delegate combines handlers in
            // subscription order, and that is the order in which ProductsUpdated calls them.
            add { OnProductsUpdatedEvent += value; }
            remove { OnProductsUpdatedEvent -= value; }
        }

        /// <summary>
        /// the object to lock the accessors
        /// </summary>
        public readonly object ProductsLock = new object();

        /// <summary>
        /// Handler for the event triggered when the products are updated
        /// </summary>
        public delegate void ProductsUpdatedEventHandler(string productsFilename, string queriesFilename, string vendorID, string initiator);

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmProductMgr()
        {
        }

        /// <summary>
        /// Constructor to clone the specified product manager
        /// </summary>
        /// <param name="productMgr"></param>
        public QlmProductMgr(QlmProductMgr productMgr, bool deselectFeatures)
        {
            // Holds the source manager's lock while enumerating, so the source list cannot change
            // mid-copy. The new list is not yet visible to other threads, so it needs no lock of
            // its own.
            lock (productMgr.ProductsLock)
            {
                foreach (QlmProduct product in productMgr.Products.Values)
                {
                    // Builds a new QlmProduct from each source entry, passing on deselectFeatures
                    // so the constructor can decide how to treat the selected features.
                    QlmProduct p2 = new QlmProduct(product, deselectFeatures);
                    // Reuses the source key. Source keys are already unique, so this Add does not
                    // meet duplicates.
                    productList.Add(product.FullName, p2);
                }
            }
        }

        /// <summary>
        /// Indicates whether the product list holds only the default demo products
        /// </summary>
        public bool DefaultProducts
        {
            get
            {
                // Any exception while checking falls through to false.
                bool Ret = false;
                try
                {
                    // True only for exactly four entries that are all of the four demo keys. A
                    // list with these four plus a fifth product, or with three of them, gives
                    // false.
                    if (this.Products.Count == 4)
                    {
                        Ret = this.Products.ContainsKey("Demo 1.0") && 
                              this.Products.ContainsKey("Demo 1.1") &&
                              this.Products.ContainsKey("Demo 2.0") &&
                              this.Products.ContainsKey("Demo Enterprise 1.0");
                    }
                }
                catch (Exception) { }
                return Ret;
            }
        }

        /// <summary>
        /// Gets or sets the SQL date value format
        /// </summary>
        public string SqlDateValueFormat
        {
            get 
            {
                // Null or empty falls back to Settings.Default.sqlDateValueFormat, so assigning an
                // empty string restores the default.
                if (String.IsNullOrEmpty(this.sSqlDateValueFormat)) { return QlmServerUtils.Properties.Settings.Default.sqlDateValueFormat; }
                else { return this.sSqlDateValueFormat;  }
            }
            set { this.sSqlDateValueFormat = value; }
        }

        /// <summary>
        /// Returns the current product list
        /// </summary>
        public SortedList<String, QlmProduct> Products
        {
            // Returns the live list itself. Callers that enumerate or change it should take
            // ProductsLock, as the methods of this class do.
            get { return this.productList; }
        }

        /// <summary>
        /// Returns the current product version
        /// </summary>
        public string ProductVersion
        {
            // Holds the version string from the last Load, or "1" before any Load.
            get { return this.productVersion; }
        }

        /// <summary>
        /// Returns the current product configuration 
        /// filename
        /// </summary>
        public string Filename
        {
            // Holds the expanded path after a successful Load.
            get { return this.sFilename; }
            set { this.sFilename = value; }
        }

        #region Private Methods
        /// <summary>
        /// Reads the PKIKEY element under LICENSES. If that element exists and the product with ID
        /// 1 and version 1.0 is the built-in demo, it replaces that product's key pair with fixed
        /// values and asks the caller to rewrite the file.
        /// </summary>
        private void CheckForProduct(XmlDocument xDoc, ref Boolean upgradeIfNeeded)
        {
            XmlNode nodeLicenses = xDoc.SelectSingleNode("LICENSES/PKIKEY");
            if (nodeLicenses != null)
            {
                // A plain PrivateKey attribute is taken as-is, and the encrypted form is read only
                // when it is empty.
                string privateKey = IsXmlUtils.GetStringAttribute(nodeLicenses, QlmProductMgr.XML_ATT_PRIVATE_KEY, String.Empty);
                if (privateKey.Length == 0)
                {
                    // Falls back to the EPrivateKey attribute, which is stored encrypted.
                    privateKey = IsXmlUtils.GetStringAttribute(nodeLicenses, QlmProductMgr.XML_ATT_EPRIVATE_KEY, string.Empty);
                    Version v = new Version(this.ProductVersion);
                    // When the file version's major part is 2 or more, the value passes through
                    // IsCrypt.Decrypt twice, once here and once just below. Otherwise it passes
                    // through once.
                    if (v.Major >= 2)
                    {
                        privateKey = IsCrypt.Decrypt(privateKey, EncryptionKeyProvider.GetHwPK(EncryptionKeyProvider.GetSwPK()));                    
                    }
                    privateKey = IsCrypt.Decrypt(privateKey, EncryptionKeyProvider.GetHwPK(EncryptionKeyProvider.GetSwPK()));
                }
                string publicKey = IsXmlUtils.GetStringAttribute(nodeLicenses, QlmProductMgr.XML_ATT_PUBLIC_KEY, String.Empty);
                // Looks up ID 1, version 1.0, including deleted entries, because the
                // three-argument overload passes includeDeleted as true.
                QlmProduct p = this.FindProduct(1, 1, 0);
                if (p != null)
                {
                    // All three must match: the name "Demo" compared case-sensitively, the exact
                    // GUID and the encryption key "DemoKey". Any other product with ID 1 version
                    // 1.0 is left alone.
                    if ((String.Compare(p.Name, "Demo", false) == 0) &&
                        (p.GUID == "{24EAA3C1-3DD7-40E0-AEA3-D20AA17A6005}") &&
                        (p.EncryptionKey == "DemoKey"))
                    {
                        p.PublicKey = "A59Jip0lt73Xig==";
                        // The fixed demo private key is decrypted with the same provider key that
                        // Save later uses to re-encrypt it.
                        p.PrivateKey = IsCrypt.Decrypt("<ENCRYPTED_DEMO_PRIVATE_KEY>", EncryptionKeyProvider.GetHwPK(EncryptionKeyProvider.GetSwPK()));
                        // Passed back by reference so the caller can rewrite the file with the new
                        // key pair.
                        upgradeIfNeeded = true;
                    }
                }
            }
        }
        #endregion

        #region XML Private methods 
        /// <summary>
        /// Fills one private/public key pair from a PRODUCT node, preferring the encrypted
        /// attribute. Finding the plaintext attribute, a 13- or 14-character decrypted key, or a
        /// missing half of the pair sets upgradeIfNeeded, so Load rewrites the file. Save writes
        /// only the encrypted form.
        /// </summary>
        private void GetKey(XmlNode node, string privKeyKey, string ePrivKeyKey, string pubKeyKey, KeyPairKind keyType, out string privateKey, out string publicKey, ref bool upgradeIfNeeded)
        {
            // The outputs are set first so they are defined if a later step throws.
            privateKey = string.Empty;
            publicKey = string.Empty;

            try
            {
                // Tries the encrypted attribute first, for example EPrivateKey or
                // MobileEPrivateKey, depending on what the caller passes.
                privateKey = IsXmlUtils.GetStringAttribute(node, ePrivKeyKey, "");
                if (string.IsNullOrEmpty(privateKey))
                {
                    // No encrypted value, so the plaintext attribute is read instead.
                    privateKey = IsXmlUtils.GetStringAttribute(node, privKeyKey, "");
                    if (!string.IsNullOrEmpty(privateKey))
                    {
                        // A plaintext key on disk is flagged so the next Save stores it encrypted.
                        upgradeIfNeeded = true;
                    }
                }
                else
                {
                    IsApp.WriteInformation("Decrypting key.", 85, ModuleName);
                    // Decrypted with the provider key that Save encrypts with, so files written by
                    // Save on the same provider key round-trip.
                    privateKey = IsCrypt.Decrypt(privateKey, EncryptionKeyProvider.GetHwPK(EncryptionKeyProvider.GetSwPK()));
                    IsApp.WriteInformation("Decryption succeeded.", 90, ModuleName);
                    // A decrypted key of 13 or 14 characters keeps only its first 12, and the file
                    // is flagged for a rewrite. For example, a 14-character value loses its last 2
                    // characters, while 12 or 15 characters are left unchanged.
                    if ((privateKey.Length > 12) && (privateKey.Length <= 14))
                    {
                        privateKey = privateKey.Substring(0, 12);
                        upgradeIfNeeded = true;
                    }
                }
                // The public key is always read as plain text.
                publicKey = IsXmlUtils.GetStringAttribute(node, pubKeyKey, "");

                // If either half is empty, the whole pair is replaced, including a private key
                // that was present.
                if (string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey))
                {
                    upgradeIfNeeded = true;

                    IsApp.WriteInformation(string.Format("No keys were found, will generate a new key pair"), 95, ModuleName);

                    // Standard pairs come from ObvaRa and mobile pairs from RSA. Each kind keeps
                    // its own static cache.
                    if (keyType == KeyPairKind.Standard)
                    {
                        // The standard pair is generated once per process. Every later product in
                        // this process that lacks a standard pair, in any instance, receives the
                        // same cached pair.
                        if (String.IsNullOrEmpty(QlmProductMgr.cachedPrivateKey))
                        {
                            IsApp.WriteInformation(string.Format("Generating new key pair."), 100, ModuleName);
                            // ObvaRa is created with the argument 5, and its GenerateKeyPair
                            // writes straight into the static cache fields.
                            ObvaRa cp = new ObvaRa(5);
                            cp.GenerateKeyPair(out QlmProductMgr.cachedPrivateKey, out QlmProductMgr.cachedPublicKey);
                            IsApp.WriteInformation(string.Format("Generated new key pair"), 105, ModuleName);
                        }
                        privateKey = QlmProductMgr.cachedPrivateKey;
                        publicKey = QlmProductMgr.cachedPublicKey;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(QlmProductMgr.cachedMobilePrivateKey))
                        {
                            IsApp.WriteInformation(string.Format("Generating new key pair."), 110, ModuleName);
                            // A 1024-bit RSA pair. ToXmlString(true) includes the private
                            // parameters, and ToXmlString(false) carries only the public modulus
                            // and exponent.
                            RSACryptoServiceProvider rc1 = new RSACryptoServiceProvider(1024);
                            QlmProductMgr.cachedMobilePrivateKey = rc1.ToXmlString(true);
                            QlmProductMgr.cachedMobilePublicKey = rc1.ToXmlString(false);
                            IsApp.WriteInformation(string.Format("Generated new key pair"), 115, ModuleName);
                        }
                        // Every product missing a mobile pair in this process shares this one
                        // cached pair.
                        privateKey = QlmProductMgr.cachedMobilePrivateKey;
                        publicKey = QlmProductMgr.cachedMobilePublicKey;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Outputs keep whatever was assigned before the failure. If decryption throws,
                // privateKey still holds the encrypted attribute text, publicKey stays empty and
                // no pair is generated.
                IsApp.WriteException(ex, "Error loading the key pair of the product.", 60, ModuleName);
            }
        }

        
        private string GetXmlAttribValue(XmlNode node, string attribName)
        {
            // Returns an empty string when the attribute is missing. Any exception, for example
            // from a node with no attribute collection, is swallowed the same way.
            string sValue = string.Empty;
            try
            {
                XmlAttribute xa = node.Attributes[attribName];
                if (xa != null) { sValue = xa.Value.ToString(); }
            }
            catch
            {
            }
            return sValue;
        }

        #endregion

        #region Public Methods

        private bool HasProductBeenDeleted(DateTime productDateModified, QlmProduct.EProductStatus productStatus)
        {
            // Only the Deleted status counts; DeletedUploaded and Valid always return false.
            if (productStatus == QlmProduct.EProductStatus.Deleted)
            {
                // The upload date from Load must be strictly later than the product's modified
                // date. Equal timestamps return false.
                if (this.dtFileLastModifiedUtc > productDateModified)
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Get the product file version
        /// </summary>
        /// <returns></returns>
        public Version GetProductFileVersion(string filename)
        {
            // Returned unchanged when the file is missing or cannot be read or parsed.
            Version fileVersion = new Version(1, 0);
            string configFileVersion = string.Empty;


            try
            {
                //
                // If present, expand enviroment variables used within the filename.
                //
                filename = Environment.ExpandEnvironmentVariables(filename);

                // A missing file returns 1.0 without touching the disk further.
                if (!File.Exists(filename))
                    return fileVersion;

                XmlDocument xDoc = new XmlDocument();
                // A malformed file throws here. The outer catch swallows it, configFileVersion
                // stays empty, and the method returns 1.0.
                xDoc.Load(filename);

                XmlNode nodeLicenses = xDoc.SelectSingleNode("LICENSES");
                if (nodeLicenses != null)
                {
                    try
                    {
                        // A LICENSES root without VERSION counts as "1.0". A document with no
                        // LICENSES root leaves the string empty, which also gives 1.0.
                        XmlAttribute xa = nodeLicenses.Attributes["VERSION"];
                        if (xa != null) { configFileVersion = xa.Value.ToString(); }
                        else { configFileVersion = "1.0"; }
                    }
                    catch { configFileVersion = "1.0"; }
                }


            }
            catch { }

            if (!string.IsNullOrEmpty(configFileVersion))
            {
                // This parse is outside the try, so a VERSION value that Version cannot parse,
                // such as "abc" or a single number like "2", throws to the caller.
                fileVersion = new Version(configFileVersion);
            }

            return fileVersion;
        }

        /// <summary>
        /// Load the products from file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public Boolean Load(string filename)
        {
            // Allows upgrading by default, so a load that fills in missing IDs or keys also
            // rewrites the file.
            return Load(filename, true);
        }

        /// <summary>
        /// Load the products from file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public Boolean Load(string filename, bool upgradeIfNeeded)
        {
            // Returns true only when parsing reaches the end. A missing file returns false, and
            // any exception outside the per-attribute guards is logged and gives false. The list
            // is cleared before parsing, so a failure can leave it empty or partly filled.
            Boolean result = false;

            try
            {
				//
				// If present, expand enviroment variables used within the filename.
				//
				filename = Environment.ExpandEnvironmentVariables(filename);

                if (!File.Exists(filename))
                    return false;
                
                // The file's last write time is taken before parsing. Products without
                // ModifiedDate use it when upgrading is allowed.
                DateTime dtFileLastModified = File.GetLastWriteTimeUtc(filename);

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filename);

                // Clears under the lock before any product is added, so entries from an earlier
                // load never mix with this file's entries.
                lock (ProductsLock) this.productList.Clear();
                Boolean changed = false;

                XmlNode nodeLicenses = xDoc.SelectSingleNode("LICENSES");
                if (nodeLicenses != null)
                {
                    try
                    {
                        XmlAttribute xa = nodeLicenses.Attributes["VERSION"];
                        // productVersion is replaced on every load that finds a LICENSES root, and
                        // CheckForProduct relies on it.
                        if (xa != null) { productVersion = xa.Value.ToString(); }
                        else { productVersion = "1.0"; }
                    }
                    catch { productVersion = "1.0"; }
                }

                // Products
                XmlNode nodeProducts = xDoc.SelectSingleNode("LICENSES/PRODUCTS");

                // The PRODUCTS status is read as an unsigned number and cast to the enum, with 0
                // when the attribute is absent.
                EProductsStatus = (QlmProduct.EProductStatus)IsXmlUtils.GetUInt32Attribute(nodeProducts, XML_ATT_STATUS, 0);

                // The upload date uses the same "yyyy-MM-dd HH:mm:ss" layout that Save uses for
                // product modified dates.
                this.dtFileLastModifiedUtc = IsXmlUtils.GetDateAttribute(nodeProducts, XML_ATT_UPLOADED_DATE, "yyyy-MM-dd HH:mm:ss");

                XmlNodeList nProducts = xDoc.SelectNodes("LICENSES/PRODUCTS/PRODUCT");
                foreach (XmlNode node in nProducts)
                {
                    // Products without a Status attribute count as Valid.
                    QlmProduct.EProductStatus productStatus = QlmProduct.EProductStatus.Valid;
                    string sProductStatus = IsXmlUtils.GetStringAttribute(node, XML_ATT_STATUS, "");
                    if (!string.IsNullOrEmpty(sProductStatus))
                    {
                        // Enum.Parse accepts an enum name, as Save writes it, or a number. An
                        // unknown name throws outside any inner catch, so the outer catch ends the
                        // whole load with false.
                        productStatus = (QlmProduct.EProductStatus)Enum.Parse(typeof(QlmProduct.EProductStatus), sProductStatus);
                    }


                    // Despite its name, this value goes into the constructor position that
                    // LoadFromDataSet fills with the modified date.
                    DateTime releaseDate = DateTime.MinValue;
                    string productModifiedDate = IsXmlUtils.GetStringAttribute(node, XML_ATT_MODIFIEDDATE, string.Empty);
                    if (productModifiedDate.Length > 0)
                    {
                        try
                        {
                            // A ModifiedDate that does not match "yyyy-MM-dd HH:mm:ss" leaves
                            // DateTime.MinValue.
                            releaseDate = IsDate.ParseDate(productModifiedDate, "yyyy-MM-dd HH:mm:ss");
                        }
                        catch { }
                    }
                    else
                    {
                        // A product without ModifiedDate gets the file's write time when
                        // upgrading. Otherwise it keeps DateTime.MinValue.
                        if (upgradeIfNeeded)
                        {
                            releaseDate = dtFileLastModified;
                        }
                    }

                    // GUID and ID must exist. A missing one gives a null attribute, and the
                    // resulting exception aborts the whole load through the outer catch.
                    string strGUID = node.Attributes[XML_ATT_GUID].Value;
                    string strID = node.Attributes[XML_ATT_ID].Value;
                    int product = -1;
                    // Convert.ToInt16 fails on text that is not a number or lies outside
                    // -32768..32767. For example, "40000" leaves -1, and that product is skipped
                    // entirely, as is an ID of "-1".
                    try { product = Convert.ToInt16(strID); }
                    catch { }
                    if (product != -1)
                    {
                        // Name, Key, Major and Minor attributes must also exist, or the load
                        // aborts as for GUID.
                        string strName = node.Attributes[XML_ATT_NAME].Value;
                        string EncKey = node.Attributes[XML_ATT_KEY].Value;
                        string strMajor = node.Attributes[XML_ATT_MAJOR].Value;
                        // An unparseable Major falls back to 1 and an unparseable Minor falls back
                        // to 0.
                        int major = 1;
                        try { major = Convert.ToInt16(strMajor); }
                        catch { }
                        string strMinor = node.Attributes[XML_ATT_MINOR].Value;
                        int minor = 0;
                        try { minor = Convert.ToInt16(strMinor); }
                        catch { }

                        // A missing or unparseable ReleaseDate defaults to the current local time.
                        DateTime productRelDate = DateTime.Now;
                        string productReleaseDate = IsXmlUtils.GetStringAttribute(node, XML_ATT_RELEASEDATE, string.Empty);
                        if (productReleaseDate.Length > 0)
                        {
                            try
                            {
                                productRelDate = IsDate.ParseDate(productReleaseDate, "yyyy-MM-dd");
                            }
                            catch { }
                        }



                        string UniqueID = this.GetXmlAttribValue(node, XML_ATT_UNIQUE_ID);
                        // A product without UniqueID gets a fresh GUID string and marks the file
                        // as changed, so the rewrite keeps the ID stable across later loads.
                        if (string.IsNullOrEmpty(UniqueID))
                        {
                            UniqueID = Guid.NewGuid().ToString();
                            changed = true;
                        }

                        string strFeatures = string.Empty;
                        XmlAttribute xaProductFeatures = node.Attributes[XML_ATT_FEATURES];
                        // A product without a Features attribute gets an empty features string.
                        if (xaProductFeatures != null)
                        {
                            strFeatures = xaProductFeatures.Value;
                        }
                        // The parsed release date goes into the constructor's release-date
                        // position and the modified date into the following one.
                        QlmProduct p = new QlmProduct(strName, product, major, minor, EncKey, strGUID, strFeatures, productRelDate, releaseDate, UniqueID);
                        p.Status = productStatus;
                        XmlAttribute xa = null;
                        xa = node.Attributes[XML_ATT_LATEST_VERSION];
                        if (xa != null) p.LatestVersion = xa.Value;
                        xa = node.Attributes[XML_ATT_LATEST_VERSION_URL];
                        if (xa != null) p.LatestVersionUrl = xa.Value;
                        xa = node.Attributes[XML_ATT_LATEST_VERSION_NOTES];
                        if (xa != null)
                        {
                            p.LatestVersionNotes = xa.Value;
                            // Turns every bare LF into CRLF and leaves existing CRLF pairs alone.
                            // For example, "a\nb\r\nc" becomes "a\r\nb\r\nc", which matches the
                            // CR/LF entities Save writes.
                            p.LatestVersionNotes = System.Text.RegularExpressions.Regex.Replace(p.LatestVersionNotes, @"(?<!\r)\n", "\r\n");
                        }
                        try
                        {
                            xa = node.Attributes[XML_ATT_PRODUCTDATA];
                            if (xa != null)
                            {
                                p.ProductData = xa.Value;
                                // ProductData gets the same LF-to-CRLF normalisation, and a
                                // failure leaves the value already assigned.
                                p.ProductData = System.Text.RegularExpressions.Regex.Replace(p.ProductData, @"(?<!\r)\n", "\r\n");
                            }
                        }
                        catch { }
                        try
                        {
                            xa = node.Attributes[XML_ATT_PRODUCTPROPERTIES];
                            if (xa != null)
                            {
                                // The raw attribute text is handed to QlmProductProperties to
                                // parse. If that fails, the product keeps its default properties.
                                p.ProductProperties = new QlmProductProperties(xa.Value);
                            }
                        }
                        catch { }
                        try
                        {
                            xa = node.Attributes[XML_ATT_VENDOR_ID];
                            if (xa != null)
                            {
                                // VendorID and VendorProductID are copied only when present.
                                // Otherwise the product keeps its defaults.
                                p.VendorID = xa.Value;
                            }
                        }
                        catch { }
                        try
                        {
                            xa = node.Attributes[XML_ATT_VENDOR_PRODUCT_ID];
                            if (xa != null)
                            {
                                p.VendorProductID = xa.Value;
                            }
                        }
                        catch { }
                        string privKey = string.Empty;
                        string pubKey = string.Empty;
                        // The standard pair is loaded first and then the mobile pair. Both calls
                        // share the changed flag, so a fix in either one triggers the rewrite.
                        this.GetKey(node, XML_ATT_PRIVATE_KEY, XML_ATT_EPRIVATE_KEY, XML_ATT_PUBLIC_KEY, KeyPairKind.Standard, out privKey, out pubKey, ref changed);
                        p.PublicKey = pubKey;
                        p.PrivateKey = privKey;

                        // The mobile attribute names are passed, and KeyPairKind.Mobile selects
                        // the RSA cache if the pair has to be generated.
                        this.GetKey(node, XML_ATT_MOBILE_PRIVATE_KEY, XML_ATT_MOBILE_EPRIVATE_KEY, XML_ATT_MOBILE_PUBLIC_KEY, KeyPairKind.Mobile, out privKey, out pubKey, ref changed);
                        p.MobilePublicKey = pubKey;
                        p.MobilePrivateKey = privKey;

                        xa = node.Attributes[XML_ATT_AVAILABLE_TO_CUSTOMERS];
                        // Convert.ToBoolean accepts "True" or "False" in any letter case. Other
                        // text is ignored, and the product default stays.
                        if (xa != null && xa.Value != null && !String.IsNullOrEmpty(xa.Value))
                        {
                            try
                            {
                                p.IncludeInCheckForUpdates = Convert.ToBoolean(xa.Value);
                            }
                            catch { }
                        }
                        xa = node.Attributes[XML_ATT_INCLUDE_ON_CUSTOMER_SITE];
                        if (xa != null && xa.Value != null && !String.IsNullOrEmpty(xa.Value))
                        {
                            try
                            {
                                // Parsed the same way as IncludeInCheckForUpdates, and other text
                                // again leaves the default.
                                p.IncludeOnCustomerSite = Convert.ToBoolean(xa.Value);
                            }
                            catch { }
                        }
                        xa = node.Attributes[XML_ATT_PREVIOUS_ENCRYPTIONKEYS];
                        if (xa != null && xa.Value != null && !String.IsNullOrEmpty(xa.Value))
                        {
                            try
                            {
                                // The product's own KeysManager turns the serialized list back
                                // into key pairs, and GetProduct later tries those pairs.
                                p.PreviousEncryptionKeys = p.KeysManager.DeserializePreviousEncryptionKeys(xa.Value);
                            }
                            catch { }
                        }
                        xa = node.Attributes[XML_ATT_PREVIOUS_MENCRYPTIONKEYS];
                        if (xa != null && xa.Value != null && !String.IsNullOrEmpty(xa.Value))
                        {
                            try
                            {
                                // The previous mobile pairs use the same deserializer as the
                                // standard ones.
                                p.PreviousMEncryptionKeys = p.KeysManager.DeserializePreviousEncryptionKeys(xa.Value);
                            }
                            catch { }
                        }
                        try
                        {
                            lock (ProductsLock)
                            {
                                // A second product with the same FullName makes Add throw. The
                                // exception is logged with that name and the duplicate is dropped,
                                // while the remaining products still load.
                                this.productList.Add(p.FullName, p);
                               
                            }
                        }
                        catch (System.Exception ex1)
                        {
                            IsApp.WriteException(ex1, p.FullName, 70, ModuleName);
                        }
                    }
                }

                // The file is rewritten only when something was filled in and upgrading is
                // allowed. Save raises the update event with an empty initiator. If Save throws,
                // the outer catch makes Load return false and leaves Filename unchanged, although
                // the list is already loaded.
                if (changed && upgradeIfNeeded)
                    Save(filename, string.Empty);

                result = true;

                // Filename is set only after everything succeeded, including any rewrite.
                this.sFilename = filename;
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, 15, ModuleName);                
            }
            return result;
        }

        /// <summary>
        /// Load the products from a data set in XML format
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        public Boolean LoadFromDataSet(string dataSet)
        {
            // Rows are added to the current list, which is not cleared first. A row whose FullName
            // is already present makes Add throw, and the outer catch logs and rethrows, so the
            // remaining rows are not loaded.
            Boolean result = false;

            try
            {
                // The XML string is parsed into a DataSet, and only the first table's rows are
                // used.
                DataSet source = QlmXmlUtils.LoadDataSetFromXml(dataSet);

                // A null data set or one with no tables returns true with no change.
                if ((source != null) && (source.Tables.Count > 0))
                {
                    foreach (DataRow row in source.Tables[0].Rows)
                    {
                        DateTime releaseDate = DateTime.MinValue;
                        // The casts expect DateTime values. DBNull, a missing column or a string
                        // leaves DateTime.MinValue.
                        try { releaseDate = (DateTime)row[XML_ATT_RELEASEDATE]; }
                        catch { }
                        DateTime modifiedDate = DateTime.MinValue;
                        try { modifiedDate = (DateTime)row[XML_ATT_MODIFIEDDATE]; }
                        catch { }
                        int productID = -1;
                        // Unlike Load, an unparseable ID stays -1, and the product is still added
                        // with that ID.
                        try { productID = Convert.ToInt32(row[XML_ATT_ID].ToString().Trim()); }
                        catch { }
                        int major = 1;
                        try { major = Convert.ToInt32(row[XML_ATT_MAJOR].ToString().Trim()); }
                        catch { }
                        // The Minor fallback here is 1, while Load falls back to 0.
                        int minor = 1;
                        try { minor = Convert.ToInt32(row[XML_ATT_MINOR].ToString().Trim()); }
                        catch { }
                        string uniqueID = string.Empty;
                        try { uniqueID = row[XML_ATT_UNIQUE_ID].ToString().Trim(); }
                        catch { }

                        // The ProductName, Key, GUID and Features columns must exist. A missing
                        // one throws out of the DataRow indexer and aborts the load with a
                        // rethrow.
                        QlmProduct p = new QlmProduct(row["ProductName"].ToString(), productID, major, minor, row[XML_ATT_KEY].ToString().Trim(),
                            row[XML_ATT_GUID].ToString().Trim(), row[XML_ATT_FEATURES].ToString().Trim(), releaseDate, modifiedDate, uniqueID);
                        // The LatestVersion, LatestVersionUrl and LatestVersionNotes columns are
                        // also required, and the notes get the same LF-to-CRLF normalisation as in
                        // Load.
                        p.LatestVersion = row[XML_ATT_LATEST_VERSION].ToString().Trim();
                        p.LatestVersionUrl = row[XML_ATT_LATEST_VERSION_URL].ToString().Trim();
                        p.LatestVersionNotes = row[XML_ATT_LATEST_VERSION_NOTES].ToString().Trim();
                        p.LatestVersionNotes = System.Text.RegularExpressions.Regex.Replace(p.LatestVersionNotes, @"(?<!\r)\n", "\r\n");
                        try
                        {
                            p.ProductData = row[XML_ATT_PRODUCTDATA].ToString().Trim();
                            p.ProductData = System.Text.RegularExpressions.Regex.Replace(p.ProductData, @"(?<!\r)\n", "\r\n");
                        }
                        catch { }
                        try
                        {
                            p.ProductProperties = new QlmProductProperties(row[XML_ATT_PRODUCTPROPERTIES].ToString().Trim());
                        }
                        catch { }
                        try
                        {
                            // Keys from the PuK and PrK columns are assigned as read, with no
                            // decryption step, unlike Load. Both assignments share one guard, so a
                            // missing PrK column still leaves PublicKey set.
                            p.PublicKey = row["PuK"].ToString().Trim();
                            p.PrivateKey = row["PrK"].ToString().Trim();
                        }
                        catch { }
                        try
                        {
                            p.VendorID = row[XML_ATT_VENDOR_ID].ToString().Trim();
                        }
                        catch { }
                        try
                        {
                            p.VendorProductID = row[XML_ATT_VENDOR_PRODUCT_ID].ToString().Trim();
                        }
                        catch { }
                        try
                        {
                            p.MobilePublicKey = row["MPuK"].ToString().Trim();
                            p.MobilePrivateKey = row["MPrK"].ToString().Trim();
                        }
                        catch { }
                        try
                        {
                            // DBNull or text that is not a boolean throws inside the guard, and
                            // the product default stays.
                            p.IncludeInCheckForUpdates = Convert.ToBoolean(row[XML_ATT_AVAILABLE_TO_CUSTOMERS]);
                        }
                        catch { }
                        try
                        {
                            p.IncludeOnCustomerSite = Convert.ToBoolean(row[XML_ATT_INCLUDE_ON_CUSTOMER_SITE]);
                        }
                        catch { }
                        try
                        {
                            // Overwrites the trimmed UniqueID passed to the constructor with the
                            // untrimmed column text.
                            p.UniqueID = row[XML_ATT_UNIQUE_ID].ToString();
                        }
                        catch { }
                        lock (ProductsLock)
                        {
                            this.productList.Add(p.FullName, p);
                        }
                    }
                }

                result = true;
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception loading products"), 25, ModuleName);
                // After logging, the exception is rethrown, so DownloadProduct and other callers
                // see the failure instead of a false result.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Removes the deleted products from the local products file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public Boolean UpdateLocalProducts(string filename, QlmApp.EProductOverwriteOptions overwrite, DateTime dtFileLastModifiedUtc)
        {
            Boolean result = false;

            try
            {
                //
                // If present, expand enviroment variables used within the filename.
                //
                filename = Environment.ExpandEnvironmentVariables(filename);

                // A missing file leaves the list untouched.
                if (!File.Exists(filename))
                    return false;

                Boolean bModified = false;
                // Entries to remove are collected first, because removing from the SortedList
                // while enumerating its Values would invalidate the enumerator.
                List<QlmProduct> productsToRemove = new List<QlmProduct>();

                lock (ProductsLock)
                {
                    foreach (QlmProduct product in this.Products.Values)
                    {
                        // Both DeletedUploaded and Deleted entries are dropped from the list.
                        if (product.Status == QlmProduct.EProductStatus.DeletedUploaded)
                        {
                            productsToRemove.Add(product);
                            bModified = true;
                        }
                        else if (product.Status == QlmProduct.EProductStatus.Deleted)
                        {
                            productsToRemove.Add(product);
                            bModified = true;
                        }
                    }
                    foreach (QlmProduct product in productsToRemove)
                    {
                        this.Products.Remove(product.FullName);
                    }
                }


                if (bModified)
                {
                    // Save raises the update event with the initiator "UploadProducts". The file's
                    // write time is then reset to the value passed in, which hides the instance
                    // field of the same name. A second event follows with "QlmWebUtils", so
                    // subscribers hear about this change twice.
                    Save(filename, "UploadProducts");
                    File.SetLastWriteTimeUtc(filename, dtFileLastModifiedUtc);
                    ProductsUpdated(filename, string.Empty, string.Empty, "QlmWebUtils");
                }

            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, 15, ModuleName);
            }
            return result;
        }

        /// <summary>
        /// Save the license configuration to file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public Boolean Save(string filename, string initiator)
        {
            // The existing file is backed up, the whole list is written, and then the update event
            // is raised. Any exception is logged and rethrown, so a normal return always means
            // true.
            Boolean bret = false;

            try
            {
                IsApp.m_evtLog.WriteInformation(string.Format("Saving products file: {0}", filename), 140, ModuleName);

                string retInfo = string.Empty;
                // The current file is copied with the "bak" extension before XmlWriter.Create
                // overwrites it.
                IsPath.BackupFile(filename, "bak", out retInfo);

                XmlWriterSettings settings = new XmlWriterSettings();
                //Handle confirms that \r and \n will appear in the produced output as literal characters (&#xD; and &#xA;).
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;

                using XmlWriter writer = XmlWriter.Create(filename, settings);

                // The XML declaration is written by hand, with UTF-8 as the stated encoding.
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("LICENSES");

                // VERSION is always 2.1, whatever version was loaded. The next Load therefore sets
                // productVersion to "2.1", and CheckForProduct takes its major-2 path.
                writer.WriteAttributeString("VERSION", "2.1");
                writer.WriteStartElement(QlmProductMgr.XML_PRODUCTS);
                // The lock is held for the whole write, so lookups on other threads wait for the
                // file I/O to finish.
                lock (ProductsLock)
                {
                    foreach (QlmProduct product in this.productList.Values)
                    {
                        writer.WriteStartElement(QlmProductMgr.XML_PRODUCT);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_NAME, product.Name);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_ID, product.ID.ToString());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MAJOR, product.MajorVersion.ToString());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MINOR, product.MinorVersion.ToString());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_KEY, product.EncryptionKey);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_GUID, product.GUID);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_UNIQUE_ID, product.UniqueID);
                        // The modified date is written as "yyyy-MM-dd HH:mm:ss", which is the
                        // layout Load parses.
                        string modDate = IsDate.GetFormattedDate(product.ModifiedDate, "yyyy-MM-dd HH:mm:ss", false);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MODIFIEDDATE, modDate);
                        // The release date is written as date only, matching Load's "yyyy-MM-dd"
                        // parse.
                        string relDate = IsDate.GetFormattedDate(product.ReleaseDate, "yyyy-MM-dd", true);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_RELEASEDATE, relDate);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_FEATURES, product.GetAllFeatures());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION, product.LatestVersion);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION_URL, product.LatestVersionUrl);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION_NOTES, product.LatestVersionNotes);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_PRODUCTDATA, product.ProductData);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_PRODUCTPROPERTIES, product.ProductProperties.XmlValue);
                        // Only the encrypted private key is written, under EPrivateKey. GetKey
                        // decrypts it with the same provider key on the next load.
                        string ePrivateKey = IsCrypt.Encrypt(product.PrivateKey, EncryptionKeyProvider.GetHwPK(EncryptionKeyProvider.GetSwPK()));
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_EPRIVATE_KEY, ePrivateKey);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_PUBLIC_KEY, product.PublicKey);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_VENDOR_ID, product.VendorID);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_VENDOR_PRODUCT_ID, product.VendorProductID);
                        // The mobile private key is encrypted the same way and stored under
                        // MobileEPrivateKey.
                        ePrivateKey = IsCrypt.Encrypt(product.MobilePrivateKey, EncryptionKeyProvider.GetHwPK(EncryptionKeyProvider.GetSwPK()));
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MOBILE_EPRIVATE_KEY, ePrivateKey);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MOBILE_PUBLIC_KEY, product.MobilePublicKey);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_AVAILABLE_TO_CUSTOMERS, product.IncludeInCheckForUpdates.ToString());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_INCLUDE_ON_CUSTOMER_SITE, product.IncludeOnCustomerSite.ToString());
                        // Status is written as the enum name, which Enum.Parse in Load reads back.
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_STATUS, product.Status.ToString());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_PREVIOUS_ENCRYPTIONKEYS, product.KeysManager.SerializePreviousEncryptionKeys(true, true, true));
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_PREVIOUS_MENCRYPTIONKEYS, product.KeysManager.SerializePreviousMEncryptionKeys(true, true, true));
                        writer.WriteEndElement();
                    }
                }
                // This closes PRODUCTS. The still-open LICENSES element is completed when the
                // writer closes.
                writer.WriteFullEndElement();
                writer.Close();

                bret = true;

                // Subscribers are told only after the file is closed, so a handler that rereads
                // the file sees the new content.
                ProductsUpdated(filename, string.Empty, string.Empty, initiator);
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception saving products {0}", filename), 10, ModuleName);
                throw ex;
            }
            return bret;
        }

        /// <summary>
        /// Writes the rows of an XML data set straight to the file, after backing it up, without
        /// touching the in-memory list or raising the update event. Failures are logged and
        /// rethrown.
        /// </summary>
        public Boolean Save(string filename, string dataSet, string initiator)
        {
            Boolean bret = false;

            try
            {
                IsApp.m_evtLog.WriteInformation(string.Format("Saving products file: {0}", filename), 145, ModuleName);

                string retInfo = string.Empty;
                // The backup is taken before the file is replaced.
                IsPath.BackupFile(filename, "bak", out retInfo);

                XmlWriterSettings settings = new XmlWriterSettings();
                //Handle confirms that \r and \n will appear in the produced output as literal characters (&#xD; and &#xA;).
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;

                using XmlWriter writer = XmlWriter.Create(filename, settings);

                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("LICENSES");

                writer.WriteAttributeString("VERSION", "2.1");
                writer.WriteStartElement(QlmProductMgr.XML_PRODUCTS);
                // The data set is parsed after the file has been opened and its header written. A
                // parse failure leaves a partial file on disk, and the previous content survives
                // only in the backup.
                DataSet source = QlmXmlUtils.LoadDataSetFromXml(dataSet);

                if ((source != null) && (source.Tables.Count > 0))
                {
                    foreach (DataRow row in source.Tables[0].Rows)
                    {
                        // The ProductName column must exist. Without it the first row throws and
                        // the save fails.
                        string productName = row["ProductName"].ToString();

                        writer.WriteStartElement(QlmProductMgr.XML_PRODUCT);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_NAME, productName.Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_ID, row[QlmProductMgr.XML_ATT_ID].ToString().Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MAJOR, row[QlmProductMgr.XML_ATT_MAJOR].ToString().Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MINOR, row[QlmProductMgr.XML_ATT_MINOR].ToString().Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_KEY, row[QlmProductMgr.XML_ATT_KEY].ToString().Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_GUID, row[QlmProductMgr.XML_ATT_GUID].ToString().Trim());
                        // UniqueID is written only when the table has that column. Otherwise Load
                        // assigns a new one later.
                        if (row.Table.Columns.Contains(QlmProductMgr.XML_ATT_UNIQUE_ID))
                        {
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_UNIQUE_ID, row[QlmProductMgr.XML_ATT_UNIQUE_ID].ToString().Trim());
                        }
                        // A missing or non-DateTime ModifiedDate falls back to the current UTC
                        // time.
                        string modDate = IsDate.GetFormattedDate(DateTime.UtcNow, "yyyy-MM-dd HH:mm:ss", false);
                        if (row.Table.Columns.Contains(QlmProductMgr.XML_ATT_MODIFIEDDATE))
                        {
                            try { modDate = IsDate.GetFormattedDate((DateTime)row[QlmProductMgr.XML_ATT_MODIFIEDDATE], "yyyy-MM-dd HH:mm:ss", false); }
                            catch { }
                        }
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_MODIFIEDDATE, modDate);
                        string relDate = string.Empty;
                        // A missing or invalid ReleaseDate falls back to today's local date.
                        try { relDate = IsDate.GetFormattedDate((DateTime)row[QlmProductMgr.XML_ATT_RELEASEDATE], "yyyy-MM-dd", true); }
                        catch { relDate = IsDate.GetFormattedDate(DateTime.Now, "yyyy-MM-dd", true); }
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_RELEASEDATE, relDate);
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_FEATURES, row[QlmProductMgr.XML_ATT_FEATURES].ToString().Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION, row["LatestVersion"].ToString().Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION_URL, row["LatestVersionUrl"].ToString().Trim());
                        writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION_NOTES, row["LatestVersionNotes"].ToString().Trim());
                        try
                        {
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PRODUCTDATA, row["ProductData"].ToString().Trim());
                        }
                        catch { }
                        try
                        {
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PRODUCTPROPERTIES, row["ProductProperties"].ToString().Trim());
                        }
                        catch { }
                        try
                        {
                            // PrK is written into EPrivateKey with no encryption step here. Load
                            // decrypts that attribute, so the column must already hold the
                            // encrypted form.
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_EPRIVATE_KEY, row["PrK"].ToString().Trim());
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PUBLIC_KEY, row["PuK"].ToString().Trim());
                        }
                        catch { }
                        try
                        {
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_VENDOR_ID, row["VendorID"].ToString().Trim());
                        }
                        catch { }
                        try
                        {
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_VENDOR_PRODUCT_ID, row["VendorProductID"].ToString().Trim());
                        }
                        catch { }
                        try
                        {
                            // MPrK is copied into MobileEPrivateKey in the same way, and a failure
                            // skips both mobile attributes.
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_MOBILE_EPRIVATE_KEY, row["MPrK"].ToString().Trim());
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_MOBILE_PUBLIC_KEY, row["MPuK"].ToString().Trim());
                        }
                        catch { }
                        try
                        {
                            string val = row[QlmProductMgr.XML_ATT_AVAILABLE_TO_CUSTOMERS].ToString().Trim();
                            // An empty flag value is left out, so Load keeps the product default
                            // instead of failing to parse it.
                            if (!string.IsNullOrEmpty(val))
                            {
                                writer.WriteAttributeString(QlmProductMgr.XML_ATT_AVAILABLE_TO_CUSTOMERS, val);
                            }
                        }
                        catch { }
                        try
                        {
                            string val = row[QlmProductMgr.XML_ATT_INCLUDE_ON_CUSTOMER_SITE].ToString().Trim();
                            if (!string.IsNullOrEmpty(val))
                            {
                                writer.WriteAttributeString(QlmProductMgr.XML_ATT_INCLUDE_ON_CUSTOMER_SITE, val);
                            }
                        }
                        catch { }
                        try
                        {
                            // These column names use underscores, unlike the attribute names they
                            // map to.
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PREVIOUS_ENCRYPTIONKEYS, row["Previous_EncryptionKeys"].ToString().Trim());
                            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PREVIOUS_MENCRYPTIONKEYS, row["Previous_MEncryptionKeys"].ToString().Trim());
                        }
                        catch { }
                        writer.WriteEndElement();
                    }
                }
                // The first call closes PRODUCTS and the second closes LICENSES.
                writer.WriteFullEndElement();
                writer.WriteFullEndElement();
                writer.Close();

                bret = true;
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception saving products {0}", filename), 25, ModuleName);
                throw ex;
            }
            return bret;
        }

        /// <summary>
        /// Trigger the event for updated products
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="queriesFilename"></param>
        /// <param name="vendorID"></param>
        public static void ProductsUpdated(string filename, string queriesFilename, string vendorID, string initiator)
        {
            // Handlers run synchronously on the caller's thread. An exception from a handler
            // reaches the caller, and Save logs and rethrows it.
            if (OnProductsUpdatedEvent != null)
            {
                OnProductsUpdatedEvent(filename, queriesFilename, vendorID, initiator);
            }
        }

        /// <summary>
        /// Clear product list
        /// </summary>
        /// <returns>
        /// Successful boolean value
        /// </returns>
        public bool Clear()
        {
            bool success = false;
            try
            {
                lock (this.ProductsLock)
                {
                    // Clearing happens under the lock. The method returns false only if an
                    // exception was logged.
                    if (this.productList != null)
                    {
                        this.productList.Clear();
                    }
                }
                success = true;
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, "Exception removing all products.", 80, ModuleName);
            }

            return success;
        }

        /// <summary>
        /// Add a product to the list
        /// </summary>
        /// <param name="product"></param>
        /// <returns>
        /// Successful boolean value
        /// </returns>
        public bool AddProduct(QlmProduct product)
        {
            bool success = false;
            try
            {
                lock (ProductsLock)
                {
                    // A duplicate FullName makes Add throw, and the method returns false after
                    // logging.
                    this.productList.Add(product.FullName, product);
                }
                success = true;
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, "Exception adding product.", 5, ModuleName);
            }

            return success;
        }

        /// <summary>
        /// Finds a product based on ID & Major/Minor version
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <returns></returns>
        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion)
        {
            // Deleted products are included in the search by default.
            return FindProduct(productID, majorVersion, minorVersion, true);
        }

        /// <summary>
        /// Finds a product based on ID & Major/Minor version
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <returns></returns>
        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                lock (ProductsLock)
                {
                    // Scans in FullName order and returns the first entry with a matching ID and
                    // version. Only the Deleted status is filtered by includeDeleted, so a
                    // DeletedUploaded entry is always returned.
                    foreach (QlmProduct product in this.productList.Values)
                    {
                        if (product.ID == productID)
                        {
                            if (((majorVersion == product.MajorVersion)) && (minorVersion == product.MinorVersion))
                            {
                                if (product.Status == QlmProduct.EProductStatus.Deleted)
                                {
                                    if (includeDeleted)
                                    {
                                        return product;
                                    }
                                }
                                else
                                {
                                    return product;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Find Product by ID={0} failed.", productID), 30, ModuleName);
            }
            return null;
        }

        /// <summary>
        /// Finds a product based on name & Major/Minor version
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <returns></returns>
        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion)
        {
            // Deleted products are included here too, as in the ID overload.
            return FindProduct(productName, majorVersion, minorVersion, true);
        }

        /// <summary>
        /// Finds a product based on name & Major/Minor version
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <returns></returns>
        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                lock (ProductsLock)
                {
                    foreach (QlmProduct product in this.productList.Values)
                    {
                        // The name comparison is exact and case-sensitive, unlike the
                        // single-string overload below.
                        if (product.Name == productName)
                        {
                            if (((majorVersion == product.MajorVersion)) && (minorVersion == product.MinorVersion))
                            {
                                if (product.Status == QlmProduct.EProductStatus.Deleted)
                                {
                                    if (includeDeleted)
                                    {
                                        return product;
                                    }
                                }
                                else
                                {
                                    return product;
                                }
                            }

                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Find Product by name={0} failed.", productName), 40, ModuleName);
            }
            return null;
        }

        /// <summary>
        /// Finds a product based on the name with the major and minor versions
        /// </summary>
        /// <param name="productText"></param>
        /// <returns></returns>
        public QlmProduct FindProduct(string productText)
        {
            try
            {
                lock (ProductsLock)
                {
                    foreach (QlmProduct product in this.productList.Values)
                    {
                        if (product != null)
                        {
                            // Compares case-insensitively against "Name Major.Minor", ignoring
                            // status. For example, "demo 1.0" matches Name "Demo", major 1, minor
                            // 0, but "Demo 1.00" does not.
                            if (String.Compare(productText, string.Format("{0} {1}.{2}", product.Name, product.MajorVersion, product.MinorVersion), true) == 0)
                            {
                                return product;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Find Product {0} failed.", productText), 65, ModuleName);
            }
            return null;
        }

        /// <summary>
        /// Finds a product based on the ProductUniqueID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public QlmProduct FindProductByUniqueID(string id)
        {
            try
            {
                lock (ProductsLock)
                {
                    foreach (QlmProduct product in this.productList.Values)
                    {
                        if (product != null)
                        {
                            // An exact string match. The first entry in key order with this
                            // UniqueID wins.
                            if (product.UniqueID == id)
                            {
                                return product;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Find Product {0} failed.", id), 66, ModuleName);
            }
            return null;
        }

        /// <summary>
        /// Finds the latest version of a product that is included in the check for updates
        /// and was released by the maintenance renewal date
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public QlmProduct FindLatestProductVersion(int productID, DateTime maintenanceRenewalDate)
        {
            QlmProduct product = null;
            try
            {
                // Starting at -1 lets any real version win the first comparison.
                Int32 majorVersionLargest = -1;
                Int32 minorVersionLargest = -1;

                lock (ProductsLock)
                foreach (QlmProduct p in this.productList.Values)
                {
                    // Only products that are included in update checks, have the given ID and were
                    // released on or before the renewal date take part.
                    if (p.IncludeInCheckForUpdates && (p.ID == productID) && p.ReleaseDate <= maintenanceRenewalDate)
                    {
                        // A higher major version always wins. A higher minor version wins only
                        // within the current largest major. For example, eligible 1.5, 2.0 and 2.1
                        // give 2.1. With equal versions the first in key order stays, and the
                        // result is null if nothing is eligible.
                        if (p.MajorVersion > majorVersionLargest)
                        {
                            majorVersionLargest = p.MajorVersion;
                            minorVersionLargest = p.MinorVersion;
                            product = p;
                        }
                        else if ((p.MajorVersion == majorVersionLargest) && p.MinorVersion > minorVersionLargest)
                        {
                            minorVersionLargest = p.MinorVersion;
                            product = p;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Find Product by ID={0} failed.", productID), 30, ModuleName);
            }
            return product;

        }

        /// <summary>
        /// Checks if a product exists
        /// </summary>
        /// <param name="productToFind"></param>
        /// <returns></returns>
        public bool ProductExists(QlmProduct productToFind)
        {
            try
            {
                // Compares each entry with ==, without taking ProductsLock.
                foreach (QlmProduct product in productList.Values)
                {
                    if (productToFind == product)
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, 45, ModuleName);
            }
            return false;
        }

        /// <summary>
        /// Removes a product from the list
        /// </summary>
        /// <param name="productToRemove"></param>
        /// <returns></returns>
        public bool RemoveProduct(QlmProduct productToRemove)
        {
            try
            {
                lock (ProductsLock)
                foreach (QlmProduct product in productList.Values)
                {
                    // The method returns right after Remove, so the enumerator is never advanced
                    // over the changed list.
                    if (productToRemove == product)
                    {
                        productList.Remove(product.FullName);
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsApp.WriteException(ex, "RemoveProduct", 50, ModuleName);
            }
            return false;
        }


        /// <summary>
        /// Downloads the current product configuration using the DownloadProducts web service
        /// and loads it into the product list.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service</param>
        /// <param name="adminEncryptionKey">If specified, the admin key to use for the web service access</param>
        /// <param name="ws">If specified, the windows authentication credentials for the web service access</param>
        /// <param name="errorMessage">The error meesage from the web service</param>
        /// <returns>boolean value</returns>
		public Boolean DownloadProduct(string webServiceUrl, string adminEncryptionKey, WebServiceCredentials ws, ref string errorMessage)
		{
            Boolean bret = false;

            DateTime result = DateTime.MinValue;
            string sProductsData = string.Empty;
            string response = string.Empty;
            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;

            try
            {
                // A fresh license object carries the admin key and credentials for this single web
                // service call.
                QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                license.AdminEncryptionKey = adminEncryptionKey;
                license.WSCredentials = ws;

                license.DownloadProducts(webServiceUrl, ref result, ref sProductsData, out response);

                // The products are loaded only when the service response parses as a success.
                // Otherwise the parsed error text is returned through errorMessage.
                if (license.ParseResults(response, ref licInfo, ref errMsg))
                {
                    //Download succeeded, read the products file
                    LoadFromDataSet(sProductsData);

                    bret = true;
                }
                else
                {
                    errorMessage = errMsg;
                }

            }
            catch (System.Exception ex)
            {
                // The exception is replaced by a new Exception that carries only this message and
                // the raw response. errorMessage is also set before the throw.
                errorMessage = string.Format("DownloadProduct failed. Error: {0}. Response={1}", ex.Message, response);
                IsApp.WriteException(ex, errorMessage, 20, ModuleName);

                throw new Exception(errorMessage);
            }

            return bret;
		}

        private string WriteKeyValue(string key, DisplayFormat format)
        {
            // Both HTML formats produce the same markup. Plain text pads the key on the right to
            // 30 characters and ends with a tab and CRLF.
            if (format == DisplayFormat.SimplifiedHtml)
            {
                return string.Format("<b><size=10><u>{0}</u></size></b><br>", key);
            }
            else if (format == DisplayFormat.Html)
            {
                return string.Format("<b><size=10><u>{0}</u></size></b><br>", key);
            }
            else
            {
                return string.Format("{0, -30}\t\r\n", key);
            }
        }

        private string WriteKeySubValue(string key, string val, DisplayFormat format)
        {
            // An empty key marks a continuation line, such as a feature under the Features
            // heading, and only the indented value is shown.
            if (key.Length == 0)
            {
                if (format == DisplayFormat.SimplifiedHtml)
                {
                    // Because the key is empty here, max is 30, so the value is indented by 30
                    // plain spaces.
                    int numPaddings = 30;
                    System.Int32 totalChars = key.Length;
                    string spaces = string.Empty;
                    int max = numPaddings - totalChars;
                    for (int x = 0; x < max; x++)
                    {
                        spaces = spaces + " ";
                    }
                    return string.Format("{0}{1}<br>", spaces, WebUtility.HtmlEncode(val));
                }
                else if (format == DisplayFormat.Html)
                {
                    // HTML uses 20 non-breaking spaces, because plain spaces would collapse when
                    // rendered.
                    int numPaddings = 20;
                    System.Int32 totalChars = key.Length;
                    string spaces = string.Empty;
                    int max = numPaddings - totalChars;
                    for (int x = 0; x < max; x++)
                    {
                        spaces = spaces + "&nbsp;";
                    }
                    return string.Format("{0}{1}<br>", spaces, WebUtility.HtmlEncode(val));
                }
                else
                {
                    // In plain text a single space is padded to 30 characters, which lines the
                    // value up under the keyed lines.
                    return string.Format("{0, -30}\t{1}\r\n", " ", val);
                }
            }
            else
            {
                if (format == DisplayFormat.SimplifiedHtml)
                {
                    // Only the value is HTML-encoded; the key goes into the markup as-is.
                    return string.Format("<b><size=10>{0}: </size></b><size=11>{1}</size><br>", key, WebUtility.HtmlEncode(val));
                }
                else if (format == DisplayFormat.Html)
                {
                    return string.Format("<b><size=10>{0}: </size></b><size=11>{1}</size><br>", key, WebUtility.HtmlEncode(val));
                }
                else
                {
                    // The value is not encoded in plain text. For example, key "Computer ID" and
                    // value "A&B" give "Computer ID:" padded to 30 characters, a tab, "A&B" and
                    // CRLF.
                    string k = key + ":";
                    return string.Format("{0, -30}\t{1}\r\n", k, val);
                }
            }
        }

        /// <summary>
        /// Gets the product configuration that validates "licenseKey" for "computerID"
        /// For the specified license key and computer id, search the products list
        /// to find the product that validates the license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <param name="computerID">The computer ID that are being validated</param>
        /// <returns></returns>
        public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID)
		{
			// A product ID of -1 searches every product.
			return GetProduct(license, licenseKey, computerID, -1);
		}

        /// <summary>
        /// Gets the product configuration that validates "licenseKey" for "computerID"
        /// For the specified license key and computer id, search the products list
        /// to find the product that validates the license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <param name="computerID">The computer ID that are being validated</param>
        /// <returns></returns>
		public QlmProduct GetProduct(string licenseKey, string computerID, int productID)
		{
			// A fresh license object is used, so the caller's license state is not involved.
			QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

			return GetProduct(license, licenseKey, computerID, productID);
		}

        /// <summary>
        /// Gets the product configuration that validates "licenseKey" for "computerID"
        /// For the specified license key and computer id, search the products list
        /// to find the product that validates the license.
        /// </summary>
        /// <param name="license">The license object to use</param>
        /// <param name="licenseKey">The license key</param>
        /// <param name="computerID">The computer ID that are being validated</param>
        /// <param name="productID">The specified product ID to use or -1 to search all products</param>
        /// <returns></returns>
		public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID, int productID)
		{
			// retVal is overwritten before each check.
			int retVal = 8;

			// Returns null without trying anything when there is no license, no list or no license
			// key.
			if (this.productList == null || license == null || this.productList.Values == null || string.IsNullOrEmpty(licenseKey))
			{
				return null;
			}

			//
			// Loop thru that list of products to see which one can successfully validate the license.
			//
			foreach (QlmProduct product in this.productList.Values)
			{
				try
				{
					// With a specific product ID, only products with that ID are tried.
					if ((product == null) || ((productID != -1) && (product.ID != productID)))
					{
						continue;
					}

					// The caller's license object is changed: after a match it holds the matching
					// product's definition and key pair, which GetLicenseDetails then reads. After
					// no match it keeps the last product tried.
					license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
					license.PublicKey = product.PublicKey;
					license.PrivateKey = product.PrivateKey;

					license.GetLicenseDetails(licenseKey, computerID);
					retVal = (int)license.GetStatus();
					// The key counts as valid for this product when the status has any of the
					// flags 4, 512, 64 or 2.
					if (IsMiscPT.CompareFlag(retVal, 4) ||
						IsMiscPT.CompareFlag(retVal, 512) ||
						IsMiscPT.CompareFlag(retVal, 64) ||
						IsMiscPT.CompareFlag(retVal, 2))
					{
						// The product's selected features are set from the license before it is
						// returned.
						product.InitializeSelectedFeatures(license);
						return product;
					}

                    // If the current pair fails, each previous key pair is tried in turn with the
                    // same product definition.
                    foreach (QlmKeyPair kp in product.PreviousEncryptionKeys)
                    {
                        license.PublicKey = kp.Puk;
                        license.PrivateKey = kp.Prk;

                        license.GetLicenseDetails(licenseKey, computerID);
                        retVal = (int)license.GetStatus();
                        if (IsMiscPT.CompareFlag(retVal, 4) ||
                            IsMiscPT.CompareFlag(retVal, 512) ||
                            IsMiscPT.CompareFlag(retVal, 64) ||
                            IsMiscPT.CompareFlag(retVal, 2))
                        {
                            // The product is told which older pair validated the key, through an
                            // ActiveKeyPair with DateTime.MinValue as its date.
                            product.ActiveKeyPair = new QlmKeyPair(kp.Puk, kp.Prk, DateTime.MinValue);
                            product.InitializeSelectedFeatures(license);
                            return product;
                        }
                    }
                }
				catch (System.Exception ex)
				{
					// A failure on one product is logged, and the search moves on to the next
					// product.
					IsApp.WriteException(ex, 120, ModuleName);
				}
			}

			return null;
		}

        /// <summary>
        /// Lists the activation key, computer ID, license counts, subscription expiry date and license model
        /// without validating the key
        /// </summary>
        /// <param name="activationKey">The activation key</param>
        /// <param name="computerID">The computer ID that are being validated</param>
        public bool GetLicenseDetailsWithoutValidation(string activationKey, string computerID, int numLicenses, int availableLicenses, int floatingSeats, DisplayFormat displayFormat,
            int productID, int majorVersion, int minorVersion, bool masterRecordView, DateTime subscriptionExpiryDate, bool displayAnalyticsData, ELicenseModel licenseModel,
            out string licenseResults)
        {
            bool bret = false;

            licenseResults = string.Empty;

            try
            {
                // Appends one key/value line per field in a fixed order, without any product
                // lookup.
                licenseResults = licenseResults + this.WriteKeySubValue("Activation Key", activationKey, displayFormat);
                licenseResults = licenseResults + this.WriteKeySubValue("Computer ID", computerID, displayFormat);

                licenseResults = licenseResults + this.WriteKeySubValue("Number of licenses", numLicenses.ToString(), displayFormat);
                licenseResults = licenseResults + this.WriteKeySubValue("Available licenses", availableLicenses.ToString(), displayFormat);
                licenseResults = licenseResults + this.WriteKeySubValue("Floating seats", floatingSeats.ToString(), displayFormat);
                // The expiry date uses DateTime.ToString, which depends on the current culture.
                licenseResults = licenseResults + this.WriteKeySubValue("Subscription Expiry Date", subscriptionExpiryDate.ToString(), displayFormat);
                licenseResults = licenseResults + this.WriteKeySubValue("License Model", licenseModel.ToString(), displayFormat);

            }
            catch
            {
            }

            return bret;
        }

        /// <summary>
        /// Lists the license key, days, expiry date, supported features and other license options for "licenseKey" 
        /// from the current products
        /// </summary>
        /// <param name="licenseKey">The license key to validate</param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="computerID">The computer ID that are being validated</param>
        /// <param name="productID">The product to use for validation</param>
        /// <param name="majorVersion">The major version to use for validation</param>
        /// <param name="minorVersion">The minor version to use for validation</param>
        /// <param name="licenseResults">The license validation results in an html or plain text format</param>
        public bool GetLicenseDetails(QlmLicense license, string licenseKey, string activationKey, string computerID, int numLicenses, int availableLicenses, int floatingSeats, DisplayFormat displayFormat, 
            int productID, int majorVersion, int minorVersion, bool masterRecordView, DateTime subscriptionExpiryDate, bool displayAnalyticsData, ELicenseModel licenseModel,
            out string licenseResults, out string analyticsResults)
        {
            bool bret = false;

            licenseResults = string.Empty;
            analyticsResults = string.Empty;

            // The caller's AllowGenericKeys setting is saved here and restored in the finally
            // block, even on failure.
            bool bOldAllowGenericKeys = license.AllowGenericKeys;

            try
            {
                license.AllowGenericKeys = true;
                QlmAnalytics analytics = new QlmAnalytics(license);
                AnalyticsInfo ai = null;
                // Analytics are fetched only when requested and when both the computer ID and the
                // activation key are present.
                if (displayAnalyticsData)
                {
                    if (!string.IsNullOrEmpty(computerID) && !string.IsNullOrEmpty(activationKey))
                    {
                        string analyticsDetails = string.Empty;
                        analytics.AnalyticsGetInfo(activationKey, computerID, out ai, out analyticsDetails);
                        if (ai != null)
                        {
                            if (!string.IsNullOrEmpty(ai.ActivationKey))
                            {
                                analyticsResults = analyticsResults + this.WriteKeySubValue("Computer ID", ai.ComputerID, displayFormat);
                                analyticsResults = analyticsResults + this.WriteKeySubValue("Computer Name", ai.ComputerName, displayFormat);
                                analyticsResults = analyticsResults + this.WriteKeySubValue("Application Version", ai.SwVersion, displayFormat);
                                string strlad = string.Empty;
                                if (ai.LastAccessedDate != DateTime.MinValue)
                                {
                                    // A missing access date stays an empty string. Otherwise it
                                    // shows as local time in the general short "g" format.
                                    strlad = ai.LastAccessedDate.ToLocalTime().ToString("g");
                                }
                                analyticsResults = analyticsResults + this.WriteKeySubValue("Last Accessed Date", strlad, displayFormat);
                            }
                            if (ai.LicenseInfo != null)
                            {
                                if (!string.IsNullOrEmpty(ai.LicenseInfo.ActivationKey))
                                {
                                    // Server data replaces the passed-in counts and expiry date,
                                    // and later lines compare against these replaced values.
                                    numLicenses = ai.LicenseInfo.NumLicenses;
                                    availableLicenses = ai.LicenseInfo.AvailableLicenses;
                                    floatingSeats = ai.LicenseInfo.FloatingSeats;
                                    subscriptionExpiryDate = ai.LicenseInfo.ExpiryDate;
                                }
                            }
                        }
                    }
                }

                // Multibyte handling follows the application-wide QlmApp setting before the key is
                // decoded.
                license.EnableMultibyte = QlmApp.EnableMultiByte;

                QlmProduct product = this.GetProduct(license, licenseKey, computerID, productID);
                
                ELicenseStatus eLicenseStatus;
                // ValidateLicense may write text into licenseResults, but the assignment below
                // replaces that text and starts the output with the product line.
                if (product != null && 
                    product.ValidateLicense(license, licenseKey, computerID, ref licenseResults, out eLicenseStatus))
                {
                    licenseResults = this.WriteKeySubValue(QlmServerUtilsResources.Res_Product, (product.Name + " " + product.MajorVersion + "." + product.MinorVersion), displayFormat);
                    // The do/while(false) block runs exactly once.
                    do
                    {
                        if (masterRecordView)
                        {
                            licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_NumLicensesInKey, license.NumberOfLicenses.ToString(), displayFormat);
                            // A database count of -1 means unknown, and a line is shown only when
                            // the count differs from the key. For example, 5 in the key and 7 in
                            // the database adds a second line.
                            if (numLicenses != -1 && numLicenses != license.NumberOfLicenses)
                            {
                                licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_NumLicensesInDB, numLicenses.ToString(), displayFormat);
                            }
                            licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_AvailableLicenses, availableLicenses.ToString(), displayFormat);
                            // Floating seats are listed only when there is more than one.
                            if (floatingSeats > 1)
                            {
                                licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_NumFloatingSeats, floatingSeats.ToString(), displayFormat);
                            }
                        }
                        else
                        {
                            // For keys that are not activation keys, the license count is shown as
                            // floating seats when it is above 1.
                            if (!license.IsActivationLicense(license.LicenseType) && (license.NumberOfLicenses > 1))
                            {
                                licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_NumFloatingSeats, license.NumberOfLicenses.ToString(), displayFormat);

                            }
                        }

                        // The "6.0.00" fallback is written into the caller's license object and
                        // stays there after return.
                        if (license.Version.Length == 0)
                        {
                            //We don't know the engine version, then we are dealing with an old encrypted key. 
                            license.Version = "6.0.00";
                        }
                        licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_EngineVersion, license.Version, displayFormat);

                        if (license.IsEvaluation())
                        {
                            if (license.Duration > 0)
                            {
                                licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_Duration, license.Duration.ToString(), displayFormat);
                            }

                            DateTime expiry = license.ExpiryDate;
                            // An expiry is shown only when it is after IsDate.MinAspValue. If a
                            // valid subscription date differs from it, both the original and the
                            // current expiry are listed.
                            if (expiry > IsDate.MinAspValue)
                            {
                                if ((subscriptionExpiryDate > IsDate.MinAspValue) && (expiry != subscriptionExpiryDate))
                                {
                                    licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_OriginalExpiryDate, expiry.ToShortDateString(), displayFormat);
                                    licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_CurrentExpiryDate, subscriptionExpiryDate.ToShortDateString(), displayFormat);
                                }
                                else
                                {
                                    licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_ExpiryDate, expiry.ToShortDateString(), displayFormat);
                                }
                            }
                        }

                        // Perpetual licenses leave out the license model line.
                        if (licenseModel != ELicenseModel.Perpetual)
                        {
                            licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_LicenseModel, licenseModel.ToString(), displayFormat);
                        }

                        bool bFirst = true;

                        // Four feature groups, 0 to 3. SelectFeatures changes the product's
                        // selection from each group's license bits before the selected features
                        // are listed.
                        for (int i = 0; i < 4; i++)
                        {
                            int FeaturesBits = license.GetFeatures(i);
                            product.SelectFeatures(i, FeaturesBits);

                            QlmFeatureInfo[] fi = product.GetSelectedFeatures(i);
                            if (fi.Length > 0)
                            {
                                if (bFirst)
                                {
                                    // The Features heading appears only once, before the first
                                    // group that has any selected feature.
                                    licenseResults = licenseResults + this.WriteKeySubValue(QlmServerUtilsResources.Res_Features, string.Empty, displayFormat);
                                    bFirst = false;
                                }

                                System.Int32 lastFeatureFoundInd = 0;
                                foreach (QlmFeatureInfo f in fi)
                                {
                                    if (i == 0)
                                    {
                                        // Each feature is shown as group-id name with a
                                        // three-digit id. For example, group 1 feature 7 "Reports"
                                        // becomes "1-007 Reports".
                                        licenseResults = licenseResults + this.WriteKeySubValue(string.Empty, i.ToString() + "-" + f.Id.ToString("d3") + " " + f.Name, displayFormat);
                                    }
                                    else
                                    {
                                        licenseResults = licenseResults + this.WriteKeySubValue(string.Empty, i.ToString() + "-" + f.Id.ToString("d3") + " " + f.Name, displayFormat);
                                    }
                                    lastFeatureFoundInd++;
                                }
                            }
                        }

                        bret = true;

                    } while (false);
                }
            }
            catch { }
            finally
            {
                // The generic-keys setting is restored whether or not validation or formatting
                // threw.
                license.AllowGenericKeys = bOldAllowGenericKeys;
            }

            return bret;
        }

        /// <summary>
        /// Removes from the specified product manager the products that are not newer
        /// than the matching products of this list
        /// </summary>
        /// <param name="pmgr">The product manager to filter</param>
        /// <returns>
        /// The filtered product manager
        /// </returns>
        public QlmProductMgr GetModifiedProducts(QlmProductMgr pmgr)
        {
            // Changes pmgr in place and returns it. For each product here, pmgr's entry with the
            // same ID and version, deleted ones included, is removed unless its modified date is
            // later. For example, a pmgr entry modified a day after this list's entry stays, while
            // an equal or older one goes.
            if ((this.productList == null) || (this.productList.Values == null))
            {
                return null;
            }

            foreach (QlmProduct product in this.productList.Values)
            {
                try
                {
                    QlmProduct p = pmgr.FindProduct(product.ID, product.MajorVersion, product.MinorVersion);
                    if ((p != null) && (p.ModifiedDate <= product.ModifiedDate))
                    {
                        pmgr.RemoveProduct(p);
                    } 
                }
                catch (System.Exception ex)
                {
                    // A failure for one product is logged as information, and the remaining
                    // products are still checked.
                    IsApp.m_evtLog.WriteInformation(string.Format("GetModifiedProducts: Exception: {0}", ex.Message), 150, ModuleName);
                }
            }
            return pmgr;
        }

        


        #endregion

        /// <summary>
        /// Static caches filled by GetKey. Each kind is generated once per process and then given
        /// to every product that lacks that kind of pair.
        /// </summary>
        private static string cachedMobilePrivateKey = string.Empty;
        private static string cachedMobilePublicKey = string.Empty;
        private static string cachedPrivateKey = string.Empty;
        private static string cachedPublicKey = string.Empty;
        /// <summary>
        /// Selects the generator and cache that GetKey uses when a pair has to be created.
        /// </summary>
        private enum KeyPairKind
        {
            Standard,
            Mobile
        }
    }
}
