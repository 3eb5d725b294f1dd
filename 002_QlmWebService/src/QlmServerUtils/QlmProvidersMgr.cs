using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using QlmLicenseLib;
using CalneLio;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace QlmServerUtils
{
    /// <summary>
    ///     Commerce providers management; this
    ///     is to be used by web sites who plan to enable another commerce provider
    /// </summary>
    public class QlmProvidersMgr
    {
        #region Private fields
       
        private const string thisClass = "QlmProvidersMgr";
        private string m_connectionString = string.Empty;

        private System.Collections.Generic.List<QlmProvider> m_providers = new System.Collections.Generic.List<QlmProvider>();

        #endregion

        #region Constructor

        /// <summary>
        ///     Create new provider
        /// </summary>
        public QlmProvidersMgr()
        {
        }

        /// <summary>
        ///     Create new provider with a string that stores the commerce provider database
        ///     connection string; this must be correct OLE DB connection string with all data in 
        ///     the connection string like assembly, user, password, etc.
        /// </summary>
        /// <param name="connectionString">
        ///     database connection string in OLE DB form, with provider, data source,
        ///     initial catalog and credentials
        /// </param>
        public QlmProvidersMgr(string connectionString)
        {
            // This is kept as given and used by both database load paths; it is not checked here.
            m_connectionString = connectionString;
        }

        #endregion
       
        #region Methods

        /// <summary>
        ///     Read xml file with providers into the memory; return true if providers are found
        /// </summary>
        /// <param name="xmlContent">xml content </param>
        /// <returns>true or false if providers are read properly</returns>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool retval = false;

            try
            {
                // Null or empty content is not parsed and returns false, leaving the current list
                // unchanged.
                if (xmlContent != null && xmlContent.Length != 0)
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs and entities in the content are not fetched
                    // while parsing.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlContent);
                    retval = LoadFromXmlDocument(doc);
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex,25, "LoadProviders()");
            }

            return retval;
        }

        /// <summary>
        ///     Read xml file with providers into the memory; return true if providers are found
        /// </summary>
        /// <param name="filename">Xml file with the providers.</param>
        /// <returns>true or false if providers are read properly</returns>
        public bool LoadFromXml(string filename)
        {
            bool retval = false;

            try
            {
                // A missing file returns false and leaves the current list unchanged.
                if (!File.Exists(filename)) return false;
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities in the file are not fetched while
                // parsing.
                doc.XmlResolver = null;
                doc.Load(filename);
                retval = LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex,30, "LoadProviders()");
            }

            return retval;
        }

        /// <summary>
        ///     Load providers from the XML
        /// </summary>
        /// <param name="doc">XML document)</param>
        /// <returns>true if success, false otherwise</returns>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool result = false;

            try
            {
                // The list is cleared first, so a parse error part way leaves only the rows read
                // before it, and the method returns false.
                m_providers.Clear();

                // This matches ROW elements at any depth, and their data is read from attributes,
                // not child elements.
                System.Collections.IEnumerator enumerator = doc.SelectNodes("descendant::ROW").GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        System.Xml.XmlNode node = (System.Xml.XmlNode)enumerator.Current;
                        // A missing required attribute makes GetNamedItem return null and throws.
                        // The catch below then turns this into a false return for the whole load.
                        string name = node.Attributes.GetNamedItem("Name").InnerText;
                        string providerClass = node.Attributes.GetNamedItem("Class").InnerText;
                        string dll = node.Attributes.GetNamedItem("Dll").InnerText;
                        string user = node.Attributes.GetNamedItem("User").InnerText;
                        // Convert.ToBoolean accepts "True" or "False" in any case. Any other text
                        // throws and fails the whole load.
                        bool pwdEncrypted = System.Convert.ToBoolean(node.Attributes.GetNamedItem("Pwd_Enc").InnerText);
                        string sTempPwd = node.Attributes.GetNamedItem("Pwd").InnerText;
                        string url = node.Attributes.GetNamedItem("Url").InnerText;
                        string apiKey = node.Attributes.GetNamedItem("ApiKey").InnerText;
                        string sharedKey = node.Attributes.GetNamedItem("SharedKey").InnerText;

                        // The activation and computer keys are optional; an absent attribute
                        // leaves them empty instead of failing the load.
                        string sQlmActivationKey = string.Empty;
                        try
                        {
                            sQlmActivationKey = node.Attributes.GetNamedItem("ActivationKey").InnerText;
                        }
                        catch
                        {
                        }

                        string sQlmComputerKey = string.Empty;
                        try
                        {
                            sQlmComputerKey = node.Attributes.GetNamedItem("ComputerKey").InnerText;
                        }
                        catch
                        {
                        }

                        // A missing Enabled attribute means disabled.
                        bool bEnabled = false;
                        if (node.Attributes.GetNamedItem("Enabled") != null)
                        {
                            bEnabled = System.Convert.ToBoolean(node.Attributes.GetNamedItem("Enabled").InnerText);
                        }

                        QlmProvider provider  = new QlmProvider(
                                                                    name, 
                                                                    providerClass, 
                                                                    dll, 
                                                                    user, 
                                                                    sTempPwd, 
                                                                    pwdEncrypted, 
                                                                    bEnabled, 
                                                                    url, 
                                                                    apiKey,
                                                                    sharedKey,
                                                                    sQlmActivationKey,
                                                                    sQlmComputerKey
                                                                    );
                        
                        this.m_providers.Add(provider);
                    }
                }
                finally
                {
                    // Disposing the enumerator if it supports it releases it even when a row
                    // throws.
                    if (enumerator is System.IDisposable)
                    {
                        (enumerator as System.IDisposable).Dispose();
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex,35, "LoadProviders()");
            }
            return result;
        }

        /// <summary>
        ///     instance method to save providers to the xml file
        /// </summary>
        /// <returns>return the xml file</returns>
        public string SaveToXml()
        {
            XmlTextWriter writer = null;
            string retVal = string.Empty;

            try
            {
                // Output goes to an in-memory writer, so the result is returned as a string and no
                // file is written.
                StringWriter stream1 = new StringWriter();

                writer = new XmlTextWriter(stream1);
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("xml", "version='1.0'");
                writer.WriteStartElement("NewDataSet");

                foreach (QlmProvider provider in this.m_providers)
                {
                    writer.WriteStartElement("Table");
                    writer.WriteElementString("Name", provider.ProviderName);
                    writer.WriteElementString("Class", provider.ProviderClass);
                    writer.WriteElementString("Provider", provider.ProviderDll);
                    writer.WriteElementString("User", provider.User);
                    writer.WriteElementString("Pwd", provider.Password);
                    writer.WriteElementString("Pwd_Enc", provider.PwdEncrypted.ToString());
                    writer.WriteElementString("Enabled", provider.Enabled.ToString());
                    writer.WriteElementString("Url", provider.Url);
                    writer.WriteElementString("ApiKey", provider.ApiKey);
                    writer.WriteElementString("SharedKey", provider.SharedKey);
                    writer.WriteElementString("QlmActivationKey", provider.QlmActivationKey);
                    writer.WriteElementString("QlmComputerKey", provider.QlmComputerKey);
                    writer.WriteEndElement();
                }

                // WriteEndDocument closes the NewDataSet element that is still open.
                writer.WriteEndDocument();
                writer.Flush();
                retVal = stream1.ToString();
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex,"Error saving commerce providers", 45, "QlmProvider.Save()");
            }

            // This is an empty string if writing failed; the error is only logged.
            return retVal;
        }

        /// <summary>
        ///     Download providers from the server and load them into the internal list
        /// </summary>
        /// <param name="webServiceUrl">web service url for the location of the QLM admin web site</param>
        /// <param name="adminEncryptionKey">
        ///     encryption key for web service and QLM admin web site; QLM admin uses
        ///     this to first decrypt information that scripts pass when sending back data to the server
        /// </param>
        /// <param name="response">response from the web method html stream</param>
        public bool DownloadFromServer(string webServiceUrl, string adminEncryptionKey, ref String response)
        {
            bool result = false;

            response = string.Empty;

            try
            {
                if (m_providers != null)
                {
                    // The list is emptied before the download, so after a failed download or parse
                    // the manager holds no providers.
                    m_providers.Clear();
                }

                // use the license component to get this information from the server 
                QlmLicense lLicense = new QlmLicense(false);
                lLicense.AdminEncryptionKey = adminEncryptionKey;
                string providersXml = string.Empty;
                // The raw web response comes back in response. It is also what gets logged if an
                // exception follows.
                lLicense.DownloadECommerceProviders(webServiceUrl, ref providersXml, out response);

                result = this.LoadFromXmlContent(providersXml);
            }
            catch (Exception ex)
            {
                // The service URL is added to the response text so the log shows which server
                // failed.
                response = response + "  WebServiceUrl = " + webServiceUrl;
                IsUtils.IsApp.WriteException(ex, response, 50, "GetProviders()");
            }

            return result;
        }

        /// <summary>
        ///     Serialize the commerce providers to the xml and then upload it to the Qlm admin
        /// </summary>
        /// <param name="webServiceUrl">web service url for the location of the QLM admin web site</param>
        /// <param name="adminEncryptionKey">
        ///     encryption key for web service and QLM admin web site; QLM admin uses
        ///     this to first decrypt information that scripts pass when sending back data to the server
        /// </param>
        /// <param name="errorMessage">errorMessage from calling web method</param>
        /// <returns>true if call was successful, false otherwise, with error message</returns>
        public bool UploadToServer(string webServiceUrl, string adminEncryptionKey, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try
            {
                // SaveToXml returns an empty string on failure, and that empty text would still be
                // uploaded.
                string providersXml = SaveToXml();

                string response = string.Empty;

                // use the license component to post this information to the server 
                // and verify the reslut against HTML text for success keyword
                QlmLicense lLicense = new QlmLicense(false);
                lLicense.AdminEncryptionKey = adminEncryptionKey;

                // This is the upload's own result. It is replaced with true below when the parsed
                // response reports success.
                result = lLicense.UploadECommerceProviders(webServiceUrl, providersXml, out response);

                ILicenseInfo lic = new LicenseInfo();
                string trialMachineKey = string.Empty;
                string trialProductKey = string.Empty;
                // ParseResults fills errorMessage from the server's reply. When it does not report
                // success, the upload call's result is kept.
                if (lLicense.ParseResults(response, ref lic, ref errorMessage))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "  WebServiceUrl = " + webServiceUrl, 55, "Upload()");
            }

            return result;
        }

        /// <summary>
        ///     Return provider based on the name
        /// </summary>
        /// <param name="providerName">provider name</param>
        /// <returns>matched provider or null</returns>
        public QlmProvider FindProvider(string providerName)
        {
            // A null name throws here. Both sides are trimmed and upper-cased, so " paypal "
            // matches a stored "PayPal"; the first match in list order wins.
            providerName = providerName.Trim();
            foreach (QlmProvider provider in this.m_providers)
            {
                if (provider.ProviderName.Trim().ToUpper() == providerName.ToUpper())
                {
                    return provider;
                }
            }
            return null;
        }

        #endregion

        #region properties

        /// <summary>
        ///     List of providers
        /// </summary>
        public System.Collections.Generic.List<QlmProvider> Providers
        {
            // This is the live list, not a copy, so callers that change it change this manager's
            // state.
            get { return m_providers; }
        }

        #endregion

        #region Methods live

        /// <summary>
        ///     Add provider
        /// </summary>
        /// <param name="provider">provider</param>
        public void AddProvider(QlmProvider provider)
        {
            // Duplicate names are not checked. A second provider with the same name makes
            // GetDifferences throw and is never returned by FindProvider.
            m_providers.Add(provider);
        }

        /// <summary>
        ///     Return provider based on the name
        /// </summary>
        /// <param name="provName">provider name</param>
        /// <returns>matched provider or null</returns>
        public QlmProvider GetProvider(string provName)
        {
            return FindProvider(provName);
        }

        /// <summary>
        ///     Delete provider
        /// </summary>
        /// <param name="provider">provider to be deleted</param>
        /// <returns>true if deleted, otherwide false</returns>
        public bool DeleteProvider(QlmProvider provider)
        {
            // Removal is by instance equality as defined by QlmProvider.Equals, and only the first
            // match is removed.
            return m_providers.Remove(provider);
        }

        /// <summary>
        ///     Load the data from the commerce provider database 
        /// </summary>
        /// <param name="initializeAllProviders">
        ///     true if each time we go and load each commerce provider
        /// </param>
        /// <param name="sbLog">a store log</param>
        public void InitializeCommerceProviders(
            bool initializeAllProviders,
            ref System.Text.StringBuilder sbLog)
        {
            // The public entry point always uses the OLE DB path; the SqlClient path is only used
            // when called directly.
            InitializeCommerceProvidersWithOleDb(
                                                initializeAllProviders,
                                                ref sbLog
                                                );
        }

        /// <summary>
        ///     Load the data from the commerce provider database; we have the connection string that tells us from where
        ///     to connect 
        /// </summary>
        /// <param name="initializeAllProviders">
        ///     true if each time we go and load each commerce provider
        /// </param>
        /// <param name="sbLog">a store log</param>
        public void InitializeCommerceProvidersWithSqlClient(
            bool initializeAllProviders,
             ref StringBuilder sbLog)
        {
            sbLog.AppendLine("Begin QlmProvidersMgr.InitializeCommerceProvidersWithSqlClient");

            // The database is only read when the list is empty or a reload is forced; otherwise
            // the list already in memory is kept.
            if (Providers.Count == 0 || initializeAllProviders == true)
            {
                try
                {
                    // wipeout all commerce providers currently installed in the QlmProvidersMgr - this commerce
                    // provider manager stores all commerce providers found in the server database / xml file
                    m_providers.Clear();

                    SqlConnection thisConnection = null;
                    SqlCommand thisCommand = null;
                    SqlDataReader thisReader = null;

                    // The stored connection string is in OLE DB form. Its provider part is
                    // stripped because SqlClient does not accept it.
                    thisConnection = CalneLio.QlmDatabase.GetSqlConnection(ZallaTra.ZallaTraFactory.StripProviderFromConnectionString(m_connectionString));

                    try
                    {
                        thisConnection.Open();
                        thisCommand = CalneLio.QlmDatabase.GetSqlCommand("CommerceProviders_GetAllForQlm",
                                                                            thisConnection);

                        try
                        {
                            thisReader = CalneLio.QlmDatabase.GetSqlDataReader(thisCommand);

                            try
                            {
                                sbLog.AppendLine("Getting Providers");
                                sbLog.AppendLine("    Processing Recordset");
                                while (thisReader.Read() == true)
                                {
                                    // Each row has its own try, so one bad row is logged and
                                    // skipped while the remaining rows are still read.
                                    try
                                    {
                                        string name = (thisReader["FriendlyName"] == System.DBNull.Value) ? String.Empty : Convert.ToString(thisReader["FriendlyName"]);
                                        bool enabled = ((thisReader["Enabled"] != System.DBNull.Value) && Convert.ToBoolean(thisReader["Enabled"]));
                                        string providerDll = (thisReader["Provider"] == System.DBNull.Value) ? String.Empty : Convert.ToString(thisReader["Provider"]);
                                        string providerClass = (thisReader["Class"] == System.DBNull.Value) ? String.Empty : Convert.ToString(thisReader["Class"]);
                                        string user = (thisReader["User"] == System.DBNull.Value) ? String.Empty : Convert.ToString(thisReader["User"]);
                                        string pwd = (thisReader["Pwd"] == System.DBNull.Value) ? string.Empty : Convert.ToString(thisReader["Pwd"]);
                                        string url = (thisReader["Url"] == System.DBNull.Value) ? string.Empty : Convert.ToString(thisReader["Url"]);
                                        string apikey = (thisReader["ApiKey"] == System.DBNull.Value) ? string.Empty : Convert.ToString(thisReader["ApiKey"]);
                                        string sharedKey = (thisReader["SharedKey"] == System.DBNull.Value) ? string.Empty : Convert.ToString(thisReader["SharedKey"]);
                                        string sLicenseKey = (thisReader["LicenseKey"] == System.DBNull.Value) ? string.Empty : Convert.ToString(thisReader["LicenseKey"]);
                                        string sQlmKey = (thisReader["ComputerKey"] == System.DBNull.Value) ? string.Empty : Convert.ToString(thisReader["ComputerKey"]);
                                        string sLicenseLanguage = (thisReader["PwdRevision"] == System.DBNull.Value) ? string.Empty : Convert.ToString(thisReader["PwdRevision"]);

                                        bool pwdEnc = false;
                                        // A password marked encrypted (PwdEnc = 1) is converted
                                        // once here. The provider is then built with pwdEnc false,
                                        // so callers receive the converted value and no encryption
                                        // flag.
                                        if ((thisReader["PwdEnc"] != System.DBNull.Value) && Convert.ToInt32(thisReader["PwdEnc"]) == 1)
                                        {
                                            try
                                            {
                                                pwd = QlmLicenseLib.IsLangResource.SetResource(pwd, QlmLicenseLib.LangInterface.GetLanguage(QlmLicenseLib.LangInterface.GetLCID()), IsUtils.IsLanguage.CurrentUILanguage);
                                            }
                                            catch (Exception ex)
                                            {
                                                sbLog.AppendLine("Unable to load provider language resource from QlmLicenseType: " + name + " ex=" + ex.ToString());
                                            }
                                            // This is reset even when the conversion failed, so in
                                            // that case the unconverted value is kept but flagged
                                            // as not encrypted.
                                            pwdEnc = false;
                                        }

                                        QlmProvider provider  = new QlmProvider(
                                                                                    name,
                                                                                    providerClass,
                                                                                    providerDll,
                                                                                    user,
                                                                                    pwd,
                                                                                    pwdEnc,
                                                                                    enabled,
                                                                                    url,
                                                                                    apikey,
                                                                                    sharedKey,
                                                                                    sLicenseKey,
                                                                                    sQlmKey
                                                                                );

                                        this.AddProvider(provider);
                                    }
                                    catch (Exception e)
                                    {
                                        sbLog.AppendLine("     Error (enabling license for dist priv) - " + e.ToString());
                                    }
                                }
                                sbLog.AppendLine("   Finished reading providers");
                            }
                            finally
                            {
                                // The reader, command and connection are released innermost first,
                                // and each release runs even if an earlier step threw.
                                if (thisReader != null)
                                {
                                    CalneLio.QlmDatabase.ReleaseDbInstance(thisReader);
                                }
                            }
                        }
                        finally
                        {
                            if (thisCommand != null)
                            {
                                CalneLio.QlmDatabase.ReleaseDbInstance(thisCommand);
                            }
                        }
                    }
                    finally
                    {
                        if (thisConnection != null)
                        {
                            CalneLio.QlmDatabase.ReleaseDbInstance(thisConnection);
                        }
                    }
                }
                catch (Exception ex)
                {
                    sbLog.AppendLine("Exception in QlmPovidersMgr.InitializeCommerceProvidersWithSqlClient = " + ex.Message);
                }

                // This is outside the try, so the factory points at this manager even when loading
                // failed and the list is empty or partial.
                QlmClassFactory.ProvidersMgr = this;
            }

            sbLog.AppendLine("End QlmProvidersMgr.InitializeCommerceProvidersWithSqlClient, count = " + Providers.Count);
        }
    
        /// <summary>
        ///     Load the data from the commerce provider database; we have the connection string that tells us from where
        ///     to connect 
        /// </summary>
        /// <param name="initializeAllProviders">
        ///     true if each time we go and load each commerce provider
        /// </param>
        /// <param name="sbLog">a store log</param>
        public void InitializeCommerceProvidersWithOleDb(
            bool initializeAllProviders,
            ref System.Text.StringBuilder sbLog)
        {
            sbLog.AppendLine("Begin QlmProvidersMgr.InitializeCommerceProviders");

            // The database is only read when the list is empty or a reload is forced; otherwise
            // the list already in memory is kept.
            if (Providers.Count == 0 || initializeAllProviders == true)
            {
                try
                {
                    CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter CPTA = new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    // if the adapter uses a SQL Server connection string we have to change the connection to OLE DB
                    CPTA.Connection = new OleDbConnection(m_connectionString);
                    CalneLio.CommerceProvidersDs.CommerceProvidersDataTable dt = CPTA.GetAllProviders();

                    sbLog.AppendLine("Getting Providers");
                    sbLog.AppendLine("    Processing Recordset");
                    if (dt != null)
                    {
                        if (dt.Rows != null)
                        {
                            sbLog.AppendLine("   Found " + dt.Rows.Count + " providers");
                            System.Collections.IEnumerator myEnumerator = dt.Rows.GetEnumerator();
                            while (myEnumerator.MoveNext())
                            {
                                string provider = string.Empty;
                                // Each row has its own try, so one bad row is logged with its
                                // name, if read, and the remaining rows still load.
                                try
                                {
                                    CalneLio.CommerceProvidersDs.CommerceProvidersRow row = (CommerceProvidersDs.CommerceProvidersRow)myEnumerator.Current;

                                    // Only the name, class, dll, user and password are trimmed.
                                    // Url and the key columns are kept exactly as stored.
                                    provider = row.Name.Trim();
                                    // A null or unreadable Enabled column means enabled here. The
                                    // SqlClient path treats a null Enabled as disabled.
                                    bool enabled = true;
                                    try
                                    {
                                        if (row.IsEnabledNull() == false)
                                        {
                                            enabled = row.Enabled;
                                        }
                                    }
                                    catch
                                    {
                                        // older tables may not have this column
                                    }
                                    string providerClass = string.Empty;
                                    if (row.IsClassNull() == false)
                                    {
                                        providerClass = row.Class.Trim();
                                    }
                                    string dll = string.Empty;
                                    if (row.IsDllNull() == false)
                                    {
                                        dll = row.Dll.Trim();
                                    }
                                    string user = string.Empty;
                                    if (row.IsUserNull() == false)
                                    {
                                        user = row.User.Trim();
                                    }
                                    string pwd = string.Empty;
                                    if (row.IsPwdNull() == false)
                                    {
                                        pwd = row.Pwd.Trim();
                                    }

                                    // encrypted?
                                    bool pwdEnc = false;
                                    if (row.IsPwdEncryptedNull() == false)
                                    {
                                        pwdEnc = Convert.ToBoolean(row.PwdEncrypted);
                                    }

                                    if (pwdEnc == true)
                                    {
                                        try
                                        {
                                            pwd = QlmLicenseLib.IsLangResource.SetResource(pwd, QlmLicenseLib.LangInterface.GetLanguage(QlmLicenseLib.LangInterface.GetLCID()), IsUtils.IsLanguage.CurrentUILanguage);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            sbLog.AppendLine("Unable to load provider language resource from QlmLicenseType: " + provider + " ex=" + ex.ToString());
                                        }
                                        // As in the SqlClient path, the flag is cleared after the
                                        // attempt whether or not the conversion succeeded.
                                        pwdEnc = false;
                                    }

                                    string url = string.Empty;
                                    if (row.IsUrlNull() == false)
                                    {
                                        url = row.Url;
                                    }

                                    string apikey = string.Empty;
                                    if (row.IsApiKeyNull() == false)
                                    {
                                        apikey = row.ApiKey;
                                    }

                                    string sharedKey = string.Empty;
                                    if (row.IsSharedKeyNull() == false)
                                    {
                                        sharedKey = row.SharedKey;
                                    }

                                    string sLicenseKey = string.Empty;
                                    if (row.IsQlmActivationKeyNull() == false)
                                    {
                                        sLicenseKey = row.QlmActivationKey;
                                    }

                                    string sQlmKey = string.Empty;
                                    if (row.IsQlmComputerKeyNull() == false)
                                    {
                                        sQlmKey = row.QlmComputerKey;
                                    }

                                    QlmProvider prov = new QlmProvider(
                                                                        provider,
                                                                        providerClass,
                                                                        dll,
                                                                        user,
                                                                        pwd,
                                                                        pwdEnc,
                                                                        enabled,
                                                                        url,
                                                                        apikey,
                                                                        sharedKey,
                                                                        sLicenseKey,
                                                                        sQlmKey
                                                                      );
                                    this.AddProvider(prov);
                                }
                                catch (Exception e)
                                {
                                    sbLog.AppendLine("     Error (enabling license for dist priv) for " + provider + " - " + e.ToString());
                                }
                            }
                            sbLog.AppendLine("   Finished reading providers");
                        }
                    }

                    // Unlike the SqlClient path, the factory is set only when loading got this far
                    // without an exception.
                    QlmClassFactory.ProvidersMgr = this;
                }
                catch (Exception ex)
                {
                    sbLog.AppendLine(ex.Message);
                }
            }

            sbLog.AppendLine("End QlmProvidersMgr.InitializeCommerceProviders, count = " + Providers.Count);
        }

        /// <summary>
        ///     Return true if provider exists
        /// </summary>
        /// <param name="providerName">provider name look up</param>
        /// <returns>true if found, false otherwise</returns>
        public bool ContainsProviderByName(string providerName)
        {
            // Unlike FindProvider, this match is exact and case-sensitive with no trimming, so
            // "PayPal" and "paypal " are different names here.
            return Providers.Any(a => a.ProviderName == providerName);
        }

        /// <summary>
        ///     Return any providers that are not present in the compared providers manager
        /// </summary>
        /// <param name="other">other providers manager that has new commerce providers or commerce provider updates</param>
        /// <returns>list of commerce providers that differ or are missing on either side</returns>
        public List<QlmProvider> GetDifferences(QlmProvidersMgr other)
        {
            // to be returned
            List<QlmProvider> ret = new List<QlmProvider>();

            // ToDictionary throws ArgumentException if two providers in either list share a name,
            // so both lists must have unique names before they are compared.
            var theseProviders = Providers.ToDictionary(x => x.ProviderName);
            var otherProviderNames = other.Providers.ToDictionary(x => x.ProviderName);

            foreach (QlmProvider provider in Providers)
            {
                QlmProvider providerOther;
                if (otherProviderNames.TryGetValue(provider.ProviderName, out providerOther))
                {
                    // found the same named provider in other provider's list
                    if (provider.Equals(providerOther) == true)
                    {
                        // both providers are the same
                        continue;
                    }
                    else
                    {
                        // we found the same commerce provider but the provider from the other provider's list
                        // has a property that is different
                        provider.Diff = this.ComparePropertiesOfTwoProviders(provider, providerOther);
                        ret.Add(provider);
                    }
                }
                else
                {
                    // we didn't find this commerce provider in the list of other
                    // commerce provider names - 
                    // this commerce provider is missing in target (other)
                    ret.Add(provider);
                }
            }

            // Providers found only in the other manager are added last, after all of this
            // manager's changed or missing ones.
            foreach (QlmProvider otherProvider in other.Providers)
            {
                if (theseProviders.ContainsKey(otherProvider.ProviderName) == false)
                {
                    ret.Add(otherProvider);
                }
            }

            return ret;
        }


        /// <summary>
        ///     Use reflection to query each property of a compared commerce provider.  Push the differing property
        ///     values into a simple StringBuilder.
        /// </summary>
        /// <param name="sourceProvider">source commerce provider</param>
        /// <param name="targetProvider">target commerce provider</param>
        private string ComparePropertiesOfTwoProviders(QlmProvider sourceProvider, QlmProvider targetProvider)
        {
            StringBuilder sb = new StringBuilder();
            // Every public instance property of QlmProvider is compared, so any property added to
            // the type becomes part of the diff text.
            PropertyInfo[] infoArray = typeof(QlmProvider).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            int i = 0;
            while (i < infoArray.Length)
            {
                PropertyInfo pi = infoArray[i];

                object sourceValue = pi.GetValue(sourceProvider, null);
                object targetValue = pi.GetValue(targetProvider, null);
                // A null on both sides counts as equal. A null source with a non-null target
                // counts as a difference. Otherwise the source value's Equals decides.
                if ((sourceValue == null && targetValue != null) || (sourceValue != null && sourceValue.Equals(targetValue) == false))
                {
                    // Each change is written as "Name: target -> source | ". For example, Url "a"
                    // here and "b" in the other list gives "Url: b -> a | ".
                    sb.Append($"{pi.Name}: {targetValue} -> {sourceValue} | ");
                }
                
                i += 1;
            }

            return sb.ToString();
        }

        #endregion
    }
}
