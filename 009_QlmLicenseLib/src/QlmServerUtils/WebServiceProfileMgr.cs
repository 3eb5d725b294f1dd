/*
 * Keeps an in-memory list of web service profiles and stores it as XML in profiles.xml under
 * IsApp.UserDir. Load parses every profile element into a fresh list and fills in defaults. It
 * resolves bare or moved file paths through the Fix* helpers, then swaps the new list in under
 * mProfilesLock. If any value was generated or repaired during the load, it calls Save to write
 * the file back. Save copies the list under the same lock, backs up the old file and writes each
 * profile, turning paths under the user's ApplicationData folder into %appdata% form, which Load
 * expands again. Readers of WebServiceProfiles get a copy of the list, not the live one.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using QlmLicenseLib;
using IsUtils;


namespace QlmServerUtils
{
    #region Web Service Profile Manager Class
    public class WebServiceProfileMgr
    {
        /// <summary>
        /// Source name passed with every event-log entry this class writes.
        /// </summary>
        private static string ACLASSNAME = "WebServiceProfileMgr";
        /// <summary>
        /// Passed to QlmMFAUtils.DecryptKey in Load and to EncryptKey in Save for the
        /// dataEncryptionKey element, so both directions use the same value.
        /// </summary>
        private static string key = "<data-encryption-key>";
        /// <summary>
        /// Add and Remove change this list in place, and Load swaps in a new list. Every access
        /// holds mProfilesLock.
        /// </summary>
        private ArrayList mProfiles = new ArrayList();
        private readonly object mProfilesLock = new object();
        public WebServiceProfileMgr()
        {
        }

        public delegate void WebServiceProfileUpdatedEventHandler(WebServiceProfile profile);
        /// <summary>
        /// Static, so one subscription receives updates reported through any manager instance.
        /// </summary>
        public static event WebServiceProfileUpdatedEventHandler OnWebServiceProfileUpdated;

        public System.Collections.ArrayList WebServiceProfiles
        {
            get
            {
                lock (mProfilesLock)
                {
                    // Returns a new ArrayList holding the same profile objects. Adding to or
                    // removing from it does not touch the manager, but editing a profile in it
                    // does.
                    return new System.Collections.ArrayList(mProfiles);
                }
            }
        }

        /// <summary>
        /// Static entry point that lets other code report a changed profile to subscribers. When no
        /// handler is attached it does nothing.
        /// </summary>
        public static void WebServiceProfileUpdated(WebServiceProfile profile)
        {
            // Raise the event
            if (OnWebServiceProfileUpdated != null)
            {
                OnWebServiceProfileUpdated(profile);
            }
        }

        /// <summary>
        /// No duplicate check. A second profile with the same name is stored too, and Find then
        /// returns whichever of the two was added first.
        /// </summary>
        public void Add(WebServiceProfile wsp)
        {
            lock (mProfilesLock)
            {
                mProfiles.Add(wsp);
            }
        }

        public void Remove(String profileName)
        {
            // Null or empty names are ignored rather than throwing.
            if (String.IsNullOrEmpty(profileName))
            {
                return;
            }

            // Only the argument is trimmed, so a stored name with surrounding spaces never
            // matches. The comparison ignores case.
            profileName = profileName.Trim();
            lock (mProfilesLock)
            {
                // Scans from the end. When names repeat, the most recently added match is the one
                // removed.
                for (int i = mProfiles.Count - 1; i >= 0; i--)
                {
                    if (String.Compare(((WebServiceProfile)(mProfiles[i])).Name, profileName, true) == 0)
                    {
                        mProfiles.RemoveAt(i);
                        // Removes at most one profile per call.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first profile whose name matches the trimmed argument, ignoring case. It
        /// returns null when the name is null or empty, when nothing matches, or when an exception
        /// is caught and logged.
        /// </summary>
        public WebServiceProfile Find(String profileName)
        {
            WebServiceProfile ret = null;

            try
            {
                if (!String.IsNullOrEmpty(profileName))
                {
                    profileName = profileName.Trim();
                    lock (mProfilesLock)
                    {
                        foreach (WebServiceProfile p in mProfiles)
                        {
                            if (String.Compare(p.Name, profileName, true) == 0)
                            {
                                ret = p;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception theException)
            {
                IsUtils.IsApp.m_evtLog.WriteException(theException, String.Format("Exception finding profile {0}", profileName), 15, ACLASSNAME);
            }

            return ret;
        }

        /// <summary>
        /// Moves a profile's email templates folder into IsApp.UserDir when the stored folder, or
        /// its parent, does not exist. It then creates the folder and returns true so Load knows
        /// the profile needs saving. It returns false when nothing was wrong or when an exception
        /// was logged.
        /// </summary>
        public bool FixEmailTemplatesPath(WebServiceProfile wsp)
        {
            bool ret = false;

            try
            {
                // An empty value stops the check before Path.GetDirectoryName runs. A folder whose
                // parent exists but which itself is missing also counts as broken.
                if (String.IsNullOrEmpty(wsp.EmailTemplatesFolder) ||
                    !Directory.Exists(Path.GetDirectoryName(wsp.EmailTemplatesFolder)) ||
                    !Directory.Exists(wsp.EmailTemplatesFolder))
                {
                    String s = Path.GetFileName(wsp.EmailTemplatesFolder);
                    // The default folder name is made unique per profile. For example,
                    // "D:\old\EmailTemplates" for a profile named Prod becomes
                    // UserDir\EmailTemplates.Prod, while "D:\old\MyTemplates" becomes
                    // UserDir\MyTemplates.
                    if (String.IsNullOrEmpty(s) || (String.Compare(s, "EmailTemplates", true) == 0))
                    {
                        s = String.Format("EmailTemplates.{0}", wsp.Name);
                    }

                    wsp.EmailTemplatesFolder = System.IO.Path.Combine(IsApp.UserDir, s);
                    // CreateDirectory does nothing if the folder already exists, so calling this
                    // twice is harmless.
                    Directory.CreateDirectory(wsp.EmailTemplatesFolder);
                    ret = true;
                }
            }
            catch (Exception theException)
            {
                IsUtils.IsApp.m_evtLog.WriteException(theException,
                    String.Format("Exception fixing path of profile {0}. Error: {1}", wsp.Name, theException.Message), 35, ACLASSNAME);
            }

            return ret;
        }

        /// <summary>
        /// Relocates the products file into IsApp.UserDir when its directory is missing, keeping
        /// only the file name. For example, "E:\gone\products.xml" becomes UserDir\products.xml. If
        /// the directory exists but the file does not, the path is left unchanged and false is
        /// returned. Nothing is created on disk.
        /// </summary>
        public bool FixProductsFilePath(WebServiceProfile wsp)
        {
            bool ret = false;
            try
            {
                if (String.IsNullOrEmpty(wsp.ProductsFile) ||
                     !Directory.Exists(Path.GetDirectoryName(wsp.ProductsFile)))
                {
                    // With an empty ProductsFile, the file name is empty, and the result is
                    // UserDir itself.
                    wsp.ProductsFile = Path.Combine(IsUtils.IsApp.UserDir, Path.GetFileName(wsp.ProductsFile));
                    ret = true;
                }
            }
            catch (Exception theException)
            {
                IsUtils.IsApp.m_evtLog.WriteException(theException,
                    String.Format("Exception fixing path of profile {0}. Error: {1}", wsp.Name, theException.Message), 36, ACLASSNAME);
            }
            return ret;
        }

        /// <summary>
        /// Same relocation as FixProductsFilePath, but for the queries file, with a per-profile
        /// fallback name.
        /// </summary>
        public bool FixQueriesFilePath(WebServiceProfile wsp)
        {
            bool ret = false;
            try
            {
                if (String.IsNullOrEmpty(wsp.QueriesFile) ||
                     !Directory.Exists(Path.GetDirectoryName(wsp.QueriesFile)))
                {
                    String s = Path.GetFileName(wsp.QueriesFile);
                    // For example, a profile named Prod whose stored path has no file name becomes
                    // UserDir\Prod.queries.xml.
                    if (String.IsNullOrEmpty(s))
                    {
                        s = String.Format("{0}.queries.xml", wsp.Name);
                    }
                    wsp.QueriesFile = Path.Combine(IsApp.UserDir, s);
                    ret = true;
                }
            }
            catch (Exception theException)
            {
                IsApp.m_evtLog.WriteException(theException
                    , String.Format("Exception fixing path of profile {0}. Error: {1}", wsp.Name, theException.Message), 37, ACLASSNAME);
            }

            return ret;
        }

        /// <summary>
        /// Loads the default profiles.xml from IsApp.UserDir and allows broken email template
        /// folders to be recreated.
        /// </summary>
        public bool Load()
        {
            String fullPath = System.IO.Path.Combine(IsApp.UserDir, "profiles.xml");
            return (Load(fullPath, true));
        }

        /// <summary>
        /// Returns true only when the file was read and parsed. If the file is missing or is not
        /// valid XML, it returns false, and the current profile list is left as it was.
        /// </summary>
        public bool Load(String filename, bool createEmailTemplateFolder)
        {
            bool ret = false;

            IsApp.m_evtLog.WriteInformation(string.Format("Loading profiles from {0}", filename), 25, ACLASSNAME);
            if (!File.Exists(filename))
            {
                IsApp.m_evtLog.WriteError(String.Format("Loading profiles from {0} failed. The file does not exist.", filename), 30, ACLASSNAME);
                return ret;
            }

            try
            {
                // Profiles are collected into a separate list, so readers never see a half-loaded
                // set.
                ArrayList arrWebServiceProfiles = new ArrayList();

                // Set when a value was generated or a path repaired, so the fixed file is written
                // back after the loop.
                bool changed = false;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(filename);

                // Each profile is parsed in its own try block. A profile that throws is logged and
                // left out, and the rest still load.
                foreach (XmlNode xnode in xmldoc.SelectNodes("/profiles/profile"))
                {
                    try
                    {
                        WebServiceProfile wsp = new WebServiceProfile();
                        wsp.Name = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "name");
                        wsp.Guid = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "guid");
                        // A missing guid gets a new one, and the profile is marked changed so the
                        // guid is saved and stays stable on the next load.
                        if (String.IsNullOrEmpty(wsp.Guid))
                        {
                            wsp.Guid = System.Guid.NewGuid().ToString();
                            changed = true;
                        }
                        wsp.Url = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "url");
                        wsp.DisasterRecoveryUrl = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "disasterRecoveryUrl");

                        String sUsePrimarySite = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "usePrimarySite");
                        if (!String.IsNullOrEmpty(sUsePrimarySite))
                        {
                            // A value Convert.ToBoolean cannot parse is ignored, and the profile
                            // keeps its prior value. The same pattern is used for the other
                            // optional numeric and boolean fields below.
                            try { wsp.UsePrimarySite = System.Convert.ToBoolean(sUsePrimarySite); }
                            catch { }
                        }

                        wsp.DbEngine = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "dbEngine");
                        wsp.CommunicationEncryptionKey = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "communicationEncryptionKey");

                        String s = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "adminEncryptionKey");
                        // An absent admin key falls back to the communication key.
                        if (String.IsNullOrEmpty(s)) { s = wsp.CommunicationEncryptionKey; }
                        wsp.AdminEncryptionKey = s;

                        String sSessionEncryptionKey = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "dataEncryptionKey");
                        // The stored data key is turned back into its usable form with the class
                        // key. Save runs EncryptKey with the same key.
                        wsp.DataEncryptionKey = QlmMFAUtils.DecryptKey(sSessionEncryptionKey, key);

                        wsp.PortalLicenseKey = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "portalLicenseKey");
                        wsp.PortalLicenseKeys = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "portalLicenseKeys");

                        wsp.ProductsFile = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "productsFile");
                        if (String.IsNullOrEmpty(wsp.ProductsFile))
                        {
                            wsp.ProductsFile = "products.xml";
                        }
                        // A bare file name such as the default "products.xml" is placed under
                        // IsApp.UserDir without an existence check and does not mark the profile
                        // changed.
                        if (String.IsNullOrEmpty(Path.GetDirectoryName(wsp.ProductsFile)))
                        {
                            wsp.ProductsFile = Path.Combine(IsApp.UserDir, wsp.ProductsFile);
                        }
                        else
                        {
                            // Paths with a directory can hold %appdata% as written by Save, so
                            // variables are expanded before the file check.
                            wsp.ProductsFile = Environment.ExpandEnvironmentVariables(wsp.ProductsFile);
                            // The repair runs only when the file is missing, and
                            // FixProductsFilePath reports a change only when the directory is
                            // missing too.
                            if (!File.Exists(wsp.ProductsFile))
                            {
                                changed |= FixProductsFilePath(wsp);
                            }
                        }

                        wsp.QueriesFile = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "queriesFile");
                        if (String.IsNullOrEmpty(wsp.QueriesFile))
                        {
                            wsp.QueriesFile = "queries.xml";
                        }
                        // Same bare-name and full-path handling as for the products file.
                        if (String.IsNullOrEmpty(Path.GetDirectoryName(wsp.QueriesFile)))
                        {
                            wsp.QueriesFile = Path.Combine(IsApp.UserDir, wsp.QueriesFile);
                        }
                        else
                        {
                            wsp.QueriesFile = Environment.ExpandEnvironmentVariables(wsp.QueriesFile);
                            if (!File.Exists(wsp.QueriesFile))
                            {
                                changed |= FixQueriesFilePath(wsp);
                            }
                        }

                        wsp.WSCredentials.User = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "user");

                        String spass = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "password");
                        // The password is loaded only when IsApp.ISGUIDE is set. Save applies the
                        // same condition, so without it the password is neither read nor written.
                        if (!String.IsNullOrEmpty(spass) && !String.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                        {
                            wsp.WSCredentials.Password = IsLangResource.SetResource(spass, IsApp.ISGUIDE, Encoding.Unicode);
                        }
                        wsp.WSCredentials.Domain = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "domain");

                        String sqlDateFieldFormat = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "sqlDateFieldFormat");
                        // The SQL format fields keep the profile's existing values unless the
                        // element has text.
                        if (!String.IsNullOrEmpty(sqlDateFieldFormat))
                        {
                            wsp.SQLSettings.sqlDateFieldFormat = sqlDateFieldFormat;
                        }

                        String sqlDateTimeFormat = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "sqlDateTimeFormat");
                        if (!String.IsNullOrEmpty(sqlDateTimeFormat))
                        {
                            wsp.SQLSettings.sqlDateTimeFormat = sqlDateTimeFormat;
                        }

                        String sqlDateValueFormat = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "sqlDateValueFormat");
                        if (!String.IsNullOrEmpty(sqlDateValueFormat))
                        {
                            wsp.SQLSettings.sqlDateValueFormat = sqlDateValueFormat;
                        }

                        String sqlSyntax = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "sqlSyntax");
                        if (!String.IsNullOrEmpty(sqlSyntax))
                        {
                            wsp.SQLSettings.dbEngine = sqlSyntax;
                        }

                        String sEnc = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "authentication");
                        if (!String.IsNullOrEmpty(sEnc))
                        {
                            // This conversion has no try block of its own, so a non-numeric value
                            // throws to the per-profile catch, and the whole profile is left out.
                            EWebAuthentication enc = (EWebAuthentication)System.Convert.ToInt32(sEnc);
                            wsp.WSCredentials.Authentication = enc;
                        }
                        else
                        {
                            // An absent authentication element means anonymous access.
                            wsp.WSCredentials.Authentication = EWebAuthentication.EAnonymous;
                        }

                        wsp.DbServer = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "dbServer");
                        wsp.DbName = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "dbName");
                        wsp.DbUser = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "dbUser");

                        String sdbpass = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "dbPassword");
                        if (!String.IsNullOrEmpty(sdbpass) && !String.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                        {
                            wsp.DbPassword = IsLangResource.SetResource(sdbpass, IsApp.ISGUIDE, Encoding.Unicode);
                        }

                        wsp.CustomerPortalAPIUrl = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "customerPortalAPIUrl");
                        wsp.CustomerPortalAppUrl = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "customerPortalAppUrl");
                        wsp.CustomerSiteUrl = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "customerSiteUrl");
                        wsp.GoogleClientID = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "googleClientID");
                        wsp.FacebookAppID = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "facebookAppID");
                        wsp.AzureClientID = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "azureClientID");

                        String sLogLevel = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "loggingLevel");
                        if (!String.IsNullOrEmpty(sLogLevel))
                        {
                            try { wsp.LoggingLevel = System.Convert.ToInt32(sLogLevel); }
                            catch { }
                        }

                        String sEnabled = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "enabled");
                        // An absent enabled element enables the profile. An unparsable one leaves
                        // the existing value.
                        if (!String.IsNullOrEmpty(sEnabled))
                        {
                            try { wsp.Enabled = System.Convert.ToBoolean(sEnabled); }
                            catch { }
                        }
                        else
                        {
                            wsp.Enabled = true;
                        }

                        String sgroupSize = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "licenseKeyFormatGroupSize");
                        if (!String.IsNullOrEmpty(sgroupSize))
                        {
                            try { wsp.LicenseKeyFormatGroupSize = System.Convert.ToInt32(sgroupSize); }
                            catch { }
                        }

                        String smaxGroupSize = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "licenseKeyFormatMaxGroupSize");
                        if (!String.IsNullOrEmpty(smaxGroupSize))
                        {
                            try { wsp.LicenseKeyFormatMaxGroupSize = System.Convert.ToInt32(smaxGroupSize); }
                            catch { }
                        }

                        String sdeleteLogsAfterXDays = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "deleteLogsAfterXDays");
                        if (!String.IsNullOrEmpty(sdeleteLogsAfterXDays))
                        {
                            try
                            {
                                wsp.DeleteLogsAfterXDays = System.Convert.ToInt32(sdeleteLogsAfterXDays);
                            }
                            catch { }
                        }

                        wsp.EmailTemplatesFolder = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "emailTemplatesFolder");
                        if (String.IsNullOrEmpty(wsp.EmailTemplatesFolder))
                        {
                            wsp.EmailTemplatesFolder = "EmailTemplates";
                        }
                        // A bare folder name, including the default "EmailTemplates", goes under
                        // IsApp.UserDir without being created here.
                        if (String.IsNullOrEmpty(Path.GetDirectoryName(wsp.EmailTemplatesFolder)))
                        {
                            wsp.EmailTemplatesFolder = Path.Combine(IsApp.UserDir, wsp.EmailTemplatesFolder);
                        }
                        else
                        {
                            wsp.EmailTemplatesFolder = Environment.ExpandEnvironmentVariables(wsp.EmailTemplatesFolder);
                            // A missing folder is repaired, and created, only when the caller
                            // asked for it. Otherwise the expanded path is kept even though the
                            // folder does not exist.
                            if ((!System.IO.Directory.Exists(wsp.EmailTemplatesFolder)) && createEmailTemplateFolder)
                            {
                                changed |= FixEmailTemplatesPath(wsp);
                            }
                        }

                        String sSecretKey = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "recaptchaSecretKey");
                        if (!String.IsNullOrEmpty(sSecretKey))
                        {
                            // A failed conversion is swallowed and leaves the key unset. Unlike
                            // the passwords, this step does not first check that IsApp.ISGUIDE is
                            // set.
                            try
                            {
                                wsp.RecaptchaSecretKey = IsLangResource.SetResource(sSecretKey, IsApp.ISGUIDE, Encoding.Unicode);
                            }
                            catch
                            {
                            }
                        }
                        String sSiteKey = IsUtils.IsXmlUtils.GetNodeInnerText(xnode, "recaptchaSiteKey");
                        if (!String.IsNullOrEmpty(sSiteKey))
                        {
                            try
                            {
                                wsp.RecaptchaSiteKey = IsLangResource.SetResource(sSiteKey, IsApp.ISGUIDE, Encoding.Unicode);
                            }
                            catch
                            {
                            }
                        }

                        // Reached only if every step for this profile succeeded.
                        arrWebServiceProfiles.Add(wsp);
                    }
                    catch (Exception theException)
                    {
                        IsApp.m_evtLog.WriteException(theException, String.Format("Exception loading profile."), 20, ACLASSNAME);
                    }
                }

                lock (mProfilesLock)
                {
                    // The new list replaces the old one in a single assignment under the lock, so
                    // existing snapshots keep the old profiles.
                    mProfiles = arrWebServiceProfiles;
                }

                if (changed)
                {
                    // Save always writes UserDir\profiles.xml, so repairs made while loading
                    // another file name are written to the default file, not back to the source.
                    Save();
                }

                ret = true;
            }
            catch (Exception theException)
            {
                IsApp.m_evtLog.WriteException(theException, String.Format("Exception loading profiles {0}", filename), 5, ACLASSNAME);
            }

            return ret;
        }

        /// <summary>
        /// Writes every profile to UserDir\profiles.xml and returns true on success. On failure,
        /// the exception is logged and false is returned, and the backup taken first remains.
        /// </summary>
        public bool Save()
        {
            bool ret = false;

            String strFilepath = System.IO.Path.Combine(IsApp.UserDir, "profiles.xml");

            string bkupfile;
            // Backs up the existing file before the writer opens and truncates it.
            IsUtils.IsPath.BackupFile(strFilepath, "bak", out bkupfile);

            String appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Lowercased so the prefix comparisons below match, whatever the case of the stored
            // profile paths.
            appdata = Path.Combine(appdata, "Bratelor\\Quick License Manager").ToLower();

            ArrayList arrWebServiceProfiles;

            lock (mProfilesLock)
            {
                // The list is copied so the lock is not held during file I/O. The profile objects
                // are shared with the live list.
                arrWebServiceProfiles = new ArrayList(mProfiles);
            }

            XmlTextWriter writer = null;
            try
            {
                writer = new XmlTextWriter(strFilepath, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("xml", @"version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("profiles");
                // Records when the file was written, in UTC.
                writer.WriteAttributeString("creationDateUtc", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));

                foreach (WebServiceProfile wsp in arrWebServiceProfiles)
                {
                    writer.WriteStartElement("profile");
                    writer.WriteStartElement("name");
                    writer.WriteString(wsp.Name);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("guid");
                    if (String.IsNullOrEmpty(wsp.Guid))
                    {
                        // The generated guid is stored on the shared profile object, so the
                        // in-memory profile keeps the same guid that is written.
                        wsp.Guid = System.Guid.NewGuid().ToString();
                    }
                    writer.WriteString(wsp.Guid);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("url");
                    writer.WriteString(wsp.Url);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("disasterRecoveryUrl");
                    writer.WriteString(wsp.DisasterRecoveryUrl);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("usePrimarySite");
                    writer.WriteString(wsp.UsePrimarySite.ToString());
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("dbEngine");
                    writer.WriteString(wsp.DbEngine);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("communicationEncryptionKey");
                    writer.WriteString(wsp.CommunicationEncryptionKey);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("adminEncryptionKey");
                    writer.WriteString(wsp.AdminEncryptionKey);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("portalLicenseKey");
                    writer.WriteString(wsp.PortalLicenseKey);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("portalLicenseKeys");
                    writer.WriteString(wsp.PortalLicenseKeys);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("dataEncryptionKey");
                    // If EncryptKey returns null, the key is written as it is held in memory.
                    String sDataEncryptionKey = QlmMFAUtils.EncryptKey(wsp.DataEncryptionKey, key);
                    if (sDataEncryptionKey != null)
                    {
                        writer.WriteString(sDataEncryptionKey);
                    }
                    else
                    {
                        writer.WriteString(wsp.DataEncryptionKey);
                    }
                    writer.WriteFullEndElement();

                    // ProductsFile must not be null here, or ToLower throws and the whole save
                    // fails. Load always fills it. Paths outside ApplicationData are written in
                    // lower case.
                    String fname = wsp.ProductsFile.ToLower();
                    // Paths under app data are stored as %appdata%\Bratelor\Quick License Manager
                    // plus the rest of the path, so the file still works on another account or
                    // machine; Load expands them back.
                    if (String.Compare(fname, 0, appdata, 0, appdata.Length, true) == 0)
                    {
                        // The prefix is cut from the original string, so the rest of the path
                        // keeps its case. For example, a products file directly in the application
                        // folder under ApplicationData is written as %appdata% plus the folder
                        // name plus \Products.xml.
                        fname = wsp.ProductsFile.Remove(0, appdata.Length);
                        fname = fname.Insert(0, "%appdata%\\Bratelor\\Quick License Manager");
                    }
                    else
                    {
                        Console.WriteLine(appdata);
                    }
                    if (!fname.Contains("%appdata"))
                    {
                        Console.WriteLine(appdata);
                    }

                    writer.WriteStartElement("productsFile");
                    writer.WriteString(fname);
                    writer.WriteFullEndElement();

                    fname = wsp.QueriesFile.ToLower();
                    // Same %appdata% rewrite as for the products file, so Load's variable
                    // expansion restores the full path on any account.
                    if (String.Compare(fname, 0, appdata, 0, appdata.Length, true) == 0)
                    {
                        fname = wsp.QueriesFile.Remove(0, appdata.Length);
                        fname = fname.Insert(0, "%appdata%\\Bratelor\\Quick License Manager");
                    }

                    writer.WriteStartElement("queriesFile");
                    writer.WriteString(fname);
                    writer.WriteFullEndElement();

                    // Credentials are written only when the object exists. User and domain are
                    // omitted when empty, while authentication is always written.
                    if (!object.ReferenceEquals(wsp.WSCredentials, null))
                    {
                        if (!String.IsNullOrEmpty(wsp.WSCredentials.User))
                        {
                            writer.WriteStartElement("user");
                            writer.WriteString(wsp.WSCredentials.User);
                            writer.WriteFullEndElement();
                        }
                        if (!String.IsNullOrEmpty(wsp.WSCredentials.Password) && !String.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                        {
                            writer.WriteStartElement("password");
                            writer.WriteString(IsLangResource.GetResource(wsp.WSCredentials.Password, IsApp.ISGUIDE, Encoding.Unicode));
                            writer.WriteFullEndElement();
                        }
                        if (!String.IsNullOrEmpty(wsp.WSCredentials.Domain))
                        {
                            writer.WriteStartElement("domain");
                            writer.WriteString(wsp.WSCredentials.Domain);
                            writer.WriteFullEndElement();
                        }
                        writer.WriteStartElement("authentication");
                        // Written as the enum's integer value, which is the form Load converts
                        // back with Convert.ToInt32.
                        writer.WriteString(System.Convert.ToInt32(wsp.WSCredentials.Authentication).ToString());
                        writer.WriteFullEndElement();
                    }

                    writer.WriteStartElement("dbServer");
                    writer.WriteString(wsp.DbServer);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("dbName");
                    writer.WriteString(wsp.DbName);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("dbUser");
                    writer.WriteString(wsp.DbUser);
                    writer.WriteFullEndElement();

                    // As with the web service password, the database password is omitted entirely
                    // when it is empty or IsApp.ISGUIDE is unset.
                    if (!String.IsNullOrEmpty(wsp.DbPassword) && !String.IsNullOrEmpty(IsUtils.IsApp.ISGUIDE))
                    {
                        writer.WriteStartElement("dbPassword");
                        writer.WriteString(IsLangResource.GetResource(wsp.DbPassword, IsApp.ISGUIDE, Encoding.Unicode));
                        writer.WriteFullEndElement();
                    }

                    writer.WriteStartElement("customerPortalAPIUrl");
                    writer.WriteString(wsp.CustomerPortalAPIUrl);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("customerPortalAppUrl");
                    writer.WriteString(wsp.CustomerPortalAppUrl);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("customerSiteUrl");
                    writer.WriteString(wsp.CustomerSiteUrl);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("googleClientID");
                    writer.WriteString(wsp.GoogleClientID);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("facebookAppID");
                    writer.WriteString(wsp.FacebookAppID);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("azureClientID");
                    writer.WriteString(wsp.AzureClientID);
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("sqlDateFieldFormat");
                    writer.WriteString(wsp.SQLSettings.sqlDateFieldFormat);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("sqlDateTimeFormat");
                    writer.WriteString(wsp.SQLSettings.sqlDateTimeFormat);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("sqlDateValueFormat");
                    writer.WriteString(wsp.SQLSettings.sqlDateValueFormat);
                    writer.WriteFullEndElement();
                    writer.WriteStartElement("sqlSyntax");
                    writer.WriteString(wsp.SQLSettings.dbEngine);
                    writer.WriteFullEndElement();

                    // Numbers and booleans are written with ToString, which gives the forms that
                    // Convert.ToInt32 and Convert.ToBoolean in Load accept.
                    writer.WriteStartElement("loggingLevel");
                    writer.WriteString(wsp.LoggingLevel.ToString());
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("enabled");
                    writer.WriteString(wsp.Enabled.ToString());
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("licenseKeyFormatGroupSize");
                    writer.WriteString(wsp.LicenseKeyFormatGroupSize.ToString());
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("licenseKeyFormatMaxGroupSize");
                    writer.WriteString(wsp.LicenseKeyFormatMaxGroupSize.ToString());
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("deleteLogsAfterXDays");
                    writer.WriteString(wsp.DeleteLogsAfterXDays.ToString());
                    writer.WriteFullEndElement();

                    // EmailTemplatesFolder must be non-null for the same reason as the other
                    // paths, and it gets the same %appdata% rewrite.
                    fname = wsp.EmailTemplatesFolder.ToLower();
                    if (String.Compare(fname, 0, appdata, 0, appdata.Length, true) == 0)
                    {
                        fname = wsp.EmailTemplatesFolder.Remove(0, appdata.Length);
                        fname = fname.Insert(0, "%appdata%\\Bratelor\\Quick License Manager");
                    }

                    writer.WriteStartElement("emailTemplatesFolder");
                    writer.WriteString(fname);
                    writer.WriteFullEndElement();

                    // The element is always written. It is empty when there is no key or the
                    // conversion failed, and Load then leaves the key unset.
                    writer.WriteStartElement("recaptchaSecretKey");
                    if (!String.IsNullOrEmpty(wsp.RecaptchaSecretKey))
                    {
                        try
                        {
                            writer.WriteString(IsLangResource.GetResource(wsp.RecaptchaSecretKey, IsApp.ISGUIDE, Encoding.Unicode));
                        }
                        catch
                        {
                        }
                    }
                    writer.WriteFullEndElement();

                    writer.WriteStartElement("recaptchaSiteKey");
                    if (!String.IsNullOrEmpty(wsp.RecaptchaSiteKey))
                    {
                        try
                        {
                            writer.WriteString(IsLangResource.GetResource(wsp.RecaptchaSiteKey, IsApp.ISGUIDE, Encoding.Unicode));
                        }
                        catch
                        {
                        }
                    }
                    writer.WriteFullEndElement();

                    writer.WriteFullEndElement();
                }
                // Closes the root profiles element.
                writer.WriteFullEndElement();
                // If an exception is thrown, the writer is closed in the finally block and the
                // file may be incomplete.
                writer.Close();
                // Set only after the writer closed without an exception.
                ret = true;
            }
            catch (Exception theException)
            {
                IsApp.m_evtLog.WriteException(theException, String.Format("Exception saving profiles {0}", strFilepath), 10, ACLASSNAME);
            }
            finally
            {
                // Runs on both paths, so the file handle is released even when writing fails
                // partway.
                if (writer != null)
                {
                    writer.Close();
                }
            }

            return ret;
        }
    }
    #endregion

}
