/*
 * Keeps an in-memory list of product definitions, keyed by each product's Key in a SortedList
 * guarded by ProductsLock, and moves it to and from a PRODUCTS/General/PRODUCT XML file or a
 * serialised data set. Load and LoadFromDataSet fill the list, and Save writes it back with
 * private keys encrypted. Load calls Save itself, when upgrading is allowed, after it had to
 * repair a record, for example by filling in a missing unique ID or key pair. The lookup methods
 * scan the list under the lock, and GetProduct tries each product's keys against a license key
 * until the license status is accepted. GetLicenseDetails builds on that match to render a text or
 * HTML report through DisplayResult, and saving raises the static ProductsUpdated event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace QlmServerUtils
{
    public partial class QlmProductMgr
    {
        private const string m_module = "QlmProductMgr";

        /// <summary>
        /// Element and attribute names of the product file. Load reads them and the list-based Save
        /// writes them, and LoadFromDataSet and the data-set Save also use many of them as column
        /// names, so changing one changes both the file format and the expected columns. The
        /// attribute written for AvailableToCustomers is named IncludeInCheckForUpdates.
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
        /// Chooses how DisplayResult renders a line: PlainText writes the name, a colon and the
        /// value followed by CRLF with no encoding, while both HTML forms HTML-encode the value and
        /// wrap the line in a paragraph tag.
        /// </summary>
        public enum DisplayFormat
        {
            PlainText = 0,
            SimplifiedHtml = 1,
            Html = 2
        }

        /// <summary>
        /// Selects the fallback key pair in SetupVendorPrivateKey: Load passes ByName for the main
        /// key attributes, which uses the GenerateNativeKeys pair, and ByKey for the mobile ones,
        /// which uses a pair taken from an RSA provider.
        /// </summary>
        internal enum LookupMode
        {
            ByName = 0,
            ByKey = 1
        }

        /// <summary>
        /// Set by Load from the PRODUCTS Version attribute, or "1.0" when that is absent; both Save
        /// overloads write "2.0", so a reload after any save reports 2.0.
        /// </summary>
        private string m_productVersion = "1.0";
        private string m_sqlDateTimeValueFormat = string.Empty;
        private string m_filename = string.Empty;
        /// <summary>
        /// Cached fallback key pairs shared by every instance in the process; once generated in
        /// SetupVendorPrivateKey they are reused, so every product loaded without keys, in any
        /// manager, receives the same pair for its mode.
        /// </summary>
        private static string m_nativePublicKeyJava = string.Empty;
        private static string m_nativePublicKeyBase64Java = string.Empty;
        private static string m_nativePublicKeyNet = string.Empty;
        private static string m_nativePublicKeyBase64Net = string.Empty;
        /// <summary>
        /// m_dateUploadedUTC and m_productsStatus are filled by Load from the General element's
        /// UploadedDate (yyyyMMddHHmmss) and Status attributes and describe the file as a whole
        /// rather than any one product.
        /// </summary>
        private DateTime m_dateUploadedUTC = DateTime.MinValue;
        /// <summary>
        /// Keyed by QlmProduct.Key. SortedList keeps its keys in order, so every scan below meets
        /// products in key order, and Add throws on a repeated key, which each caller handles in
        /// its own way.
        /// </summary>
        private SortedList<string, QlmProduct> m_products = new SortedList<string, QlmProduct>();
        private QlmProduct.EProductStatus m_productsStatus;

        /// <summary>
        /// Public so that callers holding the live Products list can take the same lock that the
        /// mutating methods and the lookups here use.
        /// </summary>
        public readonly object ProductsLock = new object();

        public QlmProductMgr()
        {
        }

        /// <summary>
        /// This constructor will make a true copy of the productMgr parameter so that the contents of it
        /// are not changed if the member objects of this object are changed.
        /// </summary>
        public QlmProductMgr(QlmProductMgr productMgr, bool deselectFeatures)
        {
            // Only the source's list is locked, since the new instance is not yet visible to other
            // threads. Only the product list is copied: Filename, ProductVersion and the date
            // format keep their defaults.
            lock (productMgr.ProductsLock)
            {
                foreach (QlmProduct product in productMgr.Products.Values)
                {
                    // Each product is rebuilt through QlmProduct's copying constructor, with
                    // deselectFeatures passed on, and stored under the source's key so that
                    // lookups behave as they do in the original.
                    QlmProduct newProduct = new QlmProduct(product, deselectFeatures);
                    m_products.Add(product.Key, newProduct);
                }
            }
        }

        public bool DefaultProducts
        {
            get
            {
                bool defaultProds = false;
                try
                {
                    // True only when the list holds exactly four entries and all four listed keys
                    // are among them; a fifth product of any kind makes it false, and the catch
                    // leaves it false on any failure.
                    if (Products.Count == 4)
                    {
                        defaultProds = Products.ContainsKey("QLM_10035_1_0") &&
                            Products.ContainsKey("QLM_10044_1_0") &&
                            Products.ContainsKey("QLM+_10045_1_0") &&
                            Products.ContainsKey("QLM+_10046_1_0");
                    }
                }
                catch (Exception)
                {
                }
                return defaultProds;
            }
        }

        public string SqlDateValueFormat
        {
            get
            {
                // An unset or empty value falls back to QlmConvert.CustomDateTimeFormat, so
                // assigning an empty string restores the default.
                if (string.IsNullOrEmpty(m_sqlDateTimeValueFormat))
                {
                    return QlmBaseLib.QlmConvert.CustomDateTimeFormat;
                }
                else
                {
                    return m_sqlDateTimeValueFormat;
                }
            }
            set
            {
                m_sqlDateTimeValueFormat = value;
            }
        }

        public SortedList<string, QlmProduct> Products
        {
            // Returns the live list, not a copy; the copying constructor and UpdateLocalProducts
            // take ProductsLock before walking it.
            get { return m_products; }
        }

        /// <summary>
        /// Only used if loading from an XML file.
        /// </summary>
        public string ProductVersion
        {
            get { return m_productVersion; }
        }

        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        /// <summary>
        /// Resolves one private/public key pair for a product node and sets upgraded whenever the
        /// stored form differs from what Save would write. The encrypted attribute wins; if it is
        /// empty the plain attribute is read and, if present, marks an upgrade because Save only
        /// writes the encrypted form. If either key is still empty after reading, both are replaced
        /// by the cached fallback pair for the mode. Any exception is logged and leaves the out
        /// values as they stood at that point.
        /// </summary>
        private void SetupVendorPrivateKey(XmlNode node, string privateKeyAttr, string ePrivateKeyAttr, string publicKeyAttr, LookupMode mode, out string privateKey, out string publicKey, ref bool upgraded)
        {
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                privateKey = XmlUtils.GetXmlAttrValue(node, ePrivateKeyAttr, "");
                if (string.IsNullOrEmpty(privateKey))
                {
                    privateKey = XmlUtils.GetXmlAttrValue(node, privateKeyAttr, "");
                    if (!string.IsNullOrEmpty(privateKey))
                    {
                        upgraded = true;
                    }
                }
                else
                {
                    QlmCommon.TraceLine("Upgrading Private Key", 85, "QLM:SIL:12001");
                    // Decrypt with the protection key turns the EPrivateKey text written by Save
                    // back into the stored private key.
                    privateKey = QlmCommon.Decrypt(privateKey, QlmCommon.GetProtectionKey());
                    QlmCommon.TraceLine("Private Key Upgraded", 90, "QLM:SIL:12001");
                    // A decrypted key of 13 or 14 characters is cut to its first 12 and flagged
                    // for re-save; for example 14 characters become the first 12, while a key of
                    // 12 or 20 characters is kept as it is.
                    if (privateKey.Length > 12 && privateKey.Length <= 14)
                    {
                        privateKey = privateKey.Substring(0, 12);
                        upgraded = true;
                    }
                }

                publicKey = XmlUtils.GetXmlAttrValue(node, publicKeyAttr, "");
                // Both halves are replaced together, so a product with only one key present loses
                // the other one as well and ends up with the fallback pair.
                if (string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey))
                {
                    upgraded = true;
                    QlmCommon.TraceLine("Private or public key missing", 95, "QLM:SIL:12001");
                    if (mode == LookupMode.ByName)
                    {
                        // The pair is generated only on first need and then kept in the static
                        // fields, so later products and later managers reuse it without another
                        // generation.
                        if (string.IsNullOrEmpty(m_nativePublicKeyJava))
                        {
                            QlmCommon.TraceLine("Generating key pair...", 100, "QLM:SIL:12001");
                            QlmCommon.GenerateNativeKeys(5, ref m_nativePublicKeyJava, ref m_nativePublicKeyBase64Java);
                            QlmCommon.TraceLine("Key pair generated", 105, "QLM:SIL:12001");
                        }
                        privateKey = m_nativePublicKeyJava;
                        publicKey = m_nativePublicKeyBase64Java;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(m_nativePublicKeyNet))
                        {
                            QlmCommon.TraceLine("Generating key pair...", 110, "QLM:SIL:12001");
                            // Both strings come from the same provider, so the private and public
                            // halves belong to one key pair.
                            RSACryptoServiceProvider provider = QlmCommon.CreateRSAProvider(1024);
                            m_nativePublicKeyNet = QlmCommon.GetPrivateKeyEx(provider, true);
                            m_nativePublicKeyBase64Net = QlmCommon.GetPrivateKeyEx(provider, false);
                            QlmCommon.TraceLine("Key pair generated", 115, "QLM:SIL:12001");
                        }
                        privateKey = m_nativePublicKeyNet;
                        publicKey = m_nativePublicKeyBase64Net;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "Exception Occurred While Upgrading Private Key", 60, "QLM:SIL:12001");
            }
        }

        /// <summary>
        /// Appends one product per row of the first table in the serialised data set; the current
        /// list is not cleared first. Unlike Load, keys are taken as stored in the sPrivateKey and
        /// sPublicKey columns, with no decryption and no fallback pair, and rows with an unreadable
        /// ProductID are kept with ID -1. A missing required column or a repeated product key
        /// throws, is logged and rethrown, leaving the rows before it in the list.
        /// </summary>
        public bool LoadFromDataSet(string dataSet)
        {
            bool result = false;
            try
            {
                DataSet ds = QlmDataAccess.LoadDataSetFromXml(dataSet);
                // A null data set or one with no tables adds nothing yet still returns true.
                if ((ds != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataRow drProducts in ds.Tables[0].Rows)
                    {
                        // Columns that may be absent or null are read in their own try blocks with
                        // defaults: dates become DateTime.MinValue, ProductID -1, Major and Minor
                        // 1, UniqueID empty. A DBNull date fails the cast and so also takes the
                        // default.
                        DateTime dtReleaseDate = DateTime.MinValue;
                        try
                        {
                            dtReleaseDate = (DateTime)drProducts[XML_ATT_RELEASEDATE];
                        }
                        catch
                        {
                        }
                        DateTime dtModifiedDate = DateTime.MinValue;
                        try
                        {
                            dtModifiedDate = (DateTime)drProducts[XML_ATT_MODIFIEDDATE];
                        }
                        catch
                        {
                        }
                        int productID = -1;
                        try
                        {
                            // ProductID is converted to text and trimmed before parsing, so both
                            // numeric and string columns work; " 42 " gives 42.
                            productID = int.Parse(Convert.ToString(drProducts["ProductID"]).Trim());
                        }
                        catch
                        {
                        }
                        int majorVersion = 1;
                        try
                        {
                            majorVersion = int.Parse(Convert.ToString(drProducts[XML_ATT_MAJOR]).Trim());
                        }
                        catch
                        {
                        }
                        int minorVersion = 1;
                        try
                        {
                            minorVersion = int.Parse(Convert.ToString(drProducts[XML_ATT_MINOR]).Trim());
                        }
                        catch
                        {
                        }
                        string uniqueID = string.Empty;
                        try
                        {
                            uniqueID = Convert.ToString(drProducts[XML_ATT_UNIQUE_ID]).Trim();
                        }
                        catch
                        {
                        }

                        // Name, VendorProductID, VendorID and Key, like LatestVersion,
                        // LatestVersionUrl and ProductData below, are required: Convert.ToString
                        // turns DBNull into an empty string, but a column missing from the table
                        // throws out of the row loop.
                        QlmProduct product = new QlmProduct(
                            Convert.ToString(drProducts[XML_ATT_NAME]),
                            productID,
                            majorVersion,
                            minorVersion,
                            Convert.ToString(drProducts[XML_ATT_VENDOR_PRODUCT_ID]).Trim(),
                            Convert.ToString(drProducts[XML_ATT_VENDOR_ID]).Trim(),
                            Convert.ToString(drProducts[XML_ATT_KEY]).Trim(),
                            dtReleaseDate,
                            dtModifiedDate,
                            uniqueID);

                        product.LatestVersion = Convert.ToString(drProducts[XML_ATT_LATEST_VERSION]).Trim();
                        product.LatestVersionUrl = Convert.ToString(drProducts[XML_ATT_LATEST_VERSION_URL]).Trim();
                        product.ProductData = Convert.ToString(drProducts[XML_ATT_PRODUCTDATA]).Trim();
                        // ProductData is stored with line breaks encoded as
                        // QlmStringUtils.CRLF_Replacement; they are turned back into CRLF here,
                        // and Load does the same for the file attribute.
                        product.ProductData = product.ProductData.Replace(QlmStringUtils.CRLF_Replacement, "\r\n");
                        try
                        {
                            product.ProductProperties = Convert.ToString(drProducts[XML_ATT_PRODUCTPROPERTIES]).Trim();
                            product.ProductProperties = product.ProductProperties.Replace(QlmStringUtils.CRLF_Replacement, "\r\n");
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.Features = QlmProductFeatures.Parse(Convert.ToString(drProducts[XML_ATT_FEATURES]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Both keys sit in one try, so a table lacking sPrivateKey keeps the
                            // public key already read but leaves the private key unset.
                            product.PublicKey = Convert.ToString(drProducts["sPublicKey"]).Trim();
                            product.PrivateKey = Convert.ToString(drProducts["sPrivateKey"]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.LatestVersionNotes = Convert.ToString(drProducts[XML_ATT_LATEST_VERSION_NOTES]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.MEncryptionKey = Convert.ToString(drProducts["MKey"]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.MobilePublicKey = Convert.ToString(drProducts["sMPublicKey"]).Trim();
                            product.MobilePrivateKey = Convert.ToString(drProducts["sMPrivateKey"]).Trim();
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Convert.ToBoolean accepts bool values and "True"/"False" text;
                            // anything else, including DBNull, throws and leaves the product's
                            // default.
                            product.AvailableToCustomers = Convert.ToBoolean(drProducts["bIncludeInCheckForUpdates"]);
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.IncludeOnCustomerSite = Convert.ToBoolean(drProducts["bIncludeOnCustomerSite"]);
                        }
                        catch
                        {
                        }
                        try
                        {
                            product.UniqueID = Convert.ToString(drProducts[XML_ATT_UNIQUE_ID]);
                        }
                        catch
                        {
                        }

                        lock (ProductsLock)
                        {
                            // Add is outside any per-row try, so a key already in the list aborts
                            // the whole load through the outer catch.
                            m_products.Add(product.Key, product);
                        }
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "Error loading the products from the data set", 25, "SIL:QlmProductMgr:ARK-2.5b");
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Returns the attribute text, or an empty string when the attribute is missing; a null
        /// node or one without attributes throws inside the try and also yields an empty string.
        /// </summary>
        private string GetAttributeText(XmlNode node, string attributeName)
        {
            string value = string.Empty;
            try
            {
                XmlAttribute att = node.Attributes[attributeName];
                if (att != null)
                {
                    value = Convert.ToString(att.Value);
                }
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Reads only the Version attribute of the root PRODUCTS element without touching the list.
        /// A missing file, a file that fails to load, a missing PRODUCTS element or one without
        /// Version all give 1.0. The text is parsed by System.Version outside the try, so "2.0"
        /// gives major 2 and minor 0, while text Version cannot parse throws to the caller.
        /// </summary>
        public Version GetProductFileVersion(string filename)
        {
            Version version = new Version(1, 0);
            string sVersion = string.Empty;
            try
            {
                filename = QlmFiles.TranslateSpecialFolders(filename);
                if (!QlmFiles.FileExists(filename))
                {
                    return version;
                }
                XmlDocument xmldoc = QlmXml.CreateXmlDocument();
                QlmFile.LoadFromFile(xmldoc, filename);
                XmlNode node = xmldoc.SelectSingleNode(XML_PRODUCTS);
                if (node != null)
                {
                    try
                    {
                        XmlAttribute att = node.Attributes["Version"];
                        if (att != null)
                        {
                            sVersion = Convert.ToString(att.Value);
                        }
                        else
                        {
                            sVersion = "1.0";
                        }
                    }
                    catch
                    {
                        sVersion = "1.0";
                    }
                }
            }
            catch
            {
            }
            if (!string.IsNullOrEmpty(sVersion))
            {
                version = new Version(sVersion);
            }
            return version;
        }

        /// <summary>
        /// Loads all the product information from an XML file.
        /// </summary>
        /// <param name="filename">The filename of the XML file containing the product informaton.</param>
        /// <returns>Returns true if the load was successful, false otherwise</returns>
        public bool Load(string filename)
        {
            // Upgrading is on by default, so loading a file that needs repair may rewrite it in
            // place.
            return Load(filename, true);
        }

        /// <summary>
        /// Replaces the list with the file's products. The list is cleared under the lock before
        /// parsing, so a load that fails partway leaves only the products read up to that point.
        /// Records that needed repair set upgraded, and with upgradeIfNeeded the file is then
        /// rewritten in the current format. Filename is updated only after a successful pass;
        /// errors are logged and return false instead of throwing.
        /// </summary>
        public bool Load(string filename, bool upgradeIfNeeded)
        {
            XmlAttribute att;
            bool result = false;
            try
            {
                filename = QlmFiles.TranslateSpecialFolders(filename);
                if (!QlmFiles.FileExists(filename))
                {
                    return false;
                }

                // Captured before parsing so that records without a ModifiedDate can inherit the
                // file's own write time when upgrading.
                DateTime dtFileModified = QlmFiles.GetFileLastWriteTimeUtc(filename);
                XmlDocument xmldoc = QlmXml.CreateXmlDocument();
                QlmFile.LoadFromFile(xmldoc, filename);
                lock (ProductsLock)
                {
                    Products.Clear();
                }
                // Shared by all records: any one record that needed repair makes the whole file
                // eligible for the rewrite at the end.
                bool upgraded = false;
                XmlNode node = xmldoc.SelectSingleNode("PRODUCTS");
                if (node != null)
                {
                    try
                    {
                        att = node.Attributes["Version"];
                        if (att != null)
                        {
                            m_productVersion = att.InnerText;
                        }
                        else
                        {
                            m_productVersion = "1.0";  //Older file version - hence it is 1.0
                        }
                    }
                    catch
                    {
                        m_productVersion = "1.0";  //Older file version - hence it is 1.0
                    }
                }
                XmlNode generalNode = xmldoc.SelectSingleNode("PRODUCTS/General");
                // Only PRODUCT elements under PRODUCTS/General are read as products; the General
                // element's own Status and UploadedDate are kept for the file as a whole.
                m_productsStatus = (QlmProduct.EProductStatus)XmlUtils.GetXmlAttrUInt(generalNode, XML_ATT_STATUS, 0u);
                m_dateUploadedUTC = XmlUtils.GetXmlAttrDateTime(generalNode, XML_ATT_UPLOADED_DATE, "yyyyMMddHHmmss");
                foreach (XmlNode node2 in xmldoc.SelectNodes("PRODUCTS/General/PRODUCT"))
                {
                    // Status defaults to Valid; a present Status is parsed by enum name outside
                    // any local try, so a name EProductStatus lacks ends the whole load through
                    // the outer catch.
                    QlmProduct.EProductStatus iId = QlmProduct.EProductStatus.Valid;
                    string sStatus = XmlUtils.GetXmlAttrValue(node2, QlmProductMgr.XML_ATT_STATUS, "");
                    if (!string.IsNullOrEmpty(sStatus))
                    {
                        iId = (QlmProduct.EProductStatus)Enum.Parse(typeof(QlmProduct.EProductStatus), sStatus);
                    }

                    DateTime dtModifiedDate = DateTime.MinValue;
                    string modDate = XmlUtils.GetXmlAttrValue(node2, XML_ATT_MODIFIEDDATE, string.Empty);
                    if (modDate.Length > 0)
                    {
                        try
                        {
                            dtModifiedDate = QlmConvert.ToDateTime(modDate, "yyyyMMddHHmmss");
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Without upgradeIfNeeded the date stays DateTime.MinValue; a present but
                        // unparseable date also stays MinValue.
                        if (upgradeIfNeeded)
                        {
                            dtModifiedDate = dtFileModified;
                        }
                    }

                    // VendorID, ID, Name, VendorProductID, Major and Minor must all be present:
                    // reading Value of a missing attribute throws and ends the whole load. An ID
                    // that stays -1, because XmlUtils.ToInt threw or returned -1, skips the
                    // record.
                    string vendorID = node2.Attributes[XML_ATT_VENDOR_ID].Value;
                    string sProductID = node2.Attributes[XML_ATT_ID].Value;
                    int productID = -1;
                    try
                    {
                        productID = XmlUtils.ToInt(sProductID);
                    }
                    catch
                    {
                    }
                    if (productID == -1)
                    {
                        continue;
                    }

                    string productName = node2.Attributes[XML_ATT_NAME].Value;
                    string vendorProductID = node2.Attributes[XML_ATT_VENDOR_PRODUCT_ID].Value;
                    string sMajor = node2.Attributes[XML_ATT_MAJOR].Value;
                    // Major falls back to 1 and Minor to 0 when unparseable, whereas
                    // LoadFromDataSet defaults both to 1.
                    int majorVersion = 1;
                    try
                    {
                        majorVersion = XmlUtils.ToInt(sMajor);
                    }
                    catch
                    {
                    }
                    string sMinor = node2.Attributes[XML_ATT_MINOR].Value;
                    int minorVersion = 0;
                    try
                    {
                        minorVersion = XmlUtils.ToInt(sMinor);
                    }
                    catch
                    {
                    }

                    // A missing or unparseable ReleaseDate becomes the current local time, so it
                    // moves on each load until a save writes it into the file.
                    DateTime dtReleaseDate = DateTime.Now;
                    string reldate = XmlUtils.GetXmlAttrValue(node2, XML_ATT_RELEASEDATE, string.Empty);
                    if (reldate.Length > 0)
                    {
                        try
                        {
                            dtReleaseDate = QlmConvert.ToDateTime(reldate, "yyyyMMdd");
                        }
                        catch
                        {
                        }
                    }

                    string uniqueID = GetAttributeText(node2, XML_ATT_UNIQUE_ID);
                    // Records without a UniqueID get a fresh GUID and force an upgrade, so with
                    // upgradeIfNeeded the ID is written to the file and stays stable across later
                    // loads.
                    if (string.IsNullOrEmpty(uniqueID))
                    {
                        uniqueID = Guid.NewGuid().ToString();
                        upgraded = true;
                    }

                    string encryptionKey = string.Empty;
                    att = node2.Attributes[XML_ATT_KEY];
                    if (att != null)
                    {
                        encryptionKey = att.Value;
                    }

                    QlmProduct oProduct = new QlmProduct(
                        productName,
                        productID,
                        majorVersion,
                        minorVersion,
                        vendorProductID,
                        vendorID,
                        encryptionKey,
                        dtReleaseDate,
                        dtModifiedDate,
                        uniqueID);

                    oProduct.Status = iId;

                    att = node2.Attributes[XML_ATT_LATEST_VERSION];
                    if (att != null)
                    {
                        oProduct.LatestVersion = att.Value;
                    }

                    att = node2.Attributes[XML_ATT_LATEST_VERSION_URL];
                    if (att != null)
                    {
                        oProduct.LatestVersionUrl = att.Value;
                    }

                    att = node2.Attributes[XML_ATT_PRODUCTDATA];
                    if (att != null)
                    {
                        oProduct.ProductData = att.Value;
                        oProduct.ProductData = oProduct.ProductData.Replace(QlmStringUtils.CRLF_Replacement, "\r\n");
                    }

                    try
                    {
                        att = node2.Attributes[XML_ATT_PRODUCTPROPERTIES];
                        if (att != null)
                        {
                            oProduct.ProductProperties = att.Value;
                            oProduct.ProductProperties = oProduct.ProductProperties.Replace(QlmStringUtils.CRLF_Replacement, "\r\n");
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        att = node2.Attributes[XML_ATT_FEATURES];
                        if (att != null)
                        {
                            // Features, notes and MKey are optional; an attribute that
                            // QlmProductFeatures.Parse rejects is skipped and the product keeps
                            // its default features.
                            oProduct.Features = QlmProductFeatures.Parse(att.Value);
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        att = node2.Attributes[XML_ATT_LATEST_VERSION_NOTES];
                        if (att != null)
                        {
                            oProduct.LatestVersionNotes = att.Value;
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        att = node2.Attributes["MKey"];
                        if (att != null)
                        {
                            oProduct.MEncryptionKey = att.Value;
                        }
                    }
                    catch
                    {
                    }

                    string privateKey = string.Empty;
                    string publicKey = string.Empty;
                    // The main pair uses ByName and the mobile pair ByKey, each reading its own
                    // encrypted, plain and public attributes; either call can set upgraded.
                    SetupVendorPrivateKey(node2, XML_ATT_PRIVATE_KEY, XML_ATT_EPRIVATE_KEY, XML_ATT_PUBLIC_KEY, LookupMode.ByName, out privateKey, out publicKey, ref upgraded);
                    oProduct.PublicKey = publicKey;
                    oProduct.PrivateKey = privateKey;

                    SetupVendorPrivateKey(node2, XML_ATT_MOBILE_PRIVATE_KEY, XML_ATT_MOBILE_EPRIVATE_KEY, XML_ATT_MOBILE_PUBLIC_KEY, LookupMode.ByKey, out privateKey, out publicKey, ref upgraded);
                    oProduct.MobilePublicKey = publicKey;
                    oProduct.MobilePrivateKey = privateKey;

                    att = node2.Attributes[XML_ATT_AVAILABLE_TO_CUSTOMERS];
                    // Empty and unparseable booleans leave the product's default;
                    // Convert.ToBoolean accepts "True" and "False" in any case, which is what Save
                    // writes through bool.ToString.
                    if (att != null && att.Value != null && !string.IsNullOrEmpty(att.Value))
                    {
                        try
                        {
                            oProduct.AvailableToCustomers = Convert.ToBoolean(att.Value);
                        }
                        catch
                        {
                        }
                    }

                    att = node2.Attributes[XML_ATT_INCLUDE_ON_CUSTOMER_SITE];
                    if (att != null && att.Value != null && !string.IsNullOrEmpty(att.Value))
                    {
                        try
                        {
                            oProduct.IncludeOnCustomerSite = Convert.ToBoolean(att.Value);
                        }
                        catch
                        {
                        }
                    }

                    att = node2.Attributes[XML_ATT_PREVIOUS_ENCRYPTIONKEYS];
                    if (att != null && att.Value != null && !string.IsNullOrEmpty(att.Value))
                    {
                        try
                        {
                            // Key history text is parsed through the product's own KeyHistory;
                            // Save writes it back with EncryptionKeysToString and
                            // MEncryptionKeysToString.
                            oProduct.PreviousEncryptionKeys = oProduct.KeyHistory.Parse(att.Value);
                        }
                        catch
                        {
                        }
                    }

                    att = node2.Attributes[XML_ATT_PREVIOUS_MENCRYPTIONKEYS];
                    if (att != null && att.Value != null && !string.IsNullOrEmpty(att.Value))
                    {
                        try
                        {
                            oProduct.PreviousMEncryptionKeys = oProduct.KeyHistory.Parse(att.Value);
                        }
                        catch
                        {
                        }
                    }

                    try
                    {
                        // A duplicate key here is logged and skipped, so the first record with a
                        // given key wins, unlike LoadFromDataSet where it aborts the load.
                        lock (ProductsLock)
                        {
                            m_products.Add(oProduct.Key, oProduct);
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmCommon.LogException(ex, oProduct.Key, 70, "SIL:QlmProductMgr:12001");
                    }
                }

                // The rewrite stores every key in encrypted form, every UniqueID and a Version of
                // 2.0, and raises ProductsUpdated with an empty initiator.
                if (upgraded && upgradeIfNeeded)
                {
                    Save(filename, string.Empty);
                }
                result = true;
                // Filename is remembered only after a full pass and after any upgrade save has
                // succeeded.
                m_filename = filename;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, 15, "SIL:QlmProductMgr:12001");
            }
            return result;
        }

        /// <summary>
        /// Drops every product whose status is Deleted or DeletedUploaded and, if any were dropped,
        /// rewrites the file, resets its last write time to dtFileLastModifiedUtc and raises
        /// ProductsUpdated. If none qualify the file is left untouched. A missing file returns
        /// false before the list is examined.
        /// </summary>
        public bool UpdateLocalProducts(string filename, QlmApp.EProductOverwriteOptions overwrite, DateTime dtFileLastModifiedUtc)
        {
            bool bResult = false;
            try
            {
                filename = QlmFiles.TranslateSpecialFolders(filename);
                if (!QlmFiles.FileExists(filename))
                {
                    return false;
                }
                bool bNewProductsAdded = false;
                List<QlmProduct> aDeletedProducts = new List<QlmProduct>();
                lock (this.ProductsLock)
                {
                    foreach (QlmProduct product in this.Products.Values)
                    {
                        if (product.Status == QlmProduct.EProductStatus.DeletedUploaded)
                        {
                            aDeletedProducts.Add(product);
                            bNewProductsAdded = true;
                        }
                        else if (product.Status == QlmProduct.EProductStatus.Deleted)
                        {
                            aDeletedProducts.Add(product);
                            bNewProductsAdded = true;
                        }
                    }
                    // Removal happens after the scan because changing a SortedList while
                    // enumerating its Values makes the enumerator throw.
                    foreach (QlmProduct product in aDeletedProducts)
                    {
                        Products.Remove(product.Key);
                    }
                }
                if (bNewProductsAdded)
                {
                    Save(filename, "QlmProductMgr.UpdateLocalProducts");
                    // Save moves the write time to now, so it is set back to the caller's value
                    // afterwards; ProductsUpdated is then raised again with this method as
                    // initiator.
                    QlmFiles.SetFileLastWriteTimeUtc(filename, dtFileLastModifiedUtc);
                    ProductsUpdated(filename, string.Empty, string.Empty, "QlmProductMgr.UpdateLocalProducts");
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, 15, "SIL:QlmProductMgr:ARK-2.5b");
            }
            return bResult;
        }

        /// <summary>
        /// Writes the whole list to filename after calling QlmFile.BackupOldLicenseXMLFile with a
        /// .bak suffix, holding ProductsLock for the whole loop so the file matches one consistent
        /// state of the list. The output is the layout Load reads: PRODUCTS with Version 2.0, a
        /// General element, and one PRODUCT element per product in key order. ProductsUpdated is
        /// raised only after the writer is closed; any error is logged and rethrown, with the
        /// finally block closing the writer.
        /// </summary>
        public bool Save(string filename, string initiator)
        {
            string sBackupFilename = null;
            XmlWriterSettings settings;
            XmlWriter xmlWriter = null;
            string encryptedKey;
            bool result = false;
            try
            {
                QlmCommon.TraceLine(IsUtils.IsApp.m_evtLog, "Saving Product File - \"" + filename + "\"  ", 140, "QlmProductMgr.Save");
                QlmFile.BackupOldLicenseXMLFile(filename, ".bak", ref sBackupFilename);
                settings = new XmlWriterSettings();
                // Entitize writes line breaks inside attribute values as character references, so
                // multi-line ProductData and notes keep their CR/LF when Load reads them back.
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                xmlWriter = XmlWriter.Create(filename, settings);
                xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                xmlWriter.WriteStartElement(XML_PRODUCTS);
                xmlWriter.WriteAttributeString("Version", "2.0");
                xmlWriter.WriteStartElement("General");

                lock (ProductsLock)
                {
                    foreach (QlmProduct product in m_products.Values)
                    {
                        xmlWriter.WriteStartElement(XML_PRODUCT);
                        xmlWriter.WriteAttributeString(XML_ATT_NAME, product.ProductName);
                        xmlWriter.WriteAttributeString(XML_ATT_ID, product.ProductID.ToString());
                        xmlWriter.WriteAttributeString(XML_ATT_MAJOR, product.MajorVersion.ToString());
                        xmlWriter.WriteAttributeString(XML_ATT_MINOR, product.MinorVersion.ToString());
                        xmlWriter.WriteAttributeString(XML_ATT_VENDOR_PRODUCT_ID, product.VendorProductID);
                        xmlWriter.WriteAttributeString(XML_ATT_VENDOR_ID, product.VendorID);
                        xmlWriter.WriteAttributeString(XML_ATT_UNIQUE_ID, product.UniqueID);
                        // Dates use the same patterns Load parses: yyyyMMddHHmmss for ModifiedDate
                        // and yyyyMMdd for ReleaseDate.
                        xmlWriter.WriteAttributeString(XML_ATT_MODIFIEDDATE, QlmDateTime.DateTimeToStr(product.ModifiedDate, "yyyyMMddHHmmss", false));
                        xmlWriter.WriteAttributeString(XML_ATT_RELEASEDATE, QlmDateTime.DateTimeToStr(product.ReleaseDate, "yyyyMMdd", true));
                        xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION, product.LatestVersion);
                        xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION_URL, product.LatestVersionUrl);
                        xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION_NOTES, product.LatestVersionNotes);
                        xmlWriter.WriteAttributeString(XML_ATT_PRODUCTDATA, product.ProductData);
                        xmlWriter.WriteAttributeString(XML_ATT_PRODUCTPROPERTIES, product.ProductProperties);
                        xmlWriter.WriteAttributeString(XML_ATT_FEATURES, product.Features.ToString());
                        // Only the encrypted private key is written, never the plain PrivateKey
                        // attribute, so the next Load takes the Decrypt branch of
                        // SetupVendorPrivateKey.
                        encryptedKey = QlmCommon.Encrypt(product.PrivateKey, QlmCommon.GetProtectionKey());
                        xmlWriter.WriteAttributeString(XML_ATT_EPRIVATE_KEY, encryptedKey);
                        xmlWriter.WriteAttributeString(XML_ATT_KEY, product.EncryptionKey);
                        xmlWriter.WriteAttributeString(XML_ATT_PUBLIC_KEY, product.PublicKey);
                        xmlWriter.WriteAttributeString("MKey", product.MEncryptionKey);
                        encryptedKey = QlmCommon.Encrypt(product.MobilePrivateKey, QlmCommon.GetProtectionKey());
                        xmlWriter.WriteAttributeString(XML_ATT_MOBILE_EPRIVATE_KEY, encryptedKey);
                        xmlWriter.WriteAttributeString(XML_ATT_MOBILE_PUBLIC_KEY, product.MobilePublicKey);
                        // Booleans are written with bool.ToString, giving "True" or "False", which
                        // Load parses back with Convert.ToBoolean.
                        xmlWriter.WriteAttributeString(XML_ATT_AVAILABLE_TO_CUSTOMERS, product.AvailableToCustomers.ToString());
                        xmlWriter.WriteAttributeString(XML_ATT_INCLUDE_ON_CUSTOMER_SITE, product.IncludeOnCustomerSite.ToString());
                        // Status is written as the enum name, matching the Enum.Parse in Load.
                        xmlWriter.WriteAttributeString(XML_ATT_STATUS, product.Status.ToString());
                        xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_ENCRYPTIONKEYS, product.KeyHistory.EncryptionKeysToString(true, true, true));
                        xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_MENCRYPTIONKEYS, product.KeyHistory.MEncryptionKeysToString(true, true, true));
                        xmlWriter.WriteEndElement();
                    }
                }
                xmlWriter.WriteEndElement();
                xmlWriter.Close();
                result = true;
                ProductsUpdated(filename, string.Empty, string.Empty, initiator);
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "QlmProductMgr.Save - File \"" + filename + "\"", 10, "QlmProductMgr.Save");
                throw ex;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Writes a product file straight from a serialised data set, without touching the
        /// in-memory list and without raising ProductsUpdated. The sPrivateKey and sMPrivateKey
        /// columns are encrypted into the encrypted-key attributes, which Load runs through
        /// Decrypt. Missing optional columns are skipped, while a missing required column
        /// throws and is rethrown.
        /// </summary>
        public bool Save(string filename, string dataSet, string initiator)
        {
            string sBackupFilename = null;
            XmlWriterSettings settings;
            XmlWriter xmlWriter = null;
            DataSet ds;
            string sProductID;
            bool result = false;
            try
            {
                QlmCommon.TraceLine(IsUtils.IsApp.m_evtLog, "Saving Product File 2 - \"" + filename + "\"  ", 145, "QlmProductMgr.Save2");
                QlmFile.BackupOldLicenseXMLFile(filename, ".bak", ref sBackupFilename);
                settings = new XmlWriterSettings();
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                xmlWriter = XmlWriter.Create(filename, settings);
                xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                xmlWriter.WriteStartElement(QlmProductMgr.XML_PRODUCTS);
                xmlWriter.WriteAttributeString("Version", "2.0");
                xmlWriter.WriteStartElement("General");
                // The data set is parsed only after the root and General elements are open; a null
                // set or one without tables produces a file with no PRODUCT elements, and rows are
                // written in the order of the first table.
                ds = QlmDataAccess.LoadDataSetFromXml(dataSet);

                if ((ds != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataRow drProducts in ds.Tables[0].Rows)
                    {
                        // ProductID, Name, Major, Minor, VendorProductID, VendorID, Status,
                        // Features, Key and MKey are the required columns, read outside any local
                        // try.
                        sProductID = Convert.ToString(drProducts["ProductID"]);
                        xmlWriter.WriteStartElement(QlmProductMgr.XML_PRODUCT);
                        xmlWriter.WriteAttributeString(XML_ATT_ID, sProductID.Trim());
                        xmlWriter.WriteAttributeString(XML_ATT_NAME, Convert.ToString(drProducts[XML_ATT_NAME]).Trim());
                        xmlWriter.WriteAttributeString(XML_ATT_MAJOR, Convert.ToString(drProducts[XML_ATT_MAJOR]).Trim());
                        xmlWriter.WriteAttributeString(XML_ATT_MINOR, Convert.ToString(drProducts[XML_ATT_MINOR]).Trim());
                        xmlWriter.WriteAttributeString(XML_ATT_VENDOR_PRODUCT_ID, Convert.ToString(drProducts[XML_ATT_VENDOR_PRODUCT_ID]).Trim());
                        xmlWriter.WriteAttributeString(XML_ATT_VENDOR_ID, Convert.ToString(drProducts[XML_ATT_VENDOR_ID]).Trim());
                        // UniqueID is written only when the table has that column, so a file
                        // written from a table lacking it gets its IDs assigned by the next Load.
                        if (drProducts.Table.Columns.Contains(XML_ATT_UNIQUE_ID))
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_UNIQUE_ID, Convert.ToString(drProducts[XML_ATT_UNIQUE_ID]).Trim());
                        }

                        // ModifiedDate defaults to the current UTC time and ReleaseDate to the
                        // current local date when the column is missing or does not hold a
                        // DateTime.
                        string dtModifiedDate = QlmDateTime.DateTimeToStr(DateTime.UtcNow, "yyyyMMddHHmmss", false);
                        if (drProducts.Table.Columns.Contains(XML_ATT_MODIFIEDDATE))
                        {
                            try
                            {
                                dtModifiedDate = QlmDateTime.DateTimeToStr((DateTime)drProducts[XML_ATT_MODIFIEDDATE], "yyyyMMddHHmmss", false);
                            }
                            catch
                            {
                            }
                        }
                        xmlWriter.WriteAttributeString(XML_ATT_MODIFIEDDATE, dtModifiedDate);

                        string dtReleaseDate = string.Empty;
                        try
                        {
                            dtReleaseDate = QlmDateTime.DateTimeToStr((DateTime)drProducts[XML_ATT_RELEASEDATE], "yyyyMMdd", true);
                        }
                        catch
                        {
                            dtReleaseDate = QlmDateTime.DateTimeToStr(DateTime.Now, "yyyyMMdd", true);
                        }
                        xmlWriter.WriteAttributeString(XML_ATT_RELEASEDATE, dtReleaseDate);

                        xmlWriter.WriteAttributeString(XML_ATT_STATUS, Convert.ToString(drProducts[XML_ATT_STATUS]).Trim());
                        xmlWriter.WriteAttributeString(XML_ATT_FEATURES, Convert.ToString(drProducts[XML_ATT_FEATURES]).Trim());
                        xmlWriter.WriteAttributeString(XML_ATT_KEY, Convert.ToString(drProducts[XML_ATT_KEY]).Trim());
                        xmlWriter.WriteAttributeString("MKey", Convert.ToString(drProducts["MKey"]).Trim());
                        try
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_PRODUCTDATA, Convert.ToString(drProducts[XML_ATT_PRODUCTDATA]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_PRODUCTPROPERTIES, Convert.ToString(drProducts[XML_ATT_PRODUCTPROPERTIES]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_EPRIVATE_KEY, QlmCommon.Encrypt(Convert.ToString(drProducts["sPrivateKey"]).Trim(), QlmCommon.GetProtectionKey()));
                            xmlWriter.WriteAttributeString(XML_ATT_PUBLIC_KEY, Convert.ToString(drProducts["sPublicKey"]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_ENCRYPTIONKEYS, Convert.ToString(drProducts[XML_ATT_PREVIOUS_ENCRYPTIONKEYS]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_PREVIOUS_MENCRYPTIONKEYS, Convert.ToString(drProducts[XML_ATT_PREVIOUS_MENCRYPTIONKEYS]).Trim());
                        }
                        catch
                        {
                        }
                        try
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_MOBILE_EPRIVATE_KEY, QlmCommon.Encrypt(Convert.ToString(drProducts["sMPrivateKey"]).Trim(), QlmCommon.GetProtectionKey()));
                            xmlWriter.WriteAttributeString(XML_ATT_MOBILE_PUBLIC_KEY, Convert.ToString(drProducts["sMPublicKey"]).Trim());
                        }
                        catch
                        {
                        }
                        // LatestVersion and LatestVersionUrl are written only when non-empty; Load
                        // leaves the product's own default in place when they are absent.
                        try
                        {
                            string sLatestVersion = Convert.ToString(drProducts[XML_ATT_LATEST_VERSION]).Trim();
                            if (!string.IsNullOrEmpty(sLatestVersion))
                            {
                                xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION, sLatestVersion);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            string sLatestVersionUrl = Convert.ToString(drProducts[XML_ATT_LATEST_VERSION_URL]).Trim();
                            if (!string.IsNullOrEmpty(sLatestVersionUrl))
                            {
                                xmlWriter.WriteAttributeString(XML_ATT_LATEST_VERSION_URL, sLatestVersionUrl);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            xmlWriter.WriteAttributeString(XML_ATT_AVAILABLE_TO_CUSTOMERS, Convert.ToString(drProducts["bIncludeInCheckForUpdates"]).Trim());
                            xmlWriter.WriteAttributeString(XML_ATT_INCLUDE_ON_CUSTOMER_SITE, Convert.ToString(drProducts["bIncludeOnCustomerSite"]).Trim());
                        }
                        catch
                        {
                        }

                        xmlWriter.WriteEndElement();
                    }
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.Close();
                result = true;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "QlmProductMgr.Save - File \"" + filename + "\"", 25, "QlmProductMgr.Save2");
                throw ex;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
            return result;
        }

        #region ProductsUpdated event

        public delegate void ProductsUpdatedEventHandler(string productsFilename, string queriesFilename, string vendorID, string initiator);
        /// <summary>
        /// Static, so one subscriber list covers every manager; both explicit saves and the save at
        /// the end of an upgrading Load raise it.
        /// </summary>
        public static event ProductsUpdatedEventHandler OnProductsUpdated;

        /// <summary>
        /// Does nothing without subscribers; otherwise dispatch is handed to
        /// QlmServerCallbackEvents.CallProductsUpdated together with the handler list. Save passes
        /// an empty queries filename and vendor ID.
        /// </summary>
        public static void ProductsUpdated(string filename, string queriesFilename, string vendorID, string initiator)
        {
            if (OnProductsUpdated != null)
            {
                QlmServerCallbackEvents.CallProductsUpdated(OnProductsUpdated, filename, queriesFilename, vendorID, initiator);
            }
        }
        #endregion
        /// <summary>
        /// Removes all the products from the current list.
        /// </summary>
        /// <returns>Returns true if the products were cleared</returns>
        public bool Clear()
        {
            // Returns false only when clearing threw; an empty or already cleared list gives true.
            bool result = true;
            try
            {
                lock (this.ProductsLock)
                {
                    if (m_products != null)
                    {
                        m_products.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "Error clearing the products", 80, "SIL:QlmProductMgr:ARK-2.5c");
                return false;
            }
            return result;
        }

        /// <summary>
        /// Adds a new product to the current list of products.
        /// </summary>
        /// <param name="product">The product that needs to be added</param>
        /// <returns>Returns true if the product was added successfully</returns>
        public bool AddProduct(QlmProduct product)
        {
            // Stored under product.Key; a key already present makes Add throw, which is logged and
            // reported as false while the existing entry stays. A null product also fails here
            // because its Key is read.
            bool result = true;
            try
            {
                lock (this.ProductsLock)
                {
                    m_products.Add(product.Key, product);
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "Error adding a product", 5, "SIL:QlmProductMgr:ARK-2.5b");
                return false;
            }
            return result;
        }

        #region lookup products
        /// <summary>
        /// The short forms include deleted products; passing false skips only those whose status is
        /// Deleted, not DeletedUploaded.
        /// </summary>
        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion)
        {
            return FindProduct(productID, majorVersion, minorVersion, true);
        }

        public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                lock (this.ProductsLock)
                {
                    foreach (QlmProduct product in m_products.Values)
                    {
                        // The first match in key order is returned, so with several entries for
                        // the same ID and version the later ones are never reached.
                        if ((product.ProductID != productID) ||
                            (majorVersion != product.MajorVersion) ||
                            (minorVersion != product.MinorVersion) ||
                            (!includeDeleted && product.Status == QlmProduct.EProductStatus.Deleted))
                        {
                            continue;
                        }
                        return product;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "productID=" + productID, 30, "SIL:QlmProductMgr:ARK-2.5c");
            }
            return null;
        }

        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion)
        {
            return FindProduct(productName, majorVersion, minorVersion, true);
        }

        public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion, bool includeDeleted)
        {
            try
            {
                lock (this.ProductsLock)
                {
                    foreach (QlmProduct product in m_products.Values)
                    {
                        // Names are compared through QlmStringUtils.Equals; otherwise the rules
                        // match the ID overload.
                        if ((!QlmStringUtils.Equals(product.ProductName, productName)) ||
                            (majorVersion != product.MajorVersion) ||
                            (minorVersion != product.MinorVersion) ||
                            (!includeDeleted && product.Status == QlmProduct.EProductStatus.Deleted))
                        {
                            continue;
                        }
                        return product;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "productName=" + productName, 40, "SIL:QlmProductMgr:ARK-2.5c");
            }
            return null;
        }

        /// <summary>
        /// Matches the text a product shows as "Name, Major, Minor", ignoring case; for a product
        /// MyApp 2.1 the text "myapp, 2, 1" matches while "MyApp 2.1" does not. Null entries are
        /// skipped.
        /// </summary>
        public QlmProduct FindProduct(string productText)
        {
            try
            {
                lock (this.ProductsLock)
                {
                    foreach (QlmProduct product in m_products.Values)
                    {
                        if (product != null)
                        {
                            string thisProductText = product.ProductName + ", " + product.MajorVersion + ", " + product.MinorVersion;
                            if (string.Compare(productText, thisProductText, true) == 0)
                            {
                                return product;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "productText=" + productText, 65, "SIL:QlmProductMgr.FindProduct:ARK-2.5c");
            }
            return null;
        }

        /// <summary>
        /// Returns the first product in key order whose UniqueID equals id under
        /// QlmStringUtils.Equals, or null when none does or the scan threw.
        /// </summary>
        public QlmProduct FindProductByUniqueID(string id)
        {
            try
            {
                lock (this.ProductsLock)
                {
                    foreach (QlmProduct product in m_products.Values)
                    {
                        if (product != null)
                        {
                            if (QlmStringUtils.Equals(product.UniqueID, id))
                            {
                                return product;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "productText=" + id, 66, "SIL:QlmProductMgr.FindProductByUniqueID");
            }
            return null;
        }

        /// <summary>
        /// Picks the highest version, by major and then minor, of a product that is available to
        /// customers and released on or before the renewal date. Only the date parts are compared.
        /// For example, with 1.5, 2.0 and 2.3, where 2.3 is released after the renewal date, the
        /// result is 2.0. Returns null when nothing qualifies. The scan runs under ProductsLock.
        /// </summary>
        public QlmProduct FindLatestProductVersion(int productID, DateTime maintenanceRenewalDate)
        {
            QlmProduct productResult = null;
            try
            {
                // Starting at -1 lets the first qualifying product win, since any major version of
                // 0 or more exceeds it.
                int iMajorVersion = -1;
                int iMinorVersion = -1;
                lock (this.ProductsLock)
                {
                    foreach (QlmProduct product in m_products.Values)
                    {
                        if (product.AvailableToCustomers && (product.ProductID == productID) && (QlmDateTime.IsSameOrEarlierDateOnly(product.ReleaseDate, maintenanceRenewalDate)))
                        {
                            if (product.MajorVersion > iMajorVersion)
                            {
                                iMajorVersion = product.MajorVersion;
                                iMinorVersion = product.MinorVersion;
                                productResult = product;
                                // After a new major is taken the minor test is skipped; the next
                                // branch only raises the minor within the same major, so products
                                // with equal versions keep the first one in key order.
                                continue;
                            }
                            if ((product.MajorVersion == iMajorVersion) && (product.MinorVersion > iMinorVersion))
                            {
                                iMinorVersion = product.MinorVersion;
                                productResult = product;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "productID=" + productID, 30, "SIL:QlmProductMgr:ARK-2.5c");
            }
            return productResult;
        }

        #endregion

        /// <summary>
        /// Determines if a product already exists in the list.
        /// </summary>
        /// <param name="productToFind">The product that needs to be found</param>
        /// <returns>True if the product was found, false otherwise</returns>
        public bool ProductExists(QlmProduct productToFind)
        {
            // Matches with == against each stored product and returns at the first hit; an
            // exception is logged and gives false.
            try
            {
                foreach (QlmProduct product in m_products.Values)
                {
                    if (productToFind == product)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, 45, "SIL:QlmProductMgr:ARK-2.5c");
            }
            return false;
        }

        /// <summary>
        /// Removes a product.
        /// </summary>
        /// <param name="productToRemove">The product that needs to be removed</param>
        /// <returns>True if the product was removed successfully false otherwise</returns>
        public bool RemoveProduct(QlmProduct productToRemove)
        {
            bool bRemoved = false;
            try
            {
                lock (this.ProductsLock)
                {
                    // Returns straight after Remove, so the enumeration of Values never continues
                    // past the change.
                    foreach (QlmProduct product in m_products.Values)
                    {
                        if (productToRemove == product)
                        {
                            m_products.Remove(product.Key);
                            bRemoved = true;
                            return bRemoved;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "Error removing a product", 50, "SIL:QlmProductMgr:ARK-2.5c");
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh license object with the admin key and web service credentials, asks the
        /// service for the downloadable product list, and passes the returned text to AddProducts
        /// only when QlmActivations.Activate reports success. A failed activation returns false
        /// with its error in errorMessage; any exception is logged and rethrown as a new Exception
        /// whose message also holds the raw result and the service error text.
        /// </summary>
        public bool DownloadProduct(string webServiceUrl, string adminEncryptionKey, QlmLicenseLib.WebServiceCredentials ws, ref string errorMessage)
        {
            bool bResult = false;
            string sResult = string.Empty;
            string sErrorMessage = string.Empty;
            try
            {
                QlmLicenseLib.QlmLicense license = QlmLicenseLib.QlmLicenseFactory.GetQlmLicenseObject(false, string.Empty, string.Empty, string.Empty, false);
                license.AdminEncryptionKey = adminEncryptionKey;
                QlmLicenseLib.QlmLicense.SetCredentials(license, ws);

                DateTime dtUploadDate = DateTime.MinValue;
                QlmLicenseLib.QlmProducts.QueryDownloadableProductList(license, webServiceUrl, ref dtUploadDate, ref sResult, ref sErrorMessage);

                QlmLicenseLib.ILicenseInfo licInfo = new QlmLicenseLib.LicenseInfo();
                string strError = string.Empty;
                if (QlmLicenseLib.QlmActivations.Activate(license, sErrorMessage, ref licInfo, ref strError))
                {
                    AddProducts(sResult);
                    bResult = true;
                }
                else
                {
                    errorMessage = strError;
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("An error has occurred trying to download the product definition - {0} - {1} - {2}", ex.Message, sResult, sErrorMessage);
                QlmCommon.LogException(ex, errorMessage, 20, "SIL:QlmProductMgr:ARK-2.5");
                throw new Exception(errorMessage);
            }
            return bResult;
        }

        #region Get Product Details
        /// <summary>
        /// Formats one report line. Non-plain formats HTML-encode the value, so "&lt;" becomes
        /// "&amp;lt;". A named line reads "Computer ID:ABC" plus CRLF in plain text, with no space
        /// after the colon, and "&lt;p&gt;Computer ID: ABC&lt;/p&gt;" in either HTML form. An empty
        /// name gives an indented value line, used for the feature list.
        /// </summary>
        private string DisplayResult(string sAttributeName, string sValue, QlmProductMgr.DisplayFormat displayFormat)
        {
            if (displayFormat != QlmProductMgr.DisplayFormat.PlainText)
            {
                sValue = WebUtility.HtmlEncode(sValue);
            }
            if (sAttributeName.Length == 0)
            {
                if (displayFormat == QlmProductMgr.DisplayFormat.SimplifiedHtml)
                {
                    string strTemp = string.Empty;
                    // The name is empty in this branch, so the loop adds 30 spaces; the Html
                    // branch below adds 20 "&nbsp;" entities and plain text a single space. For
                    // example ("", "x", Html) yields "<p>", then 20 "&nbsp;", then "x</p>".
                    int iNbLoop = 30 - sAttributeName.Length;
                    for (int i = 0; i < iNbLoop; i++)
                    {
                        strTemp += " ";
                    }
                    return string.Format("<p>{0}{1}</p>", strTemp, sValue);
                }
                else if (displayFormat == QlmProductMgr.DisplayFormat.Html)
                {
                    string strTemp = string.Empty;
                    int iNbLoop = 20 - sAttributeName.Length;
                    for (int i = 0; i < iNbLoop; i++)
                    {
                        strTemp += "&nbsp;";
                    }
                    return string.Format("<p>{0}{1}</p>", strTemp, sValue);
                }
                else
                {
                    return string.Format("{0}{1}\r\n", " ", sValue);
                }
            }
            else if (displayFormat == QlmProductMgr.DisplayFormat.SimplifiedHtml)
            {
                return string.Format("<p>{0}: {1}</p>", sAttributeName, sValue);
            }
            else if (displayFormat == QlmProductMgr.DisplayFormat.Html)
            {
                return string.Format("<p>{0}: {1}</p>", sAttributeName, sValue);
            }
            else
            {
                string name = sAttributeName + ":";
                return string.Format("{0}{1}\r\n", name, sValue);
            }
        }

        public QlmProduct GetProduct(QlmLicenseLib.QlmLicense license, string licenseKey, string computerID)
        {
            // A productID of -1 lets any product match.
            return GetProduct(license, licenseKey, computerID, -1);
        }

        public QlmProduct GetProduct(string licenseKey, string computerID, int productID)
        {
            // A new license object is made on each call; a matched product keeps it through
            // SetLicense.
            QlmLicenseLib.QlmLicense license = QlmLicenseLib.QlmLicenseFactory.GetQlmLicenseObject(false, string.Empty, string.Empty, string.Empty, false);
            return GetProduct(license, licenseKey, computerID, productID);
        }

        /// <summary>
        /// Tries each product in key order, or only those with productID when it is not -1, by
        /// loading its details into the license, setting its current encryption and private keys
        /// and validating licenseKey for computerID. If the status is not accepted, each stored key
        /// pair is tried the same way. The first accepted combination is recorded on the product
        /// and the product returned; a product that throws is logged and the search moves on. The
        /// license object is reused, so after a miss it holds the settings of the last pair tried.
        /// </summary>
        public QlmProduct GetProduct(QlmLicenseLib.QlmLicense license, string licenseKey, string computerID, int productID)
        {
            int licenseStatus = 8;
            // A null license or list, or an empty license key, returns null before any validation.
            if ((m_products == null) || (license == null) || (m_products.Values == null) || (string.IsNullOrEmpty(licenseKey)))
            {
                return null;
            }
            foreach (QlmProduct product in m_products.Values)
            {
                try
                {
                    if ((product == null) || ((productID != -1) && (product.ProductID != productID)))
                    {
                        continue;
                    }
                    QlmLicenseLib.QlmLicense.LoadProductDetails(license, product.ProductID, product.ProductName, product.MajorVersion, product.MinorVersion, product.VendorProductID, product.VendorID);

                    QlmLicenseLib.QlmLicense.SetEncryptionKey(license, product.EncryptionKey);
                    QlmLicenseLib.QlmLicense.SetPrivateKey(license, product.PrivateKey);
                    QlmLicenseLib.QlmLicense.ValidateLicense(license, licenseKey, computerID);
                    licenseStatus = (int)license.LicenseStatus;
                    if (IsLicenseAccepted(licenseStatus))
                    {
                        product.SetLicense(license);
                        return product;
                    }

                    // Stored key pairs are tried in the order the product lists them, only after
                    // its current keys have failed.
                    foreach (QlmKeyPair keyPair in product.KeyPairs)
                    {
                        QlmLicenseLib.QlmLicense.SetEncryptionKey(license, keyPair.EncryptionKey);
                        QlmLicenseLib.QlmLicense.SetPrivateKey(license, keyPair.PrivateKey);
                        QlmLicenseLib.QlmLicense.ValidateLicense(license, licenseKey, computerID);
                        licenseStatus = (int)license.LicenseStatus;
                        if (!IsLicenseAccepted(licenseStatus))
                        {
                            continue;
                        }
                        // The matching pair becomes the product's active pair, dated
                        // DateTime.MinValue, before the license is attached.
                        product.SetActiveKeyPair(new QlmKeyPair(keyPair.EncryptionKey, keyPair.PrivateKey, DateTime.MinValue));
                        product.SetLicense(license);
                        return product;
                    }
                }
                catch (Exception ex)
                {
                    QlmCommon.LogException(ex, 120, "SIL:QlmProductMgr:ARK-2.5b");
                }
            }
            return null;
        }

        /// <summary>
        /// True when any of the bits 2, 4, 64 or 512 is set in the status. For example 6 (2 and 4)
        /// and 516 (4 and 512) are accepted, while 8 or 0 is not; the starting value 8 in
        /// GetProduct is replaced by a real status before this is called.
        /// </summary>
        private static bool IsLicenseAccepted(int licenseStatus)
        {
            return ((licenseStatus & 4) == 4) ||
                ((licenseStatus & 512) == 512) ||
                ((licenseStatus & 64) == 64) ||
                ((licenseStatus & 2) == 2);
        }

        /// <summary>
        /// Renders seven fixed lines from the caller's values alone, in the order written, without
        /// any license or product lookup; the maintenance date uses the current culture's
        /// DateTime.ToString. An exception stops the text at the line that failed.
        /// </summary>
        public bool GetLicenseDetailsWithoutValidation(string activationKey, string computerID, int numLicenses, int availableLicenses, int floatingSeats, QlmProductMgr.DisplayFormat displayFormat, int productID, int majorVersion, int minorVersion, bool masterRecordView, DateTime subscriptionExpiryDate, bool displayAnalyticsData, QlmLicenseLib.ELicenseModel licenseModel, out string licenseResults)
        {
            bool bRet = false;

            licenseResults = string.Empty;

            try
            {
                licenseResults += DisplayResult("Activation Information", activationKey, displayFormat);
                licenseResults += DisplayResult("Computer ID", computerID, displayFormat);
                licenseResults += DisplayResult("Number of Computers for which application license is valid", numLicenses.ToString(), displayFormat);
                licenseResults += DisplayResult("Licenses available", availableLicenses.ToString(), displayFormat);
                licenseResults += DisplayResult("Floating Seats Purchased", floatingSeats.ToString(), displayFormat);
                licenseResults += DisplayResult("Maintenance Valid Until", subscriptionExpiryDate.ToString(), displayFormat);
                licenseResults += DisplayResult("License Model", licenseModel.ToString(), displayFormat);
            }
            catch
            {
            }

            return bRet;
        }

        /// <summary>
        /// Produces two reports: analyticsResults from the server's analytics when asked for, and
        /// licenseResults from validating licenseKey against the products here.
        /// ValidateNetClientFolders is forced on for the call and restored in the finally block
        /// whatever happens. Returns true only when a matching product is found and
        /// QlmLicenses.GetLicenseDetails succeeds; an exception returns false with whatever text
        /// had been built.
        /// </summary>
        public bool GetLicenseDetails(QlmLicenseLib.QlmLicense license, string licenseKey, string activationKey, string computerID, int numLicenses, int availableLicenses, int floatingSeats, QlmProductMgr.DisplayFormat displayFormat, int productID, int majorVersion, int minorVersion, bool masterRecordView, DateTime subscriptionExpiryDate, bool displayAnalyticsData, QlmLicenseLib.ELicenseModel licenseModel, out string licenseResults, out string analyticsResults)
        {
            QlmLicenseLib.ELicenseStatus iLicenseStatus;
            string multiUserInfo;
            string strActivationDate = null;
            bool bRet = false;

            licenseResults = string.Empty;
            analyticsResults = string.Empty;

            bool prevValidateFolders = license.ValidateNetClientFolders;
            try
            {
                license.ValidateNetClientFolders = true;

                QlmLicenseLib.QlmAnalytics activateAnalytics = QlmLicenseLib.QlmLicenseFactory.GetQlmAnalytics(license);
                QlmLicenseLib.AnalyticsInfo anaInfo = null;
                if (displayAnalyticsData)
                {
                    // Analytics need both a computer ID and an activation key; without either,
                    // analyticsResults stays empty.
                    if ((!string.IsNullOrEmpty(computerID)) && (!string.IsNullOrEmpty(activationKey)))
                    {
                        QlmLicenseLib.QlmActivations.GetLicenseAnalytics(activateAnalytics, activationKey, computerID, out anaInfo, out multiUserInfo);
                        if (anaInfo != null)
                        {
                            // The four analytics lines appear only when AdditionalInfo is
                            // non-empty. The last connected date is shown in local time as
                            // "yyyy-MM-dd HH:mm", or as an empty value when it is
                            // DateTime.MinValue.
                            if (!string.IsNullOrEmpty(anaInfo.AdditionalInfo))
                            {
                                analyticsResults = analyticsResults + DisplayResult("Activation Description", anaInfo.Description, displayFormat);
                                analyticsResults = analyticsResults + DisplayResult("Computer Name", anaInfo.ComputerName, displayFormat);
                                analyticsResults = analyticsResults + DisplayResult("Last Version Ran", anaInfo.LastVersionRan, displayFormat);
                                strActivationDate = string.Empty;
                                if (anaInfo.LastConnectedDate > DateTime.MinValue)
                                {
                                    DateTime dtTemp = anaInfo.LastConnectedDate;
                                    dtTemp = dtTemp.ToLocalTime();
                                    strActivationDate = dtTemp.ToString("yyyy-MM-dd HH:mm");
                                }
                                analyticsResults = analyticsResults + DisplayResult("Last Connected Date", strActivationDate, displayFormat);
                            }

                            if (anaInfo.LicenseInfo != null)
                            {
                                // When the server returns subscriber information, its purchased
                                // count, available count, floating seats and subscription date
                                // replace the caller's values for the rest of this report.
                                if (!string.IsNullOrEmpty(anaInfo.LicenseInfo.SubscriberInfo))
                                {
                                    numLicenses = anaInfo.LicenseInfo.NumLicensesPurchased;
                                    availableLicenses = anaInfo.LicenseInfo.AvailableLicenses;
                                    floatingSeats = anaInfo.LicenseInfo.FloatingSeats;
                                    subscriptionExpiryDate = anaInfo.LicenseInfo.SubscriptionDate;
                                }
                            }
                        }
                    }
                }
                // The lookup is set on the license before GetProduct validates the key with it.
                QlmLicenseLib.QlmLicense.SetLicenceLookup(license, QlmLicenseLib.QlmFiles.GetLicenseLookup());

                QlmProduct cProduct = GetProduct(license, licenseKey, computerID, productID);
                if (cProduct != null)
                {
                    if (QlmLicenseLib.QlmLicenses.GetLicenseDetails(cProduct, license, licenseKey, computerID, out licenseResults, out iLicenseStatus))
                    {
                        // licenseResults restarts here with the product heading, for example
                        // "MyApp 2.1" for name MyApp, major 2 and minor 1.
                        licenseResults = DisplayResult(All_Resources.ProductInfoHeading, string.Format("{0} {1}.{2}", cProduct.ProductName, cProduct.MajorVersion, cProduct.MinorVersion), displayFormat);
                        if (masterRecordView)
                        {
                            licenseResults = licenseResults + DisplayResult(All_Resources.Common_NumLicensesForApplication, license.NumLicenses.ToString(), displayFormat);
                            // The purchased count is listed only when it is known (not -1) and
                            // differs from the license's own count; floating seats appear only
                            // when there are more than one.
                            if ((numLicenses != -1) && (numLicenses != license.NumLicenses))
                            {
                                licenseResults = licenseResults + DisplayResult(CommonResources.NumLicensesPurchased, numLicenses.ToString(), displayFormat);
                            }
                            licenseResults = licenseResults + DisplayResult(CommonResources.LicensesAvailable, availableLicenses.ToString(), displayFormat);
                            if (floatingSeats > 1)
                            {
                                licenseResults = licenseResults + DisplayResult(CommonResources.FloatingSeats, floatingSeats.ToString(), displayFormat);
                            }
                        }
                        else if (!QlmLicenseLib.QlmLicenseUtils.IsNodeLocked(license, license.LicenseType) && (license.NumLicenses > 1))
                        {
                            // Outside the master view, a license that is not node-locked and
                            // covers more than one computer shows its count as floating seats.
                            licenseResults = licenseResults + DisplayResult(CommonResources.FloatingSeats, license.NumLicenses.ToString(), displayFormat);
                        }
                        // An empty edition is replaced on the license object itself before it is
                        // shown, so the license keeps that text afterwards.
                        if (license.Edition.Length == 0)
                        {
                            QlmMiscUtils.SetEdition(license, "Application Not Registered");
                        }
                        licenseResults = licenseResults + DisplayResult(CommonResources.LicenseTypeHeading, license.Edition, displayFormat);
                        _ = license.LicenseType;

                        if (license.IsEvaluation)
                        {
                            if (license.TrialDays > 0)
                            {
                                licenseResults = licenseResults + DisplayResult(CommonResources.TrialDays, license.TrialDays.ToString(), displayFormat);
                            }
                            DateTime dtExpiryDate = license.ExpiryDate;
                            if (dtExpiryDate != QlmDateTime.NullDateValue)
                            {
                                // When the license expires after the maintenance date, both dates
                                // are listed; otherwise, or with no maintenance date, only the
                                // expiry. For example an expiry three months past the maintenance
                                // date gives two lines.
                                if ((subscriptionExpiryDate != QlmDateTime.NullDateValue) && (dtExpiryDate > subscriptionExpiryDate))
                                {
                                    licenseResults = licenseResults + DisplayResult(CommonResources.LicenseExpiryDate, dtExpiryDate.ToShortDateString(), displayFormat);
                                    licenseResults = licenseResults + DisplayResult(CommonResources.MaintenanceExpiryDate, subscriptionExpiryDate.ToShortDateString(), displayFormat);
                                }
                                else
                                {
                                    licenseResults = licenseResults + DisplayResult(CommonResources.ExpiryDate, dtExpiryDate.ToShortDateString(), displayFormat);
                                }
                            }
                        }

                        if (licenseModel != QlmLicenseLib.ELicenseModel.Unknown)
                        {
                            licenseResults += DisplayResult(CommonResources.LicenseModelHeading, licenseModel.ToString(), displayFormat);
                        }
                        bool bHasFeaturesInfo = true;
                        // Feature levels 0 to 3 are read from the license, marked as selected on
                        // the product and listed under one heading, written before the first level
                        // that has any features. Each line reads level, value padded to three
                        // digits and name, such as "1 - 004 - Reports", through the indented
                        // empty-name form of DisplayResult.
                        for (int i = 0; i < 4; i++)
                        {
                            int iFeatureLicenseFlags = QlmLicenseLib.QlmLicenses.GetFeatures(license, i);
                            cProduct.SetSelectedFeatures(i, iFeatureLicenseFlags);
                            QlmLicenseLib.QlmFeatureInfo[] asFeatures = cProduct.GetFeatureInfos(i);
                            if (asFeatures.Length > 0)
                            {
                                if (bHasFeaturesInfo)
                                {
                                    licenseResults = licenseResults + DisplayResult(CommonResources.LevelFeatures, string.Empty, displayFormat);
                                    bHasFeaturesInfo = false;
                                }
                                foreach (QlmLicenseLib.QlmFeatureInfo feature in asFeatures)
                                {
                                    licenseResults += DisplayResult("", i.ToString() + " - " + feature.FeatureValue.ToString("D3") + " - " + feature.FeatureName, displayFormat);
                                }
                            }
                        }
                        bRet = true;
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                license.ValidateNetClientFolders = prevValidateFolders;
            }
            return bRet;
        }

        /// <summary>
        /// Filters pmgr in place and returns it: for each product here, pmgr's entry with the same
        /// ID and version is removed when its ModifiedDate falls on the same day as ours or
        /// earlier. What remains are pmgr's products that are missing here or were modified on a
        /// later day. Since only dates are compared, a change later on the same day counts as not
        /// modified. A failing lookup is traced and the next product is checked.
        /// </summary>
        public QlmProductMgr GetModifiedProducts(QlmProductMgr pmgr)
        {
            if ((m_products == null) || (m_products.Values == null))
            {
                return null;
            }
            foreach (QlmProduct product in m_products.Values)
            {
                try
                {
                    QlmProduct pCheck = QlmProduct.GetProduct(pmgr, product.ProductID, product.MajorVersion, product.MinorVersion);

                    if (pCheck != null)
                    {
                        if (QlmDateTime.IsSameOrEarlierDateOnly(pCheck.ModifiedDate, product.ModifiedDate))
                        {
                            pmgr.RemoveProduct(pCheck);
                        }
                    }
                }
                catch (Exception ex)
                {
                    QlmCommon.TraceLine(IsUtils.IsApp.m_evtLog, "QlmProductMgr.GetModifiedProducts Exception:" + ex.Message, 150, "SIL:QlmProductMgr:ARK-2.5");
                }
            }
            return pmgr;
        }

        #endregion
    }
}
