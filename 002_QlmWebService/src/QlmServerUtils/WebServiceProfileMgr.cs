/*
 * Keeps an in-memory list of WebServiceProfile objects and stores it in an XML profiles file: Load
 * turns each profile element into a profile object, and Save writes the whole list back. Add,
 * Remove, Find and the WebServiceProfiles copy all go through one lock object, and Load builds a
 * fresh list before swapping it in under that lock. While loading, relative file and folder
 * settings are rooted in IsApp.UserDir. When a profile lacks a guid or one of the path-repair
 * methods changes a setting, Load calls Save so the new values reach the file. Save takes a
 * snapshot of the list under the lock and writes it without holding the lock, storing paths under
 * the application-data working folder in a shortened form that starts with a dot.
 */
using System;
using System.Collections;
using System.Configuration.Provider;
using System.Text;
using System.Xml;
using QlmLicenseLib;
using IsUtils;

/// <summary>
/// NOTE 2012-05-25 - THIS CLASS IS NO LONGER USING PROVIDERS.  INSTEAD IT SIMPLY READS AND WRITES THE PROFILES TO/FROM THE PROFILES XML FILE.
/// </summary>

namespace QlmServerUtils
{
    /// <summary>
    /// An instance starts with an empty list and reads no file until Load is called, so before that
    /// Find returns null and the WebServiceProfiles copy is empty.
    /// </summary>
    public class WebServiceProfileMgr
    {
        /// <summary>
        /// Passed as the source tag with each event-log entry written below.
        /// </summary>
        const string THIS_FILE = "WebServiceProfileMgr";

        #region EVENT HANDLERS

        /// <summary>
        /// Signature for handlers of OnWebServiceProfileUpdated; each handler receives the profile
        /// passed to WebServiceProfileUpdated.
        /// </summary>
        public delegate void WebServiceProfileUpdatedEventHandler( WebServiceProfile profile );
        /// <summary>
        /// The event is static, so a subscriber is not tied to any one WebServiceProfileMgr
        /// instance and hears every update raised through WebServiceProfileUpdated.
        /// </summary>
        public static event WebServiceProfileUpdatedEventHandler OnWebServiceProfileUpdated;
        public static void WebServiceProfileUpdated( WebServiceProfile profile )
        {
            // Handlers run synchronously on the caller's thread; the null check skips the call
            // when nobody has subscribed, since invoking a null delegate would throw
            // NullReferenceException.
            if (OnWebServiceProfileUpdated != null)
                OnWebServiceProfileUpdated(profile);
        }

        #endregion EVENT HANDLERS

        #region CLASS VARIABLES

        /// <summary>
        /// The live profile list shared by every member: Add and Remove change it in place under
        /// _xmlAccessLock, while Load replaces it with a whole new list under the same lock.
        /// Members that read it cast each item to WebServiceProfile, because an ArrayList accepts
        /// any object.
        /// </summary>
        private ArrayList m_wspList = new ArrayList();

        #endregion CLASS VARIABLES

        /// <summary>
        /// Key argument given to QlmMFAUtils.DecryptKey in Load and to QlmMFAUtils.EncryptKey in
        /// Save for the encryptionKey element; both use this one value, so what Save writes is read
        /// back with the same key.
        /// </summary>
        private static string m_key = "Yxod6p23cxFG3Sxf9kan29OhTgrF6s9a3BxTw8725zdsQW";

        /// <summary>
        /// Guards each read and write of m_wspList; it belongs to the instance, so two managers do
        /// not block each other, and it is not held while the XML file itself is read or written.
        /// </summary>
        private readonly object _xmlAccessLock = new object();

        #region CONSTRUCTORS

        /// <summary>
        /// Leaves m_wspList empty; profiles exist only after Load or Add, and a Save before then
        /// writes a profiles element with no children.
        /// </summary>
        public WebServiceProfileMgr()
        {
        }

        #endregion CONSTRUCTORS

        #region ACCESSORS

        /// <summary>
        /// Provides a read-only thread-safe copy of the current list of Web Service Profiles.
        /// </summary>
        public ArrayList WebServiceProfiles
        {
            get
            {
                lock (this._xmlAccessLock)
                {
                    // Returns a shallow copy taken under the lock: callers can enumerate or change
                    // the returned ArrayList without affecting m_wspList, but the
                    // WebServiceProfile objects are the same instances, so editing one changes the
                    // stored profile.
                    return (ArrayList)m_wspList.Clone();
                }
            }
        }

        #endregion ACCESSORS

        #region METHODS
        /// <summary>
        /// Appends without looking for an existing profile of the same name, so duplicates can
        /// occur; Find then returns the earliest of them and Remove deletes the latest.
        /// </summary>
        public void Add(WebServiceProfile wsp)
        {
            lock (this._xmlAccessLock)
            {
                m_wspList.Add(wsp);
            }
        }

        /// <summary>
        /// Deletes at most one profile whose Name equals the trimmed argument, ignoring letter
        /// case; null or empty names return at once without taking the lock.
        /// </summary>
        public void Remove(string profileName)
        {
            if (profileName.IsNullOrEmpty())
            {
                return;
            }

            // Trim it
            profileName = profileName.Trim();

            // Lock the access
            lock (this._xmlAccessLock)
            {
                // Remoove it from the list
                for (int i = m_wspList.Count - 1; i >= 0; i--)
                    if (String.Compare(((WebServiceProfile)m_wspList[i]).Name, profileName, true) == 0)
                    {
                        // The loop walks backwards and stops at its first match, so with
                        // duplicates only the one nearest the end goes: for names A, b, a and the
                        // argument " a ", index 2 is removed and index 0 stays.
                        m_wspList.RemoveAt(i);
                        break;
                    }
            }

            return;
        }

        /// <summary>
        /// Returns the first profile whose Name equals the trimmed argument ignoring case, or null
        /// when the name is null or empty, when nothing matches, or when an exception was caught
        /// and logged.
        /// </summary>
        public WebServiceProfile Find(string profileName)
        {
            WebServiceProfile wsp = null;

            try
            {
                if (profileName.IsNullOrEmpty())
                {
                    return null;
                }

                // Trimming only changes the local parameter; the lock is for the scan, because
                // Load or Remove on another thread could otherwise replace or shrink m_wspList
                // during the enumeration.
                lock (this._xmlAccessLock)
                {
                    // Trim it
                    profileName = profileName.Trim();

                    foreach (WebServiceProfile item in m_wspList)
                    {
                        // String.Compare with ignoreCase set to true returns 0 for strings that
                        // differ only in case, so Default matches default.
                        if (String.Compare(item.Name, profileName, true) == 0)
                        {
                            wsp = item;
                            break;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, "Error finding web service profile " + profileName, 15, THIS_FILE);
            }

            return wsp;
        }

        /// <summary>
        /// Moves EmailTemplatesFolder into IsApp.UserDir and creates it when the setting is empty
        /// or the folder or its parent does not exist. Returns true only when it changed the
        /// profile, and Load uses that result to decide whether to save.
        /// </summary>
        public bool FixEmailTemplatesPath(WebServiceProfile wsp)
        {
            bool rtn = false;

            // The new folder name comes from IsPath.GetValidFilename of the old setting; only when
            // that yields nothing, or just Path.DS, does the per-profile default below apply.
            try
            {
                // If an Email templates path is not defined or it is not found then use the default
                if (wsp.EmailTemplatesFolder.IsNullOrEmpty() || !(IsPath.FolderExists(Path.GetDirectoryName(wsp.EmailTemplatesFolder)) && IsPath.FolderExists(wsp.EmailTemplatesFolder)))
                {
                    // See if there is a use defined folder name
                    string folderName = IsPath.GetValidFilename(wsp.EmailTemplatesFolder);

                    // Set a default name
                    if (folderName.IsNullOrEmpty() || String.Compare(folderName, Path.DS, true) == 0)
                    {
                        // Default name is the shared prefix followed directly by the profile name,
                        // so each profile gets its own folder; for a profile named Main the folder
                        // is the prefix plus Main, inside UserDir.
                        folderName = SqlProfileMgr.DEFAULT_EMAILTEMPLATES_FOLDER + wsp.Name;
                    }

                    wsp.EmailTemplatesFolder = Path.Combine(IsApp.UserDir, folderName);

                    // EmailTemplatesFolder is reassigned before the directory is created, so if
                    // creation throws, the catch logs it and rtn stays false although the profile
                    // already holds the new path.
                    IsPath.CreateDir(wsp.EmailTemplatesFolder);

                    rtn = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, "Error fixing path for Email Templates for profile " + wsp.Name + " - " + Misc.GetExMsg(ex), 35, THIS_FILE);
            }

            return rtn;
        }

        /// <summary>
        /// Moves ProductsFile into IsApp.UserDir when it is empty or its directory does not exist,
        /// using whatever IsPath.GetValidFilename returns for the old value as the name; unlike the
        /// other two repair methods it supplies no default name.
        /// </summary>
        public bool FixProductsFilePath(WebServiceProfile wsp)
        {
            bool rtn = false;

            try
            {
                if (wsp.ProductsFile.IsNullOrEmpty() || !IsPath.FolderExists(Path.GetDirectoryName(wsp.ProductsFile)))
                {
                    wsp.ProductsFile = Path.Combine(IsApp.UserDir, IsPath.GetValidFilename(wsp.ProductsFile));

                    // True tells Load that the profile changed and should be written back through
                    // Save.
                    rtn = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, "Error fixing path for Products file for profile " + wsp.Name + " - " + Misc.GetExMsg(ex), 36, THIS_FILE);
            }

            return rtn;
        }

        /// <summary>
        /// Same repair as FixProductsFilePath but for QueriesFile, except that an empty derived
        /// name falls back to a per-profile default.
        /// </summary>
        public bool FixQueriesFilePath(WebServiceProfile wsp)
        {
            bool rtn = false;

            try
            {

                if (wsp.QueriesFile.IsNullOrEmpty() || !IsPath.FolderExists(Path.GetDirectoryName(wsp.QueriesFile)))
                {
                    string filename = IsPath.GetValidFilename(wsp.QueriesFile);

                    if (filename.IsNullOrEmpty())
                    {
                        // The product-tree prefix, the profile name and the XML extension are
                        // joined with no separators, so each profile points at its own file.
                        filename = PortalApp.APP_PRODUCTTREE_FILE + wsp.Name + PortalApp.APP_EXT_XML;
                    }

                    wsp.QueriesFile = Path.Combine(IsApp.UserDir, filename);

                    rtn = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, "Error fixing path for Product Queries file for profile " + wsp.Name + " - " + Misc.GetExMsg(ex), 37, THIS_FILE);
            }

            return rtn;
        }

        #region FILE PERSISTENCE METHODS (Load/Save)
        /// <summary>
        /// Loads web service profile from file in UserDir
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            string filename = Path.Combine(IsApp.UserDir, WebServiceMgr.DEFAULT_WEBPROFILESXML_FILE);

            // Passing true allows Load to create a missing email templates folder through
            // FixEmailTemplatesPath.
            return Load(filename, true);
        }

        /// <summary>
        /// Parses each profile element under the root profiles element and, if the document as a
        /// whole loads, replaces the in-memory list and returns true. A missing file or an
        /// unreadable document logs an error, returns false and leaves the previous list in place.
        /// A profile element that throws partway is logged and left out while the others still
        /// load. createEmailTemplateFolder decides whether a missing email templates folder may be
        /// created.
        /// </summary>
        public bool Load(string filename, bool createEmailTemplateFolder)
        {
            bool rtn = false;

            IsApp.m_evtLog.WriteInformation("Loading webservice profile List from "+ filename, 25, THIS_FILE);

            // Check if the file exists
            if (!Path.FileExists(filename))
            {
                // A missing file counts as failure but clears nothing, so profiles loaded earlier
                // remain available.
                IsApp.m_evtLog.WriteError("No web service profiles found in " + filename, 30, THIS_FILE);
                return rtn;
            }

            try
            {
                // Create a temporary array list
                ArrayList list = new ArrayList();

                string hivePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), WebServiceMgr.REGKEY_WEBSERVICE_PROFILES);


                // Set when any profile needed a generated guid or a repaired path; read after the
                // loop to decide on an automatic Save.
                bool fixedSomething = false;

                // Load the XML into memory
                XmlDocument doc = new XmlDocument();
                // XmlDocument.Load throws on unreadable or malformed XML; the outer catch then
                // logs it and returns false without touching m_wspList.
                doc.Load(filename);

                // Get all profile nodes
                XmlNodeList nodeList = doc.SelectNodes("profiles/profile");

                // Loop through each XML child node
                IEnumerator ie = nodeList.GetEnumerator();

                // If the XPath matched nothing the loop runs zero times, and the empty list still
                // replaces m_wspList below, dropping any profiles loaded earlier.
                while (ie.MoveNext())
                {
                    XmlNode node = (XmlNode)ie.Current;

                    // Per-profile try: a failure here drops only this profile and moves on to the
                    // next node.
                    try
                    {
                        // A fresh object for each node, so any element that is absent leaves the
                        // value WebServiceProfile starts with.
                        WebServiceProfile wsp = new WebServiceProfile();

                        wsp.Name = IsXmlUtils.GetNodeInnerText(node, "name");

                        // NOTE 2020-08-10 - Added GUID field
                        wsp.Guid = IsXmlUtils.GetNodeInnerText(node, "guid");

                        if (wsp.Guid.IsNullOrEmpty())
                        {
                            // A profile stored without a guid gets a new random one, and
                            // fixedSomething makes Load save it so the same identity comes back on
                            // the next load.
                            wsp.Guid = Guid.NewGuid().ToString();
                            fixedSomething = true;
                        }

                        // PORTAL DNS SETTINGS
                        
                        wsp.Url = IsXmlUtils.GetNodeInnerText(node, "url");

                        wsp.DisasterRecoveryUrl = IsXmlUtils.GetNodeInnerText(node, "drUrl");

                        string usePrimarySite = IsXmlUtils.GetNodeInnerText(node, "usePrimarySite");
                        if (!usePrimarySite.IsNullOrEmpty())
                        {
                            // Convert.ToBoolean accepts only true or false, ignoring case and
                            // surrounding white space; other text throws, is swallowed here, and
                            // leaves UsePrimarySite at its initial value.
                            try { wsp.UsePrimarySite = Convert.ToBoolean(usePrimarySite); }
                            catch { }
                        }

                        // Get DB engine, if defined
                        wsp.DbEngine = IsXmlUtils.GetNodeInnerText(node, "dbengine");

                        // COMMUNICATION ENCRYPTION SETTINGS
                        wsp.CommunicationEncryptionKey = IsXmlUtils.GetNodeInnerText(node, "communicationEncryptionKey");

                        string encryptionKey = IsXmlUtils.GetNodeInnerText(node, "adminEncryptionKey");
                        if (encryptionKey.IsNullOrEmpty())
                        {
                            encryptionKey = IsXmlUtils.GetNodeInnerText(node, "UserEncryptionKey");
                        }
                        if (encryptionKey.IsNullOrEmpty())
                        {
                            // When neither adminEncryptionKey nor UserEncryptionKey is present, the
                            // admin key falls back to the communication key.
                            encryptionKey = wsp.CommunicationEncryptionKey;
                        }

                        wsp.AdminEncryptionKey = encryptionKey;


                        // Get encrypted encryption key for data decryption
                        String encryptedEncryptionKey = IsXmlUtils.GetNodeInnerText(node, "encryptionKey");

                        // Set decrypted encryption key after decrypting
                        wsp.DataEncryptionKey = QlmMFAUtils.DecryptKey(encryptedEncryptionKey, m_key);

                        // Get encrypted portalLicenseKey (LEGACY)
                        wsp.PortalLicenseKey = IsXmlUtils.GetNodeInnerText(node, "portalLicenseKey");

                        wsp.PortalLicenseKeys = IsXmlUtils.GetNodeInnerText(node, "portalLicenseKeys");

                        // Product XML Settings
                        wsp.ProductsFile = IsXmlUtils.GetNodeInnerText(node, "productsFile");
                        // An absent productsFile element becomes products.xml, so the non-empty
                        // check that follows always passes.
                        if (wsp.ProductsFile.IsNullOrEmpty())
                        {
                            wsp.ProductsFile = "products.xml"; // Default to a products.xml file in the user directory
                        }

                        if (!wsp.ProductsFile.IsNullOrEmpty())
                        {
                            // A bare file name with no folder part is rooted in IsApp.UserDir, so
                            // products.xml becomes products.xml inside that directory; a path with
                            // a folder part goes through IsPath.MapPath instead.
                            if (Path.GetFolderName(wsp.ProductsFile).IsNullOrEmpty())
                            {
                                wsp.ProductsFile = Path.Combine(IsApp.UserDir, wsp.ProductsFile);
                            }
                            else
                            {
                                wsp.ProductsFile = IsPath.MapPath(wsp.ProductsFile);
                                // Only a mapped path whose file is missing gets repaired, and the
                                // |= keeps fixedSomething true once any earlier profile or step
                                // has set it.
                                if (!Path.FileExists(wsp.ProductsFile))
                                    fixedSomething |= FixProductsFilePath(wsp);
                            }
                        }


                        wsp.QueriesFile = IsXmlUtils.GetNodeInnerText(node, "queriesFile");
                        if (wsp.QueriesFile.IsNullOrEmpty())
                        {
                            wsp.QueriesFile = "WebControls.xml"; // Default to a WebControls.xml file in the user directory
                        }

                        if (!wsp.QueriesFile.IsNullOrEmpty())
                        {
                            // Same rooting rules as ProductsFile, with WebControls.xml as the
                            // default name and FixQueriesFilePath as the repair step.
                            if (Path.GetFolderName(wsp.QueriesFile).IsNullOrEmpty())
                            {
                                wsp.QueriesFile = Path.Combine(IsApp.UserDir, wsp.QueriesFile);
                            }
                            else
                            {
                                wsp.QueriesFile = IsPath.MapPath(wsp.QueriesFile);
                                if (!Path.FileExists(wsp.QueriesFile))
                                    fixedSomething |= FixQueriesFilePath(wsp);
                            }
                        }

                        // Web Service Credentials
                        wsp.WSCredentials.User = IsXmlUtils.GetNodeInnerText(node, "wsCredentials/wsUser");
                        string encryptedWebservicePassword = IsXmlUtils.GetNodeInnerText(node, "wsCredentials/wsEncryptedPassword");
                        if (!encryptedWebservicePassword.IsNullOrEmpty())
                        {
                            // The stored value goes through IsLangResource.SetResource with
                            // IsApp.ISGUIDE, the counterpart of the GetResource call in Save; with
                            // ISGUIDE empty the password stays unset, and Save then leaves it out
                            // of the file.
                            if (!IsApp.ISGUIDE.IsNullOrEmpty())
                            {
                                wsp.WSCredentials.Password = IsLangResource.SetResource(encryptedWebservicePassword, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding());
                            }
                        }
                        wsp.WSCredentials.Domain = IsXmlUtils.GetNodeInnerText(node, "wsCredentials/wsDomain");

                        // Database Settings
                        string field = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/date");
                        // Each of the three date formats is applied only when present, so an
                        // absent element keeps the value SQLSettings already holds.
                        if (!field.IsNullOrEmpty())
                        {
                            wsp.SQLSettings.sqlDateFieldFormat = field;
                        }
                        string datetime = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/dateTime");
                        if (!datetime.IsNullOrEmpty())
                        {
                            wsp.SQLSettings.sqlDateTimeFormat = datetime;
                        }
                        string val = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/datevalue");
                        if (!val.IsNullOrEmpty())
                        {
                            wsp.SQLSettings.sqlDateValueFormat = val;
                        }
                        string engine = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/engine");

                        if (!engine.IsNullOrEmpty())
                        {
                            wsp.SQLSettings.dbEngine = engine;
                        }

                        string auth = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/login");

                        if (!auth.IsNullOrEmpty())
                        {
                            // The login element holds the integer form of EWebAuthentication that
                            // Save writes. The cast does not check that the number names a defined
                            // member, and a Conv.ToInt failure here has no local try, so the
                            // per-profile catch drops the whole profile.
                            EWebAuthentication iAuth = (EWebAuthentication)Conv.ToInt(auth);
                            wsp.WSCredentials.Authentication = iAuth;
                        }
                        else
                        {
                            // A missing login element means anonymous authentication.
                            wsp.WSCredentials.Authentication = EWebAuthentication.EAnonymous;
                        }

                        wsp.DbServer = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/server");

                        wsp.DbUser = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/user");

                        string dbPassword = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/password");
                        wsp.DbName = IsXmlUtils.GetNodeInnerText(node, "sqlDatabase/name");
                        // Same rule as the web service password: with ISGUIDE empty, DbPassword
                        // stays unset.
                        if (!dbPassword.IsNullOrEmpty())
                        {
                            if (!IsApp.ISGUIDE.IsNullOrEmpty())
                            {
                                wsp.DbPassword = IsLangResource.SetResource(dbPassword, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding());
                            }
                        }

                        // Get customerportal URL
                        wsp.CustomerPortalAPIUrl = IsXmlUtils.GetNodeInnerText(node, "customerPortalApiUrl");

                        // Get new customerportal URL
                        string customerPortalAppUrlString = IsXmlUtils.GetNodeInnerText(node, "customerPortal/url");

                        string logString = IsXmlUtils.GetNodeInnerText(node, "logging/level");

                        wsp.CustomerPortalAppUrl = customerPortalAppUrlString;

                        // Google Client ID
                        wsp.GoogleClientID = IsXmlUtils.GetNodeInnerText(node, "google/clientID");

                        wsp.AzureClientID = IsXmlUtils.GetNodeInnerText(node, "azure/clientID");

                        wsp.FacebookAppID = IsXmlUtils.GetNodeInnerText(node, "facebook/appId");

                        // PORTAL CUSTOMIZATION SETTINGS
                        string urlString = IsXmlUtils.GetNodeInnerText(node, "customerSiteUrl");

                        if (!logString.IsNullOrEmpty())
                        {
                            try
                            {
                                // A level Conv.ToInt rejects is ignored and LoggingLevel keeps its
                                // initial value.
                                wsp.LoggingLevel = Conv.ToInt(logString);

                            }
                            catch
                            {
                            }
                        }

                        wsp.CustomerSiteUrl = urlString;

                        string enabled = IsXmlUtils.GetNodeInnerText(node, "customerPortal/enabled");

                        if (!enabled.IsNullOrEmpty())
                        {
                            try
                            {
                                wsp.Enabled = Convert.ToBoolean(enabled);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // An absent enabled element means enabled, but text that cannot be
                            // parsed leaves Enabled at the profile's initial value instead.
                            wsp.Enabled = true;
                        }
                        string licenseKeyFormatGroupSize = IsXmlUtils.GetNodeInnerText(node, "licenseKeyGroupSize");

                        // Group sizes and the log retention days are optional integers; missing or
                        // unconvertible text keeps each initial value.
                        if (!licenseKeyFormatGroupSize.IsNullOrEmpty())
                        {
                            try
                            {
                                wsp.LicenseKeyFormatGroupSize = Conv.ToInt(licenseKeyFormatGroupSize);
                            }
                            catch
                            {
                            }
                        }

                        string licenseKeyFormatMaxGroupSize = IsXmlUtils.GetNodeInnerText(node, "licenseKeyMaxGroupSize");

                        if (!licenseKeyFormatMaxGroupSize.IsNullOrEmpty())
                        {
                            try
                            {
                                wsp.LicenseKeyFormatMaxGroupSize = Conv.ToInt(licenseKeyFormatMaxGroupSize);
                            }
                            catch
                            {
                            }
                        }

                        string deleteLogsAfterXDays = IsXmlUtils.GetNodeInnerText(node, "deleteLogsAfterXDays");

                        if (!deleteLogsAfterXDays.IsNullOrEmpty())
                        {
                            try
                            {
                                wsp.DeleteLogsAfterXDays = Conv.ToInt(deleteLogsAfterXDays);
                            }
                            catch
                            {
                            }
                        }

                        // Email Templates folder
                        wsp.EmailTemplatesFolder = IsXmlUtils.GetNodeInnerText(node, "emailTemplatesFolder");
                        if (wsp.EmailTemplatesFolder.IsNullOrEmpty())
                        {
                            wsp.EmailTemplatesFolder = "EmailTemplates"; // Default to EmailTemplates
                        }

                        if (!wsp.EmailTemplatesFolder.IsNullOrEmpty())
                        {
                            // Rooted like the data files, but a missing mapped folder is repaired
                            // only when createEmailTemplateFolder is true; with false the path
                            // stays as read.
                            if (Path.GetFolderName(wsp.EmailTemplatesFolder).IsNullOrEmpty())
                            {
                                wsp.EmailTemplatesFolder = Path.Combine(IsApp.UserDir, wsp.EmailTemplatesFolder);
                            }
                            else
                            {
                                wsp.EmailTemplatesFolder = IsPath.MapPath(wsp.EmailTemplatesFolder);
                                if (!IsPath.FolderExists(wsp.EmailTemplatesFolder) && createEmailTemplateFolder)
                                    fixedSomething |= FixEmailTemplatesPath(wsp);
                            }
                        }

                        // Recaptcha secret key
                        string recaptchaSecretKey = IsXmlUtils.GetNodeInnerText(node, "recaptchaSecretKey");
                        if (!recaptchaSecretKey.IsNullOrEmpty())
                        {
                            try
                            {
                                // Unlike the passwords, these keys are converted without first
                                // checking IsApp.ISGUIDE; any failure is swallowed and the key
                                // stays unset.
                                wsp.RecaptchaSecretKey = IsLangResource.SetResource(recaptchaSecretKey, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding());
                            }
                            catch
                            {
                            }
                        }

                        // Recaptcha public key
                        string recaptchaSiteKey = IsXmlUtils.GetNodeInnerText(node, "recaptchaSiteKey");
                        if (!recaptchaSiteKey.IsNullOrEmpty())
                        {
                            try
                            {
                                wsp.RecaptchaSiteKey = IsLangResource.SetResource(recaptchaSiteKey, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding());
                            }
                            catch
                            {
                            }
                        }

                        // Add it to the list
                        list.Add(wsp);
                    }
                    catch (Exception ex)
                    {
                        // The profile being built is discarded and the loop continues, so one bad
                        // element never stops the load.
                        IsApp.m_evtLog.WriteException(ex, "Error loading web service profile", 20, THIS_FILE);
                    }
                }

                // Keep a private copy of the array, lock in case we loaded it before
                lock (this._xmlAccessLock)
                    m_wspList = list;

                // Save writes the list just swapped in to the default profiles file in
                // IsApp.UserDir, which is not necessarily the filename this call read.
                if (fixedSomething)
                {
                    Save();
                }

                // Success means the document parsed and the list was replaced, even if some
                // profiles were skipped or the automatic Save returned false.
                rtn = true;
            }
            catch (Exception ex)
            {
                // Reached for unreadable XML or other failures outside the per-profile try; rtn
                // stays false and m_wspList is unchanged.
                IsApp.m_evtLog.WriteException(ex, "Error loading web service profiles from "+ filename, 5, THIS_FILE);
            }

            return rtn;
        }

        /// <summary>
        /// Writes the current list to the default profiles file in IsApp.UserDir and returns true
        /// only when the whole document was written; errors are logged and give false. Paths under
        /// the application-data working folder are stored relative, starting with a dot.
        /// </summary>
        public bool Save()
        {
            bool rtn = false;

            // Back up the profiles file
            string sourceFile = Path.Combine(IsApp.UserDir, WebServiceMgr.DEFAULT_WEBPROFILESXML_FILE);
            string backupFile;
            // The backup runs before the XmlTextWriter below opens sourceFile, since that
            // constructor truncates an existing file; the result is not checked, so saving goes
            // ahead either way.
            IsPath.BackupFile(sourceFile, ".bak", out backupFile);

            // Get the working directory
            string WORKING_DIR = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The application-data folder joined with the profiles subfolder name and then mapped;
            // path settings that start with it are shortened below.
            WORKING_DIR = Path.MapPath(Path.Combine(WORKING_DIR, WebServiceMgr.REGKEY_WEBSERVICE_PROFILES));

            // Create a clone of the profile list
            ArrayList tmpList;
            lock (this._xmlAccessLock)
            {
                // Snapshot under the lock so the file is written without holding it; later adds or
                // removals only reach the next Save, but the profile objects themselves are shared
                // with m_wspList.
                tmpList = (ArrayList)m_wspList.Clone();
            }

            // Declared outside the try so the finally block can close a writer that was opened
            // before a failure.
            XmlTextWriter w = null;
            try
            {
                // Create a new instance of the XmlTextWriter
                w = new XmlTextWriter(sourceFile, Encoding.UTF8);

                // Set indenting so it's easier to read human-wise
                w.Formatting = Formatting.Indented;

                // Write XML file declartion
                w.WriteStartDocument();

                w.WriteStartElement("profiles");
                // Local time of the write; the slash in the format string is replaced by the
                // current culture's date separator.
                w.WriteAttributeString("date", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));

                // Loop thru array list
                IEnumerator ie = tmpList.GetEnumerator();

                while (ie.MoveNext())
                {
                    WebServiceProfile wsp = (WebServiceProfile)ie.Current;

                    // Start a profile
                    w.WriteStartElement("profile");
                    {
                        // Write profile name
                        w.WriteStartElement("name");
                        w.WriteString(wsp.Name);
                        w.WriteEndElement(); // name
                    }

                    // NOTE 2020-08-10 - Added GUID field
                    w.WriteStartElement("guid");
                    if (wsp.Guid.IsNullOrEmpty())
                    {
                        // A missing guid is generated here and stored on the shared profile
                        // object, so the live list holds the same value that goes into the file.
                        wsp.Guid = Guid.NewGuid().ToString();
                    }
                    w.WriteString(wsp.Guid);
                    w.WriteEndElement(); // guid

                    // URL SETTINGS
                    {
                        // Write default site URL
                        w.WriteStartElement("url");
                        w.WriteString(wsp.Url);
                        w.WriteEndElement(); // url

                        // Write disaster recorvery site
                        w.WriteStartElement("drUrl");
                        w.WriteString(wsp.DisasterRecoveryUrl);
                        w.WriteEndElement(); // drUrl

                        w.WriteStartElement("usePrimarySite");
                        w.WriteString(Conv.ToString(wsp.UsePrimarySite));
                        w.WriteEndElement(); // usePrimarySite
                    }

                    w.WriteStartElement("dbengine");
                    w.WriteString(wsp.DbEngine);
                    w.WriteEndElement(); // dbengine

                    // COMMUNICATION ENCRYPTION SETTINGS
                    {
                        // Write encryption key
                        w.WriteStartElement("communicationEncryptionKey");
                        w.WriteString(wsp.CommunicationEncryptionKey);
                        w.WriteEndElement(); // communicationEncryptionKey

                        // Write encryption key
                        w.WriteStartElement("adminEncryptionKey");
                        w.WriteString(wsp.AdminEncryptionKey);
                        w.WriteEndElement(); // adminEncryptionKey
                    }

                    // PORTAL LICENSE KEY Settings
                    {
                        w.WriteStartElement("portalLicenseKey");
                        w.WriteString(wsp.PortalLicenseKey);
                        w.WriteEndElement(); // portalLicenseKey

                        w.WriteStartElement("portalLicenseKeys");
                        w.WriteString(wsp.PortalLicenseKeys);
                        w.WriteEndElement(); // portalLicenseKeys

                        // Write encrypted encryption key
                        w.WriteStartElement("encryptionKey");
                        // Encrypt encryption key
                        String encryptedEncryptionKey = QlmMFAUtils.EncryptKey(wsp.DataEncryptionKey, m_key);
                        // Load passes whatever ends up in this element to DecryptKey with m_key.
                        if (encryptedEncryptionKey != null)
                        {
                            w.WriteString(encryptedEncryptionKey);
                        }
                        else // Fall back to the unencrypted key
                        {
                            w.WriteString(wsp.DataEncryptionKey);
                        }
                        w.WriteEndElement(); // encryptionKey


                        // Write product file path
                        String productsFile = Path.MapPath(wsp.ProductsFile);
                        // Don't remove path information if the path name is referenced relative to the user's folder
                        if (String.Compare(productsFile, 0, WORKING_DIR, 0, WORKING_DIR.Length, true) == 0)
                        {
                            // Shortens a path inside WORKING_DIR: the case-insensitive test
                            // compares only WORKING_DIR.Length characters, then that many are cut
                            // from the stored setting and a dot is prepended. With WORKING_DIR
                            // C:\Data\Profiles and ProductsFile C:\Data\Profiles\products.xml, the
                            // element gets .\products.xml.
                            productsFile = wsp.ProductsFile.Remove(0, WORKING_DIR.Length);
                            productsFile = productsFile.Insert(0, ".");
                        }
                        else
                        {
                            // Outside WORKING_DIR the mapped path is written in full; this branch
                            // only prints WORKING_DIR to the console.
                            Console.WriteLine(WORKING_DIR);
                        }

                        w.WriteStartElement("productsFile");
                        w.WriteString(productsFile);
                        w.WriteEndElement(); // productsFile

                        String queriesFile = Path.MapPath(wsp.QueriesFile);
                        // Don't remove path information if the path name is referenced relative to the user's folder
                        if (String.Compare(queriesFile, 0, WORKING_DIR, 0, WORKING_DIR.Length, true) == 0)
                        {
                            // Same prefix shortening as productsFile; a path outside WORKING_DIR
                            // keeps its mapped form.
                            queriesFile = wsp.QueriesFile.Remove(0, WORKING_DIR.Length);
                            queriesFile = queriesFile.Insert(0, ".");
                        }

                        w.WriteStartElement("queriesFile");
                        w.WriteString(queriesFile);
                        w.WriteEndElement(); // queriesFile

                        // WEB SERVICE CREDENTIALS
                        if (wsp.WSCredentials != null)
                        {
                            w.WriteStartElement("wsCredentials");

                            // User and domain elements are left out when empty.
                            if (!wsp.WSCredentials.User.IsNullOrEmpty())
                            {
                                w.WriteStartElement("wsUser");
                                w.WriteString(wsp.WSCredentials.User);
                                w.WriteEndElement(); // wsUser
                            }

                            // Written only when ISGUIDE is available for the GetResource
                            // conversion, so only converted text is written, never the value held
                            // in memory.
                            if (!wsp.WSCredentials.Password.IsNullOrEmpty() && !IsApp.ISGUIDE.IsNullOrEmpty())
                            {
                                w.WriteStartElement("wsEncryptedPassword");
                                w.WriteString(IsLangResource.GetResource(wsp.WSCredentials.Password, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding()));
                                w.WriteEndElement(); // wsEncryptedPassword
                            }

                            if (!wsp.WSCredentials.Domain.IsNullOrEmpty())
                            {
                                w.WriteStartElement("wsDomain");
                                w.WriteString(wsp.WSCredentials.Domain);
                                w.WriteEndElement(); // wsDomain
                            }

                            w.WriteEndElement(); // wsCredentials
                        }

                    }

                    // DATABASE SETTINGS
                    w.WriteStartElement("sqlDatabase");
                    {
                        {
                            w.WriteStartElement("server");
                            w.WriteString(wsp.DbServer);
                            w.WriteEndElement(); // server
                        }

                        {
                            w.WriteStartElement("name");
                            w.WriteString(wsp.DbName);
                            w.WriteEndElement(); // name
                        }

                        {
                            w.WriteStartElement("user");
                            w.WriteString(wsp.DbUser);
                            w.WriteEndElement(); // user
                        }

                        {
                            // Same condition as the web service password: without ISGUIDE the
                            // database password is not written.
                            if (!wsp.DbPassword.IsNullOrEmpty() && !IsApp.ISGUIDE.IsNullOrEmpty())
                            {
                                w.WriteStartElement("password");
                                w.WriteString(IsLangResource.GetResource(wsp.DbPassword, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding()));
                                w.WriteEndElement(); // password
                            }
                        }

                        if (wsp.WSCredentials != null)
                        {
                            w.WriteStartElement("login");
                            // Stored as the enum's integer value, which Load converts with
                            // Conv.ToInt and casts back to EWebAuthentication.
                            Int32 auth = (Int32)wsp.WSCredentials.Authentication;
                            w.WriteString(Conv.ToString(auth));
                            w.WriteEndElement(); // login
                        }

                        {
                            w.WriteStartElement("date");
                            w.WriteString(wsp.SQLSettings.sqlDateFieldFormat);
                            w.WriteEndElement(); // date
                        }

                        {
                            w.WriteStartElement("dateTime");
                            w.WriteString(wsp.SQLSettings.sqlDateTimeFormat);
                            w.WriteEndElement(); // dateTime
                        }

                        {
                            w.WriteStartElement("datevalue");
                            w.WriteString(wsp.SQLSettings.sqlDateValueFormat);
                            w.WriteEndElement(); // datevalue
                        }

                        w.WriteStartElement("engine");
                        w.WriteString(wsp.SQLSettings.dbEngine);
                        w.WriteEndElement(); // engine
                    }
                    w.WriteEndElement(); // sqlDatabase

                    // CUSTOMER PORTAL API URL
                    w.WriteStartElement("customerPortalApiUrl");
                    w.WriteString(wsp.CustomerPortalAPIUrl);
                    w.WriteEndElement(); // customerPortalApiUrl

                    w.WriteStartElement("url");
                    w.WriteString(wsp.CustomerPortalAppUrl);
                    w.WriteEndElement(); // url

                    w.WriteStartElement("customerSiteUrl");
                    w.WriteString(wsp.CustomerSiteUrl);
                    w.WriteEndElement(); // customerSiteUrl

                    // GOOGLE CLIENT ID
                    w.WriteStartElement("clientID");
                    w.WriteString(wsp.GoogleClientID);
                    w.WriteEndElement(); // clientID

                    // FACEBOOK CLIENT ID
                    w.WriteStartElement("appId");
                    w.WriteString(wsp.FacebookAppID);
                    w.WriteEndElement(); // appId

                    // AZURE CLIENT ID
                    w.WriteStartElement("clientID");
                    w.WriteString(wsp.AzureClientID);
                    w.WriteEndElement(); // clientID

                    w.WriteStartElement("logging");
                    w.WriteStartElement("level");
                    w.WriteString(Conv.ToString(wsp.LoggingLevel));
                    w.WriteEndElement(); // level
                    w.WriteEndElement(); // logging

                    w.WriteStartElement("customerPortal");
                    w.WriteStartElement("enabled");
                    // Load reads this from customerPortal/enabled with Convert.ToBoolean.
                    w.WriteString(Conv.ToString(wsp.Enabled));
                    w.WriteEndElement(); // enabled
                    w.WriteEndElement(); // customerPortal

                    w.WriteStartElement("licenseKeyGroupSize");
                    w.WriteString(Conv.ToString(wsp.LicenseKeyFormatGroupSize));
                    w.WriteEndElement(); // licenseKeyGroupSize

                    w.WriteStartElement("licenseKeyMaxGroupSize");
                    w.WriteString(Conv.ToString(wsp.LicenseKeyFormatMaxGroupSize));
                    w.WriteEndElement(); // licenseKeyMaxGroupSize

                    w.WriteStartElement("deleteLogsAfterXDays");
                    w.WriteString(Conv.ToString(wsp.DeleteLogsAfterXDays));
                    w.WriteEndElement(); // deleteLogsAfterXDays

                    // Write Email Templates file path
                    String templatesFolder = Path.MapPath(wsp.EmailTemplatesFolder);
                    // Don't remove path information if the path name is referenced relative to the user's folder
                    if (String.Compare(templatesFolder, 0, WORKING_DIR, 0, WORKING_DIR.Length, true) == 0)
                    {
                        // Shortened against WORKING_DIR in the same way as the data file paths.
                        templatesFolder = wsp.EmailTemplatesFolder.Remove(0, WORKING_DIR.Length);
                        templatesFolder = templatesFolder.Insert(0, ".");
                    }

                    w.WriteStartElement("emailTemplatesFolder");
                    w.WriteString(templatesFolder);
                    w.WriteEndElement(); // emailTemplatesFolder

                    // Recaptcha secret key
                    w.WriteStartElement("recaptchaSecretKey");
                    if (!wsp.RecaptchaSecretKey.IsNullOrEmpty())
                    {
                        // A conversion failure is swallowed, so the element is still closed, left
                        // empty, and the save continues.
                        try
                        {
                            w.WriteString(IsLangResource.GetResource(wsp.RecaptchaSecretKey, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding()));
                        }
                        catch
                        {
                        }
                    }
                    w.WriteEndElement(); // recaptchaSecretKey

                    // Recaptcha public key
                    w.WriteStartElement("recaptchaSiteKey");
                    if (!wsp.RecaptchaSiteKey.IsNullOrEmpty())
                    {
                        try
                        {
                            w.WriteString(IsLangResource.GetResource(wsp.RecaptchaSiteKey, IsApp.ISGUIDE, IsMach.GetTextFilenameEncoding()));
                        }
                        catch
                        {
                        }
                    }
                    w.WriteEndElement(); // recaptchaSiteKey


                    w.WriteEndElement(); // profile
                }

                // Closing the root completes the document; the finally block below also closes the
                // writer, which matters when an exception stops writing early.
                w.WriteEndElement(); // profiles
                // Close the XmlTextWriter
                w.Close();

                rtn = true;
            }
            catch (Exception ex)
            {
                // A failure partway can leave sourceFile incomplete, because the writer truncated
                // it when it was opened.
                IsApp.m_evtLog.WriteException(ex, "Error saving web service profiles to "+ sourceFile, 10, THIS_FILE);
            }
            finally
            {
                if (w != null)
                    w.Close();
            }

            return rtn;
        }
        #endregion FILE PERSISTENCE METHODS (Load/Save)

        #endregion METHODS

    }
}
