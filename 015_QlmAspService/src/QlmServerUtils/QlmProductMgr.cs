/*
 * Keeps an in-memory list of products in a SortedList keyed by each product's ProductKey and
 * guarded by ProductsLock, and moves that list between an XML products file, serialized DataSet
 * strings and a license web service. Load parses the file, fills in missing GUIDs and key pairs
 * through GetProductKeys, and rewrites the file through Save when it repaired something and
 * upgradeIfNeeded is set. Save writes the list back with private keys encrypted under the key from
 * modAPI.GetKeySource, which is the key Load decrypts with. The FindProduct overloads scan the
 * list, and GetProduct finds a license key's product by validating the key against each product's
 * key pairs. GetLicenseDetails turns the matched product and license into display rows built by
 * GetPropertyTableData. Generated key pairs are cached in static fields, so every instance in the
 * process hands out the same ones.
 */
namespace QlmServerUtils
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Instances are independent apart from the static key caches and the static OnProductsUpdated
    /// event. Callers that enumerate Products directly should hold ProductsLock, the way Load, Save
    /// and the lookups here do.
    /// </summary>
    public class QlmProductMgr
    {
        private const string MODULE_NAME = "QlmProductMgr";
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
        public const string XML_ATT_EPRIVATE_KEY = "EPrivateKey";
        public const string XML_ATT_PUBLIC_KEY = "PublicKey";
        public const string XML_ATT_MOBILE_PRIVATE_KEY = "MobilePrivateKey";
        public const string XML_ATT_MOBILE_EPRIVATE_KEY = "MobileEPrivateKey";
        public const string XML_ATT_MOBILE_PUBLIC_KEY = "MobilePublicKey";
        public const string XML_ATT_AVAILABLE_TO_CUSTOMERS = "IncludeInCheckForUpdates";
        public const string XML_ATT_INCLUDE_ON_CUSTOMER_SITE = "IncludeOnCustomerSite";
        public const string XML_ATT_PREVIOUS_ENCRYPTIONKEYS = "PreviousEncryptionKeys";
        public const string XML_ATT_PREVIOUS_MENCRYPTIONKEYS = "PreviousMEncryptionKeys";
        public const string XML_ATT_UNIQUE_ID = "UniqueID";
        public const string XML_ATT_STATUS = "Status";
        public const string XML_ATT_UPLOADED_DATE = "UploadedDate";
        /// <summary>
        /// Process-wide cache of the RSA pair that GetProductKeys gives to every product loaded
        /// without Secondary keys. It is created on the first need and then reused, so all such
        /// products share one pair.
        /// </summary>
        private static string m_PrivateKey = string.Empty;
        private static string m_PublicKey = string.Empty;
        /// <summary>
        /// Process-wide cache of the Primary pair built by modAPI.CreateEncryptionKeys. The same
        /// sharing rule applies as for the RSA cache above.
        /// </summary>
        private static string m_EPrivateKey = string.Empty;
        private static string m_EPublicKey = string.Empty;
        /// <summary>
        /// Read from the settings node during Load as an unsigned number and cast to the enum.
        /// </summary>
        private QlmProduct.EProductStatus m_DataSetProductStatus;
        /// <summary>
        /// Load replaces this with the products node's version attribute. It keeps this resource
        /// default until a file has been loaded.
        /// </summary>
        private string m_ProductVersion = ResourceStrings.GetMessage(54603);
        /// <summary>
        /// Empty means SqlDateValueFormat falls back to the format built from modAPI's default date
        /// format.
        /// </summary>
        private string m_SqlDateValueFormat = string.Empty;
        private string m_filename = string.Empty;
        /// <summary>
        /// Set by Load from the settings node. The private ProductExists overload compares release
        /// dates against it, and it starts at MinValue.
        /// </summary>
        private DateTime m_FileModifiedDateUTC = DateTime.MinValue;
        /// <summary>
        /// SortedList.Add throws on a duplicate key, which is how AddProduct, Load and
        /// LoadFromDataSet detect duplicates. Enumeration runs in key order, which decides the
        /// first match the linear lookups return.
        /// </summary>
        private SortedList<string, QlmProduct> m_Products = new SortedList<string, QlmProduct>();
        /// <summary>
        /// Public so callers can hold the same lock while reading Products. Every method here that
        /// adds, removes or clears entries takes it.
        /// </summary>
        public readonly object ProductsLock = new object();

        public QlmProductMgr() { }

        /// <summary>
        /// Copies another manager's list through QlmProduct.Clone while holding the source's lock,
        /// so the source cannot change during the copy. The copy uses the source's keys but gets
        /// its own lock, and keeps its own default file name and version.
        /// </summary>
        public QlmProductMgr(QlmProductMgr productMgr, bool deselectFeatures)
        {
            lock ((productMgr.ProductsLock))
            {
                foreach (QlmProduct p in productMgr.Products.Values)
                {
                    QlmProduct product = p.Clone(deselectFeatures);
                    this.m_Products.Add(p.ProductKey, product);
                }
            }
        }

        /// <summary>
        /// True only when the list holds exactly four products and those are the four with the
        /// resource-named keys. Three or five products give false without any key check, and an
        /// exception also gives false.
        /// </summary>
        public bool DefaultProducts
        {
            get
            {
                bool flag = false;
                try
                {
                    if (this.Products.Count == 4)
                    {
                        flag = this.Products.ContainsKey(ResourceStrings.GetMessage(54614))
                            && this.Products.ContainsKey(ResourceStrings.GetMessage(53702))
                            && this.Products.ContainsKey(ResourceStrings.GetMessage(53973))
                            && this.Products.ContainsKey(ResourceStrings.GetMessage(53998));
                    }
                }
                catch (Exception)
                {
                }
                return flag;
            }
        }

        public string SqlDateValueFormat
        {
            get
            {
                // An unset or empty format falls back to the default date format, so the getter
                // never returns empty even after setting an empty value.
                if (string.IsNullOrEmpty(this.m_SqlDateValueFormat))
                {
                    return modAPI.GetDateFormatString(modAPI.GetDefaultDateFormat());
                }
                return this.m_SqlDateValueFormat;
            }
            set { this.m_SqlDateValueFormat = value; }
        }

        public SortedList<string, QlmProduct> Products { get { return this.m_Products; } }

        public string ProductVersion { get { return this.m_ProductVersion; } }

        public string Filename
        {
            get { return this.m_filename; }
            set { this.m_filename = value; }
        }

        /// <summary>
        /// Static, so subscribers hear updates raised on behalf of any manager. It is raised only
        /// through ProductsUpdated.
        /// </summary>
        public static event ProductsUpdatedEventHandler OnProductsUpdated;

        /// <summary>
        /// Acts only when the document has the node at the resource path. It then checks product ID
        /// 1 version 1.0, including a deleted one. If that product's name, GUID and encryption key
        /// all equal their resource values, its key pair is replaced. The private key is decrypted
        /// with the same key-source key that Save encrypts with, and bDocumentChanged marks the
        /// document for rewriting, the signal Load uses.
        /// </summary>
        private void AddUsersToProducts(XmlDocument doc, ref bool bDocumentChanged)
        {
            XmlNode usersNode = doc.SelectSingleNode(ResourceStrings.GetMessage(54021));
            if (usersNode != null)
            {
                QlmProduct product = this.FindProduct(1, 1, 0);
                if ((product != null)
                    && (string.Compare(product.ProductName, ResourceStrings.GetMessage(55489), false) == 0)
                    && (product.ProductGuid == ResourceStrings.GetMessage(55696))
                    && (product.EncryptionKey == ResourceStrings.GetMessage(55815)))
                {
                    product.PublicKey = ResourceStrings.GetMessage(55852);
                    product.PrivateKey = modAPI.UnencryptString(ResourceStrings.GetMessage(55869), modAPI.GetEncryptionKey(modAPI.GetKeySource()));
                    bDocumentChanged = true;
                }
            }
        }

        /// <summary>
        /// Reads one product's key pair, preferring the encrypted attribute, then the legacy one,
        /// and generates a pair when either half is missing. bDocumentChanged is set whenever the
        /// stored form differs from what Save would write. Both outputs start empty, so after a
        /// logged exception they hold whatever was assigned before it.
        /// </summary>
        private void GetProductKeys(XmlNode productNode, string legacyAttribute, string privateKeyAttribute, string publicKeyAttribute, ValueSource source, out string privateKey, out string publicKey, ref bool bDocumentChanged)
        {
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                privateKey = modBase.GetXmlAttributeValue(productNode, privateKeyAttribute, "");
                // When the encrypted value is empty, the legacy attribute is read as stored, with
                // no decryption. The file is flagged so Save later writes the key encrypted under
                // the new name.
                if (string.IsNullOrEmpty(privateKey))
                {
                    privateKey = modBase.GetXmlAttributeValue(productNode, legacyAttribute, "");
                    if (!string.IsNullOrEmpty(privateKey))
                    {
                        bDocumentChanged = true;
                    }
                }
                else
                {
                    modAPI.LogTrace(ResourceStrings.GetMessage(55972), 85, ResourceStrings.GetMessage(56006));
                    privateKey = modAPI.UnencryptString(privateKey, modAPI.GetEncryptionKey(modAPI.GetKeySource()));
                    modAPI.LogTrace(ResourceStrings.GetMessage(50337), 90, ResourceStrings.GetMessage(56006));
                    // A decrypted key of 13 or 14 characters is cut to its first 12 and the file
                    // is flagged. A key of 12 or fewer, or of 15 or more, is kept as decrypted.
                    // For example, a 14-character result keeps characters 0 to 11.
                    if ((privateKey.Length > 12) && (privateKey.Length <= 14))
                    {
                        privateKey = privateKey.Substring(0, 12);
                        bDocumentChanged = true;
                    }
                }
                publicKey = modBase.GetXmlAttributeValue(productNode, publicKeyAttribute, "");
                // With both halves present there is nothing to repair. If either half is missing,
                // both are replaced, so a decrypted private key is discarded when its public key
                // is absent.
                if (!string.IsNullOrEmpty(privateKey) && !string.IsNullOrEmpty(publicKey))
                {
                    return;
                }
                bDocumentChanged = true;
                modAPI.LogTrace(string.Format(ResourceStrings.GetMessage(50374)), 95, ResourceStrings.GetMessage(56006));
                // Load asks for Primary when filling the main PublicKey and PrivateKey, and for
                // Secondary when filling the mobile keys.
                if (source == ValueSource.Primary)
                {
                    // A pair is generated only on the first call in the process that needs one.
                    // Later products without keys receive the same cached strings.
                    if (string.IsNullOrEmpty(m_EPrivateKey))
                    {
                        modAPI.LogTrace(string.Format(ResourceStrings.GetMessage(50423)), 100, ResourceStrings.GetMessage(56006));
                        modAPI.CreateEncryptionKeys(modAPI.GetKeyLength(5), ref m_EPrivateKey, ref m_EPublicKey);
                        modAPI.LogTrace(string.Format(ResourceStrings.GetMessage(50448)), 105, ResourceStrings.GetMessage(56006));
                    }
                    privateKey = m_EPrivateKey;
                    publicKey = m_EPublicKey;
                    return;
                }
                if (string.IsNullOrEmpty(m_PrivateKey))
                {
                    modAPI.LogTrace(string.Format(ResourceStrings.GetMessage(50423)), 110, ResourceStrings.GetMessage(56006));
                    // ToXmlString(true) includes the private RSA parameters and ToXmlString(false)
                    // only the public ones, so the two strings form a matching 1024-bit pair.
                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
                    m_PrivateKey = rsa.ToXmlString(true);
                    m_PublicKey = rsa.ToXmlString(false);
                    modAPI.LogTrace(string.Format(ResourceStrings.GetMessage(50448)), 115, ResourceStrings.GetMessage(56006));
                }
                privateKey = m_PrivateKey;
                publicKey = m_PublicKey;
            }
            catch (Exception exception)
            {
                // After a failure the file stays flagged only if a step before the exception had
                // flagged it.
                modAPI.LogException(exception, ResourceStrings.GetMessage(50511), 60, ResourceStrings.GetMessage(56006));
            }
        }

        /// <summary>
        /// Appends one product per row of the first table and does not clear the list first. Most
        /// optional columns are read in their own try, so a missing or unconvertible cell keeps the
        /// default. The name, the constructor's text columns, LatestVersion, LatestVersionURL and
        /// VendorProductID are unguarded, so a missing one throws. Any exception, including a
        /// duplicate ProductKey from Add, is logged and rethrown, and rows added before it remain
        /// in the list.
        /// </summary>
        public bool LoadFromDataSet(string dataSet)
        {
            bool bValue = false;
            try
            {
                DataSet augDataSet = DataSetHelper.CreateFromDataSetString(dataSet);
                // A null DataSet or one with no tables is not an error: nothing is added and the
                // result is true.
                if ((augDataSet != null) && (augDataSet.Tables.Count > 0))
                {
                    foreach (DataRow dataRow in augDataSet.Tables[0].Rows)
                    {
                        // Defaults used when a cell is missing, DBNull or of another type are
                        // MinValue dates, ID -1 and version 1.1. Unlike Load, a product with ID -1
                        // is still added, and the default minor here is 1 rather than 0.
                        DateTime releaseDate = DateTime.MinValue;
                        try
                        {
                            // The direct cast needs a boxed DateTime, so a DBNull or text cell
                            // throws and keeps MinValue.
                            releaseDate = (DateTime)dataRow[ResourceStrings.GetMessage(50725)];
                        }
                        catch
                        {
                        }
                        DateTime uploadedDate = DateTime.MinValue;
                        try
                        {
                            uploadedDate = (DateTime)dataRow[ResourceStrings.GetMessage(50753)];
                        }
                        catch
                        {
                        }
                        int productID = -1;
                        try
                        {
                            // Convert.ToString turns DBNull into an empty string, which int.Parse
                            // rejects, so a null cell keeps the default.
                            productID = int.Parse(Convert.ToString(dataRow[ResourceStrings.GetMessage(50782)]).Trim());
                        }
                        catch
                        {
                        }
                        int majorVersion = 1;
                        try
                        {
                            majorVersion = int.Parse(Convert.ToString(dataRow[ResourceStrings.GetMessage(50796)]).Trim());
                        }
                        catch
                        {
                        }
                        int minorVersion = 1;
                        try
                        {
                            minorVersion = int.Parse(Convert.ToString(dataRow[ResourceStrings.GetMessage(49727)]).Trim());
                        }
                        catch
                        {
                        }
                        string productGuid = string.Empty;
                        try
                        {
                            productGuid = Convert.ToString(dataRow[ResourceStrings.GetMessage(49717)]).Trim();
                        }
                        catch
                        {
                        }
                        QlmProduct product = new QlmProduct(Convert.ToString(dataRow[ResourceStrings.GetMessage(49742)]), productID, majorVersion, minorVersion,
                            Convert.ToString(dataRow[ResourceStrings.GetMessage(49754)]).Trim(),
                            Convert.ToString(dataRow[ResourceStrings.GetMessage(52247)]).Trim(),
                            Convert.ToString(dataRow[ResourceStrings.GetMessage(52256)]).Trim(),
                            releaseDate, uploadedDate, productGuid);
                        product.LatestVersion = Convert.ToString(dataRow[ResourceStrings.GetMessage(62264)]).Trim();
                        product.LatestVersionURL = Convert.ToString(dataRow[ResourceStrings.GetMessage(51790)]).Trim();
                        product.VendorProductID = Convert.ToString(dataRow[ResourceStrings.GetMessage(51815)]).Trim();
                        // Replaces one resource-defined text with another in the vendor product
                        // ID; VendorID below gets the same substitution.
                        product.VendorProductID = product.VendorProductID.Replace(ResourceStrings.GetMessage(64087), ResourceStrings.GetMessage(64103));
                        try
                        {
                            product.VendorID = Convert.ToString(dataRow[ResourceStrings.GetMessage(57655)]).Trim();
                            product.VendorID = product.VendorID.Replace(ResourceStrings.GetMessage(64087), ResourceStrings.GetMessage(64103));
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Enum.Parse accepts a member name or a number. Text it rejects leaves
                            // the product's default model.
                            product.LicenseModel = (QlmLicenseLib.ELicenseModel)Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), Convert.ToString(dataRow[ResourceStrings.GetMessage(57708)]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Keys are taken as stored in the DataSet, with no decryption, unlike
                            // the file path in Load. If the public-key column is missing, the
                            // private key is not read either.
                            product.PublicKey = Convert.ToString(dataRow[ResourceStrings.GetMessage(57742)]).Trim();
                            product.PrivateKey = Convert.ToString(dataRow[ResourceStrings.GetMessage(57867)]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.UnitPrice = Convert.ToString(dataRow[ResourceStrings.GetMessage(57871)]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.LicenseCounter = Convert.ToString(dataRow[ResourceStrings.GetMessage(57893)]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.MobilePublicKey = Convert.ToString(dataRow[ResourceStrings.GetMessage(57909)]).Trim();
                            product.MobilePrivateKey = Convert.ToString(dataRow[ResourceStrings.GetMessage(57942)]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Convert.ToBoolean accepts a boolean, a number (nonzero is true) or
                            // the text True or False. DBNull throws and leaves the product's
                            // default.
                            product.AvailableToCustomers = Convert.ToBoolean(dataRow[ResourceStrings.GetMessage(57963)]);
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.AvailableOnCustomerWebSite = Convert.ToBoolean(dataRow[ResourceStrings.GetMessage(58001)]);
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Overwrites the trimmed GUID passed to the constructor with the
                            // cell's untrimmed text.
                            product.ProductGuid = Convert.ToString(dataRow[ResourceStrings.GetMessage(49717)]);
                        }
                        catch
                        {
                        }
                        // Only the insertion is locked, because parsing the row touches no shared
                        // state.
                        lock ((this.ProductsLock))
                        {
                            this.m_Products.Add(product.ProductKey, product);
                        }
                    }
                }
                bValue = true;
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(58054)), 25, ResourceStrings.GetMessage(58110));
                throw;
            }
            return bValue;
        }

        /// <summary>
        /// Returns an empty string when the attribute is absent, and also when anything throws,
        /// such as a node without attributes.
        /// </summary>
        private string XmlGetAttributeValue(XmlNode node, string attributeName)
        {
            string xMLValue = string.Empty;
            try
            {
                XmlAttribute xmlAttribute = node.Attributes[attributeName];
                if (xmlAttribute != null)
                {
                    xMLValue = Convert.ToString(xmlAttribute.Value);
                }
            }
            catch
            {
            }
            return xMLValue;
        }

        /// <summary>
        /// True only for a Deleted product released before the settings date from the last Load.
        /// While that date still holds its initial MinValue, the result is false for every product.
        /// </summary>
        private bool ProductExists(DateTime productReleaseDate, QlmProduct.EProductStatus productStatus)
        {
            return ((productStatus == QlmProduct.EProductStatus.Deleted) && (this.m_FileModifiedDateUTC > productReleaseDate));
        }

        /// <summary>
        /// Reads only the products node's version attribute and leaves the list untouched. A
        /// missing file gives 1.0. A file that fails to load, or that lacks the node, leaves the
        /// text empty and also gives 1.0. A node without the attribute gives the resource default.
        /// </summary>
        public Version GetProductFileVersion(string filename)
        {
            Version version = new Version(1, 0);
            string text = string.Empty;
            try
            {
                filename = filename.Trim();
                if (!File.Exists(filename))
                {
                    return version;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                XmlNode productsNode = doc.SelectSingleNode(ResourceStrings.GetMessage(38004));
                if (productsNode != null)
                {
                    try
                    {
                        XmlAttribute xmlAttribute = productsNode.Attributes[ResourceStrings.GetMessage(38048)];
                        if (xmlAttribute != null)
                        {
                            text = Convert.ToString(xmlAttribute.Value);
                        }
                        else
                        {
                            text = ResourceStrings.GetMessage(38069);
                        }
                    }
                    catch
                    {
                        text = ResourceStrings.GetMessage(38069);
                    }
                }
            }
            catch
            {
            }
            if (!string.IsNullOrEmpty(text))
            {
                // Parsing happens outside the try, so text that System.Version rejects, such as a
                // single component like "5", throws to the caller.
                version = new Version(text);
            }
            return version;
        }

        /// <summary>
        /// Upgrades by default, which can rewrite the file on disk.
        /// </summary>
        public bool Load(string filename) { return this.Load(filename, true); }

        /// <summary>
        /// Returns true only when the whole file was read, and m_filename changes only then. A
        /// failure after the list is cleared leaves just the products parsed so far.
        /// </summary>
        public bool Load(string filename, bool upgradeIfNeeded)
        {
            bool bValue = false;
            try
            {
                filename = filename.Trim();
                if (!File.Exists(filename))
                {
                    return false;
                }
                // Local last-write time. When upgrading, it becomes the uploaded date of products
                // that have none.
                DateTime fileModifiedDate = File.GetLastWriteTime(filename);
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                // The list is cleared before parsing, so a later failure leaves a partial list
                // rather than the previous one.
                lock ((this.ProductsLock)) this.m_Products.Clear();
                bool documentChanged = false;
                XmlNode productsNode = doc.SelectSingleNode(ResourceStrings.GetMessage(38183));
                if (productsNode != null)
                {
                    try
                    {
                        XmlAttribute xmlAttribute = productsNode.Attributes[ResourceStrings.GetMessage(38838)];
                        if (xmlAttribute != null)
                        {
                            this.m_ProductVersion = Convert.ToString(xmlAttribute.Value);
                        }
                        else
                        {
                            this.m_ProductVersion = ResourceStrings.GetMessage(38895);
                        }
                    }
                    catch
                    {
                        this.m_ProductVersion = ResourceStrings.GetMessage(38895);
                    }
                }
                XmlNode settingsNode = doc.SelectSingleNode(ResourceStrings.GetMessage(36916));
                // When the attribute is absent, the helper's default of 0 becomes the status
                // value.
                this.m_DataSetProductStatus = (QlmProduct.EProductStatus)(int)modBase.GetXmlAttributeUInt(settingsNode, ResourceStrings.GetMessage(36999), 0u);
                this.m_FileModifiedDateUTC = modBase.GetXmlAttributeDateTime(settingsNode, ResourceStrings.GetMessage(36934), ResourceStrings.GetMessage(36979));
                foreach (XmlNode productNode in doc.SelectNodes(ResourceStrings.GetMessage(37022)))
                {
                    QlmProduct.EProductStatus pStatus = QlmProduct.EProductStatus.Valid;
                    // A product without a status attribute is treated as Valid.
                    string statusText = modBase.GetXmlAttributeValue(productNode, ResourceStrings.GetMessage(36999), "");
                    if (!string.IsNullOrEmpty(statusText))
                    {
                        // Enum.Parse accepts a member name or a number. Unknown text throws past
                        // the per-field guards and ends the whole load with false.
                        pStatus = (QlmProduct.EProductStatus)Enum.Parse(typeof(QlmProduct.EProductStatus), statusText);
                    }
                    DateTime uploadedDate = DateTime.MinValue;
                    string uploadedText = modBase.GetXmlAttributeValue(productNode, ResourceStrings.GetMessage(37048), string.Empty);
                    // An attribute that is present but unparsable leaves MinValue. Only a missing
                    // attribute takes the file time, and only when upgrading.
                    if (uploadedText.Length > 0)
                    {
                        try
                        {
                            uploadedDate = modAPI.ParseDateTime(uploadedText, ResourceStrings.GetMessage(36979));
                        }
                        catch
                        {
                        }
                    }
                    else if (upgradeIfNeeded)
                    {
                        uploadedDate = fileModifiedDate;
                    }
                    // Read through the indexer with no null check, so a node missing this
                    // attribute, or the ID, name, data, major or minor attribute, throws and ends
                    // the whole load.
                    string productProperties = productNode.Attributes[ResourceStrings.GetMessage(40624)].Value;
                    string productIdText = productNode.Attributes[ResourceStrings.GetMessage(40870)].Value;
                    int productID = -1;
                    try
                    {
                        productID = int.Parse(productIdText);
                    }
                    catch
                    {
                    }
                    // A non-numeric ID skips just this product and is not counted as a document
                    // change.
                    if (productID == -1)
                    {
                        continue;
                    }
                    string productName = productNode.Attributes[ResourceStrings.GetMessage(40885)].Value;
                    string productData = productNode.Attributes[ResourceStrings.GetMessage(38944)].Value;
                    string majorText = productNode.Attributes[ResourceStrings.GetMessage(38948)].Value;
                    // Major defaults to 1 and minor to 0 when the text is not an integer.
                    int nMajorVersion = 1;
                    try
                    {
                        nMajorVersion = int.Parse(majorText);
                    }
                    catch
                    {
                    }
                    string minorText = productNode.Attributes[ResourceStrings.GetMessage(38970)].Value;
                    int nMinorVersion = 0;
                    try
                    {
                        nMinorVersion = int.Parse(minorText);
                    }
                    catch
                    {
                    }
                    // Defaults to the current local time when the attribute is absent or
                    // unparsable, so the value differs from load to load until a Save writes it.
                    DateTime releaseDate = DateTime.Now;
                    string releaseText = modBase.GetXmlAttributeValue(productNode, ResourceStrings.GetMessage(38989), string.Empty);
                    if (releaseText.Length > 0)
                    {
                        try
                        {
                            releaseDate = modAPI.ParseDateTime(releaseText, ResourceStrings.GetMessage(39042));
                        }
                        catch
                        {
                        }
                    }
                    string productGuid = this.XmlGetAttributeValue(productNode, ResourceStrings.GetMessage(39286));
                    // A product without a GUID gets a new random one and flags the document, so an
                    // upgrading load stores it. Without upgrading, each load creates a different
                    // GUID.
                    if (string.IsNullOrEmpty(productGuid))
                    {
                        Guid productGuidValue = Guid.NewGuid();
                        productGuid = productGuidValue.ToString();
                        documentChanged = true;
                    }
                    string latestVersionNotes = string.Empty;
                    XmlAttribute xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(39311)];
                    if (xmlAttribute4 != null)
                    {
                        latestVersionNotes = xmlAttribute4.Value;
                    }
                    QlmProduct qlmProduct = new QlmProduct(productName, productID, nMajorVersion, nMinorVersion, productData, productProperties, latestVersionNotes, releaseDate, uploadedDate, productGuid);
                    qlmProduct.Status = pStatus;
                    xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(39320)];
                    if (xmlAttribute4 != null)
                    {
                        qlmProduct.LatestVersion = xmlAttribute4.Value;
                    }
                    xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(39318)];
                    if (xmlAttribute4 != null)
                    {
                        qlmProduct.LatestVersionURL = xmlAttribute4.Value;
                    }
                    xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(39335)];
                    if (xmlAttribute4 != null)
                    {
                        qlmProduct.VendorProductID = xmlAttribute4.Value;
                        // Replaces one resource-defined text with another in the vendor IDs; the
                        // text pair differs from the one LoadFromDataSet uses.
                        qlmProduct.VendorProductID = qlmProduct.VendorProductID.Replace(ResourceStrings.GetMessage(39370), ResourceStrings.GetMessage(39383));
                    }
                    try
                    {
                        xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(39422)];
                        if (xmlAttribute4 != null)
                        {
                            qlmProduct.VendorID = xmlAttribute4.Value;
                            qlmProduct.VendorID = qlmProduct.VendorID.Replace(ResourceStrings.GetMessage(39370), ResourceStrings.GetMessage(39383));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(34745)];
                        if (xmlAttribute4 != null)
                        {
                            // An unknown model name leaves the product's default model.
                            qlmProduct.LicenseModel = (QlmLicenseLib.ELicenseModel)Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), xmlAttribute4.Value);
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(34783)];
                        if (xmlAttribute4 != null)
                        {
                            qlmProduct.UnitPrice = xmlAttribute4.Value;
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(33073)];
                        if (xmlAttribute4 != null)
                        {
                            qlmProduct.LicenseCounter = xmlAttribute4.Value;
                        }
                    }
                    catch
                    {
                    }
                    string privateKey = string.Empty;
                    string publicKey = string.Empty;
                    // Primary attributes feed the main key pair and Secondary ones the mobile
                    // pair. Both calls share documentChanged, so either can trigger the rewrite
                    // below.
                    this.GetProductKeys(productNode, ResourceStrings.GetMessage(33089), ResourceStrings.GetMessage(33116), ResourceStrings.GetMessage(33148), ValueSource.Primary, out privateKey, out publicKey, ref documentChanged);
                    qlmProduct.PublicKey = publicKey;
                    qlmProduct.PrivateKey = privateKey;
                    this.GetProductKeys(productNode, ResourceStrings.GetMessage(33364), ResourceStrings.GetMessage(33451), ResourceStrings.GetMessage(33469), ValueSource.Secondary, out privateKey, out publicKey, ref documentChanged);
                    qlmProduct.MobilePublicKey = publicKey;
                    qlmProduct.MobilePrivateKey = privateKey;
                    xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(33485)];
                    // Empty or unparsable values leave the product's defaults. bool.Parse accepts
                    // only True or False, ignoring case and surrounding white space.
                    if ((xmlAttribute4 != null) && (xmlAttribute4.Value != null) && !string.IsNullOrEmpty(xmlAttribute4.Value))
                    {
                        try
                        {
                            qlmProduct.AvailableToCustomers = bool.Parse(xmlAttribute4.Value);
                        }
                        catch
                        {
                        }
                    }
                    xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(33531)];
                    if ((xmlAttribute4 != null) && (xmlAttribute4.Value != null) && !string.IsNullOrEmpty(xmlAttribute4.Value))
                    {
                        try
                        {
                            qlmProduct.AvailableOnCustomerWebSite = bool.Parse(xmlAttribute4.Value);
                        }
                        catch
                        {
                        }
                    }
                    xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(35409)];
                    if ((xmlAttribute4 != null) && (xmlAttribute4.Value != null) && !string.IsNullOrEmpty(xmlAttribute4.Value))
                    {
                        try
                        {
                            // The product's Features object parses both the values and the
                            // definitions string. A parse failure keeps the existing values or
                            // definitions.
                            qlmProduct.FeatureValues = qlmProduct.Features.Parse(xmlAttribute4.Value);
                        }
                        catch
                        {
                        }
                    }
                    xmlAttribute4 = productNode.Attributes[ResourceStrings.GetMessage(35446)];
                    if ((xmlAttribute4 != null) && (xmlAttribute4.Value != null) && !string.IsNullOrEmpty(xmlAttribute4.Value))
                    {
                        try
                        {
                            qlmProduct.FeatureDefinitions = qlmProduct.Features.Parse(xmlAttribute4.Value);
                        }
                        catch
                        {
                        }
                    }
                    // A duplicate ProductKey is logged with that key and skipped, and loading
                    // continues with the next node. The first product with that key stays in the
                    // list.
                    try
                    {
                        lock ((this.ProductsLock))
                        {
                            this.m_Products.Add(qlmProduct.ProductKey, qlmProduct);
                        }
                    }
                    catch (Exception exception)
                    {
                        modAPI.LogException(exception, qlmProduct.ProductKey, 70, ResourceStrings.GetMessage(35532));
                    }
                }
                // Rewrites the file in the current format, with encrypted keys and the generated
                // GUIDs and pairs, using an empty initiator. Save rethrows, so a failed rewrite
                // makes Load return false and leaves m_filename unchanged.
                if (documentChanged && upgradeIfNeeded)
                {
                    this.Save(filename, string.Empty);
                }
                bValue = true;
                this.m_filename = filename;
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, 15, ResourceStrings.GetMessage(35532));
            }
            return bValue;
        }

        /// <summary>
        /// Drops every product whose status is Deleted or DeletedUploaded. Only when at least one
        /// was dropped does it save to filename, set the file's modified date to
        /// dtFileLastModifiedUtc and record the save. It returns true whenever the file exists and
        /// nothing throws, even if nothing was removed.
        /// </summary>
        public bool UpdateLocalProducts(string filename, QlmApp.EProductOverwriteOptions overwrite, DateTime dtFileLastModifiedUtc)
        {
            bool bValue = false;
            try
            {
                filename = filename.Trim();
                if (!File.Exists(filename))
                {
                    return false;
                }
                bool flag = false;
                // Matches are collected first and removed after the scan, because removing from a
                // SortedList while enumerating its Values makes the enumerator throw.
                List<QlmProduct> deletedProducts = new List<QlmProduct>();
                object productsLock = this.ProductsLock;
                lock ((productsLock))
                {
                    foreach (QlmProduct product in this.Products.Values)
                    {
                        if (product.Status == QlmProduct.EProductStatus.DeletedUploaded)
                        {
                            deletedProducts.Add(product);
                            flag = true;
                            continue;
                        }
                        if (product.Status == QlmProduct.EProductStatus.Deleted)
                        {
                            deletedProducts.Add(product);
                            flag = true;
                        }
                    }
                    foreach (QlmProduct product2 in deletedProducts)
                    {
                        this.Products.Remove(product2.ProductKey);
                    }
                }
                if (flag)
                {
                    // Save runs outside this lock and takes the lock again itself while writing
                    // products. The modified date is set after the write so that the write does
                    // not replace it.
                    this.Save(filename, ResourceStrings.GetMessage(45353));
                    modAPI.UpdateFileModifiedDate(filename, dtFileLastModifiedUtc);
                    modAPI.SaveAppRegistrySettings2(filename, string.Empty, string.Empty, ResourceStrings.GetMessage(45365));
                }
                bValue = true;
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, 15, ResourceStrings.GetMessage(45437));
            }
            return bValue;
        }

        /// <summary>
        /// Writes the whole list to filename in the format Load reads, after modAPI.BackupFile has
        /// copied the current file. Private and mobile private keys are encrypted with the
        /// key-source key that Load decrypts with, and all other values are written as they are.
        /// The registry record with the initiator is written only after the writer closes without
        /// error. Any exception is logged and rethrown.
        /// </summary>
        public bool Save(string filename, string initiator)
        {
            string backupFilename = string.Empty;
            string text = string.Empty;
            XmlWriterSettings settings = null;
            XmlWriter writer = null;
            bool flag = false;
            try
            {
                modAPI.LogMessage(IsUtils.IsApp.m_evtLog, string.Format(ResourceStrings.GetMessage(45558), filename), 140, ResourceStrings.GetMessage(45629));
                modAPI.BackupFile(filename, ResourceStrings.GetMessage(45747), ref backupFilename);
                settings = new XmlWriterSettings();
                // Entitize writes line breaks inside attribute values as character references.
                // Multi-line values such as notes then survive a reload instead of being
                // normalized to spaces by the parser.
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                // XmlWriter.Create overwrites the file in place, which is why the backup is taken
                // first.
                writer = XmlWriter.Create(filename, settings);
                writer.WriteProcessingInstruction(ResourceStrings.GetMessage(45643), ResourceStrings.GetMessage(45647));
                writer.WriteStartElement(ResourceStrings.GetMessage(45751));
                writer.WriteAttributeString(ResourceStrings.GetMessage(45678), ResourceStrings.GetMessage(45718));
                writer.WriteStartElement(ResourceStrings.GetMessage(45754));
                // The lock is held for the whole product loop, so the locking methods cannot add
                // or remove a product in the middle of the write.
                lock ((this.ProductsLock))
                {
                    foreach (QlmProduct product in this.m_Products.Values)
                    {
                        writer.WriteStartElement(ResourceStrings.GetMessage(44112));
                        writer.WriteAttributeString(ResourceStrings.GetMessage(44143), product.ProductName);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45871), product.ProductID.ToString());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45858), product.MajorVersion.ToString());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45893), product.MinorVersion.ToString());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45915), product.EncryptionKey);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45991), product.ProductGuid);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(46012), product.VendorUniqueID);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(48185), modAPI.FormatDateTime(product.ModifiedDate, ResourceStrings.GetMessage(48149), false));
                        writer.WriteAttributeString(ResourceStrings.GetMessage(41387), modAPI.FormatDateTime(product.ReleaseDate, ResourceStrings.GetMessage(48078), true));
                        writer.WriteAttributeString(ResourceStrings.GetMessage(48345), product.LatestVersion);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(48003), product.LatestVersionURL);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45943), product.LatestVersionNotes);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45976), product.VendorProductID);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45825), product.VendorID);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45853), product.LicenseModel.ToString());
                        // An empty or generated private key is encrypted the same way, so Load's
                        // length check and decryption see the same form on reload.
                        text = modAPI.EncryptString(product.PrivateKey, modAPI.GetEncryptionKey(modAPI.GetKeySource()));
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45995), text);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45874), product.PublicKey);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45900), product.MobilePublicKey);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(44132), product.UnitPrice);
                        text = modAPI.EncryptString(product.MobilePrivateKey, modAPI.GetEncryptionKey(modAPI.GetKeySource()));
                        writer.WriteAttributeString(ResourceStrings.GetMessage(44148), text);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(44189), product.LicenseCounter);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(46054), product.AvailableToCustomers.ToString());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(48143), product.AvailableOnCustomerWebSite.ToString());
                        // Status is written by enum name, which Load reads back with Enum.Parse.
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45760), product.Status.ToString());
                        // These values and definitions strings are the ones Load reads back
                        // through Features.Parse.
                        writer.WriteAttributeString(ResourceStrings.GetMessage(45767), product.Features.GetValuesString(true, true, true));
                        writer.WriteAttributeString(ResourceStrings.GetMessage(44205), product.Features.GetDefinitionsString(true, true, true));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                writer.Close();
                flag = true;
                // Reached only after a successful close, so a failed write leaves the registry
                // record as it was.
                modAPI.SaveAppRegistrySettings2(filename, string.Empty, string.Empty, initiator);
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(87667), filename), 10, ResourceStrings.GetMessage(45629));
                throw;
            }
            finally
            {
                // Closing again in finally covers the paths where an exception left the writer
                // open.
                if (writer != null)
                    writer.Close();
            }
            return flag;
        }

        /// <summary>
        /// Writes a products file straight from the first table of a serialized DataSet. It neither
        /// reads nor changes the in-memory list, and it does not encrypt key columns. Most
        /// attributes reuse the column name, while a few map one column to an attribute with
        /// another name. Unlike the other Save, it does not record the save in the registry
        /// settings.
        /// </summary>
        public bool Save(string filename, string dataSet, string initiator)
        {
            string backupFilename = string.Empty;
            string text = string.Empty;
            XmlWriterSettings settings = null;
            XmlWriter writer = null;
            bool flag = false;
            try
            {
                modAPI.LogMessage(IsUtils.IsApp.m_evtLog, string.Format(ResourceStrings.GetMessage(88012), filename), 145, ResourceStrings.GetMessage(88666));
                modAPI.BackupFile(filename, ResourceStrings.GetMessage(83910), ref backupFilename);
                settings = new XmlWriterSettings();
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                writer = XmlWriter.Create(filename, settings);
                writer.WriteProcessingInstruction(ResourceStrings.GetMessage(83935), ResourceStrings.GetMessage(82189));
                writer.WriteStartElement(ResourceStrings.GetMessage(88698));
                writer.WriteAttributeString(ResourceStrings.GetMessage(83861), ResourceStrings.GetMessage(83913));
                writer.WriteStartElement(ResourceStrings.GetMessage(83917));
                // With a null DataSet or one with no tables, the file still gets the header and an
                // empty products element.
                DataSet augDataSet = DataSetHelper.CreateFromDataSetString(dataSet);
                if ((augDataSet != null) && (augDataSet.Tables.Count > 0))
                {
                    foreach (DataRow dataRow in augDataSet.Tables[0].Rows)
                    {
                        text = Convert.ToString(dataRow[ResourceStrings.GetMessage(84253)]);
                        writer.WriteStartElement(ResourceStrings.GetMessage(84218));
                        writer.WriteAttributeString(ResourceStrings.GetMessage(85310), text.Trim());
                        // These columns are required, so a missing one throws, which is logged and
                        // rethrown.
                        writer.WriteAttributeString(ResourceStrings.GetMessage(84063), Convert.ToString(dataRow[ResourceStrings.GetMessage(84063)]).Trim());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(84259), Convert.ToString(dataRow[ResourceStrings.GetMessage(84259)]).Trim());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(84083), Convert.ToString(dataRow[ResourceStrings.GetMessage(84083)]).Trim());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(84105), Convert.ToString(dataRow[ResourceStrings.GetMessage(84105)]).Trim());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(84058), Convert.ToString(dataRow[ResourceStrings.GetMessage(84058)]).Trim());
                        // The attribute is written only when the table has this column.
                        if (dataRow.Table.Columns.Contains(ResourceStrings.GetMessage(84090)))
                        {
                            writer.WriteAttributeString(ResourceStrings.GetMessage(84090), Convert.ToString(dataRow[ResourceStrings.GetMessage(84090)]).Trim());
                        }
                        // Defaults to the current UTC time. The default is replaced only when the
                        // column exists and holds a DateTime, so a DBNull cell also gets the
                        // current time.
                        string uploadedDate = modAPI.FormatDateTime(DateTime.UtcNow, ResourceStrings.GetMessage(84307), false);
                        if (dataRow.Table.Columns.Contains(ResourceStrings.GetMessage(94339)))
                        {
                            try
                            {
                                uploadedDate = modAPI.FormatDateTime((DateTime)dataRow[ResourceStrings.GetMessage(94339)], ResourceStrings.GetMessage(84307), false);
                            }
                            catch
                            {
                            }
                        }
                        writer.WriteAttributeString(ResourceStrings.GetMessage(94339), uploadedDate);
                        string releaseDate = string.Empty;
                        try
                        {
                            // Falls back to the current local time when the cell is missing or not
                            // a DateTime.
                            releaseDate = modAPI.FormatDateTime((DateTime)dataRow[ResourceStrings.GetMessage(91001)], ResourceStrings.GetMessage(91076), true);
                        }
                        catch
                        {
                            releaseDate = modAPI.FormatDateTime(DateTime.Now, ResourceStrings.GetMessage(91076), true);
                        }
                        writer.WriteAttributeString(ResourceStrings.GetMessage(91001), releaseDate);
                        writer.WriteAttributeString(ResourceStrings.GetMessage(92769), Convert.ToString(dataRow[ResourceStrings.GetMessage(92769)]).Trim());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(71922), Convert.ToString(dataRow[ResourceStrings.GetMessage(71922)]).Trim());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(92790), Convert.ToString(dataRow[ResourceStrings.GetMessage(92790)]).Trim());
                        writer.WriteAttributeString(ResourceStrings.GetMessage(65559), Convert.ToString(dataRow[ResourceStrings.GetMessage(65559)]).Trim());
                        // Each optional column has its own try. The row indexer throws before
                        // WriteAttributeString runs, so a missing column adds no attribute and the
                        // writer stays usable.
                        try
                        {
                            writer.WriteAttributeString(ResourceStrings.GetMessage(65598), Convert.ToString(dataRow[ResourceStrings.GetMessage(65598)]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            writer.WriteAttributeString(ResourceStrings.GetMessage(69587), Convert.ToString(dataRow[ResourceStrings.GetMessage(69587)]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Two attributes share one try. If the first column exists and the
                            // second does not, only the first attribute is written.
                            writer.WriteAttributeString(ResourceStrings.GetMessage(69622), Convert.ToString(dataRow[ResourceStrings.GetMessage(77905)]).Trim());
                            writer.WriteAttributeString(ResourceStrings.GetMessage(78475), Convert.ToString(dataRow[ResourceStrings.GetMessage(78741)]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            writer.WriteAttributeString(ResourceStrings.GetMessage(78776), Convert.ToString(dataRow[ResourceStrings.GetMessage(78776)]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            writer.WriteAttributeString(ResourceStrings.GetMessage(78769), Convert.ToString(dataRow[ResourceStrings.GetMessage(78769)]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            writer.WriteAttributeString(ResourceStrings.GetMessage(80994), Convert.ToString(dataRow[ResourceStrings.GetMessage(81025)]).Trim());
                            writer.WriteAttributeString(ResourceStrings.GetMessage(81030), Convert.ToString(dataRow[ResourceStrings.GetMessage(81142)]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            // An empty cell writes no attribute, which Load reads as keeping the
                            // product's default.
                            string availableToCustomers = Convert.ToString(dataRow[ResourceStrings.GetMessage(81167)]).Trim();
                            if (!string.IsNullOrEmpty(availableToCustomers))
                            {
                                writer.WriteAttributeString(ResourceStrings.GetMessage(81167), availableToCustomers);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            string availableOnCustomerSite = Convert.ToString(dataRow[ResourceStrings.GetMessage(81192)]).Trim();
                            if (!string.IsNullOrEmpty(availableOnCustomerSite))
                            {
                                writer.WriteAttributeString(ResourceStrings.GetMessage(81192), availableOnCustomerSite);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            writer.WriteAttributeString(ResourceStrings.GetMessage(81224), Convert.ToString(dataRow[ResourceStrings.GetMessage(80520)]).Trim());
                            writer.WriteAttributeString(ResourceStrings.GetMessage(75707), Convert.ToString(dataRow[ResourceStrings.GetMessage(77004)]).Trim());
                        }
                        catch
                        {
                        }
                        writer.WriteEndElement();
                    }
                }
                // Closes the products element and then the root.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
                flag = true;
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(77093), filename), 25, ResourceStrings.GetMessage(88666));
                throw;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
            return flag;
        }

        /// <summary>
        /// Raises the static event for every subscriber and does nothing when there are none.
        /// </summary>
        public static void ProductsUpdated(string filename, string queriesFilename, string vendorID, string initiator)
        {
            if (OnProductsUpdated != null) OnProductsUpdated(filename, queriesFilename, vendorID, initiator);
        }

        /// <summary>
        /// Returns true when the list was emptied or was null. The lock is taken in both cases.
        /// </summary>
        public bool Clear()
        {
            try
            {
                object productsLock = this.ProductsLock;
                lock ((productsLock))
                {
                    if (this.m_Products != null)
                    {
                        this.m_Products.Clear();
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, ResourceStrings.GetMessage(118891), 80, ResourceStrings.GetMessage(118919));
            }
            return false;
        }

        /// <summary>
        /// A duplicate ProductKey makes SortedList.Add throw. The exception is logged, the result
        /// is false and the existing entry is untouched. A null product also ends in false.
        /// </summary>
        public bool AddProduct(QlmProduct product)
        {
            try
            {
                object productsLock = this.ProductsLock;
                lock ((productsLock))
                {
                    this.m_Products.Add(product.ProductKey, product);
                }
                return true;
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, ResourceStrings.GetMessage(118948), 5, ResourceStrings.GetMessage(119001));
            }
            return false;
        }

        /// <summary>
        /// Includes deleted products.
        /// </summary>
        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion) { return this.FindProduct(productID, majorVersion, minorVersion, true); }

        /// <summary>
        /// Linear scan in key order that returns the first product whose ID, major and minor all
        /// match. With includeDeleted false, only the Deleted status is skipped, not
        /// DeletedUploaded, and the scan goes on to any later match.
        /// </summary>
        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                object productsLock = this.ProductsLock;
                lock ((productsLock))
                {
                    foreach (QlmProduct product in this.m_Products.Values)
                    {
                        if ((product.ProductID != productID))
                            continue;
                        if ((product.MajorVersion != majorVersion))
                            continue;
                        if ((product.MinorVersion != minorVersion))
                            continue;
                        if (includeDeleted || (product.Status != QlmProduct.EProductStatus.Deleted))
                        {
                            return product;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(119014), productID), 30, ResourceStrings.GetMessage(119045));
            }
            return null;
        }

        /// <summary>
        /// Includes deleted products.
        /// </summary>
        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion) { return this.FindProduct(productName, majorVersion, minorVersion, true); }

        /// <summary>
        /// Same scan as the ID overload, matching the name exactly and with case.
        /// </summary>
        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                object productsLock = this.ProductsLock;
                lock ((productsLock))
                {
                    foreach (QlmProduct product in this.m_Products.Values)
                    {
                        if (product.ProductName != productName)
                        {
                            continue;
                        }
                        if (majorVersion != product.MajorVersion)
                        {
                            continue;
                        }
                        if (minorVersion != product.MinorVersion)
                        {
                            continue;
                        }
                        if (includeDeleted || (product.Status != QlmProduct.EProductStatus.Deleted))
                        {
                            return product;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(119097), productName), 40, ResourceStrings.GetMessage(119124));
            }
            return null;
        }

        /// <summary>
        /// Compares the text, ignoring case, with each product's name and versions formatted
        /// through a resource template. Deleted products are included and null entries are skipped;
        /// the first hit in key order wins.
        /// </summary>
        public QlmProduct FindProduct(string productText)
        {
            try
            {
                object productsLock = this.ProductsLock;
                lock ((productsLock))
                {
                    foreach (QlmProduct product in this.m_Products.Values)
                    {
                        if (product == null)
                        {
                            continue;
                        }
                        string str = string.Format(ResourceStrings.GetMessage(122792), product.ProductName, product.MajorVersion, product.MinorVersion);
                        if (string.Compare(productText, str, true) != 0)
                            continue;
                        return product;
                    }
                }
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(122811), productText), 65, ResourceStrings.GetMessage(120920));
            }
            return null;
        }

        /// <summary>
        /// Exact comparison that respects case. A null id matches a product whose VendorUniqueID is
        /// null.
        /// </summary>
        public QlmProduct FindProductByUniqueID(string id)
        {
            try
            {
                object productsLock = this.ProductsLock;
                lock ((productsLock))
                {
                    foreach (QlmProduct product in this.m_Products.Values)
                    {
                        if (product == null)
                        {
                            continue;
                        }
                        if (product.VendorUniqueID != id)
                            continue;
                        return product;
                    }
                }
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(115043), id), 66, ResourceStrings.GetMessage(115127));
            }
            return null;
        }

        /// <summary>
        /// This takes the lock, like the other lookups. Only products available to customers with
        /// a release date on or before the given date are considered. For example, with eligible
        /// versions 1.5, 2.0 and 2.1 it returns 2.1. The result is null if none qualify.
        /// </summary>
        public QlmProduct FindLatestProductVersion(int productID, DateTime maintenanceRenewalDate)
        {
            QlmProduct latestProduct = null;
            try
            {
                // num and num2 hold the best major and minor so far. Starting at -1 lets the first
                // eligible product win.
                int num = -1;
                int num2 = -1;
                // Without braces, the lock covers the whole foreach.
                lock ((this.ProductsLock))
                foreach (QlmProduct product in this.m_Products.Values)
                {
                    // Products hidden from customers, or with another ID, are never candidates,
                    // whatever their version.
                    if (!product.AvailableToCustomers || (product.ProductID != productID))
                    {
                        continue;
                    }
                    // A release date equal to the renewal date still counts.
                    if (product.ReleaseDate <= maintenanceRenewalDate)
                    {
                        // A higher major replaces the best even with a lower minor, so 3.0 beats
                        // 2.9. With an equal major, only a strictly higher minor replaces it, so
                        // of two products with the same version the first in key order is kept.
                        if (product.MajorVersion > num)
                        {
                            num = product.MajorVersion;
                            num2 = product.MinorVersion;
                            latestProduct = product;
                            continue;
                        }
                        if ((product.MajorVersion == num) && (product.MinorVersion > num2))
                        {
                            num2 = product.MinorVersion;
                            latestProduct = product;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, string.Format(ResourceStrings.GetMessage(115278), productID), 30, ResourceStrings.GetMessage(116990));
            }
            return latestProduct;
        }

        /// <summary>
        /// Uses object.Equals, which is true for the same reference or when productToFind's Equals
        /// says so. A null argument matches only a null entry.
        /// </summary>
        public bool ProductExists(QlmProduct productToFind)
        {
            try
            {
                foreach (QlmProduct product in this.m_Products.Values)
                {
                    if (Equals(productToFind, product))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, 45, ResourceStrings.GetMessage(117143));
            }
            return false;
        }

        /// <summary>
        /// Removes the first entry equal to productToRemove under object.Equals, using that entry's
        /// own ProductKey.
        /// </summary>
        public bool RemoveProduct(QlmProduct productToRemove)
        {
            try
            {
                lock ((this.ProductsLock))
                foreach (QlmProduct product in this.m_Products.Values)
                {
                    if (!Equals(productToRemove, product))
                    {
                        continue;
                    }
                    // Returning right after Remove is needed, because continuing the foreach over
                    // the changed list would make the enumerator throw.
                    this.m_Products.Remove(product.ProductKey);
                    return true;
                }
            }
            catch (Exception exception)
            {
                modAPI.LogException(exception, ResourceStrings.GetMessage(127722), 50, ResourceStrings.GetMessage(127794));
            }
            return false;
        }

        /// <summary>
        /// Fetches the products file through a new QlmLicense set up with the hashed admin password
        /// and the credentials. DownloadProductsFile fills val, which is later passed to Load as a
        /// file name, and response. Only when Initialize accepts the response is the file loaded,
        /// which replaces the current list and may rewrite the file. Otherwise errorMessage gets
        /// Initialize's message and the result is false. Any exception is logged and rethrown as a
        /// new Exception whose message includes val and the response.
        /// </summary>
        public bool DownloadProduct(string webServiceUrl, string adminEncryptionKey, QlmLicenseLib.WebServiceCredentials ws, ref string errorMessage)
        {
            bool flag = false;
            string val = string.Empty;
            string response = string.Empty;
            try
            {
                QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                license.HashedAdminPassword = adminEncryptionKey;
                license.WebServiceCredentials = ws;
                DateTime dateTimeNow = DateTime.MinValue;
                license.DownloadProductsFile(webServiceUrl, ref dateTimeNow, ref val, ref response);
                QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                string notDefined = string.Empty;
                if (license.Initialize(response, ref licenseInfo, ref notDefined))
                {
                    flag = this.Load(val);
                }
                else
                {
                    errorMessage = notDefined;
                }
            }
            catch (Exception exception1)
            {
                errorMessage = string.Format(ResourceStrings.GetMessage(127908), exception1.Message, val, response);
                modAPI.LogException(exception1, errorMessage, 20, ResourceStrings.GetMessage(130407));
                throw new Exception(errorMessage);
            }
            return flag;
        }

        /// <summary>
        /// Both HTML formats share one template. Every other format, including PlainText, uses the
        /// second.
        /// </summary>
        private string GetProductNameProperty(string pName, DisplayFormat displayFormat)
        {
            if (displayFormat == DisplayFormat.SimplifiedHtml)
            {
                return string.Format(ResourceStrings.GetMessage(130484), pName);
            }
            if (displayFormat == DisplayFormat.Html)
            {
                return string.Format(ResourceStrings.GetMessage(130484), pName);
            }
            return string.Format(ResourceStrings.GetMessage(130542), pName);
        }

        /// <summary>
        /// Builds one display row. A non-empty name gives a name and value row. An empty name gives
        /// an indented row, which GetLicenseDetails uses for feature lines under the features
        /// header.
        /// </summary>
        private string GetPropertyTableData(string pName, string pValue, DisplayFormat displayFormat)
        {
            // Inside this branch pName.Length is always 0, so the padding count is the full width.
            // SimplifiedHtml repeats its pad text 30 times before the value, and Html repeats a
            // different pad text 20 times.
            if (pName.Length == 0)
            {
                if (displayFormat == DisplayFormat.SimplifiedHtml)
                {
                    int num3 = 30;
                    int num2 = pName.Length;
                    string padding = string.Empty;
                    int num4 = num3 - num2;
                    for (int num = 0; num < num4; num++)
                    {
                        padding = padding + ResourceStrings.GetMessage(130572);
                    }
                    return string.Format(ResourceStrings.GetMessage(130733), padding, pValue);
                }
                if (displayFormat == DisplayFormat.Html)
                {
                    int num5 = 20;
                    int num2 = pName.Length;
                    string padding = string.Empty;
                    int num4 = num5 - num2;
                    for (int num = 0; num < num4; num++)
                    {
                        padding = padding + ResourceStrings.GetMessage(130752);
                    }
                    return string.Format(ResourceStrings.GetMessage(130733), padding, pValue);
                }
                // Plain text puts a single pad text where the label would be.
                return string.Format(ResourceStrings.GetMessage(124351), ResourceStrings.GetMessage(130572), pValue);
            }
            if (displayFormat == DisplayFormat.SimplifiedHtml)
            {
                return string.Format(ResourceStrings.GetMessage(124368), pName, pValue);
            }
            if (displayFormat == DisplayFormat.Html)
            {
                return string.Format(ResourceStrings.GetMessage(124368), pName, pValue);
            }
            // Only plain text adds the resource suffix to the name. The HTML formats pass the name
            // as it is.
            string label = pName + ResourceStrings.GetMessage(126066);
            return string.Format(ResourceStrings.GetMessage(124351), label, pValue);
        }

        /// <summary>
        /// productID -1 tries every product.
        /// </summary>
        public QlmProduct GetProduct(QlmLicenseLib.QlmLicense license, string licenseKey, string computerID) { return this.GetProduct(license, licenseKey, computerID, -1); }

        /// <summary>
        /// Works on a new, empty license object, so no caller-owned license is changed.
        /// </summary>
        public QlmProduct GetProduct(string licenseKey, string computerID, int productID)
        {
            QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            return this.GetProduct(license, licenseKey, computerID, productID);
        }

        /// <summary>
        /// Tries each candidate by defining it on license and validating the key with the product's
        /// current pair, then with each pair in KeyPairs. A candidate matches when the status has
        /// any of bits 4, 512, 64 or 2 set, and the matching product is updated from the license
        /// and returned. An exception for one product is logged and the scan moves on. The result
        /// is null when nothing matched or an argument check failed, and license is left defined
        /// for the last product tried.
        /// </summary>
        public QlmProduct GetProduct(QlmLicenseLib.QlmLicense license, string licenseKey, string computerID, int productID)
        {
            int productFlags = 8;
            // A null license, an empty key or a missing list returns null before any validation.
            if ((this.m_Products == null) || (license == null) || (this.m_Products.Values == null) || string.IsNullOrEmpty(licenseKey))
            {
                return null;
            }
            foreach (QlmProduct product2 in this.m_Products.Values)
            {
                try
                {
                    // productID -1 means no filter. Otherwise only products with that ID are
                    // tried.
                    if ((product2 == null) || ((productID != -1) && (product2.ProductID != productID)))
                    {
                        continue;
                    }
                    license.DefineProduct(product2.ProductID, product2.ProductName, product2.MajorVersion, product2.MinorVersion, product2.EncryptionKey, product2.ProductGuid);
                    license.PublicKey = product2.PublicKey;
                    license.PrivateKey = product2.PrivateKey;
                    license.ValidateLicenseEx(licenseKey, computerID);
                    productFlags = (int)license.GetStatus();
                    if (modAPI.CheckBit(productFlags, 4) || modAPI.CheckBit(productFlags, 512) || modAPI.CheckBit(productFlags, 64) || modAPI.CheckBit(productFlags, 2))
                    {
                        product2.UpdateFromLicense(license);
                        return product2;
                    }
                    // Stops at the first stored pair that validates. A product with no matching
                    // pair falls through to the next product.
                    foreach (QlmKeyPair current in product2.KeyPairs)
                    {
                        license.PublicKey = current.PublicKey;
                        license.PrivateKey = current.PrivateKey;
                        license.ValidateLicenseEx(licenseKey, computerID);
                        productFlags = (int)license.GetStatus();
                        if (!modAPI.CheckBit(productFlags, 4) && !modAPI.CheckBit(productFlags, 512) && !modAPI.CheckBit(productFlags, 64) && !modAPI.CheckBit(productFlags, 2))
                        {
                            continue;
                        }
                        // On a match with a stored pair, a copy of that pair with
                        // DateTime.MinValue is passed to AddKeyPair before the product is updated
                        // from the license.
                        product2.AddKeyPair(new QlmKeyPair(current.PublicKey, current.PrivateKey, DateTime.MinValue));
                        product2.UpdateFromLicense(license);
                        return product2;
                    }
                }
                catch (Exception exception)
                {
                    modAPI.LogException(exception, 120, ResourceStrings.GetMessage(126348));
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one row each for activationKey, computerID, numLicenses, availableLicenses,
        /// floatingSeats, subscriptionExpiryDate and licenseModel, in that order, with no license
        /// or product lookup. An exception stops the rows where it occurred.
        /// </summary>
        public bool GetLicenseDetailsWithoutValidation(string activationKey, string computerID, int numLicenses, int availableLicenses, int floatingSeats, DisplayFormat displayFormat, int productID, int majorVersion, int minorVersion, bool masterRecordView, DateTime subscriptionExpiryDate, bool displayAnalyticsData, QlmLicenseLib.ELicenseModel licenseModel, out string licenseResults)
        {
            bool flag = false;
            licenseResults = string.Empty;
            try
            {
                licenseResults = licenseResults + this.GetPropertyTableData(ResourceStrings.GetMessage(126925), activationKey, displayFormat);
                licenseResults = licenseResults + this.GetPropertyTableData(ResourceStrings.GetMessage(124962), computerID, displayFormat);
                licenseResults = licenseResults + this.GetPropertyTableData(ResourceStrings.GetMessage(124929), numLicenses.ToString(), displayFormat);
                licenseResults = licenseResults + this.GetPropertyTableData(ResourceStrings.GetMessage(126954), availableLicenses.ToString(), displayFormat);
                licenseResults = licenseResults + this.GetPropertyTableData(ResourceStrings.GetMessage(124996), floatingSeats.ToString(), displayFormat);
                licenseResults = licenseResults + this.GetPropertyTableData(ResourceStrings.GetMessage(125024), subscriptionExpiryDate.ToString(), displayFormat);
                licenseResults = licenseResults + this.GetPropertyTableData(ResourceStrings.GetMessage(124948), licenseModel.ToString(), displayFormat);
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// Validates licenseKey through GetProduct and the product's VerifyLicenseKey. On success
        /// it fills licenseResults with rows for the product, seats, status, subscription dates,
        /// license model and features, and analyticsResults receives usage rows when requested. The
        /// result is true only when a product was found and verified, and exceptions are swallowed
        /// with false.
        /// </summary>
        public bool GetLicenseDetails(QlmLicenseLib.QlmLicense license, string licenseKey, string activationKey, string computerID, int numLicenses, int availableLicenses, int floatingSeats, DisplayFormat displayFormat, int productID, int majorVersion, int minorVersion, bool masterRecordView, DateTime subscriptionExpiryDate, bool displayAnalyticsData, QlmLicenseLib.ELicenseModel licenseModel, out string licenseResults, out string analyticsResults)
        {
            QlmLicenseLib.ELicenseStatus licenseStatus = default(QlmLicenseLib.ELicenseStatus);
            string message = string.Empty;
            bool flag = false;
            licenseResults = string.Empty;
            analyticsResults = string.Empty;
            // Saved before the try so that finally can restore the caller's value, whatever
            // happens in between.
            bool licenseValidationFlag = license.LicenseValidationFlag;
            try
            {
                license.LicenseValidationFlag = true;
                QlmLicenseLib.QlmAnalytics analytics = new QlmLicenseLib.QlmAnalytics(license);
                QlmLicenseLib.AnalyticsInfo analyticsInfo = null;
                // Analytics needs the display flag plus both the computer ID and the activation
                // key. Otherwise analyticsResults stays empty.
                if (displayAnalyticsData && !string.IsNullOrEmpty(computerID) && !string.IsNullOrEmpty(activationKey))
                {
                    analytics.GetProductUsageStatistics(activationKey, computerID, ref analyticsInfo, ref message);
                    if (analyticsInfo != null)
                    {
                        if (!string.IsNullOrEmpty(analyticsInfo.ActivationKey))
                        {
                            analyticsResults = analyticsResults + this.GetPropertyTableData(ResourceStrings.GetMessage(125125), analyticsInfo.Username, displayFormat);
                            analyticsResults = analyticsResults + this.GetPropertyTableData(ResourceStrings.GetMessage(125234), analyticsInfo.NumberOfUsers, displayFormat);
                            analyticsResults = analyticsResults + this.GetPropertyTableData(ResourceStrings.GetMessage(125230), analyticsInfo.LastDownloaded, displayFormat);
                            string value = string.Empty;
                            // MinValue means there is no renewal date and leaves the row value
                            // empty. Otherwise the date goes through ToLocalTime, which treats an
                            // Unspecified kind as UTC.
                            if (analyticsInfo.MaintenanceRenewalDate != DateTime.MinValue)
                            {
                                DateTime utcDateTime = analyticsInfo.MaintenanceRenewalDate;
                                utcDateTime = utcDateTime.ToLocalTime();
                                value = utcDateTime.ToString(ResourceStrings.GetMessage(125248));
                            }
                            analyticsResults = analyticsResults + this.GetPropertyTableData(ResourceStrings.GetMessage(125250), value, displayFormat);
                        }
                        // Subscription data from analytics overrides the counts and expiry date
                        // passed in, and these values feed the master-record rows and subscription
                        // rows below.
                        if ((analyticsInfo.SubscriptionInfo != null) && !string.IsNullOrEmpty(analyticsInfo.SubscriptionInfo.LicenseKey))
                        {
                            numLicenses = analyticsInfo.SubscriptionInfo.NumberOfLicenses;
                            availableLicenses = analyticsInfo.SubscriptionInfo.AvailableLicenses;
                            floatingSeats = analyticsInfo.SubscriptionInfo.FloatingSeats;
                            subscriptionExpiryDate = analyticsInfo.SubscriptionInfo.ExpiryDate;
                        }
                    }
                }
                license.Verify_VerificationResult = modDeclares.NOTAPPLICABLE;
                QlmProduct product = this.GetProduct(license, licenseKey, computerID, productID);
                if ((product != null) && product.VerifyLicenseKey(license, licenseKey, computerID, ref licenseResults, ref licenseStatus))
                {
                    // This assignment replaces, rather than extends, whatever VerifyLicenseKey
                    // wrote into licenseResults, so the product-name row always comes first.
                    licenseResults = this.GetPropertyTableData(modDeclares.PRODUCTNAME, string.Format(ResourceStrings.GetMessage(102608), product.ProductName, product.MajorVersion, product.MinorVersion), displayFormat);
                    if (masterRecordView)
                    {
                        licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.SEATSACTIVATED, license.GetNumLicenses().ToString(), displayFormat);
                        // The license count appears only when it is not -1 and differs from the
                        // activated seats. For example, 10 against 4 activated shows both rows,
                        // while 4 against 4 shows only the activated row.
                        if ((numLicenses != -1) && (numLicenses != license.GetNumLicenses()))
                        {
                            licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.NUMBEROFLICENSES, numLicenses.ToString(), displayFormat);
                        }
                        licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.AVAILABLELICENSES, availableLicenses.ToString(), displayFormat);
                        // Floating seats appear only when above 1.
                        if (floatingSeats > 1)
                        {
                            licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.FLOATINGSEATS, floatingSeats.ToString(), displayFormat);
                        }
                    }
                    else if (!license.IsNodeLocked(license.GetLicenseType()) && (license.GetNumLicenses() > 1))
                    {
                        licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.FLOATINGSEATS, license.GetNumLicenses().ToString(), displayFormat);
                    }
                    // An empty reason text is replaced by the resource default before the status
                    // row is added.
                    if (license.Verify_ReasonText.Length == 0)
                    {
                        license.Verify_ReasonText = ResourceStrings.GetMessage(102636);
                    }
                    licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.LICENSEKEYSTATUS, license.Verify_ReasonText, displayFormat);
                    license.GetLicenseType();
                    if (license.LicIsSubscription)
                    {
                        if (license.DaysLeft > 0)
                        {
                            licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.DAYSLEFT, license.DaysLeft.ToString(), displayFormat);
                        }
                        DateTime maintenanceRenewalDate = license.LK_MaintenanceRenewalDate;
                        // A renewal date of 1 March with an expiry of 1 March the next year gives
                        // start and expiry rows. An expiry of MinValue, or one equal to the
                        // renewal date, gives a single maintenance-renewal row.
                        if (maintenanceRenewalDate > DateTime.MinValue)
                        {
                            if ((subscriptionExpiryDate > DateTime.MinValue) && (maintenanceRenewalDate != subscriptionExpiryDate))
                            {
                                licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.SUBSCRIPTION_STARTS, maintenanceRenewalDate.ToShortDateString(), displayFormat);
                                licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.SUBSCRIPTION_EXPIRES, subscriptionExpiryDate.ToShortDateString(), displayFormat);
                            }
                            else
                            {
                                licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.MAINTENANCE_RENEWAL, maintenanceRenewalDate.ToShortDateString(), displayFormat);
                            }
                        }
                    }
                    // The enum's default value produces no row.
                    if (licenseModel != default(QlmLicenseLib.ELicenseModel))
                    {
                        licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.LICENSE_MODEL, licenseModel.ToString(), displayFormat);
                    }
                    bool flag2 = true;
                    // Covers feature sets 0 to 3. The header row is written once, before the first
                    // set that has features. For example, if only set 2 has two features, the
                    // result is one header and two rows.
                    for (int index = 0; index < 4; index++)
                    {
                        int numberOfArgs = license.LK_GetArgs(index);
                        product.LicenseArgs(index, numberOfArgs);
                        QlmLicenseLib.QlmFeatureInfo[] argsList = product.GetArgsList(index);
                        if (argsList.Length != 0)
                        {
                            if (flag2)
                            {
                                licenseResults = licenseResults + this.GetPropertyTableData(modDeclares.FEATURES, string.Empty, displayFormat);
                                flag2 = false;
                            }
                            foreach (QlmLicenseLib.QlmFeatureInfo args in argsList)
                            {
                                if (index == 0)
                                {
                                    // Each feature row has an empty name, so GetPropertyTableData
                                    // indents it. The value joins the set index, a separator, the
                                    // feature ID in the resource number format, another separator
                                    // and the feature name.
                                    licenseResults = licenseResults + this.GetPropertyTableData("", string.Concat(index.ToString(), ResourceStrings.GetMessage(106161), args.FeatureId.ToString(ResourceStrings.GetMessage(104926)), ResourceStrings.GetMessage(104918), args.FeatureName), displayFormat);
                                }
                                else
                                {
                                    licenseResults = licenseResults + this.GetPropertyTableData("", string.Concat(index.ToString(), ResourceStrings.GetMessage(106161), args.FeatureId.ToString(ResourceStrings.GetMessage(104926)), ResourceStrings.GetMessage(104918), args.FeatureName), displayFormat);
                                }
                            }
                        }
                    }
                    flag = true;
                }
            }
            catch
            {
            }
            finally
            {
                license.LicenseValidationFlag = licenseValidationFlag;
            }
            return flag;
        }

        /// <summary>
        /// For each product here, the product with the same ID and version in pmgr is removed from
        /// pmgr when its modified date is not later than this one's. pmgr is
        /// returned, or null when this list is missing.
        /// </summary>
        public QlmProductMgr GetModifiedProducts(QlmProductMgr pmgr)
        {
            new List<QlmProduct>();
            if ((this.m_Products == null) || (this.m_Products.Values == null))
            {
                return null;
            }
            foreach (QlmProduct productToFind in this.m_Products.Values)
            {
                try
                {
                    // This lookup includes deleted products in pmgr. Equal modified dates also
                    // remove the entry, while a later date in pmgr keeps it, so pmgr ends up with
                    // only products that are newer there or absent here.
                    QlmProduct product = pmgr.FindProduct(productToFind.ProductID, productToFind.MajorVersion, productToFind.MinorVersion);
                    if (product != null)
                    {
                        if (product.ModifiedDate <= productToFind.ModifiedDate)
                        {
                            pmgr.RemoveProduct(product);
                        }
                    }
                }
                catch (Exception exception1)
                {
                    // A failure for one product is logged and the loop goes on.
                    modAPI.LogMessage(IsUtils.IsApp.m_evtLog, string.Format(ResourceStrings.GetMessage(100030), exception1.Message), 150, ResourceStrings.GetMessage(100155));
                }
            }
            return pmgr;
        }

        /// <summary>
        /// GetPropertyTableData treats the two HTML formats alike except for the padding width of
        /// unnamed rows. PlainText adds a label suffix.
        /// </summary>
        public enum DisplayFormat
        {
            PlainText = 0,
            SimplifiedHtml = 1,
            Html = 2
        }

        public delegate void ProductsUpdatedEventHandler(string productsFilename, string queriesFilename, string vendorID, string initiator);

        /// <summary>
        /// Chooses the generator GetProductKeys uses when a pair is missing: Primary uses
        /// modAPI.CreateEncryptionKeys and Secondary uses a 1024-bit RSA pair.
        /// </summary>
        internal enum ValueSource
        {
            Primary = 0,
            Secondary = 1
        }
    }
}
