/*
 * Keeps one in-memory list of QlmProvider entries and fills it from XML, from a remote web service
 * or from a database table, then writes it back out as XML or uploads it. The XML loaders all end
 * in LoadFromXmlDocument, which clears the list first. DownloadFromServer reuses the string
 * loader, and UploadToServer sends what SaveToXml produces. The database path needs the connection
 * string given to the constructor, and on success it registers this manager in QlmClassFactory.
 * GetDifferences compares two managers by provider name and records property changes. Most methods
 * log exceptions through IsApp.WriteException and report failure as false or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using QlmLicenseLib;
using QlmServerHelper.Data;
using QlmServerHelper.Provider;
using CalneLio;
using QlmUtils;
using IsUtils;
using CommerceProvidersDs = CalneLio.CommerceProvidersDs;
using CommerceProvidersDsTableAdapters = CalneLio.CommerceProvidersDsTableAdapters;

namespace QlmServerUtils
{
    /// <summary>
    /// Every method shares the one m_providers list, so loads, adds, deletes and callers holding
    /// Providers all see the same entries.
    /// </summary>
    public class QlmProvidersMgr
    {
        #region constructors
        /// <summary>
        /// Leaves m_connectionString empty, which only InitializeCommerceProvidersWithOleDb reads,
        /// so use the other constructor before a database load.
        /// </summary>
        public QlmProvidersMgr()
        {
        }

        public QlmProvidersMgr(string connectionString)
        {
            m_connectionString = connectionString;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Loads the providers manager from a provided xml file
        /// </summary>
        /// <param name="xmlContent">Xml content describing list of external providers</param>
        /// <returns>Success</returns>
        /// 
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool success = false;
            try
            {
                // An empty string returns false without a log entry. A null string throws on
                // Length, and that exception is logged by the catch below before false is
                // returned.
                if (xmlContent.Length == 0) return false;
                XmlDocument doc = new XmlDocument();
                //security risk , see
                //https://www.whitehatsec.com/blog/xxe-xml-external-entity-attack/
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                // Malformed XML throws in LoadXml before LoadFromXmlDocument runs, so the current
                // list is left untouched in that case.
                success = LoadFromXmlDocument(doc);
            }
            catch(Exception ex)
            {
                IsApp.WriteException(ex, QlmConstants.QlmProvidersMgrConstant, "LoadFromXmlContent(xmlContent)");
            }
            return success;
        }

        /// <summary>
        /// Loads the providers manager from a provided xml file
        /// </summary>
        /// <param name="filename">Physical on disk xml file describing list of external providers</param>
        /// <returns>Success</returns>
        /// 
        public bool LoadFromXml(string filename)
        {
            bool success = false;
            try
            {
                // A missing file returns false with no log entry and leaves the current list as it
                // was.
                if (!File.Exists(filename)) return false;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filename);
                success = LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, QlmConstants.QlmProvidersMgrConstant, "LoadFromXml(filename)");
            }
            return success;
        }

        /// <summary>
        /// Loads the providers manager from a provided xml document instance
        /// </summary>
        /// <param name="doc">Xml document instance describing list of external providers</param>
        /// <returns>Success</returns>
        /// 
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool success = false;
            try
            {
                // The list is cleared before parsing. If a later node throws, the providers parsed
                // before it stay in the list and the method returns false, so a failed load can
                // leave a partial list.
                m_providers.Clear();

                // The "//provider" query matches provider elements at any depth, so the root
                // element's name is never checked.
                foreach (XmlNode node in doc.SelectNodes("//provider"))
                {
                    // The name, class, dll, user, pwd, active, url, ApiKey and SharedKey
                    // attributes are required. If one is missing, the indexer returns null, .Value
                    // throws, and the whole load stops. Attribute names are case-sensitive.
                    string providerName = node.Attributes["name"].Value;
                    string providerClass = node.Attributes["class"].Value;
                    string providerDll = node.Attributes["dll"].Value;
                    string providerUser = node.Attributes["user"].Value;
                    string providerPwd = node.Attributes["pwd"].Value;
                    // Convert.ToBoolean on a string accepts "True" or "false" in any case with
                    // surrounding spaces. Any other text throws FormatException and aborts the
                    // load.
                    bool providerEnabled = Convert.ToBoolean(node.Attributes["active"].Value);
                    bool providerPwdEncrypted = false;
                    string providerUrl = node.Attributes["url"].Value;
                    string apiKey = node.Attributes["ApiKey"].Value;
                    string providerSharedKey = node.Attributes["SharedKey"].Value;
                    string providerQlmActivationKey = string.Empty;
                    // QlmActivationKey and QlmComputerKey are optional. The empty catch turns a
                    // missing attribute into an empty string.
                    try
                    {
                        providerQlmActivationKey = node.Attributes["QlmActivationKey"].Value;
                    }
                    catch
                    {
                    }
                    string providerQlmComputerKey = string.Empty;
                    try
                    {
                        providerQlmComputerKey = node.Attributes["QlmComputerKey"].Value;
                    }
                    catch
                    {
                    }
                    // PwdEncrypted is optional too but is tested for null instead. Without it the
                    // flag stays false, and the pwd text is passed on exactly as read.
                    if (node.Attributes["PwdEncrypted"] != null)
                    {
                        providerPwdEncrypted = Convert.ToBoolean(node.Attributes["PwdEncrypted"].Value);
                    }

                    // Names are not checked for duplicates, so two nodes with the same name both
                    // land in the list, and FindProvider returns the earlier one.
                    QlmProvider p = new QlmProvider(providerName, providerClass, providerDll, providerUser, providerPwd, providerPwdEncrypted, providerEnabled, providerUrl, apiKey, providerSharedKey, providerQlmActivationKey, providerQlmComputerKey);
                    m_providers.Add(p);
                }
                success = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, QlmConstants.QlmProvidersMgrConstant, "LoadFromXmlDocument(doc)");
            }
            return success;
        }

        /// <summary>
        /// Save this provider manager to an Xml string instance
        /// </summary>
        public string SaveToXml()
        {
            XmlTextWriter writer = null;
            string xml = string.Empty;
            try
            {
                // The XmlTextWriter writes into this StringWriter. The text is read only after
                // writer.Close at the end, which flushes everything into it.
                StringWriter stringWriter = new StringWriter();
                writer = new XmlTextWriter(stringWriter);

                // Using datasets and other "component-designer" generated
                // classes then the following four lines are very handy.
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='ASCII'");
                new UTF8Encoding(false);

                // The root element's name is written here. LoadFromXmlDocument does not look at
                // the root, so this output can be read back by the loaders above.
                writer.WriteStartElement("qlmServerProviders");

                foreach (QlmProvider p in m_providers)
                {
                    writer.WriteStartElement("provider");
                    // Every attribute the loader reads is written, optional ones included.
                    // Booleans are written through ToString as "True" or "False", which
                    // Convert.ToBoolean parses back.
                    writer.WriteAttributeString("name", p.ProviderName);
                    writer.WriteAttributeString("class", p.ProviderClass);
                    writer.WriteAttributeString("dll", p.ProviderDll);
                    writer.WriteAttributeString("user", p.User);
                    writer.WriteAttributeString("pwd", p.Password);
                    writer.WriteAttributeString("PwdEncrypted", p.PwdEncrypted.ToString());
                    writer.WriteAttributeString("url", p.Url);
                    writer.WriteAttributeString("ApiKey", p.ApiKey);
                    writer.WriteAttributeString("SharedKey", p.SharedKey);
                    writer.WriteAttributeString("QlmActivationKey", p.QlmActivationKey);
                    writer.WriteAttributeString("QlmComputerKey", p.QlmComputerKey);
                    writer.WriteAttributeString("active", p.Enabled.ToString());
                    writer.WriteEndElement();
                }

                // WriteFullEndElement always writes an explicit end tag. With no providers the
                // result is an open and close tag pair with nothing between them.
                writer.WriteFullEndElement();
                writer.Close();
                xml = stringWriter.ToString();
            }
            catch (Exception ex)
            {
                // On failure the empty string set at the start is returned, and UploadToServer
                // would then send that empty text.
                IsApp.WriteException(ex, string.Format(QlmConstants.ProviderManagementConstant), QlmConstants.QlmProvidersMgrConstant, "SaveToXml()");
            }
            return xml;
        }

        /// <summary>
        /// Download providers from QLM Server hosting center
        /// </summary>
        /// <param name="webServiceUrl">WS End Point Url</param>
        /// <param name="adminEncryptionKey">Admin Server Encryption Key</param>
        /// <param name="response">Out string - Response from server</param>
        /// <returns>Success</returns>
        public bool DownloadFromServer(string webServiceUrl, string adminEncryptionKey, ref string response)
        {
            bool success = false;
            response = string.Empty;
            try
            {
                // The list is cleared before contacting the server, so a failed download leaves
                // the manager empty rather than holding the earlier providers.
                if (m_providers != null)
                {
                    m_providers.Clear();
                }

                // The license object serves only as the client for the provider download call, and
                // AdminEncryptionKey is the only setting supplied.
                QlmLicenseLib.QlmLicense Lic = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false)
                { AdminEncryptionKey = adminEncryptionKey };

                string xml = string.Empty;
                // The XML comes back through the ref argument and the server's reply through the
                // out argument. That reply reaches the caller through response whether or not the
                // load below succeeds.
                Lic.DownloadECommerceProviders(webServiceUrl, ref xml, out response);

                // If the server returns no XML, LoadFromXmlContent returns false for the empty
                // string and the list stays empty.
                success = LoadFromXmlContent(xml);
            }
            catch (Exception ex)
            {
                // The message is appended, so any server reply already received comes before it in
                // response.
                response += string.Format("Unable to download from server on URL {0}", webServiceUrl);
                IsApp.WriteException(ex, response, QlmConstants.QlmProvidersMgrConstant, "DownloadFromServer(webServiceUrl, adminEncryptionKey, response)");
            }
            return success;
        }

        /// <summary>
        /// Upload providers to QLM Server hosting center - must be admin to do this
        /// </summary>
        /// <param name="webServiceUrl">WS End Point Url</param>
        /// <param name="adminEncryptionKey">Admin Server Encryption Key</param>
        /// <param name="errorMessage">Out string - Error message if any</param>
        /// <returns></returns>
        public bool UploadToServer(string webServiceUrl, string adminEncryptionKey, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            try
            {
                // Serializes the current list. If serialization failed, an empty string is sent.
                string providersXml = SaveToXml();
                string response = string.Empty;

                QlmLicenseLib.QlmLicense Lic = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false)
                { AdminEncryptionKey = adminEncryptionKey };

                // success starts from the upload call's result. A true from ParseResults below
                // forces it to true, so the method returns true if either check passes.
                success = Lic.UploadECommerceProviders(webServiceUrl, providersXml, out response);

                ILicenseInfo info = new LicenseInfo();

                //parse result
                if (Lic.ParseResults(response, ref info, ref errorMessage))
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Unable to download from server on URL {0}", webServiceUrl), QlmConstants.QlmProvidersMgrConstant, "UploadToServer(webServiceUrl, adminEncryptionKey, out errorMessage)");
            }
            return success;
        }

        /// <summary>
        /// Find a provider by the provided provider name
        /// </summary>
        /// <param name="providerName">Provider Name</param>
        /// <returns>Qlm Provider instance</returns>
        public QlmProvider FindProvider(string providerName)
        {
            // A null name throws NullReferenceException here, and this method has no catch, so it
            // reaches the caller.
            providerName = providerName.Trim();
            foreach (QlmProvider p in m_providers)
            {
                // The match ignores case and surrounding spaces on both sides. For example, " acme
                // " finds a provider stored as "ACME". The first match in list order wins.
                if (string.Compare(providerName, p.ProviderName.Trim(), true) == 0)
                {
                    return p;
                }
            }
            return null;
        }
        #endregion

        #region admin manager stuff

        private const string QlmProvidersMgrConstant = "QlmProvidersMgr";
        private string m_connectionString = string.Empty;
        private List<QlmProvider> m_providers = new List<QlmProvider>();

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove entries change this
        /// manager directly.
        /// </summary>
        public List<QlmProvider> Providers
        {
            get { return m_providers; }
        }

        /// <summary>
        /// Adds without a duplicate-name check.
        /// </summary>
        public void AddProvider(QlmProvider provider)
        {
            m_providers.Add(provider);
        }

        /// <summary>
        /// Same lookup as FindProvider: trimmed and case-insensitive.
        /// </summary>
        public QlmProvider GetProvider(string provName)
        {
            return FindProvider(provName);
        }

        /// <summary>
        /// Removes the first entry that Equals the argument and returns false when none matches.
        /// </summary>
        public bool DeleteProvider(QlmProvider provider)
        {
            return m_providers.Remove(provider);
        }

        public void InitializeCommerceProviders(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            InitializeCommerceProvidersWithOleDb(initializeAllProviders, ref sbLog);
        }

        public void InitializeCommerceProvidersWithOleDb(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            // Declared outside the loop so that the per-row catch can log the name of the row that
            // failed.
            string providerName = string.Empty;

            sbLog.Append("Initializing Commerce Providers");
            sbLog.AppendLine();

            // The database is read only when the list is empty or a full load is asked for. The
            // list is cleared once the query succeeds, so a full load replaces the providers
            // already held.
            if (Providers.Count == 0 || initializeAllProviders)
            {
                try
                {
                    CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter brilaNorTa = new CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    // The adapter's connection string is replaced with the one given to the
                    // constructor before the query runs.
                    brilaNorTa.Connection.ConnectionString = m_connectionString;
                    CommerceProvidersDs.CommerceProvidersDataTable providerTable = brilaNorTa.GetAllProviders();
                    m_providers.Clear();
                    sbLog.Append("Reading providers from database");
                    sbLog.AppendLine();
                    if (providerTable != null)
                    {
                        if (providerTable.Rows != null)
                        {
                            sbLog.Append("\r\nLoading Profile providers:  ");
                            sbLog.AppendLine();
                            providerName = string.Empty;
                            foreach (CommerceProvidersDs.CommerceProvidersRow row in providerTable.Rows)
                            {
                                try
                                {
                                    // Name is read without a null check. If it throws, this row is
                                    // skipped, and the log line shows the previous row's name, or
                                    // empty for the first row.
                                    providerName = row.Name.Trim();

                                    //enabled
                                    bool enabled = true;
                                    try
                                    {
                                        if (!row.IsEnabledNull())
                                        {
                                            enabled = row.Enabled;
                                        }
                                    }
                                    catch { }

                                    //Class
                                    string providerClass = string.Empty;
                                    // Class, Dll, User and Pwd are trimmed. Url and the key
                                    // columns below are copied without trimming.
                                    if (!row.IsClassNull())
                                    {
                                        providerClass = row.Class.Trim();
                                    }

                                    //DLL
                                    string providerDll = string.Empty;
                                    if (!row.IsDllNull())
                                    {
                                        providerDll = row.Dll.Trim();
                                    }

                                    //User
                                    string providerUser = string.Empty;
                                    if (!row.IsUserNull())
                                    {
                                        providerUser = row.User.Trim();
                                    }

                                    //Pwd
                                    string providerPwd = string.Empty;
                                    if (!row.IsPwdNull())
                                    {
                                        providerPwd = row.Pwd.Trim();
                                    }

                                    //PwdEncrypted
                                    bool providerPwdEncrypted = false;
                                    if (!row.IsPwdEncryptedNull())
                                    {
                                        providerPwdEncrypted = Convert.ToBoolean(row.PwdEncrypted);
                                    }
                                    if (providerPwdEncrypted)
                                    {
                                        try
                                        {
                                            // The encrypted flag is cleared only once the
                                            // password is decrypted; a row that fails here keeps
                                            // its stored text with the flag set, and gets a log
                                            // entry.
                                            providerPwd = IsLangResource.SetResource(providerPwd, KeyProvider.a(KeyProvider.a()), Encoding.Unicode);
                                            providerPwdEncrypted = false;
                                        }
                                        catch (Exception ex)
                                        {
                                            sbLog.AppendLine();
                                            sbLog.Append($"Username & password encryption error - "+ providerName + " : "+ex.Message);
                                        }
                                    }

                                    string providerUrl = string.Empty;
                                    if (!row.IsUrlNull())
                                    {
                                        providerUrl = row.Url;
                                    }

                                    string providerApiKey = string.Empty;
                                    if (!row.IsApiKeyNull())
                                    {
                                        providerApiKey = row.ApiKey;
                                    }

                                    string providerSharedKey = string.Empty;
                                    if (!row.IsSharedKeyNull())
                                    {
                                        providerSharedKey = row.SharedKey;
                                    }

                                    string providerQlmActivationKey = string.Empty;
                                    if (!row.IsQlmActivationKeyNull())
                                    {
                                        providerQlmActivationKey = row.QlmActivationKey;
                                    }

                                    string providerQlmComputerKey = string.Empty;
                                    if (!row.IsQlmComputerKeyNull())
                                    {
                                        providerQlmComputerKey = row.QlmComputerKey;
                                    }

                                    // Rows with the same name are all added, and FindProvider
                                    // later returns the first of them.
                                    QlmProvider p = new QlmProvider(providerName, providerClass, providerDll, providerUser, providerPwd, providerPwdEncrypted, enabled, providerUrl, providerApiKey, providerSharedKey, providerQlmActivationKey, providerQlmComputerKey);
                                    this.AddProvider(p);
                                }
                                catch (Exception ex)
                                {
                                    sbLog.Append($"Provider error for - {providerName} : {ex.Message}");
                                    sbLog.AppendLine();
                                }
                            }
                            sbLog.Append(" - Complete");
                            sbLog.AppendLine();
                        }
                    }
                    // The manager is registered once the query succeeds, even if the table was
                    // null or some rows failed. A failed query skips this step.
                    QlmClassFactory.ProvidersMgr = this;
                }
                catch (Exception oErr)
                {
                    // Only the exception message is logged, and the providers already held are
                    // kept.
                    sbLog.Append(oErr.Message);
                    sbLog.AppendLine();
                }
            }
            
            // The count is logged on every path, including when the database read was skipped
            // because the list already had entries.
            sbLog.AppendFormat("Loaded {0} Providers", Providers.Count);
            sbLog.AppendLine();
        }

        /// <summary>
        /// Uses exact, case-sensitive equality with no trimming, unlike FindProvider. For example,
        /// "Acme " does not match "Acme" here.
        /// </summary>
        public bool ContainsProviderByName(string providerName)
        {
            return Providers.Any(p => p.ProviderName == providerName);
        }

        /// <summary>
        /// Returns three groups in this order: providers only in this manager, providers in both
        /// that differ by Equals (with Diff set), then providers only in other. For example, this
        /// {A, B} and other {B', C} give [A, B with Diff, C]. Duplicate names in either list make
        /// ToDictionary throw ArgumentException, and this method has no catch.
        /// </summary>
        public List<QlmProvider> GetDifferences(QlmProvidersMgr other)
        {
            var differences = new List<QlmProvider>();

            var existing = Providers.ToDictionary(u => u.ProviderName);
            var incoming = other.Providers.ToDictionary(u => u.ProviderName);

            // existingProvider holds other's entry with the same name. The query runs lazily when
            // the foreach below enumerates it.
            var addedOrChanged =
                (from p in Providers
                    where
                        !incoming.TryGetValue(p.ProviderName, out var existingProvider) ||
                        !p.Equals(existingProvider)
                    select p);

            foreach (var change in addedOrChanged)
            {
                // The entry is null only when other has no provider of that name. Such a provider
                // is returned without touching its Diff.
                var incomingProvider = incoming.TryGetValue(change.ProviderName, out QlmProvider value) ? value : null;

                if (incomingProvider == null)
                {
                    differences.Add(change);

                    continue;
                }

                // Diff is written onto this manager's own provider object, so the change shows
                // wherever that object is referenced.
                change.Diff = PrintProperties(change, incomingProvider);
                differences.Add(change);
            }

            // Providers found only in other are returned as other's own objects and are left
            // unchanged.
            foreach (var change in from c in other.Providers where !existing.ContainsKey(c.ProviderName) select c)
            {
                differences.Add(change);
            }

            return differences;
        }

        /// <summary>
        /// Compares every public property of the two providers through reflection. It adds one line
        /// per property whose values differ, in the form "Name : incoming : current". For example,
        /// Url "a" here and "b" in incoming gives "Url : b : a".
        /// </summary>
        private string PrintProperties(QlmProvider current, QlmProvider incoming)
        {
            var sb = new StringBuilder();

            var properties = typeof(QlmProvider).GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo pi = properties[i];
                var v1 = pi.GetValue(current);
                var v2 = pi.GetValue(incoming);

                // A property that is null on both sides is skipped.
                if (v1 == null && v2 == null)
                {
                    continue;
                }

                // When only the current value is null, the Equals check is skipped and the line is
                // printed with an empty current value. When only incoming is null, Equals returns
                // false and the line is printed as well.
                if (v1 != null)
                {
                    if (v1.Equals(v2))
                    {
                        continue;
                    }
                }

                sb.AppendLine($"{pi.Name} : {v2} : {v1}");
            }

            return sb.ToString();
        }

        #endregion
    }
}
