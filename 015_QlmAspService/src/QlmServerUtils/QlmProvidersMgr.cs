/*
 * Keeps an in-memory list of commerce provider settings and moves it between XML text or files, a
 * web service, and database tables read with either SqlClient or a generated OleDb table adapter.
 * Every load path clears m_providers before filling it, so the list reflects the last source
 * loaded, even when that load stopped partway. SaveToXml writes the same
 * CommerceProviders/Provider attribute layout that LoadFromXmlDocument reads, and UploadToServer
 * sends that text, so the two form a round trip. Lookups, edits and GetDifferences all work on
 * this one shared list, and GetDifferences needs provider names to be unique on both sides.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using System.Data;
using System.Reflection;

using IniFileUtils;
using QlmLicenseLib;
using CalneLio;
using CalneLio.CommerceProvidersDsTableAdapters;
using IsUtils;


namespace QlmServerUtils
{
    /// <summary>
    /// Class to manage a QlmProviders.xml containing info about all commerce
    /// providers on the QLM web service server.
    /// </summary>

    public class QlmProvidersMgr
    {
        /// <summary>
        /// Prefix passed to Logger.LogError by SaveToXml, where it is joined with ".Providers" to
        /// form the error source.
        /// </summary>
        private const string ms_clsid = "QlmProvidersMgr";
        /// <summary>
        /// The single list that every load, lookup, edit and save works on; loads clear it rather
        /// than replace it, so a reference obtained from Providers stays the live list across
        /// reloads.
        /// </summary>
        private List<QlmProvider> m_providers = new List<QlmProvider>();
        /// <summary>
        /// Read only by the InitializeCommerceProviders variants; with the parameterless
        /// constructor it stays empty, so opening a connection fails and the error goes into sbLog
        /// instead of being thrown.
        /// </summary>
        private string m_connectionString = string.Empty;

        public QlmProvidersMgr()
        {
        }

        /// <summary>
        /// Only stores the connection string for a later InitializeCommerceProviders call; no
        /// connection is opened here.
        /// </summary>
        public QlmProvidersMgr( string connectionString )
        {
            this.m_connectionString = connectionString;
        }

        /// <summary>
        /// Load providers from content
        /// </summary>
        /// <param name="xmlContent"></param>
        public bool LoadFromXmlContent( string xmlContent )
        {
            bool success = false;

            try
            {
                // Null or empty text returns false before LoadFromXmlDocument runs, so the
                // providers already loaded remain untouched.
                if (String.IsNullOrEmpty(xmlContent))
                    return false;

                XmlDocument doc = new XmlDocument();
                // With the resolver cleared, the parser does not fetch any external DTD or entity
                // that the text refers to; the text can come from the web service via
                // DownloadFromServer.
                doc.XmlResolver = null;
                // Malformed XML throws XmlException here; it is logged, false is returned, and the
                // list again keeps its previous contents.
                doc.LoadXml(xmlContent);
                success = this.LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, 25, "LoadFromXmlContent failed.");
            }

            return success;
        }   

        /// <summary>
        /// Load providers from file
        /// </summary>
        /// <param name="filename"></param>

        public bool LoadFromXml( string filename )
        {
            bool success = false;

            try
            {
                // A missing file returns false with the list untouched; a file that exists but is
                // unreadable or malformed throws and is logged instead.
                if (!File.Exists(filename))
                    return false;

                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                success = this.LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, 30, "LoadFromXml failed.");
            }

            return success;
        }   

        /// <summary>
        /// Rebuilds the list from every Provider element that is a child of a CommerceProviders
        /// element anywhere in the document. Returns true only when all matching elements were
        /// read; at the first failure it logs and returns false, keeping the providers added before
        /// the failing element.
        /// </summary>
        public bool LoadFromXmlDocument( XmlDocument doc )
        {
            bool success = false;

            try
            {
                // Because the list is cleared first, a document with no matching elements succeeds
                // and leaves the list empty.
                m_providers.Clear();

                foreach (XmlNode node in doc.SelectNodes("//CommerceProviders/Provider"))
                {
                    // These attributes are required: the attribute indexer returns null for a
                    // missing name, so .Value throws NullReferenceException and ends the whole
                    // load.
                    string name = node.Attributes["Name"].Value;
                    string licenseKeyPublic = node.Attributes["LicenseKeyFilePublic"].Value;
                    string licenseKeyPrivate = node.Attributes["LicenseKeyFilePrivate"].Value;
                    string licenseKeyPassword = node.Attributes["LicenseKeyPassword"].Value;
                    string licenseKeyPassword128 = node.Attributes["LicenseKeyPassword128"].Value;
                    // Convert.ToBoolean accepts "True" or "False" in any letter case, which
                    // matches what SaveToXml writes with bool.ToString; any other text throws
                    // FormatException and stops the load.
                    bool licenseKeysEncrypted = Convert.ToBoolean(
                                        node.Attributes["LicenseKeysEncrypted"].Value);
                    string adminEmailAddress = node.Attributes["AdminEmailAddress"].Value;
                    string adminPhoneNumber = node.Attributes["AdminPhoneNumber"].Value;       
                    string companyUrl = node.Attributes["CompanyUrl"].Value;
                    
                    // SmtpServer and SmtpServerPassword are optional: the empty catch turns a
                    // missing attribute into an empty string, so documents without them still
                    // load.
                    string smtpServer = string.Empty;
                    try
                    {
                        smtpServer = node.Attributes["SmtpServer"].Value;
                    }catch{}

                    string smtpServerPassword = string.Empty;
                    try
                    {
                        smtpServerPassword = node.Attributes["SmtpServerPassword"].Value;
                    }
                    catch { }

                    // Debug is optional as well but is tested for null explicitly; when it is
                    // present, an invalid value still throws and aborts the load.
                    bool debug = false;
                    if (node.Attributes["Debug"] != null)
                    {
                        debug = Convert.ToBoolean(node.Attributes["Debug"].Value);
                    }

                    QlmProvider prov = new QlmProvider(
                               name, licenseKeyPublic, licenseKeyPrivate,
                               licenseKeyPassword, licenseKeyPassword128, licenseKeysEncrypted, debug,
                               adminEmailAddress, adminPhoneNumber, companyUrl,
                               smtpServer, smtpServerPassword);

                    // Names are not checked for duplicates, so a document listing a name twice
                    // gives two entries, which later makes GetDifferences throw.
                    this.m_providers.Add( prov );
                }

                success = true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, 35, "LoadFromXmlDocument failed.");
            }

            return success;
        }

        /// <summary>
        /// Serializes the current list to indented XML text and returns it; on any error it logs
        /// and returns an empty string. Nothing is written to disk here.
        /// </summary>
        public string SaveToXml()
        {
            string content = string.Empty;

            try
            {
                // The target is a StringWriter, whose encoding is UTF-16, so the declaration
                // written by WriteStartDocument names utf-16.
                StringWriter sw = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(sw);

                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();
                // A CommerceProviders root holding one Provider element per entry is exactly the
                // shape LoadFromXmlDocument selects, so this output can be passed back to
                // LoadFromXmlContent.
                xmlWriter.WriteStartElement("CommerceProviders");

                foreach (QlmProvider provider in this.m_providers)
                {
                    xmlWriter.WriteStartElement("Provider");
                    xmlWriter.WriteAttributeString("Name", provider.Name);
                    xmlWriter.WriteAttributeString("LicenseKeyFilePublic", provider.LicenseKeyFilePublic);
                    xmlWriter.WriteAttributeString("LicenseKeyFilePrivate", provider.LicenseKeyFilePrivate);
                    xmlWriter.WriteAttributeString("LicenseKeyPassword", provider.LicenseKeyPassword);
                    xmlWriter.WriteAttributeString("LicenseKeyPassword128", provider.LicenseKeyPassword128);
                    // Booleans are written as "True" or "False", which Convert.ToBoolean parses
                    // back on load; Debug is always written, so it survives a round trip even
                    // though loading treats it as optional.
                    xmlWriter.WriteAttributeString("LicenseKeysEncrypted", provider.LicenseKeysEncrypted.ToString());
                    xmlWriter.WriteAttributeString("Debug", provider.Debug.ToString());
                    xmlWriter.WriteAttributeString("AdminEmailAddress", provider.AdminEmailAddress);
                    xmlWriter.WriteAttributeString("AdminPhoneNumber", provider.AdminPhoneNumber);
                    xmlWriter.WriteAttributeString("CompanyUrl", provider.CompanyUrl);
                    xmlWriter.WriteAttributeString("SmtpServer", provider.SmtpServer);
                    xmlWriter.WriteAttributeString("SmtpServerPassword", provider.SmtpServerPassword);
                    xmlWriter.WriteEndElement();
                }

                // WriteEndDocument closes the still-open root element, and Close flushes the
                // writer into sw before the text is read.
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();

                content = sw.ToString();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, ms_clsid + ".Providers", 45,"SaveToXml");
            }

            return content;
        }

        /// <summary>
        /// Replaces the list with the providers returned by the web service. response is reset
        /// first and then filled by DownloadLicenseProviders; if an exception occurs, a message
        /// naming the URL is appended to it. Returns the result of LoadFromXmlContent, so an empty
        /// or malformed reply gives false.
        /// </summary>
        public bool DownloadFromServer( 
            string webServiceUrl,
            string adminEncryptionKey,
            ref string response)
        {
            bool success = false;

            response = string.Empty;

            try
            {

                // clear any existing providers before downloading
                if (this.m_providers != null)
                {
                    // The list is cleared before the request, so after a failed download the
                    // manager holds no providers rather than the previous ones.
                    this.m_providers.Clear();
                }

                QlmLicense license = new QlmLicense();

                Utils.CreateAdminLicenseInstance(license, adminEncryptionKey);
                
                string responseContent = string.Empty;
                license.DownloadLicenseProviders( webServiceUrl, ref responseContent, ref response );
               
                success = this.LoadFromXmlContent(responseContent);
            }
            catch (Exception ex)
            {
                response += "Failed to download QlmProviders.xml from web service: " + webServiceUrl;
                Logger.LogError(ex,response,50, "DownloadFromServer");
            }

            return success;
        }
       
        /// <summary>
        /// Sends the current list, serialized by SaveToXml, to the web service and decodes the
        /// reply into errorMessage. On an exception the error is logged and success keeps the last
        /// value assigned to it.
        /// </summary>
        public bool UploadToServer(
            string webServiceUrl,
            string adminEncryptionKey,
            out string errorMessage )
        {
            bool success = false;
            errorMessage = string.Empty;

            try
            {
                // If SaveToXml fails it returns an empty string, and that empty text is still
                // sent.
                string reqContent = this.SaveToXml();
                string response = string.Empty;

                QlmLicense license = new QlmLicense();

                Utils.CreateAdminLicenseInstance(license, adminEncryptionKey);

                success = license.UploadLicenseProviders(webServiceUrl, reqContent, ref response);

                ILicenseInfo licInfo = new LicenseInfo();

                bool decodeSuccess = license.DecodeResponseMessage(
                                          response, 
                                          ref licInfo,
                                          ref errorMessage);

                // A reply that decodes turns the result to true even when UploadLicenseProviders
                // returned false, so the result is true if either step reports success.
                if (decodeSuccess)
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to upload providers to server URL: " + webServiceUrl,55,"UploadToServer");
            }

            return success;
        }

        public QlmProvider FindProvider(string providerName)
        {
            // Both names are trimmed and compared with case ignored, and the first match is
            // returned; " shop1 " finds a provider named "Shop1". A null providerName throws
            // NullReferenceException, as does reaching a stored provider whose Name is null.
            providerName = providerName.Trim();
            foreach (QlmProvider provider in m_providers)
            {
                if (string.Compare(providerName, provider.Name.Trim(), true) == 0)
                {
                    return provider;
                }
            }

            return null;
        }

        /// <summary>
        /// Get all providers.
        /// </summary>

        public List<QlmProvider> Providers
        {
            get
            {
                // Returns the live list, not a copy, so callers that add or remove through it
                // change this manager's state directly.
                return m_providers;
            }
        }

        /// <summary>
        /// Add provider
        /// </summary>
        /// <param name="provider"></param>

        public void AddProvider(QlmProvider provider)
        {
            // Appends without checking names, so duplicates are possible; GetDifferences throws if
            // a name appears twice.
            this.m_providers.Add(provider);
        }

        /// <summary>
        /// Get the QlmProvider object matching the given name and return
        /// to caller.  Return null if the provider is not found.
        /// </summary>
        /// <param name="provName"></param>
        public QlmProvider GetProvider( string provName )
        {
            // Follows the rules of FindProvider: both names trimmed, case ignored, and null when
            // there is no match.
            return this.FindProvider(provName);
        }

        /// <summary>
        /// Delete a provider from the list
        /// </summary>
        /// <param name="provider"></param>
        public bool DeleteProvider(QlmProvider provider)
        {
            bool success = false;

            // List.Remove removes only the first element equal to provider under QlmProvider's
            // Equals, and returns false when no element matches.
            success = this.m_providers.Remove(provider);

            return success;
        }

        //load from Db commerce providers tables.
        
        /// <summary>
        /// Initializes the commerce providers with SQL client.
        /// </summary>
        /// <param name="sbLog">The sb log.</param>

        public void InitializeCommerceProviders( bool initializeAllProviders, ref StringBuilder sbLog )
        {
            // This always takes the SqlClient path; the OleDb variant runs only when it is called
            // by name.
            this.InitializeCommerceProvidersWithSqlClient(initializeAllProviders, ref sbLog);
        }

        /// <summary>
        /// Reloads from the database only when the list is empty or initializeAllProviders is true;
        /// otherwise it keeps the list and only logs the count. sbLog must not be null, because it
        /// is written to before anything else.
        /// </summary>
        public void InitializeCommerceProvidersWithSqlClient(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            sbLog.AppendLine("Using SQLClient to initialize commerce providers!");

            if (this.m_providers.Count == 0 || initializeAllProviders)
            {
                try
                {
                    // The clear happens inside the try, so a failed connection leaves the list
                    // empty and the count logged at the end is 0.
                    m_providers.Clear();

                    using (SqlConnection conn = new SqlConnection(this.m_connectionString))
                    {
                        conn.Open();


                        // CommandType keeps its default, so the string is executed as command
                        // text.
                        using (SqlCommand cmd = new SqlCommand("stpCommerceProviderGetAll", conn))
                        {
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                sbLog.AppendLine("Adding new commerce providers to QLM web service application: ");
                                // "Provider Name" is padded to 30 characters so the header reads
                                // as aligned columns.
                                sbLog.AppendLine("Provider Name".PadRight(30, ' ') + "Debug         Password");
                                while (reader.Read())
                                {
                                    // Each row has its own try, so a row whose columns have
                                    // unexpected types is logged as ERROR and skipped, while later
                                    // rows still load.
                                    try
                                    {

                                        // DBNull becomes an empty string for every text column;
                                        // the name, key and password fields are trimmed, while the
                                        // contact and SMTP fields keep their spacing.
                                        string name = reader["Name"] == DBNull.Value ? string.Empty : Convert.ToString(reader["Name"]).Trim();
                                        // The cast requires Debug to come back as a bool; a NULL
                                        // Debug becomes false.
                                        bool debug = reader["Debug"] != DBNull.Value && (bool)reader["Debug"];

                                        string licenseKeyPublic = reader["LicenseKeyPublic"] == DBNull.Value ? string.Empty : Convert.ToString(reader["LicenseKeyPublic"]).Trim();
                                        string licenseKeyPrivate = reader["LicenseKeyPrivate"] == DBNull.Value ? string.Empty : Convert.ToString(reader["LicenseKeyPrivate"]).Trim();
                                        string licenseKeyPassword = reader["Password"] == DBNull.Value ? string.Empty : Convert.ToString(reader["Password"]).Trim();

                                        string adminEmail = reader["AdminEmailAddress"] == DBNull.Value ? string.Empty : Convert.ToString(reader["AdminEmailAddress"]);
                                        string adminPhoneNumber = reader["AdminPhoneNumber"] == DBNull.Value ? string.Empty : Convert.ToString(reader["AdminPhoneNumber"]);
                                        string companyUrl = reader["CompanyUrl"] == DBNull.Value ? string.Empty : Convert.ToString(reader["CompanyUrl"]);
                                        string smtpServer = reader["SmtpServer"] == DBNull.Value ? string.Empty : Convert.ToString(reader["SmtpServer"]);
                                        string smtpServerPassword = reader["SmtpServerPassword"] == DBNull.Value ? string.Empty : Convert.ToString(reader["SmtpServerPassword"]);
                                        string licenseKeyPassword128 = reader["LicenseKeyPassword128"] == DBNull.Value ? string.Empty : Convert.ToString(reader["LicenseKeyPassword128"]).Trim();

                                        // The unboxing cast requires LicenseKeysEncrypted to
                                        // arrive as a byte; only 1 counts as encrypted, so 0, 2 or
                                        // NULL all give false, and any other column type throws
                                        // and the row is skipped.
                                        bool licenseKeyEncrypt = (reader["LicenseKeysEncrypted"] != DBNull.Value && (byte)reader["LicenseKeysEncrypted"] == (byte)1) ? true : false;

                                        // An encrypted 128 password is decrypted here so the
                                        // provider receives plain text, and then the flag is
                                        // cleared to match. If decryption throws, the error and
                                        // the whole log so far are passed to Logger.LogText, the
                                        // flag is still cleared, and the provider keeps the
                                        // undecrypted value.
                                        if (licenseKeyEncrypt)
                                        {
                                            try
                                            {
                                                licenseKeyPassword128 = QlmPassword.Decrypt(licenseKeyPassword128, PasswordType.Portable, PasswordUtils.GetKey64());
                                            }
                                            catch (Exception ex) 
                                            {
                                                sbLog.AppendLine($"Unable to decrypt password for provider: {name}\nException is: {ex}");
                                                Logger.LogText(sbLog);
                                            }
                                            licenseKeyEncrypt = false;
                                        }

                                        QlmProvider provMgr = new QlmProvider(name, licenseKeyPublic, licenseKeyPrivate, licenseKeyPassword, licenseKeyPassword128,
                                                                              licenseKeyEncrypt, debug, adminEmail, adminPhoneNumber, companyUrl,
                                                                              smtpServer, smtpServerPassword);

                                        this.AddProvider(provMgr);
                                    }
                                    catch (Exception ex)
                                    {
                                        sbLog.AppendLine("ERROR: " + ex.ToString());
                                    }// inner try-catch
                                }// while (reader)

                                sbLog.AppendLine("Finished adding providers ");

                            }// using SqlDataReader
                        }// using SqlCommand
                    }// using SqlConnection

                    // save providers to local xml file
                    this.SaveToXml();
                }
                catch (Exception ex)
                {
                    // Failures of the connection, command or reader land here; providers added
                    // before the failure stay in the list.
                    sbLog.AppendLine("ERROR initializing commerce providers: " + ex.ToString());
                }// outter try-catch
            }// if count

            // This count is logged on every call, whether or not a reload happened.
            sbLog.AppendLine("Number of commerce providers found: " + this.m_providers.Count + ".");
        }

        /// <summary>
        /// Initializes the commerce providers.
        /// </summary>
        /// <param name="sbLog">The sb log.</param>

        public void InitializeCommerceProvidersWithOleDb(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            // Unlike the SqlClient path, this one calls Logger.LogText after each step, and each
            // call passes the entire accumulated sbLog rather than only the newest line.
            sbLog.AppendLine("Using OleDb to initialize commerce providers!");
            Logger.LogText(sbLog);

            if (this.m_providers.Count == 0 || initializeAllProviders)
            {
                try
                {
                    CommerceProvidersTableAdapter adapter = new CommerceProvidersTableAdapter();
                    // The adapter's connection string is set before GetData, so the query runs
                    // against the database this manager was constructed with.
                    adapter.Connection.ConnectionString = this.m_connectionString;
                    CommerceProvidersDs.CommerceProvidersDataTable table = adapter.GetData();

                    sbLog.AppendLine("Get commerce provider entries");
                    Logger.LogText(sbLog);

                    if (table != null)
                    {
                        if (table.Rows != null)
                        {
                            sbLog.AppendLine("Creating commerce provider entries");
                            Logger.LogText(sbLog);

                            foreach (CommerceProvidersDs.CommerceProvidersRow row in table.Rows)
                            {
                                string providerName = string.Empty;

                                try
                                {
                                    // Name has no null check: if the typed row accessor throws for
                                    // a NULL Name, the catch below logs it and the row is skipped.
                                    providerName = Convert.ToString(row.Name).Trim();

                                    // When the column is NULL, Debug defaults to true here,
                                    // whereas the SqlClient path defaults it to false; the empty
                                    // catch keeps that default if the accessor throws.
                                    bool debug = true;
                                    try
                                    {
                                        if (!row.IsDebugNull())
                                            debug = row.Debug;
                                    }
                                    catch { }

                                    string licenseKeyPublic = string.Empty;
                                    if (!row.IsLicenseKeyPublicNull())
                                        licenseKeyPublic = Convert.ToString(row.LicenseKeyPublic).Trim();

                                    string licenseKeyPrivate = string.Empty;
                                    if (!row.IsLicenseKeyPrivateNull())
                                        licenseKeyPrivate = Convert.ToString(row.LicenseKeyPrivate).Trim();

                                    string licenseKeyPassword = string.Empty;
                                    if (!row.IsPasswordNull())
                                        licenseKeyPassword = Convert.ToString(row.Password).Trim();

                                    string licenseKeyPassword128 = string.Empty;
                                    if (!row.IsLicenseKeyPassword128_Null())
                                        licenseKeyPassword128 = row.LicenseKeyPassword128_.Trim();

                                    bool licenseKeysEncrypted = false;
                                    if (!row.IsLicenseKeysEncryptedNull())
                                        licenseKeysEncrypted = Convert.ToBoolean(row.LicenseKeysEncrypted);

                                    // Decryption works as in the SqlClient path: the flag ends
                                    // false whether or not decryption succeeded.
                                    if (licenseKeysEncrypted)
                                    {
                                        try
                                        {
                                            licenseKeyPassword128 = QlmPassword.Decrypt(licenseKeyPassword128, PasswordType.Portable, PasswordUtils.GetKey64());
                                        }
                                        catch (Exception ex)
                                        {
                                            sbLog.AppendLine($"Unable to decrypt password for provider: {providerName}\nException is: {ex}");
                                            Logger.LogText(sbLog);
                                        }
                                        licenseKeysEncrypted = false;
                                    }

                                    string adminEmailAddress = string.Empty;
                                    if (!row.IsAdminEmailAddressNull())
                                        adminEmailAddress = row.AdminEmailAddress;

                                    string adminPhoneNumber = string.Empty;
                                    if (!row.IsAdminPhoneNumberNull())
                                        adminPhoneNumber = row.AdminPhoneNumber;

                                    string companyUrl = string.Empty;
                                    if (!row.IsCompanyUrlNull())
                                        companyUrl = row.CompanyUrl;

                                    string smtpServer = string.Empty;
                                    if (!row.IsSmtpServerNull())
                                        smtpServer = row.SmtpServer;

                                    string smtpServerPassword = string.Empty;
                                    if (!row.IsSmtpServerPasswordNull())
                                        smtpServerPassword = row.SmtpServerPassword;

                                    // create new commerce provider
                                    QlmProvider provMgr = new QlmProvider(providerName, licenseKeyPublic, licenseKeyPrivate,
                                                                          licenseKeyPassword, licenseKeyPassword128, licenseKeysEncrypted, debug,
                                                                          adminEmailAddress, adminPhoneNumber, companyUrl,
                                                                          smtpServer, smtpServerPassword);

                                    this.AddProvider(provMgr);
                                }
                                catch (Exception ex)
                                {
                                    // The name captured before the failure identifies the skipped
                                    // row in the log; it is empty if reading Name itself failed.
                                    sbLog.AppendLine($"Could not add provider: {providerName}\nException is: {ex}");
                                    Logger.LogText(sbLog);
                                }// try-catch
                            }//foreach

                            sbLog.AppendLine("Finished adding providers to commerce provider application ");
                            Logger.LogText(sbLog);
                        }// if row
                    }// if table

                    // save providers to local xml file
                    this.SaveToXml();
                }
                catch (Exception ex)
                {
                    // Failures of the adapter or connection are logged here without a prefix;
                    // providers already added stay in the list.
                    sbLog.AppendLine(ex.ToString());
                    Logger.LogText(sbLog);
                }// try-catch

            }// if count

            // AppendFormat adds no line break, unlike the AppendLine calls elsewhere in this file.
            sbLog.AppendFormat("Number of commerce providers found in db: {0}", this.m_providers.Count);
            Logger.LogText(sbLog);
        }


        /// <summary>
        /// Check to see if a provider exists by name.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>

        public bool ContainsProviderByName(string providerName)
        {

            // Uses an exact, case-sensitive ordinal comparison with no trimming, so it answers
            // false for " Shop1" or "shop1" where FindProvider would find "Shop1". A null
            // providerName matches only a provider whose Name is null.
            return this.Providers.Any(p => string.Equals(p.Name, providerName));
        }


        /// <summary>
        /// Compares the list of providers with another list and returns all providers that are
        /// either new or with changes.  This method is useful for uploading changes.
        /// </summary>

        public List<QlmProvider> GetDifferences(QlmProvidersMgr other)
        {
            // The result lists this manager's providers that are changed or missing in other, in
            // their own order, followed by other's providers whose names are absent here. Example:
            // this holds {A, B} and other holds {B', C} with B' unequal to B, giving [A, B, C],
            // where B is this side's copy; a B equal to B' would be left out.
            QlmProvider otherProvider;

            List<QlmProvider> diffProviders = new List<QlmProvider>();

            
            var myProviders = this.Providers.ToDictionary(p => p.Name); // Checks the key violation.
            // Both dictionaries throw ArgumentException on a repeated name and
            // ArgumentNullException on a null Name, so both sides must have unique, non-null
            // names.
            var otherProviders = other.Providers.ToDictionary(p => p.Name);
           
            foreach (QlmProvider myProvider in this.Providers)
            {
                if (otherProviders.TryGetValue(myProvider.Name, out otherProvider))
                {
                    
                    // Equality is whatever QlmProvider.Equals defines; names were matched exactly,
                    // because the dictionary uses the default case-sensitive string comparer.
                    if (myProvider.Equals(otherProvider))
                    {
                        continue;
                    }// if

                    // myProvider is not equals to the other provider. add the diff.
                    QlmProvider.DumpDifferences(myProvider, this.FindDifferences(myProvider, otherProvider));

                    diffProviders.Add(myProvider);
                }// if
                else
                {
                    // A provider with no same-named entry in other is reported as new.
                    diffProviders.Add(myProvider);
                }// if-else
            }// foreach

            // look for providers that are new in the Other list
            foreach (QlmProvider otherProvider1 in other.Providers)
            {
                if (!myProviders.ContainsKey(otherProvider1.Name))
                {
                    diffProviders.Add(otherProvider1);
                }// if
            }// foreach

            return diffProviders;
        }

        /// <summary>
        /// Builds one line for each public property of QlmProvider whose values differ, in the form
        /// "Property: b &lt;&gt; a", so b's value is printed first. For example, a.Debug true and
        /// b.Debug false gives "Debug: False &lt;&gt; True".
        /// </summary>
        private string FindDifferences(QlmProvider a, QlmProvider b)
        {
            PropertyInfo[] properties = typeof(QlmProvider).GetProperties();
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < properties.Length; i++)
            {
                var val1 = properties[i].GetValue(a, null);
                var val2 = properties[i].GetValue(b, null);
                if (val1 == null && val2 == null)
                {
                    continue;
                }
                // The null test comes before Equals because calling Equals on a null val1 would
                // throw; a non-null val1 against a null val2 is reported through Equals.
                if (val1 == null || !val1.Equals(val2))
                {
                    sb.AppendFormat("{0}: {1} <> {2}\n", properties[i].Name, val2, val1);
                }
            }// for

            return sb.ToString();
        }
    }// class

}// namespace
