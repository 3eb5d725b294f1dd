/*
 * Keeps an in-memory sorted set of QlmProduct records and moves it between an XML products file,
 * an XML-serialized DataSet and license checks. Load and LoadFromDataSet fill the SortedList keyed
 * by each product's GetHashKey, with GetProductKeys supplying decrypted or newly generated key
 * pairs while Load reads each entry. Either Save overload rewrites the whole file after
 * QlmUtils.MakeBackupFile makes a .bak copy. Adding, clearing, searching and saving take
 * ProductsLock. GetProduct tries each product's current and previous key pairs against a license
 * key, and GetLicenseDetails turns the match into text through FormatHtmlRecord, while saves and
 * purges raise the static OnProductsUpdated event through ProductsUpdated.
 */
using System;
using System.Xml;
using System.Data;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using IsUtils;
using QlmSSLUtils;
using QlmLicenseLib;
using QlmLicenseLib.Utils;

namespace QlmServerUtils
{
    /// <summary>
    /// Holds one set of products. Filename is set by a successful Load, while each Save takes its
    /// target path as an argument, so the two can name different files.
    /// </summary>
    public class QlmProductMgr
    {
        /// <summary>
        /// Prefix for the source names passed to QlmLogger, giving for example
        /// "QlmProductMgr.Load".
        /// </summary>
        private const string ClassName = "QlmProductMgr";

        #region XML constants
        /// <summary>
        /// Element and attribute names of the products file; entries live under
        /// PRODUCTS/LOCALPRODUCTS/PRODUCT, and the same names double as column names when rows are
        /// read from a DataSet.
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
        public const string XML_ATT_KEY = "Key";
        public const string XML_ATT_GUID = "GUID";
        public const string XML_ATT_FEATURES = "Features";
        public const string XML_ATT_RELEASEDATE = "ReleaseDate";
        public const string XML_ATT_MODIFIEDDATE = "ModifiedDate";
        public const string XML_ATT_PRODUCTDATA = "ProductData";
        public const string XML_ATT_PRODUCTPROPERTIES = "ProductProperties";
        public const string XML_ATT_PRIVATE_KEY = "PrivateKey";
        /// <summary>
        /// EPrivateKey holds the private key encrypted with QlmSettings.Instance.StorageKey; the
        /// plain PrivateKey attribute is still accepted by GetProductKeys, which then marks the
        /// file for a rewrite.
        /// </summary>
        public const string XML_ATT_EPRIVATE_KEY = "EPrivateKey";
        public const string XML_ATT_PUBLIC_KEY = "PublicKey";
        public const string XML_ATT_MOBILE_PRIVATE_KEY = "MobilePrivateKey";
        public const string XML_ATT_MOBILE_EPRIVATE_KEY = "MobileEPrivateKey";
        public const string XML_ATT_MOBILE_PUBLIC_KEY = "MobilePublicKey";
        /// <summary>
        /// The constant's name and its attribute text differ: files and DataSets use
        /// "IncludeInCheckForUpdates", which maps to QlmProduct.IncludeInCheckForUpdates.
        /// </summary>
        public const string XML_ATT_AVAILABLE_TO_CUSTOMERS = "IncludeInCheckForUpdates";
        public const string XML_ATT_INCLUDE_ON_CUSTOMER_SITE = "IncludeOnCustomerSite";
        /// <summary>
        /// Serialized key history: Load parses these with KeyHistory.ParseKeys, and Save writes
        /// them from PreviousKeysToString and PreviousMobileKeysToString.
        /// </summary>
        public const string XML_ATT_PREVIOUS_ENCRYPTIONKEYS = "PreviousEncryptionKeys";
        public const string XML_ATT_PREVIOUS_MENCRYPTIONKEYS = "PreviousMEncryptionKeys";
        public const string XML_ATT_UNIQUE_ID = "UniqueID";
        public const string XML_ATT_STATUS = "Status";
        public const string XML_ATT_UPLOADED_DATE = "UploadedDate";

        private const string XML_LOCAL_PRODUCTS = "LOCALPRODUCTS";
        private const string XML_ATT_VERSION = "Version";
        private const string XML_ATT_LAST_MODIFIED = "LastModified";
        private const string XML_ATT_DESCRIPTION = "Description";
        /// <summary>
        /// Format version stamped on the PRODUCTS element by both Save overloads, whatever version
        /// the file had when it was loaded.
        /// </summary>
        private const string XML_FILE_VERSION = "2.0.0";
        /// <summary>
        /// DATETIME_FORMAT is used for ModifiedDate and LastModified, DATE_FORMAT for ReleaseDate;
        /// reading and writing must use the same pattern or parsing fails and the dates fall back
        /// to defaults.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        private const string DATE_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// Extension handed to QlmUtils.MakeBackupFile before a save overwrites the file.
        /// </summary>
        private const string BACKUP_EXTENSION = ".bak";
        #endregion XML constants

        /// <summary>
        /// Process-wide key-pair caches shared by all instances: the first product found without
        /// keys triggers generation, and each later product lacking keys in the same process
        /// receives that same pair. The Generated pair holds RSA XML key strings, the Imported pair
        /// whatever KeyPairGenerator produces.
        /// </summary>
        private static string s_strGeneratedPrivateKey = string.Empty;
        private static string s_strGeneratedPublicKey = string.Empty;
        private static string s_strImportedPrivateKey = string.Empty;
        private static string s_strImportedPublicKey = string.Empty;

        /// <summary>
        /// Version attribute of the last loaded file, or "1.0.0" when the attribute is absent.
        /// </summary>
        private string m_strXmlProductVersion = "1.0.0";
        private string m_strSqlDateValueFormat = string.Empty;
        private string m_strFilename = string.Empty;
        /// <summary>
        /// Status and last-modified stamp of the LOCALPRODUCTS element, filled by Load.
        /// </summary>
        private QlmProduct.EProductStatus m_ProductsStatus;
        private DateTime m_dtXmlLastModified = DateTime.MinValue;
        /// <summary>
        /// Keyed by QlmProduct.GetHashKey, so enumeration follows key order and Add throws on a
        /// duplicate key.
        /// </summary>
        private SortedList<string, QlmProduct> m_Products = new SortedList<string, QlmProduct>();

        // locker object
        public readonly object ProductsLock = new object();

        /// <summary>
        /// Selects the layout in FormatHtmlRecord: plain "Title: value" lines, or two-cell table
        /// rows for the two HTML forms.
        /// </summary>
        public enum DisplayFormat { PlainText = 0, SimplifiedHtml, Html };

        /// <summary>
        /// Chooses which generator GetProductKeys uses and which static cache it fills.
        /// </summary>
        internal enum KeySource { Imported = 0, Generated = 1 };

        /// <summary>
        /// Static, so one subscription receives updates from every instance; raised through
        /// ProductsUpdated.
        /// </summary>
        public delegate void ProductsUpdatedEventHandler(string productsFilename, string queriesFilename, string vendorID, string initiator);
        public static event ProductsUpdatedEventHandler OnProductsUpdated;

        /// <summary>
        /// Starts with an empty list and no filename; Load, LoadFromDataSet or AddProduct fill it.
        /// </summary>
        public QlmProductMgr()
        {
        }

        /// <summary>
        /// Fills the new manager with a new QlmProduct built from each product of productMgr,
        /// holding productMgr's lock so its locked writers wait until the copy ends. Keys are
        /// recomputed with GetHashKey, so a duplicate key throws out of the constructor.
        /// </summary>
        public QlmProductMgr(QlmProductMgr productMgr, bool deselectFeatures)
        {
            object objMutex = productMgr.ProductsLock;
            lock (objMutex)
            {
                foreach (QlmProduct product in productMgr.Products.Values)
                {
                    QlmProduct productCopy = new QlmProduct(product, deselectFeatures);
                    m_Products.Add(product.GetHashKey(), productCopy);
                }
            }
        }

        /// <summary>
        /// True only when the list holds exactly four products and they sit under the keys
        /// QlmLicense.TABAID, TABADMINID, TABLETAID and TABLETADMINID; a fifth product, a missing
        /// one, or any exception gives false.
        /// </summary>
        public bool DefaultProducts
        {
            get { 
                bool bRetValue = false;
                try { if (Products.Count == 4 && Products.ContainsKey(QlmLicense.TABAID) && Products.ContainsKey(QlmLicense.TABADMINID) && Products.ContainsKey(QlmLicense.TABLETAID) && Products.ContainsKey(QlmLicense.TABLETADMINID)) { bRetValue = true; } } catch {}
                return bRetValue; }
        }

        /// <summary>
        /// An unset or empty value falls back to QlmLicense.GetDefaultSqlDateValueFormat each time
        /// the getter runs.
        /// </summary>
        public string SqlDateValueFormat
        {
            get { if (string.IsNullOrEmpty(m_strSqlDateValueFormat)) { return QlmLicense.GetDefaultSqlDateValueFormat(); } return m_strSqlDateValueFormat; }
            set { m_strSqlDateValueFormat = value; }
        }

        /// <summary>
        /// Returns the live list rather than a snapshot; code that enumerates or changes it from
        /// outside should hold ProductsLock.
        /// </summary>
        public SortedList<string, QlmProduct> Products
        {
            get { return m_Products; }
        }

        /// <summary>
        /// Version read from the loaded file's PRODUCTS element, not the version Save writes.
        /// </summary>
        public string ProductVersion
        {
            get { return m_strXmlProductVersion; }
        }

        public string Filename
        {
            get { return m_strFilename; }
            set { m_strFilename = value; }
        }

        #region Private methods

        /// <summary>
        /// Resolves one product's private and public keys from a PRODUCT node. The encrypted
        /// attribute wins and is decrypted with the storage key; otherwise the plain attribute is
        /// used and bUpgraded is set so Load rewrites the file in encrypted form. If either key is
        /// still empty, both come from the static cache for keySource, generated on first need.
        /// bUpgraded is only ever set to true here, never cleared, so one call cannot undo the flag
        /// set by another.
        /// </summary>
        private void GetProductKeys(XmlNode node, string privateKeyAttribute, string encryptedPrivateKeyAttribute,
            string publicKeyAttribute, KeySource keySource, out string privateKey, out string publicKey, ref bool bUpgraded)
        {
            // Cleared first so the outs are defined if an exception ends the method; the catch
            // only logs, leaving whatever was assigned before the failure.
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                privateKey = XmlUtils.GetXmlNodeAttributeValue(node, encryptedPrivateKeyAttribute, "");
                if (string.IsNullOrEmpty(privateKey))
                {
                    privateKey = XmlUtils.GetXmlNodeAttributeValue(node, privateKeyAttribute, "");
                    if (!string.IsNullOrEmpty(privateKey))
                    {
                        bUpgraded = true;
                    }
                }
                else
                {
                    QlmLogger.LogMessage("Decrypting the product private key.", 85, ClassName + ".GetProductKeys");
                    privateKey = QlmCrypto.Decrypt(privateKey, QlmSettings.Instance.StorageKey);
                    QlmLogger.LogMessage("The product private key was decrypted.", 90, ClassName + ".GetProductKeys");
                    // A decrypted key of 13 or 14 characters is cut to its first 12 and flagged
                    // for rewrite; a 14-character value keeps characters 0 to 11. Keys of 12 or
                    // fewer, or more than 14, pass through unchanged.
                    if (privateKey.Length > 12 && privateKey.Length <= 14)
                    {
                        privateKey = privateKey.Substring(0, 12);
                        bUpgraded = true;
                    }
                }

                publicKey = XmlUtils.GetXmlNodeAttributeValue(node, publicKeyAttribute, "");
                // With both keys present the method ends without touching bUpgraded, so keys
                // already in the current form do not cause a rewrite.
                if (!string.IsNullOrEmpty(privateKey) && !string.IsNullOrEmpty(publicKey))
                {
                    return;
                }

                // Reaching here means at least one key was missing; a private key found without
                // its public key is still discarded in favour of the cached pair.
                bUpgraded = true;
                QlmLogger.LogMessage("The product keys are missing and will be created.", 95, ClassName + ".GetProductKeys");
                if (keySource == KeySource.Imported)
                {
                    if (string.IsNullOrEmpty(s_strImportedPrivateKey))
                    {
                        QlmLogger.LogMessage("Generating a new key pair.", 100, ClassName + ".GetProductKeys");
                        // Fills the imported cache through the ref parameters; the empty check
                        // above keeps this to one generation while the cache holds a value.
                        KeyPairGenerator.Generate(new KeyGenerationSettings(5), ref s_strImportedPrivateKey, ref s_strImportedPublicKey);
                        QlmLogger.LogMessage("A new key pair was generated.", 105, ClassName + ".GetProductKeys");
                    }
                    privateKey = s_strImportedPrivateKey;
                    publicKey = s_strImportedPublicKey;
                }
                else
                {
                    if (string.IsNullOrEmpty(s_strGeneratedPrivateKey))
                    {
                        QlmLogger.LogMessage("Generating a new key pair.", 110, ClassName + ".GetProductKeys");
                        // Exported as XML strings: ToXmlString(true) includes the private
                        // parameters, ToXmlString(false) only the public ones.
                        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
                        s_strGeneratedPrivateKey = rsa.ToXmlString(true);
                        s_strGeneratedPublicKey = rsa.ToXmlString(false);
                        QlmLogger.LogMessage("A new key pair was generated.", 115, ClassName + ".GetProductKeys");
                    }
                    privateKey = s_strGeneratedPrivateKey;
                    publicKey = s_strGeneratedPublicKey;
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, "Failed to read the product keys.", 60, ClassName + ".GetProductKeys");
            }
        }

        /// <summary>
        /// Returns the named attribute's value, or empty when the node, its attribute collection or
        /// the attribute is missing; every exception is swallowed, so callers only ever see an
        /// empty string on failure.
        /// </summary>
        private string GetXmlNodeAttributeValue(XmlNode node, string name)
        {
            string value = string.Empty;
            try
            {
                XmlAttribute attribute = node.Attributes[name];
                if (attribute != null)
                {
                    value = attribute.Value;
                }
            }
            catch {}
            return value;
        }
        #endregion Private methods

        /// <summary>
        /// Appends one product per row of the first table in the XML-serialized DataSet, without
        /// clearing the current list. Each optional column is read in its own try, so a missing or
        /// mistyped column leaves that property at its default. Name, Key, GUID, VendorID,
        /// LatestVersionUrl, Features and LatestVersionNotes are read outside those tries, so a
        /// missing one ends the load: the error is logged and rethrown, and rows already added
        /// stay. A null or table-less DataSet returns true with nothing added.
        /// </summary>
        public bool LoadFromDataSet(string dataSet)
        {
            bool bResult = false;
            try
            {
                DataSet ds = QlmDataManager.GetDataSetFromXmlString(dataSet);

                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        DateTime dtReleaseDate = DateTime.MinValue;
                        // The cast must succeed as-is; a column that is not a DateTime leaves
                        // DateTime.MinValue.
                        try { dtReleaseDate = (DateTime)dr[XML_ATT_RELEASEDATE]; }
                        catch { }

                        DateTime dtModifiedDate = DateTime.MinValue;
                        try { dtModifiedDate = (DateTime)dr[XML_ATT_MODIFIEDDATE]; }
                        catch { }

                        // Unparsable numbers fall back to ID -1, Major 1 and Minor 1; unlike Load,
                        // a row with ID -1 is still added.
                        int nID = -1;
                        try { nID = int.Parse(Str.Dec(dr[XML_ATT_ID].ToString())); }
                        catch { }

                        int nMajor = 1;
                        try { nMajor = int.Parse(Str.Dec(dr[XML_ATT_MAJOR].ToString())); }
                        catch { }

                        int nMinor = 1;
                        try { nMinor = int.Parse(Str.Dec(dr[XML_ATT_MINOR].ToString())); }
                        catch { }

                        string strUniqueID = string.Empty;
                        try { strUniqueID = Str.Dec(dr[XML_ATT_UNIQUE_ID].ToString()); }
                        catch { }

                        // Name is passed as the raw column text, while the other Create arguments
                        // go through Str.Dec first.
                        QlmProduct product = QlmProduct.Create(dr[XML_ATT_NAME].ToString(), 
                            nID, nMajor, nMinor, Str.Dec(dr[XML_ATT_KEY].ToString()),
                            Str.Dec(dr[XML_ATT_GUID].ToString()), Str.Dec(dr[XML_ATT_VENDOR_ID].ToString()),
                            dtReleaseDate, dtModifiedDate, strUniqueID);
                        product.LatestVersionUrl = Str.Dec(dr[XML_ATT_LATEST_VERSION_URL].ToString());
                        product.Features = Str.Dec(dr[XML_ATT_FEATURES].ToString());
                        product.LatestVersionNotes = Str.Dec(dr[XML_ATT_LATEST_VERSION_NOTES].ToString());
                        // Every "\n" becomes "\r\n", so a value that already holds "\r\n" turns
                        // into "\r\r\n".
                        product.LatestVersionNotes = product.LatestVersionNotes.Replace("\n", "\r\n");
                        try
                        {
                            product.ProductData = Str.Dec(dr[XML_ATT_PRODUCTDATA].ToString());
                            product.ProductData = product.ProductData.Replace("\n", "\r\n");
                        }
                        catch { }
                        // Version.Parse throws on empty or malformed text, which leaves
                        // LatestVersion as QlmProduct.Create set it.
                        try { product.LatestVersion = Version.Parse(Str.Dec(dr[XML_ATT_LATEST_VERSION].ToString())); }
                        catch { }
                        try
                        {
                            product.MobilePublicKey = Str.Dec(dr[XML_ATT_MOBILE_PUBLIC_KEY].ToString());
                            product.MobilePrivateKey = Str.Dec(dr[XML_ATT_MOBILE_PRIVATE_KEY].ToString());
                        }
                        catch { }
                        try { product.ProductProperties = Str.Dec(dr[XML_ATT_PRODUCTPROPERTIES].ToString()); }
                        catch { }
                        try { product.Description = Str.Dec(dr[XML_ATT_DESCRIPTION].ToString()); }
                        catch { }
                        try
                        {
                            product.PublicKey = Str.Dec(dr[XML_ATT_PUBLIC_KEY].ToString());
                            product.PrivateKey = Str.Dec(dr[XML_ATT_PRIVATE_KEY].ToString());
                        }
                        catch { }
                        try { product.IncludeInCheckForUpdates = Convert.ToBoolean(dr[XML_ATT_AVAILABLE_TO_CUSTOMERS]); }
                        catch { }
                        try { product.IncludeOnCustomerSite = Convert.ToBoolean(dr[XML_ATT_INCLUDE_ON_CUSTOMER_SITE]); }
                        catch { }
                        // Runs after Create, so whenever the column exists the raw column text
                        // replaces the decoded UniqueID given to Create.
                        try { product.UniqueID = dr[XML_ATT_UNIQUE_ID].ToString(); }
                        catch { }

                        // Only the Add is locked; the row parsing above touches no shared state.
                        object objMutex = this.ProductsLock;
                        lock (objMutex)
                        {
                            // A duplicate hash key throws here; the outer catch logs and rethrows
                            // it, ending the whole load.
                            m_Products.Add(product.GetHashKey(), product);
                        }
                    }
                }
                // Also reached when the DataSet is null or has no tables, so true does not mean
                // any product was added.
                bResult = true;
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, "Failed to load the products from the data set.", 25, ClassName + ".LoadFromDataSet");
                throw e;
            }
            return bResult;
        }

        /// <summary>
        /// Reads only the Version attribute of the root PRODUCTS element and leaves the current
        /// list alone. A missing file, unreadable XML or missing root gives 1.0; a root without the
        /// attribute gives 1.0.0; "2.0.0" gives 2.0.0.
        /// </summary>
        public Version GetProductFileVersion(string filename)
        {
            Version version = new Version(1, 0);
            string v = string.Empty;
            try
            {
                filename = IsPath.Fix(filename);
                if (!File.Exists(filename)) { return version; }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(filename);
                XmlNode nodeProducts = xmldoc.SelectSingleNode(XML_PRODUCTS);
                if (nodeProducts != null)
                {
                    try { 
                        XmlAttribute attribute = nodeProducts.Attributes[XML_ATT_VERSION];
                        if (attribute != null) { v = attribute.Value; }
                        else { v = "1.0.0"; }
                    }
                    catch { v = "1.0.0"; }
                }
            }
            catch {}
            // This line sits outside the try, so attribute text that Version cannot parse throws
            // to the caller.
            if (!string.IsNullOrEmpty(v)) { version = new Version(v); }
            return version;
        }

        /// <summary>
        /// Same as Load(filename, true): missing dates, unique IDs or keys are filled in, and the
        /// file is rewritten when anything was upgraded.
        /// </summary>
        public bool Load(string filename)
        {
            return Load(filename, true);
        }

        /// <summary>
        /// Replaces the list with the PRODUCT entries of an XML products file and stores the path
        /// in Filename on success. Each entry needs ID, GUID, Name, Key, Major and Minor
        /// attributes; a missing one throws out of the loop into the outer catch, leaving a partly
        /// filled list and returning false. With upgradeIfNeeded false, unique IDs and keys are
        /// still filled in memory, but blank modified dates stay empty and the file is not
        /// rewritten.
        /// </summary>
        public bool Load(string filename, bool upgradeIfNeeded)
        {
            bool bResult = false;
            try
            {
                // The path returned by IsPath.Fix, not the caller's text, is what gets opened,
                // saved to and stored in Filename.
                filename = IsPath.Fix(filename);
                if (!File.Exists(filename)) { return false; }

                // Captured before any rewrite, so products lacking ModifiedDate get the file's
                // time as it was before this Load saved.
                DateTime dtFileLastModifiedUtc = File.GetLastWriteTimeUtc(filename);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(filename);
                // Clearing waits until the XML has parsed, so a missing or malformed file leaves
                // the current list untouched.
                lock (objMutex) m_Products.Clear();
                bool bUpgraded = false;

                XmlNode nodeProducts = xmldoc.SelectSingleNode(XML_PRODUCTS);
                if (nodeProducts != null)
                {
                    try { 
                        XmlAttribute attribute = nodeProducts.Attributes[XML_ATT_VERSION];
                        if (attribute != null) { m_strXmlProductVersion = attribute.Value; }
                        else { m_strXmlProductVersion = "1.0.0"; }
                    }
                    catch { m_strXmlProductVersion = "1.0.0"; }
                }

                XmlNode nodeLocalProducts = xmldoc.SelectSingleNode(XML_PRODUCTS + "/" + XML_LOCAL_PRODUCTS);
                // 0u is the fallback passed for Status; LastModified is parsed with the same
                // date-time pattern Save uses for ModifiedDate.
                m_ProductsStatus = (QlmProduct.EProductStatus)(int)XmlUtils.GetXmlNodeAttributeUIntValue(
                    nodeLocalProducts, XML_ATT_STATUS, 0u);
                m_dtXmlLastModified = XmlUtils.GetXmlNodeAttributeDateValue(
                    nodeLocalProducts, XML_ATT_LAST_MODIFIED, DATETIME_FORMAT);

                foreach (XmlNode nodePInfo in xmldoc.SelectNodes(XML_PRODUCTS + "/" + XML_LOCAL_PRODUCTS + "/" + XML_PRODUCT))
                {
                    // get product status first
                    QlmProduct.EProductStatus status = QlmProduct.EProductStatus.Valid;
                    string strStatus = XmlUtils.GetXmlNodeAttributeValue(nodePInfo, XML_ATT_STATUS, "");
                    // An absent Status attribute means Valid; a name Enum.Parse does not recognise
                    // throws, which ends the whole load through the outer catch.
                    if (!string.IsNullOrEmpty(strStatus))
                    {
                        status = (QlmProduct.EProductStatus)Enum.Parse(
                            typeof(QlmProduct.EProductStatus), strStatus);
                    }

                    // get control file date
                    DateTime dtModifiedDate = DateTime.MinValue;
                    string strModified = XmlUtils.GetXmlNodeAttributeValue(nodePInfo, XML_ATT_MODIFIEDDATE, string.Empty);
                    // A ModifiedDate that fails to parse stays DateTime.MinValue in both modes; a
                    // blank one stays MinValue only when upgradeIfNeeded is false.
                    if (strModified.Length > 0)
                    {
                        try { dtModifiedDate = DateUtils.FromXmlString(strModified, DATETIME_FORMAT); }
                        catch {}
                    }
                    else
                    {
                        // if control file date is blank, upgrade control file date to last modified date
                        if (upgradeIfNeeded)
                        { dtModifiedDate = dtFileLastModifiedUtc; }
                    }

                    // Read straight from the attribute collection, so a node without GUID or ID
                    // throws NullReferenceException and stops the whole load.
                    string strGuid = nodePInfo.Attributes[XML_ATT_GUID].Value;
                    string strID = nodePInfo.Attributes[XML_ATT_ID].Value;
                    int nID = -1;
                    try { nID = int.Parse(strID); }
                    catch {}
                    // Entries whose ID is not an integer are skipped without a log entry.
                    if (nID != -1)
                    {
                        string productName = nodePInfo.Attributes[XML_ATT_NAME].Value;
                        string encryptionKey = nodePInfo.Attributes[XML_ATT_KEY].Value;
                        string strMajor = nodePInfo.Attributes[XML_ATT_MAJOR].Value;
                        int nMajor = 1;
                        try { nMajor = int.Parse(strMajor); }
                        catch { }
                        string strMinor = nodePInfo.Attributes[XML_ATT_MINOR].Value;
                        // Minor falls back to 0 here, while LoadFromDataSet falls back to 1.
                        int nMinor = 0;
                        try { nMinor = int.Parse(strMinor); }
                        catch { }

                        // An absent or unparsable ReleaseDate becomes the local time of this load
                        // and is written back by the next Save.
                        DateTime dtReleaseDate = DateTime.Now;
                        string strReleaseDate = XmlUtils.GetXmlNodeAttributeValue(nodePInfo, XML_ATT_RELEASEDATE, string.Empty);
                        if (strReleaseDate.Length > 0)
                        {
                            try { dtReleaseDate = DateUtils.FromXmlString(strReleaseDate, DATE_FORMAT); }
                            catch { }
                        }

                        // A product without UniqueID gets a fresh GUID and forces a rewrite, so
                        // the same ID is read back on later loads.
                        string uniqueID = GetXmlNodeAttributeValue(nodePInfo, XML_ATT_UNIQUE_ID);
                        if (string.IsNullOrEmpty(uniqueID))
                        {
                            uniqueID = Guid.NewGuid().ToString();
                            bUpgraded = true;
                        }

                        string vendorID = string.Empty;
                        XmlAttribute attribute = nodePInfo.Attributes[XML_ATT_VENDOR_ID];
                        if (attribute != null)
                        {
                            vendorID = attribute.Value;
                        }

                        QlmProduct product = QlmProduct.Create(productName, nID, nMajor, nMinor,
                            encryptionKey, strGuid, vendorID, dtReleaseDate, dtModifiedDate, uniqueID);
                        // Status comes from the node's own attribute parsed above; Create is not
                        // given it.
                        product.Status = status;

                        attribute = nodePInfo.Attributes[XML_ATT_LATEST_VERSION_URL];
                        if (attribute != null)
                        {
                            product.LatestVersionUrl = attribute.Value;
                        }

                        attribute = nodePInfo.Attributes[XML_ATT_FEATURES];
                        if (attribute != null)
                        {
                            product.Features = attribute.Value;
                        }

                        attribute = nodePInfo.Attributes[XML_ATT_LATEST_VERSION_NOTES];
                        if (attribute != null)
                        {
                            product.LatestVersionNotes = attribute.Value;
                            // Converts each "\n" to "\r\n" as LoadFromDataSet does; Save writes
                            // with NewLineHandling.Entitize, so these line breaks are stored as
                            // character references.
                            product.LatestVersionNotes = product.LatestVersionNotes.Replace("\n", "\r\n");
                        }

                        try
                        {
                            attribute = nodePInfo.Attributes[XML_ATT_PRODUCTDATA];
                            if (attribute != null)
                            {
                                product.ProductData = attribute.Value;
                                product.ProductData = product.ProductData.Replace("\n", "\r\n");
                            }
                        }
                        catch { }

                        try
                        {
                            attribute = nodePInfo.Attributes[XML_ATT_LATEST_VERSION];
                            if (attribute != null)
                            {
                                product.LatestVersion = Version.Parse(attribute.Value);
                            }
                        }
                        catch { }

                        try
                        {
                            attribute = nodePInfo.Attributes[XML_ATT_PRODUCTPROPERTIES];
                            if (attribute != null)
                            {
                                product.ProductProperties = attribute.Value;
                            }
                        }
                        catch { }

                        try
                        {
                            attribute = nodePInfo.Attributes[XML_ATT_DESCRIPTION];
                            if (attribute != null)
                            {
                                product.Description = attribute.Value;
                            }
                        }
                        catch { }

                        // The mobile keys use the imported generator and the main keys the RSA
                        // one; both calls share bUpgraded, so either can trigger the rewrite.
                        string privateKey = string.Empty;
                        string publicKey = string.Empty;
                        GetProductKeys(nodePInfo, XML_ATT_MOBILE_PRIVATE_KEY, XML_ATT_MOBILE_EPRIVATE_KEY, XML_ATT_MOBILE_PUBLIC_KEY,
                            KeySource.Imported, out privateKey, out publicKey, ref bUpgraded);
                        product.MobilePublicKey = publicKey;
                        product.MobilePrivateKey = privateKey;
                        GetProductKeys(nodePInfo, XML_ATT_PRIVATE_KEY, XML_ATT_EPRIVATE_KEY, XML_ATT_PUBLIC_KEY,
                            KeySource.Generated, out privateKey, out publicKey, ref bUpgraded);
                        product.PublicKey = publicKey;
                        product.PrivateKey = privateKey;

                        // bool.Parse accepts "True" or "False" in any letter case; other text
                        // leaves the product's default.
                        attribute = nodePInfo.Attributes[XML_ATT_AVAILABLE_TO_CUSTOMERS];
                        if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                        {
                            try { product.IncludeInCheckForUpdates = bool.Parse(attribute.Value); }
                            catch { }
                        }

                        attribute = nodePInfo.Attributes[XML_ATT_INCLUDE_ON_CUSTOMER_SITE];
                        if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                        {
                            try { product.IncludeOnCustomerSite = bool.Parse(attribute.Value); }
                            catch { }
                        }

                        // Key history is attached only when the attribute has text; a parse
                        // failure leaves the history as Create set it.
                        attribute = nodePInfo.Attributes[XML_ATT_PREVIOUS_ENCRYPTIONKEYS];
                        if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                        {
                            try { product.PreviousEncryptionKeys = product.KeyHistory.ParseKeys(attribute.Value); }
                            catch { }
                        }

                        attribute = nodePInfo.Attributes[XML_ATT_PREVIOUS_MENCRYPTIONKEYS];
                        if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                        {
                            try { product.PreviousMEncryptionKeys = product.KeyHistory.ParseKeys(attribute.Value); }
                            catch { }
                        }

                        // A duplicate hash key is logged under that key and the entry is skipped,
                        // while the rest of the file still loads.
                        try
                        {
                            object objMutex = this.ProductsLock;
                            lock (objMutex)
                            {
                                m_Products.Add(product.GetHashKey(), product);
                            }
                        }
                        catch (Exception ex)
                        {
                            QlmLogger.LogError(ex, product.GetHashKey(), 70, ClassName + ".Load");
                        }
                    }
                }
                // The rewrite happens only after every entry is read; Save makes the .bak backup
                // and raises OnProductsUpdated with an empty initiator. If Save throws, the catch
                // below makes Load return false with the list filled but Filename not updated.
                if (bUpgraded && upgradeIfNeeded)
                {
                    Save(filename, string.Empty);
                }

                bResult = true;

                // save the filename
                m_strFilename = filename;
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, 15, ClassName + ".Load");
            }
            return bResult;
        }

        /// <summary>
        /// Purges products whose Status is Deleted or DeletedUploaded, then rewrites filename only
        /// if something was removed. Returns false when the file is missing, before anything is
        /// removed.
        /// </summary>
        public bool UpdateLocalProducts(string filename, QlmApp.EProductOverwriteOptions overwrite, DateTime dtFileLastModifiedUtc)
        {
            bool bResult = false;
            try
            {
                filename = IsPath.Fix(filename);
                if (!File.Exists(filename)) { return false; }

                // check for deleted products
                bool bDeletedFound = false;
                List<QlmProduct> delList = new List<QlmProduct>();
                object objMutex = this.ProductsLock;
                // Scanning and removal share one lock, and removal runs over delList in a second
                // pass because a SortedList cannot be changed while it is being enumerated.
                lock (objMutex)
                {
                    foreach (QlmProduct product in this.Products.Values)
                    {
                        if (product.Status == QlmProduct.EProductStatus.DeletedUploaded || 
                            product.Status == QlmProduct.EProductStatus.Deleted)
                        {
                            delList.Add(product);
                            bDeletedFound = true;
                        }
                    }

                    foreach (QlmProduct product in delList)
                    {
                        this.Products.Remove(product.GetHashKey());
                    }
                }

                if (bDeletedFound)
                {
                    Save(filename, "ProductMgr.UpdateLocalProducts");
                    // Resets the file's write time to the caller's value after Save, so timestamp
                    // comparisons see the same time as before the purge.
                    File.SetLastWriteTimeUtc(filename, dtFileLastModifiedUtc);
                    // Save already raised OnProductsUpdated with "ProductMgr.UpdateLocalProducts";
                    // this second call reports the same file with "UpdateLocalProducts", after the
                    // timestamp reset.
                    ProductsUpdated(filename,
                        string.Empty, string.Empty, "UpdateLocalProducts");
                }

                bResult = true;
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, 15, ClassName + ".UpdateLocalProducts");
            }
            return bResult;
        }

        /// <summary>
        /// Rewrites filename from the in-memory list, one PRODUCT element per product in key order.
        /// Both private keys are encrypted with the storage key into the E-prefixed attributes, the
        /// form GetProductKeys reads back without flagging an upgrade. Any failure, including one
        /// from an OnProductsUpdated handler, is logged and rethrown.
        /// </summary>
        public bool Save(string filename, string initiator)
        {
            bool bResult = false;
            try
            {
                QlmLogger.LogEvent(IsApp.m_evtLog, string.Format("Saving the products file: {0}", filename), 140, ClassName + ".Save");
                string backupFile = string.Empty;
                // The backup is made before XmlWriter.Create truncates the file.
                QlmUtils.MakeBackupFile(filename, BACKUP_EXTENSION, ref backupFile);

                XmlWriterSettings settings = new XmlWriterSettings();
                // Entitize writes line breaks inside attribute values, such as LatestVersionNotes,
                // as character references, so they are read back instead of being normalized to
                // spaces.
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                using XmlWriter writer = XmlWriter.Create(filename, settings);
                writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                writer.WriteStartElement(XML_PRODUCTS);
                writer.WriteAttributeString(XML_ATT_VERSION, XML_FILE_VERSION);
                writer.WriteStartElement(XML_LOCAL_PRODUCTS);

                object objMutex = this.ProductsLock;
                // The lock covers only the product loop; the writer is already open, so the file
                // is truncated while the method waits for the lock.
                lock (objMutex)
                {
                    foreach (QlmProduct product in m_Products.Values)
                    {
                        writer.WriteStartElement(XML_PRODUCT);
                        writer.WriteAttributeString(XML_ATT_NAME, product.Name);
                        writer.WriteAttributeString(XML_ATT_ID, product.ID.ToString());
                        writer.WriteAttributeString(XML_ATT_MAJOR, product.Major.ToString());
                        writer.WriteAttributeString(XML_ATT_MINOR, product.Minor.ToString());
                        writer.WriteAttributeString(XML_ATT_KEY, product.EncryptionKey);
                        writer.WriteAttributeString(XML_ATT_GUID, product.GUID);
                        writer.WriteAttributeString(XML_ATT_UNIQUE_ID, product.UniqueID);

                        // ModifiedDate uses the date-time pattern and ReleaseDate the date-only
                        // pattern, matching what Load parses.
                        string strModifiedDate = DateUtils.ToXmlString(product.ModifiedDate, DATETIME_FORMAT, false);
                        writer.WriteAttributeString(XML_ATT_MODIFIEDDATE, strModifiedDate);
                        string strReleaseDate = DateUtils.ToXmlString(product.ReleaseDate, DATE_FORMAT, true);
                        writer.WriteAttributeString(XML_ATT_RELEASEDATE, strReleaseDate);

                        writer.WriteAttributeString(XML_ATT_LATEST_VERSION_URL, product.LatestVersionUrl);
                        writer.WriteAttributeString(XML_ATT_FEATURES, product.Features);
                        writer.WriteAttributeString(XML_ATT_VENDOR_ID, product.VendorID);
                        writer.WriteAttributeString(XML_ATT_LATEST_VERSION_NOTES, product.LatestVersionNotes);
                        writer.WriteAttributeString(XML_ATT_PRODUCTDATA, product.ProductData);
                        // Convert.ToString returns an empty string for a null LatestVersion, so
                        // the attribute is written empty rather than left out.
                        writer.WriteAttributeString(XML_ATT_LATEST_VERSION, Convert.ToString(product.LatestVersion));

                        // Load decrypts these with the same storage key, so
                        // QlmSettings.Instance.StorageKey must be the same when the file is saved
                        // and when it is loaded.
                        string strEncryptedKey = QlmCrypto.Encrypt(product.PrivateKey, QlmSettings.Instance.StorageKey);
                        writer.WriteAttributeString(XML_ATT_EPRIVATE_KEY, strEncryptedKey);
                        writer.WriteAttributeString(XML_ATT_PUBLIC_KEY, product.PublicKey);
                        writer.WriteAttributeString(XML_ATT_PRODUCTPROPERTIES, product.ProductProperties);
                        writer.WriteAttributeString(XML_ATT_DESCRIPTION, product.Description);
                        strEncryptedKey = QlmCrypto.Encrypt(product.MobilePrivateKey, QlmSettings.Instance.StorageKey);
                        writer.WriteAttributeString(XML_ATT_MOBILE_EPRIVATE_KEY, strEncryptedKey);
                        writer.WriteAttributeString(XML_ATT_MOBILE_PUBLIC_KEY, product.MobilePublicKey);

                        // bool.ToString gives "True" or "False", which bool.Parse in Load reads
                        // back.
                        writer.WriteAttributeString(XML_ATT_AVAILABLE_TO_CUSTOMERS, product.IncludeInCheckForUpdates.ToString());
                        writer.WriteAttributeString(XML_ATT_INCLUDE_ON_CUSTOMER_SITE, product.IncludeOnCustomerSite.ToString());
                        // Written as the enum name, the form Enum.Parse in Load expects.
                        writer.WriteAttributeString(XML_ATT_STATUS, product.Status.ToString());
                        writer.WriteAttributeString(XML_ATT_PREVIOUS_ENCRYPTIONKEYS, product.KeyHistory.PreviousKeysToString(true, true, true));
                        writer.WriteAttributeString(XML_ATT_PREVIOUS_MENCRYPTIONKEYS, product.KeyHistory.PreviousMobileKeysToString(true, true, true));

                        writer.WriteEndElement();
                    }
                }

                // Closes LOCALPRODUCTS; Close then ends the still-open PRODUCTS element and the
                // document.
                writer.WriteEndElement();
                writer.Close();

                bResult = true;

                // log product updated
                ProductsUpdated(filename, string.Empty, string.Empty, initiator);
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, string.Format("Failed to save the products file: {0}", filename),
                    10, ClassName + ".Save");
                throw e;
            }
            return bResult;
        }

        /// <summary>
        /// Writes a products file straight from the first table of an XML-serialized DataSet,
        /// without touching the in-memory list and without raising OnProductsUpdated. Each column
        /// value goes through Str.Dec before it is written. Name, ID, Major, Minor, Key, GUID,
        /// LatestVersionUrl, Features, VendorID and LatestVersionNotes must exist, since a missing
        /// one throws and is logged and rethrown; the other columns are skipped when absent.
        /// </summary>
        public bool Save(string filename, string dataSet, string initiator)
        {
            bool bResult = false;
            try
            {
                QlmLogger.LogEvent(IsApp.m_evtLog, string.Format("Saving the products file: {0}", filename), 145, ClassName + ".SaveDataSet");
                string backupFile = string.Empty;
                QlmUtils.MakeBackupFile(filename, BACKUP_EXTENSION, ref backupFile);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                using XmlWriter writer = XmlWriter.Create(filename, settings);
                writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                writer.WriteStartElement(XML_PRODUCTS);
                writer.WriteAttributeString(XML_ATT_VERSION, XML_FILE_VERSION);
                writer.WriteStartElement(XML_LOCAL_PRODUCTS);

                DataSet ds = QlmDataManager.GetDataSetFromXmlString(dataSet);
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach(DataRow dr in ds.Tables[0].Rows)
                    {
                        string strName = dr[XML_ATT_NAME].ToString();
                        writer.WriteStartElement(XML_PRODUCT);
                        writer.WriteAttributeString(XML_ATT_NAME, Str.Dec(strName));
                        writer.WriteAttributeString(XML_ATT_ID, Str.Dec(dr[XML_ATT_ID].ToString()));
                        writer.WriteAttributeString(XML_ATT_MAJOR, Str.Dec(dr[XML_ATT_MAJOR].ToString()));
                        writer.WriteAttributeString(XML_ATT_MINOR, Str.Dec(dr[XML_ATT_MINOR].ToString()));
                        writer.WriteAttributeString(XML_ATT_KEY, Str.Dec(dr[XML_ATT_KEY].ToString()));
                        writer.WriteAttributeString(XML_ATT_GUID, Str.Dec(dr[XML_ATT_GUID].ToString()));
                        if (dr.Table.Columns.Contains(XML_ATT_UNIQUE_ID))
                        {
                            writer.WriteAttributeString(XML_ATT_UNIQUE_ID, Str.Dec(dr[XML_ATT_UNIQUE_ID].ToString()));
                        }

                        // ModifiedDate defaults to the current UTC time and is replaced only when
                        // the column exists and holds a DateTime.
                        string strModifiedDate = DateUtils.ToXmlString(DateTime.UtcNow, DATETIME_FORMAT, false);
                        if (dr.Table.Columns.Contains(XML_ATT_MODIFIEDDATE))
                        {
                            try { strModifiedDate = DateUtils.ToXmlString((DateTime)dr[XML_ATT_MODIFIEDDATE], DATETIME_FORMAT, false); }
                            catch { }
                        }
                        writer.WriteAttributeString(XML_ATT_MODIFIEDDATE, strModifiedDate);

                        string strReleaseDate = string.Empty;
                        // A missing or non-DateTime ReleaseDate falls back to today's local date.
                        try { strReleaseDate = DateUtils.ToXmlString((DateTime)dr[XML_ATT_RELEASEDATE], DATE_FORMAT, true); }
                        catch { strReleaseDate = DateUtils.ToXmlString(DateTime.Now, DATE_FORMAT, true); }
                        writer.WriteAttributeString(XML_ATT_RELEASEDATE, strReleaseDate);

                        writer.WriteAttributeString(XML_ATT_LATEST_VERSION_URL, Str.Dec(dr[XML_ATT_LATEST_VERSION_URL].ToString()));
                        writer.WriteAttributeString(XML_ATT_FEATURES, Str.Dec(dr[XML_ATT_FEATURES].ToString()));
                        writer.WriteAttributeString(XML_ATT_VENDOR_ID, Str.Dec(dr[XML_ATT_VENDOR_ID].ToString()));
                        writer.WriteAttributeString(XML_ATT_LATEST_VERSION_NOTES, Str.Dec(dr[XML_ATT_LATEST_VERSION_NOTES].ToString()));
                        try { writer.WriteAttributeString(XML_ATT_PRODUCTDATA, Str.Dec(dr[XML_ATT_PRODUCTDATA].ToString())); }
                        catch { }
                        try { writer.WriteAttributeString(XML_ATT_LATEST_VERSION, Str.Dec(dr[XML_ATT_LATEST_VERSION].ToString())); }
                        catch { }
                        try
                        {
                            // The row's PrivateKey column is written under EPrivateKey, which Load
                            // decrypts with the storage key, so the column must already hold that
                            // encrypted form. A failure on the private key also skips the public
                            // key.
                            writer.WriteAttributeString(XML_ATT_EPRIVATE_KEY, Str.Dec(dr[XML_ATT_PRIVATE_KEY].ToString()));
                            writer.WriteAttributeString(XML_ATT_PUBLIC_KEY, Str.Dec(dr[XML_ATT_PUBLIC_KEY].ToString()));
                        }
                        catch { }
                        try { writer.WriteAttributeString(XML_ATT_PRODUCTPROPERTIES, Str.Dec(dr[XML_ATT_PRODUCTPROPERTIES].ToString())); }
                        catch { }
                        try { writer.WriteAttributeString(XML_ATT_DESCRIPTION, Str.Dec(dr[XML_ATT_DESCRIPTION].ToString())); }
                        catch { }
                        try
                        {
                            writer.WriteAttributeString(XML_ATT_MOBILE_EPRIVATE_KEY, Str.Dec(dr[XML_ATT_MOBILE_PRIVATE_KEY].ToString()));
                            writer.WriteAttributeString(XML_ATT_MOBILE_PUBLIC_KEY, Str.Dec(dr[XML_ATT_MOBILE_PUBLIC_KEY].ToString()));
                        }
                        catch { }
                        try
                        {
                            // Each of the two flags is written only when it has text, so Load
                            // keeps the product's default when the column is empty.
                            string str = Str.Dec(dr[XML_ATT_AVAILABLE_TO_CUSTOMERS].ToString());
                            if (!string.IsNullOrEmpty(str)) { writer.WriteAttributeString(XML_ATT_AVAILABLE_TO_CUSTOMERS, str); }
                        }
                        catch { }
                        try
                        {
                            string str = Str.Dec(dr[XML_ATT_INCLUDE_ON_CUSTOMER_SITE].ToString());
                            if (!string.IsNullOrEmpty(str)) { writer.WriteAttributeString(XML_ATT_INCLUDE_ON_CUSTOMER_SITE, str); }
                        }
                        catch { }
                        try
                        {
                            writer.WriteAttributeString(XML_ATT_PREVIOUS_ENCRYPTIONKEYS, Str.Dec(dr[XML_ATT_PREVIOUS_ENCRYPTIONKEYS].ToString()));
                            writer.WriteAttributeString(XML_ATT_PREVIOUS_MENCRYPTIONKEYS, Str.Dec(dr[XML_ATT_PREVIOUS_MENCRYPTIONKEYS].ToString()));
                        }
                        catch { }
                        writer.WriteEndElement();
                    }
                }
                // Two closings here, for LOCALPRODUCTS and then PRODUCTS.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
                bResult = true;
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, string.Format("Failed to save the products file: {0}", filename),
                    25, ClassName + ".SaveDataSet");
                throw e;
            }
            return bResult;
        }

        /// <summary>
        /// Raises OnProductsUpdated only when a handler is attached; an exception from a handler
        /// reaches the caller, and inside Save it lands in Save's catch and is rethrown.
        /// </summary>
        public static void ProductsUpdated(string filename, string queriesFilename, string vendorID, string initiator)
        {
            if (OnProductsUpdated != null)
            { 
                OnProductsUpdated(filename, queriesFilename, vendorID, initiator);
            }
        }

        #region Product management

        /// <summary>
        /// Empties the list under the lock; returns false only if clearing throws.
        /// </summary>
        public bool Clear()
        {
            bool bResult = false;
            try
            {
                object objMutex = this.ProductsLock;
                lock (objMutex)
                {
                    if (m_Products != null)
                    {
                        m_Products.Clear();
                    }
                }
                bResult = true;
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, "Failed to clear the products.", 80, ClassName + ".Clear");
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// Adds under the product's hash key; a duplicate key or a null product is logged and
        /// returns false instead of throwing.
        /// </summary>
        public bool AddProduct(QlmProduct product)
        {
            bool bResult = false;
            try
            {
                object objMutex = this.ProductsLock;
                lock (objMutex)
                {
                    m_Products.Add(product.GetHashKey(), product);
                }
                bResult = true;
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, "Failed to add the product.", 5, ClassName + ".AddProduct");
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// Products marked Deleted are included.
        /// </summary>
        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion)
        {
            return FindProduct(productID, majorVersion, minorVersion, true);
        }

        /// <summary>
        /// Returns the first product, in key order, with the same ID, Major and Minor. Products
        /// with Status Deleted are skipped only when includeDeleted is false; DeletedUploaded and
        /// all other statuses always match. Returns null when nothing matches or the search fails.
        /// </summary>
        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                object objMutex = this.ProductsLock;
                lock (objMutex)
                {
                    foreach (QlmProduct product in m_Products.Values)
                    {
                        if (product.ID != productID) { continue; }
                        if (majorVersion != product.Major) { continue; }
                        if (minorVersion != product.Minor) { continue; }
                        if (product.Status == QlmProduct.EProductStatus.Deleted)
                        {
                            if (!includeDeleted) { continue; }
                        }
                        return product;
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, string.Format("Failed to find the product with ID {0}.", productID), 30, ClassName + ".FindProduct");
            }
            return null;
        }

        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion)
        {
            return FindProduct(productName, majorVersion, minorVersion, true);
        }

        /// <summary>
        /// Same rules as the ID search, matched on exact, case-sensitive Name instead of ID.
        /// </summary>
        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                object objMutex = this.ProductsLock;
                lock (objMutex)
                {
                    foreach (QlmProduct product in m_Products.Values)
                    {
                        if (product.Name == productName && majorVersion == product.Major)
                        {
                            if (minorVersion != product.Minor) { continue; }
                            if (product.Status == QlmProduct.EProductStatus.Deleted)
                            {
                                if (!includeDeleted) { continue; }
                            }
                            return product;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, string.Format("Failed to find the product {0}.", productName), 40, ClassName + ".FindProductByName");
            }
            return null;
        }

        /// <summary>
        /// Matches the display text "Name (Upgrade Ver Major.Minor)" ignoring case, so "editor
        /// (upgrade ver 2.1)" finds a product named Editor with Major 2 and Minor 1. Status is not
        /// checked, so deleted products match too.
        /// </summary>
        public QlmProduct FindProduct(string productText)
        {
            try
            {
                object objMutex = this.ProductsLock;
                lock (objMutex)
                {
                    foreach (QlmProduct product in m_Products.Values)
                    {
                        if (product != null)
                        {
                            string producttext = String.Format("{0} (Upgrade Ver {1}.{2})",
                                product.Name, product.Major, product.Minor);

                            if (string.Compare(productText, producttext, true) == 0)
                            {
                                return product;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, string.Format("Failed to find the product {0}.", productText), 65, ClassName + ".FindProductByText");
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive comparison; a null id matches only a product whose UniqueID is
        /// null.
        /// </summary>
        public QlmProduct FindProductByUniqueID(string id)
        {
            try
            {
                object objMutex = this.ProductsLock;
                lock (objMutex)
                {
                    foreach (QlmProduct product in m_Products.Values)
                    {
                        if (product != null)
                        {
                            if (product.UniqueID == id)
                            {
                                return product;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, string.Format("Failed to find the product with unique ID {0}.", id), 66, ClassName + ".FindProductByUniqueID");
            }
            return null;
        }

        /// <summary>
        /// Among products with this ID that have IncludeInCheckForUpdates set and a ReleaseDate on
        /// or before maintenanceRenewalDate, picks the highest Major and then the highest Minor
        /// within it. For example, eligible 2.5, 3.0 and 3.1 give 3.1: 2.5 sets major 2, 3.0 raises
        /// it to 3, and 3.1 raises the minor, while a 4.0 released after the date is ignored.
        /// Returns null when none qualifies.
        /// </summary>
        public QlmProduct FindLatestProductVersion(int productID, DateTime maintenanceRenewalDate)
        {
            QlmProduct foundProduct = null;
            try
            {
                int foundMajor = -1;
                int foundMinor = -1;
                // This loop reads the list under the lock, as the Find methods do.
                lock (objMutex)
                foreach (QlmProduct product in m_Products.Values)
                {
                    if (product.IncludeInCheckForUpdates && product.ID == productID)
                    {
                        if (product.ReleaseDate <= maintenanceRenewalDate)
                        {
                            if (product.Major > foundMajor)
                            {
                                foundMajor = product.Major;
                                foundMinor = product.Minor;
                                foundProduct = product;
                            }
                            else if (product.Major == foundMajor && product.Minor > foundMinor)
                            {
                                foundMinor = product.Minor;
                                foundProduct = product;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, string.Format("Failed to find the latest version of product {0}.", productID), 30, ClassName + ".FindLatestProductVersion");
            }
            return foundProduct;
        }

        /// <summary>
        /// Compares each entry with productToFind using == and returns true on the first hit.
        /// </summary>
        public bool ProductExists(QlmProduct productToFind)
        {
            try
            {
                foreach (QlmProduct product in m_Products.Values)
                {
                    if (productToFind == product)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, 45, ClassName + ".ProductExists");
            }
            return false;
        }

        /// <summary>
        /// Finds the entry with == and removes it by its hash key.
        /// </summary>
        public bool RemoveProduct(QlmProduct productToRemove)
        {
            bool bResult = false;
            try
            {
                lock (objMutex)
                foreach (QlmProduct product in m_Products.Values)
                {
                    if (productToRemove == product)
                    {
                        m_Products.Remove(product.GetHashKey());
                        bResult = true;

                        // Leaving right after Remove matters, because enumerating a SortedList
                        // further after changing it throws.
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(e, "Failed to remove the product.", 50, ClassName + ".RemoveProduct");
            }
            return bResult;
        }

        /// <summary>
        /// Asks a temporary QlmLicense, set up with the admin encryption key and credentials, to
        /// download a products file; its location and license key come back through strXmlUrl and
        /// strXmlKey. Any exception is logged and rethrown as QlmException, with errorMessage
        /// holding the same text.
        /// </summary>
        public bool DownloadProduct(string webServiceUrl, string adminEncryptionKey, 
            WebServiceCredentials ws, ref string errorMessage)
        {
            bool bResult = false;
            string strXmlUrl = string.Empty;
            string strXmlKey = string.Empty;
            try
            {
                QlmLicense aLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                aLicense.AdminEncryptionKey = adminEncryptionKey;
                aLicense.WebServiceCredentials = ws;
                DateTime releaseDate = DateTime.MinValue;
                aLicense.DownloadProduct(webServiceUrl, ref releaseDate, ref strXmlUrl, ref strXmlKey);

                ILicenseInfo linfo = new LicenseInfo();
                string message = string.Empty;
                // The downloaded file is loaded only when its license key validates.
                if (aLicense.GetLicenseInfo(strXmlKey, ref linfo, ref message))
                {
                    // Load replaces the current list with that file, and returns false for a path
                    // that does not exist locally, in which case this method returns false with no
                    // error message.
                    bResult = Load(strXmlUrl);
                }
                else
                {
                    // The validation message is handed back and the method returns false without
                    // throwing.
                    errorMessage = message;
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Failed to download the product: {0} ({1}, {2})", e.Message, strXmlUrl, strXmlKey);
                QlmLogger.LogError(e, errorMessage, 20, ClassName + ".DownloadProduct");
                throw new QlmException(errorMessage);
            }

            return bResult;
        }

        /// <summary>
        /// Formats one title and value pair. With a title, the HTML forms give a two-cell row with
        /// the title in bold, and plain text gives "Title: value" followed by CRLF. An empty title
        /// indents the value instead: 30 spaces in the first cell for SimplifiedHtml, 20
        /// "&amp;nbsp;" entities for Html, or one leading space for plain text. aTitle must not be
        /// null, since its Length is read first.
        /// </summary>
        private string FormatHtmlRecord(string aTitle, string aProp, DisplayFormat fmt)
        {
            if (aTitle.Length == 0)
            {
                if (fmt == DisplayFormat.SimplifiedHtml)
                {
                    // aTitle.Length is 0 in this branch, so the padding is the full 30 here and
                    // the full 20 below.
                    int padding = 30 - aTitle.Length;
                    string strPadding = string.Empty;
                    for (int i = 0; i < padding; i++)
                    {
                        strPadding += " ";
                    }
                    return string.Format("<tr><td>{0}</td><td>{1}</td></tr>", strPadding, aProp);
                }
                if (fmt == DisplayFormat.Html)
                {
                    int padding = 20 - aTitle.Length;
                    string strPadding = string.Empty;
                    for (int i = 0; i < padding; i++)
                    {
                        strPadding += "&nbsp;";
                    }
                    return string.Format("<tr><td>{0}</td><td>{1}</td></tr>", strPadding, aProp);
                }
                return string.Format("{0}{1}\r\n", " ", aProp);
            }

            if (fmt == DisplayFormat.SimplifiedHtml) { return string.Format("<tr><td><b>{0}</b></td><td>{1}</td></tr>", aTitle, aProp); }
            if (fmt == DisplayFormat.Html) { return string.Format("<tr><td><b>{0}</b></td><td>{1}</td></tr>", aTitle, aProp); }
            string strTitle = aTitle + ": ";
            return string.Format("{0}{1}\r\n", strTitle, aProp);
        }
        #endregion Product management

        #region License Management

        /// <summary>
        /// Searches all products, since a productID of -1 turns off the ID filter.
        /// </summary>
        public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID)
        {
            return GetProduct(license, licenseKey, computerID, -1);
        }

        /// <summary>
        /// Builds a fresh QlmLicense for each call, so no caller-owned license is changed.
        /// </summary>
        public QlmProduct GetProduct(string licenseKey, string computerID, int productID)
        {
            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            return GetProduct(license, licenseKey, computerID, productID);
        }

        /// <summary>
        /// Returns the first product, in key order, whose keys validate licenseKey for computerID.
        /// The license is redefined with each product and tried with its current key pair, then
        /// with each pair in PreviousEncryptionKeys. The license is left holding the last product
        /// and key pair tried. An exception for one product is logged and the search moves on; null
        /// or empty input returns null at once.
        /// </summary>
        public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID, int productID)
        {
            int nStatus;

            if (m_Products == null || license == null || m_Products.Values == null || 
                    string.IsNullOrEmpty(licenseKey))
            { return null; }

            foreach (QlmProduct product in m_Products.Values)
            {
                try
                {
                    if (product == null ||
                        (productID != -1 && product.ID != productID)) { continue; }

                    license.DefineProduct(product.ID, product.Name, product.Major,
                        product.Minor, product.EncryptionKey, product.GUID);
                    license.PublicKey = product.PublicKey;
                    license.PrivateKey = product.PrivateKey;
                    // The result is read back through GetStatus; any status with the Demo,
                    // Expired, NeedsActivation or Permanent bit counts as a match, so an expired
                    // key still identifies its product.
                    license.ValidateLicenseEx(licenseKey, computerID);
                    nStatus = (int)license.GetStatus();
                    if ((nStatus & (int)ELicenseStatus.EKeyDemo) != 0 ||
                        (nStatus & (int)ELicenseStatus.EKeyExpired) != 0 ||
                        (nStatus & (int)ELicenseStatus.EKeyNeedsActivation) != 0 ||
                        (nStatus & (int)ELicenseStatus.EKeyPermanent) != 0)
                    {
                        product.GetGlobalFeatures(license);
                        return product;
                    }

                    // Each older pair replaces the license's keys in turn, and the first that
                    // validates wins.
                    foreach (QlmKeyPair keyPair in product.PreviousEncryptionKeys)
                    {
                        license.PublicKey = keyPair.PublicKey;
                        license.PrivateKey = keyPair.PrivateKey;
                        license.ValidateLicenseEx(licenseKey, computerID);
                        nStatus = (int)license.GetStatus();
                        if ((nStatus & (int)ELicenseStatus.EKeyDemo) != 0 ||
                            (nStatus & (int)ELicenseStatus.EKeyExpired) != 0 ||
                            (nStatus & (int)ELicenseStatus.EKeyNeedsActivation) != 0 ||
                            (nStatus & (int)ELicenseStatus.EKeyPermanent) != 0)
                        {
                            // Set only on a match with an older pair; a match on the current keys
                            // leaves ValidatedKeyPair as it was.
                            product.ValidatedKeyPair = new QlmKeyPair(keyPair.PublicKey, keyPair.PrivateKey, DateTime.MinValue);
                            product.GetGlobalFeatures(license);
                            return product;
                        }
                    }
                }
                catch (Exception e)
                {
                    QlmLogger.LogError(e, 120, ClassName + ".GetProduct");
                }
            }
            return null;
        }

        /// <summary>
        /// Builds seven records in fixed order from the caller's values alone, with no license
        /// validation; returns false only if formatting throws.
        /// </summary>
        public bool GetLicenseDetailsWithoutValidation(string activationKey, string computerID,
            int numLicenses, int availableLicenses, 
            int floatingSeats, DisplayFormat displayFormat,
            int productID, int majorVersion, int minorVersion, bool masterRecordView,
            DateTime subscriptionExpiryDate, bool displayAnalyticsData, ELicenseModel licenseModel,
            out string licenseResults)
        {
            bool bResult = false;
            licenseResults = string.Empty;

            try
            {
                licenseResults += FormatHtmlRecord("Activation Key", activationKey, displayFormat);
                licenseResults += FormatHtmlRecord("Computer ID", computerID,
                        displayFormat);
                licenseResults += FormatHtmlRecord("Number of Licenses", numLicenses.ToString(),
                            displayFormat);
                licenseResults += FormatHtmlRecord("Available Licenses", availableLicenses.ToString(),
                            displayFormat);
                licenseResults += FormatHtmlRecord("Floating Seats", floatingSeats.ToString(),
                        displayFormat);
                licenseResults += FormatHtmlRecord("Subscription Expiry Date", subscriptionExpiryDate.ToString(),
                            displayFormat);
                licenseResults += FormatHtmlRecord("License Model", licenseModel.ToString(),
                displayFormat);

                bResult = true;
            }
            catch {}
            return bResult;
        }

        /// <summary>
        /// Builds the text for one license key: optional analytics records in analyticsResults,
        /// then product, seat, reference, expiry, model and feature records in licenseResults.
        /// license.ReadOnly is forced on while this runs. Returns true only when GetProduct finds a
        /// product and GetLicenseInfoString succeeds; every exception is swallowed and gives false.
        /// </summary>
        public bool GetLicenseDetails(QlmLicense license, string licenseKey, string activationKey, 
            string computerID, int numLicenses, int availableLicenses,
            int floatingSeats, DisplayFormat displayFormat,
            int productID, int majorVersion, int minorVersion, bool masterRecordView,
            DateTime subscriptionExpiryDate, bool displayAnalyticsData, ELicenseModel licenseModel,
            out string licenseResults, out string analyticsResults)
        {
            bool bResult = false;
            licenseResults = string.Empty;
            analyticsResults = string.Empty;
            ELicenseStatus retStatus = default(ELicenseStatus);
            string declickey = null;
            string strDate = null;

            // Saved before the try so the finally block can put it back on every path.
            bool bReadOnly = license.ReadOnly;
            try
            {
                license.ReadOnly = true;

                QlmAnalytics analytics = new QlmAnalytics(license);
                AnalyticsInfo analyticsInfo = null;
                // Analytics are fetched only when requested and when both the computer ID and the
                // activation key are given.
                if (displayAnalyticsData && !string.IsNullOrEmpty(computerID) && !string.IsNullOrEmpty(activationKey))
                {
                    analytics.GetInstallDetails(activationKey, computerID,
                                      ref analyticsInfo,
                                      ref declickey);
                    if (analyticsInfo != null)
                    {
                        // The location and last-access records appear only when a country code
                        // came back.
                        if (!string.IsNullOrEmpty(analyticsInfo.CountryCode))
                        {
                            analyticsResults += FormatHtmlRecord("Country",
                                analyticsInfo.Country, displayFormat);
                            analyticsResults += FormatHtmlRecord("State",
                                analyticsInfo.State, displayFormat);
                            analyticsResults += FormatHtmlRecord("City",
                                analyticsInfo.City, displayFormat);
                            strDate = string.Empty;
                            if (analyticsInfo.LastAccessedDate != DateTime.MinValue)
                            {
                                DateTime ld = analyticsInfo.LastAccessedDate;
                                ld = ld.ToLocalTime();
                                // The stored time is converted to local time and shown in the
                                // current culture's short date pattern ("d"); a MinValue date
                                // shows as empty.
                                strDate = ld.ToString("d");
                            }
                            analyticsResults += FormatHtmlRecord("Last Accessed",
                                strDate, displayFormat);
                        }
                        if (analyticsInfo.LicenseInfo != null)
                        {
                            // Counts from the analytics record replace the caller's values when it
                            // carries an activation key, and the replaced values feed the records
                            // below.
                            if (!string.IsNullOrEmpty(analyticsInfo.LicenseInfo.ActivationKey))
                            {
                                numLicenses = analyticsInfo.LicenseInfo.NumLicenses;
                                availableLicenses = analyticsInfo.LicenseInfo.AvailableLicenses;
                                floatingSeats = analyticsInfo.LicenseInfo.FloatingSeats;
                                subscriptionExpiryDate = analyticsInfo.LicenseInfo.SubscriptionExpiryDate;
                            }
                        }
                    }
                }

                license.QlmInfo = new QlmInfo();
                // Passes the caller's productID, so -1 searches all products.
                QlmProduct product = GetProduct(license, licenseKey, computerID, productID);
                if (product != null)
                {
                    if (product.GetLicenseInfoString(license, licenseKey,
                        computerID, ref licenseResults, ref retStatus))
                    {
                        // Assigning with = restarts licenseResults with the product line, so the
                        // text GetLicenseInfoString wrote into it is replaced; its return value
                        // still decides whether any records are built.
                        licenseResults = FormatHtmlRecord(Properties.Resources.Product, 
                            String.Format("{0} {1}.{2}", product.Name,
                            product.Major, product.Minor), displayFormat);
                        if (masterRecordView)
                        {
                            licenseResults += FormatHtmlRecord(Properties.Resources.Activations,
                                    license.NumberOfLicenses.ToString(),
                                    displayFormat);
                            // The total is shown only when the caller gave a count (not -1) that
                            // differs from the license's own, for example 10 passed against 8
                            // activations.
                            if (numLicenses != -1 && numLicenses != license.NumberOfLicenses)
                            {
                                licenseResults += FormatHtmlRecord(Properties.Resources.NumberOfLicenses,
                                    numLicenses.ToString(), displayFormat);
                            }
                            licenseResults += FormatHtmlRecord(Properties.Resources.AvailableLicenses,
                                availableLicenses.ToString(), displayFormat);
                            // Floating seats are listed only when there are more than 1.
                            if (floatingSeats > 1)
                            {
                                licenseResults += FormatHtmlRecord(Properties.Resources.FloatingSeats,
                                    floatingSeats.ToString(), displayFormat);
                            }
                        }
                        else if (!license.IsMasterRecordView(license.MasterRecordViewOptions) && license.NumberOfLicenses > 1)
                        {
                            // Outside master-record view, the license's own count is listed as
                            // floating seats when it is above 1 and the license options do not ask
                            // for master-record view.
                            licenseResults += FormatHtmlRecord(Properties.Resources.FloatingSeats,
                                    license.NumberOfLicenses.ToString(),
                                    displayFormat);
                        }

                        // Writes "Unknown" into the license itself, not only into the text.
                        if (license.AppReference.Length == 0)
                        {
                            license.AppReference = "Unknown";
                        }
                        licenseResults += FormatHtmlRecord(Properties.Resources.AppReference,
                                license.AppReference, displayFormat);
                        if (license.HasSubscription)
                        {
                            if (license.MaxLicensesAvailable > 0)
                            {
                                licenseResults += FormatHtmlRecord(Properties.Resources.MaxLicenses,
                                        license.MaxLicensesAvailable.ToString(), displayFormat);
                            }
                            DateTime subExpDate = license.SubscriptionExpiryDate;
                            // Expiry lines appear only when the license date is below
                            // DateUtils.MaxDate. If the caller's date is also below it and
                            // differs, both dates are listed separately; otherwise only the
                            // license date is listed, as the expiry date.
                            if (subExpDate < DateUtils.MaxDate)
                            {
                                if (subscriptionExpiryDate < DateUtils.MaxDate && subExpDate != subscriptionExpiryDate)
                                {
                                    licenseResults += FormatHtmlRecord(Properties.Resources.LicenseExpiryDate,
                                        subExpDate.ToLongDateString(), displayFormat);
                                    licenseResults += FormatHtmlRecord(Properties.Resources.SubscriptionExpiryDate,
                                        subscriptionExpiryDate.ToLongDateString(), displayFormat);
                                }
                                else
                                {
                                    licenseResults += FormatHtmlRecord(Properties.Resources.ExpiryDate,
                                        subExpDate.ToLongDateString(), displayFormat);
                                }
                            }
                        }
                        // ELicenseModel.None adds no model record.
                        if (licenseModel != ELicenseModel.None)
                        {
                            licenseResults += FormatHtmlRecord(Properties.Resources.LicenseModel,
                                licenseModel.ToString(), displayFormat);
                        }

                        // Product feature details

                        bool bFeatureFound = true;
                        // Walks the four feature sets 0 to 3: each set's value from the license is
                        // copied into the product before GetFeatures reads it, and the Features
                        // heading is written once, before the first non-empty set.
                        for (int ft = 0; ft < 4; ft++)
                        {
                            int aValue = license.GetFeatureValue(ft);
                            product.SetFeatureValue(ft, aValue);
                            QlmFeatureInfo[] fiArray = product.GetFeatures(ft);
                            if (fiArray.Length != 0) {
                                if (bFeatureFound == true)
                                {
                                    licenseResults += FormatHtmlRecord(Properties.Resources.Features, string.Empty,
                                    displayFormat);
                                    bFeatureFound = false;
                                }

                                foreach (QlmFeatureInfo fipp in fiArray)
                                {
                                    if (ft == 0)
                                    {
                                        // An empty title makes FormatHtmlRecord indent the line;
                                        // set 1 with feature Id 4 named Export gives "1.4 -
                                        // Export".
                                        licenseResults += FormatHtmlRecord("",
                                            string.Concat(ft.ToString(), ".", fipp.Id.ToString("0"), " - ", fipp.Name), displayFormat);
                                    }
                                    else
                                    {
                                        licenseResults += FormatHtmlRecord("",
                                            string.Concat(ft.ToString(), ".", fipp.Id.ToString("0"), " - ", fipp.Name), displayFormat);
                                    }
                                }
                            }
                        }

                        bResult = true;
                    }
                }
            }
            catch { }
            finally
            {
                // Puts back the caller's ReadOnly value, including after the swallowed exceptions.
                license.ReadOnly = bReadOnly;
            }
            return bResult;
        }

        /// <summary>
        /// Trims pmgr in place down to products that are new or newer than here and returns that
        /// same object. For each local product, a match in pmgr by ID, Major and Minor, deleted
        /// ones included, is removed when its ModifiedDate is not later than the local one. A pmgr
        /// copy modified at the same time as the local copy or earlier is dropped, one modified
        /// later stays, and products found only in pmgr are kept.
        /// </summary>
        public QlmProductMgr GetModifiedProducts(QlmProductMgr pmgr)
        {
            // Returns null, not pmgr, when this manager has no list.
            if (m_Products == null || m_Products.Values == null) { return null; }

            foreach (QlmProduct aproduct in m_Products.Values)
            {
                try
                {
                    QlmProduct product = pmgr.FindProduct(aproduct.ID, aproduct.Major, aproduct.Minor);
                    if (product != null)
                    {
                        if (product.ModifiedDate <= aproduct.ModifiedDate)
                        {
                            // Removal changes pmgr's list, not the one being enumerated here, so
                            // the loop can go on.
                            pmgr.RemoveProduct(product);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on one product is logged as an event and the loop goes on to the
                    // next.
                    QlmLogger.LogEvent(IsApp.m_evtLog,
                        string.Format("Failed to check the product for changes: {0}", e.Message), 150, ClassName + ".GetModifiedProducts");
                }
            }
            return pmgr;
        }
        #endregion License Management
    }
}
