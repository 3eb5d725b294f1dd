/*
 * Keeps an in-memory, lock-guarded list of web service profiles and moves it to and from an XML
 * file under IsApp.UserDir. Load parses each WebServiceProfile element into a fresh list, fills in
 * defaults, and resolves relative or missing file and folder paths through the Fix methods. It
 * then swaps that list in under the lock and writes the default file back if it changed anything.
 * Save snapshots the list under the lock and rewrites the whole default file, storing paths under
 * the vendor application-data folder with an %APPDATA% prefix that Load expands again. Add, Remove
 * and Find edit or search the same list by case-insensitive name, and a static event lets other
 * code announce that a profile changed.
 */
using System;


using System.IO;

using System.Xml;

using System.Collections;


using System.Text;



using QlmLicenseLib;



using IsUtils;

namespace QlmServerUtils
{
    public class WebServiceProfileMgr
    {
        /// <summary>
        /// Passed as the source name on every event-log entry this class writes, so log lines can
        /// be traced back here.
        /// </summary>
        private const string m_className = "WebServiceProfileMgr";
        /// <summary>
        /// Holds WebServiceProfile objects only; every read and write of this field goes through
        /// _lock. Load replaces the whole list rather than editing it, so callers holding an older
        /// snapshot keep a consistent set.
        /// </summary>
        private System.Collections.ArrayList m_wsProfiles = new System.Collections.ArrayList();
        /// <summary>
        /// Guards m_wsProfiles for Add, Remove, Find, the WebServiceProfiles copy, the swap in Load
        /// and the snapshot in Save; file I/O is done outside it.
        /// </summary>
        private readonly object _lock = new object();

        #region Events
        public delegate void WebServiceProfileUpdatedEventHandler(WebServiceProfile profile);
        /// <summary>
        /// Static backing field, so subscribers are shared by every WebServiceProfileMgr instance
        /// rather than tied to one.
        /// </summary>
        private static WebServiceProfileUpdatedEventHandler _OnWebServiceProfileUpdated;
        public static event WebServiceProfileUpdatedEventHandler OnWebServiceProfileUpdated
        {
            // Lock-free subscribe: reads the current delegate, builds the combined one, and
            // retries if another thread replaced the field between the read and the
            // CompareExchange, so no concurrent add or remove is lost.
            add { WebServiceProfileUpdatedEventHandler newEventHandler, oldEventHandler; do { oldEventHandler = _OnWebServiceProfileUpdated; newEventHandler = (WebServiceProfileUpdatedEventHandler)System.Delegate.Combine(oldEventHandler, value); } while (System.Threading.Interlocked.CompareExchange(ref _OnWebServiceProfileUpdated, newEventHandler, oldEventHandler) != oldEventHandler); }
            // Same retry loop as add, but with Delegate.Remove; removing a handler that was never
            // added leaves the delegate unchanged.
            remove { WebServiceProfileUpdatedEventHandler newEventHandler, oldEventHandler; do { oldEventHandler = _OnWebServiceProfileUpdated; newEventHandler = (WebServiceProfileUpdatedEventHandler)System.Delegate.Remove(oldEventHandler, value); } while (System.Threading.Interlocked.CompareExchange(ref _OnWebServiceProfileUpdated, newEventHandler, oldEventHandler) != oldEventHandler); }
        }

        /// <summary>
        /// Returns a new ArrayList built under the lock, so callers can enumerate it while other
        /// threads add or remove. The copy holds the same profile objects, so changing a profile
        /// through it changes the managed one.
        /// </summary>
        public System.Collections.ArrayList WebServiceProfiles
        {
            get
            {
                lock (_lock)
                {
                    return new System.Collections.ArrayList(m_wsProfiles);
                }
            }
        }

        /// <summary>
        /// Static raiser: any code can call it to run all subscribed handlers synchronously on the
        /// calling thread; with no subscribers it does nothing.
        /// </summary>
        public static void WebServiceProfileUpdated(WebServiceProfile profile)
        {
            if (_OnWebServiceProfileUpdated != null)
                _OnWebServiceProfileUpdated(profile);
        }
        #endregion

        /// <summary>
        /// Appends without checking names, so two profiles with the same name can coexist; Find
        /// then returns the earlier one and Remove drops the later one. A later Load discards
        /// anything added here.
        /// </summary>
        public void Add(WebServiceProfile wsp)
        {
            lock (_lock)
            {
                m_wsProfiles.Add(wsp);
            }
        }

        /// <summary>
        /// Null or empty names are ignored. Only the argument is trimmed, not the stored names, so
        /// a stored name with surrounding spaces never matches.
        /// </summary>
        public void Remove(string profileName)
        {
            if (string.IsNullOrEmpty(profileName))
                return;

            profileName = profileName.Trim();

            lock (_lock)
            {
                // Scans from the end and returns after the first hit, so with duplicate names
                // exactly one entry, the last one, is removed per call.
                for (int pos = m_wsProfiles.Count - 1; pos >= 0; pos--)
                {
                    if (string.Compare(((WebServiceProfile)m_wsProfiles[pos]).Name, profileName, true) == 0)
                    {
                        m_wsProfiles.RemoveAt(pos);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a profile by name, ignoring case and surrounding spaces in the argument;
        /// returns null for a null or empty name, for no match, or if the search throws.
        /// </summary>
        public WebServiceProfile Find(string profileName)
        {
            WebServiceProfile profile = null;

            try
            {
                if (!string.IsNullOrEmpty(profileName))
                {
                    profileName = profileName.Trim();
                    lock (_lock)
                    {
                        // Walks from the front and stops at the first match, the opposite end from
                        // Remove, so with duplicates Find and Remove reach different entries.
                        foreach (WebServiceProfile wsp in m_wsProfiles)
                        {
                            if (string.Compare(wsp.Name, profileName, true) == 0)
                            {
                                profile = wsp;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller only sees null, the same result as
                // "not found".
                IsApp.m_evtLog.WriteException(ex, string.Format("Error while finding web service profile '{0}'", profileName), 15, m_className);
            }

            return profile;
        }

        /// <summary>
        /// Returns true only when it has rebased EmailTemplatesFolder under IsApp.UserDir and
        /// created that folder; false when the current folder and its parent both exist, or when
        /// anything throws.
        /// </summary>
        public bool FixEmailTemplatesPath(WebServiceProfile wsp)
        {
            bool pathFixed = false;
            try
            {
                if (!string.IsNullOrEmpty(wsp.EmailTemplatesFolder))
                {
                    // The parent is checked too, but any folder that exists also has an existing
                    // parent, so in practice this asks whether the configured folder itself
                    // exists.
                    if (Directory.Exists(Path.GetDirectoryName(wsp.EmailTemplatesFolder)) && Directory.Exists(wsp.EmailTemplatesFolder))
                    {
                        return false;
                    }
                }

                // Keeps only the last path segment. Example: profile "Sales" with
                // "D:\Old\Templates" gives "Templates", which is replaced by
                // "WebSiteSalesTemplates" so each profile gets its own folder instead of sharing a
                // generic one; "D:\Old\MyMail" stays "MyMail".
                string templatesFolderName = Path.GetFileName(wsp.EmailTemplatesFolder);
                if (string.IsNullOrEmpty(templatesFolderName) || string.Compare(templatesFolderName, "Templates", true) == 0)
                    templatesFolderName = string.Format("WebSite{0}Templates", wsp.Name);

                wsp.EmailTemplatesFolder = Path.Combine(IsApp.UserDir, templatesFolderName);
                // CreateDirectory does nothing if the folder already exists, so repeated repairs
                // do not fail.
                Directory.CreateDirectory(wsp.EmailTemplatesFolder);
                pathFixed = true;
            }
            catch (System.Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, string.Format("FixEmailTemplatesPath({0}) failed!\r\n{1}", wsp.Name, ex.Message), 35, m_className);
            }
            return pathFixed;
        }

        /// <summary>
        /// Only repairs when the path is empty or its parent folder is missing; a missing file
        /// inside an existing folder leaves the path as is and returns false. Example:
        /// "E:\Gone\Products.xml" becomes UserDir\Products.xml.
        /// </summary>
        public bool FixProductsFilePath(WebServiceProfile wsp)
        {
            bool pathFixed = false;
            try
            {
                // The empty check comes first because GetDirectoryName is not called with an empty
                // path here.
                if (string.IsNullOrEmpty(wsp.ProductsFile) || !Directory.Exists(Path.GetDirectoryName(wsp.ProductsFile)))
                {
                    // With an empty ProductsFile, GetFileName yields an empty name, so the path
                    // becomes IsApp.UserDir itself; Load never reaches this case because it first
                    // defaults the value to "Products.xml".
                    wsp.ProductsFile = Path.Combine(IsApp.UserDir, Path.GetFileName(wsp.ProductsFile));
                    pathFixed = true;
                }
            }
            catch (System.Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, string.Format("FixProductsFilePath({0}) failed.\r\n{1}", wsp.Name, ex.Message), 36, m_className);
            }
            return pathFixed;
        }

        /// <summary>
        /// Same rule as FixProductsFilePath, but an empty file name falls back to "Queries" plus
        /// the profile name, with no extension. Example: profile "Sales" with an empty path gives
        /// UserDir\QueriesSales.
        /// </summary>
        public bool FixQueriesFilePath(WebServiceProfile wsp)
        {
            bool pathFixed = false;
            try
            {
                if (string.IsNullOrEmpty(wsp.QueriesFile) || !Directory.Exists(Path.GetDirectoryName(wsp.QueriesFile)))
                {
                    string queriesFolderName = Path.GetFileName(wsp.QueriesFile);
                    if (string.IsNullOrEmpty(queriesFolderName))
                        queriesFolderName = string.Format("Queries{0}", wsp.Name);
                    wsp.QueriesFile = Path.Combine(IsApp.UserDir, queriesFolderName);
                    pathFixed = true;
                }
            }
            catch (System.Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, string.Format("FixQueriesFilePath({0}) failed.\r\n{1}", wsp.Name, ex.Message), 37, m_className);
            }
            return pathFixed;
        }

        /// <summary>
        /// Loads the default WebService.xml from IsApp.UserDir and allows email template folders to
        /// be created; only a load of this same file can trigger the automatic Save.
        /// </summary>
        public bool Load()
        {
            string filename = Path.Combine(IsApp.UserDir, "WebService.xml");
            return Load(filename, true);
        }

        /// <summary>
        /// Returns true once the file parsed and the list was swapped in, even if some individual
        /// profiles failed and were skipped. A missing file or a document-level error returns false
        /// and leaves the current list untouched.
        /// </summary>
        public bool Load(string filename, bool createEmailTemplateFolder)
        {
            bool success = false;

            IsApp.m_evtLog.WriteInformation(string.Format("Loading Web Service Profiles from file:{0}", filename), 25, m_className);

            if (!File.Exists(filename))
            {
                IsApp.m_evtLog.WriteError(string.Format("Cannot locate web service profile file:{0}", filename), 30, m_className);
                return success;
            }

            try
            {
                ArrayList webServiceProfiles = new ArrayList();

                string profilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                profilesFolder = Path.Combine(profilesFolder, "daltaTec/Web Service Profiles");

                // Set whenever a profile was given a new Guid or a repaired path, so the corrected
                // values get written back after the swap.
                bool saveFile = false;

                XmlDocument doc = new XmlDocument();
                // With no resolver the parser does not fetch external DTDs or entities the
                // document refers to.
                doc.XmlResolver = null;
                using (FileStream profilesStream = File.OpenRead(filename))
                    doc.Load(profilesStream);
                // Only WebServiceProfile children of an ExamWebServices root are read; any other
                // layout yields an empty list, which still replaces the current one.
                foreach (XmlNode node in doc.SelectNodes(@"ExamWebServices/WebServiceProfile"))
                {
                    // Per-profile try: a profile that throws while being read is logged and left
                    // out, and the remaining profiles still load.
                    try
                    {
                        WebServiceProfile wsp = new WebServiceProfile();

                        wsp.Name = IsXmlUtils.GetNodeInnerText(node, "Name");
                        wsp.Guid = IsXmlUtils.GetNodeInnerText(node, "Guid");
                        // A missing Guid gets a fresh one and marks the file for saving, so the
                        // profile keeps the same Guid across later loads.
                        if (string.IsNullOrEmpty(wsp.Guid))
                        {
                            wsp.Guid = Guid.NewGuid().ToString();
                            saveFile = true;
                        }
                        wsp.Url = IsXmlUtils.GetNodeInnerText(node, "Url");
                        wsp.DisasterRecoveryUrl = IsXmlUtils.GetNodeInnerText(node, "DisasterRecoveryUrl");
                        string primarySiteInUse = IsXmlUtils.GetNodeInnerText(node, "UsePrimarySite");
                        if (!string.IsNullOrEmpty(primarySiteInUse))
                        {
                            // Unparseable booleans such as "yes" are ignored, leaving the
                            // WebServiceProfile default; Convert.ToBoolean accepts "true"/"false"
                            // in any case.
                            try { wsp.UsePrimarySite = Convert.ToBoolean(primarySiteInUse); }
                            catch { }
                        }

                        wsp.DbEngine = IsXmlUtils.GetNodeInnerText(node, "DbEngine");
                        wsp.CommunicationEncryptionKey = IsXmlUtils.GetNodeInnerText(node, "CommunicationEncryptionKey");
                        string AdminEncryptionKey = IsXmlUtils.GetNodeInnerText(node, "AdminEncryptionKey");
                        // Files without AdminEncryptionKey fall back to the communication key, and
                        // Save then writes that value out explicitly.
                        if (string.IsNullOrEmpty(AdminEncryptionKey))
                            AdminEncryptionKey = wsp.CommunicationEncryptionKey;
                        wsp.AdminEncryptionKey = AdminEncryptionKey;

                        string encryptedKey = IsXmlUtils.GetNodeInnerText(node, "DataEncryptionKey");
                        // The stored value is passed through QlmMFAUtils.DecryptKey with the
                        // class-wide key; Save uses EncryptKey with the same key, so both must
                        // agree.
                        wsp.DataEncryptionKey = QlmMFAUtils.DecryptKey(encryptedKey, WebServiceProfileMgrKey);

                        wsp.PortalLicenseKey = IsXmlUtils.GetNodeInnerText(node, "PortalLicenseKey");
                        wsp.PortalLicenseKeys = IsXmlUtils.GetNodeInnerText(node, "PortalLicenseKeys");
                        wsp.ProductsFile = IsXmlUtils.GetNodeInnerText(node, "ProductsFile");
                        // An empty entry defaults to "Products.xml". A value with no directory
                        // part is placed in IsApp.UserDir without checking that it exists; one
                        // with a directory has environment variables such as %APPDATA% expanded
                        // and is repaired only when the file is missing.
                        if (string.IsNullOrEmpty(wsp.ProductsFile))
                            wsp.ProductsFile = "Products.xml";
                        if (string.IsNullOrEmpty(Path.GetDirectoryName(wsp.ProductsFile)))
                            wsp.ProductsFile = Path.Combine(IsApp.UserDir, wsp.ProductsFile);
                        else
                        {
                            wsp.ProductsFile = Environment.ExpandEnvironmentVariables(wsp.ProductsFile);
                            if (!File.Exists(wsp.ProductsFile))
                                saveFile |= FixProductsFilePath(wsp);
                        }

                        wsp.QueriesFile = IsXmlUtils.GetNodeInnerText(node, "QueriesFile");
                        // Same three-way rule as ProductsFile: default name, bare name rebased
                        // onto UserDir, or expanded path repaired when the file is missing.
                        if (string.IsNullOrEmpty(wsp.QueriesFile))
                            wsp.QueriesFile = "Queries.xml";
                        if (string.IsNullOrEmpty(Path.GetDirectoryName(wsp.QueriesFile)))
                            wsp.QueriesFile = Path.Combine(IsApp.UserDir, wsp.QueriesFile);
                        else
                        {
                            wsp.QueriesFile = Environment.ExpandEnvironmentVariables(wsp.QueriesFile);
                            if (!File.Exists(wsp.QueriesFile))
                                saveFile |= FixQueriesFilePath(wsp);
                        }

                        wsp.WSCredentials.User = IsXmlUtils.GetNodeInnerText(node, "WSCredentialsUser");
                        string wsPassword = IsXmlUtils.GetNodeInnerText(node, "WSCredentialsPassword");
                        // The password is set only when both the stored value and IsApp.ISGUIDE
                        // are non-empty; otherwise the credential keeps its default and a later
                        // Save omits the element.
                        if (!string.IsNullOrEmpty(wsPassword))
                        {
                            if (!string.IsNullOrEmpty(IsApp.ISGUIDE))
                                wsp.WSCredentials.Password = IsLangResource.SetResource(wsPassword, IsApp.ISGUIDE, Encoding.Unicode);
                        }
                        wsp.WSCredentials.Domain = IsXmlUtils.GetNodeInnerText(node, "WSCredentialsDomain");

                        // Each SQL setting is overwritten only when present, so absent elements
                        // keep the SQLSettings defaults.
                        string sqlDateFieldFormat = IsXmlUtils.GetNodeInnerText(node, "sqlDateFieldFormat");
                        if (!string.IsNullOrEmpty(sqlDateFieldFormat))
                            wsp.SQLSettings.sqlDateFieldFormat = sqlDateFieldFormat;
                        string sqlDateTimeFormat = IsXmlUtils.GetNodeInnerText(node, "sqlDateTimeFormat");
                        if (!string.IsNullOrEmpty(sqlDateTimeFormat))
                            wsp.SQLSettings.sqlDateTimeFormat = sqlDateTimeFormat;
                        string sqlDateValueFormat = IsXmlUtils.GetNodeInnerText(node, "sqlDateValueFormat");
                        if (!string.IsNullOrEmpty(sqlDateValueFormat))
                            wsp.SQLSettings.sqlDateValueFormat = sqlDateValueFormat;
                        // "DBEngine" here and "DbEngine" above are different element names feeding
                        // different fields, and Save writes both.
                        string sqlDbEngine = IsXmlUtils.GetNodeInnerText(node, "DBEngine");
                        if (!string.IsNullOrEmpty(sqlDbEngine))
                            wsp.SQLSettings.dbEngine = sqlDbEngine;

                        string wsEncryption = IsXmlUtils.GetNodeInnerText(node, "WSCredentialsAuthentication");
                        if (!string.IsNullOrEmpty(wsEncryption))
                        {
                            // Any integer is cast, even one with no matching enum member. The
                            // conversion is not guarded, so a non-numeric value throws and the
                            // whole profile is skipped by the per-profile catch.
                            EWebAuthentication auth = (EWebAuthentication)Convert.ToInt32(wsEncryption);
                            wsp.WSCredentials.Authentication = auth;
                        }
                        else
                            wsp.WSCredentials.Authentication = EWebAuthentication.EAnonymous;

                        wsp.DbServer = IsXmlUtils.GetNodeInnerText(node, "DbServer");
                        wsp.DbUser = IsXmlUtils.GetNodeInnerText(node, "DbUser");
                        string dbPassword = IsXmlUtils.GetNodeInnerText(node, "DbPassword");
                        if (!string.IsNullOrEmpty(dbPassword))
                        {
                            if (!string.IsNullOrEmpty(IsApp.ISGUIDE))
                                wsp.DbPassword = IsLangResource.SetResource(dbPassword, IsApp.ISGUIDE, Encoding.Unicode);
                        }
                        wsp.DbName = IsXmlUtils.GetNodeInnerText(node, "DbName");

                        wsp.CustomerPortalAPIUrl = IsXmlUtils.GetNodeInnerText(node, "CustomerPortalAPIUrl");
                        wsp.CustomerSiteUrl = IsXmlUtils.GetNodeInnerText(node, "CustomerSiteUrl");
                        wsp.CustomerPortalAppUrl = IsXmlUtils.GetNodeInnerText(node, "CustomerPortalAppUrl");
                        wsp.FacebookAppID = IsXmlUtils.GetNodeInnerText(node, "FacebookAppID");
                        wsp.AzureClientID = IsXmlUtils.GetNodeInnerText(node, "AzureClientID");
                        wsp.GoogleClientID = IsXmlUtils.GetNodeInnerText(node, "GoogleClientID");
                        string logLevel = IsXmlUtils.GetNodeInnerText(node, "LoggingLevel");
                        if (!string.IsNullOrEmpty(logLevel))
                        {
                            try { wsp.LoggingLevel = Convert.ToInt32(logLevel); }
                            catch { }
                        }

                        // A missing Enabled element means enabled; a present but unparseable one
                        // leaves the WebServiceProfile default instead.
                        string profileIsEnabled = IsXmlUtils.GetNodeInnerText(node, "Enabled");
                        if (!string.IsNullOrEmpty(profileIsEnabled))
                        {
                            try
                            {
                                wsp.Enabled = Convert.ToBoolean(profileIsEnabled);
                            }
                            catch
                            {
                            }
                        }
                        else
                            wsp.Enabled = true;

                        // The integer settings follow the same pattern: applied when present and
                        // parseable, otherwise the WebServiceProfile default stays.
                        string lfGroupSize = IsXmlUtils.GetNodeInnerText(node, "LicenseKeyFormatGroupSize");
                        if (!string.IsNullOrEmpty(lfGroupSize))
                        {
                            try { wsp.LicenseKeyFormatGroupSize = Convert.ToInt32(lfGroupSize); }
                            catch { }
                        }

                        string lfMaxGroupSize = IsXmlUtils.GetNodeInnerText(node, "LicenseKeyFormatMaxGroupSize");
                        if (!string.IsNullOrEmpty(lfMaxGroupSize))
                        {
                            try { wsp.LicenseKeyFormatMaxGroupSize = Convert.ToInt32(lfMaxGroupSize); }
                            catch { }
                        }

                        string deleteAfterDays = IsXmlUtils.GetNodeInnerText(node, "DeleteLogsAfterXDays");
                        if (!string.IsNullOrEmpty(deleteAfterDays))
                        {
                            try { wsp.DeleteLogsAfterXDays = Convert.ToInt32(deleteAfterDays); }
                            catch { }
                        }

                        wsp.EmailTemplatesFolder = IsXmlUtils.GetNodeInnerText(node, "EmailTemplatesFolder");
                        // Same path rule as the files, but a missing folder is repaired only when
                        // createEmailTemplateFolder is true, because FixEmailTemplatesPath creates
                        // directories; with false the expanded path is kept even if it does not
                        // exist.
                        if (string.IsNullOrEmpty(wsp.EmailTemplatesFolder))
                            wsp.EmailTemplatesFolder = "Templates";
                        if (string.IsNullOrEmpty(Path.GetDirectoryName(wsp.EmailTemplatesFolder)))
                            wsp.EmailTemplatesFolder = Path.Combine(IsApp.UserDir, wsp.EmailTemplatesFolder);
                        else
                        {
                            wsp.EmailTemplatesFolder = Environment.ExpandEnvironmentVariables(wsp.EmailTemplatesFolder);

                            if (!Directory.Exists(wsp.EmailTemplatesFolder) && createEmailTemplateFolder)
                                saveFile |= FixEmailTemplatesPath(wsp);
                        }

                        string recaptchaSecretKey = IsXmlUtils.GetNodeInnerText(node, "RecaptchaSecretKey");
                        if (!string.IsNullOrEmpty(recaptchaSecretKey))
                        {
                            // Unlike the passwords, these keys are converted without checking
                            // IsApp.ISGUIDE; any failure is swallowed and the key stays unset.
                            try { wsp.RecaptchaSecretKey = IsLangResource.SetResource(recaptchaSecretKey, IsApp.ISGUIDE, Encoding.Unicode); }
                            catch { }
                        }

                        string recaptchaSiteKey = IsXmlUtils.GetNodeInnerText(node, "RecaptchaSiteKey");
                        if (!string.IsNullOrEmpty(recaptchaSiteKey))
                        {
                            try { wsp.RecaptchaSiteKey = IsLangResource.SetResource(recaptchaSiteKey, IsApp.ISGUIDE, Encoding.Unicode); }
                            catch { }
                        }

                        webServiceProfiles.Add(wsp);
                    }
                    catch (System.Exception ex)
                    {
                        IsApp.m_evtLog.WriteException(ex, "Web Service profile loading failed!", 20, m_className);
                    }
                }

                // The whole list is replaced at once, so readers see either all old or all new
                // profiles; profiles added through Add since the last load are dropped.
                lock (_lock)
                {
                    m_wsProfiles = webServiceProfiles;
                }

                // Must come after the swap, because Save writes m_wsProfiles and would otherwise
                // write the old list without the new Guids or repaired paths. Save writes the
                // default file only, so it runs only when that file was loaded.
                if (saveFile && string.Compare(Path.GetFullPath(filename), Path.GetFullPath(Path.Combine(IsApp.UserDir, "WebService.xml")), true) == 0)
                    Save();

                success = true;
            }
            catch (Exception ex)
            {
                // Reached for failures outside the per-profile loop, such as unreadable or
                // malformed XML; the previous list is then kept.
                IsApp.m_evtLog.WriteException(ex, string.Format("Unable to load Web Service Profiles from file:{0}", filename), 5, m_className);
            }

            return success;
        }

        /// <summary>
        /// Static key used by both Load and Save for the DataEncryptionKey conversion; a value
        /// written with one key is read back with the same one.
        /// </summary>
        static string WebServiceProfileMgrKey = "##!!QLM******";
        /// <summary>
        /// Always writes the default WebService.xml under IsApp.UserDir, whichever file was loaded,
        /// and returns false if any write step throws.
        /// </summary>
        public bool Save()
        {
            string value;
            bool success = false;
            string filename = Path.Combine(IsApp.UserDir, "WebService.xml");


            // See if we need to ake back backup
            string backFile;
            // Done before the file is reopened for writing, since XmlTextWriter truncates it.
            IsPath.BackupFile(filename, "bak", out backFile);

            string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Lower-cased vendor folder under application data; the prefix checks below compare
            // case-insensitively over exactly its length.
            userProfile = Path.Combine(userProfile, "daltaTec").ToLower();

            ArrayList wsProfiles;
            lock (_lock)
            {
                // Snapshot under the lock so the slow file write runs without blocking other
                // threads; the profile objects are still shared with the live list.
                wsProfiles = new ArrayList(m_wsProfiles);
            }

            XmlTextWriter xmlTW = null;
            try
            {

                xmlTW = new XmlTextWriter(filename, Encoding.UTF8);
                xmlTW.Formatting = System.Xml.Formatting.Indented;
                xmlTW.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xmlTW.WriteStartElement("ExamWebServices");
                // Timestamp uses a fixed day-month-year format in UTC.
                xmlTW.WriteAttributeString("LastUpdatedUtc", DateTime.UtcNow.ToString("dd-MM-yyyy HH:mm:ss", null));

                foreach (WebServiceProfile wsp in wsProfiles)
                {
                    xmlTW.WriteStartElement("WebServiceProfile");

                    xmlTW.WriteStartElement("Name");
                    xmlTW.WriteString(wsp.Name);
                    xmlTW.WriteFullEndElement();

                    xmlTW.WriteStartElement("Guid");
                    // A profile added through Add without a Guid gets one here, and the new value
                    // is set on the shared profile object, not just written to the file.
                    if (string.IsNullOrEmpty(wsp.Guid))
                        wsp.Guid = Guid.NewGuid().ToString();
                    xmlTW.WriteString(wsp.Guid);
                    xmlTW.WriteFullEndElement();

                    xmlTW.WriteStartElement("Url");
                    xmlTW.WriteString(wsp.Url);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("DisasterRecoveryUrl");
                    xmlTW.WriteString(wsp.DisasterRecoveryUrl);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("UsePrimarySite");
                    xmlTW.WriteString(wsp.UsePrimarySite.ToString());
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("DbEngine");
                    xmlTW.WriteString(wsp.DbEngine);
                    xmlTW.WriteFullEndElement();

                    xmlTW.WriteStartElement("CommunicationEncryptionKey");
                    xmlTW.WriteString(wsp.CommunicationEncryptionKey);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("AdminEncryptionKey");
                    xmlTW.WriteString(wsp.AdminEncryptionKey);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("PortalLicenseKey");
                    xmlTW.WriteString(wsp.PortalLicenseKey);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("PortalLicenseKeys");
                    xmlTW.WriteString(wsp.PortalLicenseKeys);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("DataEncryptionKey");
                    string encryptedKey = QlmMFAUtils.EncryptKey(wsp.DataEncryptionKey, WebServiceProfileMgrKey);
                    // Falls back to writing the key unconverted when EncryptKey returns null.
                    if (encryptedKey != null)
                        xmlTW.WriteString(encryptedKey);
                    else
                        xmlTW.WriteString(wsp.DataEncryptionKey);
                    xmlTW.WriteFullEndElement();

                    string fullpath = wsp.ProductsFile;
                    // Paths that start with the vendor folder in application data are stored with a
                    // %APPDATA% prefix plus that folder, which Load expands back.
                    if (string.Compare(fullpath, 0, userProfile, 0, userProfile.Length, true) == 0)
                    {
                        fullpath = wsp.ProductsFile.Remove(0, userProfile.Length);
                        fullpath = fullpath.Insert(0, Path.Combine("%APPDATA%", "daltaTec"));
                    }
                    else
                    {
                        System.Console.WriteLine(userProfile);
                    }
                    if (!fullpath.Contains("Sample User"))
                    {
                        System.Console.WriteLine(userProfile);
                    }
                    xmlTW.WriteStartElement("ProductsFile");
                    xmlTW.WriteString(fullpath);
                    xmlTW.WriteFullEndElement();

                    string pQueriesFile = wsp.QueriesFile;
                    // Same prefix rewrite as ProductsFile; paths elsewhere are written as they
                    // are.
                    if (string.Compare(pQueriesFile, 0, userProfile, 0, userProfile.Length, true) == 0)
                    {
                        pQueriesFile = wsp.QueriesFile.Remove(0, userProfile.Length);
                        pQueriesFile = pQueriesFile.Insert(0, Path.Combine("%APPDATA%", "daltaTec"));
                    }
                    xmlTW.WriteStartElement("QueriesFile");
                    xmlTW.WriteString(pQueriesFile);
                    xmlTW.WriteFullEndElement();

                    // Optional credential elements are written only when non-empty, matching Load,
                    // which leaves missing elements at their defaults; the authentication mode is
                    // always written as its integer value.
                    if (wsp.WSCredentials != null)
                    {
                        if (!string.IsNullOrEmpty(wsp.WSCredentials.User))
                        {
                            xmlTW.WriteStartElement("WSCredentialsUser");
                            xmlTW.WriteString(wsp.WSCredentials.User);
                            xmlTW.WriteFullEndElement();
                        }
                        if (!string.IsNullOrEmpty(wsp.WSCredentials.Password))
                        {
                            if (!string.IsNullOrEmpty(IsApp.ISGUIDE))
                            {
                                xmlTW.WriteStartElement("WSCredentialsPassword");
                                xmlTW.WriteString(IsLangResource.GetResource(wsp.WSCredentials.Password, IsApp.ISGUIDE, Encoding.Unicode));
                                xmlTW.WriteFullEndElement();
                            }
                        }
                        if (!string.IsNullOrEmpty(wsp.WSCredentials.Domain))
                        {
                            xmlTW.WriteStartElement("WSCredentialsDomain");
                            xmlTW.WriteString(wsp.WSCredentials.Domain);
                            xmlTW.WriteFullEndElement();
                        }
                        xmlTW.WriteStartElement("WSCredentialsAuthentication");
                        xmlTW.WriteString(Convert.ToInt32(wsp.WSCredentials.Authentication).ToString());
                        xmlTW.WriteFullEndElement();
                    }

                    xmlTW.WriteStartElement("DbServer");

                    xmlTW.WriteString(wsp.DbServer);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("DbName");
                    xmlTW.WriteString(wsp.DbName);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("DbUser");
                    xmlTW.WriteString(wsp.DbUser);
                    xmlTW.WriteFullEndElement();
                    // DbPassword is written only when both the password and IsApp.ISGUIDE are set;
                    // Load reads the same element with SetResource under the same condition.
                    if (!string.IsNullOrEmpty(wsp.DbPassword))
                    {
                        if (!string.IsNullOrEmpty(IsApp.ISGUIDE))
                        {
                            xmlTW.WriteStartElement("DbPassword");
                            xmlTW.WriteString(IsLangResource.GetResource(wsp.DbPassword, IsApp.ISGUIDE, Encoding.Unicode));
                            xmlTW.WriteFullEndElement();
                        }
                    }

                    xmlTW.WriteStartElement("CustomerPortalAPIUrl");
                    xmlTW.WriteString(wsp.CustomerPortalAPIUrl);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("CustomerPortalAppUrl");
                    xmlTW.WriteString(wsp.CustomerPortalAppUrl);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("CustomerSiteUrl");
                    xmlTW.WriteString(wsp.CustomerSiteUrl);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("GoogleClientID");
                    xmlTW.WriteString(wsp.GoogleClientID);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("FacebookAppID");
                    xmlTW.WriteString(wsp.FacebookAppID);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("AzureClientID");
                    xmlTW.WriteString(wsp.AzureClientID);
                    xmlTW.WriteFullEndElement();

                    // Both SQLSettings fields and the top-level DbEngine are written, since Load
                    // fills them from separate elements.
                    xmlTW.WriteStartElement("sqlDateFieldFormat");
                    xmlTW.WriteString(wsp.SQLSettings.sqlDateFieldFormat);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("sqlDateTimeFormat");
                    xmlTW.WriteString(wsp.SQLSettings.sqlDateTimeFormat);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("sqlDateValueFormat");
                    xmlTW.WriteString(wsp.SQLSettings.sqlDateValueFormat);
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("DBEngine");
                    xmlTW.WriteString(wsp.SQLSettings.dbEngine);
                    xmlTW.WriteFullEndElement();

                    // Numeric and boolean settings are written with ToString, in the form Load's
                    // Convert calls read back.
                    xmlTW.WriteStartElement("LoggingLevel");
                    xmlTW.WriteString(wsp.LoggingLevel.ToString());
                    xmlTW.WriteFullEndElement();

                    xmlTW.WriteStartElement("Enabled");
                    xmlTW.WriteString(wsp.Enabled.ToString());
                    xmlTW.WriteFullEndElement();

                    xmlTW.WriteStartElement("LicenseKeyFormatGroupSize");
                    xmlTW.WriteString(wsp.LicenseKeyFormatGroupSize.ToString());
                    xmlTW.WriteFullEndElement();
                    xmlTW.WriteStartElement("LicenseKeyFormatMaxGroupSize");
                    xmlTW.WriteString(wsp.LicenseKeyFormatMaxGroupSize.ToString());
                    xmlTW.WriteFullEndElement();

                    xmlTW.WriteStartElement("DeleteLogsAfterXDays");
                    xmlTW.WriteString(wsp.DeleteLogsAfterXDays.ToString());
                    xmlTW.WriteFullEndElement();

                    value = wsp.EmailTemplatesFolder;
                    // Same %APPDATA% prefix rewrite as the two file paths.
                    if (string.Compare(value, 0, userProfile, 0, userProfile.Length, true) == 0)
                    {
                        value = wsp.EmailTemplatesFolder.Remove(0, userProfile.Length);
                        value = value.Insert(0, Path.Combine("%APPDATA%", "daltaTec"));
                    }

                    xmlTW.WriteStartElement("EmailTemplatesFolder");
                    xmlTW.WriteString(value);
                    xmlTW.WriteFullEndElement();

                    // The element is always written, left empty when the key is unset or the
                    // conversion throws, so Load sees an empty value and leaves the key unset.
                    xmlTW.WriteStartElement("RecaptchaSecretKey");
                    if (!string.IsNullOrEmpty(wsp.RecaptchaSecretKey))
                    {
                        try { xmlTW.WriteString(IsLangResource.GetResource(wsp.RecaptchaSecretKey , IsApp.ISGUIDE, Encoding.Unicode)); }
                        catch { }
                    }
                    xmlTW.WriteFullEndElement();

                    xmlTW.WriteStartElement("RecaptchaSiteKey");
                    if (!string.IsNullOrEmpty(wsp.RecaptchaSiteKey))
                    {
                        try { xmlTW.WriteString(IsLangResource.GetResource(wsp.RecaptchaSiteKey, IsApp.ISGUIDE, Encoding.Unicode)); }
                        catch { }
                    }
                    xmlTW.WriteFullEndElement();

                    // Closes this WebServiceProfile; the end element after the loop closes the
                    // ExamWebServices root.
                    xmlTW.WriteFullEndElement();
                }

                xmlTW.WriteFullEndElement();
                xmlTW.Close();

                success = true;
            }
            catch (System.Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, string.Format("Unable to save web service profile to file: {0}", filename), 10, m_className);
            }
            finally
            {
                // Makes sure the file handle is released when an exception stops writing partway
                // through.
                if (xmlTW != null)
                    xmlTW.Close();
            }

            return success;
        }

    }
}
