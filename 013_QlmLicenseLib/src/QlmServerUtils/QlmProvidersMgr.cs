/*
 * Keeps an in-memory list of QlmProvider records and moves it between XML, a license web service
 * and a CommerceProviders database table. Every bulk loader (XML, download, SqlClient, table
 * adapter) clears the shared list before refilling it, so the last load wins. The list can be
 * serialized back with SaveToXml, which UploadToServer uses, or searched, edited and compared with
 * another manager. The database loaders read mConnectionString, so the constructor that takes a
 * connection string must be used before calling them. Most methods catch their own exceptions and
 * report failure through a false return, an empty string or log text rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using HWIDSrvLib;
using QlmLicenseLib;                     // QlmLicense
using CalneLio;

namespace QlmServerUtils
{
    /// <summary>
    /// QLM provider list
    /// </summary>
    public partial class QlmProvidersMgr
    {
        private const string mClassName = "QlmProvidersMgr";

        /// <summary>
        /// Stays empty when the parameterless constructor is used; the database loaders then pass
        /// an empty string to their connection, and the resulting failure is caught and written to
        /// the log.
        /// </summary>
        private string mConnectionString = string.Empty;                   // connection string

        /// <summary>
        /// The single list shared by all methods; Providers hands out this same instance, so
        /// changes made by callers through it show up here directly.
        /// </summary>
        private List<QlmProvider> mQlmProviders = new();                 // cached list of QLM providers

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public QlmProvidersMgr()
        {
        }        
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString">Connection string of the database</param>
        public QlmProvidersMgr(string connectionString)
        {
            // The string is only stored here; no connection is opened until one of the
            // InitializeCommerceProviders methods runs.
            mConnectionString = connectionString;
        }


        #endregion
        #region public methods

        /// <summary>
        /// Load from XML file
        /// </summary>
        /// <param name="xmlContent">Providers file content to load</param>
        /// <returns>True if the file is loaded, false if not</returns>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool ret = false;

            try
            {
                // Null or empty content returns false before any parsing, and the existing list is
                // left untouched because LoadFromXmlDocument is never reached.
                if (string.IsNullOrEmpty(xmlContent))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver set, external entities and DTDs referenced by the content are
                // not fetched while the string is parsed.
                doc.XmlResolver = null;
                // Malformed XML throws here; the catch below logs it and the method returns false
                // with the cached list unchanged.
                doc.LoadXml(xmlContent);
                ret = LoadFromXmlDocument(doc);
            }
            catch (Exception Ex)
            {
                LogError(Ex, 25, "LoadFromXmlContent");
            }
            return ret;
        }

        /// <summary>
        /// Load from XML file
        /// </summary>
        /// <param name="filename">Providers file name</param>
        /// <returns>True if the file is loaded</returns>
        public bool LoadFromXml(string filename)
        {
            bool ret = false;

            try
            {
                if (!File.Exists(filename))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                // A missing file returns false above without touching the list; a file that exists
                // but fails to parse is logged and also yields false.
                doc.Load(filename);
                ret = LoadFromXmlDocument(doc);
            }
            catch (Exception Ex)
            {
                LogError(Ex, 30, "LoadFromXml");
            }
            return ret;
        }

        /// <summary>
        /// Load from XML document
        /// </summary>
        /// <param name="doc">XML document</param>
        /// <returns>True if the file is loaded</returns>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool ret = false;

            try
            {
                // The list is emptied before parsing, so a failure partway through leaves only the
                // providers read before the bad node, while the method still returns false.
                mQlmProviders.Clear();

                // parse the file
                foreach (XmlNode node in doc.SelectNodes("QlmProviders/QlmProvider"))
                {
                    #region Read Provider
                    // ProviderName through ProviderUrl are required: a missing attribute makes the
                    // indexer return null and the Value access throw, which aborts the whole load.
                    // ResellSubBilling must parse as a boolean, for example "True" or "false".
                    string providerName = node.Attributes["ProviderName"].Value;
                    string providerResellFor = node.Attributes["ProviderResellFor"].Value;
                    string providerResellWebID = node.Attributes["ProviderResellWebID"].Value;
                    string keyReq = node.Attributes["KeyReq"].Value;
                    string providerSecret = node.Attributes["ProviderSecret"].Value;
                    bool resellSubBilling = bool.Parse(node.Attributes["ResellSubBilling"].Value);
                    string keyRevContact = node.Attributes["KeyRevContact"].Value;
                    string purchaseOnline = node.Attributes["PurchaseOnline"].Value;
                    string providerUrl = node.Attributes["ProviderUrl"].Value;

                    // mktName and dataFolder are optional; a missing attribute throws inside the
                    // empty catch and the value stays an empty string.
                    string mktName = string.Empty;
                    try
                    {
                        mktName = node.Attributes["mktName"].Value;
                    }
                    catch { }

                    string dataFolder = string.Empty;
                    try
                    {
                        dataFolder = node.Attributes["dataFolder"].Value;
                    }
                    catch { }

                    // A missing UsingLicenseSrv attribute defaults to false, but a present
                    // attribute whose value is not a valid boolean still throws and ends the load.
                    bool useLicenseSrv = false;
                    if (node.Attributes["UsingLicenseSrv"] != null)
                    {
                        useLicenseSrv = bool.Parse(node.Attributes["UsingLicenseSrv"].Value);
                    }

                    // The arguments follow the constructor's order, which differs from the
                    // attribute order above: UsingLicenseSrv is passed right after
                    // ResellSubBilling.
                    QlmProvider qlmProvider = new QlmProvider(providerName,
                        providerResellFor,
                        providerResellWebID,
                        keyReq,
                        providerSecret,
                        resellSubBilling,
                        useLicenseSrv,
                        keyRevContact,
                        purchaseOnline,
                        providerUrl,
                        mktName,
                        dataFolder);

                    mQlmProviders.Add(qlmProvider);
                    #endregion
                }

                // True is reached only after every QlmProvider node has parsed; a document without
                // matching nodes also returns true, leaving an empty list.
                ret = true;
            }
            catch (Exception Ex)
            {
                // Any failure inside the loop lands here, after the list has already been cleared,
                // so the caller sees false along with a partial list.
                LogError(Ex, 35, "LoadFromXmlDocument");
            }
            return ret;
        }


        /// <summary>
        /// save to XML
        /// </summary>
        public string SaveToXml()
        {
            string s = string.Empty;

            try
            {
                // Writing goes into an in-memory StringWriter, so nothing is written to disk and
                // the result is the returned string.
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter xmlDoc = new XmlTextWriter(stringWriter);
                xmlDoc.Formatting = Formatting.Indented;
                // The declaration is written by hand as a processing instruction, so it always
                // says utf-8, even though the text is built in a .NET string.
                xmlDoc.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                xmlDoc.WriteStartElement("QlmProviders");

                #region Providers loop

                // One QlmProvider element is written per cached entry, in list order, with the
                // same attribute names that LoadFromXmlDocument reads back.
                foreach (QlmProvider provider in mQlmProviders)
                {
                    #region writing xml
                    xmlDoc.WriteStartElement("QlmProvider");
                    xmlDoc.WriteAttributeString("ProviderName", provider.ProviderName);
                    xmlDoc.WriteAttributeString("ProviderResellFor", provider.ProviderResellFor);
                    xmlDoc.WriteAttributeString("ProviderResellWebID", provider.ProviderResellWebID);
                    xmlDoc.WriteAttributeString("KeyReq", provider.KeyReq);
                    xmlDoc.WriteAttributeString("ProviderSecret", provider.ProviderSecret);
                    // bool.ToString gives "True" or "False", which bool.Parse accepts when the XML
                    // is loaded again, so both flags survive the round trip.
                    xmlDoc.WriteAttributeString("ResellSubBilling", provider.ResellSubBilling.ToString());
                    xmlDoc.WriteAttributeString("UsingLicenseSrv", provider.UsingLicenseSrv.ToString());
                    xmlDoc.WriteAttributeString("KeyRevContact", provider.KeyRevContact);
                    xmlDoc.WriteAttributeString("PurchaseOnline", provider.PurchaseOnline);
                    xmlDoc.WriteAttributeString("ProviderUrl", provider.ProviderUrl);
                    xmlDoc.WriteAttributeString("mktName", provider.MktName);     // provider mkt name - which is used to display the list of providers
                    xmlDoc.WriteAttributeString("dataFolder", provider.DataFolder);     // provider datafolder

                    xmlDoc.WriteEndElement();                           // QlmProvider
                    #endregion
                }
                #endregion Providers loop

                xmlDoc.WriteEndElement();                               // QlmProviders
                // WriteEndDocument closes any elements still open before the buffered text is read
                // out below.
                xmlDoc.WriteEndDocument();

                // If no providers are cached, the result is only the declaration and an empty
                // QlmProviders element.
                s = stringWriter.ToString();
            }
            catch (Exception Ex)
            {
                // On failure the method returns an empty string instead of partial XML, because s
                // is assigned only after writing has finished.
                LogError(Ex, "Unable to save the QLM providers to XML.", 45, "SaveToXml");
            }
            return s;
        }

        /// <summary>
        /// Download QLM provider information XML file from a web service to mathc with the server
        /// </summary>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="adminEncryptionKey">License encryption key</param>
        /// <param name="response">Error message if any</param>
        /// <returns>True if the file is downloaded</returns>
        public bool DownloadFromServer(string webServiceUrl,
            string adminEncryptionKey,
            ref string response)     
        {
            bool ret = false;
            // response is reset first so that a value left from an earlier call cannot be read as
            // this call's error.
            response = string.Empty;

            try
            {
                // clear older ones
                if (null != mQlmProviders)
                {
                    // The list is cleared before the download, so a failed request leaves the
                    // manager with no providers at all.
                    mQlmProviders.Clear();
                }

                // A core license is built with no registration details only to act as the
                // web-service client; the admin key set on it next is what the request depends on.
                QlmLicense stdLicense = LicenseUtilsExt.CreateCoreLicense(bUseOfflineReg: false,
                    regFirstName: string.Empty,
                    regLastName: string.Empty,
                    regCompany: string.Empty,
                    trialOverwrite: false);
                stdLicense.AdminEncryptionKey = adminEncryptionKey;

                string request = string.Empty;
                // Both strings come back by reference; the string placed in request is then parsed
                // as the provider XML, and response carries any message from the call.
                stdLicense.GenerateWebServiceDownloadReq(webServiceUrl, ref request,
                    ref response);

                // An empty request string makes LoadFromXmlContent return false, so this method
                // returns false while the list stays empty.
                ret = LoadFromXmlContent(request);
            }
            catch (Exception Ex)
            {
                // The URL is added to whatever message the call already produced, so the log line
                // and the caller's response both show which endpoint failed.
                response = String.Concat(response, $" (url:{webServiceUrl}).");
                LogError(Ex, response, 50, "DownloadFromServer");
            }
            return ret;
        }

        /// <summary>
        /// Upload to License Server
        /// </summary>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="adminEncryptionKey">License encryption key</param>
        /// <param name="errorMessage">Error message if any</param>
        /// <returns>True if the file is uploaded, false otherwise</returns>
        public bool UploadToServer(string webServiceUrl,
            string adminEncryptionKey,
            out string errorMessage)           
        {
            bool ret = false;
            // errorMessage starts empty and is filled only by ParseLicenseInfoReply below; an
            // exception caught here leaves it empty and sends the details to the log only.
            errorMessage = string.Empty;

            // upload to web
            try
            {
                // save to xml
                string xml = SaveToXml();

                // generate the request
                string webReqIn = string.Empty;

                QlmLicense stdLicense = LicenseUtilsExt.CreateCoreLicense(bUseOfflineReg:false,
                    regFirstName:string.Empty,
                    regLastName:string.Empty,
                    regCompany: string.Empty,
                    trialOverwrite:false);

                stdLicense.AdminEncryptionKey = adminEncryptionKey;
                // The current list, as text from SaveToXml, is sent as the request body; the
                // call's own result becomes the provisional return value, and the reply text is
                // written into webReqIn.
                ret = stdLicense.GenerateWebServiceUploadReq(webServiceUrl,
                    xml, ref webReqIn);

                ILicenseInfo licInfo = new LicenseInfoReply();
                // The reply is parsed into a fresh LicenseInfoReply; a successful parse forces
                // true, and a failed parse keeps the result of the upload call and leaves its
                // message in errorMessage.
                if (stdLicense.ParseLicenseInfoReply(webReqIn,
                    ref licInfo,
                    ref errorMessage))
                {
                    ret = true;
                }
            }
            catch (Exception Ex)
            {
                // The caught exception is logged with a message that names the URL, and false is
                // returned unless ret was already set before the exception.
                LogError(Ex, String.Concat("Upload to License TrackWeb Error. (url:", webServiceUrl, ")"), 55, "UploadToServer");
            }

            return ret;
        }

        /// <summary>
        /// find the provider
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <returns>Provider instance</returns>
        public QlmProvider FindProvider(string providerName)
        {
            // normalize the provider name
            providerName = providerName.Trim();

            // A linear scan that returns the first match, so with duplicate names only the
            // earliest entry in the list can be found. A null providerName throws on the Trim
            // above before the scan starts.
            foreach (QlmProvider qlmProvider in mQlmProviders)
            {
                // Both sides are trimmed and compared without regard to case; for example "
                // store1 " matches a stored "STORE1".
                if (String.Compare(providerName,
                    qlmProvider.ProviderName.Trim(),
                    true) == 0)
                {
                    return qlmProvider;
                }
            }
            // Null means no match; callers must check for it before using the result.
            return null;
        }


        /// <summary>
        /// Get provider list to populate a dropdown list
        /// </summary>
        public List<QlmProvider> Providers
        {
            get
            {
                // The live list is returned, not a copy, so callers that add or remove through it
                // change the manager's own state.
                return mQlmProviders;
            }
        }

        /// <summary>
        /// Add a provider programmatically
        /// </summary>
        /// <param name="provider"></param>
        public void AddProvider(QlmProvider provider)
        {
            // No duplicate or null check is made here; FindProvider will then see only the first
            // of two providers that share a name.
            mQlmProviders.Add(provider);
        }

        /// <summary>
        /// Get the provider by name
        /// </summary>
        /// <param name="provName">Provider name</param>
        /// <returns></returns>
        public QlmProvider GetProvider(string provName)
        {
            // Same lookup as FindProvider: trimmed and case-insensitive, returning null when no
            // name matches.
            return FindProvider(provName);
        }


        /// <summary>
        /// Delete qlm provider
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public bool DeleteProvider(QlmProvider provider)
        {
            // List.Remove takes out the first element equal to the argument under QlmProvider's
            // equality and returns false if none matches.
            return mQlmProviders.Remove(provider);
        }

        /// <summary>
        /// Initialize QLM providers from the database
        /// </summary>
        public void InitializeCommerceProviders(
            bool initializeAllProviders,
            ref StringBuilder sbLog)
        {
            // Only the SqlClient loader is used from here; InitializeCommerceProvidersWithOleDb is
            // reached only when called directly.
            InitializeCommerceProvidersWithSqlClient(initializeAllProviders,
                ref sbLog);
        }
        #endregion

        #region protected/private methods

        /// <summary>
        /// Initialize commerce providers
        /// </summary>
        /// <param name="initializeAllProviders">True initialize all providers, false to check if it's need to initialize</param>
        /// <param name="sbLog">StringBuilder to write the log</param>
        public void InitializeCommerceProvidersWithSqlClient(bool initializeAllProviders,
            ref StringBuilder sbLog)
        {
            // Log lines are added to the caller's builder in order, so the caller can show the
            // whole initialization trace once it returns.
            sbLog.AppendLine("Initializing QLM Commerce Providers list...");

            // The database is read only when nothing is cached or a full reload is requested;
            // otherwise the existing list is kept and only the start and done lines are logged.
            if (0 == Providers.Count ||
                initializeAllProviders)
            {
                try
                {
                    // clear older list
                    mQlmProviders.Clear();

                    // The using blocks close the reader, the command and then the connection, even
                    // when reading stops partway through.
                    using (SqlConnection conn = new SqlConnection(mConnectionString))
                    {
                        conn.Open();

                        // The query selects every column, and the loop below reads each value by
                        // column name, so a missing column makes the indexer throw and that row is
                        // skipped.
                        using (SqlCommand cmd = new SqlCommand(
                            "select * from CommerceProviders", conn))
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            sbLog.AppendLine("Retrieving commerce providers...");
                            sbLog.AppendLine("Commerce providers list:");
                            while (reader.Read())
                            {
                                try
                                {
                                    // Each text column maps DBNull to an empty string.
                                    // ProviderName, ProviderResellFor, ProviderResellWebID, KeyReq
                                    // and ProviderSecret are trimmed, while the other text columns
                                    // keep their whitespace.
                                    string ProviderName = reader["ProviderName"] == DBNull.Value ? string.Empty : reader["ProviderName"].ToString().Trim();
                                    // A NULL UsingLicenseSrv reads as false here, unlike the table
                                    // adapter loader, which keeps true for NULL.
                                    bool UsingLicenseSrv = reader["UsingLicenseSrv"] != DBNull.Value && Convert.ToBoolean(reader["UsingLicenseSrv"]);
                                    string ProviderResellFor = reader["ProviderResellFor"] == DBNull.Value ? string.Empty : reader["ProviderResellFor"].ToString().Trim();
                                    string ProviderResellWebID = reader["ProviderResellWebID"] == DBNull.Value ? string.Empty : reader["ProviderResellWebID"].ToString().Trim();
                                    string KeyReq = reader["KeyReq"] == DBNull.Value ? string.Empty : reader["KeyReq"].ToString().Trim();
                                    string KeyRevContact = reader["KeyRevContact"] == DBNull.Value ? string.Empty : reader["KeyRevContact"].ToString();
                                    string PurchaseOnline = reader["PurchaseOnline"] == DBNull.Value ? string.Empty : reader["PurchaseOnline"].ToString();
                                    string ProviderUrl = reader["ProviderUrl"] == DBNull.Value ? string.Empty : reader["ProviderUrl"].ToString();
                                    string MktName = reader["MktName"] == DBNull.Value ? string.Empty : reader["MktName"].ToString();
                                    string DataFolder = reader["DataFolder"] == DBNull.Value ? string.Empty : reader["DataFolder"].ToString();
                                    string ProviderSecret = reader["ProviderSecret"] == DBNull.Value ? string.Empty : reader["ProviderSecret"].ToString().Trim();
                                    // Only a numeric value of exactly 1 counts as true; NULL, 0 or
                                    // 2 all give false.
                                    bool ResellSubBilling = reader["ResellSubBilling"] != DBNull.Value &&
                                                Convert.ToInt32(reader["ResellSubBilling"]) == 1 ? true : false;

                                    if (ResellSubBilling)
                                    {
                                        try
                                        {
                                            // On success the stored secret is replaced with the
                                            // value CryptLib.Decrypt returns. On failure the raw
                                            // stored value is kept and the error is logged under
                                            // the provider's name.
                                            ProviderSecret = CryptLib.Decrypt(ProviderSecret, PasswordMgr.GetAppPassphrase(),
                                                CryptLib.GlobalSecretSalt);
                                        }
                                        catch (Exception error)
                                        {
                                            sbLog.Append($"Attempt: {ProviderName}. Error: {error.Message}");
                                            sbLog.AppendLine();
                                        }
                                        ResellSubBilling = false;       // make it false for activation to continue fixed the license
                                    }

                                    QlmProvider qlmProvider = new QlmProvider(ProviderName,
                                        ProviderResellFor,
                                        ProviderResellWebID,
                                        KeyReq,
                                        ProviderSecret,
                                        ResellSubBilling,
                                        UsingLicenseSrv,
                                        KeyRevContact,
                                        PurchaseOnline,
                                        ProviderUrl,
                                        MktName,
                                        DataFolder);

                                    // Added through AddProvider, so no duplicate check is made;
                                    // two rows with the same name give two entries.
                                    AddProvider(qlmProvider);
                                }
                                catch (Exception Ex)
                                {
                                    // A bad row is logged and skipped, so the loop goes on and the
                                    // final count covers only the rows that were read.
                                    sbLog.AppendLine(string.Concat("Unable to initialize QlmProviders-InitializeProviders. Error: ", Ex.Message));
                                }
                            }
                            sbLog.AppendLine("Release resources");        // release resources
                        }
                    }

                    // Runs only after the reader and connection have finished without an
                    // exception; a failure to open or query jumps past it to the catch below.
                    UpdateMissingProviderSettingsOnRead();        // update missing provider settings
                }
                catch (Exception Ex)
                {
                    // Catches connection, query and reader failures. The list has already been
                    // cleared, so it may be empty or hold only the rows read before the error.
                    sbLog.AppendLine(string.Concat("Unable to initialize QlmProviders-InitializeOdbcProviders. Error: ", Ex.Message));
                }
            }

            // The final count is logged on every path, including when the reload was skipped
            // because providers were already cached.
            sbLog.AppendLine(string.Concat("Done initializing QLM Commerce Providers (Providers:", Providers.Count, ")."));
        }
        /// <summary>
        /// Initialize commerce providers
        /// </summary>
        /// <param name="initializeAllProviders">True to initialize all providers, false to initialize if it's needed</param>
        /// <param name="sbLog">StringBuilder to write the log</param>
        public void InitializeCommerceProvidersWithOleDb(bool initializeAllProviders,
            ref StringBuilder sbLog)
        {
            // Declared outside the loop so the row catch can name the provider. If reading a row's
            // name throws, the message shows the name from the previous row, or an empty string
            // for the first row.
            string ProviderName = string.Empty;
            sbLog.Append("Initializing QLM Commerce Providers list...");
            sbLog.AppendLine();
            if (0 == Providers.Count ||
                initializeAllProviders)
            {
                try
                {
                    CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter ad =
                        new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    // The generated adapter's own connection is pointed at the stored connection
                    // string before GetData runs.
                    ad.Connection.ConnectionString = mConnectionString;

                    // GetData fills a typed table with the rows; any failure here skips every row,
                    // and the catch below logs only the exception message.
                    CalneLio.CommerceProvidersDs.CommerceProvidersDataTable dt = ad.GetData();

                    sbLog.Append("Retrieving commerce providers...");
                    sbLog.AppendLine();

                    // A null table or row collection skips the row loop but still reaches
                    // UpdateMissingProviderSettingsOnRead below.
                    if (dt != null)                                     // skip if null
                    {
                        if (dt.Rows != null)
                        {
                            sbLog.Append("Commerce providers list:");
                            sbLog.AppendLine();
                            ProviderName = string.Empty;
                            // Each typed row is converted on its own; a failure in one row is
                            // logged by name and does not stop the others.
                            foreach (CalneLio.CommerceProvidersDs.CommerceProvidersRow r in dt.Rows)
                            {
                                try
                                {
                                    // ProviderName is read without a null check, so a NULL name
                                    // throws here and only that row is skipped.
                                    ProviderName = r.ProviderName.Trim();
                                    // Defaults to true, and stays true when the value is NULL or
                                    // when reading the column throws, which the empty catch below
                                    // absorbs.
                                    bool UsingLicenseSrv = true;
                                    try
                                    {
                                        if (!r.IsUsingLicenseSrvNull())
                                        {
                                            UsingLicenseSrv = r.UsingLicenseSrv;
                                        }
                                    }
                                    catch { }       // if type not found

                                    string ProviderResellFor = string.Empty;
                                    if (!r.IsProviderResellForNull())
                                    {
                                        ProviderResellFor = r.ProviderResellFor.Trim();
                                    }
                                    string ProviderResellWebID = string.Empty;
                                    if (!r.IsProviderResellWebIDNull())
                                    {
                                        ProviderResellWebID = r.ProviderResellWebID.Trim();
                                    }
                                    string KeyReq = string.Empty;
                                    if (!r.IsKeyReqNull())
                                    {
                                        KeyReq = r.KeyReq.Trim();
                                    }
                                    string ProviderSecret = string.Empty;
                                    if (!r.IsProviderSecretNull())
                                    {
                                        ProviderSecret = r.ProviderSecret.Trim();
                                    }
                                    bool ResellSubBilling = false;
                                    if (!r.IsResellSubBillingNull())
                                    {
                                        // Convert.ToBoolean treats any nonzero number as true, so
                                        // here a value of 2 counts as subscription billing, while
                                        // the SqlClient loader requires exactly 1.
                                        ResellSubBilling = Convert.ToBoolean(r.ResellSubBilling);
                                    }

                                    if (ResellSubBilling)
                                    {
                                        try
                                        {
                                            ProviderSecret = CryptLib.Decrypt(ProviderSecret, PasswordMgr.GetAppPassphrase(),
                                                CryptLib.GlobalSecretSalt);
                                        }
                                        catch (Exception error)
                                        {
                                            sbLog.Append($"Attempt decrypt: {ProviderName}. Error: {error.Message}");
                                            sbLog.AppendLine();
                                        }
                                        ResellSubBilling = false;       // make it false for activation to continue fixed the license
                                    }

                                    // KeyRevContact, PurchaseOnline, ProviderUrl, MktName and
                                    // DataFolder are copied without trimming, which matches the
                                    // SqlClient loader.
                                    string KeyRevContact = string.Empty;
                                    if (!r.IsKeyRevContactNull())
                                    {
                                        KeyRevContact = r.KeyRevContact;
                                    }
                                    string PurchaseOnline = string.Empty;
                                    if (!r.IsPurchaseOnlineNull())
                                    {
                                        PurchaseOnline = r.PurchaseOnline;
                                    }
                                    string ProviderUrl = string.Empty;
                                    if (!r.IsProviderUrlNull())
                                    {
                                        ProviderUrl = r.ProviderUrl;
                                    }
                                    string MktName = string.Empty;
                                    if (!r.IsMktNameNull())
                                    {
                                        MktName = r.MktName;
                                    }

                                    string DataFolder = string.Empty;
                                    if (!r.IsDataFolderNull())
                                    {
                                        DataFolder = r.DataFolder;
                                    }

                                    QlmProvider qlmProvider = new QlmProvider(ProviderName,
                                        ProviderResellFor,
                                        ProviderResellWebID,
                                        KeyReq,
                                        ProviderSecret,
                                        ResellSubBilling,
                                        UsingLicenseSrv,
                                        KeyRevContact,
                                        PurchaseOnline,
                                        ProviderUrl,
                                        MktName,
                                        DataFolder);

                                    AddProvider(qlmProvider);
                                }
                                catch (Exception Ex)
                                {
                                    // The row's failure is logged and the loop moves on to the
                                    // next row.
                                    sbLog.Append($"Unable to initialize provider {ProviderName}. Error: {Ex.Message}");
                                    sbLog.AppendLine();
                                }
                            }
                            sbLog.Append("Update missing providers.");        // update missing provider settings
                            sbLog.AppendLine();
                        }
                    }

                    // Unlike the SqlClient loader, this also runs when the table or its rows were
                    // null, as long as GetData did not throw.
                    UpdateMissingProviderSettingsOnRead();              // update missing provider settings
                }
                catch (Exception Ex)
                {
                    sbLog.Append(Ex.Message);
                    sbLog.AppendLine();
                }
            }

            // The count includes only providers added successfully, so comparing it with the table
            // size shows how many rows were skipped.
            sbLog.AppendFormat("Done initializing QLM Commerce Providers. (Providers is now:{0}).", Providers.Count);
            sbLog.AppendLine();
        }   // InitializeCommerceProvidersWithOleDb

        /// <summary>
        /// Check if provider exist when activating a product
        /// </summary>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public bool ContainsProviderByName(string providerName)
        {
            // This is a case-sensitive match on the whole provider name.
            return Providers.Any(p => string.Equals(p.ProviderName, providerName));
        }


        /// <summary>
        /// Compare the provider result and log the differences
        /// </summary>
        /// <param name="other">The other provider to compare with</param>
        public List<QlmProvider> GetDifferences(QlmProvidersMgr other)
        {
            // Collects three kinds of entries: providers found in both lists whose contents
            // differ, providers only here, and providers only in other. Entries in the first two
            // kinds come from this manager.
            List<QlmProvider> diffs = new List<QlmProvider>(); // list of providers that are different

            // transform to dictionary
            Dictionary<string, QlmProvider> dictProviders = Providers.ToDictionary(provider => provider.ProviderName);

            // Keys are exact, case-sensitive ProviderName values; a duplicate name in either list
            // makes ToDictionary throw ArgumentException, which is not caught here.
            Dictionary<string, QlmProvider> otherDictProviders = other.Providers.ToDictionary(provider => provider.ProviderName);
            foreach (QlmProvider provider in Providers)
            {
                // For example, with this {A, B} and other {B', C}, where B and B' differ: A is
                // added as missing, B is added after its differences are logged, and C is added by
                // the second loop, giving [A, B, C].
                if (otherDictProviders.TryGetValue(provider.ProviderName, out QlmProvider otherProvider))
                {
                    // compare the provider properties
                    if (!provider.Equals(otherProvider))
                    {
                        string diff = GetDiffProviderReason(provider, otherProvider);
                        provider.LogDiff(diff);
                        diffs.Add(provider);
                    }
                }
                else
                {
                    // A provider missing from other is added without any reason text, because
                    // nothing exists to compare it with.
                    diffs.Add(provider);
                }
            }

            // loop through the other providers and find the differences
            foreach (QlmProvider otherProvider in other.Providers)
            {
                // Only providers absent from this manager are added here; names found in both
                // lists were already handled by the first loop.
                if (!dictProviders.ContainsKey(otherProvider.ProviderName))
                {
                    diffs.Add(otherProvider);
                }
            }


            // An empty list means both managers hold the same provider names with equal contents;
            // equality is judged by QlmProvider's Equals.
            return diffs;
        }

        /// <summary>
        /// Get missing or different reason so developer can do correlation script
        /// </summary>
        /// <param name="a">Instance a</param>
        /// <param name="b">Instance b</param>
        /// <returns></returns>
        private string GetDiffProviderReason(QlmProvider a, QlmProvider b)
        {
            var sb = new StringBuilder();
            // Every public property of QlmProvider is compared, so a property added later shows up
            // in the report without changing this method.
            PropertyInfo[] properties = typeof(QlmProvider).GetProperties();
            int i = 0;
            object valueA;
            object valueB;

            while (i < properties.Length)
            {
                var property = properties[i];
                valueA = property.GetValue(a);
                valueB = property.GetValue(b);

                // Two null values count as equal and are skipped, while one null value against a
                // set value is reported.
                if (valueA != null || valueB != null)
                {
                    // Equals is called on the value from this manager; a null here with a set
                    // value in other is always reported as a difference.
                    if (valueA == null || !valueA.Equals(valueB))
                    {
                        // Each difference adds one line, for example "ProviderUrl: other=x,
                        // this=y", and the joined text is what LogDiff receives.
                        sb.AppendLine($"{property.Name}: other={valueB}, this={valueA}");
                    }
                }
                i = i + 1;
            }

            return sb.ToString();
        }
        #endregion
    }
}
