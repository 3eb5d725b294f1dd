/*
 * Keeps a set of license product definitions in memory, sorted and keyed by each product's
 * FullName, and moves that set between the list, an XML products file and dataset XML strings from
 * a web service download. Load parses PRODUCT elements and fills in missing unique ids and key
 * pairs through GetKeys; when it filled anything in, it rewrites the file through Save. Save
 * writes the list back with private keys encrypted and raises the static OnProductsUpdated event.
 * The list is shared state guarded by ProductsLock, and the static key fields give every product
 * loaded without keys in one process the same generated pair for its algorithm. Lookups scan the
 * list by id and version, by name, by display text or by unique id. GetProduct tries each
 * product's current and previous key pairs against a license key, and GetLicenseDetails turns the
 * matched product and license into a report built line by line with DisplayProperty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Data;
using IsUtils;
using EvmeVia;
using QlmLicenseLib;

namespace QlmServerUtils
{
  public class QlmProductMgr
  {
    #region Constants. Do not modify!

    /** 
     * Constants. Do not modify.
     **/
    private const string    MODULE_NAME = "QlmProductMgr";

    /// <summary>
    /// Element and attribute names are shared by Load, both Save overloads and LoadFromDataSet, so
    /// renaming one stops existing files or datasets from being read back. Save(filename,
    /// initiator) writes private keys only under EPrivateKey and MobileEPrivateKey. Load still
    /// accepts a plain PrivateKey or MobilePrivateKey attribute as a fallback.
    /// </summary>
    public const string     XML_PRODUCT                     = "PRODUCT";
    public const string     XML_PRODUCTS                    = "PRODUCTS";
    public const string     XML_ATT_ID                      = "ID";
    public const string     XML_ATT_NAME                    = "Name";
    public const string     XML_ATT_MAJOR                   = "Major";
    public const string     XML_ATT_MINOR                   = "Minor";
    public const string     XML_ATT_LATEST_VERSION          = "LatestVersion";
    public const string     XML_ATT_LATEST_VERSION_URL      = "LatestVersionUrl";
    public const string     XML_ATT_LATEST_VERSION_NOTES    = "LatestVersionNotes";
    public const string     XML_ATT_VENDOR_ID               = "VendorID";
    public const string     XML_ATT_VENDOR_PRODUCT_ID       = "VendorProductID";
    public const string     XML_ATT_KEY                     = "Key";
    public const string     XML_ATT_GUID                    = "GUID";
    public const string     XML_ATT_FEATURES                = "Features";
    public const string     XML_ATT_RELEASEDATE             = "ReleaseDate";
    public const string     XML_ATT_MODIFIEDDATE            = "ModifiedDate";
    public const string     XML_ATT_PRODUCTDATA             = "ProductData";
    public const string     XML_ATT_PRODUCTPROPERTIES       = "ProductProperties";
    public const string     XML_ATT_PRIVATE_KEY             = "PrivateKey";
    public const string     XML_ATT_EPRIVATE_KEY            = "EPrivateKey";
    public const string     XML_ATT_PUBLIC_KEY              = "PublicKey";
    public const string     XML_ATT_MOBILE_PRIVATE_KEY      = "MobilePrivateKey";
    public const string     XML_ATT_MOBILE_EPRIVATE_KEY     = "MobileEPrivateKey";
    public const string     XML_ATT_MOBILE_PUBLIC_KEY       = "MobilePublicKey";
    public const string     XML_ATT_AVAILABLE_TO_CUSTOMERS  = "IncludeInCheckForUpdates";
    public const string     XML_ATT_INCLUDE_ON_CUSTOMER_SITE = "IncludeOnCustomerSite";
    public const string     XML_ATT_PREVIOUS_ENCRYPTIONKEYS = "PreviousEncryptionKeys";
    public const string     XML_ATT_PREVIOUS_MENCRYPTIONKEYS = "PreviousMEncryptionKeys";
    public const string     XML_ATT_UNIQUE_ID               = "UniqueID";
    public const string     XML_ATT_STATUS                  = "Status";
    public const string     XML_ATT_UPLOADED_DATE           = "UploadedDate";

    /// <summary>
    /// Static, so the pair generated for the client algorithm is shared by every instance. It is
    /// made once in GetKeys and reused for every later product that is missing a key, for the rest
    /// of the process.
    /// </summary>
    private static string   m_PrivateKey = string.Empty;
    private static string   m_PublicKey = string.Empty;

    /// <summary>
    /// Pair for the mobile algorithm, also static and generated once. m_EPrivateKey holds RSA XML
    /// that includes the private parameters, and m_MEPrivateKey holds the public-only XML that
    /// GetKeys hands out as the public key.
    /// </summary>
    private static string   m_EPrivateKey = string.Empty;
    private static string   m_MEPrivateKey = string.Empty;

    #endregion

    #region Private Members

    /// <summary>
    /// Read by Load from the Status attribute of the PRODUCTS/VENDOR node, defaulting to 0 when the
    /// attribute is absent.
    /// </summary>
    private QlmProduct.EProductStatus m_VendorStatus;
    /// <summary>
    /// Holds "2.0" until Load replaces it with the PRODUCTS Version attribute, or with "1.0" when
    /// that attribute is missing or unreadable.
    /// </summary>
    private string          m_Version = "2.0";
    private string          m_Filename        = string.Empty;
    /// <summary>
    /// An empty value means SqlDateValueFormat falls back to the application setting.
    /// </summary>
    private string          m_SqlDateValueFormat = string.Empty;
    /// <summary>
    /// Taken by Load from the VENDOR LastModified attribute in QlmConst.SpecificDateFormat.
    /// </summary>
    private DateTime        m_fileLastModifiedDateUtc = DateTime.MinValue;

    /// <summary>
    /// Keyed by FullName. SortedList.Add throws on a duplicate key, so two products with the same
    /// FullName cannot both be held. Load logs and skips such a product, while LoadFromDataSet and
    /// the copying constructor let the exception escape.
    /// </summary>
    private SortedList<string, QlmProduct> m_Products = new SortedList<string, QlmProduct>();

    #endregion

    #region Public Members

    /** 
     * Constructors
     **/
    public readonly object ProductsLock = new object();

    public QlmProductMgr() { }

    /// <summary>
    /// Builds an independent manager holding one new QlmProduct per source product, each made
    /// through QlmProduct(prodOrg, deselectFeatures) and keyed by the source's FullName. The source
    /// is locked for the whole copy so its list cannot change mid-enumeration.
    /// </summary>
    public QlmProductMgr(QlmProductMgr productMgr, bool deselectFeatures)
    {
      lock (productMgr.ProductsLock)
      {
        foreach (QlmProduct prodOrg in productMgr.Products.Values)
        {
          QlmProduct newProd = new QlmProduct(prodOrg, deselectFeatures);
          m_Products.Add(prodOrg.FullName, newProd);
        }
      }
    }

    /**
     * DefaultProducts(): Checks if only the default products are loaded
     **/
    public bool DefaultProducts
    {
      get
      {
        bool result = false;

        try
        {
          // True only when there are exactly four products and they are the four built-in
          // commercial edition entries. A fifth product, or any one of the four missing, gives
          // false, and so does any exception.
          if ( (Products.Count == 4) &&
                Products.ContainsKey(AQlmProduct.QlmCommercialEdition.LRCEInfo.FullName) &&
                Products.ContainsKey(AQlmProduct.QlmCommercialEdition.POSInfo.FullName) &&
                Products.ContainsKey(AQlmProduct.QlmCommercialEdition.Server2Info.FullName) &&
                Products.ContainsKey(AQlmProduct.QlmCommercialEdition.TSEInfo.FullName) )
          {
            result = true;
          }
        }
        catch (Exception) { }

        return result;
    }
    }

    /**
     * SqlDateValueFormat: Returns the date-time-value portion of the INSERT INTO and UPDATE portion of the SQL statement
     **/
    public string SqlDateValueFormat
    {
      get
      {
        // Null or empty falls back to sqlDateValueFormat from the project settings, so setting the
        // property to "" restores the default.
        if (string.IsNullOrEmpty(m_SqlDateValueFormat) == true)
        {
          return QlmServerUtils.Properties.Settings.Default.sqlDateValueFormat;
        }
        return m_SqlDateValueFormat;
      }
      set { m_SqlDateValueFormat = value; }
    }

    /**
     * Products: A list of products.
     **/
    public SortedList<string, QlmProduct> Products
    {
        // Returns the live list, not a copy. Callers that enumerate or change it should hold
        // ProductsLock, as the class's own locking loops do, or a concurrent Load or Save can
        // throw or see a half-filled list.
        get { return m_Products; }
    }

    /**
     * ProductVersion : Returns the version of the XML products file
     **/
    public string ProductVersion
    {
        get
        {
            return m_Version;
        }
    }

    /**
     * Filename : gets/sets the name of the loaded/saved file
     **/
    public string Filename
    {
      get { return m_Filename; }
      set { m_Filename = value; }
    }

    #region Events

    /// <summary>
    /// Arguments are the products file, a queries file, a vendor id and an initiator tag. Save
    /// passes empty strings for the queries file and vendor id.
    /// </summary>
    public delegate void ProductsUpdatedEventHandler(string productsFilename, string queriesFilename, string vendorID, string initiator);
    /// <summary>
    /// Static, so handlers receive updates from every instance; Save and UpdateLocalProducts raise
    /// it through ProductsUpdated.
    /// </summary>
    public static event ProductsUpdatedEventHandler OnProductsUpdated;

    #endregion

    #endregion

    #region Private Methods

    /// <summary>
    /// Resolves one key pair for a product node, preferring the encrypted private-key attribute,
    /// then the plain one, and otherwise using the process-wide generated pair. mustSave is passed
    /// by ref and only ever set to true here. Across the Client and Mobile calls for every product
    /// it therefore builds up one flag telling Load whether the file needs rewriting. On an
    /// exception the log entry is written and prk and puk keep whatever was assigned before the
    /// failure.
    /// </summary>
    private void GetKeys(XmlNode productNode, string privateKeyxmlTag, string ePrivateKeyXmlTag, string publicKeyXmlTag, EncryptionAlgoritm encAlgorithm, out string prk, out string puk, ref bool mustSave)
    {
      prk = string.Empty;
      puk = string.Empty;

      try
      {
        prk = IsXmlUtils.GetStringAttribute(productNode, ePrivateKeyXmlTag, "");
        if (!string.IsNullOrEmpty(prk))
        {
          // The third argument to WriteInformation is the event id used by this module's log
          // entries; each call site uses its own number.
          IsApp.WriteInformation("Retrieving Encrypted Private Key", 85, MODULE_NAME);

          //Decrypt with the native QLM Server key (not with the vendor key)
          prk = IsCrypt.Decrypt(prk, QlmLanguageEncoding.b(QlmLanguageEncoding.a()));
          IsApp.WriteInformation("Decrypted Private Key successfully", 90, MODULE_NAME);
          // A decrypted key of 13 or 14 characters is cut to its first 12, and the file is marked
          // for rewriting so the shortened key is stored. For example, 14 characters become 12,
          // while 12 or 15 characters are left as they are.
          if ((prk.Length > 12) && (prk.Length <= 14))
          {
            prk = prk.Substring(0, 12);
            mustSave = true;
          }
        }
        else
        {
          // The plain attribute is the fallback when no encrypted value exists. mustSave is set so
          // Save rewrites the key, since Save stores it only in encrypted form.
          prk = IsXmlUtils.GetStringAttribute(productNode, privateKeyxmlTag, "");
          if (!string.IsNullOrEmpty(prk))
          {
            mustSave = true;
          }
        }

        puk = IsXmlUtils.GetStringAttribute(productNode, publicKeyXmlTag, "");
        // If either half is missing, both are replaced, so an existing private key is discarded
        // when the public key is absent. That keeps the two halves a matching pair.
        if (string.IsNullOrEmpty(prk) || string.IsNullOrEmpty(puk))
        {
          mustSave = true;
          IsApp.WriteInformation(string.Format("Generating new QLM keys or reading private key from products file"), 95, MODULE_NAME);
          // Client keys come from ObvaRa.GenerateKeyPair, and Mobile keys from a 1024-bit RSA
          // provider exported as XML. Each pair is generated only when its static field is still
          // empty.
          if (encAlgorithm == EncryptionAlgoritm.Client)
          {
            if (string.IsNullOrEmpty(m_PrivateKey))
            {
              IsApp.WriteInformation(string.Format("Generating keys for client license algorithm..."), 100, MODULE_NAME);
              ObvaRa csharpLib = new ObvaRa(5);
              csharpLib.GenerateKeyPair(out m_PrivateKey, out m_PublicKey);
              IsApp.WriteInformation(string.Format("Keys for client license algorithm generated successfully"), 105, MODULE_NAME);
            }
            prk = m_PrivateKey;
            puk = m_PublicKey;
          }
          else
          {
            if (string.IsNullOrEmpty(m_EPrivateKey))
            {
              IsApp.WriteInformation(string.Format("Generating keys for client license algorithm..."), 110, MODULE_NAME);
              RSACryptoServiceProvider csharpRSA = new RSACryptoServiceProvider(1024);

              m_EPrivateKey = csharpRSA.ToXmlString(true);
              m_MEPrivateKey = csharpRSA.ToXmlString(false);
              IsApp.WriteInformation(string.Format("Keys for client license algorithm generated successfully"), 115, MODULE_NAME);
            }

            prk = m_EPrivateKey;
            puk = m_MEPrivateKey;
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, "UpdateProduct", 60, MODULE_NAME);
      }
    }

    /// <summary>
    /// Returns the attribute's text, or an empty string when the attribute is missing. An
    /// exception, such as a node without an Attributes collection, also gives an empty string.
    /// </summary>
    private string GetAttributeValue(XmlNode node, string attribute)
    {
      string result = string.Empty;
      try
      {
        XmlAttribute att = node.Attributes[attribute];
        if (att != null)
        {
          result = att.Value.ToString();
        }
      }
      catch
      {
      }
      return result;
    }

    #endregion

    #region Public Methods

    /** 
     * LoadFromDataSet: Loads the Qlm products from an XML dataset
     * Input   : dataSet: contains the dataset xml file
     * Output  : Returns a bool with the result
     **/
    public bool LoadFromDataSet(string dataSet)
    {
      // Appends to the current list without clearing it, so a dataset that repeats a product
      // already held throws on the duplicate FullName. That exception is logged and rethrown, and
      // the rows before it stay added. Only the first table is read.
      bool result = false;
      try
      {
        DataSet dispoDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSet);
        // A null dataset or one with no tables adds nothing, yet still returns true.
        if ((dispoDataSet != null) && (dispoDataSet.Tables.Count > 0))
        {
          foreach (DataRow r in dispoDataSet.Tables[0].Rows)
          {
            DateTime rd = DateTime.MinValue;
            // The cast succeeds only when the column is typed DateTime; a missing column, DBNull
            // or a string value leaves DateTime.MinValue.
            try { rd = (DateTime)r[XML_ATT_RELEASEDATE]; }
            catch { }

            DateTime md =  DateTime.MinValue; 
            try { md = (DateTime)r[XML_ATT_MODIFIEDDATE]; }
            catch { }

            // An id that is missing or non-numeric stays -1, and the product is still added. Load,
            // by contrast, skips such entries.
            int id = -1;
            try { id = Convert.ToInt32(r[XML_ATT_ID].ToString().Trim()); }
            catch { }

            int major = 1;
            try { major = Convert.ToInt32(r[XML_ATT_MAJOR].ToString().Trim()); }
            catch { }

            // The minor version defaults to 1 here, whereas Load defaults it to 0.
            int minor = 1;
            try { minor = Convert.ToInt32(r[XML_ATT_MINOR].ToString().Trim()); }
            catch { }

            string uniqueID = string.Empty;
            try { uniqueID = r[XML_ATT_UNIQUE_ID].ToString().Trim(); }
            catch { }

            // Name, Key, Features and GUID are read outside any try. A dataset lacking one of
            // those columns throws and fails the whole load.
            QlmProduct product = new QlmProduct( r[XML_ATT_NAME].ToString(),
                                                 id, 
                                                 major, 
                                                 minor, 
                                                 r[XML_ATT_KEY].ToString().Trim(), 
                                                 r[XML_ATT_FEATURES].ToString().Trim(),
                                                 r[XML_ATT_GUID].ToString().Trim(),
                                                 rd,
                                                 md,
                                                 uniqueID );

            // The three LatestVersion columns are likewise required; only the later fields are
            // wrapped to tolerate missing columns.
            product.LatestVersion = r[XML_ATT_LATEST_VERSION].ToString().Trim();
            product.LatestVersionUrl = r[XML_ATT_LATEST_VERSION_URL].ToString().Trim();
            product.LatestVersionNotes = r[XML_ATT_LATEST_VERSION_NOTES].ToString().Trim();
            // Windows line breaks become HTML breaks, so "a\r\nb" turns into "a<br/>b"; a bare
            // "\n" is left unchanged.
            product.LatestVersionNotes = System.Text.RegularExpressions.Regex.Replace(product.LatestVersionNotes, @"\r\n", @"<br/>");
            try
            {
              product.ProductData = r[XML_ATT_PRODUCTDATA].ToString().Trim();
              product.ProductData = System.Text.RegularExpressions.Regex.Replace(product.ProductData, @"\r\n", @"<br/>");
            }
            catch
            {
            }
            try
            {
              product.ProductProperties = new QlmProductProperties(r[XML_ATT_PRODUCTPROPERTIES].ToString().Trim());
            }
            catch
            {
            }
            try 
            { 
              // Both keys are read in one try. If the PublicKey column is missing, the PrivateKey
              // column is not read either, and the same holds for the mobile pair below.
              product.PublicKey = r[XML_ATT_PUBLIC_KEY].ToString().Trim();
              product.PrivateKey = r[XML_ATT_PRIVATE_KEY].ToString().Trim(); 
            }
            catch 
            { 
            }
            try
            {
              product.VendorID = r[XML_ATT_VENDOR_ID].ToString().Trim();
            }
            catch
            {
            }
            try
            {
              product.VendorProductID = r[XML_ATT_VENDOR_PRODUCT_ID].ToString().Trim();
            }
            catch
            {
            }
            try 
            { 
              product.MobilePublicKey = r[XML_ATT_MOBILE_PUBLIC_KEY].ToString().Trim();
              // The mobile private key is taken from the MobileEPrivateKey column and assigned as
              // read, with no decryption step in this method.
              product.MobilePrivateKey = r[XML_ATT_MOBILE_EPRIVATE_KEY].ToString().Trim(); 
            }
            catch
            {
            }
            try { product.IncludeInCheckForUpdates = Convert.ToBoolean(r[XML_ATT_AVAILABLE_TO_CUSTOMERS]); } catch {}
            try { product.IncludeOnCustomerSite = Convert.ToBoolean(r[XML_ATT_INCLUDE_ON_CUSTOMER_SITE]); } catch {}
            // Overwrites UniqueID with the untrimmed column text, after the trimmed value was
            // passed to the constructor.
            try { product.UniqueID = r[XML_ATT_UNIQUE_ID].ToString(); } catch {}

            lock (ProductsLock)
            {
              m_Products.Add(product.FullName, product);
            }
          }
        }
        result = true;
      }
      catch (Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Failed to load Qlm products from dataset"), 25, MODULE_NAME);
        // The exception is logged here and rethrown to the caller, so a dataset that fails part
        // way never returns false.
        throw excp;
      }
      return result;
    }

    /**
     * GetProductFileVersion: Returns the version of the XML product file.
     **/
    public System.Version GetProductFileVersion(string filename)
    {
      // Returns 1.0 when the file is missing, cannot be parsed or has no PRODUCTS root. A root
      // without a Version attribute also gives "1.0".
      System.Version result = new System.Version(1, 0);
      string vendorVersion = string.Empty;

      try
      {
        // Environment variables are expanded, so a path such as "%ProgramData%\products.xml"
        // resolves before the existence check.
        filename = Environment.ExpandEnvironmentVariables(filename);
        if (File.Exists(filename))
        {
          XmlDocument doc = new XmlDocument();
          doc.Load(filename);

          XmlNode productsNode = doc.SelectSingleNode("/" + XML_PRODUCTS);
          if (productsNode != null)
          {
            try
            {
              XmlAttribute attVersion = productsNode.Attributes["Version"];
              if (attVersion != null)
              {
                vendorVersion = attVersion.Value.ToString();
              }
              else
              {
                vendorVersion = "1.0";
              }
            }
            catch
            {
              vendorVersion = "1.0";
            }
          }
        }
      }
      catch { };

      if (string.IsNullOrEmpty(vendorVersion) == false)
      {
        // Parsed outside the try, so an unusable Version attribute reaches the caller.
        // System.Version needs at least major.minor, so "2" or "abc" throws here.
        result = new System.Version(vendorVersion);
      }
      return result;
    }

    /**
     * Load: Loads the products from an XML file
     * Input   : filename = full pathname of the file to be loades
     * Output  : Returns true if file was loaded successfully
     **/
    public bool Load(string filename)
    {
      // Always allows upgrading, so missing ids or keys are filled in and the file may be
      // rewritten.
      return Load( filename, true );
    }

    public bool Load(string filename, bool upgradeIfNeeded)
    {
      // Returns true only when the file exists and parsing, product creation and any rewriting all
      // succeeded. Individual products with an unusable ID or a duplicate FullName are dropped
      // without making the result false.
      bool result = false;

      XmlAttribute att;

      try
      {
        filename = Environment.ExpandEnvironmentVariables(filename);
        if (File.Exists(filename))
        {
          // Captured before parsing. When upgrading, this timestamp becomes the ModifiedDate of
          // products whose element has none.
          DateTime fileLastModifiedUtc = File.GetLastWriteTimeUtc(filename);
          XmlDocument doc = new XmlDocument();
          doc.Load(filename);

          // The list is cleared only after the XML parsed, so a malformed file leaves the previous
          // products in place. It is then refilled one product at a time, each under its own lock,
          // so another thread can see a partial list.
          lock (ProductsLock) { m_Products.Clear(); }

          bool mustSave = false;
          XmlNode productsNode = doc.SelectSingleNode("/" + XML_PRODUCTS);
          if (productsNode != null)
          {
            try
            {
              att = productsNode.Attributes["Version"];
              if (att != null)
              {
                m_Version = att.Value.ToString();
              }
              else
              {
                m_Version = "1.0";
              }
            }
            catch { m_Version = "1.0"; }
          }

          XmlNode vendorNode = doc.SelectSingleNode("/" + XML_PRODUCTS + "/VENDOR");
          m_VendorStatus = (QlmProduct.EProductStatus)IsXmlUtils.GetUInt32Attribute(vendorNode, XML_ATT_STATUS, 0);
          m_fileLastModifiedDateUtc = IsXmlUtils.GetDateAttribute(vendorNode, "LastModified", QlmConst.SpecificDateFormat);

          XmlNodeList nodeList = doc.SelectNodes("/PRODUCTS/PRODUCT");
          foreach (XmlNode node in nodeList)
          {
            QlmProduct.EProductStatus status = QlmProduct.EProductStatus.Valid;
            string strStatus = IsXmlUtils.GetStringAttribute(node, QlmProductMgr.XML_ATT_STATUS, "");
            if (!string.IsNullOrEmpty(strStatus))
            {
              // Enum.Parse takes a member name or its number. An unknown value throws out of the
              // loop into the outer catch, which ends the load with false and keeps the products
              // read so far.
              status = (QlmProduct.EProductStatus)Enum.Parse(typeof(QlmProduct.EProductStatus), strStatus);
            }

            DateTime dtModified = DateTime.MinValue;
            string strDtModified = IsXmlUtils.GetStringAttribute(node, QlmProductMgr.XML_ATT_MODIFIEDDATE, string.Empty);
            if (strDtModified.Length > 0)
            {
              try
              {
                // An unparsable date leaves DateTime.MinValue and does not mark the file for
                // saving.
                dtModified = IsDate.ParseDate(strDtModified, QlmConst.SpecificDateFormat);
              }
              catch
              {
              }
            }
            else
            {
              if (upgradeIfNeeded)
              {
                dtModified = fileLastModifiedUtc;
              }
            }

            // Features, ID, Name, Key, Major and Minor are required attributes. A missing one
            // raises a NullReferenceException that ends the whole load through the outer catch.
            string features = node.Attributes[QlmProductMgr.XML_ATT_FEATURES].Value;
            string strID = node.Attributes[QlmProductMgr.XML_ATT_ID].Value;
            int id = -1;
            try
            {
              // IDs are read as Int32 and versions with Convert.ToInt16; a value out of range or
              // not numeric leaves the default instead.
              id = Convert.ToInt32(strID);
            }
            catch { }

            // An entry whose ID is non-numeric, out of Int32 range or literally "-1" is skipped
            // entirely and is not kept.
            if (id == -1)
            {
              continue;
            }

            string sName = node.Attributes[QlmProductMgr.XML_ATT_NAME].Value;
            string sKey = node.Attributes[QlmProductMgr.XML_ATT_KEY].Value;

            string strMajor = node.Attributes[QlmProductMgr.XML_ATT_MAJOR].Value;
            int major = 1;
            try
            {
              // Int16 conversion means a value such as "40000" overflows and leaves the default
              // major 1, or minor 0 below.
              major = Convert.ToInt16(strMajor);
            }
            catch { }

            string strMinor = node.Attributes[QlmProductMgr.XML_ATT_MINOR].Value;
            int minor = 0;
            try
            {
              minor = Convert.ToInt16(strMinor);
            }
            catch { }

            // A missing or unparsable release date becomes the local time of loading.
            DateTime dtReleased = DateTime.Now;
            string strDtReleased = IsXmlUtils.GetStringAttribute(node, QlmProductMgr.XML_ATT_RELEASEDATE, string.Empty);
            if (strDtReleased.Length > 0)
            {
              try
              {
                dtReleased = IsDate.ParseDate(strDtReleased, QlmConst.SpecificDateFormat);
              }
              catch
              {
              }
            }

            string uniqueID = GetAttributeValue(node, QlmProductMgr.XML_ATT_UNIQUE_ID);
            // A missing UniqueID gets a fresh GUID and flags a rewrite, so after one upgrading
            // load the id stays stable. With upgradeIfNeeded false, a new random id is made on
            // every load.
            if (string.IsNullOrEmpty(uniqueID))
            {
              uniqueID = Guid.NewGuid().ToString();
              mustSave = true;
            }

            string guid = string.Empty;
            att = node.Attributes[QlmProductMgr.XML_ATT_GUID];
            if (att != null)
            {
              guid = att.Value;
            }

            QlmProduct product = new QlmProduct(sName,
                                                id,
                                                major, 
                                                minor, 
                                                sKey, 
                                                features, 
                                                guid,
                                                dtReleased,
                                                dtModified,
                                                uniqueID);

            product.Status = status;

            att = node.Attributes[QlmProductMgr.XML_ATT_LATEST_VERSION];
            if (att != null)
            {
              product.LatestVersion = att.Value;
            }

            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_LATEST_VERSION_URL];
              if (att != null)
              {
                product.LatestVersionUrl = att.Value;
              }
            }
            catch { }

            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_LATEST_VERSION_NOTES];
              if (att != null)
              {
                product.LatestVersionNotes = att.Value;
                product.LatestVersionNotes = System.Text.RegularExpressions.Regex.Replace(product.LatestVersionNotes, @"\r\n", @"<br/>");
              }
            }
            catch { }
            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_PRODUCTDATA];
              if (att != null)
              {
                product.ProductData = att.Value;
                product.ProductData = System.Text.RegularExpressions.Regex.Replace(product.ProductData, @"\r\n", @"<br/>");
              }
            }
            catch { }
            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_PRODUCTPROPERTIES];
              if (att != null)
              {
                product.ProductProperties = new QlmProductProperties(att.Value);
              }
            }
            catch { }

            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_VENDOR_ID];
              if (att != null)
              {
                product.VendorID = att.Value;
              }
            }
            catch { }

            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_VENDOR_PRODUCT_ID];
              if (att != null)
              {
                product.VendorProductID = att.Value;
              }
            }
            catch { }

            string prk = string.Empty;
            string puk = string.Empty;
            // Client keys come first and mobile keys second, both feeding the same mustSave flag.
            GetKeys(node, QlmProductMgr.XML_ATT_PRIVATE_KEY, QlmProductMgr.XML_ATT_EPRIVATE_KEY, QlmProductMgr.XML_ATT_PUBLIC_KEY, EncryptionAlgoritm.Client, out prk, out puk, ref mustSave);
            product.PublicKey = puk;
            product.PrivateKey = prk;

            GetKeys(node, QlmProductMgr.XML_ATT_MOBILE_PRIVATE_KEY, QlmProductMgr.XML_ATT_MOBILE_EPRIVATE_KEY, QlmProductMgr.XML_ATT_MOBILE_PUBLIC_KEY, EncryptionAlgoritm.Mobile, out prk, out puk, ref mustSave);
            product.MobilePublicKey = puk;
            product.MobilePrivateKey = prk;

            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_AVAILABLE_TO_CUSTOMERS];
              if (att != null)
              {
                if (att.Value != null)
                {
                  if (string.IsNullOrEmpty(att.Value) == false)
                  {
                    // Convert.ToBoolean accepts only "True" or "False" in any case. Other text
                    // throws, is caught, and leaves the product's default.
                    product.IncludeInCheckForUpdates = Convert.ToBoolean(att.Value);
                  }
                }
              }
            }
            catch { }
            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_INCLUDE_ON_CUSTOMER_SITE];
              if (att != null)
              {
                if (att.Value != null)
                {
                  if (string.IsNullOrEmpty(att.Value) == false)
                  {
                    product.IncludeOnCustomerSite = Convert.ToBoolean(att.Value);
                  }
                }
              }
            }
            catch { }


            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_PREVIOUS_ENCRYPTIONKEYS];
              if (att != null)
              {
                if (att.Value != null)
                {
                  if (string.IsNullOrEmpty(att.Value) == false)
                  {
                    // The previous pair lists let GetProduct still match license keys generated
                    // before a key change; KeysManager parses the stored text.
                    product.PreviousEncryptionKeys = product.KeysManager.DeserializePreviousEncryptionKeys(att.Value);
                  }
                }
              }
            }
            catch { }

            try
            {
              att = node.Attributes[QlmProductMgr.XML_ATT_PREVIOUS_MENCRYPTIONKEYS];
              if (att != null)
              {
                if (att.Value != null)
                {
                  if (string.IsNullOrEmpty(att.Value) == false)
                  {
                    product.PreviousMEncryptionKeys = product.KeysManager.DeserializePreviousEncryptionKeys(att.Value);
                  }
                }
              }
            }
            catch { }

            // A duplicate FullName is logged with the product name and that product is dropped;
            // loading continues with the next element.
            try
            {
              lock (ProductsLock)
              {
                m_Products.Add(product.FullName, product);
              }
            }
            catch (System.Exception excp)
            {
              IsApp.WriteException(excp, product.FullName, 70, MODULE_NAME);
            }
          }

          // The file is rewritten only when something was filled in or normalised and upgrading is
          // allowed. Save raises OnProductsUpdated with an empty initiator. If Save throws, Load
          // returns false and m_Filename is not updated even though the list is filled.
          if (mustSave && upgradeIfNeeded)
          {
            Save(filename, string.Empty);
          }

          result = true;
          // Stores the expanded path, and only on success.
          m_Filename = filename;
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, 15, MODULE_NAME);
      }

      return result;
    }

    /// <summary>
    /// Drops every product whose status is Deleted or DeletedUploaded. It saves the file, stamps
    /// the file's last-write time with dtFileLastModifiedUtc and raises OnProductsUpdated. It does
    /// nothing when the file does not exist or no product was removed.
    /// </summary>
    public bool UpdateLocalProducts(string filename, QlmApp.EProductOverwriteOptions overwrite, DateTime dtFileLastModifiedUtc)
    {
      bool result = false;

      bool somethingChanged = false;

      try
      {
        filename = Environment.ExpandEnvironmentVariables(filename);

        if (File.Exists(filename))
        {
          // Products are collected first and removed afterwards, because removing from the
          // SortedList while enumerating its Values throws InvalidOperationException.
          List<QlmProduct> productsToRemove = new List<QlmProduct>();
          lock (ProductsLock)
          {
            foreach (QlmProduct prod in Products.Values)
            {
              if (prod.Status == QlmProduct.EProductStatus.DeletedUploaded)
              {
                productsToRemove.Add(prod);
                somethingChanged = true;
              }
              else if (prod.Status == QlmProduct.EProductStatus.Deleted)
              {
                productsToRemove.Add(prod);
                somethingChanged = true;
              }
            }

            foreach (QlmProduct prod in productsToRemove)
            {
              Products.Remove(prod.FullName);
            }
          }

          if (somethingChanged)
          {
            // Save itself raises OnProductsUpdated with the download initiator, and the call below
            // raises it again with the update initiator. Listeners therefore get two notifications
            // for one change.
            Save(filename, QlmVersionManagerDlg.INTN_INITIATOR_DOWNLOAD_FULL);
            // Runs after Save so the file carries the supplied timestamp instead of the time of
            // writing.
            File.SetLastWriteTimeUtc(filename, dtFileLastModifiedUtc);
            ProductsUpdated(filename, string.Empty, string.Empty, QlmVersionManagerDlg.INTN_INITIATOR_UPDATE_PRODUCT_FILE);
            result = true;
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, 15, MODULE_NAME);
      }

      // The result is true only when products were removed and saved.
      return result;
    }

    /** 
     * Save : Saves the product information to the specified XML file. 
     * Input   : filename: The name of the file to which to save the xml file
     * Output  : Returns a bool specifying if the file was saved ok
     **/
    public bool Save(string filename, string initiator)
    {
      // Backs up the existing file, then rewrites it from the in-memory list. It returns true or
      // throws, so the false initialisation is never what a caller receives.
      bool result = false;

      XmlWriter writer = null;
      try
      {
        IsApp.m_evtLog.WriteInformation( string.Format("Saving Qlm Products to '{0}'", filename), 140, MODULE_NAME );

        string oldFileName;
        // The copy made here keeps the previous content, because XmlWriter.Create truncates the
        // target before writing starts.
        IsUtils.IsPath.BackupFile(filename, "backup", out oldFileName);

        XmlWriterSettings settings = new XmlWriterSettings();
        // Entitize writes line breaks inside attribute values as character references, so
        // multi-line notes survive a reload. Load then turns "\r\n" pairs into "<br/>".
        settings.NewLineHandling = NewLineHandling.Entitize;
        settings.Indent = true;
        settings.Encoding = System.Text.Encoding.UTF8;

        writer = XmlWriter.Create(filename, settings);
        writer.WriteProcessingInstruction("xml", "version=\"1.0\"");
        writer.WriteStartElement(QlmProductMgr.XML_PRODUCTS);
        // The Version written is QlmConst.ProductVersion, not the m_Version read at load time.
        writer.WriteAttributeString("Version", QlmConst.ProductVersion);

        // An empty VENDOR element is written, so the Status and LastModified attributes Load reads
        // from it come back as their defaults after a round trip.
        writer.WriteStartElement("VENDOR");
        writer.WriteEndElement();

        string strPifV = string.Empty;
        lock (ProductsLock)
        {
          // The whole write loop runs under the lock, so the list cannot change mid-write.
          // SortedList values come out ordered by FullName, which fixes the element order in the
          // file.
          foreach (QlmProduct prodInfo in m_Products.Values)
          {
            writer.WriteStartElement(QlmProductMgr.XML_PRODUCT);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_NAME, prodInfo.Name);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_ID, prodInfo.ID.ToString());
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_MAJOR, prodInfo.MajorVersion.ToString());
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_MINOR, prodInfo.MinorVersion.ToString());
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_KEY, prodInfo.EncryptionKey);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_GUID, prodInfo.GUID);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_UNIQUE_ID, prodInfo.UniqueID);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_MODIFIEDDATE, IsDate.GetFormattedDate(prodInfo.ModifiedDate, QlmConst.SpecificDateFormat, false));
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_RELEASEDATE, IsDate.GetFormattedDate(prodInfo.ReleaseDate, QlmConst.SpecificDateFormat, true));
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_FEATURES, prodInfo.GetAllFeatures());
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION, prodInfo.LatestVersion);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION_URL, prodInfo.LatestVersionUrl);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_LATEST_VERSION_NOTES, prodInfo.LatestVersionNotes);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PRODUCTDATA, prodInfo.ProductData);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PRODUCTPROPERTIES, prodInfo.ProductProperties.XmlValue);
            // The private key is written only encrypted, with the same key that GetKeys uses to
            // decrypt EPrivateKey. No plain PrivateKey attribute is produced by this overload.
            strPifV = IsCrypt.Encrypt(prodInfo.PrivateKey, QlmLanguageEncoding.b(QlmLanguageEncoding.a()));
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_EPRIVATE_KEY, strPifV);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PUBLIC_KEY, prodInfo.PublicKey);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_VENDOR_ID, prodInfo.VendorID);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_VENDOR_PRODUCT_ID, prodInfo.VendorProductID);

            strPifV = IsCrypt.Encrypt(prodInfo.MobilePrivateKey, QlmLanguageEncoding.b(QlmLanguageEncoding.a()));
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_MOBILE_EPRIVATE_KEY, strPifV);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_MOBILE_PUBLIC_KEY, prodInfo.MobilePublicKey);
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_AVAILABLE_TO_CUSTOMERS, prodInfo.IncludeInCheckForUpdates.ToString());
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_INCLUDE_ON_CUSTOMER_SITE, prodInfo.IncludeOnCustomerSite.ToString());
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_STATUS, prodInfo.Status.ToString());

            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PREVIOUS_ENCRYPTIONKEYS, prodInfo.KeysManager.SerializePreviousEncryptionKeys(true, true, true));
            writer.WriteAttributeString(QlmProductMgr.XML_ATT_PREVIOUS_MENCRYPTIONKEYS, prodInfo.KeysManager.SerializePreviousMEncryptionKeys(true, true, true));
            writer.WriteEndElement();
          }
        }

        // WriteFullEndElement closes the PRODUCTS root, so products sit directly under it where
        // Load reads /PRODUCTS/PRODUCT.
        writer.WriteFullEndElement();
        writer.Close();

        result = true;

        // The event fires only after the writer is closed, so listeners see a complete file.
        ProductsUpdated(filename, string.Empty, string.Empty, initiator);
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Failed to save Qlm products to '{0}'", filename), 10, MODULE_NAME);
        if (writer != null) { try { writer.Close(); } catch { } }
        // The exception is rethrown after the writer is closed, so a failed save always reaches
        // the caller.
        throw excp;
      }
      return result;
    }

    /**
     * Save : Saves the product information to the specified XML file. 
     * Input   : filename: The name of the file to which to save the xml file
     * Output  : Returns a bool specifying if the file was saved ok
     **/
    public bool Save(string filename, string dataSet, string initiator)
    {
      // Writes dataset rows, not the in-memory list, in a different layout. A root element named
      // by QlmConst.DataWebServiceName holds NewDataSet, which holds PRODUCT elements with extra
      // DBID, Billable and last-modified attributes. It raises no OnProductsUpdated event.
      bool result = false;

      XmlWriter writer = null;
      try
      {
        IsApp.m_evtLog.WriteInformation( string.Format("Saving Qlm Products to '{0}'", filename), 145, MODULE_NAME );

        string oldFileName;
        IsUtils.IsPath.BackupFile(filename, "backup", out oldFileName);

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.NewLineHandling = NewLineHandling.Entitize;
        settings.Indent = true;
        settings.Encoding = System.Text.Encoding.UTF8;

        writer = XmlWriter.Create(filename, settings);
        writer.WriteProcessingInstruction("xml", "version=\"1.0\"");
        writer.WriteStartElement(QlmConst.DataWebServiceName, QlmConst.DataWebServiceNamespace);
        // The xmlns value matches the element's namespace; XmlWriter throws if a written default
        // namespace conflicts with the element's own.
        writer.WriteAttributeString("xmlns", QlmConst.DataWebServiceNamespace);
        writer.WriteStartElement("NewDataSet");

        DataSet dataSetQlmProducts = QlmXmlUtils.LoadDataSetFromXml(dataSet);
        string dtModified;
        if ((dataSetQlmProducts != null) && (dataSetQlmProducts.Tables.Count > 0))
        {
          foreach (DataRow r in dataSetQlmProducts.Tables[0].Rows)
          {
            // ID, DBID, Name, Major, Minor, Key, Features, GUID, UniqueID and VendorID columns are
            // required. Any missing one throws, is logged and rethrown.
            string productID = r[QlmQueriesManager.DSM_COL_ID].ToString();
            writer.WriteStartElement(XML_PRODUCT);
            writer.WriteAttributeString(XML_ATT_ID, productID.Trim());
            writer.WriteAttributeString("DBID", r["DBID"].ToString().Trim());
            writer.WriteAttributeString(XML_ATT_NAME, r[XML_ATT_NAME].ToString().Trim());
            writer.WriteAttributeString(XML_ATT_MAJOR, r[XML_ATT_MAJOR].ToString().Trim());
            writer.WriteAttributeString(XML_ATT_MINOR, r[XML_ATT_MINOR].ToString().Trim());
            writer.WriteAttributeString(XML_ATT_KEY, r[XML_ATT_KEY].ToString().Trim());

            if (r.Table.Columns.Contains("Billable") == true)
            {
              writer.WriteAttributeString("Billable", r["Billable"].ToString().Trim());
            }
            // The current UTC time is the default, replaced by the row's last-modified column when
            // that column exists and holds a DateTime.
            dtModified = IsDate.GetFormattedDate(DateTime.UtcNow, QlmConst.SpecificDateFormat, false);
            if (r.Table.Columns.Contains(QlmQueriesManager.DSM_COL_LAST_MODIFIED) == true)
            {
              try { dtModified = IsDate.GetFormattedDate((DateTime)r[QlmQueriesManager.DSM_COL_LAST_MODIFIED], QlmConst.SpecificDateFormat, false); } catch { }
            }
            writer.WriteAttributeString(QlmQueriesManager.DSM_COL_LAST_MODIFIED, dtModified);

            string dt = string.Empty;
            try
            {
              // A missing or non-DateTime release date column falls back to the current local
              // time.
              dt = IsDate.GetFormattedDate((DateTime)r[XML_ATT_RELEASEDATE], QlmConst.SpecificDateFormat, true);
            }
            catch
            {
              dt = IsDate.GetFormattedDate(DateTime.Now, QlmConst.SpecificDateFormat, true);
            }
            writer.WriteAttributeString(XML_ATT_RELEASEDATE, dt);
            writer.WriteAttributeString(XML_ATT_FEATURES, r[XML_ATT_FEATURES].ToString().Trim());
            writer.WriteAttributeString(XML_ATT_GUID, r[XML_ATT_GUID].ToString().Trim());
            writer.WriteAttributeString(XML_ATT_UNIQUE_ID, r[XML_ATT_UNIQUE_ID].ToString().Trim());
            writer.WriteAttributeString(XML_ATT_VENDOR_ID, r[XML_ATT_VENDOR_ID].ToString().Trim());
            try
            {
              writer.WriteAttributeString(XML_ATT_PRODUCTDATA, r[XML_ATT_PRODUCTDATA].ToString().Trim());
            }
            catch { }
            try
            {
              writer.WriteAttributeString(XML_ATT_PRODUCTPROPERTIES, r[XML_ATT_PRODUCTPROPERTIES].ToString().Trim());
            }
            catch { }
            try
            {
              writer.WriteAttributeString(XML_ATT_LATEST_VERSION, r[XML_ATT_LATEST_VERSION].ToString().Trim());
              writer.WriteAttributeString(XML_ATT_LATEST_VERSION_URL, r[XML_ATT_LATEST_VERSION_URL].ToString().Trim());
            }
            catch { }
            try
            {
              writer.WriteAttributeString(XML_ATT_LATEST_VERSION_NOTES, r[XML_ATT_LATEST_VERSION_NOTES].ToString().Trim());
            }
            catch { }
            try
            {
              writer.WriteAttributeString(XML_ATT_VENDOR_PRODUCT_ID, r[XML_ATT_VENDOR_PRODUCT_ID].ToString().Trim());
            }
            catch { }
            try
            {
              writer.WriteAttributeString(XML_ATT_MOBILE_PRIVATE_KEY, r[XML_ATT_MOBILE_PRIVATE_KEY].ToString().Trim());
              writer.WriteAttributeString(XML_ATT_MOBILE_PUBLIC_KEY,  r[XML_ATT_MOBILE_PUBLIC_KEY].ToString().Trim());
            }
            catch { }
            try
            {
              string productPifV = r[XML_ATT_PRIVATE_KEY].ToString().Trim();
              if (string.IsNullOrEmpty(productPifV) == false)
              {
                // Written plain under PrivateKey and only when non-empty. Loading this file later
                // takes GetKeys' fallback path, which flags a rewrite in encrypted form.
                writer.WriteAttributeString(XML_ATT_PRIVATE_KEY, productPifV);
              }
            }
            catch { }
            try
            {
              string publicKey = r[XML_ATT_PUBLIC_KEY].ToString().Trim();
              if (string.IsNullOrEmpty(publicKey) == false)
              {
                writer.WriteAttributeString(XML_ATT_PUBLIC_KEY, publicKey);
              }
            }
            catch
            {
            }
            try
            {
              writer.WriteAttributeString(XML_ATT_AVAILABLE_TO_CUSTOMERS, r[XML_ATT_AVAILABLE_TO_CUSTOMERS].ToString().Trim());
              writer.WriteAttributeString(XML_ATT_INCLUDE_ON_CUSTOMER_SITE, r[XML_ATT_INCLUDE_ON_CUSTOMER_SITE].ToString().Trim());
            }
            catch { }
            writer.WriteEndElement();
          }
        }
        // The first call closes NewDataSet and the second closes the root element.
        writer.WriteFullEndElement();
        writer.WriteFullEndElement();
        writer.Close();
        result = true;
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Failed to save Qlm products to '{0}'", filename), 25, MODULE_NAME);
        if (writer != null) { try { writer.Close(); } catch { } }
        throw excp;
      }
      return result;
    }

    /// <summary>
    /// Does nothing when no handler is attached; otherwise it forwards all four arguments
    /// unchanged.
    /// </summary>
    public static void ProductsUpdated(string filename, string queriesFilename, string vendorID, string initiator)
    {
      if (OnProductsUpdated != null)
      {
        OnProductsUpdated(filename, queriesFilename, vendorID, initiator);
      }
    }

    /**
     * Clear : Clears the array of products, that is, deletes the current products.
     * Input   : None.
     * Output  : Returns a bool specifying if the products array was cleared OK.
     **/
    public bool Clear()
    {
      // Returns true unless an exception is raised and logged.
      bool result = false;
      try
      {
        lock (ProductsLock)
        {
          if (m_Products != null)
          {
            m_Products.Clear();
          }
        }
        result = true;
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, "Clear", 80, MODULE_NAME);
      }

      return result;
    }

    /**
     * AddProduct : Adds a new product.
     * Input   : productInfo: The product object that contains the data of the new 
     *                        product to add.
     * Output  : Returns a bool specifying if the new product has been added.
     **/
    public bool AddProduct(QlmProduct product)
    {
      // Returns false when a product with the same FullName already exists, since SortedList.Add
      // throws, or when product is null. The exception is logged in both cases.
      bool result = false;
      try
      {
        lock (ProductsLock)
        {
          m_Products.Add(product.FullName, product);
        }
        result = true;
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, "AddProduct", 5, MODULE_NAME);
      }

      return result;
    }

    /**
     * FindProduct : Returns the QlmProduct object given by its id
     * Input   : productId       : The product id
     * Output  : Returns the product found or null if not found
     **/
    public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion)
    {
      // Includes products marked Deleted.
      return FindProduct(productID, majorVersion, minorVersion, true);
    }

    /// <summary>
    /// Linear scan that returns the first product, in FullName order, matching id, major and minor
    /// exactly. With includeDeleted false only the Deleted status is skipped, so a DeletedUploaded
    /// product can still be returned.
    /// </summary>
    public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion, bool includeDeleted)
    {
      QlmProduct result = null;
      try
      {
        lock (ProductsLock)
        {
          foreach (QlmProduct product in m_Products.Values)
          {
            if ( product.ID != productID )
            {
              continue;
            }
            if (!includeDeleted)
            {
              if (product.Status == QlmProduct.EProductStatus.Deleted)
              {
                continue;
              }
            }
            if ( majorVersion != product.MajorVersion )
            {
              continue;
            }
            if (minorVersion != product.MinorVersion)
            {
              continue;
            }
            result = product;
            break;
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Product '[[{0}]]' not found", productID), 30, MODULE_NAME);
      }

      return result;
    }

    /// <summary>
    /// Includes products marked Deleted.
    /// </summary>
    public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion)
    {
      return FindProduct(productName, majorVersion, minorVersion, true);
    }

    /**
     * FindProduct : Returns the QlmProduct object given by its quick product name
     * Input   : productName     : The quick product name of the product to find.
     * Output  : Returns the product found or null if not found
     **/
    public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion, bool includeDeleted )
    {
      // Matches the name with case-sensitive ==, unlike FindProduct(string productText), which
      // ignores case.
      QlmProduct result = null;
      try
      {
        lock (ProductsLock)
        {
          foreach (QlmProduct product in m_Products.Values)
          {
            if (product.Name == productName)
            {
              if (includeDeleted == false)
              {
                if (product.Status == QlmProduct.EProductStatus.Deleted)
                {
                  continue;
                }
              }
              if (majorVersion == product.MajorVersion)
              {
                if (minorVersion == product.MinorVersion)
                {
                  result = product;
                  break;
                }
              }
            }
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Product '{0}' not found", productName), 40, MODULE_NAME);
      }

      return result;
    }

    /**
     * FindProduct : Returns the QlmProduct object given by its product text
     * Input   : productName     : The quick product text of the product to find.
     * Output  : Returns the product found or null if not found
     **/
    public QlmProduct FindProduct(string productText)
    {
      // productText must have the form "Name-vMajor.Minor", e.g. "Widget-v2.1". The comparison
      // ignores case and no status is filtered.
      try
      {
        lock (ProductsLock)
        {
          foreach (QlmProduct product in m_Products.Values)
          {
            if (product != null)
            {
              string prodName = string.Format("{0}-v{1}.{2}", product.Name, product.MajorVersion, product.MinorVersion);
              if (string.Compare(productText, prodName, true) == 0)
              {
                return product;
              }
            }
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Product '{0}' not found", productText), 65, MODULE_NAME);
      }

      return null;
    }

    /// <summary>
    /// Exact, case-sensitive match on UniqueID; returns null when nothing matches or an exception
    /// is logged.
    /// </summary>
    public QlmProduct FindProductByUniqueID(string id)
    {
      try
      {
        lock (ProductsLock)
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
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Product '{0}' not found", id), 66, MODULE_NAME);
      }

      return null;
    }

    /// <summary>
    /// Chooses the highest version of productID among products flagged IncludeInCheckForUpdates
    /// whose release date is not after maintenanceRenewalDate. For example, with 1.5, 2.0 and 2.3
    /// available and 2.3 released after the renewal date, 2.0 is returned. Status is not checked,
    /// and among equal versions the first in FullName order wins because the comparisons are
    /// strict.
    /// </summary>
    public QlmProduct FindLatestProductVersion(int productID, DateTime maintenanceRenewalDate)
    {
      QlmProduct result = null;
      try
      {
        int foundMajor = -1;
        int foundMinor = -1;
        // This loop runs under ProductsLock, like the Find methods.
        lock (ProductsLock)
        foreach (QlmProduct product in m_Products.Values)
        {
          if (product.IncludeInCheckForUpdates == false)
          {
            continue;
          }
          if (product.ID == productID)
          {
            if (product.ReleaseDate > maintenanceRenewalDate)
            {
              continue;
            }

            // A higher major version wins regardless of minor, and its minor becomes the new bar
            // for later entries with the same major.
            if (product.MajorVersion > foundMajor)
            {
              foundMajor = product.MajorVersion;
              foundMinor = product.MinorVersion;
              result = product;
            }
            else
            {
              if (product.MajorVersion == foundMajor)
              {
                if (product.MinorVersion > foundMinor)
                {
                  foundMinor = product.MinorVersion;
                  result = product;
                }
              }
            }
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, string.Format("Product '[[{0}]]' not found", productID), 30, MODULE_NAME);
      }

      return result;
    }

    /**
     * ProductExists: Returns a bool specifying if the specified product exists in the array.
     * Input   : productToFind: The product info of the product to find.
     * Output  : Returns a bool specifying if the product was found.
     **/
    public bool ProductExists(QlmProduct productToFind)
    {
      try
      {
        // Each entry is compared to the argument with ==.
        foreach (QlmProduct product in m_Products.Values)
        {
          if (productToFind == product)
          {
            return true;
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, 45, MODULE_NAME);
      }

      return false;
    }

    /**
     * RemoveProduct: Removes the specified QlmProduct from the products list
     * Input   : productToRemove: The product to remove
     * Output  : Returns a bool specifying if the product was removed OK.
     **/
    public bool RemoveProduct(QlmProduct productToRemove)
    {
      // Returns right after Remove, so the enumerator is never advanced over the changed
      // collection. Continuing the loop after removing would throw InvalidOperationException.
      try
      {
        lock (ProductsLock)
        foreach (QlmProduct product in m_Products.Values)
        {
          if (productToRemove == product)
          {
            m_Products.Remove(product.FullName);
            return true;
          }
        }
      }
      catch (System.Exception excp)
      {
        IsApp.WriteException(excp, "RemoveProduct", 50, MODULE_NAME);
      }
      return false;
    }

    /**
     * DownloadProduct: Downloads product from web service.
     * Input   : webServiceUrl: The URL of the webService
     *         : adminEncryptionKey: The Encryption key required for admin access to the web service
     *         : ws: The webservice credentials
     * Output  : Returns true if the products were downloaded and loaded; errorMessage holds the error otherwise
     **/
    public bool DownloadProduct(string webServiceUrl,
                                string adminEncryptionKey,
                                WebServiceCredentials ws,
                                ref string errorMessage)
    {
      // Downloads the product dataset through a throwaway QlmLicense configured with the admin key
      // and credentials. On success it appends the result to the current list through
      // LoadFromDataSet, without clearing it first. When ParseResults rejects the reply,
      // errorMessage gets its details and false is returned. Any exception is logged and rethrown
      // as a new exception carrying errorMessage.
      bool result = false;
      string extraInfo = string.Empty;
      string dataSet = string.Empty;
      try
      {
        QlmLicense qlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        qlmLicense.AdminEncryptionKey = adminEncryptionKey;
        qlmLicense.WSCredentials = ws;
        DateTime lastModifiedDate = DateTime.MinValue;
        qlmLicense.DownloadProducts(webServiceUrl, ref lastModifiedDate, ref dataSet, out extraInfo);

        ILicenseInfo licInfo = new LicenseInfo();
        string details = string.Empty;
        if (qlmLicense.ParseResults(extraInfo, ref licInfo, ref details))
        {
          LoadFromDataSet(dataSet);
          result = true;
        }
        else
        {
          errorMessage = details;
        }
      }
      catch (System.Exception excp)
      {
        errorMessage = string.Format("Error accessing web service '{0}'.\nInfo='{1}'", excp.Message, extraInfo);
        IsApp.WriteException(excp, errorMessage, 20, MODULE_NAME);
        throw new System.Exception(errorMessage);
      }

      return result;
    }

    public enum DisplayFormat
    {
      PlainText,
      SimplifiedHtml,
      Html
    }

    private enum EncryptionAlgoritm
    {
      Client,
      Mobile
    }

    /// <summary>
    /// Formats one "label: value" entry with no line terminator, so callers concatenate entries
    /// directly. HTML formats encode the value but not the label. For example, label "Expiry" with
    /// value "&lt;x&gt;" gives "&lt;b&gt;Expiry&lt;/b&gt;: &amp;lt;x&amp;gt;" in HTML and "Expiry:
    /// &lt;x&gt;" in plain text.
    /// </summary>
    private string DisplayProperty(string prop, string val, DisplayFormat displayFormat)
    {
      if (displayFormat != DisplayFormat.PlainText)
      {
        val = System.Net.WebUtility.HtmlEncode(val);
      }

      // An empty property name means a continuation line: the value is indented with &nbsp;
      // padding, 30 for simplified HTML and 20 for HTML. Since the name is empty, len is always 0.
      if (prop.Length == 0)
      {
        if (displayFormat == DisplayFormat.SimplifiedHtml)
        {
          int BIG_LEN = 30;
          int len = prop.Length;
          int i;
          string tempString = string.Empty;
          for (i = 0; i < BIG_LEN - len; i++)
          {
            tempString = tempString + "&nbsp;";
          }
          return string.Format("{0}{1}", tempString, val);
        }
        else if (displayFormat == DisplayFormat.Html)
        {
          int smallLen = 20;
          int len = prop.Length;
          int i;
          string tempString = string.Empty;
          for (i = 0; i < smallLen - len; i++)
          {
            tempString = tempString + "&nbsp;";
          }
          return string.Format("{0}{1}", tempString, val);
        }
        else
        {
          // Plain-text continuation lines still start with "&nbsp;", not a plain space.
          return string.Format("{0} {1}", "&nbsp;", val);
        }
      }
      else if (displayFormat == DisplayFormat.SimplifiedHtml)
      {
        return string.Format("<b>{0}</b>: {1}", prop, val);
      }
      else if (displayFormat == DisplayFormat.Html)
      {
        return string.Format("<b>{0}</b>: {1}", prop, val);
      }
      else
      {
        string propColon = prop + ":";
        return string.Format("{0} {1}", propColon, val);
      }
    }

    public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID)
    {
      // productID -1 means any product may match.
      return GetProduct(license, licenseKey, computerID, -1);
    }

    public QlmProduct GetProduct(string licenseKey, string computerID, int productID)
    {
      QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
      return GetProduct(license, licenseKey, computerID, productID);
    }

    /// <summary>
    /// Returns the first product, in FullName order, whose current or previous key pair decodes
    /// licenseKey. A match means CompareFlag finds any of the flags 4, 512, 64 or 2 in the status.
    /// The passed license is reconfigured for every product tried, so afterwards it holds the last
    /// attempted product and keys. An exception for one product is logged and the scan continues.
    /// </summary>
    public QlmProduct GetProduct(QlmLicense license, string licenseKey, string computerID, int productID)
    {
      if ( 
          (m_Products == null) || (license == null) ||
          (m_Products.Values == null) ||
          (string.IsNullOrEmpty(licenseKey)) )
      {
        return null;
      }

      foreach (QlmProduct product in m_Products.Values)
      {
        try
        {
          if ( (product == null) || ((productID != -1) && (product.ID != productID)) )
          {
            continue;
          }
          license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);

          license.PublicKey = product.PublicKey;
          license.PrivateKey = product.PrivateKey;
          license.GetLicenseDetails(licenseKey, computerID);

          int status = (int)license.GetStatus();
          if ( 
               IsMiscPT.CompareFlag(status, 4) ||
               IsMiscPT.CompareFlag(status, 512) ||
               IsMiscPT.CompareFlag(status, 64) ||
               IsMiscPT.CompareFlag(status, 2)
            )
          {
            product.InitializeSelectedFeatures(license);
            return product;
          }

          foreach (QlmKeyPair keys in product.PreviousEncryptionKeys)
          {
            license.PublicKey = keys.Puk;
            license.PrivateKey = keys.Prk;

            license.GetLicenseDetails(licenseKey, computerID);
            status = (int)license.GetStatus();
            if (
                IsMiscPT.CompareFlag(status, 4) ||
                IsMiscPT.CompareFlag(status, 512) ||
                IsMiscPT.CompareFlag(status, 64) ||
                IsMiscPT.CompareFlag(status, 2)
               )
            {
              // A previous pair that matched becomes the product's ActiveKeyPair, so later work
              // with this product uses the keys that actually decode the license key.
              product.ActiveKeyPair = new QlmKeyPair(keys.Puk, keys.Prk, DateTime.MinValue);
              product.InitializeSelectedFeatures(license);
              return product;
            }
          }
        }
        catch (Exception excp)
        {
          IsApp.WriteException(excp, 120, MODULE_NAME);
        }
      }

      return null;
    }

    public bool GetLicenseDetailsWithoutValidation(string activationKey,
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
      bool result = false;
      // Builds seven label-and-value entries from the arguments alone, without decoding any key.
      licenseResults = string.Empty;

      try
      {
        licenseResults =
            licenseResults +
            DisplayProperty(QlmResources.Res_ActivationKey, activationKey, displayFormat);

        licenseResults = licenseResults +
            DisplayProperty(QlmResources.Res_ClientID, computerID, displayFormat);

        licenseResults = licenseResults +
            DisplayProperty(QlmResources.Res_NumLicensesInKey, numLicenses.ToString(), displayFormat);

        licenseResults = licenseResults +
            DisplayProperty(QlmResources.Res_AvailableLicenses, availableLicenses.ToString(), displayFormat);

        licenseResults = licenseResults +
            DisplayProperty(QlmResources.Res_NumFloatingSeats, floatingSeats.ToString(), displayFormat);

        licenseResults = licenseResults +
            DisplayProperty(QlmResources.Res_ExpiryDate, subscriptionExpiryDate.ToString(), displayFormat);

        licenseResults = licenseResults +
            DisplayProperty(QlmResources.Res_LicenseModel, licenseModel.ToString(), displayFormat);
      }
      catch { };

      return result;
    }

    public bool GetLicenseDetails(QlmLicense license,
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
      bool result = false;
      licenseResults = string.Empty;
      analyticsResults = string.Empty;

      // AllowGenericKeys is forced on while details are gathered and restored in the finally
      // block, whatever path the method takes.
      bool bAllowGenericKeys = license.AllowGenericKeys;
      try
      {
        license.AllowGenericKeys = true;

        QlmAnalytics Analytics = new QlmAnalytics( license );

        AnalyticsInfo analyticsInfo = null;
        // Analytics are fetched only when requested and both the computer id and the activation
        // key are present.
        if ((displayAnalyticsData == true) && (!string.IsNullOrEmpty(computerID)) && (!string.IsNullOrEmpty(activationKey)))
        {
          string error;
          Analytics.AnalyticsGetInfo(activationKey, computerID, out analyticsInfo, out error);
          if (analyticsInfo != null)
          {
            if (string.IsNullOrEmpty(analyticsInfo.ActivationKey) == false)
            {
              analyticsResults = analyticsResults +
                  DisplayProperty(QlmResources.Res_ComputerID, analyticsInfo.ComputerID, displayFormat);

              analyticsResults = analyticsResults +
                                 DisplayProperty(QlmResources.Res_ComputerName, analyticsInfo.ComputerName, displayFormat);

              analyticsResults = analyticsResults +
                                 DisplayProperty(QlmResources.Res_Version, analyticsInfo.SwVersion, displayFormat);

              string inDate = string.Empty;
              if (analyticsInfo.LastAccessedDate != DateTime.MinValue)
              {
                DateTime dt = analyticsInfo.LastAccessedDate;
                dt = dt.ToLocalTime();
                inDate = dt.ToString(QlmConst.SpecificDateFormat);
              }
              analyticsResults = analyticsResults +
                                 DisplayProperty(QlmResources.Res_CheckInDate, inDate, displayFormat);
            }

            // Counts and the expiry date recorded in analytics replace the values passed in before
            // they are displayed below.
            if (analyticsInfo.LicenseInfo != null)
            {
              if (string.IsNullOrEmpty(analyticsInfo.LicenseInfo.ActivationKey) == false)
              {
                numLicenses = analyticsInfo.LicenseInfo.NumLicenses;
                availableLicenses = analyticsInfo.LicenseInfo.AvailableLicenses;
                floatingSeats = analyticsInfo.LicenseInfo.FloatingSeats;
                subscriptionExpiryDate = analyticsInfo.LicenseInfo.ExpiryDate;
              }
            }
          }
        }

        license.EnableMultibyte = QlmApp.EnableMultiByte;

        QlmProduct selectedProduct = GetProduct(license, licenseKey, computerID, productID);
        if (selectedProduct != null)
        {
          QlmLicenseLib.ELicenseStatus licStatus;
          if (selectedProduct.ValidateLicense(license, licenseKey, computerID, ref licenseResults, out licStatus))
          {
            // On success the report restarts with the product line, replacing any text
            // ValidateLicense added to licenseResults.
            licenseResults = DisplayProperty(QlmServerUtilsResources.Res_Product, 
                                             string.Format("{0}-v{1}.{2}", selectedProduct.Name, selectedProduct.MajorVersion, selectedProduct.MinorVersion), 
                                             displayFormat);

            if (masterRecordView)
            {
              licenseResults = licenseResults +
                               DisplayProperty(QlmServerUtilsResources.Res_NumLicensesInKey, license.NumberOfLicenses.ToString(), displayFormat);

              // -1 means the database count is unknown. The database figure is shown only when it
              // differs from the count encoded in the key.
              if ((numLicenses != -1) && (numLicenses != license.NumberOfLicenses))
              {
                licenseResults = licenseResults +
                                 DisplayProperty(QlmServerUtilsResources.Res_NumLicensesInDB, numLicenses.ToString(), displayFormat);
              }

              licenseResults = licenseResults +
                                 DisplayProperty(QlmServerUtilsResources.Res_AvailableLicenses, availableLicenses.ToString(), displayFormat);

              if (floatingSeats > 1)
              {
                licenseResults = licenseResults +
                                 DisplayProperty(QlmServerUtilsResources.Res_NumFloatingSeats, floatingSeats.ToString(), displayFormat);
              }
            }
            else if (!license.IsActivationLicense(license.LicenseType) && license.NumberOfLicenses > 1)
            {
              licenseResults = licenseResults +
                              DisplayProperty(QlmServerUtilsResources.Res_NumFloatingSeats, license.NumberOfLicenses.ToString(), displayFormat);
            }

            // An empty engine version is shown as "2.0" and also written back to the license
            // object.
            if (license.Version.Length == 0) license.Version = "2.0";
            licenseResults = licenseResults +
                              DisplayProperty(QlmServerUtilsResources.Res_EngineVersion, license.Version, displayFormat);

            if (license.IsEvaluation())
            {
              if (license.Duration > 0)
              {
                licenseResults = licenseResults +
                                  DisplayProperty(QlmServerUtilsResources.Res_Duration, license.Duration.ToString(), displayFormat);
              }
              DateTime licenseKeyExpiryDate = license.ExpiryDate;
              if (licenseKeyExpiryDate > IsDate.MinAspValue)
              {
                // When a later subscription date differs from the key's own expiry, both the
                // original and the current date are shown; otherwise only the key's expiry is
                // shown.
                if ( (subscriptionExpiryDate > IsDate.MinAspValue) && 
                    (licenseKeyExpiryDate != subscriptionExpiryDate) )
                {
                  licenseResults = licenseResults +
                                    DisplayProperty(QlmServerUtilsResources.Res_OriginalExpiryDate, licenseKeyExpiryDate.ToShortDateString(), displayFormat);
                  licenseResults = licenseResults +
                                    DisplayProperty(QlmServerUtilsResources.Res_CurrentExpiryDate, subscriptionExpiryDate.ToShortDateString(), displayFormat);
                }
                else
                {
                  licenseResults = licenseResults +
                                    DisplayProperty(QlmServerUtilsResources.Res_ExpiryDate, licenseKeyExpiryDate.ToShortDateString(), displayFormat);
                }
              }
            }

            // The enum value 0 of the license model is not displayed.
            if (licenseModel != 0)
            {
              licenseResults = licenseResults +
                                DisplayProperty(QlmServerUtilsResources.Res_LicenseModel, licenseModel.ToString(), displayFormat);
            }

            bool flagGetSelectedFeature = true;

            // Walks usage types 0 to 3, selecting the license's feature value for each on the
            // product. The "Features" heading is emitted once, before the first type that has any.
            // Each feature is indented as "type: NN=Name", e.g. "1: 05=Reports".
            for (int featureUsageType = 0; featureUsageType < 4; featureUsageType++)
            {
              int features = license.GetFeatures(featureUsageType);
              selectedProduct.SelectFeatures(featureUsageType, features);

              QlmFeatureInfo[] qlmFeatures = selectedProduct.GetSelectedFeatures(featureUsageType);
              if (qlmFeatures.Length > 0)
              {
                if (flagGetSelectedFeature == true)
                {
                  licenseResults = licenseResults +
                                   DisplayProperty(QlmServerUtilsResources.Res_Features, string.Empty, displayFormat);
                  flagGetSelectedFeature = false;
                }
                int j = 0;
                QlmFeatureInfo feature;
                foreach (QlmFeatureInfo t in qlmFeatures)
                {
                  feature = qlmFeatures[j];
                  if (featureUsageType == 0)
                  {
                    licenseResults = licenseResults +
                                     DisplayProperty(string.Empty, 
                                     featureUsageType.ToString() + ": " + feature.Id.ToString("00") + "=" + feature.Name, 
                                     displayFormat);
                  }
                  else
                  {
                    licenseResults = licenseResults +
                        DisplayProperty(string.Empty,
                        featureUsageType.ToString() + ": " + feature.Id.ToString("00") + "=" + feature.Name,
                        displayFormat);
                  }
                  j++;
                }
              }
            }

            result = true;
          }
        }
      }
      catch { }
      finally
      {
        license.AllowGenericKeys = bAllowGenericKeys;
      }
      return result;
    }

    public QlmProductMgr GetModifiedProducts(QlmProductMgr pmgr)
    {
      // With no local list there is nothing to compare, so null is returned instead of pmgr.
      if (m_Products == null)
        return null;
      if (m_Products.Values == null)
        return null;

      // Mutates and returns the same pmgr instance. For every local product it looks up the same
      // id and version in pmgr, including deleted ones, and removes pmgr's copy when that copy is
      // not newer. If the local copy has modified date T, a pmgr copy dated one day before T is
      // removed and one dated a day after T is kept. What remains is products that are newer in
      // pmgr or absent locally.
      foreach (QlmProduct product in m_Products.Values)
      {
        try
        {
          QlmProduct dbProd = pmgr.FindProduct(product.ID, product.MajorVersion, product.MinorVersion);
          if (dbProd != null)
          {
            if (dbProd.ModifiedDate <= product.ModifiedDate)
            {
              pmgr.RemoveProduct(dbProd);
            }
          }
        }
        catch (Exception excp)
        {
          IsApp.m_evtLog.WriteInformation(string.Format("Error trying to find a missing product : '{0}'", excp.Message), 150, MODULE_NAME);
        }
      }

      return pmgr;
    }

    #endregion

  }
}
