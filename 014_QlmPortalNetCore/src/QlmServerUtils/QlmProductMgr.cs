/*
 * Keeps an in-memory list of QlmProduct records keyed by each product's FullName, and moves it
 * between an XML products file, DataSet XML strings and license-key checks. Load parses PRODUCT
 * elements, fills in missing unique IDs and key pairs, and decrypts stored private keys; when it
 * finds something to upgrade it rewrites the file through Save. Save encrypts the private keys
 * again and raises the static OnProductsUpdated event. The Find methods scan the list while
 * holding ProductsLock. GetProduct tries each product's current key pair against a license key,
 * then its previous pairs. The static key fields are shared by every instance, so a generated pair
 * is reused across products and managers in the process.
 */
namespace QlmServerUtils
{
  // The QlmProductMgr class contains a list of all products that are available and those ones
  // can be validated against issued keys. Use one of the Load functions to load the products file.

  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using System.Xml;
  using IsUtils;
  using QlmLicenseLib;
  using System.Security.Cryptography;

  public class QlmProductMgr
  {
    private const string ClassName = "QlmProductMgr";

    public const string XML_PRODUCT = "PRODUCT";
    public const string XML_PRODUCTS = "PRODUCTS";

    /// <summary>
    /// LoadFromDataSet indexes DataRow columns with these constants, so renaming one changes which
    /// DataSet column is read as well as which XML attribute.
    /// </summary>
    public const string XML_ATT_ID = "ID"; // is also DB column name
    public const string XML_ATT_NAME = "Name"; // is also DB column name
    public const string XML_ATT_MAJOR = "Major"; // is also DB column name
    public const string XML_ATT_MINOR = "Minor"; // is also DB column name
    public const string XML_ATT_LATEST_VERSION = "LatestVersion"; // is also DB column name
    public const string XML_ATT_LATEST_VERSION_URL = "LatestVersionUrl"; // is also DB column name
    public const string XML_ATT_LATEST_VERSION_NOTES = "LatestVersionNotes"; // is also DB column name
    public const string XML_ATT_VENDOR_ID = "VendorID"; // is also DB column name
    public const string XML_ATT_VENDOR_PRODUCT_ID = "VendorProductID"; // is also DB column name
    public const string XML_ATT_KEY = "Key"; // is also DB column name
    public const string XML_ATT_GUID = "GUID"; // is also DB column name
    public const string XML_ATT_FEATURES = "Features"; // is also DB column name
    public const string XML_ATT_RELEASEDATE = "ReleaseDate"; // is also DB column name
    public const string XML_ATT_MODIFIEDDATE = "ModifiedDate"; // is also DB column name
    /// <summary>
    /// From here on the names are XML-only. LoadFromDataSet still reads several of them as columns,
    /// but inside try blocks, so a missing column leaves that property at its default.
    /// </summary>
    public const string XML_ATT_PRODUCTDATA = "ProductData";
    public const string XML_ATT_PRODUCTPROPERTIES = "ProductProperties";
    /// <summary>
    /// The plain private-key attribute is still accepted on load. Save writes only the encrypted
    /// EPrivateKey form, so a file with plain keys is converted on the next upgrading Load.
    /// </summary>
    public const string XML_ATT_PRIVATE_KEY = "PrivateKey";
    public const string XML_ATT_EPRIVATE_KEY = "EPrivateKey";
    public const string XML_ATT_PUBLIC_KEY = "PublicKey";
    public const string XML_ATT_MOBILE_PRIVATE_KEY = "MobilePrivateKey";
    public const string XML_ATT_MOBILE_EPRIVATE_KEY = "MobileEPrivateKey";
    public const string XML_ATT_MOBILE_PUBLIC_KEY = "MobilePublicKey";
    /// <summary>
    /// The constant name differs from the stored attribute name. Files carry
    /// "IncludeInCheckForUpdates", and FindLatestProductVersion skips products whose flag is false.
    /// </summary>
    public const string XML_ATT_AVAILABLE_TO_CUSTOMERS = "IncludeInCheckForUpdates";
    public const string XML_ATT_INCLUDE_ON_CUSTOMER_SITE = "IncludeOnCustomerSite";
    /// <summary>
    /// These hold serialized lists of earlier key pairs, read back through each product's
    /// KeysManager. GetProduct uses them when the current pair fails to validate a license.
    /// </summary>
    public const string XML_ATT_PREVIOUS_ENCRYPTIONKEYS = "PreviousEncryptionKeys";
    public const string XML_ATT_PREVIOUS_MENCRYPTIONKEYS = "PreviousMEncryptionKeys";
    public const string XML_ATT_UNIQUE_ID = "UniqueID";
    public const string XML_ATT_STATUS = "Status";
    public const string XML_ATT_UPLOADED_DATE = "UploadedDate";

    // Key pairs generated on the fly when a product has no keys yet
    private static string m_Prk = string.Empty;
    /// <summary>
    /// Secondary-role pair (mobile keys). It is static, so once created it is handed to every
    /// product in the process that lacks mobile keys, whichever manager loads it.
    /// </summary>
    private static string m_Puk = string.Empty;
    /// <summary>
    /// Primary-role pair, created once through EvmeVia.ObvaRa and then assigned to each product
    /// whose main private or public key is missing.
    /// </summary>
    private static string m_primaryPrk = string.Empty;
    private static string m_primaryPuk = string.Empty;

    /// <summary>
    /// Stays "1.0" unless Load finds a ProductVersion attribute on the PRODUCTS root.
    /// </summary>
    private string m_productVersion = "1.0";
    /// <summary>
    /// An empty value means SqlDateValueFormat falls back to the application setting.
    /// </summary>
    private string m_sqlDateValueFormat = string.Empty;
    private string m_filename = string.Empty;
    /// <summary>
    /// Set by Load from the RenewalDate attribute, which is parsed with the format "dd MMM yyyy
    /// HH:mm:ss".
    /// </summary>
    private DateTime m_dtRenewalDate = DateTime.MinValue;

    /// <summary>
    /// Read by Load from a Status attribute as an unsigned number, with STATUS_NONE as the default.
    /// </summary>
    private QlmProduct.EProductStatus m_statusFilter;

    // The ProductsUpdated event is raised when products are saved or removed from the local products file.
    public delegate void ProductsUpdatedEventHandler(string productsFilename, string queriesFilename, string vendorID, string initiator);
    /// <summary>
    /// The event is static, so subscribers hear about saves from any manager instance. It is raised
    /// through ProductsUpdated.
    /// </summary>
    public static event ProductsUpdatedEventHandler OnProductsUpdated;

    /// <summary>
    /// Chooses how GetFormattedProperty lays out a label and value. Each format gives a different
    /// padding and separator.
    /// </summary>
    public enum DisplayFormat
    {
      PlainText = 0,
      SimplifiedHtml = 1,
      Html = 2,
    }

    /// <summary>
    /// Tells GetProductKeys which cached generated pair to fall back on when a product's stored
    /// keys are incomplete.
    /// </summary>
    private enum KeyRole
    {
      Primary = 0,
      Secondary = 1,
    }

    // The key is set to the product's FullName
    private SortedList<string, QlmProduct> m_productList = new SortedList<string, QlmProduct>();

    // This object is used in any thread for locking the list of products
    public readonly object ProductsLock = new Object();

    // Constructors
    public QlmProductMgr()
    {
    }

    /// <summary>
    /// Copy constructor. Each product is cloned through QlmProduct's own copy constructor, with
    /// deselectFeatures passed through, and keyed by the source product's FullName.
    /// </summary>
    public QlmProductMgr(QlmProductMgr productMgr, bool deselectFeatures)
    {
      // Only the source's lock is taken, because the new instance cannot be seen by other threads
      // until the constructor returns.
      lock (productMgr.ProductsLock)
      {
        foreach (QlmProduct p in productMgr.Products.Values)
        {
          QlmProduct prod = new QlmProduct(p, deselectFeatures);
          this.m_productList.Add(p.FullName, prod);
        }
      }
    }

    /// <summary>
    /// A null or empty explicit value falls back to the sqlDateValueFormat application setting, so
    /// setting "" restores the default.
    /// </summary>
    public string SqlDateValueFormat
    {
      set { m_sqlDateValueFormat = value; }
      get
      {
        if (string.IsNullOrEmpty(m_sqlDateValueFormat))
          return QlmServerUtils.Properties.Settings.Default.sqlDateValueFormat;
        return m_sqlDateValueFormat;
      }
    }

    /// <summary>
    /// Returns the live list, not a copy. Code that enumerates or changes it from outside goes
    /// around ProductsLock unless it takes the lock itself.
    /// </summary>
    public SortedList<string, QlmProduct> Products
    {
      get { return m_productList; }
    }

    public string ProductVersion
    {
      get { return m_productVersion; }
    }

    // Filename is set by Load()
    public string Filename
    {
      get { return m_filename; }
      set { m_filename = value; }
    }

    /// <summary>
    /// Resolves one key pair for a product node. The encrypted attribute wins over the plain one. A
    /// plain private key sets mustSave so the file is rewritten encrypted. If either half is still
    /// empty, a cached generated pair replaces both halves. mustSave is passed by ref, so one flag
    /// collects the outcome for every product and both roles.
    /// </summary>
    private void GetProductKeys(XmlNode productNode, string privateKeyxmlTag, string ePrivateKeyXmlTag, string publicKeyXmlTag, KeyRole role, out string prk, out string puk, ref bool mustSave)
    {
      // Outputs start empty, so a caller still gets empty strings if an exception is caught
      // partway through.
      prk = string.Empty;
      puk = string.Empty;

      try
      {
        // The encrypted attribute is checked first. A file holding both forms therefore uses the
        // encrypted one and ignores the plain one.
        prk = IsXmlUtils.GetStringAttribute(productNode, ePrivateKeyXmlTag, "");
        if (string.IsNullOrEmpty(prk))
        {
          prk = IsXmlUtils.GetStringAttribute(productNode, privateKeyxmlTag, "");
          if (string.IsNullOrEmpty(prk) == false)
            mustSave = true; // forces products file to be saved so keys are encrypted
        }
        else
        {
          IsApp.WriteInformation("encrypted key", 252, "QlmProductMgr");

          // Decrypts with the same KeyProvider-derived key that Save uses to encrypt, so values
          // written by Save round-trip here.
          prk = IsCrypt.Decrypt(prk, KeyProvider.a(KeyProvider.a()));

          // Detect an over-long key and trim it
          if (prk.Length > 510)
          {
            IsApp.WriteInformation("detect truncated private key", 13, "QlmProductMgr");

            // Only a length of exactly 511 is trimmed. For example, 511 characters become 510 and
            // a save is forced, while a 600-character key passes through unchanged.
            if (prk.Length <= 511)
            {
              prk = prk.Substring(0, 510);
              mustSave = true; // forces products file to be saved so key can be replaced by new version
            }
          }
        }

        // Public keys are stored and read in plain form in both roles.
        puk = IsXmlUtils.GetStringAttribute(productNode, publicKeyXmlTag, "");

        // If either half is empty, both are replaced. A stored public key is dropped when its
        // private key is missing, so the pair always comes from one generation.
        if ((string.IsNullOrEmpty(prk)) || (string.IsNullOrEmpty(puk)))
        {
          mustSave = true; // forces products file to be saved, so the new keys are selected...

          IsApp.WriteInformation(string.Format("generate new RSA key pair"), 12, "QlmProductMgr");
          // The primary role uses a pair from ObvaRa, generated once per process. The secondary
          // role uses a separate 2048-bit RSA pair in XML form.
          if (role == KeyRole.Primary)
          {
            // The pair is generated lazily on the first product that needs it and kept in static
            // fields for the rest of the process.
            if (string.IsNullOrEmpty(m_primaryPrk))
            {
              IsApp.WriteInformation(string.Format("default RSA key pair: generate RSA key pair"), 41, "QlmProductMgr");

              new EvmeVia.ObvaRa(5).GenerateKeyPair(out m_primaryPrk, out m_primaryPuk);

              IsApp.WriteInformation(string.Format("default RSA key pair: generate RSA key pair"), 28, "QlmProductMgr");
            }

            // Every product that lacks primary keys receives these same strings, so such products
            // share one pair until keys are edited.
            prk = m_primaryPrk;
            puk = m_primaryPuk;
          }
          else
          {
            if (string.IsNullOrEmpty(m_Prk))
            {
              IsApp.WriteInformation(string.Format("default RSA key pair: generate RSA key pair"), 30, "QlmProductMgr");

              // Generate RSA key pair on the fly (unique per installation)
              RSACryptoServiceProvider rsa = new RSACryptoServiceProvider((int)ContentRefreshes.DefaultRSAKeySize.K2048);
              // ToXmlString(true) includes the private parameters, while ToXmlString(false)
              // exports only the modulus and exponent. This gives the private and public halves of
              // one key object.
              m_Prk = rsa.ToXmlString(true);
              m_Puk = rsa.ToXmlString(false);

              IsApp.WriteInformation(string.Format("default RSA key pair: generate RSA key pair"), 38, "QlmProductMgr");
            }

            prk = m_Prk;
            puk = m_Puk;
          }
        }
      }
      catch (Exception e)
      {
        // Errors are logged and swallowed. The caller then gets whatever prk and puk held at that
        // point, and mustSave may already have been set.
        IsApp.WriteException(e, "Error in GetProductKeys", 21, "QlmProductMgr");
      }
    }

    // Parse product data initially returned as string in DataSet XML format
    public bool LoadFromDataSet(string dataSet)
    {
      // The method returns true whenever it returns normally; any failure is logged and rethrown
      // instead of turning into false.
      bool ok = false;

      try
      {
        // Only the first table is read. A null DataSet or one without tables adds nothing and
        // still reports success.
        DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
        if (ds != null)
        {
          if (ds.Tables.Count > 0)
          {
            // Rows are appended to the existing list without clearing it, so calling this twice
            // with the same data fails on the duplicate FullName keys.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
              // A missing column, DBNull or a non-DateTime value makes the cast throw. The catch
              // then leaves DateTime.MinValue.
              DateTime dtRelease = DateTime.MinValue;

              try { dtRelease = (DateTime)row[XML_ATT_RELEASEDATE]; }
              catch { }

              DateTime dtModified = DateTime.MinValue;

              try { dtModified = (DateTime)row[XML_ATT_MODIFIEDDATE]; }
              catch { }

              int productID = -1;

              // The ID defaults to -1 when unparsable. Unlike Load, such a row is still added as a
              // product.
              try { productID = Convert.ToInt32(row[XML_ATT_ID].ToString().Trim()); }
              catch { }

              int majorVer = 1;

              try { majorVer = Convert.ToInt32(row[XML_ATT_MAJOR].ToString().Trim()); }
              catch { }

              // The minor version defaults to 1 here, while Load defaults it to 0 for the same
              // failure.
              int minorVer = 1;

              try { minorVer = Convert.ToInt32(row[XML_ATT_MINOR].ToString().Trim()); }
              catch { }

              string uniqueID = string.Empty;
              try { uniqueID = row[XML_ATT_UNIQUE_ID].ToString().Trim(); }
              catch { }

              // Name, Features, Key and GUID are read without a guard. A missing column throws,
              // reaches the outer catch and is rethrown, and rows already added stay in the list.
              QlmProduct prod = new QlmProduct(row[XML_ATT_NAME].ToString(),
                                                productID,
                                                majorVer,
                                                minorVer,
                                                row[XML_ATT_FEATURES].ToString().Trim(),
                                                row[XML_ATT_KEY].ToString().Trim(),
                                                row[XML_ATT_GUID].ToString().Trim(),
                                                dtRelease,
                                                dtModified,
                                                uniqueID);

              prod.LatestVersionNotes = row[XML_ATT_LATEST_VERSION_NOTES].ToString().Trim();

              prod.LatestVersion = row[XML_ATT_LATEST_VERSION].ToString().Trim();

              prod.LatestVersionUrl = row[XML_ATT_LATEST_VERSION_URL].ToString().Trim();

              // Collapses any run of line breaks and <br> tags into one <br>. For example,
              // "a\r\n\r\nb" becomes "a<br>b", and "x<br>\n<br>y" becomes "x<br>y".
              prod.LatestVersionNotes = System.Text.RegularExpressions.Regex.Replace(prod.LatestVersionNotes, "(\\r\\n|\\n|\\r|<br>)+", "<br>");

              try
              {
                prod.ProductData = row[XML_ATT_PRODUCTDATA].ToString().Trim();
                prod.ProductData = System.Text.RegularExpressions.Regex.Replace(prod.ProductData, "(\\r\\n|\\n|\\r|<br>)+", "<br>");
              }
              catch { }

              // If the properties text cannot be parsed, the product keeps whatever
              // ProductProperties its constructor set.
              try { prod.ProductProperties = new QlmProductProperties(row[XML_ATT_PRODUCTPROPERTIES].ToString().Trim()); }
              catch { }

              try
              {
                prod.PublicKey = row[XML_ATT_PUBLIC_KEY].ToString().Trim();
                prod.PrivateKey = row[XML_ATT_PRIVATE_KEY].ToString().Trim();
              }
              catch { }

              try { prod.VendorID = row[XML_ATT_VENDOR_ID].ToString().Trim(); }
              catch { }

              try { prod.VendorProductID = row[XML_ATT_VENDOR_PRODUCT_ID].ToString().Trim(); }
              catch { }

              try
              {
                prod.MobilePublicKey = row[XML_ATT_MOBILE_PUBLIC_KEY].ToString().Trim();
                prod.MobilePrivateKey = row[XML_ATT_MOBILE_PRIVATE_KEY].ToString().Trim();
              }
              catch { }

              // Convert.ToBoolean accepts a bool or "True"/"False" text. DBNull or other text
              // throws and leaves the flag unchanged.
              try { prod.IncludeInCheckForUpdates = Convert.ToBoolean(row[XML_ATT_AVAILABLE_TO_CUSTOMERS]); }
              catch { }

              try { prod.IncludeOnCustomerSite = Convert.ToBoolean(row[XML_ATT_INCLUDE_ON_CUSTOMER_SITE]); }
              catch { }

              try { prod.UniqueID = row[XML_ATT_UNIQUE_ID].ToString(); }
              catch { }

              // SortedList.Add throws on a duplicate FullName. That aborts the whole load through
              // the rethrowing catch, with earlier rows kept.
              lock (ProductsLock)
              {
                this.m_productList.Add(prod.FullName, prod);
              }
            }
          }
        }
        ok = true;
      }
      catch (Exception e)
      {
        IsApp.WriteException(e, string.Format("Error in LoadFromDataSet"), 25, "QlmProductMgr");
        throw e;
      }
      return ok;
    }

    /// <summary>
    /// Returns "" when the attribute is absent. A node with no attribute collection also yields "",
    /// because the resulting exception is caught.
    /// </summary>
    private string GetAttribute(XmlNode node, string attribute)
    {
      string attVal = string.Empty;

      try
      {
        XmlAttribute att = node.Attributes[attribute];
        if (att != null)
          attVal = att.Value.ToString();
      }
      catch { }

      return attVal;
    }

    /// <summary>
    /// Reads the "Version" attribute of the PRODUCTS root, which is separate from the
    /// ProductVersion attribute that Load reads. A missing file, an unreadable file or a missing
    /// attribute all give 1.0.
    /// </summary>
    public Version GetProductFileVersion(string filename)
    {
      Version ver = new Version(1, 0);
      string strVer = string.Empty;

      try
      {
        filename = Environment.ExpandEnvironmentVariables(filename);
        if (File.Exists(filename))
        {
          XmlDocument doc = new XmlDocument();
          doc.Load(filename);

          XmlNode infoNode = doc.SelectSingleNode("PRODUCTS");
          if (infoNode != null)
          {
            try
            {
              XmlAttribute att = infoNode.Attributes["Version"];
              if (att != null)
              {
                strVer = att.Value.ToString();
              }
              else
                strVer = "1.0";
            }
            catch
            {
              strVer = "1.0";
            }
          }
        }
      }
      catch { }

      // This conversion is outside the try block, so text such as "2.5" yields Version 2.5, but
      // non-numeric text throws to the caller.
      if (!string.IsNullOrEmpty(strVer))
        ver = new Version(strVer);
      return ver;
    }

    /// <summary>
    /// Loading by default also allows the file to be rewritten when keys or IDs need upgrading.
    /// </summary>
    public bool Load(string filename)
    {
      return Load(filename, true);
    }

    /// <summary>
    /// Replaces the list with the file's products. When upgradeIfNeeded is true it may rewrite the
    /// file. Errors are logged and give false, and the list may then hold only the products parsed
    /// before the failure.
    /// </summary>
    public bool Load(string filename, bool upgradeIfNeeded)
    {
      bool loaded = false;
      try
      {
        // Environment variables such as %ProgramData% in the path are expanded before the
        // existence check.
        filename = Environment.ExpandEnvironmentVariables(filename);
        if (File.Exists(filename) == false)
          return false;

        // Captured before any rewrite. It stands in for ModifiedDate on products that lack one,
        // but only when upgrading.
        DateTime dtFileLastModifiedUtc = File.GetLastWriteTimeUtc(filename);

        XmlDocument doc = new XmlDocument();
        doc.Load(filename);

        // The list is cleared as soon as the XML parses, so a later exception leaves it partly
        // filled rather than restoring the old contents.
        lock (ProductsLock) this.m_productList.Clear();
        bool mustSave = false;

        XmlNode infoNode = doc.SelectSingleNode("PRODUCTS");
        if (infoNode != null)
        {
          try
          {
            XmlAttribute att = infoNode.Attributes["ProductVersion"];
            if (att != null)
              this.m_productVersion = att.Value.ToString();
            else
              this.m_productVersion = "1.0";
          }
          catch
          {
            this.m_productVersion = "1.0";
          }
        }

        XmlNode node = doc.SelectSingleNode("PRODUCTS_INFO");

        // Expects the renewal date text in the form "dd MMM yyyy HH:mm:ss".
        this.m_dtRenewalDate = IsXmlUtils.GetDateAttribute(node, "RenewalDate", "dd MMM yyyy HH:mm:ss");
        this.m_statusFilter = (QlmProduct.EProductStatus)IsXmlUtils.GetUInt32Attribute(node, XML_ATT_STATUS, (uint)QlmProduct.EProductStatus.STATUS_NONE);

        XmlNodeList productNodes = doc.SelectNodes("PRODUCTS/PRODUCT");
        foreach (XmlNode productNode in productNodes)
        {
          QlmProduct.EProductStatus status = QlmProduct.EProductStatus.STATUS_NONE;
          // Enum.Parse accepts the enum name that Save writes, such as "STATUS_ACTIVE", or a
          // number. An unknown name throws and aborts the whole load.
          string str = IsXmlUtils.GetStringAttribute(productNode, XML_ATT_STATUS, "");
          if (string.IsNullOrEmpty(str) == false)
            status = (QlmProduct.EProductStatus)System.Enum.Parse(typeof(QlmProduct.EProductStatus), str);

          DateTime dtModified = DateTime.MinValue;
          // The text must match "yyyy-MM-dd HH:mm:ss". If it does not, the date stays MinValue. If
          // the attribute is absent and upgrading is on, the file's write time is used.
          string strModified = IsXmlUtils.GetStringAttribute(productNode, XML_ATT_MODIFIEDDATE, string.Empty);
          if (strModified.Length > 0)
          {
            try
            {
              dtModified = IsDate.ParseDate(strModified, "yyyy-MM-dd HH:mm:ss");
            }
            catch { }
          }
          else
          {
            if (upgradeIfNeeded)
              dtModified = dtFileLastModifiedUtc;
          }

          // Key, ID, Name, Features, Major and Minor are required. If any is missing,
          // Attributes[...] returns null, the load aborts and the method returns false.
          string productKey = productNode.Attributes["Key"].Value;

          int id = -1;
          string idText = productNode.Attributes["ID"].Value;
          try
          {
            // Convert.ToInt16 limits IDs to -32768..32767. For example, "40000" or "abc" leaves id
            // at -1, and the product is skipped.
            id = Convert.ToInt16(idText);
          }
          catch { }
          if (id == -1)
            continue;

          string productName = productNode.Attributes["Name"].Value;
          string features = productNode.Attributes["Features"].Value;

          string majorText = productNode.Attributes["Major"].Value;
          // Unparsable versions fall back to major 1 and minor 0.
          int majorVer = 1;
          try { majorVer = Convert.ToInt16(majorText); }
          catch { }

          string minorText = productNode.Attributes["Minor"].Value;
          int minorVer = 0;
          try { minorVer = Convert.ToInt16(minorText); }
          catch { }

          DateTime dtUploaded = DateTime.Now;
          // Prefers UploadedDate, then ReleaseDate, then the current local time. The value goes
          // into the constructor slot that LoadFromDataSet fills with the release date.
          string strUploaded = IsXmlUtils.GetStringAttribute(productNode, XML_ATT_UPLOADED_DATE, IsXmlUtils.GetStringAttribute(productNode, XML_ATT_RELEASEDATE, string.Empty));
          if (strUploaded.Length > 0)
          {
            try { dtUploaded = IsDate.ParseDate(strUploaded, "yyyy-MM-dd HH:mm:ss"); }
            catch { }
          }

          // A product without a UniqueID gets a fresh GUID. It is only kept if the file is
          // rewritten, so with upgradeIfNeeded false a new ID is made on every load.
          string productUID = GetAttribute(productNode, XML_ATT_UNIQUE_ID);
          if (string.IsNullOrEmpty(productUID))
          {
            Guid g = Guid.NewGuid();
            productUID = g.ToString();

            mustSave = true; // forces products file to be saved so the new unique ID is kept
          }

          string productGuid = string.Empty;
          // GUID is optional, unlike the core attributes above, and defaults to an empty string.
          XmlAttribute guidAttr = productNode.Attributes["GUID"];
          if (guidAttr != null)
            productGuid = guidAttr.Value;

          QlmProduct prod = new QlmProduct(productName,
                                            id,
                                            majorVer,
                                            minorVer,
                                            features,
                                            productKey,
                                            productGuid,
                                            dtUploaded,
                                            dtModified,
                                            productUID);

          XmlAttribute attr = productNode.Attributes["LatestVersion"];
          prod.Status = status;
          if (attr != null)
            prod.LatestVersion = attr.Value;

          attr = productNode.Attributes["LatestVersionUrl"];
          if (attr != null)
            prod.LatestVersionUrl = attr.Value;

          attr = productNode.Attributes["LatestVersionNotes"];
          if (attr != null)
          {
            prod.LatestVersionNotes = attr.Value;
            // Uses the same line-break collapsing as LoadFromDataSet, so notes loaded from either
            // source look the same.
            prod.LatestVersionNotes = System.Text.RegularExpressions.Regex.Replace(prod.LatestVersionNotes, @"(\r\n|\n|\r|<br>)+", @"<br>");
          }

          try
          {
            attr = productNode.Attributes["ProductData"];
            if (attr != null)
            {
              prod.ProductData = attr.Value;
              prod.ProductData = System.Text.RegularExpressions.Regex.Replace(prod.ProductData, @"(\r\n|\n|\r|<br>)+", @"<br>");
            }
          }
          catch { }
          try
          {
            attr = productNode.Attributes["ProductProperties"];
            if (attr != null)
            {
              prod.ProductProperties = new QlmProductProperties(attr.Value);
            }
          }
          catch { }

          try
          {
            attr = productNode.Attributes["VendorID"];
            if (attr != null)
              prod.VendorID = attr.Value;
          }
          catch { }

          try
          {
            attr = productNode.Attributes["VendorProductID"];
            if (attr != null)
              prod.VendorProductID = attr.Value;
          }
          catch { }

          string prk = string.Empty;
          string puk = string.Empty;

          // The main keys use the primary cached pair and the mobile keys use the secondary one.
          // Both calls share the same mustSave flag.
          GetProductKeys(productNode, XML_ATT_PRIVATE_KEY, XML_ATT_EPRIVATE_KEY, XML_ATT_PUBLIC_KEY, KeyRole.Primary, out prk, out puk, ref mustSave);
          prod.PrivateKey = prk;
          prod.PublicKey = puk;

          GetProductKeys(productNode, XML_ATT_MOBILE_PRIVATE_KEY, XML_ATT_MOBILE_EPRIVATE_KEY, XML_ATT_MOBILE_PUBLIC_KEY, KeyRole.Secondary, out prk, out puk, ref mustSave);
          prod.MobilePrivateKey = prk;
          prod.MobilePublicKey = puk;

          try
          {
            // Empty or non-boolean text leaves the product's default. Convert.ToBoolean(string)
            // accepts "True" or "false" in any letter case.
            attr = productNode.Attributes["IncludeInCheckForUpdates"];
            if (attr != null)
            {
              if (attr.Value != null)
              {
                if (string.IsNullOrEmpty(attr.Value) == false)
                {
                  try { prod.IncludeInCheckForUpdates = Convert.ToBoolean(attr.Value); }
                  catch { }
                }
              }
            }
          }
          catch { }

          try
          {
            attr = productNode.Attributes["IncludeOnCustomerSite"];
            if (attr != null)
            {
              if (attr.Value != null)
              {
                if (string.IsNullOrEmpty(attr.Value) == false)
                {
                  try { prod.IncludeOnCustomerSite = Convert.ToBoolean(attr.Value); }
                  catch { }
                }
              }
            }
          }
          catch { }

          try
          {
            attr = productNode.Attributes["PreviousEncryptionKeys"];
            if (attr != null)
            {
              if (attr.Value != null)
              {
                if (string.IsNullOrEmpty(attr.Value) == false)
                {
                  // Deserialization failures are swallowed, so a corrupt list leaves the product
                  // with no previous pairs to try in GetProduct.
                  try { prod.PreviousEncryptionKeys = prod.KeysManager.DeserializePreviousEncryptionKeys(attr.Value); }
                  catch { }
                }
              }
            }
          }
          catch { }

          try
          {
            attr = productNode.Attributes["PreviousMEncryptionKeys"];
            if (attr != null)
            {
              if (attr.Value != null)
              {
                if (string.IsNullOrEmpty(attr.Value) == false)
                {
                  try { prod.PreviousMEncryptionKeys = prod.KeysManager.DeserializePreviousEncryptionKeys(attr.Value); }
                  catch { }
                }
              }
            }
          }
          catch { }

          // Here a duplicate FullName is logged and that product is dropped, and loading
          // continues. LoadFromDataSet behaves differently: the same case aborts it.
          try
          {
            lock (ProductsLock)
            {
              this.m_productList.Add(prod.FullName, prod);
            }
          }
          catch (Exception ex)
          {
            IsUtils.IsApp.WriteException(ex, prod.FullName, 43, "QlmProductMgr.Load()");
          }
        }

        // The rewrite happens only when something was upgraded and the caller allows it. Save
        // raises OnProductsUpdated with an empty initiator. If Save throws, Load returns false
        // even though the list is filled.
        if (mustSave & upgradeIfNeeded)
        {
          // Rewrite the product file so the product keys are stored encrypted
          Save(filename, string.Empty);
        }

        loaded = true;

        // Filename is recorded only after the whole load, including any rewrite, has succeeded.
        this.m_filename = filename;
      }
      catch (Exception ex)
      {
        IsUtils.IsApp.WriteException(ex, 271, "QlmProductMgr.Load()");
      }
      return loaded;
    }

    // Removes the active and revoked products from the product list and saves the remaining ones to the file
    public bool UpdateLocalProducts(string filename, QlmApp.EProductOverwriteOptions overwrite, DateTime dtFileLastModifiedUtc)
    {
      bool loaded = false;
      try
      {
        filename = Environment.ExpandEnvironmentVariables(filename);

        // A missing file gives false even when no product would have been removed.
        if (File.Exists(filename) == false)
          return false;

        bool changed = false;

        // Matches are collected first and removed afterwards, because removing from a SortedList
        // while enumerating it invalidates the enumerator.
        List<QlmProduct> removeList = new List<QlmProduct>();
        lock (ProductsLock)
        {
          foreach (QlmProduct prod in this.Products.Values)
          {
            // Only ACTIVE and REVOKED products are removed. Products with any other status stay
            // and are saved.
            if (prod.Status == QlmProduct.EProductStatus.STATUS_ACTIVE)
            {
              removeList.Add(prod);
              changed = true;
            }
            else if (prod.Status == QlmProduct.EProductStatus.STATUS_REVOKED)
            {
              removeList.Add(prod);
              changed = true;
            }
          }

          foreach (QlmProduct prod in removeList)
            this.Products.Remove(prod.FullName);
        }

        // Save file and raise ProductsUpdated event
        if (changed)
        {
          // Save raises OnProductsUpdated itself with the "UpdateLocalProducts" initiator. The
          // explicit call below raises it a second time with "(UpdateLocalProducts)".
          Save(filename, "UpdateLocalProducts");
          // Restores the supplied timestamp after the rewrite, so the file's write time reflects
          // that value rather than the moment of saving.
          File.SetLastWriteTimeUtc(filename, dtFileLastModifiedUtc);
          ProductsUpdated(filename, string.Empty, string.Empty, "(UpdateLocalProducts)");
        }

        loaded = true;
      }
      catch (Exception ex)
      {
        IsUtils.IsApp.WriteException(ex, 271, "QlmProductMgr.Load()");
      }
      return loaded;
    }

    // Save products to supplied filename in XML format
    public bool Save(string filename, string initiator)
    {
      // Returns true only on success. Any error is logged and rethrown, so callers never see false
      // from a failure.
      bool ok = false;

      try
      {
        IsApp.m_evtLog.WriteInformation(string.Format("Saving product data to file: {0}", filename), 640, "QlmProductMgr.Save");

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = System.Text.Encoding.UTF8;
        settings.Indent = true;
        // Entitize writes newline characters inside attribute values as character references.
        // Without it, XML attribute normalization would turn them into spaces on reload.
        settings.NewLineHandling = NewLineHandling.Entitize;

        string filenameBU;

        // The products file is backed up first
        IsPath.BackupFile(filename, "QLM_product_Backup_", out filenameBU);

        using XmlWriter writer = XmlWriter.Create(filename, settings);

        // Insert XML syntax
        writer.WriteProcessingInstruction("metapub", "Bridavex 2010");
        writer.WriteStartElement("PRODUCTS");

        writer.WriteStartElement("PRODUCTS_INFO");
        writer.WriteAttributeString("StatusFilter", "0");

        // Save products
        lock (ProductsLock)
        {
          foreach (QlmProduct prod in this.Products.Values)
          {
            writer.WriteStartElement("PRODUCT");

            writer.WriteAttributeString("Name", prod.Name);
            writer.WriteAttributeString("ProductData", prod.ProductData);
            // ProductProperties is dereferenced without a null check. A product without properties
            // throws here, and the exception is logged and rethrown.
            writer.WriteAttributeString("ProductProperties", prod.ProductProperties.XmlValue);
            // The ID is what FindProduct and GetProduct match on, so changing it breaks lookups
            // against issued keys.
            writer.WriteAttributeString("ID", prod.ID.ToString()); // key: do not change, is also Product's vendor ID!
            writer.WriteAttributeString("Major", prod.MajorVersion.ToString());
            writer.WriteAttributeString("Minor", prod.MinorVersion.ToString());
            writer.WriteAttributeString("Key", prod.EncryptionKey);
            writer.WriteAttributeString("Features", prod.GetAllFeatures());
            writer.WriteAttributeString("LatestVersion", prod.LatestVersion);
            writer.WriteAttributeString("LatestVersionUrl", prod.LatestVersionUrl);
            writer.WriteAttributeString("LatestVersionNotes", prod.LatestVersionNotes);

            string releaseDateValue = IsDate.GetFormattedDate(prod.ReleaseDate, "yyyy-MM-dd HH:mm:ss", true);
            writer.WriteAttributeString("ReleaseDate", releaseDateValue);

            string dateTimeValue = IsDate.GetFormattedDate(prod.ModifiedDate, "yyyy-MM-dd HH:mm:ss", false);
            writer.WriteAttributeString("ModifiedDate", dateTimeValue);

            writer.WriteAttributeString("GUID", prod.GUID);
            writer.WriteAttributeString("UniqueID", prod.UniqueID);

            string _prk;

            // Private keys are always written encrypted
            _prk = IsCrypt.Encrypt(prod.PrivateKey, KeyProvider.a(KeyProvider.a()));
            writer.WriteAttributeString("EPrivateKey", _prk);

            writer.WriteAttributeString("PublicKey", prod.PublicKey);
            writer.WriteAttributeString("VendorID", prod.VendorID);
            writer.WriteAttributeString("VendorProductID", prod.VendorProductID);

            _prk = IsCrypt.Encrypt(prod.MobilePrivateKey, KeyProvider.a(KeyProvider.a()));
            writer.WriteAttributeString("MobileEPrivateKey", _prk);
            writer.WriteAttributeString("MobilePublicKey", prod.MobilePublicKey);

            writer.WriteAttributeString("IncludeInCheckForUpdates", prod.IncludeInCheckForUpdates.ToString());
            writer.WriteAttributeString("IncludeOnCustomerSite", prod.IncludeOnCustomerSite.ToString());

            writer.WriteAttributeString("Status", prod.Status.ToString());

            // Previous pairs are serialized by the product's KeysManager, matching the attribute
            // that Load deserializes.
            writer.WriteAttributeString("PreviousEncryptionKeys", prod.KeysManager.SerializePreviousEncryptionKeys(true, true, true));

            writer.WriteAttributeString("PreviousMEncryptionKeys", prod.KeysManager.SerializePreviousMEncryptionKeys(true, true, true));

            writer.WriteEndElement(); // PRODUCT
          }
        }

        // The writer is disposed on the catch path too, so an exception while writing does not
        // leave the file handle open.
        writer.WriteFullEndElement();
        // The writer is closed before success is recorded, so subscribers to the event see a fully
        // flushed file.
        writer.Close();

        ok = true;

        // The event fires only after a successful write and passes the caller's initiator through.
        ProductsUpdated(filename, string.Empty, string.Empty, initiator);
      }
      catch (Exception ex)
      {
        IsUtils.IsApp.WriteException(ex, string.Format("Error in Save({0})", filename), 141, "QlmProductMgr.Save");
        throw ex;
      }
      return ok;
    }

    // Save products returned as a DataSet XML string to supplied filename in XML format
    public bool Save(string filename, string dataSet, string initiator)
    {
      // Copies DataSet rows straight to XML without building QlmProduct objects. Private keys are
      // written in the plain PrivateKey form, so the next upgrading Load encrypts them. No event
      // is raised.
      bool ok = false;

      try
      {
        IsApp.m_evtLog.WriteInformation(string.Format("Saving product data to file: {0}", filename), 658, "QlmProductMgr.Save");

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = System.Text.Encoding.UTF8;
        settings.Indent = true;
        settings.NewLineHandling = NewLineHandling.Entitize;

        string filenameBU;

        // The products file is backed up first
        IsPath.BackupFile(filename, "QLM_product_Backup_", out filenameBU);

        using XmlWriter writer = XmlWriter.Create(filename, settings);

        // Insert XML syntax
        writer.WriteProcessingInstruction("metapub", "Bridavex 2010");
        writer.WriteStartElement("PRODUCTS");

        writer.WriteStartElement("PRODUCTS_INFO");
        writer.WriteAttributeString("StatusFilter", "0");

        // The writer and backup already exist at this point. A parse failure or a missing required
        // column leaves a partly written file, with the backup still holding the old one.
        DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
        if (ds != null)
        {
          if (ds.Tables.Count > 0)
          {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
              writer.WriteStartElement("PRODUCT");

              // GUID, UniqueID, Name, ProductData, ID, Major, Minor and the four key columns are
              // read unguarded. A missing column throws, and the error is logged and rethrown.
              writer.WriteAttributeString("GUID", row["GUID"].ToString().Trim());
              writer.WriteAttributeString("UniqueID", row["UniqueID"].ToString().Trim());
              writer.WriteAttributeString("Name", row["Name"].ToString().Trim());
              writer.WriteAttributeString("ProductData", row["ProductData"].ToString().Trim());
              writer.WriteAttributeString("ID", row["ID"].ToString().Trim()); // key: do not change, is also Product's vendor ID!
              writer.WriteAttributeString("Major", row["Major"].ToString().Trim());

              String minor = row["Minor"].ToString();
              writer.WriteAttributeString("Minor", minor.Trim());

              if (row.Table.Columns.Contains("ProductProperties"))
                writer.WriteAttributeString("ProductProperties", row["ProductProperties"].ToString().Trim());

              // Defaults to the current UTC time when the DataSet has no UploadedDate column or
              // its value is not a DateTime.
              String strUploaded = IsDate.GetFormattedDate(DateTime.UtcNow, "yyyy-MM-dd HH:mm:ss", false);
              if (row.Table.Columns.Contains("UploadedDate"))
              {
                try { strUploaded = IsDate.GetFormattedDate((DateTime)row["UploadedDate"], "yyyy-MM-dd HH:mm:ss", false); }
                catch { }
              }
              writer.WriteAttributeString("UploadedDate", strUploaded);

              String strModified = string.Empty;
              // A missing or non-DateTime ModifiedDate is replaced by the current local time,
              // formatted the same way.
              try { strModified = IsDate.GetFormattedDate((DateTime)row["ModifiedDate"], "yyyy-MM-dd HH:mm:ss", true); }
              catch { strModified = IsDate.GetFormattedDate(DateTime.Now, "yyyy-MM-dd HH:mm:ss", true); }
              writer.WriteAttributeString("ModifiedDate", strModified);

              writer.WriteAttributeString("PrivateKey", row["PrivateKey"].ToString().Trim());
              writer.WriteAttributeString("MobilePrivateKey", row["MobilePrivateKey"].ToString().Trim());
              writer.WriteAttributeString("PublicKey", row["PublicKey"].ToString().Trim());
              writer.WriteAttributeString("MobilePublicKey", row["MobilePublicKey"].ToString().Trim());

              try { writer.WriteAttributeString("Key", row["Key"].ToString().Trim()); }
              catch { }

              try { writer.WriteAttributeString("Features", row["Features"].ToString().Trim()); }
              catch { }

              try
              {
                writer.WriteAttributeString("VendorID", row["VendorID"].ToString().Trim());
                writer.WriteAttributeString("VendorProductID", row["VendorProductID"].ToString().Trim());
              }
              catch { }

              try { writer.WriteAttributeString("IncludeInCheckForUpdates", row["IncludeInCheckForUpdates"].ToString().Trim()); }
              catch { }

              try { writer.WriteAttributeString("IncludeOnCustomerSite", row["IncludeOnCustomerSite"].ToString().Trim()); }
              catch { }

              try
              {
                writer.WriteAttributeString("LatestVersion", row["LatestVersion"].ToString().Trim());
                writer.WriteAttributeString("LatestVersionUrl", row["LatestVersionUrl"].ToString().Trim());
              }
              catch { }

              // Previous-key lists are written only when non-empty, so Load's empty-value checks
              // never see an empty attribute from this path.
              String pek = string.Empty;
              try
              {
                pek = row["PreviousEncryptionKeys"].ToString().Trim();
                if (string.IsNullOrEmpty(pek) == false)
                  writer.WriteAttributeString("PreviousEncryptionKeys", pek);
              }
              catch { }

              String pmek = string.Empty;
              try
              {
                pmek = row["PreviousMEncryptionKeys"].ToString().Trim();
                if (string.IsNullOrEmpty(pmek) == false)
                  writer.WriteAttributeString("PreviousMEncryptionKeys", pmek);
              }
              catch { }

              try
              {
                writer.WriteAttributeString("LatestVersionNotes", row["LatestVersionNotes"].ToString().Trim());
                writer.WriteAttributeString("Status", row["Status"].ToString().Trim());
              }
              catch { }

              writer.WriteEndElement(); // PRODUCT
            }
          }
        }

        // The two end calls close PRODUCTS_INFO and then PRODUCTS.
        writer.WriteFullEndElement();
        writer.WriteFullEndElement();
        writer.Close();

        ok = true;
      }
      catch (Exception ex)
      {
        IsUtils.IsApp.WriteException(ex, string.Format("Error in Save({0})", filename), 25, "QlmProductMgr.Save");
        throw ex;
      }
      return ok;
    }

    // Trigger the ProductsUpdated event raised when one or more products are changed.
    public static void ProductsUpdated(string filename, string queriesFilename, string vendorID, string initiator)
    {
      // Checks for subscribers, because invoking a null delegate would throw a
      // NullReferenceException.
      if (OnProductsUpdated != null)
        OnProductsUpdated(filename, queriesFilename, vendorID, initiator);
    }

    /// <summary>
    /// Returns true unless clearing throws. The list field is never reassigned in this class, so
    /// the null check does not normally apply.
    /// </summary>
    public bool Clear()
    {
      bool ok = false;
      try
      {
        lock (ProductsLock)
        {
          if (this.m_productList != null)
            this.m_productList.Clear();
        }
        ok = true;
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, "Error in ProductsMgr.Clear", 175, "QlmProductMgr");
      }

      return ok;
    }

    public bool AddProduct(QlmProduct product)
    {
      bool ok = false;
      try
      {
        lock (ProductsLock)
        {
          // SortedList.Add throws on a duplicate FullName. The catch logs it, leaves the list
          // unchanged and returns false.
          this.m_productList.Add(product.FullName, product);
        }
        ok = true;
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, "Error in ProductsMgr.AddProduct", 6, "QlmProductMgr");
      }
      return ok;
    }

    // Method to find a product in the ProductList, searching on a based product key
    public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion)
    {
      // This default includes revoked products in the search.
      return FindProduct(productID, majorVersion, minorVersion, true);
    }

    // Method to find a product in the ProductList, searching on a based product key
    public QlmProduct FindProduct(int productID, int majorVersion, int minorVersion, bool includeDeleted)
    {
      // Linear scan in FullName sort order that returns the first product matching ID, major and
      // minor. When includeDeleted is false, only REVOKED products are skipped.
      try
      {
        lock (ProductsLock)
        {
          foreach (QlmProduct prod in this.Products.Values)
          {
            if (minorVersion != prod.MinorVersion)
              continue;

            if (includeDeleted == false)
              if (prod.Status == QlmProduct.EProductStatus.STATUS_REVOKED)
                continue;

            if (prod.ID != productID)
              continue;

            if (majorVersion != prod.MajorVersion)
              continue;

            return prod;
          }
        }
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, string.Format("Error in FindProduct({0})", productID), 23, "QlmProductMgr");
      }
      return null;
    }

    // Method to find a product in the ProductList, searching on a based product key
    public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion)
    {
      // Also includes revoked products by default.
      return FindProduct(productName, majorVersion, minorVersion, true);
    }

    // Method to find a product in the ProductList, searching on a based product key
    public QlmProduct FindProduct(string productName, int majorVersion, int minorVersion, bool includeDeleted)
    {
      try
      {
        lock (ProductsLock)
        {
          foreach (QlmProduct prod in this.Products.Values)
          {
            // Name comparison uses == on strings, so it is ordinal and case-sensitive, unlike
            // FindProduct(string productText).
            if (prod.Name != productName)
              continue;

            if (majorVersion != prod.MajorVersion)
              continue;

            if (minorVersion != prod.MinorVersion)
              continue;

            if (includeDeleted == false)
              if (prod.Status == QlmProduct.EProductStatus.STATUS_REVOKED)
                continue;

            return prod;
          }
        }
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, string.Format("Error in FindProduct({0})", productName), 31, "QlmProductMgr");
      }
      return null;
    }

    // Method to find a product in the ProductList, searching on a based product text
    public QlmProduct FindProduct(string productText)
    {
      try
      {
        lock (ProductsLock)
        {
          foreach (QlmProduct prod in this.Products.Values)
          {
            if (prod != null)
            {
              // Builds "Name Major.Minor" here rather than relying on FullName. For example,
              // "Editor 2.1" matches Name "editor", version 2.1, because the comparison ignores
              // case.
              string cprodFull = string.Format("{0} {1}.{2}", prod.Name, prod.MajorVersion, prod.MinorVersion);
              if (string.Compare(productText, cprodFull, true) == 0)
                return prod;
            }
          }
        }
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, string.Format("Error in FindProduct({0})", productText), 35, "QlmProductMgr");
      }
      return null;
    }

    public QlmProduct FindProductByUniqueID(string id)
    {
      try
      {
        lock (ProductsLock)
        {
          foreach (QlmProduct prod in this.Products.Values)
          {
            // Null entries are skipped. The ID comparison is ordinal and case-sensitive.
            if (prod != null)
              if (prod.UniqueID == id)
                return prod;
          }
        }
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, string.Format("Error in FindProductByUniqueID({0})", id), 46, "QlmProductMgr");
      }

      return null;
    }

    // FindLatestProductVersion locates the latest major version and then the latest minor version that matches
    // the specified product ID. Products released after the maintenance renewal date are not considered.
    public QlmProduct FindLatestProductVersion(int productID, DateTime maintenanceRenewalDate)
    {
      // Returns null when no product with this ID is eligible.
      QlmProduct prodFound = null;

      try
      {
        int maxMajorVer = -1;
        int maxMinorVer = -1;

        // The lock has no braces, so it covers the whole foreach that follows.
        lock (ProductsLock)
        foreach (QlmProduct prod in this.Products.Values)
        {
          // Products not flagged for update checks are never offered as the latest version.
          if (prod.IncludeInCheckForUpdates == false)
            continue;

          if (prod.ID == productID)
          {
            // Only releases on or before the renewal date count. For example, with ID 7 products
            // 1.5, 2.0 and 2.3 released before it and 3.0 released after, the result is 2.3.
            if (prod.ReleaseDate > maintenanceRenewalDate)
              continue;

            if (prod.MajorVersion > maxMajorVer)
            {
              maxMajorVer = prod.MajorVersion;
              maxMinorVer = prod.MinorVersion;
              prodFound = prod;
            }
            else if (prod.MajorVersion == maxMajorVer)
            {
              // A strictly higher minor is needed, so for equal versions the first one in sort
              // order is kept.
              if (prod.MinorVersion > maxMinorVer)
              {
                maxMinorVer = prod.MinorVersion;
                prodFound = prod;
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, string.Format("Error in FindLatestProductVersion({0})", productID), 23, "QlmProductMgr");
      }

      return prodFound;
    }

    // Check if the product is already in this manager's list
    public bool ProductExists(QlmProduct productToFind)
    {
      try
      {
        foreach (QlmProduct product in this.Products.Values)
        {
          // Uses the == operator, which compares references unless QlmProduct overloads it, so an
          // equal-valued copy does not count as present.
          if (productToFind == product)
            return true;
        }
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, 32, "QlmProductMgr");
      }
      return false;
    }

    // Remove a product from the current list.
    public bool RemoveProduct(QlmProduct productToRemove)
    {
      // Returns false when the product is not in the list or removal throws.
      bool removed = false;

      try
      {
        lock (ProductsLock)
        foreach (QlmProduct product in this.Products.Values)
        {
          if (productToRemove == product)
          {
            removed = true;
            this.Products.Remove(product.FullName);
            // The loop must stop right after Remove, because the next enumerator step over the
            // changed SortedList would throw.
            break;
          }
        }
      }
      catch (Exception e)
      {
        IsUtils.IsApp.WriteException(e, "Error in ProductsMgr.RemoveProduct", 33, "QlmProductMgr");
      }

      return removed;
    }

    // Download products from the license server via the web service
    public bool DownloadProduct(string webServiceUrl, string adminEncryptionKey, QlmLicenseLib.WebServiceCredentials ws, ref string errorMessage)
    {
      // On failure before the parse, the error text is stored in errorMessage and false is
      // returned. Exceptions are rethrown with a composed message.
      bool ok = false;

      string fileRenewalDate = string.Empty;
      string contents = string.Empty;

      try
      {
        // A QlmLicense instance is used only as the client for the download, authenticated with
        // the admin key and web-service credentials.
        QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false)
        {
          // Communicate with the license server via the web service
          AdminEncryptionKey = adminEncryptionKey,
          WSCredentials = ws
        };

        DateTime dtProductsLastModifiedUtc = DateTime.MinValue;

        // Fills the last-modified time, fileRenewalDate and contents through ref and out
        // parameters.
        license.DownloadProducts(webServiceUrl, ref dtProductsLastModifiedUtc, ref fileRenewalDate, out contents);

        QlmLicenseLib.ILicenseInfo li = new QlmLicenseLib.LicenseInfo();
        string error = string.Empty;
        // contents is checked by ParseResults, and the string returned through fileRenewalDate is
        // what LoadFromDataSet parses. Products are appended without clearing, so existing
        // FullNames cause a rethrown exception.
        if (license.ParseResults(contents, ref li, ref error) == true)
        {
          // Parse product data initially returned as string in DataSet XML format
          LoadFromDataSet(fileRenewalDate);
          ok = true;
        }
        else
          errorMessage = error;
      }
      catch (Exception e)
      {
        // The message embeds the full returned contents, so it can be long.
        errorMessage = string.Format("Error parsing XML data returned from DownloadProduct, reason: {0}, fileRenewalDate {1}, contents {2}", e.Message, fileRenewalDate, contents);
        IsUtils.IsApp.WriteException(e, errorMessage, 148, "QlmLicense");
        throw new Exception(errorMessage);
      }

      return ok;
    }

    /// <summary>
    /// Formats one "label : value&lt;BR&gt;" line.
    /// </summary>
    private string GetFormattedProperty(string prop, string val, DisplayFormat format)
    {
      // An empty prop is replaced by padding so the value lines up with labelled rows. Plain text
      // uses 23 spaces. Simplified HTML uses 148 repeats of "&nbsp; ".
      if (prop.Length == 0)
      {
        // An empty label is replaced by padding: 23 spaces for PlainText, 148 repeats of "&nbsp; "
        // for SimplifiedHtml, and one space for Html. Because prop is empty, actualPadding always
        // equals nPaddingChars.
        if (format == DisplayFormat.PlainText)
        {
          int nPaddingChars = 23;
          int actualPadding = nPaddingChars - prop.Length;
          string padding = string.Empty;
          for (int i = 0; i < actualPadding; i++)
            padding += " ";
          return string.Format("{0} : {1}<BR>", padding, val);
        }
        else if (format == DisplayFormat.SimplifiedHtml)
        {
          int nPaddingChars = 148;
          int actualPadding = nPaddingChars - prop.Length;
          string padding = string.Empty;
          for (int i = 0; i < actualPadding; i++)
            padding += "&nbsp; "; // 2 chars per blank, plus one after to create proper width
          return string.Format("{0} : {1}<BR>", padding, val);
        }

        return string.Format("{0} : {1}<BR>", " ", val);
      }

      // PlainText and SimplifiedHtml give the same output, with a space before <BR>. For example,
      // ("User PC", "PC1") becomes "User PC : PC1 <BR>".
      if (format == DisplayFormat.PlainText)
      {
        return string.Format("{0} : {1} <BR>", prop, val);
      }
      else if (format == DisplayFormat.SimplifiedHtml)
      {
        return string.Format("{0} : {1} <BR>", prop, val);
      }

      // Html appends its own colon before the shared separator. For example, ("User PC", "PC1",
      // Html) becomes "User PC: : PC1<BR>".
      string padding2 = prop + ":";
      return string.Format("{0} : {1}<BR>", padding2, val);
    }

    public QlmProduct GetProduct(QlmLicenseLib.QlmLicense license, string licenseKey, string computerID)
    {
      // -1 means any product ID may match.
      return GetProduct(license, licenseKey, computerID, -1);
    }

    public QlmProduct GetProduct(string licenseKey, string computerID, int productID)
    {
      // Builds a fresh QlmLicense, so no product definition or keys carry over from earlier calls.
      QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
      return GetProduct(license, licenseKey, computerID, productID);
    }

    /// <summary>
    /// Tries each product in sort order and returns the first one whose keys validate the license
    /// key. A match selects its features on the license. Returns null for a null license, an empty
    /// key, or no match.
    /// </summary>
    public QlmProduct GetProduct(QlmLicenseLib.QlmLicense license, string licenseKey, string computerID, int productID)
    {
      // License status: determines if the license key + computer combination has passed verification or not.
      int status = (int)QlmLicenseLib.Constants.LK_STATUS_NONE;

      if ((this.Products == null) || (license == null) || (this.Products.Values == null) || (string.IsNullOrEmpty(licenseKey)))
        return null;

      foreach (QlmProduct prod in this.Products.Values)
      {
        try
        {
          // A productID of -1 disables the ID filter, and null entries are skipped.
          if ((prod == null) || ((productID != -1) && (prod.ID != productID)))
            continue;

          // The product must be defined on the license before details are read, since decoding
          // depends on its ID, name, version, encryption key and GUID.
          license.DefineProduct(prod.ID, prod.Name, prod.MajorVersion, prod.MinorVersion, prod.EncryptionKey, prod.GUID);

          license.PublicKey = prod.PublicKey;

          // The public key is set before the details are read. The private key is set only
          // afterwards, just before GetStatus.
          license.GetLicenseDetails(licenseKey, computerID);

          license.PrivateKey = prod.PrivateKey;
          status = (int)license.GetStatus();

          bool ok = true;
          // Apart from the blacklist case, the key is accepted when the status carries validation
          // OK, rental check-out or time-based trial.
          if (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_BLACKLIST_FLAG) == false)
            ok = (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_VALIDATION_OK)) || (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_AUTH_RENTAL_CHECK_OUT))
              || (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_TIME_BASED_TRIAL));

          if (ok == true)
          {
            prod.InitializeSelectedFeatures(license);
            return prod;
          }

          // If license could not be validated, iterate over all previous encryption keys to try to succeed
          foreach (QlmKeyPair previousPair in prod.PreviousEncryptionKeys)
          {
            // Each previous pair is tried in stored order. The first pair that validates wins, and
            // a rejected status moves on to the next pair.
            license.PrivateKey = previousPair.Prk;
            license.PublicKey = previousPair.Puk;

            license.GetLicenseDetails(licenseKey, computerID);

            status = (int)license.GetStatus();

            ok = true;
            if (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_BLACKLIST_FLAG) == false)
              ok = (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_VALIDATION_OK)) || (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_AUTH_RENTAL_CHECK_OUT))
                || (IsMiscPT.CompareFlag(status, Constants.LK_STATUS_TIME_BASED_TRIAL));

            if (ok == false)
              continue;

            // The matching previous pair becomes the product's active pair. This changes the
            // shared product object held in the list, and QlmKeyPair receives the public key
            // first.
            prod.ActiveKeyPair = new QlmKeyPair(previousPair.Puk, previousPair.Prk, DateTime.MinValue);

            prod.InitializeSelectedFeatures(license);

            return prod;
          }
        }
        catch (Exception e)
        {
          // An exception on one product is logged and the scan moves on to the next product.
          IsApp.WriteException(e, 44, "GetProduct()");
        }
      }

      return null;
    }

    // Get the license details of a product license without validation
    public bool GetLicenseDetailsWithoutValidation(string activationKey, string computerID, int numLicenses, int availableLicenses, int floatingSeats, DisplayFormat displayFormat, int productID, int majorVersion, int minorVersion, bool masterRecordView, DateTime subscriptionExpiryDate, bool displayAnalyticsData, QlmLicenseLib.ELicenseModel licenseModel, out string licenseResults)
    {
      // Concatenates one formatted line per property. Any exception leaves the lines built so far
      // and returns false.
      bool ok = false;

      licenseResults = string.Empty;

      try
      {
        licenseResults += GetFormattedProperty("Activation key", activationKey, displayFormat);

        licenseResults += GetFormattedProperty("User PC", computerID, displayFormat);

        licenseResults += GetFormattedProperty("Number of licenses authorized", numLicenses.ToString(), displayFormat);

        licenseResults += GetFormattedProperty("Number of licenses available", availableLicenses.ToString(), displayFormat);

        licenseResults += GetFormattedProperty("Floating/seat-based licenses", floatingSeats.ToString(), displayFormat);

        licenseResults += GetFormattedProperty("License model type", licenseModel.ToString(), displayFormat);

        // The date is rendered with DateTime.ToString, so its form follows the current culture.
        licenseResults += GetFormattedProperty("Subscription expiry date", subscriptionExpiryDate.ToString(), displayFormat);

        ok = true;
      }
      catch { }

      return ok;
    }

    /// <summary>
    /// Prunes pmgr in place and returns the same instance. It removes each product whose ID and
    /// version exist here and whose ModifiedDate is not newer, leaving only newer or unknown
    /// products.
    /// </summary>
    public QlmProductMgr GetModifiedProducts(QlmProductMgr pmgr)
    {
      if ((this.Products == null) || (this.Products.Values == null))
        return null;

      foreach (QlmProduct prod in this.Products.Values)
      {
        try
        {
          // The lookup uses the default FindProduct overload, so revoked products in pmgr are
          // matched and can be pruned.
          QlmProduct modifiedProd = pmgr.FindProduct(prod.ID, prod.MajorVersion, prod.MinorVersion);

          if (modifiedProd != null)
          {
            // Equal dates count as unmodified. For example, with a local time T, a pmgr product at
            // T or T minus one hour is removed, while one at T plus one hour is kept.
            if (modifiedProd.ModifiedDate <= prod.ModifiedDate)
            {
              pmgr.RemoveProduct(modifiedProd);
            }
          }
        }
        catch (Exception e)
        {
          IsApp.m_evtLog.WriteInformation(string.Format("Error in GetModifiedProducts, reason: {0}", e.Message), 55, "QlmProductMgr");
        }
      }

      return pmgr;
    }
  }
}
