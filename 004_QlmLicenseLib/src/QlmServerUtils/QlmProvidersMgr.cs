/*
 * Keeps an in-memory list of commerce provider settings (QlmProvider objects) and moves it between
 * XML, a license web service and a database table. XML loading and both database initializers
 * clear the list before refilling it. The database initializers also register this instance as
 * QlmClassFactory.ProvidersMgr. SaveToXml and UploadToServer serialize the current list, and
 * DownloadFromServer replaces it with the server's XML. GetDifferences compares two managers by
 * provider name and records per-property differences on the providers themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using QlmLicenseLib;
using IsUtils;
using ZallaTra;
using IsWebCompLib;


namespace QlmServerUtils
{
    public class QlmProvidersMgr
    {
        #region Constants
        private const string THIS = "QlmProvidersMgr";
        #endregion


        #region Members
        /// <summary>
        /// Read only by the two database initializers. The parameterless constructor leaves it
        /// empty, so those initializers need the other constructor.
        /// </summary>
        string _connectionString = string.Empty;
        /// <summary>
        /// Shared by every load, initialize and edit method; readonly, so the same list instance
        /// lives as long as the manager and is refilled in place.
        /// </summary>
        readonly List<QlmProvider> _providers = new List<QlmProvider>();
        #endregion


        #region Constructors
        public QlmProvidersMgr()
        {
        }


        public QlmProvidersMgr(string connectionString)
        {
            _connectionString = connectionString;
        }
        #endregion

        #region Methods

        /// <summary>
        /// An empty string returns false without touching the current list. A null string throws on
        /// Length, which the catch logs, so the result is also false.
        /// </summary>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool bResult = false;

            try
            {
                if (!(xmlContent.Length > 0))
                    return false;

                var doc = new XmlDocument();
                // With no resolver, external references in the XML are not fetched while parsing.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                bResult = LoadFromXmlDocument(doc);
            }
            catch (System.Exception e)
            { IsApp.WriteException(e, 25, ik.a(40037)); }

            return bResult;
        }

        public bool LoadFromXml(string filename)
        {
            bool bResult = false;
            if (!File.Exists(filename))
                return false;

            try
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filename);
                bResult = LoadFromXmlDocument(doc);
            }
            catch (System.Exception e)
            { IsApp.WriteException(e, 30, ik.a(40250)); }

            return bResult;
        }


        /// <summary>
        /// Clears the list before reading, so a failure partway leaves only the providers read so
        /// far. Every selected node must carry the required attributes; one missing attribute
        /// throws NullReferenceException, which the outer catch logs, and the method returns false.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool bResult = false;
            
            try
            {
                _providers.Clear();

                string providerName;
                string providerClass;
                string providerDll;
                string user;
                string pwd;
                bool pwdEncrypted;
                bool enabled;
                string url;
                string apiKey;
                string sharedKey;
                string qlmActivationKey;
                string qlmComputerKey;

                // Attribute values are taken as-is, untrimmed; the two password-flag and enabled
                // values go through Convert.ToBoolean, so text other than a boolean literal throws
                // and aborts the whole load.
                foreach (XmlNode node in doc.SelectNodes(ik.a(40342)))
                {
                    providerName = node.Attributes[ik.a(39447)].Value;
                    providerClass = node.Attributes[ik.a(39425)].Value;
                    providerDll = node.Attributes[ik.a(39451)].Value;
                    user = node.Attributes[ik.a(39465)].Value;
                    pwd = node.Attributes[ik.a(39440)].Value;
                    pwdEncrypted = Convert.ToBoolean(node.Attributes[ik.a(39458)].Value);
                    url = node.Attributes[ik.a(39434)].Value;
                    apiKey = node.Attributes[ik.a(39430)].Value;
                    sharedKey = node.Attributes[ik.a(40409)].Value;
                    qlmActivationKey = string.Empty;
                    // The activation key and computer key are optional: a missing attribute throws
                    // inside these small try blocks and the value stays empty.
                    try
                    {
                        qlmActivationKey = node.Attributes[ik.a(39499)].Value;
                    }
                    catch { }
                    qlmComputerKey = string.Empty;
                    try
                    {
                        qlmComputerKey = node.Attributes[ik.a(39508)].Value;
                    }
                    catch { }
                    // A missing enabled attribute means disabled here, unlike the OleDb
                    // initializer, which defaults to enabled.
                    enabled = false;
                    if (node.Attributes[ik.a(39587)] != null)
                        enabled = Convert.ToBoolean(node.Attributes[ik.a(39587)].Value);

                    var provider = new QlmProvider(providerName, providerClass, providerDll, user, pwd, pwdEncrypted, enabled, 
                        url, apiKey, sharedKey, qlmActivationKey, qlmComputerKey);
                    _providers.Add(provider);
                }

                bResult = true;
            }
            catch (System.Exception e) 
            { IsApp.WriteException(e, 35, ik.a(39611)); }

            return bResult;
        }


        /// <summary>
        /// Writes one element per provider with all twelve settings as attributes, booleans as
        /// "True"/"False" through ToString. Any exception is logged and an empty string is
        /// returned, so callers cannot tell an error from output they did not expect by checking
        /// for an exception.
        /// </summary>
        public string SaveToXml()
        {
            string strXml = string.Empty;
            try
            {
                var sw = new StringWriter();
                XmlTextWriter writer = null;

                var encoding = new UTF8Encoding(false);
                writer = new XmlTextWriter(sw);
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction(ik.a(39739), ik.a(34280));
                writer.WriteStartElement(ik.a(34744));

                foreach (var prov in _providers)
                {
                    writer.WriteStartElement(ik.a(96695));
                    writer.WriteAttributeString(ik.a(33415), prov.ProviderName);
                    writer.WriteAttributeString(ik.a(33435), prov.ProviderClass);
                    writer.WriteAttributeString(ik.a(96891), prov.ProviderDll);
                    writer.WriteAttributeString(ik.a(33468), prov.User);
                    writer.WriteAttributeString(ik.a(36605), prov.Password);
                    writer.WriteAttributeString(ik.a(90448), prov.PwdEncrypted.ToString());
                    writer.WriteAttributeString(ik.a(96885), prov.Enabled.ToString());
                    writer.WriteAttributeString(ik.a(96877), prov.Url);
                    writer.WriteAttributeString(ik.a(33465), prov.ApiKey);
                    writer.WriteAttributeString(ik.a(35561), prov.SharedKey);
                    writer.WriteAttributeString(ik.a(96897), prov.QlmActivationKey);
                    writer.WriteAttributeString(ik.a(32810), prov.QlmComputerKey);
                    writer.WriteEndElement();
                }
                // WriteFullEndElement closes the root with an explicit end tag even when the list
                // is empty.
                writer.WriteFullEndElement();
                writer.Close();

                // Read only after Close so that all buffered output has reached the StringWriter.
                strXml = sw.ToString();
                
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, string.Format(ik.a(90957)), 45, ik.a(94013));
            }
            return strXml;
        }


        /// <summary>
        /// Empties the list first, then asks the service for the provider XML and loads it. If the
        /// service returns nothing, LoadFromXmlContent returns false and the list stays empty. The
        /// ref response receives the service's raw reply; on an exception a message naming the URL
        /// is appended to it before logging.
        /// </summary>
        public bool DownloadFromServer(string webServiceUrl, string adminEncryptionKey, ref string response)
        {
            bool bResult = false;
            response = string.Empty;
            try
            {
                if (_providers != null)
                    _providers.Clear();

                // A throwaway QlmLicense only carries the admin key for the call; no license state
                // is kept between calls.
                var qlmLic = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false) { AdminEncryptionKey = adminEncryptionKey };

                string outMessage = string.Empty;
                qlmLic.DownloadECommerceProviders(webServiceUrl, ref outMessage, out response);
                bResult = LoadFromXmlContent(outMessage);
            }
            catch (Exception e)
            {
                response += string.Format(ik.a(94120), webServiceUrl);
                IsApp.WriteException(e, response, 50, ik.a(86299));
            }
            return bResult;
        }

        /// <summary>
        /// Serializes the current list with SaveToXml and posts it.
        /// </summary>
        public bool UploadToServer(string webServiceUrl, string adminEncryptionKey, out string errorMessage)
        {
            bool bResult = false;
            errorMessage = string.Empty;
            try
            {
                var inMessage = SaveToXml();
                string outMessage = string.Empty;
                var qlmLic = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false) { AdminEncryptionKey = adminEncryptionKey };
                // The result first comes from the upload call, then is forced to true if
                // ParseResults accepts the reply. ParseResults may also fill errorMessage, so a
                // false result can come with a server message.
                bResult = qlmLic.UploadECommerceProviders(webServiceUrl, inMessage, out outMessage);
                ILicenseInfo licInfo = new LicenseInfo();
                if (qlmLic.ParseResults(outMessage, ref licInfo, ref errorMessage))
                    bResult = true;
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, string.Format(ik.a(86625), webServiceUrl), 55, ik.a(86732));
            }
            return bResult;
        }


        /// <summary>
        /// Both sides are trimmed and compared ignoring case, and the first match wins. For
        /// example, " shop " finds a provider named "Shop". A null name throws on Trim.
        /// </summary>
        public QlmProvider FindProvider(string providerName)
        {
            providerName = providerName.Trim();
            foreach (var prov in _providers)
            {
                if (string.Compare(providerName, prov.ProviderName.Trim(), true) == 0)
                    return prov;
            }
            return null;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove through it change this
        /// manager directly.
        /// </summary>
        public List<QlmProvider> Providers
        {
            get { return _providers; }
        }

        /// <summary>
        /// No duplicate check: adding a second provider with the same name is allowed, though
        /// GetDifferences later throws on such duplicates.
        /// </summary>
        public void AddProvider(QlmProvider provider)
        {
            _providers.Add(provider);
        }

        public QlmProvider GetProvider(string provName)
        {
            return FindProvider(provName);
        }

        /// <summary>
        /// Unlike FindProvider, this compares exactly, with case and spacing significant. So " shop
        /// " is not found here even when FindProvider would return "Shop".
        /// </summary>
        public bool ContainsProviderByName(string providerName)
        {
            return Providers.Any(x => x.ProviderName == providerName);
        }

        /// <summary>
        /// Removes by object equality as defined by QlmProvider, and only the first match. Returns
        /// false when nothing was removed.
        /// </summary>
        public bool DeleteProvider(QlmProvider provider)
        {
            return _providers.Remove(provider);
        }
        #endregion

        #region Commerce Providers
        /// <summary>
        /// The public entry point always uses the OleDb path; the SqlClient variant must be called
        /// explicitly.
        /// </summary>
        public void InitializeCommerceProviders(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            InitializeCommerceProvidersWithOleDb(initializeAllProviders, ref sbLog);
        }


        /// <summary>
        /// Reloads only when the list is empty or a full reload is forced; otherwise it just logs
        /// the current count. Each log line goes into the caller's StringBuilder, and no exception
        /// escapes.
        /// </summary>
        public void InitializeCommerceProvidersWithSqlClient(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            sbLog.AppendLine(ik.a(86806));
            if (Providers.Count == 0 || initializeAllProviders)
            {
                try
                {
                    // The list is cleared before the connection opens, so a connection failure
                    // leaves the manager with no providers and without registering it globally.
                    _providers.Clear();

                    // The stored connection string is passed through
                    // ZallaTraFactory.StripProviderFromConnectionString before SqlConnection sees
                    // it, so the same string can serve the OleDb path.
                    using (var connection = new SqlConnection(ZallaTraFactory.StripProviderFromConnectionString(_connectionString)))
                    {
                        connection.Open();
                        using (var cmd = new SqlCommand(ik.a(86894), connection))
                        {
                            using (var reader = cmd.ExecuteReader())
                            {
                                sbLog.AppendLine(ik.a(89202));
                                sbLog.AppendLine(ik.a(89262));
                                while (reader.Read())
                                {
                                    // Per-row try: a row that fails to convert is logged and
                                    // skipped while the remaining rows still load.
                                    try
                                    {
                                        // DBNull becomes an empty string. Name, class, dll, user
                                        // and password are trimmed; url and key columns are kept
                                        // exactly as stored.
                                        string providerName = (reader[ik.a(89423)] == DBNull.Value ? string.Empty : reader[ik.a(89423)].ToString()).Trim();
                                        bool enabled = reader[ik.a(89416)] != DBNull.Value && Convert.ToBoolean(reader[ik.a(89416)]);
                                        string providerClass = (reader[ik.a(89547)] == DBNull.Value ? string.Empty : reader[ik.a(89547)].ToString()).Trim();
                                        string providerDll = (reader[ik.a(89541)] == DBNull.Value ? string.Empty : reader[ik.a(89541)].ToString()).Trim();
                                        string user = (reader[ik.a(89556)] == DBNull.Value ? string.Empty : reader[ik.a(89556)].ToString()).Trim();
                                        string url = reader[ik.a(89610)] == DBNull.Value ? string.Empty : reader[ik.a(89610)].ToString();
                                        string apiKey = reader[ik.a(89606)] == DBNull.Value ? string.Empty : reader[ik.a(89606)].ToString();
                                        string sharedKey = reader[ik.a(89601)] == DBNull.Value ? string.Empty : reader[ik.a(89601)].ToString();
                                        string qlmActivationKey = reader[ik.a(78582)] == DBNull.Value ? string.Empty : reader[ik.a(78582)].ToString();
                                        string qlmComputerKey = reader[ik.a(81404)] == DBNull.Value ? string.Empty : reader[ik.a(81404)].ToString();
                                        string pwd = (reader[ik.a(75267)] == DBNull.Value ? string.Empty : reader[ik.a(75267)].ToString()).Trim();
                                        // Here the password flag column is read as an integer
                                        // equal to 1. The OleDb path instead passes it through
                                        // Convert.ToBoolean.
                                        bool encryptPassword = reader[ik.a(75285)] != DBNull.Value && Convert.ToInt32(reader[ik.a(75285)]) == 1;

                                        // When flagged, the stored password is passed through
                                        // IsLangResource.SetResource with a QlmLanguageEncoding
                                        // key and Unicode encoding. The flag is then cleared, so
                                        // the provider is built with the converted value and
                                        // PwdEncrypted false. A conversion error is logged and the
                                        // row is still added.
                                        if (encryptPassword)
                                        {
                                            try
                                            {
                                                pwd = QlmLicenseLib.IsLangResource.SetResource(pwd, QlmLicenseLib.QlmLanguageEncoding.b(QlmLicenseLib.QlmLanguageEncoding.a()), Encoding.Unicode);
                                            }
                                            catch (System.Exception ce)
                                            {
                                                sbLog.Append(ik.a(75383) + providerName + ik.a(75462) + ce.Message);
                                                sbLog.AppendLine();
                                            }
                                            encryptPassword = false;
                                        }

                                        var prov = new QlmProvider(providerName, providerClass, providerDll, user, pwd, encryptPassword, enabled,
                                            url, apiKey, sharedKey, qlmActivationKey, qlmComputerKey);
                                        AddProvider(prov);
                                    }
                                    catch (Exception e)
                                    {
                                        sbLog.AppendLine(ik.a(73899) + e.Message);
                                    }
                                }
                                sbLog.AppendLine(ik.a(73927));
                            }
                        }
                    }
                    // set it as the global provider manager
                    QlmClassFactory.ProvidersMgr = this;
                }
                catch (Exception e)
                {
                    sbLog.AppendLine(ik.a(73959) + e.Message);
                }
            }
            // Logged on every call, including when the reload was skipped or failed.
            sbLog.AppendLine(ik.a(73983) + Providers.Count.ToString() + ik.a(73987));
        }


        /// <summary>
        /// Same contract as the SqlClient variant, but it reads through a typed table adapter whose
        /// connection takes the stored string unchanged.
        /// </summary>
        public void InitializeCommerceProvidersWithOleDb(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            sbLog.Append(ik.a(74614));
            sbLog.AppendLine();

            // Holds the current row's name for error messages. If reading Name itself throws, the
            // message shows the previous row's name, or empty for the first row.
            string s = string.Empty;
            if (Providers.Count == 0 || initializeAllProviders)
            {
                try
                {
                    var adapter = new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    adapter.Connection.ConnectionString = _connectionString;
                    CalneLio.CommerceProvidersDs.CommerceProvidersDataTable dt = adapter.GetAllProviders();
                    sbLog.Append(ik.a(74643));
                    sbLog.AppendLine();
                    // A null table or row collection skips loading silently, yet the manager is
                    // still registered globally below.
                    if (dt != null && dt.Rows != null)
                    {
                        sbLog.Append(ik.a(76867));
                        sbLog.AppendLine();
                        foreach (CalneLio.CommerceProvidersDs.CommerceProvidersRow r in dt.Rows)
                        {
                            try
                            {
                                s = r.Name.Trim();

                                // A null Enabled column, or an error reading it, means enabled,
                                // unlike the XML loader's default of false.
                                bool enabled = true;
                                try
                                {
                                    if (!r.IsEnabledNull())
                                        enabled = r.Enabled;
                                }
                                catch { }
                                string providerClass = string.Empty;
                                if (!r.IsClassNull())
                                    providerClass = r.Class.Trim();
                                string providerDll = string.Empty;
                                if (!r.IsDllNull())
                                    providerDll = r.Dll.Trim();
                                string user = string.Empty;
                                if (!r.IsUserNull())
                                    user = r.User.Trim();
                                string pwd = string.Empty;
                                if (!r.IsPwdNull())
                                    pwd = r.Pwd.Trim();
                                bool pwdEncrypted = false;
                                if (!r.IsPwdEncryptedNull())
                                    pwdEncrypted = Convert.ToBoolean(r.PwdEncrypted);
                                // Same password conversion as the SqlClient path: the flag is
                                // cleared after the attempt whether or not SetResource succeeded.
                                if (pwdEncrypted)
                                {
                                    try
                                    {
                                        pwd = QlmLicenseLib.IsLangResource.SetResource(pwd, QlmLicenseLib.QlmLanguageEncoding.b(QlmLicenseLib.QlmLanguageEncoding.a()), Encoding.Unicode);
                                    }
                                    catch (System.Exception ce)
                                    {
                                        sbLog.Append(ik.a(69877) + s + ik.a(69933) + ce.Message);
                                        sbLog.AppendLine();
                                    }
                                    pwdEncrypted = false;
                                }
                                string url = string.Empty;
                                if (!r.IsUrlNull())
                                    url = r.Url;
                                string apiKey = string.Empty;
                                if (!r.IsApiKeyNull())
                                    apiKey = r.ApiKey;
                                string sharedKey = string.Empty;
                                if (!r.IsSharedKeyNull())
                                    sharedKey = r.SharedKey;
                                string qlmActivationKey = string.Empty;
                                if (!r.IsQlmActivationKeyNull())
                                    qlmActivationKey = r.QlmActivationKey;
                                string qlmComputerKey = string.Empty;
                                if (!r.IsQlmComputerKeyNull())
                                    qlmComputerKey = r.QlmComputerKey;
                                var prov = new QlmProvider(s, providerClass, providerDll, user, pwd, pwdEncrypted, enabled,
                                    url, apiKey, sharedKey, qlmActivationKey, qlmComputerKey);
                                AddProvider(prov);
                            }
                            catch (Exception e)
                            {
                                sbLog.Append(ik.a(69923) + s + ik.a(69933) + e.Message);
                                sbLog.AppendLine();
                            }
                        }
                        sbLog.Append(ik.a(73295));
                        sbLog.AppendLine();
                    }
                    // set it as the global provider manager
                    QlmClassFactory.ProvidersMgr = this;
                }
                catch (Exception e)
                {
                    sbLog.Append(e.Message);
                    sbLog.AppendLine();
                }
            }
            // The count is logged even when loading was skipped or hit an exception.
            sbLog.AppendFormat(ik.a(73421), Providers.Count);
            sbLog.AppendLine();
        }


        /// <summary>
        /// Matches providers by exact ProviderName. ToDictionary throws ArgumentException if either
        /// manager holds two providers with the same name. Traced example: this has A, B and the
        /// other has B', C with B not equal to B'; the result is A, then B with Diff set, then C.
        /// Providers only in this manager come without a Diff, and those only in the other come
        /// from the other manager.
        /// </summary>
        public List<QlmProvider> GetDifferences(QlmProvidersMgr other)
        {
            var diff = new List<QlmProvider>();

            var dict1 = Providers.ToDictionary(x => x.ProviderName);
            var dict2 = other.Providers.ToDictionary(x => x.ProviderName);

            foreach (var p in Providers)
            {
                if (dict2.TryGetValue(p.ProviderName, out var pother))
                {
                    // Equality is whatever QlmProvider.Equals decides; equal pairs are left out
                    // entirely.
                    if (p.Equals(pother))
                        continue;

                    diff.Add(p); 
                    // Stores the text on this manager's provider object, so the comparison mutates
                    // the caller's data.
                    p.Diff = GetDifferences(p, pother);
                }
                else
                {
                    diff.Add(p);
                }
            }

            foreach (var p in other.Providers)
            {
                if (!dict1.ContainsKey(p.ProviderName))
                {
                    diff.Add(p);
                }
            }

            return diff;
        }

        /// <summary>
        /// Walks every public property of QlmProvider by reflection and writes one line per
        /// differing property. Each line gives the name, then b's value, then a's value, so the
        /// other manager's value comes first. Two nulls count as equal; a non-null a against a null
        /// b counts as different because Equals(null) is false.
        /// </summary>
        string GetDifferences(QlmProvider a, QlmProvider b)
        {
            var sb = new StringBuilder();
            foreach (var prop in typeof(QlmProvider).GetProperties())
            {
                var aval = prop.GetValue(a);
                var bval = prop.GetValue(b);

                if (aval == null && bval != null || aval != null && !aval.Equals(bval))
                {
                    sb.AppendLine($"{prop.Name}{ik.a(72200)}{bval}{ik.a(72250)}{aval}");
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
