/*
 * Keeps an in-memory list of eCommerce provider records and moves it between XML text, XML files,
 * a web service and a CommerceProviders database table. The XML loaders clear the list and rebuild
 * it from providers/provider elements, and SaveToXml writes the same attributes back out. Upload
 * and download pass that XML through a QlmLicense object that carries the admin encryption key.
 * The two Initialize methods fill the list from the database, through a table adapter or a raw
 * SqlClient query, and then register this instance as QlmClassFactory.ProvidersMgr. Lookups, add,
 * delete and GetDifferences all work on the one list that Providers returns.
 */
namespace QlmServerUtils
{
	using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using IsUtils;

    /// <summary>
    /// This class encapsualtes all eCommerce providers.
    /// </summary>
    public class QlmProvidersMgr
    {
        #region Constants
        /// <summary>
        /// Passed to IsApp.WriteException together with a numeric code (25, 30, 35, 45, 50 or 55),
        /// so every logged exception names this class as its source.
        /// </summary>
        private const string CS_ClassName = "QlmProvidersMgr";
        /// <summary>
        /// Read only by the two Initialize methods; it stays empty when the parameterless
        /// constructor is used.
        /// </summary>
        private string m_connectionString = String.Empty;
        /// <summary>
        /// The single provider list shared by every method; Providers hands out this same instance,
        /// so callers who change it change the manager's state.
        /// </summary>
        private List<QlmProvider> m_providers = new List<QlmProvider>();
        #endregion

        /// <summary>
        /// Constructor for the QlmProvidersMgr class.
        /// </summary>
        public QlmProvidersMgr()
        {
        }

        /// <summary>
        /// Constructor for the QlmProvidersMgr class.
        /// </summary>
        /// <param name="connectionString"></param>
        public QlmProvidersMgr(string connectionString)
        {
            // Stored without checks; a bad value shows up only when an Initialize method opens the
            // connection, where the exception is caught and written to the log.
            m_connectionString = connectionString;
        }

        #region Public Methods
        /// <summary>
        /// Loads the eCommerce providers from the string.
        /// </summary>
        /// <param name="xmlContent">The XML.</param>
        /// <returns></returns>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool success = false;
            try
            {
                // An empty string returns false without logging; a null string throws here, and
                // the catch logs it with code 25 and also returns false.
                if (xmlContent.Length == 0)
                {
                    return false;
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // content refers to.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                success = LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 25, CS_ClassName);
            }
            return success;
        }

        /// <summary>
        /// Loads the eCommerce providers from the XML file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public bool LoadFromXml(string filename)
        {
            bool success = false;
            try
            {
                // A missing file returns false without logging and leaves the current list
                // untouched, because LoadFromXmlDocument is never reached.
                if (!System.IO.File.Exists(filename))
                {
                    return false;
                }

                XmlDocument doc = new XmlDocument();
                // Malformed XML throws here and is logged with code 30; the list is not cleared in
                // that case either.
                doc.Load(filename);
                success = LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 30, CS_ClassName);
            }
            return success;
        }

        /// <summary>
        /// Loads the eCommerce providers from the XML document.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <returns></returns>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool success = false;
            try
            {
                // The list is emptied before parsing, so a failure part way through keeps only the
                // providers read before the bad element, and the method returns false.
                m_providers.Clear();

                // The path is relative to the document node, so the root element must be named
                // providers; any other root matches nothing and yields an empty list with a true
                // result.
                XmlNodeList nodes = doc.SelectNodes("providers/provider");
                foreach (XmlNode node in nodes)
                {
                    // These nine attributes are required: when one is missing the indexer returns
                    // null, .Value throws, and the whole load stops at that element.
                    string name = node.Attributes["name"].Value;
                    string driverClass = node.Attributes["class"].Value;
                    string dll = node.Attributes["dll"].Value;
                    string user = node.Attributes["user"].Value;
                    string password = node.Attributes["password"].Value;
                    // Accepts only true or false text, in any case; a value such as 1 throws and
                    // ends the load.
                    bool passwordEncrypted = Convert.ToBoolean(node.Attributes["passwordEncrypted"].Value);
                    string url = node.Attributes["url"].Value;
                    string apiKey = node.Attributes["apiKey"].Value;
                    string sharedKey = node.Attributes["sharedKey"].Value;

                    // The two key attributes are optional; when one is absent the empty catch
                    // leaves it as an empty string.
                    string qlmLicenseKey = String.Empty;
                    try
                    {
                        qlmLicenseKey = node.Attributes["qlmLicenseKey"].Value;
                    }
                    catch { }

                    string qlmComputerKey = String.Empty;
                    try
                    {
                        qlmComputerKey = node.Attributes["qlmComputerKey"].Value;
                    }
                    catch { }

                    // Unlike the required attributes, a missing enabled attribute is checked for
                    // null and defaults to false; a present value that is not boolean text still
                    // throws.
                    bool enabled = false;
                    if (node.Attributes["enabled"] != null)
                    {
                        enabled = Convert.ToBoolean(node.Attributes["enabled"].Value);
                    }

                    QlmProvider provider = new QlmProvider(name, driverClass, dll, user,
                        password, passwordEncrypted, enabled, url, apiKey, sharedKey,
                        qlmLicenseKey, qlmComputerKey);
                    m_providers.Add(provider);
                }
                // Reached only when every element has parsed, including the case where no element
                // matched.
                success = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 35, CS_ClassName);
            }
            return success;
        }

        /// <summary>
        /// Saves to XML.
        /// </summary>
        /// <returns></returns>
        public string SaveToXml()
        {
            string xmlText = String.Empty;
            try
            {
                // Attributes are written under the same names LoadFromXmlDocument reads, so this
                // output can be loaded back by LoadFromXmlContent.
                System.IO.StringWriter sw = new System.IO.StringWriter();

                XmlTextWriter myXmlTextWriter = new XmlTextWriter(sw);
                myXmlTextWriter.Formatting = Formatting.Indented;
                // Written as a processing instruction rather than through WriteStartDocument, so
                // the declaration text is exactly the one given here.
                myXmlTextWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                myXmlTextWriter.WriteStartElement("providers");

                foreach (QlmProvider provider in m_providers)
                {
                    myXmlTextWriter.WriteStartElement("provider");
                    myXmlTextWriter.WriteAttributeString("name", provider.ProviderName);
                    myXmlTextWriter.WriteAttributeString("class", provider.ProviderClass);
                    myXmlTextWriter.WriteAttributeString("dll", provider.ProviderDll);
                    myXmlTextWriter.WriteAttributeString("user", provider.User);
                    myXmlTextWriter.WriteAttributeString("password", provider.Password);
                    // bool.ToString gives True or False, which Convert.ToBoolean reads back on
                    // load.
                    myXmlTextWriter.WriteAttributeString("passwordEncrypted", provider.PwdEncrypted.ToString());
                    // Written even though the loader treats enabled as optional, so a round trip
                    // keeps the flag instead of falling back to false.
                    myXmlTextWriter.WriteAttributeString("enabled", provider.Enabled.ToString());
                    myXmlTextWriter.WriteAttributeString("url", provider.Url);
                    myXmlTextWriter.WriteAttributeString("apiKey", provider.ApiKey);
                    myXmlTextWriter.WriteAttributeString("sharedKey", provider.SharedKey);
                    // QlmActivationKey is written under the name qlmLicenseKey, the attribute
                    // LoadFromXmlDocument passes into the same constructor slot.
                    myXmlTextWriter.WriteAttributeString("qlmLicenseKey", provider.QlmActivationKey);
                    myXmlTextWriter.WriteAttributeString("qlmComputerKey", provider.QlmComputerKey);
                    myXmlTextWriter.WriteEndElement();
                }

                // WriteFullEndElement closes providers with an explicit end tag even when the list
                // is empty, giving <providers></providers> rather than a self-closing element.
                myXmlTextWriter.WriteFullEndElement();
                myXmlTextWriter.Close();

                // After an exception the error is logged and an empty string is returned;
                // UploadToServer passes that result on as it is.
                xmlText = sw.ToString();
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex,
                    string.Format("Exception saving providers."),
                    45,
                    CS_ClassName);
            }
            return xmlText;
        }

        /// <summary>
        /// Downloads the provider XML from the server, using the specified web service URL.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="adminEncryptionKey">The administrator encryption key.</param>
        /// <param name="response">The response.</param>
        /// <returns>Boolean true if the operation completed successfully, Boolean false otherwise.</returns>
        public bool DownloadFromServer(string webServiceUrl, string adminEncryptionKey,
            ref string response)
        {
            bool success = false;
            // Reset first so that the catch below appends to a known value.
            response = string.Empty;

            try
            {
                // The list is cleared before the download, so a failed or empty download leaves
                // the manager with no providers.
                if (m_providers != null)
                {
                    m_providers.Clear();
                }

                // The license object is built here only to carry the admin encryption key into the
                // web-service call; its constructor arguments are left false and empty.
                QlmLicenseLib.QlmLicense lic = new QlmLicenseLib.QlmLicense(false, String.Empty,
                    String.Empty, String.Empty, false);
                lic.AdminEncryptionKey = adminEncryptionKey;

                string downloadedXmlData = string.Empty;
                // The XML comes back through the ref argument and the server reply through
                // response; an empty download makes LoadFromXmlContent return false without
                // logging.
                lic.DownloadECommerceProviders(webServiceUrl, ref downloadedXmlData, out response);
                success = LoadFromXmlContent(downloadedXmlData);
            }
            catch (Exception ex)
            {
                // The exception note is appended to whatever reply text the service already put in
                // response, and the combined text is logged with code 50.
                response += string.Format(
                    " Exception downloading eCommerce providers from the server at {0}",
                    webServiceUrl);
                IsApp.WriteException(ex,
                    response,
                    50,
                    CS_ClassName);
            }
            return success;
        }

        /// <summary>
        /// Uploads the XML with eCommerce provider data from the client, to the server.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="adminEncryptionKey">The administrator encryption key.</param>
        /// <param name="errorMessage"></param>
        /// <returns>Boolean true if the operation completed successfully, Boolean false otherwise.</returns>
        public bool UploadToServer(string webServiceUrl, string adminEncryptionKey, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;

            try
            {
                string exportedXmlData = SaveToXml();
                string response = string.Empty;
                QlmLicenseLib.QlmLicense lic = new QlmLicenseLib.QlmLicense(false, String.Empty,
                    String.Empty, String.Empty, false);
                lic.AdminEncryptionKey = adminEncryptionKey;
                // ParseResults below can only raise success to true; when it returns false, the
                // value returned by UploadECommerceProviders stands.
                success = lic.UploadECommerceProviders(webServiceUrl, exportedXmlData, out response);
                // Created only to satisfy the ref parameter of ParseResults; its contents are not
                // read afterward.
                QlmLicenseLib.ILicenseInfo licInfo = new QlmLicenseLib.LicenseInfo();
                // errorMessage is passed by ref, so any text ParseResults writes reaches the
                // caller through the out parameter.
                if (lic.ParseResults(response, ref licInfo, ref errorMessage))
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex,
                    string.Format("Exception uploading eCommerce providers to the server at {0}", webServiceUrl),
                    55,
                    CS_ClassName);
            }
            return success;
        }

        /// <summary>
        /// Finds the provider by name.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <returns></returns>
        public QlmProvider FindProvider(string providerName)
        {
            // Both sides are trimmed and compared without case, so ' Shop ' finds a provider named
            // 'shop'. The first match in list order wins, null means no match, and a null argument
            // throws here.
            providerName = providerName.Trim();
            foreach (QlmProvider provider in m_providers)
            {
                if (string.Compare(providerName, provider.ProviderName.Trim(), true) == 0)
                {
                    return provider;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public void AddProvider(QlmProvider provider)
        {
            // No name check is made, so two providers can share a name; FindProvider then returns
            // the earlier one, and GetDifferences throws when it builds its dictionaries.
            m_providers.Add(provider);
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <param name="provName">Name of the provider.</param>
        /// <returns></returns>
        public QlmProvider GetProvider(string provName)
        {
            // Same trimmed, case-insensitive lookup as FindProvider.
            return FindProvider(provName);
        }

        /// <summary>
        /// Deletes the provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <returns></returns>
        public bool DeleteProvider(QlmProvider provider)
        {
            // List.Remove matches with QlmProvider's Equals, removes only the first match, and
            // returns false when nothing matched.
            return m_providers.Remove(provider);
        }

        /// <summary>
        /// Initializes the commerce providers.
        /// </summary>
        /// <param name="initializeAllProviders">if set to <c>true</c> [initialize all providers].</param>
        /// <param name="sbLog">The sb log.</param>
        public void InitializeCommerceProviders(bool initializeAllProviders,
            ref System.Text.StringBuilder sbLog)
        {
            // This public entry point always takes the OleDb path; the SqlClient variant runs only
            // when it is called directly.
            InitializeCommerceProvidersWithOleDb(initializeAllProviders, ref sbLog);
        }

        /// <summary>
        /// Initializes the commerce providers with SqlClient.
        /// </summary>
        /// <param name="initializeAllProviders">if set to <c>true</c> [initialize all providers].</param>
        /// <param name="sbLog">The sb log.</param>
        public void InitializeCommerceProvidersWithSqlClient(bool initializeAllProviders,
            ref System.Text.StringBuilder sbLog)
        {
            sbLog.AppendLine("Start InitializeCommerceProviders (SqlClient).");

            // The non-short-circuit | gives the same result as || here: a load runs when the list
            // is empty or a reload is forced; otherwise only the final count is logged.
            bool loadAllProviders = (Providers.Count == 0) | initializeAllProviders;

            if (loadAllProviders)
            {
                try
                {
                    m_providers.Clear();

                    // The stored string is shared with the OleDb path, where a Provider keyword is
                    // needed, and SqlConnection rejects keywords it does not know, so the string
                    // goes through the strip call first.
                    string cs = ZallaTra.ZallaTraFactory.StripProviderFromConnectionString(m_connectionString);

                    // Query the CommerceProviders table with a raw SQL query.
                    using (var connection = new System.Data.SqlClient.SqlConnection(cs))
                    {
                        connection.Open();
                        // USER is a reserved word in T-SQL, hence the brackets; the column names
                        // read below must match this select list.
                        var sql = @"SELECT Name, Class, Dll, [User], Pwd, PwdEncrypted, 
                                        Enabled, Url, ApiKey, SharedKey, 
                                        QlmActivationKey, QlmComputerKey 
                                 FROM CommerceProviders";
                        using (var command = new System.Data.SqlClient.SqlCommand(sql, connection))
                        using (var reader = command.ExecuteReader())
                        {
                            sbLog.AppendLine("Called GetAllProviders (SqlClient).");
                            sbLog.AppendLine("Iterate through providers.");

                            while (reader.Read())
                            {
                                // Each row has its own try, so a row that fails to convert is
                                // logged and skipped while later rows still load.
                                try
                                {
                                    // Read values from the result set.
                                    string name = (reader["Name"] == DBNull.Value ? string.Empty : reader["Name"].ToString()).Trim();
                                    // NULL columns become empty strings or false; Name, Class,
                                    // Dll, User and Pwd are trimmed, while Url and the key columns
                                    // keep any surrounding whitespace.
                                    bool enabled = reader["Enabled"] != DBNull.Value && Convert.ToBoolean(reader["Enabled"]);
                                    string driverClass = (reader["Class"] == DBNull.Value ? string.Empty : reader["Class"].ToString()).Trim();
                                    string dll = (reader["Dll"] == DBNull.Value ? string.Empty : reader["Dll"].ToString()).Trim();
                                    string user = (reader["User"] == DBNull.Value ? string.Empty : reader["User"].ToString()).Trim();
                                    string url = (reader["Url"] == DBNull.Value ? string.Empty : reader["Url"].ToString());
                                    string apiKey = (reader["ApiKey"] == DBNull.Value ? string.Empty : reader["ApiKey"].ToString());
                                    string sharedKey = (reader["SharedKey"] == DBNull.Value ? string.Empty : reader["SharedKey"].ToString());
                                    string activationKey = (reader["QlmActivationKey"] == DBNull.Value ? string.Empty : reader["QlmActivationKey"].ToString());
                                    string computerKey = (reader["QlmComputerKey"] == DBNull.Value ? string.Empty : reader["QlmComputerKey"].ToString());
                                    string password = (reader["Pwd"] == DBNull.Value ? string.Empty : reader["Pwd"].ToString()).Trim();
                                    // Only a value that converts to exactly 1 counts as encrypted;
                                    // NULL or any other number means the stored text is used as
                                    // the password.
                                    bool pwdEncrypted = reader["PwdEncrypted"] != DBNull.Value && Convert.ToInt32(reader["PwdEncrypted"]) == 1;

                                    // The flag is cleared once the password is decrypted. If
                                    // decryption throws, the stored text is kept with the flag
                                    // set, and only logged.
                                    if (pwdEncrypted)
                                    {
                                        try
                                        {
                                            password = QlmLicenseLib.IsLangResource.SetResource(password, QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()), System.Text.Encoding.Unicode);
                                            pwdEncrypted = false;
                                        }
                                        catch (Exception ex)
                                        {
                                            sbLog.Append($"Error decrypting password for provider {name}. Error: {ex.Message}");
                                            sbLog.AppendLine();
                                        }
                                    }

                                    QlmProvider provider = new QlmProvider(
                                        name,
                                        driverClass,
                                        dll,
                                        user,
                                        password,
                                        pwdEncrypted,
                                        enabled,
                                        url,
                                        apiKey,
                                        sharedKey,
                                        activationKey,
                                        computerKey);
                                    // No name check, so rows with duplicate names all end up in
                                    // the list.
                                    AddProvider(provider);
                                }
                                catch (Exception ex)
                                {
                                    sbLog.AppendLine("Error loading provider: " + ex.Message);
                                }
                            }
                            sbLog.AppendLine("Done Iterate through providers.");
                        }
                    }

                    // Assigned only after the reader finished with no outer exception; if opening
                    // or querying fails, the factory keeps whatever manager it held while this
                    // list stays cleared.
                    QlmClassFactory.ProvidersMgr = this;
                }
                catch (Exception ex)
                {
                    sbLog.AppendLine("Error: " + ex.Message);
                }
            }
            // With a skipped load this reports the count already in the list; after a failed load
            // it reports the rows added before the failure.
            sbLog.AppendLine("Done initialization. Found " + Providers.Count.ToString() + " providers.");
        }

        /// <summary>
        /// Initializes the commerce providers with OleDb.
        /// </summary>
        /// <param name="initializeAllProviders">if set to <c>true</c> [initialize all providers].</param>
        /// <param name="sbLog">The sb log.</param>
        public void InitializeCommerceProvidersWithOleDb(bool initializeAllProviders,
            ref System.Text.StringBuilder sbLog)
        {
            sbLog.Append("Start InitializeCommerceProviders.");
            sbLog.AppendLine();

            bool loadAllProviders = (Providers.Count == 0) | initializeAllProviders;

            if (loadAllProviders)
            {
                try
                {
                    // As in the SqlClient path, the list is cleared before loading, so a forced
                    // reload replaces the providers already loaded.
                    m_providers.Clear();
                    // The adapter gets the stored connection string as is, without the strip step
                    // the SqlClient path applies.
                    CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter adapter = new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    adapter.Connection.ConnectionString = m_connectionString;
                    CalneLio.CommerceProvidersDs.CommerceProvidersDataTable dt = adapter.GetAllProviders();
                    sbLog.Append("Called GetAllProviders.");
                    sbLog.AppendLine();
                    // A null table or row collection skips the loop, yet this manager is still
                    // registered below with an empty list.
                    if ((dt != null) && (dt.Rows != null))
                    {
                        sbLog.Append("Iterate through providers.");
                        sbLog.AppendLine();

                        // Declared outside the loop so the catch can name the provider; when a row
                        // fails before its Name is read, the log shows the previous row's name.
                        string name = string.Empty;
                        foreach (CalneLio.CommerceProvidersDs.CommerceProvidersRow row in dt.Rows)
                        {
                            try
                            {
                                name = row.Name.Trim();

                                // Here a missing Enabled value means true, unlike the SqlClient
                                // path and the XML loader, where it means false; the empty catch
                                // also keeps true when reading the column throws.
                                bool enabled = true;
                                try
                                {
                                    if (!row.IsEnabledNull())
                                    {
                                        enabled = row.Enabled;
                                    }
                                }
                                catch
                                {
                                }

                                string driverClass = string.Empty;
                                if (!row.IsClassNull())
                                {
                                    driverClass = row.Class.Trim();
                                }

                                string dll = string.Empty;
                                if (!row.IsDllNull())
                                {
                                    dll = row.Dll.Trim();
                                }

                                string user = string.Empty;
                                if (!row.IsUserNull())
                                {
                                    user = row.User.Trim();
                                }

                                string password = string.Empty;
                                if (!row.IsPwdNull())
                                {
                                    password = row.Pwd.Trim();
                                }

                                bool pwdEncrypted = false;
                                if (!row.IsPwdEncryptedNull())
                                {
                                    // Any nonzero numeric value converts to true, whereas the
                                    // SqlClient path accepts only 1.
                                    pwdEncrypted = Convert.ToBoolean(row.PwdEncrypted);
                                }

                                if (pwdEncrypted)
                                {
                                    try
                                    {
                                        password = QlmLicenseLib.IsLangResource.SetResource(password, QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()), System.Text.Encoding.Unicode);
                                        // As in the SqlClient path, the flag is cleared only when
                                        // decryption succeeded.
                                        pwdEncrypted = false;
                                    }
                                    catch (Exception ex)
                                    {
                                        sbLog.Append($"Error decrypting password for provider {name}. Error: {ex.Message}");
                                        sbLog.AppendLine();
                                    }
                                }

                                // Url and the key columns are copied without trimming, the same as
                                // in the SqlClient path.
                                string url = string.Empty;
                                if (!row.IsUrlNull())
                                {
                                    url = row.Url;
                                }

                                string apiKey = string.Empty;
                                if (!row.IsApiKeyNull())
                                {
                                    apiKey = row.ApiKey;
                                }

                                string sharedKey = string.Empty;
                                if (!row.IsSharedKeyNull())
                                {
                                    sharedKey = row.SharedKey;
                                }

                                string activationKey = string.Empty;
                                if (!row.IsQlmActivationKeyNull())
                                {
                                    activationKey = row.QlmActivationKey;
                                }

                                string computerKey = string.Empty;
                                if (!row.IsQlmComputerKeyNull())
                                {
                                    computerKey = row.QlmComputerKey;
                                }

                                QlmProvider provider = new QlmProvider(
                                    name,
                                    driverClass,
                                    dll,
                                    user,
                                    password,
                                    pwdEncrypted,
                                    enabled,
                                    url,
                                    apiKey,
                                    sharedKey,
                                    activationKey,
                                    computerKey);
                                AddProvider(provider);
                            }
                            catch (Exception ex)
                            {
                                sbLog.Append($"Error loading provider {name}. Error: {ex.Message}");
                                sbLog.AppendLine();
                            }
                        }

                        sbLog.Append("Done Iterate through providers.");
                        sbLog.AppendLine();
                    }

                    // Registered even if some rows were skipped by the per-row catch.
                    QlmClassFactory.ProvidersMgr = this;
                }
                catch (Exception ex)
                {
                    sbLog.Append(ex.Message);
                    sbLog.AppendLine();
                }
            }

            sbLog.AppendFormat("Done intitialization. Found {0} providers.", Providers.Count);
            sbLog.AppendLine();
        }

        /// <summary>
        /// Returns true if the specified provider name exists, false otherwise.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <returns></returns>
        public bool ContainsProviderByName(string providerName)
        {
            // Unlike FindProvider, this match is exact, so case and surrounding spaces count:
            // 'Shop ' does not match 'Shop'.
            return Providers.Any(p => p.ProviderName == providerName);
        }

        /// <summary>
        /// Compares this instance with another instance and returns any differences.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public List<QlmProvider> GetDifferences(QlmProvidersMgr other)
        {
            var results = new List<QlmProvider>();
            // Both dictionaries are keyed by the exact ProviderName, so a duplicate or null name
            // in either list makes ToDictionary throw.
            var thisProviders = Providers.ToDictionary(p => p.ProviderName);
            var otherProviders = other.Providers.ToDictionary(p => p.ProviderName);

            // Find added or modified providers
            foreach (var p in Providers)
            {
                if (otherProviders.TryGetValue(p.ProviderName, out var otherProvider))
                {
                    if (!p.Equals(otherProvider))
                    {
                        // Diff is written onto this manager's own provider object, so the caller
                        // gets and changes the live list entry.
                        p.Diff = GetDiff(p, otherProvider);
                        results.Add(p);
                    }
                }
                else
                {
                    results.Add(p);
                }
            }

            // Find removed providers
            foreach (var p in other.Providers)
            {
                if (!thisProviders.ContainsKey(p.ProviderName))
                {
                    results.Add(p);
                }
            }

            return results;
        }

        /// <summary>
        /// Walks every public property of QlmProvider by reflection, treating a as the new side and
        /// b as the old side; a property that is null on both is skipped, and a null on only one
        /// side counts as a change.
        /// </summary>
        private string GetDiff(QlmProvider a, QlmProvider b)
        {
            var sb = new System.Text.StringBuilder();

            foreach (var prop in typeof(QlmProvider).GetProperties())
            {
                var valA = prop.GetValue(a);
                var valB = prop.GetValue(b);

                if (valA != null || valB != null)
                {
                    if (valA == null || !valA.Equals(valB))
                    {
                        // For example, Enabled true here and false in the other gives the line
                        // Enabled: Old Value: False, New Value: True.
                        sb.AppendLine($"{prop.Name}: Old Value: {valB}, New Value: {valA}");
                    }
                }
            }

            return sb.ToString();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the providers.
        /// </summary>
        /// <value>
        /// The providers.
        /// </value>
        public List<QlmProvider> Providers
        {
            get { return m_providers; }
        }
        #endregion
    }
}
