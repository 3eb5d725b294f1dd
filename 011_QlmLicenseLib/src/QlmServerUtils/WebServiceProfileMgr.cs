/*
 * Keeps an in-memory list of web service profiles and moves it to and from an XML config file in
 * the user directory. Load parses each WebServiceProfile element into a fresh list. It fills in
 * defaults, places bare file names under the user directory, and calls the Fix*Path methods when a
 * stored path does not check out. It then swaps the whole list in under the lock and, if any value
 * was generated or repaired while reading the default file, calls Save so the file matches. Save
 * snapshots the list under the same lock and writes every profile back, running the connection
 * string and the secret fields through their encrypt helpers. Add, Remove, Find and the
 * WebServiceProfiles getter all take profilelist_mutex, and the static event lets any caller
 * announce a changed profile.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Security.Cryptography;

namespace QlmServerUtils
{
    /// <summary>
    /// Each instance holds its own profile list, while the update event below is static and shared
    /// by every instance.
    /// </summary>
    public class WebServiceProfileMgr
    {
        /// <summary>
        /// Signature for OnWebServiceProfileUpdated subscribers; they receive the profile object
        /// itself, not a copy.
        /// </summary>
        public delegate void WebServiceProfileUpdatedEventHandler(WebServiceProfile profile);

        private const string CLASSNAME = "WebServiceProfileMgr";

        /// <summary>
        /// The one key handed to ProfileCipher for the ConnectionString element in both Load and
        /// Save, so the two always pair up.
        /// </summary>
        private static string s_cipherKey = "<CONNECTION_STRING_KEY>";

        /// <summary>
        /// Guards every read of m_profilelist and the reference swap in Load, so no caller sees a
        /// list while it is being replaced.
        /// </summary>
        private readonly object profilelist_mutex = new object();
        /// <summary>
        /// Load replaces this reference instead of editing it in place, so a copy taken earlier is
        /// unaffected by a reload.
        /// </summary>
        private System.Collections.ArrayList m_profilelist = new System.Collections.ArrayList();

        public System.Collections.ArrayList WebServiceProfiles
        {
            get
            {
                System.Collections.ArrayList list;
                lock (profilelist_mutex)
                {
                    // Returns a shallow copy: callers may enumerate or change the returned list
                    // without the lock, but the profile objects are shared, so editing one changes
                    // the stored profile.
                    list = new System.Collections.ArrayList(m_profilelist);
                }
                return list;
            }
        }

        /// <summary>
        /// Nothing in this class raises the event by itself; it fires only when some caller invokes
        /// WebServiceProfileUpdated.
        /// </summary>
        static public event WebServiceProfileUpdatedEventHandler OnWebServiceProfileUpdated;

        static public void WebServiceProfileUpdated(WebServiceProfile profile)
        {
            // With no subscribers the event field is null, and invoking a null delegate would
            // throw, so the call is skipped.
            if (OnWebServiceProfileUpdated != null)
                OnWebServiceProfileUpdated(profile);
        }

        /// <summary>
        /// There is no duplicate check, so two profiles with the same name can coexist; Find then
        /// returns the first of them and Remove drops the last.
        /// </summary>
        public void Add(WebServiceProfile wsp)
        {
            lock (profilelist_mutex)
            {
                m_profilelist.Add(wsp);
            }
        }

        public void Remove(string profileName)
        {
            if (string.IsNullOrEmpty(profileName))
                return;

            // Find runs the same ProfileName.IsName call before comparing, so both methods match
            // stored names the same way.
            profileName = ProfileName.IsName(profileName);
            lock (profilelist_mutex)
            {
                // Scanning from the end keeps RemoveAt from shifting entries that are not yet
                // checked. Because of the break, only one match goes: with [A, B, a], removing "A"
                // compares without case and takes index 2, leaving [A, B].
                for (int i = m_profilelist.Count - 1; i >= 0; i--)
                {
                    if (string.Compare((m_profilelist[i] as WebServiceProfile).Name, profileName, true) == 0)
                    {
                        m_profilelist.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the name is empty, when nothing matches, or when an exception occurs;
        /// exceptions are logged here and not rethrown.
        /// </summary>
        public WebServiceProfile Find(string profileName)
        {
            WebServiceProfile wsp = null;
            try
            {
                if (string.IsNullOrEmpty(profileName) == false)
                {
                    profileName = ProfileName.IsName(profileName);
                    lock (profilelist_mutex)
                    {
                        // A forward scan with a break returns the earliest added match, which is
                        // the opposite end from the one Remove takes.
                        foreach (WebServiceProfile item in m_profilelist)
                        {
                            if (string.Compare(item.Name, profileName, true) == 0)
                            {
                                wsp = item;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.WriteEntry(string.Format("Find error on profile {0}", profileName), System.Diagnostics.EventLogEntryType.Error, 15, IsConstants.TraceCategories.WebServices);
            }
            return wsp;
        }

        /// <summary>
        /// Moves EmailTemplatesDir under the user directory when the value is empty or either
        /// DirExists check fails. The last path part from IO.FileName is kept as the folder name
        /// unless it is empty or "templates" in any case, in which case the profile name is
        /// appended: a profile named "Prod" gets "templates_Prod", so profiles do not share the
        /// default folder. It returns true only when it changed the profile, and Load ORs that into
        /// its save flag.
        /// </summary>
        public bool FixEmailTemplatesPath(WebServiceProfile wsp)
        {
            bool updated = false;
            try
            {
                if (string.IsNullOrEmpty(wsp.EmailTemplatesDir) || IO.DirExists(IO.DirName(wsp.EmailTemplatesDir)) == false || IO.DirExists(wsp.EmailTemplatesDir) == false)
                {
                    string path = IO.FileName(wsp.EmailTemplatesDir);
                    if (string.IsNullOrEmpty(path) || string.Compare(path, "templates", true) == 0)
                    {
                        path = string.Format("templates_{0}", wsp.Name);
                    }
                    wsp.EmailTemplatesDir = IO.PathCombine(IsUtils.IsApp.UserDir, path);
                    // Load reaches this method only when its createEmailTemplateFolder argument is
                    // true, so that flag decides whether a folder is made.
                    IO.CreateDir(wsp.EmailTemplatesDir);
                    updated = true;
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.WriteEntry(string.Format("FixEmailTemplatesPath error on profile {0} - {1}", wsp.Name, Exceptions.Message(exc)), EventLogEntryType.Error, 35, IsConstants.TraceCategories.WebServices);
            }
            return updated;
        }

        /// <summary>
        /// Keeps the IO.FileName part of ProductsFile and puts it under the user directory. Unlike
        /// the queries fix, it has no fallback name, but Load has already defaulted an empty value
        /// to "QlmProducts.xml" before calling it.
        /// </summary>
        public bool FixProductsFilePath(WebServiceProfile wsp)
        {
            bool updated = false;
            try
            {
                if (string.IsNullOrEmpty(wsp.ProductsFile) || IO.DirExists(IO.DirName(wsp.ProductsFile)) == false)
                {
                    wsp.ProductsFile = IO.PathCombine(IsUtils.IsApp.UserDir, IO.FileName(wsp.ProductsFile));
                    updated = true;
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.WriteEntry(string.Format("FixProductsFilePath error on profile {0} - {1}", wsp.Name, Exceptions.Message(exc)), EventLogEntryType.Error, 36, IsConstants.TraceCategories.WebServices);
            }
            return updated;
        }

        /// <summary>
        /// Same repair as FixProductsFilePath, plus a per-profile default: an empty file name for a
        /// profile named "Prod" becomes "QlmCustomQueries_Prod.xml".
        /// </summary>
        public bool FixQueriesFilePath(WebServiceProfile wsp)
        {
            bool updated = false;
            try
            {
                if (string.IsNullOrEmpty(wsp.CustomQueriesFilename) || IO.DirExists(IO.DirName(wsp.CustomQueriesFilename)) == false)
                {
                    string name = IO.FileName(wsp.CustomQueriesFilename);
                    if (string.IsNullOrEmpty(name))
                    {
                        name = string.Format("QlmCustomQueries_{0}.xml", wsp.Name);
                    }
                    wsp.CustomQueriesFilename = IO.PathCombine(IsUtils.IsApp.UserDir, name);
                    updated = true;
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.WriteEntry(string.Format("FixQueriesFilePath error on profile {0} - {1}", wsp.Name, Exceptions.Message(exc)), EventLogEntryType.Error, 37, IsConstants.TraceCategories.WebServices);
            }
            return updated;
        }

        /// <summary>
        /// Reads the same QlmService.config path that Save writes, and lets missing template
        /// folders be created.
        /// </summary>
        public bool Load()
        {
            string ConfigFile = IO.PathCombine(IsUtils.IsApp.UserDir, "QlmService.config");
            return this.Load(ConfigFile, true);
        }

        /// <summary>
        /// Returns false when the file is missing or the whole document fails to load, and leaves
        /// the current list untouched in both cases. A profile that throws while being parsed is
        /// logged and skipped, and the others are still loaded.
        /// </summary>
        public bool Load(string filename, bool createEmailTemplateFolder)
        {
            bool succeeded = false;
            IsUtils.IsApp.m_evtLog.WriteEntry($"Load({filename})", System.Diagnostics.EventLogEntryType.Information, 25, IsConstants.TraceCategories.WebServices);
            if (IO.FileExists(filename) == false)
            {
                IsUtils.IsApp.m_evtLog.WriteEntry($"Load({filename}) FAILED, File not found", System.Diagnostics.EventLogEntryType.Warning, 30, IsConstants.TraceCategories.WebServices);
                return succeeded;
            }
            try
            {
                // Profiles go into a local list first, so readers keep seeing the old list until
                // parsing is done.
                ArrayList list = new ArrayList();

                // Despite its name, this flag is set by a new GUID and also by any Fix*Path call
                // that returned true; it decides whether Save runs.
                bool guidUpdated = false;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filename);

                // The lookup matches elements of this name at any depth, so the Profiles and
                // WebServiceProfiles wrappers Save writes above them do not get in the way.
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("WebServiceProfile");
                foreach (XmlNode node in nodeList)
                {
                    try
                    {
                        WebServiceProfile wsp = new WebServiceProfile();
                        wsp.Name = Http.GetValue(node, "Name");
                        wsp.Guid = Http.GetValue(node, "Guid");
                        if (string.IsNullOrEmpty(wsp.Guid))
                        {
                            // Add the GUID value (a new value is required for any existing WSP which doesn't have one)
                            wsp.Guid = System.Guid.NewGuid().ToString();
                            guidUpdated = true;
                        }
                        wsp.LocalDatabase = Http.GetValue(node, "LocalDatabase");
                        wsp.LocalQlmFolder = Http.GetValue(node, "LocalQlmFolder");
                        string enableFileAccess = Http.GetValue(node, "EnableFileAccess");
                        // A value that Boolean.Parse rejects is ignored, leaving the profile's own
                        // default in place.
                        if (!string.IsNullOrEmpty(enableFileAccess))
                        {
                            try
                            {
                                wsp.EnableFileAccess = Boolean.Parse(enableFileAccess);
                            }
                            catch { }
                        }
                        wsp.EmailTemplateFile = Http.GetValue(node, "EmailTemplateFile");
                        wsp.Port = Http.GetValue(node, "Port");

                        string proxy = Http.GetValue(node, "WebProxy");
                        // An empty element keeps whatever WebProxy a new WebServiceProfile already
                        // holds, so it is not overwritten with an empty value.
                        if (string.IsNullOrEmpty(proxy))
                            proxy = wsp.WebProxy;
                        wsp.WebProxy = proxy;

                        string connectionString = Http.GetValue(node, "ConnectionString");
                        // This pairs with ProfileCipher.Encrypt in Save, which needs the same
                        // s_cipherKey.
                        wsp.ConnectionString = ProfileCipher.Decrypt(connectionString, s_cipherKey);
                        wsp.ExeSaveDir = Http.GetValue(node, "ExeSaveDir");
                        wsp.CustomEmailFolders = Http.GetValue(node, "CustomEmailFolders");

                        wsp.ProductsFile = Http.GetValue(node, "ProductsFile");
                        // Rule for this path and the two below: an empty value gets a default
                        // name, and a value with no directory part from IO.DirName goes under the
                        // user directory. Only a value with a directory is expanded with
                        // eEnv.Expand and repaired when the file check fails, so bare names are
                        // never repaired.
                        if (string.IsNullOrEmpty(wsp.ProductsFile))
                        {
                            wsp.ProductsFile = "QlmProducts.xml";
                        }
                        if (string.IsNullOrEmpty(IO.DirName(wsp.ProductsFile)))
                        {
                            wsp.ProductsFile = IO.PathCombine(IsUtils.IsApp.UserDir, wsp.ProductsFile);
                        }
                        else
                        {
                            wsp.ProductsFile = eEnv.Expand(wsp.ProductsFile);
                            if (!IO.FileExists(wsp.ProductsFile))
                            {
                                guidUpdated |= FixProductsFilePath(wsp);
                            }
                        }

                        wsp.CustomQueriesFilename = Http.GetValue(node, "CustomQueriesFilename");
                        // Same default, base-directory and repair rules as ProductsFile, with
                        // "QlmCustomQueries.xml" as the default name.
                        if (string.IsNullOrEmpty(wsp.CustomQueriesFilename))
                        {
                            wsp.CustomQueriesFilename = "QlmCustomQueries.xml";
                        }
                        if (string.IsNullOrEmpty(IO.DirName(wsp.CustomQueriesFilename)))
                        {
                            wsp.CustomQueriesFilename = IO.PathCombine(IsUtils.IsApp.UserDir, wsp.CustomQueriesFilename);
                        }
                        else
                        {
                            wsp.CustomQueriesFilename = eEnv.Expand(wsp.CustomQueriesFilename);
                            if (!IO.FileExists(wsp.CustomQueriesFilename))
                            {
                                guidUpdated |= FixQueriesFilePath(wsp);
                            }
                        }

                        wsp.Credentials.UserName = Http.GetValue(node, "UserName");
                        string password = Http.GetValue(node, "Password");
                        // The password is decrypted only when ISGUIDE is set. Save has the same
                        // condition, so without ISGUIDE the stored password is left unset here and
                        // is not written back on the next save.
                        if (!string.IsNullOrEmpty(password))
                        {
                            if (!string.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                            {
                                wsp.Credentials.Password = Crypto.Decrypt(password, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy());
                            }
                        }
                        wsp.Credentials.Domain = Http.GetValue(node, "Domain");

                        string sqlDateFieldFormat = Http.GetValue(node, "SqlDateFieldFormat");
                        // The four DbSettings values are replaced only when their element is
                        // non-empty, so a new profile's defaults survive missing elements.
                        if (!string.IsNullOrEmpty(sqlDateFieldFormat))
                        {
                            wsp.DbSettings.sqlDateFieldFormat = sqlDateFieldFormat;
                        }
                        string sqlDateTimeFormat = Http.GetValue(node, "SqlDateTimeFormat");
                        if (!string.IsNullOrEmpty(sqlDateTimeFormat))
                        {
                            wsp.DbSettings.sqlDateTimeFormat = sqlDateTimeFormat;
                        }
                        string sqlDateValueFormat = Http.GetValue(node, "SqlDateValueFormat");
                        if (!string.IsNullOrEmpty(sqlDateValueFormat))
                        {
                            wsp.DbSettings.sqlDateValueFormat = sqlDateValueFormat;
                        }
                        string dbEngine = Http.GetValue(node, "DbEngine");
                        if (!string.IsNullOrEmpty(dbEngine))
                        {
                            wsp.DbSettings.dbEngine = dbEngine;
                        }

                        string authentication = Http.GetValue(node, "Authentication");
                        if (!string.IsNullOrEmpty(authentication))
                        {
                            // This parse has no local try, unlike the numeric fields below, so a
                            // non-numeric value reaches the per-profile catch and that whole
                            // profile is skipped. The number is cast straight to the enum,
                            // matching the int Save writes.
                            QlmLicenseLib.EWebAuthentication authenticationType = (QlmLicenseLib.EWebAuthentication)Int32.Parse(authentication);
                            wsp.Credentials.AuthenticationType = authenticationType;
                        }
                        else
                        {
                            // A profile with no Authentication element falls back to anonymous.
                            wsp.Credentials.AuthenticationType = QlmLicenseLib.EWebAuthentication.EAnonymous;
                        }

                        wsp.WebStartTimer = Http.GetValue(node, "WebStartTimer");
                        wsp.WebEndTimer = Http.GetValue(node, "WebEndTimer");
                        wsp.WebIntervalTimer = Http.GetValue(node, "WebIntervalTimer");
                        string smtpPassword = Http.GetValue(node, "SmtpPassword");
                        if (!string.IsNullOrEmpty(smtpPassword))
                        {
                            // Same ISGUIDE rule as the credentials password.
                            if (!string.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                            {
                                wsp.SmtpPassword = Crypto.Decrypt(smtpPassword, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy());
                            }
                        }
                        wsp.RMSStartTimer = Http.GetValue(node, "RMSStartTimer");
                        wsp.RMSEndTimer = Http.GetValue(node, "RMSEndTimer");
                        wsp.MinuteStartTimer = Http.GetValue(node, "MinuteStartTimer");
                        wsp.MinuteEndTimer = Http.GetValue(node, "MinuteEndTimer");
                        wsp.SmtpServer = Http.GetValue(node, "SmtpServer");
                        wsp.SmtpUser = Http.GetValue(node, "SmtpUser");

                        string activateExMode = Http.GetValue(node, "ActivationExMode");
                        // For this field and the numeric ones below, a value Int32.Parse rejects
                        // is ignored and the profile default stands.
                        if (!string.IsNullOrEmpty(activateExMode))
                        {
                            try
                            {
                                wsp.ActivationExMode = Int32.Parse(activateExMode);
                            }
                            catch { }
                        }

                        string clearDbaseNameConnection = Http.GetValue(node, "ClearDbaseNameConnection");
                        // A missing element means true. A value Boolean.Parse rejects leaves the
                        // profile's own default, which may differ from that true.
                        if (!string.IsNullOrEmpty(clearDbaseNameConnection))
                        {
                            try
                            {
                                wsp.ClearDbaseNameConnection = Boolean.Parse(clearDbaseNameConnection);
                            }
                            catch { }
                        }
                        else
                        {
                            wsp.ClearDbaseNameConnection = true;
                        }

                        string smtpPort = Http.GetValue(node, "SmtpPort");
                        if (!string.IsNullOrEmpty(smtpPort))
                        {
                            try
                            {
                                wsp.SmtpPort = Int32.Parse(smtpPort);
                            }
                            catch { }
                        }

                        string commandTimeout = Http.GetValue(node, "CommandTimeout");
                        if (!string.IsNullOrEmpty(commandTimeout))
                        {
                            try
                            {
                                wsp.CommandTimeout = Int32.Parse(commandTimeout);
                            }
                            catch { }
                        }

                        string maxRetries = Http.GetValue(node, "MaxRetries");
                        if (!string.IsNullOrEmpty(maxRetries))
                        {
                            try
                            {
                                wsp.MaxRetries = Int32.Parse(maxRetries);
                            }
                            catch { }
                        }

                        wsp.EmailTemplatesDir = Http.GetValue(node, "EmailTemplatesDir");
                        // The default folder name is "templates". A bare name goes under the user
                        // directory; a path with a directory is expanded, and it is repaired only
                        // when it does not exist and the caller allowed folder creation.
                        if (string.IsNullOrEmpty(wsp.EmailTemplatesDir))
                        {
                            wsp.EmailTemplatesDir = "templates";
                        }
                        if (string.IsNullOrEmpty(IO.DirName(wsp.EmailTemplatesDir)))
                        {
                            wsp.EmailTemplatesDir = IO.PathCombine(IsUtils.IsApp.UserDir, wsp.EmailTemplatesDir);
                        }
                        else
                        {
                            wsp.EmailTemplatesDir = eEnv.Expand(wsp.EmailTemplatesDir);
                            if (!IO.DirExists(wsp.EmailTemplatesDir) && createEmailTemplateFolder)
                            {
                                guidUpdated |= FixEmailTemplatesPath(wsp);
                            }
                        }
                        string EmailSentFolder = Http.GetValue(node, "EmailSentFolder");
                        // Unlike the passwords, this decrypt and the WebAPIKeysFile one do not
                        // check ISGUIDE first; any failure is swallowed and the field keeps its
                        // default.
                        if (!string.IsNullOrEmpty(EmailSentFolder))
                        {
                            try
                            {
                                wsp.EmailSentFolder = Crypto.Decrypt(EmailSentFolder, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy());
                            }
                            catch { }
                        }
                        string WebAPIKeysFile = Http.GetValue(node, "WebAPIKeysFile");
                        if (!string.IsNullOrEmpty(WebAPIKeysFile))
                        {
                            try
                            {
                                wsp.WebAPIKeysFile = Crypto.Decrypt(WebAPIKeysFile, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy());
                            }
                            catch { }
                        }
                        list.Add(wsp);
                    }
                    catch (Exception exc)
                    {
                        // Only this profile is lost; the loop goes on with the next element.
                        IsUtils.IsApp.m_evtLog.WriteEntry(string.Format("Load error"), System.Diagnostics.EventLogEntryType.Error, 20, IsConstants.TraceCategories.WebServices);
                    }
                }
                // A single reference swap under the lock, so readers see either the whole old list
                // or the whole new one.
                lock (profilelist_mutex)
                {
                    m_profilelist = list;
                }
                // Save runs only after the new list is in place, because Save writes from the
                // current list. It runs whenever an ID was made up or a path was repaired while
                // loading the default file, which is the one Save writes, so the next load reads
                // the same IDs and paths instead of making new ones.
                string defaultConfigFile = IO.PathCombine(IsUtils.IsApp.UserDir, "QlmService.config");
                // GetFullPath makes relative and absolute spellings of the same file compare
                // equal, and the comparison ignores case.
                if (guidUpdated && string.Compare(System.IO.Path.GetFullPath(filename), System.IO.Path.GetFullPath(defaultConfigFile), true) == 0)
                {
                    Save();
                }
                succeeded = true;
            }
            catch (Exception exc)
            {
                // Errors such as malformed XML land here before the swap, so the previous list
                // stays in place and false is returned.
                IsUtils.IsApp.m_evtLog.WriteEntry($"Load({filename}) - {exc.Message}", System.Diagnostics.EventLogEntryType.Error, 5, IsConstants.TraceCategories.WebServices);
            }
            return succeeded;
        }

        /// <summary>
        /// Always writes QlmService.config in the user directory, whatever file was last loaded,
        /// and returns false after logging any exception.
        /// </summary>
        public bool Save()
        {
            bool succeeded = false;

            string ConfigFile = IO.PathCombine(IsUtils.IsApp.UserDir, "QlmService.config");
            string script = String.Empty;
            Web.ConvertFilenameToRelativeFileSpecification(ConfigFile, "config", out script);

            // Built from the ApplicationData folder plus QlmExeSave and put through the same
            // Style.BackslashesToRelative call as the paths it is compared with below, so the
            // prefix checks compare like with like.
            string defaultExeSaveDir = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            defaultExeSaveDir = Style.BackslashesToRelative(IO.PathCombine(defaultExeSaveDir, "QlmExeSave"));

            ArrayList list;
            // The lock is held only for the copy and not during file output, so Add or Find calls
            // are not blocked by the write. Changes made after this point are not saved.
            lock (profilelist_mutex)
            {
                list = new ArrayList(m_profilelist);
            }
            try
            {
                XmlTextWriter xmlTextWriter = new XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                // The root gets a namespace, which Load's lookup by element name does not depend
                // on.
                xmlTextWriter.WriteStartElement("Profiles", "WebServiceProfile");
                xmlTextWriter.WriteStartElement("WebServiceProfiles");
                // LastUpdate is written but never read back by Load.
                xmlTextWriter.WriteAttributeString("LastUpdate", DateTime.Now.ToString());
                foreach (WebServiceProfile item in list)
                {
                    xmlTextWriter.WriteStartElement("WebServiceProfile");
                    xmlTextWriter.WriteElementString("Name", item.Name);
                    // The copied list holds the same profile objects, so a GUID made here is also
                    // kept by the in-memory profile and matches what is written.
                    if (string.IsNullOrEmpty(item.Guid))
                    {
                        item.Guid = System.Guid.NewGuid().ToString();
                    }
                    xmlTextWriter.WriteElementString("Guid", item.Guid);
                    xmlTextWriter.WriteElementString("LocalDatabase", item.LocalDatabase);
                    xmlTextWriter.WriteElementString("LocalQlmFolder", item.LocalQlmFolder);
                    xmlTextWriter.WriteElementString("EnableFileAccess", item.EnableFileAccess.ToString());
                    xmlTextWriter.WriteElementString("EmailTemplateFile", item.EmailTemplateFile);
                    xmlTextWriter.WriteElementString("WebProxy", item.WebProxy);
                    xmlTextWriter.WriteElementString("Port", item.Port);
                    xmlTextWriter.WriteElementString("ExeSaveDir", item.ExeSaveDir);
                    xmlTextWriter.WriteElementString("CustomEmailFolders", item.CustomEmailFolders);

                    string connectionString = ProfileCipher.Encrypt(item.ConnectionString, s_cipherKey);
                    // When Encrypt gives back null, the connection string is written as it stands,
                    // and Load still passes that value to Decrypt.
                    if (connectionString != null)
                        xmlTextWriter.WriteElementString("ConnectionString", connectionString);
                    else
                        xmlTextWriter.WriteElementString("ConnectionString", item.ConnectionString);

                    string productsFile = Style.BackslashesToRelative(item.ProductsFile);
                    // This compares, without case, only the first defaultExeSaveDir.Length
                    // characters. On a match, that many characters are cut from the front of the
                    // stored path and replaced with a fixed marker token. The same rewrite is
                    // applied to CustomQueriesFilename and EmailTemplatesDir below.
                    if (string.Compare(productsFile, 0, defaultExeSaveDir, 0, defaultExeSaveDir.Length, true) == 0)
                    {
                        productsFile = item.ProductsFile.Remove(0, defaultExeSaveDir.Length);
                        productsFile = productsFile.Insert(0, "%REXX:C:\\Users\\*%");
                    }
                    else
                    {
                        // Both trace calls only log; they do not change what is written.
                        IsUtils.Trace.WriteLine(defaultExeSaveDir);
                    }
                    if (productsFile != "\\QlmProducts.xml")
                    {
                        IsUtils.Trace.WriteLine(defaultExeSaveDir);
                    }
                    xmlTextWriter.WriteElementString("ProductsFile", productsFile);

                    string customQueriesFilename = Style.BackslashesToRelative(item.CustomQueriesFilename);
                    if (string.Compare(customQueriesFilename, 0, defaultExeSaveDir, 0, defaultExeSaveDir.Length, true) == 0)
                    {
                        customQueriesFilename = item.CustomQueriesFilename.Remove(0, defaultExeSaveDir.Length);
                        customQueriesFilename = customQueriesFilename.Insert(0, "%REXX:C:\\Users\\*%");
                    }

                    xmlTextWriter.WriteElementString("CustomQueriesFilename", customQueriesFilename);

                    // With no Credentials object, the whole block is skipped, including
                    // Authentication, and an empty UserName or Domain is left out as an element.
                    if (item.Credentials != null)
                    {
                        if (!string.IsNullOrEmpty(item.Credentials.UserName))
                        {
                            xmlTextWriter.WriteElementString("UserName", item.Credentials.UserName);
                        }
                        if (!string.IsNullOrEmpty(item.Credentials.Password))
                        {
                            if (!string.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                            {
                                xmlTextWriter.WriteElementString("Password", Crypto.Encrypt(item.Credentials.Password, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy()));
                            }
                        }
                        if (!string.IsNullOrEmpty(item.Credentials.Domain))
                        {
                            xmlTextWriter.WriteElementString("Domain", item.Credentials.Domain);
                        }
                        // Written as the enum's integer value, which is what Load parses back.
                        xmlTextWriter.WriteElementString("Authentication", ((int)item.Credentials.AuthenticationType).ToString());
                    }

                    xmlTextWriter.WriteElementString("WebStartTimer", item.WebStartTimer);
                    xmlTextWriter.WriteElementString("WebEndTimer", item.WebEndTimer);
                    xmlTextWriter.WriteElementString("WebIntervalTimer", item.WebIntervalTimer);
                    // Same ISGUIDE condition as the credentials password; without it the SMTP
                    // password is not written.
                    if (!string.IsNullOrEmpty(item.SmtpPassword))
                    {
                        if (!string.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                        {
                            xmlTextWriter.WriteElementString("SmtpPassword", Crypto.Encrypt(item.SmtpPassword, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy()));
                        }
                    }

                    xmlTextWriter.WriteElementString("RMSStartTimer", item.RMSStartTimer);
                    xmlTextWriter.WriteElementString("RMSEndTimer", item.RMSEndTimer);

                    xmlTextWriter.WriteElementString("MinuteStartTimer", item.MinuteStartTimer);
                    xmlTextWriter.WriteElementString("MinuteEndTimer", item.MinuteEndTimer);

                    xmlTextWriter.WriteElementString("SmtpServer", item.SmtpServer);
                    xmlTextWriter.WriteElementString("SmtpUser", item.SmtpUser);

                    // These are always written. Load only replaces its defaults when a value is
                    // non-empty, so an empty element round-trips to the default.
                    xmlTextWriter.WriteElementString("SqlDateFieldFormat", item.DbSettings.sqlDateFieldFormat);
                    xmlTextWriter.WriteElementString("SqlDateTimeFormat", item.DbSettings.sqlDateTimeFormat);
                    xmlTextWriter.WriteElementString("SqlDateValueFormat", item.DbSettings.sqlDateValueFormat);
                    xmlTextWriter.WriteElementString("DbEngine", item.DbSettings.dbEngine);

                    // Numbers and flags are written with ToString so the Int32.Parse and
                    // Boolean.Parse calls in Load can read them back.
                    xmlTextWriter.WriteElementString("ActivationExMode", item.ActivationExMode.ToString());

                    xmlTextWriter.WriteElementString("ClearDbaseNameConnection", item.ClearDbaseNameConnection.ToString());

                    xmlTextWriter.WriteElementString("SmtpPort", item.SmtpPort.ToString());

                    xmlTextWriter.WriteElementString("CommandTimeout", item.CommandTimeout.ToString());

                    xmlTextWriter.WriteElementString("MaxRetries", item.MaxRetries.ToString());

                    string dir = Style.BackslashesToRelative(item.EmailTemplatesDir);

                    if (string.Compare(dir, 0, defaultExeSaveDir, 0, defaultExeSaveDir.Length, true) == 0)
                    {
                        dir = item.EmailTemplatesDir.Remove(0, defaultExeSaveDir.Length);
                        dir = dir.Insert(0, "%REXX:C:\\Users\\*%");
                    }

                    xmlTextWriter.WriteElementString("EmailTemplatesDir", dir);

                    // The element is always written, but it stays empty when there is no value or
                    // when Encrypt throws, and Load skips an empty element.
                    xmlTextWriter.WriteStartElement("EmailSentFolder");
                    if (!string.IsNullOrEmpty(item.EmailSentFolder))
                    {
                        try
                        {
                            xmlTextWriter.WriteString(Crypto.Encrypt(item.EmailSentFolder, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy()));
                        }
                        catch { }
                    }
                    xmlTextWriter.WriteEndElement();

                    // Same handling as EmailSentFolder: empty on no value or an encrypt failure.
                    xmlTextWriter.WriteStartElement("WebAPIKeysFile");
                    if (!string.IsNullOrEmpty(item.WebAPIKeysFile))
                    {
                        try
                        {
                            xmlTextWriter.WriteString(Crypto.Encrypt(item.WebAPIKeysFile, IsUtils.IsApp.ISGUIDE, Crypto.GetEntropy()));
                        }
                        catch { }
                    }
                    xmlTextWriter.WriteEndElement();

                    // Closes this profile's WebServiceProfile element.
                    xmlTextWriter.WriteEndElement();
                }
                // This closes WebServiceProfiles. Close then ends the still-open Profiles root and
                // releases the file.
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.Close();

                succeeded = true;
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.WriteEntry($"Save({ConfigFile}) - {exc.Message}", System.Diagnostics.EventLogEntryType.Error, 10, IsConstants.TraceCategories.WebServices);
            }
            return succeeded;
        }
    }
}
